/*
 * Drives the terminal side of a point-of-sale link as a state machine. EvalReceivedMsg parses
 * incoming protocol frames, answers status and feature queries directly, and turns commands into
 * internal events sent back through Globals.mh. Those events reach OnEvent, which resets the trace
 * and calls OnEventSm. OnEventSm picks a handler from the current state and event, runs it through
 * ProcessHandler, and makes handler-driven transitions with SetStateSm only after a positive code.
 * Commands are forwarded to Globals.eftdrv, and response events such as EFT_M_XACT_RESPONSE are
 * turned into replies built on the shared galtedexMessage and sent over Globals.galtedexPort. The
 * running command's group, function and sequence number are kept in fields so that late replies
 * are addressed to the original request.
 */
using System;
using TorteTia;
namespace TRMSimulator
{
	/// <summary>
	/// Every event arrives through OnEvent, and handlers share their data through instance fields
	/// rather than arguments: state, parser, running command numbers and PosIds.
	/// </summary>
	public class GalteDexDriver:MessageTarget
	{
		/// <summary>
		/// Debug level passed to DebugPrint.Print when OnEvent writes the accumulated state-machine
		/// trace.
		/// </summary>
		protected int debugSM = 14;
		/// <summary>
		/// Selects which action method ProcessHandler runs; the numeric values only serve as switch
		/// labels, and a value without a case there, such as Invalid_Handler, makes ProcessHandler
		/// log "(unknown)" and return 0.
		/// </summary>
		private enum HandlerType
		{
			eEvalReceivedMsg=0,
			eSendStatus=1,
			eStatusReply=2,
			eCancelRejected=3,
			eSendCommitRejected=4,
			eEvalConnectionMode=5,
			eLogin=6,
			eLogout=7,
			eLoggedOutReply=8,
			eStartCommand=9,
			eSendXactRejected=10,
			eBuildReceipt=11,
			eActivateResponse=12,
			eDectivateResponse=13,
			eBalanceRecord=14,
			eDCResponse=15,
			eSendXactResponse=16,
			eSendInitTransReply=17,
			eStartTimer=18,
			eIfCommit=19,
			eStopTimer=20,
			eCommitTrx=21,
			eSendCommitResponse=22,
			eAbortTrx=23,
			Invalid_Handler=24
		}
		/// <summary>
		/// Trace text for the current event, cleared by OnEvent and appended to by OnEventSm,
		/// ProcessHandler and SetStateSm; smLogBuf only holds the latest fragment before it is
		/// appended.
		/// </summary>
		protected string smLog;
		protected string smLogBuf;
		/// <summary>
		/// Set to 0 by SetStateSm whenever a transition's entry actions end with a positive code.
		/// </summary>
		protected int smIdleLogFlag;

		/// <summary>
		/// Message handed to the StopTimer, StartTimer and IfCommit handlers on state exit and
		/// entry, since SetStateSm receives no event message of its own.
		/// </summary>
		protected Message msg0;

		/// <summary>
		/// States of the session; StateName turns each into text for the trace, and INVALID_STATE
		/// shows as "(unknown)".
		/// </summary>
		public enum StateType
		{
			S_START=0, S_TCP_CLOSED, S_LOGGEDOUT, S_IDLE, S_COMMAND_RUNNING, 
			S_XACT_RUNNING, S_INITXACT_RUNNING, S_XACT_COMMIT, S_XACT_CANCELLED, INVALID_STATE
		}
		/// <summary>
		/// Starts as S_START, the enum's zero value, and is written only in SetStateSm, so the exit
		/// and entry actions of S_XACT_COMMIT run on every real change.
		/// </summary>
		protected StateType state;

		/// <summary>
		/// Compared with the protocol tag of each received frame to decide whether a new parser
		/// object has to be created.
		/// </summary>
		private GalteDexMessage.ProtocolTypes protocolType;
		/// <summary>
		/// Parser for the last received frame and builder for every outgoing reply. Handlers that
		/// answer with readSequenceNumber or readFunction therefore answer the most recently read
		/// frame, and SendTerminalStatus sends nothing while it is still null.
		/// </summary>
		private GalteDexMessage galtedexMessage;
		/// <summary>
		/// Group and function of the request that a later reply belongs to. EvalReceivedMsg
		/// overwrites them after every frame except Cancel and KeepAlive, and SendXactResponse and
		/// SendXactRejected echo them.
		/// </summary>
		private GalteDexEnums.FunctionGroup runningCommandReadFunctionGroup = GalteDexEnums.FunctionGroup.Unknown;
		/// <summary>
		/// Sequence number of the command in progress. StartCommand takes it for every forwarded
		/// command except abort, and CommitTrx takes it for commit and rollback, so replies sent
		/// after other frames were read still carry the request's number.
		/// </summary>
		private int runningCommandMsgSeqNr;
		private int runningCommandReadFunction;

		/// <summary>
		/// EFT process state machine
		/// </summary>
		public bool OnEventSm(MessageType smevent, Message msg)
		{
			// Returns true only when the event matched a case for the current state, or the
			// state-independent fallback below, and every handler it ran returned a positive code;
			// a failing handler leaves the state unchanged.
			int rc;
			// Raw frames skip the state switch: EvalReceivedMsg parses them in any state and emits
			// the internal event that later drives the transitions below.
			if(smevent == MessageType.E_MSG_RECEIVED)
			{
				if((rc = EvalReceivedMsg(msg)) <= 0)
				{
					return false;
				}
				return true;
			}

			// Starts the trace line, e.g. "event <name>: S_IDLE -> ", to which handler results
			// such as " StartCommand(1)" and the target state are appended.
			smLogBuf = String.Format("event {0}: {1} -> ", Message.Name(smevent), StateName(state));
			smLog += smLogBuf;

			switch (state)
			{
				case StateType.S_START:
					switch(smevent)
					{
						case MessageType.E_START:
							// EvalConnectionMode returns 1 for client mode and 2 for server mode.
							// Client mode waits in S_TCP_CLOSED for E_SOCKET_OPEN, server mode
							// goes straight to S_LOGGEDOUT, and any other positive code is treated
							// like client mode.
							if((rc = ProcessHandler(HandlerType.eEvalConnectionMode, msg)) <= 0)
							{
								return false;
							}
							if(rc == 1)
							{
								SetStateSm (StateType.S_TCP_CLOSED);
							}
							else if(rc == 2)
							{
								SetStateSm (StateType.S_LOGGEDOUT);
							}
							else
							{
								SetStateSm (StateType.S_TCP_CLOSED);
							}
							return true;
						
						default:
							break;
					}
					break;
				
				case StateType.S_TCP_CLOSED:
					switch(smevent)
					{
						case MessageType.E_SOCKET_OPEN:
							// Opening the socket does not log in; the peer still has to send a
							// Login frame.
							SetStateSm (StateType.S_LOGGEDOUT);
							return true;
						
						default:
							break;
					}
					break;
				
				case StateType.S_LOGGEDOUT:
					switch(smevent)
					{
						// Login from S_LOGGEDOUT always passes Login's PosId check, because that
						// check applies only in S_IDLE.
						case MessageType.EFT_M_LOGIN_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLogin, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						// A logout while logged out is acknowledged but changes nothing.
						case MessageType.EFT_M_LOGOUT_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLogout, msg)) <= 0)
							{
								return false;
							}
							return true;
						// Status queries get a full terminal status even while logged out.
						case MessageType.EFT_M_QUERY_STATUS:
							if((rc = ProcessHandler(HandlerType.eStatusReply, msg)) <= 0)
							{
								return false;
							}
							return true;
						// Every command that needs a session is refused here with a terminal-state
						// error by LoggedOutReply, and the state stays S_LOGGEDOUT.
						case MessageType.EFT_M_OPEN_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLoggedOutReply, msg)) <= 0)
							{
								return false;
							}
							return true;
						case MessageType.EFT_M_CLOSE_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLoggedOutReply, msg)) <= 0)
							{
								return false;
							}
							return true;
						case MessageType.EFT_M_XACT_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLoggedOutReply, msg)) <= 0)
							{
								return false;
							}
							return true;
						case MessageType.EFT_M_BALANCE_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLoggedOutReply, msg)) <= 0)
							{
								return false;
							}
							return true;
						case MessageType.EFT_DCA_FF_SUBMISSION:
							if((rc = ProcessHandler(HandlerType.eLoggedOutReply, msg)) <= 0)
							{
								return false;
							}
							return true;
						default:
							break;
					}
					break;
					
				case StateType.S_IDLE:
					switch(smevent)
					{
						// A repeated socket-open event in S_IDLE is consumed here; otherwise it
						// would reach the fallback, which returns false.
						case MessageType.E_SOCKET_OPEN:
							return true;
						
						// A second login keeps S_IDLE; Login refuses it and returns 0 when the new
						// PosId differs from the active one.
						case MessageType.EFT_M_LOGIN_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLogin, msg)) <= 0)
							{
								return false;
							}
							return true;

						case MessageType.EFT_M_LOGOUT_REQUEST:
							if((rc = ProcessHandler(HandlerType.eLogout, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_LOGGEDOUT);
							return true;
						
						// StartCommand forwards each command, and the target state records which
						// reply is awaited. Open, close, balance and the DCA submission wait in
						// S_COMMAND_RUNNING, a transaction in S_XACT_RUNNING and an init
						// transaction in S_INITXACT_RUNNING.
						case MessageType.EFT_M_OPEN_REQUEST:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							SetStateSm(StateType.S_COMMAND_RUNNING);
							return true;
						
						case MessageType.EFT_M_CLOSE_REQUEST:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							SetStateSm(StateType.S_COMMAND_RUNNING);
							return true;
						
						case MessageType.EFT_M_XACT_REQUEST:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_XACT_RUNNING);
							return true;

						case MessageType.EFT_M_INIT_XACT_REQUEST:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_INITXACT_RUNNING);
							return true;
						
						case MessageType.EFT_M_BALANCE_REQUEST:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							SetStateSm(StateType.S_COMMAND_RUNNING);
							return true;
						
						case MessageType.EFT_DCA_FF_SUBMISSION:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							SetStateSm(StateType.S_COMMAND_RUNNING);
							return true;
						
						// An abort while idle is still forwarded and acknowledged with
						// CancelAccepted, but the state stays S_IDLE because nothing is running.
						case MessageType.EFT_M_ABORT:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							CancelAccepted(msg);
							return true;
						// An error reported while idle is passed on as a rejection of the last
						// recorded command, without changing state.
						case MessageType.EFT_M_XACT_ERROR:
							if((rc = ProcessHandler(HandlerType.eSendXactRejected, msg)) <= 0)
							{
								return false;
							}
							return true;

						default:
							break;
					}
					break;
				
				case StateType.S_COMMAND_RUNNING:
					switch(smevent)
					{
						// BuildReceipt must run first, because ActivateResponse and
						// DectivateResponse copy ReceiptGenerator.receipt into the reply.
						case MessageType.EFT_M_OPEN_RESPONSE:
							if((rc = ProcessHandler(HandlerType.eBuildReceipt, msg)) <= 0)
							{
								return false;
							}
							if((rc = ProcessHandler(HandlerType.eActivateResponse, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						case MessageType.EFT_M_CLOSE_RESPONSE:
							if((rc = ProcessHandler(HandlerType.eBuildReceipt, msg)) <= 0)
							{
								return false;
							}
							if((rc = ProcessHandler(HandlerType.eDectivateResponse, msg)) <= 0)
							{
								return false;
							}
							SetStateSm(StateType.S_IDLE);
							return true;
						
						// BalanceRecord returns 1 after requesting the next partial balance, so
						// the command keeps running, and 2 after sending the final reply. A reply
						// type it does not know returns 0 and leaves the state as it is.
						case MessageType.EFT_M_BALANCE_RECORD:
							if((rc = ProcessHandler(HandlerType.eBalanceRecord, msg)) <= 0)
							{
								return false;
							}
							if(rc == 1)
							{
								SetStateSm (StateType.S_COMMAND_RUNNING);
								return true;
							}
							else if(rc == 2)
							{
								SetStateSm (StateType.S_IDLE);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_COMMAND_RUNNING);
								return true;
							}
						
						// DCResponse sends nothing; its 1 only ends the command.
						case MessageType.EFT_M_DC_RESP:
							if((rc = ProcessHandler(HandlerType.eDCResponse, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						default:
							break;
					}
					break;
				
				case StateType.S_XACT_RUNNING:
					switch(smevent)
					{
						// Aborting a running transaction forwards the abort, acknowledges the
						// cancel at once, and waits in S_XACT_CANCELLED for the error report that
						// closes the transaction.
						case MessageType.EFT_M_ABORT:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							CancelAccepted(msg);
							SetStateSm(StateType.S_XACT_CANCELLED);
							return true;
						
						// The rejection goes out first, then an unsolicited terminal status, both
						// before the return to S_IDLE.
						case MessageType.EFT_M_XACT_ERROR:
							if((rc = ProcessHandler(HandlerType.eSendXactRejected, msg)) <= 0)
							{
								return false;
							}
							if((rc = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						// After the approved reply is sent, S_XACT_COMMIT is entered. Its entry
						// actions in SetStateSm start the timer and, when no commit is required,
						// trigger the commit automatically.
						case MessageType.EFT_M_XACT_RESPONSE:
							if((rc = ProcessHandler(HandlerType.eBuildReceipt, msg)) <= 0)
							{
								return false;
							}
							if((rc = ProcessHandler(HandlerType.eSendXactResponse, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_XACT_COMMIT);
							return true;
						
						default:
							break;
					}
					break;
				
				case StateType.S_INITXACT_RUNNING:
					switch(smevent)
					{
						// EFT_M_SEND_STATUS sends the terminal status and then tries the init
						// reply. SendInitTransReply sends that reply only when card processing is
						// waiting to proceed; otherwise it returns 0 and the state stays
						// S_INITXACT_RUNNING.
						case MessageType.EFT_M_SEND_STATUS:
							if((rc = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
							{
								return false;
							}
							if((rc = ProcessHandler(HandlerType.eSendInitTransReply, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						// EFT_M_SEND_STATUS2 ends the init transaction with a user-aborted error
						// reply.
						case MessageType.EFT_M_SEND_STATUS2:
							if((rc = ProcessHandler(HandlerType.eSendInitTransReply, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						case MessageType.EFT_M_ABORT:
							if((rc = ProcessHandler(HandlerType.eStartCommand, msg)) <= 0)
							{
								return false;
							}
							CancelAccepted(msg);
							SetStateSm(StateType.S_XACT_CANCELLED);
							return true;
						
						// An error ends the init transaction through SendInitTransReply, whose
						// last branch answers with an invalid-request code.
						case MessageType.EFT_M_XACT_ERROR:
							if((rc = ProcessHandler(HandlerType.eSendInitTransReply, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						default:
							break;
					}
					break;
				
				case StateType.S_XACT_COMMIT:
					switch(smevent)
					{
						// CommitTrx returns 1 for a commit, keeping S_XACT_COMMIT until the commit
						// response arrives, and 2 for a rollback, which it has already answered.
						// SetStateSm ignores a change to the current state, so the codes that keep
						// S_XACT_COMMIT do not restart the timer.
						case MessageType.EFT_M_COMMIT:
							if((rc = ProcessHandler(HandlerType.eCommitTrx, msg)) <= 0)
							{
								return false;
							}
							if(rc == 1)
							{
								SetStateSm (StateType.S_XACT_COMMIT);
								return true;
							}
							else if(rc == 2)
							{
								SetStateSm (StateType.S_IDLE);
								return true;
							}
							else if(rc ==3)
							{
								SetStateSm(StateType.S_XACT_COMMIT);
								return true;
							}
							else
							{
								SetStateSm (StateType.S_XACT_COMMIT);
								return true;
							}

						// The break sends the abort on to the fallback, where CancelRejected
						// refuses it, so a pending commit cannot be cancelled this way.
						case MessageType.EFT_M_ABORT:
							break;
							
						case MessageType.EFT_M_COMMIT_RESPONSE:
							if((rc = ProcessHandler(HandlerType.eSendCommitResponse, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						case MessageType.EFT_M_XACT_ERROR:
							if((rc = ProcessHandler(HandlerType.eSendXactRejected, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						// The timer started on entry expired before a commit response arrived.
						// AbortTrx asks the driver to abort, and leaving the state also clears the
						// timer.
						case MessageType.E_TIMER:
							if((rc = ProcessHandler(HandlerType.eAbortTrx, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						default:
							break;
					}
					break;
				
				case StateType.S_XACT_CANCELLED:
					switch(smevent)
					{
						// In S_XACT_CANCELLED only the error report is expected; it is forwarded
						// as a rejection of the original transaction and closes it.
						case MessageType.EFT_M_XACT_ERROR:
							if((rc = ProcessHandler(HandlerType.eSendXactRejected, msg)) <= 0)
							{
								return false;
							}
							SetStateSm (StateType.S_IDLE);
							return true;
						
						default:
							break;
					}
					break;
				
				default:
					break;
			}

			// Fallback for events no state case consumed. The handlers here are called directly,
			// not through ProcessHandler, so their results do not appear in the trace.
			switch(smevent)
			{
				case MessageType.EFT_M_SEND_STATUS:
					if((rc = SendStatus(msg)) <= 0)
					{
						return false;
					}
					return true;

				case MessageType.EFT_M_QUERY_STATUS:
					if((rc = StatusReply(msg)) <= 0)
					{
						return false;
					}
					return true;
				
				// An abort that reaches this point, for example in S_COMMAND_RUNNING or
				// S_XACT_COMMIT, is refused; a commit that reaches it, for example in S_IDLE, is
				// refused too.
				case MessageType.EFT_M_ABORT:
					if((rc = CancelRejected(msg)) <= 0)
					{
						return false;
					}
					return true;
				
				case MessageType.EFT_M_COMMIT:
					if((rc = SendCommitRejected(msg)) <= 0)
					{
						return false;
					}
					return true;
				
				// Closing the socket returns any state to S_TCP_CLOSED without a reply; leaving
				// S_XACT_COMMIT this way still clears the timer.
				case MessageType.E_SOCKET_CLOSED:
					SetStateSm( StateType.S_TCP_CLOSED );
					return true;

				// Any other event, in a state without a case for it, is reported as not handled.
				default:
					return false;		
			}
		}
		
		/// <summary>
		/// Feeds the trace and GetStateName; values without a case, including INVALID_STATE, give
		/// "(unknown)".
		/// </summary>
		public static string StateName( StateType s )
		{
			switch(s)
			{
				case StateType.S_START:
					return "S_START";
				case StateType.S_TCP_CLOSED:
					return "S_TCP_CLOSED";
				case StateType.S_LOGGEDOUT:
					return "S_LOGGEDOUT";
				case StateType.S_IDLE:
					return "S_IDLE";
				case StateType.S_COMMAND_RUNNING:
					return "S_COMMAND_RUNNING";
				case StateType.S_XACT_RUNNING:
					return "S_XACT_RUNNING";
				case StateType.S_INITXACT_RUNNING:
					return "S_INITXACT_RUNNING";
				case StateType.S_XACT_COMMIT:
					return "S_XACT_COMMIT";
				case StateType.S_XACT_CANCELLED:
					return "S_XACT_CANCELLED";
				default:
					return "(unknown)";
			}
		}

		/// <summary>
		/// Runs one action method and appends its name and return code to the trace, e.g. "
		/// Login(0)" for a refused login. The code is returned unchanged, so callers can both test
		/// it for failure and branch on its value.
		/// </summary>
		private int ProcessHandler(HandlerType s, Message msg)
		{
			string name;
			int rc;
			switch(s)
			{
				case HandlerType.eEvalReceivedMsg:
					name = "EvalReceivedMsg";
					rc = EvalReceivedMsg(msg);
					break;
				case HandlerType.eSendStatus:
					name = "SendStatus";
					rc = SendStatus(msg);
					break;
				case HandlerType.eStatusReply:
					name = "StatusReply";
					rc = StatusReply(msg);
					break;
				case HandlerType.eCancelRejected:
					name = "CancelRejected";
					rc = CancelRejected(msg);
					break;
				case HandlerType.eSendCommitRejected:
					name = "SendCommitRejected";
					rc = SendCommitRejected(msg);
					break;
				case HandlerType.eEvalConnectionMode:
					name = "EvalConnectionMode";
					rc = EvalConnectionMode(msg);
					break;
				case HandlerType.eLogin:
					name = "Login";
					rc = Login(msg);
					break;
				case HandlerType.eLogout:
					name = "Logout";
					rc = Logout(msg);
					break;
				case HandlerType.eLoggedOutReply:
					name = "LoggedOutReply";
					rc = LoggedOutReply(msg);
					break;
				case HandlerType.eStartCommand:
					name = "StartCommand";
					rc = StartCommand(msg);
					break;
				case HandlerType.eSendXactRejected:
					name = "SendXactRejected";
					rc = SendXactRejected(msg);
					break;
				case HandlerType.eBuildReceipt:
					name = "BuildReceipt";
					rc = BuildReceipt(msg);
					break;
				case HandlerType.eActivateResponse:
					name = "ActivateResponse";
					rc = ActivateResponse(msg);
					break;
				case HandlerType.eDectivateResponse:
					name = "DectivateResponse";
					rc = DectivateResponse(msg);
					break;
				case HandlerType.eBalanceRecord:
					name = "BalanceRecord";
					rc = BalanceRecord(msg);
					break;
				case HandlerType.eDCResponse:
					name = "DCResponse";
					rc = DCResponse(msg);
					break;
				case HandlerType.eSendXactResponse:
					name = "SendXactResponse";
					rc = SendXactResponse(msg);
					break;
				case HandlerType.eSendInitTransReply:
					name = "SendInitTransReply";
					rc = SendInitTransReply(msg);
					break;
				case HandlerType.eStartTimer:
					name = "StartTimer";
					rc = StartTimer(msg);
					break;
				case HandlerType.eIfCommit:
					name = "IfCommit";
					rc = IfCommit(msg);
					break;
				case HandlerType.eStopTimer:
					name = "StopTimer";
					rc = StopTimer(msg);
					break;
				case HandlerType.eCommitTrx:
					name = "CommitTrx";
					rc = CommitTrx(msg);
					break;
				case HandlerType.eSendCommitResponse:
					name = "SendCommitResponse";
					rc = SendCommitResponse(msg);
					break;
				case HandlerType.eAbortTrx:
					name = "AbortTrx";
					rc = AbortTrx(msg);
					break;
				default:
					name = "(unknown)";
					rc = 0;
					break;
			}
			smLogBuf = String.Format(" {0}({1})", name, rc);
			smLog += smLogBuf;
			return rc;
		}

		/// <summary>
		/// Changes state and runs the exit and entry actions. A call with the current state returns
		/// at once, so no trace entry is written and no timer is touched.
		/// </summary>
		private void SetStateSm( StateType s)
		{
			if(state == s)
			{
				return;
			}
			smLogBuf = String.Format(" -> {0} ", StateName(s));
			smLog += smLogBuf;
			
			int rc;
			// Exit action: leaving S_XACT_COMMIT clears the commit timer before the new state is
			// stored.
			switch(state)
			{
				case StateType.S_XACT_COMMIT:
					rc = ProcessHandler(HandlerType.eStopTimer,msg0);
					break;
				default:
					break;
			}		

			state = s;
			// rc starts at 1 so that states without entry actions still reset smIdleLogFlag below.
			rc = 1;
			switch(s)
			{
				// Entering S_XACT_COMMIT arms the 20000 E_TIMER and then lets IfCommit send an
				// automatic commit; rc keeps only IfCommit's result.
				case StateType.S_XACT_COMMIT:
					rc = ProcessHandler(HandlerType.eStartTimer,msg0);
					rc = ProcessHandler(HandlerType.eIfCommit, msg0);
					break;
				default:
					break;
			}		
			
			if(rc > 0)
			{
				smIdleLogFlag = 0;
			}
		}

		/// <summary>
		/// Function called by MessageDistributor to drive '.state'
		/// </summary>
		public bool OnEvent(Message msg)
		{
			// Entry point for every message. It resets the trace, runs the state machine, and on
			// an exception logs it at level 1 and returns false.
			bool rc = false;

			smLog = "";
			try
			{
				rc = OnEventSm(msg.type, msg);
			}
			catch(Exception ex)
			{
				DebugPrint.Print(1, "OnEventSm: {0}", ex.ToString());
			}

			// The trace is printed only when something was appended to it.
			if (smLog.Length > 1)
				DebugPrint.Print(debugSM, smLog);

			return(rc);
		}
		/// <summary>
		/// Return the name of the class
		/// </summary>
		public string GetClassName()
		{
			return "GalteDexDriver";
		}
		/// <summary>
		/// Return the current state of the class
		/// </summary>
		public string GetStateName()
		{
			return StateName(state);
		}
		
		/// <summary>
		/// Maps an internal exception code to the code sent to the POS. 0 stays 0, protocol modes
		/// below 2 pass the internal value unchanged, and higher modes translate it through the
		/// exception-code table.
		/// </summary>
		private int ConvertExp(int error)
		{
			if(error == 0)
				return 0;

			if (EFTSettings.ProtocolMode < 2)
				return error;

			return SIXeftException.getGalteDex2CodeFromException((SIXeftException.ExceptionCodes) error);
		}
		protected int EvalConnectionMode(Message msg)
		{
			if(EFTSettings.ConnectionMode > 0)
			{
				//client mode
				return 1;
			}
			//server mode
			return 2;
		}

		private string actualPosId = "";
		private string loginPosId = "";

		#region EftDriverSm processing

		/// <summary>
		/// Parses one received frame and acts on its group and function. Status requests and
		/// unknown functions are answered here directly. Commands and session requests first store
		/// their request data in the shared EFTmsgValues and EFTState, then become internal events
		/// sent to this object through Globals.mh. Whenever it completes it returns 1, so OnEventSm
		/// treats every parsed frame as handled.
		/// </summary>
		protected int EvalReceivedMsg(Message msg)
		{
			bool finish = false, keepAlive = false;
			// The parser is recreated only when the frame's protocol tag differs from
			// protocolType; a tag other than XML or TLV keeps the current parser.
			if (protocolType != ((GalteDexMessage.GalteDexMsgData) msg.data).prot)
			{
				switch (((GalteDexMessage.GalteDexMsgData) msg.data).prot)
				{
					case GalteDexMessage.ProtocolTypes.protGalteDexXML:
						galtedexMessage = new GalteDexXMLMessage();
						break;

					case GalteDexMessage.ProtocolTypes.protGalteDexTLV:
						galtedexMessage = new GalteDexTLVMessage();
						break;
				}
			}
			// ReadMessage fills readFunctionGroup, readFunction and readSequenceNumber, which
			// every later reply and handler relies on.
			galtedexMessage.ReadMessage(((GalteDexMessage.GalteDexMsgData) msg.data));
			switch (galtedexMessage.readFunctionGroup)
			{
			case GalteDexEnums.FunctionGroup.FinTransaction:
				// Commit and rollback carry no transaction request. Every other financial function
				// has its amount, reference and DCC flag copied into the shared values before the
				// second switch dispatches it.
				switch((GalteDexEnums.FinTransactionFunctions) galtedexMessage.readFunction)
				{
					case GalteDexEnums.FinTransactionFunctions.Commit:
					case GalteDexEnums.FinTransactionFunctions.Rollback:
						break;
					default:
						GalteDexTransactionRequest req = new GalteDexTransactionRequest(galtedexMessage);
						if (req.Amount != null)
						{
							EFTmsgValues.reqAmount = req.Amount.Value;
							EFTmsgValues.amountCurrency = req.Amount.Currency;
						}
						else
						{
							// Without an amount, the requested amount becomes 0 and the currency
							// from the previous request is left as it was.
							EFTmsgValues.reqAmount = 0;
						}
						if (req.TransactionData.TransRef != null)
						{
							EFTState.RefNumber = req.TransactionData.TransRef;
						}
						else
						{
							EFTState.RefNumber = "";
						}
						if (req.TransactionData.DccAllowed)
						{
							EFTmsgValues.dccFlag = (int) EFT_DCC_FLAG.EFT_DCC_USED;
						}
						else
						{
							EFTmsgValues.dccFlag = (int) EFT_DCC_FLAG.EFT_DCC_UNUSED;
						}
						break;
				}
				switch((GalteDexEnums.FinTransactionFunctions) galtedexMessage.readFunction)
				{
					case GalteDexEnums.FinTransactionFunctions.Purchase:
						EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_DEBIT;
						Globals.mh.MsgSend(MessageType.EFT_M_XACT_REQUEST, this);
						break;

					case GalteDexEnums.FinTransactionFunctions.Credit:
						EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_CREDIT;
						Globals.mh.MsgSend(MessageType.EFT_M_XACT_REQUEST, this);
						break;

					case GalteDexEnums.FinTransactionFunctions.Reversal:
						EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_REVERSAL;
						Globals.mh.MsgSend(MessageType.EFT_M_XACT_REQUEST, this);
						break;

					// Rollback is sent as EFT_M_COMMIT too; CommitTrx later tells the two apart by
					// readFunction.
					case GalteDexEnums.FinTransactionFunctions.Commit:
						Globals.mh.MsgSend(MessageType.EFT_M_COMMIT, this);
						break;

					case GalteDexEnums.FinTransactionFunctions.Rollback:
						Globals.mh.MsgSend(MessageType.EFT_M_COMMIT, this);
						break;

					// Unknown functions get an immediate not-implemented reply with the request's
					// own group, function and sequence number, and no event is raised; each
					// group's default case repeats this pattern.
					default:
						galtedexMessage.PrepareResponse(
							galtedexMessage.readFunctionGroup,
							galtedexMessage.readFunction,
							galtedexMessage.readSequenceNumber,
							ConvertExp((int) SIXeftException.ExceptionCodes.errNotImplemented)
						);
						galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Not Implemented");
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
				}
				break;

			case GalteDexEnums.FunctionGroup.Admin:
				switch ((GalteDexEnums.AdminFunctions) galtedexMessage.readFunction)
				{
					case GalteDexEnums.AdminFunctions.Login:
						// The requested PosId is only stored here; Login compares it with the
						// active one when the event is processed. AutoCommit in the protocol
						// options clears bCommitRequired, which later lets IfCommit commit without
						// a commit frame.
						this.loginPosId = galtedexMessage.ReadString(GalteDexEnums.Values.PosId);
						GalteDexPrintOptionList printOption = new GalteDexPrintOptionList(GalteDexEnums.Values.PrintOptionList, galtedexMessage);
						ReceiptGenerator.width = printOption.Cardholder.PrintWidth;
						GalteDexProtocolOptions protocolOptions = new GalteDexProtocolOptions(GalteDexEnums.Values.ProtocolOptionList, galtedexMessage);
						if (protocolOptions.AutoCommit)
						{
							EFTState.bCommitRequired = false;
						}
						else
						{
							EFTState.bCommitRequired = true;
						}
						Globals.mh.MsgSend(MessageType.EFT_M_LOGIN_REQUEST, this);
						break;

					case GalteDexEnums.AdminFunctions.Logout:
						Globals.mh.MsgSend(MessageType.EFT_M_LOGOUT_REQUEST, this);
						break;

					case GalteDexEnums.AdminFunctions.Activate:
						// The cashier id from UsrId is stored before the open request event is
						// raised.
						EFTmsgValues.cassier = galtedexMessage.ReadInt(GalteDexEnums.Values.UsrId);
						Globals.mh.MsgSend(MessageType.EFT_M_OPEN_REQUEST, this);
						break;

					case GalteDexEnums.AdminFunctions.Deactivate:
						Globals.mh.MsgSend(MessageType.EFT_M_CLOSE_REQUEST, this);
						break;
						
					default:
						galtedexMessage.PrepareResponse(
							galtedexMessage.readFunctionGroup,
							galtedexMessage.readFunction,
							galtedexMessage.readSequenceNumber,
							ConvertExp((int) SIXeftException.ExceptionCodes.errNotImplemented)
						);
						galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Not Implemented");
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
				}
				break;

			case GalteDexEnums.FunctionGroup.Status:
				switch ((GalteDexEnums.StatusFunctions) galtedexMessage.readFunction)
				{
					// Feature, system, application and hardware information are answered at once,
					// without involving the state machine or the driver.
					case GalteDexEnums.StatusFunctions.FeatureRequest:
						galtedexMessage.PrepareResponse(
							GalteDexEnums.FunctionGroup.Status,
							(int) GalteDexEnums.StatusFunctions.FeatureRequest,
							galtedexMessage.readSequenceNumber,
							0
						);
						galtedexMessage.InsertCValue(GalteDexEnums.Values.Features, new GalteDexFeatures(1, 1));
						galtedexMessage.InsertString(GalteDexEnums.Values.TerminalId, EFTSettings.TID);
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
								
					case GalteDexEnums.StatusFunctions.SystemInformation:
						galtedexMessage.PrepareResponse(
							GalteDexEnums.FunctionGroup.Status,
							(int) GalteDexEnums.StatusFunctions.SystemInformation,
							galtedexMessage.readSequenceNumber,
							0
						);
						// Three receipt header lines come from the settings; the language is
						// fixed.
						GalteDexConfigData configData = new GalteDexConfigData();
						configData.ReceiptHeader[0] = EFTSettings.headerline1;
						configData.ReceiptHeader[1] = EFTSettings.headerline2;
						configData.ReceiptHeader[2] = EFTSettings.headerline3;
						configData.Language = "de-DE";
						configData.Insert(GalteDexEnums.Values.ConfigData, galtedexMessage);
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
									
					case GalteDexEnums.StatusFunctions.TerminalStatus:
						Globals.mh.MsgSend(MessageType.EFT_M_QUERY_STATUS, this);
						break;

					case GalteDexEnums.StatusFunctions.ApplicationInformation:
						galtedexMessage.PrepareResponse(
							GalteDexEnums.FunctionGroup.Status,
							(int) GalteDexEnums.StatusFunctions.ApplicationInformation,
							galtedexMessage.readSequenceNumber,
							0
						);
						// activeBrandId holds the id of the brand last emitted, so consecutive
						// entries with the same id are merged. Ids 5, 5, 7 give two brands, while
						// 5, 7, 5 give three, and a first entry with id 0 is skipped because it
						// matches the initial value.
						GalteDexBrandList brandList = new GalteDexBrandList();
						int activeBrandId = 0;
						int dccAvailable = 0;
						if (EFTConfig.hasDCC)
						{
							dccAvailable = 1;
						}
						foreach (Cards.Brand brand in Cards.activeBrands)
						{
							if (brand.id == activeBrandId)
							{
								continue;
							}
							activeBrandId = brand.id;
							GalteDexBrand galtedexBrand = new GalteDexBrand();
							galtedexBrand.m_brandName = brand.brandname;
							galtedexBrand.m_dccAvailable = dccAvailable;
							galtedexBrand.m_paymentProtocol = "Ep2";
							// Every active entry sharing the brand id adds its currency as a local
							// currency, so a brand listed twice with two currencies reports both.
							foreach (Cards.Brand curr in Cards.activeBrands)
							{
								if (curr.id == activeBrandId)
								{
									GalteDexCurrency currency = new GalteDexCurrency();
									currency.CurrencyType = GalteDexEnums.CurrencyType.Local;
									currency.Currency = Currency.getName(curr.currency);
									galtedexBrand.CurrencyList.AddTail(currency);
								}
							}
							// The acquirer id comes from the brand's first card, and a value
							// Convert.ToInt32 cannot parse becomes 1. Brands without cards get no
							// acquirer id and no applications.
							Cards.Card[] cards = Cards.GetCards(brand.id);
							if (cards.Length > 0)
							{
								try
								{
									galtedexBrand.m_acqId = System.Convert.ToInt32(cards[0].acqId);
								}

								catch
								{
									galtedexBrand.m_acqId = 1;
								}
								foreach (Cards.Card card in cards)
								{
									GalteDexApplication app = new GalteDexApplication(card.aid, card.name);
									galtedexBrand.AddTail(app);
								}
							}
							brandList.AddTail(galtedexBrand);
						}
						brandList.Insert(GalteDexEnums.Values.BrandList, galtedexMessage);
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
									
					case GalteDexEnums.StatusFunctions.KeepAlive:
						// From protocol mode 2 the keep-alive is answered as a notification
						// without a sequence number, below it as a response to the request.
						// keepAlive stops it from replacing the recorded running command.
						if (EFTSettings.ProtocolMode >= 2)
						{
							galtedexMessage.PrepareNotification(
								GalteDexEnums.FunctionGroup.Status,
								(int) GalteDexEnums.StatusFunctions.KeepAlive
							);
						}
						else
						{
							galtedexMessage.PrepareResponse(
								GalteDexEnums.FunctionGroup.Status,
								(int) GalteDexEnums.StatusFunctions.KeepAlive,
								galtedexMessage.readSequenceNumber,
								0
							);
						}
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						keepAlive = true;
						break;

					case GalteDexEnums.StatusFunctions.HardwareInformation:
						galtedexMessage.PrepareResponse(
							GalteDexEnums.FunctionGroup.Status,
							(int) GalteDexEnums.StatusFunctions.HardwareInformation,
							galtedexMessage.readSequenceNumber,
							0
						);
						GalteDexHardwareList hardwareList = new GalteDexHardwareList();
						GalteDexHardware hardware = new GalteDexHardware();
						hardware.m_hardwareType = GalteDexEnums.HardwareType.PinPad;
						hardwareList.AddTail(hardware);
						hardwareList.Insert(GalteDexEnums.Values.HardwareList, galtedexMessage);
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;							

					default:
						galtedexMessage.PrepareResponse(
							galtedexMessage.readFunctionGroup,
							galtedexMessage.readFunction,
							galtedexMessage.readSequenceNumber,
							ConvertExp((int) SIXeftException.ExceptionCodes.errNotImplemented)
						);
						galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Not Implemented");
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
				}
				break;

			case GalteDexEnums.FunctionGroup.NonFinTransaction:
				switch ((GalteDexEnums.NonFinTransactionFunctions) galtedexMessage.readFunction)
				{
					// finish marks the cancel, so the running command's group and function survive
					// it and a later rejection still names the cancelled transaction.
					case GalteDexEnums.NonFinTransactionFunctions.Cancel:
						finish = true;
						Globals.mh.MsgSend(MessageType.EFT_M_ABORT, this);
						break;

					case GalteDexEnums.NonFinTransactionFunctions.InitTransaction:
						// An init transaction carries no amount, so it is prepared as a debit of
						// 0.
						EFTmsgValues.reqAmount = 0;
						EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_DEBIT;
						Globals.mh.MsgSend(MessageType.EFT_M_INIT_XACT_REQUEST, this);
						break;

					default:
						galtedexMessage.PrepareResponse(
							galtedexMessage.readFunctionGroup,
							galtedexMessage.readFunction,
							galtedexMessage.readSequenceNumber,
							ConvertExp((int) SIXeftException.ExceptionCodes.errNotImplemented)
						);
						galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Not Implemented");
						Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
						break;
				}
				break;

			default:
				galtedexMessage.PrepareResponse(
					galtedexMessage.readFunctionGroup,
					galtedexMessage.readFunction,
					galtedexMessage.readSequenceNumber,
					ConvertExp((int) SIXeftException.ExceptionCodes.errNotImplemented)
				);
				galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Not Implemented");
				Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
				break;
			}
			// Unless the frame was a cancel or keep-alive, its group and function become the
			// running command, even for status queries answered above.
			galtedexMessage.ReadFinish();
			if (!finish && !keepAlive)
			{
				runningCommandReadFunctionGroup = galtedexMessage.readFunctionGroup;
				runningCommandReadFunction = galtedexMessage.readFunction;
			}
			return 1;
		}

		/// <summary>
		/// Forwards the event unchanged to Globals.eftdrv. An abort keeps the running command's
		/// sequence number, so the final transaction reply or rejection still matches the original
		/// request.
		/// </summary>
		protected int StartCommand(Message msg)
		{
			if (msg.type != MessageType.EFT_M_ABORT)
			{
				runningCommandMsgSeqNr = galtedexMessage.readSequenceNumber;
			}
			Globals.mh.MsgSend(msg.type, Globals.eftdrv);
			return 1;
		}

		/// <summary>
		/// Refuses any session command while logged out with a terminal-state error, echoing the
		/// request's group, function and sequence number.
		/// </summary>
		protected int LoggedOutReply(Message msg)
		{
			galtedexMessage.PrepareResponse(
				galtedexMessage.readFunctionGroup,
				galtedexMessage.readFunction,
				galtedexMessage.readSequenceNumber,
				ConvertExp((int) SIXeftException.ExceptionCodes.errConverterTerminalStateError)
			);
			galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "LoggedOut: not allowed");
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}
		/// <summary>
		/// Refuses with errAlreadyLoggedIn and returns 0 only when the state is S_IDLE and the
		/// requested PosId differs from the active one; otherwise the requested PosId becomes
		/// active and the reply carries the terminal id. Example: when logged in as "A", another
		/// login as "A" succeeds, while one as "B" is refused.
		/// </summary>
		protected int Login(Message msg)
		{
			if(this.state == StateType.S_IDLE
				&& this.actualPosId != this.loginPosId)
			{
				galtedexMessage.PrepareResponse(
					GalteDexEnums.FunctionGroup.Admin,
					(int) GalteDexEnums.AdminFunctions.Login,
					galtedexMessage.readSequenceNumber,
					ConvertExp((int) SIXeftException.ExceptionCodes.errAlreadyLoggedIn)
				);
				galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "alread Loggedin with other PosId");
				Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
				return 0;
			}
			this.actualPosId = this.loginPosId;
			new GalteDexFeatures(1, 1);	// the terminal's features for this session (GalteDexCValue.EFTFeatures)
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.Admin,
				(int) GalteDexEnums.AdminFunctions.Login,
				galtedexMessage.readSequenceNumber,
				0
			);
			galtedexMessage.InsertString(GalteDexEnums.Values.TerminalId, EFTSettings.TID);
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Acknowledges a logout unconditionally; OnEventSm decides whether the state changes.
		/// </summary>
		protected int Logout(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.Admin,
				(int) GalteDexEnums.AdminFunctions.Logout,
				galtedexMessage.readSequenceNumber,
				0
			);
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Answers the activation with the sequence number saved when the command started, the
		/// activation sequence counter, and the receipt BuildReceipt made just before, with line
		/// feeds widened to CR LF.
		/// </summary>
		protected int ActivateResponse(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.Admin,
				(int) GalteDexEnums.AdminFunctions.Activate,
				runningCommandMsgSeqNr,
				0
			);
			galtedexMessage.InsertInt(GalteDexEnums.Values.ActSeqCounter, EFTmsgValues.actseq);
			galtedexMessage.InsertCValue(GalteDexEnums.Values.PrintData, new GalteDexPrintData(ConvertGaltedexReceipt(ReceiptGenerator.receipt), null));
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Deactivation reply: the receipt as in ActivateResponse, followed by a shift counter
		/// block for two brands.
		/// </summary>
		protected int DectivateResponse(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.Admin,
				(int) GalteDexEnums.AdminFunctions.Deactivate,
				runningCommandMsgSeqNr,
				0
			);
			galtedexMessage.InsertCValue(GalteDexEnums.Values.PrintData, new GalteDexPrintData(ConvertGaltedexReceipt(ReceiptGenerator.receipt), null));

			// We would make here a SELECT request to get the counters from the DB and send these.
			// Currently it's same data every time.
			GalteDexCounters cnts = new GalteDexCounters(GalteDexEnums.CounterType.Shift);
			GalteDexCounter cnt = new GalteDexCounter("VISA");
			cnt.m_PaymentProtocol = GalteDexEnums.PaymentProtocols.ep2;
			cnt.m_acqId = 1;
			cnt.m_Count = 2;
			cnt.m_CountDcc = 1;
			// Each brand's total equals the sum of its two details: 3000 + 1900 = 4900 for the
			// first and 5000 + 2200 = 7200 for the second. Each has one non-DCC and one DCC
			// purchase.
			GalteDexTotal total = new GalteDexTotal("CHF");
			total.m_Count = 2;
			total.m_AmountSum = 4900;
			// first the TrxDetails for the count where DccFlag = false
			GalteDexTrxDetail details = new GalteDexTrxDetail();
			details.m_dccFlag = 0;
			details.m_transactionType = GalteDexEnums.TransactionType.Purchase;
			details.m_count = 1;
			details.m_amountSum = 3000;
			total.AddTail(details);
			// now the TrxDetails for the count where DccFlag = true
			details = new GalteDexTrxDetail();
			details.DccFlag = true;
			details.m_transactionType = GalteDexEnums.TransactionType.Purchase;
			details.m_count = 1;
			details.m_amountSum = 1900;
			total.AddTail(details);
			cnt.AddTail(total);
			cnts.AddTail(cnt);
			// Second counter
			cnt = new GalteDexCounter("Maestro");
			cnt.m_PaymentProtocol = GalteDexEnums.PaymentProtocols.ep2;
			cnt.m_acqId = 1;
			cnt.m_Count = 2;
			cnt.m_CountDcc = 1;
			total = new GalteDexTotal("CHF");
			total.m_Count = 2;
			total.m_AmountSum = 7200;
			details = new GalteDexTrxDetail();
			details.m_dccFlag = 0;
			details.m_transactionType = GalteDexEnums.TransactionType.Purchase;
			details.m_count = 1;
			details.m_amountSum = 5000;
			total.AddTail(details);
			details = new GalteDexTrxDetail();
			details.m_dccFlag = 1;
			details.m_transactionType = GalteDexEnums.TransactionType.Purchase;
			details.m_count = 1;
			details.m_amountSum = 2200;
			total.AddTail(details);
			cnt.AddTail(total);
			cnts.AddTail(cnt);
			galtedexMessage.InsertCValue(GalteDexEnums.Values.Counters, cnts);

			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		protected int DCResponse(Message msg)
		{
			return 1;
		}

		/// <summary>
		/// Builds a terminal status from the shared EFTState and sends it, either as a response to
		/// the last read frame or, by default, as an unsolicited notification.
		/// </summary>
		protected void SendTerminalStatus(bool isResponse = false)
		{
			GalteDexTerminalStatus status = new GalteDexTerminalStatus();
			bool hasCardData = false;
			// Connection status is set only when the state is not S_LOGGEDOUT; otherwise this
			// method leaves it unset.
			if (this.state != StateType.S_LOGGEDOUT)
			{
				status.m_ConnectionStatus = GalteDexEnums.ConnectionStatus.LoggedIn;
			}
			if (EFTState.DeviceState == EFTState.DeviceStateType.closed)
			{
				status.m_ManagementStatus = GalteDexEnums.ManagementStatus.Closed;
			}
			else
			{
				status.m_ManagementStatus = GalteDexEnums.ManagementStatus.Open;
			}
			// Card data is attached only when a card is inserted or swiped; a reader state not
			// listed here leaves the reader status unset.
			switch (EFTState.ReaderState)
			{
				case EFTState.ReaderStateType.empty:
					status.m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardReaderEmpty;
					break;

				case EFTState.ReaderStateType.ejected:
					status.m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardEjected;
					break;

				case EFTState.ReaderStateType.notremoved:
					status.m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardNotRemoved;
					break;

				case EFTState.ReaderStateType.closed:
					status.m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardReaderClosed;
					break;

				case EFTState.ReaderStateType.loaded:
					status.m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardInserted;
					hasCardData = true;
					break;

				case EFTState.ReaderStateType.swiped:
					status.m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardSwiped;
					hasCardData = true;
					break;
			}
			switch(EFTState.cardProcessingInfo)
			{
				case EFTState.CardProcessingInfo.Empty:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.Idle;
					break;

				case EFTState.CardProcessingInfo.ReadingCard:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.ReadingCard;
					break;

				case EFTState.CardProcessingInfo.ApplicationSelected:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.ApplicationSelection;
					break;

				case EFTState.CardProcessingInfo.PINEntry:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.PinEntry;
					break;

				case EFTState.CardProcessingInfo.ProcessingPayment:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.Processing;
					break;

				case EFTState.CardProcessingInfo.WaitProceed:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.WaitForProceed;
					break;

				case EFTState.CardProcessingInfo.WaitCommit:
					status.m_TransactionStatus = GalteDexEnums.TransactionStatus.WaitForCommit;
					break;
			}
			// Each card field is copied only when present, and a key index of 0 counts as absent.
			if (hasCardData)
			{
				status.m_CardData = new GalteDexCardData();
				if (EFTState.loadedCard.cardNumber != null)
				{
					status.CardData.m_cardNumber = EFTState.loadedCard.cardNumber;
				}
				if (EFTState.loadedCard.cardExp != null)
				{
					status.CardData.m_cardExpiryDate = EFTState.loadedCard.cardExp;
				}
				if (EFTState.loadedCard.ecrPAN != null)
				{
					status.CardData.m_cardNumberEnc = EFTState.loadedCard.ecrPAN;
				}
				if (EFTState.loadedCard.staticKeyPanIndex != 0)
				{
					status.CardData.m_cardNumberEncKeyIndex = EFTState.loadedCard.staticKeyPanIndex;
				}
			}
			// The display text is split at CR LF. The first two lines fill the two display lines
			// and any further lines are dropped, so a single line "PIN?" gives "PIN?" and an empty
			// second line.
			string[] displayLineValue = EFTState.Displayline.Split(new string[1] { "\r\n" }, StringSplitOptions.None);
			if (displayLineValue.Length > 0)
			{
				status.DisplayContent.DisplayLine[0] = displayLineValue[0];
			}
			else
			{
				status.DisplayContent.DisplayLine[0] = "";
			}
			if (displayLineValue.Length > 1)
			{
				status.DisplayContent.DisplayLine[1] = displayLineValue[1];
			}
			else
			{
				status.DisplayContent.DisplayLine[1] = "";
			}
			// Before any frame has been read there is no message object, so the status is built
			// but not sent.
			if (this.galtedexMessage != null)
			{
				if (isResponse)
				{
					galtedexMessage.PrepareResponse(
						GalteDexEnums.FunctionGroup.Status,
						(int) GalteDexEnums.StatusFunctions.TerminalStatus,
						galtedexMessage.readSequenceNumber,
						0
					);
				}
				else
				{
					galtedexMessage.PrepareNotification(
						GalteDexEnums.FunctionGroup.Status,
						(int) GalteDexEnums.StatusFunctions.TerminalStatus
					);
				}
				status.Insert(galtedexMessage);
				Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			}
		}

		/// <summary>
		/// Sends whatever reply is currently prepared in galtedexMessage, so a caller has to
		/// prepare it first.
		/// </summary>
		protected void SendInfoStatus()
		{
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
		}

		/// <summary>
		/// 'SendStatus' action handler
		/// </summary>
		protected int SendStatus(Message msg)
		{
			// The reader state is recorded as LastReaderState right after it has been reported.
			SendTerminalStatus();
			EFTState.LastReaderState = EFTState.ReaderState;
			return 1;
		}

		/// <summary>
		/// Builds the final reply of an init transaction, always addressed with
		/// runningCommandMsgSeqNr. A status event while waiting to proceed sends the selected
		/// application and brand, a second status event sends user-aborted, and any other event
		/// sends invalid-request. A status event at any other processing step sends nothing and
		/// returns 0.
		/// </summary>
		protected int SendInitTransReply(Message msg)
		{
			if (msg.type == MessageType.EFT_M_SEND_STATUS)
			{
				if (EFTState.cardProcessingInfo == EFTState.CardProcessingInfo.WaitProceed)
				{
					galtedexMessage.PrepareResponse(
						GalteDexEnums.FunctionGroup.NonFinTransaction,
						(int) GalteDexEnums.NonFinTransactionFunctions.InitTransaction,
						runningCommandMsgSeqNr,
						0
					);
					GalteDexTransactionResponse transResp = new GalteDexTransactionResponse();
					if (EFTState.loadedCard.aid != null)
					{
						transResp.TransactionInformation.m_Aid = EFTState.loadedCard.aid;
					}
					if (EFTState.loadedCard.card != null)
					{
						transResp.TransactionInformation.m_BrandName = EFTState.loadedCard.card;
					}
					// The card data block is added empty; only the application and brand are
					// filled in.
					transResp.m_CardData = new GalteDexCardData();
					transResp.Insert(galtedexMessage);
					Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
					return 1;
				}
			}
			else if (msg.type == MessageType.EFT_M_SEND_STATUS2)
			{
				galtedexMessage.PrepareResponse(
					GalteDexEnums.FunctionGroup.NonFinTransaction,
					(int) GalteDexEnums.NonFinTransactionFunctions.InitTransaction,
					runningCommandMsgSeqNr,
					ConvertExp((int) SIXeftException.ExceptionCodes.errUserAborted)
				);
				Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
				return 1;
			}
			else
			{
				galtedexMessage.PrepareResponse(
					GalteDexEnums.FunctionGroup.NonFinTransaction,
					(int) GalteDexEnums.NonFinTransactionFunctions.InitTransaction,
					runningCommandMsgSeqNr,
					ConvertExp((int) SIXeftException.ExceptionCodes.errInvalidRequest)
				);
				Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
				return 1;
			}
			return 0;
		}

		protected int StatusReply(Message msg)
		{
			SendTerminalStatus(true);
			return 1;
		}

		/// <summary>
		/// Refuses a cancel request, answering the cancel frame's own sequence number with the
		/// cancellation error code.
		/// </summary>
		protected int CancelRejected(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.NonFinTransaction,
				(int) GalteDexEnums.NonFinTransactionFunctions.Cancel,
				galtedexMessage.readSequenceNumber,
				ConvertExp((int) SIXeftException.ExceptionCodes.errCancellation)
			);
			galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Cancel Rejected");
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Confirms a cancel with the cancel frame's own sequence number, which is why StartCommand
		/// does not store it for aborts.
		/// </summary>
		protected int CancelAccepted(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.NonFinTransaction,
				(int) GalteDexEnums.NonFinTransactionFunctions.Cancel,
				galtedexMessage.readSequenceNumber,
				0
			);
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Sends the approved transaction reply under the running command's group, function and
		/// sequence number, with amount, references, card data and both receipts; BuildReceipt
		/// builds the receipts just before this runs.
		/// </summary>
		protected int SendXactResponse(Message msg)
		{
			galtedexMessage.PrepareResponse (
				this.runningCommandReadFunctionGroup,
				this.runningCommandReadFunction,
				runningCommandMsgSeqNr,
				0
			);
			GalteDexTransactionResponse trxResp = new GalteDexTransactionResponse();
			if (EFTState.TrxRefNum != null)
			{
				trxResp.TransactionInformation.m_TransRef = EFTState.TrxSeqNum.ToString();
			}
			if (EFTState.loadedCard.aid != null)
			{
				trxResp.TransactionInformation.m_Aid = EFTState.loadedCard.aid;
			}
			if (EFTState.loadedCard.card != null)
			{
				trxResp.TransactionInformation.m_BrandName = EFTState.loadedCard.card;
			}
			trxResp.TransactionInformation.m_AuthCode = EFTState.AuthCodeS6;
			if (EFTState.bPINrerquired)
			{
				trxResp.TransactionInformation.m_Cvm = GalteDexEnums.Cvms.Pin;
			}
			else
			{
				trxResp.TransactionInformation.m_Cvm = GalteDexEnums.Cvms.Signature;
			}
			trxResp.m_PpInfo = new GalteDexPpInfo();
			trxResp.m_PpInfo.m_PaymentProtocol = GalteDexEnums.PaymentProtocols.ep2;
			trxResp.m_PpInfo.m_PpEp2TransRefNum = EFTState.TrxRefNum;
			trxResp.m_PpInfo.m_PpEp2TransSeqCounter = EFTState.TrxSeqNum.ToString();
			// The amount is the authorised amount, in the currency taken from the request.
			trxResp.m_Amount = new GalteDexAmount(EFTState.AuthAmount, EFTmsgValues.amountCurrency);
			if (EFTmsgValues.dccSelected > 0)
			{
				trxResp.m_AmountDcc = new GalteDexAmountDcc(EFTmsgValues.dccAmount, EFTState.cardCurrency);
				// The exchange rate is sent as an integer with exponent 5: a rate of 1.23456
				// becomes 123456, and the int cast drops any digits beyond the fifth decimal.
				decimal exchangeRate = Currency.Wechselkurs(EFTState.cardCurrency);
				trxResp.m_AmountDcc.m_rate = (int) (exchangeRate * 100000);
				trxResp.m_AmountDcc.m_rateExponent = 5;
				trxResp.m_AmountDcc.m_markup = 200;
				trxResp.m_AmountDcc.m_markupExponent = 2;
				trxResp.m_DccDisclaimer = EFTSettings.dccTicketText;
			}
			GalteDexCardData cardData = new GalteDexCardData();
			if (EFTState.loadedCard.cardNumber != null)
			{
				cardData.m_cardNumber = EFTState.loadedCard.cardNumber;
			}
			// Masks the card number for printing, keeping its last four digits. With 16 digits the
			// loop writes X at 0..12, sets nOff to 12 on reaching index 12 and then ends, and the
			// copy puts the last four digits at 12..15, giving twelve X and four digits. A number
			// shorter than four characters makes ToCharArray throw, which OnEvent logs.
			if (EFTState.loadedCard.cardNumber != null)
			{
				int pan_len = EFTState.loadedCard.cardNumber.ToString().Length;
				char[] pan_end = EFTState.loadedCard.cardNumber.ToCharArray(pan_len - 4, 4);
				char[] pan_asterix = new char[pan_len];
				int nOff = 0;
				for (int nLen = 0; nLen < pan_len-3; nLen++)
				{
					pan_asterix[nLen] = 'X';
					if(nLen==(pan_len-4)) nOff = nLen++;
				}
				pan_end.CopyTo(pan_asterix, nOff);
				string maskedPan = new string(pan_asterix);
				cardData.m_cardNumberPrintable = maskedPan;
			}
			if (EFTState.loadedCard.cardExp != null)
			{
				cardData.m_cardExpiryDate = EFTState.loadedCard.cardExp;
			}
			if (EFTState.loadedCard.ecrPAN != null)
			{
				cardData.m_cardNumberEnc = EFTState.loadedCard.ecrPAN;
			}
			if (EFTState.loadedCard.staticKeyPanIndex != 0)
			{
				cardData.m_cardNumberEncKeyIndex = EFTState.loadedCard.staticKeyPanIndex;
			}
			// A track entry numbered 2 is attached only when track 2 data exists.
			if (EFTmsgValues.track2 != null)
			{
				GalteDexCardTrackData trackData = new GalteDexCardTrackData();
				trackData.m_cardTrackData = "1234";
				trackData.m_trackNum = 2;
				cardData.AddTail(trackData);
			}
			trxResp.m_CardData = cardData;
			trxResp.Insert(galtedexMessage);
			GalteDexPrintData printData = new GalteDexPrintData(
				ConvertGaltedexReceipt(ReceiptGenerator.receipt),
				ConvertGaltedexReceipt(ReceiptGenerator.customerReceipt)
			);
			printData.Insert(galtedexMessage);
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Sends the error reported by the driver as the reply to the running command, converting
		/// its code with ConvertExp and adding its text when present.
		/// </summary>
		protected int SendXactRejected(Message msg)
		{
			galtedexMessage.PrepareResponse(
				this.runningCommandReadFunctionGroup,
				this.runningCommandReadFunction,
				runningCommandMsgSeqNr,
				ConvertExp(EFTmsgValues.errorStatusCode)
			);
			if (EFTmsgValues.errorStatusText != null)
			{
				galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, EFTmsgValues.errorStatusText);
			}
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Confirms a commit or rollback with the committed amount. The function echoes the last
		/// read frame, and the sequence number is the one CommitTrx saved.
		/// </summary>
		protected int SendCommitResponse(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.FinTransaction,
				galtedexMessage.readFunction,
				runningCommandMsgSeqNr,
				0
			);
			galtedexMessage.InsertCValue(GalteDexEnums.Values.Amount, new GalteDexAmount(EFTState.CommitAmount, EFTmsgValues.amountCurrency));
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Refuses a commit received outside S_XACT_COMMIT, answering that frame's own sequence
		/// number.
		/// </summary>
		protected int SendCommitRejected(Message msg)
		{
			galtedexMessage.PrepareResponse(
				GalteDexEnums.FunctionGroup.FinTransaction,
				galtedexMessage.readFunction,
				galtedexMessage.readSequenceNumber,
				ConvertExp((int) SIXeftException.ExceptionCodes.errCommit)
			);
			galtedexMessage.InsertString(GalteDexEnums.Values.ErrorMessage, "Commit rejected");
			Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
			return 1;
		}

		/// <summary>
		/// Entry action of S_XACT_COMMIT: when auto-commit was enabled at login, the commit goes to
		/// the driver at once instead of waiting for a commit frame.
		/// </summary>
		protected int IfCommit(Message msg)
		{
			if (EFTState.bCommitRequired == false)
			{
				Globals.mh.MsgSend(MessageType.EFT_M_COMMIT, Globals.eftdrv);
			}
			return 1;
		}

		/// <summary>
		/// Steps a balance command. Both waiting reply types ask the driver for the last partial
		/// balance and return 1. An approval builds the balance receipt, sends the final reply and
		/// returns 2. Any other type returns 0.
		/// </summary>
		protected int BalanceRecord(Message msg)
		{
			if(EFTmsgValues.balanceReplyType == (int) EFT_BALR.EFT_BALR_PURCHASE_NEEDED)
			{
				EFTmsgValues.balanceRequestType = (int) EFT_BALRQ.EFT_BALRQ_PARTIAL_LAST;
				Globals.mh.MsgSend(MessageType.EFT_M_BALANCE_REQUEST, Globals.eftdrv);
				return 1;
			}
			else if(EFTmsgValues.balanceReplyType == (int) EFT_BALR.EFT_BALR_PARTIAL_WAITING)
			{
				EFTmsgValues.balanceRequestType = (int) EFT_BALRQ.EFT_BALRQ_PARTIAL_LAST;
				Globals.mh.MsgSend(MessageType.EFT_M_BALANCE_REQUEST, Globals.eftdrv);
				return 1;
			}
			else if(EFTmsgValues.balanceReplyType == (int) EFT_BALR.EFT_BALR_APPROVED)
			{
				ReceiptGenerator.BuildReceipt(MessageType.EFT_M_BALANCE_RECORD);

				galtedexMessage.PrepareResponse(
					GalteDexEnums.FunctionGroup.Admin,
					(int) GalteDexEnums.AdminFunctions.Balance,
					runningCommandMsgSeqNr,
					0
				);
				galtedexMessage.InsertCValue(GalteDexEnums.Values.PrintData, new GalteDexPrintData(ConvertGaltedexReceipt(ReceiptGenerator.receipt), null));
				Globals.galtedexPort.SendMessage(galtedexMessage.FinishResponseMessage());
				return 2;

			}
			return 0;
		}

		/// <summary>
		/// 'StartTimer' action handler.
		/// This function starts the ecr internal processing timer.
		/// </summary>
		protected int StartTimer(Message msg)
		{
			// Arms E_TIMER for this object; if it fires in S_XACT_COMMIT, OnEventSm aborts the
			// transaction.
			Globals.mh.SetTimer(20000, MessageType.E_TIMER, this);

			return 1;
		}
		/// <summary>
		/// 'StopTimer' action handler.
		/// This function stops the ecr internal processing timer.
		/// </summary>
		protected int StopTimer(Message msg)
		{
			// Runs when S_XACT_COMMIT is left, so a commit response, error or socket close cancels
			// the pending timeout abort.
			Globals.mh.ClearTimer (MessageType.E_TIMER, this);

			return 1;
		}
		/// <summary>
		/// Timeout action: the abort goes only to the driver, and no reply is sent to the POS here.
		/// </summary>
		protected int AbortTrx(Message msg)
		{
			Globals.mh.MsgSend(MessageType.EFT_M_ABORT, Globals.eftdrv);
			return 1;
		}
		/// <summary>
		/// Decides by the last read function. A commit saves its sequence number, forwards it and
		/// returns 1 to wait for the response. A rollback saves it, aborts in the driver, confirms
		/// at once and returns 2, so OnEventSm returns to S_IDLE. Any other function returns 1 and
		/// sends nothing.
		/// </summary>
		protected int CommitTrx(Message msg)
		{
			switch ((GalteDexEnums.FinTransactionFunctions) galtedexMessage.readFunction)
			{
				case GalteDexEnums.FinTransactionFunctions.Commit:
					runningCommandMsgSeqNr = galtedexMessage.readSequenceNumber;
					Globals.mh.MsgSend(MessageType.EFT_M_COMMIT, Globals.eftdrv);
					return 1;
				case GalteDexEnums.FinTransactionFunctions.Rollback:
					runningCommandMsgSeqNr = galtedexMessage.readSequenceNumber;
					Globals.mh.MsgSend(MessageType.EFT_M_ABORT, Globals.eftdrv);
					SendCommitResponse(msg);
					return 2;
				default:
					return 1;
			}
		}
		/// <summary>
		/// Builds the receipt for the event being handled into ReceiptGenerator, where the response
		/// handlers that follow pick it up.
		/// </summary>
		protected int BuildReceipt(Message msg)
		{
			ReceiptGenerator.BuildReceipt(msg.type); 
			return 1;
		}

		/// <summary>
		/// Puts a CR before every LF, so "A" LF "B" becomes "A" CR LF "B"; the result is rebuilt by
		/// concatenation, one character at a time.
		/// </summary>
		private string ConvertGaltedexReceipt(string galtedexReceipt)
		{
			string result = "";
			for (int i=0; i<galtedexReceipt.Length; i++)
			{
				if (galtedexReceipt[i] == '\n')
				{  // LINE-FEED has to be extended to CR+LF
					result = result + '\r';
				}
				result = result + galtedexReceipt[i];
			}
			return result;
		}
		#endregion
	}
}
