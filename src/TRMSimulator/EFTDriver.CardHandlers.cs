/*
 * Implements the per-message action routines of the EFT terminal simulator driver. Each routine
 * takes a Message, reads or updates the shared static state in EFTState, EFTmsgValues and
 * EFTSettings, and returns an integer outcome. Test routines such as EvalMode, IsVending or
 * EvalPATMode only return a code. Reply routines first fill EFTmsgValues fields and then post a
 * message through Globals.mh, either to Globals.activeDriver or back to Globals.eftdrv.
 * LoadManCard turns a manually entered card string into a loaded card using a Luhn check and the
 * Cards range and brand tables. The PAT routines move amounts and edit-field text between the main
 * form, EFTState and EFTmsgValues, and ProcessPrintTextAndSendResponse runs a timer-driven
 * sub-state machine that collects print text and answers print requests.
 */
using System;

namespace TRMSimulator
{
    public partial class EFTDriver : MessageTarget
    {
        //================ protected Fields ==========================/
        private byte actualBalanceRequestType = 0xFF;

        /// <summary>
        /// Buffer for print-request text in ProcessPrintTextAndSendResponse: a type 1 request
        /// replaces it, types 2 and 3 append to it, and a type 9 request in print state 1 clears
        /// it; it is shown only when the print state 2 timer fires.
        /// </summary>
        private string PrintOnEFTString = "";

        /// <summary>
        /// Handler identifiers with explicit consecutive values from 0 up to Invalid_Handler at
        /// 108. Changing or inserting values shifts the number every later member stands for.
        /// </summary>
        private enum HandlerType
        {
            eProcessDeviceAccess = 0,
            eSendStatus = 1,
            eDisplayCard = 2,
            eProcessBalanceReq = 3,
            eSendXactNotAllowed = 4,
            eSendCommitNotAllowed = 5,
            eSendCommitResponse = 6,
            eProcessPrintTextAndSendResponse = 7,
            eSendDCResponse = 8,
            eSendDCResponseNotSupported = 9,
            eSendDCResponseError = 10,
            eTestAmount = 11,
            eSendPaymitNotAllowed = 12,
            eSendPaymitNotAccepted = 13,
            eEvalDeviceStatus = 14,
            eFireTestMode = 15,
            eSetClosed = 16,
            eSetDisplay = 17,
            eSetReaderState = 18,
            eIsVending = 19,
            eStartDelayTimer = 20,
            eStopTimer = 21,
            eSendCloseReply = 22,
            eSendOpenReply = 23,
            eSetOpen = 24,
            eEvalMode = 25,
            eSetCardState = 26,
            eEvalTransactionType = 27,
            eCardInserted = 28,
            eSetReaderOpen = 29,
            eSetReaderClosed = 30,
            ePaymitInitResponse = 31,
            eSendStatusA5 = 32,
            eStartTimeoutTimer = 33,
            eSendXactError = 34,
            eSetErrorTimeout = 35,
            eSetErrorAborted = 36,
            eIsSilentAbort = 37,
            eInsertPaymitCard = 38,
            eEjectCard = 39,
            eIsEjected = 40,
            eSendPaymitOther = 41,
            eProcessStorno = 42,
            eProcessDebitPreauth = 43,
            eLoadManCard = 44,
            eTestTIP = 45,
            eTestCurrencyAndDCCAndLoy = 46,
            eSendXactErrorS = 47,
            eInitEdit = 48,
            eEndEdit = 49,
            eSaveTIPAmount = 50,
            eSendXactError2 = 51,
            eSendXactError4 = 52,
            eSetCardLang = 53,
            eSendXactResponse2 = 54,
            eHasCard = 55,
            eCommitOk = 56,
            eStartCommitTimer = 57,
            eCommitNok = 58,
            ePrintReceiptOnEFT = 59,
            eSendXactResponse = 60,
            eSendXactError3 = 61,
            eSetDCCSelectedAndSwitchPhase = 62,
            eSendProcessNotificationDCC = 63,
            eIsDCC = 64,
            eSendProcessNotificationLoy = 65,
            eIsBalanceAllowed = 66,
            eSendNotAllowed = 67,
            eIsBalanceOk = 68,
            eProcessBalanceReqTA = 69,
            eSendTryLater = 70,
            eConstructDCCExRateReceipt = 71,
            ePrintReceipt = 72,
            eSetBusy = 73,
            eIsInitOk = 74,
            eConstructInitReceipt = 75,
            eSendDCResponseNok = 76,
            eResetBusy = 77,
            eDoConfig = 78,
            eIsInitAlso = 79,
            eSendDCResponseConfig = 80,
            eSendDCResponseDownload = 81,
            eSendDCResponseSubmit = 82,
            eClearBalancedValues = 83,
            eEvalPATMode = 84,
            eSavePATMode = 85,
            eSavePATActor = 86,
            eAbortPATFlow = 87,
            eStartECRTimeoutTimer = 88,
            eRequestPATActorAuth = 89,
            eSavePATActorPwd = 90,
            eTestActorPwd = 91,
            eEvalPATIsOneStepMode = 92,
            eSavePATReferenz = 93,
            eRequestPATAmount = 94,
            eRequestBeleg = 95,
            eSetFullAmount = 96,
            eRequestBarTrans = 97,
            ePrintBarBeleg = 98,
            eStartBelegTimeoutTimer = 99,
            eRequestKarteTrans = 100,
            eRequestBelegPaid = 101,
            eTestSplitBetragAndSave = 102,
            eStartDispTimeoutTimer = 103,
            eSendPaymitAborted = 104,
            eStartPaymitTimer = 105,
            eSendPaymitOpen = 106,
            eSendPaymitResult = 107,
            Invalid_Handler = 108
        }

        /// <summary>
        /// Driver states with explicit consecutive values from 0 up to INVALID_STATE at 81.
        /// SetCardState, SetOpen and SavePATMode branch on several of these members.
        /// </summary>
        public enum StateType
        {
            S_START = 0,
            S_EVAL_STATE = 1,
            S_CLOSED = 2,
            S_CLOSING = 3,
            S_OPENING = 4,
            S_OPEN = 5,
            S_OPEN_VM = 6,
            S_INIT_XACT = 7,
            S_INIT_XACT_WAIT_CARD_RECOGNIZED = 8,
            S_XACT_WAIT_CARD = 9,
            S_WAIT_AMOUNT = 10,
            S_XACT_REVERSAL = 11,
            S_XACT_DEBIT_PREAUTH = 12,
            S_XACT_LOAD_MAN = 13,
            S_WAIT_CARD_RECOGNIZED = 14,
            S_TIP = 15,
            S_CURRENCY_NOT_ALLOWED = 16,
            S_WAIT_OK = 17,
            S_WAIT_AUTH = 18,
            S_WAIT_COMMIT_CARD = 19,
            S_WAIT_COMMIT = 20,
            S_END_COMMIT_CARD = 21,
            S_END_COMMIT = 22,
            S_END_COMMIT_NOK_CARD = 23,
            S_END_COMMIT_NOK = 24,
            S_ABORTED_CARD = 25,
            S_ABORTED_CARD_VM = 26,
            S_ABORTED_CARD_VM2 = 27,
            S_WAIT_CARD_REMOVE_VM = 28,
            S_ABORTED = 29,
            S_DCC_WAIT_CURR = 30,
            S_WAIT_OK_DCC = 31,
            S_DCC_WAIT_PHASE2 = 32,
            S_LOY_WAIT_PHASE2 = 33,
            S_BALANCE = 34,
            S_DCCEXRATE_TC = 35,
            S_INIT_TC = 36,
            S_CONFIG_TC = 37,
            S_SW_DOWNLOAD_TC = 38,
            S_SUBMIT_TC = 39,
            S_INIT_M = 40,
            S_CONFIG_M = 41,
            S_BALANCE_M = 42,
            S_INIT_M_TU = 43,
            S_CONFIG_M_TU = 44,
            S_BALANCE_M_TU = 45,
            S_MENU = 46,
            S_MENU_TU = 47,
            S_MENU_2 = 48,
            S_MENU_2_TU = 49,
            S_MENU_5 = 50,
            S_MENU_5_TU = 51,
            S_PAT = 52,
            S_PAT_Q_ACTOR = 53,
            S_PAT_TEST_ACTOR_ID = 54,
            S_PAT_Q_ACTORPWD = 55,
            S_PAT_Q_ACTORPWD_2 = 56,
            S_PAT_FIRST_STEP = 57,
            S_PAT_ACTOR_AUTH = 58,
            S_PAT_Q_REFERENZ = 59,
            S_PAT_WAIT_AMOUNT = 60,
            S_PAT_Q_RECHN = 61,
            S_PAT_WAIT_BELEG = 62,
            S_PAT_SHOW_AMOUNT = 63,
            S_PAT_BAR = 64,
            S_PAT_BAR_BELEG = 65,
            S_PAT_KARTE = 66,
            S_PAT_Q_RECHN_2 = 67,
            S_PAT_WAIT_BELEG_2 = 68,
            S_PAT_WAIT_AMOUNT_2 = 69,
            S_PAT_Q_SPLIT = 70,
            S_PAT_SHOW_AMOUNT_SPLIT = 71,
            S_PAT_Q_SPLIT_ERROR = 72,
            S_PAT_RECHNUNG_O = 73,
            S_PAT_ERROR_REFNUM = 74,
            S_PAT_ERROR_ACTOR = 75,
            S_PAT_ERROR_TIMEOUT = 76,
            S_PAYMIT_INIT = 77,
            S_PAYMIT_INIT_REQUESTED = 78,
            S_PAYMIT_SCANNED = 79,
            S_PAYMIT_SCANNED_REQUESTED = 80,
            INVALID_STATE = 81
        }

        //********************* protected Methods ************************
        protected int debugSM = 13;

        /// <summary>
        /// Sets controlResult to 0xFE before posting the DC response. This is distinct from the
        /// 0x01 used by SendDCResponseError and the 0xFF used by SendDCResponseNok.
        /// </summary>
        protected int SendDCResponseNotSupported(Message msg)
        {
            EFTmsgValues.controlResult = 0xFE;
            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);
            return 1;
        }

        protected int SendDCResponseError(Message msg)
        {
            EFTmsgValues.controlResult = 0x01;
            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Reports controlResult 0 when the PMS connection flag converts to true and 0xFF
        /// otherwise, then posts the DC response. If the flag is numeric, Convert.ToBoolean treats
        /// any nonzero value as connected.
        /// </summary>
        protected int SendDCResponseSubmit(Message msg)
        {
            if (Convert.ToBoolean(EFTState.bConnectionPMS))
            {
                EFTmsgValues.controlResult = 0;
            }
            else
            {
                EFTmsgValues.controlResult = 0xFF;
            }

            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Uses the same connection rule and result codes as SendDCResponseSubmit: 0 if
        /// bConnectionPMS is true, else 0xFF.
        /// </summary>
        protected int SendDCResponseDownload(Message msg)
        {
            if (Convert.ToBoolean(EFTState.bConnectionPMS))
            {
                EFTmsgValues.controlResult = 0;
            }
            else
            {
                EFTmsgValues.controlResult = 0xFF;
            }

            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Follows the same connected/not-connected rule as the Submit and Download responses, so
        /// all three report the same code for the same connection state.
        /// </summary>
        protected int SendDCResponseConfig(Message msg)
        {
            if (Convert.ToBoolean(EFTState.bConnectionPMS))
            {
                EFTmsgValues.controlResult = 0;
            }
            else
            {
                EFTmsgValues.controlResult = 0xFF;
            }

            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Always answers with controlResult 0xFF, the same code the Submit, Download and Config
        /// responses use when there is no PMS connection.
        /// </summary>
        protected int SendDCResponseNok(Message msg)
        {
            EFTmsgValues.controlResult = 0xFF;
            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Delegates the card display to the main form and always returns 1.
        /// </summary>
        protected int DisplayCard(Message msg)
        {
            Globals.mainForm.DisplayCard();
            return 1;
        }

        /// <summary>
        /// Posts E_TEST to the EFT driver itself (Globals.eftdrv) rather than to the active driver.
        /// </summary>
        protected int FireTestMode(Message msg)
        {
            Globals.mh.MsgSend(MessageType.E_TEST, Globals.eftdrv);
            return 1;
        }

        /// <summary>
        /// Sends E_NO only when the reader is empty. When a card is present nothing is sent, and
        /// the return value is 1 either way, so the result is carried by the message alone.
        /// </summary>
        protected int HasCard(Message msg)
        {
            if (EFTState.ReaderState == EFTState.ReaderStateType.empty)
            {
                Globals.mh.MsgSend(MessageType.E_NO, Globals.eftdrv);
            }
            return 1;
        }

        /// <summary>
        /// Luhn checksum. Walks the string from the right, doubling every second digit starting
        /// with the second from the right and subtracting 9 from doubled values above 9, then
        /// returns the sum mod 10, so 0 means valid. Example "79927398713": the digits sum to 70
        /// after doubling, and the function returns 0. An empty string also returns 0. Characters
        /// are turned into digits by subtracting '0', so input is expected to hold only digits.
        /// </summary>
        private int CheckLuhn(string t)
        {
            int m = 0;
            int inum;
            bool flag = false;
            for (int i = t.Length - 1; i >= 0; --i)
            {
                // Turns the character into its digit value, for example '7' - '0' gives 7.
                inum = t[i] - '0';
                if (flag)
                {
                    inum *= 2;
                    if (inum > 9)
                    {
                        // A doubled digit from 10 to 18 becomes the sum of its two digits, for
                        // example 8 doubled is 16, and 16 - 9 gives 7.
                        inum -= 9;
                    }
                }
                m += inum;
                flag = !flag;
            }
            return (m % 10);
        }

        /// <summary>
        /// Validates EFTmsgValues.track2 as a manual card entry and loads it as the reader card.
        /// The string must be at least 5 characters long, start with 'B', and hold a 'D' that ends
        /// the card number. Example "B79927398713D99" yields "79927398713", which passes the Luhn
        /// check. Every failure sets errorStatusCode 611 and a text and posts E_NOT_OK; success
        /// posts E_OK. Every path returns 1, so callers learn the outcome only from the message.
        /// </summary>
        protected int LoadManCard(Message msg)
        {
            String tkn = EFTmsgValues.track2;
            if (tkn.Length < 5)
            {
                DebugPrint.Print(2, "[EFTDriver::LoadManCard] card number to short");
                EFTmsgValues.errorStatusCode = 611;
                EFTmsgValues.errorStatusText = "Kartenfehler";
                Globals.mh.MsgSend(MessageType.E_NOT_OK, Globals.eftdrv);
                return 1;
            }
            if (tkn[0] == 'B')
            {
                // Drops the leading 'B' so that the index of 'D' found next equals the length of
                // the card number.
                tkn = tkn.Substring(1);
                int ndx = tkn.IndexOf('D');
                // IndexOf returns -1 when there is no 'D' and 0 when 'D' directly follows the 'B'.
                // Both cases are rejected, so the card number is never empty.
                if (ndx > 0)
                {
                    tkn = tkn.Substring(0, ndx);

                }
                else
                {
                    DebugPrint.Print(2, "[EFTDriver::LoadManCard] card number: delimiter for Expdate missing");
                    EFTmsgValues.errorStatusCode = 611;
                    EFTmsgValues.errorStatusText = "Kartenfehler";
                    Globals.mh.MsgSend(MessageType.E_NOT_OK, Globals.eftdrv);
                    return 1;
                }
                if (CheckLuhn(tkn) == 0)
                {
                    int cardid = Cards.GetCardIdFromCardNumber(tkn);
                    // A card id of 0 means the number matched no configured card range.
                    if (cardid == 0)
                    {
                        DebugPrint.Print(2, "[EFTDriver::LoadManCard] card number not in defined card number ranges");
                        EFTmsgValues.errorStatusCode = 611;
                        EFTmsgValues.errorStatusText = "Karte unbekannt";
                        Globals.mh.MsgSend(MessageType.E_NOT_OK, Globals.eftdrv);
                        return 1;
                    }
                    // The brand is the card id divided by 100 with integer division, for example
                    // card id 1203 gives brand 12. The brand must appear in Cards.activeBrands.
                    int brandID = cardid / 100;
                    bool foundbrand = false;
                    foreach (var brand in Cards.activeBrands)
                    {
                        if (brand.id == brandID)
                        {
                            foundbrand = true;
                            break;
                        }
                    }
                    if (!foundbrand)
                    {
                        DebugPrint.Print(2, "[EFTDriver::LoadManCard] card number: brand not configured");
                        EFTmsgValues.errorStatusCode = 611;
                        EFTmsgValues.errorStatusText = "Karte unbekannt";
                        Globals.mh.MsgSend(MessageType.E_NOT_OK, Globals.eftdrv);
                        return 1;
                    }
                    var card = Cards.GetCard(cardid);
                    // The entered number is written onto the card object returned by GetCard
                    // before it is handed to EFTState.LoadManCard.
                    card.cardNumber = tkn;
                    EFTState.LoadManCard(card);
                }
                else
                {
                    DebugPrint.Print(2, "[EFTDriver::LoadManCard] card number: Luhn check failed");
                    EFTmsgValues.errorStatusCode = 611;
                    EFTmsgValues.errorStatusText = "Kartenfehler";
                    Globals.mh.MsgSend(MessageType.E_NOT_OK, Globals.eftdrv);
                    return 1;
                }
                // Marks the track as manually entered. This is set only on the success path,
                // before E_OK is posted.
                EFTmsgValues.trackReadMethod = 'M';
                Globals.mh.MsgSend(MessageType.E_OK, Globals.eftdrv);
            }
            else
            {
                DebugPrint.Print(2, "[EFTDriver::LoadManCard] card number: start sign missing");
                EFTmsgValues.errorStatusCode = 611;
                EFTmsgValues.errorStatusText = "Kartenfehler";
                Globals.mh.MsgSend(MessageType.E_NOT_OK, Globals.eftdrv);
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Returns 2 for the comfortpay terminal type and 1 for every other type.
        /// </summary>
        protected int EvalMode(Message msg)
        {
            if (EFTSettings.TerminalType == EFTSettings.TerminalTypes.comfortpay)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Classifies the transaction type. Debit, preauth, cash advance and credit return 1,
        /// reversal returns 2, and EFT_X_DEBIT_PREAUT returns 3. Any other type posts
        /// EFT_M_XACT_ERROR with status 0x025C and returns 0.
        /// </summary>
        protected int EvalTransactionType(Message msg)
        {
            switch (EFTmsgValues.transactionType)
            {
                case EFT_XACT_TYPE.EFT_X_DEBIT:
                case EFT_XACT_TYPE.EFT_X_PREAUTH:
                case EFT_XACT_TYPE.EFT_X_CASH_ADVANCE:
                case EFT_XACT_TYPE.EFT_X_CREDIT:
                    return 1;

                case EFT_XACT_TYPE.EFT_X_DEBIT_WITH_CB:
                    // For debit with cashback, a fixed fee of 150 and amountOther are added to
                    // reqAmount, for example reqAmount 1000 with amountOther 2000 becomes 3150.
                    // The addition updates reqAmount in place, so each call adds again.
                    EFTmsgValues.feeAmount = 150;
                    EFTmsgValues.reqAmount += EFTmsgValues.amountOther + EFTmsgValues.feeAmount;
                    return 1;

                case EFT_XACT_TYPE.EFT_X_REVERSAL:
                    return 2;

                case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                    return 3;

                default:
                    EFTmsgValues.errorStatusCode = 0x025C;
                    // The error text is looked up from the same code that is stored in
                    // errorStatusCode, so the two always match.
                    EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(0x025C);
                    Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
                    return 0;
            }
        }

        /// <summary>
        /// Maps the current eftstate to the cardProcessingInfo value reported for the card. States
        /// not listed here leave cardProcessingInfo unchanged. Always returns 1.
        /// </summary>
        protected int SetCardState(Message msg)
        {
            switch (eftstate)
            {
                case StateType.S_OPEN:
                    {
                        EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.WaitingCard;
                        break;
                    }

                case StateType.S_INIT_XACT:
                case StateType.S_XACT_WAIT_CARD:
                    {
                        EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.ReadingCard;
                        break;
                    }

                case StateType.S_WAIT_CARD_RECOGNIZED:
                    {
                        EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.ApplicationSelected;
                        break;
                    }

                case StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
                    {
                        EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.WaitProceed;
                        break;
                    }

                case StateType.S_WAIT_OK:
                    {
                        EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.PINEntry;
                        break;
                    }

                case StateType.S_WAIT_AMOUNT:
                case StateType.S_WAIT_AUTH:
                case StateType.S_WAIT_COMMIT_CARD:
                case StateType.S_END_COMMIT:
                case StateType.S_END_COMMIT_NOK_CARD:
                    {
                        // In the payment stages, the value depends on the reader:
                        // ProcessingPayment while a card is loaded, Empty otherwise, including
                        // after EjectCard has set the reader to ejected or empty.
                        if (EFTState.ReaderState == EFTState.ReaderStateType.loaded)
                        {
                            EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.ProcessingPayment;
                        }
                        else
                        {
                            EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
                        }
                        break;
                    }
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 for a vending setup and 2 otherwise. CardInserted uses the opposite mapping.
        /// </summary>
        protected int IsVending(Message msg)
        {
            if (EFTSettings.isVending())
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Selects the PAT branch. An active PAT transaction returns 5 regardless of PARCPMethod.
        /// Otherwise method 10 returns 1, methods 11 and 20 return 2, methods 40 and 41 return 3,
        /// and method 42 returns 4. Any other method returns 0.
        /// </summary>
        protected int EvalPATMode(Message msg)
        {
            if (EFTState.PARIsInPATTransaction)
            {
                return 5;
            }
            if (EFTState.PARCPMethod == 10)
            {
                return 1;
            }
            if (EFTState.PARCPMethod == 11 || EFTState.PARCPMethod == 20)
            {
                return 2;
            }
            if (EFTState.PARCPMethod == 40 || EFTState.PARCPMethod == 41)
            {
                return 3;
            }
            if (EFTState.PARCPMethod == 42)
            {
                return 4;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 for PARCPMethod 10, 11 or 40 and 2 for every other value, including 20, 41 and
        /// 42.
        /// </summary>
        protected int EvalPATIsOneStepMode(Message msg)
        {
            if (EFTState.PARCPMethod == 10 || EFTState.PARCPMethod == 11 || EFTState.PARCPMethod == 40)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// The password is compared only for PARCPMethod 42. For any other method the result is 2
        /// without a comparison; for 42 it is 1 only when the received dcrPARActorPwd equals the
        /// stored PARActorPwd.
        /// </summary>
        protected int TestActorPwd(Message msg)
        {
            if (EFTState.PARCPMethod != 42)
            {
                return 2;
            }
            if (EFTmsgValues.dcrPARActorPwd == EFTmsgValues.PARActorPwd)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Closing resets the active language to the configured terminal language and marks the
        /// device closed. Always returns 1.
        /// </summary>
        protected int SetClosed(Message msg)
        {
            EFTState.actualLanguage = EFTSettings.trmLanguage;
            EFTState.DeviceState = EFTState.DeviceStateType.closed;
            return 1;
        }

        /// <summary>
        /// Opens the device. The language is reset only when state is S_OPEN, while ecrSeq is
        /// incremented on every call.
        /// </summary>
        protected int SetOpen(Message msg)
        {
            if (state == StateType.S_OPEN)
            {
                EFTState.actualLanguage = EFTSettings.trmLanguage;
            }
            EFTState.ecrSeq++;
            // DeviceState is tested before it is set to open below, so actseq advances only on a
            // closed-to-open change and not on repeated opens.
            if (EFTState.DeviceState == EFTState.DeviceStateType.closed)
            {
                EFTmsgValues.actseq++;
            }
            EFTState.DeviceState = EFTState.DeviceStateType.open;
            return 1;
        }

        /// <summary>
        /// Returns 2 for a vending setup and 1 otherwise, which is the reverse of IsVending.
        /// </summary>
        protected int CardInserted(Message msg)
        {
            if (EFTSettings.isVending())
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Acts only when a card is loaded. A card of brand 28 goes straight to empty, and any
        /// other card becomes ejected. IsEjected then reports 1 only for the ejected case.
        /// </summary>
        protected int EjectCard(Message msg)
        {
            if (EFTState.ReaderState == EFTState.ReaderStateType.loaded)
            {
                if (EFTState.loadedCard.brandid == 28)
                {
                    EFTState.ReaderState = EFTState.ReaderStateType.empty;
                }
                else
                {
                    EFTState.ReaderState = EFTState.ReaderStateType.ejected;
                }
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 only while the reader is in the ejected state and 2 for loaded, empty or any
        /// other state.
        /// </summary>
        protected int IsEjected(Message msg)
        {
            if (EFTState.ReaderState == EFTState.ReaderStateType.ejected)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Starts input in the main form's edit field. EndEdit ends it, and the Save methods below
        /// read its text with GetEdit.
        /// </summary>
        protected int InitEdit(Message msg)
        {
            Globals.mainForm.BeginEdit();
            return 1;
        }

        protected int EndEdit(Message msg)
        {
            Globals.mainForm.EndEdit();
            return 1;
        }

        /// <summary>
        /// SavePATReferenz, SavePATActor and SavePATActorPwd all read the same edit field, so each
        /// must run while that field holds the entry for its own value.
        /// </summary>
        protected int SavePATReferenz(Message msg)
        {
            EFTmsgValues.PARReferenz = Globals.mainForm.GetEdit();
            return 1;
        }

        protected int SavePATActor(Message msg)
        {
            EFTmsgValues.PARActor = Globals.mainForm.GetEdit();
            return 1;
        }

        protected int SavePATActorPwd(Message msg)
        {
            EFTmsgValues.PARActorPwd = Globals.mainForm.GetEdit();
            return 1;
        }

        /// <summary>
        /// Each PAT request sets the PARTRMStatus and PARReqType pair first and then posts
        /// EFT_M_POS_ACTION_REQ to the active driver. The pair here is 6101 and 9901.
        /// </summary>
        protected int RequestPATAmount(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 6101;
            EFTmsgValues.PARReqType = 9901;
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// The status is fixed. The request type depends on PARCPMethod: 40 or 41 gives 9912, 42
        /// gives 9913, and any other method gives 9911.
        /// </summary>
        protected int RequestPATActorAuth(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 0x1771;
            if (EFTState.PARCPMethod == 40 || EFTState.PARCPMethod == 41)
            {
                EFTmsgValues.PARReqType = 9912;
            }
            else
            {
                if (EFTState.PARCPMethod == 42)
                {
                    EFTmsgValues.PARReqType = 9913;
                }
                else
                {
                    EFTmsgValues.PARReqType = 9911;
                }
            }
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Uses status 6901 with request type 0 and posts the same POS action request as the other
        /// PAT steps.
        /// </summary>
        protected int AbortPATFlow(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 6901;
            EFTmsgValues.PARReqType = 0;
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Uses status 6102 with request type 8901. Unlike RequestBelegPaid, it does not copy an
        /// amount into the message.
        /// </summary>
        protected int RequestBeleg(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 6102;
            EFTmsgValues.PARReqType = 8901;
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Copies EFTState.PARamount, the amount stored by SetFullAmount or TestSplitBetragAndSave,
        /// into the message before posting with request type 8902.
        /// </summary>
        protected int RequestBelegPaid(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 6102;
            EFTmsgValues.PARReqType = 8902;
            EFTmsgValues.PARamount = EFTState.PARamount;
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Returns 1 when the received dcrPARamount is positive and 2 when it is zero or negative.
        /// </summary>
        protected int TestAmount(Message msg)
        {
            if (EFTmsgValues.dcrPARamount > 0)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Takes the whole received amount as the amount to process. Later requests send it through
        /// EFTState.PARamount.
        /// </summary>
        protected int SetFullAmount(Message msg)
        {
            EFTState.PARamount = EFTmsgValues.dcrPARamount;
            return 1;
        }

        /// <summary>
        /// Reads a partial amount from the edit field in major units and stores it as cents in
        /// EFTState.PARamount. It returns 1 only if the text parses and the value is at most the
        /// received dcrPARamount; an equal value is accepted. Otherwise it returns 2 and PARamount
        /// is unchanged.
        /// </summary>
        protected int TestSplitBetragAndSave(Message msg)
        {
            string edit = Globals.mainForm.GetEdit();
            decimal userAmount;
            // TryParse uses the current culture's number format. The magnitude limit of
            // int.MaxValue / 100 (21474836.47) keeps the cast to int cents below from overflowing.
            if (!decimal.TryParse(edit, out userAmount) || Math.Abs(userAmount) > int.MaxValue / 100m)
            {
                return 2;
            }
            // Converts to cents and truncates toward zero, for example "12.34" gives 1234.001,
            // which becomes 1234, and "12.345" gives 1234.501, which also becomes 1234.
            int userCents = (int)(userAmount * new decimal(100) + new decimal(0.001));
            if (userCents <= EFTmsgValues.dcrPARamount)
            {
                EFTState.PARamount = userCents;
                return 1;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Sends a request with type 0x157E together with the stored EFTState.PARamount.
        /// </summary>
        protected int RequestBarTrans(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 6101;
            EFTmsgValues.PARReqType = 0x157E;
            EFTmsgValues.PARamount = EFTState.PARamount;
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Same as RequestBarTrans but with request type 0x1F6, again carrying the stored
        /// EFTState.PARamount.
        /// </summary>
        protected int RequestKarteTrans(Message msg)
        {
            EFTmsgValues.PARTRMStatus = 6101;
            EFTmsgValues.PARReqType = 0x1F6;
            EFTmsgValues.PARamount = EFTState.PARamount;
            Globals.mh.MsgSend(MessageType.EFT_M_POS_ACTION_REQ, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// Shows a fixed test receipt unless suppressReceiptOnEFT is nonzero. The (BR) markers are
        /// passed to PrintOnEFTShow as they are. Always returns 1.
        /// </summary>
        protected int PrintBarBeleg(Message msg)
        {
            if (EFTmsgValues.suppressReceiptOnEFT == 0)
            {
                string text = "Dies ist ein Bar Beleg(BR)";
                text = text + "nur so zum Test(BR)";
                Globals.PrintOnEFTShow(text);
            }
            return 1;
        }

        /// <summary>
        /// The PAT transaction flag is set only in S_PAT_KARTE and cleared in every other state.
        /// EvalPATMode checks this flag first and returns 5 while it is set.
        /// </summary>
        protected int SavePATMode(Message msg)
        {
            if (state == StateType.S_PAT_KARTE)
            {
                EFTState.PARIsInPATTransaction = true;
            }
            else
            {
                EFTState.PARIsInPATTransaction = false;
            }
            return 1;
        }

        /// <summary>
        /// Non-comfortpay terminals return at once without printing. On comfortpay, the test
        /// receipt is shown unless suppressReceiptOnEFT is nonzero.
        /// </summary>
        protected int PrintReceiptOnEFT(Message msg)
        {
            if (EFTSettings.TerminalType != EFTSettings.TerminalTypes.comfortpay)
            {
                return 1;
            }
            if (EFTmsgValues.suppressReceiptOnEFT == 0)
            {
                string text = "Dies ist ein EFT Beleg(BR)";
                text = text + "nur so zum Test(BR)";
                Globals.PrintOnEFTShow(text);
            }
            return 1;
        }

        /// <summary>
        /// Sub-state machine keyed by PrintOnEFTState (0 to 3) and msg.type. Print requests in
        /// states 0 and 1 start a timer, and the reply with the current EFTState.printerStatus is
        /// sent when that timer fires. Example: requests of type 1 "A", 2 "B" and 3 "C" build the
        /// buffer "ABC" and move to state 2. The next timer replies, moves to state 3 and shows
        /// "ABC", and the state 3 timer posts E_PRINT_FINISHED and returns to state 0. Request
        /// types other than 0, 1, 2, 3 and 9 get no reply in any state.
        /// </summary>
        protected int ProcessPrintTextAndSendResponse(Message msg)
        {
            switch (PrintOnEFTState)
            {
                case 0:
                    {
                        switch (msg.type)
                        {
                            case MessageType.EFT_M_PRINT_REQUEST:
                                switch (EFTmsgValues.printRequestType)
                                {
                                    case 0:
                                        Globals.mh.SetTimer(800, MessageType.E_PRINT_TIMER, this);
                                        break;

                                    case 1:
                                        // Type 1 starts a new buffer with the request text and
                                        // switches to collecting state 1.
                                        PrintOnEFTString = EFTmsgValues.printReqText;
                                        PrintOnEFTState = 1;
                                        Globals.mh.SetTimer(1200, MessageType.E_PRINT_TIMER, this);
                                        break;

                                    // In state 0 there is no buffer to extend, so types 2 and 3
                                    // are answered immediately with printerStatus 1 and no timer
                                    // is started.
                                    case 2:
                                        EFTmsgValues.printerStatus = 1;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;

                                    case 3:
                                        EFTmsgValues.printerStatus = 1;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;

                                    case 9:
                                        Globals.mh.SetTimer(800, MessageType.E_PRINT_TIMER, this);
                                        break;
                                }
                                break;

                            case MessageType.E_PRINT_TIMER:
                                EFTmsgValues.printerStatus = EFTState.printerStatus;
                                Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                break;
                        }
                        break;
                    }

                case 1:
                    {
                        switch (msg.type)
                        {
                            case MessageType.EFT_M_PRINT_REQUEST:
                                switch (EFTmsgValues.printRequestType)
                                {
                                    case 0:
                                        Globals.mh.SetTimer(800, MessageType.E_PRINT_TIMER, this);
                                        break;

                                    case 1:
                                        PrintOnEFTString = EFTmsgValues.printReqText;
                                        PrintOnEFTState = 1;
                                        Globals.mh.SetTimer(1200, MessageType.E_PRINT_TIMER, this);
                                        break;

                                    case 2:
                                        // Type 2 appends to the buffer and stays in state 1. Its
                                        // short timer value of 100 brings the reply sooner than
                                        // for the other types.
                                        PrintOnEFTString = PrintOnEFTString + EFTmsgValues.printReqText;
                                        PrintOnEFTState = 1;
                                        Globals.mh.SetTimer(100, MessageType.E_PRINT_TIMER, this);
                                        break;

                                    case 3:
                                        // Type 3 appends the last part and moves to state 2, where
                                        // only the timer is handled.
                                        PrintOnEFTString = PrintOnEFTString + EFTmsgValues.printReqText;
                                        PrintOnEFTState = 2;
                                        Globals.mh.SetTimer(1000, MessageType.E_PRINT_TIMER, this);
                                        break;

                                    case 9:
                                        // Type 9 discards the collected text and returns to state
                                        // 0.
                                        PrintOnEFTString = "";
                                        PrintOnEFTState = 0;
                                        Globals.mh.SetTimer(800, MessageType.E_PRINT_TIMER, this);
                                        break;
                                }
                                break;

                            case MessageType.E_PRINT_TIMER:
                                EFTmsgValues.printerStatus = EFTState.printerStatus;
                                Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                break;
                        }
                        break;
                    }

                case 2:
                    {
                        switch (msg.type)
                        {
                            // Only the timer is handled in state 2. Print requests that arrive
                            // before it fires get no reply. The timer sends the pending reply,
                            // moves to state 3, shows the buffer, and starts the timer that ends
                            // the display.
                            case MessageType.E_PRINT_TIMER:
                                EFTmsgValues.printerStatus = EFTState.printerStatus;
                                Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                PrintOnEFTState = 3;
                                Globals.PrintOnEFTShow(PrintOnEFTString);
                                Globals.mh.SetTimer(3000, MessageType.E_PRINT_TIMER, this);
                                break;
                        }
                        break;
                    }

                case 3:
                    {
                        switch (msg.type)
                        {
                            // While the text is being shown, every listed request type is answered
                            // at once with printerStatus 4 and the buffer is left unchanged.
                            case MessageType.EFT_M_PRINT_REQUEST:
                                switch (EFTmsgValues.printRequestType)
                                {
                                    case 0:
                                        EFTmsgValues.printerStatus = 4;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;

                                    case 1:
                                        EFTmsgValues.printerStatus = 4;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;

                                    case 2:
                                        EFTmsgValues.printerStatus = 4;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;

                                    case 3:
                                        EFTmsgValues.printerStatus = 4;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;

                                    case 9:
                                        EFTmsgValues.printerStatus = 4;
                                        Globals.mh.MsgSend(MessageType.EFT_M_PRINT_RESPONSE, Globals.activeDriver);
                                        break;
                                }
                                break;

                            case MessageType.E_PRINT_TIMER:
                                // The display is finished: E_PRINT_FINISHED goes back to this
                                // driver and the machine returns to state 0. The buffer keeps its
                                // text until the next type 1 or type 9 request.
                                Globals.mh.MsgSend(MessageType.E_PRINT_FINISHED, Globals.eftdrv);
                                PrintOnEFTState = 0;
                                break;
                        }
                        break;
                    }
            }
            return 1;
        }

        #region eftdriver2_constructor

        /// <summary>
        /// The constructor is empty; fields are set by their initializers.
        /// </summary>
        public EFTDriver()
        {
        }
        #endregion
    }
}
