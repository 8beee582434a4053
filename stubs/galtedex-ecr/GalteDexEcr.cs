// ECR stand-in: a small cash register (ECR) used to drive the TRM Simulator's terminal over GalteDex
// in place of a real cash register. It connects to the terminal's TCP port (127.0.0.1:7784 unless
// --host/--port say otherwise), sends the requests of its command line in order, in XML (prot 1) or
// TLV (prot 3), built with the program's own GalteDexXMLMessage / GalteDexTLVMessage and TorteTia
// classes, and prints every response and notification it gets, decoded.
// --hdlc DEV speaks to the terminal's serial line (connection mode 0) in HDLC frames, as the
// terminal's GalteDexPortHDLC does, in place of TCP. --discover ADDR first finds the terminal as its
// connection mode 3 expects: a TerminalRequest for the TID over UDP to port 33334, answered with a
// TerminalInfo to port 33335, whose sender is the address to connect to.
// Exit code 0 when every request got its response, 1 otherwise.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TorteTia;
using TRMSimulator;

namespace GalteDexEcr
{
    public static class Program
    {
        private const string Usage =
@"usage: mono GalteDexEcr.exe [--host H] [--port N] [--hdlc DEV] [--discover ADDR] [--tid TID] [--tlv] [--timeout S] [--pos ID] REQUEST...
  --host H, --port N   the terminal (default 127.0.0.1:7784)
  --hdlc DEV           the terminal's serial line (e.g. /tmp/ttyECR), HDLC frames at 38400, in place of TCP
  --discover ADDR      asks ADDR (127.0.0.1 or the loopback broadcast 127.255.255.255) for the terminal
                       --tid names, over UDP (TerminalRequest to 33334, TerminalInfo on 33335), and
                       connects to the address that answers, at --port
  --tid TID            the terminal looked for (default 00000000: any terminal)
  --tlv                TLV encoding (prot 3); XML (prot 1) without it
  --timeout S          seconds to wait for the response to each request (default 120)
  --pos ID             PosId of the login (default ECR1)
requests, sent in order; each waits for its response, unless it ends in '&':
  login[:POSID] logout activate[:USRID] deactivate
  purchase:AMOUNT credit:AMOUNT reversal:AMOUNT[:TRANSREF] commit rollback   (AMOUNT in CHF, e.g. 12.50;
                       TRANSREF defaults to the TransRef of the last transaction response)
  cancel init status features sysinfo appinfo hwinfo keepalive
  GROUP.FUNCTION       any other request without values, e.g. Remote.Screenshot
  wait:SECONDS         a pause (e.g. while the card is taken out)";

        // the requests by their short names
        static readonly Dictionary<string, string> Names = new Dictionary<string, string>
        {
            { "login", "Admin.Login" }, { "logout", "Admin.Logout" }, { "activate", "Admin.Activate" }, { "deactivate", "Admin.Deactivate" },
            { "purchase", "FinTransaction.Purchase" }, { "credit", "FinTransaction.Credit" }, { "reversal", "FinTransaction.Reversal" },
            { "commit", "FinTransaction.Commit" }, { "rollback", "FinTransaction.Rollback" },
            { "cancel", "NonFinTransaction.Cancel" }, { "init", "NonFinTransaction.InitTransaction" },
            { "status", "Status.TerminalStatus" }, { "features", "Status.FeatureRequest" }, { "sysinfo", "Status.SystemInformation" },
            { "appinfo", "Status.ApplicationInformation" }, { "hwinfo", "Status.HardwareInformation" }, { "keepalive", "Status.KeepAlive" }
        };

        static NetworkStream stream;
        static bool tlv;
        static GalteDexMessage request;
        static string lastTransRef = "";
        // requests sent and not yet answered: function group and function
        static readonly List<int[]> pending = new List<int[]>();
        static readonly object sync = new object();
        static bool closing, lost;

        // HDLC on the serial line, as the terminal's GalteDexPortHDLC frames it
        const int HDLC_FLAG = 0x7E, HDLC_ESC = 0x7D, HDLC_ESCMASK = 0x20, HDLC_ADDRESS = 0xFF;
        const int FT_RR = 0x01, FT_U_DATA = 0x03, FCS_INIT = 0xFFFF, FCS_GOOD = 0xF0B8;
        const int CHUNK_SIZE = 2000;    // the port's HDLC_MAX_FRAME_SIZE - 20
        const int ACK_TIMEOUT = 1000;   // ms to wait for the RR of a frame, 3 tries
        static SerialPort com;
        static readonly object comWrite = new object();
        static readonly AutoResetEvent acknowledged = new AutoResetEvent(false);
        static byte sendFN;
        static int ackFN = -1;

        public static int Main(string[] args)
        {
            string host = "127.0.0.1";
            int port = 7784;
            int timeout = 120;
            string posId = "ECR1";
            string hdlc = null, discover = null, tid = "00000000";
            List<string> requests = new List<string>();
            Globals.iLogLevel = 0;     // the message classes log through the program's DebugPrint: not here
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--host": host = args[++i]; break;
                        case "--port": port = int.Parse(args[++i]); break;
                        case "--timeout": timeout = int.Parse(args[++i]); break;
                        case "--pos": posId = args[++i]; break;
                        case "--hdlc": hdlc = args[++i]; break;
                        case "--discover": discover = args[++i]; break;
                        case "--tid": tid = args[++i]; break;
                        case "--tlv": tlv = true; break;
                        case "--help": Console.WriteLine(Usage); return 0;
                        default: requests.Add(args[i]); break;
                    }
                }
            }
            catch (Exception)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }
            if (requests.Count == 0)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }

            TcpClient client = new TcpClient();
            if (hdlc != null)
            {
                try
                {
                    com = new SerialPort(hdlc, 38400, Parity.None, 8, StopBits.One);
                    com.ReadTimeout = 1000;
                    com.Open();
                }
                catch (Exception e)
                {
                    Console.WriteLine("cannot open {0}: {1}", hdlc, e.Message);
                    return 1;
                }
                Console.WriteLine("opened {0} (HDLC, {1})", hdlc, tlv ? "TLV" : "XML");
            }
            else
            {
                if (discover != null)
                {
                    host = Discover(discover, tid, timeout);
                    if (host == null)
                        return 1;
                }
                try
                {
                    client.Connect(host, port);
                }
                catch (Exception e)
                {
                    Console.WriteLine("cannot connect to {0}:{1}: {2}", host, port, e.Message);
                    return 1;
                }
                stream = client.GetStream();
                Console.WriteLine("connected to {0}:{1} ({2})", host, port, tlv ? "TLV" : "XML");
            }
            Thread reader = new Thread(com != null ? (ThreadStart)ReceiveHdlc : Receive);
            reader.IsBackground = true;
            reader.Start();

            request = tlv ? (GalteDexMessage)new GalteDexTLVMessage() : new GalteDexXMLMessage();
            bool ok = true;
            foreach (string r in requests)
            {
                if (r.StartsWith("wait:"))
                {
                    Thread.Sleep((int)(double.Parse(r.Substring(5), CultureInfo.InvariantCulture) * 1000));
                    continue;
                }
                bool wait = !r.EndsWith("&");
                if (!Send(wait ? r : r.TrimEnd('&'), posId))
                {
                    ok = false;
                    break;
                }
                if (wait && !WaitAll(timeout))
                {
                    ok = false;
                    break;
                }
            }
            if (ok)
                ok = WaitAll(timeout);
            Thread.Sleep(300);   // notifications that follow the last response
            closing = true;
            client.Close();
            if (com != null)
                com.Close();
            Console.WriteLine(ok ? "all requests answered" : "a request got no response");
            return ok ? 0 : 1;
        }

        /// <summary>
        /// builds one request with the program's message classes and sends it in a frame
        /// </summary>
        static bool Send(string text, string posId)
        {
            string[] p = text.Split(':');
            string name = Names.ContainsKey(p[0]) ? Names[p[0]] : p[0];
            string[] gf = name.Split('.');
            GalteDexEnums.FunctionGroup fg = GalteDexEnums.FunctionGroup.Unknown;
            int fn = 0;
            if (gf.Length == 2)
            {
                fg = (GalteDexEnums.FunctionGroup)GalteDexXMLTranslation.GetEnum(GalteDexEnums.EnumType.FunctionGroup, gf[0]);
                fn = GalteDexXMLTranslation.GetEnum(GalteDexXMLTranslation.GetFunction(fg), gf[1]);
            }
            if (fn <= 0)
            {
                Console.WriteLine("unknown request " + text);
                return false;
            }

            request.PrepareRequest(fg, fn);
            switch (p[0])
            {
                case "login":
                    request.InsertString(GalteDexEnums.Values.PosId, p.Length > 1 ? p[1] : posId);
                    GalteDexPrintOptionList printOptions = new GalteDexPrintOptionList();
                    printOptions.Cardholder.PrintWidth = 40;
                    printOptions.Merchant.PrintWidth = 40;
                    request.InsertCValue(GalteDexEnums.Values.PrintOptionList, printOptions);
                    break;
                case "activate":
                    request.InsertInt(GalteDexEnums.Values.UsrId, p.Length > 1 ? int.Parse(p[1]) : 1);
                    break;
                case "purchase":
                case "credit":
                case "reversal":
                    if (p.Length < 2)
                    {
                        Console.WriteLine(p[0] + " needs an amount");
                        return false;
                    }
                    request.InsertCValue(GalteDexEnums.Values.Amount, new GalteDexAmount(decimal.Parse(p[1], CultureInfo.InvariantCulture), "CHF"));
                    request.InsertContainer(GalteDexEnums.Values.TransactionData);
                    if (p[0] == "reversal")
                        request.SetAttributeString(GalteDexEnums.Values.TransRef, p.Length > 2 ? p[2] : lastTransRef);
                    request.WriteContainerUp();
                    break;
            }
            GalteDexMessage.GalteDexMsgData data = request.FinishRequestMessage();

            byte[] frame = new byte[9 + data.message.Length];
            for (int i = 0; i < 5; i++)
                frame[i] = (byte)"SIXml"[i];
            int len = data.message.Length + 1;
            frame[6] = (byte)(len / 256);
            frame[7] = (byte)(len % 256);
            frame[8] = (byte)data.prot;
            data.message.CopyTo(frame, 9);

            lock (sync)
            {
                pending.Add(new int[] { (int)fg, fn });
                Console.WriteLine("-> Request {0} {1} seq={2}", Name(fg, -1), Name(fg, fn), request.CreateSequenceNumber);
                if (com == null)
                    stream.Write(frame, 0, frame.Length);
            }
            return com == null || SendHdlc(data);
        }

        /// <summary>
        /// finds the terminal: a TerminalRequest for the TID to port 33334 of the address, once a second,
        /// until a TerminalInfo of that terminal comes to port 33335; its sender is the terminal's address
        /// </summary>
        static string Discover(string address, string tid, int timeout)
        {
            IPAddress to;
            if (!IPAddress.TryParse(address, out to) || to.AddressFamily != AddressFamily.InterNetwork || to.GetAddressBytes()[0] != 127)
            {
                Console.WriteLine("--discover asks a loopback address only (127.0.0.1, 127.255.255.255), not " + address);
                return null;
            }
            byte[] terminalRequest = Encoding.ASCII.GetBytes("GalteDex\r\nTerminalRequest\r\n" + tid + "\r\n");
            using (UdpClient answers = new UdpClient(new IPEndPoint(IPAddress.Any, 33335)))
            using (UdpClient requests = new UdpClient())
            {
                requests.EnableBroadcast = true;
                answers.Client.ReceiveTimeout = 1000;
                DateTime end = DateTime.UtcNow.AddSeconds(timeout);
                while (DateTime.UtcNow < end)
                {
                    Console.WriteLine("-> TerminalRequest {0} to {1}:33334", tid, to);
                    try
                    {
                        requests.Send(terminalRequest, terminalRequest.Length, new IPEndPoint(to, 33334));
                    }
                    catch (SocketException)
                    {
                    }
                    for (DateTime next = DateTime.UtcNow.AddSeconds(1); DateTime.UtcNow < next; )
                    {
                        IPEndPoint from = null;
                        byte[] answer;
                        try
                        {
                            answer = answers.Receive(ref from);
                        }
                        catch (SocketException)
                        {
                            break;
                        }
                        string[] lines = Encoding.ASCII.GetString(answer).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        if (lines.Length >= 3 && lines[0] == "GalteDex" && lines[1] == "TerminalInfo" && (tid == "00000000" || lines[2] == tid))
                        {
                            Console.WriteLine("<- TerminalInfo {0} from {1}", lines[2], from.Address);
                            return from.Address.ToString();
                        }
                    }
                }
            }
            Console.WriteLine("no TerminalInfo of terminal {0} within {1} s", tid, timeout);
            return null;
        }

        /// <summary>
        /// sends a message in HDLC I frames (one, or first, subsequent and last parts of 2000 bytes),
        /// each again until its RR comes, 3 tries
        /// </summary>
        static bool SendHdlc(GalteDexMessage.GalteDexMsgData data)
        {
            for (int idx = 0; idx == 0 || idx < data.message.Length; )
            {
                int length = Math.Min(CHUNK_SIZE, data.message.Length - idx);
                List<byte> part = new List<byte>();
                if (idx == 0)
                {
                    part.Add((byte)(length == data.message.Length ? 0x00 : 0x02));    // only, first
                    part.Add((byte)data.prot);
                }
                else
                    part.Add((byte)(idx + length < data.message.Length ? 0x01 : 0x03));    // subsequent, last
                for (int i = 0; i < length; i++)
                    part.Add(data.message[idx + i]);
                idx += length;

                sendFN++;
                byte[] frame = HdlcFrame((byte)((sendFN & 0x07) << 1), part);
                bool acked = false;
                for (int n = 0; n < 3 && !acked; n++)
                {
                    lock (comWrite)
                        com.Write(frame, 0, frame.Length);
                    DateTime end = DateTime.UtcNow.AddMilliseconds(ACK_TIMEOUT);
                    while (!acked && acknowledged.WaitOne(end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero))
                        acked = ackFN == (sendFN & 0x07);
                }
                if (!acked)
                {
                    Console.WriteLine("no RR for frame {0}", sendFN & 0x07);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 7E, address FF, control, data, FCS (complemented, low byte first), 7E; 7E and 7D escaped as 7D, byte ^ 20
        /// </summary>
        static byte[] HdlcFrame(byte control, List<byte> data)
        {
            List<byte> body = new List<byte> { HDLC_ADDRESS, control };
            body.AddRange(data);
            ushort fcs = FCS_INIT;
            foreach (byte b in body)
                fcs = HdlcCrc(fcs, b);
            fcs = (ushort)~fcs;
            body.Add((byte)(fcs & 0x00FF));
            body.Add((byte)((fcs >> 8) & 0x00FF));
            List<byte> frame = new List<byte> { HDLC_FLAG };
            foreach (byte b in body)
            {
                if (b == HDLC_FLAG || b == HDLC_ESC)
                {
                    frame.Add(HDLC_ESC);
                    frame.Add((byte)(b ^ HDLC_ESCMASK));
                }
                else
                    frame.Add(b);
            }
            frame.Add(HDLC_FLAG);
            return frame.ToArray();
        }

        static ushort HdlcCrc(ushort fcs, byte b)
        {
            fcs ^= b;
            fcs = (ushort)((fcs >> 8) | (fcs << 8));
            fcs ^= (ushort)((fcs & 0xFF00) << 4);
            fcs ^= (ushort)(fcs >> 12);
            fcs ^= (ushort)((fcs & 0xFF00) >> 5);
            return fcs;
        }

        /// <summary>
        /// reads the HDLC frames of the terminal: answers each I frame with an RR of its number, takes a
        /// repeated number as a repeat, joins the parts of a message; an RR acknowledges the frame sent
        /// </summary>
        static void ReceiveHdlc()
        {
            List<byte> f = new List<byte>();
            bool esc = false;
            int oldReceiveFN = -1;
            GalteDexMessage.GalteDexMsgData data = null;
            byte[] buffer = new byte[256];
            while (true)
            {
                int n;
                try
                {
                    n = com.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception e)
                {
                    lock (sync)
                    {
                        if (!closing)
                            Console.WriteLine("serial line closed ({0})", e.Message);
                        lost = true;
                        Monitor.PulseAll(sync);
                    }
                    return;
                }
                for (int i = 0; i < n; i++)
                {
                    byte c = buffer[i];
                    if (c == HDLC_ESC)
                    {
                        esc = true;
                        continue;
                    }
                    if (c != HDLC_FLAG)
                    {
                        f.Add((byte)(esc ? c ^ HDLC_ESCMASK : c));
                        esc = false;
                        continue;
                    }
                    esc = false;
                    if (f.Count == 0)
                        continue;
                    byte[] frame = f.ToArray();
                    f.Clear();
                    ushort fcs = FCS_INIT;
                    foreach (byte b in frame)
                        fcs = HdlcCrc(fcs, b);
                    if (frame.Length < 4 || frame[0] != HDLC_ADDRESS || fcs != FCS_GOOD)
                        continue;
                    byte control = frame[1];
                    // Unnumbered frames are dropped without an answer, so a SABM or DISC from the
                    // terminal gets no UA here, as a full HDLC station would send.
                    if ((control & 0x03) == FT_U_DATA)
                        continue;
                    if ((control & 0x03) == FT_RR)
                    {
                        // Of the supervisory frames only RR counts. An REJ, which in HDLC asks for
                        // a resend at once, is ignored. A lost frame is sent again only after
                        // ACK_TIMEOUT, up to 3 tries in SendHdlc.
                        if ((control & 0x0F) == FT_RR)
                        {
                            // The N(R) of the RR is taken as the number of the frame acknowledged
                            // and matched against sendFN & 7 in SendHdlc. In HDLC, N(R) names the
                            // next frame expected.
                            ackFN = (control >> 5) & 0x07;
                            acknowledged.Set();
                        }
                        continue;
                    }
                    int receiveFN = (control >> 1) & 0x07;
                    // The RR carries the number of the frame just received, matching the reading
                    // of RR numbers above. HDLC would send that number plus one, modulo 8.
                    byte[] rr = HdlcFrame((byte)(FT_RR | (receiveFN << 5)), new List<byte>());
                    lock (comWrite)
                        com.Write(rr, 0, rr.Length);
                    if (receiveFN == oldReceiveFN)
                        continue;
                    oldReceiveFN = receiveFN;
                    // MPC byte: 0 only, 2 first (then the prot byte), 1 subsequent, 3 last
                    int part = frame.Length > 4 ? frame[2] : -1;
                    if (part == 0x00 || part == 0x02)
                    {
                        if (frame.Length < 6)
                            continue;
                        data = new GalteDexMessage.GalteDexMsgData();
                        data.prot = (GalteDexMessage.ProtocolTypes)frame[3];
                        data.message = new byte[frame.Length - 6];
                        Array.Copy(frame, 4, data.message, 0, data.message.Length);
                    }
                    else if ((part == 0x01 || part == 0x03) && data != null)
                    {
                        int oldLength = data.message.Length;
                        Array.Resize(ref data.message, oldLength + frame.Length - 5);
                        Array.Copy(frame, 3, data.message, oldLength, frame.Length - 5);
                    }
                    else
                        continue;
                    if (part == 0x00 || part == 0x03)
                    {
                        lock (sync)
                            Print(data);
                        data = null;
                    }
                }
            }
        }

        static bool WaitAll(int timeout)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeout);
            lock (sync)
            {
                while (pending.Count > 0)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (lost || left <= TimeSpan.Zero || !Monitor.Wait(sync, left))
                        return pending.Count == 0;
                }
            }
            return true;
        }

        /// <summary>
        /// reads the frames of the terminal: "SIXml", 0 or 2, length (high, low; the prot byte and the payload), prot, payload
        /// </summary>
        static void Receive()
        {
            try
            {
                byte[] head = new byte[9];
                while (true)
                {
                    Read(head, 9);
                    int len = head[6] * 256 + head[7] - 1;
                    GalteDexMessage.GalteDexMsgData data = new GalteDexMessage.GalteDexMsgData();
                    data.prot = (GalteDexMessage.ProtocolTypes)head[8];
                    data.message = new byte[len];
                    Read(data.message, len);
                    lock (sync)
                        Print(data);
                }
            }
            catch (Exception e)
            {
                lock (sync)
                {
                    if (!closing)
                        Console.WriteLine("connection closed ({0})", e.Message);
                    lost = true;
                    Monitor.PulseAll(sync);
                }
            }
        }

        static void Read(byte[] buffer, int len)
        {
            for (int got = 0; got < len; )
            {
                int n = stream.Read(buffer, got, len - got);
                if (n <= 0)
                    throw new Exception("end of stream");
                got += n;
            }
        }

        static void Print(GalteDexMessage.GalteDexMsgData data)
        {
            GalteDexMessage m = data.prot == GalteDexMessage.ProtocolTypes.protGalteDexTLV
                ? (GalteDexMessage)new GalteDexTLVMessage() : new GalteDexXMLMessage();
            if (!m.ReadMessage(data))
            {
                Console.WriteLine("<- unreadable message (prot {0}, {1} bytes)", (int)data.prot, data.message.Length);
                return;
            }
            string line = string.Format("<- {0} {1} {2} seq={3}", m.ReadMessageClass, Name(m.ReadFunctionGroup, -1),
                Name(m.ReadFunctionGroup, m.ReadFunction), m.ReadSequenceNumber);
            if (m.ReadMessageClass == GalteDexMessage.MessageDataClass.Response)
                line += " result=" + m.ReadResultCode;
            Console.WriteLine(line);
            Dump(m, GalteDexEnums.Values.Unknown, "     ");
            // protocol level 2 (GalteDex2) answers a KeepAlive with a KeepAlive notification
            if (m.ReadMessageClass == GalteDexMessage.MessageDataClass.Response
                || (m.ReadFunctionGroup == GalteDexEnums.FunctionGroup.Status && m.ReadFunction == (int)GalteDexEnums.StatusFunctions.KeepAlive))
            {
                int i = pending.FindIndex(x => x[0] == (int)m.ReadFunctionGroup && x[1] == m.ReadFunction);
                if (i >= 0)
                    pending.RemoveAt(i);
                Monitor.PulseAll(sync);
            }
        }

        static string Name(GalteDexEnums.FunctionGroup fg, int fn)
        {
            if (fn < 0)
                return GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.FunctionGroup, (int)fg);
            return GalteDexXMLTranslation.GetString(GalteDexXMLTranslation.GetFunction(fg), fn);
        }

        /// <summary>
        /// prints the elements of the selected container, each container indented below its name
        /// </summary>
        static void Dump(GalteDexMessage m, GalteDexEnums.Values parent, string indent)
        {
            bool xml = m is GalteDexXMLMessage;
            for (bool more = m.SelectFirstChild(); more; more = m.SelectNextChild())
            {
                GalteDexEnums.Values tag = m.SelectedGetTag();
                string name = GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)tag);
                if (tag == GalteDexEnums.Values.ResultCode)
                    continue;
                string value = Value(m, tag, parent, xml);
                if (name == "" || tag == GalteDexEnums.Values.ContainerValue)
                {
                    Console.WriteLine(indent + "= " + value.Replace("\r\n", "|"));
                    continue;
                }
                if (name == "TransRef")
                    lastTransRef = value;
                m.ReadContainerDown();
                string attributes = "";
                if (xml)
                {
                    foreach (GalteDexEnums.Values v in Enum.GetValues(typeof(GalteDexEnums.Values)))
                    {
                        if (v != GalteDexEnums.Values.Unknown && v != GalteDexEnums.Values.ContainerValue && m.HasAttribute(v))
                        {
                            string a = m.ReadAttributeString(v);
                            attributes += " " + GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)v) + "=" + a;
                            if (v == GalteDexEnums.Values.TransRef)
                                lastTransRef = a;
                        }
                    }
                }
                bool children = false;
                for (bool c = m.SelectFirstChild(); c && !children; c = m.SelectNextChild())
                    children = !xml || GalteDexXMLTranslation.GetString(GalteDexEnums.EnumType.Values, (int)m.SelectedGetTag()) != "";
                Console.WriteLine(indent + name + attributes + (children || value == "" ? "" : ": " + value.Replace("\r\n", "|")));
                if (children)
                    Dump(m, tag, indent + "  ");
                m.ReadContainerUp();
            }
        }

        /// <summary>
        /// the value of the selected element: XML sends text; TLV sends text or BCD, by the value's type
        /// </summary>
        static string Value(GalteDexMessage m, GalteDexEnums.Values tag, GalteDexEnums.Values parent, bool xml)
        {
            string s = m.SelectedReadString();
            if (xml)
                return s;
            GalteDexEnums.valueType type = GalteDexXMLTranslation.GetValueType(tag);
            if (tag == GalteDexEnums.Values.ContainerValue)
                type = GalteDexXMLTranslation.GetValueType(parent) == GalteDexEnums.valueType.Container
                    ? GalteDexEnums.valueType.Integer : GalteDexEnums.valueType.Strings;
            // text where the bytes are text: strings, and the values that the terminal sets as strings (AuthCode, CardNumber)
            bool printable = s.Length > (type == GalteDexEnums.valueType.Strings ? 0 : 1);
            foreach (char c in s)
                printable &= (c >= ' ' && c < 127) || c == '\r' || c == '\n';
            if (printable || s == "")
                return s;
            int i = m.SelectedReadInt();
            if (type == GalteDexEnums.valueType.Enumeration)
            {
                string e = GalteDexXMLTranslation.GetString(GalteDexXMLTranslation.GetValueEnum(tag), i);
                if (e != "")
                    return e;
            }
            return i.ToString();
        }
    }
}
