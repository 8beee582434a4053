/*
 * Drives the terminal's state machine through a card payment, a decline, a stop key and a menu
 * day-end, on the terminal's UI thread via Terminal.Ui, Terminal.Press and Terminal.Send. Each
 * test waits for a named state between steps, so a key or message is only given once the state it
 * needs has been reached. The two helpers take the terminal from either shift state to a card
 * waiting for OK, and from any end of a payment back to closed.
 */
using Xunit;

namespace TRMSimulator.Tests
{
    /// <summary>
    /// The terminal window: card, keys, authorisation answer and menu, through MainForm and EFTDriver.
    /// The ECR's requests are the messages its driver sends to EFTDriver.
    /// </summary>
    public class TerminalTests
    {
        /// <summary>
        /// Opens the shift only when the terminal is closed, and sets amount and debit type on the
        /// UI thread before the transaction request is sent. It then inserts a card and returns
        /// with the terminal in S_WAIT_OK.
        /// </summary>
        static void OpenAndRequestPayment(int amount)
        {
            Terminal.Start();
            if (Terminal.Ui(() => Terminal.State) == "S_CLOSED")
            {
                Terminal.Send(MessageType.EFT_M_OPEN_REQUEST);
                Terminal.WaitForState("S_OPEN");
            }
            Terminal.Ui(() =>
            {
                EFTmsgValues.reqAmount = amount;
                EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_DEBIT;
            });
            Terminal.Send(MessageType.EFT_M_XACT_REQUEST);
            Terminal.WaitForState("S_XACT_WAIT_CARD");
            Terminal.Press("Insert");
            Terminal.WaitForState("S_WAIT_OK");
        }

        static void RemoveCardAndClose()
        {
            // Remove is pressed only when the reader is not empty, so the helper works whether or
            // not the card is still in. Either way the terminal must reach S_OPEN before the close
            // request.
            if (Terminal.Ui(() => EFTState.ReaderState) != EFTState.ReaderStateType.empty)
                Terminal.Press("Remove");
            Terminal.WaitForState("S_OPEN");
            Terminal.Send(MessageType.EFT_M_CLOSE_REQUEST);
            Terminal.WaitForState("S_CLOSED");
        }

        [Fact]
        public void PaymentWithCardOkAndApprove()
        {
            OpenAndRequestPayment(1250);
            Assert.Equal(EFTState.ReaderStateType.loaded, Terminal.Ui(() => EFTState.ReaderState));

            Terminal.Press("OK");
            Terminal.WaitForState("S_WAIT_AUTH");
            Terminal.Press("Approve");
            Terminal.WaitForState("S_WAIT_COMMIT_CARD");
            Assert.Equal(1250, Terminal.Ui(() => EFTmsgValues.reqAmount));
            Terminal.Send(MessageType.EFT_M_COMMIT);
            RemoveCardAndClose();
        }

        [Fact]
        public void DeclineSendsChosenStatusCode()
        {
            OpenAndRequestPayment(700);
            Terminal.Press("OK");
            Terminal.WaitForState("S_WAIT_AUTH");
            // Cleared first, so the 602 checked below can only come from this decline.
            Terminal.Ui(() => EFTmsgValues.errorStatusCode = 0);

            Terminal.Press("Decline");

            Assert.True(Terminal.WaitFor(() => Terminal.State != "S_WAIT_AUTH"));
            Assert.Equal(602, Terminal.Ui(() => EFTmsgValues.errorStatusCode));
            RemoveCardAndClose();
        }

        [Fact]
        public void StopKeyAbortsPaymentAndIgnoredKeyChangesNothing()
        {
            OpenAndRequestPayment(500);

            Terminal.Press("Corr");
            // Corr is not handled in S_WAIT_OK: the state must stay put for the full 1.5 s, so
            // WaitFor returning false is the pass.
            Assert.False(Terminal.WaitFor(() => Terminal.State != "S_WAIT_OK", 1500));

            Terminal.Press("Stop");
            Assert.True(Terminal.WaitFor(() => Terminal.State != "S_WAIT_OK"));
            Assert.NotEqual("S_WAIT_AUTH", Terminal.Ui(() => Terminal.State));
            RemoveCardAndClose();
        }

        [Fact]
        public void MenuDayEndBalanceStartsNewBookingPeriod()
        {
            Terminal.Start();
            if (Terminal.Ui(() => Terminal.State) == "S_OPEN")
                Terminal.Send(MessageType.EFT_M_CLOSE_REQUEST);
            Terminal.WaitForState("S_CLOSED");
            int period = Terminal.Ui(() => EFTState.BookingPeriod);

            Terminal.Press("Menu");
            Terminal.WaitForState("S_MENU");
            Terminal.Press("SK1");
            Terminal.WaitForState("S_MENU_2");
            Terminal.Press("SK1");

            // The second SK1, on the second menu page, starts the day-end balance. The wait allows
            // 15 s and passes when the booking period has grown by exactly one.
            Assert.True(Terminal.WaitFor(() => EFTState.BookingPeriod == period + 1, 15000));
            Terminal.WaitForState("S_MENU_2");
            Terminal.Press("Stop");
            Terminal.WaitForState("S_MENU");
        }
    }
}
