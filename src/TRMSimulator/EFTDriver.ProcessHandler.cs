/*
 * Turns the driver's state and handler enum values into log text, and runs the handler chosen by a
 * HandlerType. StateName is a static lookup from each listed StateType member to a string spelled
 * like that member, with "(unknown)" as the fallback. ProcessHandler is the single dispatch point:
 * it calls the instance method whose name matches the HandlerType member and passes msg on as
 * given. It then appends the handler's name and integer result to the smLog text through smLogBuf
 * before returning that result. StateName reads no fields, and only ProcessHandler touches the log
 * members.
 */
namespace TRMSimulator
{
    public partial class EFTDriver : MessageTarget
    {
        /// <summary>
        /// Static, so it can label a state without a driver instance. Each case returns a literal
        /// copied by hand from its enum member's name, so renaming a StateType member does not
        /// change the text logged for it until the matching literal here is edited too.
        /// </summary>
        static public string StateName(StateType s)
        {
            // A StateType value with no case here reaches the default and comes back as
            // "(unknown)" rather than throwing. That includes a newly added enum member and an
            // integer cast to StateType that matches no member, so a missing entry shows up only
            // in the text.
            switch(s)
            {
                // Every case returns at once and none falls through, so the order of the cases has
                // no effect on the result; only the value being matched matters.
                case StateType.S_START:
                    return "S_START";
                case StateType.S_EVAL_STATE:
                    return "S_EVAL_STATE";
                case StateType.S_CLOSED:
                    return "S_CLOSED";
                case StateType.S_CLOSING:
                    return "S_CLOSING";
                case StateType.S_OPENING:
                    return "S_OPENING";
                case StateType.S_OPEN:
                    return "S_OPEN";
                case StateType.S_OPEN_VM:
                    return "S_OPEN_VM";
                // Adding a state means adding a case with its literal. A literal that drifts from
                // its member name would make the logs show a name that no longer matches the code.
                case StateType.S_INIT_XACT:
                    return "S_INIT_XACT";
                case StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
                    return "S_INIT_XACT_WAIT_CARD_RECOGNIZED";
                case StateType.S_XACT_WAIT_CARD:
                    return "S_XACT_WAIT_CARD";
                case StateType.S_WAIT_AMOUNT:
                    return "S_WAIT_AMOUNT";
                case StateType.S_XACT_REVERSAL:
                    return "S_XACT_REVERSAL";
                case StateType.S_XACT_DEBIT_PREAUTH:
                    return "S_XACT_DEBIT_PREAUTH";
                case StateType.S_XACT_LOAD_MAN:
                    return "S_XACT_LOAD_MAN";
                case StateType.S_WAIT_CARD_RECOGNIZED:
                    return "S_WAIT_CARD_RECOGNIZED";
                case StateType.S_TIP:
                    return "S_TIP";
                case StateType.S_CURRENCY_NOT_ALLOWED:
                    return "S_CURRENCY_NOT_ALLOWED";
                case StateType.S_WAIT_OK:
                    return "S_WAIT_OK";
                case StateType.S_WAIT_AUTH:
                    return "S_WAIT_AUTH";
                case StateType.S_WAIT_COMMIT_CARD:
                    return "S_WAIT_COMMIT_CARD";
                case StateType.S_WAIT_COMMIT:
                    return "S_WAIT_COMMIT";
                case StateType.S_END_COMMIT_CARD:
                    return "S_END_COMMIT_CARD";
                case StateType.S_END_COMMIT:
                    return "S_END_COMMIT";
                case StateType.S_END_COMMIT_NOK_CARD:
                    return "S_END_COMMIT_NOK_CARD";
                case StateType.S_END_COMMIT_NOK:
                    return "S_END_COMMIT_NOK";
                // Several members differ only by a suffix such as _CARD, _VM, _VM2 or _TU. Each
                // still needs its own case, because the switch matches exact values and has no way
                // to cover related names together.
                case StateType.S_ABORTED_CARD:
                    return "S_ABORTED_CARD";
                case StateType.S_ABORTED_CARD_VM:
                    return "S_ABORTED_CARD_VM";
                case StateType.S_ABORTED_CARD_VM2:
                    return "S_ABORTED_CARD_VM2";
                case StateType.S_WAIT_CARD_REMOVE_VM:
                    return "S_WAIT_CARD_REMOVE_VM";
                case StateType.S_ABORTED:
                    return "S_ABORTED";
                case StateType.S_DCC_WAIT_CURR:
                    return "S_DCC_WAIT_CURR";
                case StateType.S_WAIT_OK_DCC:
                    return "S_WAIT_OK_DCC";
                case StateType.S_DCC_WAIT_PHASE2:
                    return "S_DCC_WAIT_PHASE2";
                case StateType.S_LOY_WAIT_PHASE2:
                    return "S_LOY_WAIT_PHASE2";
                case StateType.S_BALANCE:
                    return "S_BALANCE";
                case StateType.S_DCCEXRATE_TC:
                    return "S_DCCEXRATE_TC";
                case StateType.S_INIT_TC:
                    return "S_INIT_TC";
                case StateType.S_CONFIG_TC:
                    return "S_CONFIG_TC";
                case StateType.S_SW_DOWNLOAD_TC:
                    return "S_SW_DOWNLOAD_TC";
                case StateType.S_SUBMIT_TC:
                    return "S_SUBMIT_TC";
                case StateType.S_INIT_M:
                    return "S_INIT_M";
                case StateType.S_CONFIG_M:
                    return "S_CONFIG_M";
                case StateType.S_BALANCE_M:
                    return "S_BALANCE_M";
                // For example, StateName(StateType.S_INIT_M_TU) skips every earlier case, matches
                // this one and yields the eleven-character string "S_INIT_M_TU"; the _M, _M_TU
                // pairs around it are matched the same way, one value per case.
                case StateType.S_INIT_M_TU:
                    return "S_INIT_M_TU";
                case StateType.S_CONFIG_M_TU:
                    return "S_CONFIG_M_TU";
                case StateType.S_BALANCE_M_TU:
                    return "S_BALANCE_M_TU";
                case StateType.S_MENU:
                    return "S_MENU";
                case StateType.S_MENU_TU:
                    return "S_MENU_TU";
                case StateType.S_MENU_2:
                    return "S_MENU_2";
                case StateType.S_MENU_2_TU:
                    return "S_MENU_2_TU";
                case StateType.S_MENU_5:
                    return "S_MENU_5";
                case StateType.S_MENU_5_TU:
                    return "S_MENU_5_TU";
                // The S_PAT_ group runs from here through S_PAT_ERROR_TIMEOUT. Some of its lines
                // carry trailing spaces after the semicolon, which do not affect the returned
                // strings.
                case StateType.S_PAT:
                    return "S_PAT"; 
                case StateType.S_PAT_Q_ACTOR:
                    return "S_PAT_Q_ACTOR";
                case StateType.S_PAT_TEST_ACTOR_ID:
                    return "S_PAT_TEST_ACTOR_ID"; 
                case StateType.S_PAT_Q_ACTORPWD:
                    return "S_PAT_Q_ACTORPWD";
                case StateType.S_PAT_Q_ACTORPWD_2:
                    return "S_PAT_Q_ACTORPWD_2"; 
                case StateType.S_PAT_FIRST_STEP:
                    return "S_PAT_FIRST_STEP"; 
                case StateType.S_PAT_ACTOR_AUTH:
                    return "S_PAT_ACTOR_AUTH"; 
                case StateType.S_PAT_Q_REFERENZ:
                    return "S_PAT_Q_REFERENZ"; 
                case StateType.S_PAT_WAIT_AMOUNT:
                    return "S_PAT_WAIT_AMOUNT"; 
                case StateType.S_PAT_Q_RECHN:
                    return "S_PAT_Q_RECHN"; 
                case StateType.S_PAT_WAIT_BELEG:
                    return "S_PAT_WAIT_BELEG"; 
                case StateType.S_PAT_SHOW_AMOUNT:
                    return "S_PAT_SHOW_AMOUNT"; 
                case StateType.S_PAT_BAR:
                    return "S_PAT_BAR"; 
                case StateType.S_PAT_BAR_BELEG:
                    return "S_PAT_BAR_BELEG"; 
                case StateType.S_PAT_KARTE:
                    return "S_PAT_KARTE"; 
                case StateType.S_PAT_Q_RECHN_2:
                    return "S_PAT_Q_RECHN_2"; 
                case StateType.S_PAT_WAIT_BELEG_2:
                    return "S_PAT_WAIT_BELEG_2"; 
                case StateType.S_PAT_WAIT_AMOUNT_2:
                    return "S_PAT_WAIT_AMOUNT_2"; 
                case StateType.S_PAT_Q_SPLIT:
                    return "S_PAT_Q_SPLIT"; 
                case StateType.S_PAT_SHOW_AMOUNT_SPLIT:
                    return "S_PAT_SHOW_AMOUNT_SPLIT"; 
                case StateType.S_PAT_Q_SPLIT_ERROR:
                    return "S_PAT_Q_SPLIT_ERROR"; 
                case StateType.S_PAT_RECHNUNG_O:
                    return "S_PAT_RECHNUNG_O"; 
                case StateType.S_PAT_ERROR_REFNUM:
                    return "S_PAT_ERROR_REFNUM"; 
                case StateType.S_PAT_ERROR_ACTOR:
                    return "S_PAT_ERROR_ACTOR"; 
                case StateType.S_PAT_ERROR_TIMEOUT:
                    return "S_PAT_ERROR_TIMEOUT"; 
                // The S_PAYMIT_ members are the last named cases; any StateType member not listed
                // anywhere above falls to the default below.
                case StateType.S_PAYMIT_INIT:
                    return "S_PAYMIT_INIT"; 
                case StateType.S_PAYMIT_INIT_REQUESTED:
                    return "S_PAYMIT_INIT_REQUESTED"; 
                case StateType.S_PAYMIT_SCANNED:
                    return "S_PAYMIT_SCANNED"; 
                case StateType.S_PAYMIT_SCANNED_REQUESTED:
                    return "S_PAYMIT_SCANNED_REQUESTED"; 
                // The default makes the method return a non-null string for every input, so
                // callers can join the result into log text without a null check.
                default:
                    return "(unknown)";

            }
        }
        /// <summary>
        /// Maps one HandlerType to the method of the same name, passes msg along, and returns
        /// whatever int that method returns. The value is not interpreted here; it only flows back
        /// to the caller and into the log entry.
        /// </summary>
        int ProcessHandler(HandlerType s, Message msg)
        {
            // Neither local has an initializer, so the compiler requires every path through the
            // switch, default included, to assign both before the Format call; a new case that
            // forgets either one will not build.
            string s1;
            int r;

            // Each case calls its handler exactly once and then breaks, so one call never runs two
            // handlers, and the handler always runs before anything is logged.
            switch (s)
            {
                // If a handler throws, control leaves the switch before the logging lines run. In
                // that case no entry is appended for the call and the exception reaches the caller
                // unchanged.
                case HandlerType.eProcessDeviceAccess:
                    s1 = "ProcessDeviceAccess";
                    r = ProcessDeviceAccess(msg);
                    break;
                case HandlerType.eSendStatus:
                    s1 = "SendStatus";
                    r = SendStatus(msg);
                    break;
                case HandlerType.eDisplayCard:
                    s1 = "DisplayCard";
                    r = DisplayCard(msg);
                    break;
                // The s1 literals repeat the method names by hand, and the log text comes from
                // these strings, not from the call. A literal that does not match its call would
                // log a different name than the one that ran.
                case HandlerType.eProcessBalanceReq:
                    s1 = "ProcessBalanceReq";
                    r = ProcessBalanceReq(msg);
                    break;
                case HandlerType.eSendXactNotAllowed:
                    s1 = "SendXactNotAllowed";
                    r = SendXactNotAllowed(msg);
                    break;
                case HandlerType.eSendCommitNotAllowed:
                    s1 = "SendCommitNotAllowed";
                    r = SendCommitNotAllowed(msg);
                    break;
                case HandlerType.eSendCommitResponse:
                    s1 = "SendCommitResponse";
                    r = SendCommitResponse(msg);
                    break;
                case HandlerType.eProcessPrintTextAndSendResponse:
                    s1 = "ProcessPrintTextAndSendResponse";
                    r = ProcessPrintTextAndSendResponse(msg);
                    break;
                case HandlerType.eSendDCResponse:
                    s1 = "SendDCResponse";
                    r = SendDCResponse(msg);
                    break;
                case HandlerType.eSendDCResponseNotSupported:
                    s1 = "SendDCResponseNotSupported";
                    r = SendDCResponseNotSupported(msg);
                    break;
                case HandlerType.eSendDCResponseError:
                    s1 = "SendDCResponseError";
                    r = SendDCResponseError(msg);
                    break;
                // TestAmount and the other Test-, Is- and Eval- handlers are routed exactly like
                // the Send- ones; this switch treats their int the same as any other handler's.
                case HandlerType.eTestAmount:
                    s1 = "TestAmount";
                    r = TestAmount(msg);
                    break;
                case HandlerType.eSendPaymitNotAllowed:
                    s1 = "SendPaymitNotAllowed";
                    r = SendPaymitNotAllowed(msg);
                    break;
                case HandlerType.eSendPaymitNotAccepted:
                    s1 = "SendPaymitNotAccepted";
                    r = SendPaymitNotAccepted(msg);
                    break;
                case HandlerType.eEvalDeviceStatus:
                    s1 = "EvalDeviceStatus";
                    r = EvalDeviceStatus(msg);
                    break;
                case HandlerType.eFireTestMode:
                    s1 = "FireTestMode";
                    r = FireTestMode(msg);
                    break;
                case HandlerType.eSetClosed:
                    s1 = "SetClosed";
                    r = SetClosed(msg);
                    break;
                case HandlerType.eSetDisplay:
                    s1 = "SetDisplay";
                    r = SetDisplay(msg);
                    break;
                case HandlerType.eSetReaderState:
                    s1 = "SetReaderState";
                    r = SetReaderState(msg);
                    break;
                case HandlerType.eIsVending:
                    s1 = "IsVending";
                    r = IsVending(msg);
                    break;
                // StartDelayTimer, StopTimer and the other timer handlers are dispatched like the
                // rest, with msg passed in and their int returned. This method keeps no timer
                // state of its own.
                case HandlerType.eStartDelayTimer:
                    s1 = "StartDelayTimer";
                    r = StartDelayTimer(msg);
                    break;
                case HandlerType.eStopTimer:
                    s1 = "StopTimer";
                    r = StopTimer(msg);
                    break;
                case HandlerType.eSendCloseReply:
                    s1 = "SendCloseReply";
                    r = SendCloseReply(msg);
                    break;
                case HandlerType.eSendOpenReply:
                    s1 = "SendOpenReply";
                    r = SendOpenReply(msg);
                    break;
                case HandlerType.eSetOpen:
                    s1 = "SetOpen";
                    r = SetOpen(msg);
                    break;
                case HandlerType.eEvalMode:
                    s1 = "EvalMode";
                    r = EvalMode(msg);
                    break;
                case HandlerType.eSetCardState:
                    s1 = "SetCardState";
                    r = SetCardState(msg);
                    break;
                case HandlerType.eEvalTransactionType:
                    s1 = "EvalTransactionType";
                    r = EvalTransactionType(msg);
                    break;
                case HandlerType.eCardInserted:
                    s1 = "CardInserted";
                    r = CardInserted(msg);
                    break;
                case HandlerType.eSetReaderOpen:
                    s1 = "SetReaderOpen";
                    r = SetReaderOpen(msg);
                    break;
                case HandlerType.eSetReaderClosed:
                    s1 = "SetReaderClosed";
                    r = SetReaderClosed(msg);
                    break;
                case HandlerType.ePaymitInitResponse:
                    s1 = "PaymitInitResponse";
                    r = PaymitInitResponse(msg);
                    break;
                case HandlerType.eSendStatusA5:
                    s1 = "SendStatusA5";
                    r = SendStatusA5(msg);
                    break;
                case HandlerType.eStartTimeoutTimer:
                    s1 = "StartTimeoutTimer";
                    r = StartTimeoutTimer(msg);
                    break;
                case HandlerType.eSendXactError:
                    s1 = "SendXactError";
                    r = SendXactError(msg);
                    break;
                case HandlerType.eSetErrorTimeout:
                    s1 = "SetErrorTimeout";
                    r = SetErrorTimeout(msg);
                    break;
                case HandlerType.eSetErrorAborted:
                    s1 = "SetErrorAborted";
                    r = SetErrorAborted(msg);
                    break;
                case HandlerType.eIsSilentAbort:
                    s1 = "IsSilentAbort";
                    r = IsSilentAbort(msg);
                    break;
                case HandlerType.eInsertPaymitCard:
                    s1 = "InsertPaymitCard";
                    r = InsertPaymitCard(msg);
                    break;
                case HandlerType.eEjectCard:
                    s1 = "EjectCard";
                    r = EjectCard(msg);
                    break;
                case HandlerType.eIsEjected:
                    s1 = "IsEjected";
                    r = IsEjected(msg);
                    break;
                case HandlerType.eSendPaymitOther:
                    s1 = "SendPaymitOther";
                    r = SendPaymitOther(msg);
                    break;
                case HandlerType.eProcessStorno:
                    s1 = "ProcessStorno";
                    r = ProcessStorno(msg);
                    break;
                case HandlerType.eProcessDebitPreauth:
                    s1 = "ProcessDebitPreauth";
                    r = ProcessDebitPreauth(msg);
                    break;
                case HandlerType.eLoadManCard:
                    s1 = "LoadManCard";
                    r = LoadManCard(msg);
                    break;
                case HandlerType.eTestTIP:
                    s1 = "TestTIP";
                    r = TestTIP(msg);
                    break;
                case HandlerType.eTestCurrencyAndDCCAndLoy:
                    s1 = "TestCurrencyAndDCCAndLoy";
                    r = TestCurrencyAndDCCAndLoy(msg);
                    break;
                case HandlerType.eSendXactErrorS:
                    s1 = "SendXactErrorS";
                    r = SendXactErrorS(msg);
                    break;
                case HandlerType.eInitEdit:
                    s1 = "InitEdit";
                    r = InitEdit(msg);
                    break;
                case HandlerType.eEndEdit:
                    s1 = "EndEdit";
                    r = EndEdit(msg);
                    break;
                case HandlerType.eSaveTIPAmount:
                    s1 = "SaveTIPAmount";
                    r = SaveTIPAmount(msg);
                    break;
                case HandlerType.eSendXactError2:
                    s1 = "SendXactError2";
                    r = SendXactError2(msg);
                    break;
                case HandlerType.eSendXactError4:
                    s1 = "SendXactError4";
                    r = SendXactError4(msg);
                    break;
                case HandlerType.eSetCardLang:
                    s1 = "SetCardLang";
                    r = SetCardLang(msg);
                    break;
                case HandlerType.eSendXactResponse2:
                    s1 = "SendXactResponse2";
                    r = SendXactResponse2(msg);
                    break;
                case HandlerType.eHasCard:
                    s1 = "HasCard";
                    r = HasCard(msg);
                    break;
                // For example, with s = HandlerType.eCommitOk and CommitOk returning 1, s1 becomes
                // "CommitOk" and r is 1. The entry " CommitOk(1)" is then appended to smLog, and 1
                // is returned.
                case HandlerType.eCommitOk:
                    s1 = "CommitOk";
                    r = CommitOk(msg);
                    break;
                case HandlerType.eStartCommitTimer:
                    s1 = "StartCommitTimer";
                    r = StartCommitTimer(msg);
                    break;
                case HandlerType.eCommitNok:
                    s1 = "CommitNok";
                    r = CommitNok(msg);
                    break;
                case HandlerType.ePrintReceiptOnEFT:
                    s1 = "PrintReceiptOnEFT";
                    r = PrintReceiptOnEFT(msg);
                    break;
                case HandlerType.eSendXactResponse:
                    s1 = "SendXactResponse";
                    r = SendXactResponse(msg);
                    break;
                case HandlerType.eSendXactError3:
                    s1 = "SendXactError3";
                    r = SendXactError3(msg);
                    break;
                case HandlerType.eSetDCCSelectedAndSwitchPhase:
                    s1 = "SetDCCSelectedAndSwitchPhase";
                    r = SetDCCSelectedAndSwitchPhase(msg);
                    break;
                case HandlerType.eSendProcessNotificationDCC:
                    s1 = "SendProcessNotificationDCC";
                    r = SendProcessNotificationDCC(msg);
                    break;
                case HandlerType.eIsDCC:
                    s1 = "IsDCC";
                    r = IsDCC(msg);
                    break;
                case HandlerType.eSendProcessNotificationLoy:
                    s1 = "SendProcessNotificationLoy";
                    r = SendProcessNotificationLoy(msg);
                    break;
                case HandlerType.eIsBalanceAllowed:
                    s1 = "IsBalanceAllowed";
                    r = IsBalanceAllowed(msg);
                    break;
                case HandlerType.eSendNotAllowed:
                    s1 = "SendNotAllowed";
                    r = SendNotAllowed(msg);
                    break;
                case HandlerType.eIsBalanceOk:
                    s1 = "IsBalanceOk";
                    r = IsBalanceOk(msg);
                    break;
                case HandlerType.eProcessBalanceReqTA:
                    s1 = "ProcessBalanceReqTA";
                    r = ProcessBalanceReqTA(msg);
                    break;
                case HandlerType.eSendTryLater:
                    s1 = "SendTryLater";
                    r = SendTryLater(msg);
                    break;
                case HandlerType.eConstructDCCExRateReceipt:
                    s1 = "ConstructDCCExRateReceipt";
                    r = ConstructDCCExRateReceipt(msg);
                    break;
                case HandlerType.ePrintReceipt:
                    s1 = "PrintReceipt";
                    r = PrintReceipt(msg);
                    break;
                // SetBusy and ResetBusy are separate cases, and this switch does nothing to pair
                // them. Which of them runs, and when, depends only on the HandlerType the caller
                // passes in.
                case HandlerType.eSetBusy:
                    s1 = "SetBusy";
                    r = SetBusy(msg);
                    break;
                case HandlerType.eIsInitOk:
                    s1 = "IsInitOk";
                    r = IsInitOk(msg);
                    break;
                case HandlerType.eConstructInitReceipt:
                    s1 = "ConstructInitReceipt";
                    r = ConstructInitReceipt(msg);
                    break;
                case HandlerType.eSendDCResponseNok:
                    s1 = "SendDCResponseNok";
                    r = SendDCResponseNok(msg);
                    break;
                case HandlerType.eResetBusy:
                    s1 = "ResetBusy";
                    r = ResetBusy(msg);
                    break;
                case HandlerType.eDoConfig:
                    s1 = "DoConfig";
                    r = DoConfig(msg);
                    break;
                case HandlerType.eIsInitAlso:
                    s1 = "IsInitAlso";
                    r = IsInitAlso(msg);
                    break;
                case HandlerType.eSendDCResponseConfig:
                    s1 = "SendDCResponseConfig";
                    r = SendDCResponseConfig(msg);
                    break;
                case HandlerType.eSendDCResponseDownload:
                    s1 = "SendDCResponseDownload";
                    r = SendDCResponseDownload(msg);
                    break;
                case HandlerType.eSendDCResponseSubmit:
                    s1 = "SendDCResponseSubmit";
                    r = SendDCResponseSubmit(msg);
                    break;
                case HandlerType.eClearBalancedValues:
                    s1 = "ClearBalancedValues";
                    r = ClearBalancedValues(msg);
                    break;
                // The PAT handlers, from EvalPATMode down through TestSplitBetragAndSave, are
                // plain entries in the same table. Their order carries no meaning, since only the
                // matching case runs.
                case HandlerType.eEvalPATMode:
                    s1 = "EvalPATMode";
                    r = EvalPATMode(msg);
                    break;
                case HandlerType.eSavePATMode:
                    s1 = "SavePATMode";
                    r = SavePATMode(msg);
                    break;
                case HandlerType.eSavePATActor:
                    s1 = "SavePATActor";
                    r = SavePATActor(msg);
                    break;
                case HandlerType.eAbortPATFlow:
                    s1 = "AbortPATFlow";
                    r = AbortPATFlow(msg);
                    break;
                case HandlerType.eStartECRTimeoutTimer:
                    s1 = "StartECRTimeoutTimer";
                    r = StartECRTimeoutTimer(msg);
                    break;
                case HandlerType.eRequestPATActorAuth:
                    s1 = "RequestPATActorAuth";
                    r = RequestPATActorAuth(msg);
                    break;
                case HandlerType.eSavePATActorPwd:
                    s1 = "SavePATActorPwd";
                    r = SavePATActorPwd(msg);
                    break;
                case HandlerType.eTestActorPwd:
                    s1 = "TestActorPwd";
                    r = TestActorPwd(msg);
                    break;
                case HandlerType.eEvalPATIsOneStepMode:
                    s1 = "EvalPATIsOneStepMode";
                    r = EvalPATIsOneStepMode(msg);
                    break;
                case HandlerType.eSavePATReferenz:
                    s1 = "SavePATReferenz";
                    r = SavePATReferenz(msg);
                    break;
                case HandlerType.eRequestPATAmount:
                    s1 = "RequestPATAmount";
                    r = RequestPATAmount(msg);
                    break;
                case HandlerType.eRequestBeleg:
                    s1 = "RequestBeleg";
                    r = RequestBeleg(msg);
                    break;
                case HandlerType.eSetFullAmount:
                    s1 = "SetFullAmount";
                    r = SetFullAmount(msg);
                    break;
                case HandlerType.eRequestBarTrans:
                    s1 = "RequestBarTrans";
                    r = RequestBarTrans(msg);
                    break;
                case HandlerType.ePrintBarBeleg:
                    s1 = "PrintBarBeleg";
                    r = PrintBarBeleg(msg);
                    break;
                case HandlerType.eStartBelegTimeoutTimer:
                    s1 = "StartBelegTimeoutTimer";
                    r = StartBelegTimeoutTimer(msg);
                    break;
                case HandlerType.eRequestKarteTrans:
                    s1 = "RequestKarteTrans";
                    r = RequestKarteTrans(msg);
                    break;
                case HandlerType.eRequestBelegPaid:
                    s1 = "RequestBelegPaid";
                    r = RequestBelegPaid(msg);
                    break;
                case HandlerType.eTestSplitBetragAndSave:
                    s1 = "TestSplitBetragAndSave";
                    r = TestSplitBetragAndSave(msg);
                    break;
                case HandlerType.eStartDispTimeoutTimer:
                    s1 = "StartDispTimeoutTimer";
                    r = StartDispTimeoutTimer(msg);
                    break;
                // SendPaymitAborted through SendPaymitResult are the last named cases. The earlier
                // Paymit handlers, such as PaymitInitResponse and InsertPaymitCard, sit higher up
                // and are reached the same way.
                case HandlerType.eSendPaymitAborted:
                    s1 = "SendPaymitAborted";
                    r = SendPaymitAborted(msg);
                    break;
                case HandlerType.eStartPaymitTimer:
                    s1 = "StartPaymitTimer";
                    r = StartPaymitTimer(msg);
                    break;
                case HandlerType.eSendPaymitOpen:
                    s1 = "SendPaymitOpen";
                    r = SendPaymitOpen(msg);
                    break;
                case HandlerType.eSendPaymitResult:
                    s1 = "SendPaymitResult";
                    r = SendPaymitResult(msg);
                    break;

                // A HandlerType value with no case calls nothing and returns 0, logged as "
                // (unknown)(0)". A caller cannot tell that result from a handler that really
                // returned 0, so each new HandlerType member needs a case here.
                default:
                    s1 = "(unknown)";
                    r = 0;
                    break;
            }
            // smLogBuf is a member, not a local, so every call overwrites it and afterwards it
            // holds only the most recent entry. The leading space separates entries: calls for
            // EvalMode returning 0 and then SetOpen returning 1 leave " EvalMode(0) SetOpen(1)" at
            // the end of smLog.
            smLogBuf = string.Format(" {0}({1})", s1, r);
            // Entries build up in call order, and nothing in this method clears or trims smLog, so
            // each dispatch lengthens it by one entry. Any text a handler adds to smLog while it
            // runs comes before that handler's own entry.
            smLog += smLogBuf;
            // r is returned exactly as the handler gave it, after logging, so the log already
            // shows the value the caller is about to receive.
            return r;
        }



	};
}
