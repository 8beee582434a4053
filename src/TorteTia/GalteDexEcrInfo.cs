using System;

namespace TorteTia
{
	/*The attribute EcrInfoType is used to tell the TPI that the 2 other fields EcrInfoName & EcrInfoVers exists

	A new element is added to identify the protocol version:
	It is also used by the TPI to indicate that we have overridden the response.
	It TPIProtocolType contains Parser the Version 12 Implementation is active.

	14:26:28.051: XMLData EcrData length 88
	14:26:28.051: --XMLData  <EcrData>
	14:26:28.051: --XMLData    <EcrInfo EcrInfoType="0" EcrInfoName="..." EcrInfoVers="..."/>
	EcrInfoData		EcrInfoType 	Value	(Bit mask)	No 	By default set to PROTO_V_11. 
	Buffer length 19
	14:26:28.051: --XMLData    <EcrInfo EcrInfoType="0" EcrInfoName="..." EcrInfoVers="..."/>

	<EcrData>
	<EcrInfo EcrInfoType="1" EcrInfoName="..." EcrInfoVers="1.14.0.0" EcrInfoSerialNumber="..." EcrInfoArchitecture="..." EcrInfoManufacturerName="..." RemoteIp="..."/>
	</EcrData>
	*/

    public class GalteDexEcrInfo : GalteDexCValue
    {
        private GalteDexEnums.EcrInfoType m_ecrInfoType;
        private string m_ecrInfoName;
        private string m_ecrInfoManufacturerName;
        private string m_ecrInfoVers;
        private string m_ecrInfoSerialNumber;
        private string m_ecrInfoArchitecture;
        private string m_remoteIp;
        private string m_IntegratorSolution;

        /// <summary>Tells what kind of interface it iss</summary> 
        public GalteDexEnums.EcrInfoType EcrInfoType { get { return this.m_ecrInfoType; } set { this.m_ecrInfoType = value; } }
        /// <summary>This is the name of the SW!</summary> 
        public string EcrInfoName { get { return this.m_ecrInfoName; } set { this.m_ecrInfoName = value; } }
		/// <summary>Manufacturer of the ECR!</summary>
		public string EcrInfoManufacturerName { get { return this.m_ecrInfoManufacturerName; } set { this.m_ecrInfoManufacturerName = value; } }
		/// <summary>This is the version of the interface version used!</summary> 
		public string EcrInfoVers { get { return this.m_ecrInfoVers; } set { this.m_ecrInfoVers = value; } }
		/// <summary>SerialNumber used on ECR to connect with eg. TPI</summary> 
		public string EcrInfoSerialNumber { get { return this.m_ecrInfoSerialNumber; } set { this.m_ecrInfoSerialNumber = value; } }
		/// <summary>Hardware Architecture of ECR</summary> 
		public string EcrInfoArchitecture { get { return this.m_ecrInfoArchitecture; } set { this.m_ecrInfoArchitecture = value; } }
		/// <summary>Solution package used for integration</summary> 
		public string IntegratorSolution { get { return this.m_IntegratorSolution; } set { this.m_IntegratorSolution = value; } }
		/// <summary>Remote Access IP address to VAR and IP</summary> 
		public string RemoteIp { get { return this.m_remoteIp; } set { this.m_remoteIp = value; } }

        /// <summary> Empty constructor assigning the ValueTag</summary>
        public GalteDexEcrInfo()
        {
            this.m_valueTag = GalteDexEnums.Values.EcrInfo;
        }
        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexEcrInfo(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, readMessage);
        }
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.EcrInfoType, GalteDexEnums.EnumType.EcrInfoType, (int)this.m_ecrInfoType);
            if (this.m_ecrInfoName != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.EcrInfoName, this.m_ecrInfoName);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.EcrInfoName, "");
            }
            if (this.m_ecrInfoManufacturerName != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.EcrInfoManufacturerName, this.m_ecrInfoManufacturerName);
            }
            if (this.m_ecrInfoVers != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.EcrInfoVers, this.m_ecrInfoVers);
            }
            if (this.m_ecrInfoSerialNumber != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.EcrInfoSerialNumber, this.m_ecrInfoSerialNumber);
            }
            if (this.m_ecrInfoArchitecture != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.EcrInfoArchitecture, this.m_ecrInfoArchitecture);
            }
			if (this.m_remoteIp != null)
			{
				createMessage.SetAttributeString(GalteDexEnums.Values.RemoteIp, this.m_remoteIp);
			}
			if (this.m_IntegratorSolution != null)
			{
				createMessage.SetAttributeString(GalteDexEnums.Values.IntegratorSolution, this.m_IntegratorSolution);
			}
            createMessage.WriteContainerUp();
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.SelectedGetTag() == valueTag ? readMessage.ReadContainerDown() : readMessage.ReadContainerDown(valueTag))
            {
                this.m_ecrInfoType =
                    (GalteDexEnums.EcrInfoType)readMessage.ReadAttributeEnum(
                    GalteDexEnums.Values.EcrInfoType,
                    GalteDexEnums.EnumType.EcrInfoType);

                this.m_ecrInfoName = readMessage.ReadAttributeString(GalteDexEnums.Values.EcrInfoName);
                this.m_ecrInfoManufacturerName = readMessage.ReadAttributeString(GalteDexEnums.Values.EcrInfoManufacturerName);
                this.m_ecrInfoVers = readMessage.ReadAttributeString(GalteDexEnums.Values.EcrInfoVers);
                this.m_ecrInfoSerialNumber = readMessage.ReadAttributeString(GalteDexEnums.Values.EcrInfoSerialNumber);
                this.m_ecrInfoArchitecture = readMessage.ReadAttributeString(GalteDexEnums.Values.EcrInfoArchitecture);
				this.m_remoteIp = readMessage.ReadAttributeString(GalteDexEnums.Values.RemoteIp);
				this.m_IntegratorSolution = readMessage.ReadAttributeString(GalteDexEnums.Values.IntegratorSolution);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
