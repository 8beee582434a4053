/*
 * Groups the merchant and cardholder print options under one list container. On read, both entries
 * are offered every PrintOptions child, and each keeps only the values addressed to its own
 * recipient. Insert writes the merchant entry first, then the cardholder entry.
 */
#region Using



#endregion

namespace TorteTia
{
	public class GalteDexPrintOptionList : GalteDexCValue
	{
		GalteDexPrintOptions m_Merchant;
		GalteDexPrintOptions m_Cardholder;
		public GalteDexPrintOptions Merchant
		{
			get { return m_Merchant; }
			set { m_Merchant = value; }
		}
		public GalteDexPrintOptions Cardholder
		{
			get { return m_Cardholder; }
			set { m_Cardholder = value; }
		}
		internal GalteDexPrintOptionList(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			Read(valueTag, readMessage);
		}
		public GalteDexPrintOptionList()
		{
			m_valueTag = GalteDexEnums.Values.PrintOptionList;
			m_Merchant = new GalteDexPrintOptions(GalteDexEnums.Recipients.Merchant);
			m_Cardholder = new GalteDexPrintOptions(GalteDexEnums.Recipients.Cardholder);
		}

		internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
		{
			m_valueTag = valueTag;
			createMessage.InsertContainer(valueTag);
			m_Merchant.Insert(GalteDexEnums.Values.PrintOptions, createMessage);
			m_Cardholder.Insert(GalteDexEnums.Values.PrintOptions, createMessage);
			createMessage.WriteContainerUp();
		}

		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			if (readMessage.ReadContainerDown(valueTag))
			{
				// Fresh objects reset width, format and flags to their defaults before the
				// children are matched.
				m_Merchant = new GalteDexPrintOptions(GalteDexEnums.Recipients.Merchant);
				m_Cardholder = new GalteDexPrintOptions(GalteDexEnums.Recipients.Cardholder);
				// Each child is read twice, once per recipient, and the call that does not match
				// just enters and leaves the element. With two children, the merchant takes its
				// values from the one marked Merchant and the cardholder from the other.
				for (bool next = readMessage.FindFirstChild(GalteDexEnums.Values.PrintOptions); next; next = readMessage.FindNextChild(GalteDexEnums.Values.PrintOptions))
				{
					m_Merchant.Read(readMessage);
					m_Cardholder.Read(readMessage);
				}
				readMessage.ReadContainerUp();
			}
			return true;
		}
	}


}
