/*
 * Shows four status lines whose texts live in static fields, so the static setters can update them
 * whether or not the window exists. Each setter refreshes its own text, then ShowInWindow copies
 * all four into Globals.statusDisplay. When called off the window's thread, it queues the copy
 * with BeginInvoke. The constructor reloads the reader, device and connection texts from EFTState
 * but keeps the last EFT state text, and it restores a saved position. A user's close hides the
 * window instead and records position and StatusFormMode 0; becoming visible sets mode 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Status window: EFT state, reader state, device state and connection state.
    /// The static setters keep the last values, so they may be called before the window exists.
    /// Closing the window hides it (EFTState.StatusFormMode 0 hidden, 1 shown).
    /// </summary>
    public class StatusDisplay : Form
    {
        /// <summary>
        /// These are static so the values outlive a window instance; a new window shows them at
        /// once.
        /// </summary>
        static string eftStateText = "";
        static string readerStateText = "";
        static string deviceStateText = "";
        static string connStateText = "";

        Label lbEFTState;
        Label lbReaderState;
        Label lbDeviceState;
        Label lbConnState;

        public StatusDisplay()
        {
            Text = "TRM Simulator Status";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(360, 100);
            ShowInTaskbar = false;

            lbEFTState = AddLine("EFT state:", 0);
            lbReaderState = AddLine("Reader:", 1);
            lbDeviceState = AddLine("Device:", 2);
            lbConnState = AddLine("Connection:", 3);

            // The EFT state text is not reloaded because only SetEFTStateDisplay can build it from
            // a StateType.
            readerStateText = EFTState.getReaderStateText();
            deviceStateText = EFTState.getDeviceStateText();
            connStateText = EFTState.getConnectionStateText();
            ShowValues();

            // A negative stored coordinate means no saved position, so Windows' default start
            // position is used.
            if (EFTState.StatusFormLeft >= 0 && EFTState.StatusFormTop >= 0)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(EFTState.StatusFormLeft, EFTState.StatusFormTop);
            }

            // Only the visible case is handled here. Hide in OnClosing also raises VisibleChanged,
            // and mode 0 is set there instead.
            VisibleChanged += delegate
            {
                if (Visible)
                    EFTState.StatusFormMode = 1;
            };
            FormClosing += OnClosing;
        }

        Label AddLine(string name, int line)
        {
            Label lb = new Label();
            lb.Text = name;
            lb.Location = new Point(8, 8 + line * 22);
            lb.Size = new Size(80, 20);
            Controls.Add(lb);

            lb = new Label();
            lb.Location = new Point(90, 8 + line * 22);
            lb.Size = new Size(262, 20);
            lb.Font = new Font(Font, FontStyle.Bold);
            Controls.Add(lb);
            return lb;
        }

        void OnClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user is cancelled and turned into Hide. An application exit or
            // Windows shutdown closes the window normally.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                // The position is saved before hiding, so a window built later can reopen at the
                // same place.
                EFTState.StatusFormLeft = Left;
                EFTState.StatusFormTop = Top;
                EFTState.StatusFormMode = 0;
                Hide();
            }
        }

        void ShowValues()
        {
            lbEFTState.Text = eftStateText;
            lbReaderState.Text = readerStateText;
            lbDeviceState.Text = deviceStateText;
            lbConnState.Text = connStateText;
        }

        /// <summary>
        /// Shows the stored values in the status window, if there is one (from any thread)
        /// </summary>
        static void ShowInWindow()
        {
            // The field is read once, so the null check and the call use the same instance.
            StatusDisplay sd = Globals.statusDisplay;
            if (sd == null || sd.IsDisposed)
                return;
            if (sd.InvokeRequired)
            {
                try
                {
                    // BeginInvoke does not wait. ShowValues reads the static texts when it runs,
                    // so it shows the newest values. BeginInvoke throws InvalidOperationException
                    // if the window has no handle yet; the texts stay stored and a later update or
                    // a new window shows them.
                    sd.BeginInvoke(new MethodInvoker(sd.ShowValues));
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
            {
                sd.ShowValues();
            }
        }

        public static void SetEFTStateDisplay(EFTDriver.StateType st, string text)
        {
            // The state name comes first. With text "amount 10.00", the line reads the name, a
            // space, then "amount 10.00"; with null or empty text, only the name is shown.
            eftStateText = EFTDriver.StateName(st);
            if (text != null && text.Length > 0)
                eftStateText += " " + text;
            ShowInWindow();
        }

        public static void SetReaderStateDisplay()
        {
            readerStateText = EFTState.getReaderStateText();
            ShowInWindow();
        }

        public static void SetDeviceStateDisplay()
        {
            deviceStateText = EFTState.getDeviceStateText();
            ShowInWindow();
        }

        public static void SetConnDisplay()
        {
            connStateText = EFTState.getConnectionStateText();
            ShowInWindow();
        }
    }
}
