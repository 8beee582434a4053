/*
 * One placeholder entry, a text plus a number, carried as a container in a GalteDexMessage. It is
 * read and written as a child of GalteDexPlaceholderItemList. Insert writes the text as the
 * container's string and the number as the PlaceholderNumber attribute, and Read restores both.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexPlaceholderItem : GalteDexCValue
    {
        private string m_placeholderItem;
        private int m_placeholderNumber;

        public GalteDexPlaceholderItem()
        {
            this.m_valueTag = GalteDexEnums.Values.PlaceholderItem;
        }

        /// <summary>
        /// Builds an item to send. The text may be null, in which case Insert writes an empty
        /// string instead.
        /// </summary>
        public GalteDexPlaceholderItem(string placeholderItem, int placeholderNumber)
        {
            this.m_valueTag = GalteDexEnums.Values.PlaceholderItem;
            this.m_placeholderItem = placeholderItem;
            this.m_placeholderNumber = placeholderNumber;
        }

        internal GalteDexPlaceholderItem(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            if (this.m_placeholderItem != null)
            {
                // The text is stored under the tag taken from the message's containerValueTag
                // field, cast to Values, while Read fetches it by ContainerValue.
                createMessage.InsertString((GalteDexEnums.Values) createMessage.containerValueTag, this.m_placeholderItem);
            }
            else
            {
                // A null text is written as "", so the container always carries a string value.
                createMessage.InsertString((GalteDexEnums.Values) createMessage.containerValueTag, "");
            }
            createMessage.SetAttributeInt(GalteDexEnums.Values.PlaceholderNumber, this.m_placeholderNumber);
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
                this.m_placeholderItem = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                this.m_placeholderNumber = readMessage.ReadAttributeInt(GalteDexEnums.Values.PlaceholderNumber);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public string PlaceholderItem
        {
            get
            {
                return this.m_placeholderItem;
            }
            set
            {
                this.m_placeholderItem = value;
            }
        }

        public int PlaceholderNumber
        {
            get
            {
                return this.m_placeholderNumber;
            }
            set
            {
                this.m_placeholderNumber = value;
            }
        }
    }
}
