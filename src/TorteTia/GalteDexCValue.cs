/*
 * Defines value objects that write themselves into a GalteDexMessage and read themselves back from
 * one, keyed by a GalteDexEnums.Values tag. The base class keeps that tag and has date/time string
 * helpers; its parameterless Insert and Read refuse to act while the tag is Unknown and otherwise
 * pass the stored tag to the tag-taking overloads. The amount types open a container per tag,
 * write the integer value under the message's current container tag, and attach currency, exponent
 * and, for DCC, rate and markup attributes, then close the container. The terminal status type
 * writes and reads flat enum fields, translates transaction status by protocol level and advances
 * sleep-mode states. The static feature and option fields are shared by every instance of every
 * subclass.
 */
using System;

// @cond
namespace TorteTia
{
    /// <summary>
    /// This class enhances the GalteDexFeatures and GalteDexProtocolOptions for saving the given options during a session
    /// </summary>
	public class GalteDexCValue
    {
        /// <summary>
        /// Shared by all instances; GalteDexTerminalStatus.Insert checks it, and while it is null
        /// the protocol-level-two-or-higher mapping of transaction status is used.
        /// </summary>
        protected static GalteDexFeatures EFTFeatures;
        protected static GalteDexProtocolOptions EFTProtocolOption;
       
        #region members
        
        // valueTag of value determines the position in the message to read
        protected GalteDexEnums.Values m_valueTag = GalteDexEnums.Values.Unknown;
        #endregion members

        #region properties
        
        // can't be set from the outside
        internal GalteDexEnums.Values ValueTag
        {
            get { return m_valueTag; }
            // Changing the tag here changes what the parameterless Insert and Read act on; while
            // it stays Unknown both return false without touching the message.
            set { m_valueTag = value; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// reads and converts GalteDex date/time tag to SystemDateTime.
        /// </summary>
        /// <param name="sdt">String to convert</param>
        /// <returns>DateTime; if any exception DateTime.MinValue</returns>
        protected DateTime GetDTfromString(string sdt)
        {
            // Any failure inside the try, such as a null string, too short a string or non-digit
            // characters, ends in the catch, and the method returns DateTime.MinValue instead.
            try
            {
                DateTime myDT;
                // Strings of up to eight characters take the date-only branch; longer ones carry a
                // time, with or without a 'T' separator at index 8.
                if (sdt.Length > 8)
                {
                    // With the separator, hour, minute and second start one position later (9, 11,
                    // 13) than in the branch without it (8, 10, 12).
                    if (sdt[8] == 'T')
                    {
                        // YYYYMMDDThhmmss with optional offset +hhmm
                        myDT = new DateTime(
                            Int32.Parse(sdt.Substring(0, 4)),
                            Int32.Parse(sdt.Substring(4, 2)),
                            Int32.Parse(sdt.Substring(6, 2)),
                            Int32.Parse(sdt.Substring(9, 2)),
                            Int32.Parse(sdt.Substring(11, 2)),
                            Int32.Parse(sdt.Substring(13, 2))
                            );
                        // An offset of the form sign, two hour digits, two minute digits follows
                        // at index 15; the sign goes into the hour part, which Int32.Parse
                        // accepts, so "+0200" yields 2 hours and 0 minutes, and that span is added
                        // to the parsed time.
                        if (sdt.Length > 18)
                        {
                            TimeSpan myts = new TimeSpan(Int32.Parse(sdt.Substring(15, 3)), Int32.Parse(sdt.Substring(18, 2)), 0);
                            myDT = myDT.Add(myts);
                        }
                    }
                    else
                    {
                        // YYYYMMDDhhmmss with optional offset +hhmm
                        myDT = new DateTime(
                            Int32.Parse(sdt.Substring(0, 4)),
                            Int32.Parse(sdt.Substring(4, 2)),
                            Int32.Parse(sdt.Substring(6, 2)),
                            Int32.Parse(sdt.Substring(8, 2)),
                            Int32.Parse(sdt.Substring(10, 2)),
                            Int32.Parse(sdt.Substring(12, 2))
                            );
                        // Same offset handling as the 'T' branch, shifted one position left
                        // because there is no separator; a suffix shorter than five characters
                        // makes Substring throw and the result is DateTime.MinValue.
                        if (sdt.Length > 17)
                        {
                            TimeSpan myts = new TimeSpan(Int32.Parse(sdt.Substring(14, 3)), Int32.Parse(sdt.Substring(17, 2)), 0);
                            myDT = myDT.Add(myts);
                        }
                    }
                }
                else
                {
                    // date only 12345678
                    myDT = new DateTime(
                        Int32.Parse(sdt.Substring(0, 4)),
                        Int32.Parse(sdt.Substring(4, 2)),
                        Int32.Parse(sdt.Substring(6, 2))
                        );
                }
                // A date-only input gives midnight of that day, since the three-argument DateTime
                // constructor sets no time.
                return myDT;
            }
            catch (Exception)
            {
            }
            return DateTime.MinValue;
        }


        /// <summary>
        /// converts SystemDateTime to GalteDex tag string.
        /// </summary>
        /// <param name="d">DateTime to convert</param>
        /// <returns>Tag string; if error empty string</returns>
        protected string SetStringfromDT(DateTime d)
        {
            try
            {
                // Produces fourteen zero-padded digits with no 'T' and no offset, which
                // GetDTfromString reads back through its no-separator branch; fractions of a
                // second are dropped.
                return (d.Year.ToString("D4") + d.Month.ToString("D2") + d.Day.ToString("D2") + d.Hour.ToString("D2") +
                    d.Minute.ToString("D2") + d.Second.ToString("D2"));
            }
            catch (Exception)
            {
            }
            // Reached only when the formatting in the try throws.
            return "";
        }

        /// <summary>
        /// reads and converts GalteDex tag "YYYYMMDD" to SystemDateTime.
        /// </summary>
        /// <param name="sdt">String to convert</param>
        /// <returns>DateTime; if not exist DateTime.MinValue</returns>
        protected DateTime GetDfromString(string sdt)
        {
            try
            {
                // Only the first eight characters are read, so anything after the day is ignored;
                // shorter, null or non-numeric input lands in the catch.
                return new DateTime(
                    Int32.Parse(sdt.Substring(0, 4)),
                    Int32.Parse(sdt.Substring(4, 2)),
                    Int32.Parse(sdt.Substring(6, 2))
                    );
            }
            catch (Exception)
            {
            }
            return DateTime.MinValue;
        }


        /// <summary>
        /// converts SystemDateTime to GalteDex tag string.
        /// </summary>
        /// <param name="d">DateTime to convert</param>
        /// <returns>Tag string; if not exist empty string</returns>
        protected string SetStringfromD(DateTime d)
        {
            try
            {
                // Eight zero-padded digits, the form GetDfromString and the date-only branch of
                // GetDTfromString expect.
                return (d.Year.ToString("D4") + d.Month.ToString("D2") + d.Day.ToString("D2"));
            }
            catch (Exception)
            {
            }
            return "";
        }


        /// <summary>
        /// Base version writes nothing; subclasses override it to emit their fields under the given
        /// tag.
        /// </summary>
        internal virtual void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
        }

        /// <summary>
        /// Base version reads nothing and reports false, so a subclass without an override is
        /// treated as absent.
        /// </summary>
        internal virtual bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            return false;
        }

        /// <summary>
        /// Entry point that uses the stored tag; callers must set the tag first, through ValueTag
        /// or an override that stores it.
        /// </summary>
        internal bool Insert(GalteDexMessage createMessage)
        {
            if (m_valueTag == GalteDexEnums.Values.Unknown)
            {
                return false;
            }
            // The overload returns no status, so true here only means the tag was known and the
            // write was attempted.
            Insert(m_valueTag, createMessage);
            return true;
        }

        /// <summary>
        /// Unlike Insert, the result of the tag-taking Read is passed on, so false can mean either
        /// an Unknown tag or data missing from the message.
        /// </summary>
        internal bool Read(GalteDexMessage readMessage)
        {
            if (m_valueTag == GalteDexEnums.Values.Unknown)
            {
                return false;
            }
            return Read(m_valueTag, readMessage);
        }
        #endregion methods
    }

    /// <summary>
    /// Base for composite values: its Insert wraps whatever InsertChilds writes in one container
    /// for the tag. It has no Read override, so reading through it returns the base false.
    /// </summary>
    public class GalteDexCValueList : GalteDexCValue
    {
        #region methods

        /// <summary>
        /// Stores the tag so that later parameterless calls reuse it.
        /// </summary>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            // Opening the container before the children and closing it after keeps the children
            // nested under this tag; the open and close must stay paired or later writes land at
            // the wrong level.
            createMessage.InsertContainer(valueTag);
            InsertChilds(createMessage);
            createMessage.WriteContainerUp();
        }

        /// <summary>
        /// Empty hook for subclasses that hold child values.
        /// </summary>
        internal virtual void ClearChilds()
        {
        }

        /// <summary>
        /// Empty hook; subclasses write each child here while the container opened by Insert is
        /// current.
        /// </summary>
        internal virtual void InsertChilds(GalteDexMessage createMessage)
        {
        }
        #endregion methods
    }

    //////////////////////////////////////////////////////////////////////
    // GalteDexAmount
    //

    /// <summary>
    /// Amount with currency
    /// </summary>
    public class GalteDexAmount : GalteDexCValue
    {
        #region members
        /// <summary>
        /// Amount in the smallest unit: the real value is m_value divided by ten to the power
        /// m_exponent.
        /// </summary>
        protected int m_value;
        protected string m_currency;
        /// <summary>
        /// Number of decimal places; a value of zero makes DecValue and ToString return m_value
        /// unscaled.
        /// </summary>
        protected int m_exponent;
        #endregion members

        #region properties

        /// <summary>
        /// Read property; amount (value) as integer.
        /// </summary>
        public int Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Read property; amount (value) as decimal.
        /// </summary>
        public decimal DecValue
        {
            get
            {
                decimal d = new decimal(m_value);
                // Divides once per decimal place, e.g. m_value 1250 with exponent 2 gives 125 then
                // 12.5; decimal division keeps this exact.
                for (int i = 1; i <= m_exponent; i++)
                {
                    d /= 10;
                }
                return d;
            }
        }

        /// <summary>
        /// Read property; currency code.
        /// </summary>
        public string Currency
        {
            get { return m_currency; }
        }

        /// <summary>
        /// Read property; exponent (Nb of decimal places).
        /// </summary>
        public int Exponent
        {
            get { return m_exponent; }
        }
        #endregion properties

        #region methods

        /// <summary>
        /// Returns null rather than an empty amount when the message has no container for the tag,
        /// so callers can test for presence with a null check.
        /// </summary>
        internal static GalteDexAmount CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexAmount amount = new GalteDexAmount();
            if (amount.Read(valueTag, readMessage))
            {
                return amount;
            }
            return null;
        }

        /// <summary>
        /// Leaves value, currency and exponent at their defaults until Read fills them; used by
        /// CreateIfPresent.
        /// </summary>
        protected GalteDexAmount()
        {
        }

        /// <summary>
        /// Constructor with value and currency (exponent is calculated from currency).
        /// </summary>
        public GalteDexAmount(int value, string currency)
        {
            m_value = value;
            // A null currency falls back to the code "CHF", and the exponent is then looked up for
            // whichever code was stored.
            if (currency == null)
            {
                m_currency = "CHF";
            }
            else
            {
                m_currency = currency;
            }
            // The exponent comes from the currency lookup, not from the caller, so value must
            // already be in the smallest unit of that currency.
            m_exponent = TRMSimulator.Currency.getExp(m_currency);
        }

        /// <summary>
        /// Constructor with value (decimal) and currency.
        /// </summary>
        public GalteDexAmount(decimal value, string currency)
        {
            if (currency == null)
            {
                m_currency = "CHF";
            }
            else
            {
                m_currency = currency;
            }
            m_exponent = TRMSimulator.Currency.getExp(m_currency);
            // Scales the decimal amount up by one power of ten per decimal place to reach the
            // integer form.
            decimal factor = value;
            for (int i = 1; i <= m_exponent; i++)
            {
                factor *= 10;
            }
            // Adds 0.1 and then truncates toward zero with the int cast, e.g. 19.99 with exponent
            // 2 gives 1999 + 0.1 = 1999.1, stored as 1999; 12.345 gives 1234.6, stored as 1234.
            m_value = (int)(factor + new decimal(0.1));
        }

        /// <summary>
        /// returns amount as string.
        /// </summary>
        /// <returns>decimal formatted string including currency</returns>
        public override string ToString()
        {
            // Same scaling as DecValue; the "F" format with m_exponent digits keeps trailing
            // zeros, so 1250 with exponent 2 prints as the currency code, a space and 12.50.
            decimal d = new decimal(m_value);
            for (int i = 1; i <= m_exponent; i++)
            {
                d /= 10;
            }
            return string.Format("{0} {1}", m_currency, d.ToString("F" + m_exponent));
        }

        /// <summary>
        /// insert value into given GalteDexMessage.
        /// </summary>
        /// <param name="valueTag">tag if for this GalteDexAmount (normaly none)</param>
        /// <param name="createMessage">message to insert into</param>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            // Remembers the tag so that later parameterless Insert/Read calls reuse it.
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            // The amount is written under whatever tag the message reports for the container just
            // opened, so it must follow InsertContainer; currency and exponent are then set as
            // attributes on that same element.
            createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_value);
            createMessage.SetAttributeString(GalteDexEnums.Values.Currency, m_currency);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Exponent, m_exponent);
            createMessage.WriteContainerUp();
        }

        /// <summary>
        /// read value from given GalteDexMessage.
        /// </summary>
        /// <param name="valueTag">tag if for this GalteDexAmount (normaly none)</param>
        /// <param name="readMessage">message to read</param>
        /// <returns>true if data are read</returns>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            // If the container is absent, the method returns false and leaves value, currency and
            // exponent as they were, although the tag has already been stored.
            if (readMessage.ReadContainerDown(valueTag) == true)
            {
                // Mirrors Insert: the integer is read under the open container's tag and the two
                // attributes from the same element.
                m_value = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
                m_currency = readMessage.ReadAttributeString(GalteDexEnums.Values.Currency);
                m_exponent = readMessage.ReadAttributeInt(GalteDexEnums.Values.Exponent);
                // Returns to the enclosing level so the caller's next reads are not resolved
                // inside this container.
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }

        #endregion methods
    }

    //////////////////////////////////////////////////////////////////////
    // GalteDexAmountDcc
    //

    public class GalteDexAmountDcc : GalteDexAmount
    {
        #region members
        /// <summary>
        /// DCC rate in integer form, scaled by m_rateExponent like the amount; the markup pair
        /// below uses the same scheme.
        /// </summary>
        internal int m_rate;
        internal int m_rateExponent;
        internal int m_markup;
        internal int m_markupExponent;
        #endregion members

        #region properties
        /// <summary>
        /// Read property; rate as integer.
        /// </summary>
        public int Rate
        {
            get { return m_rate; }
        }

        /// <summary>
        /// Read property; rate exponent (decimal places) as integer.
        /// </summary>
        public int RateExponent
        {
            get { return m_rateExponent; }
        }
        /// <summary>
        /// Read property; markup as integer.
        /// </summary>
        public int Markup
        {
            get { return m_markup; }
        }
        /// <summary>
        /// Read property; markup exponent (decimal places) as integer.
        /// </summary>
        public int MarkupExponent 
        {
            get { return m_markupExponent; }
        }

        /// <summary>
        /// Decimal rate, dividing by ten once per rate decimal place, e.g. rate 105432 with
        /// exponent 5 gives 1.05432.
        /// </summary>
        public decimal DecRate
        {
            get
            {
                decimal d = new decimal(m_rate);
                for (int i = 1; i <= m_rateExponent; i++)
                {
                    d /= 10;
                }
                return d;
            }
        }
        /// <summary>
        /// Same scaling as DecRate, applied to the markup and its own exponent.
        /// </summary>
        public decimal DecMarkup
        {
            get
            {
                decimal d = new decimal(m_markup);
                for (int i = 1; i <= m_markupExponent; i++)
                {
                    d /= 10;
                }
                return d;
            }
        }
        #endregion properties

        /// <summary>
        /// Same presence test as the base CreateIfPresent, returning null when the tagged container
        /// is absent, but it also reads the rate and markup attributes.
        /// </summary>
        internal static GalteDexAmountDcc CreateIfPresent(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            GalteDexAmountDcc amount = new GalteDexAmountDcc();
            if (amount.Read(valueTag, readMessage))
            {
                return amount;
            }
            return null;
        }

        /// <summary>
        /// Constructor protected for internal use only. This class is created if DCC infos are in answer.
        /// </summary>
        protected GalteDexAmountDcc()
        {
        }

        /// <summary>
        /// Constructor with GalteDexMessage for internal use only. When answer is read, dcc class is created with this constructor.
        /// </summary>
        internal GalteDexAmountDcc(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            // The result of Read is discarded; when the container is missing the object keeps zero
            // values and a null currency.
            m_valueTag = valueTag;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Constructor with value and currency (exponent is calculated from currency).
        /// </summary>
        internal GalteDexAmountDcc(int value, string currency)
        {
            m_value = value;
            if (currency == null)
            {
                m_currency = "CHF";
            }
            else
            {
                m_currency = currency;
            }
            // Rate and markup are zeroed below, so an amount built this way carries no conversion
            // data until they are set through the internal fields.
            m_exponent = TRMSimulator.Currency.getExp(m_currency);
            m_rate = 0;
            m_rateExponent = 0;
            m_markup = 0;
            m_markupExponent = 0;
        }

        /// <summary>
        /// Constructor with value (decimal) and currency.
        /// </summary>
        internal GalteDexAmountDcc(decimal value, string currency)
        {
            if (currency == null)
            {
                m_currency = "CHF";
            }
            else
            {
                m_currency = currency;
            }
            m_exponent = TRMSimulator.Currency.getExp(m_currency);
            decimal factor = value;
            for (int i = 1; i <= m_exponent; i++)
            {
                factor *= 10;
            }
            // Same add-0.1-then-truncate conversion as the base decimal constructor.
            m_value = (int)(factor + new decimal(0.1));
            m_exponent = TRMSimulator.Currency.getExp(m_currency);
            m_rate = 0;
            m_rateExponent = 0;
            m_markup = 0;
            m_markupExponent = 0;
        }

        /// <summary>
        /// insert value into given GalteDexMessage.
        /// </summary>
        /// <param name="valueTag">tag if for this GalteDexAmountDcc (normaly none)</param>
        /// <param name="createMessage">message to insert into</param>
        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage createMessage)
        {
            m_valueTag = valueTag;
            createMessage.InsertContainer(valueTag);
            createMessage.InsertInt((GalteDexEnums.Values)createMessage.containerValueTag, m_value);
            createMessage.SetAttributeString(GalteDexEnums.Values.Currency, m_currency);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Exponent, m_exponent);
            // All four DCC attributes are written even when zero, on the same element as currency
            // and exponent.
            createMessage.SetAttributeInt(GalteDexEnums.Values.Rate, m_rate);
            createMessage.SetAttributeInt(GalteDexEnums.Values.RateExponent, m_rateExponent);
            createMessage.SetAttributeInt(GalteDexEnums.Values.Markup, m_markup);
            createMessage.SetAttributeInt(GalteDexEnums.Values.MarkupExponent, m_markupExponent);
            createMessage.WriteContainerUp();
        }
        /// <summary>
        /// read value from given GalteDexMessage.
        /// </summary>
        /// <param name="valueTag">tag if for this GalteDexAmount (normaly none)</param>
        /// <param name="readMessage">message to read</param>
        /// <returns>true if data are read</returns>
        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            if (readMessage.ReadContainerDown(valueTag) == true)
            {
                m_value = readMessage.ReadInt((GalteDexEnums.Values)readMessage.containerValueTag);
                m_currency = readMessage.ReadAttributeString(GalteDexEnums.Values.Currency);
                m_exponent = readMessage.ReadAttributeInt(GalteDexEnums.Values.Exponent);
                // Reads the rate and markup pairs from the same element, in the order Insert wrote
                // them.
                m_rate = readMessage.ReadAttributeInt(GalteDexEnums.Values.Rate);
                m_rateExponent = readMessage.ReadAttributeInt(GalteDexEnums.Values.RateExponent);
                m_markup = readMessage.ReadAttributeInt(GalteDexEnums.Values.Markup);
                m_markupExponent = readMessage.ReadAttributeInt(GalteDexEnums.Values.MarkupExponent);
                readMessage.ReadContainerUp();
                return true;
            }
            return false;
        }
    }

    //////////////////////////////////////////////////////////////////////
    // GalteDexTerminalStatus
    //
    /// <summary>
    /// terminal status answer.
    /// </summary>
    public class GalteDexTerminalStatus : GalteDexCValue
    {
        #region members
        /// <summary>
        /// Set whenever a setter or Read changes a status field; nothing in this class clears it
        /// except the public setter and Copy, so the caller resets it after handling a change.
        /// </summary>
        private bool m_hasStatusChanged;

        internal GalteDexEnums.ConnectionStatus m_ConnectionStatus;
        internal GalteDexEnums.ManagementStatus m_ManagementStatus;
        internal GalteDexEnums.CardReaderStatus m_CardReaderStatus;
        internal GalteDexEnums.TransactionStatus m_TransactionStatus;
        internal int m_ReceiptInformation;
        internal GalteDexCardData m_CardData;
        internal GalteDexDisplayContent m_DisplayContent;
        /// <summary>
        /// Starts Awake; only the transitional states EnteringSleep and WakingUp are ever sent or
        /// reacted to, and both settle into Sleeping or Awake.
        /// </summary>
        internal GalteDexEnums.SleepModeStatus m_SleepModeStatus = GalteDexEnums.SleepModeStatus.Awake;
        #endregion members

        #region properties

        /// <summary>
        /// Callers use the setter to clear the flag once they have acted on a change.
        /// </summary>
        public bool hasStatusChanged
        {
            get { return m_hasStatusChanged; }
            set { m_hasStatusChanged = value; }
        }

        public GalteDexEnums.ConnectionStatus ConnectionStatus
        {
            get { return m_ConnectionStatus; }
            set
            {
                // Raises the change flag only on a real change; assigning the current value leaves
                // it untouched.
                if (m_ConnectionStatus != value)
                {
                    m_hasStatusChanged = true;
                    m_ConnectionStatus = value;
                }
            }
        }
        public GalteDexEnums.ManagementStatus ManagementStatus
        {
            get { return m_ManagementStatus; }
        }
        public GalteDexEnums.CardReaderStatus CardReaderStatus
        {
            get { return m_CardReaderStatus; }
        }
        public GalteDexEnums.TransactionStatus TransactionStatus
        {
            get { return m_TransactionStatus; }
        }
        public GalteDexEnums.SleepModeStatus SleepModeStatus
        {
            get { return m_SleepModeStatus; }
        }
        public bool ReceiptInformation
        {
            get
            {
                // Only a positive count reads as true; zero and negative values give false.
                if (m_ReceiptInformation <= 0)
                { return false;}
                return true;
            }
        }
        public GalteDexCardData CardData
        {
            get { return m_CardData; }
        }
        public GalteDexDisplayContent DisplayContent
        {
            get { return m_DisplayContent; }
        }
        #endregion properties

        /// <summary>
        /// returns a copy of this terminal status.
        /// </summary>
        public GalteDexTerminalStatus Copy()
        {
            // Field-by-field copy; the change flag is copied too, and card data and display
            // content are copied through their own Copy methods rather than shared.
            GalteDexTerminalStatus status = new GalteDexTerminalStatus();
            status.m_hasStatusChanged = m_hasStatusChanged;
            status.m_ConnectionStatus = m_ConnectionStatus;
            status.m_ManagementStatus = m_ManagementStatus;
            status.m_CardReaderStatus = m_CardReaderStatus;
            status.m_TransactionStatus = m_TransactionStatus;
            status.m_ReceiptInformation = m_ReceiptInformation;
            status.m_SleepModeStatus = m_SleepModeStatus;
            if (m_CardData != null)
            {
                status.m_CardData = m_CardData.Copy();
            }
            status.m_DisplayContent = m_DisplayContent.Copy();
            return status;
        }

        /// <summary>
        /// Fields start at their enum defaults, so each status that Read finds different from those
        /// defaults raises the change flag.
        /// </summary>
        internal GalteDexTerminalStatus(GalteDexEnums.Values valueTag, GalteDexMessage readMessage)
        {
            m_valueTag = valueTag;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Uses CardReaderStatus as the stored tag; Read itself does not open a container for the
        /// tag, so the tag only affects what is remembered.
        /// </summary>
        internal GalteDexTerminalStatus(GalteDexMessage readMessage)
        {
            m_valueTag = GalteDexEnums.Values.CardReaderStatus;
            Read(m_valueTag, readMessage);
        }

        /// <summary>
        /// Starts in the disconnected state, with the change flag cleared after the setup.
        /// </summary>
        internal GalteDexTerminalStatus()
        {
            m_valueTag = GalteDexEnums.Values.CardReaderStatus;
            m_hasStatusChanged = false;
            setDisconnected();
        }

        internal void setDisconnected()
        {
            m_ConnectionStatus = GalteDexEnums.ConnectionStatus.Disconnected;
            m_ManagementStatus = GalteDexEnums.ManagementStatus.Closed;
            m_CardReaderStatus = GalteDexEnums.CardReaderStatus.CardReaderClosed;
            m_TransactionStatus = GalteDexEnums.TransactionStatus.Idle;
            m_DisplayContent = new GalteDexDisplayContent();
            // The first display line shows "Disconnected" so that a status sent before any
            // connection still has visible text.
            m_DisplayContent.m_displayLine[0] = "Disconnected";
            m_CardData = null;
        }

        internal override void Insert(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            // Display content is written first as its own tagged element; the status enums follow
            // at the current message level, with no container of their own.
            if (m_DisplayContent != null)
            {
                m_DisplayContent.Insert(GalteDexEnums.Values.DisplayContent, galtedexMessage);
            }
            galtedexMessage.InsertEnum(GalteDexEnums.Values.ConnectionStatus, (int)m_ConnectionStatus);
            galtedexMessage.InsertEnum(GalteDexEnums.Values.ManagementStatus, (int)m_ManagementStatus);
            galtedexMessage.InsertEnum(GalteDexEnums.Values.CardReaderStatus, (int)m_CardReaderStatus);
            // The translation below works on a local copy, so m_TransactionStatus itself is never
            // rewritten by Insert.
            int transactinStat = (int)m_TransactionStatus;
            if (EFTFeatures != null)
            {
                // Below protocol level 2, ApplicationSelected is sent as ApplicationSelection and
                // WaitForCard as Idle.
                if (EFTFeatures.ProtocolLevel < 2)
                {
                    if (transactinStat == (int)GalteDexEnums.TransactionStatus.ApplicationSelected)
                    {
                       transactinStat = (int)GalteDexEnums.TransactionStatus.ApplicationSelection;
                    }
                    if (transactinStat == (int)GalteDexEnums.TransactionStatus.WaitForCard)
                    {
                        transactinStat = (int)GalteDexEnums.TransactionStatus.Idle;
                    }
                }
                else
                {
                    // At level 2 or above, the older ApplicationSelection value is sent as
                    // ApplicationSelected.
                    if (transactinStat == (int)GalteDexEnums.TransactionStatus.ApplicationSelection)
                    {
                        transactinStat = (int)GalteDexEnums.TransactionStatus.ApplicationSelected;
                    }
                }
            }
            else
            {
                // With no features set, the level-2-or-higher mapping is used.
                if (transactinStat == (int)GalteDexEnums.TransactionStatus.ApplicationSelection)
                {
                    transactinStat = (int)GalteDexEnums.TransactionStatus.ApplicationSelected;
                }
            }
            galtedexMessage.InsertEnum(GalteDexEnums.Values.TransactionStatus, transactinStat);
            // A transitional sleep state is sent once and then settled, so the next Insert writes
            // no sleep field at all; Sleeping and Awake themselves are never written.
            if (m_SleepModeStatus == GalteDexEnums.SleepModeStatus.EnteringSleep)
            {
                galtedexMessage.InsertEnum(GalteDexEnums.Values.SleepModeStatus, (int)m_SleepModeStatus);
                m_SleepModeStatus = GalteDexEnums.SleepModeStatus.Sleeping;
            }
            else
            {
                // Same one-shot handling for waking: WakingUp is sent, then the state becomes
                // Awake.
                if (m_SleepModeStatus == GalteDexEnums.SleepModeStatus.WakingUp)
                {
                    galtedexMessage.InsertEnum(GalteDexEnums.Values.SleepModeStatus, (int)m_SleepModeStatus);
                    m_SleepModeStatus = GalteDexEnums.SleepModeStatus.Awake;
                }
            }
            // The receipt field is written only when it is non-zero.
            if (!(m_ReceiptInformation==0))
            {
                galtedexMessage.InsertInt(GalteDexEnums.Values.ReceiptInformation, m_ReceiptInformation);
            }
            // Card data is written only when present, as a nested element under the CardData tag.
            if (m_CardData != null)
            {
                m_CardData.Insert(GalteDexEnums.Values.CardData, galtedexMessage);
            }
        }

        internal override bool Read(GalteDexEnums.Values valueTag, GalteDexMessage galtedexMessage)
        {
            m_valueTag = valueTag;
            int valInt;
            // Each of the next enum reads sets the field and raises the change flag only when the
            // value differs from the stored one.
            valInt = galtedexMessage.ReadEnum(GalteDexEnums.Values.ConnectionStatus);
            if (valInt != (int)m_ConnectionStatus)
            {
                m_hasStatusChanged = true;
                m_ConnectionStatus = (GalteDexEnums.ConnectionStatus)valInt;
            }
            valInt = galtedexMessage.ReadEnum(GalteDexEnums.Values.ManagementStatus);
            if (valInt != (int)m_ManagementStatus)
            {
                m_hasStatusChanged = true;
                m_ManagementStatus = (GalteDexEnums.ManagementStatus)valInt;
            }
            valInt = galtedexMessage.ReadEnum(GalteDexEnums.Values.CardReaderStatus);
            if (valInt != (int)m_CardReaderStatus)
            {
                m_hasStatusChanged = true;
                m_CardReaderStatus = (GalteDexEnums.CardReaderStatus)valInt;
            }
            valInt = galtedexMessage.ReadEnum(GalteDexEnums.Values.TransactionStatus);
            // ApplicationSelection is folded into ApplicationSelected before the comparison, so
            // the two values never count as a change between each other.
            if (valInt == (int)GalteDexEnums.TransactionStatus.ApplicationSelection)
            {
                valInt = (int)GalteDexEnums.TransactionStatus.ApplicationSelected;
            }
            if (valInt != (int)m_TransactionStatus)
            {
                m_hasStatusChanged = true;
                m_TransactionStatus = (GalteDexEnums.TransactionStatus)valInt;
            }
            // Only the transitional values change the stored state, and they jump straight to the
            // settled state: EnteringSleep gives Sleeping, WakingUp gives Awake; any other value
            // leaves it as is.
            valInt = galtedexMessage.ReadEnum(GalteDexEnums.Values.SleepModeStatus);
            if (valInt == (int)GalteDexEnums.SleepModeStatus.EnteringSleep)
            {
               m_hasStatusChanged = true;
               m_SleepModeStatus = GalteDexEnums.SleepModeStatus.Sleeping;
            }
            else
            {
                if (valInt == (int)GalteDexEnums.SleepModeStatus.WakingUp)
                {
                    m_hasStatusChanged = true;
                    m_SleepModeStatus = GalteDexEnums.SleepModeStatus.Awake;
                }
            }
            // Read without a presence check, unlike card data, and it does not touch the change
            // flag.
            m_ReceiptInformation = galtedexMessage.ReadInt(GalteDexEnums.Values.ReceiptInformation);
            // Becomes null when the message has no card data, which also drops any card data held
            // before.
            m_CardData = GalteDexCardData.CreateIfPresent(GalteDexEnums.Values.CardData, galtedexMessage);
            // Always replaced by a new object built from the message, whether or not the message
            // has display content.
            m_DisplayContent = new GalteDexDisplayContent(GalteDexEnums.Values.DisplayContent, galtedexMessage);
            // Returns true in every case, so callers cannot tell from the result whether any field
            // was present.
            return true;
        }

        public override string ToString()
        {
            string retString =
                "[hasStatusChanged=" +
                m_hasStatusChanged +
                " ConnectionStatus=" +
                m_ConnectionStatus +
                " ManagementStatus=" +
                m_ManagementStatus +
                " CardReaderStatus=" +
                m_CardReaderStatus +
                " TransactionStatus=" +
                m_TransactionStatus;
            // Card data and display content are appended only when non-null; sleep state and
            // receipt information are not included in the text.
            if (m_CardData != null)
            {
                retString += " CardData=" + m_CardData;
            }
            if (m_DisplayContent != null)
            {
                retString += " DisplayContent=" + m_DisplayContent;
            }
            retString+="]";
            // The class name is prefixed to the bracketed field list.
            return "GalteDexTerminalStatus" + retString;
        }
    }
}
// @endcond
