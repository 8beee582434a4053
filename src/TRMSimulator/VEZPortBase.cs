/*
 * Runs a message-driven state machine that moves outgoing VEZ frames over a serial port or a
 * socket, with the socket address either taken from settings or learned from a received broadcast.
 * OnEvent is the entry point: it hands each posted Message to OnEventSm, which picks a branch by
 * current state and event, runs handlers through ProcessHandler and changes state through
 * SetStateSm. SetStateSm's exit and entry steps start and stop the single E_TIMER. Frames enter
 * vezMsgQueue through SendFrame and leave one per E_SEND_NEXT_MSG; information frames then wait
 * for an RR or REJ reply, with timed resends. Serial and socket callbacks become messages posted
 * back to this object or to Globals.vezdrv.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace TRMSimulator {


    /// <summary>
    /// Link-side port that owns at most one SocketHandler and one SerialHandler at a time. It is
    /// driven only through OnEvent and the handler callbacks, which post messages rather than
    /// change state directly.
    /// </summary>
    public class VEZPortBase : MessageTarget, SocketHandlerClient
    {
        /// <summary>
        /// SS_* states and S_SERIAL_* states form the serial path. S_CLOSED through
        /// S_SENDING_ACK_MSG form the socket path, and S_BROADCAST waits for a broadcast that names
        /// the socket peer. *_SENDING_ACK_MSG states hold a sent information frame until RR, REJ or
        /// retry exhaustion, while *_SENDING_UN_ACK_MSG states wait only for the send to complete.
        /// INVALID_STATE has no branch in OnEventSm and maps to "(unknown)" in StateName.
        /// </summary>
        public enum StateType
        {
            S_START,
            S_SERIAL_CLOSED,
            S_SERIAL_OPEN,
            SS_SENDING_UN_ACK_MSG,
            SS_SENDING_ACK_MSG,
            S_BROADCAST,
            S_CLOSED,
            S_WAIT_CONNECT_SOCKET,
            S_OPEN,
            S_SENDING_UN_ACK_MSG,
            S_SENDING_ACK_MSG,
            INVALID_STATE
        }

        /// <summary>
        /// Keys for ProcessHandler, one per handler method of the matching name. Invalid_Handler,
        /// or any unmapped value, yields 0, which OnEventSm treats as a failed step.
        /// </summary>
        private enum HandlerType
        {
            eConnectError,
            eRemoveSendMsg,
            eEvalSocketMode,
            eConnectSerial,
            eTestNextVezFrame,
            eGetNextVezFrame,
            eSendVezFrameS,
            eStartTimerRetrySend,
            eResetRetryCounter,
            eStopTimer,
            eIsNullRetry,
            eConnectBroadcastSocket,
            eTranslateBroadcast,
            eConnectSocket2,
            eStartTimerRetryConnect,
            eConnectSocket,
            eStartTimerSocket,
            eSocketOpen,
            eSendVezFrame,
            eCloseSocket,
            Invalid_Handler
        }


        /// <summary>
        /// Trace of a single event: cleared by OnEvent, appended to by OnEventSm, ProcessHandler
        /// and SetStateSm, then printed once at the debugSM level.
        /// </summary>
        protected string smLog;
        /// <summary>
        /// Scratch string for the piece currently being appended to smLog.
        /// </summary>
        protected string smLogBuf;
        /// <summary>
        /// Set to 0 by SetStateSm whenever the entry step of a state change returns a positive
        /// result.
        /// </summary>
        protected int smIdleLogFlag;
        /// <summary>
        /// Message argument given to the exit and entry handlers run by SetStateSm; none of those
        /// handlers reads it.
        /// </summary>
        protected Message msg0;
        protected StateType state;
        /// <summary>
        /// Debug level passed to DebugPrint for state traces and frame dumps.
        /// </summary>
        protected int debugSM = 11;
        /// <summary>
        /// Milliseconds to wait for an RR or REJ after an information frame. It is used on entry to
        /// an *_SENDING_ACK_MSG state and again by IsNullRetry for each resend.
        /// </summary>
        private static int VEZ51_ECR_DATA_LINK_TIMEOUT = 750;
        /// <summary>
        /// Start value of retryCounter. With 2, a frame is sent once and resent at most twice
        /// before the port gives up waiting (see IsNullRetry).
        /// </summary>
        private static int VEZ51_SEND_RETRY_COUNT = 2;
        private SocketHandler sh;
        private SerialHandler serialh;
        /// <summary>
        /// Counts down in IsNullRetry. It is reloaded only by ResetRetryCounter on entry to an
        /// *_SENDING_ACK_MSG state.
        /// </summary>
        private int retryCounter;
        /// <summary>
        /// Frame last taken off the queue by GetNextVezFrame. Resends after a timeout or REJ
        /// transmit this same object again, not a new queue entry.
        /// </summary>
        private VEZmsg vezMsgActual;
        /// <summary>
        /// Outgoing frames in FIFO order. SendFrame adds to the tail; GetNextVezFrame and
        /// RemoveSendMsg take from the head.
        /// </summary>
        private Queue<VEZmsg> vezMsgQueue = new Queue<VEZmsg>();
        /// <summary>
        /// Inbound frame being assembled across OnReceiveData calls. It is null between frames.
        /// </summary>
        private VEZmsg receiveMsg;


        /// <summary>
        /// Returns true when the event was handled and false when it matched no branch or a handler
        /// step returned 0 or less. Each state block either returns or breaks. A break means the
        /// state has no case for this event, and control falls to the shared switch at the end.
        /// There, E_SOCKET_CLOSED and E_SEND_NEXT_MSG still get handled, and anything else returns
        /// false with no state change.
        /// </summary>
        public bool OnEventSm(MessageType smevent, Message msg)
        {
            // Appends "event X: STATE -> " so the log reads as one line per event, followed by
            // handler results and any new state.
            this.smLogBuf = String.Format("event {0}: {1} -> ", Message.Name(smevent), StateName(this.state));
            this.smLog = this.smLog + smLogBuf;
            switch (this.state) {
                case StateType.S_START:
                    switch (smevent) {
                        case MessageType.E_START: {
                            int r;
                            // EvalSocketMode maps EFTSettings.ConnectionMode to a result: mode 0
                            // gives 1 (serial), modes 1 and 2 give 2 and 3 (socket, both via
                            // S_CLOSED), and mode 3 gives 4 (broadcast). For example, mode 2
                            // returns 3, and the E_CONNECT it posted is then handled in S_CLOSED
                            // by ConnectSocket.
                            if ((r = this.ProcessHandler(HandlerType.eEvalSocketMode, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.S_SERIAL_CLOSED);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_CLOSED);
                                return (true);
                            } else if (r == 3) {
                                this.SetStateSm(StateType.S_CLOSED);
                                return (true);
                            } else if (r == 4) {
                                this.SetStateSm(StateType.S_BROADCAST);
                                return (true);
                            } else
                                this.SetStateSm(StateType.S_SERIAL_CLOSED);
                            return (true);
                        }
                    // eventblock E_START end
                    }
                break;
                case StateType.S_SERIAL_CLOSED:
                    switch (smevent) {
                        case MessageType.E_CONNECT: {
                            int r;
                            // ConnectSerial returns 2 when the port fails to open. Staying in
                            // S_SERIAL_CLOSED is then a no-op in SetStateSm, so no entry step or
                            // timer runs and the state waits for the next E_CONNECT.
                            if ((r = this.ProcessHandler(HandlerType.eConnectSerial, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.S_SERIAL_OPEN);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_SERIAL_CLOSED);
                                return (true);
                            } else
                                this.SetStateSm(StateType.S_SERIAL_OPEN);
                            return (true);
                        }
                    // eventblock E_CONNECT end
                    }
                break;
                case StateType.S_SERIAL_OPEN:
                    switch (smevent) {
                        case MessageType.E_SEND_NEXT_MSG: {
                            int r;
                            // GetNextVezFrame returns 0 on an empty queue, so an E_SEND_NEXT_MSG
                            // with nothing queued makes OnEventSm return false here.
                            if ((r = this.ProcessHandler(HandlerType.eGetNextVezFrame, msg)) <= 0)
                                return false;
                            // SendVezFrameS returns 2 for an information frame, leading to the
                            // acknowledged state; its entry step arms the 750 ms timer and reloads
                            // the retry counter. Any other frame type returns 1 and leads to the
                            // unacknowledged state.
                            if ((r = this.ProcessHandler(HandlerType.eSendVezFrameS, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.SS_SENDING_UN_ACK_MSG);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.SS_SENDING_ACK_MSG);
                                return (true);
                            } else
                                this.SetStateSm(StateType.SS_SENDING_UN_ACK_MSG);
                            return (true);
                        }
                    // eventblock E_SEND_NEXT_MSG end
                    }
                break;
                case StateType.SS_SENDING_UN_ACK_MSG:
                    switch (smevent) {
                        // Completion of a frame that needs no reply returns the port to
                        // S_SERIAL_OPEN. Its entry step, TestNextVezFrame, reposts E_SEND_NEXT_MSG
                        // if more frames are queued.
                        case MessageType.E_SEND_MSG_FINISHED: {
                            this.SetStateSm(StateType.S_SERIAL_OPEN);
                            return (true);
                        }
                        // eventblock E_SEND_MSG_FINISHED end
                        case MessageType.E_SEND_NEXT_MSG: {
                            // A send request during transmission is accepted but not acted on. The
                            // frame stays queued, and TestNextVezFrame picks it up once the port
                            // is back in S_SERIAL_OPEN.
                            return (true);
                        }
                        // eventblock E_SEND_NEXT_MSG end
                    }
                break;
                case StateType.SS_SENDING_ACK_MSG:
                    switch (smevent) {
                        case MessageType.E_SEND_MSG_FINISHED: {
                            // Finishing the transmit is not enough here; the state keeps waiting
                            // for RR, REJ or the timer.
                            return (true);
                        }
                        // eventblock E_SEND_MSG_FINISHED end
                        case MessageType.E_TIMER: {
                            int r;
                            // On timeout the same frame is resent, then IsNullRetry decides
                            // whether to keep waiting. Trace with a counter of 2: the first
                            // timeout resends and counts down to 1, rearming the timer and staying
                            // put. The second timeout resends and counts down to 0, so the result
                            // is 2 and the port returns to S_SERIAL_OPEN. If the resend itself
                            // returns 0, the method returns false before the counter is touched.
                            if ((r = this.ProcessHandler(HandlerType.eSendVezFrameS, msg)) <= 0)
                                return false;
                            if ((r = this.ProcessHandler(HandlerType.eIsNullRetry, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                // Staying in the same state is a no-op in SetStateSm, so the
                                // counter is not reloaded. The timer IsNullRetry just set is not
                                // stopped.
                                this.SetStateSm(StateType.SS_SENDING_ACK_MSG);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_SERIAL_OPEN);
                                return (true);
                            } else
                                this.SetStateSm(StateType.SS_SENDING_ACK_MSG);
                            return (true);
                        }
                        // eventblock E_TIMER end
                        case MessageType.E_VEZ_RR: {
                            // RR ends the wait. Leaving SS_SENDING_ACK_MSG runs StopTimer, and
                            // entering S_SERIAL_OPEN checks for the next queued frame.
                            this.SetStateSm(StateType.S_SERIAL_OPEN);
                            return (true);
                        }
                        // eventblock E_VEZ_RR end
                        case MessageType.E_VEZ_REJ: {
                            int r;
                            // REJ is handled exactly like a timeout: the frame is resent and the
                            // same retry count is consumed.
                            if ((r = this.ProcessHandler(HandlerType.eSendVezFrameS, msg)) <= 0)
                                return false;
                            if ((r = this.ProcessHandler(HandlerType.eIsNullRetry, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.SS_SENDING_ACK_MSG);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_SERIAL_OPEN);
                                return (true);
                            } else
                                this.SetStateSm(StateType.SS_SENDING_ACK_MSG);
                            return (true);
                        }
                        // eventblock E_VEZ_REJ end
                        case MessageType.E_SEND_NEXT_MSG: {
                            return (true);
                        }
                        // eventblock E_SEND_NEXT_MSG end
                    }
                break;
                case StateType.S_BROADCAST:
                    switch (smevent) {
                        case MessageType.E_CONNECT: {
                            int r;
                            // Opens the broadcast listener and stays in S_BROADCAST; no timer is
                            // armed in this state.
                            if ((r = this.ProcessHandler(HandlerType.eConnectBroadcastSocket, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_BROADCAST);
                            return (true);
                        }
                        // eventblock E_CONNECT end
                        case MessageType.E_BROADCAST: {
                            int r;
                            // TranslateBroadcast returns 1 in all cases. When the broadcast
                            // matches, it also posts E_START, which the next case turns into a
                            // socket connection.
                            if ((r = this.ProcessHandler(HandlerType.eTranslateBroadcast, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_BROADCAST);
                            return (true);
                        }
                        // eventblock E_BROADCAST end
                        case MessageType.E_START: {
                            int r;
                            // ConnectSocket2 discards the broadcast handler and connects to the
                            // address and port just stored by TranslateBroadcast. Entering
                            // S_WAIT_CONNECT_SOCKET arms the 2000 ms connect timer.
                            if ((r = this.ProcessHandler(HandlerType.eConnectSocket2, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_WAIT_CONNECT_SOCKET);
                            return (true);
                        }
                        // eventblock E_START end
                    }
                break;
                case StateType.S_CLOSED:
                    switch (smevent) {
                        case MessageType.E_TIMER: {
                            int r;
                            // The 5000 ms retry timer re-evaluates the connection mode, which also
                            // posts a fresh E_CONNECT. For modes 1 and 2 the target is S_CLOSED
                            // again, which SetStateSm ignores, so the next step comes from that
                            // E_CONNECT rather than from a new timer.
                            if ((r = this.ProcessHandler(HandlerType.eEvalSocketMode, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.S_SERIAL_CLOSED);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_CLOSED);
                                return (true);
                            } else if (r == 3) {
                                this.SetStateSm(StateType.S_CLOSED);
                                return (true);
                            } else if (r == 4) {
                                this.SetStateSm(StateType.S_BROADCAST);
                                return (true);
                            } else
                                this.SetStateSm(StateType.S_SERIAL_CLOSED);
                            return (true);
                        }
                        // eventblock E_TIMER end
                        case MessageType.E_CONNECT: {
                            int r;
                            // Leaving S_CLOSED stops the retry timer before S_WAIT_CONNECT_SOCKET
                            // arms its own 2000 ms timer on the same E_TIMER.
                            if ((r = this.ProcessHandler(HandlerType.eConnectSocket, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_WAIT_CONNECT_SOCKET);
                            return (true);
                        }
                        // eventblock E_CONNECT end
                        case MessageType.E_BROADCAST: {
                            int r;
                            // A broadcast that arrives while closed is still evaluated, and the
                            // port moves to S_BROADCAST.
                            if ((r = this.ProcessHandler(HandlerType.eTranslateBroadcast, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_BROADCAST);
                            return (true);
                        }
                        // eventblock E_BROADCAST end
                    }
                break;
                case StateType.S_WAIT_CONNECT_SOCKET:
                    switch (smevent) {
                        case MessageType.E_SOCKET_OPEN: {
                            int r;
                            // The connection is up. Leaving this state clears the connect timer,
                            // and entering S_OPEN posts E_SEND_NEXT_MSG if frames are already
                            // queued.
                            if ((r = this.ProcessHandler(HandlerType.eSocketOpen, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_OPEN);
                            return (true);
                        }
                        // eventblock E_SOCKET_OPEN end
                        case MessageType.E_SOCKET_CLOSED: {
                            int r;
                            // A refused or dropped connection reports the error to Globals.vezdrv
                            // and falls back to S_CLOSED, whose entry arms the 5000 ms retry
                            // timer.
                            if ((r = this.ProcessHandler(HandlerType.eConnectError, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_CLOSED);
                            return (true);
                        }
                        // eventblock E_SOCKET_CLOSED end
                        case MessageType.E_TIMER: {
                            int r;
                            // The 2000 ms connect timer expired without E_SOCKET_OPEN, which is
                            // treated like a closed socket.
                            if ((r = this.ProcessHandler(HandlerType.eConnectError, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_CLOSED);
                            return (true);
                        }
                        // eventblock E_TIMER end
                    }
                break;
                case StateType.S_OPEN:
                    switch (smevent) {
                        case MessageType.E_SOCKET_CLOSED: {
                            int r;
                            // ConnectError disconnects and notifies Globals.vezdrv before the port
                            // waits in S_CLOSED for the retry timer.
                            if ((r = this.ProcessHandler(HandlerType.eConnectError, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_CLOSED);
                            return (true);
                        }
                        // eventblock E_SOCKET_CLOSED end
                        case MessageType.E_SEND_NEXT_MSG: {
                            int r;
                            // Same flow as the serial branch, but SendVezFrame also returns 0 when
                            // EFTState.bConnectionECR is false. That makes this event return false
                            // after the frame has already been taken into vezMsgActual.
                            if ((r = this.ProcessHandler(HandlerType.eGetNextVezFrame, msg)) <= 0)
                                return false;
                            if ((r = this.ProcessHandler(HandlerType.eSendVezFrame, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.S_SENDING_UN_ACK_MSG);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_SENDING_ACK_MSG);
                                return (true);
                            } else
                                this.SetStateSm(StateType.S_SENDING_UN_ACK_MSG);
                            return (true);
                        }
                        // eventblock E_SEND_NEXT_MSG end
                    }
                break;
                case StateType.S_SENDING_UN_ACK_MSG:
                    switch (smevent) {
                        case MessageType.E_SEND_MSG_FINISHED: {
                            this.SetStateSm(StateType.S_OPEN);
                            return (true);
                        }
                        // eventblock E_SEND_MSG_FINISHED end
                        case MessageType.E_ERROR: {
                            int r;
                            // A socket error during an unacknowledged send disconnects the handler
                            // but still moves to S_OPEN. Any following close notification is then
                            // handled by the S_OPEN E_SOCKET_CLOSED branch.
                            if ((r = this.ProcessHandler(HandlerType.eCloseSocket, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_OPEN);
                            return (true);
                        }
                        // eventblock E_ERROR end
                        case MessageType.E_SEND_NEXT_MSG: {
                            return (true);
                        }
                        // eventblock E_SEND_NEXT_MSG end
                    }
                break;
                case StateType.S_SENDING_ACK_MSG:
                    switch (smevent) {
                        case MessageType.E_SEND_MSG_FINISHED: {
                            return (true);
                        }
                        // eventblock E_SEND_MSG_FINISHED end
                        case MessageType.E_TIMER: {
                            int r;
                            // Socket counterpart of the serial timeout branch. It has the same
                            // resend-then-count-down sequence and the same two-resend limit
                            // starting from VEZ51_SEND_RETRY_COUNT.
                            if ((r = this.ProcessHandler(HandlerType.eSendVezFrame, msg)) <= 0)
                                return false;
                            if ((r = this.ProcessHandler(HandlerType.eIsNullRetry, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.S_SENDING_ACK_MSG);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_OPEN);
                                return (true);
                            } else
                                this.SetStateSm(StateType.S_SENDING_ACK_MSG);
                            return (true);
                        }
                        // eventblock E_TIMER end
                        case MessageType.E_VEZ_RR: {
                            // RR releases the port. The exit step stops the retry timer, and
                            // S_OPEN's entry looks for the next frame.
                            this.SetStateSm(StateType.S_OPEN);
                            return (true);
                        }
                        // eventblock E_VEZ_RR end
                        case MessageType.E_VEZ_REJ: {
                            int r;
                            if ((r = this.ProcessHandler(HandlerType.eSendVezFrame, msg)) <= 0)
                                return false;
                            if ((r = this.ProcessHandler(HandlerType.eIsNullRetry, msg)) <= 0)
                                return false;
                            if (r == 1) {
                                this.SetStateSm(StateType.S_SENDING_ACK_MSG);
                                return (true);
                            } else if (r == 2) {
                                this.SetStateSm(StateType.S_OPEN);
                                return (true);
                            } else
                                this.SetStateSm(StateType.S_SENDING_ACK_MSG);
                            return (true);
                        }
                        // eventblock E_VEZ_REJ end
                        case MessageType.E_ERROR: {
                            int r;
                            // An error while awaiting an acknowledgement disconnects and moves to
                            // S_OPEN. Leaving this state stops the retry timer, so no further
                            // resend fires.
                            if ((r = this.ProcessHandler(HandlerType.eCloseSocket, msg)) <= 0)
                                return false;
                            this.SetStateSm(StateType.S_OPEN);
                            return (true);
                        }
                        // eventblock E_ERROR end
                        case MessageType.E_SEND_NEXT_MSG: {
                            return (true);
                        }
                        // eventblock E_SEND_NEXT_MSG end
                    }
                break;
            }
            // Reached only through a break above, when the current state had no case for the
            // event.
            switch (smevent) {
                case MessageType.E_SOCKET_CLOSED: {
                    int r;
                    // ConnectError is called directly, not through ProcessHandler, so its result
                    // is not added to smLog.
                    if ((r = this.ConnectError(msg)) <= 0)
                        return false;
                    this.SetStateSm(StateType.S_CLOSED);
                    return (true);
                }
                // eventblock E_SOCKET_CLOSED end
                case MessageType.E_SEND_NEXT_MSG: {
                    int r;
                    // In states that cannot send (for example S_CLOSED or S_BROADCAST), the
                    // request discards the head frame instead of keeping it. RemoveSendMsg returns
                    // 0 on an empty queue, which makes this return false.
                    if ((r = this.RemoveSendMsg(msg)) <= 0)
                        return false;
                    return (true);
                }
                // eventblock E_SEND_NEXT_MSG end
            }
            return (false);
        }

        /// <summary>
        /// Gives the enum member's own name for traces, and "(unknown)" for INVALID_STATE or any
        /// other value.
        /// </summary>
        public static string StateName(StateType s)
        {
            switch (s)
            {
                case StateType.S_START: return "S_START";
                case StateType.S_SERIAL_CLOSED: return "S_SERIAL_CLOSED";
                case StateType.S_SERIAL_OPEN: return "S_SERIAL_OPEN";
                case StateType.SS_SENDING_UN_ACK_MSG: return "SS_SENDING_UN_ACK_MSG";
                case StateType.SS_SENDING_ACK_MSG: return "SS_SENDING_ACK_MSG";
                case StateType.S_BROADCAST: return "S_BROADCAST";
                case StateType.S_CLOSED: return "S_CLOSED";
                case StateType.S_WAIT_CONNECT_SOCKET: return "S_WAIT_CONNECT_SOCKET";
                case StateType.S_OPEN: return "S_OPEN";
                case StateType.S_SENDING_UN_ACK_MSG: return "S_SENDING_UN_ACK_MSG";
                case StateType.S_SENDING_ACK_MSG: return "S_SENDING_ACK_MSG";
            }
            return ("(unknown)");
        }

        /// <summary>
        /// Single dispatch point for all handlers, so every handler call made through it is logged
        /// as " Name(result)". The result is returned unchanged; callers in OnEventSm treat 0 or
        /// less as failure and use 1, 2, 3 or 4 to pick the next state.
        /// </summary>
        private int ProcessHandler(HandlerType s, Message msg)
        {
            String name;
            int r;
            switch (s)
            {
                case HandlerType.eConnectError: name = "ConnectError"; r = ConnectError(msg); break;
                case HandlerType.eRemoveSendMsg: name = "RemoveSendMsg"; r = RemoveSendMsg(msg); break;
                case HandlerType.eEvalSocketMode: name = "EvalSocketMode"; r = EvalSocketMode(msg); break;
                case HandlerType.eConnectSerial: name = "ConnectSerial"; r = ConnectSerial(msg); break;
                case HandlerType.eTestNextVezFrame: name = "TestNextVezFrame"; r = TestNextVezFrame(msg); break;
                case HandlerType.eGetNextVezFrame: name = "GetNextVezFrame"; r = GetNextVezFrame(msg); break;
                case HandlerType.eSendVezFrameS: name = "SendVezFrameS"; r = SendVezFrameS(msg); break;
                case HandlerType.eStartTimerRetrySend: name = "StartTimerRetrySend"; r = StartTimerRetrySend(msg); break;
                case HandlerType.eResetRetryCounter: name = "ResetRetryCounter"; r = ResetRetryCounter(msg); break;
                case HandlerType.eStopTimer: name = "StopTimer"; r = StopTimer(msg); break;
                case HandlerType.eIsNullRetry: name = "IsNullRetry"; r = IsNullRetry(msg); break;
                case HandlerType.eConnectBroadcastSocket: name = "ConnectBroadcastSocket"; r = ConnectBroadcastSocket(msg); break;
                case HandlerType.eTranslateBroadcast: name = "TranslateBroadcast"; r = TranslateBroadcast(msg); break;
                case HandlerType.eConnectSocket2: name = "ConnectSocket2"; r = ConnectSocket2(msg); break;
                case HandlerType.eStartTimerRetryConnect: name = "StartTimerRetryConnect"; r = StartTimerRetryConnect(msg); break;
                case HandlerType.eConnectSocket: name = "ConnectSocket"; r = ConnectSocket(msg); break;
                case HandlerType.eStartTimerSocket: name = "StartTimerSocket"; r = StartTimerSocket(msg); break;
                case HandlerType.eSocketOpen: name = "SocketOpen"; r = SocketOpen(msg); break;
                case HandlerType.eSendVezFrame: name = "SendVezFrame"; r = SendVezFrame(msg); break;
                case HandlerType.eCloseSocket: name = "CloseSocket"; r = CloseSocket(msg); break;
                default: name = "(unknown)"; r = 0; break;
            }
            this.smLogBuf = String.Format(" {0}({1})", name, r);
            this.smLog = this.smLog + smLogBuf;

            return (r);
        }

        /// <summary>
        /// Changes state in three steps: the exit step for the old state, the assignment, then the
        /// entry step for the new one. The exit step clears E_TIMER for each timed state.
        /// </summary>
        private void SetStateSm(StateType s)
        {
            // A transition to the current state does nothing. No log line is written, no timer is
            // stopped or started, and no counter is reset. The retry and re-evaluation branches
            // rely on this when they "stay".
            if (this.state == s)
                return;
            this.smLogBuf = String.Format(" -> {0} ", StateName(s));
            this.smLog = this.smLog + smLogBuf;
            int r;
            // The exit step must run before the entry step. Every timer uses E_TIMER on this
            // object, so clearing after arming would cancel the new state's timer. For example,
            // going from S_CLOSED to S_WAIT_CONNECT_SOCKET first clears the 5000 ms timer, then
            // arms the 2000 ms one.
            switch (this.state) {
                case StateType.SS_SENDING_ACK_MSG:
                    r = this.ProcessHandler(HandlerType.eStopTimer, this.msg0);
                break;
                case StateType.S_CLOSED:
                    r = this.ProcessHandler(HandlerType.eStopTimer, this.msg0);
                break;
                case StateType.S_WAIT_CONNECT_SOCKET:
                    r = this.ProcessHandler(HandlerType.eStopTimer, this.msg0);
                break;
                case StateType.S_SENDING_ACK_MSG:
                    r = this.ProcessHandler(HandlerType.eStopTimer, this.msg0);
                break;
            }
            this.state = s;
            // r starts at 1 so that states without an entry step still count as a successful entry
            // for the check below.
            r = 1;
            switch (s) {
                case StateType.S_SERIAL_OPEN:
                    // Entering an idle open state resumes sending if frames queued up while the
                    // port was busy.
                    r = this.ProcessHandler(HandlerType.eTestNextVezFrame, this.msg0);
                break;
                case StateType.SS_SENDING_ACK_MSG:
                    // Arms the reply timer and reloads the retry counter. Both happen only on a
                    // real entry, never on a same-state transition.
                    r = this.ProcessHandler(HandlerType.eStartTimerRetrySend, this.msg0);
                    r = this.ProcessHandler(HandlerType.eResetRetryCounter, this.msg0);
                break;
                case StateType.S_CLOSED:
                    // Entering S_CLOSED schedules the next attempt: the E_TIMER branch
                    // re-evaluates the connection mode after 5000 ms.
                    r = this.ProcessHandler(HandlerType.eStartTimerRetryConnect, this.msg0);
                break;
                case StateType.S_WAIT_CONNECT_SOCKET:
                    r = this.ProcessHandler(HandlerType.eStartTimerSocket, this.msg0);
                break;
                case StateType.S_OPEN:
                    r = this.ProcessHandler(HandlerType.eTestNextVezFrame, this.msg0);
                break;
                case StateType.S_SENDING_ACK_MSG:
                    r = this.ProcessHandler(HandlerType.eStartTimerRetrySend, this.msg0);
                    r = this.ProcessHandler(HandlerType.eResetRetryCounter, this.msg0);
                break;
            }
            if (r > 0)
                this.smIdleLogFlag = 0;
        }




        /// <summary>
        /// Public entry point for every message addressed to this port. It starts a fresh trace,
        /// runs the state machine and prints the trace. Any exception from a handler is caught
        /// here, so the caller just sees false and the state stays as it was when the exception was
        /// thrown.
        /// </summary>
        public bool OnEvent(Message msg)
        {
            bool ret = false;
            this.smLog = "";
            try {
                ret = this.OnEventSm(msg.type, msg);
            }
            catch (System.Exception e) {
                // Exceptions are printed at level 1, independent of debugSM.
                DebugPrint.Print(1, "OnEventSm: {0}", e.ToString());
            }
            // Prints only when something was logged; smLog is reset to empty at the top of each
            // call.
            if (this.smLog.Length > 1)
                DebugPrint.Print(this.debugSM, this.smLog);
            return (ret);
        }

        public String GetClassName()
        {
            return "PortBase";
        }


        public String GetStateName()
        {
            return VEZPortBase.StateName(this.state);
        }

        /// <summary>
        /// Disconnects and cleans up whichever handlers exist. Both are checked, since only one
        /// path may have created its handler.
        /// </summary>
        public void Cleanup()
        {
            if (this.sh != null) {
                this.sh.Disconnect();
                this.sh.Cleanup();
            }

            if (this.serialh != null) {
                this.serialh.Disconnect();
                this.serialh.Cleanup();
            }
        }

        //sendFrame: send a frame from the external of the state machine.
        public bool SendFrame(byte ft, byte fn, byte fext, VEZmsg frame)
        {
            // Writes the frame-type, frame-number and extension bytes into the frame before it is
            // queued, so it is ready for transmission as is.
            frame.WriteData(ft, fn, fext);
            this.vezMsgQueue.Enqueue(frame);
            // One E_SEND_NEXT_MSG is posted per queued frame. Whether it sends, waits or discards
            // depends on the state when it is handled, not on the state now.
            Globals.mh.MsgSend(MessageType.E_SEND_NEXT_MSG, this);
            return (true);
        }



        /// <summary>
        /// Returns 1 with no side effects.
        /// </summary>
        protected int Start(Message msg)
        {
            return (1);
        }

        //evaluate the intended socket connection mode and depending on it start the behaviour
        protected int EvalSocketMode(Message msg)
        {
            // Every known mode posts E_CONNECT to this port, so the connection step runs as a
            // separate event after the state change below.
            switch (EFTSettings.ConnectionMode) {
                case 0:
                    Globals.mh.MsgSend(new Message(MessageType.E_CONNECT), this);
                    return (1);
                case 1:
                    Globals.mh.MsgSend(new Message(MessageType.E_CONNECT), this);
                    return (2);
                case 2:
                    Globals.mh.MsgSend(new Message(MessageType.E_CONNECT), this);
                    return (3);
                case 3:
                    Globals.mh.MsgSend(new Message(MessageType.E_CONNECT), this);
                    return (4);
                // Returns 1 without posting E_CONNECT, so the machine moves to S_SERIAL_CLOSED and
                // waits there.
                default: //the safe way: try to put it into a predefined state ;-)
                    return (1);
            }
        }

        protected int ConnectSocket(Message msg)
        {
            // Sets the shared connection status shown outside the port before the handler is
            // created.
            EFTState.ConnectionState = EFTState.ConnType.connecting;
            String s = null;
            // Only mode 2 supplies "address:port" from settings. In mode 1 the handler receives a
            // null address string.
            if (EFTSettings.ConnectionMode == 2)
                s = EFTSettings.ConnectionIPString + ":" + EFTSettings.ConnectionIPPort;
            this.sh = new SocketHandler(this, s, false, false);
            return (1);
        }

        protected int ConnectSerial(Message msg)
        {
            EFTState.ConnectionState = EFTState.ConnType.connecting;
            this.serialh = new SerialHandler(this);
            // Opens the configured serial port and baud rate. Success gives result 1 and portopen;
            // failure gives result 2 and the error status.
            if (this.serialh.InitCom(EFTSettings.SerialPort, EFTSettings.SerialBaudrate)) {
                EFTState.ConnectionState = EFTState.ConnType.portopen;
                return (1);
            } else {
                EFTState.ConnectionState = EFTState.ConnType.error;
                return (2);
            }
        }

        protected int ConnectSocket2(Message msg)
        {
            EFTState.ConnectionState = EFTState.ConnType.connecting;
            String s = EFTSettings.ConnectionIPString + ":" + EFTSettings.ConnectionIPPort;
            // Disconnects and cleans up the existing handler, normally the broadcast listener,
            // before it is replaced by the new connection.
            if (this.sh != null) {
                this.sh.Disconnect();
                this.sh.Cleanup();
            }
            this.sh = new SocketHandler(this, s, false, false);
            return (1);
        }


        protected int ConnectBroadcastSocket(Message msg)
        {
            EFTState.ConnectionState = EFTState.ConnType.broadcast;
            String s = "127.0.0.0:33333";
            // Third constructor argument is true here and false in the other socket connects; the
            // listening address is the fixed string above.
            this.sh = new SocketHandler(this, s, true, false);
            return (1);
        }

        protected int CloseSocket(Message msg)
        {
            // Only disconnects. sh keeps referring to the same handler, which later steps such as
            // ConnectError and SendVezFrame still use.
            this.sh.Disconnect();
            return (1);
        }

        protected int StartTimerSocket(Message msg)
        {
            // Connect timeout for S_WAIT_CONNECT_SOCKET.
            Globals.mh.SetTimer(2000, MessageType.E_TIMER, this);
            return (1);
        }

        protected int StartTimerRetryConnect(Message msg)
        {
            // Delay before S_CLOSED re-evaluates the connection mode.
            Globals.mh.SetTimer(5000, MessageType.E_TIMER, this);
            return (1);
        }

        protected int StartTimerRetrySend(Message msg)
        {
            // The three timer starters, and StopTimer below, all use E_TIMER on this object, so at
            // most one timer meaning is active per state.
            Globals.mh.SetTimer(VEZ51_ECR_DATA_LINK_TIMEOUT, MessageType.E_TIMER, this);
            return (1);
        }

        protected int StopTimer(Message msg)
        {
            // Clears the pending E_TIMER for this target. SetStateSm calls this when leaving any
            // timed state.
            Globals.mh.ClearTimer(MessageType.E_TIMER, this);
            return (1);
        }

        protected int ResetRetryCounter(Message msg) //only to be called at transition to a sending state!
        {
            this.retryCounter = VEZ51_SEND_RETRY_COUNT;
            return (1);
        }

        protected int IsNullRetry(Message msg)
        {
            // Pre-decrements, so with a start value of 2 the first call gives 1 and rearms the
            // timer (result 1), while the second gives 0 and gives up (result 2). A counter
            // already at 0 or below also gives 2.
            if (--this.retryCounter > 0) {
                Globals.mh.SetTimer(VEZ51_ECR_DATA_LINK_TIMEOUT, MessageType.E_TIMER, this);
                return (1);
            } else
                return (2);
        }

        protected int ConnectError(Message msg)
        {
            // Disconnects, sets the error status, then forwards E_SOCKET_CLOSED to Globals.vezdrv,
            // the receiver of this port's connection events.
            this.sh.Disconnect();
            EFTState.ConnectionState = EFTState.ConnType.error;
            Globals.mh.MsgSend(MessageType.E_SOCKET_CLOSED, Globals.vezdrv);
            return (1);
        }

        protected int SocketOpen(Message msg)
        {
            // Sets the connected status and forwards E_SOCKET_OPEN to Globals.vezdrv.
            EFTState.ConnectionState = EFTState.ConnType.connected;
            Globals.mh.MsgSend(MessageType.E_SOCKET_OPEN, Globals.vezdrv);
            return (1);
        }

        protected int GetNextVezFrame(Message msg)
        {
            // Takes the head of the queue into vezMsgActual. On an empty queue vezMsgActual
            // becomes null and the result is 0.
            this.vezMsgActual = this.vezMsgQueue.Count > 0 ? this.vezMsgQueue.Dequeue() : null;
            if (this.vezMsgActual == null)
                return (0);
            else
                return (1);
        }

        protected int TestNextVezFrame(Message msg)
        {
            // Only posts a send request; the frame itself stays queued until the E_SEND_NEXT_MSG
            // is handled.
            if (this.vezMsgQueue.Count > 0)
                Globals.mh.MsgSend(MessageType.E_SEND_NEXT_MSG, this);
            return (1);
        }

        protected int SendVezFrame(Message msg)
        {
            // When the ECR connection flag is off, nothing is sent and the result is 0.
            if (!EFTState.bConnectionECR) {
                return (0);
            }

            if (this.vezMsgActual == null)
                return (0);
            DebugPrint.Print(
                debugSM,
                "-> {0:-30s} {1:X2} {2:X2} {3:s}",
                this.vezMsgActual.FrameName(),
                this.vezMsgActual.FT(),
                this.vezMsgActual.FN(),
                this.vezMsgActual.MessageName()
            );

            DebugPrint.Print(debugSM, this.vezMsgActual.raw, this.vezMsgActual.rptr);
            // Sends rptr bytes of raw. An information frame returns 2, so the caller waits for an
            // acknowledgement; other types return 1; a failed send returns 0.
            if (this.sh.SendData(this.vezMsgActual.raw, this.vezMsgActual.rptr)) {
                if (this.vezMsgActual.FT() == (byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA)
                    return (2);
                else
                    return (1);
            } else
                return (0);
        }

        /// <summary>
        /// Serial counterpart of SendVezFrame with the same 0/1/2 results. It does not check
        /// EFTState.bConnectionECR.
        /// </summary>
        protected int SendVezFrameS(Message msg)
        {
            if (this.vezMsgActual == null)
                return (0);
            DebugPrint.Print(
                debugSM,
                "-> {0:-30s} {1:X2} {2:X2} {3:s}",
                this.vezMsgActual.FrameName(),
                this.vezMsgActual.FT(),
                this.vezMsgActual.FN(),
                this.vezMsgActual.MessageName()
            );
            DebugPrint.Print(debugSM, this.vezMsgActual.raw, this.vezMsgActual.rptr);
            if (this.serialh.SendData(this.vezMsgActual.raw, this.vezMsgActual.rptr)) {
                if (this.vezMsgActual.FT() == (byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA)
                    return (2);
                else
                    return (1);
            } else
                return (0);
        }

        protected int RemoveSendMsg(Message msg)
        {
            // Drops the head frame without sending it.
            VEZmsg v = this.vezMsgQueue.Count > 0 ? this.vezMsgQueue.Dequeue() : null;

            if (v == null)
                return (0);
            // Reposts when frames remain, so repeated requests keep draining the queue one frame
            // per event until it is empty.
            if (this.vezMsgQueue.Count > 0)
                Globals.mh.MsgSend(MessageType.E_SEND_NEXT_MSG, this);
            return (1);
        }

        /// <summary>
        /// Translates socket notifications into messages posted to this port, so the state machine
        /// only changes inside OnEvent. Event numbers other than the four listed are ignored.
        /// </summary>
        public void OnSocketEvent(int eventNr, int error)
        {
            switch (eventNr) {
                case SocketHandler.FD_OPEN:
                    Globals.mh.MsgSendFromThread(new Message(MessageType.E_SOCKET_OPEN), this);
                    break;
                case SocketHandler.FD_CLOSE:
                    Globals.mh.MsgSendFromThread(new Message(MessageType.E_SOCKET_CLOSED), this);
                    break;
                case SocketHandler.FD_SENDED:
                    Globals.mh.MsgSendFromThread(new Message(MessageType.E_SEND_MSG_FINISHED), this);
                    break;
                case SocketHandler.FD_ERROR:
                    Globals.mh.MsgSendFromThread(new Message(MessageType.E_ERROR), this);
                    break;
            }
        }

        public void OnReceiveData(byte[] input, int len)
        {
            // Starts a new frame only when none is in progress, so bytes from several calls
            // accumulate in the same VEZmsg.
            if (this.receiveMsg == null)
                this.receiveMsg = new VEZmsg();
            // WriteRaw returns true once a complete frame has been gathered. Until then, nothing
            // is posted.
            if (this.receiveMsg.WriteRaw(input, len)) {
                Message m = new Message(MessageType.E_MSG_RECEIVED);

                m.data = this.receiveMsg;
                // The completed frame now belongs to the posted message, and the next call starts
                // a fresh one.
                this.receiveMsg = null;
                Globals.mh.MsgSendFromThread(m, Globals.vezdrv);
            }
        }

        public void OnReceiveBroadcast(byte[] input, int len, System.Net.EndPoint from)
        {
            char[] seps = { ':' };
            // EndPoint.ToString gives "host:port"; splitting on ':' and keeping the first part
            // leaves the host alone.
            string ip = from.ToString();
            string[] items = ip.Split(seps);
            if (items.Length > 0) {
                ip = items[0];
            }

            VEZmsg.VEZ_BROADCAST broadcast;
            broadcast.ip = ip;
            // Copies exactly len bytes into a new array, so the posted message does not share the
            // input array.
            broadcast.data = new byte[len];

            System.Array.Copy(input, broadcast.data, len);

            Message m = new Message(MessageType.E_BROADCAST);
            m.data = broadcast;

            // Posted to this port as E_BROADCAST, and handled by TranslateBroadcast in S_BROADCAST
            // or S_CLOSED.
            Globals.mh.MsgSendFromThread(m, this);
        }


        /// <summary>
        /// Parses a received broadcast as a TLV container. If the broadcast carries a matching TID,
        /// the port adopts the sender's address and the advertised port and posts E_START to
        /// connect. It returns 1 in every case, so a rejected or unmatched broadcast leaves the
        /// state machine in S_BROADCAST without error.
        /// </summary>
        protected unsafe int TranslateBroadcast(Message msg)
        {
            // Local frame used only for parsing; it is separate from the receiveMsg field used by
            // OnReceiveData.
            VEZmsg receiveMsg = new VEZmsg();
            DebugPrint.Print(debugSM, "broadcast received from IP " + ((VEZmsg.VEZ_BROADCAST)msg.data).ip);
            DebugPrint.Print(debugSM, ((VEZmsg.VEZ_BROADCAST)msg.data).data, ((VEZmsg.VEZ_BROADCAST)msg.data).data.Length);
            // Payloads longer than 2000 bytes are ignored before anything is copied into the frame
            // buffer.
            if (((VEZmsg.VEZ_BROADCAST)msg.data).data.Length > 2000) {
                return (1);
            }

            // Copies the payload byte by byte through a pinned pointer into the start of the
            // frame's data buffer.
            fixed (byte* pData = receiveMsg.data.bin) {
                for (int i = 0; i < (((VEZmsg.VEZ_BROADCAST)msg.data).data.Length); i++) {
                    pData[i] = ((VEZmsg.VEZ_BROADCAST)msg.data).data[i];
                }
            }
            // datasize tells the TLV parser how many bytes of the buffer hold the payload.
            receiveMsg.datasize = ((VEZmsg.VEZ_BROADCAST)msg.data).data.Length;

            {
                // prepareTLVContainerAndParse returns null when nothing is parsed, in which case
                // the broadcast is skipped.
                TLVData tlvCon = receiveMsg.prepareTLVContainerAndParse(0);
                {
                    string tid = "";
                    {
                        string port = "";
                        if (tlvCon != null) {
                            tlvCon.readTLV_Text2String(TLVData.Tags.EFT_S_TID, ref tid);
                            // The text under tag 0x0280 is kept as the port string that
                            // ConnectSocket2 later appends to the address.
                            tlvCon.readTLV_Text2String(0x0280, ref port);
                            
                            // The broadcast is accepted when its TID equals either the fixed
                            // literal or the TID configured in EFTSettings.
                            if ((tid == "00000000") || (tid == EFTSettings.TID)) {
                                if (EFTState.bConnectionECR) {
                                    // Stores the sender's host and port in the shared settings.
                                    // ConnectSocket2 reads them when the E_START posted next is
                                    // handled.
                                    EFTSettings.ConnectionIPString = ((VEZmsg.VEZ_BROADCAST)msg.data).ip;
                                    EFTSettings.ConnectionIPPort = port;
                                    Globals.mh.MsgSend(new Message(MessageType.E_START), this);
                                    return (1);
                                }
                            }
                        }
                        // Returns 1 whether or not the broadcast matched, so the caller still
                        // stays in or moves to S_BROADCAST.
                        return (1);
                    }
                }
            }
        }
    }
}
