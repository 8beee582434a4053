/*
 * Collects what a transaction request carries: a user id, three amounts, transaction data,
 * merchant options and banking data. Insert writes only the parts that suit the requested function
 * and the terminal's features. The sub-values are created lazily by their getters, and Insert
 * writes a part only when its field is non-null, so merely reading a getter is enough to have an
 * empty part sent. Read fills each part through its own CreateIfPresent.
 */
#region Using

using TorteTia;

#endregion

namespace TorteTia
{
	public class GalteDexTransactionRequest : GalteDexCValue
	{
		/// <summary>
		/// Empty by default. Insert writes it only when it is non-empty and the terminal's protocol
		/// level is above 1.
		/// </summary>
		internal string m_UsrId = "";
		public string UsrId
		{
			get	{ return m_UsrId; }
			set { m_UsrId = value; }
		}
		internal GalteDexAmount m_Amount;
		internal GalteDexAmount m_AmountOther;
		internal GalteDexAmount m_AmountTip;
		internal GalteDexTransactionData m_TransactionData;
		internal GalteDexMerchantOptionList m_MerchantOptionList;
		internal GalteDexBankingTransactionData m_BankingTransactionData;
		public GalteDexAmount Amount
		{
			get { return m_Amount; }
			set { m_Amount = value; }
		}
		public GalteDexAmount AmountOther
		{
			get { return m_AmountOther; }
			set { m_AmountOther = value; }
		}
		public GalteDexAmount AmountTip
		{
			get { return m_AmountTip; }
			set { m_AmountTip = value; }
		}
		public GalteDexTransactionData TransactionData
		{
			get
			{
				if (m_TransactionData == null)
					m_TransactionData = new GalteDexTransactionData();
				return m_TransactionData;
			}
			set { m_TransactionData = value; }
		}
		public GalteDexMerchantOptionList MerchantOptions
		{
			get
			{
				if (m_MerchantOptionList == null)
					m_MerchantOptionList = new GalteDexMerchantOptionList();
				return m_MerchantOptionList;
			}
		}
		public GalteDexBankingTransactionData BankingTransactionData
		{
			get
			{
				if (m_BankingTransactionData == null)
					m_BankingTransactionData = new GalteDexBankingTransactionData();
				return m_BankingTransactionData;
			}
			set { m_BankingTransactionData = value; }
		}


		public GalteDexTransactionRequest()
		{
			m_valueTag = GalteDexEnums.Values.ContainerValue;
		}
		internal GalteDexTransactionRequest(GalteDexMessage readMessage)
		{
			m_valueTag = GalteDexEnums.Values.ContainerValue;
			Read(m_valueTag, readMessage);
		}
		internal void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage, GalteDexFeatures TerminalFeatures)
		{
			m_valueTag = valueTag;

			if (TerminalFeatures != null && TerminalFeatures.ProtocolLevel > 1)
			{
				if (m_UsrId != null)
				{
					if (m_UsrId != "")
					{
						galtedexMessage.InsertString(GalteDexEnums.Values.UsrId, m_UsrId);
					}
				}
			}

			// Every function except reprinting the last receipt carries the main amount.
			if (galtedexMessage.createFunction != (int)GalteDexEnums.Functions.ReprintLastReceipt)
			{
				if (m_Amount != null)
					m_Amount.Insert(GalteDexEnums.Values.Amount, galtedexMessage);
			}

			// A tip goes out only for a sale, and only to a terminal whose Guides include Gastro.
			if (galtedexMessage.createFunction == (int)GalteDexEnums.Functions.PerformSale)
			{
				if (TerminalFeatures != null)
				{
					if (TerminalFeatures.HasGastro)
					{
						if (m_AmountTip != null)
							m_AmountTip.Insert(GalteDexEnums.Values.AmountTip, galtedexMessage);
					}
				}
			}
			// The other amount is sent only for cash-out.
			if (galtedexMessage.createFunction == (int)GalteDexEnums.Functions.PerformCashOut)
			{
				if (m_AmountOther != null)
					m_AmountOther.Insert(GalteDexEnums.Values.AmountOther, galtedexMessage);
			}

			if (m_TransactionData != null)
				m_TransactionData.Insert(GalteDexEnums.Values.TransactionData, galtedexMessage, TerminalFeatures);
			if (m_MerchantOptionList != null)
				m_MerchantOptionList.Insert(GalteDexEnums.Values.MerchantOptionList, galtedexMessage);
			// Banking data is read through the property, which creates it when absent, so a
			// terminal with banking always receives this part.
			if (TerminalFeatures != null)
			{
				if (TerminalFeatures.HasBanking)
					BankingTransactionData.Insert(GalteDexEnums.Values.BankingTransactionData, galtedexMessage);
			}
		}
		/// <summary>
		/// The user id is not read here and keeps its current value.
		/// </summary>
		internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
		{
			m_valueTag = valueTag;
			m_Amount = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.Amount, galtedexMessage);
			m_AmountOther = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountOther, galtedexMessage);
			m_AmountTip = GalteDexAmount.CreateIfPresent(GalteDexEnums.Values.AmountTip, galtedexMessage);
			m_TransactionData = GalteDexTransactionData.CreateIfPresent(GalteDexEnums.Values.TransactionData, galtedexMessage);
			m_BankingTransactionData = GalteDexBankingTransactionData.CreateIfPresent(GalteDexEnums.Values.BankingTransactionData, galtedexMessage);
			m_MerchantOptionList = GalteDexMerchantOptionList.CreateIfPresent(GalteDexEnums.Values.MerchantOptionList, galtedexMessage);
			return true;
		}
	}
}
