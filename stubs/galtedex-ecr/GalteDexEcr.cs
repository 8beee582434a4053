// ECR stand-in: a small cash register (ECR) used to drive the TRM Simulator's terminal over GalteDex
// in place of a real cash register. It connects to the terminal's TCP port (127.0.0.1:7784 unless
// --host/--port say otherwise), sends the requests of its command line in order, in XML (prot 1) or
// TLV (prot 3), built with the program's own GalteDexXMLMessage / GalteDexTLVMessage and TorteTia
// classes, and prints every response and notification it gets, decoded.
// Exit code 0 when every request got its response, 1 otherwise.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using TorteTia;
using TRMSimulator;

namespace GalteDexEcr
{
    public static class Program
    {
        private const string Usage =
@"usage: mono GalteDexEcr.exe [--host H] [--port N] [--tlv] [--timeout S] [--pos ID] REQUEST...
  --host H, --port N   the terminal (default 127.0.0.1:7784)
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

        public static int Main(string[] args)
        {
            string host = "127.0.0.1";
            int port = 7784;
            int timeout = 120;
            string posId = "ECR1";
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
            Thread reader = new Thread(Receive);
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
                stream.Write(frame, 0, frame.Length);
            }
            return true;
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
