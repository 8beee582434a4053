/*
 * Serializes a brand mode and an optional brand value to and from a GalteDexMessage container.
 * Insert opens a container under the given tag, writes the mode as an enum attribute, writes the
 * value string only in Selected mode, then closes the container. Read descends into the same tag
 * and reads both back in that order.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexBrandBar : GalteDexCValue
    {
        private GalteDexEnums.BrandMode m_brandMode;
        private string m_Value;

        public string Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
            }
        }

        public GalteDexEnums.BrandMode BrandMode
        {
            get
            {
                return this.m_brandMode;
            }
            set
            {
                this.m_brandMode = value;
            }
        }

        public GalteDexBrandBar()
        {
            this.m_valueTag = GalteDexEnums.Values.BrandBar;
        }

        /// <summary>
        /// Reading constructor. If no container with valueTag is found, Read returns false, which
        /// is ignored here, so BrandMode keeps its enum default and Value stays null.
        /// </summary>
        internal GalteDexBrandBar(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, readMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.BrandMode, GalteDexEnums.EnumType.BrandMode, (int) this.m_brandMode);
            // Value is sent only in Selected mode. In any other mode it is left out, even when it
            // has been set.
            if (this.m_brandMode == GalteDexEnums.BrandMode.Selected)
            {
                createMessage.InsertString(GalteDexEnums.Values.ContainerValue, this.m_Value);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                this.m_brandMode = (GalteDexEnums.BrandMode) readMessage.ReadEnum(GalteDexEnums.Values.BrandMode);
                // The string is read whatever the mode, so a mode other than Selected comes back
                // with whatever ReadString gives for a missing ContainerValue.
                this.m_Value = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
