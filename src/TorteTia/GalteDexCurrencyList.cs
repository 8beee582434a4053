using System.Collections.Generic;

namespace TorteTia
{
	/*	Description
	 -----------------------------
	 CurrencyList
	 	Optional. If not present currency list to be taken from configuration in TPIserver
		Reserved

	 Notes: This is for those ECRs that are not capable of keeping track of any changes in currency list.. And therefore wont know of them as they appear.
	 */

    public class GalteDexCurrencyList : GalteDexCValueList
    {
        /// <summary>
        /// Holds both Currency and CurrencyItem entries, each read with the tag it was found under.
        /// </summary>
        internal List<GalteDexCurrency> childNodes = new List<GalteDexCurrency>();

        /// <summary>Construct an empty GalteDexCurrencyList in invocation(ECR side)</summary> 
        public GalteDexCurrencyList()
        {
            this.m_valueTag = GalteDexEnums.Values.CurrencyList;
        }

        /// <summary>This construct a GalteDexCurrencyList in handling (TRM side)</summary> 
        internal GalteDexCurrencyList(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(readMessage);
        }

        internal override void ClearChilds() { this.childNodes.Clear(); }

        internal void AddTail(GalteDexCurrency b) { this.childNodes.Add(b); }
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexCurrency pCurrency in this.childNodes)
            {
                // Children are written in list order.
                pCurrency.Insert(createMessage);
            }
        }
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            this.m_valueTag = valueTag;
            // Read does not clear existing children, so a second call appends to them.
            if (galtedexMessage.ReadContainerDown(GalteDexEnums.Values.CurrencyList))
            {

                //
                // We aint interested in the attributes CurrencyNumber and TerminalCurrency

                // Extract the child nodes
                bool status = galtedexMessage.FindFirstChild(GalteDexEnums.Values.Currency);
                while (status)
                {

                    // Constructing the child parses the element that FindFirstChild or
                    // FindNextChild just selected.
                    GalteDexCurrency currency = new GalteDexCurrency(GalteDexEnums.Values.Currency, galtedexMessage);
                    this.AddTail(currency);
                    status = galtedexMessage.FindNextChild(GalteDexEnums.Values.Currency);
                }

                // A second pass collects CurrencyItem children. All Currency entries therefore
                // come before all CurrencyItem entries in the list, whatever their order in the
                // message.
                status = galtedexMessage.FindFirstChild(GalteDexEnums.Values.CurrencyItem);
                while (status)
                {

                    GalteDexCurrency currency = new GalteDexCurrency(GalteDexEnums.Values.CurrencyItem, galtedexMessage);
                    this.AddTail(currency);
                    status = galtedexMessage.FindNextChild(GalteDexEnums.Values.CurrencyItem);
                }
                // Returns the cursor to the parent of CurrencyList.
                galtedexMessage.ReadContainerUp();
                return true;
            }
            return false;
        }


    }
}
