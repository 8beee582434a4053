/*
 * Simulates the driver side of a framed link protocol, driven by a state machine that turns
 * incoming frames and internal messages into reply frames and state changes. OnEvent is the entry
 * point: it clears the per-event log, runs OnEventSm and prints the collected log. Received frames
 * are checked and acknowledged in EvalReceivedMsg. What they mean is posted back through
 * Globals.mh as new events, and OnEventSm handles those on a later call. State-specific handlers
 * run through ProcessHandler, which records each call and its result in the log, and SetStateSm
 * starts or stops the retry timer when the state changes. Data frames carry the send counter and
 * the version taken from the last connect or disconnect request.
 */
using System;
using System.Windows.Forms;

namespace  TRMSimulator
{
    /// <summary>
    /// Receives events as a MessageTarget and keeps the link state, the frame counters and the
    /// negotiated version across calls.
    /// </summary>
    public class VEZDriver : MessageTarget
    {
        protected string smLog;                        // für Protokoll des Statemachines
        protected string smLogBuf;                     // für Protokoll des Statemachines
        /// <summary>
        /// Set to 0 by SetStateSm whenever the state changes.
        /// </summary>
        protected int smIdleLogFlag;
        protected Message msg0;                        // für debug des Statemachines

        /// <summary>
        /// Link phases used by OnEventSm. INVALID_STATE is never assigned by the code here, and
        /// StateName maps it to "(unknown)".
        /// </summary>
        public enum StateType
        {
            S_START = 0,                               // Start
            S_TCP_CLOSED,                              // TCP closed (waiting for connect)
            S_TCP_WAIT_ACCEPT,                         // TCP connected waiting for starttran/connstatus
            S_IDLE,                                    // Con phase inactive
            S_CONNECTED,                               // Con phase active
            S_EFT_PRINT,
            INVALID_STATE                             //  should not appear
        }

        /// <summary>
        /// Changed only through SetStateSm, so timer start and stop stay tied to entering and
        /// leaving S_TCP_WAIT_ACCEPT.
        /// </summary>
        protected StateType state;

        /// <summary>
        /// Taken from the extension byte of the last received FT_CR or FT_DR frame and echoed in
        /// CC, DC, RR, REJ and I-data frames. UI-data frames send 0 instead.
        /// </summary>
        private byte version;
        /// <summary>
        /// Sequence number of the last accepted I-data frame, used to spot repeats. Reset to 255 on
        /// FT_CR and FT_DR, so after a connect any frame number other than 255, for example 0,
        /// counts as new.
        /// </summary>
        private byte recvFN;
        /// <summary>
        /// Sequence number placed in outgoing I-data frames. Reset to 0 on FT_CR and FT_DR and
        /// raised by one for each FT_RR received. As a byte it wraps from 255 back to 0.
        /// </summary>
        private byte sendFN;

        /// <summary>
        /// Names the handlers that ProcessHandler can call, so each call shows up in smLog by name.
        /// </summary>
        private enum HandlerType
        {
            eEvalReceivedMsg,
            eSendStatus,
            eSendStatus2,
            eEvalConnectionMode,
            eSendDeviceStatus,
            eStartTimerRetry,
            eStopTimer,
            eConnConfirm,
            eSendPosActionReq,
            eDisconnConfirm,
            eSendOpenResponse,
            eSendCloseResponse,
            eSendXactResponse,
            eSendCommitResponse,
            eSendProcessNotificationDCC,
            eSendProcessNotificationLoy,
            eSendErrorStatusMsg,
            eSendDCResponseMsg,
            eSendDAResponseMsg,
            eSendBalReply,
            eSendPrintResponse,
            eInitSendReceipt,
            eSendReceipt,
            Invalid_Handler                            //  should not appear
        }

        //-------------------------------------------------------------------------
        // Statemachine
        public bool OnEventSm(MessageType smevent, Message msg)
        {
            // Returns false when a handler reports 0 or less, or when an event is neither handled
            // by the current state nor listed in the common switch at the end. A state case that
            // handles its event returns straight away, and only events it does not handle reach
            // that common switch.
            int res;
            switch (smevent)
            {
                // Received frames skip the state log and the per-state switch, because
                // EvalReceivedMsg only checks, acknowledges and re-posts them. A result of 0,
                // meaning an invalid frame, makes the call return false.
                case MessageType.E_MSG_RECEIVED:
                    if ((res = EvalReceivedMsg(msg)) <= 0)
                        return(false);
                    break;
                default:
                    // Starts the log line for this event, for example "event X: S_IDLE -> ".
                    // ProcessHandler and SetStateSm append to it, and OnEvent prints it.
                    smLogBuf = String.Format("event {0}: {1} -> ", Message.Name(smevent), StateName(this.state));
                    this.smLog += this.smLogBuf;
                    switch (this.state)
                    {
                        case StateType.S_START:
                            switch (smevent)
                            {
                                case MessageType.E_START:
                                    // EvalConnectionMode returns 1 when EFTSettings.ConnectionMode
                                    // is above 0 and 2 otherwise. So a positive mode waits for a
                                    // socket in S_TCP_CLOSED, while 0 or below goes straight to
                                    // S_IDLE.
                                    if ((res = ProcessHandler(HandlerType.eEvalConnectionMode, msg)) <= 0)
                                        return(false);
                                    if (res == 1)
                                    {
                                        SetStateSm(VEZDriver.StateType.S_TCP_CLOSED);
                                        return(true);
                                    }
                                    if (res == 2)
                                    {
                                        SetStateSm(VEZDriver.StateType.S_IDLE);
                                        return(true);
                                    }
                                    // Any other positive result also waits for a socket.
                                    SetStateSm(VEZDriver.StateType.S_TCP_CLOSED);
                                    return(true);
                                // Status requests before start are accepted but nothing is sent.
                                case MessageType.EFT_M_SEND_STATUS:
                                    return(true);
                            }
                            break;
                        case StateType.S_TCP_CLOSED:
                            // Opening the socket announces the device with a UI-data status frame.
                            // Entering S_TCP_WAIT_ACCEPT then starts the 10000 ms retry timer
                            // through SetStateSm.
                            if (smevent == MessageType.E_SOCKET_OPEN)
                            {
                                if ((res = ProcessHandler(HandlerType.eSendDeviceStatus, msg)) <= 0)
                                    return(false);
                                SetStateSm(VEZDriver.StateType.S_TCP_WAIT_ACCEPT);
                                return(true);
                            }
                            break;
                        case StateType.S_TCP_WAIT_ACCEPT:
                            switch (smevent)
                            {
                                // E_BROADCAST leaves this switch and goes on to the common switch
                                // below. That switch does not list it, so the call returns false.
                                case MessageType.E_BROADCAST:
                                    break;
                                // EvalReceivedMsg posts these three connection results after it
                                // reads a UI frame in this state. Leaving S_TCP_WAIT_ACCEPT stops
                                // the retry timer.
                                case MessageType.E_VEZ_TCP_ACCEPTED:
                                    if ((res = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
                                        return (false);
                                    SetStateSm(VEZDriver.StateType.S_IDLE);
                                    return(true);
                                case MessageType.E_VEZ_TCP_CONNECTED:
                                    if ((res = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
                                        return (false);
                                    SetStateSm(VEZDriver.StateType.S_IDLE);
                                    return(true);
                                // A rejection goes back to S_START. From there only a new E_START
                                // moves the link on.
                                case MessageType.E_VEZ_TCP_REJECTED:
                                    SetStateSm(VEZDriver.StateType.S_START);
                                    return(true);
                                // A connect request confirmed during the wait skips S_IDLE and
                                // goes straight to S_CONNECTED.
                                case MessageType.E_VEZ_CR:
                                    if ((res = ProcessHandler(HandlerType.eConnConfirm, msg)) <= 0)
                                        return (false);
                                    SetStateSm(VEZDriver.StateType.S_CONNECTED);
                                    return(true);
                                // On each retry timer event the device status is sent again, and
                                // the state stays the same.
                                case MessageType.E_TIMER:
                                    if ((res = ProcessHandler(HandlerType.eSendDeviceStatus, msg)) <= 0)
                                        return(false);
                                    return(true);
                                // A closed socket falls back to waiting for a new one. SetStateSm
                                // stops the timer because the state is leaving S_TCP_WAIT_ACCEPT.
                                case MessageType.E_SOCKET_CLOSED:
                                    SetStateSm(VEZDriver.StateType.S_TCP_CLOSED);
                                    return(true);
                            }
                            break;
                        // In S_IDLE only status, POS action requests and connect or disconnect
                        // requests are handled. All other events go on to the common switch.
                        case StateType.S_IDLE:
                            switch (smevent)
                            {
                                case MessageType.EFT_M_SEND_STATUS:
                                    if ((res = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
                                        return(false);
                                    return(true);
                                // POS action requests go out as UI-data frames, so they do not use
                                // the frame counters.
                                case MessageType.EFT_M_POS_ACTION_REQ:
                                    if ((res = ProcessHandler(HandlerType.eSendPosActionReq, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.E_VEZ_CR:
                                    if ((res = ProcessHandler(HandlerType.eConnConfirm, msg)) <= 0)
                                        return(false);
                                    SetStateSm(StateType.S_CONNECTED);
                                    return(true);
                                // A disconnect request is confirmed even though the link is
                                // already idle. SetStateSm does nothing because the state does not
                                // change.
                                case MessageType.E_VEZ_DR:
                                    if ((res = ProcessHandler(HandlerType.eDisconnConfirm, msg)) <= 0)
                                        return(false);
                                    SetStateSm(VEZDriver.StateType.S_IDLE);
                                    return(true);
                            }
                            break;
                        // In S_CONNECTED the response events become I-data frames numbered with
                        // sendFN.
                        case StateType.S_CONNECTED:
                            switch (smevent)
                            {
                                // A repeated connect request is confirmed again, and the state
                                // stays S_CONNECTED.
                                case MessageType.E_VEZ_CR:
                                    if ((res = ProcessHandler(HandlerType.eConnConfirm, msg)) <= 0)
                                        return(false);
                                    SetStateSm(VEZDriver.StateType.S_CONNECTED);
                                    return(true);
                                case MessageType.E_VEZ_DR:
                                    if ((res = ProcessHandler(HandlerType.eDisconnConfirm, msg)) <= 0)
                                        return(false);
                                    SetStateSm(VEZDriver.StateType.S_IDLE);
                                    return(true);
                                case MessageType.EFT_M_SEND_STATUS:
                                    if ((res = ProcessHandler(HandlerType.eSendStatus, msg)) <= 0)
                                        return(false);
                                    return(true);
                                // Each case below builds one I-data frame through its handler and
                                // leaves the state as it is.
                                case MessageType.EFT_M_OPEN_RESPONSE:
                                    if ((res = ProcessHandler(HandlerType.eSendOpenResponse, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_CLOSE_RESPONSE:
                                    if ((res = ProcessHandler(HandlerType.eSendCloseResponse, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_XACT_RESPONSE:
                                    if ((res = ProcessHandler(HandlerType.eSendXactResponse, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_COMMIT_RESPONSE:
                                    if ((res = ProcessHandler(HandlerType.eSendCommitResponse, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_PROC_NOTI_DCC:
                                    if ((res = ProcessHandler(HandlerType.eSendProcessNotificationDCC, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_PROC_NOTI_LOY:
                                    if ((res = ProcessHandler(HandlerType.eSendProcessNotificationLoy, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_XACT_ERROR:
                                    if ((res = ProcessHandler(HandlerType.eSendErrorStatusMsg, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_DC_RESP:
                                    if ((res = ProcessHandler(HandlerType.eSendDCResponseMsg, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_DEVICE_ACCESS_RESP:
                                    if ((res = ProcessHandler(HandlerType.eSendDAResponseMsg, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_BALANCE_RECORD:
                                    if ((res = ProcessHandler(HandlerType.eSendBalReply, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_PRINT_RESPONSE:
                                    if ((res = ProcessHandler(HandlerType.eSendPrintResponse, msg)) <= 0)
                                        return(false);
                                    return(true);
                                case MessageType.EFT_M_EFT_PRINT_REQ:
                                    if ((res = ProcessHandler(HandlerType.eInitSendReceipt, msg)) <= 0)
                                        return(false);
                                    if ((res = ProcessHandler(HandlerType.eSendReceipt, msg)) <= 0)
                                        return(false);
                                    // SendReceipt returns 1 when it sent a line, so the driver
                                    // waits in S_EFT_PRINT for the FT_RR. It returns 2 when no
                                    // lines are left. For example, a receipt with 0 lines returns
                                    // 2 at once and the state stays S_CONNECTED.
                                    if (res == 1)
                                    {
                                        SetStateSm(VEZDriver.StateType.S_EFT_PRINT);
                                        return(true);
                                    }
                                    if (res == 2)
                                    {
                                        SetStateSm(VEZDriver.StateType.S_CONNECTED);
                                        return(true);
                                    }
                                    SetStateSm(VEZDriver.StateType.S_EFT_PRINT);
                                    return(true);
                                // These events leave the switch and go on to the common switch
                                // below. That switch does not list them, so OnEventSm returns
                                // false for them.
                                case MessageType.EFT_M_CLOSE_REQUEST:
                                case MessageType.EFT_M_PROC_ACK:
                                case MessageType.EFT_M_PROC_ACK_LOY:
                                case MessageType.EFT_M_BALANCE_END:
                                    break;
                            }
                            break;
                        // While printing, each E_VEZ_RR posted by ReceiveFrameAck sends the next
                        // receipt line.
                        case StateType.S_EFT_PRINT:
                            switch (smevent)
                            {
                                // The same 1 or 2 logic as when printing starts. The driver stays
                                // in S_EFT_PRINT while lines remain and goes back to S_CONNECTED
                                // once SendReceipt reports the end.
                                case MessageType.E_VEZ_RR:
                                    if ((res = ProcessHandler(HandlerType.eSendReceipt, msg)) <= 0)
                                        return(false);
                                    if (res == 1)
                                    {
                                        SetStateSm(VEZDriver.StateType.S_EFT_PRINT);
                                        return(true);
                                    }
                                    if (res == 2)
                                    {
                                        SetStateSm(VEZDriver.StateType.S_CONNECTED);
                                        return(true);
                                    }
                                    SetStateSm(VEZDriver.StateType.S_EFT_PRINT);
                                    return(true);
                                // A disconnect or connect request during printing leaves print
                                // mode at once, without reaching the end of the receipt.
                                case MessageType.E_VEZ_DR:
                                    if ((res = ProcessHandler(HandlerType.eDisconnConfirm, msg)) <= 0)
                                        return(false);
                                    SetStateSm(VEZDriver.StateType.S_IDLE);
                                    return(true);
                                case MessageType.E_VEZ_CR:
                                    if ((res = ProcessHandler(HandlerType.eConnConfirm, msg)) <= 0)
                                        return(false);
                                    SetStateSm(VEZDriver.StateType.S_CONNECTED);
                                    return(true);
                            }
                            break;
                    }
                    // Handles events in the same way in every state, but only for events the
                    // current state did not handle first. Any event not listed here makes
                    // OnEventSm return false.
                    switch (smevent)
                    {
                        case MessageType.EFT_M_SEND_STATUS:
                            // Called directly and not through ProcessHandler, so this send leaves
                            // no handler entry in smLog.
                            if ((res = SendStatus(msg)) <= 0)
                                return (false);
                            break;
                        case MessageType.EFT_M_SEND_STATUS2:
                            if ((res = SendStatus2(msg)) <= 0)
                                return (false);
                            break;
                        // A closed socket in any state without its own case goes back to
                        // S_TCP_CLOSED. If the state was S_TCP_WAIT_ACCEPT, that state handles the
                        // event itself.
                        case MessageType.E_SOCKET_CLOSED:
                            SetStateSm(VEZDriver.StateType.S_TCP_CLOSED);
                            break;
                        // Acknowledgements that arrive outside S_EFT_PRINT are accepted and
                        // ignored.
                        case MessageType.E_VEZ_RR:
                            break;
                        default:
                            return (false);
                    }
                    break;
            }
            return (true);
        }

        /// <summary>
        /// Gives the log text for a state. INVALID_STATE and any value outside the enum give
        /// "(unknown)".
        /// </summary>
        public static string StateName(StateType s)
        {
            switch (s)
            {
                case StateType.S_START:
                    return "S_START";
                case StateType.S_TCP_CLOSED:
                    return "S_TCP_CLOSED";
                case StateType.S_TCP_WAIT_ACCEPT:
                    return "S_TCP_WAIT_ACCEPT";
                case StateType.S_IDLE:
                    return "S_IDLE";
                case StateType.S_CONNECTED:
                    return "S_CONNECTED";
                case StateType.S_EFT_PRINT:
                    return "S_EFT_PRINT";
                default:
                    return "(unknown)";
            }
        }

        /// <summary>
        /// Calls the handler for the given enum value and appends " Name(result)" to smLog, for
        /// example " SendStatus(1)". It returns the handler's result unchanged, so callers can use
        /// the 1 or 2 results of EvalConnectionMode and SendReceipt.
        /// </summary>
        private int ProcessHandler(HandlerType s, Message msg)
        {
            string txt;
            int ret;
            switch (s)
            {
                case HandlerType.eEvalReceivedMsg:
                    txt = "EvalReceivedMsg";
                    ret = EvalReceivedMsg(msg);
                    break;
                case HandlerType.eSendStatus:
                    txt = "SendStatus";
                    ret = SendStatus(msg);
                    break;
                case HandlerType.eSendStatus2:
                    txt = "SendStatus2";
                    ret = SendStatus2(msg);
                    break;
                case HandlerType.eEvalConnectionMode:
                    txt = "EvalConnectionMode";
                    ret = EvalConnectionMode(msg);
                    break;
                case HandlerType.eSendDeviceStatus:
                    txt = "SendDeviceStatus";
                    ret = SendDeviceStatus(msg);
                    break;
                case HandlerType.eStartTimerRetry:
                    txt = "StartTimerRetry";
                    ret = StartTimerRetry(msg);
                    break;
                case HandlerType.eStopTimer:
                    txt = "StopTimer";
                    ret = StopTimer(msg);
                    break;
                case HandlerType.eConnConfirm:
                    txt = "ConnConfirm";
                    ret = ConnConfirm(msg);
                    break;
                case HandlerType.eSendPosActionReq:
                    txt = "SendPosActionReq";
                    ret = SendPosActionReq(msg);
                    break;
                case HandlerType.eDisconnConfirm:
                    txt = "DisconnConfirm";
                    ret = DisconnConfirm(msg);
                    break;
                case HandlerType.eSendOpenResponse:
                    txt = "SendOpenResponse";
                    ret = SendOpenResponse(msg);
                    break;
                case HandlerType.eSendCloseResponse:
                    txt = "SendCloseResponse";
                    ret = SendCloseResponse(msg);
                    break;
                case HandlerType.eSendXactResponse:
                    txt = "SendXactResponse";
                    ret = SendXactResponse(msg);
                    break;
                case HandlerType.eSendCommitResponse:
                    txt = "SendCommitResponse";
                    ret = SendCommitResponse(msg);
                    break;
                case HandlerType.eSendProcessNotificationDCC:
                    txt = "SendProcessNotificationDCC";
                    ret = SendProcessNotificationDCC(msg);
                    break;
                case HandlerType.eSendProcessNotificationLoy:
                    txt = "SendProcessNotificationLoy";
                    ret = SendProcessNotificationLoy(msg);
                    break;
                case HandlerType.eSendErrorStatusMsg:
                    txt = "SendErrorStatusMsg";
                    ret = SendErrorStatusMsg(msg);
                    break;
                case HandlerType.eSendDCResponseMsg:
                    txt = "SendDCResponseMsg";
                    ret = SendDCResponseMsg(msg);
                    break;
                case HandlerType.eSendDAResponseMsg:
                    txt = "SendDAResponseMsg";
                    ret = SendDAResponseMsg(msg);
                    break;
                case HandlerType.eSendBalReply:
                    txt = "SendBalReply";
                    ret = SendBalReply(msg);
                    break;
                case HandlerType.eSendPrintResponse:
                    txt = "SendPrintResponse";
                    ret = SendPrintResponse(msg);
                    break;
                case HandlerType.eInitSendReceipt:
                    txt = "InitSendReceipt";
                    ret = InitSendReceipt(msg);
                    break;
                case HandlerType.eSendReceipt:
                    txt = "SendReceipt";
                    ret = SendReceipt(msg);
                    break;
                // An unknown handler value gives 0, which every caller in OnEventSm treats as
                // failure.
                default:
                    txt = "(unknown)";
                    ret = 0;
                    break;
            }
            smLogBuf = String.Format(" {0}({1})", txt, ret);
            smLog += smLogBuf;
            return (ret);
        }

        // ändert Zustand, Log falls verändert
        private void SetStateSm(StateType s)
        {
            // Does nothing when the state does not change, so no timer is restarted and nothing is
            // logged.
            if (this.state == s)
                return;
            smLogBuf = String.Format(" -> {0} ", StateName(s));
            smLog += smLogBuf;
            int res;
            // Runs work for leaving the old state before the state field changes. Leaving
            // S_TCP_WAIT_ACCEPT clears the retry timer.
            switch (this.state)
            {
                case VEZDriver.StateType.S_TCP_WAIT_ACCEPT:
                    res = ProcessHandler(HandlerType.eStopTimer, msg0);
                    break;
            }
            // The new state is stored before the entry work runs. Only entering S_TCP_WAIT_ACCEPT
            // has entry work, which arms the retry timer.
            this.state = s;
            res = 1;
            switch (s)
            {
                case VEZDriver.StateType.S_TCP_WAIT_ACCEPT:
                    res = ProcessHandler(HandlerType.eStartTimerRetry, msg0);
                    break;
            }
            // res is 1 unless StartTimerRetry reports otherwise.
            if (res > 0)
                smIdleLogFlag = 0;
        }

        // zur automatischen Ausführung des Statemachines
        public bool OnEvent(Message msg)
        {
            // rc stays false when OnEventSm throws, so an exception reports the event as not
            // handled.
            bool rc = false;
            // smLog holds the log of this one event only.
            this.smLog = "";
            try
            {
                rc = OnEventSm(msg.type, msg);      // call Statemachine
            }
            catch (System.Exception ex)
            {
                // The exception is printed at debug level 1, separate from the state machine's own
                // debugSM level.
                DebugPrint.Print(1, "OnEventSm: {0}", ex.ToString());
            }
            // The log is printed only if something was written. A received frame does not write to
            // smLog, so it prints nothing here.
            if (smLog.Length > 1)
                DebugPrint.Print(debugSM, smLog);
            return (rc);
        }

        /// <summary>
        /// Fixed class name, with GetStateName, for callers that show the driver and its state.
        /// </summary>
        public string GetClassName()
        {
            return "VEZDriver";
        }
        public string GetStateName()
        {
            return StateName(this.state);
        }


        //-------------------------------------------------------------------------
        // Handler
        //-------------------------------------------------------------------------
        protected int StartTimerRetry(Message msg)
        {
            // Arms E_TIMER for this driver with 10000 passed to SetTimer. It does not read its
            // argument, which is why SetStateSm can pass msg0.
            Globals.mh.SetTimer(10000, MessageType.E_TIMER, this);
            return (1);
        }

        protected int StopTimer(Message msg)
        {
            // Clears the E_TIMER that StartTimerRetry set for this driver.
            Globals.mh.ClearTimer(MessageType.E_TIMER, this);
            return (1);
        }

        /// <summary>
        /// Answers a connect request with an empty FT_CC frame, using frame number 0 and the stored
        /// version.
        /// </summary>
        protected int ConnConfirm(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_CC, 0, this.version, vmsg2);
            return (1);
        }

        /// <summary>
        /// Answers a disconnect request with an empty FT_DC frame, using frame number 0 and the
        /// stored version.
        /// </summary>
        protected int DisconnConfirm(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_DC, 0, this.version, vmsg2);
            return (1);
        }

        /// <summary>
        /// Chooses the start path that OnEventSm uses for E_START: 1 when
        /// EFTSettings.ConnectionMode is above 0, 2 otherwise.
        /// </summary>
        protected int EvalConnectionMode(Message msg)
        {
            if (EFTSettings.ConnectionMode > 0)
                return (1);
            return (2);
        }

        /// <summary>
        /// Acts only on FT_RR. It raises sendFN so the next I-data frame gets the next number, then
        /// posts E_VEZ_RR to this driver, which moves receipt printing on. For any other frame type
        /// it does nothing.
        /// </summary>
        private void ReceiveFrameAck(byte ft)
        {
            if (ft == (byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR)
            {
                sendFN++;
                Globals.mh.MsgSend(MessageType.E_VEZ_RR, this);
            }
        }
        
        /// <summary>
        /// Logs the frame, checks it, sends any link-level answer (FT_RR or FT_REJ) and posts what
        /// it means as a new event. It returns 0 only for a frame that fails ValidateFrame, and 1
        /// for every other frame, including frame types not listed below.
        /// </summary>
        protected int EvalReceivedMsg(Message msg)
        {
            VEZmsg vmsg = (VEZmsg)msg.data;
            DebugPrint.Print(debugSM, "<- {0:-30s} {1:X2} {2:X2} {3:s}", vmsg.FrameName(), vmsg.FT(), vmsg.FN(), vmsg.MessageName());
            DebugPrint.Print(debugSM, vmsg.raw, vmsg.rptr);
            // An invalid frame is rejected at once and nothing is dispatched.
            if (!vmsg.ValidateFrame())
            {
                VEZmsg vmsg2 = new VEZmsg();
                Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_REJ, 0, this.version, vmsg2);
                return(0);
            }
            switch (vmsg.FT())
            {
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA:
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA:
                    switch (vmsg.FT())
                    {
                        case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA:
                            {
                                // A frame number equal to the last accepted one is a repeat. It is
                                // acknowledged again but not passed on, so the other side stops
                                // resending and the content is not handled twice.
                                if (vmsg.FN() == recvFN)
                                {
                                    DebugPrint.Print(2, "[VEZDriver::EvalReceivedMsg] duplicate frame");
                                    VEZmsg vmsg2 = new VEZmsg();
                                    Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR, 0, this.version, vmsg2);
                                }
                                else
                                {
                                    // Read_I_Data decides which event the content becomes. E_ERROR
                                    // means it could not be read, and the frame is rejected
                                    // without changing recvFN.
                                    MessageType newtype = vmsg.Read_I_Data();
                                    if (newtype == MessageType.E_ERROR)
                                    {
                                        VEZmsg vmsg2 = new VEZmsg();
                                        Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_REJ, 0, this.version, vmsg2);
                                    }
                                    else
                                    {
                                        // recvFN is stored before the acknowledgement, so a resend
                                        // of this frame is seen as a repeat. The content goes to
                                        // Globals.eftdrv and not to this driver.
                                        this.recvFN = vmsg.FN();
                                        VEZmsg vmsg2 = new VEZmsg();
                                        Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR, 0, this.version, vmsg2);
                                        Globals.mh.MsgSend(newtype, Globals.eftdrv);
                                    }
                                }
                            }
                            break;
                        case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA:
                            // In S_TCP_WAIT_ACCEPT a UI frame carries the connection answer.
                            // readConnectionMsg fills EFTState.ConnState, and the values 10, 11
                            // and 99 map to the accepted, connected and rejected events. Other
                            // values post nothing, and the state keeps waiting. In any other state
                            // a UI frame posts EFT_M_SEND_STATUS, which is answered with a status
                            // frame.
                            if (this.state == StateType.S_TCP_WAIT_ACCEPT)
                            {
                                vmsg.readConnectionMsg();
                                switch (EFTState.ConnState)
                                {
                                    case 10:
                                        Globals.mh.MsgSend(MessageType.E_VEZ_TCP_ACCEPTED, this);
                                        break;
                                    case 11:
                                        Globals.mh.MsgSend(MessageType.E_VEZ_TCP_CONNECTED, this);
                                        break;
                                    case 99:
                                        Globals.mh.MsgSend(MessageType.E_VEZ_TCP_REJECTED, this);
                                        break;
                                }
                            }
                            else
                                Globals.mh.MsgSend(MessageType.EFT_M_SEND_STATUS, this);
                            break;
                    }
                    break;
                // A connect request resets both counters and takes the new version from the
                // extension byte, then posts E_VEZ_CR. Frames that follow use sendFN 0 and accept
                // a first frame numbered 0.
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_CR:
                    ReceiveFrameAck(vmsg.FT());
                    this.recvFN = 255;
                    this.sendFN = 0;
                    this.version = vmsg.FEXT();
                    Globals.mh.MsgSend(MessageType.E_VEZ_CR, this);
                    break;
                // A disconnect request resets the counters and version in the same way as FT_CR,
                // then posts E_VEZ_DR.
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_DR:
                    ReceiveFrameAck(vmsg.FT());
                    this.recvFN = 255;
                    this.sendFN = 0;
                    this.version = vmsg.FEXT();
                    Globals.mh.MsgSend(MessageType.E_VEZ_DR, this);
                    break;
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_DC:
                    ReceiveFrameAck(vmsg.FT());
                    break;
                // An acknowledgement is reported to Globals.port as E_VEZ_RR. ReceiveFrameAck then
                // raises sendFN and also posts E_VEZ_RR to this driver.
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR:
                    Globals.mh.MsgSend(MessageType.E_VEZ_RR, Globals.port);
                    ReceiveFrameAck(vmsg.FT());
                    break;
                // A reject is only reported to Globals.port, and sendFN stays the same.
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_REJ:
                    Globals.mh.MsgSend(MessageType.E_VEZ_REJ, Globals.port);
                    break;
                // A test frame is answered by posting a status request to this driver.
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_TST:
                    Globals.mh.MsgSend(MessageType.EFT_M_SEND_STATUS, this);
                    break;
            }
            return (1);
        }

        /// <summary>
        /// The device status and the three senders below go out as UI-data frames with frame number
        /// 0 and version 0, so they do not change or depend on the counters.
        /// </summary>
        protected int SendDeviceStatus(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setDeviceStatus();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA, 0, 0, vmsg2);
            return (1);
        }

        protected int SendStatus(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setStatus();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA, 0, 0, vmsg2);
            return (1);
        }

        protected int SendStatus2(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setStatus2();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA, 0, 0, vmsg2);
            return (1);
        }

        protected int SendPosActionReq(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setPosActionReq();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA, 0, 0, vmsg2);
            return (1);
        }

        /// <summary>
        /// This and the following I-data senders all stamp the frame with the current sendFN and
        /// version. sendFN only goes up when FT_RR arrives, so two frames sent before an
        /// acknowledgement carry the same number.
        /// </summary>
        protected int SendOpenResponse(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setOpenResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendXactResponse(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setXactResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendCommitResponse(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setCommitResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendProcessNotificationDCC(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setProcessNotificationDCC();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendProcessNotificationLoy(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setProcessNotificationLoy();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendCloseResponse(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setCloseResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendPrintResponse(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setPrintResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendDCResponseMsg(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setDCResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        protected int SendDAResponseMsg(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setDAResponse();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        /// <summary>
        /// Resets the receipt position before a print run. OnEventSm always calls it just before
        /// SendReceipt.
        /// </summary>
        protected int InitSendReceipt(Message msg)
        {
            EFTState.actualReceiptLine = 0;
            return 1;
        }

        /// <summary>
        /// Returns 2 and posts EFT_M_EFT_PRINT_REQ_END to Globals.eftdrv once actualReceiptLine has
        /// reached Receipt.Count. Otherwise it sends one print request frame and returns 1. The
        /// line index is not changed in this method.
        /// </summary>
        protected int SendReceipt(Message msg)
        {
            if (EFTState.Receipt.Count <= EFTState.actualReceiptLine)
            {
                Globals.mh.MsgSend(MessageType.EFT_M_EFT_PRINT_REQ_END, Globals.eftdrv);
                return 2;
            }
            // After the check above this is always true, so a frame is sent on every path that
            // reaches it.
            if (EFTState.Receipt.Count > EFTState.actualReceiptLine)
            {
                VEZmsg vmsg2 = new VEZmsg();
                vmsg2.setPrintReq();
                Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            }
            return 1;
        }

        /// <summary>
        /// Sends an error status as an I-data frame when OnEventSm gets EFT_M_XACT_ERROR in
        /// S_CONNECTED.
        /// </summary>
        protected int SendErrorStatusMsg(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setErrorStatusMsg();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        /// <summary>
        /// Sends the balance reply as an I-data frame, one per EFT_M_BALANCE_RECORD event in
        /// S_CONNECTED.
        /// </summary>
        protected int SendBalReply(Message msg)
        {
            VEZmsg vmsg2 = new VEZmsg();
            vmsg2.setBalReply();
            Globals.port.SendFrame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, this.sendFN, this.version, vmsg2);
            return (1);
        }

        /// <summary>
        /// Debug level used for the state machine log and for the frame traces in EvalReceivedMsg.
        /// </summary>
        protected int debugSM = 12;
    }
}
