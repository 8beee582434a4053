/*
 * Carries GalteDex messages over a serial line in HDLC-style frames, using three background
 * threads started on E_START. SendMessage splits outgoing messages into chunks that each begin
 * with a one-byte part marker, and queues them. The send thread frames, byte-stuffs and checksums
 * each chunk, then writes it up to three times until the receive thread signals a matching RR
 * acknowledgement. The receive thread unstuffs incoming bytes through ReadRaw, checks the FCS, and
 * answers each I-frame with an RR; it queues a payload only when the frame number is new. The
 * ready thread reassembles the chunks into whole messages and posts them to the driver. Mutexes
 * guard the queues and the serial writes, and auto-reset events wake the threads.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Collections.Generic;
using TorteTia;

namespace TRMSimulator
{
    public class GalteDexPortHDLC : GalteDexPort
    {
        /// <summary>
        /// Baud rate used both to open the port and to estimate how long a frame spends on the wire
        /// when the send thread computes its acknowledgement timeout.
        /// </summary>
        private int speed = 38400;

        /// <summary>
        /// Upper bound on an unstuffed received frame (address, control, payload and FCS);
        /// SendMessage keeps each chunk 20 bytes below it.
        /// </summary>
        public const int HDLC_MAX_FRAME_SIZE = 2020;
        /// <summary>
        /// Base wait for an RR in milliseconds; also the pause after a read error and the size of
        /// the receive thread's read buffer.
        /// </summary>
        public const int TIMEOUT_ACK = 100;
        /// <summary>
        /// FLAG delimits frames; inside a frame, FLAG and ESC are sent as ESC followed by the byte
        /// XOR ESCMASK, so 0x7E becomes 0x7D 0x5E and 0x7D becomes 0x7D 0x5D.
        /// </summary>
        public const int HDLC_FLAG = 0x7E;
        public const int HDLC_ESC = 0x7D;
        public const int HDLC_ESCMASK = 0x20;

        /// <summary>
        /// The control byte is classified by its low bits: bit 0 clear means an I-frame, low bits
        /// 01 a supervisory frame (low nibble 01 is RR, 05 is REJ), and low bits 11 an unnumbered
        /// frame; FT_UNKNOWN also seeds the receive sequence fields.
        /// </summary>
        public const int HDLC_ADDRESS = 0xFF;
        public const int FT_I_DATA = 0;
        public const int FT_U_DATA = 0x03;
        public const int FT_RR = 0x01;
        public const int FT_REJ = 0x05;
        public const int FT_UNKNOWN = 0xFF;

        /// <summary>
        /// FCS_INIT seeds the checksum; running HDLC_CRC over a received frame including its two
        /// FCS bytes gives FCS_GOOD when the frame is intact.
        /// </summary>
        public const int FCS_INIT = 0xFFFF;
        public const int FCS_GOOD = 0xF0B8;

        /// <summary>
        /// The first payload byte of every frame marks its place in a multi-frame message; Only and
        /// First chunks are followed by a protocol byte, while Subsequent and Last chunks are not.
        /// </summary>
        public const int GalteDex_MPC_Only = 0x00;
        public const int GalteDex_MPC_Subsequent = 0x01;
        public const int GalteDex_MPC_First = 0x02;
        public const int GalteDex_MPC_Last = 0x03;

        //Members:
        Queue<byte[]> SendQueue = new Queue<byte[]>();

        /// <summary>
        /// mutexSend guards SendQueue between SendMessage and the send thread. mutexComWrite stops
        /// RR frames from the receive thread and I-frames from the send thread from interleaving on
        /// the port. The receive thread sets eventReceiveReady when an RR matches the frame being
        /// sent.
        /// </summary>
        Mutex mutexSend = new Mutex();
        Mutex mutexComWrite = new Mutex();
        AutoResetEvent eventReceiveReady = new AutoResetEvent(false);

        private SerialPort com;

        /// <summary>
        /// receiveBuffer holds the unstuffed bytes of the frame in progress. sendBuffer is sized
        /// for the worst case, where stuffing doubles every payload and FCS byte. rrBuffer holds
        /// one stuffed RR frame.
        /// </summary>
        byte[] receiveBuffer = new byte[HDLC_MAX_FRAME_SIZE];
        byte[] sendBuffer = new byte[2 * HDLC_MAX_FRAME_SIZE + 10];
        byte[] rrBuffer = new byte[10];

        Thread receiveThread;
        Thread sendThread;
        AutoResetEvent newSendEvent = new AutoResetEvent(false);

        /// <summary>
        /// iReceiveBuffer is ReadRaw's write position in receiveBuffer; receiveState is 0 between
        /// frames, 1 inside a frame and 2 right after an escape byte.
        /// </summary>
        int iReceiveBuffer;
        int receiveState;

        int iSendBuffer;
        int iRrBuffer;

        /// <summary>
        /// sendFN is incremented before each new chunk, and its low three bits go into the control
        /// byte. receiveFN holds the number of the latest I-frame and oldReceiveFN the last one
        /// queued; both start at 0xFF, so the first I-frame always differs and is accepted.
        /// </summary>
        byte sendFN;
        byte receiveFN = FT_UNKNOWN;
        byte oldReceiveFN = FT_UNKNOWN;

        /// <summary>
        /// The ready thread drains ReadyQueue, which the receive thread fills under mutexReady and
        /// signals through newReadyEvent.
        /// </summary>
        Thread readyThread;
        AutoResetEvent newReadyEvent = new AutoResetEvent(false);
        Queue<byte[]> ReadyQueue = new Queue<byte[]>();
        Mutex mutexReady = new Mutex();

        //Debugging:
        protected int debugSM = 11;

        //State methods: declared through base class GalteDexPort
        public override bool OnEvent(Message msg)
        {
            // Only E_START is handled: it opens the port, starts the threads and returns the
            // result of doing so; every other message type yields false.
            MessageType m = msg.type;

            switch (m)
            {
                case MessageType.E_START:
                    {
                        return this.Start();
                    }
            }
            return false;
        }

        public override string GetClassName()
        {
            return "galtedexPortHDLC";
        }

        public override string GetStateName()
        {
            // The port reports one fixed state name, since OnEvent never moves it to another
            // state.
            return "S_INITIAL";
        }

        public override void Cleanup()
        {
            // Aborts each worker thread that was started; a null reference means that thread was
            // never created.
            if (receiveThread != null)
                receiveThread.Abort();
            if (sendThread != null)
                sendThread.Abort();
            if (readyThread != null)
                readyThread.Abort();
        }

        private bool Start()
        {
            try
            {
                // The port name comes from EFTSettings, with 8 data bits, no parity and one stop
                // bit. The 10 s read timeout lets the idle receive thread's blocking read return
                // regularly. If opening fails, no thread is started and false is returned.
                com = new SerialPort(EFTSettings.SerialPort, speed, Parity.None, 8, StopBits.One);
                com.ReadTimeout = 10000; //[ms]
                com.Open();
            }
            catch (Exception e)
            {
                DebugPrint.Print(debugSM, "ERROR: GalteDexPort could not open port {0}", e.ToString());
                return false;
            }

            receiveThread = new Thread(new ThreadStart(this.Receive));
            receiveThread.Priority = ThreadPriority.AboveNormal;
            receiveThread.Start();

            sendThread = new Thread(new ThreadStart(this.Send));
            sendThread.Start();

            readyThread = new Thread(new ThreadStart(this.Ready));
            readyThread.Start();

            return true;
        }

        private void Ready()
        {
            // msgData persists across loop passes; between a First chunk and its Last chunk it
            // holds the partly reassembled message.
            TorteTia.GalteDexMessage.GalteDexMsgData msgData = null;
            byte[] msg = null;

            while (true)
            {
                // Each dequeue happens under mutexReady; if the queue is already empty by then,
                // Dequeue throws and the catch leaves the inner loop to wait for the next signal.
                while (ReadyQueue.Count > 0)
                {
                    mutexReady.WaitOne();
                    try
                    {
                        msg = ReadyQueue.Dequeue();
                        mutexReady.ReleaseMutex();
                    }
                    catch
                    {
                        mutexReady.ReleaseMutex();
                        break;
                    }

                    // Every chunk needs its marker byte, and Only or First chunks also need the
                    // protocol byte; shorter payloads, such as an I-frame with no data, are logged
                    // and skipped.
                    if (msg.Length < 1 ||
                        ((msg[0] == GalteDexPortHDLC.GalteDex_MPC_Only || msg[0] == GalteDexPortHDLC.GalteDex_MPC_First) && msg.Length < 2))
                    {
                        DebugPrint.Print(debugSM, "ERROR: GalteDexPort received frame too short ({0} bytes)", msg.Length.ToString());
                        continue;
                    }

                    // Only: the whole message fits in one frame, so the bytes from index 2 on
                    // become the message, which is posted at once to the driver as E_MSG_RECEIVED.
                    if (msg[0] == GalteDexPortHDLC.GalteDex_MPC_Only)
                    {
                        msgData = new TorteTia.GalteDexMessage.GalteDexMsgData();
                        msgData.prot = (TorteTia.GalteDexMessage.ProtocolTypes)msg[1];
                        msgData.message = new byte[msg.Length - 2];
                        Array.Copy(msg, 2, msgData.message, 0, msg.Length - 2);
                        Message tmp = new Message(MessageType.E_MSG_RECEIVED);
                        tmp.data = msgData;
                        Globals.mh.MsgSendFromThread(tmp, Globals.galtedexDriver);
                        msgData = null;
                    }
                    else if ((msg[0] == GalteDexPortHDLC.GalteDex_MPC_First))
                    {
                        // First: starts a new message, replacing any unfinished one, and then
                        // waits for further chunks.
                        msgData = new TorteTia.GalteDexMessage.GalteDexMsgData();
                        msgData.prot = (TorteTia.GalteDexMessage.ProtocolTypes)msg[1];
                        msgData.message = new byte[msg.Length - 2];
                        Array.Copy(msg, 2, msgData.message, 0, msg.Length - 2);
                    }
                    else if (msgData != null)
                    {
                        // Subsequent or Last: the payload after the marker byte is appended, so a
                        // 2002-byte First followed by a 501-byte Last gives a 2500-byte message. A
                        // chunk arriving with no message started is dropped. Last posts the
                        // message and clears msgData.
                        int oldLength = msgData.message.Length;
                        Array.Resize(ref msgData.message, oldLength + msg.Length - 1);
                        Array.Copy(msg, 1, msgData.message, oldLength, msg.Length - 1);
                        if (msg[0] == GalteDexPortHDLC.GalteDex_MPC_Last)
                        {
                            Message tmp = new Message(MessageType.E_MSG_RECEIVED);
                            tmp.data = msgData;
                            Globals.mh.MsgSendFromThread(tmp, Globals.galtedexDriver);
                            msgData = null;
                        }
                    }
                }//while

                try
                {
                    // The event is auto-reset and stays set if it was signalled earlier, so items
                    // queued before this wait are not missed.
                    newReadyEvent.WaitOne();
                }
                catch (ThreadAbortException)
                {
                    break;
                }
            } //while
        } //ready()

        private void Receive()
        {
            int n = 0;
            receiveState = 0;
            iReceiveBuffer = 0;

            bool resetREJcount = false;
            int REJcount = 2;
            byte[] buffer = new byte[TIMEOUT_ACK];

            while (true)
            {
                try
                {
                    // Between frames, a blocking read of up to 5 bytes waits for traffic; if it
                    // times out after 10 s, the loop simply restarts. Inside a frame, the loop
                    // polls every 10 ms until bytes are waiting, then reads at most one buffer's
                    // worth.
                    if (receiveState == 0)
                        n = com.Read(buffer, 0, 5);
                    else
                    {
                        int m = 0;
                        while (m == 0)
                        {
                            Thread.Sleep(10);
                            m = com.BytesToRead;
                        }
                        if (m > buffer.Length)
                            m = buffer.Length;
                        n = com.Read(buffer, 0, m);
                    }

                }
                catch (ThreadAbortException)
                {

                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception e)
                {
                    // Any other read error is logged and retried after a 100 ms pause.
                    DebugPrint.Print(debugSM, "ERROR: GalteDexPort Receive error {0}", e.ToString());
                    System.Threading.Thread.Sleep(TIMEOUT_ACK);
                    continue;
                }

                if (n >= 1)
                {
                    for (int i = 0; i < n; i++)
                    {
                        // Bytes go one at a time into ReadRaw, which returns true on the closing
                        // flag, leaving the unstuffed frame in receiveBuffer[0..iReceiveBuffer).
                        bool completeFrameReceived = ReadRaw(buffer[i]);

                        if (completeFrameReceived)
                        {
                            // A frame needs at least an address, a control byte and two FCS bytes,
                            // and its address must be 0xFF; any other frame is dropped without a
                            // reply.
                            if ((iReceiveBuffer >= 4) && (receiveBuffer[0] == HDLC_ADDRESS))
                            {
                                //check CRC
                                UInt16 fcs = FCS_INIT;
                                // The FCS runs over every unstuffed byte, including the received
                                // FCS, and only an intact frame ends at FCS_GOOD; a frame that
                                // fails gets no RR, so the sender's retry loop covers it.
                                for (int k = 0; k < iReceiveBuffer; k++)
                                {
                                    fcs = HDLC_CRC(fcs, receiveBuffer[k]);
                                }
                                if (fcs == FCS_GOOD)
                                {//CRC ok
                                    // After the check, receiveBuffer[0] is the address, [1] the
                                    // control byte and [2..iReceiveBuffer) the payload.
                                    iReceiveBuffer -= 2; //remove CRC from size
                                    byte frameType = receiveBuffer[1];
                                    byte receiveNextFN = 0x00;

                                    // Unnumbered frames are not acknowledged; a bare 0x03 control
                                    // byte resets receiveFN to 0.
                                    if ((frameType & 0x03) == FT_U_DATA)
                                    {

                                        if (frameType == (FT_U_DATA))
                                        {
                                            frameType = FT_UNKNOWN;
                                            receiveFN = FT_I_DATA;
                                        }
                                        else
                                        {
                                            frameType = FT_UNKNOWN;
                                        }
                                    }
                                    else if ((frameType & 0x03) == FT_RR)
                                    {

                                        // Supervisory frames carry the acknowledged number in bits
                                        // 5-7, so control 0x61 is an RR for number 3. Only RR is
                                        // acted on; REJ and other kinds fall through as unknown.
                                        receiveNextFN = (byte)((frameType >> 5) & 0x07);
                                        if ((frameType & 0x0F) == FT_RR)
                                        {
                                            frameType = FT_RR;
                                        }
                                        else if ((frameType & 0x0F) == FT_REJ)
                                        {
                                            frameType = FT_UNKNOWN;
                                        }
                                        else
                                        {
                                            frameType = FT_UNKNOWN;
                                        }
                                    }
                                    else
                                    {
                                        // I-frame: the sequence number sits in bits 1-3, so
                                        // control 0x06 carries number 3.
                                        receiveFN = (byte)((frameType >> 1) & 0x07);
                                        frameType = FT_I_DATA;
                                    }


                                    if (frameType != FT_UNKNOWN)
                                    {
                                        if (frameType == FT_RR)
                                        {
                                            // An RR releases the send thread only if it names the
                                            // low three bits of the frame number now being sent;
                                            // stale or mismatched RRs are ignored.
                                            if (receiveNextFN == (byte)(sendFN & 0x7))
                                                eventReceiveReady.Set();
                                        }
                                        else if (frameType == FT_I_DATA)
                                        {

                                            // A new number is queued for reassembly; a repeat of
                                            // the last number, such as a retransmitted frame, is
                                            // not queued again but is still acknowledged below.
                                            if ((oldReceiveFN != receiveFN))
                                            {
                                                if (resetREJcount)
                                                {
                                                    if (REJcount-- > 0)
                                                    {
                                                        continue;
                                                    }
                                                    else
                                                    {
                                                        REJcount = 2;
                                                    }
                                                }

                                                // The payload is copied out because receiveBuffer is
                                                // reused for the next frame.
                                                byte[] tmp = new byte[iReceiveBuffer - 2];
                                                Array.Copy(receiveBuffer, 2, tmp, 0, iReceiveBuffer - 2);

                                                mutexReady.WaitOne();
                                                ReadyQueue.Enqueue(tmp);
                                                mutexReady.ReleaseMutex();
                                                newReadyEvent.Set();

                                                oldReceiveFN = receiveFN;
                                            }

                                            //build RR frame
                                            //send RR frame
                                            fcs = FCS_INIT;
                                            // The RR echoes the number of the I-frame just
                                            // received, which the sender compares with its own
                                            // current number. Like I-frames, its FCS is
                                            // complemented, sent low byte first and stuffed.
                                            rrBuffer[0] = HDLC_FLAG;
                                            rrBuffer[1] = HDLC_ADDRESS;
                                            fcs = HDLC_CRC(fcs, rrBuffer[1]);
                                            rrBuffer[2] = (byte)(FT_RR | ((receiveFN & 0x07) << 5));
                                            fcs = HDLC_CRC(fcs, rrBuffer[2]);
                                            iRrBuffer = 3;

                                            fcs = (UInt16)~fcs;
                                            IntoRrBuffer((byte)(fcs & 0x00FF));
                                            IntoRrBuffer((byte)((fcs >> 8) & 0x00FF));
                                            rrBuffer[iRrBuffer++] = HDLC_FLAG;
                                            // Holding mutexComWrite keeps this RR from being split
                                            // by a concurrent I-frame write; a failed write is
                                            // ignored.
                                            mutexComWrite.WaitOne();

                                            try
                                            {
                                                com.Write(rrBuffer, 0, iRrBuffer);
                                            }
                                            catch
                                            {
                                            }
                                            mutexComWrite.ReleaseMutex();
                                        } //if data
                                    } //if !unknown frametype
                                } //crc ok
                            }//if size ok
                        }//if complete frame received
                    }//for
                }//if
            }//while
        }//receive

        private void IntoRrBuffer(byte b)
        {
            // Stuffs one byte into rrBuffer: FLAG and ESC take two bytes, any other byte one, and
            // iRrBuffer advances by that count.
            if (b == HDLC_FLAG)
            {
                rrBuffer[iRrBuffer++] = HDLC_ESC;
                rrBuffer[iRrBuffer++] = (byte)(b ^ HDLC_ESCMASK);
            }
            else if (b == HDLC_ESC)
            {
                rrBuffer[iRrBuffer++] = HDLC_ESC;
                rrBuffer[iRrBuffer++] = (byte)(b ^ HDLC_ESCMASK);
            }
            else
                rrBuffer[iRrBuffer++] = b;
        }

        private bool ReadRaw(byte c)
        {
            // State 0 skips flags, so back-to-back closing and opening flags cause no empty frame,
            // and the first other byte starts a frame. State 1 collects bytes until a flag ends
            // the frame and returns true. State 2 restores the byte after an escape, so 0x7D 0x5E
            // yields 0x7E.
            switch (receiveState)
            {
                case 0:
                    iReceiveBuffer = 0;
                    if (c == HDLC_FLAG)
                        return false;
                    if (c == HDLC_ESC)
                        receiveState = 2;
                    else
                    {
                        receiveBuffer[iReceiveBuffer++] = c;
                        receiveState = 1;
                    }
                    break;
                case 1:
                    if (c == HDLC_ESC)
                        receiveState = 2;
                    else if (c == HDLC_FLAG)
                    {
                        receiveState = 0; return true;
                    }
                    else
                        receiveBuffer[iReceiveBuffer++] = c;
                    break;
                case 2:
                    receiveBuffer[iReceiveBuffer++] = (byte)(c ^ HDLC_ESCMASK);
                    receiveState = 1;
                    break;
            }
            // A frame that fills receiveBuffer is abandoned: the state returns to 0, and the next
            // byte resets iReceiveBuffer, discarding the bytes collected so far.
            if (iReceiveBuffer >= receiveBuffer.Length)
                receiveState = 0;
            return false;
        }

        public override bool SendMessage(TorteTia.GalteDexMessage.GalteDexMsgData msg)
        {
            // Each chunk carries at most 2000 message bytes plus one or two marker bytes, so with
            // address, control and FCS the unstuffed frame stays under HDLC_MAX_FRAME_SIZE.
            const int CHUNK_SIZE = HDLC_MAX_FRAME_SIZE - 20; //20 bytes reserve for the HDLC header

            // The lock is held until every chunk is queued, so chunks of two messages never
            // interleave in SendQueue.
            mutexSend.WaitOne();

            // A message of up to 2000 bytes goes as a single Only chunk: the marker, then the
            // protocol byte, then the data.
            if (msg.message.Length <= CHUNK_SIZE)
            {
                byte[] sndData = new byte[msg.message.Length + 2];
                sndData[0] = GalteDexPortHDLC.GalteDex_MPC_Only;
                sndData[1] = (byte)msg.prot;
                Array.Copy(msg.message, 0, sndData, 2, msg.message.Length);
                SendQueue.Enqueue(sndData);
            }
            else
            {
                // A longer message is split up: 4500 bytes become First (2000 data bytes plus
                // marker and protocol), Subsequent (2000 plus marker) and Last (500 plus marker).
                // The protocol byte appears only in the First chunk.
                int idx = 0;
                int remaining = msg.message.Length;

                while (remaining > 0)
                {
                    int ChunkLength;
                    if (remaining > CHUNK_SIZE)
                        ChunkLength = CHUNK_SIZE;
                    else
                        ChunkLength = remaining;

                    byte[] sndData;
                    if (idx == 0)
                    {
                        sndData = new byte[ChunkLength + 2];
                        sndData[0] = GalteDexPortHDLC.GalteDex_MPC_First;
                        sndData[1] = (byte)msg.prot;
                        Array.Copy(msg.message, 0, sndData, 2, ChunkLength);
                    }
                    else
                    {
                        sndData = new byte[ChunkLength + 1];
                        if (remaining > ChunkLength)
                            sndData[0] = GalteDexPortHDLC.GalteDex_MPC_Subsequent;
                        else
                            sndData[0] = GalteDexPortHDLC.GalteDex_MPC_Last;
                        Array.Copy(msg.message, idx, sndData, 1, ChunkLength);
                    }
                    SendQueue.Enqueue(sndData);
                    idx += ChunkLength;
                    remaining -= ChunkLength;
                }
            }
            mutexSend.ReleaseMutex();
            // Wakes the send thread and returns true without waiting for delivery.
            newSendEvent.Set();
            return true;
        }

        private void Send()
        {
            while (true)
            {
                // SendQueue is dequeued under mutexSend; if the queue is empty by then, Dequeue
                // throws and the catch returns to waiting.
                while (SendQueue.Count > 0)
                {
                    mutexSend.WaitOne();
                    byte[] data;
                    try
                    {
                        data = SendQueue.Dequeue();
                        mutexSend.ReleaseMutex();
                    }
                    catch
                    {
                        mutexSend.ReleaseMutex();
                        break;
                    }

                    // Each chunk gets a new frame number, and its retries reuse that number, so
                    // the receiver can recognise duplicates.
                    sendFN++;
                    int n = 0;
                    int waitTime = 0;
                    int ackTimeout;

                    UInt16 fcs = FCS_INIT;
                    // Frame layout: flag, address 0xFF, control byte with the number in bits 1-3,
                    // stuffed payload, stuffed complemented FCS low byte first, flag. The FCS
                    // covers the address, the control byte and the unstuffed payload.
                    sendBuffer[0] = HDLC_FLAG;
                    sendBuffer[1] = HDLC_ADDRESS;
                    fcs = HDLC_CRC(fcs, sendBuffer[1]);
                    sendBuffer[2] = (byte)((sendFN & 0x07) << 1);
                    fcs = HDLC_CRC(fcs, sendBuffer[2]);
                    iSendBuffer = 3;

                    for (int i = 0; i < data.Length; i++)
                    {
                        fcs = HDLC_CRC(fcs, data[i]);
                        IntoSendBuffer(data[i]);
                    }

                    fcs = (UInt16)~fcs;
                    IntoSendBuffer((byte)(fcs & 0x00FF));
                    IntoSendBuffer((byte)((fcs >> 8) & 0x00FF));
                    sendBuffer[iSendBuffer++] = HDLC_FLAG;

                    // Clearing the event first stops an RR for an earlier frame from counting as
                    // the acknowledgement of this one.
                    eventReceiveReady.Reset();
                    // At most three attempts are made; if none is acknowledged, the chunk is
                    // dropped and the loop moves on to the next.
                    for (n = 0; n < 3; n++)
                    {
                        mutexComWrite.WaitOne();
                        try
                        {
                            com.Write(sendBuffer, 0, iSendBuffer);
                        }
                        catch
                        {
                        }
                        mutexComWrite.ReleaseMutex();

                        // The wait adds the frame's line time at 15 bit-times per byte: a 100-byte
                        // stuffed frame gives 1000*1500/38400 = 39 ms, so ackTimeout is 139 ms.
                        waitTime = (1000 * (iSendBuffer*15)) / speed;
                        ackTimeout = TIMEOUT_ACK + waitTime;

                        if (eventReceiveReady.WaitOne(ackTimeout, false))
                            break;
                    }//for

                }//while
                try
                {
                    // A signal given while the queue was being drained stays set, so a message
                    // queued meanwhile is still picked up.
                    newSendEvent.WaitOne();
                }
                catch (ThreadAbortException)
                {
                }
            }
        }//send

        private void IntoSendBuffer(byte b)
        {
            // Same stuffing as IntoRrBuffer, but writing into sendBuffer at iSendBuffer.
            if (b == HDLC_FLAG)
            {
                sendBuffer[iSendBuffer++] = HDLC_ESC;
                sendBuffer[iSendBuffer++] = (byte)(b ^ HDLC_ESCMASK);
            }
            else if (b == HDLC_ESC)
            {
                sendBuffer[iSendBuffer++] = HDLC_ESC;
                sendBuffer[iSendBuffer++] = (byte)(b ^ HDLC_ESCMASK);
            }
            else
                sendBuffer[iSendBuffer++] = b;
        }

        /// <summary>
        /// Updates the 16-bit frame check one byte at a time with shifts and XORs. Callers start
        /// from FCS_INIT and complement the result before sending it. When checking a frame
        /// together with its FCS, they expect FCS_GOOD.
        /// </summary>
        private ushort HDLC_CRC(ushort fcs_init, byte b)
        {
            ushort fcs = fcs_init;
            fcs ^= b;
            fcs = (ushort)((fcs >> 8) | (fcs << 8));
            fcs ^= (ushort)((fcs & 0xFF00) << 4);
            fcs ^= (ushort)(fcs >> 12);
            fcs ^= (ushort)((fcs & 0xFF00) >> 5);
            return fcs;
        }

    } //class


}//namespace
