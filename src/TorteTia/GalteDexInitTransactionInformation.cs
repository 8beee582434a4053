/*
 * Holds transaction details (entry mode, Acc, Aid, brand name) that are written to or read from a
 * TransactionInformation container of a GalteDexMessage. Insert writes each field as an attribute,
 * Read pulls them back, and ToString gives a bracketed text line. Only Acc has a public setter;
 * the other fields are internal, so code outside this assembly gets them only through Read.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexInitTransactionInformation : GalteDexCValue
    {
        internal int m_PosEntryMode;
        internal string m_Acc;
        internal string m_Aid;
        internal string m_BrandName;

        public GalteDexInitTransactionInformation()
        {
            this.m_valueTag = GalteDexEnums.Values.TransactionInformation;
        }

        /// <summary>
        /// Reading constructor that always looks for the TransactionInformation container. When
        /// that container is absent, Aid and BrandName become empty strings and the other fields
        /// keep their defaults.
        /// </summary>
        internal GalteDexInitTransactionInformation(GalteDexMessage readMessage)
        {
            this.m_valueTag = GalteDexEnums.Values.TransactionInformation;
            this.Read(this.m_valueTag, readMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            // The container tag is fixed to TransactionInformation; the valueTag argument is only
            // stored in m_valueTag.
            galtedexMessage.InsertContainer(GalteDexEnums.Values.TransactionInformation);
            // Zero counts as "not set", so an entry mode of 0 is not written at all.
            if (this.m_PosEntryMode != 0)
            {
                galtedexMessage.SetAttributeInt(GalteDexEnums.Values.PosEntryMode, this.m_PosEntryMode);
            }
            // Acc is passed to SetAttributeString unconditionally, unlike Aid and BrandName, which
            // are skipped when null.
            galtedexMessage.SetAttributeString(GalteDexEnums.Values.Acc, this.m_Acc);
            if (this.m_Aid != null)
            {
                galtedexMessage.SetAttributeString(GalteDexEnums.Values.Aid, this.m_Aid);
            }
            if (this.m_BrandName != null)
            {
                galtedexMessage.SetAttributeString(GalteDexEnums.Values.BrandName, this.m_BrandName);
            }
            galtedexMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.TransactionInformation))
            {
                this.m_PosEntryMode = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.PosEntryMode);
                this.m_Acc = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.Acc);
                this.m_Aid = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.Aid);
                this.m_BrandName = galtedexMessage.ReadAttributeString(GalteDexEnums.Values.BrandName);
                galtedexMessage.ReadContainerUp();
                return true;
            }
            // On a missing container, Aid and BrandName are set to "" rather than null, so
            // ToString then prints " Aid= BrandName=" with empty values. PosEntryMode and Acc are
            // left untouched.
            this.m_Aid = "";
            this.m_BrandName = "";
            return false;
        }

        /// <summary>
        /// Example: a fresh object with nothing set gives "GalteDexInitTransactionInformation [
        /// PosEntryMode=0]", because PosEntryMode is always printed and null strings are skipped.
        /// </summary>
        public override string ToString()
        {
            string str = "GalteDexInitTransactionInformation [";
            str = str + " PosEntryMode=" + this.m_PosEntryMode;
            if (this.m_Acc != null)
            {
                str = str + " Acc=" + this.m_Acc;
            }
            if (this.m_Aid != null)
            {
                str = str + " Aid=" + this.m_Aid;
            }
            if (this.m_BrandName != null)
            {
                str = str + " BrandName=" + this.m_BrandName;
            }
            return (str + "]");
        }

        public int PosEntryMode
        {
            get
            {
                return this.m_PosEntryMode;
            }
        }

        public string Acc
        {
            get
            {
                return this.m_Acc;
            }
            set
            {
                this.m_Acc = value;
            }
        }

        public string Aid
        {
            get
            {
                return this.m_Aid;
            }
        }

        public string BrandName
        {
            get
            {
                return this.m_BrandName;
            }
        }
    }
}
