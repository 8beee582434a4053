/*
 * Runs a TCP link to a cash register as an event-driven state machine. The message handler
 * delivers each event to OnEvent, which passes it to OnEventSm, and every transition calls small
 * handler methods through ProcessHandler and SetStateSm. SendMessage queues outgoing messages, and
 * they are sent one at a time, each behind a nine-byte header; S_SENDING_UN_ACK_MSG holds further
 * sends until the socket reports the write finished. Socket callbacks do not touch the state: they
 * post messages with MsgSendFromThread, and OnReceiveData alone keeps the receive fields. While
 * listening, a timer repeats a UDP terminal-info datagram, and in mode 3 its target address is
 * learned from a broadcast request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using TorteTia;
using static TorteTia.GalteDexMessage;

namespace TRMSimulator
{
    //
    // plain GalteDex
    //
    public class GalteDexPortTCP : GalteDexPort, SocketHandlerClient
    {
        //============================================= state machine attributes
        protected int debugSM = 11;
        /// <summary>
        /// Trace of the current event, built up by OnEventSm, ProcessHandler and SetStateSm;
        /// OnEvent empties it before each event and prints it afterwards.
        /// </summary>
        protected string smLog = "";
        /// <summary>
        /// Scratch string for the one trace fragment about to be appended to smLog.
        /// </summary>
        protected string smLogBuf;
        /// <summary>
        /// Cleared by SetStateSm when the arrival actions of a new state end with a positive
        /// result; this class only writes it.
        /// </summary>
        protected int smIdleLogFlag;

        //============================================= other members
        private Queue<GalteDexMsgData> galtedexMsgQueue = new Queue<GalteDexMsgData>();
        /// <summary>
        /// Passed as the message argument to the handlers run on state exit and arrival; none of
        /// the handlers run there read their argument.
        /// </summary>
        protected Message msg0;
        /// <summary>
        /// TCP socket handler, created by StartListen on the first entry into S_LISTEN and reused
        /// on every later entry.
        /// </summary>
        private SocketHandler sh;
        /// <summary>
        /// Second socket handler with different flags, created only when ConnectionMode is 3, the
        /// mode that uses broadcast requests.
        /// </summary>
        private SocketHandler shBroadcast;
        /// <summary>
        /// Period in milliseconds of the S_LISTEN timer; each E_TIMER in S_LISTEN resends the UDP
        /// datagram and re-arms this timer.
        /// </summary>
        static int GalteDex_RETRY_CONNECT_TIMER = 10000; // 10 seconds
        public static int DEFAULT_SIXMLTCP_TERMINAL_PORT = 7784;

        //============================================= other member functions

        public override bool OnEvent(Message msg)
        {
            bool bret = false;

            smLog = "";

            try
            {
                bret = OnEventSm(msg.type, msg);
            }
            catch (System.Exception ex)
            {
                DebugPrint.Print(1, "OnEventSm: {0}", ex.ToString());
            }

            // The trace is printed only when something was appended to it.
            if (smLog.Length > 1)
            {
                DebugPrint.Print(debugSM, smLog);
            }

            return bret;
        }

        public override string GetClassName()
        {
            return "galtedexPortTCP";
        }

        //============================================= state machine

        public enum StateType
        {
            /// <summary>
            /// States of the link: S_START leads through EvalSocketMode to S_SERIAL_CLOSED or
            /// S_LISTEN, S_LISTEN goes to S_OPEN when a client connects, and S_OPEN alternates with
            /// S_SENDING_UN_ACK_MSG while messages are written.
            /// </summary>
            S_START = 0,
            S_SERIAL_CLOSED,
            S_LISTEN,
            S_OPEN,
            S_SENDING_UN_ACK_MSG,
            INVALID_STATE
        };

        protected StateType state;

        public override string GetStateName()
        {
            return StateName(state);
        }

        public override void Cleanup()
        {
            // Each handler is disconnected and cleaned up only if it was created, so Cleanup also
            // works before any listening started.
            if (sh != null)
            {
                sh.Disconnect();
                sh.Cleanup();
            }
            if (shBroadcast != null)
            {
                shBroadcast.Disconnect();
                shBroadcast.Cleanup();
            }
        }

        /// <summary>
        /// bietet public Schnittstelle auf Message-Queue um Nachrichten an Kassensystem
        /// zu senden.
        /// </summary>
        /// <param name="msg">zu sendende Nachricht</param>
        /// <returns></returns>
        public override bool SendMessage(GalteDexMsgData msg)
        {
            // One E_SEND_NEXT_MSG is posted per queued message. In S_OPEN it starts a send. In
            // S_SENDING_UN_ACK_MSG it is ignored, because entering S_OPEN posts again while the
            // queue is non-empty. In every other state the fallback in OnEventSm drops the head of
            // the queue.
            galtedexMsgQueue.Enqueue(msg);
            Globals.mh.MsgSend(MessageType.E_SEND_NEXT_MSG, this);
            return true;
        }


        // SM- Aktionen

        protected int Start(Message msg)
        {
            return 1;
        }

        /// <summary>
        /// Creates the socket handlers only while sh is null, so later entries into S_LISTEN reuse
        /// the existing handlers; it always returns success.
        /// </summary>
        protected int StartListen(Message msg)
        {
            string local_ip = null;

            if (sh == null)
            {
                sh = new SocketHandler(this, local_ip, false, true);
                if (EFTSettings.ConnectionMode == 3)
                {
                    local_ip = "127.0.0.0:33334";
                    shBroadcast = new SocketHandler(this, local_ip, true, false);
                }
            }

            return 1;
        }

        /// <summary>
        /// Turns ConnectionMode into the branch code OnEventSm uses on E_START. Mode 0 gives 1
        /// (S_SERIAL_CLOSED), modes 1 to 3 give 2 to 4 (all S_LISTEN), and any other mode falls
        /// back to 1. The result is never 0, so this step never fails the event.
        /// </summary>
        protected int EvalSocketMode(Message msg)
        {
            switch (EFTSettings.ConnectionMode)
            {
                case 0:
                    return 1;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Arms the E_TIMER timer for this port. It runs on entering S_LISTEN and again after each
        /// tick there; StopTimer clears it when S_LISTEN is left.
        /// </summary>
        protected int StartUdpTimer(Message msg)
        {
            Globals.mh.SetTimer(GalteDex_RETRY_CONNECT_TIMER, MessageType.E_TIMER, this);
            return 1;
        }

        protected int StopTimer(Message msg)
        {
            Globals.mh.ClearTimer(MessageType.E_TIMER, this);
            return 1;
        }

        /// <summary>
        /// Sends one terminal-info datagram to port 33335. In mode 3 it sends only once
        /// TranslateBroadcast has stored the requester's IP, and until then returns success without
        /// sending. In mode 1 it sends to the loopback address, and in every other mode to the
        /// configured IP string.
        /// </summary>
        protected int SendUdpIfIp(Message msg)
        {
            UdpClient client;
            IPEndPoint ipeEP;
            string sData;
            byte[] bData;

            if (EFTSettings.ConnectionMode == 3)
            {
                if (hasBroadcastIp)
                {
                    ipeEP = new IPEndPoint(IPAddress.Parse(EFTSettings.ConnectionIPString), 33335);
                }
                else
                {
                    return 1;
                }
            }
            else if (EFTSettings.ConnectionMode == 1)
            {
                ipeEP = new IPEndPoint(new IPAddress(new byte[] { 127, 0, 0, 1 }), 33335);
            }
            else
            {
                ipeEP = new IPEndPoint(IPAddress.Parse(EFTSettings.ConnectionIPString), 33335);
            }

            // A new UdpClient is created for each datagram.
            client = new UdpClient();

            // The payload is three lines, each ended by CR LF: the protocol name, TerminalInfo and
            // this terminal's TID, sent as ASCII. It is the reply form to the TerminalRequest
            // lines that TranslateBroadcast checks.
            sData = "GalteDex\r\n";
            sData += "TerminalInfo\r\n";
            sData += EFTSettings.TID;
            sData += "\r\n";

            bData = System.Text.Encoding.ASCII.GetBytes(sData);
            client.Send(bData, bData.Length, ipeEP);
            return 1;
        }

        /// <summary>
        /// Disconnects the TCP socket after a send error; any E_SOCKET_CLOSED that follows takes
        /// S_OPEN back to S_LISTEN through SocketClosed.
        /// </summary>
        protected int CloseSocket(Message msg)
        {
            sh.Disconnect();
            return 1;
        }

        /// <summary>
        /// Marks the connection idle and forwards E_SOCKET_CLOSED to the driver; it runs both from
        /// S_OPEN and from the fallback for the other states.
        /// </summary>
        protected int SocketClosed(Message msg)
        {
            EFTState.ConnectionState = EFTState.ConnType.idle;
            Globals.mh.MsgSend(MessageType.E_SOCKET_CLOSED, Globals.galtedexDriver);
            return 1;
        }

        /// <summary>
        /// Marks the link connected and forwards E_SOCKET_OPEN to the driver, so the driver hears
        /// of the connection only after S_LISTEN accepted it.
        /// </summary>
        protected int SocketOpen(Message msg)
        {
            EFTState.ConnectionState = EFTState.ConnType.connected;
            Globals.mh.MsgSend(MessageType.E_SOCKET_OPEN, Globals.galtedexDriver);
            return 1;
        }

        /// <summary>
        /// Takes the head of the queue into galtedexMsgDataActual before the send is tried, so the
        /// message is off the queue even if SendGalteDexMsg then returns 0. A null entry returns 0
        /// and stops the transition.
        /// </summary>
        protected int GetNextSendMsg(Message msg)
        {
            galtedexMsgDataActual = galtedexMsgQueue.Dequeue();
            if (galtedexMsgDataActual == null)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Runs on every arrival in S_OPEN, so a message queued during a send, whose own
        /// E_SEND_NEXT_MSG was ignored, is started now.
        /// </summary>
        protected int TestNextSendMsg(Message msg)
        {
            if (galtedexMsgQueue.Count > 0)
            {
                Globals.mh.MsgSend(MessageType.E_SEND_NEXT_MSG, this);
            }
            return 1;
        }

        /// <summary>
        /// Returns 0 without sending when bConnectionECR is not set or no message is current;
        /// OnEventSm then returns false and the state stays S_OPEN.
        /// </summary>
        protected int SendGalteDexMsg(Message msg)
        {
            if (!EFTState.bConnectionECR)
            {
                return 0;
            }

            if (galtedexMsgDataActual == null)
            {
                return 0;
            }

            try
            {
                // The frame is five ASCII marker bytes, a protocol byte, a two-byte big-endian
                // length, the channel byte and then the payload. The length counts the channel
                // byte plus the payload: a 300-byte message gives destlen 301, hdr[6] = 1, hdr[7]
                // = 45 and a 309-byte frame.
                byte[] hdr = new byte[8 + galtedexMsgDataActual.message.Length + 1];

                int destlen = galtedexMsgDataActual.message.Length + 1;

                hdr[0] = (byte)'S';
                hdr[1] = (byte)'I';
                hdr[2] = (byte)'X';
                hdr[3] = (byte)'m';
                hdr[4] = (byte)'l';
                hdr[5] = 0;
                
                // Byte 5 is 0 unless ProtocolMode is 2, in which case it is 2.
                if (EFTSettings.ProtocolMode == 2)
                {
                    hdr[5] = 2;
                }
                
                hdr[7] = (byte)(destlen % 256); destlen = destlen / 256;
                hdr[6] = (byte)(destlen % 256);
                // The channel byte is the ProtocolTypes value; OnReceiveData reads it back into
                // receiveChannel.
                hdr[8] = (byte)galtedexMsgDataActual.prot;

                galtedexMsgDataActual.message.CopyTo(hdr, 9);
                // Returns 1 only when SendData reports success. Completion arrives separately as
                // FD_SENDED, which OnSocketEvent turns into E_SEND_MSG_FINISHED to end
                // S_SENDING_UN_ACK_MSG.
                if (sh.SendData(hdr, hdr.Length))
                {
                    return 1;
                }
            }
            catch (System.Exception)
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Used by the fallback for E_SEND_NEXT_MSG in states that cannot send. It discards the
        /// head message and, if more remain, posts another E_SEND_NEXT_MSG, so the queue is drained
        /// one event at a time.
        /// </summary>
        protected int RemoveSendMsg(Message msg)
        {
            galtedexMsgDataActual = galtedexMsgQueue.Dequeue();
            if (galtedexMsgDataActual == null)
            {
                return 0;
            }

            if (galtedexMsgQueue.Count > 0)
            {
                Globals.mh.MsgSend(MessageType.E_SEND_NEXT_MSG, this);
            }

            return 1;
        }

        /// <summary>
        /// Socket callback that only posts the matching event with MsgSendFromThread instead of
        /// calling OnEventSm directly. The error argument is not read, and event numbers without a
        /// case are ignored.
        /// </summary>
        public void OnSocketEvent(int eventNr, int error)
        {
            switch (eventNr)
            {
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

        /// <summary>
        /// Position in the current incoming frame: 0 to 8 are header bytes and 9 upward are payload
        /// bytes. It is kept across calls, so a frame may arrive split over several reads.
        /// </summary>
        private int readState;
        /// <summary>
        /// Payload length of the current frame, taken from frame bytes 6 and 7 and reduced by one
        /// for the channel byte.
        /// </summary>
        private int readLength;
        private int receiveChannel;
        private byte[] buffer = new byte[1];
        /// <summary>
        /// Receives the first five marker bytes of an incoming frame; frame byte 5 is not kept, and
        /// magic[5] is set to 0 instead.
        /// </summary>
        private byte[] magic = new byte[6];

        /// <summary>
        /// Reads the byte stream with readState as a byte counter, mirroring the frame that
        /// SendGalteDexMsg writes. For example, length bytes 01 2C give readLength 300, and
        /// subtracting the channel byte leaves 299 payload bytes, stored at indexes 0 to 298.
        /// </summary>
        public void OnReceiveData(byte[] input, int len)
        {
            for (int i = 0; i < len; readState++, i++)
            {
                switch (readState)
                {
                    case 0:
                        magic[0] = input[i];
                        break;
                    case 1:
                        magic[1] = input[i];
                        break;
                    case 2:
                        magic[2] = input[i];
                        break;
                    case 3:
                        magic[3] = input[i];
                        break;
                    case 4:
                        magic[4] = input[i];
                        break;
                    case 5:
                        magic[5] = 0;
                        break;
                    case 6:
                        readLength = input[i] * 256;
                        break;
                    case 7:
                        readLength += input[i];
                        break;
                    case 8:
                        receiveChannel = input[i];
                        // The length field includes the channel byte, so the payload is one byte
                        // shorter than the field says.
                        readLength -= 1;
                        buffer = new byte[readLength];
                        break;
                    default:

                        int idx = readState - 9;
                        buffer[idx] = input[i];
                        // The last payload byte completes the message: it is posted to the driver
                        // with its channel, and readState is set to -1 so that the loop's
                        // increment brings it back to 0 for the next frame.
                        if (idx >= readLength - 1)
                        {
                            GalteDexMsgData msgdata = new GalteDexMsgData();
                            msgdata.prot = (ProtocolTypes)receiveChannel;
                            msgdata.message = buffer;
                            Message m2 = new Message(MessageType.E_MSG_RECEIVED);
                            m2.data = msgdata;
                            // buffer is detached from this object, so the posted message keeps the
                            // array as its own.
                            buffer = null;
                            Globals.mh.MsgSendFromThread(m2, Globals.galtedexDriver);
                            readState = -1;
                            readLength = 0;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Payload of an E_BROADCAST message: the sender's address without its port and a copy of
        /// the datagram.
        /// </summary>
        public struct GALTEDEX_BROADCAST
        {
            public string ip;
            public byte[] data;
        }

        /// <summary>
        /// Keeps the text before the first colon of the endpoint string as the IP, copies the first
        /// len bytes, and posts both as E_BROADCAST to this port so TranslateBroadcast runs inside
        /// the state machine. Only S_LISTEN handles E_BROADCAST; in every other state OnEventSm
        /// returns false for it.
        /// </summary>
        public void OnReceiveBroadcast(byte[] input, int len, EndPoint from)
        {
            char[] separators = new char[] { ':' };
            string[] split;
            string ip;

            ip = from.ToString();

            split = ip.Split(separators);
            if (split.Length > 0)
            {
                ip = split[0];
            }


            GALTEDEX_BROADCAST data;
            data.ip = ip;
            data.data = new byte[len];
            Array.Copy(input, data.data, len);

            Message m2 = new Message(MessageType.E_BROADCAST);
            m2.data = data;

            Globals.mh.MsgSendFromThread(m2, this);

        }

        /// <summary>
        /// Accepts a datagram only if its CR LF lines start with the protocol name, TerminalRequest
        /// and a TID that is either eight zeros or this terminal's own, and only while
        /// bConnectionECR is set. It then stores the sender's IP as ConnectionIPString and sets
        /// hasBroadcastIp so SendUdpIfIp answers in mode 3. Every other case returns 0, and
        /// OnEventSm then returns false before any reply is sent.
        /// </summary>
        protected int TranslateBroadcast(Message msg)
        {
            DebugPrint.Print(debugSM, "broadcast received from IP " + ((GALTEDEX_BROADCAST)(msg.data)).ip);
            String str;
            try
            {
                str = System.Text.Encoding.ASCII.GetString(((GALTEDEX_BROADCAST)(msg.data)).data);
            }
            catch
            {
                DebugPrint.Print(debugSM, ((GALTEDEX_BROADCAST)(msg.data)).data, ((GALTEDEX_BROADCAST)(msg.data)).data.Length);
                DebugPrint.Print(debugSM, "broadcast illegal data received");
                return 0;
            }
            DebugPrint.Print(debugSM, str);
            // Lines after the third are ignored; a datagram with fewer than three lines is
            // rejected.
            string[] split = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            if (split.Length < 3)
            {
                DebugPrint.Print(debugSM, "broadcast illegal data received");
                return 0;
            }
            if (split[0] != "GalteDex")
            {
                DebugPrint.Print(debugSM, "broadcast illegal data received");
                return 0;
            }
            if (split[1] != "TerminalRequest")
            {
                DebugPrint.Print(debugSM, "broadcast illegal data received");
                return 0;
            }
            string tid = split[2];
            if (tid == "00000000" || tid == EFTSettings.TID)
            {
                if (EFTState.bConnectionECR)
                {
                    EFTSettings.ConnectionIPString = ((GALTEDEX_BROADCAST)(msg.data)).ip;
                    hasBroadcastIp = true;
                    return 1;
                }
            }
            return 0;
        }

        //============================================= test result driven state machine
        /// <summary>
        /// handle message; set state as appropriate
        /// this version strictly using the statemachine as defined
        /// </summary>
        /// <param name="smevent">the type of message (== event) to process</param>
        /// <param name="msg">the data of the message</param>
        /// <returns>
        /// true   OK (message handled including state change).
        /// false  error (message cannot be handled anywhere)
        /// </returns>
        public bool OnEventSm(MessageType smevent, Message msg)
        {
            // In each transition the handlers run in order and the first result of 0 or less
            // returns false with the state unchanged; only when all succeed does SetStateSm switch
            // the state.
            smLogBuf = String.Format("event {0}: {1} -> ", Message.Name(smevent), StateName(state));
            smLog += smLogBuf;
            int subReturn;

            switch (state)
            {
                case StateType.S_START:
                    switch (smevent)
                    {
                        case MessageType.E_START:
                            // Codes 2, 3 and 4 all lead to S_LISTEN; the connection mode itself is
                            // read again by StartListen and SendUdpIfIp.
                            if ((subReturn = ProcessHandler(HandlerType.eEvalSocketMode, msg)) <= 0)
                            {
                                return false;
                            }
                            if (subReturn == 1)
                            {
                                SetStateSm(StateType.S_SERIAL_CLOSED);
                                return true;
                            }
                            if (subReturn == 2)
                            {
                                SetStateSm(StateType.S_LISTEN);
                                return true;
                            }
                            if (subReturn == 3)
                            {
                                SetStateSm(StateType.S_LISTEN);
                                return true;
                            }
                            if (subReturn == 4)
                            {
                                SetStateSm(StateType.S_LISTEN);
                                return true;
                            }
                            SetStateSm(StateType.S_SERIAL_CLOSED);
                            return true;

                        default:
                            break;
                    }
                    break;

                case StateType.S_SERIAL_CLOSED:
                    switch (smevent)
                    {
                        // E_CONNECT is accepted here and does nothing; only the E_SOCKET_CLOSED
                        // fallback below leaves S_SERIAL_CLOSED.
                        case MessageType.E_CONNECT:
                            return true;

                        default:
                            break;
                    }
                    break;


                case StateType.S_LISTEN:
                    switch (smevent)
                    {
                        case MessageType.E_SOCKET_OPEN:
                            if ((subReturn = ProcessHandler(HandlerType.eSocketOpen, msg)) <= 0)
                            {
                                return false;
                            }
                            SetStateSm(StateType.S_OPEN);
                            return true;

                        case MessageType.E_TIMER:
                            // Each tick resends the datagram and re-arms the timer, so the
                            // datagram repeats every GalteDex_RETRY_CONNECT_TIMER milliseconds
                            // while listening.
                            if ((subReturn = ProcessHandler(HandlerType.eSendUdpIfIp, msg)) <= 0)
                            {
                                return false;
                            }
                            if ((subReturn = ProcessHandler(HandlerType.eStartUdpTimer, msg)) <= 0)
                            {
                                return false;
                            }
                            return true;

                        case MessageType.E_BROADCAST:
                            // A valid request is answered at once. SetStateSm(S_LISTEN) then
                            // changes nothing because the state is already S_LISTEN, so the timer
                            // is not restarted.
                            if ((subReturn = ProcessHandler(HandlerType.eTranslateBroadcast, msg)) <= 0)
                            {
                                return false;
                            }
                            if ((subReturn = ProcessHandler(HandlerType.eSendUdpIfIp, msg)) <= 0)
                            {
                                return false;
                            }
                            SetStateSm(StateType.S_LISTEN);
                            return true;

                        default:
                            break;
                    }
                    break;

                case StateType.S_OPEN:
                    switch (smevent)
                    {
                        case MessageType.E_SOCKET_CLOSED:
                            if ((subReturn = ProcessHandler(HandlerType.eSocketClosed, msg)) <= 0)
                            {
                                return false;
                            }
                            SetStateSm(StateType.S_LISTEN);
                            return true;

                        case MessageType.E_SEND_NEXT_MSG:
                            // The message leaves the queue before the send is tried; on success
                            // the state waits in S_SENDING_UN_ACK_MSG for E_SEND_MSG_FINISHED.
                            if ((subReturn = ProcessHandler(HandlerType.eGetNextSendMsg, msg)) <= 0)
                            {
                                return false;
                            }
                            if ((subReturn = ProcessHandler(HandlerType.eSendGalteDexMsg, msg)) <= 0)
                            {
                                return false;
                            }
                            SetStateSm(StateType.S_SENDING_UN_ACK_MSG);
                            return true;

                        default:
                            break;
                    }
                    break;

                case StateType.S_SENDING_UN_ACK_MSG:
                    switch (smevent)
                    {
                        case MessageType.E_SEND_MSG_FINISHED:
                            SetStateSm(StateType.S_OPEN);
                            return true;

                        case MessageType.E_ERROR:
                            // After a send error the socket is closed and the state returns to
                            // S_OPEN, where any following E_SOCKET_CLOSED moves it on to S_LISTEN.
                            if ((subReturn = ProcessHandler(HandlerType.eCloseSocket, msg)) <= 0)
                            {
                                return false;
                            }
                            SetStateSm(StateType.S_OPEN);
                            return true;
                        case MessageType.E_SEND_NEXT_MSG:		//ignore: the message will be handled when receiving ack
                            return true;

                        default:
                            break;
                    }
                    break;
            }




            //-------------------- no success so far, perhaps the state transition is the same for all or most states?
            switch (smevent)
            {
                // Fallback for events the current state did not handle. E_SOCKET_CLOSED in any
                // state but S_OPEN runs SocketClosed and enters S_LISTEN, which also sets up
                // listening and the UDP timer, even after S_START or S_SERIAL_CLOSED.
                case MessageType.E_SOCKET_CLOSED:
                    if ((subReturn = SocketClosed(msg)) <= 0)
                    {
                        return false;
                    }
                    SetStateSm(StateType.S_LISTEN);
                    return true;
                
                // E_SEND_NEXT_MSG in S_START, S_SERIAL_CLOSED or S_LISTEN discards the head of the
                // queue through RemoveSendMsg.
                case MessageType.E_SEND_NEXT_MSG:
                    if ((subReturn = RemoveSendMsg(msg)) <= 0)
                    {
                        return false;
                    }
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the names used in the trace; a value outside the enum gives (unknown).
        /// </summary>
        public static string StateName(StateType s)
        {
            switch (s)
            {
                case StateType.S_START:
                    return "S_START";
                case StateType.S_SERIAL_CLOSED:
                    return "S_SERIAL_CLOSED";
                case StateType.S_LISTEN:
                    return "S_LISTEN";
                case StateType.S_OPEN:
                    return "S_OPEN";
                case StateType.S_SENDING_UN_ACK_MSG:
                    return "S_SENDING_UN_ACK_MSG";
                default:
                    return "(unknown)";
            }
        }

        /// <summary>
        /// Map a handler instance to a handler identifier.
        /// If you add a new handler, you must add the identifier here.
        /// </summary>
        /// <param name="s">the handler instance to Map</param>
        /// <param name="msg">the message identifier to deliver to the handler</param>
        /// <returns></returns>
        private int ProcessHandler(HandlerType s, Message msg)
        {
            // Each handler result is added to the trace as name(result), for example "
            // SendUdpIfIp(1)".
            string desc;
            int subReturn;
            switch (s)
            {
                case HandlerType.eSocketClosed: desc = "SocketClosed";
                    subReturn = SocketClosed(msg);
                    break;
                case HandlerType.eRemoveSendMsg: desc = "RemoveSendMsg";
                    subReturn = RemoveSendMsg(msg);
                    break;
                case HandlerType.eEvalSocketMode: desc = "EvalSocketMode"; 
                    subReturn = EvalSocketMode(msg);
                    break;
                case HandlerType.eStartListen: desc = "StartListen";
                    subReturn = StartListen(msg);
                    break;
                case HandlerType.eSendUdpIfIp: desc = "SendUdpIfIp";
                    subReturn = SendUdpIfIp(msg);
                    break;
                case HandlerType.eStartUdpTimer: desc = "StartUdpTimer";
                    subReturn = StartUdpTimer(msg);
                    break;
                case HandlerType.eStopTimer: desc = "StopTimer";
                    subReturn = StopTimer(msg);
                    break;
                case HandlerType.eSocketOpen: desc = "SocketOpen";   
                    subReturn = SocketOpen(msg);
                    break;
                case HandlerType.eTranslateBroadcast: desc = "TranslateBroadcast";  
                    subReturn = TranslateBroadcast(msg);
                    break;
                case HandlerType.eTestNextSendMsg: desc = "TestNextSendMsg";    
                    subReturn = TestNextSendMsg(msg);
                    break;
                case HandlerType.eGetNextSendMsg: desc = "GetNextSendMsg";      
                    subReturn = GetNextSendMsg(msg);
                    break;
                case HandlerType.eSendGalteDexMsg: desc = "SendGalteDexMsg";       
                    subReturn = SendGalteDexMsg(msg);
                    break;
                case HandlerType.eCloseSocket: desc = "CloseSocket";         subReturn = CloseSocket(msg); break;
                default:
                    // Invalid_Handler, and any value without a case, counts as a failure.
                    desc = "(unknown)";
                    subReturn = 0;
                    break;
            }

            smLogBuf = String.Format(" {0}({1})", desc, subReturn);
            smLog += smLogBuf;
            return subReturn;

        } // ProcessHandler

        /// <summary>
        /// handle setting the current state and performing actions required when departing and arriving of states
        /// </summary>
        /// <param name="s">the state we want to set</param>
        private void SetStateSm(StateType s)
        {
            int rc;

            // Setting the current state again runs neither exit nor arrival actions.
            if (state == s)
            {
                return;
            }

            smLogBuf = String.Format(" -> {0} ", StateName(s));
            smLog += smLogBuf;

            // Exit state actions:
            switch (state)
            {
                // Leaving S_LISTEN stops the UDP timer.
                case StateType.S_LISTEN:
                    rc = ProcessHandler(HandlerType.eStopTimer, msg0);
                    break;
            }

            state = s;

            // Arrive state actions:
            rc = 1;
            switch (s)
            {
                // Arriving in S_LISTEN creates the socket handlers if needed, sends the first
                // datagram at once and arms the timer. Each call overwrites rc, so only the
                // timer's result decides smIdleLogFlag.
                case StateType.S_LISTEN:
                    rc = ProcessHandler(HandlerType.eStartListen, msg0);
                    rc = ProcessHandler(HandlerType.eSendUdpIfIp, msg0);
                    rc = ProcessHandler(HandlerType.eStartUdpTimer, msg0);
                    break;

                // Arriving in S_OPEN restarts sending if messages were queued in the meantime.
                case StateType.S_OPEN:
                    rc = ProcessHandler(HandlerType.eTestNextSendMsg, msg0);
                    break;
            }

            if (rc > 0)
            {
                smIdleLogFlag = 0;
            }

        } // SetStateSm

        /// <summary>
        /// handler types
        /// </summary>
        private enum HandlerType
        {
            /// <summary>
            /// One entry per handler that ProcessHandler can dispatch.
            /// </summary>
            eSocketClosed,
            eRemoveSendMsg,
            eEvalSocketMode,
            eStartListen,
            eSendUdpIfIp,
            eStartUdpTimer,
            eStopTimer,
            eSocketOpen,
            eTranslateBroadcast,
            eTestNextSendMsg,
            eGetNextSendMsg,
            eSendGalteDexMsg,
            eCloseSocket,
            Invalid_Handler
        }
        /// <summary>
        /// Set by TranslateBroadcast once a matching request has arrived; nothing in this class
        /// clears it again.
        /// </summary>
        private bool hasBroadcastIp;

        /// <summary>
        /// Message currently being sent: GetNextSendMsg sets it and SendGalteDexMsg reads it.
        /// </summary>
        private GalteDexMsgData galtedexMsgDataActual = null;
    }
}
