/*
 * Models a nested counter report. GalteDexCounters holds GalteDexCounter entries, each of those
 * holds GalteDexTotal entries, and each total holds GalteDexTrxDetail entries. Every level's Read
 * descends into its container and reads its attributes. It then loops over matching child
 * containers with FindFirstChild and FindNextChild, building one child object per match before
 * climbing back up. Insert goes the other way: it opens a container, writes the attributes, calls
 * InsertChilds so the children nest inside, and closes the container. Most attributes here are
 * written even when zero.
 */
using System;
using System.Collections.Generic;

namespace TorteTia
{
    /// <summary>
    /// Top of the counter tree; childNodes holds one GalteDexCounter per Counter child, in message
    /// order.
    /// </summary>
    public class GalteDexCounters : GalteDexCValueList
    {
        #region internal variables

        internal List<GalteDexCounter> childNodes = new List<GalteDexCounter>();

        /// <summary>
        /// Stays Unknown until Read or the CounterType constructor sets it.
        /// </summary>
        internal GalteDexEnums.CounterType m_CounterType = GalteDexEnums.CounterType.Unknown;
        internal int m_ActSeqCounter;
        /// <summary>
        /// This default holds only for objects built without reading; Read replaces it with
        /// whatever the message supplies.
        /// </summary>
        internal string m_Currency = "CHF"; 

        #endregion --- internal variables ---
        #region constructors




        /// <summary>
        /// Used by CreateIfPresent, which then lets Read decide whether the object is kept.
        /// </summary>
        internal GalteDexCounters()
            : base()
        {
            m_valueTag = GalteDexEnums.Values.Counters;
        }
        internal GalteDexCounters(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
            : base()
        {
            m_valueTag = valueTag;
            Read(valueTag, readMessage);
        }
        /// <summary>
        /// Starts an empty report of the given type, with the default currency and a zero sequence
        /// counter.
        /// </summary>
        public GalteDexCounters(GalteDexEnums.CounterType type)
            : base()
        {
            m_CounterType = type;
        }


        #endregion 

        #region Public Properties

        public GalteDexEnums.CounterType CounterType
        {
            get
            {
                return m_CounterType;
            }
        }
        public int ActSeqCounter
        {
            get
            {
                return m_ActSeqCounter;
            }
        }
        public string Currency
        {
            get
            {
                return m_Currency;
            }
        }
        public List<GalteDexCounter> Counters
        {
            get
            {
                return childNodes;
            }
        }

        /// <summary>
        /// Returns null when Read finds no container under valueTag.
        /// </summary>
        internal static GalteDexCounters CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexCounters retValue = new GalteDexCounters();
            if (retValue.Read(valueTag, readMessage))
            {
                return retValue;
            }

            return null;
        }


        #endregion

        #region standard methods

        /// <summary>
        /// Removes all counter entries; the type, sequence counter and currency are untouched.
        /// </summary>
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        internal void AddTail(GalteDexCounter element)
        {
            childNodes.Add(element);
        }

        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexCounter it in childNodes)
            {
                it.Insert(createMessage);
            }
        }
        #endregion


        /// <summary>
        /// CounterType, ActSeqCounter and Currency are always written, even at their defaults. The
        /// enum is passed as its integer together with its EnumType.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;

            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.CounterType, GalteDexEnums.EnumType.CounterType, (int)m_CounterType);
            createMessage.SetAttributeInt(GalteDexEnums.Values.ActSeqCounter, m_ActSeqCounter);
            createMessage.SetAttributeString(GalteDexEnums.Values.Currency, m_Currency);

            InsertChilds(createMessage);

            createMessage.WriteContainerUp();
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;

            // This level always searches by tag, unlike the lower levels, which may reuse the
            // selected element.
            if (readMessage.ReadContainerDown(valueTag))
            {
                m_CounterType = (GalteDexEnums.CounterType)readMessage.ReadAttributeEnum(GalteDexEnums.Values.CounterType, GalteDexEnums.EnumType.CounterType);
                m_ActSeqCounter = readMessage.ReadAttributeInt(GalteDexEnums.Values.ActSeqCounter);
                m_Currency = readMessage.ReadAttributeString(GalteDexEnums.Values.Currency);

                // Each GalteDexCounter constructor reads one Counter child and climbs back out
                // before FindNextChild looks for the next one.
                bool containerFound = readMessage.FindFirstChild(GalteDexEnums.Values.Counter);

                while (containerFound)
                {
                    GalteDexCounter cValue = new GalteDexCounter(GalteDexEnums.Values.Counter, readMessage);
                    AddTail(cValue);
                    containerFound = readMessage.FindNextChild(GalteDexEnums.Values.Counter);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
 
    }

    /// <summary>
    /// One counter row; the public constructor sets its brand, and childNodes holds its
    /// per-currency totals.
    /// </summary>
    public class GalteDexCounter : GalteDexCValueList
    {
        #region internal variables

        internal List<GalteDexTotal> childNodes = new List<GalteDexTotal>();

        /// <summary>
        /// Empty by default because Insert writes BrandName unconditionally.
        /// </summary>
        internal string m_BrandName = "";
        internal GalteDexEnums.PaymentProtocols m_PaymentProtocol;
        internal int m_acqId;
        internal int m_Count;
        internal int m_CountDcc;
        internal int m_countForeign;      
        #endregion --- internal variables ---
        #region constructors

        internal GalteDexCounter(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
            : base()
        {
            m_valueTag = valueTag;
            Read(valueTag, readMessage);
        }
        

        /// <summary>
        /// Sets the Counter tag here, so Insert can be reached through the single-argument path
        /// with the right tag.
        /// </summary>
        public GalteDexCounter(string brandName)
            : base()
        {
            m_BrandName = brandName;
            m_valueTag = GalteDexEnums.Values.Counter;
        }


        #endregion 

        #region Public Properties

        public string BrandName
        {
            get
            {
                return m_BrandName;
            }
        }
        public GalteDexEnums.PaymentProtocols PaymentProtocol
        {
            get
            {
                return m_PaymentProtocol;
            }
        }
        public int AcqId
        {
            get
            {
                return m_acqId;
            }
        }
        public int Count
        {
            get
            {
                return m_Count;
            }
        }
        public int CountDcc
        {
            get
            {
                return m_CountDcc;
            }
        }
        public int CountForeign
        {
            get
            {
                return m_countForeign;
            }
        }
        public List<GalteDexTotal> Totals
        {
            get
            {
                return childNodes;
            }
        }

        #endregion



        #region standard methods
        
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        internal void AddTail(GalteDexTotal element)
        {
            childNodes.Add(element);
        }

        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexTotal it in childNodes) 
            {
                it.Insert(createMessage);
            }
        }
        #endregion
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            bool containerFound;
            // Reuses the selected element when the parent's child search has landed on it;
            // otherwise it searches by tag.
            if (readMessage.SelectedGetTag() == valueTag)
            {
                containerFound = readMessage.ReadContainerDown();
            }
            else
            {
                containerFound = readMessage.ReadContainerDown(valueTag);
            }

            if (containerFound)
            {
                m_BrandName = readMessage.ReadAttributeString(GalteDexEnums.Values.BrandName);
                m_PaymentProtocol = (GalteDexEnums.PaymentProtocols)readMessage.ReadAttributeEnum(GalteDexEnums.Values.PaymentProtocol, GalteDexEnums.EnumType.PaymentProtocols);
                m_acqId = readMessage.ReadAttributeInt(GalteDexEnums.Values.AcqId);
                m_Count = readMessage.ReadAttributeInt(GalteDexEnums.Values.Count);
                m_CountDcc = readMessage.ReadAttributeInt(GalteDexEnums.Values.CountDcc);
                m_countForeign = readMessage.ReadAttributeInt(GalteDexEnums.Values.CountForeign);
                          

                // The same flag is reused to drive the loop over Total children.
                containerFound = readMessage.FindFirstChild(GalteDexEnums.Values.Total);

                while (containerFound)
                {
                    GalteDexTotal cValue = new GalteDexTotal(GalteDexEnums.Values.Total, readMessage);
                    AddTail(cValue);
                    containerFound = readMessage.FindNextChild(GalteDexEnums.Values.Total);
                }

                // Climbs back to the Counters level so the parent's FindNextChild searches among
                // sibling counters.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;


        }


        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;

            createMessage.InsertContainer(valueTag);
            createMessage.SetAttributeString(GalteDexEnums.Values.BrandName, m_BrandName);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.PaymentProtocol, GalteDexEnums.EnumType.PaymentProtocols, (int)m_PaymentProtocol);
            
            // A zero AcqId is sent as an empty string rather than "0". For example, AcqId 0
            // produces an empty AcqId attribute, while AcqId 7 produces 7.
            if (m_acqId != 0)
            {
                createMessage.SetAttributeInt(GalteDexEnums.Values.AcqId, m_acqId);
            }
            else
            {
                createMessage.SetAttributeString(GalteDexEnums.Values.AcqId, ""); // empty if not set.
            }
         
            // The three counts are always written, including zeros.
            createMessage.SetAttributeInt(GalteDexEnums.Values.Count, m_Count);
            createMessage.SetAttributeInt(GalteDexEnums.Values.CountDcc, m_CountDcc);
            createMessage.SetAttributeInt(GalteDexEnums.Values.CountForeign, m_countForeign);

         

            // *** Childs, to be treated before Attributes ***
            InsertChilds(createMessage);
                     

            createMessage.WriteContainerUp();
        }

       
  
 
    }

    /// <summary>
    /// One currency total inside a counter, with the per-transaction-type details in childNodes.
    /// </summary>
    public class GalteDexTotal : GalteDexCValueList
    {
        #region internal variables

        internal List<GalteDexTrxDetail> childNodes = new List<GalteDexTrxDetail>();

        internal string m_Currency;    // e.g. "CHF" 
        internal int m_Exponent;       // e.g. 2, (number of digits in currency basic units)
        internal int m_Count;
        internal int m_AmountSum;
        #endregion --- internal variables ---
        #region constructors

        /// <summary>
        /// A null currency falls back to CHF, and the exponent is then looked up from that
        /// currency, so this constructor always sets both fields.
        /// </summary>
        internal GalteDexTotal(string currency)
            : base()
        {
            m_valueTag = GalteDexEnums.Values.Total;

            if (currency == null)
            {
                m_Currency = "CHF";   // Default 
            }
            else
            {
                m_Currency = currency;
            }

            m_Exponent = TRMSimulator.Currency.getExp(m_Currency);
        }

        /// <summary>
        /// Leaves Currency null and the numbers at zero, to be filled by the caller.
        /// </summary>
        internal GalteDexTotal()
            : base()
        {
            m_valueTag = GalteDexEnums.Values.Total;                        
        }
        internal GalteDexTotal(GalteDexEnums.Values valueTag, GalteDexMessage readMessage) 
            : base()
        {
            // Sets the tag to Total first; Read then replaces it with the valueTag passed in.
            m_valueTag = GalteDexEnums.Values.Total;
            Read(valueTag,readMessage);
        }


        #endregion 

        #region Public Properties

        public string Currency
        {
            get
            {
                return m_Currency;
            }
        }
        public int Exponent
        {
            get
            {
                return m_Exponent;
            }
        }
        public int Count
        {
            get
            {
                return m_Count;
            }
        }
        public int AmountSum
        {
            get
            {
                return m_AmountSum;
            }
        }

        public List<GalteDexTrxDetail> TrxDetails
        {
            get
            {
                return childNodes;
            }
        }

        #endregion



        #region standard methods
        
        internal override void ClearChilds()
        {
            childNodes.Clear();
        }

        internal void AddTail(GalteDexTrxDetail element)
        {
            childNodes.Add(element);
        }

        internal override void InsertChilds(GalteDexMessage createMessage)
        {
            foreach (GalteDexTrxDetail it in childNodes) 
            {
                it.Insert(createMessage);
            }
        }
        #endregion

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;

            bool containerFound;
            if (readMessage.SelectedGetTag() == valueTag)
            {
                containerFound = readMessage.ReadContainerDown();
            }
            else
            {
                containerFound = readMessage.ReadContainerDown(valueTag);
            }

            if (containerFound)
            {
                m_Currency = readMessage.ReadAttributeString(GalteDexEnums.Values.Currency);
                // The exponent is taken as stored in the message, not worked out again from the
                // currency.
                m_Exponent = readMessage.ReadAttributeInt(GalteDexEnums.Values.Exponent);
                m_Count = readMessage.ReadAttributeInt(GalteDexEnums.Values.Count);
                m_AmountSum = readMessage.ReadAttributeInt(GalteDexEnums.Values.AmountSum);
                

                // Each GalteDexTrxDetail constructor reads one TrxDetail child and climbs back
                // out, so FindNextChild continues at this total's level.
                containerFound = readMessage.FindFirstChild(GalteDexEnums.Values.TrxDetail);

                while (containerFound)
                {
                    GalteDexTrxDetail cValue = new GalteDexTrxDetail(GalteDexEnums.Values.TrxDetail, readMessage);
                    AddTail(cValue);
                    containerFound = readMessage.FindNextChild(GalteDexEnums.Values.TrxDetail);
                }
                readMessage.ReadContainerUp();
                return true;
            }
            return false;

        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            // Written under m_valueTag, which is Total unless Read stored another tag.
            createMessage.InsertContainer(m_valueTag);
            createMessage.SetAttributeString(GalteDexEnums.Values.Currency,m_Currency);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Exponent, m_Exponent);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Count, m_Count);
            createMessage.SetAttributeInt(GalteDexEnums.Values.AmountSum, m_AmountSum);

            // *** Childs, to be treated before Attributes ***
            InsertChilds(createMessage);
                     
            createMessage.WriteContainerUp();
        }

 
    }
    /// <summary>
    /// Leaf of the counter tree: the count and amount for one transaction type, with no children.
    /// </summary>
    public class GalteDexTrxDetail : GalteDexCValue
    {

        #region internal variables

        /// <summary>
        /// Stored as an integer in the message; DccFlag turns it into a bool.
        /// </summary>
        internal int m_dccFlag;
        internal GalteDexEnums.TransactionType m_transactionType;
        internal int m_count;
        internal int m_amountSum;
        #endregion --- internal variables ---

        #region Public Properties

        public bool DccFlag
        {
            // Any positive value reads as true, and zero or a negative value as false. For
            // example, a message value of 2 reads as true, and setting the property back stores 1.
            get { return m_dccFlag > 0 ? true : false; }
            set 
            {
                if (value) 
                {
                    m_dccFlag = 1; 
                }
                else 
                {
                    m_dccFlag = 0;
                }
            }
        }

        public GalteDexEnums.TransactionType TransactionType
        {
            get
            {
                return m_transactionType;
            }
        }
        public int Count
        {
            get
            {
                return m_count;
            }
        }
        public int AmountSum
        {
            get
            {
                return m_amountSum;
            }
        }
        #endregion --- Public Properties ---
        #region constructors



        internal GalteDexTrxDetail()
            : base()
        {
            m_valueTag = GalteDexEnums.Values.TrxDetail;
        }

        internal GalteDexTrxDetail(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
            : base()
        {
            // Sets the TrxDetail tag first; Read then replaces it with the valueTag passed in.
            m_valueTag = GalteDexEnums.Values.TrxDetail;
            Read(valueTag, readMessage);
        }


        #endregion 

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;

            bool containerFound;
            if (readMessage.SelectedGetTag() == valueTag)
            {
                containerFound = readMessage.ReadContainerDown();
            }
            else
            {
                containerFound = readMessage.ReadContainerDown(valueTag);
            }

            if (containerFound)
            {
                m_dccFlag = readMessage.ReadAttributeInt(GalteDexEnums.Values.DccFlag);
                // The enum is read together with its EnumType and cast straight to
                // TransactionType.
                m_transactionType = (GalteDexEnums.TransactionType)readMessage.ReadAttributeEnum(GalteDexEnums.Values.TransactionType, GalteDexEnums.EnumType.TransactionType);
                m_count = readMessage.ReadAttributeInt(GalteDexEnums.Values.Count);
                m_amountSum = readMessage.ReadAttributeInt(GalteDexEnums.Values.AmountSum);
                                
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            // All four attributes are always written, including zeros, under the stored
            // m_valueTag.
            createMessage.InsertContainer(m_valueTag);
            createMessage.SetAttributeInt(GalteDexEnums.Values.DccFlag, m_dccFlag);
            createMessage.SetAttributeEnum(GalteDexEnums.Values.TransactionType, GalteDexEnums.EnumType.TransactionType, (int)m_transactionType);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Count,m_count);
            createMessage.SetAttributeInt(GalteDexEnums.Values.AmountSum, m_amountSum);
      

            createMessage.WriteContainerUp();
        }
    }









    
}
