/*
 * Holds the result of a signature capture: a reason, plus the image string with its format and
 * size, read from a SignatureInformation container. CreateIfPresent turns a missing container into
 * null, so callers can test for presence. Insert writes only an empty container under the given
 * tag, and the fields are filled only by Read. ToString prints every field, including nulls.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexSignatureInformation : GalteDexCValue
    {
        private GalteDexEnums.Reason m_reason;
        private string m_ImageFileFormat;
        private int m_ImageWidth;
        private int m_ImageHeight;
        private string m_Image;

        /// <summary>
        /// Builds a fresh object and returns it only when Read finds a valueTag container;
        /// otherwise it returns null.
        /// </summary>
        internal static GalteDexSignatureInformation CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexSignatureInformation information = new GalteDexSignatureInformation();
            if (information.Read(valueTag, readMessage))
            {
                return information;
            }
            return null;
        }

        internal GalteDexSignatureInformation()
        {
            this.m_valueTag = GalteDexEnums.Values.SignatureInformation;
        }

        /// <summary>
        /// Reading constructor with the tag fixed. If the container is missing, the fields keep
        /// their defaults: null strings, zero sizes and the default reason.
        /// </summary>
        internal GalteDexSignatureInformation(GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = GalteDexEnums.Values.SignatureInformation;
            this.Read(this.m_valueTag, galtedexMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            // No field is written; the container is opened and closed straight away.
            createMessage.InsertContainer(valueTag);
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                // The image string is read first; reason, format, width and height follow as
                // attributes.
                this.m_Image = readMessage.ReadString(GalteDexEnums.Values.ContainerValue);
                this.m_reason = (GalteDexEnums.Reason) readMessage.ReadAttributeEnum(GalteDexEnums.Values.Reason, GalteDexEnums.EnumType.Reason);
                this.m_ImageFileFormat = readMessage.ReadAttributeString(GalteDexEnums.Values.ImageFileFormat);
                this.m_ImageWidth = readMessage.ReadAttributeInt(GalteDexEnums.Values.ImageWidth);
                this.m_ImageHeight = readMessage.ReadAttributeInt(GalteDexEnums.Values.ImageHeight);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Unlike the other ToString methods here, no field is skipped, so a null string prints
            // as nothing after its "=".
            string str = "GalteDexSignatureInformation [";
            str = str + " Image=" + this.m_Image;
            str = str + " Reason=" + this.m_reason;
            str = str + " ImageFileFormat=" + this.m_ImageFileFormat;
            str = str + " ImageWidth=" + this.m_ImageWidth;
            str = str + " ImageHeight=" + this.m_ImageHeight;
            return (str + "]");
        }

        public GalteDexEnums.Reason Reason
        {
            get
            {
                return this.m_reason;
            }
        }

        public string ImageFileFormat
        {
            get
            {
                return this.m_ImageFileFormat;
            }
        }

        public int ImageWidth
        {
            get
            {
                return this.m_ImageWidth;
            }
        }

        public int ImageHeight
        {
            get
            {
                return this.m_ImageHeight;
            }
        }

        /// <summary>
        /// Image is the only field with a public setter.
        /// </summary>
        public string Image
        {
            get
            {
                return this.m_Image;
            }
            set
            {
                this.m_Image = value;
            }
        }
    }
}
