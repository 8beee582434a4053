/*
 * Carries the merchant and cardholder receipt texts and converts them to and from message elements
 * in two layouts. Below protocol level 2, each receipt is its own PrintData element tagged with a
 * Recipient attribute. From level 2 on, one PrintData element holds a Receipt child per recipient.
 * Read accepts either layout, and Insert chooses one from the level in the shared
 * GalteDexCValue.EFTFeatures.
 */
#region Using



#endregion

namespace TorteTia
{
	public class GalteDexPrintData : GalteDexCValue
	{
		protected string m_MerchantReceipt;
		protected string m_CardholderReceipt;

		public string MerchantReceipt
		{
			get { return m_MerchantReceipt; }
		}
		public string CardholderReceipt
		{
			get { return m_CardholderReceipt; }
		}

		/// <summary>
		/// Read returns true on every path, so an object comes back even when no PrintData child
		/// exists. In that case both receipts are null.
		/// </summary>
		internal static GalteDexPrintData CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			GalteDexPrintData printData = new GalteDexPrintData();
			if (printData.Read(valueTag, readMessage) == true)
				return printData;
			return null;
		}

		internal GalteDexPrintData()
		{
			m_valueTag = GalteDexEnums.Values.PrintData;
		}
		internal GalteDexPrintData(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
		{
			m_valueTag = valueTag;
			Read(valueTag, readMessage);
		}
		public GalteDexPrintData(string merchantReceipt, string cardholderReceipt)
		{
			m_MerchantReceipt = merchantReceipt;
			m_CardholderReceipt = cardholderReceipt;
			m_valueTag = GalteDexEnums.Values.PrintData;
		}
		/// <summary>
		/// Clears both receipts first, so text from an earlier message does not survive a re-read.
		/// </summary>
		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
		{

			m_valueTag = valueTag;
			m_MerchantReceipt = null;
			m_CardholderReceipt = null;
			bool next = galtedexMessage.FindFirstChild(GalteDexEnums.Values.PrintData);

			m_valueTag = valueTag;
			while (next == true)
			{
				galtedexMessage.ReadContainerDown();
				// A Receipt child marks the nested layout. Without one, the PrintData element
				// itself holds the text.
				bool nextReceipt = galtedexMessage.FindFirstChild(GalteDexEnums.Values.Receipt);
				if (nextReceipt == true)
				{
					// A later receipt for the same recipient overwrites an earlier one.
					for (; nextReceipt == true; nextReceipt = galtedexMessage.FindNextChild(GalteDexEnums.Values.Receipt))
					{
						galtedexMessage.ReadContainerDown();
						GalteDexEnums.Recipients recipient = (GalteDexEnums.Recipients)galtedexMessage.ReadAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients);
						if (recipient == GalteDexEnums.Recipients.Merchant)
						{
							m_MerchantReceipt =
								galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
						}
						else if (recipient == GalteDexEnums.Recipients.Cardholder)
						{
							m_CardholderReceipt =
								galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
						}
						else if (recipient == GalteDexEnums.Recipients.Both)
						{
							// Both stores one text in each field, so the two properties then
							// return the same string.
							m_MerchantReceipt =
								galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
							m_CardholderReceipt = m_MerchantReceipt;
						}
						galtedexMessage.ReadContainerUp();
					}
					galtedexMessage.ReadContainerUp();
					// The nested layout is read from the first PrintData element only, and the
					// walk stops here.
					next = false;
				}
				else
				{
					// In the flat layout only Merchant and Cardholder are assigned. An element
					// marked Both leaves both fields as they were.
					GalteDexEnums.Recipients recipient = (GalteDexEnums.Recipients)galtedexMessage.ReadAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients);
					if (recipient == GalteDexEnums.Recipients.Merchant)
						m_MerchantReceipt =
							galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
					else if (recipient == GalteDexEnums.Recipients.Cardholder)
						m_CardholderReceipt =
							galtedexMessage.ReadString((GalteDexEnums.Values)galtedexMessage.containerValueTag);
					galtedexMessage.ReadContainerUp();
					// Moves to the next PrintData sibling, so a merchant element and a cardholder
					// element can both be read.
					next = galtedexMessage.FindNextChild(GalteDexEnums.Values.PrintData);
				}
			}
			return true;
		}

		internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
		{
			m_valueTag = valueTag;
			// EFTFeatures must be assigned before this runs; the GalteDexFeatures(int, int)
			// constructor assigns it.
			if (GalteDexCValue.EFTFeatures.ProtocolLevel < 2)
			{
				if (MerchantReceipt != null)
				{
					createMessage.InsertContainer(GalteDexEnums.Values.PrintData);
					createMessage.SetAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients, (int)GalteDexEnums.Recipients.Merchant);
					createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_MerchantReceipt);
					createMessage.WriteContainerUp();
				}
				if (CardholderReceipt != null)
				{
					createMessage.InsertContainer(GalteDexEnums.Values.PrintData);
					createMessage.SetAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients, (int)GalteDexEnums.Recipients.Cardholder);
					createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_CardholderReceipt);
					createMessage.WriteContainerUp();
				}
			}
			else
			{
				// At level 2 and above the outer PrintData container is written even when both
				// receipts are null, leaving it empty.
				createMessage.InsertContainer(GalteDexEnums.Values.PrintData);
				if (MerchantReceipt != null)
				{
					createMessage.InsertContainer(GalteDexEnums.Values.Receipt);
					createMessage.SetAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients, (int)GalteDexEnums.Recipients.Merchant);
					createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_MerchantReceipt);
					createMessage.WriteContainerUp();
				}
				if (CardholderReceipt != null)
				{
					createMessage.InsertContainer(GalteDexEnums.Values.Receipt);
					createMessage.SetAttributeEnum(GalteDexEnums.Values.Recipient, GalteDexEnums.EnumType.Recipients, (int)GalteDexEnums.Recipients.Cardholder);
					createMessage.InsertString((GalteDexEnums.Values)createMessage.containerValueTag, m_CardholderReceipt);
					createMessage.WriteContainerUp();
				}
				createMessage.WriteContainerUp();
			}

		}
	}


}
