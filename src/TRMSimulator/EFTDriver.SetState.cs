/*
 * Moves the EFTDriver simulator's state machine to a new state and runs the side effects tied to
 * that move. SetStateSm first appends the transition to the smLog trail. It then runs exit actions
 * for the state being left, which are mostly eStopTimer and sometimes eEndEdit, stores the new
 * state, and runs entry actions for the target state. Each action is a HandlerType code passed to
 * ProcessHandler together with msg0, and the actions run in the order listed in each case. The
 * return value of the last entry action decides whether smIdleLogFlag is cleared.
 */
using System.Windows.Forms;
using System.Data.SQLite;

namespace TRMSimulator
{
	public partial class EFTDriver: MessageTarget
	{

		/// <summary>
		/// Sets this.state to s, running exit actions for the old state and entry actions for s.
		/// Callers should go through this method rather than assigning this.state, or the timers,
		/// edit fields, display and status messages tied to each state would not be started or
		/// stopped.
		/// </summary>
		private void SetStateSm(StateType s) {
			// Asking for the current state does nothing: no log entry, no exit actions and no
			// entry actions. So re-entering a state does not restart its timeout timer or
			// re-initialise its edit field.
			if (this.state==s) return;

			// For example, a move to S_OPEN appends " -> " plus StateName(S_OPEN) plus a space to
			// smLog. Consecutive transitions then read as one chain, because each fragment starts
			// with the arrow.
			smLogBuf = string.Format(" -> {0} ", StateName(s));
			smLog += smLogBuf;
			// i holds handler return values. Results from exit actions are discarded when i is
			// reset below, and each entry call overwrites the previous one. Only the last entry
			// handler's result reaches the smIdleLogFlag check at the end.
			int i;
			// Exit switch, evaluated while this.state still holds the old state. States without a
			// case here, such as S_OPEN, S_CLOSED, the menu states and the TC and M maintenance
			// states, run no exit action in this method.
			switch (this.state) {
			// S_CLOSING and S_OPENING start a delay timer on entry rather than a timeout timer.
			// Their exit still calls eStopTimer, the same code used for the timeout states below.
			case StateType.S_CLOSING:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_OPENING:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_INIT_XACT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_XACT_WAIT_CARD:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_AMOUNT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_XACT_REVERSAL:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_XACT_DEBIT_PREAUTH:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_CARD_RECOGNIZED:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			// S_TIP is the only state that both stops a timer and ends an edit on exit. This
			// mirrors its entry case, which starts a timeout timer and calls eInitEdit.
			case StateType.S_TIP:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				i = ProcessHandler(HandlerType.eEndEdit, msg0);
				break;
			case StateType.S_WAIT_OK:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_AUTH:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_COMMIT_CARD:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_COMMIT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_END_COMMIT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_END_COMMIT_NOK:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_ABORTED_CARD_VM:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_CARD_REMOVE_VM:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_ABORTED:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_DCC_WAIT_CURR:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_WAIT_OK_DCC:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_DCC_WAIT_PHASE2:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_LOY_WAIT_PHASE2:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			// The PAT prompt states whose entry calls eInitEdit without starting a timer end the
			// edit here and stop no timer. These are actor, password, password 2, reference and
			// split.
			case StateType.S_PAT_Q_ACTOR:
				i = ProcessHandler(HandlerType.eEndEdit, msg0);
				break;
			case StateType.S_PAT_TEST_ACTOR_ID:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_Q_ACTORPWD:
				i = ProcessHandler(HandlerType.eEndEdit, msg0);
				break;
			case StateType.S_PAT_Q_ACTORPWD_2:
				i = ProcessHandler(HandlerType.eEndEdit, msg0);
				break;
			case StateType.S_PAT_ACTOR_AUTH:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_Q_REFERENZ:
				i = ProcessHandler(HandlerType.eEndEdit, msg0);
				break;
			case StateType.S_PAT_WAIT_AMOUNT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_WAIT_BELEG:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_BAR:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_BAR_BELEG:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_KARTE:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_WAIT_BELEG_2:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_WAIT_AMOUNT_2:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_Q_SPLIT:
				i = ProcessHandler(HandlerType.eEndEdit, msg0);
				break;
			// The PAT error and notice states start a display timeout timer on entry, and
			// eStopTimer is their exit action.
			case StateType.S_PAT_Q_SPLIT_ERROR:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_RECHNUNG_O:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_ERROR_REFNUM:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_ERROR_ACTOR:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAT_ERROR_TIMEOUT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			// All four Paymit states stop a timer on exit. The INIT and SCANNED states start a
			// display timeout timer on entry, and the REQUESTED states start a Paymit timer.
			case StateType.S_PAYMIT_INIT:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAYMIT_INIT_REQUESTED:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAYMIT_SCANNED:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			case StateType.S_PAYMIT_SCANNED_REQUESTED:
				i = ProcessHandler(HandlerType.eStopTimer, msg0);
				break;
			}
			// The new state is stored only after the exit actions have run, so those handlers ran
			// while this.state was still the old state. Entry handlers that consult this.state
			// will see s.
			this.state = s;
			// The reset makes a target state with no entry case count as positive. For example,
			// moving to a state missing from the switch below leaves i at 1, so smIdleLogFlag is
			// cleared.
			i = 1;
			// Entry switch for the new state. Handlers run top to bottom within each case, and
			// there is no early exit if one of them returns zero or a negative value.
			switch (s) {
			case StateType.S_EVAL_STATE:
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			// S_CLOSED marks the terminal closed before refreshing the display and the reader
			// state.
			case StateType.S_CLOSED:
				i = ProcessHandler(HandlerType.eSetClosed, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				break;
			case StateType.S_CLOSING:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_OPENING:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			// S_OPEN and S_OPEN_VM share their first four actions. Only S_OPEN goes on to fire
			// test mode and send a status message.
			case StateType.S_OPEN:
				i = ProcessHandler(HandlerType.eSetOpen, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				break;
			case StateType.S_OPEN_VM:
				i = ProcessHandler(HandlerType.eSetOpen, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				break;
			// Entering S_INIT_XACT also re-marks the terminal open, then sets display, reader
			// state and card display. Its timeout timer is started last.
			case StateType.S_INIT_XACT:
				i = ProcessHandler(HandlerType.eSetOpen, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			// S_XACT_WAIT_CARD starts its timeout timer before sending status, so the timer is
			// already running when the status is sent.
			case StateType.S_XACT_WAIT_CARD:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				break;
			case StateType.S_WAIT_AMOUNT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_XACT_REVERSAL:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_XACT_DEBIT_PREAUTH:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			// S_XACT_LOAD_MAN runs only eLoadManCard. It has no display update and no timer, and
			// it has no exit case.
			case StateType.S_XACT_LOAD_MAN:
				i = ProcessHandler(HandlerType.eLoadManCard, msg0);
				break;
			case StateType.S_WAIT_CARD_RECOGNIZED:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			// S_TIP is the only transaction state that opens an edit field. It pairs with eEndEdit
			// in its exit case.
			case StateType.S_TIP:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eInitEdit, msg0);
				break;
			// S_CURRENCY_NOT_ALLOWED only fires test mode and updates nothing on screen here.
			case StateType.S_CURRENCY_NOT_ALLOWED:
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			// eSetCardLang runs before eSetDisplay here and in the two DCC currency states, so the
			// card language is set before the display is refreshed. S_WAIT_OK then also sets the
			// card state and sends status.
			case StateType.S_WAIT_OK:
				i = ProcessHandler(HandlerType.eSetCardLang, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eSetCardState, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				break;
			case StateType.S_WAIT_AUTH:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				break;
			// S_WAIT_COMMIT_CARD and S_ABORTED_CARD end with eHasCard, so for these states i is
			// the eHasCard result.
			case StateType.S_WAIT_COMMIT_CARD:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eHasCard, msg0);
				break;
			case StateType.S_WAIT_COMMIT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			// The _CARD end states differ from their plain counterparts: they start no timeout
			// timer and have no exit case. S_END_COMMIT_CARD also skips eSetReaderState, which
			// S_END_COMMIT_NOK_CARD does call.
			case StateType.S_END_COMMIT_CARD:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				break;
			// In S_END_COMMIT and S_END_COMMIT_NOK, eSetReaderState comes after the timer start
			// and is the last action, so its result decides the idle-flag reset.
			case StateType.S_END_COMMIT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				break;
			case StateType.S_END_COMMIT_NOK_CARD:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				break;
			case StateType.S_END_COMMIT_NOK:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				break;
			case StateType.S_ABORTED_CARD:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eHasCard, msg0);
				break;
			// The VM abort and card-removal states start a timeout timer, which their exit cases
			// stop. This differs from S_ABORTED_CARD, which has neither.
			case StateType.S_ABORTED_CARD_VM:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_WAIT_CARD_REMOVE_VM:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_ABORTED:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eDisplayCard, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_DCC_WAIT_CURR:
				i = ProcessHandler(HandlerType.eSetCardLang, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_WAIT_OK_DCC:
				i = ProcessHandler(HandlerType.eSetCardLang, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			// The DCC and loyalty phase-2 states send their process notification before updating
			// the display and starting the timeout timer.
			case StateType.S_DCC_WAIT_PHASE2:
				i = ProcessHandler(HandlerType.eSendProcessNotificationDCC, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_LOY_WAIT_PHASE2:
				i = ProcessHandler(HandlerType.eSendProcessNotificationLoy, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			// The balance states, S_BALANCE, S_BALANCE_M and S_BALANCE_M_TU, set the display and
			// then fire test mode.
			case StateType.S_BALANCE:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			// S_DCCEXRATE_TC only starts the delay timer, with no display change.
			case StateType.S_DCCEXRATE_TC:
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			// The TC, M and M_TU maintenance states share one sequence: set display, mark busy,
			// send status, start delay timer. None of them has an exit case, so leaving them runs
			// no exit action here.
			case StateType.S_INIT_TC:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_CONFIG_TC:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_SW_DOWNLOAD_TC:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_SUBMIT_TC:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_INIT_M:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_CONFIG_M:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_BALANCE_M:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			case StateType.S_INIT_M_TU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_CONFIG_M_TU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eSetBusy, msg0);
				i = ProcessHandler(HandlerType.eSendStatus, msg0);
				i = ProcessHandler(HandlerType.eStartDelayTimer, msg0);
				break;
			case StateType.S_BALANCE_M_TU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			// The menu states only refresh the display. They start no timer and have no exit case.
			case StateType.S_MENU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			case StateType.S_MENU_TU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			case StateType.S_MENU_2:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			case StateType.S_MENU_2_TU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			case StateType.S_MENU_5:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			case StateType.S_MENU_5_TU:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			// Entering S_PAT refreshes the reader state and fires test mode without touching the
			// display.
			case StateType.S_PAT:
				i = ProcessHandler(HandlerType.eSetReaderState, msg0);
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			case StateType.S_PAT_Q_ACTOR:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eInitEdit, msg0);
				break;
			// S_PAT_TEST_ACTOR_ID and S_PAT_ACTOR_AUTH start the ECR timeout timer before
			// requesting actor authentication. Both stop it with eStopTimer on exit.
			case StateType.S_PAT_TEST_ACTOR_ID:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartECRTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eRequestPATActorAuth, msg0);
				break;
			case StateType.S_PAT_Q_ACTORPWD:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eInitEdit, msg0);
				break;
			case StateType.S_PAT_Q_ACTORPWD_2:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eInitEdit, msg0);
				break;
			case StateType.S_PAT_FIRST_STEP:
				i = ProcessHandler(HandlerType.eFireTestMode, msg0);
				break;
			case StateType.S_PAT_ACTOR_AUTH:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartECRTimeoutTimer, msg0);
				i = ProcessHandler(HandlerType.eRequestPATActorAuth, msg0);
				break;
			case StateType.S_PAT_Q_REFERENZ:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eInitEdit, msg0);
				break;
			case StateType.S_PAT_WAIT_AMOUNT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartECRTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_Q_RECHN:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			// S_PAT_WAIT_BELEG and S_PAT_WAIT_BELEG_2 send their request first and then start the
			// general timeout timer. The two differ only in eRequestBeleg versus
			// eRequestBelegPaid.
			case StateType.S_PAT_WAIT_BELEG:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eRequestBeleg, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_SHOW_AMOUNT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			// S_PAT_BAR and S_PAT_KARTE send their transaction request before starting the ECR
			// timeout timer.
			case StateType.S_PAT_BAR:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eRequestBarTrans, msg0);
				i = ProcessHandler(HandlerType.eStartECRTimeoutTimer, msg0);
				break;
			// S_PAT_BAR_BELEG prints with ePrintBarBeleg and uses a separate beleg timeout timer,
			// which its exit case stops with eStopTimer.
			case StateType.S_PAT_BAR_BELEG:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.ePrintBarBeleg, msg0);
				i = ProcessHandler(HandlerType.eStartBelegTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_KARTE:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eRequestKarteTrans, msg0);
				i = ProcessHandler(HandlerType.eStartECRTimeoutTimer, msg0);
				break;
			// S_PAT_Q_RECHN_2 saves the PAT mode before refreshing the display. It is the only PAT
			// state that calls eSavePATMode.
			case StateType.S_PAT_Q_RECHN_2:
				i = ProcessHandler(HandlerType.eSavePATMode, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			case StateType.S_PAT_WAIT_BELEG_2:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eRequestBelegPaid, msg0);
				i = ProcessHandler(HandlerType.eStartTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_WAIT_AMOUNT_2:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartECRTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_Q_SPLIT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eInitEdit, msg0);
				break;
			case StateType.S_PAT_SHOW_AMOUNT_SPLIT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				break;
			// S_PAT_Q_SPLIT_ERROR and S_PAT_RECHNUNG_O show a message and start the display
			// timeout timer, which is stopped on exit.
			case StateType.S_PAT_Q_SPLIT_ERROR:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_RECHNUNG_O:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			// The three PAT error states call eAbortPATFlow before showing the error and starting
			// the display timeout timer.
			case StateType.S_PAT_ERROR_REFNUM:
				i = ProcessHandler(HandlerType.eAbortPATFlow, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_ERROR_ACTOR:
				i = ProcessHandler(HandlerType.eAbortPATFlow, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			case StateType.S_PAT_ERROR_TIMEOUT:
				i = ProcessHandler(HandlerType.eAbortPATFlow, msg0);
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			case StateType.S_PAYMIT_INIT:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			// The REQUESTED Paymit states start only the Paymit timer and leave the display as it
			// was set in the preceding INIT or SCANNED state.
			case StateType.S_PAYMIT_INIT_REQUESTED:
				i = ProcessHandler(HandlerType.eStartPaymitTimer, msg0);
				break;
			case StateType.S_PAYMIT_SCANNED:
				i = ProcessHandler(HandlerType.eSetDisplay, msg0);
				i = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg0);
				break;
			case StateType.S_PAYMIT_SCANNED_REQUESTED:
				i = ProcessHandler(HandlerType.eStartPaymitTimer, msg0);
				break;
			}
			// Only the last handler's return value is tested. For example, on entry to S_CLOSED, i
			// is the eSetReaderState result; if that is 0 or negative, smIdleLogFlag keeps its
			// previous value.
			if (i>0) this.smIdleLogFlag = 0;
		}
	}
}
