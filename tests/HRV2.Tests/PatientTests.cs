/*
 * Tests the patient list and card on a form whose Data/HRV2.ini is seeded by With. Patients are
 * stored under [Patients] as numbered '^'-separated records, and [Settings] Patients holds their
 * count. A recording is a file in Data named by the patient number followed by Rec. The tests add,
 * select, edit, cancel, filter and delete patients, and check that deleting a patient or a folder
 * also removes its recordings, calculated parameters and sections.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class PatientTests
    {
        /// <summary>
        /// Recording suffix of date and hour, U+A789, minutes and ".dat"; preceded by a patient
        /// number, or by "f-" and a number for the companion file, it names a recording.
        /// </summary>
        const string Rec = "-2024-01-05-10\uA789" + "30.dat";

        static FormHarness With(params string[] patients)
        {
            return new FormHarness(folder =>
            {
                Directory.CreateDirectory(Path.Combine(folder, "Data"));
                // Patient i is written as key i + 1; patient 1 also gets a CalculatedParameters
                // entry for its f- file and a section named after its recording, which the delete
                // test expects to disappear.
                File.WriteAllText(Path.Combine(folder, "Data", "HRV2.ini"), "[Settings]\nPatients=" + patients.Length + "\n[Patients]\n" +
                    string.Concat(patients.Select((p, i) => (i + 1) + "=" + p + "\n")) + "[CalculatedParameters]\nf-1" + Rec + "=1^2|3\n[1" + Rec + "]\nfharm=0.004\n");
                // Patient 1 has a recording and its f- file, patient 2 has only a recording, and
                // each file holds 300 intervals of 800 ms.
                foreach (string f in new[] { "1" + Rec, "f-1" + Rec, "2" + Rec }) File.WriteAllText(Path.Combine(folder, "Data", f), string.Concat(Enumerable.Repeat("800\n", 300)));
            });
        }

        static void Add(FormHarness h, string given, string family, string folder)
        {
            h.Click("buttonAddNew");
            h.Get<RadioButton>("radioButtonMale").Checked = true;
            h.Get<TextBox>("textBoxGivenName").Text = given;
            h.Get<TextBox>("textBoxFamilyName").Text = family;
            h.Get<TextBox>("textBoxYearOfBirth").Text = "1970";
            // An empty text leaves the patient outside any folder.
            h.Get<ComboBox>("comboBox1Patient").Text = folder;
            h.Click("buttonSavePatient");
        }

        static string[] Column(FormHarness h, int c)
        {
            // Text of cell c in every row, from top to bottom.
            return h.Get<ListView>("listView1").Items.Cast<ListViewItem>().Select(i => i.SubItems[c].Text).ToArray();
        }

        static IniFile Data(FormHarness h) { return new IniFile(Path.Combine(h.Folder, "Data", "HRV2.ini")); }

        static void Select(FormHarness h, int row)
        {
            h.Get<ListView>("listView1").Items[row].Selected = true;
            h.Pump(100);
        }

        [Fact]
        public void AddPatientAsksForEachEmptyFieldThenSaves()
        {
            using (FormHarness h = new FormHarness())
            {
                h.Click("buttonAddNew");
                // Each save reports only the first empty field, in this order: sex, given name,
                // family name, year of birth.
                h.Click("buttonSavePatient");
                h.Get<RadioButton>("radioButtonMale").Checked = true;
                h.Click("buttonSavePatient");
                h.Get<TextBox>("textBoxGivenName").Text = "John";
                h.Click("buttonSavePatient");
                h.Get<TextBox>("textBoxFamilyName").Text = "Smith";
                h.Click("buttonSavePatient");
                Assert.Equal(new[] { "Sex of Patient 1 must be specified.", "Given Name of Patient 1 must be specified.",
                    "Family Name of Patient 1 must be specified.", "Year Of Birth of Patient 1 must be specified." }, h.Messages);
                // Nothing is stored until every required field is filled.
                Assert.Empty(h.Get<ListView>("listView1").Items);
                Assert.Equal("", Data(h).Read("1", "Patients"));
                h.Get<TextBox>("textBoxYearOfBirth").Text = "1970";
                h.Get<RichTextBox>("richTextBoxComments").Text = "a\nb";
                h.Click("buttonSavePatient");
                // The newline in the comments is stored as '#', the fifth field stays empty, and
                // the last field, the folder, is empty.
                Assert.Equal("Male^John^Smith^1970^^a#b^", Data(h).Read("1", "Patients"));
                Assert.Equal("1", Data(h).Read("Patients", "Settings"));
                Assert.Equal(new[] { "John" }, Column(h, 2));
                Assert.Equal("a b", Column(h, 6)[0]);
                // The card is cleared after a successful save.
                Assert.Equal("", h.Get<TextBox>("textBoxGivenName").Text);
            }
        }

        [Fact]
        public void SelectFillsCardSaveKeepsIdCancelDiscards()
        {
            using (FormHarness h = With("Male^John^Smith^1970^^x^", "Female^Ann^Lee^1985^^note^"))
            {
                Select(h, 0);
                Assert.Equal("1", h.Get<Label>("labelIdPatientNumber").Text);
                Assert.True(h.Get<RadioButton>("radioButtonMale").Checked);
                Assert.Equal(new[] { "John", "Smith", "1970" }, new[] { "textBoxGivenName", "textBoxFamilyName", "textBoxYearOfBirth" }
                    .Select(n => h.Get<TextBox>(n).Text));
                Assert.True(h.Get<Button>("buttonDelete").Enabled);
                h.Get<TextBox>("textBoxGivenName").Text = "Jack";
                h.Click("buttonSavePatient");
                // Saving a selected patient rewrites its record in place, so there are still two
                // rows and the count is still 2.
                Assert.Equal(new[] { "Jack", "Ann" }, Column(h, 2));
                Assert.Equal("2", Data(h).Read("Patients", "Settings"));
                Select(h, 1);
                Assert.True(h.Get<RadioButton>("radioButtonFemail").Checked);
                h.Get<TextBox>("textBoxGivenName").Text = "Zed";
                h.Click("buttonCancel");
                // Cancel clears the card and the id label, and the list keeps the saved names.
                Assert.Equal("", h.Get<TextBox>("textBoxGivenName").Text);
                Assert.Equal("", h.Get<Label>("labelIdPatientNumber").Text);
                Assert.Equal(new[] { "Jack", "Ann" }, Column(h, 2));
                Assert.Empty(h.Errors);
            }
        }

        [Fact]
        public void FilterKeepsRowsHoldingEveryWordAndClearShowsAll()
        {
            using (FormHarness h = With("Male^John^Smith^1970^^^", "Female^Ann^Smith^1985^^^", "Male^Bob^Jones^1970^^^"))
            {
                // Words are comma-separated and matched without case. Only John Smith 1970 holds
                // both SMITH and 1970: Ann Smith 1985 lacks 1970, and Bob Jones 1970 lacks SMITH.
                h.Get<TextBox>("textBoxFilter").Text = "SMITH,1970";
                h.Click("buttonSearch");
                Assert.Equal(new[] { "1" }, Column(h, 0));
                Assert.Equal("1 Patient(s) found", h.Get<Label>("labelSearchResults").Text);
                h.Call("labelClearFilter_Click", null, EventArgs.Empty);
                Assert.Equal("", h.Get<TextBox>("textBoxFilter").Text);
                // With the filter text cleared, a search lists every patient again.
                h.Click("buttonSearch");
                Assert.Equal(new[] { "1", "2", "3" }, Column(h, 0));
            }
        }

        [Fact]
        public void DeleteAsksAndRemovesPatientWithRecordingsByButtonOrRedX()
        {
            using (FormHarness h = With("Male^John^Smith^1970^^^", "Female^Ann^Lee^1985^^^"))
            {
                string data = Path.Combine(h.Folder, "Data");
                Select(h, 0);
                // No is queued before the click, because PerformClick runs the handler and its
                // question at once while the answerer works inside the box's loop.
                h.Answers.Enqueue(DialogResult.No);
                h.Click("buttonDelete");
                h.Pump(600);
                Assert.Equal(new[] { "Are you sure that you would like to delete Id 1 ?" }, h.Messages);
                Assert.Equal(new[] { "1", "2" }, Column(h, 0));
                // After No, the patient and its recording are untouched.
                Assert.True(File.Exists(Path.Combine(data, "1" + Rec)));

                h.Answers.Enqueue(DialogResult.Yes);
                h.Click("buttonDelete");
                h.Pump(600);
                Assert.Equal(new[] { "2" }, Column(h, 0));
                Assert.Equal("", Data(h).Read("1", "Patients"));
                // Yes removes patient 1's recording, its f- file, its CalculatedParameters entry
                // and the section named after its recording, while patient 2's recording stays.
                Assert.False(File.Exists(Path.Combine(data, "1" + Rec)));
                Assert.False(File.Exists(Path.Combine(data, "f-1" + Rec)));
                Assert.Equal("", Data(h).Read("f-1" + Rec, "CalculatedParameters"));
                Assert.Equal("", Data(h).Read("fharm", "1" + Rec));
                Assert.True(File.Exists(Path.Combine(data, "2" + Rec)));

                ListView list = h.Get<ListView>("listView1");
                Select(h, 0);
                // A click on column 2 only selects, while column 8 asks to delete. The Yes queued
                // after the column-2 click is not used there, so it answers the column-8 question,
                // and Messages grows from 2 to 3 only then.
                foreach (int c in new[] { 2, 8 })
                {
                    System.Drawing.Rectangle x = list.Items[0].SubItems[c].Bounds;
                    // Clicks the centre of the cell's bounds through the private handler.
                    h.Call("listView1_MouseClick", list, new MouseEventArgs(MouseButtons.Left, 1, x.X + x.Width / 2, x.Y + x.Height / 2, 0));
                    h.Answers.Enqueue(DialogResult.Yes);
                    h.Pump(600);
                    Assert.Equal(c == 2 ? 2 : 3, h.Messages.Count);
                }
                Assert.Empty(list.Items);
                Assert.Equal("", Data(h).Read("2", "Patients"));
                Assert.Empty(h.Errors);
            }
        }

        [Fact]
        public void FoldersShowTheCurrentFolderAndDeleteItWithItsPatients()
        {
            using (FormHarness h = new FormHarness())
            {
                // The folder setting lives in the HRV2.ini next to Dict.ini, not in Data.
                IniFile app = new IniFile(Path.Combine(h.Folder, "HRV2.ini"));
                h.Get<RadioButton>("radioYesFolder").Checked = true;
                Assert.Equal("1", app.Read("Folders", "Parameters"));
                Assert.True(h.Get<ComboBox>("comboBoxFolders").Visible);
                // Bob is added with no folder, before Ward exists.
                Add(h, "Bob", "Jones", "");
                h.Get<TextBox>("textBoxNewFolder").Text = "Ward";
                // Saving a new folder makes it current, which hides Bob.
                h.Click("buttonSaveFolder");
                Assert.Equal("Ward", h.Get<ComboBox>("comboBoxFolders").Text);
                Assert.Empty(h.Get<ListView>("listView1").Items);
                Add(h, "Ann", "Lee", "Ward");
                Assert.Equal(new[] { "Ann" }, Column(h, 2));
                Assert.Equal("Ward", Column(h, 7)[0]);
                ComboBox current = h.Get<ComboBox>("comboBoxFolders");
                // Selecting the empty entry lists the patients that have no folder.
                current.SelectedItem = "";
                h.Pump(100);
                Assert.Equal(new[] { "Bob" }, Column(h, 2));
                current.SelectedItem = "Ward";
                h.Pump(100);
                Assert.Equal(new[] { "Ann" }, Column(h, 2));
                // The current folder is saved in Data/HRV2.ini.
                Assert.Equal("Ward", Data(h).Read("Name", "CurrentFolder"));
                // Gives Ann, patient 2, a recording so its removal with the folder can be checked.
                File.WriteAllText(Path.Combine(h.Folder, "Data", "2" + Rec), "800\n");

                h.Answers.Enqueue(DialogResult.Yes);
                // Yes confirms; the folder's patients, their recordings and the folder key are
                // removed, and the list shows Bob again.
                h.Click("buttonDeleteFolder");
                Assert.Equal("", Data(h).Read("2", "Patients"));
                Assert.False(File.Exists(Path.Combine(h.Folder, "Data", "2" + Rec)));
                Assert.Equal("", Data(h).Read("Ward", "Folders"));
                Assert.Equal(new[] { "Bob" }, Column(h, 2));

                h.Get<RadioButton>("radioNoFolders").Checked = true;
                // Turning folders off writes 0 and hides the folder list.
                Assert.Equal("0", app.Read("Folders", "Parameters"));
                Assert.False(h.Get<ComboBox>("comboBoxFolders").Visible);
                Assert.Empty(h.Errors);
            }
        }
    }
}
