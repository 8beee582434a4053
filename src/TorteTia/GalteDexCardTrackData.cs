/*
 * Represents one track of card data: a text value plus a track number, kept in a CardTrackData
 * container. When the message's selected element already carries the tag, as after the parent's
 * FindFirstChild or FindNextChild, Read descends into it directly; otherwise it looks one up by
 * tag. It then reads the container's own text and its TrackNum attribute and climbs back out.
 * Insert writes the same two items and closes the container.
 */
namespace TorteTia
{
    public class GalteDexCardTrackData : GalteDexCValue

    {
        #region internal variables
        internal string m_cardTrackData;
        internal int m_trackNum;

        #endregion --- internal variables ---
        #region constructors
        internal GalteDexCardTrackData(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
            : base()
        {
            m_valueTag = valueTag;
            Read(m_valueTag, readMessage);
        }
        internal GalteDexCardTrackData() : base()
        {
            m_valueTag = GalteDexEnums.Values.CardTrackData;
        }

        #endregion

        #region Public Properties

        public string CardTrackData
        {
            get
            {
                return m_cardTrackData;
            }
        }
        public int TrackNum
        {
            get
            {
                return m_trackNum;
            }
        }

        #endregion

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            bool containerFound;
            // Lets the parent's child loop use the element it just found instead of searching
            // again.
            if (galtedexMessage.SelectedGetTag() == valueTag)
            {
                containerFound = galtedexMessage.ReadContainerDown();
            }
            else
            {
                containerFound = galtedexMessage.ReadContainerDown(valueTag);
            }

            if (containerFound)
            {
                // The text is read under the container's own tag, so it is the track value itself
                // rather than a named attribute.
                m_cardTrackData = galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
                m_trackNum = galtedexMessage.ReadAttributeInt(GalteDexEnums.Values.TrackNum);

                galtedexMessage.ReadContainerUp();
                return true;
            }
            // When no container is found, both fields keep their earlier values.
            return false;

        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;

            galtedexMessage.InsertContainer(valueTag);
            // The text goes under the new container's tag, mirroring Read. TrackNum is written
            // even when it is zero.
            galtedexMessage.InsertString((GalteDexEnums.Values)galtedexMessage.containerValueTag, m_cardTrackData);
            galtedexMessage.SetAttributeInt(GalteDexEnums.Values.TrackNum, m_trackNum);

            galtedexMessage.WriteContainerUp();
        }
    }
}
