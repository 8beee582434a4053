// ECR stand-in: a small cash register (ECR) used to drive the TRM Simulator's terminal over VEZ+
// in place of a real cash register. This file holds the ECR's requests, built with VEZmsg's own
// structs (what VEZmsg's read...Msg methods parse), how each one's answer is judged, and the
// decoding of the terminal's frames (what VEZmsg's set... methods build) for printing.

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using TRMSimulator;

namespace EcrStandIn
{
    public enum Verdict
    {
        Pending,
        Ok,
        Fail
    }

    /// <summary>
    /// One element of a TLV container; Depth 0 is the container 0x30 itself.
    /// </summary>
    public class Tlv
    {
        public int Tag;
        public bool Constructed;
        public byte[] Value;
        public int Depth;
    }

    /// <summary>
    /// One request of the command line: word, parameters, how to build it and judge its answer.
    /// </summary>
    public unsafe class Request
    {
        private const byte MT_OPEN_CONFIRM = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_CONFIRMATION;
        private const byte MT_CLOSE_CONFIRM = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_CONFIRMATION;
        private const byte MT_AUTHORIZATION = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_AUTHORIZATION;
        private const byte MT_EFT_STATUS = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_EFT_STATUS;
        private const byte MT_BALANCE_REPLY = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REPLY;
        private const byte MT_PRINT_REPLY = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REPLY;
        private const byte MT_DC_RES = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_DC_RES;
        private const byte MT_PR_NOTIFIC = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_PR_NOTIFIC;
        private const int FINAL_AUTHORIZATION = 130;   // EFT status of a committed transaction
        private const byte DEVICE_ACCESS = 0x30;       // card reader class: device access (Paymit)

        public string Word;
        public string Kind;                            // open, close, amount, ecrstatus, procack, balance, print, devctl
        public string Sub = "";                        // the word after the kind
        public string Summary = "";                    // printed with the frame sent
        public int TlvStart;                           // where the TLV container starts in the message
        public bool AckOnly;                           // no answer but the RR
        public bool NeedsPosActionRequest;             // answers the terminal's POS action request

        private int value = -1;                        // amount, operator, total, ...
        private int arg = -1;                          // other amount, reference number, commit amount
        private string text = "";
        private string track2;
        private string currency = "CHF";
        private string language = "";
        private bool dcc, tip, loyalty;
        private byte txType = (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_PAYMENT_OF_GOODS;
        private byte dcClass, dcCommand;
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public static int Number(string s, string what)
        {
            int n;
            if (!Int32.TryParse(s, out n) || n < 0)
            {
                throw new FormatException("not a number for " + what + ": " + s);
            }
            return n;
        }

        public static Request Parse(string word)
        {
            string[] p = word.Split(':');
            string first = p[0].ToLowerInvariant();
            if (first == "commit" || first == "abort" || first == "reset")
            {
                // short for ecrstatus:commit, ecrstatus:abort, ecrstatus:reset
                string[] q = new string[p.Length + 1];
                q[0] = "ecrstatus";
                Array.Copy(p, 0, q, 1, p.Length);
                p = q;
            }
            Request r = new Request();
            r.Word = word;
            r.Kind = p[0].ToLowerInvariant();
            if (p.Length > 1)
            {
                r.Sub = p[1].ToLowerInvariant();
            }
            switch (r.Kind)
            {
                case "open":
                    r.value = p.Length > 1 ? Number(p[1], "operator") : 1;
                    break;
                case "close":
                    r.value = p.Length > 1 ? Number(p[1], "total") : -1;
                    break;
                case "amount":
                    r.ParseAmount(p);
                    break;
                case "ecrstatus":
                    if (r.Sub == "commit")
                    {
                        r.arg = p.Length > 2 ? Number(p[2], "commit amount") : -1;
                    }
                    else if (r.Sub == "abort")
                    {
                        r.AckOnly = true;
                        if (p.Length > 2 && p[2] != "silent")
                        {
                            throw new FormatException("ecrstatus:abort takes only 'silent'");
                        }
                        r.arg = p.Length > 2 ? 1 : 0;
                    }
                    else if (r.Sub == "reset")
                    {
                        r.AckOnly = true;
                    }
                    else
                    {
                        throw new FormatException("ecrstatus needs commit, abort or reset: " + word);
                    }
                    break;
                case "procack":
                    if (r.Sub == "dcc")
                    {
                        if (p.Length > 2 && p[2] != "accept" && p[2] != "decline")
                        {
                            throw new FormatException("procack:dcc takes accept or decline");
                        }
                        r.arg = (p.Length > 2 && p[2] == "decline") ? 0 : 1;
                    }
                    else if (r.Sub == "loyalty")
                    {
                        r.arg = p.Length > 2 ? Number(p[2], "amount") : -1;
                    }
                    else
                    {
                        throw new FormatException("procack needs dcc or loyalty: " + word);
                    }
                    break;
                case "balance":
                    switch (r.Sub)
                    {
                        case "first": r.value = (int)VEZmsg.VEZ_BALANCE_REQUEST_TYPE.VEZ_BA_FIRST_REQUEST; break;
                        case "next": r.value = (int)VEZmsg.VEZ_BALANCE_REQUEST_TYPE.VEZ_BA_SUBSEQUENT_REQUEST; break;
                        case "period": r.value = (int)VEZmsg.VEZ_BALANCE_REQUEST_TYPE.VEZ_BA_PERIOD_COUNTER_REQUEST; break;
                        default: throw new FormatException("balance needs first, next or period: " + word);
                    }
                    break;
                case "print":
                    switch (r.Sub)
                    {
                        case "status": r.value = 0; break;
                        case "start": r.value = 1; break;
                        case "more": r.value = 2; break;
                        case "end": r.value = 3; break;
                        case "cancel": r.value = 9; break;
                        default: throw new FormatException("print needs status, start, more, end or cancel: " + word);
                    }
                    r.text = p.Length > 2 ? String.Join(":", p, 2, p.Length - 2) : "";
                    break;
                case "devctl":
                    r.ParseDeviceControl(p);
                    break;
                default:
                    throw new FormatException("unknown request: " + word);
            }
            return r;
        }

        private void ParseAmount(string[] p)
        {
            if (p.Length < 2)
            {
                throw new FormatException("amount needs the amount in cents: " + Word);
            }
            value = Number(p[1], "amount");
            for (int i = 2; i < p.Length; i++)
            {
                string t = p[i].ToLowerInvariant();
                bool hasNext = i + 1 < p.Length && p[i + 1].Length > 0 && Char.IsDigit(p[i + 1][0]);
                switch (t)
                {
                    case "goods": txType = (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_PAYMENT_OF_GOODS; break;
                    case "cash": txType = (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_CASH_ADVANCE; break;
                    case "credit": txType = (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_CREDIT; break;
                    case "cashback":
                        txType = (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_PAYMENT_W_CASHBACK;
                        if (!hasNext)
                        {
                            throw new FormatException("cashback needs the cash amount in cents: " + Word);
                        }
                        arg = Number(p[++i], "cashback");
                        break;
                    case "void":
                    case "voidcash":
                        txType = t == "void" ? (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_PAYMENT_OF_GOODS
                                             : (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_CASH_ADVANCE;
                        if (hasNext)
                        {
                            arg = Number(p[++i], "reference number");
                        }
                        break;
                    case "manual":
                        if (i + 1 >= p.Length)
                        {
                            throw new FormatException("manual needs the track 2 data: " + Word);
                        }
                        track2 = Track2(p[++i]);
                        break;
                    case "dcc": dcc = true; break;
                    case "tip": tip = true; break;
                    case "loyalty": loyalty = true; break;
                    default:
                        if (t.StartsWith("cur="))
                        {
                            currency = p[i].Substring(4).ToUpperInvariant();
                        }
                        else if (t.StartsWith("lang="))
                        {
                            language = p[i].Substring(5).ToLowerInvariant();
                        }
                        else
                        {
                            throw new FormatException("unknown amount parameter '" + p[i] + "' in " + Word);
                        }
                        break;
                }
            }
        }

        // track 2 as the terminal reads it from the amount message: BCD nibbles, start sentinel B,
        // separator D, padded with F
        private static string Track2(string s)
        {
            string t = s.ToUpperInvariant().Replace('=', 'D');
            if (!t.StartsWith("B"))
            {
                t = "B" + t;
            }
            foreach (char c in t)
            {
                if (!Char.IsDigit(c) && c != 'B' && c != 'D')
                {
                    throw new FormatException("track 2 takes digits and one '=' (or D): " + s);
                }
            }
            if (t.Length > 40)
            {
                throw new FormatException("track 2 longer than 39 digits: " + s);
            }
            return t.PadRight(40, 'F');
        }

        private void ParseDeviceControl(string[] p)
        {
            VEZmsg.EFTDeviceControlClass c;
            VEZmsg.EFTDeviceControlAction a;
            switch (Sub)
            {
                case "config": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_CONFIGURATION; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_CONFIGURE; break;
                case "init": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_CONFIGURATION; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_INITIALIZE; break;
                case "configinit": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_CONFIGURATION; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_CONFIGINIT; break;
                case "download": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_CONFIGURATION; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_DOWNLOAD; break;
                case "submission": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_FINANCIAL_FLOW; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_FF_SUBMISSION; break;
                case "dccrates": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_DCC; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_DC_EXCHANGE_RATE; break;
                case "servicemenu": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_UI; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_TU_SERVICE_MENU; break;
                case "activateui":
                    c = VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_UI;
                    a = VEZmsg.EFTDeviceControlAction.EFT_DCA_TU_ACTIVATE_UI;
                    language = p.Length > 2 ? p[2].ToLowerInvariant() : "";
                    text = p.Length > 3 ? p[3] : "";
                    break;
                case "shutteropen": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_CARD_READER; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_SHUTTER_OPEN; break;
                case "shutterclose": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_CARD_READER; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_SHUTTER_CLOSE; break;
                case "eject": c = VEZmsg.EFTDeviceControlClass.EFT_DCC_CARD_READER; a = VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_CARD_EJECT; break;
                case "paymit":
                    c = VEZmsg.EFTDeviceControlClass.EFT_DCC_CARD_READER;
                    a = (VEZmsg.EFTDeviceControlAction)DEVICE_ACCESS;
                    switch (p.Length > 2 ? p[2].ToLowerInvariant() : "")
                    {
                        case "init": text = "01"; break;
                        case "request": text = "21"; break;
                        case "abort": text = "90"; break;
                        default: throw new FormatException("devctl:paymit needs init, request or abort: " + Word);
                    }
                    value = p.Length > 3 ? Number(p[3], "timeout") : -1;
                    break;
                case "payattable":
                    c = VEZmsg.EFTDeviceControlClass.EFT_DCC_PAY_AT_THE_TABLE;
                    switch (p.Length > 2 ? p[2].ToLowerInvariant() : "")
                    {
                        case "ok": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_GENERAL_OK; break;
                        case "amount": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_TOTAL_AMOUNT; break;
                        case "actor": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ACTOR_INFO; break;
                        case "error": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_GENERIC_ERROR; break;
                        case "errref": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ERROR_REFNUM; break;
                        case "erramount": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ERROR_AMOUNT; break;
                        case "erractor": a = VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ERROR_ACTOR; break;
                        default: throw new FormatException("devctl:payattable needs ok, amount, actor, error, errref, erramount or erractor: " + Word);
                    }
                    for (int i = 3; i < p.Length; i++)
                    {
                        int eq = p[i].IndexOf('=');
                        string k = eq > 0 ? p[i].Substring(0, eq).ToLowerInvariant() : "";
                        if (k != "tid" && k != "ref" && k != "actor" && k != "pwd" && k != "amount" && k != "cur" && k != "exp")
                        {
                            throw new FormatException("unknown pay at the table parameter '" + p[i] + "' in " + Word);
                        }
                        keys[k] = p[i].Substring(eq + 1);
                    }
                    NeedsPosActionRequest = true;
                    break;
                default:
                    throw new FormatException("unknown device control: " + Word);
            }
            dcClass = (byte)c;
            dcCommand = (byte)a;
        }

        private static void Bcd(byte* dest, int len, int v)
        {
            byte[] d = Translation.I2BCD(v, len);
            for (int i = 0; i < len; i++)
            {
                dest[i] = d[i];
            }
        }

        private static int CurrencyCode(string cur)
        {
            int n;
            if (Int32.TryParse(cur, out n))
            {
                return n;
            }
            n = Currency.getCode(cur);
            if (n == 0)
            {
                throw new FormatException("unknown currency " + cur);
            }
            return n;
        }

        /// <summary>
        /// Builds the request's message (the payload of the I frame).
        /// </summary>
        public VEZmsg Build(Session s)
        {
            VEZmsg m = new VEZmsg();
            TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            bool hasTlv = false;

            fixed (byte* b = m.data.bin)
            {
                switch (Kind)
                {
                    case "open":
                        {
                            VEZmsg.VEZ_OPEN_REQUEST* r = (VEZmsg.VEZ_OPEN_REQUEST*)b;
                            b[0] = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_REQUEST; // its messageCode is not public
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            Bcd(r->operatorNumber, 2, value);
                            r->hfFlag = 0;
                            m.datasize = sizeof(VEZmsg.VEZ_OPEN_REQUEST);
                            tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_S_ECR_VERSION, "EcrStandIn 1.0");
                            hasTlv = true;
                            Summary = String.Format("ecr {0}, operator {1}", s.EcrNumber, value);
                            break;
                        }
                    case "close":
                        {
                            VEZmsg.VEZ_CLOSE_REQUEST* r = (VEZmsg.VEZ_CLOSE_REQUEST*)b;
                            int total = value >= 0 ? value : s.ShiftTotal;
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_REQUEST;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            Bcd(r->totalAmount, 5, total);
                            m.datasize = sizeof(VEZmsg.VEZ_CLOSE_REQUEST);
                            Summary = String.Format("ecr {0}, total {1}", s.EcrNumber, total);
                            break;
                        }
                    case "amount":
                        {
                            VEZmsg.VEZ_AMOUNT* r = (VEZmsg.VEZ_AMOUNT*)b;
                            bool isVoid = txType == (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_PAYMENT_OF_GOODS
                                       || txType == (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_CASH_ADVANCE;
                            int refNumber = 0;
                            if (isVoid)
                            {
                                refNumber = arg >= 0 ? arg : s.LastRefNumber;
                                if (refNumber < 0)
                                {
                                    throw new FormatException("a void needs the reference number of the original (nothing committed yet)");
                                }
                            }
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_AMOUNT;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            Bcd(r->ecrSeq, 3, ++s.EcrSeq);
                            Bcd(r->amount, 4, value);
                            r->Type = txType;
                            Bcd(r->refNumber, 3, refNumber);
                            Bcd(r->totalAmount, 5, value);
                            r->printMode = 0;
                            r->customerLanguage = 0;
                            if (track2 == null)
                            {
                                r->trackPresence = (byte)tmsg_tpresence.VEZ_TP_ECR;
                                r->trackReadMethod = (byte)'A';
                                m.datasize = sizeof(VEZmsg.VEZ_AMOUNT) - 20 - 54;
                            }
                            else
                            {
                                r->trackPresence = (byte)tmsg_tpresence.VEZ_TP_ECR_TRK2;
                                r->trackReadMethod = (byte)'M';
                                byte[] t2 = Translation.String2HEX(track2, 20);
                                for (int i = 0; i < 20; i++)
                                {
                                    r->track2[i] = t2[i];
                                }
                                m.datasize = sizeof(VEZmsg.VEZ_AMOUNT) - 54;
                            }
                            tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_DCC_TRXCCY_NUMBER, CurrencyCode(currency));
                            if (language.Length > 0)
                            {
                                tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_S_CASHIER_LANGUAGE, language);
                            }
                            if (dcc)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_DCC_FLAG, 1);
                            }
                            if (tip)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_TIP_FLAG, 1);
                            }
                            if (loyalty)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_PLU, 1);
                            }
                            if (txType == (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_PAYMENT_W_CASHBACK)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_SVC_OTHER_AMOUNT, arg);
                            }
                            hasTlv = true;
                            Summary = String.Format("ecr {0}, seq {1}, amount {2} {3}, type {4:X2} {5}{6}{7}",
                                s.EcrNumber, s.EcrSeq, value, currency, txType,
                                Enum.GetName(typeof(VEZmsg.VEZ_TRANSACTION_TYPE), (int)txType),
                                isVoid ? ", ref " + refNumber : "",
                                track2 != null ? ", manual entry 'M', track 2 " + track2.TrimEnd('F') : "");
                            break;
                        }
                    case "ecrstatus":
                        {
                            VEZmsg.VEZ_ECR_STATUS* r = (VEZmsg.VEZ_ECR_STATUS*)b;
                            VEZmsg.VEZ_ECR_STATUS_TYPE st = Sub == "commit" ? VEZmsg.VEZ_ECR_STATUS_TYPE.VEZ_XS_TRANSACTION_ACCEPTED
                                : Sub == "abort" ? VEZmsg.VEZ_ECR_STATUS_TYPE.VEZ_XS_ABORT_TRANSACTION
                                : VEZmsg.VEZ_ECR_STATUS_TYPE.VEZ_XS_RESET_TIMEOUT;
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_ECR_STATUS;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            r->statusCode = (byte)st;
                            m.datasize = sizeof(VEZmsg.VEZ_ECR_STATUS);
                            if (Sub == "commit" && arg > 0)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_COMMIT_AMOUNT, arg);
                                hasTlv = true;
                            }
                            if (Sub == "abort" && arg > 0)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_TRX_ABORT, 1);
                                hasTlv = true;
                            }
                            Summary = String.Format("ecr {0}, status {1:X2} {2}{3}", s.EcrNumber, (int)st, st,
                                hasTlv ? (Sub == "commit" ? ", commit amount " + arg : ", silent") : "");
                            break;
                        }
                    case "procack":
                        {
                            VEZmsg.VEZ_PROCESS_ACKNOWLEDGE* r = (VEZmsg.VEZ_PROCESS_ACKNOWLEDGE*)b;
                            int code = Sub == "dcc" ? (int)TLVData.Tags.EFT_S_DCC_MSG_CODE : (int)TLVData.Tags.EFT_S_PLU_MSG_CODE;
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_PR_ACKNO;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            Bcd(r->notificationCode, 2, code);
                            m.datasize = sizeof(VEZmsg.VEZ_PROCESS_ACKNOWLEDGE);
                            if (Sub == "dcc")
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_DCC_FLAG, arg);
                                hasTlv = true;
                            }
                            else if (arg > 0)
                            {
                                tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_TRX_AMOUNT, arg);
                                hasTlv = true;
                            }
                            Summary = String.Format("ecr {0}, notification {1} ({2}){3}", s.EcrNumber, code, Sub,
                                Sub == "dcc" ? (arg > 0 ? ", DCC accepted" : ", DCC declined") : (arg > 0 ? ", amount " + arg : ""));
                            break;
                        }
                    case "balance":
                        {
                            VEZmsg.VEZ_BALANCE_REQUEST* r = (VEZmsg.VEZ_BALANCE_REQUEST*)b;
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REQUEST;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            r->requestType = (byte)value;
                            m.datasize = sizeof(VEZmsg.VEZ_BALANCE_REQUEST);
                            Summary = String.Format("ecr {0}, request type {1:X2} {2}", s.EcrNumber, value,
                                Enum.GetName(typeof(VEZmsg.VEZ_BALANCE_REQUEST_TYPE), value));
                            break;
                        }
                    case "print":
                        {
                            VEZmsg.VEZ_PRINT_REQUEST* r = (VEZmsg.VEZ_PRINT_REQUEST*)b;
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REQUEST;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            r->requestType = (byte)value;
                            m.datasize = sizeof(VEZmsg.VEZ_PRINT_REQUEST);
                            if (text.Length > 0)
                            {
                                tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_S_RECPT_HEADER_DCC, text);
                                hasTlv = true;
                            }
                            Summary = String.Format("ecr {0}, request type {1} ({2}){3}", s.EcrNumber, value, Sub,
                                text.Length > 0 ? ", text \"" + text + "\"" : "");
                            break;
                        }
                    case "devctl":
                        {
                            VEZmsg.VEZ_DEVICE_CONTROL_REQUEST* r = (VEZmsg.VEZ_DEVICE_CONTROL_REQUEST*)b;
                            r->messageCode = (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_DC_REQ;
                            Bcd(r->ecrNumber, 2, s.EcrNumber);
                            r->controlClass = dcClass;
                            r->controlCommand = dcCommand;
                            m.datasize = sizeof(VEZmsg.VEZ_DEVICE_CONTROL_REQUEST);
                            hasTlv = DeviceControlTlv(tlv, s);
                            Summary = String.Format("ecr {0}, class {1:X2} {2}, command {3:X2} ({4})", s.EcrNumber, dcClass,
                                Enum.GetName(typeof(VEZmsg.EFTDeviceControlClass), (int)dcClass), dcCommand, Sub);
                            break;
                        }
                }
            }
            TlvStart = m.datasize;
            if (hasTlv)
            {
                m.AddTLVContainer(tlv.getTLVData());
            }
            return m;
        }

        private bool DeviceControlTlv(TLVData tlv, Session s)
        {
            switch (Sub)
            {
                case "activateui":
                    if (language.Length > 0)
                    {
                        tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_S_CASHIER_LANGUAGE, language);
                    }
                    if (text.Length > 0)
                    {
                        tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_P_ACTOR_DATA, text); // display texts "n;m"
                    }
                    return language.Length > 0 || text.Length > 0;
                case "paymit":
                    {
                        // Paymit driver string: "04", its length (2 hex digits), then Version=1;Function=..;...
                        string body = "Version=1;Function=" + text + ";AID=A000000157449A";
                        if (value >= 0)
                        {
                            body += ";TimeOut=" + value;
                        }
                        tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_P_DEVICE_ACCESS_ID, "paymit");
                        tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_P_ACTOR_DATA, "04" + body.Length.ToString("X2") + body);
                        return true;
                    }
                case "payattable":
                    {
                        // what the ECR does not give is taken from the terminal's POS action request
                        List<Tlv> ar = s.PosActionRequest ?? new List<Tlv>();
                        string tid = Key("tid", s.Tid);
                        string reference = Key("ref", Decoder.TextOf(ar, (int)TLVData.Tags.EFT_P_REFERENZ));
                        string actor = Key("actor", Decoder.TextOf(ar, (int)TLVData.Tags.EFT_P_ACTOR));
                        string pwd = Key("pwd", Decoder.TextOf(ar, (int)TLVData.Tags.EFT_P_ACTOR_PWD));
                        if (tid.Length > 0)
                        {
                            tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_S_TID, tid);
                        }
                        if (reference.Length > 0)
                        {
                            tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_P_REFERENZ, reference);
                        }
                        if (actor.Length > 0)
                        {
                            tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_P_ACTOR, actor);
                        }
                        if (pwd.Length > 0)
                        {
                            tlv.writeTLV_String2Text((int)TLVData.Tags.EFT_P_ACTOR_PWD, pwd);
                        }
                        if (keys.ContainsKey("amount"))
                        {
                            tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_AMOUNT, Number(keys["amount"], "amount"));
                        }
                        if (keys.ContainsKey("cur"))
                        {
                            tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_REQ_CURRENCY, CurrencyCode(keys["cur"].ToUpperInvariant()));
                        }
                        if (keys.ContainsKey("exp"))
                        {
                            tlv.writeTLV_I2BCD((int)TLVData.Tags.EFT_P_REQ_CURRENCY_EXP, Number(keys["exp"], "exponent"));
                        }
                        return true;
                    }
            }
            return false;
        }

        private string Key(string k, string fallback)
        {
            return keys.ContainsKey(k) ? keys[k] : (fallback ?? "");
        }

        /// <summary>
        /// Judges an I frame of the terminal: the expected answer, a failure, or not yet the answer.
        /// </summary>
        public Verdict Judge(VEZmsg f, Session s)
        {
            byte mc = f.MT();
            if (mc == MT_EFT_STATUS)
            {
                int status = Decoder.StatusCode(f);
                if (Kind == "ecrstatus" && Sub == "commit" && status == FINAL_AUTHORIZATION)
                {
                    int amount = arg > 0 ? arg : s.AuthAmount;
                    s.ShiftTotal += s.AuthIsRefund ? -amount : amount;
                    s.LastRefNumber = s.AuthRefNumber;
                    return Verdict.Ok;
                }
                Session.Log("the terminal answered with EFT status {0}", status);
                return Verdict.Fail;
            }
            switch (Kind)
            {
                case "open":
                    return mc == MT_OPEN_CONFIRM ? Verdict.Ok : Verdict.Pending;
                case "close":
                    if (mc == MT_CLOSE_CONFIRM)
                    {
                        s.ShiftTotal = 0;
                        return Verdict.Ok;
                    }
                    return Verdict.Pending;
                case "amount":
                case "procack":
                    if (mc == MT_AUTHORIZATION)
                    {
                        s.AuthRefNumber = Decoder.AuthRefNumber(f);
                        s.AuthAmount = Decoder.AuthAmount(f);
                        if (Kind == "amount")
                        {
                            s.AuthIsRefund = txType == (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_CREDIT
                                || txType == (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_PAYMENT_OF_GOODS
                                || txType == (byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_CASH_ADVANCE;
                        }
                        return Verdict.Ok;
                    }
                    if (mc == MT_PR_NOTIFIC)
                    {
                        Session.Log("the terminal waits for the process acknowledge (procack)");
                        return Verdict.Ok;
                    }
                    return Verdict.Pending;
                case "balance":
                    return mc == MT_BALANCE_REPLY ? Verdict.Ok : Verdict.Pending;
                case "print":
                    return mc == MT_PRINT_REPLY ? Verdict.Ok : Verdict.Pending;
                case "devctl":
                    if (mc == MT_DC_RES)
                    {
                        int cls, cmd, result;
                        Decoder.DeviceControlResult(f, out cls, out cmd, out result);
                        if (cls != dcClass || cmd != dcCommand)
                        {
                            return Verdict.Pending;
                        }
                        if (result != 0)
                        {
                            Session.Log("the terminal answered with control result {0}", result);
                            return Verdict.Fail;
                        }
                        return Verdict.Ok;
                    }
                    return Verdict.Pending;
            }
            return Verdict.Pending;
        }
    }

    /// <summary>
    /// Prints frames decoded: frame type and number, message, the fields of VEZmsg's structs, TLV.
    /// </summary>
    public static unsafe class Decoder
    {
        private static Dictionary<int, string> tagNames;

        private static void Field(string name, object value)
        {
            Console.WriteLine("       {0,-18} {1}", name, value);
        }

        public static string Hex(byte[] d, int start, int len)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = start; i < start + len; i++)
            {
                if (i > start)
                {
                    sb.Append(' ');
                }
                sb.Append(d[i].ToString("X2"));
            }
            return sb.ToString();
        }

        public static bool Same(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static byte[] Bytes(byte* p, int n)
        {
            byte[] d = new byte[n];
            for (int i = 0; i < n; i++)
            {
                d[i] = p[i];
            }
            return d;
        }

        public static string Text(byte[] d)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte c in d)
            {
                if (c >= 0x20 && c < 0x7F)
                {
                    sb.Append((char)c);
                }
                else if (c != 0)
                {
                    sb.Append('.');
                }
            }
            return sb.ToString().TrimEnd();
        }

        private static string Text(byte* p, int n)
        {
            return "\"" + Text(Bytes(p, n)) + "\"";
        }

        // printable ASCII with at least one letter or digit
        private static bool IsText(byte[] d)
        {
            bool alnum = false;
            foreach (byte c in d)
            {
                if (c < 0x20 || c >= 0x7F)
                {
                    return false;
                }
                alnum |= Char.IsLetterOrDigit((char)c);
            }
            return alnum;
        }

        private static bool IsBcd(byte[] d)
        {
            foreach (byte c in d)
            {
                if ((c >> 4) > 9 || (c & 0x0F) > 9)
                {
                    return false;
                }
            }
            return d.Length > 0;
        }

        // a BCD field as its number, or its bytes in hex where they are not BCD
        private static string Bcd(byte* p, int n)
        {
            byte[] d = Bytes(p, n);
            if (!IsBcd(d))
            {
                return Hex(d, 0, n) + " (not BCD)";
            }
            return Decimal.Parse(Translation.BCD2TEXT(d, n)).ToString();
        }

        private static int BcdInt(byte* p, int n)
        {
            return Translation.BCD2I(Bytes(p, n), n, 0);
        }

        private static string DateTimeField(byte* p)
        {
            byte[] d = Bytes(p, 5);
            return String.Format("{0:X2}.{1:X2}.{2:X2} {3:X2}:{4:X2}", d[0], d[1], d[2], d[3], d[4]);
        }

        private static string FrameType(byte ft)
        {
            switch (ft)
            {
                case (byte)VEZmsg.VEZ_FRAME_TYPE.FT_TST: return "TST";
                case Session.FT_CR: return "CR";
                case Session.FT_CC: return "CC";
                case Session.FT_DR: return "DR";
                case Session.FT_DC: return "DC";
                case Session.FT_RR: return "RR";
                case Session.FT_REJ: return "REJ";
                case Session.FT_I: return "I";
                case Session.FT_UI: return "UI";
            }
            return ft.ToString("X2");
        }

        private static string MessageName(VEZmsg f)
        {
            string n = f.MessageName();
            if (n.Length == 0)
            {
                n = Enum.GetName(typeof(VEZmsg.VEZ_MESSAGE_TYPE), (int)f.MT()) ?? "unknown message";
                n = n.Replace("VEZ_MT_", "");
            }
            return String.Format("{0} ({1:X2})", n, f.MT());
        }

        private static void Header(string dir, VEZmsg f, string what)
        {
            Session.Log("{0} {1,-3} fn={2:X2} ext={3:X2}  {4}", dir, FrameType(f.FT()), f.FN(), f.FEXT(), what);
            for (int i = 0; i < f.wptr; i += 32)
            {
                Console.WriteLine("       | " + Hex(f.buffer, i, Math.Min(32, f.wptr - i)));
            }
        }

        public static void PrintSent(VEZmsg m, string summary, int tlvStart)
        {
            string what = m.FT() == Session.FT_I ? MessageName(m) : m.FT() == Session.FT_UI ? "status" : m.FrameName();
            if (summary != null)
            {
                what += ": " + summary;
            }
            Header("->", m, what);
            if (m.FT() == Session.FT_I || m.FT() == Session.FT_UI)
            {
                PrintTlv(Payload(m), tlvStart);
            }
        }

        private static byte[] Payload(VEZmsg f)
        {
            byte[] d = new byte[f.datasize];
            fixed (byte* b = f.data.bin)
            {
                for (int i = 0; i < d.Length; i++)
                {
                    d[i] = b[i];
                }
            }
            return d;
        }

        public static bool IsPosActionRequest(VEZmsg f)
        {
            return f.FT() == Session.FT_UI && f.datasize >= 2 && f.buffer[3] == 'A' && f.buffer[4] == 'R';
        }

        public static int StatusCode(VEZmsg f)
        {
            fixed (byte* b = f.data.bin)
            {
                return ((VEZmsg.VEZ_EFT_STATUS*)b)->statusCode;
            }
        }

        public static int AuthRefNumber(VEZmsg f)
        {
            fixed (byte* b = f.data.bin)
            {
                return BcdInt(((VEZmsg.VEZ_AUTHORIZATION*)b)->receipt.refNumber, 3);
            }
        }

        public static int AuthAmount(VEZmsg f)
        {
            fixed (byte* b = f.data.bin)
            {
                return BcdInt(((VEZmsg.VEZ_AUTHORIZATION*)b)->receipt.amount, 4);
            }
        }

        public static void DeviceControlResult(VEZmsg f, out int cls, out int cmd, out int result)
        {
            fixed (byte* b = f.data.bin)
            {
                VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE* r = (VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE*)b;
                cls = r->controlClass;
                cmd = r->controlCommand;
                result = r->controlResult;
            }
        }

        public static string TextOf(List<Tlv> tlvs, int tag)
        {
            foreach (Tlv t in tlvs)
            {
                if (t.Tag == tag && !t.Constructed)
                {
                    return Text(t.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Prints a frame of the terminal decoded; returns the elements of its TLV container.
        /// </summary>
        public static List<Tlv> PrintReceived(VEZmsg f, bool repeated)
        {
            string rep = repeated ? " (repeated)" : "";
            int tlvStart = -1;
            switch (f.FT())
            {
                case Session.FT_I:
                    Header("<-", f, MessageName(f) + rep);
                    if (!repeated)
                    {
                        tlvStart = PrintFields(f);
                    }
                    break;
                case Session.FT_UI:
                    fixed (byte* b = f.data.bin)
                    {
                        VEZmsg.VEZ_DEVICE_STATUS* st = (VEZmsg.VEZ_DEVICE_STATUS*)b;
                        Header("<-", f, IsPosActionRequest(f) ? "POS action request" : "status");
                        if (f.datasize >= sizeof(VEZmsg.VEZ_DEVICE_STATUS))
                        {
                            Field("status", "\"" + Encoding.ASCII.GetString(Bytes(st->status, 2)) + "\"");
                            tlvStart = sizeof(VEZmsg.VEZ_DEVICE_STATUS);
                        }
                    }
                    break;
                default:
                    Header("<-", f, f.FrameName());
                    break;
            }
            return PrintTlv(Payload(f), tlvStart);
        }

        // the fields of an I frame of the terminal; returns where its TLV container starts
        private static int PrintFields(VEZmsg f)
        {
            int rf_cc = (int)VEZmsg.VEZ_RECEIPT_FORMAT.VEZ_RF_CC;
            fixed (byte* b = f.data.bin)
            {
                switch (f.MT())
                {
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_CONFIRMATION:
                        {
                            VEZmsg.VEZ_OPEN_CONFIRM* r = (VEZmsg.VEZ_OPEN_CONFIRM*)b;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("terminal type", r->terminalType);
                            Field("card elements", Bcd(&r->cardElements, 1));
                            Field("ecr sequence", Bcd(r->ecrSeq, 3));
                            Field("header 1", Text(r->receiptHeaders.header1, 20));
                            Field("header 2", Text(r->receiptHeaders.header2, 20));
                            Field("footer 1", Text(r->receiptHeaders.footer1, 20));
                            Field("footer 2", Text(r->receiptHeaders.footer2, 20));
                            Field("date time", DateTimeField(r->datetime));
                            return sizeof(VEZmsg.VEZ_OPEN_CONFIRM);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_CONFIRMATION:
                        {
                            VEZmsg.VEZ_CLOSE_CONFIRM* r = (VEZmsg.VEZ_CLOSE_CONFIRM*)b;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("total amount", Bcd(r->totalAmount, 5));
                            Field("finance control", r->financeControlFlag);
                            return sizeof(VEZmsg.VEZ_CLOSE_CONFIRM);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_AUTHORIZATION:
                        {
                            VEZmsg.VEZ_AUTHORIZATION* r = (VEZmsg.VEZ_AUTHORIZATION*)b;
                            bool full = r->receipt.printFormat == rf_cc || r->receipt.printFormat == 5;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("ecr sequence", Bcd(r->receipt.ecrSeq, 3));
                            Field("amount", Bcd(r->receipt.amount, 4));
                            Field("print format", r->receipt.printFormat + " " + Enum.GetName(typeof(VEZmsg.VEZ_RECEIPT_FORMAT), (int)r->receipt.printFormat));
                            Field("issuer number", Bcd(r->receipt.issuerNumber, 1));
                            Field("issuer name", Text(r->receipt.issuerName, 24));
                            Field("card number", Text(r->receipt.cardNumber, 30));
                            Field("terminal id", Bcd(r->receipt.terminalId, 6));
                            Field("terminal sub id", Bcd(r->receipt.terminalSubId, 1));
                            Field("period", Bcd(r->receipt.period, 2));
                            Field("reference number", Bcd(r->receipt.refNumber, 3));
                            Field("date time", DateTimeField(r->receipt.datetime));
                            Field("customer language", r->receipt.customerLanguage);
                            Field("total amount", Bcd(r->receipt.totalAmount, 5));
                            Field("void number", Bcd(r->receipt.voidNumber, 3));
                            if (!full)
                            {
                                return sizeof(VEZmsg.VEZ_AUTHORIZATION_EC);
                            }
                            Field("manufacturer id", Bcd(r->receipt.manufacturerId, 1));
                            Field("contract number", Bcd(r->receipt.contractNumber, 5));
                            Field("authorization code", Text(r->receipt.authcode, 6));
                            Field("text", Text(r->receipt.text, 20));
                            return sizeof(VEZmsg.VEZ_AUTHORIZATION);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_EFT_STATUS:
                        {
                            VEZmsg.VEZ_STATUS_WITH_RECEIPT_DATA* r = (VEZmsg.VEZ_STATUS_WITH_RECEIPT_DATA*)b;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("status code", r->statusCode);
                            Field("display text", Text(r->displayText, 20));
                            if (f.datasize < sizeof(VEZmsg.VEZ_STATUS_WITH_RECEIPT_DATA))
                            {
                                return sizeof(VEZmsg.VEZ_STATUS_WITHOUT_RECEIPT_DATA);
                            }
                            Field("ecr sequence", Bcd(r->ecrSeq, 3));
                            Field("amount", Bcd(r->amount, 4));
                            Field("print format", r->printFormat + " " + Enum.GetName(typeof(VEZmsg.VEZ_RECEIPT_FORMAT), (int)r->printFormat));
                            Field("issuer number", Bcd(r->issuerNumber, 1));
                            Field("issuer name", Text(r->issuerName, 24));
                            Field("card number", Text(r->cardNumber, 30));
                            Field("terminal id", Bcd(r->terminalId, 6));
                            Field("terminal sub id", Bcd(r->terminalSubId, 2));
                            Field("period", Bcd(r->period, 2));
                            Field("reference number", Bcd(r->refNumber, 3));
                            Field("date time", DateTimeField(r->datetime));
                            Field("customer language", r->customerLanguage);
                            Field("total amount", Bcd(r->totalAmount, 5));
                            Field("void number", Bcd(r->voidNumber, 3));
                            Field("manufacturer id", Bcd(r->manufacturerId, 1));
                            Field("contract number", Bcd(r->contractNumber, 5));
                            Field("authorization code", Text(r->authcode, 6));
                            Field("text", Text(r->text, 20));
                            return sizeof(VEZmsg.VEZ_STATUS_WITH_RECEIPT_DATA);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REPLY:
                        {
                            VEZmsg.VEZ_BALANCE_REPLY* r = (VEZmsg.VEZ_BALANCE_REPLY*)b;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("reply type", r->replyType + " " + Enum.GetName(typeof(VEZmsg.VEZ_BALANCE_REPLY_TYPE), (int)r->replyType));
                            switch (r->replyType)
                            {
                                case (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_TIME:
                                case (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_TIME_LAST_BALANCE:
                                    Field("date time", DateTimeField(r->u.date.datetime));
                                    return sizeof(VEZmsg.VEZ_BALANCE_TIME) + 4;
                                case (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_ISSUER_OK:
                                case (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_ISSUER_DIFFERENCE:
                                    Field("issuer number", Bcd(r->u.counter.issuerNumber, 1));
                                    Field("issuer name", Text(r->u.counter.issuerName, 24));
                                    Field("terminal id", Bcd(r->u.counter.terminalId, 6));
                                    Field("period", Bcd(r->u.counter.period, 2));
                                    Field("debit", Bcd(r->u.counter.debit.count, 2) + " x, " + Bcd(r->u.counter.debit.amount, 5));
                                    Field("credit", Bcd(r->u.counter.credit.count, 2) + " x, " + Bcd(r->u.counter.credit.amount, 5));
                                    Field("voids", Bcd(r->u.counter.voids.count, 2) + " x, " + Bcd(r->u.counter.voids.amount, 5));
                                    Field("total", Bcd(r->u.counter.total.count, 2) + " x, " + (r->u.counter.totalSign != 0 ? "-" : "") + Bcd(r->u.counter.total.amount, 5));
                                    return sizeof(VEZmsg.VEZ_BALANCE_COUNTER) + 4;
                            }
                            return 4;
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REPLY:
                        {
                            VEZmsg.VEZ_PRINT_RESPONSE* r = (VEZmsg.VEZ_PRINT_RESPONSE*)b;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("printer status", r->printerStatus);
                            return sizeof(VEZmsg.VEZ_PRINT_RESPONSE);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_DC_RES:
                        {
                            VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE* r = (VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE*)b;
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("control class", r->controlClass.ToString("X2") + " " + Enum.GetName(typeof(VEZmsg.EFTDeviceControlClass), (int)r->controlClass));
                            Field("control command", r->controlCommand.ToString("X2"));
                            Field("control result", r->controlResult);
                            return sizeof(VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_PR_NOTIFIC:
                        {
                            VEZmsg.VEZ_PROCESS_NOTIFICATION* r = (VEZmsg.VEZ_PROCESS_NOTIFICATION*)b;
                            int code = BcdInt(r->notificationCode, 2);
                            Field("ecr number", Bcd(r->ecrNumber, 2));
                            Field("notification", code + (code == (int)TLVData.Tags.EFT_S_DCC_MSG_CODE ? " (DCC)"
                                : code == (int)TLVData.Tags.EFT_S_PLU_MSG_CODE ? " (loyalty)" : ""));
                            return sizeof(VEZmsg.VEZ_PROCESS_NOTIFICATION);
                        }
                    case (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_JOURNAL:
                        {
                            VEZmsg.VEZ_EFT_PRINT_REQ* r = (VEZmsg.VEZ_EFT_PRINT_REQ*)b;
                            int len = Math.Min((int)r->length, 240);
                            string lines = Encoding.ASCII.GetString(Bytes(r->data, len));
                            foreach (string line in lines.TrimEnd('\r').Split('\r'))
                            {
                                Field("print", "\"" + line + "\"");
                            }
                            return -1;
                        }
                }
            }
            return -1;
        }

        private static string TagName(int tag)
        {
            if (tagNames == null)
            {
                tagNames = new Dictionary<int, string>();
                Type t = typeof(TLVData).GetNestedType("Tags");
                if (t != null && t.IsEnum)
                {
                    foreach (string n in Enum.GetNames(t))
                    {
                        int v = Convert.ToInt32(Enum.Parse(t, n));
                        if (!tagNames.ContainsKey(v))
                        {
                            tagNames[v] = n;
                        }
                    }
                }
                else if (t != null)
                {
                    foreach (FieldInfo fi in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (fi.IsLiteral && fi.FieldType == typeof(int) && !tagNames.ContainsKey((int)fi.GetRawConstantValue()))
                        {
                            tagNames[(int)fi.GetRawConstantValue()] = fi.Name;
                        }
                    }
                }
            }
            string name;
            return tagNames.TryGetValue(tag, out name) ? name : "tag";
        }

        private static bool Walk(byte[] d, int i, int end, int depth, List<Tlv> list)
        {
            while (i < end)
            {
                byte first = d[i++];
                int tag = first & 0x1F;
                if (tag == 0x1F)
                {
                    tag = 0;
                    do
                    {
                        if (i >= end)
                        {
                            return false;
                        }
                        tag = (tag << 7) | (d[i] & 0x7F);
                    } while ((d[i++] & 0x80) != 0);
                }
                if (i >= end)
                {
                    return false;
                }
                int len = d[i++];
                if ((len & 0x80) != 0)
                {
                    int n = len & 0x7F;
                    len = 0;
                    while (n-- > 0)
                    {
                        if (i >= end)
                        {
                            return false;
                        }
                        len = (len << 8) | d[i++];
                    }
                }
                if (i + len > end)
                {
                    return false;
                }
                Tlv t = new Tlv();
                t.Tag = tag;
                t.Constructed = (first & 0x20) != 0;
                t.Value = new byte[len];
                t.Depth = depth;
                Array.Copy(d, i, t.Value, 0, len);
                list.Add(t);
                if (t.Constructed && !Walk(d, i, i + len, depth + 1, list))
                {
                    return false;
                }
                i += len;
            }
            return true;
        }

        // prints the TLV container at start (nothing when there is none) and returns its elements
        private static List<Tlv> PrintTlv(byte[] d, int start)
        {
            List<Tlv> list = new List<Tlv>();
            if (start < 0 || start >= d.Length)
            {
                return list;
            }
            if (d[start] != 0x30)
            {
                Field("after the fields", Hex(d, start, d.Length - start));
                return list;
            }
            if (!Walk(d, start, d.Length, 0, list))
            {
                Field("TLV", "malformed: " + Hex(d, start, d.Length - start));
            }
            foreach (Tlv t in list)
            {
                string indent = new string(' ', 2 * t.Depth);
                if (t.Depth == 0)
                {
                    Console.WriteLine("       TLV container 30, {0} bytes", t.Value.Length);
                    continue;
                }
                if (t.Constructed)
                {
                    Console.WriteLine("       {0}{1} (0x{2:X4}): container, {3} bytes", indent, TagName(t.Tag), t.Tag, t.Value.Length);
                    continue;
                }
                // the container does not say how a value is coded: text where it reads as text
                // (a one byte value may be either), else BCD, else hex
                List<string> shown = new List<string>();
                bool isText = IsText(t.Value);
                if (isText || t.Value.Length == 0)
                {
                    shown.Add("\"" + Encoding.ASCII.GetString(t.Value) + "\"");
                }
                if ((!isText || t.Value.Length == 1) && IsBcd(t.Value) && t.Value.Length <= 14)
                {
                    shown.Add(Decimal.Parse(Translation.BCD2TEXT(t.Value, t.Value.Length)).ToString() + " (bcd)");
                }
                if (shown.Count == 0)
                {
                    shown.Add(Hex(t.Value, 0, t.Value.Length));
                }
                Console.WriteLine("       {0}{1} (0x{2:X4}) = {3}", indent, TagName(t.Tag), t.Tag, String.Join(" / ", shown));
            }
            return list;
        }
    }
}
