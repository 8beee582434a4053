/*
 * Converts payment transaction values to and from a nested container message: a request block of
 * transaction options, a response aggregate, and the transaction information, payment-protocol
 * info and brand list that the response holds. Each type keeps raw wire forms in its fields, such
 * as ints for flags and strings for dates, and exposes typed properties over them. Writing opens a
 * container with InsertContainer, sets attributes, and closes it with WriteContainerUp. Reading
 * enters with ReadContainerDown and must leave with ReadContainerUp, so the message cursor returns
 * to the parent level for the next sibling. Protocol level (below 2, or 2 and above) and the
 * message's createFunction decide which attributes are written, and the response reader moves
 * brand, tender, AID and reference values between its child objects.
 */
using System;

namespace TorteTia {
    /// <summary>
    /// Request-side transaction options; Insert writes only the attributes that apply to the
    /// message's createFunction and the terminal's protocol level.
    /// </summary>
    public class GalteDexTransactionData : GalteDexCValue {
        /// <summary>
        /// Defaults to 1, and Insert writes it only when it differs from 1, so a missing attribute
        /// means allowed; Read restores 1 when the attribute is absent, keeping both directions
        /// consistent.
        /// </summary>
        internal int m_DccAllowed = 1;
        /// <summary>
        /// Written only when greater than zero, so 0 or a negative value leaves the attribute out
        /// of the message.
        /// </summary>
        internal int m_EcrSeqCounter;
        /// <summary>
        /// Defaults to 0 and is written only when nonzero for a Purchase; Read resets it to 0 when
        /// the attribute is absent.
        /// </summary>
        internal int m_PartialApprovalAllowed;
        /// <summary>
        /// Held as the raw wire string; the TrxOriginalDate property converts through the base
        /// class helpers GetDTfromString and SetStringfromDT.
        /// </summary>
        internal string m_TrxOriginalDate;
        internal string m_TransRef;
        internal string m_TransSeq;
        internal GalteDexManualCardData m_ManualCardData;

        public int EcrSeqCounter
        {
            get { return m_EcrSeqCounter; }
            set { m_EcrSeqCounter = value; }
        }

        /// <summary>
        /// Exposes the int flag as a bool; the setter stores only 1 or 0.
        /// </summary>
        public bool DccAllowed
        {
            get
            {
                // Only exactly 1 maps to true, so a value such as 2 read from a message reports
                // false, while Insert would still write it back because it is not 1.
                return (m_DccAllowed == 1) ? true : false;
            }
            set
            {
                if (value)
                    m_DccAllowed = 1;
                else
                    m_DccAllowed = 0;
            }
        }

        public bool PartialApprovalAllowed
        {
            // Only exactly 1 reads as true, but Insert writes any nonzero stored value, so a read
            // value of 2 reports false yet is sent again unchanged.
            get { return (m_PartialApprovalAllowed == 1) ? true : false; }
            set
            {
                if (value)
                    m_PartialApprovalAllowed = 1;
                else
                    m_PartialApprovalAllowed = 0;
            }
        }

        /// <summary>
        /// The getter parses the stored string on every call, and the setter formats the DateTime
        /// back into the wire string that Insert sends.
        /// </summary>
        public DateTime TrxOriginalDate
        {
            get { return GetDTfromString(m_TrxOriginalDate); }
            set { m_TrxOriginalDate = SetStringfromDT(value); }
        }

        public string TransRef
        {
            get { return m_TransRef; }
            set { m_TransRef = value; }
        }

        public string TransSeq
        {
            get { return m_TransSeq; }
            set { m_TransSeq = value; }
        }

        /// <summary>
        /// The getter creates an empty manual card data object on first access. Because Insert
        /// tests the field for null, merely reading this property causes the nested card data to be
        /// written.
        /// </summary>
        public GalteDexManualCardData ManualCardData
        {
            get
            {
                if (m_ManualCardData == null)
                    m_ManualCardData = new GalteDexManualCardData();

                return m_ManualCardData;
            }
            set { m_ManualCardData = value; }
        }

        public GalteDexTransactionData()
        {
            m_valueTag = GalteDexEnums.Values.TransactionData;
        }

        /// <summary>
        /// The result of Read is discarded, so a message without a TransactionData container leaves
        /// the defaults in place, apart from m_TransRef, which becomes null.
        /// </summary>
        internal GalteDexTransactionData(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.TransactionData;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Returns null when the TransactionData container is missing, so callers can tell an
        /// absent block apart from one that holds only defaults.
        /// </summary>
        internal static GalteDexTransactionData CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexTransactionData galtedexTransactionData = new GalteDexTransactionData();
            if (galtedexTransactionData.Read(valueTag, readMessage))
                return galtedexTransactionData;
            return null;
        }

        /// <summary>
        /// The container is always opened and closed, even when no attribute inside it applies to
        /// the current function.
        /// </summary>
        internal void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage, GalteDexFeatures TerminalFeatures)
        {
            m_valueTag = valueTag;

            galtedexMessage.InsertContainer(GalteDexEnums.Values.TransactionData);

            // Below level 2 there is only a TransRef slot, written for a Reversal alone.
            // m_TransRef wins, and m_TransSeq is the fallback only when m_TransRef is null. For
            // example, TransRef null and TransSeq "42" on a Reversal write TransRef = "42". A
            // non-null TransRef on any other function writes nothing, and TransSeq is not
            // considered.
            if (TerminalFeatures.ProtocolLevel < 2)
            {
                if (m_TransRef != null)
                {
                    if (galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Reversal)
                        galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransRef, m_TransRef);
                }
                else if (m_TransSeq != null && galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Reversal)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransRef, m_TransSeq);
            }
            else
            {
                // At level 2 and above the two values use separate tags: TransRef is sent only for
                // a Credit, and TransSeq only for a Reversal.
                if (m_TransRef != null)
                {
                    if (galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Credit)
                        galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransRef, m_TransRef);
                }

                if (m_TransSeq != null && galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Reversal)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransSeq, m_TransSeq);
            }

            // The original date goes out only for Credit and AuthorizeCredit, and only when it has
            // been set.
            if (m_TrxOriginalDate != null && (galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Credit || galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.AuthorizeCredit))
                galtedexMessage.SetAttributeString(GalteDexEnums.Values.TrxOriginalDate, m_TrxOriginalDate);

            // The DCC flag is sent only for a Purchase, and only when it departs from the default
            // of 1, so in practice this writes 0.
            if (m_DccAllowed != 1 && galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Purchase)
                galtedexMessage.SetAttributeInt(GalteDexEnums.Values.DccAllowed, m_DccAllowed);

            // Partial approval is sent only for a Purchase and only when it is nonzero, the
            // opposite default to the DCC flag.
            if (m_PartialApprovalAllowed != 0 && galtedexMessage.createFunction == (int)GalteDexEnums.FinTransactionFunctions.Purchase)
                galtedexMessage.SetAttributeInt(GalteDexEnums.Values.PartialApprovalAllowed, m_PartialApprovalAllowed);

            if (m_EcrSeqCounter > 0)
                galtedexMessage.SetAttributeInt(GalteDexEnums.Values.EcrSeqCounter, m_EcrSeqCounter);

            // Manual card data is nested inside the still-open TransactionData container, so this
            // must come before WriteContainerUp.
            if (m_ManualCardData != null)
                m_ManualCardData.Insert(GalteDexEnums.Values.TransactionData, galtedexMessage);

            // Closes the container opened at the top of the method; every write path must reach
            // this line, or later values would land inside TransactionData.
            galtedexMessage.WriteContainerUp();
        }

        /// <summary>
        /// Each optional attribute that is absent is reset to its default (null, 1 for DCC, 0 for
        /// partial approval), so a reused object does not keep values from an earlier message.
        /// m_ManualCardData is not read here and keeps whatever it held.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.TransactionData))
            {
                if (galtedexMessage.HasAttribute(GalteDexEnums.Values.TransRef))
                    m_TransRef = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TransRef);
                else
                    m_TransRef = null;

                if (galtedexMessage.HasAttribute(GalteDexEnums.Values.TransSeq))
                    m_TransSeq = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TransSeq);
                else
                    m_TransSeq = null;

                // Read without a HasAttribute check, unlike the other attributes in this block.
                m_EcrSeqCounter = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.EcrSeqCounter);

                if (galtedexMessage.HasAttribute(GalteDexEnums.Values.DccAllowed))
                    m_DccAllowed = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.DccAllowed);
                else
                    m_DccAllowed = 1;

                if (galtedexMessage.HasAttribute(GalteDexEnums.Values.PartialApprovalAllowed))
                    m_PartialApprovalAllowed = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.PartialApprovalAllowed);
                else
                    m_PartialApprovalAllowed = 0;

                if (galtedexMessage.HasAttribute(GalteDexEnums.Values.TrxOriginalDate))
                    m_TrxOriginalDate = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TrxOriginalDate);
                else
                    m_TrxOriginalDate = null;

                // Returns the cursor to the parent level so the caller can continue with sibling
                // values.
                galtedexMessage.ReadContainerUp();

                return true;
            }
            // When the container is missing, only m_TransRef is cleared; every other field keeps
            // its previous value.
            m_TransRef = null;

            return false;
        }
    }

    // Response
    public class GalteDexTransactionResponse : GalteDexCValue {
        /// <summary>
        /// Response parts filled by Read. The optional ones come from CreateIfPresent and stay null
        /// when their container is absent, while transaction information and card data are always
        /// constructed.
        /// </summary>
        internal GalteDexTransactionInformation m_TransactionInformation;
        internal GalteDexSignatureInformation m_SignatureInformation;
        internal GalteDexPpInfo m_PpInfo;
        internal GalteDexAmount m_Amount;
        internal GalteDexAmount m_AmountDue;
        internal GalteDexAmountDcc m_AmountDcc;
        internal GalteDexAmount m_AmountSaldo;
        internal GalteDexAmount m_AmountTip;
        internal string m_DccDisclaimer;
        internal string m_Disclaimer;
        internal GalteDexCardData m_CardData;
        /// <summary>
        /// Set to 1 by Read when auto commit is off and the function is not a Reversal; otherwise
        /// it stays 0.
        /// </summary>
        internal int m_CommitRequired;
        internal GalteDexBankingTransactionInformation m_BankingTransactionInformation;

        /// <summary>
        /// Assigned only by the reading constructor, before Read runs; a response made with the
        /// default constructor keeps the enum's default value.
        /// </summary>
        private GalteDexEnums.FinTransactionFunctions trxFunction;

        public GalteDexTransactionInformation TransactionInformation
        {
            get { return m_TransactionInformation; }
        }

        public GalteDexSignatureInformation SignatureInformation
        {
            get { return m_SignatureInformation; }
        }

        public GalteDexPpInfo PpInfo
        {
            get { return m_PpInfo; }
        }

        public GalteDexAmount Amount
        {
            get { return m_Amount; }
        }

        public GalteDexAmount AmountDue
        {
            get { return m_AmountDue; }
        }

        public GalteDexAmountDcc AmountDcc
        {
            get { return m_AmountDcc; }
        }

        public GalteDexAmount AmountSaldo
        {
            get { return m_AmountSaldo; }
        }

        public GalteDexAmount AmountTip
        {
            get { return m_AmountTip; }
        }

        public string DccDisclaimer
        {
            get
            {
                // An empty disclaimer string is reported as null, so callers have only one case to
                // test for "no disclaimer".
                if (m_DccDisclaimer.Length > 0)
                    return m_DccDisclaimer;
                else
                    return null;
            }
        }

        public string Disclaimer
        {
            get
            {
                // Same rule as DccDisclaimer: an empty string is returned as null.
                if (m_Disclaimer.Length > 0)
                    return m_Disclaimer;
                else
                    return null;
            }
        }

        public GalteDexCardData CardData
        {
            get { return m_CardData; }
        }

        public bool CommitRequired
        {
            // Any positive stored value counts as true.
            get { return (m_CommitRequired > 0) ? true : false; }
        }

        public GalteDexBankingTransactionInformation BankingTransactionInformation
        {
            get { return m_BankingTransactionInformation; }
        }

        /// <summary>
        /// Creates an empty TransactionInformation so that Insert, which reads its brand, tender
        /// and AID fields, has an object to read from.
        /// </summary>
        internal GalteDexTransactionResponse()
        {
            m_valueTag = GalteDexEnums.Values.ContainerValue;
            m_TransactionInformation = new GalteDexTransactionInformation();
        }

        /// <summary>
        /// trxFunction is stored before Read is called, because Read uses it to decide whether a
        /// commit is required.
        /// </summary>
        internal GalteDexTransactionResponse(GalteDexMessage readMessage, GalteDexEnums.FinTransactionFunctions trxFunction, GalteDexProtocolOptions ProtocolOption, GalteDexFeatures TerminalFeatures)
        {
            m_valueTag = GalteDexEnums.Values.ContainerValue;
            this.trxFunction = trxFunction;
            Read(m_valueTag, readMessage, ProtocolOption, TerminalFeatures);
        }

        /// <summary>
        /// Writes each part directly at the current message level, with no container of its own,
        /// and takes the protocol level from EFTFeatures rather than from a parameter.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;

            // At level 2 and above, TransactionInformation.Insert omits brand, tender and AID, so
            // they are copied into the card data here to travel inside CardData instead. This copy
            // must happen before CardData is inserted further down.
            if (EFTFeatures.ProtocolLevel >= 2)
            {
                if (m_TransactionInformation.m_BrandName != null)
                    m_CardData.m_brandName = m_TransactionInformation.m_BrandName;

                if (m_TransactionInformation.m_TenderName != null)
                    m_CardData.m_tenderName = m_TransactionInformation.m_TenderName;

                if (m_TransactionInformation.m_Aid != null)
                    m_CardData.m_Aid = m_TransactionInformation.m_Aid;
            }

            if (m_TransactionInformation != null)
            {
                galtedexMessage.InsertCValue(GalteDexEnums.Values.TransactionInformation, m_TransactionInformation);
            }

            // Signature information is written only at level 2 and above, even when it is present.
            if (EFTFeatures.ProtocolLevel >= 2 && m_SignatureInformation != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.SignatureInformation, m_SignatureInformation);

            if (m_PpInfo != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.PpInfo, m_PpInfo);

            if (m_Amount != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.Amount, m_Amount);

            // AmountDue is likewise limited to level 2 and above.
            if (EFTFeatures.ProtocolLevel >= 2 && m_AmountDue != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.AmountDue, m_AmountDue);

            if (m_AmountSaldo != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.AmountSaldo, m_AmountSaldo);

            if (m_AmountDcc != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.AmountDcc, m_AmountDcc);

            if (m_AmountTip != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.AmountTip, m_AmountTip);

            // Disclaimers are written as plain strings, not as containers; an empty string is
            // still written, since the check here is only for null.
            if (m_DccDisclaimer != null)
                galtedexMessage.InsertString(GalteDexEnums.Values.DccDisclaimer, m_DccDisclaimer);

            if (m_Disclaimer != null)
                galtedexMessage.InsertString(GalteDexEnums.Values.Disclaimer, m_Disclaimer);

            if (m_CardData != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.CardData, m_CardData);

            if (m_BankingTransactionInformation != null)
                galtedexMessage.InsertCValue(GalteDexEnums.Values.BankingTransactionInformation, m_BankingTransactionInformation);
        }

        /// <summary>
        /// Always returns true. Transaction information and card data are always constructed,
        /// whether or not their containers are present, so those two fields are never null after
        /// Read.
        /// </summary>
        internal bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage, GalteDexProtocolOptions ProtocolOption, GalteDexFeatures TerminalFeatures)
        {
            m_valueTag = valueTag;
            m_TransactionInformation = new GalteDexTransactionInformation(galtedexMessage);

            m_SignatureInformation = GalteDexSignatureInformation.CreateIfPresent(GalteDexEnums.Values.SignatureInformation, galtedexMessage);
            m_PpInfo = GalteDexPpInfo.CreateIfPresent(galtedexMessage);
            m_Amount = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.Amount, galtedexMessage);
            m_AmountDue = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountDue, galtedexMessage);
            m_AmountDcc = GalteDexAmountDcc.CreateIfPresent(GalteDexEnums.Values.AmountDcc, galtedexMessage);
            m_AmountSaldo = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountSaldo, galtedexMessage);
            m_AmountTip = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountTip, galtedexMessage);
            m_DccDisclaimer = galtedexMessage.ReadString(GalteDexEnums.Values.DccDisclaimer);
            m_Disclaimer = galtedexMessage.ReadString(GalteDexEnums.Values.Disclaimer);
            m_CardData = new GalteDexCardData(GalteDexEnums.Values.CardData, galtedexMessage);

            // At level 2 and above, card data is the source of brand, tender and AID, overwriting
            // whatever TransactionInformation read. Below level 2, a present PpInfo overwrites
            // TransRef and TransSeq instead. For example, PpEp2TransRefNum "R1" and
            // PpEp2TransSeqCounter "7" become TransRef "R1" and TransSeq "7".
            if (TerminalFeatures.ProtocolLevel >= 2)
            {
                m_TransactionInformation.m_BrandName = m_CardData.m_brandName;
                m_TransactionInformation.m_TenderName = m_CardData.m_tenderName;
                m_TransactionInformation.m_Aid = m_CardData.m_Aid;
            }
            else if (PpInfo != null)
            {
                m_TransactionInformation.m_TransRef = PpInfo.PpEp2TransRefNum;
                m_TransactionInformation.m_TransSeq = PpInfo.PpEp2TransSeqCounter;
            }

            // Banking information is read last and stays null when its container is absent.
            m_BankingTransactionInformation = GalteDexBankingTransactionInformation.CreateIfPresent(GalteDexEnums.Values.BankingTransactionInformation, galtedexMessage);

            // A commit is required only when protocol options are given, auto commit is 0, and the
            // function is not a Reversal; a null ProtocolOption leaves the flag at 0.
            if (ProtocolOption != null && ProtocolOption.m_AutoCommit == 0 && trxFunction != GalteDexEnums.FinTransactionFunctions.Reversal)
                m_CommitRequired = 1;

            return true;
        }

        /// <summary>
        /// Builds a log string from the parts that are non-null; signature info, AmountDue and
        /// CommitRequired are not included.
        /// </summary>
        public override string ToString()
        {
            string t = "GalteDexTransactionResponse [";
            if (m_Amount != null) t += " Amount=" + m_Amount;
            if (m_AmountDcc != null) t += " AmountDcc=" + m_AmountDcc;
            if (m_AmountSaldo != null) t += " AmountSaldo=" + m_AmountSaldo;
            if (m_AmountTip != null) t += " AmountTip=" + m_AmountTip;
            if (m_TransactionInformation != null) t += " TransactionInformation=" + m_TransactionInformation;
            if (m_BankingTransactionInformation != null) t += " BankingTransactionInformation=" + m_BankingTransactionInformation;
            if (m_PpInfo != null) t += " PpInfo=" + m_PpInfo;
            if (m_CardData != null) t += " m_CardData=" + m_CardData;
            if (m_DccDisclaimer != null) t += " DccDisclaimer=" + m_DccDisclaimer;
            if (m_Disclaimer != null) t += " Disclaimer=" + m_Disclaimer;
            t += "]";
            return t;
        }
    }

    /// <summary>
    /// Result details of a transaction. Which reference, acquirer, AID, brand and tender attributes
    /// Insert writes depends on EFTFeatures.ProtocolLevel, while Read accepts all of them.
    /// </summary>
    public class GalteDexTransactionInformation : GalteDexCValue{
        internal int m_PosEntryMode;
        internal GalteDexEnums.Cvms m_Cvm;
        internal GalteDexEnums.MerchantAction m_MerchantAction;
        internal string m_AuthCode;
        internal string m_TimeStamp;
        internal string m_TransRef;		// TransRef and TransSeq are two different values, do NOT merge them here
        internal string m_TransSeq;		// TransRef and TransSeq are two different values, do NOT merge them here
        internal string m_AcqId;
        internal string m_Aid;
        internal string m_BrandName;
        internal string m_TenderName;

        public int PosEntryMode
        {
            get { return m_PosEntryMode; }
        }

        public GalteDexEnums.Cvms Cvm
        {
            get { return m_Cvm; }
        }

        public GalteDexEnums.MerchantAction MerchantAction
        {
            get { return m_MerchantAction; }
        }

        public string AuthCode
        {
            get { return m_AuthCode; }
        }

        /// <summary>
        /// Parses the stored wire string on every access.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return GetDTfromString(m_TimeStamp); }
        }

        public string TransRef
        {
            get { return m_TransRef; }
        }

        public string TransSeq
        {
            get { return m_TransSeq; }
            // TransSeq is the only property here with a public setter.
            set { m_TransSeq = value; }
        }

        public string AcqId
        {
            get { return m_AcqId; }
        }

        public string Aid
        {
            get { return m_Aid; }
        }

        public string BrandName
        {
            get { return m_BrandName; }
        }

        public string TenderName
        {
            get { return m_TenderName; }
        }

        internal GalteDexTransactionInformation()
        {
            m_valueTag = GalteDexEnums.Values.TransactionInformation;
        }

        /// <summary>
        /// Reads at construction and ignores the result; a missing container leaves the four fields
        /// that Read sets to empty strings.
        /// </summary>
        internal GalteDexTransactionInformation(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.TransactionInformation;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Returns null instead of a partly filled object when the TransactionInformation container
        /// is missing.
        /// </summary>
        internal static GalteDexTransactionInformation CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexTransactionInformation x = new GalteDexTransactionInformation();
            if (x.Read(valueTag, readMessage))
                return x;
            else
                return null;
        }

        /// <summary>
        /// Cvm, MerchantAction, AuthCode and TimeStamp are always written; PosEntryMode is left out
        /// when it is 0.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            galtedexMessage.InsertContainer(GalteDexEnums.Values.TransactionInformation);
            
            if (m_PosEntryMode != 0)
                galtedexMessage.SetAttributeInt(GalteDexEnums.Values.PosEntryMode, m_PosEntryMode);

            galtedexMessage.SetAttributeEnum(GalteDexEnums.Values.Cvm, GalteDexEnums.EnumType.Cvms, (int)m_Cvm);
            galtedexMessage.SetAttributeEnum(GalteDexEnums.Values.MerchantAction, GalteDexEnums.EnumType.MerchantAction, (int)m_MerchantAction);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.AuthCode, m_AuthCode);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.TimeStamp, m_TimeStamp);

            // Below level 2 there is a single TransRef slot: m_TransRef is used when set,
            // otherwise m_TransSeq. For example, TransRef null and TransSeq "9" write TransRef =
            // "9". At level 2 and above, each value goes under its own tag.
            if (EFTFeatures.ProtocolLevel < 2)
            {
                if (m_TransRef != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransRef, m_TransRef);
                else if (m_TransSeq != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransRef, m_TransSeq);
            }
            else
            {
                if (m_TransRef != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransRef, m_TransRef);
                if (m_TransSeq != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TransSeq, m_TransSeq);
            }

            // The acquirer id exists only at level 2 and above.
            if (EFTFeatures.ProtocolLevel >= 2 && m_AcqId != null)
                galtedexMessage.SetAttributeString(GalteDexEnums.Values.AcqId, m_AcqId);

            // AID, brand and tender are written here only below level 2; at higher levels the
            // response's Insert moves them into the card data instead.
            if (EFTFeatures.ProtocolLevel < 2)
            {
                if (m_Aid != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.Aid, m_Aid);

                if (m_BrandName != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.BrandName, m_BrandName);

                if (m_TenderName != null)
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.TenderName, m_TenderName);
            }

            galtedexMessage.WriteContainerUp();

        }


        /// <summary>
        /// Every attribute is read unconditionally inside the container; whatever
        /// ReadAttributeString returns for an absent attribute is stored as is.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            // Entering the container must be matched by ReadContainerUp before returning true, or
            // the caller's cursor would stay one level down.
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.TransactionInformation))
            {
                m_PosEntryMode = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.PosEntryMode);
                m_Cvm = (GalteDexEnums.Cvms)galtedexMessage.ReadAttributeEnum(GalteDexEnums.Values.Cvm, GalteDexEnums.EnumType.Cvms);
                m_MerchantAction = (GalteDexEnums.MerchantAction)galtedexMessage.ReadAttributeEnum(GalteDexEnums.Values.MerchantAction, GalteDexEnums.EnumType.MerchantAction);
                m_AuthCode = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.AuthCode);
                m_TimeStamp = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TimeStamp);
                m_Aid = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.Aid);
                m_AcqId = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.AcqId);
                m_BrandName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.BrandName);
                m_TenderName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TenderName);
                m_TransRef = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TransRef);
                m_TransSeq = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TransSeq);
                galtedexMessage.ReadContainerUp();
                return true;
            }
            // On a missing container these four fields become empty strings, not null, and all
            // other fields keep their previous values.
            m_TransRef = "";
            m_TransSeq = "";
            m_Aid = "";
            m_BrandName = "";
            return false;
        }

        /// <summary>
        /// Builds a log string that always includes the three numeric or enum fields and only the
        /// strings that are non-null; TimeStamp, TransSeq, AcqId and TenderName are not shown.
        /// </summary>
        public override string ToString()
        {
            string t = "GalteDexTransactionInformation [";
            t += " PosEntryMode=" + m_PosEntryMode;
            t += " Cvm=" + m_Cvm;
            t += " MerchantAction=" + m_MerchantAction;
            if (m_AuthCode != null) t += " AuthCode=" + m_AuthCode;
            if (m_Aid != null) t += " Aid=" + m_Aid;
            if (m_BrandName != null) t += " BrandName=" + m_BrandName;
            if (m_TransRef != null) t += " TransRef=" + m_TransRef;
            t += "]";
            return t;
        }
    }

    /// <summary>
    /// Payment-protocol details read from the PpInfo container. The response reader uses the
    /// reference number and sequence counter from this object as TransRef and TransSeq below
    /// protocol level 2.
    /// </summary>
    public class GalteDexPpInfo : GalteDexCValue {
        internal GalteDexEnums.PaymentProtocols m_PaymentProtocol;
        internal string m_PpEp2TransRefNum;
        internal string m_PpEp2TransSeqCounter;
        internal string m_PpEp2TransSeqCntOrig;
        internal string m_PpEp2AuthReslt;
        internal string m_PpEp2AuthRespC;

        public GalteDexEnums.PaymentProtocols PaymentProtocol
        {
            get { return m_PaymentProtocol; }
        }

        public string PpEp2TransRefNum
        {
            get { return m_PpEp2TransRefNum; }
        }

        public string PpEp2TransSeqCounter
        {
            get { return m_PpEp2TransSeqCounter; }
        }

        public string PpEp2TransSeqCntOrig
        {
            get { return m_PpEp2TransSeqCntOrig; }
        }

        public string PpEp2AuthReslt
        {
            get { return m_PpEp2AuthReslt; }
        }

        public string PpEp2AuthRespC
        {
            get { return m_PpEp2AuthRespC; }
        }

        /// <summary>
        /// Always looks for the PpInfo tag and returns null when that container is missing.
        /// </summary>
        internal static GalteDexPpInfo CreateIfPresent(GalteDexMessage readMessage)
        {
            GalteDexPpInfo x = new GalteDexPpInfo();
            if (x.Read(GalteDexEnums.Values.PpInfo, readMessage))
                return x;
            else
                return null;
        }

        public GalteDexPpInfo()
        {
            m_valueTag = GalteDexEnums.Values.PpInfo;
        }

        internal GalteDexPpInfo(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.PpInfo;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Writes every attribute unconditionally, passing whatever each field holds, including
        /// null strings, to SetAttributeString.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            galtedexMessage.InsertContainer(GalteDexEnums.Values.PpInfo);
            galtedexMessage.SetAttributeEnum(GalteDexEnums.Values.PaymentProtocol, GalteDexEnums.EnumType.PaymentProtocols, (int)m_PaymentProtocol);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.PpEp2TransRefNum, m_PpEp2TransRefNum);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.PpEp2TransSeqCounter, m_PpEp2TransSeqCounter);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.PpEp2TransSeqCntOrig, m_PpEp2TransSeqCntOrig);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.PpEp2AuthReslt, m_PpEp2AuthReslt);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.PpEp2AuthRespC, m_PpEp2AuthRespC);
            galtedexMessage.WriteContainerUp();
        }

        /// <summary>
        /// Unlike the other readers here, nothing is reset when the container is missing; the
        /// object keeps its previous field values and Read returns false.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.PpInfo))
            {
                m_PaymentProtocol = (GalteDexEnums.PaymentProtocols)galtedexMessage.ReadAttributeEnum(GalteDexEnums.Values.PaymentProtocol, GalteDexEnums.EnumType.PaymentProtocols);
                m_PpEp2TransRefNum = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.PpEp2TransRefNum);
                m_PpEp2TransSeqCounter = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.PpEp2TransSeqCounter);
                m_PpEp2TransSeqCntOrig = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.PpEp2TransSeqCntOrig);
                m_PpEp2AuthReslt = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.PpEp2AuthReslt);
                m_PpEp2AuthRespC = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.PpEp2AuthRespC);
                galtedexMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            string t = "GalteDexPpInfo [";
            t += " PaymentProtocol=" + m_PaymentProtocol;
            if (m_PpEp2TransRefNum != null) t += "PpEp2TransRefNum=" + m_PpEp2TransRefNum;
            if (m_PpEp2TransSeqCounter != null) t += " PpEp2TransSeqCounter=" + m_PpEp2TransSeqCounter;
            if (m_PpEp2TransSeqCntOrig != null) t += " PpEp2TransSeqCntOrig=" + m_PpEp2TransSeqCntOrig;
            if (m_PpEp2AuthReslt != null) t += " PpEp2AuthReslt=" + m_PpEp2AuthReslt;
            if (m_PpEp2AuthRespC != null) t += " PpEp2AuthRespC=" + m_PpEp2AuthRespC;
            t += "]";
            return t;
        }
    }

    // CValueList
    public class GalteDexBrandList : GalteDexCValueList {
        /// <summary>
        /// Brands in message order. The Brands property returns this same list instance, so changes
        /// callers make to it affect what InsertChilds writes.
        /// </summary>
        internal System.Collections.Generic.List<GalteDexBrand> childNodes = new System.Collections.Generic.List<GalteDexBrand>();

        /// <summary>
        /// Empties the list.
        /// </summary>
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        internal void AddTail(GalteDexBrand b)
        {
            childNodes.Add(b);
        }

        /// <summary>
        /// Writes each brand in list order; opening and closing the surrounding container are not
        /// done here.
        /// </summary>
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexBrand brand in childNodes)
            {
                brand.Insert(createMessage);
            }
        }

        /// <summary>
        /// Reads at construction using the given tag; the container itself is always looked up
        /// under BrandList.
        /// </summary>
        internal GalteDexBrandList(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            Read(m_valueTag, readMessage);
        }

        public GalteDexBrandList()
        {
            m_valueTag = GalteDexEnums.Values.BrandList;
        }

        public System.Collections.Generic.List<GalteDexBrand> Brands
        {
            get { return childNodes; }
        }

        /// <summary>
        /// Found brands are appended to childNodes, which is not cleared first, so reading twice
        /// into one object duplicates entries unless ClearChilds is called between reads. Returns
        /// false, with the list unchanged, when no BrandList container is present.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.BrandList))
            {
                // Walks siblings with FindFirstChild and then FindNextChild until one returns
                // false; each GalteDexBrand constructor reads the child the cursor is positioned
                // on.
                for (bool found = galtedexMessage.FindFirstChild(GalteDexEnums.Values.Brand); found; found = galtedexMessage.FindNextChild(GalteDexEnums.Values.Brand))
                {
                    GalteDexBrand galtedexBrand = new GalteDexBrand(GalteDexEnums.Values.Brand, galtedexMessage);
                    AddTail(galtedexBrand);
                }
                // Leaves the container so the caller's cursor is back at the parent level after
                // the brand loop.
                galtedexMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
