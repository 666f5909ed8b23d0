/*
 * Handles the main form's settings, list editing, language switching and live recording from the
 * USB device. On each timer2 tick, usbProcedure2 writes any pending command, reads 24 bytes and
 * decodes them into eight 16-bit channel values. It accepts plausible beat intervals, plots one
 * point of the oscillogram and hands each beat to counterOfInterval. counterOfInterval fills
 * Calc.arrIntervalData until SampleCount intervals exist, then writeFileWithCardioIntervals saves
 * them under Data and starts a recalculation. timer1 runs delayed actions through counters that
 * other code sets to 1. User-visible text comes from the myDict INI through TranslateTo.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace HRV2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Both folder radio handlers store the same "0"/"1" pair in the Parameters section and in
        /// _folderstype, so whichever one fires leaves the setting consistent. SetFolders is called
        /// afterwards so the display follows the new value.
        /// </summary>
        private void radioNoFolders_CheckedChanged(object sender, EventArgs e)
        {
            if (radioNoFolders.Checked == true)
            {
                appIni.Write("Folders", "0", "Parameters");
                _folderstype = "0";
            }
            else
            {
                appIni.Write("Folders", "1", "Parameters");
                _folderstype = "1";
            }
            SetFolders();
        }

        private void radioYesFolder_CheckedChanged(object sender, EventArgs e)
        {
            if (radioYesFolder.Checked == true)
            {
                appIni.Write("Folders", "1", "Parameters");
                _folderstype = "1";
            }
            else
            {
                appIni.Write("Folders", "0", "Parameters");
                _folderstype = "0";
            }
            SetFolders();
        }

        private void textBoxYearOfBirth_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Accepts only backspace and the characters strictly between '/' and ':', which are the
        /// digits 0 to 9. Every other key is marked handled, so it never reaches the text box.
        /// </summary>
        private void textBoxYearOfBirth_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Back)
                return;
            if ((e.KeyChar <= '/' || e.KeyChar >= ':'))
                e.Handled = true;
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a cell opens InputBox for the cell at collv2 in the clicked row. The
        /// clicked column is used only to ignore clicks in the first column, which holds the row's
        /// name. The new value changes only the list view text; nothing is saved here.
        /// </summary>
        private void listView2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView2.Items.Count == 0)
                return;
            ListViewHitTestInfo info = listView2.HitTest(e.X, e.Y);
            if (info.Item == null)
                return;
            int n = info.Item.Index;
            int column = info.Item.SubItems.IndexOf(info.SubItem);
            if (column == 0)
                return;
            string stoldvalue = info.Item.SubItems[collv2].Text;
            string stpatientname = info.Item.SubItems[0].Text;
            string stparameter = listView2.Columns[collv2].Text;
            if (InputBox("Edit", stpatientname + " : " + stparameter, ref stoldvalue) == DialogResult.OK)
                info.Item.SubItems[collv2].Text = stoldvalue;
        }

        /// <summary>
        /// Builds and shows a modal OK/Cancel prompt with a single text box, which accepts only the
        /// characters textBox_KeyPress allows. value goes in as the initial text and comes back as
        /// the box's text whichever button closed the dialog, so callers must check the returned
        /// DialogResult before using it.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();
            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;
            textBox.KeyPress += new KeyPressEventHandler(textBox_KeyPress);
            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;
            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);
            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            form.ClientSize = new System.Drawing.Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The width is recomputed after the controls are added, because the auto-sized label
            // then has its real width. For example, a label ending at 150 gives the minimum width
            // of 300, and one ending at 450 gives 460.
            form.ClientSize = new System.Drawing.Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;
            // ShowDialog blocks until OK, Cancel, Enter or Escape closes the form, because
            // AcceptButton and CancelButton are set. The text is read before Dispose, while the
            // control still exists.
            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            form.Dispose();
            return dialogResult;
        }

        /// <summary>
        /// Allows backspace, '.' and the digits 0 to 9 in InputBox, so decimal values can be typed.
        /// Nothing limits how many dots are entered, so the caller's parse must handle text such as
        /// "1.2.3".
        /// </summary>
        public static void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Back)
                return;
            if (e.KeyChar.ToString() == ".")
                return;
            if ((e.KeyChar < '0' || e.KeyChar > '9'))
                e.Handled = true;
        }

        /// <summary>
        /// The previous _changescalest is offered as the default. It is parsed into _changescaleto
        /// only on OK, and then the scales are drawn before the graph that depends on them.
        /// </summary>
        private void buttonChangeScale_Click(object sender, EventArgs e)
        {
            if (InputBox("Edit", "Change max of scale to", ref _changescalest) == DialogResult.OK)
            {
                _changescaleto = ParseToDouble(_changescalest);
                pictureBoxFourierScales();
                pictureBoxFourierGraph();
            }
        }

        /// <summary>
        /// Reloads the intervals of the selected recording from Data/&lt;patient id&gt;-&lt;row
        /// text&gt;.dat, one integer per line, into arrintervals starting at index 0, then
        /// resamples them with ToEqualDistance. _recalculate is raised before reading and lowered
        /// again on failure.
        /// </summary>
        private void buttonRecalculate_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 0)
                return;
            _recalculate = 1;
            int numline = -1;
            string stpatientid = labelIdPatientNumber.Text;
            string stdate = listView2.SelectedItems[0].Text;
            filename = stpatientid + "-" + stdate + ".dat";
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader("Data/" + filename))
                {
                    string _line;
                    while ((_line = sr.ReadLine()) != null)
                    {
                        numline++;
                        // A missing file, a non-integer line or more lines than arrintervals can
                        // hold all throw inside the try. Each of them lands in the catch, which
                        // resets _recalculate and skips ToEqualDistance.
                        arrintervals[numline] = Convert.ToInt32(_line);
                    }
                }
            }
            catch (Exception e1)
            {
                System.Console.WriteLine("The file could not be read:");
                System.Console.WriteLine(e1.Message);
                MessageBox.Show("The file " + filename + " could not be read.", "Recalculate", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                _recalculate = 0;
                return;
            }
            ToEqualDistance();
        }

        /// <summary>
        /// Each counter that other code sets to 1 advances one step per tick and fires its action
        /// when it reaches its last value. For example, _show2lp set to 1 reaches 5 on the fourth
        /// tick, and show2lastpictures runs on the fifth tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_show2lp == 1) _show2lp = 2;
            else if (_show2lp == 2) _show2lp = 3;
            else if (_show2lp == 3) _show2lp = 4;
            else if (_show2lp == 4) _show2lp = 5;
            else if (_show2lp == 5)
            {
                _show2lp = 0;
                show2lastpictures();
            }
            // This stamp is refreshed on every tick, before any early return.
            // writeFileWithCardioIntervals later splits it on '-' into five parts to build the
            // file name.
            forloadtextToday.Text = DateTime.Now.ToString("yyyy-MM-dd-HH-mm");

            if (_listviewfiles == 5)
            {
                listView2.Visible = true;
                _listviewfiles = 0;
            }
            else if (_listviewfiles == 4) _listviewfiles = 5;
            else if (_listviewfiles == 3) _listviewfiles = 4;
            else if (_listviewfiles == 2) _listviewfiles = 3;
            else if (_listviewfiles == 1) _listviewfiles = 2;
            // While _chartageview is counting, each of these branches returns. That pauses the
            // forload, delete, ticks and key-check stages for up to three ticks, until
            // ChartAgeView has run.
            if (_chartageview == 3)
            {
                _chartageview = 0;
                ChartAgeView();
                return;
            }
            if (_chartageview == 2)
            {
                _chartageview = 3;
                return;
            }
            if (_chartageview == 1)
            {
                _chartageview = 2;
                return;
            }
            if (forload == 3)
            {
                forload = 0;
                pictureBoxFourierGraph();
            }
            else if (forload == 2) forload = 3;
            else if (forload == 1) forload = 2;
            // The delete stages fire on the third tick after being set to 1. The patient deletion
            // calls buttonDelete_PerformClick, while the file deletion simulates a click on
            // buttonDeleteFile.
            if (_buttonDeletePatient == 3)
            {
                _buttonDeletePatient = 0;
                buttonDelete_PerformClick();
            }
            else if (_buttonDeletePatient == 2) _buttonDeletePatient = 3;
            else if (_buttonDeletePatient == 1) _buttonDeletePatient = 2;
            if (_buttonDeleteFile == 3)
            {
                _buttonDeleteFile = 0;
                buttonDeleteFile.PerformClick();
            }
            else if (_buttonDeleteFile == 2) _buttonDeleteFile = 3;
            else if (_buttonDeleteFile == 1) _buttonDeleteFile = 2;
            // ticks is incremented here, so ClearBoxFourier runs only once while ticks is 1 and no
            // file is selected.
            if (ticks == 1 && fileselected == "")
            {
                ticks++;
                ClearBoxFourier();
            }
            ticks1++;
            // The first check happens when ticks1 reaches its starting limit. The limit then
            // becomes 3000, and the _checkkey flag stops CheckKey from running again unless it is
            // reset elsewhere.
            if (ticks1 == ticks1max)
            {
                ticks1max = 3000;
                if (_checkkey == 0)
                {
                    _checkkey = 1;
                    CheckKey();
                }
            }
        }

        private void timer2_Tick(object sender, EventArgs e)
        //usb read  & write
        {
            usbProcedure2();
        }

        /// <summary>
        /// Runs one USB poll: a 24-byte write followed by a 24-byte read into the same buffer. The
        /// first 16 bytes of the reply are decoded as eight big-endian 16-bit channel values, and
        /// one oscillogram point is drawn. Any short or failed transfer stops polling, clears the
        /// recording checkbox, reports the error and marks the device closed.
        /// </summary>
        public void usbProcedure2()
        {
            long n;
            int k = 0, i;
            double pomData1, pomData2;
            int length = 28;
            byte[] writeBuf = new byte[length];
            int dwBytesSucessfullyTransferred = 0;
            int dwBytesToWrite = length - 4;
            int dwBytesToRead = length - 4;
            // couBytes counts polls up to 20. A beat is accepted only when it equals 20 and it
            // then resets to 0, so at least 20 polls separate two accepted beats.
            if (RecordingControl.couBytes < 20)
                RecordingControl.couBytes++;
            // The buffer is new on each call and therefore zeroed, so without a pending command
            // the device receives 24 zero bytes. Only the first three bytes ever carry a command.
            if (inOutData.signCommand)
            {
                writeBuf[0] = inOutData.command1;
                writeBuf[1] = inOutData.command2;
                writeBuf[2] = inOutData.command3;
            }
            SLUSBXpressDLL.Status = SLUSBXpressDLL.SI_Write(SLUSBXpressDLL.hUSBDevice, ref writeBuf[0],
                                                                 dwBytesToWrite, ref dwBytesSucessfullyTransferred, 0);
            if ((dwBytesSucessfullyTransferred != dwBytesToWrite) || (SLUSBXpressDLL.Status != SLUSBXpressDLL.SI_SUCCESS))
            {
                //прекращаем работу с прибором
                timer2.Enabled = false;
                forloadWrite.Checked = false;
                if (myDict.Read("Selected", "Languages") == "En")
                {
                    MessageBox.Show("Error writing to USB. Reset hardware and try again.");
                    forloadlabelUSB.Text = "Device closed";
                }
                if (myDict.Read("Selected", "Languages") == "Ru")
                {
                    MessageBox.Show("Ошибка записи в USB. Переподключите устройство и перезапустите программу.");
                    forloadlabelUSB.Text = "Устройство закрыто";
                }
                forloadlabelUSB.ForeColor = System.Drawing.Color.Red;
                Pribor.IsOpened = false;
                return;
            }
            // The pending command is cleared only after a successful write, so a command counts as
            // sent only when all of its bytes went out.
            if (inOutData.signCommand)
            {
                inOutData.signCommand = false;
            }
            dwBytesSucessfullyTransferred = 0;
            SLUSBXpressDLL.Status = SLUSBXpressDLL.SI_Read(SLUSBXpressDLL.hUSBDevice, ref writeBuf[0],
                                                                                    dwBytesToRead, ref dwBytesSucessfullyTransferred, 0);
            if (dwBytesSucessfullyTransferred != dwBytesToRead || SLUSBXpressDLL.Status != SLUSBXpressDLL.SI_SUCCESS)
            {
                //прекращаем работу с прибором
                timer2.Enabled = false;
                forloadWrite.Checked = false;
                if (myDict.Read("Selected", "Languages") == "En")
                {
                    MessageBox.Show("Error reading from USB. Reset hardware and try again.");
                    forloadlabelUSB.Text = "Device closed";
                }
                if (myDict.Read("Selected", "Languages") == "Ru")
                {
                    MessageBox.Show("Ошибка чтения из USB. Переподключите устройство и перезапустите программу.");
                    forloadlabelUSB.Text = "Устройство закрыто";
                }
                forloadlabelUSB.ForeColor = System.Drawing.Color.Red;
                Pribor.IsOpened = false;
                return;
            }
            k = 0;
            i = 0;
            do
            {
                // Two bytes form one value, high byte first. For example, bytes 3 and 32 give
                // 3*256+32 = 800. k advances by two, so the loop covers bytes 0 to 15 for channels
                // 0 to 7.
                n = writeBuf[k];
                n = n * 256;
                n = n + writeBuf[(k + 1)];
                k = k + 2;
                oscil.arrDataChannel[i] = (int)n;
                // This check runs once per loop pass, so the counter can grow by up to eight per
                // poll while channel 5 stays above 200.
                if (oscil.arrDataChannel[5] > 200)
                    oscil.TempCounter1 = oscil.TempCounter1 + 1;
                // A beat needs channel 7 to be non-zero, channel 0 (the interval) to be above 400
                // and the 20-poll spacing. Because couBytes resets here, this block runs at most
                // once per poll.
                if ((oscil.arrDataChannel[7] > 0) && (oscil.arrDataChannel[0] > 400) && (RecordingControl.couBytes == 20))
                {
                    RecordingControl.couBytes = 0;
                    RecordingControl.flagReadUSBData = true;
                    pomData1 = oscil.arrDataChannel[0];
                    pomData1 = pomData1 / 1000;
                    // Channel 0 is treated as milliseconds. For example, 800 becomes 0.8 seconds,
                    // and 1/0.8*60 gives a pulse of 75.
                    pomData1 = (1 / pomData1) * 60;
                    Calc.pulse = (int)pomData1;
                    Calc.oldCardInterv = Calc.newCardInterv;
                    Calc.newCardInterv = oscil.arrDataChannel[0];
                    // The relative change from the previous interval must be under 0.3. For
                    // example, going from 800 to 900 gives 100/800 = 0.125 and is accepted, while
                    // going from 800 to 400 gives 0.5 and is rejected. If the previous interval is
                    // 0, the division gives infinity or NaN and the check fails.
                    pomData1 = Calc.oldCardInterv - Calc.newCardInterv;
                    if (pomData1 < 0)
                        pomData1 = -pomData1;
                    pomData2 = Calc.oldCardInterv;
                    pomData1 = pomData1 / pomData2;
                    if (pomData1 < 0.3)
                    {
                        // 500 marks the beat in the trace. In kindECG mode 1 it is plotted as a
                        // spike at this poll, and it is reset to 0 at the end of the method.
                        oscil.TempCounter2 = 500;
                        counterOfInterval();
                    }
                }

                i = i + 1;
            }
            while (i <= 7);
            // couPoint is the horizontal pixel of the trace. It wraps to 0 at the picture box
            // width, which makes oscInvalidate clear the box and start again.
            oscil.couPoint = oscil.couPoint + 1;
            if (oscil.couPoint == oscillogramBox.Width)
                oscil.couPoint = 0;
            i = oscil.couPoint;
            if (RecordingControl.kindECG == 1)
                oscil.arrData[i] = oscil.TempCounter2;
            if (RecordingControl.kindECG == 2)
                oscil.arrData[i] = oscil.arrDataChannel[4] / 2;
            // Trace samples are kept for saving only while recording, and only after more than 50
            // intervals have been collected. The index is raised before the store, and samples
            // beyond the array length are dropped.
            if (forloadWrite.Checked && (Calc.couCardioInterval > 50))
            {
                oscSampleIndex = oscSampleIndex + 1;
                if (oscSampleIndex < oscSamples.Length)
                {
                    oscSamples[oscSampleIndex] = oscil.arrData[i].ToString();
                }
            }
            if (oscil.arrData[i] > oscMax)
                oscMax = oscil.arrData[i];
            oscInvalidate();
            oscil.TempCounter2 = 0;
            trigger1 = 0;
            return;
        }

        private void Osc_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Draws only the newest segment, from point k-1 to point k, straight onto the picture box
        /// through a Graphics object that is created on first use. y = 70 - value/10, so a value of
        /// 0 sits at 70 and the 500 beat marker at 20.
        /// </summary>
        private void oscInvalidate()
        {
            //выводим данные на экран
            if (oscgraphics == null)
                oscgraphics = oscillogramBox.CreateGraphics();
            int k = oscil.couPoint;
            if (k == 0)
            {
                oscgraphics.Clear(System.Drawing.Color.AliceBlue);
                return;
            }
            float pomData1 = k - 1;
            float pomData2 = 70 - (float)oscil.arrData[k - 1] / 10;
            float pomData3 = 70 - (float)oscil.arrData[k] / 10;
            oscgraphics.DrawLine(System.Drawing.Pens.Green, pomData1, pomData2, k, pomData3);
        }

        /// <summary>
        /// Consumes the beat flag set by usbProcedure2, but only while collection is active and
        /// fewer than SampleCount intervals are stored. Intervals outside 300 to 1800 exclusive are
        /// dropped, though the labels still refresh and show the previous _interval. When the count
        /// reaches SampleCount, collection stops and the file is written.
        /// </summary>
        public void counterOfInterval()
        {
            int i;
            if (Calc.couCardioInterval < SampleCount && RecordingControl.flagReadUSBData && RecordingControl.startCollectionCardioIntervals)
            {
                RecordingControl.flagReadUSBData = false;
                if (Calc.newCardInterv > 300 && Calc.newCardInterv < 1800)
                {
                    Calc.arrIntervalData[Calc.couCardioInterval] = oscil.arrDataChannel[0];
                    _interval = oscil.arrDataChannel[0];
                    _totaltime = _totaltime + _interval;
                    // This is the same pulse formula as in usbProcedure2. An interval of 750 gives
                    // 1000/750*60 = 80.
                    _pulse = 1000.0 / _interval * 60;
                    RecordingControl.modeOfShow = 1;
                    EcgPaint();
                    Calc.couCardioInterval++;
                    // Once six intervals exist, any of the first five below half of the sixth is
                    // replaced by the sixth. For example, with a sixth interval of 800, a stored
                    // 350 (below 400) becomes 800.
                    if (Calc.couCardioInterval == 6)
                    {
                        RecordingControl.oldNameOfPatient = "xxxxxxxxxx";
                        for (i = 0; i < 5; i++)
                        {
                            if (Calc.arrIntervalData[i] < Calc.arrIntervalData[5] / 2)
                                Calc.arrIntervalData[i] = Calc.arrIntervalData[5];
                        }
                    }
                }
                // Labels are set only for the "En" and "Ru" selections, so other languages leave
                // their previous text. The pulse is rounded to whole beats before display.
                if (myDict.Read("Selected", "Languages") == "En")
                    forloadlabelRR.Text = "Number of RR = " + Convert.ToString(Calc.couCardioInterval);
                if (myDict.Read("Selected", "Languages") == "Ru")
                    forloadlabelRR.Text = "Количество RR = " + Convert.ToString(Calc.couCardioInterval);
                if (myDict.Read("Selected", "Languages") == "En")
                    forloadlabelLR.Text = "Interval length = " + _interval.ToString();
                if (myDict.Read("Selected", "Languages") == "Ru")
                    forloadlabelLR.Text = "Длина интервала = " + _interval.ToString();
                _pulse = Math.Round(_pulse, 0);
                if (myDict.Read("Selected", "Languages") == "En")
                    forloadlabelPU.Text = "Pulse = " + _pulse.ToString();
                if (myDict.Read("Selected", "Languages") == "Ru")
                    forloadlabelPU.Text = "Пульс = " + _pulse.ToString();
            }
            if (Calc.couCardioInterval == SampleCount)
            {
                RecordingControl.startCollectionCardioIntervals = false;
                Calc.couCardioInterval = 0;
                forloadWrite.Checked = false;
                writeFileWithCardioIntervals();
            }
        }

        /// <summary>
        /// Names the file &lt;patient
        /// id&gt;-&lt;year&gt;-&lt;month&gt;-&lt;day&gt;-&lt;hour&gt;&lt;_colon&gt;&lt;minute&gt;.dat
        /// from the five parts of the timer1 timestamp, and writes SampleCount intervals to it, one
        /// per line. The trace samples go to the same name with an "o-" prefix. The programmatic
        /// click then reloads intervals only if a row is selected in listView2, using that row's
        /// file name rather than the one just written.
        /// </summary>
        public void writeFileWithCardioIntervals()
        {
            string stpatientid = labelIdPatientNumber.Text;
            string[] stdateparts = forloadtextToday.Text.Split('-');
            filename = stpatientid + "-" + stdateparts[0] + "-" + stdateparts[1] + "-" + stdateparts[2] + "-" + stdateparts[3] + _colon + stdateparts[4] + ".dat";
            var writer = new System.IO.StreamWriter("Data/" + filename);
            iintervals = 0;
            while ((iintervals) < SampleCount)
            {
                writer.WriteLine(Calc.arrIntervalData[iintervals].ToString());
                iintervals++;
            }
            writer.Close();
            System.IO.File.WriteAllLines("Data/o-" + filename, oscSamples);
            System.Media.SystemSounds.Beep.Play();
            System.Media.SystemSounds.Beep.Play();
            System.Media.SystemSounds.Beep.Play();
            System.Media.SoundPlayer _sound = new System.Media.SoundPlayer("sound.wav");
            _sound.Play();
            ToEqualDistance();
            buttonRecalculate.PerformClick();
        }

        /// <summary>
        /// Starts the x64 or x86 installer from the driver folder to match the operating system's
        /// bitness. A failure to start the installer is ignored without any message.
        /// </summary>
        private void buttonInstallDriver_Click(object sender, EventArgs e)
        {
            try
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    Process.Start("driver\\\\USBXpressInstaller_x64.exe");
                }
                else
                {
                    Process.Start("driver\\\\USBXpressInstaller_x86.exe");
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Reads the comma-separated language list and shows up to four names in radioL1 to
        /// radioL4, in list order; any further names are ignored. An empty list returns and leaves
        /// the radios hidden. Checking the saved language, with "En" as the default, raises its
        /// CheckedChanged handler, which saves the choice and runs TranslateTo.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            string selected = myDict.Read("Selected", "Languages");
            if (selected == "")
                selected = "En";
            string alllangs = myDict.Read("All", "Languages");
            if (alllangs == "")
                return;
            string[] _langs = alllangs.Split(',');
            for (int i = 0; i < _langs.Length; i++)
            {
                string checkselected = _langs[i];
                if (i == 0)
                {
                    radioL1.Text = checkselected;
                    if (checkselected == selected)
                        radioL1.Checked = true;
                    radioL1.Visible = true;
                }
                if (i == 1)
                {
                    radioL2.Text = checkselected;
                    if (checkselected == selected)
                        radioL2.Checked = true;
                    radioL2.Visible = true;
                }
                if (i == 2)
                {
                    radioL3.Text = checkselected;
                    if (checkselected == selected)
                        radioL3.Checked = true;
                    radioL3.Visible = true;
                }
                if (i == 3)
                {
                    radioL4.Text = checkselected;
                    if (checkselected == selected)
                        radioL4.Checked = true;
                    radioL4.Visible = true;
                }


            }
        }

        /// <summary>
        /// Each language radio handler acts only when its radio becomes checked. The unchecking
        /// event of the previous radio therefore writes nothing, and exactly one translation runs
        /// per switch.
        /// </summary>
        private void radioL0_CheckedChanged(object sender, EventArgs e)
        {
            if (radioL0.Checked == true)
            {
                myDict.Write("Selected", radioL0.Text, "Languages");
                TranslateTo(radioL0.Text);
            }
        }

        private void radioL1_CheckedChanged(object sender, EventArgs e)
        {
            if (radioL1.Checked == true)
            {
                myDict.Write("Selected", radioL1.Text, "Languages");
                TranslateTo(radioL1.Text);
            }
        }

        private void radioL2_CheckedChanged(object sender, EventArgs e)
        {
            if (radioL2.Checked == true)
            {
                myDict.Write("Selected", radioL2.Text, "Languages");
                TranslateTo(radioL2.Text);
            }
        }

        private void radioL3_CheckedChanged(object sender, EventArgs e)
        {
            if (radioL3.Checked == true)
            {
                myDict.Write("Selected", radioL3.Text, "Languages");
                TranslateTo(radioL3.Text);
            }
        }

        private void radioL4_CheckedChanged(object sender, EventArgs e)
        {
            if (radioL4.Checked == true)
            {
                myDict.Write("Selected", radioL4.Text, "Languages");
                TranslateTo(radioL4.Text);
            }
        }

        private void buttonPreviousSession_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// On every key release, the same text is stored under both NameOP and Key in the
        /// Parameters section.
        /// </summary>
        private void textNameOP_KeyUp(object sender, KeyEventArgs e)
        {
            appIni.Write("NameOP", textNameOP.Text, "Parameters");
            appIni.Write("Key", textNameOP.Text, "Parameters");
        }

        /// <summary>
        /// Sends the selected row's results to the upload service as a single GET parameter s, with
        /// the fields joined by '^' and escaped by Uri.EscapeDataString. The order of the fields is
        /// name, date, subitems 1 to 4, age (subitem 12) and heart rate (subitem 10). A missing
        /// name or an empty selection stops with a message before any request is made.
        /// </summary>
        private async void buttonSendToOP_Click(object sender, EventArgs e)
        {
            string nameop = textNameOP.Text;
            if (nameop == "")
            {
                MessageBox.Show("Name on hrv-upload.example not defined", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (listView2.SelectedItems.Count == 0)
            {
                MessageBox.Show("Select a recording first.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var datestr = listView2.SelectedItems[0].SubItems[0].Text;
            var dateparts = datestr.Split('-');
            // The first three dash-separated parts of the row text are joined without separators,
            // so the row text must contain at least two dashes.
            datestr = dateparts[0] + dateparts[1] + dateparts[2];
            var tp = listView2.SelectedItems[0].SubItems[1].Text;
            var vlf = listView2.SelectedItems[0].SubItems[2].Text;
            var lf = listView2.SelectedItems[0].SubItems[3].Text;
            var hf = listView2.SelectedItems[0].SubItems[4].Text;
            var age = listView2.SelectedItems[0].SubItems[12].Text;
            // If the age text contains ':', only the part before the first colon is sent.
            if (age.IndexOf(':') != -1)
                age = age.Split(':')[0];
            var heartrate = listView2.SelectedItems[0].SubItems[10].Text;
            string s1 = nameop + "^" + datestr + "^" + tp +"^" + vlf + "^" +
                lf + "^" + hf + "^" + age + "^" + heartrate;

            string sendinfoinftp = "http://hrv-upload.example/loadhrv2.php?s=" + Uri.EscapeDataString(s1); //загрузка

            using (var httpClient = new System.Net.Http.HttpClient())
            {
                try
                {
                    System.Net.Http.HttpResponseMessage response = await httpClient.GetAsync(sendinfoinftp);
                    // A non-success HTTP status throws HttpRequestException here. That exception
                    // is caught below, and its message is shown instead of the reply.
                    response.EnsureSuccessStatusCode();
                    string responseBodyAsText = await response.Content.ReadAsStringAsync();
                    MessageBox.Show("Server reply: " + responseBodyAsText, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (System.Net.Http.HttpRequestException ex)
                {
                    MessageBox.Show("Error while HTTP-request: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Closes the application on the first tick after this timer is enabled.
        /// </summary>
        private void timer5_Tick(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Disables itself first, so it acts once per enabling and stores the current fileselected
        /// in the Last section.
        /// </summary>
        private void timer300_Tick(object sender, EventArgs e)
        {
            timer300.Enabled = false;
            dataIni.Write("fileselected", fileselected, "Last");
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void pictureBoxLine2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each control uses a two-step lookup. The control's name is first looked up in the En
        /// section to get its English text, and that English text is then used as the key in the
        /// selected language's section. When no translation exists, the English text is used.
        /// </summary>
        private void TranslateTo(string lselected)
        {
            string ee = myDict.Read("buttonAddNew", "En");
            string ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonAddNew.Text = ii;

            ee = myDict.Read("buttonCancel", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonCancel.Text = ii;

            ee = myDict.Read("buttonChangeScale", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonChangeScale.Text = ii;

            ee = myDict.Read("buttonData", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonData.Text = ii;

            ee = myDict.Read("buttonDelete", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonDelete.Text = ii;

            ee = myDict.Read("buttonDeleteFile", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonDeleteFile.Text = ii;

            ee = myDict.Read("buttonDeleteFolder", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonDeleteFolder.Text = ii;

            ee = myDict.Read("buttonExportFile", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonExportFile.Text = ii;

            ee = myDict.Read("buttonImportFile", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonImportFile.Text = ii;

            ee = myDict.Read("buttonInstallDriver", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonInstallDriver.Text = ii;

            ee = myDict.Read("buttonNextSession", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonNextSession.Text = ii;

            ee = myDict.Read("buttonPreviousSession", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonPreviousSession.Text = ii;

            ee = myDict.Read("buttonRecalculate", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonRecalculate.Text = ii;

            ee = myDict.Read("buttonRedraw", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonRedraw.Text = ii;

            ee = myDict.Read("buttonResetSelection", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonResetSelection.Text = ii;

            ee = myDict.Read("buttonSaveFolder", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonSaveFolder.Text = ii;

            ee = myDict.Read("buttonSavePatient", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonSavePatient.Text = ii;

            ee = myDict.Read("buttonSearch", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonSearch.Text = ii;

            ee = myDict.Read("buttonSourceData", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            buttonSourceData.Text = ii;

            ee = myDict.Read("columnHeader1", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader1.Text = ii;

            ee = myDict.Read("columnHeader10", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader10.Text = ii;

            ee = myDict.Read("columnHeader18", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader18.Text = ii;

            ee = myDict.Read("columnHeader19", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader19.Text = ii;

            ee = myDict.Read("columnHeader2", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader2.Text = ii;

            ee = myDict.Read("columnHeader20", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader20.Text = ii;

            ee = myDict.Read("columnHeader23", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader23.Text = ii;

            ee = myDict.Read("columnHeader3", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader3.Text = ii;

            ee = myDict.Read("columnHeader5", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader5.Text = ii;

            ee = myDict.Read("columnHeader6", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader6.Text = ii;

            ee = myDict.Read("columnHeader8", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader8.Text = ii;

            ee = myDict.Read("columnHeader9", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            columnHeader9.Text = ii;

            ee = myDict.Read("Home", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            Home.Text = ii;

            ee = myDict.Read("Intervalograms", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            Intervalograms.Text = ii;

            ee = myDict.Read("label1", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            label1.Text = ii;

            ee = myDict.Read("label2", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            label2.Text = ii;

            ee = myDict.Read("labelCharts", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelCharts.Text = ii;

            ee = myDict.Read("labelComments", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelComments.Text = ii;

            ee = myDict.Read("labelCurrentFolder", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelCurrentFolder.Text = ii;

            ee = myDict.Read("labelFamilyName", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelFamilyName.Text = ii;

            ee = myDict.Read("labelFilter", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelFilter.Text = ii;

            ee = myDict.Read("labelFilterDescription", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelFilterDescription.Text = ii;

            ee = myDict.Read("labelFolder", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelFolder.Text = ii;

            ee = myDict.Read("labelGivenName", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelGivenName.Text = ii;

            ee = myDict.Read("labelIdPatient", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelIdPatient.Text = ii;

            ee = myDict.Read("labelIdPatientNumber", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            // The patient number label and the comments box are filled only when empty, so
            // switching language never overwrites patient data or typed comments.
            if (labelIdPatientNumber.Text == "")
                labelIdPatientNumber.Text = ii;

            ee = myDict.Read("labelIL", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelIL.Text = ii;

            ee = myDict.Read("labelNewFolder", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelNewFolder.Text = ii;

            ee = myDict.Read("labelPatientString", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelPatientString.Text = ii;

            ee = myDict.Read("labelRecord", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelRecord.Text = ii;

            ee = myDict.Read("labelSex", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelSex.Text = ii;

            ee = myDict.Read("labelUseFoldersFor", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelUseFoldersFor.Text = ii;

            ee = myDict.Read("labelVersion", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelVersion.Text = ii;

            ee = myDict.Read("labelYearOfBirth", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            labelYearOfBirth.Text = ii;

            ee = myDict.Read("Patients", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            Patients.Text = ii;

            ee = myDict.Read("radioButtonFemail", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            radioButtonFemail.Text = ii;

            ee = myDict.Read("radioButtonMale", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            radioButtonMale.Text = ii;

            ee = myDict.Read("radioNoFolders", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            radioNoFolders.Text = ii;

            ee = myDict.Read("radioYesFolder", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            radioYesFolder.Text = ii;

            ee = myDict.Read("richTextBoxComments", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            if (richTextBoxComments.Text == "")
                richTextBoxComments.Text = ii;

            ee = myDict.Read("textBox1", "En");
            ii = myDict.Read(ee, lselected);
            if (ii == "")
                ii = ee;
            textBox1.Text = ii;
        }
    }
}
