/*
 * Provides three pieces of a payment-terminal simulator: status-code lookup, currency and
 * exchange-rate arithmetic, and a socket worker that feeds network events to a client object.
 * StatusMsg and Currency are static tables searched linearly, where the first matching entry wins.
 * Currency.DCCRateTable starts empty and stays empty until LoadDCCRates fills it from an XML file,
 * so every rate lookup returns 0 or "" before that call. SocketHandler starts a background thread
 * in its constructor. That thread reports opens, closes, received bytes and datagrams through the
 * shared static client, while SendData completes on a separate asynchronous callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Net;
using System.Net.Sockets;

namespace TRMSimulator
{
    /// <summary>
    /// Maps numeric status codes to a text label and a one-byte code by scanning StatusDescTable in
    /// order.
    /// </summary>
    public static class StatusMsg
    {
        /// <summary>
        /// One row of the status table: the numeric status, its label and the byte handed out by
        /// GetVEZCodeFromStatusCode.
        /// </summary>
        public struct StatusDesc
        {
            public int statusCode;
            public string statusText;
            public byte vezCode;

            public StatusDesc(int n, string s, byte vezC)
            {
                statusCode = n;
                statusText = s;
                vezCode = vezC;
            }
        }

        /// <summary>
        /// Searched front to back, so the first row for a status code is the only one ever
        /// returned. For example, 611 appears twice, and GetStatusTextFromStatusCode(611) yields
        /// "AUTH_CASH_OR_OTHER_CARD" from the earlier row. Row order therefore matters when adding
        /// entries.
        /// </summary>
        public static StatusDesc[] StatusDescTable =
        {
           new StatusDesc(602,"AUTH_LIMIT_EXCEEDED",2),
           new StatusDesc(621,"AUTH_CARD_EXPIRED",2),
           
          new StatusDesc(611,"AUTH_CASH_OR_OTHER_CARD",1),
           new StatusDesc(506,"TRY_LATER",16),
            new StatusDesc(508,"NOT_ALLOWED",18),
            new StatusDesc(615,"CARD_PICKUP",32),
			new StatusDesc(0,"display until here",0),
            new StatusDesc(405,"EFT_E_ABORTED",129),
            new StatusDesc(505,"EFT_E_CARD_NOT_REMOVED",130),
            new StatusDesc(600,"EFT_E_AUTH_FAILED",0),
            new StatusDesc(601,"EFT_E_AUTH_DENIED",0),
            new StatusDesc(603,"EFT_E_AUTH_DOUBLE_OPERATION",4),
            new StatusDesc(604,"EFT_E_AUTH_CARDHOLDER_ABORT",5),
            new StatusDesc(605,"EFT_E_AUTH_CARDHOLDER_TIMEOUT",6),
            new StatusDesc(606,"EFT_E_AUTH_REVERSAL_INVALID",8),
            new StatusDesc(607,"EFT_E_AUTH_SHIFT_CLOSED",19),
            new StatusDesc(610,"EFT_E_AUTH_UNKNOWN_TRANSACTION",0),
            new StatusDesc(611,"EFT_E_AUTH_CASH_OR_OTHER_CARD",1),
            new StatusDesc(614, "EFT_E_AUTH_FILL_IN_VOUCHER",0),
            new StatusDesc(616,"EFT_E_AUTH_WAIT",33),
            new StatusDesc(617,"EFT_E_AUTH_CONTACT_BANK",46),
            new StatusDesc(618,"EFT_E_INVALID_TRACK_DATA",0),
            new StatusDesc(620,"EFT_E_AUTH_DENIED_MSC",0),
            new StatusDesc(420,"EFT_E_UNKNOWN_ERROR",0)
        };

        /// <summary>
        /// Returns the byte of the first row whose statusCode matches. An unknown code returns 0,
        /// which cannot be told apart from rows such as 600 that store 0 themselves.
        /// </summary>
        public static byte GetVEZCodeFromStatusCode(int stCode)
        {
            foreach (StatusDesc s in StatusDescTable)
                if (s.statusCode == stCode)
                    return s.vezCode;

            return 0;
        }

        /// <summary>
        /// Returns the label of the first matching row, or an empty string when no row matches.
        /// </summary>
        public static string GetStatusTextFromStatusCode(int stCode)
        {
            foreach (StatusDesc s in StatusDescTable)
                if (s.statusCode == stCode)
                    return s.statusText;

            return "";
        }
    }

    /// <summary>
    /// Holds currency name/number/exponent lookups and the exchange-rate table, plus the
    /// conversions between whole amounts in minor units and display or foreign amounts.
    /// </summary>
    public static class Currency
    {
        /// <summary>
        /// name is the three-letter code, code the numeric code, and exp the number of minor-unit
        /// digits used by getExpFactor and DisplayAmount.
        /// </summary>
        public struct CurrencyCodeEntry
        {
            public string name;
            public int code;
            public int exp;

            public CurrencyCodeEntry(string n, int c, int e)
            {
                name = n; code = c; exp = e;
            }
        };

        /// <summary>
        /// One exchange rate loaded from the XML file; len is the number of digits after the '.' in
        /// the rate text as written in the file.
        /// </summary>
        public struct DCCRateEntry {
            public string name;
            public string code;
            public decimal rate;
            public int len;


            public DCCRateEntry(string n, string c, decimal r, int l) {
                name = n; code = c; rate = r; len = l;
            }
        };

        /// <summary>
        /// Filled only by LoadDCCRates, and shared process-wide because it is static.
        /// </summary>
        public static List<DCCRateEntry> DCCRateTable = new List<DCCRateEntry>();

        /// <summary>
        /// Lookups by name and by number both return the first matching row, so a repeated name or
        /// number only ever resolves to its earliest entry.
        /// </summary>
        public static CurrencyCodeEntry[] CurrencyCodeTable = {
            new CurrencyCodeEntry("AED", 784, 2),
            new CurrencyCodeEntry("AFN", 971, 2),
            new CurrencyCodeEntry("ALL", 8, 2),
            new CurrencyCodeEntry("AMD", 51, 2),
            new CurrencyCodeEntry("ANG", 532, 2),
            new CurrencyCodeEntry("AOA", 973, 2),
            new CurrencyCodeEntry("ARS", 32, 2),
            new CurrencyCodeEntry("ATS", 40, 2),
            new CurrencyCodeEntry("AUD", 36, 2),
            new CurrencyCodeEntry("AWG", 533, 2),
            new CurrencyCodeEntry("AZM", 31, 2),
            new CurrencyCodeEntry("BAM", 977, 2),
            new CurrencyCodeEntry("BBD", 52, 2),
            new CurrencyCodeEntry("BDT", 50, 2),
            new CurrencyCodeEntry("BEF", 56, 2),
            new CurrencyCodeEntry("BGN", 975, 2),
            new CurrencyCodeEntry("BGL", 100, 2),
            new CurrencyCodeEntry("BHD", 48, 3),
            new CurrencyCodeEntry("BIF", 108, 0),
            new CurrencyCodeEntry("BMD", 60, 2),
            new CurrencyCodeEntry("BND", 96, 2),
            new CurrencyCodeEntry("BOB", 68, 2),
            new CurrencyCodeEntry("BOV", 984, 2),
            new CurrencyCodeEntry("BRL", 986, 2),
            new CurrencyCodeEntry("BSD", 44, 2),
            new CurrencyCodeEntry("BTN", 64, 2),
            new CurrencyCodeEntry("BWP", 72, 2),
            new CurrencyCodeEntry("BYR", 974, 0),
            new CurrencyCodeEntry("BZD", 84, 2),
            new CurrencyCodeEntry("CAD", 124, 2),
            new CurrencyCodeEntry("CDF", 976, 2),
            new CurrencyCodeEntry("CHE", 947, 2),
            new CurrencyCodeEntry("CHF", 756, 2),
            new CurrencyCodeEntry("CHW", 948, 2),
            new CurrencyCodeEntry("CHE", 947, 2),
            new CurrencyCodeEntry("CLF", 990, 0),
            new CurrencyCodeEntry("CLP", 152, 0),
            new CurrencyCodeEntry("CNY", 156, 2),
            new CurrencyCodeEntry("COP", 170, 2),
            new CurrencyCodeEntry("COU", 970, 2),
            new CurrencyCodeEntry("CRC", 188, 2),
            new CurrencyCodeEntry("CUP", 192, 2),
            new CurrencyCodeEntry("CVE", 132, 2),
            new CurrencyCodeEntry("CZK", 203, 2),
            new CurrencyCodeEntry("CYP", 196, 2),
            new CurrencyCodeEntry("CZK", 203, 2),
            new CurrencyCodeEntry("DCC", 999, 2),
            new CurrencyCodeEntry("DJF", 262, 0),
            new CurrencyCodeEntry("DKK", 208, 2),
            new CurrencyCodeEntry("DOP", 214, 2),
            new CurrencyCodeEntry("DZD", 12, 2),
            new CurrencyCodeEntry("ECS", 218, 2),
            new CurrencyCodeEntry("EEK", 233, 2),
            new CurrencyCodeEntry("EGP", 818, 2),
            new CurrencyCodeEntry("ERN", 232, 2),
            new CurrencyCodeEntry("ESP", 724, 2),
            new CurrencyCodeEntry("ETB", 230, 2),
            new CurrencyCodeEntry("EUR", 978, 2),
            new CurrencyCodeEntry("FJD", 242, 2),
            new CurrencyCodeEntry("FKP", 238, 2),
            new CurrencyCodeEntry("FRF", 250, 2),
            new CurrencyCodeEntry("GBP", 826, 2),
            new CurrencyCodeEntry("GEL", 981, 2),
            new CurrencyCodeEntry("GHS", 936, 2),
            new CurrencyCodeEntry("GIP", 292, 2),
            new CurrencyCodeEntry("GMD", 270, 2),
            new CurrencyCodeEntry("GNF", 324, 0),
            new CurrencyCodeEntry("GRD", 300, 2),
            new CurrencyCodeEntry("GTQ", 320, 2),
            new CurrencyCodeEntry("GYD", 328, 2),
            new CurrencyCodeEntry("HKD", 344, 2),
            new CurrencyCodeEntry("HNL", 340, 2),
            new CurrencyCodeEntry("HRK", 191, 2),
            new CurrencyCodeEntry("HTG", 332, 2),
            new CurrencyCodeEntry("HUF", 348, 2),
            new CurrencyCodeEntry("IDR", 360, 2),
            new CurrencyCodeEntry("IEP", 372, 2),
            new CurrencyCodeEntry("ILS", 376, 2),
            new CurrencyCodeEntry("INR", 356, 2),
            new CurrencyCodeEntry("IQD", 368, 3),
            new CurrencyCodeEntry("IRR", 364, 2),
            new CurrencyCodeEntry("JMD", 388, 2),
            new CurrencyCodeEntry("JOD", 400, 3),
            new CurrencyCodeEntry("JPY", 392, 0),
            new CurrencyCodeEntry("KES", 404, 2),
            new CurrencyCodeEntry("KGS", 417, 2),
            new CurrencyCodeEntry("KHR", 116, 2),
            new CurrencyCodeEntry("KMF", 174, 0),
            new CurrencyCodeEntry("KPW", 408, 2),
            new CurrencyCodeEntry("KRW", 410, 0),
            new CurrencyCodeEntry("KWD", 414, 3),
            new CurrencyCodeEntry("KYD", 136, 2),
            new CurrencyCodeEntry("KZT", 398, 2),
            new CurrencyCodeEntry("LAK", 418, 2),
            new CurrencyCodeEntry("LBP", 422, 2),
            new CurrencyCodeEntry("LKR", 144, 2),
            new CurrencyCodeEntry("LRD", 430, 2),
            new CurrencyCodeEntry("LSL", 426, 2),
            new CurrencyCodeEntry("LTL", 440, 2),
            new CurrencyCodeEntry("LYD", 434, 3),
            new CurrencyCodeEntry("LVL", 428, 2),
            new CurrencyCodeEntry("MAD", 504, 2),
            new CurrencyCodeEntry("MDL", 498, 2),
            new CurrencyCodeEntry("MGA", 969, 2),
            new CurrencyCodeEntry("MKD", 807, 2),
            new CurrencyCodeEntry("MMK", 104, 2),
            new CurrencyCodeEntry("MNT", 496, 2),
            new CurrencyCodeEntry("MOP", 446, 2),
            new CurrencyCodeEntry("MRO", 478, 2),
            new CurrencyCodeEntry("MTL", 470, 2),
            new CurrencyCodeEntry("MUR", 480, 2),
            new CurrencyCodeEntry("MVR", 462, 2),
            new CurrencyCodeEntry("MWK", 454, 2),
            new CurrencyCodeEntry("MXN", 484, 2),
            new CurrencyCodeEntry("MXV", 979, 2),
            new CurrencyCodeEntry("MYR", 458, 2),
            new CurrencyCodeEntry("MZN", 943, 2),
            new CurrencyCodeEntry("NAD", 516, 2),
            new CurrencyCodeEntry("NGN", 566, 2),
            new CurrencyCodeEntry("NIO", 558, 2),
            new CurrencyCodeEntry("NOK", 578, 2),
            new CurrencyCodeEntry("NPR", 524, 2),
            new CurrencyCodeEntry("NZD", 554, 2),
            new CurrencyCodeEntry("OMR", 512, 3),
            new CurrencyCodeEntry("PAB", 590, 2),
            new CurrencyCodeEntry("PEN", 604, 2),
            new CurrencyCodeEntry("PGK", 598, 2),
            new CurrencyCodeEntry("PHP", 608, 2),
            new CurrencyCodeEntry("PKR", 586, 2),
            new CurrencyCodeEntry("PLN", 985, 2),
            new CurrencyCodeEntry("PTE", 620, 2),
            new CurrencyCodeEntry("PYG", 600, 2),
            new CurrencyCodeEntry("QAR", 634, 2),
            new CurrencyCodeEntry("RON", 946, 2),
            new CurrencyCodeEntry("RSD", 941, 2),
            new CurrencyCodeEntry("RUB", 643, 2),
            new CurrencyCodeEntry("RWF", 646, 0),
            new CurrencyCodeEntry("RUR", 810, 2),
            new CurrencyCodeEntry("SAR", 682, 2),
            new CurrencyCodeEntry("SBD", 90, 2),
            new CurrencyCodeEntry("SCR", 690, 2),
            new CurrencyCodeEntry("SDG", 938, 2),
            new CurrencyCodeEntry("SEK", 752, 2),
            new CurrencyCodeEntry("SGD", 702, 2),
            new CurrencyCodeEntry("SHP", 654, 2),
            new CurrencyCodeEntry("SKK", 703, 2),
            new CurrencyCodeEntry("SLL", 694, 2),
            new CurrencyCodeEntry("SOS", 706, 2),
            new CurrencyCodeEntry("SRD", 968, 2),
            new CurrencyCodeEntry("SYP", 678, 2),
            new CurrencyCodeEntry("SYP", 760, 2),
            new CurrencyCodeEntry("SZL", 748, 2),
            new CurrencyCodeEntry("THB", 764, 2),
            new CurrencyCodeEntry("TJS", 972, 2),
            new CurrencyCodeEntry("TMM", 795, 2),
            new CurrencyCodeEntry("TND", 788, 3),
            new CurrencyCodeEntry("TOP", 776, 2),
            new CurrencyCodeEntry("TRY", 949, 2),
            new CurrencyCodeEntry("TTD", 780, 2),
            new CurrencyCodeEntry("TWD", 901, 2),
            new CurrencyCodeEntry("TZS", 834, 2),
            new CurrencyCodeEntry("UAH", 980, 2),
            new CurrencyCodeEntry("UGX", 800, 2),
            new CurrencyCodeEntry("USD", 840, 2),
            new CurrencyCodeEntry("USN", 997, 2),
            new CurrencyCodeEntry("USS", 998, 2),
            new CurrencyCodeEntry("UYU", 858, 2),
            new CurrencyCodeEntry("UZS", 860, 2),
            new CurrencyCodeEntry("VEF", 937, 2),
            new CurrencyCodeEntry("VND", 704, 2),
            new CurrencyCodeEntry("VUV", 548, 0),
            new CurrencyCodeEntry("WST", 882, 2),
            new CurrencyCodeEntry("XAF", 950, 0),
            new CurrencyCodeEntry("XCD", 951, 2),
            new CurrencyCodeEntry("XOF", 952, 0),
            new CurrencyCodeEntry("XPF", 953, 2),
            new CurrencyCodeEntry("YER", 886, 2),
            new CurrencyCodeEntry("ZAR", 710, 2),
            new CurrencyCodeEntry("ZMK", 894, 2),
            new CurrencyCodeEntry("ZWD", 716, 2)
        };

        /// <summary>
        /// Returns the zero-based position of the first entry whose name matches exactly
        /// (case-sensitive), or -1 when none does.
        /// </summary>
        public static int getIndex(string name)
        {
            int idx = 0;
            foreach (CurrencyCodeEntry cce in CurrencyCodeTable)
            {
                if (name == cce.name)
                    return idx;
                idx++;
            }
            return -1;
        }

        /// <summary>
        /// Returns 0 for an unknown or null name.
        /// </summary>
        public static int getCode(string name)
        {
            foreach (CurrencyCodeEntry cce in CurrencyCodeTable)
            {
                if (name == cce.name)
                    return cce.code;
            }
            return 0;
        }

        /// <summary>
        /// An unknown name falls back to 2 digits, the same default getExpFactor uses.
        /// </summary>
        public static int getExp(string name)
        {
            foreach (CurrencyCodeEntry cce in CurrencyCodeTable)
            {
                if (name == cce.name)
                    return cce.exp;
            }
            return 2;
        }
        /// <summary>
        /// Computes 10 raised to the entry's exponent by repeated multiplication. For example,
        /// "KWD" with exp 3 gives 1000, "JPY" with exp 0 gives 1, and an unknown name gives 100.
        /// </summary>
        public static int getExpFactor(string name)
        {
            foreach (CurrencyCodeEntry cce in CurrencyCodeTable)
            {
                if (name == cce.name)
                {
                    int factor = 1;
                    for (int i = 0; i < cce.exp; i++) factor *= 10;
                    return factor;
                }
            }
            return 100;
        }

        /// <summary>
        /// Divides the minor-unit amount by 10 exp times in double precision and formats it with
        /// exactly exp decimals, so 12345 with exp 2 becomes 123.45 and prints as "123.45". The
        /// decimal separator follows the current culture.
        /// </summary>
        public static string DisplayAmount(int amount, int exp)
        {
            double dAmount = amount;
            for (int i = 0; i < exp; i++) dAmount/=10;
            return dAmount.ToString("F" + exp);
        }

        /// <summary>
        /// Reverse lookup by numeric code. It returns the first matching name, or an empty string
        /// for an unknown code.
        /// </summary>
        public static string getName(int code)
        {
            int idx = 0;
            foreach (CurrencyCodeEntry cce in CurrencyCodeTable)
            {
                if (code == cce.code)
                    return cce.name;
                idx++;
            }
            return "";
        }

        /// <summary>
        /// Rebuilds DCCRateTable from DCCRates.xml in the application start-up folder. Only the
        /// table element whose localcurrency attribute equals EFTConfig.currency1 is read.
        /// </summary>
        public static void LoadDCCRates() {
            string filename = Application.StartupPath + "\\DCCRates.xml";
            FileInfo fi = new FileInfo(filename);

            // The old rates are cleared only when the file exists, so a missing file leaves the
            // previously loaded table untouched. Load runs before the try, so an XML parse error
            // propagates to the caller instead of being logged here.
            if (fi.Exists) {
                DCCRateTable.Clear();
                XmlDocument ratesDoc = new XmlDocument();
                XmlReader reader = XmlReader.Create(filename);
                ratesDoc.Load(reader);
                XmlElement rootNode = ratesDoc.DocumentElement;

                try {
                    if (rootNode.Name == "dccrates") {
                        foreach (XmlNode node in rootNode.ChildNodes) {
                            // A table element without a localcurrency attribute makes
                            // Attributes["localcurrency"] null. The resulting exception lands in
                            // the outer catch, which logs an error and stops reading any later
                            // tables.
                            if ((node.Name == "table" && (node.Attributes["localcurrency"].Value == EFTConfig.currency1))) {
                                foreach (XmlNode node2 in node.ChildNodes) {
                                    if (node2.NodeType == XmlNodeType.Element) {
                                        if (node2.Name == "rate") {
                                            // A rate element that lacks either attribute, or whose
                                            // text does not convert to decimal, is skipped
                                            // silently while the remaining rates still load.
                                            try {
                                                string name = ((XmlElement)node2).Attributes["currencyname"].Value;
                                                string code = ((XmlElement)node2).Attributes["currencycode"].Value;
                                                string rates = ((XmlElement)node2).InnerText;
                                                decimal rate = Convert.ToDecimal(rates);
                                                // The stored length is the count of characters after
                                                // the first '.'. For example, "1.2345" gives 6 − (1
                                                // + 1) = 4, and text without a '.' gives IndexOf =
                                                // −1, so the whole text length is used.
                                                DCCRateTable.Add(new DCCRateEntry(name,code,rate,rates.Length-(rates.IndexOf('.') +1)));

                                            }
                                            catch {
                                            }
                                        }
                                    }
                                }
                             }
                        }
                    }
                }

                catch {
                    // Reached for structural errors outside individual rate entries; rates added
                    // before the failure stay in the table.
                    DebugPrint.Print(1, "Error:error in \"{0}\"", filename);
                }
                reader.Close();
            }
            else
                DebugPrint.Print(1, "Error: setup file \"{0}\" does not exist", filename);

        }

        /// <summary>
        /// Matches against the loaded currencycode attribute, not the name. It returns 0 when the
        /// code is not loaded.
        /// </summary>
        public static decimal Wechselkurs(string currency)             {
            foreach (DCCRateEntry dr in DCCRateTable) {
                if (dr.code == currency)
                    return dr.rate;
            }
            return 0;
        }

        /// <summary>
        /// Converts a local minor-unit amount into the foreign currency's minor units. It divides
        /// by the rate and rescales by both exponent factors, then truncates toward zero. For
        /// example, 1000 local at rate 1.25 with both factors 100 gives 1000 / 1.25 × 100 / 100 =
        /// 800. An unloaded currency yields rate 0, and the decimal division then throws
        /// DivideByZeroException. The same string is used both as the rate code and as the currency
        /// name for getExpFactor.
        /// </summary>
        public static int DCCAmount(string currency, int localAmount) {
            int amount = (int)(localAmount / Wechselkurs(currency) * getExpFactor(currency) / getExpFactor(EFTConfig.currency1));
            return amount;
        }

      /// <summary>
      /// Formats the rate with as many decimals as the file text had, so 1.2345 loaded from
      /// "1.2345" prints with four decimals. It returns "" when the code is not loaded.
      /// </summary>
      public static string WechselkursS(string currency) {
          foreach (DCCRateEntry dr in DCCRateTable) {
                if (dr.code == currency)
                    return dr.rate.ToString("F" + dr.len);
            }
            return "";
        }

      /// <summary>
      /// Turns the rate into an integer mantissa scaled by 10^len. For example, rate 1.2345 with
      /// len 4 gives 12345, to be paired with DCCExRateExp. It returns 0 when the code is not
      /// loaded.
      /// </summary>
      public static int DCCExRate(string currency) {
          foreach (DCCRateEntry dr in DCCRateTable) {
              if (dr.code == currency) {
                  int scale = 1;
                  for (int i = 0; i < dr.len; i++) scale *= 10;
                  return (int)(dr.rate * scale);
              }
          }
          return 0;
      }

      /// <summary>
      /// The exponent matching DCCExRate's mantissa, so mantissa / 10^exp reproduces the loaded
      /// rate.
      /// </summary>
      public static int DCCExRateExp(string currency) {
          foreach (DCCRateEntry dr in DCCRateTable) {
              if (dr.code == currency) 
                  return dr.len;
              
          }
          return 0;
      }
      
    }

    /// <summary>
    /// Runs one socket on a background thread in one of three modes: UDP datagram receiver, TCP
    /// server that accepts one connection at a time, or TCP client. Outcomes are reported as event
    /// codes to the client object.
    /// </summary>
    public class SocketHandler
    {
        /// <summary>
        /// Event codes passed as the first argument of OnSocketEvent.
        /// </summary>
        public const int FD_OPEN = 0x10;
        public const int FD_CLOSE = 0x20;
        public const int FD_SENDED = 0x40;
        public const int FD_ERROR = 0xFF;

        /// <summary>
        /// Static, so constructing another SocketHandler replaces the client that every instance,
        /// including already running threads and send callbacks, reports to.
        /// </summary>
        private static SocketHandlerClient client;
        private System.Threading.Thread thread;
        public IPEndPoint driverAddress;
        private Socket socket, serverSocket;
        private bool isWaitBroadcast, isServerSocket;
        private bool isRunning;
        /// <summary>
        /// Cleared by Disconnect so the receive loop can tell a deliberate close from a dropped
        /// connection and end the thread instead of looping on.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Picks the socket type and endpoint, then starts run on a background thread immediately,
        /// so events may arrive before the constructor returns. ip may be null, a bare address, or
        /// "address:port", where the port after ':' overrides the default. A malformed address or
        /// port throws from IPAddress.Parse or Int32.Parse.
        /// </summary>
        public SocketHandler(SocketHandlerClient c, string ip, bool iWaitBroadcast = false, bool iServerSocket=false)
        {
            client = c;
            int port = 8138;
            isWaitBroadcast = iWaitBroadcast;
            isServerSocket = iServerSocket;

            if (isServerSocket)
            {
                port = GalteDexPortTCP.DEFAULT_SIXMLTCP_TERMINAL_PORT;
            }
                

            if (iWaitBroadcast)
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            else
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            // In server mode the listening socket is kept in serverSocket because run later
            // overwrites socket with each accepted connection.
            if (isServerSocket)
            {
                port = GalteDexPortTCP.DEFAULT_SIXMLTCP_TERMINAL_PORT;
                serverSocket = socket;
            }
            

            IPAddress hostIP;
            // With no ip, a server listens on all interfaces and a client connects to the local
            // loopback address.
            if (ip == null)
            {
                if (isServerSocket)
                    hostIP = IPAddress.Any;
                else
                    hostIP = IPAddress.Parse("127.0.0.1");
            }
            else
            {
                // sepIndex > 0 requires at least one character before ':'. A string starting with
                // ':' falls through to IPAddress.Parse on the whole text.
                int sepIndex = ip.IndexOf(':');
                if (sepIndex > 0)
                {
                    port = Int32.Parse(ip.Substring(sepIndex + 1));
                    hostIP = IPAddress.Parse(ip.Substring(0, sepIndex));
                }
                else
                    hostIP = IPAddress.Parse(ip);
            }

            // Broadcast mode always binds to all interfaces on the chosen port and ignores any
            // parsed host address.
            if (isWaitBroadcast)
                driverAddress = new IPEndPoint(IPAddress.Any, port);
            else
                driverAddress = new IPEndPoint(hostIP, port);

            // Background thread, so it does not keep the process alive after the main form closes.
            thread = new System.Threading.Thread(run);
            thread.IsBackground = true;
            thread.Start();
       }

        /// <summary>
        /// Clears enabled before closing. The blocked Receive in run then fails while enabled is
        /// false, so run reports FD_CLOSE and returns instead of starting another cycle. Errors
        /// from shutting down an unconnected socket are swallowed.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                enabled = false;
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Stops the outer loop, closes both sockets to unblock Accept, Receive or ReceiveFrom, and
        /// aborts the worker thread. run catches that abort, resets it and exits.
        /// </summary>
        public void Cleanup()
        {
            isRunning = false;

            if (socket != null)
                socket.Close();
            if (serverSocket != null)
                serverSocket.Close();

            if (thread != null)
                thread.Abort();
        }

        /// <summary>
        /// Carries the socket that was current when the send began, so the callback ends the send
        /// on that same socket even if run has since replaced the socket field.
        /// </summary>
        private class StateObject
        {
            public Socket workSocket;
        }

        /// <summary>
        /// Returns true as soon as the send is queued, not when it finishes. Completion or failure
        /// arrives later through SendDataCallback as FD_SENDED or FD_ERROR. len bytes from offset 0
        /// of data are sent.
        /// </summary>
        public bool SendData(byte[] data, int len)
        {
            try
            {
                StateObject so = new StateObject();
                so.workSocket = socket;
                socket.BeginSend(data, 0, len, SocketFlags.None,
                         new AsyncCallback(SendDataCallback), so);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception Thrown: " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. A socket closed or failed during the send becomes
        /// FD_ERROR, and a completed EndSend becomes FD_SENDED.
        /// </summary>
        private static void SendDataCallback(IAsyncResult result)
        {
            StateObject so = (StateObject)result.AsyncState;
            try
            {
                so.workSocket.EndSend(result);
            }
            catch (ObjectDisposedException)
            {
                client.OnSocketEvent(FD_ERROR, 0);
                return;
            }
            catch (SocketException)
            {
                client.OnSocketEvent(FD_ERROR, 0);
                return;
            }
            if (result.IsCompleted)
                client.OnSocketEvent(FD_SENDED, 0);
            else
                client.OnSocketEvent(FD_ERROR, 0);
        }

        /// <summary>
        /// Worker loop. Each pass either receives one datagram, or obtains a TCP connection (accept
        /// or connect) and then reads from it until it closes. After a dropped connection the
        /// server accepts again, while a failed client connect or any unexpected exception ends the
        /// thread.
        /// </summary>
        public void run()
        {
            isRunning = true;

            while (isRunning)
            {
                try
                {
                    int bytesReceived;
                    // Allocated once per outer pass and reused for every Receive on that
                    // connection, so OnReceiveData must consume or copy the bytes before
                    // returning.
                    byte[] buffer = new byte[2048];

                    if (isWaitBroadcast)
                    {
                        // Bound once; later passes reuse the bound socket and go straight to
                        // ReceiveFrom.
                        if (!socket.IsBound)
                            socket.Bind(driverAddress);

                        IPEndPoint ipep = new IPEndPoint(IPAddress.Any, 0);
                        EndPoint endp = ipep; // dummy

                        // ReceiveFrom overwrites endp with the sender's address, which is passed
                        // on with the datagram. The initial Any:0 value is only a required
                        // placeholder.
                        int len = socket.ReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref endp);
                        client.OnReceiveBroadcast(buffer, len, endp);
                    }
                    else
                    {
                        // Bind and Listen with a backlog of 5 happen only on the first pass.
                        // Accept then blocks until a peer connects, and the accepted socket
                        // replaces socket for the reads and SendData.
                        if (isServerSocket)
                        {
                            if (!serverSocket.IsBound)
                            {
                                serverSocket.Bind(driverAddress);
                                serverSocket.Listen(5);
                            }

                            socket = serverSocket.Accept();
                            if (socket.Connected )
                            {
                                client.OnSocketEvent(FD_OPEN, 0);
                            }
                            
                        }
                        else
                        {
                             // A refused or failed connect ends the thread whether or not enabled
                             // is set. Only while enabled is the client told with FD_CLOSE, after
                             // which the thread pauses 200 ms before exiting.
                             try
                             {
                                 socket.Connect(driverAddress);
                                 if (socket.Connected)
                                 {
                                     client.OnSocketEvent(FD_OPEN, 0);
                                 }
                             }
                             catch
                             {
                                 if (enabled)
                                 {
                                     client.OnSocketEvent(FD_CLOSE, 1);
                                     System.Threading.Thread.Sleep(200);
                                     break;
                                 }
                                 else
                                    break;
                             }
                        }
                       
                        // Reads until the peer closes or an error occurs. FD_CLOSE carries 0 when
                        // the socket is already found disconnected before a read, and 1 when a
                        // read ends or fails.
                        while (true)
                        {
                            if (!socket.Connected)
                            {
                                client.OnSocketEvent(FD_CLOSE, 0);
                                break;
                            }
                            
                            try
                            {
                                // Blocks until data arrives. A return of 0 means the peer closed
                                // the connection in an orderly way.
                                bytesReceived = socket.Receive(buffer);
                                if (bytesReceived <= 0)
                                {
                                    // With enabled cleared by Disconnect, the method returns and
                                    // the thread ends. Otherwise only the inner loop exits and the
                                    // outer loop starts another accept or connect.
                                    if (!enabled)
                                    {
                                        client.OnSocketEvent(FD_CLOSE, 1);
                                        return;
                                    }     
                                    else
                                    {
                                        client.OnSocketEvent(FD_CLOSE, 1);
                                        break;
                                    }
                           
                                }
                            }
                            catch 
                            {
                                // Same split as for a zero-byte read: a deliberate disconnect ends
                                // the thread, while a dropped connection returns to the outer
                                // loop.
                                if (!enabled)
                                {
                                    client.OnSocketEvent(FD_CLOSE, 1);
                                    return;
                                }
                                else
                                {
                                    client.OnSocketEvent(FD_CLOSE, 1);
                                    break;
                                }
                            }
                            // Only reached with bytesReceived greater than 0, since the close
                            // paths above leave the loop first.
                            client.OnReceiveData(buffer, bytesReceived);
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    System.Threading.Thread.ResetAbort();
                    break;
                }
                catch (Exception)
                {
                    client.OnSocketEvent(FD_CLOSE, 1);
                    System.Threading.Thread.Sleep(200);
                    break;
                };
            }
        }
    }
}
