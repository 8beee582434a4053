/*
 * Maps one BankingTransactionData container to a single integer multi-currency flag, exposed as a
 * bool. Read descends into the container named by valueTag, takes the MultiCurrencyFlag integer
 * and climbs back up. Insert opens the container, writes that integer and closes it.
 * CreateIfPresent wraps Read so callers get either a filled object or null.
 */
using System;

namespace TorteTia
{
	/*
14:22:28.231: RcvECR: <Response ResponseType="30">
14:22:28.231: RcvECR:   <BrandList>
14:22:28.231: RcvECR:     <Brand BrandName="MAESTRO" DccAvailable="0" PaymentProtocol="IFSF5.17" AcqId="0">
14:22:28.231: RcvECR:       <BankingTransactionData MultiCurrencyFlag="0"/>

	 */

    public class GalteDexBankingTransactionData : GalteDexCValue
    {

        internal Int32 m_MultiCurrencyFlag;

        public bool MultiCurrencyFlag
        {
            get
            {
                // Any stored value above zero counts as set, so a parsed 2 reads as true while 0
                // or a negative value reads as false.
                return this.m_MultiCurrencyFlag > 0;
            }
            set
            {
                // The setter normalizes the value to exactly 0 or 1, so after it is used Insert
                // writes only one of those two values.
                m_MultiCurrencyFlag = 0;
                if (value)
                    m_MultiCurrencyFlag = 1;
            }
        }

		/// <summary> Empty constructor assigning the ValueTag</summary>
		public GalteDexBankingTransactionData()
        {
            this.m_valueTag = GalteDexEnums.Values.BankingTransactionData;
        }

		/// <summary>
		/// Returns null rather than an empty object when Read cannot enter the container, so a null
		/// result tells the caller the element was absent.
		/// </summary>
		internal static GalteDexBankingTransactionData CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexBankingTransactionData bankingTransactionData = new GalteDexBankingTransactionData();
			if (bankingTransactionData.Read(valueTag, readMessage) == true)
			{
				return bankingTransactionData;
			}
			return null;
        }

        /// <summary>This construct is used along with the Read method to parse a message</summary> 
        internal GalteDexBankingTransactionData(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.BankingTransactionData;
            this.Read(m_valueTag, readMessage);
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            // The fields are filled only on a successful descent, and ReadContainerUp pairs with
            // that descent so the reader returns to the level it started from.
            if (readMessage.ReadContainerDown(valueTag) == true)
            {
                this.m_MultiCurrencyFlag = readMessage.ReadInt(GalteDexEnums.Values.MultiCurrencyFlag);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // The flag attribute is written on every Insert, including when it is 0.
            createMessage.SetAttributeInt(GalteDexEnums.Values.MultiCurrencyFlag, this.m_MultiCurrencyFlag);
            createMessage.WriteContainerUp();
        }
    }
}
