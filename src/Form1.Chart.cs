/*
 * Draws a trend chart of one measurement session onto pictureBoxFourier. The rows of listView2 are
 * grouped into sessions by the day gaps between their timestamps in column 0. The method parses
 * every timestamp, splits the rows into sessions using the "Interval" setting, picks the session
 * to show, and places its rows along a 395 px time axis. It then finds the maxima used for
 * scaling, draws the axes and one marker per row for each checked series, and finishes with a
 * legend. The fields dates, sessions, sessidmax, sessidcurrent and _firstageview keep their values
 * between calls, so the chosen session survives a redraw.
 */
using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Management;

namespace HRV2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Redraws the whole chart on every call. Its inputs are the timestamps and measures in
        /// listView2, the "Interval" setting read through dataIni, and the check boxes, so a change
        /// to any of them or to sessidcurrent shows on the next call. Anything drawn through
        /// CreateGraphics is not kept by the control, so the chart appears again only when this
        /// method runs again.
        /// </summary>
        private void ChartAgeView()
        {
            // CheckBoxesOn runs first, even when the method returns early below.
            CheckBoxesOn();
            // The clear uses its own Graphics and fills the full client area with Gainsboro before
            // the early returns. With no patient or no rows, the chart area is left blank instead
            // of showing old markers.
            var graph4 = pictureBoxFourier.CreateGraphics();
            using (var brush4 = new SolidBrush(Color.Gainsboro))
            {
                graph4.FillPolygon(brush4, new Point[] { new Point(0, 0), new Point(pictureBoxFourier.Width - 1, 0), new Point(pictureBoxFourier.Width - 1, pictureBoxFourier.Height - 1), new Point(0, pictureBoxFourier.Height - 1) });
            }
            graph4.Dispose();
            // An empty patient label means nothing is plotted after the clear.
            if (labelIdPatientNumber.Text == "") { return; }
            var itemscount = listView2.Items.Count;
            if (itemscount == 0) { return; }
            // Column 0 of each row is the timestamp text. It sets the x position and is also the
            // key used later to find the row again.
            var stringdates = new string[listView2.Items.Count];
            for (int j = 0; j < listView2.Items.Count; j++)
            {
                stringdates[j] = listView2.Items[j].SubItems[0].Text;
            }
            // dates is a field that outlives the call. The part of the first row's timestamp
            // before its first '-' becomes the origin year. The starting value 2020 is always
            // replaced, because the list is not empty at this point.
            dates = new string[itemscount];
            int year0 = 2020;
            for (int j = 0; j < itemscount; j++)
            {
                dates[j] = stringdates[j];
                if (j == 0)
                {
                    var year00 = dates[j].Split('-')[0];
                    year0 = Convert.ToInt32(year00);
                }
            }
            var times = new int[itemscount];
            var times1 = new int[itemscount];
            // Each timestamp is cut at its first '.', then split on '-' into year, month, day and
            // a time part. The first two colon-separated numbers of the time part are read. If a
            // timestamp has fewer than four '-' parts or non-numeric fields, this loop throws.
            for (int j = 0; j < itemscount; j++)
            {
                var date1 = dates[j].Split('.')[0].Split('-');
                var year = Convert.ToInt32(date1[0]);
                var month = Convert.ToInt32(date1[1]);
                var day = Convert.ToInt32(date1[2]);
                // times holds whole days since 1 January of the origin year. times1 combines those
                // days with the two time fields: days 2 with fields 10 and 30 gives 2*1440 + 10*60
                // + 30 = 3510.
                var days = (new DateTime(year, month, day) - new DateTime(year0, 1, 1)).Days;
                var time2 = date1[3].Split(_colonchar);
                var min = Convert.ToInt32(time2[0]);
                var sec = Convert.ToInt32(time2[1]);
                times[j] = days;
                times1[j] = days * 24 * 60 + min * 60 + sec;
            }
            var tt = new int[itemscount];
            var tt1 = new int[itemscount];
            // Gaps are taken between neighbouring rows in list order, not in sorted order. The
            // first row has no predecessor, so both of its gaps stay 0.
            for (int j = 1; j < itemscount; j++)
            {
                tt[j] = times[j] - times[j - 1];
                tt1[j] = times1[j] - times1[j - 1];
            }
            tt[0] = 0;
            tt1[0] = 0;
            // A blank Interval setting defaults to "10"; a non-numeric value makes Convert.ToInt32
            // throw. A row opens a new session when its day gap exceeds Interval - 1, that is,
            // when it is at least Interval days. With the default, rows 9 days apart share a
            // session and rows 10 days apart do not. Session ids start at 0 and only go up, so a
            // zero or negative gap never splits a session.
            var delta = dataIni.Read("Interval", "Settings");
            if (delta == "") { delta = "10"; }
            var delta1 = Convert.ToInt32(delta) - 1;
            var sessid = 0;
            sessions = new int[itemscount];
            for (int j = 0; j < itemscount; j++)
            {
                if (tt[j] > delta1)
                {
                    sessid++;
                }
                sessions[j] = sessid;
            }
            // A sessidcurrent of -1 selects the newest session. A value above the new maximum, for
            // example after rows were removed, is clamped to it. When _firstageview is 1, the
            // newest session is forced once and the flag is reset to 0, so later calls keep
            // whatever sessidcurrent holds.
            sessidmax = sessid;
            if (sessidcurrent == -1)
            {
                sessidcurrent = sessidmax;
            }
            if (sessidcurrent > sessidmax)
            {
                sessidcurrent = sessidmax;
            }
            if (_firstageview == 1) { sessidcurrent = sessidmax; _firstageview = 0; }
            // Both picture boxes keep their X position and move to y 449.
            pictureBoxCircle.Location = new Point(pictureBoxCircle.Location.X, 449);
            pictureBoxHisto.Location = new Point(pictureBoxHisto.Location.X, 449);
            // Prev is shown only when an earlier session exists (id above 0). Next is shown only
            // when a later one exists.
            forloadbuttonPrev.Visible = false;
            if ((sessidcurrent > 0)) { forloadbuttonPrev.Visible = true; }
            forloadbuttonNext.Visible = false;
            if (sessidcurrent < sessidmax) { forloadbuttonNext.Visible = true; }

            // tt2 starts at 1 and adds the times1 gap of each row of the current session after its
            // first, so it equals the session's span in times1 units plus one. ii counts the rows
            // in the session.
            var ii = 0;
            var tt2 = 1;
            for (int j = 0; j < itemscount; j++)
            {
                if (sessions[j] == sessidcurrent)
                {
                    ii++;
                    if (ii > 1)
                    {
                        tt2 += tt1[j];
                    }
                }
            }
            // tunit is the number of pixels per times1 unit, so the whole span fits in about 395
            // px. Gaps of 0, 60 and 120 give tt2 = 181 and tunit = Math.Round(395/181, 3) = 2.182.
            // A one-row session keeps tunit at 395, but its single point sits at offset 0 anyway.
            var tunit = 395.0;
            if (ii > 1)
            {
                tunit = 395.0 / tt2;
            }
            tunit = Math.Round(tunit, 3);
            // These fonts, brushes and formats are disposed together at the end. drawFormat2
            // writes the tick labels vertically.
            Font drawFont1 = new Font("Arial", 8);
            SolidBrush drawBrush1 = new SolidBrush(Color.Black);
            SolidBrush drawBrush2 = new SolidBrush(Color.Orange);
            StringFormat drawFormat1 = new StringFormat();
            StringFormat drawFormat2 = new StringFormat();
            drawFormat2.FormatFlags = StringFormatFlags.DirectionVertical;
            var graph = pictureBoxFourier.CreateGraphics();
            // The baseline from x 5 to 405 at y 250 is the time axis. y 250 is value zero for
            // every series, and higher values are drawn at smaller y.
            graph.DrawLine(Pens.Black, 5, 250, 405, 250);
            var aa = 0;
            var pp0 = new int[itemscount];
            var ttd = 0;
            var tt0 = 0;
            // The session's first row is forced to gap 0 by overwriting its tt1 entry, which
            // changes tt1 for the rest of the call. ttd then adds up the later gaps. With tunit
            // 2.182 and gaps 0, 60 and 120, pp0 becomes 0, 130 and 392 (392.76 truncated). Rows
            // from other sessions keep 0 in pp0.
            for (int j = 0; j < itemscount; j++)
            {
                if ((sessions[j] == sessidcurrent))
                {
                    if ((tt0 == 0))
                    {
                        tt0 = 1;
                        tt1[j] = 0;
                    }
                    ttd = ttd + tt1[j];
                    aa = (int)(ttd * tunit);
                    pp0[j] = aa;
                    // Each point gets a 10 px tick above the axis, with the time part (after the
                    // third '-') written vertically below it.
                    graph.DrawLine(Pens.Black, aa + 5, 250, aa + 5, 240);
                    graph.DrawString(dates[j].Split('-')[3], drawFont1, drawBrush1, aa, 254, drawFormat2);
                }
            }

            var maxTp = 0.0;
            var maxVLF = 0.0;
            var maxLF = 0.0;
            var maxHF = 0.0;
            var maxLFHF = 0.0;
            var maxIC = 0.0;
            var maxMo = 0.0;
            var maxAMo = 0.0;
            var maxMx = 0.0;
            var maxStressInd = 0.0;
            // Per-series maxima over the current session set the 200 px full scale of each series.
            // For every session row, all list rows with the same column 0 text are scanned, so
            // rows with duplicate timestamps all count. Each maximum starts at 0, so negative
            // values never raise it.
            for (int j = 0; j < itemscount; j++)
            {
                if ((sessions[j] == sessidcurrent))
                {
                    for (int j1 = 0; j1 < listView2.Items.Count; j1++)
                    {
                        var stringdate1 = dates[j];
                        var e1 = listView2.Items[j1];
                        if ((e1.SubItems[0].Text == stringdate1))
                        {
                            var maxone = ParseToDouble(e1.SubItems[1].Text);
                            if (maxone > maxTp) { maxTp = maxone; }
                            maxone = ParseToDouble(e1.SubItems[2].Text);
                            if (maxone > maxVLF) { maxVLF = maxone; }
                            maxone = ParseToDouble(e1.SubItems[3].Text);
                            if (maxone > maxLF) { maxLF = maxone; }
                            maxone = ParseToDouble(e1.SubItems[4].Text);
                            if (maxone > maxHF) { maxHF = maxone; }
                            maxone = ParseToDouble(e1.SubItems[5].Text);
                            if (maxone > maxLFHF) { maxLFHF = maxone; }
                            maxone = ParseToDouble(e1.SubItems[6].Text);
                            if (maxone > maxIC) { maxIC = maxone; }
                            var maxone1 = ParseToDouble(e1.SubItems[7].Text);
                            if (maxone1 > maxMo) { maxMo = maxone1; }
                            var maxone2 = ParseToDouble(e1.SubItems[8].Text);
                            if (maxone2 > maxAMo) { maxAMo = maxone2; }
                            var maxone3 = ParseToDouble(e1.SubItems[9].Text);
                            if (maxone3 > maxMx) { maxMx = maxone3; }
                            // The stress index is column 8 divided by twice the product of columns
                            // 7 and 9. It is worked out per row, and only its largest value is
                            // kept.
                            var vStressInd = (maxone2 / (2 * maxone1 * maxone3));
                            if (vStressInd > maxStressInd) { maxStressInd = vStressInd; }
                        }
                    }
                }
            }
            // The left axis is labelled in whole multiples of tpStep, which is maxTp/10 truncated
            // toward zero. A maxTp of 1234.5 gives tpStep 123 and labels from 123 to 1230.
            graph.DrawString(@"Power (ms^2)", drawFont1, drawBrush1, 5, 15, drawFormat1);
            var tpStep = (int)(maxTp / 10.0);
            string maxt = tpStep.ToString();
            string maxt2 = (2 * tpStep).ToString();
            string maxt3 = (3 * tpStep).ToString();
            string maxt4 = (4 * tpStep).ToString();
            string maxt5 = (5 * tpStep).ToString();
            string maxt6 = (6 * tpStep).ToString();
            string maxt7 = (7 * tpStep).ToString();
            string maxt8 = (8 * tpStep).ToString();
            string maxt9 = (9 * tpStep).ToString();
            string maxt10 = (10 * tpStep).ToString();
            // The ticks run every 20 px from y 230 up to y 50. This matches the plot scale, where
            // a value equal to maxTp lands 200 px above the baseline at y 50.
            graph.DrawLine(Pens.Black, 5, 250, 5, 50);
            graph.DrawLine(Pens.Black, 5, 230, 10, 230);
            graph.DrawLine(Pens.Black, 5, 210, 10, 210);
            graph.DrawLine(Pens.Black, 5, 190, 10, 190);
            graph.DrawLine(Pens.Black, 5, 170, 10, 170);
            graph.DrawLine(Pens.Black, 5, 150, 10, 150);
            graph.DrawLine(Pens.Black, 5, 130, 10, 130);
            graph.DrawLine(Pens.Black, 5, 110, 10, 110);
            graph.DrawLine(Pens.Black, 5, 90, 10, 90);
            graph.DrawLine(Pens.Black, 5, 70, 10, 70);
            graph.DrawLine(Pens.Black, 5, 50, 10, 50);
            graph.DrawString(maxt, drawFont1, drawBrush1, 10, 230, drawFormat1);
            graph.DrawString(maxt2, drawFont1, drawBrush1, 10, 210, drawFormat1);
            graph.DrawString(maxt3, drawFont1, drawBrush1, 10, 190, drawFormat1);
            graph.DrawString(maxt4, drawFont1, drawBrush1, 10, 170, drawFormat1);
            graph.DrawString(maxt5, drawFont1, drawBrush1, 10, 150, drawFormat1);
            graph.DrawString(maxt6, drawFont1, drawBrush1, 10, 130, drawFormat1);
            graph.DrawString(maxt7, drawFont1, drawBrush1, 10, 110, drawFormat1);
            graph.DrawString(maxt8, drawFont1, drawBrush1, 10, 90, drawFormat1);
            graph.DrawString(maxt9, drawFont1, drawBrush1, 10, 70, drawFormat1);
            graph.DrawString(maxt10, drawFont1, drawBrush1, 10, 50, drawFormat1);
            // These arrays hold the pixel height of each drawn point per series, indexed by ii
            // from 1, so slot 0 is never used. itemscount + 1 slots are enough even if the session
            // holds every row. Keeping the earlier heights lets each marker be joined to the
            // previous point of the same series.
            var xpos = new int[itemscount + 1];
            var maxt11 = new int[itemscount + 1];
            var maxt21 = new int[itemscount + 1];
            var maxt31 = new int[itemscount + 1];
            var maxt41 = new int[itemscount + 1];
            var maxt51 = new int[itemscount + 1];
            var maxt61 = new int[itemscount + 1];
            var maxt71 = new int[itemscount + 1];
            var maxt81 = new int[itemscount + 1];
            var maxt91 = new int[itemscount + 1];
            var maxt101 = new int[itemscount + 1];
            var maxt121 = new int[itemscount + 1];
            // These strings hold the column texts of the row being drawn. They are replaced on
            // each match.
            string mTp = "0";
            string mVLF = "0";
            string mLF = "0";
            string mHF = "0";
            string mLFHF = "0";
            string mAge = "0";
            string mIC = "0";
            string mMo = "0";
            string mAMo = "0";
            string mMx = "0";
            ii = 0;
            // ii is reset here and now counts the points drawn. Only the first list row with a
            // matching column 0 is used. When nothing matches, found stays "" and the row is
            // skipped without advancing ii.
            for (int j = 0; j < itemscount; j++)
            {
                if ((sessions[j] == sessidcurrent))
                {
                    var date = dates[j];
                    var found = "";
                    for (int i = 0; i < itemscount; i++)
                    {
                        if ((listView2.Items[i].SubItems[0].Text == date))
                        {
                            mTp = listView2.Items[i].SubItems[1].Text;
                            mVLF = listView2.Items[i].SubItems[2].Text;
                            mLF = listView2.Items[i].SubItems[3].Text;
                            mHF = listView2.Items[i].SubItems[4].Text;
                            mLFHF = listView2.Items[i].SubItems[5].Text;
                            mIC = listView2.Items[i].SubItems[6].Text;
                            mMo = listView2.Items[i].SubItems[7].Text;
                            mAMo = listView2.Items[i].SubItems[8].Text;
                            mMx = listView2.Items[i].SubItems[9].Text;
                            mAge = listView2.Items[i].SubItems[12].Text;
                            found = "Y";
                            break;
                        }
                    }
                    if (found != "")
                    {
                        // The time part is parsed again, so a malformed one would throw here as it
                        // would in the first pass.
                        var time2 = date.Split('-')[3].Split(_colonchar);
                        var hh1 = Convert.ToInt32(time2[0]);
                        var min1 = Convert.ToInt32(time2[1]);
                        // The x position comes from pp0, so markers line up with the ticks drawn
                        // earlier.
                        aa = pp0[j];
                        ii++;
                        xpos[ii] = aa;
                        int pp;
                        // Age uses a fixed 2 px per unit from column 12, with no maximum and no
                        // clamp, so an age of 40 sits 80 px above the baseline. The marker is a
                        // plus laid over an X, 10 px across, centred at (aa+5, 250-pp). Column 12
                        // must hold an integer string or Convert.ToInt32 throws.
                        if (checkBoxAge.Checked)
                        {
                            pp = Convert.ToInt32(mAge) * 2;
                            maxt61[ii] = pp;
                            graph.DrawLine(Pens.DarkRed, aa + 5 - 5, 250 - pp, aa + 5 + 5, 250 - pp);
                            graph.DrawLine(Pens.DarkRed, aa + 5, 250 - pp - 5, aa + 5, 250 - pp + 5);
                            graph.DrawLine(Pens.DarkRed, aa + 5 - 5, 250 - pp - 5, aa + 5 + 5, 250 - pp + 5);
                            graph.DrawLine(Pens.DarkRed, aa + 5 - 5, 250 - pp + 5, aa + 5 + 5, 250 - pp - 5);
                            // A series is joined to its previous point only from the second point
                            // on. The check boxes do not change during the call, so the previous
                            // slot of a checked series has always been filled.
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.DarkRed, xpos[ii - 1] + 5, 250 - maxt61[ii - 1], xpos[ii] + 5, 250 - maxt61[ii]);
                            }
                        }
                        // TP is scaled against maxTp and clamped to 200 px, so no TP marker rises
                        // above the top tick at y 50. The 11 px circle starts at (aa-1, 245-pp),
                        // which puts its centre near (aa+5, 250-pp).
                        if (checkBoxTP.Checked)
                        {
                            pp = (int)(ParseToDouble(mTp) * 200.0 * 1.0 / maxTp);
                            if (pp > 200) { pp = 200; }
                            maxt11[ii] = pp;
                            graph.FillEllipse(Brushes.Black, aa - 1, 245 - maxt11[ii], 11, 11);
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.Black, xpos[ii - 1] + 5, 250 - maxt11[ii - 1], xpos[ii] + 5, 250 - maxt11[ii]);
                            }
                        }
                        // VLF, LF and HF use the TP scale (value*200/maxTp) without clamping, so
                        // they read against the same power axis. The VLF marker is an 11 px square
                        // built from eleven horizontal lines between 250-pp-5 and 250-pp+5.
                        if (checkBoxVLF.Checked)
                        {
                            pp = (int)(ParseToDouble(mVLF) * 200.0 * 1.0 / maxTp);
                            maxt21[ii] = pp;
                            for (int i = -5; i < 6; i++)
                            {
                                graph.DrawLine(Pens.RoyalBlue, aa + 5 - 5, 250 - pp - i, aa + 5 + 5, 250 - pp - i);
                            }
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.RoyalBlue, xpos[ii - 1] + 5, 250 - maxt21[ii - 1], xpos[ii] + 5, 250 - maxt21[ii]);
                            }
                        }
                        // The LF marker is a triangle pointing up, built line by line. It runs
                        // from a 1 px tip at 250-pp-4 to a 15 px base at 250-pp+4.
                        if (checkBoxLF.Checked)
                        {
                            pp = (int)(ParseToDouble(mLF) * 200.0 * 1.0 / maxTp);
                            maxt31[ii] = pp;
                            graph.DrawLine(Pens.Coral, aa + 5, 250 - pp - 4, aa + 5, 250 - pp - 3);
                            graph.DrawLine(Pens.Coral, aa + 5, 250 - pp - 3, aa + 5, 250 - pp - 3);
                            graph.DrawLine(Pens.Coral, aa + 5 - 1, 250 - pp - 2, aa + 5 + 1, 250 - pp - 2);
                            graph.DrawLine(Pens.Coral, aa + 5 - 2, 250 - pp - 1, aa + 5 + 2, 250 - pp - 1);
                            graph.DrawLine(Pens.Coral, aa + 5 - 3, 250 - pp + 0, aa + 5 + 3, 250 - pp + 0);
                            graph.DrawLine(Pens.Coral, aa + 5 - 4, 250 - pp + 1, aa + 5 + 4, 250 - pp + 1);
                            graph.DrawLine(Pens.Coral, aa + 5 - 5, 250 - pp + 2, aa + 5 + 5, 250 - pp + 2);
                            graph.DrawLine(Pens.Coral, aa + 5 - 6, 250 - pp + 3, aa + 5 + 6, 250 - pp + 3);
                            graph.DrawLine(Pens.Coral, aa + 5 - 7, 250 - pp + 4, aa + 5 + 7, 250 - pp + 4);
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.Coral, xpos[ii - 1] + 5, 250 - maxt31[ii - 1], xpos[ii] + 5, 250 - maxt31[ii]);
                            }
                        }
                        // The HF marker is the LF triangle flipped, with its tip at 250-pp+4 and
                        // its base at 250-pp-4.
                        if (checkBoxHF.Checked)
                        {
                            pp = (int)(ParseToDouble(mHF) * 200.0 * 1.0 / maxTp);
                            maxt41[ii] = pp;
                            graph.DrawLine(Pens.LimeGreen, aa + 5, 250 - pp + 4, aa + 5, 250 - pp + 3);
                            graph.DrawLine(Pens.LimeGreen, aa + 5, 250 - pp + 3, aa + 5, 250 - pp + 3);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 1, 250 - pp + 2, aa + 5 + 1, 250 - pp + 2);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 2, 250 - pp + 1, aa + 5 + 2, 250 - pp + 1);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 3, 250 - pp + 0, aa + 5 + 3, 250 - pp + 0);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 4, 250 - pp - 1, aa + 5 + 4, 250 - pp - 1);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 5, 250 - pp - 2, aa + 5 + 5, 250 - pp - 2);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 6, 250 - pp - 3, aa + 5 + 6, 250 - pp - 3);
                            graph.DrawLine(Pens.LimeGreen, aa + 5 - 7, 250 - pp - 4, aa + 5 + 7, 250 - pp - 4);
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.LimeGreen, xpos[ii - 1] + 5, 250 - maxt41[ii - 1], xpos[ii] + 5, 250 - maxt41[ii]);
                            }
                        }
                        // LFHF has its own scale from maxLFHF and a second axis at x =
                        // 6*pictureBox1.Width + 15, labelled in quarter steps going down. A
                        // maxLFHF of 2.0 gives labels 2, 1.5, 1 and 0.5 at y 50, 100, 150 and 200,
                        // which is where those values plot (250 - value*200/2). The axis is drawn
                        // again at the same place for every LFHF point.
                        if (checkBoxLFHF.Checked)
                        {
                            double d1 = Math.Round(maxLFHF, 2);
                            double d2 = Math.Round(d1 / 4, 2);
                            double d3 = Math.Round(d1 - d2, 2);
                            double d4 = Math.Round(d3 - d2, 2);
                            double d5 = Math.Round(d4 - d2, 2);
                            graph.DrawLine(Pens.Orange, 6 * pictureBox1.Width + 15, 250, 6 * pictureBox1.Width + 15, 50);
                            graph.DrawLine(Pens.Orange, 6 * pictureBox1.Width + 10, 50, 6 * pictureBox1.Width + 15, 50);
                            graph.DrawString(d1.ToString(), drawFont1, drawBrush2, 6 * pictureBox1.Width - 10, 50, drawFormat1);
                            graph.DrawLine(Pens.Orange, 6 * pictureBox1.Width + 10, 50 * 2, 6 * pictureBox1.Width + 15, 50 * 2);
                            graph.DrawString(d3.ToString(), drawFont1, drawBrush2, 6 * pictureBox1.Width - 10, 50 * 2, drawFormat1);
                            graph.DrawLine(Pens.Orange, 6 * pictureBox1.Width + 10, 50 * 3, 6 * pictureBox1.Width + 15, 50 * 3);
                            graph.DrawString(d4.ToString(), drawFont1, drawBrush2, 6 * pictureBox1.Width - 10, 50 * 3, drawFormat1);
                            graph.DrawLine(Pens.Orange, 6 * pictureBox1.Width + 10, 50 * 4, 6 * pictureBox1.Width + 15, 50 * 4);
                            graph.DrawString(d5.ToString(), drawFont1, drawBrush2, 6 * pictureBox1.Width - 10, 50 * 4, drawFormat1);
                            pp = (int)(ParseToDouble(mLFHF) * 200.0 / maxLFHF);
                            maxt51[ii] = pp;
                            // The LFHF marker is a diamond, 11 px wide and 13 px tall, centred at
                            // (aa+5, 250-pp).
                            graph.DrawLine(Pens.Orange, aa + 5, 250 - pp - 6, aa + 5, 250 - pp - 5);
                            graph.DrawLine(Pens.Orange, aa + 5, 250 - pp - 5, aa + 5, 250 - pp - 5);
                            graph.DrawLine(Pens.Orange, aa + 5 - 1, 250 - pp - 4, aa + 5 + 1, 250 - pp - 4);
                            graph.DrawLine(Pens.Orange, aa + 5 - 2, 250 - pp - 3, aa + 5 + 2, 250 - pp - 3);
                            graph.DrawLine(Pens.Orange, aa + 5 - 3, 250 - pp - 2, aa + 5 + 3, 250 - pp - 2);
                            graph.DrawLine(Pens.Orange, aa + 5 - 4, 250 - pp - 1, aa + 5 + 4, 250 - pp - 1);
                            graph.DrawLine(Pens.Orange, aa + 5 - 5, 250 - pp + 0, aa + 5 + 5, 250 - pp + 0);
                            graph.DrawLine(Pens.Orange, aa + 5 - 4, 250 - pp + 1, aa + 5 + 4, 250 - pp + 1);
                            graph.DrawLine(Pens.Orange, aa + 5 - 3, 250 - pp + 2, aa + 5 + 3, 250 - pp + 2);
                            graph.DrawLine(Pens.Orange, aa + 5 - 2, 250 - pp + 3, aa + 5 + 2, 250 - pp + 3);
                            graph.DrawLine(Pens.Orange, aa + 5 - 1, 250 - pp + 4, aa + 5 + 1, 250 - pp + 4);
                            graph.DrawLine(Pens.Orange, aa + 5, 250 - pp + 5, aa + 5, 250 - pp + 5);
                            graph.DrawLine(Pens.Orange, aa + 5, 250 - pp + 6, aa + 5, 250 - pp + 5);
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.Orange, xpos[ii - 1] + 5, 250 - maxt51[ii - 1], xpos[ii] + 5, 250 - maxt51[ii]);
                            }
                        }
                        // IC is scaled by its own maximum, maxIC. Its marker is a plus 3 px thick
                        // and 11 px long, centred like the others.
                        if (checkBoxIC.Checked)
                        {
                            pp = (int)(ParseToDouble(mIC) * 200.0 / maxIC);
                            maxt71[ii] = pp;
                            graph.DrawLine(Pens.Red, aa + 5 - 5, 250 - pp - 1, aa + 5 + 5, 250 - pp - 1);
                            graph.DrawLine(Pens.Red, aa + 5 - 5, 250 - pp, aa + 5 + 5, 250 - pp);
                            graph.DrawLine(Pens.Red, aa + 5 - 5, 250 - pp + 1, aa + 5 + 5, 250 - pp + 1);
                            graph.DrawLine(Pens.Red, aa + 5 - 1, 250 - pp - 5, aa + 5 - 1, 250 - pp + 5);
                            graph.DrawLine(Pens.Red, aa + 5, 250 - pp - 5, aa + 5, 250 - pp + 5);
                            graph.DrawLine(Pens.Red, aa + 5 + 1, 250 - pp - 5, aa + 5 + 1, 250 - pp + 5);
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.Red, xpos[ii - 1] + 5, 250 - maxt71[ii - 1], xpos[ii] + 5, 250 - maxt71[ii]);
                            }
                        }
                        // Mo, AMo, Mx and the stress index each draw twelve vertical lines from x
                        // aa to aa+11. Each keeps a different corner of the box, so the four give
                        // right triangles in four orientations. Mo is scaled by maxMo; its columns
                        // start at the top and shorten from the bottom, giving an upper-left
                        // triangle.
                        if (checkBoxMo.Checked)
                        {
                            pp = (int)(ParseToDouble(mMo) * 200.0 / maxMo);
                            maxt81[ii] = pp;
                            if (checkBoxMo.Checked)
                            {
                                for (int i = 0; i < 12; i++)
                                {
                                    graph.DrawLine(Pens.DarkKhaki, aa + i, 250 - pp - 5, aa + i, 250 - pp + 5 - i);
                                }
                            }
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.DarkKhaki, xpos[ii - 1] + 5, 250 - maxt81[ii - 1], xpos[ii] + 5, 250 - maxt81[ii]);
                            }
                        }
                        // AMo is scaled by maxAMo. Its columns end at the bottom and shorten from
                        // the top, giving a lower-left triangle.
                        if (checkBoxAMo.Checked)
                        {
                            pp = (int)(ParseToDouble(mAMo) * 200.0 / maxAMo);
                            maxt91[ii] = pp;
                            if (checkBoxAMo.Checked)
                            {
                                for (int i = 0; i < 12; i++)
                                {
                                    graph.DrawLine(Pens.SlateBlue, aa + i, 250 - pp - 5 + i, aa + i, 250 - pp + 5);
                                }
                            }
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.SlateBlue, xpos[ii - 1] + 5, 250 - maxt91[ii - 1], xpos[ii] + 5, 250 - maxt91[ii]);
                            }
                        }
                        // Mx is scaled by maxMx. Its columns start at the top and lengthen to the
                        // right, giving an upper-right triangle.
                        if (checkBoxMx.Checked)
                        {
                            pp = (int)(ParseToDouble(mMx) * 200.0 / maxMx);
                            maxt101[ii] = pp;
                            if (checkBoxMx.Checked)
                            {
                                for (int i = 0; i < 12; i++)
                                {
                                    graph.DrawLine(Pens.ForestGreen, aa + i, 250 - pp - 5, aa + i, 250 - pp - 5 + i);
                                }
                            }
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.ForestGreen, xpos[ii - 1] + 5, 250 - maxt101[ii - 1], xpos[ii] + 5, 250 - maxt101[ii]);
                            }
                        }
                        // The stress index is worked out again per row as AMo/(2*Mo*Mx) and scaled
                        // so the session maximum reaches 200 px. For example, AMo 50, Mo 0.8 and
                        // Mx 0.5 give 50/0.8 = 62.5. Its columns end at the bottom and lengthen to
                        // the right, giving a lower-right triangle.
                        if (checkBoxInd.Checked)
                        {
                            var y1Am0 = ParseToDouble(mAMo);
                            var y1Mo = ParseToDouble(mMo);
                            var y1Mx = ParseToDouble(mMx);
                            var pp1 = (int)((y1Am0 / (2 * y1Mo * y1Mx)) * 200.0 / maxStressInd);
                            maxt121[ii] = pp1;
                            if (checkBoxInd.Checked)
                            {
                                for (int i = 0; i < 12; i++)
                                {
                                    graph.DrawLine(Pens.DodgerBlue, aa + i, 250 - pp1 + 5 - i, aa + i, 250 - pp1 + 5);
                                }
                            }
                            if (ii > 1)
                            {
                                graph.DrawLine(Pens.DodgerBlue, xpos[ii - 1] + 5, 250 - maxt121[ii - 1], xpos[ii] + 5, 250 - maxt121[ii]);
                            }
                        }
                    }
                }
            }
            // The legend has twelve slots in two rows (y 290 and 305) and six columns 70 px apart.
            // Slots fill top then bottom within a column before moving right. xx advances once per
            // checked series in a fixed order, so checked series pack without gaps, and the eleven
            // series fit in the twelve slots. Each label sits 16 px right of its slot.
            var x = new int[] { 2, 2, 72, 72, 142, 142, 212, 212, 282, 282, 352, 352 };
            var x0 = x[0];
            var y = new int[] { 290, 305, 290, 305, 290, 305, 290, 305, 290, 305, 290, 305 };
            var y0 = y[0];
            var xx = -1;
            int x1, y1, x2, x3, y2, y3;
            if (checkBoxAge.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx];
                graph.DrawLine(Pens.DarkRed, x0 + 5 - 5, y0 + 5, x0 + 5 + 5, y0 + 5);
                graph.DrawLine(Pens.DarkRed, x0 + 5, y0 + 5 - 5, x0 + 5, y0 + 5 + 5);
                graph.DrawLine(Pens.DarkRed, x0 + 5 - 5, y0 + 5 - 5, x0 + 5 + 5, y0 + 5 + 5);
                graph.DrawLine(Pens.DarkRed, x0 + 5 - 5, y0 + 5 + 5, x0 + 5 + 5, y0 + 5 - 5);
                graph.DrawString(@"Age", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            if (checkBoxTP.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx];
                // The TP circle starts at the slot corner itself, not offset like the plot marker.
                graph.FillEllipse(Brushes.Black, x0, y0, 11, 11);
                graph.DrawString(@"TP", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            if (checkBoxVLF.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx];

                for (int i = -5; i < 6; i++)
                {
                    graph.DrawLine(Pens.RoyalBlue, x0, y0 + 5 - i, x0 + 0 + 10, y0 + 5 - i);
                }
                graph.DrawString(@"VLF", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);

            }
            // The LF and HF legend triangles reuse the plot shapes, with the slot shifted down by
            // 5 and 7 px respectively.
            if (checkBoxLF.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 5;
                graph.DrawLine(Pens.Coral, x0 + 5, y0 - 4, x0 + 5, y0 - 3);
                graph.DrawLine(Pens.Coral, x0 + 5, y0 - 3, x0 + 5, y0 - 3);
                graph.DrawLine(Pens.Coral, x0 + 4, y0 - 2, x0 + 5 + 1, y0 - 2);
                graph.DrawLine(Pens.Coral, x0 + 3, y0 - 1, x0 + 5 + 2, y0 - 1);
                graph.DrawLine(Pens.Coral, x0 + 2, y0 + 0, x0 + 5 + 3, y0 + 0);
                graph.DrawLine(Pens.Coral, x0 + 1, y0 + 1, x0 + 5 + 4, y0 + 1);
                graph.DrawLine(Pens.Coral, x0 + 0, y0 + 2, x0 + 5 + 5, y0 + 2);
                graph.DrawLine(Pens.Coral, x0 - 1, y0 + 3, x0 + 5 + 6, y0 + 3);
                graph.DrawLine(Pens.Coral, x0 - 2, y0 + 4, x0 + 5 + 7, y0 + 4);
                graph.DrawString(@"LF", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            if (checkBoxHF.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 7;
                graph.DrawLine(Pens.LimeGreen, x0 + 5, y0 + 4, x0 + 5, y0 + 3);
                graph.DrawLine(Pens.LimeGreen, x0 + 5, y0 + 3, x0 + 5, y0 + 3);
                graph.DrawLine(Pens.LimeGreen, x0 + 4, y0 + 2, x0 + 5 + 1, y0 + 2);
                graph.DrawLine(Pens.LimeGreen, x0 + 3, y0 + 1, x0 + 5 + 2, y0 + 1);
                graph.DrawLine(Pens.LimeGreen, x0 + 2, y0 + 0, x0 + 5 + 3, y0 + 0);
                graph.DrawLine(Pens.LimeGreen, x0 + 1, y0 - 1, x0 + 5 + 4, y0 - 1);
                graph.DrawLine(Pens.LimeGreen, x0 + 0, y0 - 2, x0 + 5 + 5, y0 - 2);
                graph.DrawLine(Pens.LimeGreen, x0 - 1, y0 - 3, x0 + 5 + 6, y0 - 3);
                graph.DrawLine(Pens.LimeGreen, x0 - 2, y0 - 4, x0 + 5 + 7, y0 - 4);
                graph.DrawString(@"HF", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            // The LFHF legend diamond is the plot diamond centred 5 px right of and 5 px below the
            // slot corner.
            if (checkBoxLFHF.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx];

                graph.DrawLine(Pens.Orange, x0 + 5, y0 + 5 - 6, x0 + 5, y0 + 5 - 5);
                graph.DrawLine(Pens.Orange, x0 + 5, y0 + 5 - 5, x0 + 5, y0 + 5 - 5);
                graph.DrawLine(Pens.Orange, x0 + 5 - 1, y0 + 5 - 4, x0 + 5 + 1, y0 + 5 - 4);
                graph.DrawLine(Pens.Orange, x0 + 5 - 2, y0 + 5 - 3, x0 + 5 + 2, y0 + 5 - 3);
                graph.DrawLine(Pens.Orange, x0 + 5 - 3, y0 + 5 - 2, x0 + 5 + 3, y0 + 5 - 2);
                graph.DrawLine(Pens.Orange, x0 + 5 - 4, y0 + 5 - 1, x0 + 5 + 4, y0 + 5 - 1);
                graph.DrawLine(Pens.Orange, x0 + 5 - 5, y0 + 5 - 0, x0 + 5 + 5, y0 + 5 - 0);
                graph.DrawLine(Pens.Orange, x0 + 5 - 4, y0 + 5 + 1, x0 + 5 + 4, y0 + 5 + 1);
                graph.DrawLine(Pens.Orange, x0 + 5 - 3, y0 + 5 + 2, x0 + 5 + 3, y0 + 5 + 2);
                graph.DrawLine(Pens.Orange, x0 + 5 - 2, y0 + 5 + 3, x0 + 5 + 2, y0 + 5 + 3);
                graph.DrawLine(Pens.Orange, x0 + 5 - 1, y0 + 5 + 4, x0 + 5 + 1, y0 + 5 + 4);
                graph.DrawLine(Pens.Orange, x0 + 5, y0 + 5 + 5, x0 + 5, y0 + 5 + 5);
                graph.DrawLine(Pens.Orange, x0 + 5, y0 + 5 + 6, x0 + 5, y0 + 5 + 5);
                graph.DrawString(@"LFHF", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            // The IC legend plus is shifted down 1 px and otherwise matches the plot marker.
            if (checkBoxIC.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 1;
                graph.DrawLine(Pens.Red, x0 + 5 - 5, y0 + 5 - 1, x0 + 5 + 5, y0 + 5 - 1);
                graph.DrawLine(Pens.Red, x0 + 5 - 5, y0 + 5 + 0, x0 + 5 + 5, y0 + 5 + 0);
                graph.DrawLine(Pens.Red, x0 + 5 - 5, y0 + 5 + 1, x0 + 5 + 5, y0 + 5 + 1);
                graph.DrawLine(Pens.Red, x0 + 5 - 1, y0 + 5 - 5, x0 + 5 - 1, y0 + 5 + 5);
                graph.DrawLine(Pens.Red, x0 + 5 + 0, y0 + 5 - 5, x0 + 5, y0 + 5 + 5);
                graph.DrawLine(Pens.Red, x0 + 5 + 1, y0 + 5 - 5, x0 + 5 + 1, y0 + 5 + 5);
                graph.DrawString(@"IC", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            // The four triangle legends start at x2 = slot x and y2 = slot y plus a small offset.
            // They then draw the same twelve-column triangle as their plot markers.
            if (checkBoxMo.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 3;
                x1 = x0 + 5;
                y1 = y0 + 5;
                x2 = x1 - 5;
                x3 = x1 + 5;
                y2 = y1 - 5;
                y3 = y1 + 5;
                for (int i = 0; i < 12 - 0; i++)
                {
                    graph.DrawLine(Pens.DarkKhaki, x2 + i, y2 + 0, x2 + i, y3 - i);
                }
                graph.DrawString(@"Mo", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            if (checkBoxAMo.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 1;
                x1 = x0 + 5;
                y1 = y0 + 5;
                x2 = x1 - 5;
                x3 = x1 + 5;
                y2 = y1 - 5;
                y3 = y1 + 5;
                for (int i = 0; i < 12 - 0; i++)
                {
                    graph.DrawLine(Pens.SlateBlue, x2 + i, y2 + i, x2 + i, y3 - 0);
                }
                graph.DrawString(@"AMo", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            if (checkBoxMx.Checked)
            {
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 3;
                x1 = x0 + 5;
                y1 = y0 + 5;
                x2 = x1 - 5;
                x3 = x1 + 5;
                y2 = y1 - 5;
                y3 = y1 + 5;
                for (int i = 0; i < 12 - 0; i++)
                {
                    graph.DrawLine(Pens.ForestGreen, x2 + i, y2 + 0, x2 + i, y2 + i);
                }
                graph.DrawString(@"Mx", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            // The Stress Ind label shows maxStressInd / maxTp rounded to 3 decimals. A
            // maxStressInd of 62.5 with maxTp 1250 shows 0.05.
            if (checkBoxInd.Checked)
            {
                var vstressind = Math.Round(maxStressInd / maxTp, 3);
                string sstressind = vstressind.ToString();
                xx = xx + 1;
                x0 = x[xx];
                y0 = y[xx] + 1;
                x1 = x0 + 5;
                y1 = y0 + 5;
                x2 = x1 - 5;
                x3 = x1 + 5;
                y2 = y1 - 5;
                y3 = y1 + 5;
                for (int i = 0; i < 12 - 0; i++)
                {
                    graph.DrawLine(Pens.DodgerBlue, x2 + i, y3 - i, x2 + i, y3 - 0);
                }
                graph.DrawString(@"Stress Ind (x" + sstressind + ")", drawFont1, drawBrush1, x[xx] + 16, y[xx], drawFormat1);
            }
            // The chart Graphics and the GDI objects created in this method are released here;
            // graph4 was released at the top. The two list colouring calls run only after the full
            // chart is drawn, and not on the early-return paths.
            graph.Dispose();
            drawFont1.Dispose(); drawBrush1.Dispose(); drawBrush2.Dispose(); drawFormat1.Dispose(); drawFormat2.Dispose();
            LV2BackColor();
            LV2BackColor1Session();
        }
    }
}
