/*
 * Shows log lines in a read-only text box and lets the user set Globals.iLogLevel. Display may run
 * on any thread: it appends to the pending buffer under its lock and posts at most one Flush to
 * the window thread, which moves the buffer into the box. Buffer and box are each cut back to
 * roughly their last half of MAX_TEXT characters, starting on a line, when they grow past it. A
 * close by the user only hides the window and records its position and LogFormMode in EFTState.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Log window: shows every line of DebugPrint and sets the log level (Globals.iLogLevel).
    /// Closing the window hides it (EFTState.LogFormMode 0 hidden, 1 shown).
    /// </summary>
    public class LogDisplay : Form
    {
        const int MAX_TEXT = 100000;    // characters kept in the window

        /// <summary>
        /// Parallel to logLevelNames: the combo index picks the level from here.
        /// </summary>
        static readonly int[] logLevels = { 1, 2, 3, 4, 11, 12, 13, 14, 15 };
        static readonly string[] logLevelNames = {
            "1 error", "2 warning", "3 info", "4 verbose",
            "11 ports", "12 VEZ", "13 EFT", "14 GalteDex", "15 everything" };

        TextBox tbLog;
        /// <summary>
        /// Shared between threads and locked on itself; flushPosted, under the same lock, keeps at
        /// most one Flush queued.
        /// </summary>
        StringBuilder pending = new StringBuilder();
        bool flushPosted = false;
        ComboBox cbLogLevel;

        public LogDisplay()
        {
            Text = "TRM Simulator Log";
            ClientSize = new Size(640, 400);
            ShowInTaskbar = false;

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 30;

            Label lb = new Label();
            lb.Text = "Log level:";
            lb.AutoSize = true;
            lb.Location = new Point(6, 8);
            top.Controls.Add(lb);

            cbLogLevel = new ComboBox();
            cbLogLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLogLevel.Location = new Point(80, 4);
            cbLogLevel.Width = 130;
            cbLogLevel.Items.AddRange(logLevelNames);
            // A level not in the table shows "3 info"; Globals.iLogLevel itself changes only when
            // the user picks an entry, as the handler is added after this.
            int idx = Array.IndexOf(logLevels, Globals.iLogLevel);
            cbLogLevel.SelectedIndex = idx >= 0 ? idx : 2;
            cbLogLevel.SelectedIndexChanged += delegate
            {
                Globals.iLogLevel = logLevels[cbLogLevel.SelectedIndex];
            };
            top.Controls.Add(cbLogLevel);

            Button btClear = new Button();
            btClear.Text = "Clear";
            btClear.Location = new Point(220, 3);
            btClear.Click += delegate { tbLog.Clear(); };
            top.Controls.Add(btClear);

            tbLog = new TextBox();
            tbLog.Multiline = true;
            tbLog.ReadOnly = true;
            tbLog.ScrollBars = ScrollBars.Vertical;
            tbLog.Font = new Font(FontFamily.GenericMonospace, 8.25f);
            tbLog.BackColor = SystemColors.Window;
            tbLog.Dock = DockStyle.Fill;

            Controls.Add(tbLog);
            Controls.Add(top);

            if (EFTState.LogFormLeft >= 0 && EFTState.LogFormTop >= 0)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(EFTState.LogFormLeft, EFTState.LogFormTop);
            }

            // Only sets the mode to shown; OnClosing sets it back to hidden.
            VisibleChanged += delegate
            {
                if (Visible)
                    EFTState.LogFormMode = 1;
            };
            // Lines that came before the handle existed were not posted; they are shown now.
            HandleCreated += delegate { Flush(); };
            FormClosing += OnClosing;
        }

        void OnClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user turns into hiding; other reasons, such as the application
            // exiting, close the window.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                EFTState.LogFormLeft = Left;
                EFTState.LogFormTop = Top;
                EFTState.LogFormMode = 0;
                Hide();
            }
        }

        /// <summary>
        /// Appends a log line (called from any thread). The lines are collected and shown together
        /// on the window's thread; lines that come before the window has its handle wait for it.
        /// </summary>
        /// <param name="s">Log line</param>
        public void Display(string s)
        {
            if (IsDisposed)
                return;
            lock (pending)
            {
                pending.Append(s).Append("\r\n");
                // Keeps the text after the first newline in the last half. Example: with 100010
                // characters the search for '\n' starts at 50010 and what follows it is kept; a
                // newline is always found, since the buffer ends with "\r\n".
                if (pending.Length > MAX_TEXT)
                {
                    string t = pending.ToString();
                    pending.Length = 0;
                    pending.Append(t.Substring(t.IndexOf('\n', t.Length - MAX_TEXT / 2) + 1));
                }
                // Nothing is posted while a Flush is queued or before there is a handle; the line
                // waits in the buffer.
                if (flushPosted || !IsHandleCreated)
                    return;
                flushPosted = true;
            }
            try
            {
                // BeginInvoke throws if the handle is gone by now; the flag is cleared so a later
                // call can post again.
                BeginInvoke(new MethodInvoker(Flush));
            }
            catch (InvalidOperationException)
            {
                lock (pending)
                {
                    flushPosted = false;
                }
            }
        }

        void Flush()
        {
            string s;
            lock (pending)
            {
                // The buffer is taken and emptied under the lock; the text box is updated outside
                // it, so Display is not held up.
                s = pending.ToString();
                pending.Length = 0;
                flushPosted = false;
            }
            if (s.Length == 0)
                return;
            // Same cut as in Display, on the joined text; Math.Max covers text shorter than
            // MAX_TEXT/2, and no newline found leaves the box empty.
            if (tbLog.TextLength + s.Length > MAX_TEXT)
            {
                string t = tbLog.Text + s;
                int cut = t.IndexOf('\n', Math.Max(0, t.Length - MAX_TEXT / 2));
                tbLog.Text = "";
                s = cut >= 0 ? t.Substring(cut + 1) : "";
            }
            tbLog.AppendText(s);
            // The caret goes to the end so the newest line is in view.
            tbLog.SelectionStart = tbLog.TextLength;
            tbLog.ScrollToCaret();
        }
    }
}
