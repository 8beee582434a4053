/*
 * Runs the simulated payment terminal as an event-driven state machine. OnEventSm takes one event
 * and its message, looks at the shared state field, runs a fixed sequence of ProcessHandler steps
 * and moves on with SetStateSm. A handler result of zero or below ends the event with false;
 * positive results pick a branch, and a few handlers return an event code that is fed back into
 * OnEventSm. Events the current state does not handle reach a shared common block, which answers
 * them without changing state and returns false for anything it also lacks. Every event except
 * device access requests first appends its name and the old state to smLog.
 */
using System.Windows.Forms;

using System.Data.SQLite;






namespace TRMSimulator
{
	/// <summary>
	/// Lists every state the machine in OnEventSm can be in. Members after S_START get implicit
	/// consecutive values counting up from 0. Inserting or reordering a member therefore shifts the
	/// number of every later one, and anything that stores or compares a state as an integer would
	/// see different values.
	/// </summary>
	enum StateType
	{
		S_START = 0,
		S_EVAL_STATE,
		S_OPENING,
		S_CLOSING,
		S_CLOSED,
		S_CLOSED_VM,
		S_OPEN,
		S_OPEN_VM,
		S_OPEN_TST_FAILED,
		/// <summary>
		/// Entered from S_OPEN or a Paymit state on EFT_M_INIT_XACT_REQUEST. A card inserted here
		/// is registered before the host's transaction request, and passes through
		/// S_INIT_XACT_WAIT_CARD_RECOGNIZED to S_WAIT_AMOUNT.
		/// </summary>
		S_INIT_XACT,
		S_INIT_XACT_WAIT_CARD_RECOGNIZED,
		S_XACT_WAIT_CARD,
		S_XACT_TIMER_CARD_RECOGNIZED,

		/// <summary>
		/// eEvalTransactionType chooses among these three on a transaction request. Reversal and
		/// debit preauthorization do their work on the next E_TIMER. S_XACT_LOAD_MAN instead waits
		/// for one of the E_OK, E_YES, E_NO or E_NOT_OK events.
		/// </summary>
		S_XACT_REVERSAL,
		S_XACT_DEBIT_PREAUTH,
		S_XACT_LOAD_MAN,

		S_WAIT_CARD_RECOGNIZED,
		S_TIP,
		S_SELECT_FREE_TIP,
		S_CURRENCY_NOT_ALLOWED,
		S_WAIT_AUTH,
		S_WAIT_AMOUNT,

		S_WAIT_OK,
		S_WAIT_OK_DCC,
		S_DCC_WAIT_CURR,

		/// <summary>
		/// States ending in _CARD wait for E_CARD_REMOVED. On it, each one sends a status and moves
		/// to the same name without the suffix, for example S_END_COMMIT_CARD to S_END_COMMIT and
		/// S_ABORTED_CARD to S_ABORTED.
		/// </summary>
		S_WAIT_COMMIT_CARD,
		S_WAIT_COMMIT,
		S_WAIT_CARD_REMOVE_VM,
		S_END_COMMIT_CARD,
		S_END_COMMIT,
		S_END_COMMIT_NOK_CARD,
		S_END_COMMIT_NOK,
		S_ABORTED_CARD,
		S_ABORTED_CARD_VM,
		S_ABORTED_CARD_VM2,
		S_ABORTED,
		S_ABORTED_FAILURE,
		S_BALANCE,
		S_DCCEXRATE_TC,
		S_INIT_TC,
		S_CONFIG_TC,
		S_SW_DOWNLOAD_TC,
		S_SUBMIT_TC,

		/// <summary>
		/// The plain menu states and their _TU twins form two separate trees. The plain tree is
		/// entered through E_MENU_PRESSED in S_CLOSED, the _TU tree through
		/// EFT_DCA_TU_SERVICE_MENU. Each tree moves only within itself until stop in its top state
		/// re-evaluates the device status.
		/// </summary>
		S_MENU,
		S_MENU_TU,
		S_MENU_2,
		S_MENU_2_TU,
		S_MENU_5,
		S_MENU_5_TU,
		S_BALANCE_M,
		S_BALANCE_M_TU,
		S_CONFIG_M,
		S_CONFIG_M_TU,
		S_INIT_M,
		S_INIT_M_TU,
		/// <summary>
		/// S_PAT and the S_PAT_* states form the flow entered from S_OPEN when eEvalMode returns 2.
		/// Most stop keys and all error screens lead back to S_PAT rather than to S_OPEN.
		/// </summary>
		S_PAT,
		S_PAT_Q_ACTOR,
		S_PAT_Q_ACTORPWD,
		S_PAT_Q_ACTORPWD_2,
		S_PAT_FIRST_STEP,
		S_PAT_ACTOR_AUTH,
		S_PAT_Q_REFERENZ,
		S_PAT_WAIT_AMOUNT,
		S_PAT_TEST_ACTOR_ID,
		S_PAT_Q_RECHN,
		S_PAT_WAIT_BELEG,
		S_PAT_SHOW_AMOUNT,
		S_PAT_BAR,
		S_PAT_BAR_BELEG,
		S_PAT_KARTE,
		S_PAT_Q_RECHN_2,
		S_PAT_WAIT_BELEG_2,
		S_PAT_WAIT_AMOUNT_2,
		S_PAT_Q_SPLIT,
		S_PAT_SHOW_AMOUNT_SPLIT,
		S_PAT_Q_SPLIT_ERROR,
		S_PAT_RECHNUNG_O,
		S_PAT_ERROR_REFNUM,
		S_PAT_ERROR_ACTOR,
		S_PAT_ERROR_TIMEOUT,

		/// <summary>
		/// Phase-two waits entered after the DCC choice or a loyalty result. Both move on when
		/// EFT_M_PROC_ACK arrives, and both abort the payment on E_TIMER or E_ERROR.
		/// </summary>
		S_DCC_WAIT_PHASE2,
		S_LOY_WAIT_PHASE2,
		//paymit
		S_PAYMIT_INIT,
		/// <summary>
		/// Paymit session states. S_PAYMIT_INIT is entered from S_OPEN. A scan and a host Paymit
		/// request can arrive in either order: scan then request leads to
		/// S_PAYMIT_SCANNED_REQUESTED, request then scan leads to S_PAYMIT_SCANNED.
		/// </summary>
		S_PAYMIT_INIT_REQUESTED,
		S_PAYMIT_SCANNED,
		S_PAYMIT_SCANNED_REQUESTED,
		//Ende paymit
	}

	public partial class EFTDriver : MessageTarget
	{
		/// <summary>
		/// Handles one event for the current state and reports whether it was processed. It returns
		/// true after a handled event, with or without a state change. It returns false when any
		/// handler step returns zero or less, or when neither the state's own cases nor the common
		/// block know the event. On a false path no SetStateSm call is made, but handlers that
		/// already ran are not undone. Handlers that return an event code are dispatched again
		/// through a recursive call against the same state.
		/// </summary>
		public bool OnEventSm (MessageType smevent, Message msg)
		{
			// ret holds the result of the most recent handler step. Where a case branches, it
			// branches on this last value only, so earlier steps in the same sequence matter only
			// by failing. Reordering steps therefore changes which handler decides the next state.
			int ret;

			// Device access requests are handled in every state, before logging and before the
			// state switch. They therefore never change state through this method, and they leave
			// no entry in smLog.
			if (smevent == MessageType.EFT_M_DEVICE_ACCESS_REQ)
			{
				if ( (ret = ProcessDeviceAccess (msg)) <= 0)
					return false;
				return true;
			}

			// The entry ends with an arrow; the target state is not written here. An event that is
			// re-dispatched through a recursive OnEventSm call adds a second entry showing the
			// same old state.
			smLogBuf = string.Format ("event {0}: {1} -> ", Message.Name (smevent), StateName (state));
			smLog += smLogBuf;

			// Dispatch goes by current state first, then by event. A state's inner switch returns,
			// jumps to common, or breaks. A break leaves the inner switch and then the outer one
			// through the state's own break, so it also arrives at the common label. A state with
			// no case here goes there directly.
			switch (state)
			{
				// S_START handles only E_START, and eEvalDeviceStatus picks the first real state:
				// 1 gives S_CLOSED, 2 S_OPEN, 3 S_OPEN_VM, and any other positive value S_CLOSED.
				// A result of 5 lands in S_CLOSED. A result of 0 returns false and leaves the
				// machine in S_START.
				case StateType.S_START:
					switch (smevent)
					{
						case MessageType.E_START:
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// S_EVAL_STATE repeats the start-up evaluation on E_TEST, with the same 1/2/3
				// mapping. It is reached from S_BALANCE when eProcessBalanceReqTA returns 2.
				case StateType.S_EVAL_STATE:
					switch (smevent)
					{
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// S_CLOSED accepts open and close requests, balance requests, the service menu and
				// the terminal-control commands. Its default sends everything else to the common
				// block. A transaction request here therefore gets the not-allowed reply from
				// there.
				case StateType.S_CLOSED:
					switch (smevent)
					{
						// eIsVending returning 2 opens the local menu S_MENU. A result of 1 or any
						// other positive value keeps the terminal closed.
						case MessageType.E_MENU_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eIsVending, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_MENU);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}

						// Open and close requests switch state without calling a handler. The
						// reply is sent later, on E_TIMER, from S_OPENING or S_CLOSING.
						case MessageType.EFT_M_OPEN_REQUEST:
							SetStateSm (StateType.S_OPENING);
							return true;

						// The common block has no case for EFT_M_OPEN_RESPONSE. The call returns
						// false and the state stays S_CLOSED.
						case MessageType.EFT_M_OPEN_RESPONSE:
							goto common;

						case MessageType.EFT_M_CLOSE_REQUEST:
							SetStateSm (StateType.S_CLOSING);
							return true;

						// eProcessBalanceReq returning 2 starts the balance flow in S_BALANCE;
						// other positive results stay closed. S_BALANCE later chooses between
						// closed and open again, using eEvalDeviceStatus.
						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReq, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}

						// The common block has no case for EFT_DCA_TU_ACTIVATE_UI, so while closed
						// this returns false. The open and end states answer it instead.
						case MessageType.EFT_DCA_TU_ACTIVATE_UI:
							goto common;

						// Service-menu requests go to the _TU tree rather than to S_MENU. No reply
						// is sent at this point; S_MENU_TU sends it with eSendDCResponse when stop
						// is pressed.
						case MessageType.EFT_DCA_TU_SERVICE_MENU:
							SetStateSm (StateType.S_MENU_TU);
							return true;



						// Terminal-control commands only change state here; the work runs on the
						// next E_TIMER in the target state. CONFIGURE and CONFIGINIT share
						// S_CONFIG_TC, where eIsInitAlso decides whether an initialization
						// follows.
						case MessageType.EFT_DCA_TC_INITIALIZE:
							SetStateSm (StateType.S_INIT_TC);
							return true;

						case MessageType.EFT_DCA_TC_CONFIGURE:
							SetStateSm (StateType.S_CONFIG_TC);
							return true;

						case MessageType.EFT_DCA_TC_CONFIGINIT:
							SetStateSm (StateType.S_CONFIG_TC);
							return true;

						case MessageType.EFT_DCA_TC_DOWNLOAD:
							SetStateSm (StateType.S_SW_DOWNLOAD_TC);
							return true;

						case MessageType.EFT_DCA_FF_SUBMISSION:
							SetStateSm (StateType.S_SUBMIT_TC);
							return true;

						case MessageType.EFT_DCA_DC_EXCHANGE_RATE:
							SetStateSm (StateType.S_DCCEXRATE_TC);
							return true;
						// With a default that jumps and every case ending in a return, control
						// cannot leave this inner switch normally, so the outer case needs no
						// break. Adding a case that only breaks would need a break added back
						// after the switch.
						default:
							goto common;
					}

				// S_CLOSING and S_OPENING wait for E_TIMER to send the reply and settle in
				// S_CLOSED or S_OPEN. Meanwhile any other event falls through to the common block.
				// An open request arriving in S_CLOSING therefore switches to S_OPENING from
				// there.
				case StateType.S_CLOSING:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSendCloseReply, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_CLOSED);
							return true;
					}
					break;

				case StateType.S_OPENING:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSendOpenReply, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;
					}
					break;

				// S_OPEN is the idle ready state. From here card insertion, host transaction
				// requests, balance, menu, shutter and Paymit messages each start their own flow.
				case StateType.S_OPEN:
					switch (smevent)
					{
						// The card is displayed and registered before the status is sent, and the
						// branch uses eSendStatus's result. A result of 2 stays in S_OPEN. A
						// result of 1 or any other positive value waits for an amount in
						// S_WAIT_AMOUNT.
						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}

						// eEvalMode returning 2 enters the PAT flow; any other positive value
						// stays in S_OPEN.
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eEvalMode, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
						case MessageType.EFT_M_OPEN_REQUEST:
							SetStateSm (StateType.S_OPENING);
							return true;

						case MessageType.EFT_M_OPEN_RESPONSE:
							goto common;

						case MessageType.EFT_M_CLOSE_REQUEST:
							SetStateSm (StateType.S_CLOSING);
							return true;

						// eSetCardState runs before the type is evaluated, and only
						// eEvalTransactionType's result chooses. 1 waits for a card, 2 goes to
						// reversal, 3 to debit preauthorization, and any other positive value also
						// waits for a card.
						case MessageType.EFT_M_XACT_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalTransactionType, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_XACT_WAIT_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_XACT_REVERSAL);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_XACT_DEBIT_PREAUTH);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_XACT_WAIT_CARD);
								return true;
							}

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							SetStateSm (StateType.S_INIT_XACT);
							return true;

						// The manual request skips eSetCardState, and its mapping differs from
						// EFT_M_XACT_REQUEST. A result of 3 goes to S_XACT_LOAD_MAN, not to
						// S_XACT_DEBIT_PREAUTH; only 2 selects the reversal.
						case MessageType.EFT_M_XACT_MAN_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eEvalTransactionType, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_XACT_LOAD_MAN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_XACT_REVERSAL);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_XACT_LOAD_MAN);
								return true;
							}

						// A balance request enters S_BALANCE when eProcessBalanceReq returns 2; 1
						// and other positive values keep S_OPEN.
						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReq, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}


						// The response is sent before eIsVending is asked. A result of 2 keeps
						// S_OPEN, while 1 or any other positive value switches to S_OPEN_VM.
						case MessageType.EFT_DCA_TU_ACTIVATE_UI:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsVending, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}

						case MessageType.EFT_DCA_TU_SERVICE_MENU:
							SetStateSm (StateType.S_MENU_TU);
							return true;



						case MessageType.EFT_DCA_FF_SUBMISSION:
							SetStateSm (StateType.S_SUBMIT_TC);
							return true;

						case MessageType.EFT_DCA_DC_EXCHANGE_RATE:
							SetStateSm (StateType.S_DCCEXRATE_TC);
							return true;


						// In the open states, shutter commands get a normal response and update
						// the reader state. In states without these cases, the common block
						// answers them with SendDCResponseError instead. Neither path changes the
						// state.
						case MessageType.EFT_DCA_CR_SHUTTER_OPEN:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetReaderOpen, msg)) <= 0)
								return false;
							return true;

						case MessageType.EFT_DCA_CR_SHUTTER_CLOSE:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetReaderClosed, msg)) <= 0)
								return false;
							return true;


						// The Paymit init reply is sent before entering S_PAYMIT_INIT. If the
						// reply fails, the state stays S_OPEN. The display timeout timer is
						// started only on a repeated init inside S_PAYMIT_INIT.
						case MessageType.EFT_M_PAYMIT_INIT:
							if ( (ret = ProcessHandler (HandlerType.ePaymitInitResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAYMIT_INIT);
							return true;

					}
					break;

				// S_OPEN_VM mirrors S_OPEN with some differences. Transaction requests go straight
				// to S_XACT_WAIT_CARD or S_XACT_LOAD_MAN without eEvalTransactionType. An init
				// request reaches the common block, which returns false. Abort and stop fall back
				// to S_OPEN.
				case StateType.S_OPEN_VM:

					switch (smevent)
					{
						case MessageType.EFT_M_OPEN_REQUEST:
							SetStateSm (StateType.S_OPENING);
							return true;

						case MessageType.EFT_M_OPEN_RESPONSE:
							goto common;

						case MessageType.EFT_M_CLOSE_REQUEST:
							SetStateSm (StateType.S_CLOSING);
							return true;



						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReq, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}


						// In this variant, activating the UI only sends the response and sets the
						// display. It neither consults eIsVending nor changes state.
						case MessageType.EFT_DCA_TU_ACTIVATE_UI:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetDisplay, msg)) <= 0)
								return false;
							return true;

						case MessageType.EFT_DCA_TU_SERVICE_MENU:
							SetStateSm (StateType.S_MENU_TU);
							return true;



						// Here the status goes out first, and eCardInserted's result is the one
						// checked. Every positive value leads to S_WAIT_AMOUNT, so the result
						// matters only by being above zero.
						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}

						// An abort leaves S_OPEN_VM for S_OPEN without calling any handler.
						case MessageType.EFT_M_ABORT:
							SetStateSm (StateType.S_OPEN);
							return true;



						case MessageType.EFT_DCA_FF_SUBMISSION:
							SetStateSm (StateType.S_SUBMIT_TC);
							return true;


						case MessageType.EFT_DCA_CR_SHUTTER_OPEN:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetReaderOpen, msg)) <= 0)
								return false;
							return true;

						case MessageType.EFT_DCA_CR_SHUTTER_CLOSE:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetReaderClosed, msg)) <= 0)
								return false;
							return true;

						// eSendStatusA5 runs before falling back to S_OPEN. If it fails, the state
						// stays S_OPEN_VM.
						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatusA5, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;

					}
					break;

				// S_INIT_XACT waits for a card before the host's transaction request. Abort, stop
				// and E_TIMER all end in S_OPEN. The timeout records eSetErrorTimeout before
				// sending the transaction error; stop sends eSendStatusA5 instead of an error.
				case StateType.S_INIT_XACT:
					switch (smevent)
					{
						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							// Unlike S_OPEN, eSendStatus's result is only checked for failure.
							// When every step succeeds, the card moves on to
							// S_INIT_XACT_WAIT_CARD_RECOGNIZED.
							SetStateSm (StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED);
							return true;

						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_ABORT:
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatusA5, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;

						// The timeout sets the error code first so that eSendXactError reports it;
						// the order of these two steps matters for what is sent.
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;
					}
					break;

				// On E_TIMER the card state is refreshed and reported, then the machine waits for
				// an amount in S_WAIT_AMOUNT. A transaction request arriving before the timer goes
				// to S_XACT_WAIT_CARD instead.
				case StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_WAIT_AMOUNT);
							return true;

						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_ABORT:
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatusA5, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;
					}
					break;

				// S_XACT_WAIT_CARD already has a transaction request and waits for a card or a
				// Paymit scan; both lead to S_WAIT_CARD_RECOGNIZED. Abort, stop and timeout end
				// the request with an error.
				case StateType.S_XACT_WAIT_CARD:
					switch (smevent)
					{
						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;

							// All three branches lead to S_WAIT_CARD_RECOGNIZED, so eSendStatus's
							// result is only checked for failure.
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_CARD_RECOGNIZED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_WAIT_CARD_RECOGNIZED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_CARD_RECOGNIZED);
								return true;
							}

						// A repeated transaction request while waiting refreshes the display and
						// starts the timeout timer again, without a state change.
						case MessageType.EFT_M_XACT_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSetDisplay, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStartTimeoutTimer, msg)) <= 0)
								return false;
							return true;

						// The abort records the aborted error and sends it before eIsSilentAbort
						// is asked. A result of 2 goes to S_ABORTED. A result of 1 or any other
						// positive value goes directly to S_OPEN.
						case MessageType.EFT_M_ABORT:
							if ( (ret = ProcessHandler (HandlerType.eSetErrorAborted, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsSilentAbort, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}

						// Stop sends the transaction error without setting an error code first,
						// and then ends in S_ABORTED.
						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_ABORTED);
							return true;

						// A scan registers a Paymit entry through eInsertPaymitCard in place of
						// eCardInserted. It then continues like an inserted card: display, status,
						// and then S_WAIT_CARD_RECOGNIZED.
						case MessageType.E_SCAN_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInsertPaymitCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_WAIT_CARD_RECOGNIZED);
							return true;

						// The timeout code is set before the error is sent, and the machine
						// returns straight to S_OPEN rather than through S_ABORTED.
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;
					}
					break;

				// S_WAIT_AMOUNT holds an inserted card until the host sends the transaction
				// request. Abort, eject, stop and timeout all eject, report and redisplay the
				// card. eIsEjected then chooses: 2 goes to S_ABORTED, while 1 or other positive
				// values wait for removal in S_ABORTED_CARD.
				case StateType.S_WAIT_AMOUNT:
					switch (smevent)
					{
						// eSetErrorAborted runs after the eject and the display update. Stop has
						// no such error step, and the timeout uses eSetErrorTimeout in its place.
						case MessageType.EFT_M_ABORT:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorAborted, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsEjected, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						// A card eject command is first answered with eSendDCResponseError. It is
						// then carried out like an abort, but without recording an error code.
						case MessageType.EFT_DCA_CR_CARD_EJECT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponseError, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsEjected, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						// The common block has no case for an init request, so this returns false
						// and S_WAIT_AMOUNT stays.
						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						// The transaction request moves to S_WAIT_CARD_RECOGNIZED, whose E_TIMER
						// path refreshes the card and tests the TIP before the payment continues.
						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_WAIT_CARD_RECOGNIZED);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsEjected, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsEjected, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}



						// A Paymit request during a card payment is answered with eSendPaymitOther
						// and does not change state.
						case MessageType.EFT_M_PAYMIT_REQ:
							if ( (ret = ProcessHandler(HandlerType.eSendPaymitOther, msg)) <= 0)
								return false;
							return true;
					}
					break;
				// The reversal does its work when E_TIMER arrives. A result of 2 aborts to
				// S_ABORTED. A result of 1 or other positive values go on to S_WAIT_COMMIT, which
				// waits for the host's commit or abort.
				case StateType.S_XACT_REVERSAL:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eProcessStorno, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_COMMIT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_COMMIT);
								return true;
							}
					}
					break;

				// Debit preauthorization uses the same timer-driven step and the same 1/2 mapping
				// as the reversal, with eProcessDebitPreauth doing the work.
				case StateType.S_XACT_DEBIT_PREAUTH:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eProcessDebitPreauth, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_COMMIT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_COMMIT);
								return true;
							}
					}
					break;

				// S_XACT_LOAD_MAN is the manual-entry counterpart of S_WAIT_CARD_RECOGNIZED. It
				// tests the TIP on E_OK instead of E_TIMER, and E_NOT_OK sends eSendXactErrorS and
				// aborts to S_ABORTED.
				case StateType.S_XACT_LOAD_MAN:
					switch (smevent)
					{
						// eTestTIP returns an event code, not a branch number. Casting it and
						// calling OnEventSm again lets this same state handle it: a returned E_YES
						// enters S_TIP, and E_NO runs the currency test. A code this state lacks
						// goes to the common block.
						case MessageType.E_OK:
							if ( (ret = ProcessHandler (HandlerType.eTestTIP, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType) ret, msg);

						case MessageType.E_YES:
							SetStateSm (StateType.S_TIP);
							return true;

						case MessageType.E_NO:
							// eTestCurrencyAndDCCAndLoy maps 1 to S_WAIT_OK, 2 to currency
							// selection in S_DCC_WAIT_CURR, 3 to S_CURRENCY_NOT_ALLOWED, and 4 to
							// S_LOY_WAIT_PHASE2. Any other positive value goes to S_WAIT_OK. The
							// same mapping recurs in S_WAIT_CARD_RECOGNIZED and S_TIP.
							if ( (ret = ProcessHandler (HandlerType.eTestCurrencyAndDCCAndLoy, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_DCC_WAIT_CURR);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_CURRENCY_NOT_ALLOWED);
								return true;
							}
							else if (ret == 4)
							{
								SetStateSm (StateType.S_LOY_WAIT_PHASE2);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}

						case MessageType.E_NOT_OK:
							if ( (ret = ProcessHandler (HandlerType.eSendXactErrorS, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_ABORTED);
							return true;
					}
					break;

				// S_WAIT_CARD_RECOGNIZED has no stop, abort or card-removal case. Such events
				// reach the common block, where card events only update status and display.
				case StateType.S_WAIT_CARD_RECOGNIZED:
					switch (smevent)
					{
						// On E_TIMER, the card state and status are refreshed before eTestTIP
						// runs. Its event code is then dispatched again in this state, so E_YES
						// and E_NO below are the continuations offered. If any step fails, the
						// state is unchanged.
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eTestTIP, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						case MessageType.E_YES:
							SetStateSm (StateType.S_TIP);
							return true;

						case MessageType.E_NO:
							if ( (ret = ProcessHandler (HandlerType.eTestCurrencyAndDCCAndLoy, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_DCC_WAIT_CURR);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_CURRENCY_NOT_ALLOWED);
								return true;
							}
							else if (ret == 4)
							{
								SetStateSm (StateType.S_LOY_WAIT_PHASE2);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}
					}
					break;

				// S_TIP edits a tip amount. OK saves it and runs the currency test, CORR restarts
				// the entry through eInitEdit, and E_TIMER aborts the payment.
				case StateType.S_TIP:
					switch (smevent)
					{
						// The tip amount is saved before the currency test, so the test sees the
						// amount including the tip. After that, the 1-to-4 mapping matches
						// S_WAIT_CARD_RECOGNIZED.
						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSaveTIPAmount, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eTestCurrencyAndDCCAndLoy, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_DCC_WAIT_CURR);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_CURRENCY_NOT_ALLOWED);
								return true;
							}
							else if (ret == 4)
							{
								SetStateSm (StateType.S_LOY_WAIT_PHASE2);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInitEdit, msg)) <= 0)
								return false;
							return true;

						// The timeout ejects the card, reports and displays it, and sets the
						// timeout code, in that order. The final step, eSendXactError2, then
						// decides where the abort waits.
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							// eSendXactError2 maps 1 to S_ABORTED_CARD, 2 to S_ABORTED_CARD_VM,
							// and 3 to S_ABORTED; other positive values go to S_ABORTED_CARD. The
							// same mapping is used for the stop, timeout and error paths of
							// S_WAIT_OK, S_WAIT_AUTH, the DCC states and the loyalty wait.
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
					}
					break;

				// S_CURRENCY_NOT_ALLOWED handles only E_TEST: it ejects, reports and redisplays
				// the card. eSendXactError4 then picks S_ABORTED_CARD_VM for 2 and S_ABORTED_CARD
				// otherwise. Unlike eSendXactError2, it has no branch to S_ABORTED.
				case StateType.S_CURRENCY_NOT_ALLOWED:
					switch (smevent)
					{
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError4, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
					}
					break;

				// S_WAIT_OK waits for confirmation of the amount. OK starts authorization in
				// S_WAIT_AUTH without any handler call.
				case StateType.S_WAIT_OK:
					switch (smevent)
					{
						case MessageType.E_OK_PRESSED:
							SetStateSm (StateType.S_WAIT_AUTH);
							return true;

						// Stop follows the abort sequence without an error-code step; the timeout
						// below differs only by adding eSetErrorTimeout.
						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						// CORR does not return to an earlier step. It only starts the timeout
						// timer again and keeps the state.
						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eStartTimeoutTimer, msg)) <= 0)
								return false;
							return true;
					}
					break;

				// S_WAIT_AUTH waits for the host's answer. Response, error and timeout all eject
				// the card and refresh its state, status and display before the final step that
				// decides the next state.
				case StateType.S_WAIT_AUTH:
					switch (smevent)
					{
						case MessageType.EFT_M_XACT_RESPONSE:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactResponse2, msg)) <= 0)
								return false;
							// eSendXactResponse2 maps 1 to S_WAIT_COMMIT_CARD and 2 to
							// S_WAIT_CARD_REMOVE_VM, where the response is held until the card is
							// taken. 3 goes to S_WAIT_COMMIT, and other positive values to
							// S_WAIT_COMMIT_CARD.
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_COMMIT_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_WAIT_CARD_REMOVE_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_WAIT_COMMIT);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_COMMIT_CARD);
								return true;
							}

						// A host error takes the same eject-and-report sequence as the timeout,
						// minus eSetErrorTimeout, and the same eSendXactError2 mapping.
						case MessageType.EFT_M_XACT_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
					}
					break;

				// S_WAIT_COMMIT_CARD waits for the commit while still tracking card events.
				// Commit, abort and timeout all stop the timer and move to a _CARD end state,
				// which later steps to its plain end state on removal.
				case StateType.S_WAIT_COMMIT_CARD:
					switch (smevent)
					{
						// The common block answers E_CARD_NOT_REMOVED with a status and display
						// update, and the state stays.
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						case MessageType.E_CARD_EJECTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							return true;

						case MessageType.E_NO:
							SetStateSm (StateType.S_WAIT_COMMIT);
							return true;

						// Unlike the commit in S_WAIT_COMMIT, this path calls eStopTimer and does
						// not print a receipt through ePrintReceiptOnEFT.
						case MessageType.EFT_M_COMMIT:
							if ( (ret = ProcessHandler (HandlerType.eCommitOk, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStartCommitTimer, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStopTimer, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_CARD);
							return true;

						case MessageType.EFT_M_ABORT:
							if ( (ret = ProcessHandler (HandlerType.eCommitNok, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStopTimer, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_NOK_CARD);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eCommitNok, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStopTimer, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_NOK_CARD);
							return true;

						// Removal before the commit moves to S_WAIT_COMMIT, which handles the same
						// commit, abort and timeout events without the card.
						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_WAIT_COMMIT);
							return true;
					}
					break;

				// S_WAIT_COMMIT waits for the host to commit or abort. Commit leads to
				// S_END_COMMIT, while abort and timeout lead to S_END_COMMIT_NOK; both end states
				// return to S_OPEN on their next E_TIMER.
				case StateType.S_WAIT_COMMIT:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						// Partial commit and rollback break out to the common block, which has no
						// case for either, so the call returns false and the state is kept.
						case MessageType.EFT_M_COMMIT_PARTIAL:
							break;

						case MessageType.EFT_M_COMMIT_ROLLBACK:
							break;

						// The commit is acknowledged, the commit timer started and a receipt
						// printed before entering S_END_COMMIT. If the print step fails, the
						// commit has already been acknowledged but the state stays S_WAIT_COMMIT.
						case MessageType.EFT_M_COMMIT:
							if ( (ret = ProcessHandler (HandlerType.eCommitOk, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStartCommitTimer, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.ePrintReceiptOnEFT, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT);
							return true;

						case MessageType.EFT_M_ABORT:
							if ( (ret = ProcessHandler (HandlerType.eCommitNok, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_NOK);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eCommitNok, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_NOK);
							return true;

						// Lets the host start the timeout timer again while still in
						// S_WAIT_COMMIT, without leaving the state.
						case MessageType.EFT_M_RESET_COMMIT_TIMEOUT:
							if ( (ret = ProcessHandler (HandlerType.eStartTimeoutTimer, msg)) <= 0)
								return false;
							return true;
					}
					break;


				// S_END_COMMIT_CARD and S_END_COMMIT_NOK_CARD accept only card removal, which
				// sends the status and drops the _CARD suffix. Other card events reach the common
				// block.
				case StateType.S_END_COMMIT_CARD:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT);
							return true;
					}
					break;

				// S_END_COMMIT acts as an idle state until E_TIMER returns to S_OPEN. It accepts a
				// new card, open and close requests, new transactions, balance requests and UI
				// activation. It lacks S_OPEN's E_TEST, shutter and Paymit cases.
				case StateType.S_END_COMMIT:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						case MessageType.E_TIMER:
							SetStateSm (StateType.S_OPEN);
							return true;

						// Status and display go first, then eCardInserted, whose result decides: 2
						// goes to S_OPEN, 1 or others to S_WAIT_AMOUNT. S_OPEN checks eSendStatus
						// instead, because there eSendStatus runs last.
						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}

						case MessageType.EFT_M_OPEN_REQUEST:
							SetStateSm (StateType.S_OPENING);
							return true;

						case MessageType.EFT_M_OPEN_RESPONSE:
							goto common;

						case MessageType.EFT_M_CLOSE_REQUEST:
							SetStateSm (StateType.S_CLOSING);
							return true;

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						// Transaction requests here skip eEvalTransactionType, so reversal or
						// preauthorization cannot be chosen from this state.
						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						// A result of 2 enters S_BALANCE; 1 and other positive values set
						// S_END_COMMIT again, so the state's timer-driven return to S_OPEN still
						// applies.
						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReq, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_END_COMMIT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_END_COMMIT);
								return true;
							}


						// UI activation sends its response and then leaves for S_OPEN when
						// eIsVending returns 2, or for S_OPEN_VM otherwise, without waiting for
						// the timer.
						case MessageType.EFT_DCA_TU_ACTIVATE_UI:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsVending, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
					}
					break;

				// Reached from the card-tracking commit states after abort or timeout; removal
				// drops to S_END_COMMIT_NOK.
				case StateType.S_END_COMMIT_NOK_CARD:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_NOK);
							return true;
					}
					break;


				// S_END_COMMIT_NOK accepts the same events with the same mappings as S_END_COMMIT,
				// after a failed or timed-out commit. E_TIMER again returns to S_OPEN.
				case StateType.S_END_COMMIT_NOK:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						case MessageType.E_TIMER:
							SetStateSm (StateType.S_OPEN);
							return true;

						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}

						case MessageType.EFT_M_OPEN_REQUEST:
							SetStateSm (StateType.S_OPENING);
							return true;

						case MessageType.EFT_M_OPEN_RESPONSE:
							goto common;

						case MessageType.EFT_M_CLOSE_REQUEST:
							SetStateSm (StateType.S_CLOSING);
							return true;

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReq, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_END_COMMIT_NOK);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_END_COMMIT_NOK);
								return true;
							}


						case MessageType.EFT_DCA_TU_ACTIVATE_UI:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsVending, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
					}
					break;

				// S_ABORTED_CARD waits for the ejected card to be taken. E_CARD_NOT_REMOVED breaks
				// to the common block, which sends status and display. E_NO skips the wait and
				// goes to S_ABORTED.
				case StateType.S_ABORTED_CARD:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							break;

						case MessageType.E_CARD_EJECTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							return true;

						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_ABORTED);
							return true;

						case MessageType.E_NO:
							SetStateSm (StateType.S_ABORTED);
							return true;
					}
					break;

				// S_ABORTED_CARD_VM sends the transaction error only once the card is removed or
				// the timer fires. On removal it also sends the status and goes to S_ABORTED.
				case StateType.S_ABORTED_CARD_VM:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							break;

						case MessageType.E_CARD_EJECTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							return true;

						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_ABORTED);
							return true;

						// On timeout the error is sent without a card status, and the machine
						// waits in S_ABORTED_CARD_VM2. There, removal sends the status and returns
						// directly to S_OPEN rather than to S_ABORTED.
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSendXactError, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_ABORTED_CARD_VM2);
							return true;

					}
					break;

				case StateType.S_ABORTED_CARD_VM2:
					switch (smevent)
					{
						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_OPEN);
							return true;
					}
					break;

				// S_WAIT_CARD_REMOVE_VM holds the host response until the card is removed. Removal
				// sends the status, then eSendXactResponse, then waits for the commit.
				case StateType.S_WAIT_CARD_REMOVE_VM:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							break;

						case MessageType.E_CARD_EJECTED:
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							return true;

						case MessageType.E_CARD_REMOVED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_WAIT_COMMIT);
							return true;

						// If E_TIMER comes before removal, eSendXactError3 and eCommitNok run and
						// the timer is stopped. The machine then still waits for removal in
						// S_END_COMMIT_NOK_CARD.
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSendXactError3, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCommitNok, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eStopTimer, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_END_COMMIT_NOK_CARD);
							return true;

					}
					break;

				// S_ABORTED is the idle state after a failed or cancelled payment. Like
				// S_END_COMMIT, it accepts new work and returns to S_OPEN on E_TIMER.
				case StateType.S_ABORTED:
					switch (smevent)
					{
						case MessageType.E_CARD_NOT_REMOVED:
							goto common;

						case MessageType.E_TIMER:
							SetStateSm (StateType.S_OPEN);
							return true;

						case MessageType.E_CARD_INSERTED:
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_AMOUNT);
								return true;
							}

						case MessageType.EFT_M_OPEN_REQUEST:
							SetStateSm (StateType.S_OPENING);
							return true;

						case MessageType.EFT_M_OPEN_RESPONSE:
							goto common;

						case MessageType.EFT_M_CLOSE_REQUEST:
							SetStateSm (StateType.S_CLOSING);
							return true;

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						case MessageType.EFT_M_XACT_REQUEST:
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReq, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}

						case MessageType.EFT_DCA_TU_ACTIVATE_UI:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eIsVending, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
					}
					break;

				// S_DCC_WAIT_CURR waits for the currency choice. OK and soft key 1 go to the plain
				// S_WAIT_OK, while soft key 2 selects DCC through a handler.
				case StateType.S_DCC_WAIT_CURR:
					switch (smevent)
					{
						case MessageType.E_OK_PRESSED:
							SetStateSm (StateType.S_WAIT_OK);
							return true;

						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_WAIT_OK);
							return true;

						// eSetDCCSelectedAndSwitchPhase maps 2 to S_DCC_WAIT_PHASE2, which waits
						// for EFT_M_PROC_ACK. A result of 1 or other positive values go directly
						// to S_WAIT_OK_DCC.
						case MessageType.E_SK2_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSetDCCSelectedAndSwitchPhase, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_OK_DCC);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_DCC_WAIT_PHASE2);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_OK_DCC);
								return true;
							}

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eStartTimeoutTimer, msg)) <= 0)
								return false;
							return true;
					}
					break;

				// S_WAIT_OK_DCC handles the same events with the same mappings as S_WAIT_OK. It is
				// kept as a separate state so the DCC choice is visible in the state name during
				// confirmation.
				case StateType.S_WAIT_OK_DCC:
					switch (smevent)
					{
						case MessageType.E_OK_PRESSED:
							SetStateSm (StateType.S_WAIT_AUTH);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eStartTimeoutTimer, msg)) <= 0)
								return false;
							return true;
					}
					break;

				// S_DCC_WAIT_PHASE2 waits for EFT_M_PROC_ACK. eIsDCC then returns 2 for the plain
				// S_WAIT_OK, or 1 and others for S_WAIT_OK_DCC.
				case StateType.S_DCC_WAIT_PHASE2:
					switch (smevent)
					{
						case MessageType.EFT_M_PROC_ACK:
							if ( (ret = ProcessHandler (HandlerType.eIsDCC, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_WAIT_OK_DCC);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_WAIT_OK);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_WAIT_OK_DCC);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						// E_ERROR follows exactly the timeout steps, including eSetErrorTimeout,
						// so it reports the same error code as a timeout.
						case MessageType.E_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
					}
					break;

				case StateType.S_LOY_WAIT_PHASE2:
					switch (smevent)
					{
						// The loyalty acknowledgement goes to S_WAIT_OK without any handler call.
						// E_TIMER and E_ERROR abort with the same sequence as the DCC phase-two
						// wait.
						case MessageType.EFT_M_PROC_ACK:



							SetStateSm (StateType.S_WAIT_OK);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}

						case MessageType.E_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eEjectCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSetErrorTimeout, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendXactError2, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_ABORTED_CARD_VM);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_ABORTED);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_ABORTED_CARD);
								return true;
							}
					}
					break;

				// S_BALANCE runs the balance in steps driven by events that handlers return.
				// E_TEST asks eIsBalanceAllowed, whose event code is dispatched again. E_YES
				// starts a delay timer, whose E_TIMER asks eIsBalanceOk for E_OK or E_NOT_OK. E_NO
				// and E_NOT_OK send a refusal and leave through eEvalDeviceStatus.
				case StateType.S_BALANCE:
					switch (smevent)
					{
						// The common block has no case for E_ERROR, so the call returns false and
						// S_BALANCE stays.
						case MessageType.E_ERROR:
							goto common;

						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eIsBalanceAllowed, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						case MessageType.E_YES:
							if ( (ret = ProcessHandler (HandlerType.eStartDelayTimer, msg)) <= 0)
								return false;
							return true;

						// The refusal is sent before the device status is evaluated. The 1/2/3
						// mapping then returns to S_CLOSED, S_OPEN or S_OPEN_VM, so the machine
						// resumes whichever of these matches the device status.
						case MessageType.E_NO:
							if ( (ret = ProcessHandler (HandlerType.eSendNotAllowed, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eIsBalanceOk, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						// E_OK processes the balance request and stays in S_BALANCE, where a
						// further EFT_M_BALANCE_REQUEST is handled by the same
						// eProcessBalanceReqTA.
						case MessageType.E_OK:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReqTA, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_BALANCE);
							return true;

						case MessageType.E_NOT_OK:
							if ( (ret = ProcessHandler (HandlerType.eSendTryLater, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}

						// Here eProcessBalanceReqTA returning 2 leaves through S_EVAL_STATE, where
						// the next E_TEST chooses closed or open. A result of 1 and other positive
						// values keep S_BALANCE.
						case MessageType.EFT_M_BALANCE_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eProcessBalanceReqTA, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_EVAL_STATE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_BALANCE);
								return true;
							}
					}
					break;
				// On E_TIMER the exchange-rate receipt is built and printed, and the state stays.
				// Only the print-end message sends the response and leaves through
				// eEvalDeviceStatus.
				case StateType.S_DCCEXRATE_TC:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eConstructDCCExRateReceipt, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.ePrintReceipt, msg)) <= 0)
								return false;
							return true;

						case MessageType.EFT_M_EFT_PRINT_REQ_END:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// S_INIT_TC asks eIsInitOk for E_OK or E_NOT_OK on E_TIMER and dispatches that
				// event again in this state. E_OK prints the init receipt and stays until
				// EFT_M_EFT_PRINT_REQ_END arrives; E_NOT_OK replies with eSendDCResponseNok.
				case StateType.S_INIT_TC:
					switch (smevent)
					{
						// The common block has no case for E_ERROR, so the call returns false and
						// S_INIT_TC stays.
						case MessageType.E_ERROR:
							goto common;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eIsInitOk, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						case MessageType.E_OK:
							if ( (ret = ProcessHandler (HandlerType.eConstructInitReceipt, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.ePrintReceipt, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_INIT_TC);
							return true;

						case MessageType.E_NOT_OK:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponseNok, msg)) <= 0)
								return false;
							// Both exits of the init reset busy and send a status before
							// eEvalDeviceStatus chooses the resting state. The response has
							// already gone out, so a failure in these later steps leaves S_INIT_TC
							// after the reply.
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}

						case MessageType.EFT_M_EFT_PRINT_REQ_END:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// S_CONFIG_TC runs the configuration on E_TIMER, then eIsInitAlso returns an
				// event. E_YES continues into S_INIT_TC, where the next E_TIMER runs eIsInitOk.
				// E_NO replies with eSendDCResponseConfig and leaves like the other
				// terminal-control states.
				case StateType.S_CONFIG_TC:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eDoConfig, msg)) <= 0)
								return false;

							if ( (ret = ProcessHandler (HandlerType.eIsInitAlso, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						case MessageType.E_YES:
							SetStateSm (StateType.S_INIT_TC);
							return true;

						case MessageType.E_NO:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponseConfig, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// Download and submission do no work between entry and the first E_TIMER. That
				// timer sends the matching response, resets busy, sends a status and re-evaluates
				// the device status with the usual 1/2/3 mapping.
				case StateType.S_SW_DOWNLOAD_TC:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponseDownload, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				case StateType.S_SUBMIT_TC:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponseSubmit, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;




				// The menu-driven init and config run on E_TIMER and return to S_MENU_5. They
				// reset busy but send no response or status, unlike the terminal-control versions.
				case StateType.S_INIT_M:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_MENU_5);
							return true;
					}
					break;

				case StateType.S_CONFIG_M:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eDoConfig, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_MENU_5);
							return true;
					}
					break;

				// The menu balance shares the E_TEST and E_YES start with S_BALANCE. E_NO and
				// E_TIMER return to S_MENU_2, and the timer clears the balanced values instead of
				// asking eIsBalanceOk.
				case StateType.S_BALANCE_M:
					switch (smevent)
					{
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eIsBalanceAllowed, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						case MessageType.E_YES:
							if ( (ret = ProcessHandler (HandlerType.eStartDelayTimer, msg)) <= 0)
								return false;
							return true;

						case MessageType.E_NO:
							SetStateSm (StateType.S_MENU_2);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eClearBalancedValues, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_MENU_2);
							return true;
					}
					break;

				// The _TU menu states repeat the plain menu steps but return to the _TU menus, so
				// a session opened by EFT_DCA_TU_SERVICE_MENU stays within its own tree.
				case StateType.S_INIT_M_TU:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_MENU_5_TU);
							return true;
					}
					break;

				case StateType.S_CONFIG_M_TU:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eDoConfig, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eResetBusy, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_MENU_5_TU);
							return true;
					}
					break;

				case StateType.S_BALANCE_M_TU:
					switch (smevent)
					{
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eIsBalanceAllowed, msg)) <= 0)
								return false;
							return OnEventSm ( (MessageType)ret, msg);

						case MessageType.E_YES:
							if ( (ret = ProcessHandler (HandlerType.eStartDelayTimer, msg)) <= 0)
								return false;
							return true;

						case MessageType.E_NO:
							SetStateSm (StateType.S_MENU_2_TU);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eClearBalancedValues, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_MENU_2_TU);
							return true;
					}
					break;

				// Soft key 1 opens S_MENU_2 and soft key 2 opens S_MENU_5. Stop leaves the menu
				// through eEvalDeviceStatus without sending any response.
				case StateType.S_MENU:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_MENU_2);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_MENU_5);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// The top _TU menu sends a response on stop, before the evaluation. A service-menu
				// request is therefore answered only when the menu is left.
				case StateType.S_MENU_TU:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_MENU_2_TU);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_MENU_5_TU);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalDeviceStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_OPEN);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_OPEN_VM);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_CLOSED);
								return true;
							}
					}
					break;

				// Soft key 2 sets S_MENU_2 again, which only repeats SetStateSm. Stop returns one
				// level up to S_MENU.
				case StateType.S_MENU_2:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_BALANCE_M);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_MENU_2);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_MENU);
							return true;
					}
					break;

				case StateType.S_MENU_2_TU:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_BALANCE_M_TU);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_MENU_2_TU);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_MENU_TU);
							return true;
					}
					break;

				// Soft key 1 starts the configuration and soft key 2 the initialization; both come
				// back here on their timer.
				case StateType.S_MENU_5:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_CONFIG_M);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_INIT_M);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_MENU);
							return true;
					}
					break;

				case StateType.S_MENU_5_TU:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_CONFIG_M_TU);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_INIT_M_TU);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_MENU_TU);
							return true;
					}
					break;

				// eEvalPATMode picks the first PAT screen. 1 asks for the reference; 2, 3 and 4
				// ask for the actor; 5 jumps to S_PAT_Q_RECHN_2; other positive values ask for the
				// reference.
				case StateType.S_PAT:
					switch (smevent)
					{
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eEvalPATMode, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_Q_ACTOR);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_PAT_Q_ACTOR);
								return true;
							}
							else if (ret == 4)
							{
								SetStateSm (StateType.S_PAT_Q_ACTOR);
								return true;
							}
							else if (ret == 5)
							{
								SetStateSm (StateType.S_PAT_Q_RECHN_2);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}
					}
					break;

				// Besides the OK key, this screen also accepts host transaction requests. These
				// save the PAT mode before joining the normal card or manual payment flow.
				case StateType.S_PAT_Q_ACTOR:
					switch (smevent)
					{
						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						case MessageType.EFT_M_XACT_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSavePATMode, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSavePATMode, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						// After the actor is saved, eEvalPATMode is asked again, with different
						// results than in S_PAT. 1 and 2 go to S_PAT_FIRST_STEP, 3 to the password
						// in S_PAT_Q_ACTORPWD, and 4 to S_PAT_TEST_ACTOR_ID. If it returns 3 both
						// times, the path is S_PAT, S_PAT_Q_ACTOR, S_PAT_Q_ACTORPWD.
						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSavePATActor, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eEvalPATMode, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_FIRST_STEP);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_FIRST_STEP);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm (StateType.S_PAT_Q_ACTORPWD);
								return true;
							}
							else if (ret == 4)
							{
								SetStateSm (StateType.S_PAT_TEST_ACTOR_ID);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_FIRST_STEP);
								return true;
							}

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInitEdit, msg)) <= 0)
								return false;
							return true;
					}
					break;

				// S_PAT_TEST_ACTOR_ID waits for EFT_DCA_PA_* replies. Actor info goes to the
				// password check, and actor or generic errors go to S_PAT_ERROR_ACTOR. Reference
				// and amount errors are only answered by the common block. A timeout aborts to
				// S_PAT_ERROR_TIMEOUT.
				case StateType.S_PAT_TEST_ACTOR_ID:
					switch (smevent)
					{
						case MessageType.EFT_DCA_PA_ERROR_REFNUM:
							goto common;

						case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
							goto common;

						case MessageType.EFT_DCA_PA_ACTOR_INFO:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_Q_ACTORPWD_2);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_ACTOR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_GENERIC_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_TIMEOUT);
							return true;
					}
					break;

				// The password is saved here without a check, and the flow continues with
				// S_PAT_FIRST_STEP. S_PAT_Q_ACTORPWD_2 is the variant that tests it.
				case StateType.S_PAT_Q_ACTORPWD:
					switch (smevent)
					{
						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSavePATActorPwd, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_FIRST_STEP);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInitEdit, msg)) <= 0)
								return false;
							return true;
					}
					break;

				case StateType.S_PAT_Q_ACTORPWD_2:
					switch (smevent)
					{
						// The password is saved before eTestActorPwd checks it. A result of 2
						// rejects to S_PAT_ERROR_ACTOR; 1 or other positive values accept and ask
						// for the reference.
						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSavePATActorPwd, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eTestActorPwd, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_ERROR_ACTOR);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInitEdit, msg)) <= 0)
								return false;
							return true;
					}
					break;

				// S_PAT_FIRST_STEP waits for E_TEST. eEvalPATIsOneStepMode returning 2 goes to
				// S_PAT_ACTOR_AUTH; 1 or others ask for the reference directly.
				case StateType.S_PAT_FIRST_STEP:
					switch (smevent)
					{
						case MessageType.E_TEST:
							if ( (ret = ProcessHandler (HandlerType.eEvalPATIsOneStepMode, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_ACTOR_AUTH);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}
					}
					break;

				// A general OK accepts the actor outright, while actor info still goes through
				// eTestActorPwd. Actor, generic and amount errors end in S_PAT_ERROR_ACTOR. A
				// reference error or a total amount is only answered through the common block.
				case StateType.S_PAT_ACTOR_AUTH:
					switch (smevent)
					{
						case MessageType.EFT_DCA_PA_TOTAL_AMOUNT:
							goto common;

						case MessageType.EFT_DCA_PA_ERROR_REFNUM:
							goto common;

						case MessageType.EFT_DCA_PA_GENERAL_OK:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_Q_REFERENZ);
							return true;

						case MessageType.EFT_DCA_PA_ACTOR_INFO:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eTestActorPwd, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_ERROR_ACTOR);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_Q_REFERENZ);
								return true;
							}

						case MessageType.EFT_DCA_PA_ERROR_ACTOR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_GENERIC_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_TIMEOUT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				// OK saves the reference and requests the amount before waiting in
				// S_PAT_WAIT_AMOUNT. If eRequestPATAmount fails, the reference is already saved
				// but the state stays.
				case StateType.S_PAT_Q_REFERENZ:
					switch (smevent)
					{
						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						case MessageType.EFT_M_XACT_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSavePATMode, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSavePATMode, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSavePATReferenz, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eRequestPATAmount, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_WAIT_AMOUNT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInitEdit, msg)) <= 0)
								return false;
							return true;
					}
					break;

				case StateType.S_PAT_WAIT_AMOUNT:
					switch (smevent)
					{
						case MessageType.EFT_DCA_PA_ACTOR_INFO:
							goto common;

						// The response is sent before eTestAmount, so it goes out even if the test
						// fails. A result of 2 goes to S_PAT_RECHNUNG_O; 1 or other positive
						// values go to S_PAT_Q_RECHN.
						case MessageType.EFT_DCA_PA_TOTAL_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eTestAmount, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_Q_RECHN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_RECHNUNG_O);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_Q_RECHN);
								return true;
							}

						// Actor errors lead to S_PAT_ERROR_ACTOR. Reference, generic and amount
						// errors all lead to S_PAT_ERROR_REFNUM, here and in the later
						// amount-waiting states.
						case MessageType.EFT_DCA_PA_ERROR_ACTOR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_REFNUM:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_GENERIC_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_TIMEOUT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

					}
					break;

				// E_YES goes to S_PAT_WAIT_BELEG and E_NO straight to S_PAT_SHOW_AMOUNT. Both
				// reach S_PAT_SHOW_AMOUNT, because the wait ends on E_TIMER or E_PRINT_FINISHED.
				case StateType.S_PAT_Q_RECHN:
					switch (smevent)
					{
						case MessageType.E_YES:
							SetStateSm (StateType.S_PAT_WAIT_BELEG);
							return true;

						case MessageType.E_NO:
							SetStateSm (StateType.S_PAT_SHOW_AMOUNT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				// Either event ends the wait; whichever arrives first moves on, and a later one
				// reaches S_PAT_SHOW_AMOUNT, which has no case for it.
				case StateType.S_PAT_WAIT_BELEG:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm (StateType.S_PAT_SHOW_AMOUNT);
							return true;

						case MessageType.E_PRINT_FINISHED:
							SetStateSm (StateType.S_PAT_SHOW_AMOUNT);
							return true;

					}
					break;

				case StateType.S_PAT_SHOW_AMOUNT:
					switch (smevent)
					{
						// Soft keys 1 and 4 set the full amount and go to S_PAT_BAR or
						// S_PAT_KARTE. Soft key 2 goes to S_PAT_Q_SPLIT to enter a split amount,
						// without setting one here.
						case MessageType.E_SK1_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSetFullAmount, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_BAR);
							return true;

						case MessageType.E_SK2_PRESSED:
							SetStateSm (StateType.S_PAT_Q_SPLIT);
							return true;


						case MessageType.E_SK4_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eSetFullAmount, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_KARTE);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				// A total amount message here is answered and leads to S_PAT_BAR_BELEG without
				// eTestAmount, unlike the amount-waiting states.
				case StateType.S_PAT_BAR:
					switch (smevent)
					{
						case MessageType.EFT_DCA_PA_ACTOR_INFO:
							goto common;

						case MessageType.EFT_DCA_PA_TOTAL_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_BAR_BELEG);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_ACTOR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_REFNUM:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_GENERIC_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_TIMEOUT);
							return true;
					}
					break;

				// S_PAT_BAR_BELEG only waits for E_TIMER, then asks S_PAT_Q_RECHN_2.
				case StateType.S_PAT_BAR_BELEG:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm (StateType.S_PAT_Q_RECHN_2);
							return true;
					}
					break;

				// S_PAT_KARTE combines the transaction entries of S_PAT_Q_REFERENZ with the PA
				// replies of S_PAT_BAR. Host transaction requests save the PAT mode and join the
				// card or manual payment, while a total amount goes to S_PAT_Q_RECHN_2.
				case StateType.S_PAT_KARTE:
					switch (smevent)
					{
						case MessageType.EFT_M_INIT_XACT_REQUEST:
							goto common;

						case MessageType.EFT_DCA_PA_ACTOR_INFO:
							goto common;

						case MessageType.EFT_M_XACT_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSavePATMode, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_XACT_WAIT_CARD);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							if ( (ret = ProcessHandler (HandlerType.eSavePATMode, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_XACT_LOAD_MAN);
							return true;

						case MessageType.EFT_DCA_PA_TOTAL_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_Q_RECHN_2);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_ACTOR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_REFNUM:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_GENERIC_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_TIMEOUT);
							return true;
					}
					break;

				// Both answers end up requesting the amount again and waiting in
				// S_PAT_WAIT_AMOUNT_2. E_YES goes through S_PAT_WAIT_BELEG_2 first, which calls
				// eRequestPATAmount when its timer or print completion arrives.
				case StateType.S_PAT_Q_RECHN_2:
					switch (smevent)
					{
						case MessageType.E_YES:
							SetStateSm (StateType.S_PAT_WAIT_BELEG_2);
							return true;

						case MessageType.E_NO:
							if ( (ret = ProcessHandler (HandlerType.eRequestPATAmount, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_WAIT_AMOUNT_2);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				case StateType.S_PAT_WAIT_BELEG_2:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eRequestPATAmount, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_WAIT_AMOUNT_2);
							return true;

						case MessageType.E_PRINT_FINISHED:
							if ( (ret = ProcessHandler (HandlerType.eRequestPATAmount, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_WAIT_AMOUNT_2);
							return true;

					}
					break;

				// Same as S_PAT_WAIT_AMOUNT, except that a passing eTestAmount returns to
				// S_PAT_SHOW_AMOUNT. The loop through S_PAT_BAR, S_PAT_BAR_BELEG and
				// S_PAT_Q_RECHN_2 can therefore repeat until eTestAmount returns 2, or the flow
				// stops, times out, fails or turns into a card transaction.
				case StateType.S_PAT_WAIT_AMOUNT_2:
					switch (smevent)
					{
						case MessageType.EFT_DCA_PA_ACTOR_INFO:
							goto common;

						case MessageType.EFT_DCA_PA_TOTAL_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							if ( (ret = ProcessHandler (HandlerType.eTestAmount, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_SHOW_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_RECHNUNG_O);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_SHOW_AMOUNT);
								return true;
							}

						case MessageType.EFT_DCA_PA_ERROR_ACTOR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_ACTOR);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_REFNUM:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_GENERIC_ERROR:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
							if ( (ret = ProcessHandler (HandlerType.eSendDCResponse, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_REFNUM);
							return true;

						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_ERROR_TIMEOUT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				// Entered from S_PAT_SHOW_AMOUNT and from S_PAT_Q_SPLIT_ERROR. CORR restarts the
				// entry through eInitEdit without leaving the state.
				case StateType.S_PAT_Q_SPLIT:
					switch (smevent)
					{
						// eTestSplitBetragAndSave returning 2 rejects the entry to
						// S_PAT_Q_SPLIT_ERROR. A result of 1 or other positive values show the
						// split in S_PAT_SHOW_AMOUNT_SPLIT.
						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eTestSplitBetragAndSave, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm (StateType.S_PAT_SHOW_AMOUNT_SPLIT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm (StateType.S_PAT_Q_SPLIT_ERROR);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_PAT_SHOW_AMOUNT_SPLIT);
								return true;
							}

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_CORR_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eInitEdit, msg)) <= 0)
								return false;
							return true;
					}
					break;

				// Soft keys 1 and 4 go to S_PAT_BAR or S_PAT_KARTE. Unlike S_PAT_SHOW_AMOUNT, they
				// do not call eSetFullAmount; soft key 2 has no case here.
				case StateType.S_PAT_SHOW_AMOUNT_SPLIT:
					switch (smevent)
					{
						case MessageType.E_SK1_PRESSED:
							SetStateSm (StateType.S_PAT_BAR);
							return true;

						case MessageType.E_SK4_PRESSED:
							SetStateSm (StateType.S_PAT_KARTE);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				// All three exits call eAbortPATFlow but return to S_PAT_Q_SPLIT for a new entry,
				// not to S_PAT.
				case StateType.S_PAT_Q_SPLIT_ERROR:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_Q_SPLIT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_Q_SPLIT);
							return true;

						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT_Q_SPLIT);
							return true;
					}
					break;

				// Timer, stop and OK all abort the PAT flow and return to S_PAT.
				case StateType.S_PAT_RECHNUNG_O:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_STOP_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_OK_PRESSED:
							if ( (ret = ProcessHandler (HandlerType.eAbortPATFlow, msg)) <= 0)
								return false;
							SetStateSm (StateType.S_PAT);
							return true;

					}
					break;

				// The PAT error screens leave on timer, stop or OK to S_PAT without calling a
				// handler. Only the paths into S_PAT_ERROR_TIMEOUT call eAbortPATFlow beforehand.
				case StateType.S_PAT_ERROR_REFNUM:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_OK_PRESSED:
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				case StateType.S_PAT_ERROR_ACTOR:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_OK_PRESSED:
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;

				case StateType.S_PAT_ERROR_TIMEOUT:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_STOP_PRESSED:
							SetStateSm (StateType.S_PAT);
							return true;

						case MessageType.E_OK_PRESSED:
							SetStateSm (StateType.S_PAT);
							return true;
					}
					break;


				// S_PAYMIT_INIT keeps S_OPEN's card and transaction entries while a Paymit session
				// is pending. Timer and stop return to S_OPEN, a scan goes to S_PAYMIT_SCANNED,
				// and a Paymit request to S_PAYMIT_INIT_REQUESTED.
				case StateType.S_PAYMIT_INIT:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm(StateType.S_OPEN);
							return true;
						case MessageType.E_STOP_PRESSED:
							SetStateSm(StateType.S_OPEN);
							return true;
						// A repeated init is answered again and starts the display timeout timer,
						// without changing state. The first init, in S_OPEN, did not start that
						// timer.
						case MessageType.EFT_M_PAYMIT_INIT:

							if ((ret = ProcessHandler(HandlerType.ePaymitInitResponse, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg)) <= 0)
								return false;

							return true;
						case MessageType.E_SCAN_PRESSED:
							SetStateSm(StateType.S_PAYMIT_SCANNED);
							return true;
						case MessageType.EFT_M_PAYMIT_REQ:
							SetStateSm(StateType.S_PAYMIT_INIT_REQUESTED);
							return true;
						// The aborted reply is sent before returning to S_OPEN. If it fails, the
						// Paymit state is kept.
						case MessageType.EFT_M_PAYMIT_ABORT:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitAborted, msg)) <= 0)
								return false;

							SetStateSm(StateType.S_OPEN);
							return true;

						// A card abandons the pending Paymit session without a Paymit reply. It
						// uses S_OPEN's card steps and mapping, so eSendStatus returning 2 leads
						// to S_OPEN.
						case MessageType.E_CARD_INSERTED:
							if ((ret = ProcessHandler(HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}

						case MessageType.EFT_M_XACT_REQUEST:
							if ((ret = ProcessHandler(HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eEvalTransactionType, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_XACT_WAIT_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_XACT_REVERSAL);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm(StateType.S_XACT_DEBIT_PREAUTH);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_XACT_WAIT_CARD);
								return true;
							}

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							SetStateSm(StateType.S_INIT_XACT);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							if ((ret = ProcessHandler(HandlerType.eEvalTransactionType, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_XACT_LOAD_MAN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_XACT_REVERSAL);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_XACT_LOAD_MAN);
								return true;
							}

						// Everything else, including open requests, goes to the common block. A
						// close request therefore returns false here instead of starting
						// S_CLOSING.
						default:
							goto common;
					}

				// Every exit here first sends eSendPaymitOpen. A scan moves to S_PAYMIT_SCANNED,
				// E_TIMER falls back to S_PAYMIT_INIT, a card leaves for the card path, and stop
				// returns to S_OPEN. Other events break to the common block.
				case StateType.S_PAYMIT_INIT_REQUESTED:
					switch (smevent)
					{
						case MessageType.E_SCAN_PRESSED:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitOpen, msg)) <= 0)
								return false;
							SetStateSm(StateType.S_PAYMIT_SCANNED);
							return true;

						case MessageType.E_TIMER:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitOpen, msg)) <= 0)
								return false;
							SetStateSm(StateType.S_PAYMIT_INIT);
							return true;



						case MessageType.E_CARD_INSERTED:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitOpen, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}
						case MessageType.E_STOP_PRESSED:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitOpen, msg)) <= 0)
								return false;
							SetStateSm(StateType.S_OPEN);
							return true;
					}
					break;

				// S_PAYMIT_SCANNED has the same cases as S_PAYMIT_INIT, except that a scan is no
				// longer accepted. A Paymit request leads to S_PAYMIT_SCANNED_REQUESTED.
				case StateType.S_PAYMIT_SCANNED:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							SetStateSm(StateType.S_OPEN);
							return true;
						case MessageType.E_STOP_PRESSED:
							SetStateSm(StateType.S_OPEN);
							return true;
						case MessageType.EFT_M_PAYMIT_INIT:

							if ((ret = ProcessHandler(HandlerType.ePaymitInitResponse, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eStartDispTimeoutTimer, msg)) <= 0)
								return false;

							return true;

						case MessageType.E_CARD_INSERTED:
							if ((ret = ProcessHandler(HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}

						// A Paymit request after the scan moves to S_PAYMIT_SCANNED_REQUESTED,
						// whose E_TIMER enters the payment flow.
						case MessageType.EFT_M_PAYMIT_REQ:
							SetStateSm(StateType.S_PAYMIT_SCANNED_REQUESTED);
							return true;
						case MessageType.EFT_M_PAYMIT_ABORT:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitAborted, msg)) <= 0)
								return false;
							SetStateSm(StateType.S_OPEN);
							return true;

						case MessageType.EFT_M_XACT_REQUEST:
							if ((ret = ProcessHandler(HandlerType.eSetCardState, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eEvalTransactionType, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_XACT_WAIT_CARD);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_XACT_REVERSAL);
								return true;
							}
							else if (ret == 3)
							{
								SetStateSm(StateType.S_XACT_DEBIT_PREAUTH);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_XACT_WAIT_CARD);
								return true;
							}

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							SetStateSm(StateType.S_INIT_XACT);
							return true;

						case MessageType.EFT_M_XACT_MAN_REQUEST:
							if ((ret = ProcessHandler(HandlerType.eEvalTransactionType, msg)) <= 0)
								return false;
							if (ret == 1)
							{
								SetStateSm(StateType.S_XACT_LOAD_MAN);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_XACT_REVERSAL);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_XACT_LOAD_MAN);
								return true;
							}

						default:
							goto common;
					}

				// On E_TIMER the scanned Paymit entry is inserted, displayed and reported, and the
				// result is sent with eSendPaymitResult. The machine then waits for an amount, as
				// with a card.
				case StateType.S_PAYMIT_SCANNED_REQUESTED:
					switch (smevent)
					{
						case MessageType.E_TIMER:
							if ((ret = ProcessHandler(HandlerType.eInsertPaymitCard, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eSendPaymitResult, msg)) <= 0)
								return false;
							SetStateSm(StateType.S_WAIT_AMOUNT);
							return true;

						// A real card arriving now first refuses the Paymit request with
						// eSendPaymitNotAccepted. It then takes the usual card steps, with 2
						// leading to S_OPEN and other positive values to S_WAIT_AMOUNT.
						case MessageType.E_CARD_INSERTED:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitNotAccepted, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eDisplayCard, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eCardInserted, msg)) <= 0)
								return false;
							if ((ret = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
								return false;

							if (ret == 1)
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}
							else if (ret == 2)
							{
								SetStateSm(StateType.S_OPEN);
								return true;
							}
							else
							{
								SetStateSm(StateType.S_WAIT_AMOUNT);
								return true;
							}

						case MessageType.E_STOP_PRESSED:
							if ((ret = ProcessHandler(HandlerType.eSendPaymitNotAccepted, msg)) <= 0)
								return false;
							SetStateSm(StateType.S_OPEN);
							return true;
					}
					break;

			}

			// Reached by goto common, by a state's break, or when the state has no case at all.
			// Only EFT_M_OPEN_REQUEST changes state here. The block calls the underlying methods
			// directly rather than through ProcessHandler.
			common:

			switch (smevent)
			{
				// Outside a state that handles them, card events only update the status and
				// display. E_CARD_EJECTED and the reader events refresh the display alone.
				case MessageType.E_CARD_INSERTED:
					if ( (ret = SendStatus (msg)) <= 0)
						return false;
					if ( (ret = DisplayCard (msg)) <= 0)
						return false;
					return true;

				case MessageType.E_CARD_EJECTED:
					if ( (ret = DisplayCard (msg)) <= 0)
						return false;
					return true;

				case MessageType.E_CARD_NOT_REMOVED:
					if ( (ret = SendStatus (msg)) <= 0)
						return false;
					if ( (ret = DisplayCard (msg)) <= 0)
						return false;
					return true;

				case MessageType.E_CARD_REMOVED:
					if ( (ret = SendStatus (msg)) <= 0)
						return false;
					if ( (ret = DisplayCard (msg)) <= 0)
						return false;
					return true;

				case MessageType.E_READER_OPENED:
					if ( (ret = DisplayCard (msg)) <= 0)
						return false;
					return true;

				case MessageType.E_READER_CLOSED:
					if ( (ret = DisplayCard (msg)) <= 0)
						return false;
					return true;

				// An open request is honoured in any state that has no case of its own for it,
				// including the middle of a PAT flow or a payment.
				case MessageType.EFT_M_OPEN_REQUEST:
					SetStateSm (StateType.S_OPENING);
					return true;

				// Balance requests are still processed here, but S_BALANCE is not entered; the
				// result only needs to be positive.
				case MessageType.EFT_M_BALANCE_REQUEST:
					if ( (ret = ProcessBalanceReq (msg)) <= 0)
						return false;
					return true;

				// Transaction requests in a state without its own case get SendXactNotAllowed, for
				// example a request arriving in S_CLOSED or S_TIP.
				case MessageType.EFT_M_XACT_REQUEST:
					if ( (ret = SendXactNotAllowed (msg)) <= 0)
						return false;
					return true;

				// A commit outside the commit-waiting states, for example in S_OPEN, is refused
				// with SendCommitNotAllowed.
				case MessageType.EFT_M_COMMIT:
					if ( (ret = SendCommitNotAllowed (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_M_COMMIT_RESPONSE:
					if ( (ret = SendCommitResponse (msg)) <= 0)
						return false;
					return true;

				// Print requests and the print timer share ProcessPrintTextAndSendResponse, so
				// printing works the same in every state and never changes state.
				case MessageType.EFT_M_PRINT_REQUEST:
					{
						if ( (ret = ProcessPrintTextAndSendResponse (msg)) <= 0)
							return false;
						return true;
					}

				case MessageType.E_PRINT_TIMER:
					{
						if ( (ret = ProcessPrintTextAndSendResponse (msg)) <= 0)
							return false;

						return true;
					}

				// E_PRINT_FINISHED is accepted with no action here. The PAT receipt waits handle
				// it themselves.
				case MessageType.E_PRINT_FINISHED:
					return true;

				// Outside S_CLOSED, terminal-control commands are acknowledged with SendDCResponse
				// but start no work; only S_CLOSED moves to the terminal-control states.
				case MessageType.EFT_DCA_TC_INITIALIZE:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_TC_CONFIGURE:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_TC_CONFIGINIT:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_TC_DOWNLOAD:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;


				// Retract and reposition are refused as not supported. Shutter and eject commands,
				// in states that do not handle them, get an error response.
				case MessageType.EFT_DCA_CR_CARD_RETRACT:
					if ( (ret = SendDCResponseNotSupported (msg)) <= 0)
						return false;

					return true;

				case MessageType.EFT_DCA_CR_CARD_REPOSITION:
					if ( (ret = SendDCResponseNotSupported (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_CR_SHUTTER_OPEN:
					if ( (ret = SendDCResponseError (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_CR_SHUTTER_CLOSE:
					if ( (ret = SendDCResponseError (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_CR_CARD_EJECT:
					if ( (ret = SendDCResponseError (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_TU_SERVICE_MENU:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;


				// A total amount outside the PAT amount waits is still answered and passed to
				// TestAmount, whose result is only checked for failure.
				case MessageType.EFT_DCA_PA_TOTAL_AMOUNT:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					if ( (ret = TestAmount (msg)) <= 0)
						return false;
					return true;

				// PA errors, actor info and general OK outside the PAT states are only
				// acknowledged; the PAT flow is not entered.
				case MessageType.EFT_DCA_PA_ERROR_ACTOR:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_PA_ERROR_REFNUM:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_PA_GENERIC_ERROR:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_PA_ERROR_AMOUNT:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_FF_SUBMISSION:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_PA_GENERAL_OK:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				case MessageType.EFT_DCA_PA_ACTOR_INFO:
					if ( (ret = SendDCResponse (msg)) <= 0)
						return false;
					return true;

				//Handle Paymit
				case MessageType.EFT_M_PAYMIT_INIT:
					// Paymit messages outside the Paymit states are refused. Init and abort get
					// SendPaymitNotAllowed, and a request gets SendPaymitNotAccepted.
					// S_WAIT_AMOUNT answers requests itself with eSendPaymitOther.
					if ((ret = SendPaymitNotAllowed(msg)) <= 0)
						return false;
					return true;
				case MessageType.EFT_M_PAYMIT_REQ:
					if ((ret = SendPaymitNotAccepted(msg)) <= 0)
						return false;
					return true;
				case MessageType.EFT_M_PAYMIT_ABORT:
					if ((ret = SendPaymitNotAllowed(msg)) <= 0)
						return false;
					return true;
				//Ende Paymit Handling

				default:
					// Events with no case anywhere return false and leave the state as it is.
					// EFT_M_CLOSE_REQUEST outside the open, closed, end and aborted states is one
					// such event.
					return false;
			}
		}
	}
}
