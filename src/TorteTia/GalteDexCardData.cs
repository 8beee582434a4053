/*
 * Holds one payment card's details and moves them to and from a GalteDexMessage tree. Read
 * descends into a CardData container and reads each attribute. It then builds a
 * GalteDexCardTrackData for every CardTrackData child and an optional loyalty list. Insert writes
 * the same content back, skipping null strings and zero integers. The EMV-related attributes and
 * the loyalty list are always read, but they are written only when EFTFeatures reports a protocol
 * level above 1. Each successful ReadContainerDown or InsertContainer is closed with
 * ReadContainerUp or WriteContainerUp before returning, which keeps the message cursor at the
 * level the caller expects.
 */
using System.Collections.Generic;

namespace TorteTia
{
    /// <summary>
    /// Track-data children live in childNodes here, while the loyalty list is kept apart in
    /// m_LoyaltyInformationList and handled only by Read and Insert.
    /// </summary>
    public class GalteDexCardData : GalteDexCValueList
    {
        #region internal variables

        internal string m_cardNumber;           // Cardnumber (PAN)
        internal string m_cardNumberPrintable;  // Masked CardNumber for printing
        internal string m_cardNumberPrintableCh;  // Masked CardNumber for printing on customer ticket
        internal string m_cardNumberEnc;        // Encrypted cardnumber
        /// <summary>
        /// Insert leaves this out when it is zero, so 0 reads back as "no key index" rather than as
        /// a real index.
        /// </summary>
        internal int m_cardNumberEncKeyIndex;
        internal string m_cardExpiryDate;       // Cardexpirydate

        // Receipt content
        internal string m_brandName;            // e.g. "Mastercard"
        internal string m_tenderName;           // e.g. "MasterCard"

        // Emv specific additions / changes
        internal int m_PosEntryMode;
        internal string m_Aid;
        internal string m_Acc;
        /// <summary>
        /// Stays null until Read finds a LoyaltyInformationList child, and Insert skips it while
        /// null.
        /// </summary>
        internal GalteDexLoyaltyInformationList m_LoyaltyInformationList;

        /// <summary>
        /// Read fills this in message order through AddTail, and Insert writes the entries back in
        /// that same order.
        /// </summary>
        internal List<GalteDexCardTrackData> childNodes = new List<GalteDexCardTrackData>();
        #endregion --- internal variables ---
        #region constructors
        /// <summary>
        /// Builds the object straight from a message but does not report whether a CardData
        /// container existed; CreateIfPresent does that.
        /// </summary>
        internal GalteDexCardData(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
            : base()
        {
            m_valueTag = valueTag;
            Read(m_valueTag, readMessage);
        }
        internal GalteDexCardData() : base()
        {
            m_valueTag = GalteDexEnums.Values.CardData;
        }

        /// <summary>
        /// Returns null when Read finds no CardData container, so callers can tell missing card
        /// data apart from card data with empty fields.
        /// </summary>
        internal static GalteDexCardData CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexCardData retValue = new GalteDexCardData();
            if (retValue.Read(valueTag, readMessage))
            {
                return retValue;
            }

            return null;
        }



        #endregion 

        #region Public Properties

        public string CardNumber
        {
            get
            {
                return m_cardNumber;
            }
        }
        public string CardNumberPrintable
        {
            get
            {
                return m_cardNumberPrintable;
            }
        }
        public string CardNumberPrintableCh
        {
            get
            {
                return m_cardNumberPrintableCh;
            }
        }
        public string CardNumberEnc
        {
            get
            {
                return m_cardNumberEnc;
            }
        }
        public int CardNumberEncKeyIndex
        {
            get
            {
                return m_cardNumberEncKeyIndex;
            }
        }
        public string CardExpiryDate
        {
            get
            {
                return m_cardExpiryDate;
            }
        }
        public string BrandName
        {
            get
            {
                return m_brandName;
            }
        }
        public string TenderName
        {
            get
            {
                return m_tenderName;
            }
        }
        public int PosEntryMode
        {
            get
            {
                return m_PosEntryMode;
            }
        }
        public string Aid
        {
            get
            {
                return m_Aid;
            }
        }
        public string Acc
        {
            get
            {
                return m_Acc;
            }
        }
        /// <summary>
        /// When no loyalty list was read, each call returns a new empty list, so items added to
        /// that list are not kept.
        /// </summary>
        public List<GalteDexLoyaltyInformation> LoyaltyInformations
        {
            get
            {
                return m_LoyaltyInformationList != null ? m_LoyaltyInformationList.childNodes : new List<GalteDexLoyaltyInformation>();
            }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so changes to it appear in the next Insert.
        /// </summary>
        public List<GalteDexCardTrackData> CardTrackDatas
        {
            get
            {
                return childNodes;
            }
        }

        internal GalteDexLoyaltyInformationList LoyaltyInformationList
        {
            get
            {
                return m_LoyaltyInformationList;
            }
        }
        #endregion

        #region standard methods
        
        /// <summary>
        /// Clears only the track-data entries; the loyalty list is left as it is.
        /// </summary>
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }
        internal void AddTail(GalteDexCardTrackData element)
        {
            childNodes.Add(element);
        }

        /// <summary>
        /// Part of Insert method 
        /// </summary>
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            // Each track opens and closes its own container inside the current one, in list order.
            foreach (GalteDexCardTrackData it in childNodes) 
            {
                it.Insert(createMessage);
            }
        }
        #endregion
        /// <summary>
        /// Create a member-to-member copy and return it.
        /// </summary>
        internal GalteDexCardData Copy()
        {
            // Copies only the scalar fields. The copy's track-data list starts empty, its loyalty
            // list stays null, and its tag is the default CardData.
            GalteDexCardData copy = new GalteDexCardData();
            copy.m_cardNumber = this.m_cardNumber;
            copy.m_cardNumberPrintable = this.m_cardNumberPrintable;
            copy.m_cardNumberPrintableCh = this.m_cardNumberPrintableCh;
            copy.m_cardNumberEnc = this.m_cardNumberEnc;
            copy.m_cardNumberEncKeyIndex = this.m_cardNumberEncKeyIndex;
            copy.m_cardExpiryDate = this.m_cardExpiryDate;
            copy.m_brandName = this.m_brandName;
            copy.m_tenderName = this.m_tenderName;
            copy.m_PosEntryMode = this.m_PosEntryMode;
            copy.m_Aid = this.m_Aid;
            copy.m_Acc = this.m_Acc;

            return copy;
        }

        /// <summary>
        /// Part of Insert method
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            // The object keeps the tag it was last written under.
            m_valueTag = valueTag;
            // Opens the container that receives every following attribute and child until
            // WriteContainerUp closes it.
            createMessage.InsertContainer(valueTag);

            // Null strings and zero integers are left out of the message entirely, not written as
            // empty values.
            if (m_cardNumber != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.CardNumber, m_cardNumber);
            }
            if (m_cardNumberPrintable != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.CardNumberPrintable, m_cardNumberPrintable);
            }
            if (m_cardNumberPrintableCh != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.CardNumberPrintableCh, m_cardNumberPrintableCh);
            }
            if (m_cardNumberEnc != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.CardNumberEnc, m_cardNumberEnc);
            }
            if (m_cardNumberEncKeyIndex != 0)
            {
                createMessage.SetAttributeInt(GalteDexEnums.Values.CardNumberEncKeyIndex, m_cardNumberEncKeyIndex);
            }
            if (m_cardExpiryDate != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.CardExpiryDate, m_cardExpiryDate);
            }
            if (m_brandName != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.BrandName, m_brandName);
            }
            if (m_tenderName != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TenderName, m_tenderName);
            }

            // *** Childs, to be treated before Attributes ***
            InsertChilds(createMessage);

            // *** Emv Specific Items ***
            if (EFTFeatures != null && EFTFeatures.ProtocolLevel > 1)
            {
                // These fields are written only for protocol levels above 1. With level 1, or with
                // no EFTFeatures, they are dropped even when set, although Read always fills them.
                if (m_PosEntryMode != 0)
                {
                    createMessage.SetAttributeInt(GalteDexEnums.Values.PosEntryMode, m_PosEntryMode);
                }
                if (m_Aid != null)
                {
                    createMessage.SetAttributeString(GalteDexEnums.Values.Aid, m_Aid);
                }
                if (m_Acc != null)
                {
                    createMessage.SetAttributeString(GalteDexEnums.Values.Acc, m_Acc);

                }
                if (m_LoyaltyInformationList != null)
                {
                    // The loyalty list nests its own container inside this CardData container.
                    m_LoyaltyInformationList.Insert(GalteDexEnums.Values.LoyaltyInformationList, createMessage);
                }
            }
            // Closes the CardData container. It must pair with the InsertContainer above, or later
            // siblings would be written inside it.
            createMessage.WriteContainerUp();
        }

        /// <summary>
        /// Part of Read method
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            // The valueTag argument is only stored; the container searched for is always CardData.
            m_valueTag = valueTag;
            bool retValue = false;

            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.CardData))
            {


                // All attributes are read at once, whether or not they were present; each field
                // takes whatever ReadAttributeString or ReadAttributeInt returns for it.
                m_cardNumber = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardNumber);
                m_cardNumberPrintable = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardNumberPrintable);
                m_cardNumberPrintableCh = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardNumberPrintableCh);
                m_cardNumberEnc = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardNumberEnc);
                m_cardNumberEncKeyIndex = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.CardNumberEncKeyIndex);
                m_cardExpiryDate = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardExpiryDate);
                m_brandName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.BrandName);
                m_tenderName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.TenderName);

                // Emv Specific Items 
                m_PosEntryMode = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.PosEntryMode);
                m_Aid = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.Aid);
                m_Acc = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.Acc);

                // Walks every CardTrackData child. Each constructor call descends into the found
                // child and climbs back out, so FindNextChild goes on from the right level.
                bool containerFound = galtedexMessage.FindFirstChild(GalteDexEnums.Values.CardTrackData);
                while (containerFound)
                {
                    GalteDexCardTrackData cValue = new GalteDexCardTrackData(GalteDexEnums.Values.CardTrackData, galtedexMessage);
                    AddTail(cValue);
                    containerFound = galtedexMessage.FindNextChild(GalteDexEnums.Values.CardTrackData);
                }

                // At most one loyalty list is read.
                if (galtedexMessage.FindFirstChild(GalteDexEnums.Values.LoyaltyInformationList))
                {
                    m_LoyaltyInformationList = new GalteDexLoyaltyInformationList(GalteDexEnums.Values.LoyaltyInformationList, galtedexMessage);
                }

                // Returns the cursor to the parent level, so the caller's next lookups see the
                // siblings of CardData.
                galtedexMessage.ReadContainerUp();
                retValue = true;
            }

            // False only when no CardData container was found; the fields then keep whatever
            // values they held before.
            return retValue;
        }

        /// <summary>
        /// Card number and expiry date appear only as asterisks, and only when non-empty, while the
        /// printable and encrypted forms are shown as stored. For example, with only the number and
        /// a brand set, the text is "GalteDexCardData [ CardNumber=**** BrandName=" followed by the
        /// brand and "]".
        /// </summary>
        public override string ToString()
        {
            string JSString = "[";
            if (m_cardNumber != null && m_cardNumber.Length > 0)
            {
                JSString += " CardNumber=****";
            }
            if (m_cardNumberPrintable != null && m_cardNumberPrintable.Length > 0)
            {
                JSString += " CardNumberPrintable=" + m_cardNumberPrintable;
            }
            if (m_cardNumberPrintableCh != null && m_cardNumberPrintableCh.Length > 0)
            {
                JSString += " CardNumberPrintableCh=" + m_cardNumberPrintableCh;
            }
            if (m_cardNumberEnc != null && m_cardNumberEnc.Length > 0)
            {
                JSString += " CardNumberEnc=" + m_cardNumberEnc;
            }
            // A zero key index is left out, matching Insert.
            if (m_cardNumberEncKeyIndex != 0)
            {
                JSString += " CardNumberEncKeyIndex=" + m_cardNumberEncKeyIndex;
            }
            if (m_cardExpiryDate != null && m_cardExpiryDate.Length > 0)
            {
                JSString += " CardExpiryDate=****";
            }
            if (m_brandName != null && m_brandName.Length > 0)
            {
                JSString += " BrandName=" + m_brandName;
            }
            if (m_tenderName != null && m_tenderName.Length > 0)
            {
                JSString += " TenderName=" + m_tenderName;
            }
            JSString += "]";

            return "GalteDexCardData " + JSString;
        }
    }
}
