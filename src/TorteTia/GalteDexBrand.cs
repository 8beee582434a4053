using System;
using System.Collections.Generic;

namespace TorteTia
{
	/*	Description
	 -----------------------------
	 GalteDexBrands

	 Mandatory. Set of brands (MC, VISA.....) to be installed. One per island

	 Notes: Not serializable
	 
	 Brand
	     Mandatory. Defines general characteristics of a brand (DCC enabled /I, Paymente protocol. BrandName: VISA, MC ...

	 Notes: Brand Name as defined in SA
     
     CurrencyList
	     Optional. If not present currency list to be taken from configuration in TPIserver
         Will be enabled in the future 

	 Notes: Any changes to the currency list will be communicated to TPI server without need
	     to reinstall any applications.
     
     Currency
	     Mandatory. Each currency that the brand is to support
	 
	 Notes: All the currencies to be supported (based on SA's TR_CURRENCY table)
     
     CurrencyType
         Mandatory. Identifies each currency as EMV, Magstripe or Offline
	 
         Notes: EMV - Transction is to be performed as EMV - if Magstripe is required a fallback will be performed
                    If fallback not to be implemented, then card will be rejected. Online Transaction
                Magstripe - Transaction is to be executed as Magstripe
         OfflineMagstripe - A transaction will be performed offline and secured
		        between ECR and TPIserver as if EMV. Online transaction.

	 Application
	     Mandatory. Application Identifier (AID) that the brand shall support

	 Notes: List of Aids
     
     Aid
	     Mandatory. Application Identifier (AID) that is supported by the payment application

	 Notes: List of Aids as defined in SA's TR_AID table
     
     ApplicationLabel
	     Optional. The textual reprentation of the AID
		 
     Notes: AID's Label not used to support local brands.

	 */
    /// <summary>
    /// This class implements the brand element within a galtedex
    /// </summary>
    public class GalteDexBrand : GalteDexCValueList
    {
        /// <summary>Holds a pointer to a list of the brand's currencies </summary>
        private GalteDexCurrencyList m_CurrencyList;

        internal string m_brandName;
        internal Int32 m_dccAvailable;
        internal string m_paymentProtocol;
        internal Int32 m_acqId;
        internal string m_lastInitDate;

        /// <summary>
        /// Applications in message order; Read appends to this list and Insert writes them in the
        /// same order.
        /// </summary>
        internal List<GalteDexApplication> childNodes = new List<GalteDexApplication>();

        internal override void ClearChilds() { this.childNodes.Clear(); }

        internal void AddTail(GalteDexApplication b) { this.childNodes.Add(b); }
        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexApplication pGalteDexApplication in this.childNodes)
            {
                pGalteDexApplication.Insert(createMessage);
            }
        }

        /// <summary>This className holds a collectionof payment Applications </summary> 
        public List<GalteDexApplication> Applications { get { return this.childNodes; } }

        /// <summary>This class holds a collection of currency supported </summary> 
        public List<GalteDexCurrency> Currencies { get { return this.m_CurrencyList != null ? this.m_CurrencyList.childNodes : new List<GalteDexCurrency>(); } }

        /// <summary>Returns the Currency list </summary> 
        internal GalteDexCurrencyList CurrencyList { get { return this.m_CurrencyList; } }

        /// <summary>Point to Brand name as in VISA, Mastercard...</summary> 
        public string BrandName { get { return this.m_brandName; } }

        /// <summary>Identifies this brand as DCC-enabled </summary> 
        public Int32 DccAvailable { get { return this.m_dccAvailable; } }

        /// <summary>Contains paymet protocol to be used for this brand</summary> 
        public string PaymentProtocol { get { return this.m_paymentProtocol; } }
        /// <summary>Acquirer identifier</summary> 
        public Int32 AcqId { get { return this.m_acqId; } }
        /// <summary>Stored as string. This field reads and converts to DateTime the string stored for LastInitDate</summary> 
        public DateTime LastInitDate { get { return this.GetDTfromString(this.m_lastInitDate); } }



        /// <summary>Reading constructor</summary> 
        internal GalteDexBrand(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;
            this.Read(this.m_valueTag, readMessage);
        }

        /// <summary>Construct an empty brand. Sets the ValueTag.</summary> 
        public GalteDexBrand()
        {
            this.m_valueTag = GalteDexEnums.Values.Brand;
            // A built brand starts with an empty currency list, so Insert always writes a
            // CurrencyList container; a brand read without one keeps a null list, and Currencies
            // then returns a fresh empty list that is not stored.
            this.m_CurrencyList = new GalteDexCurrencyList();
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            this.m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);

            // Brand name and payment protocol are always written; null becomes an empty string.
            if (this.m_brandName != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.BrandName, this.m_brandName);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.BrandName, "");
            }
            createMessage.SetAttributeInt(GalteDexEnums.Values.DccAvailable, this.m_dccAvailable);
            if (this.m_paymentProtocol != null)
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.PaymentProtocol, this.m_paymentProtocol);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.PaymentProtocol, "");
            }
            // An AcqId of zero is written as an empty string instead of the number 0.
            if (this.m_acqId != 0)
            {
                createMessage.SetAttributeInt(GalteDexEnums.Values.AcqId, this.m_acqId);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.AcqId, "");
            }
            //
            // Write all the childNodes
            //
            this.InsertChilds(createMessage);
            // Applications are written before the currency list, the same order Read looks for
            // them.
            if (this.m_CurrencyList != null)
            {
                this.m_CurrencyList.Insert(GalteDexEnums.Values.CurrencyList, createMessage);
            }
            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            this.m_valueTag = valueTag;

            // Dropping the old list means a brand whose message has no CurrencyList ends with a
            // null list.
            if (this.m_CurrencyList != null)
            {
                // This is to ensure any pre-existing elements are deallocated. there ought not to be, but that is the fail-safe.
                this.m_CurrencyList = null;
            }
            bool status;
            // When the cursor is already on this tag, descend directly; otherwise search for it.
            if (readMessage.SelectedGetTag() == valueTag)
            {
                status = readMessage.ReadContainerDown();
            }
            else
            {
                status = readMessage.ReadContainerDown(valueTag);
            }
            if (status)
            {
                this.m_brandName = readMessage.ReadAttributeString(GalteDexEnums.Values.BrandName);
                this.m_dccAvailable = readMessage.ReadAttributeInt(GalteDexEnums.Values.DccAvailable);
                this.m_paymentProtocol = readMessage.ReadAttributeString(GalteDexEnums.Values.PaymentProtocol);
                this.m_acqId = readMessage.ReadAttributeInt(GalteDexEnums.Values.AcqId);
                // LastInitDate stays the raw string and is only parsed when the LastInitDate
                // property is read; a missing or unparseable value gives DateTime.MinValue.
                this.m_lastInitDate = readMessage.ReadAttributeString(GalteDexEnums.Values.LastInitDate);

                // Extract the clild nodes
                status = readMessage.FindFirstChild(GalteDexEnums.Values.Application);
                // Each GalteDexApplication constructor finds the cursor on its own Application tag
                // and descends from there; FindNextChild then moves on until no sibling remains.
                while (status)
                {
                    GalteDexApplication pGalteDexApplication = new GalteDexApplication(GalteDexEnums.Values.Application, readMessage);
                    this.AddTail(pGalteDexApplication);
                    status = readMessage.FindNextChild(GalteDexEnums.Values.Application);
                }

                // Extract CurrencyList
                if (readMessage.FindFirstChild(GalteDexEnums.Values.CurrencyList))
                {
                    this.m_CurrencyList = new GalteDexCurrencyList(GalteDexEnums.Values.CurrencyList, readMessage);
                }

                // Only reached after a successful descent, keeping Down and Up paired.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }
}
