/*
 * Extends the screenshot options with an image size and the image string itself, all held in one
 * container of a GalteDexMessage. Insert writes the optional file format, then width, height and
 * the image string; Read takes them back in the same order. The file-format field is inherited
 * from GalteDexScreenshotOptions.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexScreenshotInformation : GalteDexScreenshotOptions
    {
        /// <summary>
        /// Width and height default to 240 and 120 and are sent unchanged unless they are set or
        /// replaced by Read.
        /// </summary>
        protected int m_imageWidth = 240;
        protected int m_imageHeight = 120;
        private string m_Image;

        public GalteDexScreenshotInformation()
        {
            this.m_valueTag = GalteDexEnums.Values.ScreenshotInformation;
        }

        /// <summary>
        /// If Read finds no container for valueTag, it returns false, which is ignored here, so the
        /// object keeps "Png", 240, 120 and a null image.
        /// </summary>
        public GalteDexScreenshotInformation(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        /// <summary>
        /// Works like the tagged constructor, but with the tag fixed to ScreenshotInformation.
        /// </summary>
        public GalteDexScreenshotInformation(GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = GalteDexEnums.Values.ScreenshotInformation;
            this.Read(this.m_valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            if (this.m_imageFileFormat != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.ImageFileFormat, this.m_imageFileFormat);
            }
            createMessage.SetAttributeInt(GalteDexEnums.Values.ImageWidth, this.m_imageWidth);
            createMessage.SetAttributeInt(GalteDexEnums.Values.ImageHeight, this.m_imageHeight);
            // InsertString is called even when the image is null, whereas the file format is
            // skipped when null.
            createMessage.InsertString(GalteDexEnums.Values.ContainerValue, this.m_Image);
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                this.m_imageFileFormat = readMessage.ReadAttributeString(GalteDexEnums.Values.ImageFileFormat);
                this.m_imageWidth = readMessage.ReadAttributeInt(GalteDexEnums.Values.ImageWidth);
                this.m_imageHeight = readMessage.ReadAttributeInt(GalteDexEnums.Values.ImageHeight);
                this.m_Image = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public int ImageWidth
        {
            get
            {
                return this.m_imageWidth;
            }
            set
            {
                this.m_imageWidth = value;
            }
        }

        public int ImageHeight
        {
            get
            {
                return this.m_imageHeight;
            }
            set
            {
                this.m_imageHeight = value;
            }
        }

        /// <summary>
        /// Read-only; the image is set only by Read.
        /// </summary>
        public string Image
        {
            get
            {
                return this.m_Image;
            }
        }
    }
}
