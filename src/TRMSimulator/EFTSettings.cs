/*
 * Holds the terminal's user settings as mutable statics: terminal type, protocol and connection
 * choice, serial parameters, receipt header lines and ticket texts. The TID property is the only
 * member with logic. It zero-pads the id to eight characters and copies it into EFTmsgValues, so
 * both places stay in step whenever it is assigned. Log writes a readable summary of the protocol
 * and connection choice through DebugPrint, reading ProtocolMode and ConnectionMode as small
 * integer codes.
 */
using System;

namespace TRMSimulator
{
    public static class EFTSettings
    {
        public enum TerminalTypes
        {
            davincipin = 0,
            davincivending = 1,
            comfortpay = 2,
            end = 3
        };

        public static TerminalTypes TerminalType = TerminalTypes.davincipin;
        public static int ProtocolMode = 0;
        public static int ConnectionMode = 1;
        public static string ConnectionIPString = "192.168.1.1";
        public static string ConnectionIPPort = "8138";
        public static string SerialPort = "COM1";
        static string _TID = "21001234";
        public static String trmLanguage = "de";
        public static int SerialBaudrate = 115200;
        public static string headerline1 = "Test Company";
        public static string headerline2 = "Test road 11";
        public static string headerline3 = "1234 Testingen";
        /// <summary>
        /// The ticket texts contain the two characters backslash and n, because the source escapes
        /// the backslash. They hold no newline characters.
        /// </summary>
        public static string dccTicketText = "I understand that MasterCard has a\\ncurrency conversion process and that I\\nhave chosen not to use the MasterCard\\ncurrency conversion process and I will\\nhave no recourse against MasterCard with\\nrespect to any matter related to the\\ncurrency conversion or disclosure\\nthereof.\\n";
        public static string dccTicketText2 = "I understand 2 that Master has a\\ncurrency conversion process and that I\\nhave chosen not to use the MasterCard\\ncurrency conversion process and I will\\nhave no recourse against MasterCard with\\nrespect to any matter related to the\\ncurrency conversion or disclosure\\nthereof.\\n";
        
        public static string feeTicketText = "Transaction includes 3%\\nservice fee for cashback\\n";
        
        /// <summary>
        /// Maps each real terminal type to its display text. The end member and any other value
        /// fall through to "error".
        /// </summary>
        public static string getTerminalTypeText(TerminalTypes t)
        {
            switch (t)
            {
                case TerminalTypes.davincipin:
                    return "PINPAD";
                case TerminalTypes.davincivending:
                    return "VENDING";
                case TerminalTypes.comfortpay:
                    return "ComfortPay";
            }
            return "error";
        }
        
        public static String getTerminalTypeText()
        {
            return getTerminalTypeText(TerminalType);
        }

        /// <summary>
        /// True only for the vending terminal type. Both other types give false.
        /// </summary>
        public static bool isVending()
        {
            if (TerminalType == TerminalTypes.davincivending) return true;
            return false;
        }

        /// <summary>
        /// Assigning TID also updates EFTmsgValues.terminalId, while reading it returns only the
        /// local copy. A null value throws on value.Length before anything is stored.
        /// </summary>
        public static String TID
        {
            set
            {
                if (value.Length == 8)
                {
                    _TID = value;
                }
                else
                {
                    _TID = value;
                    // Ids shorter than eight characters get zeros added on the left, so "1234"
                    // becomes "00001234". Ids longer than eight are kept unchanged, because the
                    // loop does not run.
                    for (int i = value.Length; i < 8; i++)
                        _TID = "0" + _TID;
                }
                EFTmsgValues.terminalId = _TID;
            }
            get
            {
                return _TID;
            }
        }

        /// <summary>
        /// Prints at debug level 0. The protocol line is chosen by ProtocolMode 0, 1 or 2, and the
        /// connection line by ConnectionMode 0 to 3 within it. With the defaults, ProtocolMode 0
        /// and ConnectionMode 1, the output is the VEZ plus protocol line and the LAN on local host
        /// line.
        /// </summary>
        public static void Log()
        {
            DebugPrint.Print(0, "");
            DebugPrint.Print(0, "* Settings *");
            DebugPrint.Print(0, "************");
            DebugPrint.Print(0, "TID :             {0}", TID);
            // Any other ProtocolMode or ConnectionMode value prints nothing beyond the header and
            // the TID line.
            switch (ProtocolMode)
            {
                case 0:
                    DebugPrint.Print(0, "Protocol VEZ plus");
                    switch (ConnectionMode)
                    {
                        case 0:
                            DebugPrint.Print(0, "Connection Mode : serial on {0} baudrate {1}", SerialPort, SerialBaudrate);
                            break;
                        case 1:
                            DebugPrint.Print(0, "Connection Mode : LAN on local host");
                            break;
                        case 2:
                            // Only protocol 0 with connection mode 2 prints both the address and
                            // the port. The other protocols print the address alone in this mode.
                            DebugPrint.Print(0, "Connection Mode : LAN on {0} Port {1}", ConnectionIPString, ConnectionIPPort);
                            break;
                        case 3:
                            DebugPrint.Print(0, "Connection Mode : LAN wait for broadcast");
                            break;
                    }
                    break;
                case 1:
                    DebugPrint.Print(0, "Protocol GalteDex");
                    switch (ConnectionMode)
                    {
                        case 0:
                            DebugPrint.Print(0, "Connection Mode : serial on {0} baudrate {1}", SerialPort, SerialBaudrate);
                            break;
                        case 1:
                            DebugPrint.Print(0, "Connection Mode : LAN, send connect upd to local host");
                            break;
                        case 2:
                            DebugPrint.Print(0, "Connection Mode : LAN send connect upd to {0}", ConnectionIPString);
                            break;
                        case 3:
                            DebugPrint.Print(0, "Connection Mode : LAN wait for broadcast or be connected");
                            break;
                    }
                    break;
                case 2:
                    DebugPrint.Print(0, "Protocol GalteDex2");
                    switch (ConnectionMode)
                    {
                        case 0:
                            DebugPrint.Print(0, "Connection Mode : serial on {0} baudrate {1}", SerialPort, SerialBaudrate);
                            break;
                        case 1:
                            DebugPrint.Print(0, "Connection Mode : LAN, send connect upd to local host");
                            break;
                        case 2:
                            DebugPrint.Print(0, "Connection Mode : LAN send connect upd to {0}", ConnectionIPString);
                            break;
                        case 3:
                            DebugPrint.Print(0, "Connection Mode : LAN wait for broadcast or be connected");

                            break;
                    }
                    break;
            }
        }
    }
}
