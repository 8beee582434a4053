namespace TorteTia
{
	/*
	 ConfigData
		Optional. Message to set Terminal Configuration
	Notes: 
	Language
		Optional. If not present language to be taken from configuration in TPIserver
	Notes: This command is not to be used to set any config apart from receipt header and language. Other options to be set at the time of configuration
	ReceiptHeader
		Optional. Set of lines to be printed as header

	14:59:19.561: XMLData ConfigData length 213
	14:59:19.561: --XMLData     <ConfigData>
	14:59:19.561: --XMLData      <ReceiptHeader LineNum="1">...</ReceiptHeader>
	14:59:19.561: --XMLData      <ReceiptHeader LineNum="2">...</ReceiptHeader>
	14:59:19.561: --XMLData      <ReceiptHeader LineNum="3">...</ReceiptHeader>
	14:59:19.561: --XMLData      <Language>3</Language>
	14:59:19.561: --XMLData     </ConfigData>
	 */

    public class GalteDexConfigData : GalteDexCValue
    {
        private string m_language;
        /// <summary>
        /// Get Language
        /// </summary>
        public string Language
        {
            get
            {
                return m_language;
            }
            set
            {
                this.m_language = value;
            }
        }

        public string[] ReceiptHeader { get { return this.m_receiptHeader; } set { this.m_receiptHeader = value; } }
        /// <summary>
        /// Three lines by default. The setter can replace the array with one of another length, and
        /// both Read and Insert follow that length.
        /// </summary>
        private string[] m_receiptHeader = new string[3];
        /// <summary> Empty constructor assigning the ValueTag</summary>
        public GalteDexConfigData()
        {
            this.m_valueTag = GalteDexEnums.Values.ConfigData;
        }
        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexConfigData(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(valueTag, readMessage);
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.ConfigData))
            {
                bool status = readMessage.FindFirstChild(GalteDexEnums.Values.ReceiptHeader);
                while (status)
                {
                    if (readMessage.ReadContainerDown() == true)
                    {
                        // LineNum is 1-based on the wire, so LineNum="1" lands in index 0.
                        int lineNum = readMessage.ReadAttributeInt(GalteDexEnums.Values.LineNum) - 1;
                        // Out-of-range lines are skipped instead of growing the array, e.g.
                        // LineNum="0" or "4" with three slots. A repeated LineNum overwrites the
                        // earlier text.
                        if (lineNum >= 0 && lineNum < m_receiptHeader.Length)
                        {
                            m_receiptHeader[lineNum] = readMessage.ReadString((GalteDexEnums.Values)readMessage.containerValueTag);
                        }
                        // Only undone when the descent succeeded, which keeps the cursor balanced
                        // before the next sibling is looked for.
                        readMessage.ReadContainerUp();
                    }
                    status = readMessage.FindNextChild(GalteDexEnums.Values.ReceiptHeader);
                }
                // Language is looked for only after all ReceiptHeader children have been walked.
                if (readMessage.ReadContainerDown(GalteDexEnums.Values.Language))
                {
                    m_language = readMessage.ReadString((GalteDexEnums.Values)readMessage.containerValueTag);
                    readMessage.ReadContainerUp();
                }
                // Closes ConfigData itself. The method returns true even when neither a header nor
                // a language was found.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // Every slot is written, so a null line still produces an empty ReceiptHeader element
            // that carries its LineNum.
            for (int x = 0; x < m_receiptHeader.Length; x++)
            {
                createMessage.InsertContainer(GalteDexEnums.Values.ReceiptHeader);
                createMessage.SetAttributeInt(GalteDexEnums.Values.LineNum, x + 1);
                if (m_receiptHeader[x] != null)
                {
                    createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_receiptHeader[x]);
                }
                createMessage.WriteContainerUp();
            }
            // The Language element is always written and is left empty when no language is set.
            createMessage.InsertContainer(GalteDexEnums.Values.Language);
            if (m_language != null)
            {
                createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_language);
            }
            createMessage.WriteContainerUp();

            // Closes the ConfigData container opened at the start of Insert.
            createMessage.WriteContainerUp();
        }
    }
}
