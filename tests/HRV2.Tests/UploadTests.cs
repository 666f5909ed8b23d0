/*
 * Checks sending a recording to the upload platform end to end. A local UploadServer is started on
 * a free port, http_proxy is pointed at it, and the form is opened on one patient with one
 * recording. Sending is tried without a platform name, then without a selected row, and finally
 * with both. After that, the line the server stored and the reply the form shows must match the
 * table row.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace HRV2.Tests
{
    public class UploadTests
    {
        [Fact]
        public void SendStoresTheChosenRecordingOnThePlatform()
        {
            // Binding to port 0 lets the system choose a free port, which is read and then
            // released so the server can use it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => UploadServer.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            string store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uploads.txt");
            // The store is deleted first, so it can hold only this test's line.
            File.Delete(store);
            string date = "2024-01-05-10\uA789" + "30";
            using (FormHarness h = new FormHarness(folder =>
            {
                Directory.CreateDirectory(Path.Combine(folder, "Data"));
                File.WriteAllText(Path.Combine(folder, "Data", "HRV2.ini"), "[Settings]\nPatients=1\n[Patients]\n1=Female^Ann^Lee^1980^^^\n");
                File.WriteAllLines(Path.Combine(folder, "Data", "1-" + date + ".dat"), Enumerable.Range(0, 300).Select(i => (800 + i % 7 * 20).ToString()));
            }))
            {
                h.Get<ListView>("listView1").Items[0].Selected = true;
                h.Pump(300);
                h.Call("listView1_DoubleClick", null, EventArgs.Empty);
                h.Pump(800);
                ListViewItem row = h.Get<ListView>("listView2").Items[0];
                TabControl tabs = h.Get<TabControl>("tabControl1");
                tabs.SelectedTab = tabs.TabPages["Home"];
                h.Click("buttonSendToOP");
                h.Get<TextBox>("textNameOP").Text = "Clinic A";
                h.Click("buttonSendToOP");
                Assert.Equal(new[] { "Name on hrv-upload.example not defined", "Select a recording first." }, h.Messages);
                Assert.False(File.Exists(store));

                row.Selected = true;
                h.Click("buttonSendToOP");
                // Waits for up to 50 pauses for the third message, since the reply may arrive
                // after Click returns.
                for (int i = 0; i < 50 && h.Messages.Count < 3; i++) h.Pump(100);
                // 44 is 2024 − 1980, the patient's age in the recording's year.
                string stored = string.Join("\t", "Clinic A", "20240105", row.SubItems[1].Text, row.SubItems[2].Text,
                    row.SubItems[3].Text, row.SubItems[4].Text, "44", row.SubItems[10].Text);
                Assert.Equal(stored, File.ReadAllLines(store).Single());
                Assert.Equal("Server reply: " + stored, h.Messages[2]);
            }
        }
    }
}
