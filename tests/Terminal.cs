using System;
using System.Threading;
using System.Windows.Forms;
using TRMSimulator;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TRMSimulator.Tests
{
    /// <summary>
    /// Runs the program's MainForm on a UI thread of its own, as Program.Main does, and lets the tests
    /// act on it there and wait for the states it reaches.
    /// </summary>
    static class Terminal
    {
        /// <summary>
        /// Set on the UI thread when MainForm is built; null until the first Start.
        /// </summary>
        static MainForm form;

        public static MainForm Form
        {
            get { return form; }
        }

        /// <summary>
        /// Starts the terminal with the protocol and connection given: the first time through MainForm's load
        /// (Globals.Initialize, Startup), then as the setup dialog does (Globals.Restart).
        /// </summary>
        public static void Start(int protocolMode = 0, int connectionMode = 1)
        {
            EFTSettings.ProtocolMode = protocolMode;
            EFTSettings.ConnectionMode = connectionMode;
            EFTSettings.ConnectionIPString = "127.0.0.1";
            EFTSettings.trmLanguage = "en";
            if (form == null)
            {
                // Logs go to the temp folder, and the setup is saved before MainForm is built.
                Globals.sLogDir = System.IO.Path.GetTempPath();
                Globals.SaveSetup();
                ManualResetEvent loaded = new ManualResetEvent(false);
                Thread ui = new Thread(() =>
                {
                    form = new MainForm();
                    // Start waits for Shown: by then the load has run and the form has a window
                    // handle, which Invoke needs.
                    form.Shown += delegate { loaded.Set(); };
                    Application.Run(form);
                });
                // WinForms needs an STA thread.
                ui.SetApartmentState(ApartmentState.STA);
                // A background thread, so the test process can end while the form is still open.
                ui.IsBackground = true;
                ui.Start();
                loaded.WaitOne();
            }
            else
            {
                // Later starts restart through Globals on the UI thread, so the same form is used
                // by every test.
                Ui(() => Globals.Restart());
            }
            // The result is not checked, so a start that reaches neither state only shows up in a
            // later wait.
            WaitFor(() => State == "S_CLOSED" || State == "S_OPEN");
        }

        public static void Ui(Action a)
        {
            // Invoke blocks until the action has run on the UI thread, and rethrows its exception
            // to the caller.
            form.Invoke(a);
        }

        public static T Ui<T>(Func<T> f)
        {
            return (T)form.Invoke(f);
        }

        /// <summary>
        /// Sends a message to EFTDriver on the UI thread, as a driver or a key does
        /// </summary>
        public static void Send(MessageType type)
        {
            Ui(() => Globals.mh.MsgSend(type, Globals.eftdrv));
        }

        public static bool WaitFor(Func<bool> until, int timeoutMs = 10000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            do
            {
                // Evaluated on the UI thread; because of the do-while, it is checked at least once
                // even with a timeout of 0.
                if (Ui(until))
                    return true;
                Thread.Sleep(50);
            } while (DateTime.UtcNow < end);
            return false;
        }

        public static void WaitForState(string state, int timeoutMs = 10000)
        {
            if (!WaitFor(() => State == state, timeoutMs))
                throw new Xunit.Sdk.XunitException("expected " + state + ", terminal in " + Ui(() => State));
        }

        public static string State
        {
            // Every caller reads this inside Ui, so the driver is only read on the UI thread.
            get { return Globals.eftdrv.GetStateName(); }
        }

        /// <summary>
        /// Presses the button of MainForm that shows the text given
        /// </summary>
        public static void Press(string text)
        {
            Ui(() =>
            {
                Button b = Find(form, text);
                if (b == null)
                    throw new Xunit.Sdk.XunitException("no button " + text);
                b.PerformClick();
            });
        }

        /// <summary>
        /// Depth first; the first button with the text wins.
        /// </summary>
        static Button Find(Control parent, string text)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Button && c.Text == text)
                    return (Button)c;
                Button b = Find(c, text);
                if (b != null)
                    return b;
            }
            return null;
        }
    }
}
