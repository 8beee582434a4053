/*
 * Describes how one recipient's receipt is printed: a format, a width and a flag word. These are
 * written as attributes of a PrintOptions element and read back only from an element whose
 * Recipient attribute matches this object's recipient.
 */
#region Using



#endregion

namespace TorteTia
{
	public class GalteDexPrintOptions : GalteDexCValue
	{
		uint m_printFlags;
		GalteDexEnums.Recipients m_recipient = GalteDexEnums.Recipients.Unknown;
		GalteDexEnums.PrintFormat m_printFormat = GalteDexEnums.PrintFormat.Normal;
		/// <summary>
		/// The default width of 24 stays in effect until a matching element is read or the property
		/// is set.
		/// </summary>
		int m_printWidth = 24;
		public GalteDexEnums.PrintFormat PrintFormat
		{
			get { return m_printFormat; }
			set { m_printFormat = value; }
		}
		public int PrintWidth
		{
			get { return m_printWidth; }
			set { m_printWidth = value; }
		}
		public uint PrintFlags
		{
			get { return m_printFlags; }
			set { m_printFlags = value; }
		}
		/// <summary>
		/// Built this way, the recipient stays Unknown, so Read takes values only from an element
		/// marked Unknown.
		/// </summary>
		internal GalteDexPrintOptions(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			Read(valueTag, readMessage);
		}
		public GalteDexPrintOptions(GalteDexEnums.Recipients recipient)
		{
			m_recipient = recipient;
			m_valueTag = GalteDexEnums.Values.PrintOptions;
		}
		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			if (readMessage.ReadContainerDown())
			{
				GalteDexEnums.Recipients recipient = (GalteDexEnums.Recipients)readMessage.ReadAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients);
				// A non-matching element is entered and left without change, so earlier values
				// stay in place.
				if (recipient == m_recipient)
				{
					m_printFormat = (GalteDexEnums.PrintFormat)readMessage.ReadAttributeEnum(GalteDexEnums.Values.PrintFormat, GalteDexEnums.EnumType.PrintFormat);
					m_printWidth = readMessage.ReadAttributeInt(GalteDexEnums.Values.PrintWidth);
					m_printFlags = (uint)readMessage.ReadAttributeInt(GalteDexEnums.Values.PrintFlags);
				}
				readMessage.ReadContainerUp();
			}
			return true;
		}
		internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
		{
			m_valueTag = valueTag;
			createMessage.InsertContainer(valueTag);
			// The recipient is written first, so a later Read on the other side can pick the
			// element by it.
			createMessage.SetAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients, (int)m_recipient);
			createMessage.SetAttributeEnum(GalteDexEnums.Values.PrintFormat, GalteDexEnums.EnumType.PrintFormat, (int)PrintFormat);
			createMessage.SetAttributeInt(GalteDexEnums.Values.PrintWidth, PrintWidth);
			createMessage.SetAttributeInt(GalteDexEnums.Values.PrintFlags, (int)PrintFlags);
			createMessage.WriteContainerUp();
		}
	}
}
