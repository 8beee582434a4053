/*
 * Holds the fields of the message currently being built or handled as mutable static values, so
 * any code in the program can read or set them without passing objects around. Nothing here checks
 * or resets these values. A value stays until something overwrites it, so values from one exchange
 * carry into the next unless they are cleared. The EFTSettings.TID setter keeps terminalId in step
 * by writing the zero-padded id here.
 */
using System;

namespace TRMSimulator
{
    public static class EFTmsgValues
    {
        public static Cards.BalancedCard balancedCard;
        public static PaymitCValue paymitRequest;
        public static PaymitCValue paymitResponse;
        public static int paymitCustomer = 0;
        /// <summary>
        /// ecrid, ecrid2, cassier and useMode start at -1, unlike the counters below that start at
        /// zero.
        /// </summary>
        public static int ecrid = -1;
        public static int ecrid2 = -1;

        public static int cassier = -1;
        public static int useMode = -1;
        public static string driver_version = "";

        /// <summary>
        /// This is a separate field from driver_version above, and writing one does not change the
        /// other.
        /// </summary>
        public static string driverVersion = "";
        public static string mpdClientVersion =    "";
        public static string startParameter =      "";
        public static string baudRate =            "";
        public static string ecrManufacturer =     "";
        public static string ecrName =             "";
        public static string ecrVersion =          "";
        public static string eftModuleManufacturer="";
        public static string eftModuleName=     "";
        public static string eftModuleVersion=  "";

        public static int PARCPMethod = 0;
        public static int actseq = 23;
        /// <summary>
        /// The starting value equals the default in EFTSettings. Once TID is assigned there, its
        /// setter overwrites this field with the padded id.
        /// </summary>
        public static String terminalId = "21001234";
        /// <summary>
        /// Stays EFT_X_INVALID until some code stores a real transaction type.
        /// </summary>
        public static EFT_XACT_TYPE transactionType = EFT_XACT_TYPE.EFT_X_INVALID;
        public static Int32 reqAmount = 0;
        public static Int32 refNumber = 0;
        public static Int32 totalAmount = 0;
        public static byte printMode = 0;
        public static byte customerLanguage = 0;
        public static byte trackPresence = 0;
        public static char trackReadMethod = 'A';
        public static string track2 = "";
        public static string track3 = "";
        /// <summary>
        /// Defaults to the same code as EFTConfig.currency1, but the two are not linked afterwards.
        /// </summary>
        public static string amountCurrency = "CHF";

        public static int dccFlag = 0;
        public static int dccAckFlag = 0;
        public static int dccSelected = 0;
        public static Int32 dccAmount = 0;
        public static int tipFlag = 0;
        public static int displayText1 = 0;
        public static int displayText2 = 0;
        public static int suppressReceiptOnEFT = 0;

        public static int posTipInd = 0;
        public static int tipAmount = 0;
        public static int amountOther = 0;
        public static int feeAmount = 0;
        public static int trxTimeout = 0;
        public static int silentAbort = 0;

        public static int partialApprovalCap = 0;
        
        public static int loyaltyMode = 0;
        public static string loyaltyData = "";

        // DC control Result
        public static int errorStatusCode = 604;
        public static string errorStatusText = "Error Text tbd";
    
        // Balance
        public static byte balanceRequestType = 255;

        public static byte balanceReplyType = 255;

        // DC control Command - Result
        public static byte dcControlClass = 0;
        public static byte dcControlCommand = 0;
        public static byte controlResult = 0;
   
        // Key manegement
        public static string daId = "";
        public static string daData = "";

        // PAR TRM Stuff
        public static int PARTRMStatus = 0;
        public static int PARReqType = 0;
        public static String PARReferenz = "";
        public static String PARActor = "";
        public static String PARActorPwd = "";
        public static int PARamount = 0;

        // DCR PAR Stuff
        public static string dcrPARReferenz = "";
        public static string dcrPARActor = "";
        public static string dcrTerminalId = "";
        public static string dcrPARActorPwd = "";
        public static int dcrPARamount = 0;
        public static String dcrPARcurrency = "CHF";
        public static int dcrPARcurrE = 2;

        //Printing
        public static int printRequestType = 0;
        public static string printReqText = "";
        public static int printerStatus = 0;
    }
}
