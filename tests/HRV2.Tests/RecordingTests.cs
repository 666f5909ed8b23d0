/*
 * Drives the main form through a FormHarness to check the Intervalograms tab. Each test writes a
 * patient and recordings of 300 RR intervals into the harness folder, opens the patient, then
 * clicks cells and buttons. It reads back labels, table cells, exported and imported files and the
 * parameters stored in Data/HRV2.ini. Open, ClickCell and Values are shared by all tests, and a
 * recording is chosen before its stored parameters are read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class RecordingTests
    {
        /// <summary>
        /// Separator between hour and minute in every recording date here, as it appears in the
        /// file names the form reads and writes.
        /// </summary>
        private const string Colon = "\uA789";

        /// <summary>
        /// Builds 300 intervals in milliseconds that swing 50 ms around 800 ms at hz cycles per
        /// second. Time t advances by each interval just produced, so the sine is sampled at beat
        /// times: the first value is 800 (t = 0) and the second is taken at t = 0.8 s. A series
        /// like this has a variance of about 50² / 2 = 1250 ms².
        /// </summary>
        private static int[] Sine(double hz)
        {
            int[] rr = new int[300];
            double t = 0;
            for (int i = 0; i < 300; i++)
            {
                rr[i] = (int)Math.Round(800 + 50 * Math.Sin(2 * Math.PI * hz * t));
                t += rr[i] / 1000.0;
            }
            return rr;
        }

        /// <summary>
        /// Repeats six intervals fifty times. The mean is (3 × 800 + 2 × 850 + 700) / 6 = 800 ms.
        /// Three of every six values are 800, so half the series shares one value, and the spread
        /// is 850 − 700 = 150 ms.
        /// </summary>
        private static int[] Known()
        {
            int[] pattern = { 800, 800, 800, 850, 850, 700 };
            return Enumerable.Range(0, 300).Select(i => pattern[i % 6]).ToArray();
        }

        // Patient 1 (born in the given year) with recordings at the given dates (yyyy-MM-dd-HH꞉mm), shown on the
        // Intervalograms tab as a double-click on the patient shows it.
        private static FormHarness Open(int born, params string[] dates)
        {
            FormHarness h = new FormHarness(folder =>
            {
                Directory.CreateDirectory(Path.Combine(folder, "Data"));
                File.WriteAllText(Path.Combine(folder, "Data", "HRV2.ini"),
                    "[Settings]\nPatients=1\n[Patients]\n1=Male^John^Smith^" + born + "^^first visit after a long break^\n");
                // The year picks the content: 2023 gives a 0.25 Hz sine, 2022 the six-value
                // pattern, 2026 a flat 800 ms series and any other year a 0.1 Hz sine, one
                // interval per line.
                foreach (string date in dates)
                    File.WriteAllLines(Path.Combine(folder, "Data", "1-" + date + ".dat"),
                        (date.StartsWith("2023") ? Sine(0.25) : date.StartsWith("2022") ? Known() : date.StartsWith("2026") ? Enumerable.Repeat(800, 300).ToArray()
                            : Sine(0.1)).Select(v => v.ToString()));
            });
            // The row is selected first, since the handler call carries neither a sender nor a
            // position.
            h.Get<ListView>("listView1").Items[0].Selected = true;
            h.Pump(300);
            h.Call("listView1_DoubleClick", null, EventArgs.Empty);
            h.Pump(800);
            return h;
        }

        /// <summary>
        /// Selects the row, then sends one left click at the centre of the chosen sub-item, so the
        /// column follows from the coordinates alone.
        /// </summary>
        private static void ClickCell(FormHarness h, int row, int column, string handler = "listView2_MouseClick")
        {
            ListViewItem item = h.Get<ListView>("listView2").Items[row];
            item.Selected = true;
            Rectangle r = item.SubItems[column].Bounds;
            h.Call(handler, null, new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0));
            h.Pump(600);
        }

        /// <summary>
        /// Splits on both '|' and '^', so every stored field lands in one flat array indexed from
        /// zero.
        /// </summary>
        private static string[] Values(string date)
        {
            return new IniFile("Data/HRV2.ini").Read("f-1-" + date + ".dat", "CalculatedParameters").Split('|', '^');
        }

        [Fact]
        public void SpectrumBandsAndHistogramFollowTheIntervals()
        {
            using (FormHarness h = Open(1970, "2021-01-05-10" + Colon + "00", "2022-01-05-10" + Colon + "00", "2023-01-05-10" + Colon + "00"))
            {
                // Each recording is chosen once before its stored parameters are read.
                for (int row = 0; row < 3; row++) ClickCell(h, row, 0);
                string[] lf = Values("2021-01-05-10" + Colon + "00");
                double tp = double.Parse(lf[0]);
                // The 0.1 Hz sine should give a total power near 1250 ms², with over 90% at index
                // 2, since 0.1 Hz lies in the standard LF band.
                Assert.InRange(tp, 1100, 1400);
                Assert.True(double.Parse(lf[2]) > 0.9 * tp);
                string[] hf = Values("2023-01-05-10" + Colon + "00");
                // At 0.25 Hz, inside the standard HF band, the power moves to index 3.
                Assert.True(double.Parse(hf[3]) > 0.9 * double.Parse(hf[0]));
                string[] known = Values("2022-01-05-10" + Colon + "00");
                // Compared as text, so the number formatting is part of the check: half the
                // intervals share one value, and the range is 0.15 s.
                Assert.Equal(new[] { "0.825", "50", "0.15" }, known.Skip(7).Take(3).ToArray());
                Assert.Equal("50", known[10 + 10]);
                ListViewItem row1 = h.Get<ListView>("listView2").Items[1];
                Assert.Equal("202", row1.SubItems[11].Text);
                Assert.Equal(Color.LightCoral, row1.SubItems[0].BackColor);
                Assert.Equal("52", row1.SubItems[12].Text);
                Assert.Empty(h.Errors);
            }
        }

        [Fact]
        public void ChosenRecordingShowsItsGraphsScaleRecalculationAndSourceData()
        {
            string date = "2024-01-05-10" + Colon + "30";
            using (FormHarness h = Open(1970, date, "2026-01-05-10" + Colon + "30"))
            {
                ClickCell(h, 0, 0);
                Assert.StartsWith("StressInd = ", h.Get<Label>("labelline3").Text);
                Assert.False(h.Get<CheckBox>("checkBoxTP").Visible);
                Assert.False(h.Get<PictureBox>("oscillogramBox").Visible);
                string before = string.Join("^", Values(date));
                // A text that is not a number leaves the scale target at 0, while a valid one is
                // stored as given.
                h.InputText = "1.2.3";
                h.Click("buttonChangeScale");
                Assert.Equal(0.0, h.Get<double>("_changescaleto"));
                h.InputText = "500";
                h.Click("buttonChangeScale");
                Assert.Equal(500.0, h.Get<double>("_changescaleto"));
                // Recalculating unchanged intervals must reproduce the stored parameters exactly.
                h.Click("buttonRecalculate");
                Assert.Equal(before, string.Join("^", Values(date)));
                // Recalculate is pressed again with no row selected, and the empty Messages list
                // at the end shows that it reported nothing.
                h.Get<ListView>("listView2").Items[0].Selected = false;
                h.Click("buttonRecalculate");
                h.Click("buttonSourceData");
                Assert.True(h.Get<Button>("buttonData").Visible);
                h.Click("buttonData");
                Assert.False(h.Get<Button>("buttonData").Visible);
                // Reset clears the chosen file name and brings the TP check box back.
                h.Click("buttonResetSelection");
                Assert.Equal("", h.Get<string>("fileselected"));
                Assert.True(h.Get<CheckBox>("checkBoxTP").Visible);
                ClickCell(h, 1, 0); // a recording of equal intervals: no VLF, LF or HF
                Assert.StartsWith("StressInd = ", h.Get<Label>("labelline3").Text);
                Assert.Empty(h.Messages);
                Assert.Empty(h.Errors);
            }
        }

        [Fact]
        public void ExportThenImportMakesANewRecordingButNeverOverwrites()
        {
            string date = "2024-01-05-10" + Colon + "30";
            using (FormHarness h = Open(1970, date))
            {
                ClickCell(h, 0, 0);
                // The export holds 2 bytes per interval, high byte first: 300 × 2 = 600 bytes, so
                // interval 7 sits at bytes 14 and 15.
                h.Click("buttonExportFile");
                byte[] bytes = File.ReadAllBytes("Export/e-1-" + date + ".dat");
                int[] rr = Sine(0.1);
                Assert.Equal(600, bytes.Length);
                Assert.Equal(rr[7], bytes[14] * 256 + bytes[15]);

                // The first import runs before an hour and minute are chosen, and it yields only
                // the message asking for them.
                h.Set("_importfilename", Path.GetFullPath("Export/e-1-" + date + ".dat"));
                h.Get<DateTimePicker>("dateTimePickerRecord").Value = new DateTime(2025, 2, 10);
                h.Call("ImportRecording");
                h.Get<ComboBox>("comboBoxHH").SelectedIndex = 11;
                h.Get<ComboBox>("comboBoxMM").SelectedIndex = 45;
                h.Call("ImportRecording");
                h.Pump(400);
                ListView table = h.Get<ListView>("listView2");
                Assert.Equal(2, table.Items.Count);
                ListViewItem imported = table.Items[1];
                Assert.Equal("2025-02-10-11" + Colon + "45", imported.Text);
                Assert.Equal(table.Items[0].SubItems[1].Text, imported.SubItems[1].Text);
                Assert.Equal("55", imported.SubItems[12].Text);

                // The target name is taken by marker text, so the next import must leave that file
                // untouched and report it.
                File.WriteAllText("Data/1-2025-02-10-11" + Colon + "45.dat", "kept");
                h.Call("ImportRecording");
                Assert.Equal("kept", File.ReadAllText("Data/1-2025-02-10-11" + Colon + "45.dat"));
                // 598 bytes make 299 intervals, one short of 300, so no recording is created.
                File.WriteAllBytes("short.bin", new byte[598]);
                h.Set("_importfilename", Path.GetFullPath("short.bin"));
                h.Get<DateTimePicker>("dateTimePickerRecord").Value = new DateTime(2025, 2, 11);
                h.Call("ImportRecording");
                Assert.False(File.Exists("Data/1-2025-02-11-11" + Colon + "45.dat"));

                File.Delete("Export/e-1-" + date + ".dat");
                File.Delete("Data/1-" + date + ".dat");
                h.Click("buttonExportFile");
                Assert.False(File.Exists("Export/e-1-" + date + ".dat"));
                // The successful import adds no message, and every other step adds exactly one, in
                // this order.
                Assert.Equal(new[] { "File 1-" + date + ".dat exported to the directory Export", "Choose the hour and the minute of the recording.",
                    "The recording 1-2025-02-10-11" + Colon + "45.dat already exists.", "The file " + Path.GetFullPath("short.bin") +
                    " holds fewer than 300 intervals.", "The file 1-" + date + ".dat could not be read." }, h.Messages.ToArray());
            }
        }

        [Fact]
        public void RecordingIsEditedAndDeletedFromItsRow()
        {
            using (FormHarness h = Open(1970, "2024-01-05-10" + Colon + "30", "2024-01-06-10" + Colon + "30"))
            {
                ListView table = h.Get<ListView>("listView2");
                // Column 1 is chosen, then a double-click on it writes InputText into that cell.
                ClickCell(h, 0, 1);
                h.InputText = "123.4";
                ClickCell(h, 0, 1, "listView2_MouseDoubleClick");
                Assert.Equal("123.4", table.Items[0].SubItems[1].Text);

                // The queued Yes answers the question raised by the click in column 13.
                h.Answers.Enqueue(DialogResult.Yes);
                ClickCell(h, 0, 13);
                h.Pump(600);
                // Deleting removes the row, the recording and its f- file, but leaves the other
                // day's recording.
                Assert.Single(table.Items);
                Assert.False(File.Exists("Data/1-2024-01-05-10" + Colon + "30.dat"));
                Assert.False(File.Exists("Data/f-1-2024-01-05-10" + Colon + "30.dat"));
                Assert.True(File.Exists("Data/1-2024-01-06-10" + Colon + "30.dat"));
                Assert.Single(h.Messages);
            }
        }

        [Fact]
        public void SessionsTwentyDaysApartArePagedWithPreviousAndNext()
        {
            using (FormHarness h = Open(1970, "2024-01-05-10" + Colon + "30", "2024-01-25-09" + Colon + "15"))
            {
                h.Pump(600);
                // The comment is cut to its first 15 characters, "first visit aft", followed by
                // "...".
                Assert.Equal("Patient: John Smith (Id 1), Male, 1970, first visit aft...", h.Get<Label>("labelPatientString").Text);
                ListView table = h.Get<ListView>("listView2");
                Button previous = h.Get<Button>("forloadbuttonPrev"), next = h.Get<Button>("forloadbuttonNext");
                // The two recordings, 20 days apart, form two sessions. The later one, index 1, is
                // current at first, so only Previous shows and only its row is bold.
                Assert.Equal(1, h.Get<int>("sessidcurrent"));
                Assert.True(previous.Visible);
                Assert.False(next.Visible);
                Assert.True(table.Items[1].SubItems[0].Font.Bold);
                Assert.False(table.Items[0].SubItems[0].Font.Bold);
                previous.PerformClick();
                h.Pump(600);
                Assert.Equal(0, h.Get<int>("sessidcurrent"));
                Assert.True(next.Visible);
                Assert.True(table.Items[0].SubItems[0].Font.Bold);
                next.PerformClick();
                h.Pump(600);
                Assert.Equal(1, h.Get<int>("sessidcurrent"));
                Assert.Empty(h.Errors);
            }
        }

        [Fact]
        public void IntervalogramsNeedAPatientOfSixteen()
        {
            using (FormHarness h = new FormHarness())
            {
                h.Call("listView1_DoubleClick", null, EventArgs.Empty);
                Assert.StartsWith("Select a patient first.", h.Messages.Single());
            }
            // A patient born ten years ago is refused, and the Patients tab stays selected.
            using (FormHarness h = Open(DateTime.Today.Year - 10))
            {
                Assert.Equal("The patient John Smith is too young.\nMust be 16 years of age.", h.Messages.Single());
                Assert.Equal("Patients", h.Get<TabControl>("tabControl1").SelectedTab.Name);
            }
        }

        [Fact]
        public void LastVisitShowsTheLastRecordingOrTheOneLastChosen()
        {
            using (FormHarness h = Open(1970, "2024-01-05-10" + Colon + "30", "2024-01-25-09" + Colon + "15"))
            {
                ListView patients = h.Get<ListView>("listView1");
                Label label = h.Get<Label>("lastVisitLabel");
                Assert.Equal("1-2024-01-25-09" + Colon + "15.dat", label.Text);
                ClickCell(h, 0, 0);
                // Reselecting the patient refreshes the label to the chosen recording, which is
                // also stored under the key fileselected in section Last.
                patients.Items[0].Selected = false;
                patients.Items[0].Selected = true;
                h.Pump(600);
                Assert.Equal("1-2024-01-05-10" + Colon + "30.dat", label.Text);
                Assert.Equal("1-2024-01-05-10" + Colon + "30.dat", new IniFile("Data/HRV2.ini").Read("fileselected", "Last"));
            }
        }
    }
}
