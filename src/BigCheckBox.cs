using System.Windows.Forms;

namespace HRV2
{
    // The Collect check box: a CheckBox whose box is drawn large, in the room that its text leaves.
    public class BigCheckBox : CheckBox
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int side = ClientSize.Height - 4;
            ButtonState state = Checked ? ButtonState.Checked : ButtonState.Normal;
            if (!Enabled) state |= ButtonState.Inactive;
            ControlPaint.DrawCheckBox(e.Graphics, 2, 2, side, side, state);
        }
    }
}
