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

        static readonly int[] logLevels = { 1, 2, 3, 4, 11, 12, 13, 14, 15 };
        static readonly string[] logLevelNames = {
            "1 error", "2 warning", "3 info", "4 verbose",
            "11 ports", "12 VEZ", "13 EFT", "14 GalteDex", "15 everything" };

        TextBox tbLog;
        StringBuilder pending = new StringBuilder();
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

            VisibleChanged += delegate
            {
                if (Visible)
                    EFTState.LogFormMode = 1;
            };
            HandleCreated += delegate
            {
                lock (pending)
                {
                    AppendText(pending.ToString());
                    pending.Length = 0;
                }
            };
            FormClosing += OnClosing;
        }

        void OnClosing(object sender, FormClosingEventArgs e)
        {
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
        /// Appends a log line (called from any thread); lines that come before the window has its
        /// handle are kept and shown when it is created
        /// </summary>
        /// <param name="s">Log line</param>
        public void Display(string s)
        {
            if (IsDisposed)
                return;
            lock (pending)
            {
                if (!IsHandleCreated)
                {
                    pending.Append(s).Append("\r\n");
                    if (pending.Length > MAX_TEXT)
                        pending.Remove(0, pending.Length - MAX_TEXT / 2);
                    return;
                }
            }
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action<string>(Display), s);
                }
                catch (InvalidOperationException)
                {
                }
                return;
            }
            AppendText(s + "\r\n");
        }

        void AppendText(string s)
        {
            if (tbLog.TextLength + s.Length > MAX_TEXT)
            {
                string t = tbLog.Text;
                int cut = t.IndexOf('\n', Math.Max(0, t.Length - MAX_TEXT / 2));
                tbLog.Text = cut >= 0 ? t.Substring(cut + 1) : "";
            }
            tbLog.AppendText(s);
        }
    }
}
