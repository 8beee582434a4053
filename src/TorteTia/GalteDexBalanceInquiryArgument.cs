/*
 * Maps payment-terminal values to and from a GalteDexMessage, which is a tree of named containers
 * holding attributes and text content. Each class derives from GalteDexCValue or
 * GalteDexCValueList and pairs writing into a message being built with Read, which fills fields
 * from a message being parsed. Reading descends with ReadContainerDown, reads attributes, then
 * climbs back with ReadContainerUp. Writing mirrors this with InsertContainer and
 * WriteContainerUp, so every opened container needs exactly one matching up-call. List classes
 * gather children by walking FindFirstChild/FindNextChild, and the response classes assemble
 * optional parts through CreateIfPresent factories that return null when a container is absent.
 */
using System;
using System.Collections.Generic;

namespace TorteTia
{
    /// <summary>
    /// Holds manually entered card fields for an outgoing message. Each field is written as a
    /// string attribute, and where it lands depends on the tag passed to Insert.
    /// </summary>
    public class GalteDexManualCardData : GalteDexCValue
    {
        /// <summary>
        /// A null field means "not set": Insert skips its attribute entirely. An empty string is
        /// not null, so it would still be written.
        /// </summary>
        internal String m_AppPan = null;
        /// <summary>
        /// Kept in string form because that is what Insert writes verbatim. The DateTime property
        /// converts through the base-class helpers on each get and set.
        /// </summary>
        internal String m_AppExpirationDate = null;
        internal String m_Cvc2 = null;


        /// <summary>
        /// Tags the value as ManualCardData for outgoing use. The fields start null until set
        /// through the properties.
        /// </summary>
        public GalteDexManualCardData()
        {
            m_valueTag = GalteDexEnums.Values.ManualCardData;
        }

        internal GalteDexManualCardData(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.ManualCardData;
            Read(m_valueTag, readMessage);
        }
        public String AppPan
        {
            get
            {
                return m_AppPan;
            }
            set
            {
                m_AppPan = value;
            }
	    }
        /// <summary>
        /// Each get parses the stored string with GetDfromString, and each set replaces it with
        /// SetStringfromD's output. Reading and writing the property therefore round-trips through
        /// the string form rather than keeping the DateTime.
        /// </summary>
        public System.DateTime AppExpirationDate
        {
            get
            {
                return GetDfromString(m_AppExpirationDate);
            }
            set
            {
                m_AppExpirationDate = SetStringfromD(value);
            }
        }
        public String Cvc2
        {
            get
            {
                return m_Cvc2;
            }
            set
            {
                m_Cvc2 = value;
            }
	    }
        /// <summary>
        /// The layout is chosen by the tag given here, not by the constructor's tag. With
        /// TransactionData, the attributes go straight into whatever container the writer is
        /// currently in. With BalanceInquiryData, a TransactionData container is opened, filled and
        /// closed. With any other tag nothing is written, though m_valueTag still changes. Example:
        /// AppPan set and Cvc2 null, inserted with BalanceInquiryData, yields a TransactionData
        /// container holding only AppPan.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            // Stored before branching, so the object records the last tag it was inserted with
            // even when no branch matched and nothing was emitted.
            m_valueTag = valueTag;
            if (m_valueTag == GalteDexEnums.Values.TransactionData)
            {
                // In this branch the caller must already be positioned inside the intended
                // container, because no container is opened here.
                if (m_AppPan != null)
                {
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.AppPan, m_AppPan);
                }
                if (m_AppExpirationDate != null)
                {
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.AppExpirationDate, m_AppExpirationDate);
                }
                if (m_Cvc2 != null)
                {
                    galtedexMessage.SetAttributeString(GalteDexEnums.Values.Cvc2, m_Cvc2);
                }
            }
            else
            {
                if (m_valueTag == GalteDexEnums.Values.BalanceInquiryData)
                {
                    // Opens the nested container the three attributes belong to. It must be
                    // balanced by the WriteContainerUp below.
                    galtedexMessage.InsertContainer(GalteDexEnums.Values.TransactionData);
                    if (m_AppPan != null)
                    {
                        galtedexMessage.SetAttributeString(GalteDexEnums.Values.AppPan, m_AppPan);
                    }
                    if (m_AppExpirationDate != null)
                    {
                        galtedexMessage.SetAttributeString(GalteDexEnums.Values.AppExpirationDate, m_AppExpirationDate);
                    }
                    if (m_Cvc2 != null)
                    {
                        galtedexMessage.SetAttributeString(GalteDexEnums.Values.Cvc2, m_Cvc2);
                    }
                    // Returns the writer to the level it was at before this Insert. Without it,
                    // whatever the caller writes next would end up inside TransactionData.
                    galtedexMessage.WriteContainerUp();
                }
            }
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            return false;
        }
     
    }


    /// <summary>
    /// A read-side value: its properties have no setters, and its fields are filled only by Read
    /// from an incoming BankingTransactionInformation container.
    /// </summary>
    public class GalteDexBankingTransactionInformation : GalteDexCValue
    {
        public String CardNumber
        {
            get
            {
                return m_CardNumber;
            }
        }

        public String CardholderName
        {
            get
            {
                return m_CardholderName;
            }
        }

        public String ClientIdentifier
        {
            get
            {
                return m_ClientIdentifier;
            }
        }

        public String AccountNumber
        {
            get
            {
                return m_AccountNumber;
            }
        }

        public String PersonOid
        {
            get
            {
                return m_PersonOid;
            }
        }

        public String CardId
        {
            get
            {
                return m_CardId;
            }
        }

        public bool SigCapIndicator
        {
            get
            {
                // Maps the integer attribute to a flag. Any positive value is true, while zero and
                // negatives are false. For example, 1 gives true, and 0 or -1 gives false.
                return m_SigCapIndicator > 0;
            }
        }

        public GalteDexSignatureInformation SignatureInformation
        {
            get
            {
                return m_SignatureInformation;
            }
        }

        /// <summary>
        /// Returns a filled instance only when Read found the container, and null otherwise, so
        /// callers can store the result directly as an optional part. Read always looks for the
        /// BankingTransactionInformation container. The valueTag argument is only recorded in
        /// m_valueTag.
        /// </summary>
        internal static GalteDexBankingTransactionInformation CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            // A fresh instance, so the fields start at their null and zero defaults before Read
            // overwrites them.
            GalteDexBankingTransactionInformation galteDexBankingTransactionInformation = new GalteDexBankingTransactionInformation();
            if (galteDexBankingTransactionInformation.Read(valueTag, readMessage))
            {
                return galteDexBankingTransactionInformation;
            }
            return null;
        }

        public GalteDexBankingTransactionInformation()
        {
            m_valueTag = GalteDexEnums.Values.BankingTransactionInformation;
        }

        /// <summary>
        /// Unlike CreateIfPresent, this constructor returns the object even when the container is
        /// missing, leaving its fields at their defaults. Check SigCapIndicator or the strings to
        /// tell whether anything was read.
        /// </summary>
        internal GalteDexBankingTransactionInformation(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.BankingTransactionInformation;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Opens and immediately closes a BankingTransactionInformation container. The element is
        /// emitted without any of the fields that Read fills.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            galtedexMessage.InsertContainer(GalteDexEnums.Values.BankingTransactionInformation);
            galtedexMessage.WriteContainerUp();
        }

        /// <summary>
        /// Descends into the BankingTransactionInformation container below the current position. If
        /// it is absent, this returns false without moving and without touching any field. Inside,
        /// each attribute is read in turn, the nested signature block is read, and the reader
        /// climbs back up.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.BankingTransactionInformation))
            {
                m_CardNumber = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardNumber);
                
                m_CardholderName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardholderName);

                m_ClientIdentifier = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.ClientIdentifier);

                m_AccountNumber = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.AccountNumber);

                m_PersonOid = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.PersonOid);

                m_CardId = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.CardId);

                // Stored as the raw integer. SigCapIndicator and ToString both derive their output
                // from this value.
                m_SigCapIndicator = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.SigCapIndicator);

                // Runs while still inside this container, so the signature block is looked up as a
                // child of BankingTransactionInformation. It must stay before ReadContainerUp.
                m_SignatureInformation = GalteDexSignatureInformation.CreateIfPresent(GalteDexEnums.Values.SignatureInformation, galtedexMessage);

                // Balances the descent above, so the caller's next read, such as the response's
                // CardData, starts from the parent level again.
                galtedexMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null strings are omitted, SigCapIndicator is always printed as its integer, and the
        /// signature block uses its own ToString. Example: only CardNumber "A" set gives
        /// "GalteDexBankingTransactionInformation [ CardNumber=A SigCapIndicator=0]".
        /// </summary>
        public override String ToString()
        {
            String ret = "GalteDexBankingTransactionInformation [";
            if (m_CardNumber != null)
                ret += " CardNumber=" + m_CardNumber;
            if (m_CardholderName != null)
                ret += " CardholderName=" + m_CardholderName;
            if (m_ClientIdentifier != null)
                ret += " ClientIdentifier=" + m_ClientIdentifier;
            if (m_AccountNumber != null)
                ret += " AccountNumber=" + m_AccountNumber;
            if (m_PersonOid != null)
                ret += " PersonOid=" + m_PersonOid;
            if (m_CardId != null)
                ret += " CardId=" + m_CardId;
            ret += " SigCapIndicator=" + m_SigCapIndicator;
            if (m_SignatureInformation != null)
                ret += " SignatureInformation=" + m_SignatureInformation;
            ret += "]";
            return ret;
        }

        /// <summary>
        /// The null and zero defaults double as "absent" markers for ToString, and they are the
        /// values left behind when Read finds no container.
        /// </summary>
        internal String m_CardNumber = null;
        internal String m_CardholderName = null;
        internal String m_ClientIdentifier = null;
        internal String m_AccountNumber = null;
        internal String m_PersonOid = null;
        internal String m_CardId = null;
        internal int m_SigCapIndicator = 0;
        internal GalteDexSignatureInformation m_SignatureInformation = null;
    }

    /// <summary>
    /// A response built from up to five optional parts, each looked up from the current message
    /// position. It has no container of its own to descend into.
    /// </summary>
    public class GalteDexBalanceInquiryResponse : GalteDexCValue
    {
        public GalteDexAmount AmountSaldo
        {
            get
            {
                return m_AmountSaldo;
            }
        }

        public GalteDexTransactionInformation TransactionInformation
        {
            get
            {
                return m_TransactionInformation;
            }
        }

        public GalteDexPpInfo PpInfo
        {
            get
            {
                return m_PpInfo;
            }
        }

        public GalteDexBankingTransactionInformation BankingTransactionInformation
        {
            get
            {
                return m_BankingTransactionInformation;
            }
        }

        public GalteDexCardData CardData
        {
            get
            {
                return m_CardData;
            }
        }

        public GalteDexBalanceInquiryResponse()
        {
            // The tag is ContainerValue rather than a named element. Read does not descend
            // anywhere for this object itself; it reads its parts in place.
            m_valueTag = GalteDexEnums.Values.ContainerValue;
        }

        internal GalteDexBalanceInquiryResponse(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.ContainerValue;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Writes only AmountSaldo and BankingTransactionInformation, each only when non-null.
        /// TransactionInformation, PpInfo and CardData are read but never written by this method.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;

            if (m_AmountSaldo != null)
            {
                galtedexMessage.InsertCValue(GalteDexEnums.Values.AmountSaldo, m_AmountSaldo);
            }
            if (m_BankingTransactionInformation != null)
            {
                galtedexMessage.InsertCValue(GalteDexEnums.Values.BankingTransactionInformation, m_BankingTransactionInformation);
            }
        }

        /// <summary>
        /// Each factory independently looks for its part at the current level, and a part that is
        /// missing simply stays null. The shown BankingTransactionInformation reader climbs back up
        /// after a successful read, so the next factory starts from the same level.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;

            m_AmountSaldo = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountSaldo, galtedexMessage);

            m_TransactionInformation = GalteDexTransactionInformation.CreateIfPresent(GalteDexEnums.Values.TransactionInformation, galtedexMessage);

            // This factory takes no tag argument, unlike the others called here.
            m_PpInfo = GalteDexPpInfo.CreateIfPresent(galtedexMessage);

            m_BankingTransactionInformation = GalteDexBankingTransactionInformation.CreateIfPresent(GalteDexEnums.Values.BankingTransactionInformation, galtedexMessage);

            m_CardData = GalteDexCardData.CreateIfPresent(GalteDexEnums.Values.CardData, galtedexMessage);

            // Returns true regardless of what was found, so even a message with none of the parts
            // yields a response object. Callers must test each property for null.
            return true;
        }

        public override String ToString()
        {
            String ret = "GalteDexBalanceInquiryResponse [";
            if (m_AmountSaldo != null)
                ret += " AmountSaldo=" + m_AmountSaldo;
            if (m_TransactionInformation != null)
                ret += " TransactionInformation=" + m_TransactionInformation;
            if (m_PpInfo != null)
                ret += " PpInfo=" + m_PpInfo;
            if (m_BankingTransactionInformation != null)
                ret += " BankingTransactionInformation=" + m_BankingTransactionInformation;
            if (m_CardData != null)
                ret += " CardData=" + m_CardData;
            ret += "]";
            return ret;
        }

        internal GalteDexAmount m_AmountSaldo = null;
        internal GalteDexTransactionInformation m_TransactionInformation = null;
        internal GalteDexPpInfo m_PpInfo = null;
        internal GalteDexBankingTransactionInformation m_BankingTransactionInformation = null;
        internal GalteDexCardData m_CardData = null;
    }


    /// <summary>
    /// Mirrors GalteDexBalanceInquiryResponse field for field, in both Read and Insert. A change to
    /// one class's part list does not carry over to the other.
    /// </summary>
    public class GalteDexClientIdentificationResponse : GalteDexCValue
    {
        public GalteDexAmount AmountSaldo
        {
            get
            {
                return m_AmountSaldo;
            }
        }

        public GalteDexTransactionInformation TransactionInformation
        {
            get
            {
                return m_TransactionInformation;
            }
        }

        public GalteDexPpInfo PpInfo
        {
            get
            {
                return m_PpInfo;
            }
        }

        public GalteDexBankingTransactionInformation BankingTransactionInformation
        {
            get
            {
                return m_BankingTransactionInformation;
            }
        }
        
        public GalteDexCardData CardData
        {
            get
            {
                return m_CardData;
            }
        }


        /// <summary>
        /// Uses the same ContainerValue tag as the balance inquiry response, so it is likewise read
        /// in place rather than from a named container.
        /// </summary>
        public GalteDexClientIdentificationResponse()
        {
            m_valueTag = GalteDexEnums.Values.ContainerValue;
        }

        internal GalteDexClientIdentificationResponse(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.ContainerValue;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// As in the balance inquiry response, only AmountSaldo and BankingTransactionInformation
        /// are emitted. The other three parts are read-only here.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;

            if (m_AmountSaldo != null)
            {
                galtedexMessage.InsertCValue(GalteDexEnums.Values.AmountSaldo, m_AmountSaldo);
            }
            if (m_BankingTransactionInformation != null)
            {
                galtedexMessage.InsertCValue(GalteDexEnums.Values.BankingTransactionInformation, m_BankingTransactionInformation);
            }
        }

        /// <summary>
        /// Always returns true. Absent parts are left null for the caller to check.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;

            m_AmountSaldo = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountSaldo, galtedexMessage);

            m_TransactionInformation = GalteDexTransactionInformation.CreateIfPresent(GalteDexEnums.Values.TransactionInformation, galtedexMessage);

            m_PpInfo = GalteDexPpInfo.CreateIfPresent(galtedexMessage);

            m_BankingTransactionInformation = GalteDexBankingTransactionInformation.CreateIfPresent(GalteDexEnums.Values.BankingTransactionInformation, galtedexMessage);

            m_CardData = GalteDexCardData.CreateIfPresent(GalteDexEnums.Values.CardData, galtedexMessage);

            return true;
        }

        public override String ToString()
        {
            String ret = "GalteDexClientIdentificationResponse [";
            if (m_AmountSaldo != null)
                ret += " AmountSaldo=" + m_AmountSaldo;
            if (m_TransactionInformation != null)
                ret += " TransactionInformation=" + m_TransactionInformation;
            if (m_PpInfo != null)
                ret += " PpInfo=" + m_PpInfo;
            if (m_BankingTransactionInformation != null)
                ret += " BankingTransactionInformation=" + m_BankingTransactionInformation;
            if (m_CardData != null)
                ret += " CardData=" + m_CardData;
            ret += "]";
            return ret;
        }

        internal GalteDexAmount m_AmountSaldo = null;
        internal GalteDexTransactionInformation m_TransactionInformation = null;
        internal GalteDexPpInfo m_PpInfo = null;
        internal GalteDexBankingTransactionInformation m_BankingTransactionInformation = null;
        internal GalteDexCardData m_CardData = null;
    }



    /// <summary>
    /// An ordered collection of GalteDexSetting items. The list order is the order in which
    /// children are read from and written to the message.
    /// </summary>
    public class GalteDexSettingsList : GalteDexCValueList
    {

        /// <summary>
        /// Empties the child list in place. References previously obtained from Settings then see
        /// an empty list.
        /// </summary>
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        /// <summary>
        /// Public way to append a setting before the list is written. It behaves the same as
        /// AddTail.
        /// </summary>
        public void Add(GalteDexSetting b)
        {
            childNodes.Add(b);
        }

        /// <summary>
        /// Appends to the end. Read uses it, so settings keep the order in which they appear in the
        /// message.
        /// </summary>
        internal void AddTail(GalteDexSetting b)
        {
            childNodes.Add(b);
        }

        /// <summary>
        /// Emits each child in list order through the setting's own single-argument Insert.
        /// </summary>
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexSetting b in childNodes)
            {
                b.Insert(createMessage);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding or removing through it changes what
        /// InsertChilds writes.
        /// </summary>
        public List<GalteDexSetting> Settings
        {
            get
            {
                return childNodes;
            }
        }

        internal List<GalteDexSetting> childNodes = new List<GalteDexSetting>();


        public GalteDexSettingsList()
        {
            m_valueTag = GalteDexEnums.Values.SettingsList;
        }

        /// <summary>
        /// Builds and reads in one step. If no SettingsList container is found, the object comes
        /// back with an empty list.
        /// </summary>
        internal GalteDexSettingsList(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Descends into SettingsList, visits each Setting child in turn, climbs back and returns
        /// true. If the container is missing, it returns false and the list is untouched. Found
        /// items are appended without clearing first, so reading into an instance that already
        /// holds one setting, from a message with two, leaves three.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.SettingsList))
            {
                // FindFirstChild/FindNextChild position the message on each matching child. That
                // positioning is what lets the GalteDexSetting constructor's untagged
                // ReadContainerDown enter the right element.
                for (bool found = readMessage.FindFirstChild(GalteDexEnums.Values.Setting); found; found = readMessage.FindNextChild(GalteDexEnums.Values.Setting))
                {
                    GalteDexSetting setting = new GalteDexSetting(GalteDexEnums.Values.Setting, readMessage);
                    AddTail(setting);
                }
                // Balances the descent into SettingsList, returning the reader to the caller's
                // level.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Child strings are concatenated with no separator. An empty list gives
        /// "GalteDexSettingsList []".
        /// </summary>
        public override String ToString()
        {
            String ret = "GalteDexSettingsList [";
            foreach (GalteDexSetting setting in Settings)
            {
                ret += setting.ToString();
            }
            ret += "]";
            return ret;
        }

    }

    /////////////////////////////////////////////////////////////////////////////////////
    //<Setting>
    //  <Element Name="SettingValue" Type="Char" Size="9999" Mask="[\-\.\w\t\n\r ]*" Pattern="[\-\.\w\t\n\r ]"/>
    //  <Element Name="SettingType" Type="Int32" Size="4"/>
    //</Setting>
    //
    /////////////////////////////////////////////////////////////////////////////////////
    public class GalteDexSetting : GalteDexCValue
    {
        public GalteDexEnums.SettingType SettingType
        {
            get
            {
                return m_SettingType;
            }
        }

        public String SettingValue
        {
            get
            {
                return m_SettingValue;
            }
        }

        /// <summary>
        /// Builds an outgoing setting. Both fields are fixed after construction because they are
        /// private and have no setters.
        /// </summary>
        public GalteDexSetting(GalteDexEnums.SettingType type, String value)
        {
            m_valueTag = GalteDexEnums.Values.Setting;
            m_SettingType = type;
            m_SettingValue = value;
        }

        /// <summary>
        /// Stores the integer as text via ToString, so 30 becomes "30". Read later returns it as a
        /// string, not an int.
        /// </summary>
        public GalteDexSetting(GalteDexEnums.SettingType type, int value)
        {
            m_valueTag = GalteDexEnums.Values.Setting;
            m_SettingType = type;
            m_SettingValue = value.ToString();
        }

        /// <summary>
        /// Expects the message to be positioned on a Setting element already, as the list's
        /// FindFirstChild/FindNextChild loop arranges.
        /// </summary>
        internal GalteDexSetting(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Enters the current element without naming it, reads the text content, then the type
        /// attribute, and climbs back. If it cannot descend, it returns false with the fields
        /// unset.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown())
            {
                m_SettingValue = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                // The integer from the message is cast straight to SettingType. A value with no
                // matching enum member is still accepted and kept as that number.
                m_SettingType = (GalteDexEnums.SettingType)readMessage.ReadAttributeEnum(GalteDexEnums.Values.SettingType, GalteDexEnums.EnumType.SettingType);

                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens a container named by valueTag and writes the value as content under the message's
        /// containerValueTag. It then sets the type attribute and closes the container so the next
        /// sibling starts at list level.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_SettingValue);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.SettingType, GalteDexEnums.EnumType.SettingType, (int)m_SettingType);
            createMessage.WriteContainerUp();
        }


        public override String ToString()
        {
            String ret = "GalteDexSetting [";
            // Enum ToString prints the member name, or the bare number for a value that matches no
            // member.
            ret += " SettingType=" + m_SettingType.ToString();
            ret += " Value=" + m_SettingValue;
            ret += "]";
            return ret;
        }

        private GalteDexEnums.SettingType m_SettingType;
        private String m_SettingValue;
    }

    /////////////////////////////////////////////////////////////////////////////////////
    //<KernelVersionList>
    //  <KernelVersion>
    //      <Element Name="KernelVersionValue" Type="Char" Size="9999" Mask="[\-\.\w\t\n\r ]*" Pattern="[\-\.\w\t\n\r ]"/>
    //      <Element Name="KernelType" Type="Int32" Size="4"/>
    //  </KernelVersion>
    //</KernelVersionList>
    //
    /////////////////////////////////////////////////////////////////////////////////////
    public class GalteDexKernelVersionList : GalteDexCValueList
    {

        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        /// <summary>
        /// Appends to the end, like AddTail. The list order is the write order.
        /// </summary>
        public void Add(GalteDexKernelVersion b)
        {
            childNodes.Add(b);
        }

        internal void AddTail(GalteDexKernelVersion b)
        {
            childNodes.Add(b);
        }

        /// <summary>
        /// Writes each kernel version in list order through its single-argument Insert.
        /// </summary>
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexKernelVersion b in childNodes)
            {
                b.Insert(createMessage);
            }
        }

        /// <summary>
        /// The live child list. Changes made through it affect what InsertChilds writes.
        /// </summary>
        public List<GalteDexKernelVersion> KernelVersions
        {
            get
            {
                return childNodes;
            }
        }

        internal List<GalteDexKernelVersion> childNodes = new List<GalteDexKernelVersion>();


        public GalteDexKernelVersionList()
        {
            m_valueTag = GalteDexEnums.Values.KernelVersionList;
        }

        internal GalteDexKernelVersionList(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Appends every KernelVersion child found under KernelVersionList and returns true. If the
        /// list container is absent, it returns false and the list is unchanged. Entries already
        /// present are kept, so repeated reads accumulate.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.KernelVersionList))
            {
                // Each found child leaves the message positioned so the GalteDexKernelVersion
                // constructor can enter it with an untagged descent.
                for (bool found = readMessage.FindFirstChild(GalteDexEnums.Values.KernelVersion); found; found = readMessage.FindNextChild(GalteDexEnums.Values.KernelVersion))
                {
                    GalteDexKernelVersion KernelVersion = new GalteDexKernelVersion(GalteDexEnums.Values.KernelVersion, readMessage);
                    AddTail(KernelVersion);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Concatenates each entry's ToString with no separator between them.
        /// </summary>
        public override String ToString()
        {
            String ret = "GalteDexKernelVersionList [";
            foreach (GalteDexKernelVersion KernelVersion in KernelVersions)
            {
                ret += KernelVersion.ToString();
            }
            ret += "]";
            return ret;
        }

    }

    /// <summary>
    /// One kernel version entry: the version string is the element's content, and the kernel type
    /// is a plain integer attribute rather than an enum.
    /// </summary>
    public class GalteDexKernelVersion : GalteDexCValue
    {
        public int KernelType
        {
            get
            {
                return m_KernelType;
            }
        }

        public String KernelVersionValue
        {
            get
            {
                return m_KernelVersionValue;
            }
        }

        public GalteDexKernelVersion(int type, String value)
        {
            m_valueTag = GalteDexEnums.Values.KernelVersion;
            m_KernelType = type;
            m_KernelVersionValue = value;
        }

        /// <summary>
        /// Converts the integer version to its decimal text, for example 2 becomes "2". It is read
        /// back as a string.
        /// </summary>
        public GalteDexKernelVersion(int type, int value)
        {
            m_valueTag = GalteDexEnums.Values.KernelVersion;
            m_KernelType = type;
            m_KernelVersionValue = value.ToString();
        }

        internal GalteDexKernelVersion(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Enters the current element, reads the content and the KernelType attribute, and climbs
        /// back. It returns false, reading nothing, when it cannot descend.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown())
            {
                m_KernelVersionValue = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                m_KernelType = readMessage.ReadAttributeInt(GalteDexEnums.Values.KernelType);

                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the content first, then the integer type attribute, inside a container named by
        /// valueTag. The container is closed before returning.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_KernelVersionValue);
            createMessage.SetAttributeInt(GalteDexEnums.Values.KernelType, m_KernelType);
            createMessage.WriteContainerUp();
        }


        public override String ToString()
        {
            String ret = "GalteDexKernelVersion [";
            ret += " KernelType=" + m_KernelType.ToString();
            ret += " Value=" + m_KernelVersionValue;
            ret += "]";
            return ret;
        }

        private int m_KernelType;
        private String m_KernelVersionValue;
    }


    /////////////////////////////////////////////////////////////////////////////////////
    //<MerchantOptionList>
    //  <MerchantOption>
    //      <Element Name="MerchantOptionValue" Type="Char" Size="9999" Mask="[\-\.\w\t\n\r ]*" Pattern="[\-\.\w\t\n\r ]"/>
    //      <Element Name="MerchantOptionType" Type="Char" Size="9999" Mask="[\-\.\w\t\n\r ]*" Pattern="[\-\.\w\t\n\r ]"/>
    //  </MerchantOption>
    //</MerchantOptionList>
    //
    /////////////////////////////////////////////////////////////////////////////////////

    public class GalteDexMerchantOptionList : GalteDexCValueList
    {

        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        /// <summary>
        /// Appends an option for writing. It is the same operation as AddTail.
        /// </summary>
        public void Add(GalteDexMerchantOption b)
        {
            childNodes.Add(b);
        }

        internal void AddTail(GalteDexMerchantOption b)
        {
            childNodes.Add(b);
        }

        /// <summary>
        /// Emits each option in list order. Insert calls this only while inside the list container.
        /// </summary>
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexMerchantOption b in childNodes)
            {
                b.Insert(createMessage);
            }
        }

        /// <summary>
        /// The live child list, not a copy.
        /// </summary>
        public List<GalteDexMerchantOption> MerchantOptions
        {
            get
            {
                return childNodes;
            }
        }

        internal List<GalteDexMerchantOption> childNodes = new List<GalteDexMerchantOption>();


        public GalteDexMerchantOptionList()
        {
            m_valueTag = GalteDexEnums.Values.MerchantOptionList;
        }

        internal GalteDexMerchantOptionList(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Returns the list only if a MerchantOptionList container was found, and null otherwise. A
        /// present but empty container still yields an empty list object rather than null.
        /// </summary>
        internal static GalteDexMerchantOptionList CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexMerchantOptionList galteDexMerchantOptionList = new GalteDexMerchantOptionList();
            if (galteDexMerchantOptionList.Read(valueTag, readMessage))
            {
                return galteDexMerchantOptionList;
            }
            return null;
        }

        /// <summary>
        /// Descends into MerchantOptionList, appends each MerchantOption child, and climbs back. It
        /// returns false, with the list unchanged, when there is no such container.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.MerchantOptionList))
            {
                for (bool found = readMessage.FindFirstChild(GalteDexEnums.Values.MerchantOption); found; found = readMessage.FindNextChild(GalteDexEnums.Values.MerchantOption))
                {
                    GalteDexMerchantOption MerchantOption = new GalteDexMerchantOption(GalteDexEnums.Values.MerchantOption, readMessage);
                    AddTail(MerchantOption);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// With no options, no container is written at all, so a reader's CreateIfPresent sees null
        /// rather than an empty list. With two options, one container holding two MerchantOption
        /// elements is written.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            if (childNodes.Count > 0)
            {
                createMessage.InsertContainer(valueTag);
                InsertChilds(createMessage);
                createMessage.WriteContainerUp();
            }

        }
    }

    /// <summary>
    /// A key/value pair in which the value is the element's content and the type is a string
    /// attribute.
    /// </summary>
    public class GalteDexMerchantOption : GalteDexCValue
    {
        public String MerchantOptionType
        {
            get
            {
                return m_MerchantOptionType;
            }
        }

        public String MerchantOptionValue
        {
            get
            {
                return m_MerchantOptionValue;
            }
        }

        /// <summary>
        /// Both strings are stored as given. Nulls are passed straight to the message on Insert.
        /// </summary>
        public GalteDexMerchantOption(String type, String value)
        {
            m_valueTag = GalteDexEnums.Values.MerchantOption;
            m_MerchantOptionType = type;
            m_MerchantOptionValue = value;
        }

        internal GalteDexMerchantOption(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Enters the element the list loop positioned the message on, reads the content then the
        /// type attribute, and climbs back. It returns false when it cannot descend.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown())
            {
                m_MerchantOptionValue = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                m_MerchantOptionType = readMessage.ReadAttributeString(GalteDexEnums.Values.MerchantOptionType);

                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the value as content under the message's containerValueTag and the type as an
        /// attribute, then closes the element.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_MerchantOptionValue);
            createMessage.SetAttributeString(GalteDexEnums.Values.MerchantOptionType, m_MerchantOptionType);
            createMessage.WriteContainerUp();
        }

        private String m_MerchantOptionType;
        private String m_MerchantOptionValue;
    }


    /// <summary>
    /// Same behaviour as GalteDexMerchantOptionList, but for LoyaltyInformation children: a factory
    /// that returns null when absent, and an Insert that skips an empty list entirely.
    /// </summary>
    public class GalteDexLoyaltyInformationList : GalteDexCValueList
    {
 
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        /// <summary>
        /// Appends an entry for writing. The list order is the write order.
        /// </summary>
        public void Add(GalteDexLoyaltyInformation b)
        {
            childNodes.Add(b);
        }

        internal void AddTail(GalteDexLoyaltyInformation b)
        {
            childNodes.Add(b);
        }

        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexLoyaltyInformation b in childNodes)
            {
                b.Insert(createMessage);
            }
        }

        /// <summary>
        /// The live child list. Edits through it change what is written.
        /// </summary>
        public List<GalteDexLoyaltyInformation> LoyaltyInformations
        {
            get
            {
                return childNodes;
            }
        }

        internal List<GalteDexLoyaltyInformation> childNodes = new List<GalteDexLoyaltyInformation>();


        public GalteDexLoyaltyInformationList()
        {
            m_valueTag = GalteDexEnums.Values.LoyaltyInformationList;
        }

        internal GalteDexLoyaltyInformationList(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Null when the LoyaltyInformationList container is absent, otherwise the read list, which
        /// may be empty.
        /// </summary>
        internal static GalteDexLoyaltyInformationList CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexLoyaltyInformationList galteDexLoyaltyInformationList = new GalteDexLoyaltyInformationList();
            if (galteDexLoyaltyInformationList.Read(valueTag, readMessage))
            {
                return galteDexLoyaltyInformationList;
            }
            return null;
        }

        /// <summary>
        /// Appends every LoyaltyInformation child found under the list container, without clearing
        /// existing entries first.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.LoyaltyInformationList))
            {
                for (bool found = readMessage.FindFirstChild(GalteDexEnums.Values.LoyaltyInformation); found; found = readMessage.FindNextChild(GalteDexEnums.Values.LoyaltyInformation))
                {
                    GalteDexLoyaltyInformation LoyaltyInformation = new GalteDexLoyaltyInformation(GalteDexEnums.Values.LoyaltyInformation, readMessage);
                    AddTail(LoyaltyInformation);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty list produces no container, so a later read of that message yields null rather
        /// than an empty list.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            if (childNodes.Count > 0)
            {
                createMessage.InsertContainer(valueTag);
                InsertChilds(createMessage);
                createMessage.WriteContainerUp();
            }

        }

    }


    /// <summary>
    /// A loyalty entry. Its type is stored under the LoyaltyInfoType attribute tag in both Read and
    /// Insert, so the two directions agree.
    /// </summary>
    public class GalteDexLoyaltyInformation : GalteDexCValue
    {
        public String LoyaltyInformationType
        {
            get
            {
                return m_LoyaltyInformationType;
            }
        }

        public String LoyaltyInformationValue
        {
            get
            {
                return m_LoyaltyInformationValue;
            }
        }

        public GalteDexLoyaltyInformation(String type, String value)
        {
            m_valueTag = GalteDexEnums.Values.LoyaltyInformation;
            m_LoyaltyInformationType = type;
            m_LoyaltyInformationValue = value;
        }

        internal GalteDexLoyaltyInformation(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Enters the current element, reads the content and the LoyaltyInfoType attribute, and
        /// climbs back. It returns false when descent fails.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown())
            {
                m_LoyaltyInformationValue = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                m_LoyaltyInformationType = readMessage.ReadAttributeString(GalteDexEnums.Values.LoyaltyInfoType);

                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content first, then the type attribute, inside a container named by valueTag that is
        /// closed before returning.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_LoyaltyInformationValue);
            createMessage.SetAttributeString(GalteDexEnums.Values.LoyaltyInfoType, m_LoyaltyInformationType);
            createMessage.WriteContainerUp();
        }

        private String m_LoyaltyInformationType;
        private String m_LoyaltyInformationValue;
    }

    /// <summary>
    /// Error details carried in a NativeError container. Its constructors are internal, so code
    /// outside the assembly obtains instances only from reads.
    /// </summary>
    public class GalteDexNativeError : GalteDexCValue
    {
        public int ErrorCode
        {
            get
            {
                return m_ErrorCode;
            }
        }

        public String ErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
        }

        public String ErrorSource
        {
            get
            {
                return m_ErrorSource;
            }
        }

        /// <summary>
        /// Always looks for the NativeError container. It returns null when that container is
        /// absent, so callers can treat null as "no error reported".
        /// </summary>
        internal static GalteDexNativeError CreateIfPresent(GalteDexMessage readMessage)
        {
            GalteDexNativeError galteDexNativeError = new GalteDexNativeError();
            if (galteDexNativeError.Read(GalteDexEnums.Values.NativeError, readMessage))
            {
                return galteDexNativeError;
            }
            return null;
        }

        internal GalteDexNativeError()
        {
            m_valueTag = GalteDexEnums.Values.NativeError;
        }

        /// <summary>
        /// Returns the object even when no NativeError container exists. In that case the fields
        /// keep their 0 and empty-string defaults.
        /// </summary>
        internal GalteDexNativeError(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.NativeError;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Writes all three attributes unconditionally. An unpopulated instance therefore emits
        /// ErrorCode 0 and two empty strings rather than omitting them.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            galtedexMessage.InsertContainer(GalteDexEnums.Values.NativeError);
            galtedexMessage.SetAttributeInt(GalteDexEnums.Values.ErrorCode, m_ErrorCode);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.ErrorMessage, m_ErrorMessage);
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.ErrorSource, m_ErrorSource);

            galtedexMessage.WriteContainerUp();
        }

        /// <summary>
        /// Descends into NativeError, reads the code, message and source, and climbs back. If the
        /// container is missing, it returns false and leaves the fields unchanged.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.NativeError))
            {
                m_ErrorCode = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.ErrorCode);
                m_ErrorMessage = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.ErrorMessage);
                m_ErrorSource = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.ErrorSource);
                galtedexMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The defaults are 0 and empty strings rather than null, so the properties never return
        /// null before a read replaces them.
        /// </summary>
        internal int m_ErrorCode = 0;
        internal String m_ErrorMessage = "";
        internal String m_ErrorSource = "";
    }




}
