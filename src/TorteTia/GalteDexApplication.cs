using System;

namespace TorteTia
{
	/*	Description
	 -----------------------------
	 Application
	     Mandatory. Application Identifier (AID) that the brand shall support

	 Notes: List of Aids
     
	 Aid
	     Mandatory. Application Identifier (AID) that is supported by the payment application

	 Notes: List of Aids as defined in SA's TR_AID table
     
     ApplicationLabel
	     Optional. The textual reprentation of the AID
		 
     Notes: AID's Label not used to support local brands.
	 */

    public class GalteDexApplication : GalteDexCValue
    {
        private string m_Aid;
        private string m_Label;	//ASCII-String	OPT	Arbitrary label representing the Application Identifier printed on any receipt. If blank the label with the AID will be looked up in configuration.
        /// <summary>Returns the Aid value</summary> 
        public string Aid
        {
            get { return this.m_Aid; }
        }

        /// <summary>Returns the Application Label value</summary> 
        public string ApplicationLabel
        {
            get { return this.m_Label; }
        }

        /// <summary>
        /// Construct a Reading form
        /// </summary>
        /// <param name="valueTag"></param>
        /// <param name="readMessage"></param>
        public GalteDexApplication(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(this.m_valueTag, readMessage);
        }

		/// <summary>
		/// Construct a Builder from
		/// </summary>
		/// <param name="aid"></param>
		/// <param name="label"></param>
		public GalteDexApplication(String aid, String label)
		{
			this.m_valueTag = GalteDexEnums.Values.Application;
			this.m_Aid = aid;
			this.m_Label = label;
		}
		
	/// <summary>
        /// Construct an empty application
        /// </summary>
        internal GalteDexApplication()
        {
            this.m_valueTag = GalteDexEnums.Values.Application;
        }

        /// <summary>
        /// Returns null when no Application container can be entered, so callers can treat the
        /// element as optional.
        /// </summary>
        internal static GalteDexApplication CreateIfPresent(GalteDexMessage readMessage)
        {
            GalteDexApplication application = new GalteDexApplication();
            if (application.Read(GalteDexEnums.Values.Application, readMessage) == true)
            {
                return application;
            }

            return null;
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // Null fields are left out of the message rather than written as empty strings.
            if (m_Aid != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.Aid, m_Aid);
            }
            if (m_Label != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.ApplicationLabel, m_Label);
            }
            createMessage.WriteContainerUp();
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
			this.m_valueTag = valueTag;
            bool status;
			// When the cursor already sits on this tag, as when a brand walks its Application
			// children, descend directly; otherwise search for the tag first.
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
                this.m_Aid = readMessage.ReadAttributeString(GalteDexEnums.Values.Aid);
                this.m_Label = readMessage.ReadAttributeString(GalteDexEnums.Values.ApplicationLabel);
                // Leave the container only after a successful descent, so every ReadContainerDown
                // is paired with one ReadContainerUp.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
