/*
 * Form1 event handlers and drawing routines for the selected recording: deleting and exporting its
 * data files, drawing the spectrum chart and its summary panels, and managing patient folders
 * stored in the dataIni store. The handlers share form state: fileselected names the current
 * recording, dataIni holds both computed results and folder records, and myDict gives the UI
 * language. pictureBoxFourierScales paints the spectrum background and axes, and
 * pictureBoxFourierGraph then draws the curve, pie chart, histogram and norm bars over it. It
 * needs PoOut, SampleCount and a stored "CalculatedParameters" entry for the file. The checkbox
 * and redraw handlers only set _chartageview to 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Numerics;
using Microsoft.Win32;
using System.Management;

namespace HRV2
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Deletes the selected recording: its main file, its "f-" companion and an optional "o-"
        /// companion in Data, plus its dataIni entries. Then it clears the selection and redraws
        /// the empty spectrum background.
        /// </summary>
        private void buttonDeleteFile_Click(object sender, EventArgs e) {
            if (fileselected == "") { return; } // Not selected file.
            string captiontext = "Delete File";
            string nofiletext = "Select a file first.";
            string yesnotext = "Are you sure that you would like to delete file " + fileselected + "?";
            // Text defaults to English and is swapped only when the stored language is "Ru".
            if (myDict.Read("Selected", "Languages") == "Ru") {
                captiontext = "Удаление файла";
                nofiletext = "Сначала выберите файл.";
                yesnotext = "Вы уверены что хотите удалить файл " + fileselected + "?";
            }
            if (fileselected == "") {
                MessageBox.Show(nofiletext, captiontext, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Any answer other than No, including closing the dialog, goes on to the delete.
            if (MessageBox.Show(yesnotext, captiontext, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                return;
            }

            // Everything is skipped when the main data file is missing, so the ini entries and
            // companions stay. File.Delete does not throw for a missing file, which is why the
            // "f-" file is deleted without a check.
            if (File.Exists("Data/" + fileselected)) {
                File.Delete("Data/" + fileselected);
                File.Delete("Data/f-" + fileselected);
                if (File.Exists("Data/o-" + fileselected)) {
                    File.Delete("Data/o-" + fileselected);
                }

                // Removes the computed results key for this file and the file's own section, which
                // holds values such as "fharm".
                dataIni.DeleteKey("f-" + fileselected, "CalculatedParameters");
                dataIni.DeleteSection(fileselected);
                // The selection is cleared before ListViewFiles runs, so the refreshed list does
                // not point at a deleted file.
                fileselected = "";
                ListViewFiles();

                // Repaints only the band background and axes. Without this, the old curve stays
                // visible on the control.
                pictureBoxFourierScales();
            }
        }
        private void saveLastClickedFile() {
            // Only enables timer300; whatever is saved happens in that timer's handler.
            timer300.Enabled = true;
        }
        /// <summary>
        /// Reads the selected text data file, which has one integer per line, and writes it to
        /// Export as raw 16-bit values, high byte first. The output is named "e-" plus the source
        /// name.
        /// </summary>
        private void buttonExportFile_Click(object sender, EventArgs e) {
            if (!Directory.Exists(Directory.GetCurrentDirectory() + "/Export")) {
                Directory.CreateDirectory("Export");
            }
            int[] _vector = new int[SampleCount];
            byte[] buffers = new byte[2 * SampleCount];
            // Starts at -1 so that the first line read is stored at index 0.
            int i = -1;
            string exportname;
            try {
                using (StreamReader sr = new StreamReader("Data/" + fileselected)) {
                    string line;
                    while ((line = sr.ReadLine()) != null) {
                        i = i + 1;
                        // A line that is not an integer throws here and goes to the same
                        // read-failure message.
                        _vector[i] = Convert.ToInt32(line);
                    }
                }
            } catch (Exception exc) {
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(exc.Message);
                MessageBox.Show("The file " + fileselected + " could not be read.", "Export", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            exportname = "Export/e-" + fileselected;
            // Each value is split into two bytes by division and remainder. For example, 1000
            // gives 1000/256 = 3 and 1000%256 = 232, so the bytes are 3, 232.
            for (i = 0; i < SampleCount; i++) {
                buffers[i*2] = (byte)(_vector[i] / 256);
                buffers[i*2+1] = (byte)(_vector[i] % 256);
            }
            // The whole buffer of 2*SampleCount bytes is written, whether or not the file had that
            // many lines.
            using (FileStream streambuffer = new FileStream(exportname, FileMode.OpenOrCreate)) {
                streambuffer.Write(buffers, 0, 2*SampleCount);
            }
            MessageBox.Show("File " + fileselected + " exported to the directory Export", "Export", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        /// <summary>
        /// Paints the static background of the spectrum chart straight onto the control surface. It
        /// draws coloured frequency bands, the frequency axis, labels and the power axis ticks.
        /// pictureBoxFourierGraph draws the curve and power labels on top of this.
        /// </summary>
        private void pictureBoxFourierScales() {
            // Hides the other chart controls so the spectrum chart is the one shown.
            oscillogramBox.Visible = false;
            ecgBox.Visible = false;
            Font font7 = new Font("Arial", 7.0f);
            Font font9 = new Font("Arial", 9.0f);
            var brush = new SolidBrush(Color.Black);
            var sfRight = new StringFormat();
            var sfRightVert = new StringFormat();
            sfRightVert.FormatFlags = StringFormatFlags.DirectionVertical;

            //Vertical lines
            double end1 = 13.3;
            double end2 = 50.0;
            double end3 = 160.0;
            double end4 = 410.0;

            using (Graphics g = pictureBoxFourier.CreateGraphics()) {
                g.DrawLine(Pens.Pink, (float)end1, 300, (float)end1, 0);
                g.DrawLine(Pens.Pink, (float)end2, 300, (float)end2, 0);
                g.DrawLine(Pens.Pink, (float)end3, 300, (float)end3, 0);
                g.DrawLine(Pens.Pink, (float)end4, 300, (float)end4, 0);
                // Each band is filled with one vertical line per pixel column: white below the
                // first edge, aqua up to 50, pink up to 160, light green up to 410, and white to
                // 500. The aqua, pink and green match the pie slices for VLF, LF and HF.
                for (int i = 0; i < (end1 - 1); i++) {
                    g.DrawLine(Pens.White, (float)i, 310, (float)i, 0);
                }
                for (double i = end1 + 1; i < end2; i++) {
                    g.DrawLine(Pens.Aqua, (float)i, 310, (float)i, 0);
                }
                for (double i = end2 + 1; i < end3; i++) {
                    g.DrawLine(Pens.Pink, (float)i, 310, (float)i, 0);
                }
                for (double i = end3 + 1; i < end4; i++) {
                    g.DrawLine(Pens.LightGreen, (float)i, 310, (float)i, 0);
                }
                for (double i = end4 + 1; i < 500; i++) {
                    g.DrawLine(Pens.White, (float)i, 310, (float)i, 0);
                }

                g.DrawLine(Pens.Gray, 10, 310, 500, 310);
                // The loop steps by 100 from x = 10, so the labels 0, 0.1 … 0.4 Hz sit 100 px
                // apart, which is 0.1 Hz per 100 px.
                for (int x = 10; x < 500; x = x + 100) {
                    if (x == 10) {
                        g.DrawString("0", font7, brush, x - 3, 310, sfRight);
                    }
                    if (x == 110) {
                        g.DrawString("0.1", font7, brush, x - 8, 310, sfRight);
                        g.DrawLine(Pens.LightGray, x, 310, x, 10);
                    }
                    if (x == 210) {
                        g.DrawString("0.2", font7, brush, x - 8, 310, sfRight);
                        g.DrawLine(Pens.LightGray, x, 310, x, 10);
                    }
                    if (x == 310) {
                        g.DrawString("0.3", font7, brush, x - 8, 310, sfRight);
                        g.DrawLine(Pens.LightGray, x, 310, x, 10);
                    }
                    if (x == 410) {
                        g.DrawString("Hz", font7, brush, x - 8 - 8, 295, sfRight);
                        g.DrawString("0.4", font7, brush, x - 8 - 8, 310, sfRight);
                        g.DrawLine(Pens.LightGray, x, 310, x, 10);
                    }
                }
                // Minor ticks every 10 px, which is 0.01 Hz each.
                for (int x = 10; x < 500; x = x + 10) {
                    g.DrawLine(Pens.Gray, x, 310, x, 305);
                }
                g.DrawLine(Pens.Gray, 10, 310, 10, 0);

                float x0, y0;
                x0 = 12.0f;

                // Green ticks every 10 px up the power axis from the baseline at y = 310. Grey
                // grid lines are drawn at heights 100, 200 and 300. pictureBoxFourierGraph writes
                // its scale values beside the lines at 100 and 200.
                for (int y = 0; y < 310; y = y + 10) {
                    g.DrawLine(Pens.Green, 10, 310 - y, 15, 310 - y);
                    if (y == 100) {
                        // The 6 px offset lifts the text so it centres on the line; the grid line
                        // adds the 6 back.
                        y0 = 310.0f - y - 6;
                        g.DrawLine(Pens.LightGray, 50, y0 + 6, 499, y0 + 6);
                    }
                    if (y == 200) {
                        y0 = 310.0f - y - 6;
                        g.DrawLine(Pens.LightGray, 50, y0 + 6, 499, y0 + 6);
                    }
                    if (y == 300) {
                        y0 = 310.0f - y - 6;
                        g.DrawLine(Pens.LightGray, 50, y0 + 6, 499, y0 + 6);
                        g.DrawString("POW (MS^2)", font7, brush, x0 + 10, y0, sfRight);
                    }
                }

                g.Dispose();
            }
            font7.Dispose(); font9.Dispose(); brush.Dispose(); sfRight.Dispose(); sfRightVert.Dispose();
        }
        /// <summary>
        /// Draws the results for the selected file on four displays: the smoothed power spectrum, a
        /// pie of band shares, an interval histogram with its indices, and four norm bars with
        /// labels. It reads PoOut, SampleCount and fharm, and the file's "CalculatedParameters"
        /// entry in dataIni. It expects pictureBoxFourierScales to have painted the spectrum
        /// background already.
        /// </summary>
        private void pictureBoxFourierGraph() {
            int i;

            double TP = 0.0, VLF = 0.0, LF = 0.0, HF = 0.0;
            // fharm is the frequency step between spectrum points. The x position of point i is
            // i*fharm*1000 + 10.
            string fharms = dataIni.Read("fharm", fileselected);
            fharm = ParseToDouble(fharms);

            int N = SampleCount;
            double[] vectorSmoothedTemp = new double[N];
            double[] vectorSmoothed = new double[N];

            // The stored result string is split on '^'. Its first four fields are read as TP, VLF,
            // LF and HF, and field 4 is read later as the LF/HF value.
            string[] lineparameters = dataIni.Read("f-" + fileselected, "CalculatedParameters").Split('^');
            TP = ParseToDouble(lineparameters[0]);
            VLF = ParseToDouble(lineparameters[1]);
            LF = ParseToDouble(lineparameters[2]);
            HF = ParseToDouble(lineparameters[3]);

            int ix0 = 0, ix1 = 0, iy0 = 0, iy1 = 0;

            // First pass of a centred 5-point moving average over PoOut. The points next to each
            // end are set from 2-point averages instead, because the full window would run past
            // the array.
            for (i = 3; i < N - 3; i++) {
                vectorSmoothedTemp[i] = (PoOut[i - 2] + PoOut[i - 1] + PoOut[i] + PoOut[i + 1] + PoOut[i + 2]) / 5.0;
            }
            vectorSmoothedTemp[1] = (PoOut[1] + PoOut[2]) / 2.0;
            vectorSmoothedTemp[2] = vectorSmoothedTemp[1];
            vectorSmoothedTemp[N - 2] = (PoOut[N - 2] + PoOut[N - 1]) / 2.0;
            vectorSmoothedTemp[N - 1] = vectorSmoothedTemp[N - 2];


            // A second pass on the smoothed data. The results are copied back to the temporary
            // array and a third pass is run, so the curve is averaged three times in all.
            for (i = 3; i < N - 3; i++) {
                vectorSmoothed[i] = (vectorSmoothedTemp[i - 2] + vectorSmoothedTemp[i - 1] + vectorSmoothedTemp[i] +
                    vectorSmoothedTemp[i + 1] + vectorSmoothedTemp[i + 2]) / 5.0;
            }
            vectorSmoothed[1] = (vectorSmoothedTemp[1] + vectorSmoothedTemp[2]) / 2.0;
            vectorSmoothed[2] = vectorSmoothed[1];
            vectorSmoothed[N - 2] = (vectorSmoothedTemp[N - 2] + vectorSmoothedTemp[N - 1]) / 2.0;
            vectorSmoothed[N - 1] = vectorSmoothed[N - 2];
            for (i = 1; i < N; i++) {
                vectorSmoothedTemp[i] = vectorSmoothed[i];
            }
            for (i = 3; i < N - 3; i++) {
                vectorSmoothed[i] = (vectorSmoothedTemp[i - 2] + vectorSmoothedTemp[i - 1] + vectorSmoothedTemp[i] +
                    vectorSmoothedTemp[i + 1] + vectorSmoothedTemp[i + 2]) / 5.0;
            }
            vectorSmoothed[1] = (vectorSmoothedTemp[1] + vectorSmoothedTemp[2]) / 2.0;
            vectorSmoothed[2] = vectorSmoothed[1];
            vectorSmoothed[N - 2] = (vectorSmoothedTemp[N - 2] + vectorSmoothedTemp[N - 1]) / 2.0;
            vectorSmoothed[N - 1] = vectorSmoothed[N - 2];

            double vectorSmoothedMax = 0.0;
            // Finds the peak of the smoothed curve, starting at index 2. This sets the vertical
            // scale.
            for (i = 2; i < N; i++) {
                vectorSmoothedTemp[i] = vectorSmoothed[i];
                if (vectorSmoothedTemp[i] > vectorSmoothedMax) {
                    vectorSmoothedMax = vectorSmoothedTemp[i];
                }
            }
            // A zero peak is replaced by 1 to avoid dividing by zero. A nonzero _changescaleto
            // overrides the peak and fixes the scale.
            if (vectorSmoothedMax == 0.0) { vectorSmoothedMax = 1.0; }
            if (_changescaleto != 0.0) { vectorSmoothedMax = _changescaleto; }

            // koef maps the peak to 300 px. The labels give the value at heights 100 and 200 px.
            // For example, a peak of 1500 gives koef 0.2 and labels "500" and "1000".
            double koef = 300.0 / vectorSmoothedMax;
            double scalemax = Math.Round(vectorSmoothedMax*100.0/300.0,1);
            double scalemaxs2 = Math.Round(2.0*scalemax,1);
            string str9 = scalemax.ToString();
            string str8 = scalemaxs2.ToString();

            Font font7 = new Font("Arial", 7.0f);
            Font font9;
            var brush = new SolidBrush(Color.Black);
            StringFormat sfRight = new StringFormat();
            float x0 = 10.0f, y0;

            using (Graphics g = pictureBoxFourier.CreateGraphics()) {
                for (int y = 0; y < 310; y = y + 10) {
                    if (y == 100) {
                        y0 = 310.0f - y - 6;
                        g.DrawString(str9, font7, brush, x0 + 10, y0, sfRight);
                    }
                    if (y == 200) {
                        y0 = 310.0f - y - 6;
                        g.DrawString(str8, font7, brush, x0 + 10, y0, sfRight);
                    }
                }

                // Each segment joins points i-1 and i. For example, with fharm 0.001 point 100
                // lands at x = 110, the 0.1 Hz grid line. The y value is 320 - v*koef, less 10, so
                // zero power sits on the baseline at 310.
                for (i = 3; i < SampleCount - 2; i++) // line draw
                {
                    ix1 = (int)(Math.Round(i * fharm / 0.001, 0)) + 10;
                    ix0 = (int)(Math.Round((i - 1) * fharm / 0.001, 0)) + 10;

                    iy1 = 320 - (int)(Math.Round(vectorSmoothed[i] * koef,0));
                    iy0 = 320 - (int)(Math.Round(vectorSmoothed[i-1] * koef,0));
                    g.DrawLine(Pens.Green, ix0, iy0-10, ix1, iy1-10);
                }

                // The band powers are printed as stored, with no rounding.
                font9 = new Font("Arial", 9.0f);
                g.DrawString("TP=" + TP.ToString(), font9, brush, 280, 15, sfRight);
                g.DrawString("VLF=" + VLF.ToString(), font9, brush, 280, 15 + 15, sfRight);
                g.DrawString("LF=" + LF.ToString(), font9, brush, 280, 15 + 15 + 15, sfRight);
                g.DrawString("HF=" + HF.ToString(), font9, brush, 280, 15 + 15 + 15 + 15, sfRight);
            }

            //draw pictureBoxCircle
            using (Graphics g = pictureBoxCircle.CreateGraphics()) {
                // Clears the pie control by drawing a grey line on every pixel row.
                for (i = 0; i < pictureBoxCircle.Height; i++) {
                    g.DrawLine(Pens.Gainsboro, 0, i, pictureBoxCircle.Width - 1, i);
                }
                g.Dispose();
            }

            decimal[] vals = {(decimal)VLF, (decimal)LF, (decimal)HF}; // Values for each slice
            Graphics g1 = pictureBoxCircle.CreateGraphics(); // Our Graphics

            // Colors, the same order of colors as vals
            SolidBrush[] pieBrushes = new SolidBrush[3];
            pieBrushes[0] = new SolidBrush(Color.Aqua);
            pieBrushes[1] = new SolidBrush(Color.Pink);
            pieBrushes[2] = new SolidBrush(Color.LightGreen);

            // Sum of all Values
            Decimal total = 0.0M;
            foreach (Decimal d in vals) {
                total += d;
            }

            Single curValue;
            Single startAngle = 0;
            Decimal runningTotal = 0.0M;

            // Slices are drawn only when the sum is nonzero. Each slice runs from the previous
            // running share to the new one, times 360°. Adding 180 starts the first slice on the
            // left. For example, VLF=1, LF=1, HF=2 give spans 0–90, 90–180 and 180–360 before the
            // offset.
            for (i = 0; i < vals.Length && total != 0; i++) {
                runningTotal += vals[i];
                // Calculate start and end angle for the current value
                curValue = startAngle;
                startAngle = (Single)(runningTotal / total) * 360;
                g1.FillPie(pieBrushes[i], 0, 0, pictureBoxCircle.Width, pictureBoxCircle.Height, curValue + 180, startAngle - curValue);
            }

            // The percentages use the sum of the three bands rather than TP. TPp compares that sum
            // with TPNorm.
            double total2 = VLF + LF + HF;
            double VLFp = Math.Round(VLF * 100 / total2,0);
            double LFp = Math.Round(LF * 100 / total2,0);
            double HFp = Math.Round(HF * 100 / total2, 0);
            double TPp = Math.Round(total2 * 100 / TPNorm,0);

            g1.DrawString("TP=" + TPp.ToString() + "% to Norm", font9, brush, 5, 5, sfRight);
            g1.DrawString("VLF=" + VLFp.ToString() + "%", font9, brush, 5, 20, sfRight);
            g1.DrawString("LF=" + LFp.ToString() + "%", font9, brush, 5, 35, sfRight);
            g1.DrawString("HF=" + HFp.ToString() + "%", font9, brush, 5, 50, sfRight);

            g1.Dispose();

            foreach (SolidBrush brusha in pieBrushes) {
                brusha.Dispose();
            }

            // Fills the 253×140 histogram area with grey before the bars are drawn.
            Graphics gm = pictureBoxHisto.CreateGraphics();
            PointF point1 = new PointF(0.0f, 0.0f);
            PointF point2 = new PointF(253.0f, 0.0f);
            PointF point3 = new PointF(253.0f, 140.0f);
            PointF point4 = new PointF(0.0f, 140.0f);
            PointF[] curvePoints = { point1, point2, point3, point4 };
            SolidBrush brushpb = new SolidBrush(Color.Gainsboro);
            gm.FillPolygon(brushpb, curvePoints);

            // The same stored string is split on '|' here. Part 1 holds Mo^AMo^MxDNm and part 2
            // holds the 30 histogram values separated by '^'.
            string calculated = dataIni.Read("f-" + fileselected, "CalculatedParameters");
            string[] calculatedparts = calculated.Split('|');
            string[] histogramvalues = calculatedparts[2].Split('^');

            double[] histogram = new double[30]; for (i = 0; i < 30; i++) { histogram[i] = 0.0; }

            double maxHistogram = 0.0;
            for (int ui = 0; ui < 30; ui++) {
                histogram[ui] = ParseToDouble(histogramvalues[ui]);
                if (histogram[ui] > maxHistogram) { maxHistogram = histogram[ui]; }
            }
            // Scales the bars so that the tallest bin is 100 px high inside the 140 px area.
            double koefHisto = 100.0 / maxHistogram;

            int mx = -1;
            int mxh;
            // Each of the 30 bins becomes 8 adjacent 1-pixel columns (mxy runs from 1 to 8), so
            // the histogram is 240 px wide. mx starts at -1 so that the first column is x = 0.
            for (i = 0; i < 30; i++) {
                mxh = (int)(histogram[i] * koefHisto);
                for (uint mxy = 1; mxy < 9; mxy++) {
                    mx += 1;
                    gm.DrawLine(Pens.Blue, mx, 140, mx, 140 - mxh);
                }
            }

            string[] histoparameters = calculatedparts[1].Split('^');
            string strMo = histoparameters[0];
            string strAMo = histoparameters[1];
            string strmaxdnm = histoparameters[2];

            double duMo = ParseToDouble(strMo);
            double duAMo = Math.Round(ParseToDouble(strAMo),1);
            double dumaxdnm = ParseToDouble(strmaxdnm);

            // Index = AMo / (2 · Mo · MxDNm), rounded to one decimal. For example, AMo 40, Mo 0.8
            // and MxDNm 0.25 give 40 / 0.4 = 100. Here zero inputs are not replaced.
            double dInd = Math.Round(duAMo / (2.0 * duMo * dumaxdnm),1);
            string strInd = dInd.ToString();
            gm.DrawString("Mo=" + strMo, font9, brush, 5, 5, sfRight);
            gm.DrawString("AMo=" + duAMo.ToString(), font9, brush, 5, 20, sfRight);
            gm.DrawString("MxDNm=" + strmaxdnm, font9, brush, 5, 35, sfRight);
            gm.DrawString("Ind=" + strInd, font9, brush, 5, 50, sfRight);

            gm.Dispose();


            // Clears each of the four norm bar controls with grey rows before the bars are
            // redrawn.
            Graphics g11 = pictureBoxLine1.CreateGraphics();
            for (i = 0; i < pictureBoxLine1.Height; i++) {
                g11.DrawLine(Pens.Gainsboro, 0, i, pictureBoxLine1.Width, i);
            }
            g11.Dispose();
            g11 = pictureBoxLine2.CreateGraphics();
            for (i = 0; i < pictureBoxLine2.Height; i++) {
                g11.DrawLine(Pens.Gainsboro, 0, i, pictureBoxLine2.Width, i);
            }
            g11.Dispose();
            g11 = pictureBoxLine3.CreateGraphics();
            for (i = 0; i < pictureBoxLine3.Height; i++) {
                g11.DrawLine(Pens.Gainsboro, 0, i, pictureBoxLine3.Width, i);
            }
            g11.Dispose();
            g11 = pictureBoxLine4.CreateGraphics();
            for (i = 0; i < pictureBoxLine4.Height; i++) {
                g11.DrawLine(Pens.Gainsboro, 0, i, pictureBoxLine4.Width, i);
            }
            g11.Dispose();

            double Mo2 = ParseToDouble(histoparameters[0]);
            double AMo2 = ParseToDouble(histoparameters[1]);
            double MxDMn2 = ParseToDouble(histoparameters[2]);

            // A zero Mo or MxDNm is replaced by 1 before the index is computed for the norm bar,
            // so the bar's index cannot divide by zero. The label drawn above uses the unadjusted
            // values.
            if (Mo2 == 0.0) { Mo2 = 1.0; }
            if (MxDMn2 == 0.0) { MxDMn2 = 1.0; }

            double IndStress = AMo2 / (2.0 * Mo2 * MxDMn2);

            //min = 0, max = 3000 norma 800 - 3000
            float w, w1, w2;
            SolidBrush brush1;

            // Each norm bar is 294 px wide and shows a 0 to max range. w1 and w2 are the pixel
            // positions of the norm limits. For example, 800 of 3000 gives 294·800/3000 = 78.4 px.
            w = 294.0f;
            w1 = (float)(w * 800.0 / 3000.0);
            w2 = (float)(w * 3000.0 / 3000.0);

            g1 = pictureBoxLine1.CreateGraphics();
            double PowVit = Math.Round(TP, 1);
            // Marker position is TP scaled to the 0–3000 range. For example, TP 1500 gives 147 px.
            // Values past the end are clamped to 5 px inside so that the marker stays visible.
            int ixpos = (int)(w / 3000.0f * PowVit);
            if (ixpos > w) { ixpos = (int)(w - 5.0f); }
            brush1 = new SolidBrush(Color.Red);
            // Rectangles are filled red, green, red, starting at 0, w1 and w2. Each later fill
            // paints over any area it shares with the ones before.
            g1.FillRectangle(brush1, 0.0f, 0, w1, 10.0f);
            brush1 = new SolidBrush(Color.Green);
            g1.FillRectangle(brush1, w1, 0, w2, 10.0f);
            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, w2, 0, w, 10.0f);
            // The five short lines build a small triangle under the bar at the marker x, widening
            // from 1 to 9 px over rows 11–15.
            g1.DrawLine(Pens.Black, ixpos, 11, ixpos, 12);
            g1.DrawLine(Pens.Black, ixpos - 1, 12, ixpos + 1, 12);
            g1.DrawLine(Pens.Black, ixpos - 2, 13, ixpos + 2, 13);
            g1.DrawLine(Pens.Black, ixpos - 3, 14, ixpos + 3, 14);
            g1.DrawLine(Pens.Black, ixpos - 4, 15, ixpos + 4, 15);
            labelline1.Text = "Pow Vitality = " + PowVit.ToString();
            labelline1n.Text = "Norm: 800 - 3000";
            g1.Dispose();

            //min = 0, max = 20
            g1 = pictureBoxLine2.CreateGraphics();

            // The LF/HF value from field 4 is placed on a 0–20 scale with norm 1.3–1.9. For
            // example, 1.6 gives 294·1.6/20 ≈ 23.5 px.
            double LFHF2 = ParseToDouble(lineparameters[4]);

            LFHF2 = Math.Round(LFHF2, 1);

            w1 = (float)(w * 1.3 / 20.0);
            w2 = (float)(w * 1.9 / 20.0);
            float w3 = (float)(LFHF2 * w / 20.0);
            if (w3 > w) { w3 = w - 5.0f; }

            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, 0.0f, 0, w1, 10.0f);
            brush1 = new SolidBrush(Color.Green);
            g1.FillRectangle(brush1, w1, 0, w2, 10.0f);
            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, w2, 0, w, 10.0f);
            g1.DrawLine(Pens.Black, w3 - 0, 11, w3 + 0, 12);
            g1.DrawLine(Pens.Black, w3 - 1, 12, w3 + 1, 12);
            g1.DrawLine(Pens.Black, w3 - 2, 13, w3 + 2, 13);
            g1.DrawLine(Pens.Black, w3 - 3, 14, w3 + 3, 14);
            g1.DrawLine(Pens.Black, w3 - 4, 15, w3 + 4, 15);
            labelline2.Text = "LFHF = " + LFHF2.ToString();
            labelline2n.Text = "Norm: 1.3 - 1.9";
            g1.Dispose();

            //min = 0, max = 500 Norma 80 - 140
            w1 = (float)(w * 80.0 / 500.0);
            w2 = (float)(w * 140.0 / 500.0);

            g1 = pictureBoxLine3.CreateGraphics();
            IndStress = Math.Round(IndStress, 1);
            float IndStress1 = (float)(w * IndStress / 500.0);
            if (IndStress1 > w) { IndStress1 = w - 5.0f; }

            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, 0.0f, 0, w1, 10.0f);
            brush1 = new SolidBrush(Color.Green);
            g1.FillRectangle(brush1, w1, 0, w2, 10.0f);
            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, w2, 0, w, 10.0f);
            g1.DrawLine(Pens.Black, IndStress1 - 0, 11, IndStress1 + 0, 12);
            g1.DrawLine(Pens.Black, IndStress1 - 1, 12, IndStress1 + 1, 12);
            g1.DrawLine(Pens.Black, IndStress1 - 2, 13, IndStress1 + 2, 13);
            g1.DrawLine(Pens.Black, IndStress1 - 3, 14, IndStress1 + 3, 14);
            g1.DrawLine(Pens.Black, IndStress1 - 4, 15, IndStress1 + 4, 15);
            labelline3.Text = "StressInd = " + IndStress.ToString();
            labelline3n.Text = "Norm: 80 - 140";
            g1.Dispose();

            //min = 0, max = 100 norma 30 - 50

            w1 = (float)(w * 30.0 / 100.0);
            w2 = (float)(w * 50.0 / 100.0);
            float AMo1 = (float)(AMo2*w / 100.0);
            if (AMo1 > w) { AMo1 = w - 5.0f; }

            g1 = pictureBoxLine4.CreateGraphics();
            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, 0.0f, 0, w1, 10.0f);
            brush1 = new SolidBrush(Color.Green);
            g1.FillRectangle(brush1, w1, 0, w2, 10.0f);
            brush1 = new SolidBrush(Color.Red);
            g1.FillRectangle(brush1, w2, 0, w, 10.0f);
            g1.DrawLine(Pens.Black, AMo1 - 0, 11, AMo1 + 0, 12);
            g1.DrawLine(Pens.Black, AMo1 - 1, 12, AMo1 + 1, 12);
            g1.DrawLine(Pens.Black, AMo1 - 2, 13, AMo1 + 2, 13);
            g1.DrawLine(Pens.Black, AMo1 - 3, 14, AMo1 + 3, 14);
            g1.DrawLine(Pens.Black, AMo1 - 4, 15, AMo1 + 4, 15);
            AMo2 = Math.Round(AMo2, 1);
            labelline4.Text = "CostAdapt = " + AMo2.ToString();
            labelline4n.Text = "Norm: 30 - 50";
            g1.Dispose();
        }
        /// <summary>
        /// This handler and the checkbox handlers below only set _chartageview to 1. Any redraw
        /// happens wherever that flag is read.
        /// </summary>
        private void buttonRedraw_Click(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxTP_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxVLF_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxLF_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxHF_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxLFHF_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxIC_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxMo_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxAMo_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxMx_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxInd_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        private void checkBoxAge_CheckedChanged(object sender, EventArgs e) {
            _chartageview = 1;
        }
        /// <summary>
        /// Creates a new patient folder record in dataIni. Each '^' in the name becomes a space,
        /// since '^' separates fields in stored values elsewhere. Blank names are ignored.
        /// </summary>
        private void buttonSaveFolder_Click(object sender, EventArgs e) {
            string foldername = textBoxNewFolder.Text.Trim().Replace('^', ' ');
            if (foldername == "") {
                return;
            }
            // A duplicate name shows a message in the stored language and stops without writing
            // anything.
            if (dataIni.KeyExists(foldername, "Folders")) {
                if (myDict.Read("Selected", "Languages") == "En") {
                    MessageBox.Show("Folder " + foldername + " already exists.", "New folder",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                if (myDict.Read("Selected", "Languages") == "Ru") {
                    MessageBox.Show("Папка " + foldername + " уже существует.", "Новая папка",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return;
            }
            // Folders get sequential numbers. LastNumber is read, with an empty value counted as
            // 0, incremented and written back. For example, "3" becomes "4".
            string var = dataIni.Read("LastNumber", "Folders");
            if (var == "") {
                var = "0";
            }
            int lastnumber = Convert.ToInt32(var);
            lastnumber++;
            var = lastnumber.ToString();
            dataIni.Write("LastNumber", var, "Folders");
            // Two entries are written: name → "0" for the existence check, and number → name,
            // which folder deletion searches.
            dataIni.Write(foldername, "0", "Folders");
            dataIni.Write(var, foldername, "Folders");


            // The new folder becomes the current folder before the patient tab is refreshed.
            dataIni.Write("Name", foldername, "CurrentFolder");

            textBoxNewFolder.Text = "";
            groupBox1.Text = "";
            TabPatientSelected();
        }
        /// <summary>
        /// Stores the chosen folder as current, enables the delete button only for a nonempty
        /// choice, and reloads the patient list.
        /// </summary>
        private void comboBoxFolders_SelectedValueChanged(object sender, EventArgs e) {
            // The first change event after _bridgecombobox is set to 0 is ignored, and the flag is
            // set to 1. Later changes are handled normally.
            if (_bridgecombobox == 0) {
                _bridgecombobox = 1; return;
            }
            string current = comboBoxFolders.Text;
            dataIni.Write("Name", current, "CurrentFolder");
            if (current == "") {
                buttonDeleteFolder.Enabled = false;
            } else {
                buttonDeleteFolder.Enabled = true;
            }
            ListViewPatients();
        }
        private void comboBoxFolders_KeyDown(object sender, KeyEventArgs e) {
            // Blocks typed keys so the combo box can only be changed by picking an item.
            e.SuppressKeyPress = true;
        }
        private void comboBox1Patient_KeyDown(object sender, KeyEventArgs e) {
            e.SuppressKeyPress = true;
        }
        /// <summary>
        /// Deletes a folder together with its patients. After confirmation it removes the data
        /// files and dataIni entries of each patient whose list row names this folder, then the
        /// folder's own records, and then resets the folder selection and the patient views.
        /// </summary>
        private void buttonDeleteFolder_Click(object sender, EventArgs e) {
            string foldername = comboBoxFolders.Text;
            string q1 = "";
            string q2 = "";
            if (myDict.Read("Selected", "Languages") == "En") {
                q1 = "The folder will be deleted along with all contents.\nAre you sure to delete folder \"";
                q2 = "Delete folder";
            }
            if (myDict.Read("Selected", "Languages") == "Ru") {
                q1 = "Папка будет удалена вместе со всем содержимым.\nВы уверены что хотите удалить папку \"";
                q2 = "Удаление папки";
            }
            if (MessageBox.Show(q1 + foldername + "\" ?",
                q2, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                return;
            }
            int i = 0;
            int lastnumber;
            // Column 0 of a patient row is its key in "Patients" and column 7 is the folder name.
            // Only rows in this folder have their files removed.
            for (i = 0; i < listView1.Items.Count; i++) {
                string r1 = listView1.Items[i].SubItems[0].Text;
                string r2 = listView1.Items[i].SubItems[7].Text;
                if (r2 == foldername) {
                    // Files whose name, up to the first '-', equals the patient key belong to that
                    // patient. For each one, the "f-" and optional "o-" companions and its dataIni
                    // entries are removed, as in single-file deletion.
                    string[] filePaths = Directory.GetFiles(Directory.GetCurrentDirectory() + "/Data",
                        "*.dat", SearchOption.TopDirectoryOnly);
                    foreach (string path in filePaths) {
                        // The path is split on both separator characters so that the bare file
                        // name is found on any platform.
                        string[] path1 = path.Split('\\', '/');
                        string datname = path1[path1.Length - 1];
                        string datname1 = datname.Split('-')[0];
                        if (datname1 == r1) {
                            File.Delete("Data/" + datname);
                            File.Delete("Data/f-" + datname);
                            if (File.Exists("Data/o-" + datname)) {
                                File.Delete("Data/o-" + datname);
                            }

                            dataIni.DeleteKey("f-" + datname, "CalculatedParameters");
                            dataIni.DeleteSection(datname);
                        }
                    }
                    dataIni.DeleteKey(r1, "Patients");
                }
            }
            lastnumber = Convert.ToInt32(dataIni.Read("LastNumber", "Folders"));
            // Searches the numbered entries 1..LastNumber for this folder name and removes the
            // first match. LastNumber itself is not lowered, so numbers are never reused.
            for (i = 1; i <= lastnumber; i++) {
                string r1 = i.ToString();
                if (dataIni.Read(r1, "Folders") == foldername) {
                    dataIni.DeleteKey(r1, "Folders");
                    break;
                }
            }

            // Removes the name → "0" entry and clears the current folder, so a new folder with the
            // same name can be created later.
            dataIni.DeleteKey(foldername, "Folders");
            dataIni.Write("Name", "", "CurrentFolder");

            // The combo box is updated directly and then cleared, before the patient fields and
            // list are reset.
            comboBoxFolders.Items.Remove(foldername);
            comboBoxFolders.Text = "";
            groupBox1.Text = "Wait for status";
            ClearPatientFields();
            ListViewPatients();
        }
        private void comboBoxHH_SelectedIndexChanged(object sender, EventArgs e) {
            // Keeps the chosen hour as text in hoursToken. The minutes handler below does the same
            // for minutesToken.
            hoursToken = comboBoxHH.Text;
        }
        private void comboBoxMM_SelectedIndexChanged(object sender, EventArgs e) {
            minutesToken = comboBoxMM.Text;
        }
    }
}
