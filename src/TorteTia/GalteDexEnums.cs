using System;

namespace TorteTia
{
    /// <summary>
    /// the numbers of the GalteDex protocol: value tags, function groups, functions and the
    /// enumerations that the values carry. The TLV form of a message sends these numbers as they are,
    /// the XML form sends the names (see GalteDexXMLTranslation).
    /// </summary>
    public static class GalteDexEnums
    {
        /// <summary>
        /// the number types that GalteDexXMLTranslation translates
        /// </summary>
        public enum EnumType
        {
            Unknown = 0,
            Values = 1,
            FunctionGroup = 2,
            AdminFunctions = 3,
            StatusFunctions = 4,
            FinTransactionFunctions = 5,
            NonFinTransactionFunctions = 6,
            RemoteFunctions = 7,
            DialogFunctions = 8,
            CounterType = 9,
            Recipients = 10,
            PrintFormat = 11,
            PrintFlags = 12,
            OptionType = 13,
            ConnectionStatus = 14,
            ManagementStatus = 15,
            CardReaderStatus = 16,
            TransactionStatus = 17,
            TransactionType = 18,
            ReconciliationState = 19,
            ShiftState = 20,
            Cvms = 21,
            Disclaimers = 22,
            PaymentProtocols = 23,
            MessageType = 24,
            valueType = 25,
            BrandMode = 26,
            IconType = 27,
            IconPriority = 28,
            LogType = 29,
            Reason = 30,
            Theme = 31,
            CurrencyType = 32,
            EcrInfoType = 33,
            HardwareType = 34,
            MerchantAction = 35,
            MerchantOptionType = 36,
            SecurityStatus = 37,
            SettingType = 38,
            UpdateStatus = 39,
            SleepModeStatus = 40
        }

        /// <summary>
        /// the values (elements and attributes) of a message; the number is the TLV tag.
        /// TLVData writes a tag below 31 as one plain byte, which cannot mark a container, so the tags
        /// start at 32; 42 and 48 are left out, TLVData writes them in forms of their own (5F 2A, and 30
        /// for the message container). ContainerValue holds the value of a container that carries
        /// attributes (GalteDexMessage.containerValueTag).
        /// </summary>
        public enum Values
        {
            Unknown = 0,
            ContainerValue = 512,
            ResultCode = 32,
            AcqId = 33,
            ActSeqCounter = 34,
            Aid = 35,
            Amount = 36,
            AmountDue = 37,
            AmountDcc = 38,
            AmountTip = 39,
            AmountSum = 40,
            AmountSumForeign = 41,
            Application = 43,
            ApplicationLabel = 44,
            AuthCode = 45,
            Brand = 46,
            BrandList = 47,
            BrandName = 49,
            CardData = 50,
            CardExpiryDate = 51,
            CardNumber = 52,
            CardNumberPrintable = 53,
            CardNumberPrintableCh = 54,
            CardNumberEnc = 55,
            CardNumberEncKeyIndex = 56,
            CardReaderStatus = 57,
            CardTrackData = 58,
            CommitTimeout = 59,
            ConfigData = 60,
            ConnectionStatus = 61,
            Count = 62,
            CountDcc = 63,
            Counter = 64,
            Counters = 65,
            CounterType = 66,
            CountForeign = 67,
            Currency = 68,
            CurrencyItem = 69,
            CurrencyForeign = 70,
            CurrencyList = 71,
            CurrencyType = 72,
            Cvm = 73,
            DccAllowed = 74,
            DccAvailable = 75,
            DccDisclaimer = 76,
            DccFlag = 77,
            Disclaimer = 78,
            DisplayContent = 79,
            DisplayLine = 80,
            EcrData = 81,
            EcrInfo = 82,
            EcrInfoArchitecture = 83,
            EcrInfoManufacturerName = 84,
            EcrInfoName = 85,
            EcrInfoSerialNumber = 86,
            EcrInfoType = 87,
            EcrInfoVers = 88,
            EcrSeqCounter = 89,
            ErrorCode = 90,
            ErrorMessage = 91,
            ErrorSource = 92,
            Exponent = 93,
            ExponentForeign = 94,
            Feature = 95,
            Features = 96,
            FeatureType = 97,
            FirmwareVersion = 98,
            Function = 99,
            FunctionGroup = 100,
            HardwareList = 101,
            Hardware = 102,
            HardwareType = 103,
            KernelType = 104,
            KernelVersion = 105,
            KernelVersionList = 106,
            Language = 107,
            LineNum = 108,
            LoyaltyId = 109,
            LoyaltyInformationList = 110,
            LoyaltyInformation = 111,
            LoyaltyInfoType = 112,
            ManagementStatus = 113,
            ManufacturerFlags = 114,
            Markup = 115,
            MarkupExponent = 116,
            MerchantAction = 117,
            MerchantOptionType = 118,
            MerchantOption = 119,
            MerchantOptionList = 120,
            NativeError = 121,
            NetworkInformation = 122,
            Notification = 123,
            OptionType = 124,
            PaymentProtocol = 125,
            PeriodSeqCounter = 126,
            PosEntryMode = 127,
            PosId = 128,
            PpInfo = 129,
            PpEp2TransRefNum = 130,
            PpEp2TransSeqCounter = 131,
            PpEp2TransSeqCntOrig = 132,
            PpEp2AuthReslt = 133,
            PpEp2AuthRespC = 134,
            PrintData = 135,
            PrintFlags = 136,
            PrintFormat = 137,
            PrintOptions = 138,
            PrintOptionList = 139,
            PrintWidth = 140,
            ProductionDate = 141,
            ProtocolOption = 142,
            ProtocolOptionList = 143,
            ProductVersion = 144,
            Rate = 145,
            RateExponent = 146,
            ReceiptHeader = 147,
            Receipt = 148,
            ReceiptInformation = 149,
            Recipient = 150,
            RemoteIp = 151,
            Request = 152,
            Response = 153,
            SecurityStatus = 154,
            SequenceNumber = 155,
            SerialNumber = 156,
            SettingsList = 157,
            Setting = 158,
            SettingType = 159,
            SleepModeStatus = 160,
            TenderName = 161,
            TerminalId = 162,
            TerminalIp = 163,
            TerminalIpDns = 164,
            TerminalIpGw = 165,
            TerminalIpMask = 166,
            TimeStamp = 167,
            Total = 168,
            TrackNum = 169,
            TransactionData = 170,
            TransactionInformation = 171,
            TransactionStatus = 172,
            TransactionType = 173,
            TransRef = 174,
            TransSeq = 175,
            TrxDetail = 176,
            TrxOriginalDate = 177,
            UpdateStatus = 178,
            UsrId = 179,
            PartialApprovalAllowed = 180,
            IntegratorId = 181,
            IntegratorSolution = 182,
            Acc = 183,
            AccountNumber = 184,
            AmountOther = 185,
            AmountSaldo = 186,
            AppExpirationDate = 187,
            AppPan = 188,
            BackgroundColor = 189,
            BackgroundData = 190,
            BankingTransactionData = 191,
            BankingTransactionInformation = 192,
            BrandBar = 193,
            BrandMode = 194,
            CardholderName = 195,
            CardId = 196,
            CardNumberPrintableCardholder = 197,
            ClientIdentifier = 198,
            Cvc2 = 199,
            Icon = 200,
            IconType = 201,
            IconPriority = 202,
            ImageFileFormat = 203,
            ImageHeight = 204,
            ImageWidth = 205,
            InputValue = 206,
            LastInitDate = 207,
            LastCleaningDate = 208,
            LogOptions = 209,
            LogType = 210,
            MultiCurrencyFlag = 211,
            PersonOid = 212,
            PlaceholderItemList = 213,
            PlaceholderItem = 214,
            PlaceholderNumber = 215,
            Reason = 216,
            ResourceData = 217,
            ResourceId = 218,
            ResourceInformation = 219,
            ScreenshotInformation = 220,
            ScreenshotOptions = 221,
            SigCapIndicator = 222,
            SignatureCapture = 223,
            SignatureColor = 224,
            SignatureData = 225,
            SignatureInformation = 226,
            Theme = 227,
            Timeout = 228,
            WatermarkColor = 229,
            WatermarkItemList = 230,
            WatermarkItem = 231,
            InitTransactionInformation = 232,
            ManualCardData = 233,
            BalanceInquiryData = 234
        }

        /// <summary>
        /// the data type of a value
        /// </summary>
        public enum valueType
        {
            Unknown = 0,
            Integer = 1,
            Strings = 2,
            Enumeration = 3,
            Float = 4,
            Container = 5
        }

        /// <summary>
        /// the function groups; the number is the low nibble of the first TLV header byte
        /// </summary>
        public enum FunctionGroup
        {
            Unknown = 0,
            Admin = 1,
            Status = 2,
            FinTransaction = 3,
            NonFinTransaction = 4,
            Remote = 5,
            Dialog = 6
        }

        /// <summary>
        /// the functions of the function group Admin; the number is the second TLV header byte
        /// and the bit number (from 1) in the feature lists
        /// </summary>
        public enum AdminFunctions
        {
            Login = 1,
            Logout = 2,
            Reconfig = 3,
            Reboot = 4,
            SoftwareUpdate = 5,
            Activate = 6,
            Deactivate = 7,
            CounterRequest = 8,
            Reconciliation = 9,
            Balance = 10,
            OpenDialogMode = 11,
            CloseDialogMode = 12,
            TransmitLog = 13,
            StartReaderCleaning = 14,
            DccRates = 15,
            ChangeSettings = 16
        }

        /// <summary>
        /// the functions of the function group Status; the number is the second TLV header byte
        /// and the bit number (from 1) in the feature lists
        /// </summary>
        public enum StatusFunctions
        {
            FeatureRequest = 1,
            KeepAlive = 2,
            TerminalStatus = 3,
            SystemInformation = 4,
            ApplicationInformation = 5,
            HardwareInformation = 6
        }

        /// <summary>
        /// the functions of the function group FinTransaction; the number is the second TLV header byte
        /// and the bit number (from 1) in the feature lists
        /// </summary>
        public enum FinTransactionFunctions
        {
            Purchase = 1,
            Credit = 2,
            Reversal = 3,
            PreAuthorization = 4,
            CashAdvance = 5,
            Commit = 6,
            Rollback = 7,
            Giro = 8,
            Combined = 9,
            AuthorizeCredit = 10,
            AuthorizeDeposit = 11
        }

        /// <summary>
        /// the functions of the function group NonFinTransaction; the number is the second TLV header byte
        /// and the bit number (from 1) in the feature lists
        /// </summary>
        public enum NonFinTransactionFunctions
        {
            Cancel = 1,
            BalanceInquiry = 2,
            ClientIdentification = 3,
            InitTransaction = 4
        }

        /// <summary>
        /// the functions of the function group Remote; the number is the second TLV header byte
        /// and the bit number (from 1) in the feature lists
        /// </summary>
        public enum RemoteFunctions
        {
            Screenshot = 1
        }

        /// <summary>
        /// the functions of the function group Dialog; the number is the second TLV header byte
        /// and the bit number (from 1) in the feature lists
        /// </summary>
        public enum DialogFunctions
        {
            ShowSignatureCapture = 1,
            ShowDialog = 2
        }

        /// <summary>
        /// what a transaction request asks for, given by its function: a sale, a cash out,
        /// or (no financial function) the reprint of the last receipt, which carries no amount
        /// </summary>
        public enum Functions
        {
            ReprintLastReceipt = 0,
            PerformSale = (int)FinTransactionFunctions.Purchase,
            PerformCashOut = (int)FinTransactionFunctions.CashAdvance
        }

        /// <summary>
        /// the guides of a terminal (feature and protocol option Guides), a bit each
        /// </summary>
        [Flags]
        public enum GuidesFormat
        {
            Finance = 1,
            Petrol = 4,
            Gastro = 8
        }

        /// <summary>
        /// counter kinds
        /// </summary>
        public enum CounterType
        {
            Unknown = 0,
            Shift = 1,
            Balance = 2
        }

        /// <summary>
        /// receipt recipients; Both is Merchant and Cardholder
        /// </summary>
        public enum Recipients
        {
            Unknown = 0,
            Merchant = 1,
            Cardholder = 2,
            Both = 3
        }

        /// <summary>
        /// receipt print formats
        /// </summary>
        public enum PrintFormat
        {
            NoPrint = 1,
            Normal = 2,
            OnDevice = 3
        }

        /// <summary>
        /// print flags, a bit each (value PrintFlags)
        /// </summary>
        [Flags]
        public enum PrintFlags
        {
            SuppressHeader = 1,
            SuppressSignature = 2,
            SuppressEcrInfo = 4,
            SuppressEftInfo = 8
        }

        /// <summary>
        /// protocol option types
        /// </summary>
        public enum OptionType
        {
            AutoCommit = 1,
            ProtocolLevel = 2,
            CommitTimeout = 3,
            Proceed = 4,
            ProceedTimeout = 5,
            Guides = 6
        }

        /// <summary>
        /// connection status of the terminal
        /// </summary>
        public enum ConnectionStatus
        {
            Disconnected = 1,
            LoggedOut = 2,
            LoggedIn = 3
        }

        /// <summary>
        /// management (shift) status of the terminal
        /// </summary>
        public enum ManagementStatus
        {
            Closed = 1,
            Open = 2,
            Dialog = 3
        }

        /// <summary>
        /// card reader status
        /// </summary>
        public enum CardReaderStatus
        {
            CardReaderClosed = 1,
            CardReaderEmpty = 2,
            CardInserted = 3,
            CardEjected = 4,
            CardSwiped = 5,
            CardManuallyEntered = 6,
            CardPresented = 7,
            CardNotRemoved = 8
        }

        /// <summary>
        /// transaction status; protocol level 1 knows no ApplicationSelected (10) and WaitForCard (11)
        /// </summary>
        public enum TransactionStatus
        {
            Idle = 1,
            ReadingCard = 2,
            ApplicationSelection = 3,
            PinEntry = 4,
            Processing = 5,
            WaitForProceed = 6,
            SignatureCapture = 7,
            WaitForCommit = 8,
            EnterTip = 9,
            ApplicationSelected = 10,
            WaitForCard = 11
        }

        /// <summary>
        /// transaction types
        /// </summary>
        public enum TransactionType
        {
            Purchase = 1,
            Credit = 2,
            Reversal = 3,
            CashAdvance = 4
        }

        /// <summary>
        /// reconciliation states
        /// </summary>
        public enum ReconciliationState
        {
            Open = 1,
            Close = 2
        }

        /// <summary>
        /// shift states
        /// </summary>
        public enum ShiftState
        {
            Activated = 1,
            Deactivated = 2
        }

        /// <summary>
        /// cardholder verification methods
        /// </summary>
        public enum Cvms
        {
            Pin = 1,
            PinSignature = 2,
            Signature = 3,
            NoCvm = 4
        }

        /// <summary>
        /// payment protocols
        /// </summary>
        public enum PaymentProtocols
        {
            ep2 = 1,
            ev = 2,
            vm = 3
        }

        /// <summary>
        /// message classes, numbered as the high nibble of the first TLV header byte
        /// </summary>
        public enum MessageType
        {
            Request = 1,
            Response = 2,
            Notification = 3
        }

        /// <summary>
        /// brand bar modes
        /// </summary>
        public enum BrandMode
        {
            Off = 1,
            All = 2,
            Selected = 3
        }

        /// <summary>
        /// display icons
        /// </summary>
        public enum IconType
        {
            OK = 1,
            InsertCard = 2,
            Mobilephone = 3,
            PleaseWait = 4,
            PinPad = 5,
            RemoveCard = 6,
            others = 7
        }

        /// <summary>
        /// display icon priorities
        /// </summary>
        public enum IconPriority
        {
            Primary = 1,
            Secondary = 2
        }

        /// <summary>
        /// log kinds
        /// </summary>
        public enum LogType
        {
            Teld = 1,
            others = 2
        }

        /// <summary>
        /// why a dialog ended
        /// </summary>
        public enum Reason
        {
            Ok = 1,
            Corr = 2,
            Stop = 3,
            CardReader = 4,
            AutoConfirm = 5,
            Timeout = 6
        }

        /// <summary>
        /// display themes
        /// </summary>
        public enum Theme
        {
            Six = 1,
            SwissPost = 2,
            others = 3
        }

        /// <summary>
        /// currency kinds
        /// </summary>
        public enum CurrencyType
        {
            Unknown = 0,
            Local = 1,
            Foreign = 2,
            Dcc = 3
        }

        /// <summary>
        /// kinds of ECR information
        /// </summary>
        public enum EcrInfoType
        {
            Os = 1,
            EcrApplication = 2,
            EftModule = 3
        }

        /// <summary>
        /// hardware kinds
        /// </summary>
        public enum HardwareType
        {
            Terminal = 1,
            EftApplication = 2,
            PinPad = 3,
            ContactReader = 4,
            ContactlessReader = 5,
            MagStripeReader = 6
        }

        /// <summary>
        /// actions asked of the merchant
        /// </summary>
        public enum MerchantAction
        {
            Signature = 1,
            None = 2,
            others = 3
        }

        /// <summary>
        /// security status of a hardware part
        /// </summary>
        public enum SecurityStatus
        {
            Unknown = 0,
            Disabled = 1,
            Active = 2,
            Tampered = 3
        }

        /// <summary>
        /// terminal settings
        /// </summary>
        public enum SettingType
        {
            DisplayBrightness = 1,
            DisplayContrast = 2,
            KeypadTones = 3,
            AlertTones = 4
        }

        /// <summary>
        /// software update status
        /// </summary>
        public enum UpdateStatus
        {
            UpToDate = 1,
            RunningNoReboot = 2,
            RunningReboot = 3
        }

        /// <summary>
        /// sleep mode status; NoChange (0) is sent while nothing changes
        /// </summary>
        public enum SleepModeStatus
        {
            NoChange = 0,
            EnteringSleep = 1,
            WakingUp = 2,
            Awake = 3,
            Sleeping = 4
        }
    }
}
