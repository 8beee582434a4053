/*
 * Describes a signature capture request: resource id, timeout, theme, image format and size,
 * colours, an optional language and optional watermark lines, all in one container. It derives
 * from GalteDexScreenshotInformation to reuse the format, width and height fields, but writes its
 * own set of attributes and never the image string. WatermarkColor is written only alongside a
 * watermark list. Touching WatermarkItems creates that list, which pulls both WatermarkColor and
 * the list into the next Insert.
 */
namespace TorteTia
{
    using TorteTia;
    using System.Collections.Generic;

    public class GalteDexSignatureData : GalteDexScreenshotInformation
    {
        /// <summary>
        /// These are the starting values that Insert sends unless they are changed. Read overwrites
        /// every one of them except the language and the watermark list.
        /// </summary>
        private int m_resourceId = 0x3f8;
        private int m_timeout = 60;
        private string m_theme = "Six";
        private string m_backgroundColor = "FFFFFF";
        private string m_signatureColor = "000000";
        private string m_watermarkColor = "666666";
        private string m_language;
        /// <summary>
        /// Null means no watermark; see WatermarkItems for how it becomes non-null.
        /// </summary>
        private GalteDexWatermarkItemList m_watermarkItemList;

        public GalteDexSignatureData()
        {
            this.m_valueTag = GalteDexEnums.Values.SignatureData;
        }

        /// <summary>
        /// If Read finds no valueTag container, the defaults above stay, along with the inherited
        /// "Png", 240 and 120.
        /// </summary>
        public GalteDexSignatureData(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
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
            createMessage.SetAttributeString(GalteDexEnums.Values.Theme, this.m_theme);
            // SetAttributeString is called for the format even when it is null, whereas the base
            // classes skip a null format.
            createMessage.SetAttributeString(GalteDexEnums.Values.ImageFileFormat, this.m_imageFileFormat);
            createMessage.SetAttributeInt(GalteDexEnums.Values.ImageWidth, this.m_imageWidth);
            createMessage.SetAttributeInt(GalteDexEnums.Values.ImageHeight, this.m_imageHeight);
            createMessage.SetAttributeString(GalteDexEnums.Values.BackgroundColor, this.m_backgroundColor);
            createMessage.SetAttributeString(GalteDexEnums.Values.SignatureColor, this.m_signatureColor);
            if (this.m_language != null)
            {
                createMessage.InsertString(GalteDexEnums.Values.Language, this.m_language);
            }
            // The watermark colour and the items go out together. With no list, the colour is not
            // sent even if it has been set.
            if (this.m_watermarkItemList != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.WatermarkColor, this.m_watermarkColor);
                this.m_watermarkItemList.Insert(createMessage);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                this.m_resourceId = readMessage.ReadAttributeInt(GalteDexEnums.Values.ResourceId);
                this.m_timeout = readMessage.ReadAttributeInt(GalteDexEnums.Values.Timeout);
                this.m_theme = readMessage.ReadAttributeString(GalteDexEnums.Values.Theme);
                this.m_imageFileFormat = readMessage.ReadAttributeString(GalteDexEnums.Values.ImageFileFormat);
                this.m_imageWidth = readMessage.ReadAttributeInt(GalteDexEnums.Values.ImageWidth);
                this.m_imageHeight = readMessage.ReadAttributeInt(GalteDexEnums.Values.ImageHeight);
                this.m_backgroundColor = readMessage.ReadAttributeString(GalteDexEnums.Values.BackgroundColor);
                // WatermarkColor is read unconditionally, so a message without it overwrites
                // "666666" with whatever ReadAttributeString returns.
                this.m_watermarkColor = readMessage.ReadAttributeString(GalteDexEnums.Values.WatermarkColor);
                this.m_signatureColor = readMessage.ReadAttributeString(GalteDexEnums.Values.SignatureColor);
                // A missing Language resets the field to null.
                if (readMessage.FindFirstChild(GalteDexEnums.Values.Language))
                {
                    this.m_language = readMessage.ReadString(GalteDexEnums.Values.Language);
                }
                else
                {
                    this.m_language = null;
                }
                // A missing watermark list leaves any list already held in place.
                if (readMessage.FindFirstChild(GalteDexEnums.Values.WatermarkItemList))
                {
                    this.m_watermarkItemList = new GalteDexWatermarkItemList(GalteDexEnums.Values.WatermarkItemList, readMessage);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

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

        public string Theme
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

        public string BackgroundColor
        {
            get
            {
                return this.m_backgroundColor;
            }
            set
            {
                this.m_backgroundColor = value;
            }
        }

        public string WatermarkColor
        {
            get
            {
                return this.m_watermarkColor;
            }
            set
            {
                this.m_watermarkColor = value;
            }
        }

        public string SignatureColor
        {
            get
            {
                return this.m_signatureColor;
            }
            set
            {
                this.m_signatureColor = value;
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
        /// Creates an empty list on first access and returns its live childNodes. Example: reading
        /// this property once on a new object, with no items added, makes Insert send
        /// WatermarkColor and pass the empty list to its Insert.
        /// </summary>
        public List<GalteDexWatermarkItem> WatermarkItems
        {
            get
            {
                if (this.m_watermarkItemList == null)
                {
                    this.m_watermarkItemList = new GalteDexWatermarkItemList();
                }
                return this.m_watermarkItemList.childNodes;
            }
        }
    }
}
