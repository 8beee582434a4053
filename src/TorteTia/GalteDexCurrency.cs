/*
14:26:28.073: RcvECR: <CurrencyList>
14:26:28.073: RcvECR:   <Currency CurrencyType="0" TerminalCurrency="1">826</Currency>
14:26:28.073: RcvECR:   <Currency CurrencyType="0">578</Currency>
14:26:28.073: RcvECR:   <Currency CurrencyType="0">752</Currency>
14:26:28.073: RcvECR:   <Currency CurrencyType="0">330</Currency>
14:26:28.073: RcvECR: </CurrencyList>
*/


namespace TorteTia
{
    /// <summary>
    /// Represents one currency entry. The currency code is carried as the element's own text value
    /// and the currency type as an attribute, and Read and Insert handle them the same way.
    /// </summary>
    public class GalteDexCurrency : GalteDexCValue
    {
        private string m_currency;
        GalteDexEnums.CurrencyType m_currencyType;

        public string Currency { get { return this.m_currency; } set { this.m_currency = value; } }

        public GalteDexEnums.CurrencyType CurrencyType { get { return this.m_currencyType; } set { this.m_currencyType = value; } }

        /// <summary>Reading constructor</summary> 
        internal GalteDexCurrency(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(this.m_valueTag, readMessage);
        }

        /// <summary>
        /// Construct a default GalteDexCurrency class with empty fields and an unknown currency type
        /// </summary>
        public GalteDexCurrency()
        {
            this.m_valueTag = GalteDexEnums.Values.Currency;
            // From ProtocolLevel 2 upward the building constructor switches the tag to
            // CurrencyItem. Insert still writes whatever tag it is handed.
            if (EFTFeatures.ProtocolLevel >= 2)
            {
                this.m_valueTag = GalteDexEnums.Values.CurrencyItem;
            }
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // A null code is written as an empty text value, so the element always carries
            // content.
            if (this.m_currency != null)
            {
                createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, this.m_currency);
            }
            else
            {
                createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, "");
            }
            // The type attribute is written on every Insert, even when CurrencyType was never
            // assigned.
            createMessage.SetAttributeEnum(GalteDexEnums.Values.CurrencyType, GalteDexEnums.EnumType.CurrencyType, (int)this.m_currencyType);
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            bool status;

            // If the reader is already selected on an element with this tag, as after
            // FindFirstChild or FindNextChild in the list parser, it descends into that element.
            // Otherwise it searches for the tag.
            if (readMessage.SelectedGetTag() == valueTag)
            {
                status = readMessage.ReadContainerDown();
            }
            else
            {
                status = readMessage.ReadContainerDown(valueTag);
            }
            if (status)
            {
                // The code comes from the container's own value rather than from an attribute,
                // which matches the InsertString call in Insert.
                this.m_currency = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                this.m_currencyType = (GalteDexEnums.CurrencyType)readMessage.ReadAttributeEnum(GalteDexEnums.Values.CurrencyType, GalteDexEnums.EnumType.CurrencyType);
                readMessage.ReadContainerUp();
                return true;
            }
            else
            {
                // On failure the fields are reset to an empty code and Unknown, so a failed Read
                // never leaves values from an earlier read in place.
                this.m_currency = "";
                this.m_currencyType = GalteDexEnums.CurrencyType.Unknown;
                return false;
            }
        }
    }

}
