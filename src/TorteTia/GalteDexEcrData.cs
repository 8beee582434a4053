/*
 * Holds a list of EcrInfo entries and moves it to and from a message. Read enters the EcrData
 * container, builds one EcrInfo for each matching child in order, then steps back up. Insert opens
 * the container, writes each entry in list order, then closes it.
 */
using System.Collections.Generic;

namespace TorteTia
{
    public class GalteDexEcrData : GalteDexCValueList
    {
        /// <summary>
        /// EcrInfos returns this same list, so changes made through it change what Insert writes.
        /// </summary>
        internal List<GalteDexEcrInfo> childNodes = new List<GalteDexEcrInfo>();

        internal override void ClearChilds() { this.childNodes.Clear(); }

        internal void AddTail(GalteDexEcrInfo b) { this.childNodes.Add(b); }
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexEcrInfo info in this.childNodes)
            {
                info.Insert(createMessage);
            }
        }

        public List<GalteDexEcrInfo> EcrInfos { get { return this.childNodes; } }

        /// <summary> Empty constructor assigning the ValueTag</summary>
        public GalteDexEcrData()
        {
            this.m_valueTag = GalteDexEnums.Values.EcrData;
        }
        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexEcrData(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(this.m_valueTag, readMessage);
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            // When no EcrData container is found, Read returns false and leaves the list
            // untouched.
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.EcrData) == true)
            {
                //
                // Extract the associated EcrInfo elements.
                //
                for (bool found = readMessage.FindFirstChild(GalteDexEnums.Values.EcrInfo); found; found = readMessage.FindNextChild(GalteDexEnums.Values.EcrInfo))
                {

                    GalteDexEcrInfo ecrInfo = new GalteDexEcrInfo(GalteDexEnums.Values.EcrInfo, readMessage);
                    // Entries are appended, so reading into a non-empty object keeps the older
                    // entries ahead of the new ones.
                    this.AddTail(ecrInfo);
                }
                // This step up only runs after a successful step down, keeping the reader's
                // position balanced.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(GalteDexEnums.Values.EcrData);
            //
            // Insert the EcrInfo elements.
            //
            this.InsertChilds(createMessage);
            // An empty list still writes an empty EcrData container.
            createMessage.WriteContainerUp();
        }
    }
}
