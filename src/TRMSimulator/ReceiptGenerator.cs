/*
 * Builds fixed-width text receipts from shared static terminal state for terminal activation,
 * deactivation, day-end balance and transaction responses. BuildReceipt clears the static receipt
 * buffer, then emits the receipt row by row through AddText. AddText measures the text already on
 * the current row and either appends left text as is or pads right text so it ends exactly at
 * column width. Label/value pairs are written as a left call without a line break followed by a
 * right call with one, so the label sits at the left edge and its value flush right. Values are
 * read at call time from EFTmsgValues, EFTState, EFTSettings and Globals. For a transaction
 * response two copies are built: the first moves into customerReceipt and the second stays in
 * receipt.
 */
using System;

namespace TRMSimulator
{
    /// <summary>
    /// Class to generate receipts for standard terminal functions
    /// </summary>
    public static class ReceiptGenerator
    {
        #region Endline
        /// <summary>
        /// This property contains the correct EndLine string for the
        /// desired width of the receipt
        /// </summary>
        private static string endline
        {
            // Builds a fresh rule on every read, so it always matches the current width; with the
            // default width of 38 it is 38 underscores.
            get
            {
                string endline = "";
                // Padding an empty string to width fills it entirely with underscores; a width of
                // 0 gives an empty rule, and PadRight throws if width is negative.
                return endline.PadRight(width, '_');
            }
        }
        #endregion

        #region Receipt string to write on screen
        /// <summary>
        /// Receipt string to write on screen
        /// </summary>
        public static string receipt = "";
        /// <summary>
        /// Holds the first copy of the most recent transaction-response receipt; BuildReceipt does
        /// not clear it for other receipt types, so it keeps that copy until the next transaction
        /// response.
        /// </summary>
        public static string customerReceipt = "";
        #endregion

        #region Receipt string width
        /// <summary>
        /// Receipt line width
        /// </summary>
        public static int width = 38;
        #endregion

        /// <summary>
        /// Build a receipt of desired type according to current state
        /// (i.e. an receipt point of view)
        /// </summary>
        public static void BuildReceipt(MessageType receiptType)
        {   receipt = "";
            
            // Read once, so every date and time row in both copies of a transaction receipt comes
            // from the same instant; D2 pads each part to two digits, so a time of 9:05 prints as
            // 09:05.
            DateTime ReceiptDateTime = DateTime.Now;
            

            // Receipt types not listed here leave receipt empty, since it was cleared above, and
            // leave customerReceipt unchanged.
            switch (receiptType)
            {
                // Activation receipt: heading, blank line, date and time on one row, then terminal
                // id, EFTmsgValues.actseq, attendant and ECR id as label/value rows, closed by the
                // underscore rule.
                case MessageType.EFT_M_OPEN_RESPONSE:
                    AddText("Terminalaktivierung", ReceiptTextAlignment.receiptLeft, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    // Written without a line break so the following right-aligned time lands on
                    // the same row as the date.
                    AddText(ReceiptDateTime.Date.ToString("dd.MM.yyyy"), ReceiptTextAlignment.receiptLeft, false);
                    AddText(ReceiptDateTime.TimeOfDay.Hours.ToString("D2") 
                        + ":"
                        + ReceiptDateTime.TimeOfDay.Minutes.ToString("D2"), ReceiptTextAlignment.receiptRight, true);
                    AddText("Trm-Id:", ReceiptTextAlignment.receiptLeft, false);
                    // terminalId is passed without concatenation, so it must not be null, because
                    // AddText reads s.Length.
                    AddText(EFTmsgValues.terminalId, ReceiptTextAlignment.receiptRight, true);
                    AddText("Akt-Id:", ReceiptTextAlignment.receiptLeft, false);
                    // Prefixing with an empty string turns the value into text and turns null into
                    // an empty string, which keeps AddText from failing on s.Length.
                    AddText("" + EFTmsgValues.actseq, ReceiptTextAlignment.receiptRight, true);
                    AddText("Attendant:",  ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.cassier, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.ecrid, ReceiptTextAlignment.receiptRight, true);
                    AddText(endline, ReceiptTextAlignment.receiptLeft, true);
                    break;

                // Deactivation receipt matches the activation layout except for its heading, the
                // Attendant-Id label and an extra blank line before the rule.
                case MessageType.EFT_M_CLOSE_RESPONSE:
                    AddText("Terminaldeaktivierung", ReceiptTextAlignment.receiptLeft, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    AddText(ReceiptDateTime.Date.ToString("dd.MM.yyyy"), ReceiptTextAlignment.receiptLeft, false);
                    AddText(ReceiptDateTime.TimeOfDay.Hours.ToString("D2")
                        + ":"
                        + ReceiptDateTime.TimeOfDay.Minutes.ToString("D2"), ReceiptTextAlignment.receiptRight, true);
                    AddText("Trm-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTmsgValues.terminalId, ReceiptTextAlignment.receiptRight, true);
                    AddText("Akt-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.actseq, ReceiptTextAlignment.receiptRight, true);
                    AddText("Attendant-Id:",ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.cassier, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.ecrid, ReceiptTextAlignment.receiptRight, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    AddText(endline, ReceiptTextAlignment.receiptLeft, true);
                    break;

                // Day-end balance receipt uses the same rows as the deactivation receipt under its
                // own heading.
                case MessageType.EFT_M_BALANCE_RECORD:
                    AddText("Tagesabschluss", ReceiptTextAlignment.receiptLeft, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    AddText(ReceiptDateTime.Date.ToString("dd.MM.yyyy"), ReceiptTextAlignment.receiptLeft, false);
                    AddText(ReceiptDateTime.TimeOfDay.Hours.ToString("D2")
                        + ":"
                        + ReceiptDateTime.TimeOfDay.Minutes.ToString("D2"), ReceiptTextAlignment.receiptRight, true);
                    AddText("Trm-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTmsgValues.terminalId, ReceiptTextAlignment.receiptRight, true);
                    AddText("Akt-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.actseq, ReceiptTextAlignment.receiptRight, true);
                    AddText("Attendant-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.cassier, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.ecrid, ReceiptTextAlignment.receiptRight, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    AddText(endline, ReceiptTextAlignment.receiptLeft, true);
                    break;

                // Transaction response builds two copies in turn; everything up to the hand-off
                // into customerReceipt forms the first, shorter copy.
                case MessageType.EFT_M_XACT_RESPONSE:
                    // Each header line from the settings is written left-aligned on its own row; a
                    // null setting would make AddText fail on s.Length.
                    AddText(EFTSettings.headerline1, ReceiptTextAlignment.receiptLeft, true);
                    AddText(EFTSettings.headerline2, ReceiptTextAlignment.receiptLeft, true);
                    AddText(EFTSettings.headerline3, ReceiptTextAlignment.receiptLeft, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    AddText("Attendant-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.cassier, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.ecrid, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Seq:",ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.actseq, ReceiptTextAlignment.receiptRight, true);
                    AddText("EFT Ref-No:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTState.RefNumber, ReceiptTextAlignment.receiptRight, true);
                    // Only reversals get the extra row carrying the sequence number of the
                    // transaction being reversed.
                    if (EFTmsgValues.transactionType == EFT_XACT_TYPE.EFT_X_REVERSAL)
                    {
                        AddText("Original TrxSeqNum:",ReceiptTextAlignment.receiptLeft,false);
                        AddText(""+EFTState.TrxSeqNumOriginalTrx,ReceiptTextAlignment.receiptRight, true);
                    }
                    // An empty string with a line break adds a blank row, because AddText appends
                    // nothing and then the newline.
                    AddText("", ReceiptTextAlignment.receiptLeft, true);
                    // Picks the transaction title: EFT_X_DEBIT and EFT_X_DEBIT_PREAUT both print
                    // Buchung, and any type not listed prints Transaktion.
                    switch(EFTmsgValues.transactionType)
                    {
                        case EFT_XACT_TYPE.EFT_X_DEBIT:
                            AddText("Buchung", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_CREDIT:
                            AddText("Gutschrift", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_PREAUTH:
                            AddText("Pre-Authorization", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                            AddText("Buchung", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_REVERSAL:
                            // A reversal is titled after the type of the transaction it reverses,
                            // taken from EFTState.FunctionCodeOrig; an original type not listed
                            // prints just Storno.
                            switch (EFTState.FunctionCodeOrig)
                            {
                                case EFT_XACT_TYPE.EFT_X_DEBIT:
                                    AddText("Storno Buchung", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                case EFT_XACT_TYPE.EFT_X_CREDIT:
                                    AddText("Storno Gutschrift", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                case EFT_XACT_TYPE.EFT_X_PREAUTH:
                                    AddText("Storno Pre-Authorization", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                                    AddText("Storno Buchung", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                default:
                                    AddText("Storno", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                            }
                            break;
                        default:
                            AddText("Transaktion", ReceiptTextAlignment.receiptLeft, true);
                            break;
                    }
                    AddText("", ReceiptTextAlignment.receiptLeft, true);
                    AddText(ReceiptDateTime.Date.ToString("dd.MM.yyyy"), ReceiptTextAlignment.receiptLeft, false);
                    AddText(ReceiptDateTime.TimeOfDay.Hours.ToString("D2") 
                        + ":"
                        + ReceiptDateTime.TimeOfDay.Minutes.ToString("D2"),ReceiptTextAlignment.receiptRight, true);
                    AddText("Trm-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTmsgValues.terminalId, ReceiptTextAlignment.receiptRight, true);
                    AddText("Trx. Seq-Cnt:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTState.TrxSeqNum, ReceiptTextAlignment.receiptRight, true);
                    // A row whose value may be null is skipped when it is null, because AddText
                    // would throw on a null string.
                    if (EFTState.TrxRefNum != null)
                    {
                        AddText("Trx. Ref-No:", ReceiptTextAlignment.receiptLeft, false);
                        AddText(EFTState.TrxRefNum, ReceiptTextAlignment.receiptRight, true);
                    }
                    AddText("Auth. Code:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTState.AuthCodeS6, ReceiptTextAlignment.receiptRight, true);
                    AddText("Total-EFT:", ReceiptTextAlignment.receiptLeft, false);
                    // The amount is formatted by Globals.DisplayAmount from the currency and the
                    // authorized amount, then placed flush right.
                    AddText(Globals.DisplayAmount(EFTmsgValues.amountCurrency, EFTState.AuthAmount),
                        ReceiptTextAlignment.receiptRight, true);

                    // Hands the finished first copy to customerReceipt before the buffer is
                    // cleared; swapping these two steps would lose that copy.
                    customerReceipt = receipt;

                    // Clearing the buffer restarts AddText's line-length measurement at column
                    // zero for the second copy.
                    receipt = "";

                    // The second copy repeats the first copy's rows and adds Akt-Id, AID and EPF
                    // rows; it stays in receipt when the method returns.
                    AddText(EFTSettings.headerline1, ReceiptTextAlignment.receiptLeft, true);
                    AddText(EFTSettings.headerline2, ReceiptTextAlignment.receiptLeft, true);
                    AddText(EFTSettings.headerline3, ReceiptTextAlignment.receiptLeft, true);
                    AddText(" ", ReceiptTextAlignment.receiptLeft, true);
                    AddText("Attendant-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.cassier, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.ecrid, ReceiptTextAlignment.receiptRight, true);
                    AddText("ECR-Seq:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTmsgValues.actseq, ReceiptTextAlignment.receiptRight, true);
                    AddText("EFT Ref-No:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTState.RefNumber, ReceiptTextAlignment.receiptRight, true);
                    if (EFTmsgValues.transactionType == EFT_XACT_TYPE.EFT_X_REVERSAL)
                    {
                        AddText("Original Ref-No:", ReceiptTextAlignment.receiptLeft, false);
                        AddText("" + EFTState.TrxSeqNumOriginalTrx, ReceiptTextAlignment.receiptRight, true);
                    }
                    AddText("", ReceiptTextAlignment.receiptLeft, true);
                    switch(EFTmsgValues.transactionType)
                    {
                        case EFT_XACT_TYPE.EFT_X_DEBIT:
                            AddText("Buchung", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_CREDIT:
                            AddText("Gutschrift", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_PREAUTH:
                            AddText("Pre-Authorization", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                            AddText("Buchung", ReceiptTextAlignment.receiptLeft, true);
                            break;
                        case EFT_XACT_TYPE.EFT_X_REVERSAL:
                            switch (EFTState.FunctionCodeOrig)
                            {
                                case EFT_XACT_TYPE.EFT_X_DEBIT:
                                    AddText("Storno Buchung", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                case EFT_XACT_TYPE.EFT_X_CREDIT:
                                    AddText("Storno Gutschrift", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                case EFT_XACT_TYPE.EFT_X_PREAUTH:
                                    AddText("Storno Pre-Authorization", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                                    AddText("Storno Buchung", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                                default:
                                    AddText("Storno", ReceiptTextAlignment.receiptLeft, true);
                                    break;
                            }
                            
                            break;
                        default:
                            AddText("Transaktion", ReceiptTextAlignment.receiptLeft, true);
                            break;
                    }
                    AddText("", ReceiptTextAlignment.receiptLeft, true);
                    AddText(ReceiptDateTime.Date.ToString("dd.MM.yyyy"),ReceiptTextAlignment.receiptLeft, false);
                    AddText(ReceiptDateTime.TimeOfDay.Hours.ToString("D2")
                        + ":"
                        + ReceiptDateTime.TimeOfDay.Minutes.ToString("D2"), ReceiptTextAlignment.receiptRight, true);
                    AddText("Trm-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTmsgValues.terminalId, ReceiptTextAlignment.receiptRight, true);
                    AddText("Akt-Id:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("TODO", ReceiptTextAlignment.receiptRight, true);
                    // loadedCard itself is dereferenced here, so it must be set whenever a
                    // transaction receipt is built; only its aid and ecrPAN are checked for null.
                    if (EFTState.loadedCard.aid != null)
                    {
                        AddText("AID:", ReceiptTextAlignment.receiptLeft, false);
                        AddText(EFTState.loadedCard.aid, ReceiptTextAlignment.receiptRight, true);
                    }
                    AddText("Trx. Seq-Cnt:", ReceiptTextAlignment.receiptLeft, false);
                    AddText("" + EFTState.TrxSeqNum, ReceiptTextAlignment.receiptRight, true);
                    if (EFTState.TrxRefNum != null)
                    {
                        AddText("Trx. Ref-No:", ReceiptTextAlignment.receiptLeft, false);
                        AddText(EFTState.TrxRefNum, ReceiptTextAlignment.receiptRight, true);
                    }
                    AddText("Auth. Code:", ReceiptTextAlignment.receiptLeft, false);
                    AddText(EFTState.AuthCodeS6, ReceiptTextAlignment.receiptRight, true);
                    if (EFTState.loadedCard.ecrPAN != null)
                    {
                        AddText("EPF:", ReceiptTextAlignment.receiptLeft, false);
                        AddText(EFTState.loadedCard.ecrPAN, ReceiptTextAlignment.receiptRight, true);
                    }
                    AddText("Total-EFT :",ReceiptTextAlignment.receiptLeft, false);
                    AddText(Globals.DisplayAmount(EFTmsgValues.amountCurrency, EFTState.AuthAmount),
                        ReceiptTextAlignment.receiptRight, true);
                break;
            }
        }

        /// <summary>
        /// Add a formatted text to current receipt
        /// </summary>
        /// <param name="s">Text to add</param>
        /// <param name="ra">The formatting as a ReceiptAlignment</param>
        /// <param name="linebreak">TRUE if linebreak at end, otherwise FALSE</param>
        public static void AddText(string s, ReceiptTextAlignment ra, bool linebreak)
        {
            // First calculate the length of the current line in receipt
            int currentlen = receipt.Length - (receipt.LastIndexOf('\n') + 1);
            // rest is the number of columns still free on the current row and goes negative once
            // earlier text has overrun width; with no newline yet, LastIndexOf gives -1, so the
            // whole buffer counts as the current row. Example: after "Trm-Id:" on a fresh row,
            // currentlen is 7 and rest is 38 - 7 = 31.
            int rest = width - currentlen;
              
            // Adjust the alignment
            bool fits = rest >= s.Length;
            // An alignment value not listed returns at once, adding neither text nor the line
            // break.
            switch (ra)
            {
                case ReceiptTextAlignment.receiptLeft:
                    if (!fits)
                    {   
                        s.Insert(rest + 1, "\n");
                    }
                    // Left text is appended at the current column without padding; its row is
                    // ended by the line break flag or continued by a following right-aligned call.
                    receipt += s;
                    break;

                case ReceiptTextAlignment.receiptRight:
                    // A right-aligned value needs one column more than its length, for the
                    // separating space. Traced: currentlen 7, an 8-character value, rest 31 ≥ 9,
                    // so a space is added and the value is padded to 38 - 8 = 30 columns, ending
                    // the row exactly at column 38.
                    if (rest >= s.Length + 1)
                    {
                        receipt += ' ';
                        receipt += s.PadLeft(width - (currentlen + 1));
                    }
                    else
                    {
                        // Otherwise the value moves to a row of its own, padded to the full width;
                        // a value longer than width stays unpadded and overruns, because PadLeft
                        // never truncates.
                        receipt += '\n';
                        receipt += s.PadLeft(width);
                    }
                    break;

                default:
                    return;
            }

            // The break is added after the text, so passing false lets the next call continue on
            // the same row.
            if (linebreak)
            {
                receipt += '\n';
            }
        }
    }
}
