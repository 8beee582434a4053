/*
 * Describes a resource request: id, timeout, theme, an optional language and an optional list of
 * placeholder items, all written to and read from a ResourceData container. Insert writes the
 * three attributes, then writes the language string and the placeholder list only when they are
 * present. Read restores them in the same order. The placeholder list is created lazily by its
 * accessors, so touching PlaceholderItems or PlaceholderItemList makes the list part of the next
 * Insert.
 */
namespace TorteTia
{
    using TorteTia;
    using System.Collections.Generic;

    public class GalteDexResourceData : GalteDexCValue
    {
        private int m_resourceId;
        private GalteDexEnums.Theme m_theme;
        private string m_language;
        private GalteDexPlaceholderItemList m_placeholderItemList;
        /// <summary>
        /// Defaults to 60 until it is set or overwritten by Read.
        /// </summary>
        private int m_timeout = 60;

        public int ResourceId
        {
            get
            {
                return this.m_resourceId;
            }
            set
            {
                this.m_resourceId = value;
            }
        }

        public int Timeout
        {
            get
            {
                return this.m_timeout;
            }
            set
            {
                this.m_timeout = value;
            }
        }

        public GalteDexEnums.Theme Theme
        {
            get
            {
                return this.m_theme;
            }
            set
            {
                this.m_theme = value;
            }
        }

        public string Language
        {
            get
            {
                return this.m_language;
            }
            set
            {
                this.m_language = value;
            }
        }

        /// <summary>
        /// Lazily creates an empty list on first get, so merely reading this property makes
        /// m_placeholderItemList non-null.
        /// </summary>
        internal GalteDexPlaceholderItemList PlaceholderItemList
        {
            get
            {
                if (this.m_placeholderItemList == null)
                {
                    this.m_placeholderItemList = new GalteDexPlaceholderItemList();
                }
                return this.m_placeholderItemList;
            }
            set
            {
                this.m_placeholderItemList = value;
            }
        }

        /// <summary>
        /// Returns the list's live childNodes, so adding here adds to what Insert writes. Example:
        /// getting this property on a new object without adding anything still creates an empty
        /// list, which Insert then passes to that list's own Insert.
        /// </summary>
        public List<GalteDexPlaceholderItem> PlaceholderItems
        {
            get
            {
                if (this.m_placeholderItemList == null)
                {
                    this.m_placeholderItemList = new GalteDexPlaceholderItemList();
                }
                return this.m_placeholderItemList.childNodes;
            }
        }

        public GalteDexResourceData()
        {
            this.m_valueTag = GalteDexEnums.Values.ResourceData;
        }

        /// <summary>
        /// Reading constructor. Its Read looks for a ResourceData container regardless of valueTag,
        /// and a false result leaves Timeout at 60 and the other fields at their defaults.
        /// </summary>
        internal GalteDexResourceData(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeInt(GalteDexEnums.Values.ResourceId, this.m_resourceId);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Timeout, this.m_timeout);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.Theme, GalteDexEnums.EnumType.Theme, (int) this.m_theme);
            if (this.m_language != null)
            {
                createMessage.InsertString(GalteDexEnums.Values.Language, this.m_language);
            }
            if (this.m_placeholderItemList != null)
            {
                this.m_placeholderItemList.Insert(createMessage);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            // The container tag is fixed to ResourceData; valueTag is only stored.
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.ResourceData))
            {
                this.m_resourceId = readMessage.ReadAttributeInt(GalteDexEnums.Values.ResourceId);
                this.m_timeout = readMessage.ReadAttributeInt(GalteDexEnums.Values.Timeout);
                this.m_theme = (GalteDexEnums.Theme) readMessage.ReadAttributeEnum(GalteDexEnums.Values.Theme, GalteDexEnums.EnumType.Theme);
                // Language is optional. When it is absent, the field is set to null, which also
                // clears any language held from before.
                if (readMessage.FindFirstChild(GalteDexEnums.Values.Language))
                {
                    this.m_language = readMessage.ReadString(GalteDexEnums.Values.Language);
                }
                else
                {
                    this.m_language = null;
                }
                // Unlike Language, a missing placeholder list does not reset
                // m_placeholderItemList, so a reused object keeps its earlier list.
                bool flag = readMessage.FindFirstChild(GalteDexEnums.Values.PlaceholderItemList);
                if (flag)
                {
                    this.m_placeholderItemList = new GalteDexPlaceholderItemList(GalteDexEnums.Values.PlaceholderItemList, readMessage);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
