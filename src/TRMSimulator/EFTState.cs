/*
 * Keeps the simulated terminal's runtime state in one static class: connection, device and
 * card-reader states, the card currently loaded, transaction numbers and GUI window positions.
 * Three states are properties whose setters refresh the StatusDisplay. The reader setter also
 * sends a matching reader or card event through Globals.mh when it is set. A card enters through
 * LoadCard or LoadManCard, which set the reader state and the card's language and currency
 * together. Transaction reference, sequence and auth code strings are computed from RefNumBase and
 * AuthCode each time they are read.
 */
using System;
using System.Collections.Generic;

namespace TRMSimulator
{
    public static class EFTState
    {
        public enum ConnType
        {
            error = 0,
            idle = 1,
            broadcast = 2,
            connecting = 3,
            connected = 4,
            portopen = 5
        }
        public enum DeviceStateType
        {
            closed = 0,
            open = 1,
            transaction = 2,
            busy = 3,
            unbusy = 4,
            error = 5
        }
        public enum DeviceStateType2
        {
            closed = 0,
            open = 1,
            config = 2,
            init = 3,
            transaction = 4,
            datatrans = 5,
            datasub = 6,
            stop = 7,
            error = 8
        }
        public enum ReaderStateType
        {
            closed = 0,
            empty = 1,
            loaded = 2,
            ejected = 3,
            swiped = 4,
            notremoved = 5
        }

        public enum CardProcessingInfo
        {
            WaitingCard = 0,
            ReadingCard = 1,
            ApplicationSelected = 2,
            PINEntry = 3,
            ProcessingPayment = 4,
            WaitProceed = 5,
            Empty = 6,
            WaitCommit = 7
        }

        public static int selectedCardId = 0;
        public static string previousLanguage = "de";

        static string _actualLanguage = "de";
        /// <summary>
        /// Each assignment first moves the current value into previousLanguage. Assigning the same
        /// language twice therefore makes previousLanguage equal the current one.
        /// </summary>
        public static string actualLanguage
        {
            set
            {
                previousLanguage = _actualLanguage;
                _actualLanguage = value;
            }
            get
            {
                return _actualLanguage;
            }
        }

        public static string Displayline = "";
        public static string cardLanguage = "de";
        public static string cardCurrency = "CHF";
        public static bool bPINrerquired = false;
        public static bool bAuthOnline = false;
        public static bool bConnectionECR = true;
        public static bool bConnectionPMS = true;
        
        public static bool bCommitRequired = true;
        public static int commitTimeout = 60;
        public static Cards.Card loadedCard;
        /// <summary>
        /// The reader state is private and changed only through ReaderState, so every change goes
        /// through the display update and event logic there.
        /// </summary>
        static ReaderStateType readerState = ReaderStateType.empty;
        public static ReaderStateType LastReaderState;

        static DeviceStateType deviceState = DeviceStateType.closed;
        public static DeviceStateType2 deviceState2 = DeviceStateType2.closed;
        /// <summary>
        /// Holds the state to return to when DeviceState is set to unbusy. It is written only when
        /// busy is set.
        /// </summary>
        static DeviceStateType deviceStateSaved = DeviceStateType.closed;
        static ConnType connectionState;

        public static CardProcessingInfo cardProcessingInfo = CardProcessingInfo.Empty;

        public static Cards.Card LastLoadedCard;

        public static int ConnState = -1;

        public static int ecrSeq = 12;
        public static int AuthAmount = 0;
        public static int CommitAmount = 0;
        public static bool PartialCommit = false;
        public static int BookingPeriod = 6;
        public static int RefNumBase = 208;
        public static String RefNumber = "";
        public static int AuthCode = 8856;
        public static int TrxAmountOrig = 0;
        public static int TrxSeqNumOriginalTrx = 0;
        public static EFT_XACT_TYPE FunctionCodeOrig = EFT_XACT_TYPE.EFT_X_INVALID;
        public static int PARCPMethod = 11;
        public static int PARamount = 0;
        public static bool PARIsInPATTransaction = false;

        // GUI stuff
        public static bool MainFormStarting = true;
        public static bool MainFormClosing = false;
        public static int MainFormTop = -1;
        public static int MainFormLeft = -1;

        public static int LogFormMode = 0;
        public static int LogFormTop = -1;
        public static int LogFormLeft = -1;

        public static int StatusFormMode = 0;
        public static int StatusFormTop = -1;
        public static int StatusFormLeft = -1;

        // Printer Stuff
        public static List<string> Receipt  = new List<string>();
        public static int actualReceiptLine = 0;
        public static int printerStatus = 0;
        /// <summary>
        /// Loads a card into the reader. Setting ReaderState to loaded sends E_CARD_INSERTED if the
        /// state changed and a message handler exists. The card's own language and currency are
        /// taken from the arguments.
        /// </summary>
        public static void LoadCard(Cards.Card loadingCard, bool bPIN, string aLanguage, string aCurrency)
        {
            loadedCard = loadingCard;
            LastLoadedCard = loadingCard;
            ReaderState = ReaderStateType.loaded;
            bPINrerquired = bPIN;
            cardLanguage = aLanguage;
            cardCurrency = aCurrency;
        }
        
        /// <summary>
        /// Unlike LoadCard, this leaves LastLoadedCard unchanged and does not require a PIN. It
        /// sets the reader to closed and takes the terminal language and the first configured
        /// currency instead of the card's own.
        /// </summary>
        public static void LoadManCard(Cards.Card loadingCard)
        {
            loadedCard = loadingCard;
            ReaderState = ReaderStateType.closed;
            bPINrerquired = false;
            cardLanguage = EFTSettings.trmLanguage;
            cardCurrency = EFTConfig.currency1;
        }
        
        public static string getReaderStateText()
        {
            switch (readerState)
            {
                case ReaderStateType.closed:
                    return "closed";
                case ReaderStateType.empty:
                    return "empty";
                case ReaderStateType.loaded:
                    return "loaded";
                case ReaderStateType.ejected:
                    return "ejected";
                case ReaderStateType.notremoved:
                    return "not removed";
            }
            return "error";
        }
        
        /// <summary>
        /// Does nothing when the new state equals the current one, so events are never sent twice
        /// for the same state. Otherwise it records the previous state in LastReaderState, stores
        /// the new one and refreshes the display.
        /// </summary>
        public static ReaderStateType ReaderState
        {
            set
            {
                if (readerState != value)
                {
                    // Since readerState differs from the new value here, LastReaderState always
                    // ends up holding the state just left.
                    if (readerState != LastReaderState)
                    {
                        LastReaderState = readerState;
                    }
                    readerState = value;
                    StatusDisplay.SetReaderStateDisplay();
                    // Events are sent only when the message handler exists. Before that, state
                    // changes update the display alone.
                    if (Globals.mh != null)
                    {
                        // The swiped state has no case, so switching to it sends no event.
                        switch (readerState)
                        {
                            case ReaderStateType.closed:
                                Globals.mh.MsgSend(MessageType.E_READER_CLOSED, Globals.eftdrv);
                                break;
                            case ReaderStateType.empty:
                                // Going to empty is reported as the reader opening when it was
                                // closed before, and as card removal from any other state. For
                                // example, loaded to empty gives E_CARD_REMOVED.
                                if (LastReaderState == ReaderStateType.closed)
                                {
                                    Globals.mh.MsgSend(MessageType.E_READER_OPENED, Globals.eftdrv);
                                }
                                else
                                {
                                    Globals.mh.MsgSend(MessageType.E_CARD_REMOVED, Globals.eftdrv);
                                }
                                break;
                            case ReaderStateType.loaded:
                                Globals.mh.MsgSend(MessageType.E_CARD_INSERTED, Globals.eftdrv);
                                break;
                            case ReaderStateType.ejected:
                                Globals.mh.MsgSend(MessageType.E_CARD_EJECTED, Globals.eftdrv);
                                break;
                            case ReaderStateType.notremoved:
                                Globals.mh.MsgSend(MessageType.E_CARD_NOT_REMOVED, Globals.eftdrv);
                                break;
                        }
                    }
                }
            }
            get
            {
                return readerState;
            }
        }

        public static string getDeviceStateText()
        {
            switch (deviceState)
            {
                case DeviceStateType.closed:
                    return "closed";
                case DeviceStateType.open:
                    return "open";
                case DeviceStateType.transaction:
                    return "transaction";
                case DeviceStateType.busy:
                    return "busy";
            }
            return "error";
        }

        /// <summary>
        /// Setting busy saves the current state first, and setting unbusy restores it instead of
        /// storing unbusy. For example, open, then busy, then unbusy leaves open. Setting busy
        /// while already busy saves busy itself, so a single unbusy then leaves the state busy.
        /// </summary>
        public static DeviceStateType DeviceState
        {
            set
            {
                if (value == DeviceStateType.busy)
                {
                    deviceStateSaved = deviceState;
                }
                if (value == DeviceStateType.unbusy)
                {
                    deviceState = deviceStateSaved;
                }
                else
                {
                    deviceState = value;
                }
                StatusDisplay.SetDeviceStateDisplay();
            }
            get
            {
                return deviceState;
            }

        }


        public static string getConnectionStateText()
        {
            switch (connectionState)
            {
                case ConnType.idle:
                    return "idle";
                case ConnType.broadcast:
                    return "wait broadcast";
                case ConnType.connecting:
                    return "connecting";
                case ConnType.connected:
                    return "connected";
                case ConnType.portopen:
                    return "port open";
                case ConnType.error:
                    return "error";
            }
            return "";
        }

        /// <summary>
        /// Every assignment refreshes the connection display, even when the value is unchanged.
        /// </summary>
        public static ConnType ConnectionState
        {
            set
            {
                connectionState = value;
                StatusDisplay.SetConnDisplay();
            }
            get
            {
                return connectionState;
            }
        }

        /// <summary>
        /// Counts the active brands kept by Cards, not any list held in this class.
        /// </summary>
        public static int CardElements
        {
            get
            {
                return Cards.activeBrands.Count;
            }
        }

        public static string TrxRefNum
        {
            get
            {
                // With the default RefNumBase of 208 this gives 725492, and the property returns
                // "45768725492". D6 pads shorter numbers with zeros but does not cut longer ones.
                int iTrxRefNum = RefNumBase + 725284;
                return "45768" + iTrxRefNum.ToString("D6");
            }
        }

        public static int TrxSeqNum
        {
            get
            {
                // With the default RefNumBase of 208 this yields 21000208.
                return RefNumBase + 21000000;
            }
        }

        public static string AuthCodeS6
        {
            get
            {
                // Pads the auth code to six digits, so the default 8856 becomes "008856".
                return AuthCode.ToString("D6");
            }
        }
    }
}
