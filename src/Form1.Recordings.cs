using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace HRV2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Number of intervals per recording; it sizes every loop here and the 600-byte minimum of
        /// an import.
        /// </summary>
        private static int SampleCount = 300;
        /// <summary>
        /// Separator put between the hour and minute tokens in recording file names.
        /// </summary>
        private static string _colon = "\uA789";
        private static char[] _colonchararray = _colon.ToCharArray();
        private string fileselected = "";
        /// <summary>
        /// Bold copy of the listView2 font, made once on first use by LV2BackColor1Session.
        /// </summary>
        private Font sessionFont;

        /// <summary>
        /// Text that does not parse in myCulture gives 0, so missing or empty stored fields count
        /// as zero rather than throwing.
        /// </summary>
        private double ParseToDouble(string value)
        {
            double result;
            if (!double.TryParse(value, NumberStyles.Float, myCulture, out result)) return 0;
            return result;
        }

        /// <summary>
        /// Rounds before formatting in myCulture, so ParseToDouble can read the text back.
        /// </summary>
        private string FormatValue(double value, int digits)
        {
            return Math.Round(value, digits).ToString(myCulture);
        }

        /// <summary>
        /// Reads the fields filename, arrintervals and _recalculate, so ImportRecording sets them
        /// first.
        /// </summary>
        private void ToEqualDistance()
        {
            int n = SampleCount;
            double[] rr = new double[n];
            double[] beat = new double[n];
            double total = 0;
            for (int i = 0; i < n; i++)
            {
                // Freshly imported intervals come from arrintervals only when _recalculate is 1;
                // the flag is cleared right after.
                rr[i] = _recalculate == 1 ? arrintervals[i] : Calc.arrIntervalData[i];
                total += rr[i];
                beat[i] = total;
            }
            _recalculate = 0;
            // Example: 300 intervals of 800 ms give total 240000 ms, frequency 1.25 beats per
            // second and fharm 1/240 Hz, the spacing between spectrum bins.
            frequency = n / (total / 1000.0);
            fharm = 1000.0 / total;

            double mean = 0;
            for (int k = 0, j = 0; k < n; k++)
            {
                // Grid point k sits at k*total/n ms; the last one, (n-1)*total/n, stays below
                // beat[n-1], so j never needs to pass n-1.
                double t = k * total / n;
                while (j < n - 1 && beat[j] < t) j++;
                // Linear interpolation between the intervals ending around t; at k=0, t is 0 and j
                // stays 0, so rr[0] is used as is.
                realInput[k] = j == 0 ? rr[0] : rr[j - 1] + (rr[j] - rr[j - 1]) * (t - beat[j - 1]) / (beat[j] - beat[j - 1]);
                imagInput[k] = 0;
                mean += realInput[k] / n;
            }
            // Removing the mean keeps the DC term out of the spectrum.
            for (int k = 0; k < n; k++) realInput[k] -= mean;

            double VLF = 0, LF = 0, HF = 0;
            for (int k = 0; k < n; k++)
            {
                ReOut[k] = 0;
                ImOut[k] = 0;
                for (int m = 0; m < n; m++)
                {
                    double angle = angularFrequency * k * m;
                    ReOut[k] += realInput[m] * Math.Cos(angle) + imagInput[m] * Math.Sin(angle);
                    ImOut[k] += imagInput[m] * Math.Cos(angle) - realInput[m] * Math.Sin(angle);
                }
                // One-sided power 2|X|²/n² for bins 1 to n/2-1; bin 0 and bins from n/2 up are set
                // to 0.
                PoOut[k] = k > 0 && k < n / 2 ? 2 * (ReOut[k] * ReOut[k] + ImOut[k] * ImOut[k]) / ((double)n * n) : 0;
                // With fharm 1/240 Hz, LF (0.04 to under 0.15 Hz) covers k 10 to 35, since k 9 is
                // 0.0375 and k 36 is exactly 0.15, which falls in HF.
                double f = k * fharm;
                if (f >= 0.0033 && f < 0.04) VLF += PoOut[k];
                if (f >= 0.04 && f < 0.15) LF += PoOut[k];
                if (f >= 0.15 && f < 0.4) HF += PoOut[k];
            }

            double[] bins = new double[30];
            double min = rr[0], max = rr[0];
            for (int i = 0; i < n; i++)
            {
                // 30 bins of 50 ms from 300 ms; an interval of 812 ms lands in bin 10 (800 to
                // 849), and intervals outside 300 to 1799 ms are left out.
                int b = (int)Math.Floor((rr[i] - 300) / 50);
                // Each interval adds 100/n, so bins hold percentages.
                if (b >= 0 && b < 30) bins[b] += 100.0 / n;
                min = Math.Min(min, rr[i]);
                max = Math.Max(max, rr[i]);
            }
            int mode = 0;
            // Strict comparison keeps the first of equally tall bins as the mode.
            for (int b = 1; b < 30; b++) if (bins[b] > bins[mode]) mode = b;

            // Layout: TP^VLF^LF^HF^LF/HF^(VLF+LF)/HF^HR | Mo^AMo^MxDMn | 30 bins. Mo is the mode
            // bin centre in seconds (bin 10 gives 0.825), and HR is 60000*n/total, 75 for 300
            // intervals over 240000 ms.
            string values = FormatValue(VLF + LF + HF, 1) + "^" + FormatValue(VLF, 1) + "^" + FormatValue(LF, 1) + "^" +
                FormatValue(HF, 1) + "^" + FormatValue(LF / HF, 2) + "^" + FormatValue((VLF + LF) / HF, 2) + "^" +
                FormatValue(60000.0 * n / total, 0) + "|" + FormatValue((325 + 50 * mode) / 1000.0, 3) + "^" +
                FormatValue(bins[mode], 1) + "^" + FormatValue((max - min) / 1000.0, 3) + "|";
            for (int b = 0; b < 30; b++) values += (b == 0 ? "" : "^") + FormatValue(bins[b], 1);

            dataIni.Write("f-" + filename, values, "CalculatedParameters");
            dataIni.Write("fharm", fharm.ToString("R", myCulture), filename);
            string[] spectrum = new string[n];
            // The round-trip "R" format lets ShowSelectedFile restore PoOut unchanged.
            for (int k = 0; k < n; k++) spectrum[k] = PoOut[k].ToString("R", myCulture);
            File.WriteAllLines("Data/f-" + filename, spectrum);

            ListViewFiles();
            if (fileselected == "") _chartageview = 1;
            else ShowSelectedFile();
        }

        /// <summary>
        /// Lists the recordings of the patient shown in labelIdPatientNumber; the yyyy-MM-dd part
        /// of the names makes ordinal sorting follow the date.
        /// </summary>
        private void ListViewFiles()
        {
            listView2.Items.Clear();
            string id = labelIdPatientNumber.Text;
            string[] patient = dataIni.Read(id, "Patients").Split('^');
            string[] files = Directory.GetFiles(Directory.GetCurrentDirectory() + "/Data", id + "-*.dat", SearchOption.TopDirectoryOnly);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                // Drops the "<id>-" prefix and the ".dat" suffix, leaving the date and time part
                // of the name.
                string date = name.Substring(id.Length + 1, name.Length - id.Length - 5);
                // The appended separators make every index read below exist even when nothing is
                // stored for the file, leaving those cells empty.
                string[] parts = (dataIni.Read("f-" + name, "CalculatedParameters") + "||").Split('|');
                string[] spectrum = (parts[0] + "^^^^^^").Split('^');
                string[] histogram = (parts[1] + "^^").Split('^');
                double Mo = ParseToDouble(histogram[0]);
                double MxDMn = ParseToDouble(histogram[2]);
                // Stress index = AMo / (2·Mo·MxDMn), taken as 0 when Mo or MxDMn is 0.
                double stress = Mo * MxDMn == 0 ? 0 : ParseToDouble(histogram[1]) / (2 * Mo * MxDMn);
                // Year of the recording minus the fourth '^' field of the patient record; a
                // missing field parses as 0.
                double age = ParseToDouble(date.Substring(0, 4)) - ParseToDouble(patient.Length > 3 ? patient[3] : "");
                ListViewItem itm = new ListViewItem(new string[] { date, spectrum[0], spectrum[1], spectrum[2], spectrum[3],
                    spectrum[4], spectrum[5], histogram[0], histogram[1], histogram[2], spectrum[6], FormatValue(stress, 1),
                    age.ToString(myCulture), "x" });
                // Needed so the red "x" and the colours set by LV2BackColor apply per cell.
                itm.UseItemStyleForSubItems = false;
                itm.SubItems[13].ForeColor = Color.Red;
                listView2.Items.Add(itm);
                if (name == fileselected) itm.Selected = true;
            }
            LV2BackColor();
        }

        /// <summary>
        /// Colours each row by its stress index; later checks overwrite earlier ones, and a value
        /// above maxOveractivation keeps LightCoral.
        /// </summary>
        private void LV2BackColor()
        {
            foreach (ListViewItem itm in listView2.Items)
            {
                double stress = ParseToDouble(itm.SubItems[11].Text);
                Color color = Color.LightCoral;
                if (stress <= maxOveractivation) color = Color.Orange;
                if (stress <= maxHighActivation) color = Color.Khaki;
                if (stress <= maxMildActivation) color = Color.PaleGreen;
                if (stress <= maxTraining) color = Color.LightSkyBlue;
                foreach (ListViewItem.ListViewSubItem sub in itm.SubItems) sub.BackColor = color;
            }
        }

        private void LV2BackColor1Session()
        {
            if (sessionFont == null) sessionFont = new Font(listView2.Font, FontStyle.Bold);
            // Bounded by both lengths, so rows and sessions of different counts do not overrun;
            // rows of the current session turn bold.
            for (int j = 0; j < listView2.Items.Count && j < sessions.Length; j++)
            {
                Font font = sessions[j] == sessidcurrent ? sessionFont : listView2.Font;
                foreach (ListViewItem.ListViewSubItem sub in listView2.Items[j].SubItems) sub.Font = font;
            }
        }

        /// <summary>
        /// Steps sessidcurrent down, not below 0, and sets _chartageview.
        /// </summary>
        private void buttonPrev2Session_Click(object sender, EventArgs e)
        {
            if (sessidcurrent > 0) sessidcurrent--;
            _chartageview = 1;
        }

        private void buttonNext2Session_Click(object sender, EventArgs e)
        {
            if (sessidcurrent < sessidmax) sessidcurrent++;
            _chartageview = 1;
        }

        private void listView1_MouseClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo info = listView1.HitTest(e.X, e.Y);
            if (info.Item == null) return;
            rowlv1 = info.Item.Index;
            collv1 = info.Item.SubItems.IndexOf(info.SubItem);
            valuelv1 = info.SubItem == null ? "" : info.SubItem.Text;
            // Column 8 is the "x" column of listView1; clicking it raises the delete-patient flag.
            // A click beside any cell gives column -1.
            if (collv1 == 8) _buttonDeletePatient = 1;
        }

        private void listView2_MouseClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo info = listView2.HitTest(e.X, e.Y);
            if (info.Item == null) return;
            rowlv2 = info.Item.Index;
            collv2 = info.Item.SubItems.IndexOf(info.SubItem);
            valuelv0 = info.Item.SubItems[0].Text;
            valuelv2 = info.SubItem == null ? "" : info.SubItem.Text;
            // Rebuilds the file name from the patient id and the row's date cell, the reverse of
            // the cutting done in ListViewFiles.
            fileselected = labelIdPatientNumber.Text + "-" + valuelv0 + ".dat";
            dataIni.Write("patient", labelIdPatientNumber.Text, "Last");
            dataIni.Write("row", rowlv2.ToString(), "Last");
            saveLastClickedFile();
            // With no spectrum file yet, the recording is recalculated first; otherwise the stored
            // spectrum is shown.
            if (!File.Exists("Data/f-" + fileselected)) buttonRecalculate_Click(sender, e);
            else ShowSelectedFile();
            // Column 13 holds the red "x", so it raises the delete-file flag.
            if (collv2 == 13) _buttonDeleteFile = 1;
        }

        private void ShowSelectedFile()
        {
            string[] lines = File.ReadAllLines("Data/f-" + fileselected);
            // The spectrum file must hold at least SampleCount lines.
            for (int k = 0; k < SampleCount; k++) PoOut[k] = ParseToDouble(lines[k]);
            CheckBoxesOff();
            // Shows the file buttons; buttonData stays hidden until buttonSourceData_Click shows
            // it.
            foreach (Button button in new Button[] { buttonResetSelection, buttonDeleteFile, buttonSourceData,
                buttonChangeScale, buttonRecalculate, buttonExportFile })
            {
                button.Visible = true;
                button.Enabled = true;
            }
            pictureBoxFourierScales();
            forload = 1;
        }

        private void buttonResetSelection_Click(object sender, EventArgs e)
        {
            fileselected = "";
            buttonData.Visible = false;
            ClearBoxFourier();
        }

        private void buttonSourceData_Click(object sender, EventArgs e)
        {
            string[] lines = File.ReadAllLines("Data/" + fileselected);
            // Spreads the intervals over 490 px; y is 310 - rr/6, so 900 ms plots at y 160 and
            // 1860 ms reaches the top.
            float step = 490f / SampleCount;
            using (Graphics g = pictureBoxFourier.CreateGraphics())
            {
                g.Clear(Color.White);
                g.DrawLine(Pens.Gray, 10, 310, 500, 310);
                g.DrawLine(Pens.Gray, 10, 310, 10, 0);
                using (Font font = new Font("Arial", 7.0f)) g.DrawString("RR (ms)", font, Brushes.Black, 15, 5);
                for (int i = 1; i < SampleCount; i++)
                    g.DrawLine(Pens.Green, 10 + (i - 1) * step, 310 - (float)ParseToDouble(lines[i - 1]) / 6,
                        10 + i * step, 310 - (float)ParseToDouble(lines[i]) / 6);
            }
            buttonData.Visible = true;
        }

        private void buttonData_Click(object sender, EventArgs e)
        {
            buttonData.Visible = false;
            pictureBoxFourierScales();
            pictureBoxFourierGraph();
        }

        private void buttonImportFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Cancelling the dialog imports nothing.
                if (dialog.ShowDialog() != DialogResult.OK) return;
                _importfilename = dialog.FileName;
            }
            ImportRecording();
        }

        private void ImportRecording()
        {
            filename = labelIdPatientNumber.Text + "-" + dateTimePickerRecord.Value.ToString("yyyy-MM-dd") + "-" +
                hoursToken + _colon + minutesToken + ".dat";
            string caption = "Import";
            string notime = "Choose the hour and the minute of the recording.";
            string exists = "The recording " + filename + " already exists.";
            string tooshort = "The file " + _importfilename + " holds fewer than " + SampleCount + " intervals.";
            // Messages switch to Russian when the selected language is "Ru".
            if (myDict.Read("Selected", "Languages") == "Ru")
            {
                caption = "Импорт";
                notime = "Выберите час и минуту записи.";
                exists = "Запись " + filename + " уже существует.";
                tooshort = "В файле " + _importfilename + " меньше " + SampleCount + " интервалов.";
            }
            // The hour and minute boxes still show their placeholder text until a value is picked.
            if (hoursToken == "HH" || minutesToken == "MM")
            {
                MessageBox.Show(notime, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (File.Exists("Data/" + filename))
            {
                MessageBox.Show(exists, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            byte[] buffers = File.ReadAllBytes(_importfilename);
            // Each interval takes two bytes, so 300 intervals need 600.
            if (buffers.Length < 2 * SampleCount)
            {
                MessageBox.Show(tooshort, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            string[] lines = new string[SampleCount];
            for (int i = 0; i < SampleCount; i++)
            {
                // High byte first: bytes 3 and 32 give 3*256+32 = 800.
                arrintervals[i] = buffers[2 * i] * 256 + buffers[2 * i + 1];
                lines[i] = arrintervals[i].ToString();
            }
            File.WriteAllLines("Data/" + filename, lines);
            // Makes ToEqualDistance read the new arrintervals instead of Calc.arrIntervalData.
            _recalculate = 1;
            ToEqualDistance();
        }

        private void timer3_Tick(object sender, EventArgs e)
        {
            // Disabling first makes the timer fire only once per start.
            timer3.Enabled = false;
            forloadbuttonWrite_Click(sender, e);
        }
    }
}
