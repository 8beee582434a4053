using System;
using System.Collections.Generic;

namespace TorteTia
{
	/*
14:23:45.155: RcvECR: <HardwareInformationResponse>
14:23:45.155: RcvECR:   <HardwareList>
14:23:45.155: RcvECR:     <Hardware HardwareType="2" SerialNumber="..." ProductionDate="20241206" ProductVersion="..." FirmwareVersion="..."/>
14:23:45.155: RcvECR:     <Hardware HardwareType="2" SerialNumber="..." ProductionDate="20241206" ProductVersion="..." FirmwareVersion="..."/>
14:23:45.155: RcvECR:   </HardwareList>

	Optional	Mandatory
	Open		Closed
	 */
    /// <summary>
    /// This class implements the HardwareList. It contains a collection of all the hardware devices attached to the tpi, being c21, keypad...
    /// </summary>
    public class GalteDexHardwareList : GalteDexCValueList
    {
        /// <summary>
        /// The same list is exposed through Hardwares, so callers that change that list also change
        /// what InsertChilds writes.
        /// </summary>
        internal List<GalteDexHardware> childNodes = new List<GalteDexHardware>();

        internal override void ClearChilds() { this.childNodes.Clear(); }

        internal void AddTail(GalteDexHardware b) { this.childNodes.Add(b); }
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            // Devices are written in list order.
            foreach (GalteDexHardware pGalteDexCValue in this.childNodes)
            {
                pGalteDexCValue.Insert(createMessage);
            }
        }
        /// <summary>
        /// Get the collection of hardware devices attached to the TPI.
        /// </summary>
        public List<GalteDexHardware> Hardwares { get { return this.childNodes; } }


        /// <summary>
        /// Construct a new empty structure. This constructor is used when building up a structure.
        /// </summary>
        internal GalteDexHardwareList()
        {
            // Internal, so only code in this assembly can build an empty list.
            this.m_valueTag = GalteDexEnums.Values.HardwareList;
        }

        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexHardwareList(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(this.m_valueTag, readMessage);
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            // The container is looked up by the fixed HardwareList tag. valueTag is only stored.
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.HardwareList))
            {
                //
                // Extract the child nodes
                bool status = readMessage.FindFirstChild(GalteDexEnums.Values.Hardware);
                while (status)
                {

                    // The child parses the element that FindFirstChild or FindNextChild just
                    // selected, so the devices keep document order.
                    GalteDexHardware hardware = new GalteDexHardware(GalteDexEnums.Values.Hardware, readMessage);
                    this.AddTail(hardware);
                    status = readMessage.FindNextChild(GalteDexEnums.Values.Hardware);
                }
                // Read appends without clearing. Calling it again on the same instance adds the
                // devices a second time.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convert the object to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string toString = "GalteDexHardwareList [";
            foreach (GalteDexHardware ihardware in this.Hardwares)
            {
                // Entries are joined with no separator between them, and each one carries its own
                // brackets.
                toString += ihardware.ToString();
            }
            toString += "]";
            return toString;
        }
    }
}
