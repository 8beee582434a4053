/*
 * Carries a reason, optional card data and an optional input value inside a ResourceInformation
 * container. Read fills all three from a received message, and Insert writes them back out,
 * skipping card data and input value when they are null. Outside the assembly the values are
 * read-only, and ToString builds a bracketed text line.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexResourceInformation : GalteDexCValue
    {
        private GalteDexEnums.Reason m_reason;
        private GalteDexCardData m_cardData;
        private string m_inputValue;

        internal GalteDexResourceInformation()
        {
            this.m_valueTag = GalteDexEnums.Values.ResourceInformation;
        }

        internal GalteDexResourceInformation(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Reads from a container tagged ResourceInformation. If that container is missing, the
        /// reason keeps its default and both references stay null.
        /// </summary>
        internal GalteDexResourceInformation(GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = GalteDexEnums.Values.ResourceInformation;
            this.Read(this.m_valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.Reason, GalteDexEnums.EnumType.Reason, (int) this.m_reason);
            // Null card data counts as absent, so no card-data child is written.
            if (this.m_cardData != null)
            {
                this.m_cardData.Insert(createMessage);
            }
            if (this.m_inputValue != null)
            {
                createMessage.InsertString(GalteDexEnums.Values.InputValue, this.m_inputValue);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                this.m_reason = (GalteDexEnums.Reason) readMessage.ReadAttributeEnum(GalteDexEnums.Values.Reason, GalteDexEnums.EnumType.Reason);
                // The result may be null; Insert and ToString both check for that before using it.
                this.m_cardData = GalteDexCardData.CreateIfPresent(GalteDexEnums.Values.CardData, readMessage);
                this.m_inputValue = readMessage.ReadString(GalteDexEnums.Values.InputValue);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reason is always printed. Card data uses its own ToString, and InputValue appears only
        /// when it is non-null.
        /// </summary>
        public override string ToString()
        {
            string str = "GalteDexResourceInformation [";
            str = str + " reason=" + this.m_reason;
            if (this.m_cardData != null)
            {
                str = str + "CardData=" + this.m_cardData;
            }
            if (this.m_inputValue != null)
            {
                str = str + " InputValue=" + this.m_inputValue;
            }
            return (str + "]");
        }

        public GalteDexEnums.Reason Reason
        {
            get
            {
                return this.m_reason;
            }
        }

        public GalteDexCardData CardData
        {
            get
            {
                return this.m_cardData;
            }
        }

        public string InputValue
        {
            get
            {
                return this.m_inputValue;
            }
        }
    }
}
