/*
 * Runs each test on the xUnit thread with a real Form1 and a real message loop. The constructor
 * switches the process's current directory to a fresh folder, and Dispose switches it back. Pump
 * lets timers and posted events run, and Get, Set and Call reach Form1's private members by
 * reflection. Parallel runs are switched off because the current directory,
 * Application.ThreadException and static fields are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HRV2.Tests
{
    // Makes Form1 in a new empty folder (holding only Dict.ini), shows it, and answers its modal message boxes and
    // input boxes from a WinForms timer: each box's text is kept in Messages and answered with the next of Answers
    // (OK when none is queued); an input box gets InputText.
    public sealed class FormHarness : IDisposable
    {
        public readonly Form1 Form;
        public readonly string Folder;
        /// <summary>
        /// Text of each message box in the order seen; dialogs other than Edit are logged as
        /// "Dialog: " plus their title.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        public string InputText = "";
        /// <summary>
        /// Unhandled UI-thread exceptions caught through Application.ThreadException; tests assert
        /// that this stays empty.
        /// </summary>
        public readonly List<Exception> Errors = new List<Exception>();
        private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Captured at construction so Dispose can restore the working directory.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();

        public FormHarness(Action<string> prepare = null)
        {
            Folder = Path.Combine(Path.GetTempPath(), "hrv2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // Dict.ini comes from the test output folder, and the form takes its interface texts
            // from it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dict.ini"), Path.Combine(Folder, "Dict.ini"));
            // prepare runs before Form1 exists, so the files it writes are in place when the form
            // loads.
            if (prepare != null) prepare(Folder);
            // The form's HRV2.ini and Data folder then land inside Folder, as the tests read them
            // there.
            Directory.SetCurrentDirectory(Folder);
            Application.ThreadException += Record;
            answerer.Interval = 50;
            answerer.Tick += Answer;
            // Started before the form is built, so boxes shown while it loads are answered too; a
            // WinForms timer also ticks inside a modal box's own message loop.
            answerer.Start();
            Form = new Form1();
            Form.Show();
            Pump(400);
        }

        private void Answer(object sender, EventArgs e)
        {
            foreach (Form open in Application.OpenForms)
            {
                // Skips the main form and modeless forms.
                if (open == Form || !open.Modal) continue;
                // Message boxes are recognised by a private msgbox_text field on their form type.
                FieldInfo text = open.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(open));
                    open.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
                }
                else if (open.Text != "Edit")
                    Messages.Add("Dialog: " + open.Text);
                else
                {
                    // Every TextBox in the Edit box gets InputText.
                    foreach (Control c in open.Controls) if (c is TextBox) c.Text = InputText;
                    open.DialogResult = DialogResult.OK;
                }
                // At most one box is handled per 50 ms tick.
                return;
            }
        }

        private void Record(object sender, ThreadExceptionEventArgs e)
        {
            Errors.Add(e.Exception);
        }

        public void Pump(int milliseconds)
        {
            // Bounded by wall-clock time: DoEvents runs about every 5 ms until the time is up, so
            // timers and posted events fire during the wait.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public T Get<T>(string name)
        {
            // Reads private instance or static fields of Form1; an unknown name makes GetField
            // return null, and the call then throws NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).GetValue(Form);
        }

        public void Set(string name, object value)
        {
            typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).SetValue(Form, value);
        }

        public object Call(string name, params object[] args)
        {
            return typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).Invoke(Form, args);
        }

        public void Click(string button)
        {
            Get<Button>(button).PerformClick();
            // Pumping afterwards lets follow-up work run and any boxes get answered.
            Pump(400);
        }

        public void Dispose()
        {
            // Stops answering before the form goes away; Folder itself is left on disk.
            answerer.Stop();
            Application.ThreadException -= Record;
            Form.Dispose();
            Directory.SetCurrentDirectory(previous);
        }
    }
}
