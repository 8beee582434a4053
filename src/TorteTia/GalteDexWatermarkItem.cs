/*
 * One watermark text line, stored as the string of its own container and read and written as a
 * child of GalteDexWatermarkItemList. Insert writes the text only when it is non-null, and Read
 * restores it.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexWatermarkItem : GalteDexCValue
    {
        private string m_watermarkItem;

        public GalteDexWatermarkItem()
        {
            this.m_valueTag = GalteDexEnums.Values.WatermarkItem;
        }

        public GalteDexWatermarkItem(string watermarkItem)
        {
            this.m_valueTag = GalteDexEnums.Values.WatermarkItem;
            this.m_watermarkItem = watermarkItem;
        }

        internal GalteDexWatermarkItem(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // A null text gives a container with no string value.
            if (this.m_watermarkItem != null)
            {
                createMessage.InsertString(GalteDexEnums.Values.ContainerValue, this.m_watermarkItem);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            bool flag = false;
            // When the message reports valueTag as its selected tag, as can follow the list
            // reader's FindFirstChild/FindNextChild calls, the parameterless ReadContainerDown
            // enters it. Otherwise the container is searched for by tag.
            if (readMessage.SelectedGetTag() == valueTag)
            {
                flag = readMessage.ReadContainerDown();
            }
            else
            {
                flag = readMessage.ReadContainerDown(valueTag);
            }
            if (flag)
            {
                this.m_watermarkItem = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public string WatermarkItem
        {
            get
            {
                return this.m_watermarkItem;
            }
            set
            {
                this.m_watermarkItem = value;
            }
        }
    }
}
