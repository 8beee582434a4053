using System;

namespace TorteTia
{
	/*
14: 23:45.155: RcvECR: <HardwareInformationResponse>
14: 23:45.155: RcvECR:   <HardwareList>
14: 23:45.155: RcvECR:     <Hardware HardwareType="2" SerialNumber="..." ProductionDate="20241206" ProductVersion="..." FirmwareVersion="..."/>
14: 23:45.155: RcvECR:     <Hardware HardwareType="2" SerialNumber="..." ProductionDate="20241206" ProductVersion="..." FirmwareVersion="..."/>
14: 23:45.155: RcvECR:   </HardwareList>

	Name			Type	Card	Description
	HardwareType	Value 	   <x>	Type of Device. 
	SerialNumber	AlphaNum = <x>	Serial Number of device
	ProductionDate	Date   = <x>	RR-MM-DD ?
	ProductVersion	AlphaNum = <x>  Batch, HW, Packet
	FirmwareVersion	AlphaNum = <x>  Batch, HW, Packet
	*/
	/// <summary>
	/// This class represents a single one of the hardware devices attached to the TPI..
	/// </summary>
    public class GalteDexHardware : GalteDexCValue
    {
        /// <summary>
        /// The fields are internal so reading code in this assembly can fill them, and the public
        /// properties expose them read-only.
        /// </summary>
        internal GalteDexEnums.HardwareType m_hardwareType;
        internal string m_serialNumber;
        /// <summary>
        /// Kept as the raw wire string, e.g. "20241206". It is converted on each ProductionDate
        /// access.
        /// </summary>
        internal string m_productionDate;
        internal string m_productVersion;
        internal string m_firmwareVersion;
		/// <summary>Type of Hardware device</summary>
		public GalteDexEnums.HardwareType HardwareType { get { return this.m_hardwareType; } }

		/// <summary>Serial Number of the hardware device</summary>
		public string SerialNumber { get { return this.m_serialNumber; } }
		/// <summary>This field reads and converts to DateTime the string stored for ProductionDate</summary> 
		public DateTime ProductionDate { get { return this.GetDTfromString(this.m_productionDate); } }
		/// <summary>Batch, HW or Package of Product</summary>
		public string ProductVersion { get { return this.m_productVersion; } }
		/// <summary>Firmware version of Hardware product</summary>
		public string FirmwareVersion { get { return this.m_firmwareVersion; } }
		/// <summary>typefield m_securityStatus</summary>
		/// <returns>returns the security status of the hardware product</returns>
		public GalteDexEnums.SecurityStatus SecurityStatus
		{
			get
			{
				return this.m_securityStatus;
			}
		}
		/// <summary>
		/// Unknown also means "not present": Insert omits the attribute and ToString leaves it out.
		/// </summary>
		internal GalteDexEnums.SecurityStatus m_securityStatus = GalteDexEnums.SecurityStatus.Unknown;
		/// <summary>
		/// Kept as the raw wire string. It is converted on each LastCleaningDate access.
		/// </summary>
		internal string m_LastCleaningDate;
		/// <summary>This field reads and converts to DateTime the string stored for Last Cleaning Date</summary> 
		public DateTime LastCleaningDate { get { return this.GetDTfromString(this.m_LastCleaningDate); } }

        /// <summary>
        /// Constructor used when building an instance of this message
        /// </summary>
        public GalteDexHardware()
        {
            this.m_valueTag = GalteDexEnums.Values.Hardware;
        }

        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexHardware(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            // The Read result is ignored. The fields keep their defaults when the element is
            // absent.
            this.m_valueTag = valueTag;
            this.Read(this.m_valueTag, readMessage);
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // HardwareType is always written, and SerialNumber is always written too, empty when
            // null.
            createMessage.SetAttributeEnum(GalteDexEnums.Values.HardwareType, GalteDexEnums.EnumType.HardwareType, (int)this.m_hardwareType);
            if (this.m_serialNumber != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.SerialNumber, this.m_serialNumber);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.SerialNumber, "");
            }
            // The other string attributes are omitted when null but written when empty.
            if (this.m_productionDate != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.ProductionDate, this.m_productionDate);
            }
            if (this.m_productVersion != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.ProductVersion, this.m_productVersion);
            }
            if (this.m_firmwareVersion != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.FirmwareVersion, this.m_firmwareVersion);
            }
            // An Unknown status is not sent, so reading the element back gives whatever
            // ReadAttributeEnum returns for a missing attribute.
            if (this.m_securityStatus != GalteDexEnums.SecurityStatus.Unknown)
            {
                createMessage.SetAttributeEnum(GalteDexEnums.Values.SecurityStatus, GalteDexEnums.EnumType.SecurityStatus, (int)this.m_securityStatus);
            }
            if (this.m_LastCleaningDate != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.LastCleaningDate, this.m_LastCleaningDate);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            bool status;
            // When the list reader has already selected this element, descend into it. Otherwise
            // search for a child tagged valueTag.
            if (readMessage.SelectedGetTag() == valueTag)
            {
                status = readMessage.ReadContainerDown();
            }
            else
            {
                status = readMessage.ReadContainerDown(valueTag);
            }
            if (status == true)
            {
                this.m_hardwareType =
                    (GalteDexEnums.HardwareType)readMessage.ReadAttributeEnum(
                    GalteDexEnums.Values.HardwareType,
                    GalteDexEnums.EnumType.HardwareType);

                this.m_serialNumber = readMessage.ReadAttributeString(GalteDexEnums.Values.SerialNumber);
                this.m_productionDate = readMessage.ReadAttributeString(GalteDexEnums.Values.ProductionDate);
                this.m_productVersion = readMessage.ReadAttributeString(GalteDexEnums.Values.ProductVersion);
                this.m_firmwareVersion = readMessage.ReadAttributeString(GalteDexEnums.Values.FirmwareVersion);
                // Replaces the Unknown default with whatever is read, including for elements that
                // carry no SecurityStatus attribute.
                this.m_securityStatus =
                    (GalteDexEnums.SecurityStatus)readMessage.ReadAttributeEnum(
                    GalteDexEnums.Values.SecurityStatus,
                    GalteDexEnums.EnumType.SecurityStatus);
                this.m_LastCleaningDate = readMessage.ReadAttributeString(GalteDexEnums.Values.LastCleaningDate);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Convert the object to a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string toString = "GalteDexHardware [";
            toString += " HardwareType=" + this.m_hardwareType;
            // Null and empty strings are both left out of the text, while HardwareType is always
            // shown.
            if (this.m_serialNumber != null && this.m_serialNumber.Length > 0)
            {
                toString += " SerialNumber=" + this.m_serialNumber;
            }
            if (this.m_productionDate != null && this.m_productionDate.Length > 0)
            {
                toString += " ProductionDate=" + this.m_productionDate;
            }
            if (this.m_productVersion != null && this.m_productVersion.Length > 0)
            {
                toString += " ProductVersion=" + this.m_productVersion;
            }
            if (this.m_firmwareVersion != null && this.m_firmwareVersion.Length > 0)
            {
                toString += " FirmwareVersion=" + this.m_firmwareVersion;
            }
            if (this.m_securityStatus != GalteDexEnums.SecurityStatus.Unknown)
            {
                toString += " SecurityStatus=" + this.m_securityStatus;
            }
            if (this.m_LastCleaningDate != null && this.m_LastCleaningDate.Length > 0)
            {
                toString += " LastCleaningDate=" + this.m_LastCleaningDate;
            }
            toString += "]";
            return toString;
        }

    }
}
