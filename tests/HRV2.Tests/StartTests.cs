/*
 * Opens the form in a fresh harness and checks its three tab names, two button captions and the
 * Data folder in the harness folder. After a pause, no errors may have been recorded.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithItsTabsAndTexts()
        {
            using (FormHarness h = new FormHarness())
            {
                TabControl tabs = h.Get<TabControl>("tabControl1");
                Assert.Equal(new[] { "Patients", "Intervalograms", "Home" },
                    new[] { tabs.TabPages[0].Name, tabs.TabPages[1].Name, tabs.TabPages[2].Name });
                Assert.Equal("Add new", h.Get<Button>("buttonAddNew").Text);
                Assert.Equal("Search", h.Get<Button>("buttonSearch").Text);
                Assert.True(Directory.Exists(Path.Combine(h.Folder, "Data")));
                h.Pump(500);
                Assert.Empty(h.Errors);
            }
        }
    }
}
