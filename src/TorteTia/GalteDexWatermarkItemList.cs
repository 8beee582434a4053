/*
 * Keeps an ordered list of GalteDexWatermarkItem children and maps it to a WatermarkItemList
 * container. InsertChilds writes the items in list order, and Read appends one item per
 * WatermarkItem child found. The list is exposed live through WatermarkItems and through
 * GalteDexSignatureData.WatermarkItems.
 */
namespace TorteTia
{
    using TorteTia;
    using System.Collections.Generic;

    public class GalteDexWatermarkItemList : GalteDexCValueList
    {
        internal List<GalteDexWatermarkItem> childNodes = new List<GalteDexWatermarkItem>();

        public GalteDexWatermarkItemList()
        {
            this.m_valueTag = GalteDexEnums.Values.WatermarkItemList;
        }

        public GalteDexWatermarkItemList(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        internal override void ClearChilds()
        {
            this.childNodes.Clear();
        }

        /// <summary>
        /// Public counterpart of AddTail; both append the item to the end of the list.
        /// </summary>
        public void Add(GalteDexWatermarkItem b)
        {
            this.childNodes.Add(b);
        }

        internal void AddTail(GalteDexWatermarkItem b)
        {
            this.childNodes.Add(b);
        }

        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexWatermarkItem item in this.childNodes)
            {
                item.Insert(createMessage);
            }
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            // The tag is fixed to WatermarkItemList, and valueTag is only stored. Existing items
            // are not cleared first, so newly read ones follow them.
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.WatermarkItemList))
            {
                // The loop stops at the first failed search. An empty container still returns
                // true, with no items added.
                for (bool flag = readMessage.FindFirstChild(GalteDexEnums.Values.WatermarkItem); flag; flag = readMessage.FindNextChild(GalteDexEnums.Values.WatermarkItem))
                {
                    GalteDexWatermarkItem b = new GalteDexWatermarkItem(GalteDexEnums.Values.WatermarkItem, readMessage);
                    this.AddTail(b);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public List<GalteDexWatermarkItem> WatermarkItems
        {
            get
            {
                return this.childNodes;
            }
        }
    }
}
