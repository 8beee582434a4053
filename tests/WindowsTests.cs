/*
 * Opens the simulator's secondary forms and windows on the UI thread and checks what they change
 * in the shared settings, the active driver and the main window. Controls are located by their
 * content through FindControl, a depth-first search, not by name. The profile test switches its
 * profile entries off again in a finally block, so later tests start without automation.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TRMSimulator.Tests
{
    /// <summary>
    /// The dialogs and windows opened from MainForm: setup, config, profile automation, log and receipts.
    /// </summary>
    public class WindowsTests
    {
        /// <summary>
        /// Depth-first over child controls, returning the first match. The parent itself is never
        /// tested, and null means no match.
        /// </summary>
        static T FindControl<T>(Control parent, System.Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T t = c as T;
                if (t != null && match(t))
                    return t;
                T found = FindControl(c, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void SetupOkSavesTidAndRestartsWithNewProtocol()
        {
            Terminal.Start();
            Terminal.Ui(() =>
            {
                SetupForm f = new SetupForm();
                f.Show();
                // Index 1 of the protocol list, which is the combo recognised by its GalteDex
                // entry; the TID box is found because it holds the current TID.
                FindControl<ComboBox>(f, c => c.Items.Contains("GalteDex")).SelectedIndex = 1;
                FindControl<TextBox>(f, t => t.Text == EFTSettings.TID).Text = "21005678";
                FindControl<Button>(f, b => b.Text == "OK").PerformClick();
            });
            // OK saves the setup, and the new driver is expected once the restart has run.
            Assert.True(Terminal.WaitFor(() => Globals.activeDriver is GalteDexDriver));

            // Overwriting TID in memory and then reloading proves the new value was saved, not
            // only kept in memory.
            Terminal.Ui(() => { EFTSettings.TID = "21001234"; Globals.LoadSetup(); });
            Assert.Equal("21005678", Terminal.Ui(() => EFTSettings.TID));
            Assert.Equal(1, Terminal.Ui(() => EFTSettings.ProtocolMode));
            Terminal.Start();
            Assert.True(Terminal.Ui(() => Globals.activeDriver is VEZDriver));
        }

        [Fact]
        public void ConfigAppliedAddsBrandToCardChoice()
        {
            Terminal.Start();
            Terminal.Ui(() =>
            {
                EFTConfig.ConfigBrand cb = new EFTConfig.ConfigBrand();
                cb.id = 4;
                cb.localCurrency = "CHF";
                cb.isDefault = true;
                EFTConfig.configBrands.Add(cb);
                // Saves the new brand, rebuilds the brand list and then the main window's
                // controls. Only then is the card choice combo expected to list an item containing
                // PostCard.
                Globals.SaveConfig();
                Globals.ConfigBrands();
                Globals.mainForm.SetupControls();
            });
            Assert.True(Terminal.Ui(() => FindControl<ComboBox>(Globals.mainForm,
                c => c.Items.Cast<object>().Any(i => i.ToString().Contains("PostCard"))) != null));
        }

        [Fact]
        public void ProfileAutomationRunsPaymentWithoutAPerson()
        {
            Terminal.Start();
            Terminal.Ui(() =>
            {
                // Four profile entries are set here and switched off again in the finally block,
                // so the payment below runs without any key pressed.
                for (int i = 0; i < 4; i++)
                    EFTProfiles.ProfileItems[i] = new EFTProfiles.ProfileItem(true, 1, 1);
                EFTProfiles.useAuthAnswer = 0;
                // The open request goes straight through the message handler, and only when the
                // shift is closed.
                if (Terminal.State == "S_CLOSED")
                    Globals.mh.MsgSend(MessageType.EFT_M_OPEN_REQUEST, Globals.eftdrv);
            });
            try
            {
                Terminal.WaitForState("S_OPEN");
                Terminal.Ui(() =>
                {
                    EFTmsgValues.reqAmount = 1250;
                    EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_DEBIT;
                });
                Terminal.Send(MessageType.EFT_M_XACT_REQUEST);
                // Either commit state is accepted, whichever one the automation reaches.
                Assert.True(Terminal.WaitFor(() => Terminal.State == "S_WAIT_COMMIT_CARD" || Terminal.State == "S_WAIT_COMMIT", 20000));
                Terminal.Send(MessageType.EFT_M_COMMIT);
                Assert.True(Terminal.WaitFor(() => EFTState.ReaderState == EFTState.ReaderStateType.empty
                    && Terminal.State == "S_OPEN", 20000));
            }
            finally
            {
                Terminal.Ui(() =>
                {
                    for (int i = 0; i < 4; i++)
                        EFTProfiles.SetActive((EFTProfiles.ProfileEntry)i, false);
                });
            }
        }

        [Fact]
        public void LogLineFromAnotherThreadStatusAndReceiptReachTheirWindows()
        {
            Terminal.Start();
            Terminal.Ui(() => { Globals.logDisplay.Show(); Globals.statusDisplay.Show(); });
            // The line is logged from a separate thread that is joined before the check, so the
            // log window must show a line that did not come from the UI thread.
            Thread t = new Thread(() => DebugPrint.Print(1, "log line from a socket thread"));
            t.Start();
            t.Join();
            Assert.True(Terminal.WaitFor(() => FindControl<TextBox>(Globals.logDisplay,
                b => b.Text.Contains("log line from a socket thread")) != null));

            // The status window shows the current state and the reader state text as labels.
            Assert.True(Terminal.WaitFor(() =>
                FindControl<Label>(Globals.statusDisplay, l => l.Text == Terminal.State) != null
                && FindControl<Label>(Globals.statusDisplay, l => l.Text == EFTState.getReaderStateText()) != null));

            // (BR) must come out as CRLF in the receipt window's text box.
            Terminal.Ui(() => Globals.PrintOnEFTShow("FIRST LINE(BR)SECOND LINE"));
            Assert.NotNull(Terminal.Ui(() => FindControl<TextBox>(Globals.frmPrintOnEFT,
                b => b.Text.Contains("FIRST LINE\r\nSECOND LINE"))));
        }
    }
}
