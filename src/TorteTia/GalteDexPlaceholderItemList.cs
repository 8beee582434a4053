/*
 * Keeps an ordered list of GalteDexPlaceholderItem children and maps it to a PlaceholderItemList
 * container. InsertChilds writes each child in list order, and Read walks every PlaceholderItem
 * child of the container, appending one item per match. PlaceholderItems exposes the live list, so
 * changes made through it are what gets written.
 */
namespace TorteTia
{
    using TorteTia;
    using System.Collections.Generic;

    public class GalteDexPlaceholderItemList : GalteDexCValueList
    {
        /// <summary>
        /// Shared by reference through GalteDexResourceData.PlaceholderItems. Items keep the order
        /// in which they were read or added.
        /// </summary>
        internal List<GalteDexPlaceholderItem> childNodes = new List<GalteDexPlaceholderItem>();

        public GalteDexPlaceholderItemList()
        {
            this.m_valueTag = GalteDexEnums.Values.PlaceholderItemList;
        }

        public GalteDexPlaceholderItemList(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        internal override void ClearChilds()
        {
            this.childNodes.Clear();
        }

        internal void AddTail(GalteDexPlaceholderItem b)
        {
            this.childNodes.Add(b);
        }

        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexPlaceholderItem item in this.childNodes)
            {
                item.Insert(createMessage);
            }
        }

        /// <summary>
        /// The container is looked up by the fixed PlaceholderItemList tag; valueTag is only
        /// stored. Read does not clear childNodes first, so items it finds are appended after any
        /// already held.
        /// </summary>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.PlaceholderItemList))
            {
                // The loop ends at the first failing FindFirstChild/FindNextChild. An empty
                // container yields no items and still returns true.
                for (bool flag = readMessage.FindFirstChild(GalteDexEnums.Values.PlaceholderItem); flag; flag = readMessage.FindNextChild(GalteDexEnums.Values.PlaceholderItem))
                {
                    GalteDexPlaceholderItem b = new GalteDexPlaceholderItem(GalteDexEnums.Values.PlaceholderItem, readMessage);
                    this.AddTail(b);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public List<GalteDexPlaceholderItem> PlaceholderItems
        {
            get
            {
                return this.childNodes;
            }
        }
    }
}
