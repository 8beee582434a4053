/*
 * Holds the fields of a Paymit request or response and converts them to and from a text record:
 * "04", a two-hex-digit body length, then key=value pairs separated by ';'. SetPaymitValues checks
 * the prefix and the length before filling the fields, and records an error code when parsing
 * fails. GetPaymitString builds a response body from the version, the error code and any consumer
 * data.
 */
using System;

namespace TRMSimulator
{
    /// <summary>
    /// Initiize, Request & Abort: receive & respond Version=1 format string
    /// </summary>
    public class PaymitCValue
    {
        /// <summary>
        /// Function codes accepted by SetPaymitValues: 01 is Initiate, 21 is Request and 90 is
        /// Abort.
        /// </summary>
        public enum Functions { Initiate = 0, Request = 1, Abort = 2 }

        public Functions function;
        public string AID = "A000000157449A";
        public string Device = "0100";
        public string TextID = "paymit0001";
        public int TimeOut = 600;
        public int Soundprofil = 0;
        /// <summary>
        /// SetPaymitValues writes this field only when parsing fails (F1 for format, F2 for
        /// length), so after a successful parse the previous value is kept and GetPaymitString
        /// includes it.
        /// </summary>
        public string ErrorCode = "00";

        //Data Elements
        public string ConsDataPaym = null;
        public string ConsDataLoyalty = null;

        public string GetPaymitString()
        {
            // Fields left null are omitted. With only ErrorCode 00, the body is
            // "Version=1;ErrorCode=00", 22 characters or 0x16, so the result is
            // "0416Version=1;ErrorCode=00".
            string driverIn = "Version=1";
            if (ErrorCode != null)
                driverIn += ";ErrorCode=" + ErrorCode;
            if (ConsDataPaym != null)
                driverIn += ";ConsDataPaym=" + ConsDataPaym;
            if (ConsDataLoyalty != null)
                driverIn += ";ConsDataLoyalty=" + ConsDataLoyalty;

            string hexLength = driverIn.Length.ToString("X2");
            driverIn = "04" + hexLength + driverIn;
            return driverIn;
        }

        public bool SetPaymitValues(string s)
        {
            string receiveLength;
            // The first two characters must be "04", the next two give the body length in hex, and
            // the body must match that length exactly.
            receiveLength = s.Substring(0, 2);
            if (receiveLength != "04")
                return false;

            receiveLength = s.Substring(2, 2);
            s = s.Substring(4);

            int length;
            try
            {
                // A non-hex length gives F1, and a body longer or shorter than stated gives F2;
                // "0409TimeOut=5" passes because "TimeOut=5" is 9 characters.
                length = Convert.ToInt32(receiveLength, 16);
            }
            catch
            {
                DebugPrint.Print(1, "ERROR: Paymit Request Length Error");
                ErrorCode = "F1"; //Grundfehler
                return false;
            }
            if (length > s.Length)
            {
                DebugPrint.Print(1, "ERROR: Paymit Request Length Error, too long");
                ErrorCode = "F2";
                return false;
            }
            else if (length < s.Length)
            {
                DebugPrint.Print(2, "ERROR: Paymit Request Length Error, too small");
                ErrorCode = "F2";
                return false;
            }

            try
            {
                char[] x = { ';' };
                // Each part is split at '=' and its key trimmed; unknown keys such as Version are
                // ignored, and an unknown Function code leaves function unchanged.
                string[] strs = s.Split(x);
                foreach (string v in strs)
                {
                    char[] d = { '=' };
                    string[] str = v.Split(d);
                    switch (str[0].Trim())
                    {
                        case "AID":
                            AID = str[1].Trim();
                            break;
                        case "Function":
                            switch (str[1].Trim())
                            {
                                case "01":
                                    function = Functions.Initiate;
                                    break;
                                case "21":
                                    function = Functions.Request;
                                    break;
                                case "90":
                                    function = Functions.Abort;
                                    break;
                            }
                            break;
                        case "Device":
                            Device = str[1].Trim();
                            break;
                        case "TextID":
                            TextID = str[1].Trim();
                            break;
                        case "Soundprofil":
                            // A non-numeric value, or a known key with no '=', throws and is
                            // reported as F1; fields set from earlier parts keep their new values.
                            Soundprofil = Convert.ToInt32(str[1].Trim());
                            break;
                        case "TimeOut":
                            TimeOut = Convert.ToInt32(str[1].Trim());
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                DebugPrint.Print(1, "ERROR: Paymit Data: {0}", e.ToString());
                ErrorCode = "F1"; //Grundfehler
                return false;
            }
            return true;
        }
    }
}
