// ECR stand-in: a small cash register (ECR) used to drive the TRM Simulator's terminal over VEZ+
// in place of a real cash register. It is the TCP server of the VEZ+ link: it listens on
// 127.0.0.1 (port 8138 unless --port says otherwise), accepts the terminal, answers the link
// frames (connection status, CR/CC, RR to each I frame), sends the requests of its command line
// in order, waits for each one's answer and prints every frame it gets, decoded.
// With --serial it speaks the same frames over a serial device instead (connection mode 0).
// Exit code 0 when every request got its expected answer, 1 otherwise.

using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TRMSimulator;

namespace EcrStandIn
{
    public static class Program
    {
        private const string Usage =
@"usage: mono EcrStandIn.exe [--port N | --serial DEV[:BAUD]] [--timeout S] [--ecr N] REQUEST...
  --port N       TCP port to listen on at 127.0.0.1 (default 8138)
  --timeout S    seconds to wait for the answer to each request (default 120)
  --ecr N        ECR number sent in every message (default 1)
  --broadcast A  while waiting for the terminal, send the VEZ+ broadcast (UDP 33333, TID and
                 port) to address A each second, e.g. 127.0.0.1 or 127.255.255.255 (mode 3)
  --tid T        terminal id in the broadcast (default 00000000: any terminal)
  --serial DEV[:BAUD]  speak over the serial device DEV (connection mode 0) instead of
                 listening on TCP, e.g. the ECR's end of a socat pty pair; baud default 115200
requests, sent in order, one word each:
  open[:OPERATOR]                       opening request (01)
  close[:TOTAL]                         closing request (03), total of the shift in cents
  amount:CENTS[:KIND[:ARG]][:OPTION]... amount (05); KIND goods (02, default), cash (03),
                                        credit (11), cashback:OTHER (30), void[:REF] (05),
                                        voidcash[:REF] (06; REF defaults to the last committed one);
                                        OPTION manual:TRACK2 (entry 'M', e.g. 4761739001010119=2512),
                                        cur=EUR, dcc, tip, loyalty, lang=de
  ecrstatus:commit[:CENTS] | ecrstatus:abort[:silent] | ecrstatus:reset     ECR status (07),
                                        also written commit[:CENTS], abort[:silent], reset
  procack:dcc[:accept|decline] | procack:loyalty[:CENTS]                    process ack (84)
  balance:first | balance:next | balance:period                             balance (40);
                                        after first, next until the reply type is 0 (end)
  print:status|start|more|end|cancel[:TEXT]                                 print request (50)
  devctl:config|init|configinit|download|submission|dccrates|servicemenu|
         activateui[:LANG[:N;M]]|shutteropen|shutterclose|eject|
         paymit:init|request|abort[:TIMEOUT]|
         payattable:ok|amount|actor|error|errref|erramount|erractor[:KEY=VALUE]...
                                        device control (81); pay at the table answers the
                                        terminal's POS action request (waited for with the
                                        link idle), keys tid, ref, actor, pwd, amount, cur, exp";

        public static int Main(string[] args)
        {
            int port = 8138;
            int timeout = 120;
            int ecr = 1;
            string broadcast = null;
            string tid = "00000000";
            string serial = null;
            List<Request> requests = new List<Request>();

            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i];
                    if (a == "--help" || a == "-h")
                    {
                        Console.WriteLine(Usage);
                        return 0;
                    }
                    if (a.StartsWith("--"))
                    {
                        string name = a;
                        string val;
                        int eq = a.IndexOf('=');
                        if (eq > 0)
                        {
                            name = a.Substring(0, eq);
                            val = a.Substring(eq + 1);
                        }
                        else if (i + 1 < args.Length)
                        {
                            val = args[++i];
                        }
                        else
                        {
                            throw new FormatException("option " + a + " needs a value");
                        }
                        switch (name)
                        {
                            case "--port": port = Request.Number(val, "port"); break;
                            case "--timeout": timeout = Request.Number(val, "timeout"); break;
                            case "--ecr": ecr = Request.Number(val, "ECR number"); break;
                            case "--broadcast": broadcast = IPAddress.Parse(val).ToString(); break;
                            case "--tid": tid = val; break;
                            case "--serial": serial = val; break;
                            default: throw new FormatException("unknown option " + name);
                        }
                    }
                    else
                    {
                        requests.Add(Request.Parse(a));
                    }
                }
                if (requests.Count == 0)
                {
                    throw new FormatException("no request given");
                }
                if (port < 1 || port > 65535 || timeout < 1 || timeout > 86400 || ecr > 9999)
                {
                    throw new FormatException("port, timeout or ECR number out of range");
                }
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("ecr: " + e.Message);
                Console.Error.WriteLine(Usage);
                return 1;
            }

            // the stand-in prints for itself: keep the log of the program's classes quiet
            Globals.iLogLevel = 0;

            Session session = new Session(ecr, timeout * 1000);
            session.BroadcastTo = broadcast;
            session.Tid = tid;
            if (serial != null)
            {
                int colon = serial.LastIndexOf(':');
                session.SerialDevice = colon > 0 ? serial.Substring(0, colon) : serial;
                session.SerialBaud = colon > 0 ? Request.Number(serial.Substring(colon + 1), "baud rate") : 115200;
            }
            return session.Run(port, requests) ? 0 : 1;
        }
    }

    /// <summary>
    /// The ECR's side of one VEZ+ link: the listening socket, the terminal's connection, the frame
    /// numbering and what the ECR keeps between requests.
    /// </summary>
    public class Session
    {
        public const byte FT_CR = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_CR;
        public const byte FT_CC = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_CC;
        public const byte FT_DR = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_DR;
        public const byte FT_DC = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_DC;
        public const byte FT_RR = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR;
        public const byte FT_REJ = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_REJ;
        public const byte FT_I = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA;
        public const byte FT_UI = (byte)VEZmsg.VEZ_FRAME_TYPE.FT_UI_DATA;

        private const int AckTimeout = 1500;    // ms to wait for the RR to an I frame
        private const int SendTries = 3;        // sends of one I frame before giving up
        private const int FrameGap = 80;        // ms between two frames: the terminal takes one frame per read
        private const int SettleQuiet = 1000;   // after an answer: ms without frames before the next request
        private const int SettleMax = 15000;
        private const int ConnectionAccepted = 10;

        public readonly int EcrNumber;
        public readonly int Timeout;
        public int EcrSeq;                      // ECR sequence number of the amount messages
        public int AuthRefNumber = -1;          // the last authorization: reference number, amount,
        public int AuthAmount;                  // and whether it pays back (credit, void)
        public bool AuthIsRefund;
        public int LastRefNumber = -1;          // reference number of the last committed transaction
        public int ShiftTotal;                  // committed amounts of this run, sent with close
        public string Tid = "";                 // terminal id as the terminal reports it
        public List<Tlv> PosActionRequest;      // unanswered POS action request (pay at the table)
        public string BroadcastTo;              // address of the VEZ+ broadcast, null: none
        public string SerialDevice;             // serial device of the link (mode 0), null: TCP
        public int SerialBaud;

        private readonly byte ext = (byte)VEZmsg.VEZ_EXTENSION_FLAGS.VEZ_EXT_PLUSPLUS;
        private TcpListener listener;
        private Socket sock;
        private SerialPort serial;
        private bool closed;
        private bool linked;                    // link connected (CR, CC)
        private VEZmsg rx = new VEZmsg();
        private readonly Queue<VEZmsg> received = new Queue<VEZmsg>();
        private readonly byte[] rxbuf = new byte[2048];
        private readonly byte[] one = new byte[1];
        private DateTime lastWrite = DateTime.MinValue;
        private byte sendFN;
        private byte[] lastI;

        public Session(int ecrNumber, int timeout)
        {
            EcrNumber = ecrNumber;
            Timeout = timeout;
        }

        public static void Log(string format, params object[] args)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + String.Format(format, args));
        }

        public bool Run(int port, List<Request> requests)
        {
            if (SerialDevice != null)
            {
                // the serial line (connection mode 0) stands open: no terminal to accept
                serial = new SerialPort(SerialDevice, SerialBaud, Parity.None, 8, StopBits.One);
                try
                {
                    serial.Open();
                }
                catch (Exception e)
                {
                    Log("cannot open {0}: {1}", SerialDevice, e.Message);
                    return false;
                }
                Log("serial line {0} at {1} baud", SerialDevice, SerialBaud);
            }
            else
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                try
                {
                    listener.Start();
                }
                catch (SocketException e)
                {
                    Log("cannot listen on 127.0.0.1:{0}: {1}", port, e.Message);
                    return false;
                }
                Log("listening on 127.0.0.1:{0}", port);
            }

            int done = 0;
            try
            {
                if ((serial == null && !AcceptTerminal()) || !LinkUp())
                {
                    return false;
                }
                foreach (Request r in requests)
                {
                    Log("== {0}", r.Word);
                    if (!Perform(r))
                    {
                        Log("== {0}: FAILED", r.Word);
                        break;
                    }
                    Log("== {0}: answered", r.Word);
                    done++;
                }
                Disconnect();
            }
            finally
            {
                if (sock != null)
                {
                    sock.Close();
                }
                if (serial != null)
                {
                    serial.Close();
                }
                else
                {
                    listener.Stop();
                }
                Log("{0} of {1} requests answered as expected", done, requests.Count);
            }
            return done == requests.Count;
        }

        private bool AcceptTerminal()
        {
            DateTime deadline = DateTime.Now.AddMilliseconds(Timeout);
            DateTime nextBroadcast = DateTime.Now;
            while (!listener.Pending())
            {
                if (BroadcastTo != null && DateTime.Now >= nextBroadcast)
                {
                    Broadcast();
                    nextBroadcast = DateTime.Now.AddSeconds(1);
                }
                if (DateTime.Now >= deadline)
                {
                    Log("no terminal connected within {0} s", Timeout / 1000);
                    return false;
                }
                Thread.Sleep(100);
            }
            sock = listener.AcceptSocket();
            sock.NoDelay = true;
            Log("terminal connected from {0}", sock.RemoteEndPoint);
            return true;
        }

        /// <summary>
        /// The VEZ+ broadcast: a TLV container with the terminal id and the port to connect to
        /// </summary>
        private void Broadcast()
        {
            TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_S_TID, Tid);
            tlv.writeTLV_String2Text(0x0280, ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            byte[] b = tlv.getTLVData();
            using (UdpClient u = new UdpClient())
            {
                u.EnableBroadcast = true;
                u.Send(b, b.Length, new IPEndPoint(IPAddress.Parse(BroadcastTo), 33333));
            }
            Log("-> broadcast to {0}:33333, tid {1}: {2}", BroadcastTo, Tid, Decoder.Hex(b, 0, b.Length));
        }

        /// <summary>
        /// The terminal announces itself with a status frame (UI) when connected and every 10 s
        /// until accepted: answer it with the connection status, then connect the link (CR, CC).
        /// </summary>
        private bool LinkUp()
        {
            if (WaitFor(f => f.FT() == FT_UI, 15000) == null)
            {
                if (closed)
                {
                    return false;
                }
                Log("no status frame from the terminal: connecting the link anyway");
            }
            else
            {
                VEZmsg cs = new VEZmsg();
                TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_S_CONNECTION_STATUS, ConnectionAccepted);
                cs.AddTLVContainer(tlv.getTLVData());
                cs.WriteData(FT_UI, 0, 0);
                Decoder.PrintSent(cs, "connection status " + ConnectionAccepted + " (accepted)", 0);
                Write(cs);
                WaitFor(f => f.FT() == FT_UI, 2000);
            }
            return Connect();
        }

        private bool Connect()
        {
            for (int tries = 0; tries < SendTries && !closed; tries++)
            {
                SendControl(FT_CR, 0);
                if (WaitFor(f => f.FT() == FT_CC, 2000) != null)
                {
                    sendFN = 0;
                    lastI = null;
                    linked = true;
                    Log("link connected");
                    return true;
                }
            }
            Log("the terminal did not confirm the connection (no CC)");
            return false;
        }

        private void Disconnect()
        {
            if (closed || !linked)
            {
                return;
            }
            linked = false;
            SendControl(FT_DR, 0);
            WaitFor(f => f.FT() == FT_DC, 2000);
            Log("link disconnected");
        }

        /// <summary>
        /// Sends one request and waits for its answer.
        /// </summary>
        private bool Perform(Request r)
        {
            if (r.NeedsPosActionRequest && PosActionRequest == null)
            {
                // VEZDriver sends a POS action request only while the link is not connected (S_IDLE)
                Disconnect();
                Log("waiting for the terminal's POS action request");
                WaitFor(f => PosActionRequest != null, Timeout);
                if (PosActionRequest == null)
                {
                    Log("no POS action request from the terminal within {0} s", Timeout / 1000);
                    return false;
                }
            }
            if (!linked && !Connect())
            {
                return false;
            }
            bool ok = Exchange(r);
            if (r.NeedsPosActionRequest)
            {
                // idle again for the terminal's next POS action request
                Disconnect();
            }
            return ok;
        }

        /// <summary>
        /// Sends the request's I frame (again when the RR does not come) and waits for the answer.
        /// </summary>
        private bool Exchange(Request r)
        {
            VEZmsg m;
            try
            {
                m = r.Build(this);
            }
            catch (FormatException e)
            {
                Log("cannot build {0}: {1}", r.Word, e.Message);
                return false;
            }
            m.WriteData(FT_I, sendFN++, ext);
            Decoder.PrintSent(m, r.Summary, r.TlvStart);
            Write(m);
            if (r.NeedsPosActionRequest)
            {
                PosActionRequest = null;
            }

            int tries = 1;
            bool acked = false;
            DateTime deadline = DateTime.Now.AddMilliseconds(Timeout);
            DateTime ackBy = DateTime.Now.AddMilliseconds(AckTimeout);
            while (true)
            {
                if (closed)
                {
                    Log("the link is down");
                    return false;
                }
                DateTime now = DateTime.Now;
                if (!acked && now >= ackBy)
                {
                    if (tries >= SendTries)
                    {
                        Log("no RR from the terminal after {0} sends", tries);
                        return false;
                    }
                    tries++;
                    Log("-> sending the frame again ({0})", tries);
                    Write(m);
                    ackBy = DateTime.Now.AddMilliseconds(AckTimeout);
                    continue;
                }
                if (now >= deadline)
                {
                    Log("no answer within {0} s", Timeout / 1000);
                    return false;
                }
                DateTime until = (acked || deadline < ackBy) ? deadline : ackBy;
                VEZmsg f = Poll((int)(until - now).TotalMilliseconds + 1);
                if (f == null)
                {
                    continue;
                }
                switch (f.FT())
                {
                    case FT_RR:
                        if (!acked)
                        {
                            acked = true;
                            if (r.AckOnly)
                            {
                                Settle();
                                return true;
                            }
                        }
                        break;
                    case FT_REJ:
                        if (!acked)
                        {
                            if (tries >= SendTries)
                            {
                                Log("the terminal rejected the request (REJ)");
                                return false;
                            }
                            tries++;
                            Log("-> sending the frame again ({0})", tries);
                            Write(m);
                            ackBy = DateTime.Now.AddMilliseconds(AckTimeout);
                        }
                        break;
                    case FT_I:
                        Verdict v = r.Judge(f, this);
                        if (v != Verdict.Pending)
                        {
                            Settle();
                            return v == Verdict.Ok;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Takes the frames that follow an answer (receipt lines, status) before the next request.
        /// </summary>
        private void Settle()
        {
            DateTime end = DateTime.Now.AddMilliseconds(SettleMax);
            while (!closed && DateTime.Now < end)
            {
                if (Poll(SettleQuiet) == null)
                {
                    break;
                }
            }
        }

        private VEZmsg WaitFor(Predicate<VEZmsg> match, int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!closed)
            {
                int left = (int)(end - DateTime.Now).TotalMilliseconds;
                if (left <= 0)
                {
                    break;
                }
                VEZmsg f = Poll(left);
                if (f != null && match(f))
                {
                    return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the next frame from the terminal (null when none came within ms), after the
        /// link's own answers: REJ to a wrong CRC, RR to each I frame, CC to CR, DC to DR.
        /// A repeated I frame gets its RR again and is not returned.
        /// </summary>
        private VEZmsg Poll(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (true)
            {
                if (received.Count > 0)
                {
                    VEZmsg f = received.Dequeue();
                    if (Take(f))
                    {
                        return f;
                    }
                    continue;
                }
                if (closed)
                {
                    return null;
                }
                int left = (int)(end - DateTime.Now).TotalMilliseconds;
                if (left <= 0)
                {
                    return null;
                }
                int n;
                try
                {
                    if (serial != null)
                    {
                        serial.ReadTimeout = Math.Min(left, 200);
                        n = serial.Read(rxbuf, 0, rxbuf.Length);
                    }
                    else if (!sock.Poll(Math.Min(left, 200) * 1000, SelectMode.SelectRead))
                    {
                        continue;
                    }
                    else
                    {
                        n = sock.Receive(rxbuf);
                    }
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception e) when (e is SocketException || e is System.IO.IOException)
                {
                    n = 0;
                }
                if (n <= 0)
                {
                    closed = true;
                    Log("the terminal closed the connection");
                    continue;
                }
                for (int i = 0; i < n; i++)
                {
                    one[0] = rxbuf[i];
                    if (rx.WriteRaw(one, 1))
                    {
                        received.Enqueue(rx);
                        rx = new VEZmsg();
                    }
                }
            }
        }

        private bool Take(VEZmsg f)
        {
            if (!f.ValidateFrame())
            {
                Log("<- frame with a wrong CRC: {0}", Decoder.Hex(f.raw, 0, f.rptr));
                SendControl(FT_REJ, 0);
                return false;
            }

            bool repeated = false;
            if (f.FT() == FT_I)
            {
                byte[] key = new byte[f.wptr - 1];
                Array.Copy(f.buffer, 1, key, 0, key.Length);
                repeated = lastI != null && Decoder.Same(lastI, key);
                lastI = key;
            }

            List<Tlv> tlvs = Decoder.PrintReceived(f, repeated);
            foreach (Tlv t in tlvs)
            {
                if (t.Tag == (int)TLVData.Tags.EFT_S_TID && !t.Constructed)
                {
                    Tid = Decoder.Text(t.Value);
                }
            }

            switch (f.FT())
            {
                case FT_I:
                    SendControl(FT_RR, f.FN());
                    return !repeated;
                case FT_UI:
                    if (Decoder.IsPosActionRequest(f))
                    {
                        PosActionRequest = tlvs;
                    }
                    break;
                case FT_CR:
                    SendControl(FT_CC, 0);
                    break;
                case FT_DR:
                    SendControl(FT_DC, 0);
                    break;
            }
            return true;
        }

        private void SendControl(byte ft, byte fn)
        {
            VEZmsg m = new VEZmsg();
            m.WriteData(ft, fn, ext);
            Decoder.PrintSent(m, null, 0);
            Write(m);
        }

        private void Write(VEZmsg m)
        {
            if (closed)
            {
                return;
            }
            int wait = FrameGap - (int)(DateTime.Now - lastWrite).TotalMilliseconds;
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
            try
            {
                if (serial != null)
                {
                    serial.Write(m.raw, 0, m.rptr);
                }
                else
                {
                    sock.Send(m.raw, 0, m.rptr, SocketFlags.None);
                }
            }
            catch (Exception e) when (e is SocketException || e is System.IO.IOException || e is TimeoutException)
            {
                Log("cannot send: {0}", e.Message);
                closed = true;
            }
            lastWrite = DateTime.Now;
        }
    }
}
