/*
 * Converts between the integer values of the GalteDexEnums enumerations and their text names, and
 * reports which enumeration or value kind belongs to a given element. GetString and GetEnum mirror
 * each other: both switch first on an EnumType that picks one enumeration, then on the integer or
 * the string. Each listed member maps to text identical to its C# member name, so GetEnum(et,
 * GetString(et, e)) gives back e for every listed member. GetFunction and GetValueEnum supply the
 * EnumType for a function within a group or for the content of an enumerated value, and
 * GetValueType says how a value's content is encoded. The class holds no state, and no path
 * throws: unmatched input yields an empty string, 0, -1 or an Unknown member.
 */
using TorteTia;

namespace TorteTia
{
    /// <summary>
    /// machine translation between integer numbers and strings
    /// </summary>
    public static class GalteDexXMLTranslation
    {
        /// <summary>
        /// translated an integer value into a string
        /// </summary>
        /// <param name="et">the number type to translate from</param>
        /// <param name="e">the integer value</param>
        /// <returns>the normalized string</returns>
        public static string GetString(GalteDexEnums.EnumType et, int e)
        {
            // Two-level lookup: the outer switch picks the enumeration named by et, and the inner
            // switch casts e to that enumeration and returns the member name. Casting an int to an
            // enum type in C# never checks the range, so an out-of-range e simply matches no inner
            // case. Example: GetString(EnumType.ConnectionStatus, (int)ConnectionStatus.LoggedIn)
            // enters the ConnectionStatus block and returns "LoggedIn". The same integer passed
            // with EnumType.Cvms is read as a Cvms value instead, so et must name the enumeration
            // the number came from.
            switch (et)
            {
                // The Values group translates the element names themselves, not the contents of an
                // element. All 202 entries below return the identifier spelled exactly as the
                // member is named. A member added to GalteDexEnums.Values needs a matching line
                // here, in GetEnum and in GetValueType. Without the line here its name comes back
                // empty, and without the GetValueType line it is typed Unknown.
                case GalteDexEnums.EnumType.Values:
                    // The cast does not validate e. A number that names no member reaches none of
                    // the cases, falls to the break after this switch and ends with the empty
                    // string returned at the bottom of the method.
                    switch ((GalteDexEnums.Values) e)
                    {
                        // The entries run in the same sequence as the Values blocks of GetEnum and
                        // GetValueType, starting with ContainerValue and ending with
                        // BalanceInquiryData. This lets the three tables be compared line by line
                        // when a member is added or removed.
                        case GalteDexEnums.Values.ContainerValue: return "ContainerValue";
                        case GalteDexEnums.Values.ResultCode: return "ResultCode";
                        case GalteDexEnums.Values.AcqId: return "AcqId";
                        case GalteDexEnums.Values.ActSeqCounter: return "ActSeqCounter";
                        case GalteDexEnums.Values.Aid: return "Aid";
                        case GalteDexEnums.Values.Amount: return "Amount";
                        case GalteDexEnums.Values.AmountDue: return "AmountDue";
                        case GalteDexEnums.Values.AmountDcc: return "AmountDcc";
                        case GalteDexEnums.Values.AmountTip: return "AmountTip";
                        case GalteDexEnums.Values.AmountSum: return "AmountSum";
                        case GalteDexEnums.Values.AmountSumForeign: return "AmountSumForeign";
                        case GalteDexEnums.Values.Application: return "Application";
                        case GalteDexEnums.Values.ApplicationLabel: return "ApplicationLabel";
                        case GalteDexEnums.Values.AuthCode: return "AuthCode";
                        case GalteDexEnums.Values.Brand: return "Brand";
                        case GalteDexEnums.Values.BrandList: return "BrandList";
                        case GalteDexEnums.Values.BrandName: return "BrandName";
                        case GalteDexEnums.Values.CardData: return "CardData";
                        case GalteDexEnums.Values.CardExpiryDate: return "CardExpiryDate";
                        case GalteDexEnums.Values.CardNumber: return "CardNumber";
                        case GalteDexEnums.Values.CardNumberPrintable: return "CardNumberPrintable";
                        case GalteDexEnums.Values.CardNumberPrintableCh: return "CardNumberPrintableCh";
                        case GalteDexEnums.Values.CardNumberEnc: return "CardNumberEnc";
                        case GalteDexEnums.Values.CardNumberEncKeyIndex: return "CardNumberEncKeyIndex";
                        case GalteDexEnums.Values.CardReaderStatus: return "CardReaderStatus";
                        case GalteDexEnums.Values.CardTrackData: return "CardTrackData";
                        case GalteDexEnums.Values.CommitTimeout: return "CommitTimeout";
                        case GalteDexEnums.Values.ConfigData: return "ConfigData";
                        case GalteDexEnums.Values.ConnectionStatus: return "ConnectionStatus";
                        // Count, CountDcc and CountForeign are three separate members with
                        // separate names. Each is typed Integer by GetValueType, and none is
                        // interchangeable with the Counter or Counters containers listed just
                        // after.
                        case GalteDexEnums.Values.Count: return "Count";
                        case GalteDexEnums.Values.CountDcc: return "CountDcc";
                        case GalteDexEnums.Values.Counter: return "Counter";
                        case GalteDexEnums.Values.Counters: return "Counters";
                        case GalteDexEnums.Values.CounterType: return "CounterType";
                        case GalteDexEnums.Values.CountForeign: return "CountForeign";
                        case GalteDexEnums.Values.Currency: return "Currency";
                        case GalteDexEnums.Values.CurrencyItem: return "CurrencyItem";
                        case GalteDexEnums.Values.CurrencyForeign: return "CurrencyForeign";
                        case GalteDexEnums.Values.CurrencyList: return "CurrencyList";
                        case GalteDexEnums.Values.CurrencyType: return "CurrencyType";
                        case GalteDexEnums.Values.Cvm: return "Cvm";
                        case GalteDexEnums.Values.DccAllowed: return "DccAllowed";
                        case GalteDexEnums.Values.DccAvailable: return "DccAvailable";
                        case GalteDexEnums.Values.DccDisclaimer: return "DccDisclaimer";
                        case GalteDexEnums.Values.DccFlag: return "DccFlag";
                        case GalteDexEnums.Values.Disclaimer: return "Disclaimer";
                        case GalteDexEnums.Values.DisplayContent: return "DisplayContent";
                        case GalteDexEnums.Values.DisplayLine: return "DisplayLine";
                        case GalteDexEnums.Values.EcrData: return "EcrData";
                        case GalteDexEnums.Values.EcrInfo: return "EcrInfo";
                        case GalteDexEnums.Values.EcrInfoArchitecture: return "EcrInfoArchitecture";
                        case GalteDexEnums.Values.EcrInfoManufacturerName: return "EcrInfoManufacturerName";
                        case GalteDexEnums.Values.EcrInfoName: return "EcrInfoName";
                        case GalteDexEnums.Values.EcrInfoSerialNumber: return "EcrInfoSerialNumber";
                        case GalteDexEnums.Values.EcrInfoType: return "EcrInfoType";
                        case GalteDexEnums.Values.EcrInfoVers: return "EcrInfoVers";
                        case GalteDexEnums.Values.EcrSeqCounter: return "EcrSeqCounter";
                        case GalteDexEnums.Values.ErrorCode: return "ErrorCode";
                        case GalteDexEnums.Values.ErrorMessage: return "ErrorMessage";
                        case GalteDexEnums.Values.ErrorSource: return "ErrorSource";
                        case GalteDexEnums.Values.Exponent: return "Exponent";
                        case GalteDexEnums.Values.ExponentForeign: return "ExponentForeign";
                        case GalteDexEnums.Values.Feature: return "Feature";
                        case GalteDexEnums.Values.Features: return "Features";
                        case GalteDexEnums.Values.FeatureType: return "FeatureType";
                        case GalteDexEnums.Values.FirmwareVersion: return "FirmwareVersion";
                        case GalteDexEnums.Values.Function: return "Function";
                        case GalteDexEnums.Values.FunctionGroup: return "FunctionGroup";
                        case GalteDexEnums.Values.HardwareList: return "HardwareList";
                        case GalteDexEnums.Values.Hardware: return "Hardware";
                        case GalteDexEnums.Values.HardwareType: return "HardwareType";
                        case GalteDexEnums.Values.KernelType: return "KernelType";
                        case GalteDexEnums.Values.KernelVersion: return "KernelVersion";
                        case GalteDexEnums.Values.KernelVersionList: return "KernelVersionList";
                        case GalteDexEnums.Values.Language: return "Language";
                        case GalteDexEnums.Values.LineNum: return "LineNum";
                        case GalteDexEnums.Values.LoyaltyId: return "LoyaltyId";
                        case GalteDexEnums.Values.LoyaltyInformationList: return "LoyaltyInformationList";
                        case GalteDexEnums.Values.LoyaltyInformation: return "LoyaltyInformation";
                        case GalteDexEnums.Values.LoyaltyInfoType: return "LoyaltyInfoType";
                        case GalteDexEnums.Values.ManagementStatus: return "ManagementStatus";
                        case GalteDexEnums.Values.ManufacturerFlags: return "ManufacturerFlags";
                        case GalteDexEnums.Values.Markup: return "Markup";
                        case GalteDexEnums.Values.MarkupExponent: return "MarkupExponent";
                        case GalteDexEnums.Values.MerchantAction: return "MerchantAction";
                        case GalteDexEnums.Values.MerchantOptionType: return "MerchantOptionType";
                        case GalteDexEnums.Values.MerchantOption: return "MerchantOption";
                        case GalteDexEnums.Values.MerchantOptionList: return "MerchantOptionList";
                        case GalteDexEnums.Values.NativeError: return "NativeError";
                        case GalteDexEnums.Values.NetworkInformation: return "NetworkInformation";
                        // Notification here is an element name under EnumType.Values. MessageType
                        // also has a Notification member, and GetString returns the same text for
                        // both, so only et tells them apart.
                        case GalteDexEnums.Values.Notification: return "Notification";
                        case GalteDexEnums.Values.OptionType: return "OptionType";
                        case GalteDexEnums.Values.PaymentProtocol: return "PaymentProtocol";
                        case GalteDexEnums.Values.PeriodSeqCounter: return "PeriodSeqCounter";
                        case GalteDexEnums.Values.PosEntryMode: return "PosEntryMode";
                        case GalteDexEnums.Values.PosId: return "PosId";
                        case GalteDexEnums.Values.PpInfo: return "PpInfo";
                        case GalteDexEnums.Values.PpEp2TransRefNum: return "PpEp2TransRefNum";
                        case GalteDexEnums.Values.PpEp2TransSeqCounter: return "PpEp2TransSeqCounter";
                        case GalteDexEnums.Values.PpEp2TransSeqCntOrig: return "PpEp2TransSeqCntOrig";
                        case GalteDexEnums.Values.PpEp2AuthReslt: return "PpEp2AuthReslt";
                        case GalteDexEnums.Values.PpEp2AuthRespC: return "PpEp2AuthRespC";
                        case GalteDexEnums.Values.PrintData: return "PrintData";
                        case GalteDexEnums.Values.PrintFlags: return "PrintFlags";
                        case GalteDexEnums.Values.PrintFormat: return "PrintFormat";
                        case GalteDexEnums.Values.PrintOptions: return "PrintOptions";
                        case GalteDexEnums.Values.PrintOptionList: return "PrintOptionList";
                        case GalteDexEnums.Values.PrintWidth: return "PrintWidth";
                        case GalteDexEnums.Values.ProductionDate: return "ProductionDate";
                        case GalteDexEnums.Values.ProtocolOption: return "ProtocolOption";
                        case GalteDexEnums.Values.ProtocolOptionList: return "ProtocolOptionList";
                        case GalteDexEnums.Values.ProductVersion: return "ProductVersion";
                        case GalteDexEnums.Values.Rate: return "Rate";
                        case GalteDexEnums.Values.RateExponent: return "RateExponent";
                        case GalteDexEnums.Values.ReceiptHeader: return "ReceiptHeader";
                        case GalteDexEnums.Values.Receipt: return "Receipt";
                        case GalteDexEnums.Values.ReceiptInformation: return "ReceiptInformation";
                        case GalteDexEnums.Values.Recipient: return "Recipient";
                        case GalteDexEnums.Values.RemoteIp: return "RemoteIp";
                        // Request and Response, like Notification above, share their spelling with
                        // MessageType members. GetValueType types all three Values members as
                        // Container, whereas under EnumType.MessageType they are plain enumeration
                        // members.
                        case GalteDexEnums.Values.Request: return "Request";
                        case GalteDexEnums.Values.Response: return "Response";
                        case GalteDexEnums.Values.SecurityStatus: return "SecurityStatus";
                        case GalteDexEnums.Values.SequenceNumber: return "SequenceNumber";
                        case GalteDexEnums.Values.SerialNumber: return "SerialNumber";
                        case GalteDexEnums.Values.SettingsList: return "SettingsList";
                        case GalteDexEnums.Values.Setting: return "Setting";
                        case GalteDexEnums.Values.SettingType: return "SettingType";
                        case GalteDexEnums.Values.SleepModeStatus: return "SleepModeStatus";
                        case GalteDexEnums.Values.TenderName: return "TenderName";
                        case GalteDexEnums.Values.TerminalId: return "TerminalId";
                        case GalteDexEnums.Values.TerminalIp: return "TerminalIp";
                        case GalteDexEnums.Values.TerminalIpDns: return "TerminalIpDns";
                        case GalteDexEnums.Values.TerminalIpGw: return "TerminalIpGw";
                        case GalteDexEnums.Values.TerminalIpMask: return "TerminalIpMask";
                        case GalteDexEnums.Values.TimeStamp: return "TimeStamp";
                        case GalteDexEnums.Values.Total: return "Total";
                        case GalteDexEnums.Values.TrackNum: return "TrackNum";
                        case GalteDexEnums.Values.TransactionData: return "TransactionData";
                        case GalteDexEnums.Values.TransactionInformation: return "TransactionInformation";
                        case GalteDexEnums.Values.TransactionStatus: return "TransactionStatus";
                        case GalteDexEnums.Values.TransactionType: return "TransactionType";
                        case GalteDexEnums.Values.TransRef: return "TransRef";
                        case GalteDexEnums.Values.TransSeq: return "TransSeq";
                        case GalteDexEnums.Values.TrxDetail: return "TrxDetail";
                        case GalteDexEnums.Values.TrxOriginalDate: return "TrxOriginalDate";
                        case GalteDexEnums.Values.UpdateStatus: return "UpdateStatus";
                        case GalteDexEnums.Values.UsrId: return "UsrId";
                        // PartialApprovalAllowed, IntegratorId and IntegratorSolution are ordinary
                        // entries, matched only by exact value like every other case. Their name,
                        // in GetEnum, is decoded only by the identical, case-sensitive spelling.
                        case GalteDexEnums.Values.PartialApprovalAllowed: return "PartialApprovalAllowed";
                        case GalteDexEnums.Values.IntegratorId: return "IntegratorId";
                        case GalteDexEnums.Values.IntegratorSolution: return "IntegratorSolution";
                        case GalteDexEnums.Values.Acc: return "Acc";
                        case GalteDexEnums.Values.AccountNumber: return "AccountNumber";
                        case GalteDexEnums.Values.AmountOther: return "AmountOther";
                        case GalteDexEnums.Values.AmountSaldo: return "AmountSaldo";
                        case GalteDexEnums.Values.AppExpirationDate: return "AppExpirationDate";
                        case GalteDexEnums.Values.AppPan: return "AppPan";
                        case GalteDexEnums.Values.BackgroundColor: return "BackgroundColor";
                        case GalteDexEnums.Values.BackgroundData: return "BackgroundData";
                        case GalteDexEnums.Values.BankingTransactionData: return "BankingTransactionData";
                        case GalteDexEnums.Values.BankingTransactionInformation: return "BankingTransactionInformation";
                        case GalteDexEnums.Values.BrandBar: return "BrandBar";
                        case GalteDexEnums.Values.BrandMode: return "BrandMode";
                        case GalteDexEnums.Values.CardholderName: return "CardholderName";
                        case GalteDexEnums.Values.CardId: return "CardId";
                        case GalteDexEnums.Values.CardNumberPrintableCardholder: return "CardNumberPrintableCardholder";
                        case GalteDexEnums.Values.ClientIdentifier: return "ClientIdentifier";
                        case GalteDexEnums.Values.Cvc2: return "Cvc2";
                        case GalteDexEnums.Values.Icon: return "Icon";
                        case GalteDexEnums.Values.IconType: return "IconType";
                        case GalteDexEnums.Values.IconPriority: return "IconPriority";
                        case GalteDexEnums.Values.ImageFileFormat: return "ImageFileFormat";
                        case GalteDexEnums.Values.ImageHeight: return "ImageHeight";
                        case GalteDexEnums.Values.ImageWidth: return "ImageWidth";
                        case GalteDexEnums.Values.InputValue: return "InputValue";
                        case GalteDexEnums.Values.LastInitDate: return "LastInitDate";
                        case GalteDexEnums.Values.LastCleaningDate: return "LastCleaningDate";
                        case GalteDexEnums.Values.LogOptions: return "LogOptions";
                        case GalteDexEnums.Values.LogType: return "LogType";
                        case GalteDexEnums.Values.MultiCurrencyFlag: return "MultiCurrencyFlag";
                        case GalteDexEnums.Values.PersonOid: return "PersonOid";
                        case GalteDexEnums.Values.PlaceholderItemList: return "PlaceholderItemList";
                        case GalteDexEnums.Values.PlaceholderItem: return "PlaceholderItem";
                        case GalteDexEnums.Values.PlaceholderNumber: return "PlaceholderNumber";
                        case GalteDexEnums.Values.Reason: return "Reason";
                        case GalteDexEnums.Values.ResourceData: return "ResourceData";
                        case GalteDexEnums.Values.ResourceId: return "ResourceId";
                        case GalteDexEnums.Values.ResourceInformation: return "ResourceInformation";
                        case GalteDexEnums.Values.ScreenshotInformation: return "ScreenshotInformation";
                        case GalteDexEnums.Values.ScreenshotOptions: return "ScreenshotOptions";
                        case GalteDexEnums.Values.SigCapIndicator: return "SigCapIndicator";
                        case GalteDexEnums.Values.SignatureCapture: return "SignatureCapture";
                        case GalteDexEnums.Values.SignatureColor: return "SignatureColor";
                        case GalteDexEnums.Values.SignatureData: return "SignatureData";
                        case GalteDexEnums.Values.SignatureInformation: return "SignatureInformation";
                        case GalteDexEnums.Values.Theme: return "Theme";
                        case GalteDexEnums.Values.Timeout: return "Timeout";
                        case GalteDexEnums.Values.WatermarkColor: return "WatermarkColor";
                        case GalteDexEnums.Values.WatermarkItemList: return "WatermarkItemList";
                        case GalteDexEnums.Values.WatermarkItem: return "WatermarkItem";
                        case GalteDexEnums.Values.InitTransactionInformation: return "InitTransactionInformation";
                        case GalteDexEnums.Values.ManualCardData: return "ManualCardData";
                        // BalanceInquiryData is the last Values entry. Any Values member declared
                        // but not listed before this closing brace would translate to the empty
                        // string.
                        case GalteDexEnums.Values.BalanceInquiryData: return "BalanceInquiryData";
                    }
                    // Reached when e matches none of the Values cases. The break leaves the outer
                    // switch, and the method returns the empty string at the end, the same result
                    // an unknown enumeration gets from the default branch.
                    break;
                // FunctionGroup lists six groups. Its names are the ones GetEnum decodes under
                // EnumType.FunctionGroup, and each decoded group can be passed to GetFunction to
                // get the EnumType that names the individual function.
                case GalteDexEnums.EnumType.FunctionGroup:
                    // Only the six listed members produce text. Any other integer cast to
                    // FunctionGroup yields the empty string, even though GetFunction would map
                    // that same number to EnumType.Unknown rather than fail.
                    switch ((GalteDexEnums.FunctionGroup) e)
                    {
                        case GalteDexEnums.FunctionGroup.Admin: return "Admin";
                        case GalteDexEnums.FunctionGroup.Status: return "Status";
                        case GalteDexEnums.FunctionGroup.FinTransaction: return "FinTransaction";
                        case GalteDexEnums.FunctionGroup.NonFinTransaction: return "NonFinTransaction";
                        case GalteDexEnums.FunctionGroup.Remote: return "Remote";
                        case GalteDexEnums.FunctionGroup.Dialog: return "Dialog";
                    }
                    break;
                // AdminFunctions, with 16 members, is the largest function group, and GetFunction
                // maps FunctionGroup.Admin here. The text "Balance" also names a CounterType
                // member. Each name is only meaningful under the et it came from, and the integers
                // of the two enumerations are not interchangeable.
                case GalteDexEnums.EnumType.AdminFunctions:
                    // Example: GetString(EnumType.AdminFunctions, (int)AdminFunctions.Reboot)
                    // returns "Reboot". Any integer that is not one of the 16 members, such as a
                    // Status function number passed with the wrong et, gives the empty string.
                    switch ((GalteDexEnums.AdminFunctions) e)
                    {
                        case GalteDexEnums.AdminFunctions.Login: return "Login";
                        case GalteDexEnums.AdminFunctions.Logout: return "Logout";
                        case GalteDexEnums.AdminFunctions.Reconfig: return "Reconfig";
                        case GalteDexEnums.AdminFunctions.Reboot: return "Reboot";
                        case GalteDexEnums.AdminFunctions.SoftwareUpdate: return "SoftwareUpdate";
                        case GalteDexEnums.AdminFunctions.Activate: return "Activate";
                        case GalteDexEnums.AdminFunctions.Deactivate: return "Deactivate";
                        case GalteDexEnums.AdminFunctions.CounterRequest: return "CounterRequest";
                        case GalteDexEnums.AdminFunctions.Reconciliation: return "Reconciliation";
                        case GalteDexEnums.AdminFunctions.Balance: return "Balance";
                        case GalteDexEnums.AdminFunctions.OpenDialogMode: return "OpenDialogMode";
                        case GalteDexEnums.AdminFunctions.CloseDialogMode: return "CloseDialogMode";
                        case GalteDexEnums.AdminFunctions.TransmitLog: return "TransmitLog";
                        case GalteDexEnums.AdminFunctions.StartReaderCleaning: return "StartReaderCleaning";
                        case GalteDexEnums.AdminFunctions.DccRates: return "DccRates";
                        case GalteDexEnums.AdminFunctions.ChangeSettings: return "ChangeSettings";
                    }
                    break;
                // Six status functions, reached through GetFunction for FunctionGroup.Status.
                // "SignatureCapture" and similar names are not here; they belong to other groups,
                // and a name from one group never decodes under another.
                case GalteDexEnums.EnumType.StatusFunctions:
                    switch ((GalteDexEnums.StatusFunctions) e)
                    {
                        case GalteDexEnums.StatusFunctions.FeatureRequest: return "FeatureRequest";
                        case GalteDexEnums.StatusFunctions.KeepAlive: return "KeepAlive";
                        case GalteDexEnums.StatusFunctions.TerminalStatus: return "TerminalStatus";
                        case GalteDexEnums.StatusFunctions.SystemInformation: return "SystemInformation";
                        case GalteDexEnums.StatusFunctions.ApplicationInformation: return "ApplicationInformation";
                        case GalteDexEnums.StatusFunctions.HardwareInformation: return "HardwareInformation";
                    }
                    break;
                // Eleven financial functions, reached through GetFunction for
                // FunctionGroup.FinTransaction. Purchase, Credit, Reversal and CashAdvance
                // reappear under TransactionType with the same spelling. The two are separate
                // enumerations, so a number from one must not be decoded with the other's et.
                case GalteDexEnums.EnumType.FinTransactionFunctions:
                    switch ((GalteDexEnums.FinTransactionFunctions) e)
                    {
                        case GalteDexEnums.FinTransactionFunctions.Purchase: return "Purchase";
                        case GalteDexEnums.FinTransactionFunctions.Credit: return "Credit";
                        case GalteDexEnums.FinTransactionFunctions.Reversal: return "Reversal";
                        case GalteDexEnums.FinTransactionFunctions.PreAuthorization: return "PreAuthorization";
                        case GalteDexEnums.FinTransactionFunctions.CashAdvance: return "CashAdvance";
                        case GalteDexEnums.FinTransactionFunctions.Commit: return "Commit";
                        case GalteDexEnums.FinTransactionFunctions.Rollback: return "Rollback";
                        case GalteDexEnums.FinTransactionFunctions.Giro: return "Giro";
                        case GalteDexEnums.FinTransactionFunctions.Combined: return "Combined";
                        case GalteDexEnums.FinTransactionFunctions.AuthorizeCredit: return "AuthorizeCredit";
                        case GalteDexEnums.FinTransactionFunctions.AuthorizeDeposit: return "AuthorizeDeposit";
                    }
                    break;
                // Four non-financial functions, reached through GetFunction for
                // FunctionGroup.NonFinTransaction. "BalanceInquiry" here is a function name,
                // separate from the Values element BalanceInquiryData.
                case GalteDexEnums.EnumType.NonFinTransactionFunctions:
                    switch ((GalteDexEnums.NonFinTransactionFunctions) e)
                    {
                        case GalteDexEnums.NonFinTransactionFunctions.Cancel: return "Cancel";
                        case GalteDexEnums.NonFinTransactionFunctions.BalanceInquiry: return "BalanceInquiry";
                        case GalteDexEnums.NonFinTransactionFunctions.ClientIdentification: return "ClientIdentification";
                        case GalteDexEnums.NonFinTransactionFunctions.InitTransaction: return "InitTransaction";
                    }
                    break;
                // Holds a single member, Screenshot. Every other integer under this et yields the
                // empty string. GetFunction maps FunctionGroup.Remote here.
                case GalteDexEnums.EnumType.RemoteFunctions:
                    switch ((GalteDexEnums.RemoteFunctions) e)
                    {
                        case GalteDexEnums.RemoteFunctions.Screenshot: return "Screenshot";
                    }
                    break;
                // Two dialog functions, reached through GetFunction for FunctionGroup.Dialog. The
                // text "Dialog" itself also names a FunctionGroup member and a ManagementStatus
                // member, but those are other lookups.
                case GalteDexEnums.EnumType.DialogFunctions:
                    switch ((GalteDexEnums.DialogFunctions) e)
                    {
                        case GalteDexEnums.DialogFunctions.ShowSignatureCapture: return "ShowSignatureCapture";
                        case GalteDexEnums.DialogFunctions.ShowDialog: return "ShowDialog";
                    }
                    break;
                // Reached by GetValueEnum for Values.CounterType, which GetValueType types as
                // Enumeration. "Balance" here is a counter kind and is distinct from the
                // AdminFunctions member of the same spelling.
                case GalteDexEnums.EnumType.CounterType:
                    switch ((GalteDexEnums.CounterType) e)
                    {
                        case GalteDexEnums.CounterType.Shift: return "Shift";
                        case GalteDexEnums.CounterType.Balance: return "Balance";
                    }
                    break;
                // GetValueEnum maps the singular Values.Recipient to this plural EnumType. Both
                // has its own case and its own name. An integer equal to no listed member,
                // whatever its bits, gives the empty string.
                case GalteDexEnums.EnumType.Recipients:
                    switch ((GalteDexEnums.Recipients) e)
                    {
                        case GalteDexEnums.Recipients.Merchant: return "Merchant";
                        case GalteDexEnums.Recipients.Cardholder: return "Cardholder";
                        case GalteDexEnums.Recipients.Both: return "Both";
                    }
                    break;
                // Three print formats, reached by GetValueEnum for Values.PrintFormat. NoPrint is
                // a member like the others, so it has a name and does not return the empty string.
                case GalteDexEnums.EnumType.PrintFormat:
                    switch ((GalteDexEnums.PrintFormat) e)
                    {
                        case GalteDexEnums.PrintFormat.NoPrint: return "NoPrint";
                        case GalteDexEnums.PrintFormat.Normal: return "Normal";
                        case GalteDexEnums.PrintFormat.OnDevice: return "OnDevice";
                    }
                    break;
                // No Values member leads here through GetValueEnum, because GetValueType types
                // Values.PrintFlags as Integer. This group is used only when a caller passes
                // EnumType.PrintFlags directly. An e equal to one listed member gives its name;
                // any other integer gives the empty string.
                case GalteDexEnums.EnumType.PrintFlags:
                    switch ((GalteDexEnums.PrintFlags) e)
                    {
                        case GalteDexEnums.PrintFlags.SuppressHeader: return "SuppressHeader";
                        case GalteDexEnums.PrintFlags.SuppressSignature: return "SuppressSignature";
                        case GalteDexEnums.PrintFlags.SuppressEcrInfo: return "SuppressEcrInfo";
                        case GalteDexEnums.PrintFlags.SuppressEftInfo: return "SuppressEftInfo";
                    }
                    break;
                // CommitTimeout is both an OptionType member and a Values member, the latter typed
                // Integer. GetString returns the same text for both, and et alone decides which
                // enumeration the number is read as.
                case GalteDexEnums.EnumType.OptionType:
                    switch ((GalteDexEnums.OptionType) e)
                    {
                        case GalteDexEnums.OptionType.AutoCommit: return "AutoCommit";
                        case GalteDexEnums.OptionType.ProtocolLevel: return "ProtocolLevel";
                        case GalteDexEnums.OptionType.CommitTimeout: return "CommitTimeout";
                        case GalteDexEnums.OptionType.Proceed: return "Proceed";
                        case GalteDexEnums.OptionType.ProceedTimeout: return "ProceedTimeout";
                        case GalteDexEnums.OptionType.Guides: return "Guides";
                    }
                    break;
                // Three connection states, reached by GetValueEnum for Values.ConnectionStatus. An
                // e outside these three gives the empty string, not a default state.
                case GalteDexEnums.EnumType.ConnectionStatus:
                    switch ((GalteDexEnums.ConnectionStatus) e)
                    {
                        case GalteDexEnums.ConnectionStatus.Disconnected: return "Disconnected";
                        case GalteDexEnums.ConnectionStatus.LoggedOut: return "LoggedOut";
                        case GalteDexEnums.ConnectionStatus.LoggedIn: return "LoggedIn";
                    }
                    break;
                // "Open" also names a ReconciliationState member and "Dialog" a FunctionGroup
                // member. Here they are ManagementStatus values, reached by GetValueEnum for
                // Values.ManagementStatus.
                case GalteDexEnums.EnumType.ManagementStatus:
                    switch ((GalteDexEnums.ManagementStatus) e)
                    {
                        case GalteDexEnums.ManagementStatus.Closed: return "Closed";
                        case GalteDexEnums.ManagementStatus.Open: return "Open";
                        case GalteDexEnums.ManagementStatus.Dialog: return "Dialog";
                    }
                    break;
                // Eight card reader states, reached by GetValueEnum for Values.CardReaderStatus.
                // Each one is matched by exact value only.
                case GalteDexEnums.EnumType.CardReaderStatus:
                    switch ((GalteDexEnums.CardReaderStatus) e)
                    {
                        case GalteDexEnums.CardReaderStatus.CardReaderClosed: return "CardReaderClosed";
                        case GalteDexEnums.CardReaderStatus.CardReaderEmpty: return "CardReaderEmpty";
                        case GalteDexEnums.CardReaderStatus.CardInserted: return "CardInserted";
                        case GalteDexEnums.CardReaderStatus.CardEjected: return "CardEjected";
                        case GalteDexEnums.CardReaderStatus.CardSwiped: return "CardSwiped";
                        case GalteDexEnums.CardReaderStatus.CardManuallyEntered: return "CardManuallyEntered";
                        case GalteDexEnums.CardReaderStatus.CardPresented: return "CardPresented";
                        case GalteDexEnums.CardReaderStatus.CardNotRemoved: return "CardNotRemoved";
                    }
                    break;
                // Eleven transaction states, reached by GetValueEnum for Values.TransactionStatus.
                // "SignatureCapture" also names a Values element, typed Container there, so the
                // same text decodes to different enumerations depending on et.
                case GalteDexEnums.EnumType.TransactionStatus:
                    switch ((GalteDexEnums.TransactionStatus) e)
                    {
                        case GalteDexEnums.TransactionStatus.Idle: return "Idle";
                        case GalteDexEnums.TransactionStatus.ReadingCard: return "ReadingCard";
                        case GalteDexEnums.TransactionStatus.ApplicationSelection: return "ApplicationSelection";
                        case GalteDexEnums.TransactionStatus.PinEntry: return "PinEntry";
                        case GalteDexEnums.TransactionStatus.Processing: return "Processing";
                        case GalteDexEnums.TransactionStatus.WaitForProceed: return "WaitForProceed";
                        case GalteDexEnums.TransactionStatus.SignatureCapture: return "SignatureCapture";
                        case GalteDexEnums.TransactionStatus.WaitForCommit: return "WaitForCommit";
                        case GalteDexEnums.TransactionStatus.EnterTip: return "EnterTip";
                        case GalteDexEnums.TransactionStatus.ApplicationSelected: return "ApplicationSelected";
                        case GalteDexEnums.TransactionStatus.WaitForCard: return "WaitForCard";
                    }
                    break;
                // Four transaction types, reached by GetValueEnum for Values.TransactionType.
                // These names overlap FinTransactionFunctions, but that enumeration is separate.
                case GalteDexEnums.EnumType.TransactionType:
                    switch ((GalteDexEnums.TransactionType) e)
                    {
                        case GalteDexEnums.TransactionType.Purchase: return "Purchase";
                        case GalteDexEnums.TransactionType.Credit: return "Credit";
                        case GalteDexEnums.TransactionType.Reversal: return "Reversal";
                        case GalteDexEnums.TransactionType.CashAdvance: return "CashAdvance";
                    }
                    break;
                // No Values member leads here through GetValueEnum, so callers pass this et
                // directly. Its member is spelled Close, while ManagementStatus uses Closed. The
                // texts differ, and GetEnum needs the exact spelling of the group it is given.
                case GalteDexEnums.EnumType.ReconciliationState:
                    switch ((GalteDexEnums.ReconciliationState) e)
                    {
                        case GalteDexEnums.ReconciliationState.Open: return "Open";
                        case GalteDexEnums.ReconciliationState.Close: return "Close";
                    }
                    break;
                // Like ReconciliationState, ShiftState is not reached through GetValueEnum and has
                // only two members. An integer matching neither gives the empty string.
                case GalteDexEnums.EnumType.ShiftState:
                    switch ((GalteDexEnums.ShiftState) e)
                    {
                        case GalteDexEnums.ShiftState.Activated: return "Activated";
                        case GalteDexEnums.ShiftState.Deactivated: return "Deactivated";
                    }
                    break;
                // GetValueEnum maps Values.Cvm, singular, to this plural EnumType. The name
                // "Signature" also appears under MerchantAction and is unrelated to the member
                // here.
                case GalteDexEnums.EnumType.Cvms:
                    switch ((GalteDexEnums.Cvms) e)
                    {
                        case GalteDexEnums.Cvms.Pin: return "Pin";
                        case GalteDexEnums.Cvms.PinSignature: return "PinSignature";
                        case GalteDexEnums.Cvms.Signature: return "Signature";
                        case GalteDexEnums.Cvms.NoCvm: return "NoCvm";
                    }
                    break;
                // No members are translated for Disclaimers: the break leads straight to the empty
                // string for every e. GetEnum has no case for this et, so its default branch
                // answers 0 rather than -1.
                case GalteDexEnums.EnumType.Disclaimers:
                    break;
                // The three member names are lower case and are returned exactly so. GetEnum
                // matches case-sensitively, so only this same lower-case text decodes back.
                // GetValueEnum maps Values.PaymentProtocol, singular, here.
                case GalteDexEnums.EnumType.PaymentProtocols:
                    switch ((GalteDexEnums.PaymentProtocols) e)
                    {
                        case GalteDexEnums.PaymentProtocols.ep2: return "ep2";
                        case GalteDexEnums.PaymentProtocols.ev: return "ev";
                        case GalteDexEnums.PaymentProtocols.vm: return "vm";
                    }
                    break;
                // Message kinds share their spelling with three Values members, Request, Response
                // and Notification. This block answers only when et is MessageType.
                case GalteDexEnums.EnumType.MessageType:
                    switch ((GalteDexEnums.MessageType) e)
                    {
                        case GalteDexEnums.MessageType.Request: return "Request";
                        case GalteDexEnums.MessageType.Response: return "Response";
                        case GalteDexEnums.MessageType.Notification: return "Notification";
                    }
                    break;
                // Names the kinds that GetValueType returns. Its Unknown member has no case, so
                // GetString(EnumType.valueType, (int)valueType.Unknown) gives the empty string.
                // Float has a name here although GetValueType never returns it.
                case GalteDexEnums.EnumType.valueType:
                    switch ((GalteDexEnums.valueType) e)
                    {
                        case GalteDexEnums.valueType.Integer: return "Integer";
                        case GalteDexEnums.valueType.Strings: return "Strings";
                        case GalteDexEnums.valueType.Enumeration: return "Enumeration";
                        case GalteDexEnums.valueType.Float: return "Float";
                        case GalteDexEnums.valueType.Container: return "Container";
                    }
                    break;
                // Three brand modes, reached by GetValueEnum for Values.BrandMode. Off is a real
                // member with a name, so it does not produce the empty string.
                case GalteDexEnums.EnumType.BrandMode:
                    switch ((GalteDexEnums.BrandMode) e)
                    {
                        case GalteDexEnums.BrandMode.Off: return "Off";
                        case GalteDexEnums.BrandMode.All: return "All";
                        case GalteDexEnums.BrandMode.Selected: return "Selected";
                    }
                    break;
                // Seven icon types, reached by GetValueEnum for Values.IconType. The member
                // "others" is lower case. "PinPad" also names a HardwareType member, which is a
                // different enumeration.
                case GalteDexEnums.EnumType.IconType:
                    switch ((GalteDexEnums.IconType) e)
                    {
                        case GalteDexEnums.IconType.OK: return "OK";
                        case GalteDexEnums.IconType.InsertCard: return "InsertCard";
                        case GalteDexEnums.IconType.Mobilephone: return "Mobilephone";
                        case GalteDexEnums.IconType.PleaseWait: return "PleaseWait";
                        case GalteDexEnums.IconType.PinPad: return "PinPad";
                        case GalteDexEnums.IconType.RemoveCard: return "RemoveCard";
                        case GalteDexEnums.IconType.others: return "others";
                    }
                    break;
                // Two priorities, reached by GetValueEnum for Values.IconPriority. Every other
                // integer gives the empty string.
                case GalteDexEnums.EnumType.IconPriority:
                    switch ((GalteDexEnums.IconPriority) e)
                    {
                        case GalteDexEnums.IconPriority.Primary: return "Primary";
                        case GalteDexEnums.IconPriority.Secondary: return "Secondary";
                    }
                    break;
                // Two log types, reached by GetValueEnum for Values.LogType. The lower-case
                // "others" text is shared with IconType, Theme and MerchantAction, each in its own
                // enumeration.
                case GalteDexEnums.EnumType.LogType:
                    switch ((GalteDexEnums.LogType) e)
                    {
                        case GalteDexEnums.LogType.Teld: return "Teld";
                        case GalteDexEnums.LogType.others: return "others";
                    }
                    break;
                // Six reasons, reached by GetValueEnum for Values.Reason. "Timeout" also names a
                // Values element typed Integer, so the same text maps to different enumerations
                // under different et.
                case GalteDexEnums.EnumType.Reason:
                    switch ((GalteDexEnums.Reason)e)
                    {
                        case GalteDexEnums.Reason.Ok: return "Ok";
                        case GalteDexEnums.Reason.Corr: return "Corr";
                        case GalteDexEnums.Reason.Stop: return "Stop";
                        case GalteDexEnums.Reason.CardReader: return "CardReader";
                        case GalteDexEnums.Reason.AutoConfirm: return "AutoConfirm";
                        case GalteDexEnums.Reason.Timeout: return "Timeout";
                    }
                    break;
                // Three themes, one of them the lower-case "others", reached by GetValueEnum for
                // Values.Theme.
                case GalteDexEnums.EnumType.Theme:
                    switch ((GalteDexEnums.Theme)e)
                    {
                        case GalteDexEnums.Theme.Six: return "Six";
                        case GalteDexEnums.Theme.SwissPost: return "SwissPost";
                        case GalteDexEnums.Theme.others: return "others";
                    }
                    break;
                // Three currency kinds, reached by GetValueEnum for Values.CurrencyType. "Dcc"
                // here is a CurrencyType member and is separate from the Dcc-prefixed Values
                // elements such as DccFlag.
                case GalteDexEnums.EnumType.CurrencyType:
                    switch((GalteDexEnums.CurrencyType)e)
                    {
                        case GalteDexEnums.CurrencyType.Local: return "Local";
                        case GalteDexEnums.CurrencyType.Foreign: return "Foreign";
                        case GalteDexEnums.CurrencyType.Dcc: return "Dcc";
                    }
                    break;
                // Three ECR info kinds, reached by GetValueEnum for Values.EcrInfoType. The other
                // EcrInfo-prefixed Values elements are typed Strings or Container and never lead
                // here.
                case GalteDexEnums.EnumType.EcrInfoType:
                    switch((GalteDexEnums.EcrInfoType)e)
                    {
                        case GalteDexEnums.EcrInfoType.Os: return "Os";
                        case GalteDexEnums.EcrInfoType.EcrApplication: return "EcrApplication";
                        case GalteDexEnums.EcrInfoType.EftModule: return "EftModule";
                    }
                    break;
                // Six hardware kinds, reached by GetValueEnum for Values.HardwareType.
                // Values.Hardware and Values.HardwareList are containers and do not map to this
                // EnumType.
                case GalteDexEnums.EnumType.HardwareType:
                    switch ((GalteDexEnums.HardwareType) e)
                    {
                        case GalteDexEnums.HardwareType.Terminal: return "Terminal";
                        case GalteDexEnums.HardwareType.EftApplication: return "EftApplication";
                        case GalteDexEnums.HardwareType.PinPad: return "PinPad";
                        case GalteDexEnums.HardwareType.ContactReader: return "ContactReader";
                        case GalteDexEnums.HardwareType.ContactlessReader: return "ContactlessReader";
                        case GalteDexEnums.HardwareType.MagStripeReader: return "MagStripeReader";
                    }
                    break;
                // Three merchant actions, reached by GetValueEnum for Values.MerchantAction.
                // "None" is a listed member, so it returns "None" and not the empty string.
                case GalteDexEnums.EnumType.MerchantAction:
                    switch((GalteDexEnums.MerchantAction)e)
                    {
                        case GalteDexEnums.MerchantAction.Signature: return "Signature";
                        case GalteDexEnums.MerchantAction.None: return "None";
                        case GalteDexEnums.MerchantAction.others: return "others";
                    }
                    break;
                // As with Disclaimers, nothing is translated here. GetValueType types
                // Values.MerchantOptionType as Strings, and GetValueEnum has no entry for it. This
                // branch runs only for an explicit et, and GetEnum answers 0 for the same et.
                case GalteDexEnums.EnumType.MerchantOptionType:
                    break;
                // Three security states, reached by GetValueEnum for Values.SecurityStatus. Any
                // other integer gives the empty string, not one of these states.
                case GalteDexEnums.EnumType.SecurityStatus:
                    switch((GalteDexEnums.SecurityStatus)e)
                    {
                        case GalteDexEnums.SecurityStatus.Disabled: return "Disabled";
                        case GalteDexEnums.SecurityStatus.Active: return "Active";
                        case GalteDexEnums.SecurityStatus.Tampered: return "Tampered";
                    }
                    break;
                // Four setting kinds, reached by GetValueEnum for Values.SettingType.
                // Values.Setting and Values.SettingsList are containers and do not map here.
                case GalteDexEnums.EnumType.SettingType:
                    switch((GalteDexEnums.SettingType)e)
                    {
                        case GalteDexEnums.SettingType.DisplayBrightness: return "DisplayBrightness";
                        case GalteDexEnums.SettingType.DisplayContrast: return "DisplayContrast";
                        case GalteDexEnums.SettingType.KeypadTones: return "KeypadTones";
                        case GalteDexEnums.SettingType.AlertTones: return "AlertTones";
                    }
                    break;
                // Three update states, reached by GetValueEnum for Values.UpdateStatus.
                case GalteDexEnums.EnumType.UpdateStatus:
                    switch((GalteDexEnums.UpdateStatus)e)
                    {
                        case GalteDexEnums.UpdateStatus.UpToDate: return "UpToDate";
                        case GalteDexEnums.UpdateStatus.RunningNoReboot: return "RunningNoReboot";
                        case GalteDexEnums.UpdateStatus.RunningReboot: return "RunningReboot";
                    }
                    break;
                // Five sleep-mode states, reached by GetValueEnum for Values.SleepModeStatus. This
                // is the last group with members.
                case GalteDexEnums.EnumType.SleepModeStatus:
                    switch((GalteDexEnums.SleepModeStatus)e)
                    {
                        case GalteDexEnums.SleepModeStatus.NoChange: return "NoChange";
                        case GalteDexEnums.SleepModeStatus.EnteringSleep: return "EnteringSleep";
                        case GalteDexEnums.SleepModeStatus.WakingUp: return "WakingUp";
                        case GalteDexEnums.SleepModeStatus.Awake: return "Awake";
                        case GalteDexEnums.SleepModeStatus.Sleeping: return "Sleeping";
                    }
                    break;
                // Catches every EnumType with no case above, including EnumType.Unknown as
                // returned by GetFunction and GetValueEnum for unmapped input. Chaining those
                // calls into GetString therefore yields the empty string instead of an exception.
                default:
                    return "";
            }
            // Common exit for every group whose inner switch found no match and for the two groups
            // with no members. No listed member maps to the empty string, so a caller can test for
            // it to detect a value that could not be translated.
            return "";
        }

        /// <summary>
        /// returns the corresponding integer number of a string
        /// </summary>
        /// <param name="et">the number type of the string</param>
        /// <param name="s">the translation string</param>
        /// <returns>the corresponding integer value</returns>
        public static int GetEnum(GalteDexEnums.EnumType et, string s)
        {
            // Inverse of GetString. The outer switch again selects the enumeration by et, and the
            // inner switch compares s against each member name using C# string switch rules:
            // exact, ordinal, case-sensitive, with no trimming. A null s matches no case and does
            // not throw; it takes the same path as an unknown name. Example:
            // GetEnum(EnumType.Cvms, "NoCvm") returns (int)Cvms.NoCvm, while "nocvm" or "NoCvm "
            // returns -1.
            switch (et)
            {
                // Decodes element names into Values members. The result can be cast back to
                // GalteDexEnums.Values and passed to GetValueType and GetValueEnum to learn how
                // the element's content is encoded and, for enumerations, which et decodes it.
                case GalteDexEnums.EnumType.Values:
                    // Case labels must be unique within one switch, or the code would not compile.
                    // Each text therefore maps to a single member here, and the same text under
                    // another et is a separate lookup with its own result.
                    switch(s)
                    {
                        case "ContainerValue": return (int)GalteDexEnums.Values.ContainerValue;
                        case "ResultCode": return (int)GalteDexEnums.Values.ResultCode;
                        case "AcqId": return (int)GalteDexEnums.Values.AcqId;
                        case "ActSeqCounter": return (int)GalteDexEnums.Values.ActSeqCounter;
                        case "Aid": return (int)GalteDexEnums.Values.Aid;
                        case "Amount": return (int)GalteDexEnums.Values.Amount;
                        case "AmountDue": return (int)GalteDexEnums.Values.AmountDue;
                        case "AmountDcc": return (int)GalteDexEnums.Values.AmountDcc;
                        case "AmountTip": return (int)GalteDexEnums.Values.AmountTip;
                        case "AmountSum": return (int)GalteDexEnums.Values.AmountSum;
                        case "AmountSumForeign": return (int)GalteDexEnums.Values.AmountSumForeign;
                        case "Application": return (int)GalteDexEnums.Values.Application;
                        case "ApplicationLabel": return (int)GalteDexEnums.Values.ApplicationLabel;
                        case "AuthCode": return (int)GalteDexEnums.Values.AuthCode;
                        case "Brand": return (int)GalteDexEnums.Values.Brand;
                        case "BrandList": return (int)GalteDexEnums.Values.BrandList;
                        case "BrandName": return (int)GalteDexEnums.Values.BrandName;
                        case "CardData": return (int)GalteDexEnums.Values.CardData;
                        case "CardExpiryDate": return (int)GalteDexEnums.Values.CardExpiryDate;
                        case "CardNumber": return (int)GalteDexEnums.Values.CardNumber;
                        case "CardNumberPrintable": return (int)GalteDexEnums.Values.CardNumberPrintable;
                        case "CardNumberPrintableCh": return (int)GalteDexEnums.Values.CardNumberPrintableCh;
                        case "CardNumberEnc": return (int)GalteDexEnums.Values.CardNumberEnc;
                        case "CardNumberEncKeyIndex": return (int)GalteDexEnums.Values.CardNumberEncKeyIndex;
                        case "CardReaderStatus": return (int)GalteDexEnums.Values.CardReaderStatus;
                        case "CardTrackData": return (int)GalteDexEnums.Values.CardTrackData;
                        case "CommitTimeout": return (int)GalteDexEnums.Values.CommitTimeout;
                        case "ConfigData": return (int)GalteDexEnums.Values.ConfigData;
                        case "ConnectionStatus": return (int)GalteDexEnums.Values.ConnectionStatus;
                        case "Count": return (int)GalteDexEnums.Values.Count;
                        case "CountDcc": return (int)GalteDexEnums.Values.CountDcc;
                        case "Counter": return (int)GalteDexEnums.Values.Counter;
                        case "Counters": return (int)GalteDexEnums.Values.Counters;
                        case "CounterType": return (int)GalteDexEnums.Values.CounterType;
                        case "CountForeign": return (int)GalteDexEnums.Values.CountForeign;
                        case "Currency": return (int)GalteDexEnums.Values.Currency;
                        case "CurrencyItem": return (int)GalteDexEnums.Values.CurrencyItem;
                        case "CurrencyForeign": return (int)GalteDexEnums.Values.CurrencyForeign;
                        case "CurrencyList": return (int)GalteDexEnums.Values.CurrencyList;
                        case "CurrencyType": return (int)GalteDexEnums.Values.CurrencyType;
                        case "Cvm": return (int)GalteDexEnums.Values.Cvm;
                        case "DccAllowed": return (int)GalteDexEnums.Values.DccAllowed;
                        case "DccAvailable": return (int)GalteDexEnums.Values.DccAvailable;
                        case "DccDisclaimer": return (int)GalteDexEnums.Values.DccDisclaimer;
                        case "DccFlag": return (int)GalteDexEnums.Values.DccFlag;
                        case "Disclaimer": return (int)GalteDexEnums.Values.Disclaimer;
                        case "DisplayContent": return (int)GalteDexEnums.Values.DisplayContent;
                        case "DisplayLine": return (int)GalteDexEnums.Values.DisplayLine;
                        case "EcrData": return (int)GalteDexEnums.Values.EcrData;
                        case "EcrInfo": return (int)GalteDexEnums.Values.EcrInfo;
                        case "EcrInfoArchitecture": return (int)GalteDexEnums.Values.EcrInfoArchitecture;
                        case "EcrInfoManufacturerName": return (int)GalteDexEnums.Values.EcrInfoManufacturerName;
                        case "EcrInfoName": return (int)GalteDexEnums.Values.EcrInfoName;
                        case "EcrInfoSerialNumber": return (int)GalteDexEnums.Values.EcrInfoSerialNumber;
                        case "EcrInfoType": return (int)GalteDexEnums.Values.EcrInfoType;
                        case "EcrInfoVers": return (int)GalteDexEnums.Values.EcrInfoVers;
                        case "EcrSeqCounter": return (int)GalteDexEnums.Values.EcrSeqCounter;
                        case "ErrorCode": return (int)GalteDexEnums.Values.ErrorCode;
                        case "ErrorMessage": return (int)GalteDexEnums.Values.ErrorMessage;
                        case "ErrorSource": return (int)GalteDexEnums.Values.ErrorSource;
                        case "Exponent": return (int)GalteDexEnums.Values.Exponent;
                        case "ExponentForeign": return (int)GalteDexEnums.Values.ExponentForeign;
                        case "Feature": return (int)GalteDexEnums.Values.Feature;
                        case "Features": return (int)GalteDexEnums.Values.Features;
                        case "FeatureType": return (int)GalteDexEnums.Values.FeatureType;
                        case "FirmwareVersion": return (int)GalteDexEnums.Values.FirmwareVersion;
                        case "Function": return (int)GalteDexEnums.Values.Function;
                        case "FunctionGroup": return (int)GalteDexEnums.Values.FunctionGroup;
                        case "HardwareList": return (int)GalteDexEnums.Values.HardwareList;
                        case "Hardware": return (int)GalteDexEnums.Values.Hardware;
                        case "HardwareType": return (int)GalteDexEnums.Values.HardwareType;
                        case "KernelType": return (int)GalteDexEnums.Values.KernelType;
                        case "KernelVersion": return (int)GalteDexEnums.Values.KernelVersion;
                        case "KernelVersionList": return (int)GalteDexEnums.Values.KernelVersionList;
                        case "Language": return (int)GalteDexEnums.Values.Language;
                        case "LineNum": return (int)GalteDexEnums.Values.LineNum;
                        case "LoyaltyId": return (int)GalteDexEnums.Values.LoyaltyId;
                        case "LoyaltyInformationList": return (int)GalteDexEnums.Values.LoyaltyInformationList;
                        case "LoyaltyInformation": return (int)GalteDexEnums.Values.LoyaltyInformation;
                        case "LoyaltyInfoType": return (int)GalteDexEnums.Values.LoyaltyInfoType;
                        case "ManagementStatus": return (int)GalteDexEnums.Values.ManagementStatus;
                        case "ManufacturerFlags": return (int)GalteDexEnums.Values.ManufacturerFlags;
                        case "Markup": return (int)GalteDexEnums.Values.Markup;
                        case "MarkupExponent": return (int)GalteDexEnums.Values.MarkupExponent;
                        case "MerchantAction": return (int)GalteDexEnums.Values.MerchantAction;
                        case "MerchantOptionType": return (int)GalteDexEnums.Values.MerchantOptionType;
                        case "MerchantOption": return (int)GalteDexEnums.Values.MerchantOption;
                        case "MerchantOptionList": return (int)GalteDexEnums.Values.MerchantOptionList;
                        case "NativeError": return (int)GalteDexEnums.Values.NativeError;
                        case "NetworkInformation": return (int)GalteDexEnums.Values.NetworkInformation;
                        // "Notification", "Request" and "Response" decode here to Values members.
                        // Under EnumType.MessageType the same text gives MessageType members, so
                        // the caller's et decides which integer comes back.
                        case "Notification": return (int)GalteDexEnums.Values.Notification;
                        case "OptionType": return (int)GalteDexEnums.Values.OptionType;
                        case "PaymentProtocol": return (int)GalteDexEnums.Values.PaymentProtocol;
                        case "PeriodSeqCounter": return (int)GalteDexEnums.Values.PeriodSeqCounter;
                        case "PosEntryMode": return (int)GalteDexEnums.Values.PosEntryMode;
                        case "PosId": return (int)GalteDexEnums.Values.PosId;
                        case "PpInfo": return (int)GalteDexEnums.Values.PpInfo;
                        case "PpEp2TransRefNum": return (int)GalteDexEnums.Values.PpEp2TransRefNum;
                        case "PpEp2TransSeqCounter": return (int)GalteDexEnums.Values.PpEp2TransSeqCounter;
                        case "PpEp2TransSeqCntOrig": return (int)GalteDexEnums.Values.PpEp2TransSeqCntOrig;
                        case "PpEp2AuthReslt": return (int)GalteDexEnums.Values.PpEp2AuthReslt;
                        case "PpEp2AuthRespC": return (int)GalteDexEnums.Values.PpEp2AuthRespC;
                        case "PrintData": return (int)GalteDexEnums.Values.PrintData;
                        case "PrintFlags": return (int)GalteDexEnums.Values.PrintFlags;
                        case "PrintFormat": return (int)GalteDexEnums.Values.PrintFormat;
                        case "PrintOptions": return (int)GalteDexEnums.Values.PrintOptions;
                        case "PrintOptionList": return (int)GalteDexEnums.Values.PrintOptionList;
                        case "PrintWidth": return (int)GalteDexEnums.Values.PrintWidth;
                        case "ProductionDate": return (int)GalteDexEnums.Values.ProductionDate;
                        case "ProtocolOption": return (int)GalteDexEnums.Values.ProtocolOption;
                        case "ProtocolOptionList": return (int)GalteDexEnums.Values.ProtocolOptionList;
                        case "ProductVersion": return (int)GalteDexEnums.Values.ProductVersion;
                        case "Rate": return (int)GalteDexEnums.Values.Rate;
                        case "RateExponent": return (int)GalteDexEnums.Values.RateExponent;
                        case "ReceiptHeader": return (int)GalteDexEnums.Values.ReceiptHeader;
                        case "Receipt": return (int)GalteDexEnums.Values.Receipt;
                        case "ReceiptInformation": return (int)GalteDexEnums.Values.ReceiptInformation;
                        case "Recipient": return (int)GalteDexEnums.Values.Recipient;
                        case "RemoteIp": return (int)GalteDexEnums.Values.RemoteIp;
                        case "Request": return (int)GalteDexEnums.Values.Request;
                        case "Response": return (int)GalteDexEnums.Values.Response;
                        case "SecurityStatus": return (int)GalteDexEnums.Values.SecurityStatus;
                        case "SequenceNumber": return (int)GalteDexEnums.Values.SequenceNumber;
                        case "SerialNumber": return (int)GalteDexEnums.Values.SerialNumber;
                        case "SettingsList": return (int)GalteDexEnums.Values.SettingsList;
                        case "Setting": return (int)GalteDexEnums.Values.Setting;
                        case "SettingType": return (int)GalteDexEnums.Values.SettingType;
                        case "SleepModeStatus": return (int)GalteDexEnums.Values.SleepModeStatus;
                        case "TenderName": return (int)GalteDexEnums.Values.TenderName;
                        case "TerminalId": return (int)GalteDexEnums.Values.TerminalId;
                        case "TerminalIp": return (int)GalteDexEnums.Values.TerminalIp;
                        case "TerminalIpDns": return (int)GalteDexEnums.Values.TerminalIpDns;
                        case "TerminalIpGw": return (int)GalteDexEnums.Values.TerminalIpGw;
                        case "TerminalIpMask": return (int)GalteDexEnums.Values.TerminalIpMask;
                        case "TimeStamp": return (int)GalteDexEnums.Values.TimeStamp;
                        case "Total": return (int)GalteDexEnums.Values.Total;
                        case "TrackNum": return (int)GalteDexEnums.Values.TrackNum;
                        case "TransactionData": return (int)GalteDexEnums.Values.TransactionData;
                        case "TransactionInformation": return (int)GalteDexEnums.Values.TransactionInformation;
                        case "TransactionStatus": return (int)GalteDexEnums.Values.TransactionStatus;
                        case "TransactionType": return (int)GalteDexEnums.Values.TransactionType;
                        case "TransRef": return (int)GalteDexEnums.Values.TransRef;
                        case "TransSeq": return (int)GalteDexEnums.Values.TransSeq;
                        case "TrxDetail": return (int)GalteDexEnums.Values.TrxDetail;
                        case "TrxOriginalDate": return (int)GalteDexEnums.Values.TrxOriginalDate;
                        case "UpdateStatus": return (int)GalteDexEnums.Values.UpdateStatus;
                        case "UsrId": return (int)GalteDexEnums.Values.UsrId;
                        case "PartialApprovalAllowed": return (int)GalteDexEnums.Values.PartialApprovalAllowed;
                        case "IntegratorId": return (int)GalteDexEnums.Values.IntegratorId;
                        case "IntegratorSolution": return (int)GalteDexEnums.Values.IntegratorSolution;
                        case "Acc": return (int)GalteDexEnums.Values.Acc;
                        case "AccountNumber": return (int)GalteDexEnums.Values.AccountNumber;
                        case "AmountOther": return (int)GalteDexEnums.Values.AmountOther;
                        case "AmountSaldo": return (int)GalteDexEnums.Values.AmountSaldo;
                        case "AppExpirationDate": return (int)GalteDexEnums.Values.AppExpirationDate;
                        case "AppPan": return (int)GalteDexEnums.Values.AppPan;
                        case "BackgroundColor": return (int)GalteDexEnums.Values.BackgroundColor;
                        case "BackgroundData": return (int)GalteDexEnums.Values.BackgroundData;
                        case "BankingTransactionData": return (int)GalteDexEnums.Values.BankingTransactionData;
                        case "BankingTransactionInformation": return (int)GalteDexEnums.Values.BankingTransactionInformation;
                        case "BrandBar": return (int)GalteDexEnums.Values.BrandBar;
                        case "BrandMode": return (int)GalteDexEnums.Values.BrandMode;
                        case "CardholderName": return (int)GalteDexEnums.Values.CardholderName;
                        case "CardId": return (int)GalteDexEnums.Values.CardId;
                        case "CardNumberPrintableCardholder": return (int)GalteDexEnums.Values.CardNumberPrintableCardholder;
                        case "ClientIdentifier": return (int)GalteDexEnums.Values.ClientIdentifier;
                        case "Cvc2": return (int)GalteDexEnums.Values.Cvc2;
                        case "Icon": return (int)GalteDexEnums.Values.Icon;
                        case "IconType": return (int)GalteDexEnums.Values.IconType;
                        case "IconPriority": return (int)GalteDexEnums.Values.IconPriority;
                        case "ImageFileFormat": return (int)GalteDexEnums.Values.ImageFileFormat;
                        case "ImageHeight": return (int)GalteDexEnums.Values.ImageHeight;
                        case "ImageWidth": return (int)GalteDexEnums.Values.ImageWidth;
                        case "InputValue": return (int)GalteDexEnums.Values.InputValue;
                        case "LastInitDate": return (int)GalteDexEnums.Values.LastInitDate;
                        case "LastCleaningDate": return (int)GalteDexEnums.Values.LastCleaningDate;
                        case "LogOptions": return (int)GalteDexEnums.Values.LogOptions;
                        case "LogType": return (int)GalteDexEnums.Values.LogType;
                        case "MultiCurrencyFlag": return (int)GalteDexEnums.Values.MultiCurrencyFlag;
                        case "PersonOid": return (int)GalteDexEnums.Values.PersonOid;
                        case "PlaceholderItemList": return (int)GalteDexEnums.Values.PlaceholderItemList;
                        case "PlaceholderItem": return (int)GalteDexEnums.Values.PlaceholderItem;
                        case "PlaceholderNumber": return (int)GalteDexEnums.Values.PlaceholderNumber;
                        case "Reason": return (int)GalteDexEnums.Values.Reason;
                        case "ResourceData": return (int)GalteDexEnums.Values.ResourceData;
                        case "ResourceId": return (int)GalteDexEnums.Values.ResourceId;
                        case "ResourceInformation": return (int)GalteDexEnums.Values.ResourceInformation;
                        case "ScreenshotInformation": return (int)GalteDexEnums.Values.ScreenshotInformation;
                        case "ScreenshotOptions": return (int)GalteDexEnums.Values.ScreenshotOptions;
                        case "SigCapIndicator": return (int)GalteDexEnums.Values.SigCapIndicator;
                        case "SignatureCapture": return (int)GalteDexEnums.Values.SignatureCapture;
                        case "SignatureColor": return (int)GalteDexEnums.Values.SignatureColor;
                        case "SignatureData": return (int)GalteDexEnums.Values.SignatureData;
                        case "SignatureInformation": return (int)GalteDexEnums.Values.SignatureInformation;
                        case "Theme": return (int)GalteDexEnums.Values.Theme;
                        case "Timeout": return (int)GalteDexEnums.Values.Timeout;
                        case "WatermarkColor": return (int)GalteDexEnums.Values.WatermarkColor;
                        case "WatermarkItemList": return (int)GalteDexEnums.Values.WatermarkItemList;
                        case "WatermarkItem": return (int)GalteDexEnums.Values.WatermarkItem;
                        case "InitTransactionInformation": return (int)GalteDexEnums.Values.InitTransactionInformation;
                        case "ManualCardData": return (int)GalteDexEnums.Values.ManualCardData;
                        case "BalanceInquiryData": return (int)GalteDexEnums.Values.BalanceInquiryData;
                    }
                    // A name not in the Values list leaves the outer switch, and the method
                    // returns -1. That signals that et was handled but the text was not
                    // recognised.
                    break;
                // Worked chain: GetEnum(EnumType.FunctionGroup, "Admin") gives
                // (int)FunctionGroup.Admin. Casting that back to FunctionGroup and passing it to
                // GetFunction yields EnumType.AdminFunctions. After that,
                // GetEnum(EnumType.AdminFunctions, "Login") gives the function's number.
                case GalteDexEnums.EnumType.FunctionGroup:
                    switch(s)
                    {
                        case "Admin": return (int)GalteDexEnums.FunctionGroup.Admin;
                        case "Status": return (int)GalteDexEnums.FunctionGroup.Status;
                        case "FinTransaction": return (int)GalteDexEnums.FunctionGroup.FinTransaction;
                        case "NonFinTransaction": return (int)GalteDexEnums.FunctionGroup.NonFinTransaction;
                        case "Remote": return (int)GalteDexEnums.FunctionGroup.Remote;
                        case "Dialog": return (int)GalteDexEnums.FunctionGroup.Dialog;
                    }
                    break;
                // Sixteen names, matched exactly. For example, "reboot" in lower case is not found
                // and gives -1, and "Balance" here returns the AdminFunctions member, not the
                // CounterType one.
                case GalteDexEnums.EnumType.AdminFunctions:
                    switch(s)
                    {
                        case "Login": return (int)GalteDexEnums.AdminFunctions.Login;
                        case "Logout": return (int)GalteDexEnums.AdminFunctions.Logout;
                        case "Reconfig": return (int)GalteDexEnums.AdminFunctions.Reconfig;
                        case "Reboot": return (int)GalteDexEnums.AdminFunctions.Reboot;
                        case "SoftwareUpdate": return (int)GalteDexEnums.AdminFunctions.SoftwareUpdate;
                        case "Activate": return (int)GalteDexEnums.AdminFunctions.Activate;
                        case "Deactivate": return (int)GalteDexEnums.AdminFunctions.Deactivate;
                        case "CounterRequest": return (int)GalteDexEnums.AdminFunctions.CounterRequest;
                        case "Reconciliation": return (int)GalteDexEnums.AdminFunctions.Reconciliation;
                        case "Balance": return (int)GalteDexEnums.AdminFunctions.Balance;
                        case "OpenDialogMode": return (int)GalteDexEnums.AdminFunctions.OpenDialogMode;
                        case "CloseDialogMode": return (int)GalteDexEnums.AdminFunctions.CloseDialogMode;
                        case "TransmitLog": return (int)GalteDexEnums.AdminFunctions.TransmitLog;
                        case "StartReaderCleaning": return (int)GalteDexEnums.AdminFunctions.StartReaderCleaning;
                        case "DccRates": return (int)GalteDexEnums.AdminFunctions.DccRates;
                        case "ChangeSettings": return (int)GalteDexEnums.AdminFunctions.ChangeSettings;
                    }
                    break;
                // Six status function names. Each one decodes only under this et; passed under
                // another group, the same text gives -1 unless that group lists it too.
                case GalteDexEnums.EnumType.StatusFunctions:
                    switch(s)
                    {
                        case "FeatureRequest": return (int)GalteDexEnums.StatusFunctions.FeatureRequest;
                        case "KeepAlive": return (int)GalteDexEnums.StatusFunctions.KeepAlive;
                        case "TerminalStatus": return (int)GalteDexEnums.StatusFunctions.TerminalStatus;
                        case "SystemInformation": return (int)GalteDexEnums.StatusFunctions.SystemInformation;
                        case "ApplicationInformation": return (int)GalteDexEnums.StatusFunctions.ApplicationInformation;
                        case "HardwareInformation": return (int)GalteDexEnums.StatusFunctions.HardwareInformation;
                    }
                    break;
                // "Purchase", "Credit", "Reversal" and "CashAdvance" also decode under
                // EnumType.TransactionType. Here they yield FinTransactionFunctions numbers, which
                // belong to a different enumeration.
                case GalteDexEnums.EnumType.FinTransactionFunctions:
                    switch(s)
                    {
                        case "Purchase": return (int)GalteDexEnums.FinTransactionFunctions.Purchase;
                        case "Credit": return (int)GalteDexEnums.FinTransactionFunctions.Credit;
                        case "Reversal": return (int)GalteDexEnums.FinTransactionFunctions.Reversal;
                        case "PreAuthorization": return (int)GalteDexEnums.FinTransactionFunctions.PreAuthorization;
                        case "CashAdvance": return (int)GalteDexEnums.FinTransactionFunctions.CashAdvance;
                        case "Commit": return (int)GalteDexEnums.FinTransactionFunctions.Commit;
                        case "Rollback": return (int)GalteDexEnums.FinTransactionFunctions.Rollback;
                        case "Giro": return (int)GalteDexEnums.FinTransactionFunctions.Giro;
                        case "Combined": return (int)GalteDexEnums.FinTransactionFunctions.Combined;
                        case "AuthorizeCredit": return (int)GalteDexEnums.FinTransactionFunctions.AuthorizeCredit;
                        case "AuthorizeDeposit": return (int)GalteDexEnums.FinTransactionFunctions.AuthorizeDeposit;
                    }
                    break;
                // Four names for the non-financial functions. Any other text, such as an element
                // name like "BalanceInquiryData", gives -1.
                case GalteDexEnums.EnumType.NonFinTransactionFunctions:
                    switch(s)
                    {
                        case "Cancel": return (int)GalteDexEnums.NonFinTransactionFunctions.Cancel;
                        case "BalanceInquiry": return (int)GalteDexEnums.NonFinTransactionFunctions.BalanceInquiry;
                        case "ClientIdentification": return (int)GalteDexEnums.NonFinTransactionFunctions.ClientIdentification;
                        case "InitTransaction": return (int)GalteDexEnums.NonFinTransactionFunctions.InitTransaction;
                    }
                    break;
                // Only "Screenshot" is accepted. Every other text, including "screenshot" in lower
                // case, gives -1.
                case GalteDexEnums.EnumType.RemoteFunctions:
                    switch (s)
                    {
                        case "Screenshot": return (int)GalteDexEnums.RemoteFunctions.Screenshot;
                    }
                    break;
                // Two dialog function names. "Dialog" alone is not one of them; it decodes only
                // under FunctionGroup or ManagementStatus.
                case GalteDexEnums.EnumType.DialogFunctions:
                    switch (s)
                    {
                        case "ShowSignatureCapture": return (int)GalteDexEnums.DialogFunctions.ShowSignatureCapture;
                        case "ShowDialog": return (int)GalteDexEnums.DialogFunctions.ShowDialog;
                    }
                    break;
                // "Balance" decodes here to the CounterType member. The same text under
                // EnumType.AdminFunctions gives that enumeration's number instead.
                case GalteDexEnums.EnumType.CounterType:
                    switch (s)
                    {
                        case "Shift": return (int)GalteDexEnums.CounterType.Shift;
                        case "Balance": return (int)GalteDexEnums.CounterType.Balance;
                    }
                    break;
                // Three recipient names. "Both" is matched as its own word; a combination such as
                // "Merchant,Cardholder" is not split and gives -1.
                case GalteDexEnums.EnumType.Recipients:
                    switch (s)
                    {
                        case "Merchant": return (int)GalteDexEnums.Recipients.Merchant;
                        case "Cardholder": return (int)GalteDexEnums.Recipients.Cardholder;
                        case "Both": return (int)GalteDexEnums.Recipients.Both;
                    }
                    break;
                // Three print format names. The text must match exactly, so "Noprint" or "NOPRINT"
                // gives -1.
                case GalteDexEnums.EnumType.PrintFormat:
                    switch (s)
                    {
                        case "NoPrint": return (int)GalteDexEnums.PrintFormat.NoPrint;
                        case "Normal": return (int)GalteDexEnums.PrintFormat.Normal;
                        case "OnDevice": return (int)GalteDexEnums.PrintFormat.OnDevice;
                    }
                    break;
                // Each text names one flag. A list of several flag names in one string is not
                // split apart and gives -1.
                case GalteDexEnums.EnumType.PrintFlags:
                    switch (s)
                    {
                        case "SuppressHeader": return (int)GalteDexEnums.PrintFlags.SuppressHeader;
                        case "SuppressSignature": return (int)GalteDexEnums.PrintFlags.SuppressSignature;
                        case "SuppressEcrInfo": return (int)GalteDexEnums.PrintFlags.SuppressEcrInfo;
                        case "SuppressEftInfo": return (int)GalteDexEnums.PrintFlags.SuppressEftInfo;
                    }
                    break;
                // "CommitTimeout" here decodes to the OptionType member. Under EnumType.Values it
                // gives the Values member of the same name.
                case GalteDexEnums.EnumType.OptionType:
                    switch(s)
                    {
                        case "AutoCommit": return (int)GalteDexEnums.OptionType.AutoCommit;
                        case "ProtocolLevel": return (int)GalteDexEnums.OptionType.ProtocolLevel;
                        case "CommitTimeout": return (int)GalteDexEnums.OptionType.CommitTimeout;
                        case "Proceed": return (int)GalteDexEnums.OptionType.Proceed;
                        case "ProceedTimeout": return (int)GalteDexEnums.OptionType.ProceedTimeout;
                        case "Guides": return (int)GalteDexEnums.OptionType.Guides;
                    }
                    break;
                // Three connection state names, decoded only when et is ConnectionStatus.
                case GalteDexEnums.EnumType.ConnectionStatus:
                    switch(s)
                    {
                        case "Disconnected": return (int)GalteDexEnums.ConnectionStatus.Disconnected;
                        case "LoggedOut": return (int)GalteDexEnums.ConnectionStatus.LoggedOut;
                        case "LoggedIn": return (int)GalteDexEnums.ConnectionStatus.LoggedIn;
                    }
                    break;
                // "Open" decodes here to ManagementStatus.Open and under ReconciliationState to
                // that enumeration's member. The expected closing state is spelled "Closed" here
                // but "Close" there.
                case GalteDexEnums.EnumType.ManagementStatus:
                    switch(s)
                    {
                        case "Closed": return (int)GalteDexEnums.ManagementStatus.Closed;
                        case "Open": return (int)GalteDexEnums.ManagementStatus.Open;
                        case "Dialog": return (int)GalteDexEnums.ManagementStatus.Dialog;
                    }
                    break;
                // Eight card reader state names, each matched exactly and case-sensitively.
                case GalteDexEnums.EnumType.CardReaderStatus:
                    switch(s)
                    {
                        case "CardReaderClosed": return (int)GalteDexEnums.CardReaderStatus.CardReaderClosed;
                        case "CardReaderEmpty": return (int)GalteDexEnums.CardReaderStatus.CardReaderEmpty;
                        case "CardInserted": return (int)GalteDexEnums.CardReaderStatus.CardInserted;
                        case "CardEjected": return (int)GalteDexEnums.CardReaderStatus.CardEjected;
                        case "CardSwiped": return (int)GalteDexEnums.CardReaderStatus.CardSwiped;
                        case "CardManuallyEntered": return (int)GalteDexEnums.CardReaderStatus.CardManuallyEntered;
                        case "CardPresented": return (int)GalteDexEnums.CardReaderStatus.CardPresented;
                        case "CardNotRemoved": return (int)GalteDexEnums.CardReaderStatus.CardNotRemoved;
                    }
                    break;
                // Eleven transaction state names. "SignatureCapture" returns the TransactionStatus
                // member here and a Values member under EnumType.Values.
                case GalteDexEnums.EnumType.TransactionStatus:
                    switch(s)
                    {
                        case "Idle": return (int)GalteDexEnums.TransactionStatus.Idle;
                        case "ReadingCard": return (int)GalteDexEnums.TransactionStatus.ReadingCard;
                        case "ApplicationSelection": return (int)GalteDexEnums.TransactionStatus.ApplicationSelection;
                        case "PinEntry": return (int)GalteDexEnums.TransactionStatus.PinEntry;
                        case "Processing": return (int)GalteDexEnums.TransactionStatus.Processing;
                        case "WaitForProceed": return (int)GalteDexEnums.TransactionStatus.WaitForProceed;
                        case "SignatureCapture": return (int)GalteDexEnums.TransactionStatus.SignatureCapture;
                        case "WaitForCommit": return (int)GalteDexEnums.TransactionStatus.WaitForCommit;
                        case "EnterTip": return (int)GalteDexEnums.TransactionStatus.EnterTip;
                        case "ApplicationSelected": return (int)GalteDexEnums.TransactionStatus.ApplicationSelected;
                        case "WaitForCard": return (int)GalteDexEnums.TransactionStatus.WaitForCard;
                    }
                    break;
                // Four transaction type names, which overlap the financial function names but
                // decode to TransactionType numbers.
                case GalteDexEnums.EnumType.TransactionType:
                    switch(s)
                    {
                        case "Purchase": return (int)GalteDexEnums.TransactionType.Purchase;
                        case "Credit": return (int)GalteDexEnums.TransactionType.Credit;
                        case "Reversal": return (int)GalteDexEnums.TransactionType.Reversal;
                        case "CashAdvance": return (int)GalteDexEnums.TransactionType.CashAdvance;
                    }
                    break;
                // Only "Open" and "Close" decode here. "Closed", the ManagementStatus spelling,
                // gives -1 under this et.
                case GalteDexEnums.EnumType.ReconciliationState:
                    switch(s)
                    {
                        case "Open": return (int)GalteDexEnums.ReconciliationState.Open;
                        case "Close": return (int)GalteDexEnums.ReconciliationState.Close;
                    }
                    break;
                // Two shift states. Any other text, including an empty string, gives -1.
                case GalteDexEnums.EnumType.ShiftState:
                    switch(s)
                    {
                        case "Activated": return (int)GalteDexEnums.ShiftState.Activated;
                        case "Deactivated": return (int)GalteDexEnums.ShiftState.Deactivated;
                    }
                    break;
                // Four verification method names. "Signature" decodes here to Cvms.Signature and
                // under MerchantAction to that enumeration's member.
                case GalteDexEnums.EnumType.Cvms:
                    switch(s)
                    {
                        case "Pin": return (int)GalteDexEnums.Cvms.Pin;
                        case "PinSignature": return (int)GalteDexEnums.Cvms.PinSignature;
                        case "Signature": return (int)GalteDexEnums.Cvms.Signature;
                        case "NoCvm": return (int)GalteDexEnums.Cvms.NoCvm;
                    }
                    break;
                // The three names are matched in lower case only, exactly as GetString writes
                // them. Upper-case variants give -1.
                case GalteDexEnums.EnumType.PaymentProtocols:
                    switch(s)
                    {
                        case "ep2": return (int)GalteDexEnums.PaymentProtocols.ep2;
                        case "ev": return (int)GalteDexEnums.PaymentProtocols.ev;
                        case "vm": return (int)GalteDexEnums.PaymentProtocols.vm;
                    }
                    break;
                // Message kind names, decoded to MessageType members only when et is MessageType.
                case GalteDexEnums.EnumType.MessageType:
                    switch(s)
                    {
                        case "Request": return (int)GalteDexEnums.MessageType.Request;
                        case "Response": return (int)GalteDexEnums.MessageType.Response;
                        case "Notification": return (int)GalteDexEnums.MessageType.Notification;
                    }
                    break;
                // There is no "Unknown" case, so no text decodes to valueType.Unknown; GetString
                // never produces text for that member anyway. "Float" is accepted here even though
                // GetValueType never returns it.
                case GalteDexEnums.EnumType.valueType:
                    switch(s)
                    {
                        case "Integer": return (int)GalteDexEnums.valueType.Integer;
                        case "Strings": return (int)GalteDexEnums.valueType.Strings;
                        case "Enumeration": return (int)GalteDexEnums.valueType.Enumeration;
                        case "Float": return (int)GalteDexEnums.valueType.Float;
                        case "Container": return (int)GalteDexEnums.valueType.Container;
                    }
                    break;
                // Three brand mode names, decoded only for EnumType.BrandMode.
                case GalteDexEnums.EnumType.BrandMode:
                    switch(s)
                    {
                        case "Off": return (int)GalteDexEnums.BrandMode.Off;
                        case "All": return (int)GalteDexEnums.BrandMode.All;
                        case "Selected": return (int)GalteDexEnums.BrandMode.Selected;
                    }
                    break;
                // Seven icon type names, including the lower-case "others"; "Others" with a
                // capital letter gives -1.
                case GalteDexEnums.EnumType.IconType:
                    switch(s)
                    {
                        case "OK": return (int)GalteDexEnums.IconType.OK;
                        case "InsertCard": return (int)GalteDexEnums.IconType.InsertCard;
                        case "Mobilephone": return (int)GalteDexEnums.IconType.Mobilephone;
                        case "PleaseWait": return (int)GalteDexEnums.IconType.PleaseWait;
                        case "PinPad": return (int)GalteDexEnums.IconType.PinPad;
                        case "RemoveCard": return (int)GalteDexEnums.IconType.RemoveCard;
                        case "others": return (int)GalteDexEnums.IconType.others;
                    }
                    break;
                // Two priority names; any other text gives -1.
                case GalteDexEnums.EnumType.IconPriority:
                    switch(s)
                    {
                        case "Primary": return (int)GalteDexEnums.IconPriority.Primary;
                        case "Secondary": return (int)GalteDexEnums.IconPriority.Secondary;
                    }
                    break;
                // Two log type names, the second in lower case as GetString writes it.
                case GalteDexEnums.EnumType.LogType:
                    switch(s)
                    {
                        case "Teld": return (int)GalteDexEnums.LogType.Teld;
                        case "others": return (int)GalteDexEnums.LogType.others;
                    }
                    break;
                // Six reason names. "Timeout" decodes here to the Reason member, while under
                // EnumType.Values it gives the Values member.
                case GalteDexEnums.EnumType.Reason:
                    switch (s)
                    {
                        case "Ok": return (int)GalteDexEnums.Reason.Ok;
                        case "Corr": return (int)GalteDexEnums.Reason.Corr;
                        case "Stop": return (int)GalteDexEnums.Reason.Stop;
                        case "CardReader": return (int)GalteDexEnums.Reason.CardReader;
                        case "AutoConfirm": return (int)GalteDexEnums.Reason.AutoConfirm;
                        case "Timeout": return (int)GalteDexEnums.Reason.Timeout;
                    }
                    break;
                // Three theme names, matched exactly; "others" must be lower case.
                case GalteDexEnums.EnumType.Theme:
                    switch (s)
                    {
                        case "Six": return (int)GalteDexEnums.Theme.Six;
                        case "SwissPost": return (int)GalteDexEnums.Theme.SwissPost;
                        case "others": return (int)GalteDexEnums.Theme.others;
                    }
                    break;
                // Three currency kind names, decoded only for EnumType.CurrencyType.
                case GalteDexEnums.EnumType.CurrencyType:
                    switch(s)
                    {
                        case "Local": return (int)GalteDexEnums.CurrencyType.Local;
                        case "Foreign": return (int)GalteDexEnums.CurrencyType.Foreign;
                        case "Dcc": return (int)GalteDexEnums.CurrencyType.Dcc;
                    }
                    break;
                // Three ECR info kind names. "Os" must be written with this exact casing.
                case GalteDexEnums.EnumType.EcrInfoType:
                    switch(s)
                    {
                        case "Os": return (int)GalteDexEnums.EcrInfoType.Os;
                        case "EcrApplication": return (int)GalteDexEnums.EcrInfoType.EcrApplication;
                        case "EftModule": return (int)GalteDexEnums.EcrInfoType.EftModule;
                    }
                    break;
                // Six hardware kind names. "PinPad" decodes here to the HardwareType member and
                // under IconType to that enumeration's member.
                case GalteDexEnums.EnumType.HardwareType:
                    switch (s)
                    {
                        case "Terminal": return (int)GalteDexEnums.HardwareType.Terminal;
                        case "EftApplication": return (int)GalteDexEnums.HardwareType.EftApplication;
                        case "PinPad": return (int)GalteDexEnums.HardwareType.PinPad;
                        case "ContactReader": return (int)GalteDexEnums.HardwareType.ContactReader;
                        case "ContactlessReader": return (int)GalteDexEnums.HardwareType.ContactlessReader;
                        case "MagStripeReader": return (int)GalteDexEnums.HardwareType.MagStripeReader;
                    }
                    break;
                // Three merchant action names. "None" is a real member and decodes to it, rather
                // than signalling that nothing matched.
                case GalteDexEnums.EnumType.MerchantAction:
                    switch(s)
                    {
                        case "Signature": return (int)GalteDexEnums.MerchantAction.Signature;
                        case "None": return (int)GalteDexEnums.MerchantAction.None;
                        case "others": return (int)GalteDexEnums.MerchantAction.others;
                    }
                    break;
                // Three security state names, decoded only for EnumType.SecurityStatus.
                case GalteDexEnums.EnumType.SecurityStatus:
                    switch(s)
                    {
                        case "Disabled": return (int)GalteDexEnums.SecurityStatus.Disabled;
                        case "Active": return (int)GalteDexEnums.SecurityStatus.Active;
                        case "Tampered": return (int)GalteDexEnums.SecurityStatus.Tampered;
                    }
                    break;
                // Four setting kind names, each matched exactly.
                case GalteDexEnums.EnumType.SettingType:
                    switch(s)
                    {
                        case "DisplayBrightness": return (int)GalteDexEnums.SettingType.DisplayBrightness;
                        case "DisplayContrast": return (int)GalteDexEnums.SettingType.DisplayContrast;
                        case "KeypadTones": return (int)GalteDexEnums.SettingType.KeypadTones;
                        case "AlertTones": return (int)GalteDexEnums.SettingType.AlertTones;
                    }
                    break;
                // Three update state names, decoded only for EnumType.UpdateStatus.
                case GalteDexEnums.EnumType.UpdateStatus:
                    switch(s)
                    {
                        case "UpToDate": return (int)GalteDexEnums.UpdateStatus.UpToDate;
                        case "RunningNoReboot": return (int)GalteDexEnums.UpdateStatus.RunningNoReboot;
                        case "RunningReboot": return (int)GalteDexEnums.UpdateStatus.RunningReboot;
                    }
                    break;
                // Five sleep-mode state names; this is the last group GetEnum handles.
                case GalteDexEnums.EnumType.SleepModeStatus:
                    switch(s)
                    {
                        case "NoChange": return (int)GalteDexEnums.SleepModeStatus.NoChange;
                        case "EnteringSleep": return (int)GalteDexEnums.SleepModeStatus.EnteringSleep;
                        case "WakingUp": return (int)GalteDexEnums.SleepModeStatus.WakingUp;
                        case "Awake": return (int)GalteDexEnums.SleepModeStatus.Awake;
                        case "Sleeping": return (int)GalteDexEnums.SleepModeStatus.Sleeping;
                    }
                    break;
                // Every EnumType without a case lands here and gets 0, not -1. This includes
                // EnumType.Unknown and Disclaimers and MerchantOptionType, which have a case in
                // GetString but none here. The result code alone thus tells an unhandled et (0)
                // apart from an unmatched name under a handled et (-1).
                default:
                    return 0;
            }
            // -1 marks a handled et whose inner switch found no exact match for s. That covers
            // null, the empty string and any differently cased or padded name.
            return -1;
        }

        /// <summary>
        /// returns the corresponding translation enum of a function group
        /// </summary>
        /// <param name="fg">the function group</param>
        /// <returns>the translation enumeration</returns>
        public static GalteDexEnums.EnumType GetFunction(GalteDexEnums.FunctionGroup fg)
        {
            // Maps each of the six FunctionGroup members to the EnumType that lists that group's
            // functions, one to one by name: Admin to AdminFunctions through Dialog to
            // DialogFunctions. The result fits as the et argument of GetString or GetEnum when
            // translating the function itself. Example: FunctionGroup.FinTransaction gives
            // EnumType.FinTransactionFunctions, under which "Commit" decodes.
            switch (fg)
            {
                case GalteDexEnums.FunctionGroup.Admin: return GalteDexEnums.EnumType.AdminFunctions;
                case GalteDexEnums.FunctionGroup.Status: return GalteDexEnums.EnumType.StatusFunctions;
                case GalteDexEnums.FunctionGroup.FinTransaction: return GalteDexEnums.EnumType.FinTransactionFunctions;
                case GalteDexEnums.FunctionGroup.NonFinTransaction: return GalteDexEnums.EnumType.NonFinTransactionFunctions;
                case GalteDexEnums.FunctionGroup.Remote: return GalteDexEnums.EnumType.RemoteFunctions;
                case GalteDexEnums.FunctionGroup.Dialog: return GalteDexEnums.EnumType.DialogFunctions;
            }
            // Any integer cast to FunctionGroup that is not one of the six members gives
            // EnumType.Unknown. Through their default branches, GetString then returns the empty
            // string and GetEnum returns 0 for it.
            return GalteDexEnums.EnumType.Unknown;
        }

        /// <summary>
        /// returns the corresponding translation enum of a value group
        /// </summary>
        /// <param name="val">the value</param>
        /// <returns>the translation enumeration</returns>
        public static GalteDexEnums.EnumType GetValueEnum(GalteDexEnums.Values val)
        {
            // For a Values member whose content is an enumeration, returns the EnumType that
            // translates that content. The 25 cases are exactly the members GetValueType types as
            // Enumeration. A caller that checks GetValueType(val) == valueType.Enumeration can
            // rely on a result other than Unknown. Example: Values.TransactionStatus maps to
            // EnumType.TransactionStatus, so GetString(EnumType.TransactionStatus, e) names the
            // status carried by that value.
            switch (val)
            {
                case GalteDexEnums.Values.CardReaderStatus: return GalteDexEnums.EnumType.CardReaderStatus;
                case GalteDexEnums.Values.ConnectionStatus: return GalteDexEnums.EnumType.ConnectionStatus;
                case GalteDexEnums.Values.CounterType: return GalteDexEnums.EnumType.CounterType;
                case GalteDexEnums.Values.CurrencyType: return GalteDexEnums.EnumType.CurrencyType;
                // Three pairs differ in spelling: Cvm maps to Cvms, PaymentProtocol to
                // PaymentProtocols and Recipient to Recipients. Renaming either side means keeping
                // these pairs in step by hand.
                case GalteDexEnums.Values.Cvm: return GalteDexEnums.EnumType.Cvms;
                case GalteDexEnums.Values.EcrInfoType: return GalteDexEnums.EnumType.EcrInfoType;
                case GalteDexEnums.Values.HardwareType: return GalteDexEnums.EnumType.HardwareType;
                case GalteDexEnums.Values.ManagementStatus: return GalteDexEnums.EnumType.ManagementStatus;
                case GalteDexEnums.Values.MerchantAction: return GalteDexEnums.EnumType.MerchantAction;
                case GalteDexEnums.Values.OptionType: return GalteDexEnums.EnumType.OptionType;
                // PaymentProtocol content decodes with lower-case names under the EnumType
                // returned here, so text read for this value must keep its case for GetEnum to
                // match it.
                case GalteDexEnums.Values.PaymentProtocol: return GalteDexEnums.EnumType.PaymentProtocols;
                case GalteDexEnums.Values.PrintFormat: return GalteDexEnums.EnumType.PrintFormat;
                case GalteDexEnums.Values.Recipient: return GalteDexEnums.EnumType.Recipients;
                case GalteDexEnums.Values.SecurityStatus: return GalteDexEnums.EnumType.SecurityStatus;
                case GalteDexEnums.Values.SettingType: return GalteDexEnums.EnumType.SettingType;
                case GalteDexEnums.Values.SleepModeStatus: return GalteDexEnums.EnumType.SleepModeStatus;
                case GalteDexEnums.Values.TransactionStatus: return GalteDexEnums.EnumType.TransactionStatus;
                case GalteDexEnums.Values.TransactionType: return GalteDexEnums.EnumType.TransactionType;
                case GalteDexEnums.Values.UpdateStatus: return GalteDexEnums.EnumType.UpdateStatus;
                case GalteDexEnums.Values.Reason: return GalteDexEnums.EnumType.Reason;
                case GalteDexEnums.Values.Theme: return GalteDexEnums.EnumType.Theme;
                case GalteDexEnums.Values.BrandMode: return GalteDexEnums.EnumType.BrandMode;
                case GalteDexEnums.Values.IconType: return GalteDexEnums.EnumType.IconType;
                case GalteDexEnums.Values.IconPriority: return GalteDexEnums.EnumType.IconPriority;
                case GalteDexEnums.Values.LogType: return GalteDexEnums.EnumType.LogType;
            }
            // Values that are integers, strings or containers, and any unlisted member, give
            // EnumType.Unknown. This includes Values.PrintFlags and Values.MerchantOptionType,
            // though EnumTypes of those names exist, because GetValueType types them as Integer
            // and Strings. Passing Unknown on to GetString or GetEnum yields the empty string or
            // 0.
            return GalteDexEnums.EnumType.Unknown;
        }

        /// <summary>
        /// returns the value type for the corresponding value
        /// </summary>
        /// <param name="val">the value to query its type</param>
        /// <returns>the type enumeration</returns>
        public static GalteDexEnums.valueType GetValueType(GalteDexEnums.Values val)
        {
            // Classifies each of the 202 Values members by how its content is encoded: Integer,
            // Strings, Enumeration or Container. No member is classed as Float, so that valueType
            // member is never returned here. An Enumeration result means GetValueEnum has a
            // matching EnumType for the member; other results mean its content is not looked up in
            // any enumeration.
            switch (val)
            {
                // ContainerValue is typed Integer, not Container. The identifier alone does not
                // decide a member's kind; this table does.
                case GalteDexEnums.Values.ContainerValue: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ResultCode: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.AcqId: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ActSeqCounter: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Aid: return GalteDexEnums.valueType.Strings;
                // Every element from Amount through AmountSumForeign is a Container, while
                // AmountOther and AmountSaldo further down are typed Integer. Code that reads
                // amounts must branch on this result rather than on the name prefix.
                case GalteDexEnums.Values.Amount: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.AmountDue: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.AmountDcc: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.AmountTip: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.AmountSum: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.AmountSumForeign: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.Application: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.ApplicationLabel: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.AuthCode: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Brand: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.BrandList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.BrandName: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CardData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.CardExpiryDate: return GalteDexEnums.valueType.Strings;
                // CardNumber and its two Printable variants are typed Integer, while CardNumberEnc
                // and the later CardNumberPrintableCardholder are typed Strings. Members with
                // similar names can thus need different readers.
                case GalteDexEnums.Values.CardNumber: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.CardNumberPrintable: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.CardNumberPrintableCh: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.CardNumberEnc: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CardNumberEncKeyIndex: return GalteDexEnums.valueType.Integer;
                // Enumeration results such as this one are the 25 members that GetValueEnum maps.
                // For each of them, the content is translated with GetString or GetEnum using the
                // EnumType returned there.
                case GalteDexEnums.Values.CardReaderStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.CardTrackData: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CommitTimeout: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ConfigData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.ConnectionStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.Count: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.CountDcc: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Counter: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.Counters: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.CounterType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.CountForeign: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Currency: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CurrencyItem: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CurrencyForeign: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CurrencyList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.CurrencyType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.Cvm: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.DccAllowed: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.DccAvailable: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.DccDisclaimer: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.DccFlag: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Disclaimer: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.DisplayContent: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.DisplayLine: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.EcrData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.EcrInfo: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.EcrInfoArchitecture: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.EcrInfoManufacturerName: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.EcrInfoName: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.EcrInfoSerialNumber: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.EcrInfoType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.EcrInfoVers: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.EcrSeqCounter: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ErrorCode: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ErrorMessage: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.ErrorSource: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.Exponent: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ExponentForeign: return GalteDexEnums.valueType.Integer;
                // Feature is typed Integer while Features is a Container and FeatureType is
                // Strings. Singular, plural and Type-suffixed names do not share one kind.
                case GalteDexEnums.Values.Feature: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Features: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.FeatureType: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.FirmwareVersion: return GalteDexEnums.valueType.Strings;
                // Function and FunctionGroup carry text, not Enumeration, so GetValueEnum gives
                // Unknown for them. Their text is decoded with GetEnum using
                // EnumType.FunctionGroup and then the EnumType from GetFunction.
                case GalteDexEnums.Values.Function: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.FunctionGroup: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.HardwareList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.Hardware: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.HardwareType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.KernelType: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.KernelVersion: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.KernelVersionList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.Language: return GalteDexEnums.valueType.Strings;
                // LineNum is typed Strings even though TrackNum and PlaceholderNumber are typed
                // Integer. Any numeric parsing of it is left to the caller.
                case GalteDexEnums.Values.LineNum: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.LoyaltyId: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.LoyaltyInformationList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.LoyaltyInformation: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.LoyaltyInfoType: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.ManagementStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.ManufacturerFlags: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Markup: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.MarkupExponent: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.MerchantAction: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.MerchantOptionType: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.MerchantOption: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.MerchantOptionList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.NativeError: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.NetworkInformation: return GalteDexEnums.valueType.Container;
                // Notification, like Request and Response below, is a Container here. Its
                // MessageType counterpart is an enumeration member, reached only through an
                // explicit et.
                case GalteDexEnums.Values.Notification: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.OptionType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.PaymentProtocol: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.PeriodSeqCounter: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.PosEntryMode: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.PosId: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PpInfo: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.PpEp2TransRefNum: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PpEp2TransSeqCounter: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PpEp2TransSeqCntOrig: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PpEp2AuthReslt: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PpEp2AuthRespC: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PrintData: return GalteDexEnums.valueType.Strings;
                // PrintFlags is read as an Integer. GetValueEnum therefore gives Unknown for it,
                // and its EnumType.PrintFlags names are reached only by passing that et directly.
                case GalteDexEnums.Values.PrintFlags: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.PrintFormat: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.PrintOptions: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.PrintOptionList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.PrintWidth: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ProductionDate: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.ProtocolOption: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ProtocolOptionList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.ProductVersion: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.Rate: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.RateExponent: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ReceiptHeader: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.Receipt: return GalteDexEnums.valueType.Strings;
                // ReceiptInformation is typed Integer, as are ScreenshotInformation and
                // SignatureInformation further down. Most other Information-suffixed members, such
                // as TransactionInformation, are Containers.
                case GalteDexEnums.Values.ReceiptInformation: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Recipient: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.RemoteIp: return GalteDexEnums.valueType.Strings;
                // Request and Response are Containers. A name decoded with
                // GetEnum(EnumType.Values, "Request") leads here, not to the MessageType member of
                // the same text.
                case GalteDexEnums.Values.Request: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.Response: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.SecurityStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.SequenceNumber: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.SerialNumber: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.SettingsList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.Setting: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.SettingType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.SleepModeStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.TenderName: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TerminalId: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TerminalIp: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TerminalIpDns: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TerminalIpGw: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TerminalIpMask: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TimeStamp: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.Total: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.TrackNum: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.TransactionData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.TransactionInformation: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.TransactionStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.TransactionType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.TransRef: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TransSeq: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.TrxDetail: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.TrxOriginalDate: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.UpdateStatus: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.UsrId: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PartialApprovalAllowed: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.IntegratorId: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.IntegratorSolution: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.Acc: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.AccountNumber: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.AmountOther: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.AmountSaldo: return GalteDexEnums.valueType.Integer;
                // AppExpirationDate is typed Integer, as are LastInitDate and LastCleaningDate,
                // while CardExpiryDate, ProductionDate and TrxOriginalDate are typed Strings.
                // Date-like elements do not share one kind.
                case GalteDexEnums.Values.AppExpirationDate: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.AppPan: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.BackgroundColor: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.BackgroundData: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.BankingTransactionData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.BankingTransactionInformation: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.BrandBar: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.BrandMode: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.CardholderName: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CardId: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.CardNumberPrintableCardholder: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.ClientIdentifier: return GalteDexEnums.valueType.Strings;
                // Cvc2 is typed Integer, unlike the text-typed card fields around it such as
                // CardholderName and CardId.
                case GalteDexEnums.Values.Cvc2: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Icon: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.IconType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.IconPriority: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.ImageFileFormat: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.ImageHeight: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ImageWidth: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.InputValue: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.LastInitDate: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.LastCleaningDate: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.LogOptions: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.LogType: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.MultiCurrencyFlag: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.PersonOid: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PlaceholderItemList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.PlaceholderItem: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.PlaceholderNumber: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Reason: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.ResourceData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.ResourceId: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ResourceInformation: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.ScreenshotInformation: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.ScreenshotOptions: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.SigCapIndicator: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.SignatureCapture: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.SignatureColor: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.SignatureData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.SignatureInformation: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.Theme: return GalteDexEnums.valueType.Enumeration;
                case GalteDexEnums.Values.Timeout: return GalteDexEnums.valueType.Integer;
                case GalteDexEnums.Values.WatermarkColor: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.WatermarkItemList: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.WatermarkItem: return GalteDexEnums.valueType.Strings;
                case GalteDexEnums.Values.InitTransactionInformation: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.ManualCardData: return GalteDexEnums.valueType.Container;
                case GalteDexEnums.Values.BalanceInquiryData: return GalteDexEnums.valueType.Container;
            }
            // Reached for any Values integer without a case, such as a number cast to Values that
            // names no member. The result is valueType.Unknown, which GetString renders as the
            // empty string and for which GetEnum has no text.
            return GalteDexEnums.valueType.Unknown;
        }
    }
}
