/*
 * Wraps a single log-type enum that is written to and read from its own container in a
 * GalteDexMessage. Insert opens the container under the given tag, sets the LogType attribute and
 * closes it; Read mirrors that order.
 */
namespace TorteTia
{
    using TorteTia;

    public class GalteDexLogOptions : GalteDexCValue
    {
        private GalteDexEnums.LogType m_logType;

        public GalteDexEnums.LogType LogType
        {
            get
            {
                return this.m_logType;
            }
            set
            {
                this.m_logType = value;
            }
        }

        public GalteDexLogOptions()
        {
            this.m_valueTag = GalteDexEnums.Values.LogOptions;
        }

        /// <summary>
        /// If no container with valueTag is present, Read returns false, which is ignored here, and
        /// LogType keeps the enum's default value.
        /// </summary>
        internal GalteDexLogOptions(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, readMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.LogType, GalteDexEnums.EnumType.LogType, (int) this.m_logType);
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag))
            {
                this.m_logType = (GalteDexEnums.LogType) readMessage.ReadEnum(GalteDexEnums.Values.LogType);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
