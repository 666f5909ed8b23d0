using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class PatientTests
    {
        [Fact]
        public void AddNewAsksForSexThenSaves()
        {
            using (FormHarness h = new FormHarness())
            {
                h.Click("buttonAddNew");
                h.Get<TextBox>("textBoxGivenName").Text = "Ann";
                h.Click("buttonSavePatient");
                Assert.Equal(new[] { "Sex of Patient 1 must be specified." }, h.Messages.ToArray());
                h.Get<RadioButton>("radioButtonFemail").Checked = true;
                h.Get<TextBox>("textBoxFamilyName").Text = "Lee";
                h.Get<TextBox>("textBoxYearOfBirth").Text = "1980";
                h.Click("buttonSavePatient");
                ListView list = h.Get<ListView>("listView1");
                Assert.Single(list.Items);
                Assert.Equal("Ann", list.Items[0].SubItems[2].Text);
            }
        }
    }
}
