/*
 * Drives Form1 end to end through SLUSBXpressDLL, where the HRV2_DEVICE variable decides whether a
 * device is found and which RR intervals it sends. Each test adds a patient and opens its
 * Intervalograms tab. The tests then check the device label and the Collect box, the files and the
 * table row that a 300-interval recording produces, and how the ECG coefficient is kept in
 * Data/HRV2.ini. FormHarness supplies the temporary folder, the message pumping and reflection
 * access to the form's private members.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class DeviceTests
    {
        // Add a patient born in 1970 through the card, select it and open its Intervalograms tab (timer1 then opens the device).
        private static void OpenIntervalograms(FormHarness h)
        {
            // Each Click pumps 400 ms, so the card is open before its fields are set and then
            // saved.
            h.Click("buttonAddNew");
            h.Get<RadioButton>("radioButtonMale").Checked = true;
            h.Get<TextBox>("textBoxGivenName").Text = "Bob";
            h.Get<TextBox>("textBoxFamilyName").Text = "Ray";
            h.Get<TextBox>("textBoxYearOfBirth").Text = "1970";
            h.Click("buttonSavePatient");
            // The new patient is the only row, so it is at index 0; the 200 ms pump lets the
            // selection fill the card before the double-click opens the tab.
            h.Get<ListView>("listView1").Items[0].Selected = true;
            h.Pump(200);
            // The handler is private, so it is invoked by reflection with a null sender.
            h.Call("listView1_DoubleClick", null, EventArgs.Empty);
        }

        [Fact]
        public void CollectRecords300IntervalsThenSavesComputesAndListsThem()
        {
            // SLUSBXpressDLL reads this file on every device query, so the file must exist before
            // the form looks for a device.
            string rr = Path.GetTempFileName();
            // 320 intervals swinging between 740 and 860 ms; for i = 1, 800 + 60·sin 1 ≈ 850.49,
            // which rounds to 850. Only the first 301 are needed below.
            int[] beats = Enumerable.Range(0, 320).Select(i => (int)Math.Round(800 + 60 * Math.Sin(i))).ToArray();
            File.WriteAllLines(rr, beats.Select(b => b.ToString()));
            // Set before FormHarness builds Form1, so the first device check already finds one
            // device.
            Environment.SetEnvironmentVariable("HRV2_DEVICE", rr);
            // Calc's fields are static and keep whatever earlier tests in the same process left in
            // them.
            Calc.newCardInterv = 0; // no beat before this recording
            try
            {
                using (FormHarness h = new FormHarness())
                {
                    OpenIntervalograms(h);
                    Label usb = h.Get<Label>("forloadlabelUSB");
                    // Waits up to 100 × 20 ms = 2 s for timer1 to open the device.
                    for (int i = 0; i < 100 && usb.Text != "Device: opened"; i++) h.Pump(20);
                    h.Get<Timer>("timer2").Enabled = false; // the frames come from the loop below
                    Assert.Equal("Device: opened", usb.Text);
                    CheckBox collect = h.Get<CheckBox>("forloadWrite");
                    // With a device open, Collect is enabled; WithoutDeviceCollectIsDisabled
                    // checks the opposite case.
                    Assert.True(collect.Enabled);
                    collect.Checked = true;
                    // Setting Checked raises CheckedChanged but not Click, so the Click handler is
                    // invoked directly, as a user click would.
                    h.Call("forloadWrite_Click", null, EventArgs.Empty);
                    // After 1.3 s of pumping, collection must have started.
                    h.Pump(1300);
                    Assert.True(RecordingControl.startCollectionCardioIntervals);

                    string data = Path.Combine(h.Folder, "Data");
                    string[] dat = new string[0];
                    // Feeds frames by hand and, every 50 calls, lets queued UI work run and looks
                    // for patient 1's recording. 40,000 calls are 400 s of 10 ms frames, well
                    // above the roughly 241 s (301 × ~800 ms) that the needed beats span.
                    for (int n = 0; n < 40000 && dat.Length == 0; n++)
                    {
                        h.Form.usbProcedure2();
                        if (n % 50 == 0) { Application.DoEvents(); dat = Directory.GetFiles(data, "1-*.dat"); }
                    }
                    Assert.Single(dat);
                    // The saved intervals are the 2nd through 301st values of the file: the first
                    // beat's interval is not kept, and recording ends at 300.
                    Assert.Equal(beats.Skip(1).Take(300).Select(b => b.ToString()), File.ReadAllLines(dat[0]));
                    string name = Path.GetFileName(dat[0]);
                    // The name is "1-", then year-month-day-hour, the letter U+A789, minutes and
                    // ".dat".
                    Assert.Matches(@"^1-\d{4}-\d\d-\d\d-\d\d\uA789\d\d\.dat$", name);
                    // Companion files with o- and f- prefixes are written next to it, and the f-
                    // file also holds 300 lines.
                    Assert.True(File.Exists(Path.Combine(data, "o-" + name)));
                    Assert.Equal(300, File.ReadAllLines(Path.Combine(data, "f-" + name)).Length);
                    Assert.Equal("Number of RR = 300", h.Get<Label>("forloadlabelRR").Text);
                    // Collect unchecks itself once the recording is saved.
                    Assert.False(collect.Checked);

                    // Gives the table of recordings time to refill.
                    h.Pump(800);
                    ListView table = h.Get<ListView>("listView2");
                    ListViewItem row = Assert.Single(table.Items.Cast<ListViewItem>());
                    // The first cell is the file name without the two-character "1-" prefix and
                    // the four-character ".dat" suffix, hence Substring(2, Length − 6).
                    Assert.Equal(name.Substring(2, name.Length - 6), row.SubItems[0].Text);
                    Assert.True(double.Parse(row.SubItems[1].Text, System.Globalization.CultureInfo.InvariantCulture) > 0);
                    // Column 12 holds the patient's age this year, worked out from the 1970 birth
                    // year.
                    Assert.Equal((DateTime.Now.Year - 1970).ToString(), row.SubItems[12].Text);
                }
            }
            finally
            {
                // Cleared in finally so later tests find no device even when an assertion fails.
                Environment.SetEnvironmentVariable("HRV2_DEVICE", null);
                File.Delete(rr);
            }
        }

        [Fact]
        public void EcgCoefficientFromTheArrowIsKeptAndReadBack()
        {
            // With no device, only the coefficient control is exercised.
            Environment.SetEnvironmentVariable("HRV2_DEVICE", null);
            using (FormHarness h = new FormHarness())
            {
                OpenIntervalograms(h);
                h.Pump(400);
                NumericUpDown coefficient = h.Get<NumericUpDown>("updown");
                coefficient.UpButton();
                coefficient.UpButton();
                Assert.Equal("3", new IniFile(Path.Combine(h.Folder, "Data", "HRV2.ini")).Read("CoefficientECG", "Settings"));

                TabControl tabs = h.Get<TabControl>("tabControl1"); // Home, then Intervalograms anew: 1 unless HRV2.ini is read back
                foreach (string tab in new[] { "Home", "Intervalograms" })
                {
                    tabs.SelectedTab = tabs.TabPages[tab];
                    // Selecting a tab in code does not raise Click, so the private handler is
                    // called after each switch.
                    h.Call("TabControl1_Click", null, EventArgs.Empty);
                    h.Pump(400);
                }
                Assert.Equal(3, coefficient.Value);
                // WinForms keeps Click handlers in the component's private Events list under the
                // private static key Control.ClickEvent; both are fetched by reflection to count
                // the handlers on Collect.
                object click = typeof(Control).GetField("ClickEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(h.Get<CheckBox>("forloadWrite"));
                Assert.Single(events[click].GetInvocationList()); // Collect runs once a click, however often the tab was opened
            }
        }

        [Fact]
        public void WithoutDeviceCollectIsDisabled()
        {
            // With HRV2_DEVICE cleared, SLUSBXpressDLL reports zero devices.
            Environment.SetEnvironmentVariable("HRV2_DEVICE", null);
            using (FormHarness h = new FormHarness())
            {
                OpenIntervalograms(h);
                // Gives timer1 time to try the device and update the label.
                h.Pump(800);
                Assert.Equal("Device: none", h.Get<Label>("forloadlabelUSB").Text);
                Assert.False(h.Get<CheckBox>("forloadWrite").Enabled);
            }
        }
    }
}
