/*
 * Shows and manages the Intervalograms tab: it draws the last visit's interval bars and waveform
 * from files under Data, deletes a patient's files and settings entries, checks the selected
 * patient before showing the tab, and builds the recording controls for a USB device.
 * ClearBoxFourier clears the chart images and calls ClearBoxFourier2, which lays out and wires the
 * runtime controls and ends with OpenUSB. After a successful open, OpenUSB calls USBclear, which
 * zeroes the shared buffers in oscil and Calc, removes the runtime controls and calls
 * ClearBoxFourier2 again. On that nested pass OpenUSB sees "opened" in the device label and
 * returns early, so the chain stops after one rebuild. EcgPaint draws one bar per collected cardio
 * interval, using the counter in Calc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Timers;


namespace HRV2
{
    public partial class Form1 : Form
    {
        #region forload

        /// <summary>
        /// Draws the patient's most recent session into two picture boxes. The first 300 lines of
        /// the data file become a bar chart. The optional "o-" file of the same name becomes a
        /// polyline of up to 675 points. Both are drawn straight onto the controls through
        /// CreateGraphics.
        /// </summary>
        private void show2lastpictures()
        {
            lastVisitLabel.Text = "";
            string patientId = labelIdPatientNumber.Text;
            // With no patient selected or no last visit, the label stays empty and nothing is
            // drawn.
            if (patientId == "") return;
            string lastFile = GetLastVisit2(patientId);
            if (lastFile == "") return;
            lastVisitLabel.Text = lastFile;

            double[] intervals = new double[300];
            string[] lines = File.ReadAllLines("Data/" + lastFile);
            // Exactly 300 lines are read, one interval value per line.
            for (int i = 0; i < 300; i++) intervals[i] = Convert.ToDouble(lines[i]);

            // Values are shifted so 400 maps to the bottom of the 100-pixel box and 1200 to the
            // top. Anything below 400 is clamped to 0, giving an empty bar.
            double minimum = 400;
            double maximum = 1200;
            for (int i = 0; i < 300; i++)
            {
                intervals[i] -= minimum;
                if (intervals[i] < 0) intervals[i] = 0;
            }
            double scale = maximum - minimum;
            if (scale == 0) scale = 1;
            // The scale becomes 100 / 800 = 0.125 pixels per unit. For example, an interval of
            // 1000 gives (1000 - 400) * 0.125 = 75, so y = 25 and the bar runs from y 25 down to
            // 100.
            scale = 100 / scale;

            Graphics ivgCanvas = pictureBoxIVG.CreateGraphics();
            for (int x = 0; x < 300; x++)
            {
                // There is no upper clamp: values above 1200 give a negative y, and the bar starts
                // above the visible area.
                int y = (int)(100 - intervals[x] * scale);
                ivgCanvas.DrawLine(Pens.Green, x, y, x, 100);
            }
            ivgCanvas.Dispose();

            if (!File.Exists("Data/o-" + lastFile)) return;
            string[] points = File.ReadAllLines("Data/o-" + lastFile);
            int x1 = 0, x2 = 0, y1 = 0, y2 = 0;
            Graphics ecgCanvas = pictureBoxECG.CreateGraphics();
            // At most 675 points are drawn, or fewer if the file is shorter.
            int count = 675;
            if (points.Length < count) count = points.Length;
            for (int i = 0; i < count; i++)
            {
                // Empty lines are skipped, so the next segment joins the last non-empty point.
                if (points[i] == "") continue;
                x1 = x2;
                x2 = i;
                y1 = y2;
                // Each value is divided by 5 and subtracted from 95. For example, a value of 250
                // is plotted at y = 45.
                y2 = (int)(95 - Convert.ToDouble(points[i]) / 5);
                ecgCanvas.DrawLine(Pens.Green, x1, y1, x2, y2);
            }
            ecgCanvas.Dispose();
        }

        #region Controls

        /// <summary>
        /// Only empties the filter text box; it does not refresh the list itself.
        /// </summary>
        private void labelClearFilter_Click(object sender, EventArgs e)
        {           
            textBoxFilter.Text = "";
        }

        private void buttonSearch_Click(object sender, EventArgs e)
        {
            ListViewPatients();
        }
        #endregion

        /// <summary>
        /// Sets the _buttonDeletePatient field to 1 and does nothing else. The deletion itself is
        /// in buttonDelete_PerformClick.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            _buttonDeletePatient = 1;
        }

        /// <summary>
        /// Deletes the selected patient after a confirmation. This removes every .dat file whose
        /// name starts with the Id, their "f-" and "o-" companions, and the matching settings
        /// entries, then refreshes the patient list.
        /// </summary>
        private void buttonDelete_PerformClick()
        {
            string Id = labelIdPatientNumber.Text;  string caption="";  string message="";string messageNot = "";
            // Texts come from the selected language; messageNot holds the confirmation question.
            // For a language other than En or Ru, all three strings stay empty.
            if (myDict.Read("Selected","Languages")=="En") { caption = "Delete Id"; message = "Select a patient first."; messageNot = "Are you sure that you would like to delete Id " + Id + " ?"; };
            if (myDict.Read("Selected", "Languages") == "Ru") { caption = "Удалить Ид"; message = "Сначала выберите пациента."; messageNot = "Вы уверены что хотите удалить пациента с Ид " + Id + " ?"; };
            // The group box caption must be the selected-patient title in one of the two
            // languages; otherwise deletion is refused.
            if (Id == "" || (groupBox1.Text != "Selected Patient" && groupBox1.Text != "Выбранный Пациент"))
            {
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (MessageBox.Show(messageNot, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            
            // The search uses the absolute current directory, while the deletes below use the
            // relative "Data/" path. Both resolve to the same folder.
            string[] fileEntries = Directory.GetFiles(Directory.GetCurrentDirectory() + "/Data", "*.dat", SearchOption.TopDirectoryOnly);
            foreach (string file in fileEntries)
            {
                string[] p1 = file.Split('\\', '/');
                string name = p1[p1.Length - 1];
                string[] p2 = name.Split('-');
                // The whole text before the first '-' must equal the Id. For Id 12, the file
                // "12-x.dat" matches but "120-x.dat" does not.
                if (p2[0] != Id) continue;
                File.Delete("Data/" + name);
                // The "f-" file is deleted without an existence check, unlike the "o-" file below.
                File.Delete("Data/f-" + name);
                if (File.Exists("Data/o-" + name)) File.Delete("Data/o-" + name);
                // Drops the calculated-parameters key for this file, then the whole settings
                // section named after it.
                dataIni.DeleteKey("f-" + name, "CalculatedParameters");
                dataIni.DeleteSection(name);
            }
            dataIni.DeleteKey(Id, "Patients");
            // Changing the caption makes the guard above refuse a second delete until a patient is
            // selected again.
            groupBox1.Text = "Wait for status";
            ClearPatientFields();
            ListViewPatients();
        }

        #region Intervalograms. Main

        /// <summary>
        /// Prepares the Intervalograms tab for the patient shown in labelIdPatientNumber. Without a
        /// stored record it warns and switches to the Patients tab. If the patient is under 16 by
        /// year difference, it rejects them. Otherwise it builds the patient summary line, fills
        /// the file list and shows the chart check boxes.
        /// </summary>
        private void TabIntervalogramSelected()
        {
            labelline1.Text = "";
            labelline1n.Text = "";
            labelline2.Text = "";
            labelline2n.Text = "";
            labelline3.Text = "";
            labelline3n.Text = "";
            labelline4.Text = "";
            labelline4n.Text = "";

            comboBoxHH.Text = hoursToken;
            comboBoxMM.Text = minutesToken;

            // Resets the selected file, so no session stays chosen from an earlier visit to the
            // tab.
            fileselected = "";
            string caption = "";
            string message = "";

            string patientId = labelIdPatientNumber.Text;
            // The record is a '^'-separated string. Field 0 is sex, fields 1 and 2 are names,
            // field 3 is birth year and field 5 is an optional note.
            string line = dataIni.Read(patientId, "Patients");
            if (line == "")
            {
                labelPatientString.Text = "";
                listView2.Items.Clear();
                if (myDict.Read("Selected", "Languages") == "En") { caption = "Intervalograms"; message = "Select a patient first. \nFor this click patient name in the table on the Patients tab."; }
                if (myDict.Read("Selected", "Languages") == "Ru") { caption = "Интервалограммы"; message = "Сначала выберите пациента. \nДля этого кликните по имени пациента в строке таблицы на вкладке Пациенты."; }
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Sends the user back to the Patients tab and refreshes it there, so the tab
                // cannot be used without a record.
                tabControl1.SelectedTab = tabControl1.TabPages["Patients"];
                TabPatientSelected();
                return;
            }


            DateTime today = DateTime.Today;
            int yearnow = Convert.ToInt32(today.ToString("yyyy"));

            tabControl1.TabPages["Intervalograms"].Enabled = true;
            if (line == "")
            {
                labelPatientString.Text = "";
                listView2.Items.Clear();
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                tabControl1.SelectedTab = tabControl1.TabPages["Patients"];
                TabPatientSelected();
                return;
            }
            string[] st = line.Split('^');
            int yearbirth = Convert.ToInt32(st[3]);
            // Only calendar years are compared, so a difference of 15 is rejected whatever the
            // birthday.
            if (yearnow - yearbirth < 16)
            {
                if (myDict.Read("Selected", "Languages") == "En")
                    message = "The patient " + st[1] + " " + st[2] + " is too young.\nMust be 16 years of age.";
                if (myDict.Read("Selected", "Languages") == "Ru")
                    message = "Пациент " + st[1] + " " + st[2] + " слишком молод.\nЕму должно быть не меньше 16 лет.";
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                tabControl1.SelectedTab = tabControl1.TabPages["Patients"];
                return;
            }
            string p = "Patient: ";
            if (myDict.Read("Selected", "Languages") == "Ru")
            {
                p = "Пациент: ";
                // In Russian, any value other than "Male" is shown as Ж.
                if (st[0] == "Male") st[0]="M";
                else st[0]="Ж";
            }

            labelPatientString.Text = p + st[1] + " " + st[2] + " (Id " + patientId + "), " + st[0];
            labelPatientString.Text += ", " + st[3];
            // A record with fewer than six fields throws on st[5]; the empty catch then just
            // leaves the note off. '#' stands for spaces in the note, which is cut to 15
            // characters plus "...".
            try
            { string note = st[5].Replace('#', ' '); if (note != "") labelPatientString.Text += ", " + (note.Length > 15 ? note.Substring(0, 15) + "..." : note); }
            catch (Exception) { }

            ListViewFiles();

            CheckBoxesOn();
            // Sets ticks to 1 after the list and check boxes are ready.
            ticks = 1;
        }

        #endregion

        #region HRV
        /// <summary>
        /// Clears all chart images, sets _chartageview to 1, restores the check boxes, and rebuilds
        /// the recording controls through ClearBoxFourier2.
        /// </summary>
        private void ClearBoxFourier()
        {
            pictureBoxFourier.Image = null;
            pictureBoxCircle.Image = null;
            pictureBoxHisto.Image = null;
            pictureBoxLine1.Image = null;
            pictureBoxLine2.Image = null;
            pictureBoxLine3.Image = null;
            pictureBoxLine4.Image = null;
            _chartageview = 1;
            CheckBoxesOn();

            ClearBoxFourier2();
        }
        #endregion HRV

        /// <summary>
        /// Creates or refreshes the runtime controls of the Intervalograms tab with fixed positions
        /// and language-dependent texts, then tries to open the device. It may run many times, so
        /// most handlers are removed before being added; otherwise each call would attach another
        /// copy.
        /// </summary>
        private void ClearBoxFourier2()//forload
        {
            forloadbuttonPrev.Location = new Point(10, 384);
            forloadbuttonPrev.Width = 154; forloadbuttonPrev.Height = 24;
            forloadbuttonPrev.Text = "Previous session";
            if (myDict.Read("Selected", "Languages") == "Ru") forloadbuttonPrev.Text = "Прошлая сессия";
            Intervalograms.Controls.Add(forloadbuttonPrev);
            forloadbuttonPrev.BringToFront();
            forloadbuttonPrev.Visible = false;

            forloadbuttonNext.Location = new Point(208, 384);
            forloadbuttonNext.Width = 154; forloadbuttonNext.Height = 24;
            forloadbuttonNext.Text = "Next session";
            if (myDict.Read("Selected", "Languages") == "Ru") forloadbuttonNext.Text = "Следующая сессия";
            Intervalograms.Controls.Add(forloadbuttonNext);
            forloadbuttonNext.BringToFront();
            forloadbuttonNext.Visible = false;

            // The Prev/Next handlers use a one-shot flag instead of remove-then-add. Once it is
            // reset to 0, later calls do not attach them again.
            if (bridgePrevNext == 1)
            {
                bridgePrevNext = 0;
                this.forloadbuttonPrev.Click += new EventHandler(this.buttonPrev2Session_Click);
                this.forloadbuttonNext.Click += new EventHandler(this.buttonNext2Session_Click);
            }

            forloadlabelInterval.Location = new Point(373, 328);  forloadlabelInterval.Width = 250;
            forloadlabelInterval.Text = "Interval between sessions (days)";
            if (myDict.Read("Selected", "Languages") == "Ru") forloadlabelInterval.Text = "Интервал между сессиями (дней)";
            Intervalograms.Controls.Add(forloadlabelInterval);
            forloadlabelInterval.BringToFront();

            forloadcomboInterval.Location = new Point(630, 326);  forloadcomboInterval.Width = 40;            
            forloadcomboInterval.Items.Clear();
            // Offers intervals of 1 to 10 days.
            for (int i = 1; i < 11; i++) forloadcomboInterval.Items.Add(i.ToString());
            string int2session = dataIni.Read("Interval", "Settings");
            if (int2session == "") int2session = "10";
            // The stored interval, or 10 by default, is applied only while the combo is empty, so
            // a value already chosen survives each rebuild.
            if (forloadcomboInterval.Text == "") forloadcomboInterval.Text = int2session; 
            Intervalograms.Controls.Add(forloadcomboInterval);
            forloadcomboInterval.BringToFront();
            forloadcomboInterval.SelectedValueChanged -= new EventHandler(this.comboInterval_Change);
            forloadcomboInterval.SelectedValueChanged += new EventHandler(this.comboInterval_Change);

            updown.Location = new Point(710, 326); updown.Width = 40;            
            string coeff = dataIni.Read("CoefficientECG", "Settings");
            if (coeff == "") coeff = "1";

            // The stored ECG multiplier sets the up-down value, with 1 as the default. EcgPaint
            // reads this value as its vertical scale.
            updown.Value = Convert.ToInt32(coeff);
            updown.Click -= new EventHandler(this.updown_Click);
            updown.Click += new EventHandler(this.updown_Click);
            updown.ValueChanged -= new EventHandler(this.updown_Click);
            updown.ValueChanged += new EventHandler(this.updown_Click); // Mono: the arrows raise no Click

            Intervalograms.Controls.Add(updown);
            updown.BringToFront();            

            forloadlabelToday.Location = new Point(10, 450); forloadlabelToday.Width = 150;
            forloadlabelToday.Text = "Now";
            Intervalograms.Controls.Add(forloadlabelToday);
            forloadlabelToday.BringToFront();
            forloadlabelToday.Visible = false;

            forloadtextToday.Location = new Point(70, 448); forloadtextToday.Width = 130;
            // The timestamp is set with minute precision at build time; forloadWrite_Click
            // refreshes it when recording starts.
            forloadtextToday.Text = DateTime.Now.ToString("yyyy-MM-dd-HH-mm");
            Intervalograms.Controls.Add(forloadtextToday);
            forloadtextToday.BringToFront();
            forloadtextToday.Enabled = false;
            forloadtextToday.Visible = false;

            forloadlabelUSB.Location = new Point(10, 420); forloadlabelUSB.Width = 270;
            Intervalograms.Controls.Add(forloadlabelUSB);
            forloadlabelUSB.BringToFront();

            forloadWrite.Location = new Point(10, 445); forloadWrite.Text = "     Collect";
            if (myDict.Read("Selected", "Languages") == "Ru") forloadWrite.Text = "     Запись";
            forloadWrite.Font = new Font("Arial", 12);
            forloadWrite.BackColor = Color.LightGreen;
            forloadWrite.Click -= new EventHandler(this.forloadWrite_Click);
            forloadWrite.Click += new EventHandler(this.forloadWrite_Click);
            Intervalograms.Controls.Add(forloadWrite);
            forloadWrite.BringToFront();
            forloadWrite.Visible = true;

            forloadlabelRR.Location = new Point(10, 493);
            Intervalograms.Controls.Add(forloadlabelRR);
            forloadlabelRR.BringToFront();
            forloadlabelRR.Width = 300;
            forloadlabelRR.Text = "Number";
            forloadlabelRR.Font = new Font("Arial", 10);

            forloadlabelLR.Location = new Point(10, 513);
            Intervalograms.Controls.Add(forloadlabelLR);
            forloadlabelLR.BringToFront();
            forloadlabelLR.Width = 300;
            forloadlabelLR.Text = "Length";
            forloadlabelLR.Font = new Font("Arial", 10);

            forloadlabelPU.Location = new Point(10, 533);
            Intervalograms.Controls.Add(forloadlabelPU);
            forloadlabelPU.BringToFront();
            forloadlabelPU.Width = 300;
            forloadlabelPU.Text = "Pulse";
            forloadlabelPU.Font = new Font("Arial", 10);


            oscillogramBox.Location = new Point(373, 368); oscillogramBox.Width = 690; oscillogramBox.Height = 80; oscillogramBox.BackColor = Color.AliceBlue; oscillogramBox.BorderStyle = BorderStyle.FixedSingle;
            Intervalograms.Controls.Add(oscillogramBox); oscillogramBox.BringToFront(); oscillogramBox.Visible = true;
            // The paint handlers are removed and re-added so each box keeps exactly one handler
            // across rebuilds.
            oscillogramBox.Paint -= new System.Windows.Forms.PaintEventHandler(Osc_Paint);
            oscillogramBox.Paint += new System.Windows.Forms.PaintEventHandler(Osc_Paint);

            ecgBox.Location = new Point(373, 462); ecgBox.Width = 690; ecgBox.Height = 80; ecgBox.BackColor = Color.AliceBlue;
            ecgBox.BorderStyle = BorderStyle.FixedSingle;
            Intervalograms.Controls.Add(ecgBox); ecgBox.BringToFront(); ecgBox.Visible = true;
            ecgBox.Paint -= new System.Windows.Forms.PaintEventHandler(Ecg_Paint);
            ecgBox.Paint += new System.Windows.Forms.PaintEventHandler(Ecg_Paint);

            Intervalograms.Invalidate();

            // Must come last: OpenUSB may call USBclear, which removes and re-adds the controls
            // set up above.
            OpenUSB();
        }

        /// <summary>
        /// Saves the chosen interval and re-runs the tab setup, so the session list reflects the
        /// new value.
        /// </summary>
        private void comboInterval_Change(object sender, EventArgs e)
        {
            dataIni.Write("Interval", forloadcomboInterval.Text, "Settings");
            TabIntervalogramSelected();
        }

        /// <summary>
        /// Saves the multiplier on every change. It is wired to both Click and ValueChanged.
        /// </summary>
        private void updown_Click(object sender, EventArgs e)
        {
            dataIni.Write("CoefficientECG", updown.Value.ToString(), "Settings");
        }

        private void ForloadtextToday_KeyPress(object sender, EventArgs e)
        {
            MessageBox.Show("KeyPress");

        }

        private void Ecg_Paint(object sender, PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// Draws the bar for the interval at index Calc.couCardioInterval onto a Graphics object
        /// created once and then reused. Bars are 2 pixels wide at x = index * 2. The value is
        /// clamped to 400–1200 at the bottom only and scaled to 80 pixels, then multiplied by the
        /// up-down value.
        /// </summary>
        private void EcgPaint()
        {
            if (ecggraphics == null) ecggraphics = ecgBox.CreateGraphics();
            // Index 0 means a new recording, so the box is wiped before the first bar.
            if (Calc.couCardioInterval == 0) ecggraphics.Clear(Color.AliceBlue);
            double minimum = 400;
            double maximum = 1200;
            rrIntervals[Calc.couCardioInterval] = Calc.arrIntervalData[Calc.couCardioInterval] - minimum;
            if (rrIntervals[Calc.couCardioInterval] < 0) rrIntervals[Calc.couCardioInterval] = 0;
            double dif = maximum - minimum;
            dif = 80 / dif;
            int z = Convert.ToInt32(updown.Value);
            int x = Calc.couCardioInterval * 2;
            // The scale is 80 / 800 = 0.1. With an interval of 900 and a multiplier of 1: (900 -
            // 400) * 0.1 = 50, so y = 30. A multiplier of 2 gives y = -20, above the box.
            int y = (int)(80 - z * rrIntervals[Calc.couCardioInterval] * dif);
            ecggraphics.DrawLine(Pens.Green, x, y, x, 80);
            ecggraphics.DrawLine(Pens.Green, x + 1, y, x + 1, 80);
        }

        /// <summary>
        /// Toggles recording. Both branches reset the sample index and the pulse. Checking stamps
        /// the current time and starts timer3. Unchecking stops collection and resets everything
        /// through USBclear.
        /// </summary>
        private void forloadWrite_Click(object sender, EventArgs e)
        {
            oscSampleIndex = 0; _pulse = 0;
            if (forloadWrite.Checked)
            {
                forloadtextToday.Text = DateTime.Now.ToString("yyyy-MM-dd-HH-mm");
                timer3.Enabled = true;
            }
            else
            {
                RecordingControl.startCollectionCardioIntervals = false;
                USBclear();
            }
        }

        /// <summary>
        /// Stops collection and zeroes the shared buffers and counters in oscil and Calc, so the
        /// next recording starts from index 0. It then removes the runtime controls and rebuilds
        /// them with ClearBoxFourier2.
        /// </summary>
        private void USBclear()
        {
            RecordingControl.startCollectionCardioIntervals = false;
            oscillogramBox.Image = null;
            ecgBox.Image = null;
            for (int i = 0; i < oscil.arrData.Length; i++)
            { oscil.arrData[i] = 0; }
            oscil.couPoint = 0;

            for (int i = 0; i < Calc.arrIntervalData.Length; i++)
            { Calc.arrIntervalData[i] = 0; }
            Calc.couCardioInterval = 0;

            forloadWrite.Visible = false;
            Intervalograms.Controls.Remove(forloadlabelToday);
            Intervalograms.Controls.Remove(forloadtextToday);
            Intervalograms.Controls.Remove(forloadlabelInterval);
            Intervalograms.Controls.Remove(forloadcomboInterval);
            Intervalograms.Controls.Remove(updown);
            Intervalograms.Controls.Remove(forloadlabelUSB);
            Intervalograms.Controls.Remove(forloadWrite);
            Intervalograms.Controls.Remove(forloadlabelRR);
            Intervalograms.Controls.Remove(forloadlabelLR);
            Intervalograms.Controls.Remove(forloadlabelPU);
            Intervalograms.Controls.Remove(forloadbuttonPrev);
            Intervalograms.Controls.Remove(forloadbuttonNext);
            // The device label keeps its "opened" text through the rebuild, so the OpenUSB call
            // inside ClearBoxFourier2 returns early instead of opening the device again.
            ClearBoxFourier2();
        }

        /// <summary>
        /// Tries to open the USB device once. It needs a zero status from the device count, exactly
        /// one device, and a product string equal to "varc". Collect is enabled and timer2 started
        /// only after a successful open.
        /// </summary>
        private void OpenUSB()
        {
            forloadlabelToday.Text = "Now ";
            if (myDict.Read("Selected", "Languages") == "Ru") forloadlabelToday.Text = "Сейчас ";           

            // Once the label says "opened", later calls refresh only the "Now" caption. This also
            // ends the ClearBoxFourier2 → OpenUSB → USBclear loop.
            if (forloadlabelUSB.Text.IndexOf("opened") != -1)
                return;

            forloadtextToday.Text = DateTime.Now.ToString("yyyy-MM-dd-HH-mm");
            forloadlabelUSB.Text = "Device: none";
            if (myDict.Read("Selected", "Languages") == "Ru") forloadlabelUSB.Text = "Прибор: не найден";

            forloadlabelUSB.ForeColor = Color.Blue;
            // Collect stays disabled unless every check below passes.
            forloadWrite.Enabled = false;
            int NumDevices = 0;
            StringBuilder DeviceString = new StringBuilder(256);
            SLUSBXpressDLL.Status = SLUSBXpressDLL.SI_GetNumDevices(ref NumDevices);
            if (SLUSBXpressDLL.Status == 0)
            {
                if (NumDevices == 1)
                {
                    SLUSBXpressDLL.Status = SLUSBXpressDLL.SI_GetProductString(0, DeviceString, 0);
                    // A device with any other product string leaves the label at "none".
                    if (DeviceString.ToString() == "varc")
                    {
                        forloadlabelUSB.Text = "Device: found";                        

                        forloadlabelUSB.ForeColor = Color.Blue;
                        // Both timeouts are set to 3000 before opening; the handle is stored in
                        // SLUSBXpressDLL.hUSBDevice.
                        SLUSBXpressDLL.Status = SLUSBXpressDLL.SI_SetTimeouts(3000, 3000);
                        SLUSBXpressDLL.Status = SLUSBXpressDLL.SI_Open(0, ref SLUSBXpressDLL.hUSBDevice);
                        if (SLUSBXpressDLL.Status != 0)
                        {
                            forloadlabelUSB.Text = "Device: error opening";

                            forloadlabelUSB.ForeColor = Color.Red;
                            return;
                        }
                        // The label must say "opened" before USBclear runs, because the nested
                        // OpenUSB call checks for that text.
                        forloadlabelUSB.Text = "Device: opened";

                        forloadWrite.Enabled = true;
                        timer2.Enabled = true;
                        USBclear();
                        forloadlabelUSB.ForeColor = Color.Green;
                        return;
                    }
                }
                else
                {
                    // Reached whenever the count is not exactly one.
                    forloadlabelUSB.Text = "Device: too many";

                    forloadlabelUSB.ForeColor = Color.Blue;
                }
            }
        }

        /// <summary>
        /// Sets the collection flag to match the Collect button's checked state.
        /// </summary>
        private void forloadbuttonWrite_Click(object sender, EventArgs e)
        {
            if (forloadWrite.Checked)
            {
                RecordingControl.startCollectionCardioIntervals = true;
            }
            else
            {
                RecordingControl.startCollectionCardioIntervals = false;
            }
        }

        /// <summary>
        /// Shows the chart check boxes and clears the four pairs of line labels. It also disables
        /// and hides the file action buttons, so none are usable until a file is chosen.
        /// </summary>
        private void CheckBoxesOn()
        {
            labelCharts.Visible = true;
            checkBoxTP.Visible = true;
            checkBoxVLF.Visible = true;
            checkBoxLF.Visible = true;
            checkBoxHF.Visible = true;
            checkBoxLFHF.Visible = true;
            checkBoxIC.Visible = true;
            checkBoxMo.Visible = true;
            checkBoxAMo.Visible = true;
            checkBoxMx.Visible = true;
            checkBoxInd.Visible = true;
            checkBoxAge.Visible = true;
            labelline1.Text = ""; labelline1n.Text = ""; labelline2.Text = ""; labelline2n.Text = "";
            labelline3.Text = ""; labelline3n.Text = ""; labelline4.Text = ""; labelline4n.Text = "";
            buttonResetSelection.Enabled = false;
            buttonDeleteFile.Enabled = false;
            buttonSourceData.Enabled = false;
            buttonChangeScale.Enabled = false;
            buttonRecalculate.Enabled = false;
            buttonExportFile.Enabled = false;
            buttonResetSelection.Visible = false;
            buttonDeleteFile.Visible = false;
            buttonSourceData.Visible = false;
            buttonChangeScale.Visible = false;
            buttonRecalculate.Visible = false;
            buttonExportFile.Visible = false;
        }

        /// <summary>
        /// Hides only the check boxes and their caption; the line labels and file buttons are left
        /// unchanged.
        /// </summary>
        private void CheckBoxesOff()
        {
            labelCharts.Visible = false;
            checkBoxTP.Visible = false;
            checkBoxVLF.Visible = false;
            checkBoxLF.Visible = false;            
            checkBoxHF.Visible = false;
            checkBoxLFHF.Visible = false;
            checkBoxIC.Visible = false;
            checkBoxMo.Visible = false;
            checkBoxAMo.Visible = false;
            checkBoxMx.Visible = false;
            checkBoxInd.Visible = false;
            checkBoxAge.Visible = false;
        }
        #endregion forload
    }
}
