/*
 * Holds four terminal network strings: IP, mask, gateway and DNS. Read enters the container named
 * by valueTag, reads each value with ReadString, then returns to the parent level. Insert opens
 * the container and writes all four values as attributes, substituting an empty string for any
 * that are null, so its output always carries all four. Reading goes through ReadString while
 * writing goes through SetAttributeString.
 */
namespace TorteTia
{
    /// <summary>
    /// This class only defines the message element. It is not to be used.
    /// </summary>
    public class GalteDexNetworkInformation : GalteDexCValue
    {
        /// <summary>
        /// These fields stay null until they are set or read. Insert turns a null value into an
        /// empty attribute rather than omitting it.
        /// </summary>
        private string m_terminalIp;
        private string m_terminalIpMask;
        private string m_terminalIpGw;
        private string m_terminalIpDns;

        public string TerminalIp { get { return this.m_terminalIp; } set { this.m_terminalIp = value; } }

        public string TerminalIpMask { get { return this.m_terminalIpMask; } set { this.m_terminalIpMask = value; } }

        public string TerminalIpGw { get { return this.m_terminalIpGw; } set { this.m_terminalIpGw = value; } }

        public string TerminalIpDns { get { return this.m_terminalIpDns; } set { this.m_terminalIpDns = value; } }

        /// <summary> Empty constructor assigning the ValueTag</summary>
        public GalteDexNetworkInformation()
        {
            this.m_valueTag = GalteDexEnums.Values.NetworkInformation;
        }
        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexNetworkInformation(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, readMessage);
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            // The fields are overwritten only when the container is found. On a false return they
            // keep whatever they held before.
            if (readMessage.ReadContainerDown(valueTag) == true)
            {
                this.m_terminalIp = readMessage.ReadString(GalteDexEnums.Values.TerminalIp);
                this.m_terminalIpMask = readMessage.ReadString(GalteDexEnums.Values.TerminalIpMask);
                this.m_terminalIpGw = readMessage.ReadString(GalteDexEnums.Values.TerminalIpGw);
                this.m_terminalIpDns = readMessage.ReadString(GalteDexEnums.Values.TerminalIpDns);
                // This pairs with the successful ReadContainerDown, so the caller's reader
                // position is back at the parent level.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // Null becomes an empty string so the TerminalIp attribute is present even when unset.
            // The same rule is repeated for mask, gateway and DNS below.
            if (this.m_terminalIp != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIp, this.m_terminalIp);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIp, "");
            }
            if (this.m_terminalIpMask != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIpMask, this.m_terminalIpMask);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIpMask, "");
            }
            if (this.m_terminalIpGw != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIpGw, this.m_terminalIpGw);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIpGw, "");
            }
            if (this.m_terminalIpDns != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIpDns, this.m_terminalIpDns);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.TerminalIpDns, "");
            }
            // This pairs with the InsertContainer call at the start of Insert, so the writer
            // returns to the parent level for whatever the caller writes next.
            createMessage.WriteContainerUp();
        }
    }
}
