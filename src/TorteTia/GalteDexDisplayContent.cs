/*
 * Carries up to five display lines and converts them to and from a DisplayContent container.
 * Insert writes one DisplayLine child for each non-null entry, tagging it with its 1-based LineNum
 * and storing the text under the child's own tag. Read walks the DisplayLine children and puts
 * each text back at LineNum minus one, so lines can arrive in any order or with gaps.
 */
namespace TorteTia
{
    public class GalteDexDisplayContent : GalteDexCValue
    {
        /// <summary>
        /// Fixed at five slots: index i holds line number i+1, and null marks an unused line.
        /// </summary>
        internal string[] m_displayLine = new string[5];

        internal GalteDexDisplayContent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
            : base()
        {
            m_valueTag = valueTag;
            Read(valueTag, readMessage);
        }

        public GalteDexDisplayContent()
            : base()
        {
            m_valueTag = GalteDexEnums.Values.DisplayContent;
        }

        #region --- Public Properties --- 

        /// <summary>
        /// Returns the live array, so callers set lines by assigning into it.
        /// </summary>
        public string[] DisplayLine
        {
            get
            {
                return m_displayLine;
            }
        }

        #endregion

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
           
            // For example, lines set at indexes 0 and 2 produce two DisplayLine children, with
            // LineNum 1 and LineNum 3.
            for (int i = 0; i < m_displayLine.Length; i++)
            {
                if (m_displayLine[i] != null)
                {
                    createMessage.InsertContainer(GalteDexEnums.Values.DisplayLine);
                    createMessage.SetAttributeInt(GalteDexEnums.Values.LineNum, i+1);
                    createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_displayLine[i]);
                    createMessage.WriteContainerUp();
                }
            }

            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
           
            // Always searches for the DisplayContent tag; the valueTag argument is only stored.
            if (readMessage.ReadContainerDown(GalteDexEnums.Values.DisplayContent))
            {
                bool containerFound = readMessage.FindFirstChild(GalteDexEnums.Values.DisplayLine);
                while (containerFound)
                {
                    // A child that can't be entered is skipped, and the search moves on to the
                    // next DisplayLine.
                    if (readMessage.ReadContainerDown())
                    {
                        int lineNumberIndex = readMessage.ReadAttributeInt(GalteDexEnums.Values.LineNum) - 1; //index
                        // Line numbers outside 1 to 5, such as 0 or 6, are ignored, but the loop
                        // still climbs out of that child.
                        if (lineNumberIndex >= 0 && lineNumberIndex < m_displayLine.Length)
                        {
                            m_displayLine[lineNumberIndex] = readMessage.ReadString((GalteDexEnums.Values)readMessage.containerValueTag);
                        }
                        readMessage.ReadContainerUp();
                    }
                    containerFound = readMessage.FindNextChild(GalteDexEnums.Values.DisplayLine);
                }

                readMessage.ReadContainerUp();
                return true;
            }

            return false;
        }



        public override string ToString()
        {
            string lineString = "[";
            for (int i = 0; i < m_displayLine.Length; i++)
            {
                if (m_displayLine[i] != null)
                {
                    lineString += " DisplayLine" + (i + 1) + "=" + m_displayLine[i];
                }
            }

            lineString += "]";

            return "GalteDexDisplayContent " + lineString;
        }

        internal GalteDexDisplayContent Copy()
        {
            GalteDexDisplayContent galtedexDisplayContent = new GalteDexDisplayContent();

            // The array reference is shared, not cloned, so a line changed through either object
            // shows in both.
            galtedexDisplayContent.m_displayLine = this.m_displayLine;

            return galtedexDisplayContent;
        }
    }
}
