/*
 * Holds the image file format for a screenshot request and maps it to a container with one
 * optional ImageFileFormat attribute. Insert writes the attribute when it is non-null, and Read
 * reads it back.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexScreenshotOptions : GalteDexCValue
    {
        /// <summary>
        /// Defaults to "Png". The field is protected so that GalteDexScreenshotInformation and
        /// GalteDexSignatureData can read and write it as well.
        /// </summary>
        protected string m_imageFileFormat = "Png";

        public GalteDexScreenshotOptions()
        {
            this.m_valueTag = GalteDexEnums.Values.ScreenshotOptions;
        }

        public GalteDexScreenshotOptions(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            if (this.m_imageFileFormat != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.ImageFileFormat, this.m_imageFileFormat);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                // Read always assigns this field, so a message without the attribute replaces
                // "Png" with whatever ReadAttributeString returns.
                this.m_imageFileFormat = readMessage.ReadAttributeString(GalteDexEnums.Values.ImageFileFormat);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public string ImageFileFormat
        {
            get
            {
                return this.m_imageFileFormat;
            }
            set
            {
                this.m_imageFileFormat = value;
            }
        }
    }
}
