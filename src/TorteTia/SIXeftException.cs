/*
 * Carries a numeric EFT error code, plus optional native-error, PP-info and application objects,
 * as a .NET exception. It also holds a static table that maps plain integer codes to the
 * ExceptionCodes enum in both directions. Message texts come from ErrorText(int, int), which picks
 * one of thirteen languages for each code and returns strings in which some characters are written
 * as "&#ddd;" numeric references. ConvText turns those references into real characters before the
 * text reaches callers through Message or ErrorText(string). If no message was stored, Message
 * falls back to the English text for the stored code.
 */
using System;

namespace TorteTia
{
    /// <summary>
    /// A SIXeftException is thrown by any of the GalteDex methods or event handlers
    /// when something unexpected happens. Be sure to catch any exception
    /// that may be thrown by GalteDex calls. It is STRONGLY RECOMMENDED that you use
    /// error protection on all EFT transaction methods you call.
    /// The exception information is stored in the ExceptionCode property, which is an
    /// Integer value. Please refer to the SIX documentation for error code descriptions.
    /// </summary>
    public class SIXeftException : Exception
    {
        #region structures

        /// All Error Code are defined in this enumeration. The values can be checked in Visual Basic with the
        /// Select/Case statement or in C with a switch/case statement.
        /// /// All have been coded using GalteDex V2 Error codes ///
        public enum ExceptionCodes
        {
            /// <summary>
            /// successfull
            /// </summary>
            EFT_E_SUCCESS = 0,

            /// <summary>
            /// Data link timeout, e.g. Protocol timeout, network timeout
            /// </summary>
            EFT_E_DATA_LINK_TIMEOUT = 101,

            /// <summary>
            /// Data link rejected by acceptor process, e.g. Waiting for protocol reject due to a transaction on another card reader attached to the same AKZ drive
            /// </summary>
            EFT_E_DATA_LINK_REJECT = 102,

            /// <summary>
            /// Data link broken, e.g. Unexpected socket closing
            /// </summary>
            EFT_E_SOCKET_LINK_ERROR = 103,

            /// <summary>
            /// No driver available, e.g. No Conex, Connecto, Conex PT plugged in
            /// </summary>
            EFT_E_NO_DRIVER_AVAILABLE = 201,

            /// <summary>
            /// Driver used by other ECR, e.g. already in use
            /// </summary>
            EFT_E_DRIVER_USED = 202,

            /// <summary>
            /// The session is busy with another operation
            /// </summary>
            EFT_E_SESSION_BUSY = 301,

            /// <summary>
            /// Session not connected, e.g. OpenConnection was not called previously.
            /// </summary>
            EFT_E_SESSION_NOT_CONNECTED = 302,

            /// <summary>
            /// Invalid request, e.g. the selected session id is not valid
            /// </summary>
            EFT_E_INVALID_REQUEST = 303,

            /// <summary>
            /// Missing amount parameter, e.g. No amount passed in as parameter
            /// </summary>
            EFT_E_MISSING_AMOUNT = 304,

            /// <summary>
            /// Invalid arguments, e.g. Invalid character passed in in string parameter
            /// </summary>
            EFT_E_INVALID_ARGUMENTS = 305,

            /// <summary>
            /// Message ignored, e.g. Reply or Response received although there was no pending operation.
            /// </summary>
            EFT_E_MESSAGE_IGNORED = 306,

            /// <summary>
            /// Invalid driver state
            /// </summary>
            EFT_E_INVALID_STATE = 307,

            /// <summary>
            /// Unsupported device command
            /// </summary>
            EFT_E_UNSUPPORTED_DEVICE_COMMAND = 308,

            /// <summary>
            /// Driver reports uncategorized error, e.g. Driver reports error code 100
            /// </summary>
            EFT_E_GENERIC_DRIVER_ERROR = 400,

            /// <summary>
            /// Timeout on the application level, e.g. The driver exceeded the maximum processing
            /// time of the EFT application. In this case contact the acquirer.
            /// </summary>
            EFT_E_APPLICATION_TIMEOUT = 401,

            /// <summary>
            /// Invalid Record Size
            /// </summary>
            EFT_E_RECORD_SIZE = 402,

            /// <summary>
            /// Invalid record
            /// </summary>
            EFT_E_INVALID_RECORD = 403,

            /// <summary>
            /// The requested operation was not interrupted
            /// </summary>
            EFT_E_NOT_ABORTED = 404,

            /// <summary>
            /// The current operation was interrupted successfully
            /// </summary>
            EFT_E_ABORTED = 405,

            /// <summary>
            /// Invalid format, e.g. header or parameter record
            /// </summary>
            EFT_E_INVALID_FORMAT = 406,

            /// <summary>
            /// ECR host currency not supported
            /// </summary>
            EFT_E_UNSUPPORTED_CURRENCY = 407,

            /// <summary>
            /// Driver busy with other operation, e.g. triggerRequest called by two threads at the same time
            /// </summary>
            EFT_E_DRIVER_BUSY = 408,

            /// <summary>
            /// Access to journal failed
            /// </summary>
            EFT_E_JOURNAL_ACCESS = 409,

            /// <summary>
            /// Close shift, e.g. daily closing not yet performed, need to close current
            /// shift prior to next transaction.
            /// </summary>
            EFT_E_CLOSE_SHIFT = 410,

            /// <summary>
            /// Timeout waiting for reply from ECR, e.g. ECR application needs to response within
            /// given timeframe (see Protocol level timeout)
            /// </summary>
            EFT_E_ECR_TIMEOUT = 411,

            /// <summary>
            /// General error from driver, e.g. xa controller internal error etc.
            /// </summary>
            EFT_E_UNKNOWN_ERROR = 420,

            /// <summary>
            /// Client/ECR not ready, e.g. Waiting for transaction on host computer during login or
            /// logout or ALIPAY is not available
            /// </summary>
            EFT_E_CLIENT_NOT_READY = 501,

            /// <summary>
            /// Card removed by user, e.g. During transaction process current card was removed from
            /// the EFT application terminal.
            /// </summary>
            EFT_E_CARD_REMOVED = 503,

            /// <summary>
            /// Shift closed or required, e.g. Data were sent on a currently closed shift.
            /// </summary>
            EFT_E_SHIFT_CLOSED = 504,

            /// <summary>
            /// Card not removed
            /// </summary>
            EFT_E_CARD_NOT_REMOVED = 505,

            /// <summary>
            /// Try later, e.g. on migration (terminal is currently closing and therefore
            /// cannot accept any transaction at the moment)
            /// </summary>
            EFT_E_TRY_LATER = 506,

            /// <summary>
            /// Amount zero ...
            /// </summary>
            EFT_E_AMOUNT_ZERO = 507,

            /// <summary>
            /// Not allowed ...
            /// </summary>
            EFT_E_NOT_ALLOWED = 508,

            /// <summary>
            /// Wrong cashier, e.g. Invalid cashier number
            /// </summary>
            EFT_E_WRONG_CASHIER = 509,

            /// <summary>
            /// Wrong ECRID, e.g. Invalid ABB ID check the abbid.ini file
            /// </summary>
            EFT_E_WRONG_ECRID = 510,

            /// <summary>
            /// Wrong print mode
            /// </summary>
            EFT_E_WRONG_PRINTMODE = 511,

            /// <summary>
            /// Wrong Terminal ID, e.g. Invalid Terminal ID check the abbterm.ini file
            /// </summary>
            EFT_E_WRONG_TERMINAL = 512,

            /// <summary>
            /// Run daily closing
            /// </summary>
            EFT_E_NEED_BALANCE = 513,

            /// <summary>
            /// General request failure, e.g. request of an unknown service
            /// </summary>
            EFT_E_REQUEST_FAILED = 514,

            /// <summary>
            /// Unsupported Function , e.g. Attempt to perform unsupported transaction on non-UEPS card.
            /// Attempt to perform a transaction that is not mapped in the abbterm.ini.
            /// </summary>
            EFT_E_UNSUPPORTED_FUNCTION = 515,

            /// <summary>
            /// Please forward the transaction data to the authorization center
            /// </summary>
            EFT_E_AUTH_FILL_IN_VOUCHER_ = 516,

            /// <summary>
            /// Device control command invalid or corrupt, e.g. Not permitted operation performed on the terminal
            /// </summary>
            EFT_E_DEVICE_COMMAND_FAILED = 517,

            /// <summary>
            /// Smart Card command Timeout
            /// </summary>
            EFT_E_ICC_TIMEOUT = 518,

            /// <summary>
            /// Smart Card no card in reader
            /// </summary>
            EFT_E_ICC_CARD_IS_REMOVED = 519,

            /// <summary>
            /// Invalid format in reply tag, e.g. /ABBReferenceRecord version lower than required (99)
            /// </summary>
            EFT_E_INVALID_FORMAT_TRM_REPLY = 520,

            /// <summary>
            /// Terminal busy
            /// </summary>
            EFT_E_TRM_BUSY = 521,

            /// <summary>
            /// Authorization failed due to an unspecified problem, e.g. no host response
            /// </summary>
            EFT_E_AUTH_FAILED = 600,

            /// <summary>
            /// Authorization denied, e.g. used by Streamline to indicate a decline
            /// </summary>
            EFT_E_AUTH_DENIED = 601,

            /// <summary>
            /// Limit exceeded, e.g. wrong pin etc.
            /// </summary>
            EFT_E_AUTH_LIMIT_EXCEEDED = 602,

            /// <summary>
            /// Double Operation
            /// </summary>
            EFT_E_AUTH_DOUBLE_OPERATION = 603,

            /// <summary>
            /// Card holder abort, e.g. cancel operation
            /// </summary>
            EFT_E_AUTH_CARDHOLDER_ABORT = 604,

            /// <summary>
            /// Timeout on card level, e.g. used by Streamline to indicate a card timeout
            /// </summary>
            EFT_E_AUTH_CARDHOLDER_TIMEOUT = 605,

            /// <summary>
            /// Invalid reference number for reversal, e.g. CARDTECH ONLY
            /// </summary>
            EFT_E_AUTH_REVERSAL_INVALID = 606,

            /// <summary>
            /// Shift/cycle closed in interception situation, e.g. cycle closed while performing a transaction
            /// with failing host authorization.
            /// </summary>
            EFT_E_AUTH_SHIFT_CLOSED = 607,

            /// <summary>
            /// Unknown Transaction, e.g. Transaction not supported by provider
            /// </summary>
            EFT_E_AUTH_UNKNOWN_TRANSACTION = 610,

            /// <summary>
            /// Pay with cash or other card, e.g. Card not accepted, try another card
            /// </summary>
            EFT_E_AUTH_CASH_OR_OTHER_CARD = 611,

            /// <summary>
            /// Cash withdrawal not possible
            /// </summary>
            EFT_E_AUTH_CASH_PICKUP_REFUSED = 612,

            /// <summary>
            /// Cash withdrawal limit exceeded
            /// </summary>
            EFT_E_AUTH_CASH_LIMIT_EXCEEDED = 613,

            /// <summary>
            /// Please forward the transaction data to the authorization center, e.g. the terminal is down
            /// but the transaction can be completed using a voice authorization by calling specified number.
            /// </summary>
            EFT_E_AUTH_FILL_IN_VOUCHER = 614,

            /// <summary>
            /// Confiscate card, e.g. Return the card to the card holder withou performing a transaction
            /// </summary>
            EFT_E_AUTH_CARD_PICKUP = 615,

            /// <summary>
            /// Please wait, e.g. Authorization taking too long, need card holder confirmation
            /// </summary>
            EFT_E_AUTH_WAIT = 616,

            /// <summary>
            /// Contact acquirer, e.g. You can ask the card holder to contact the acquirer to find the problem
            /// </summary>
            EFT_E_AUTH_CONTACT_BANK = 617,

            /// <summary>
            /// Invalid track data, e.g. bad magstripe read, clean card
            /// </summary>
            EFT_E_INVALID_TRACK_DATA = 618,

            /// <summary>
            /// Wrong PIN provided, e.g. You can ask the cardholder to provide the correct PIN
            /// </summary>
            EFT_E_PIN_INCORRECT = 619,

            /// <summary>
            /// Denied, card declined, e.g. You can ask for other goods
            /// </summary>
            EFT_E_AUTH_DENIED_MSC = 620,

            /// <summary>
            /// Card Expired
            /// </summary>
            EFT_E_AUTH_CARD_EXPIRED = 621,

            /// <summary>
            /// Field width does not fit the application setting, e.g. Number of trailing zeros in CreditNumberFormat
            /// </summary>
            EFT_E_FIELD_OUT_OF_BUFFER = 701,

            /// <summary>
            /// Invalid format, e.g. invalid characters in one or more GalteDex record fields
            /// </summary>
            EFT_E_FORMAT_ERROR = 702,

            /// <summary>
            /// Session busy, e.g. another operation was performed simultaneously on the same session.
            /// </summary>
            EFT_E_CLIENT_SESSION_BUSY = 801,

            /// <summary>
            /// An exception in the application controller
            /// </summary>
            EFT_E_EXCEPTION = 802,

            /// <summary>
            /// Timeout in client session, e.g. The maximum time for the GalteDex to perform the requested
            /// task has elapsed. In this case contact the acquirer.
            /// </summary>
            EFT_E_TIMEOUT = 803,

            /// <summary>
            /// No transaction is currently prepared
            /// </summary>
            EFT_E_NOT_PREPARED = 804,

            /// <summary>
            /// No connection to driver process, e.g. An error occured while connecting to the terminal
            /// driver. This error does not occurr when using the Conex/Connecto/Conex PT terminal driver.
            /// </summary>
            EFT_E_SOCKET_ERROR = 805,

            /// <summary>
            /// No operation pending
            /// </summary>
            EFT_E_NO_OPERATION_PENDING = 806,

            /// <summary>
            /// Invalid request in current state
            /// </summary>
            EFT_E_STATE_UNEXPECTED = 807,

            /// <summary>
            /// No more sinks available
            /// </summary>
            EFT_E_OUT_OF_SINKS = 809,

            /// <summary>
            /// (Sink) Bad Object References
            /// </summary>
            EFT_E_INVALID_SINK = 810,

            /// <summary>
            /// Receipt Data unavailable
            /// </summary>
            EFT_E_RECEIPT_UNAVAILABLE = 811,

            /// <summary>
            /// Invalid AttributeID/FieldID/RecordID
            /// </summary>
            EFT_E_INVALID_ATTRIBUTE_REF = 812,

            /// <summary>
            /// No application information available, e.g. Received a ProviderInfo record, but the current
            /// application does not support provider information
            /// </summary>
            EFT_E_NO_APPLICATION = 813,

            /// <summary>
            /// Client connection closed
            /// </summary>
            EFT_E_CLIENT_SOCKET_CLOSED = 814,

            /// <summary>
            /// Can't connect client socket to driver process, e.g. Not enough socket handles available
            /// </summary>
            EFT_E_CLIENT_NO_CONNECT = 815,

            /// <summary>
            /// Device info not available
            /// </summary>
            EFT_E_NO_DEVICE = 816,

            /// <summary>
            /// Buffer owerflow
            /// </summary>
            EFT_E_BUFFER_OVERFLOW = 817,

            /// <summary>
            /// Feature not supported by this application, e.g. Use of a feature that is not supported
            /// by this application.
            /// </summary>
            EFT_E_NOT_IMPLEMENTED = 818,

            /// <summary>
            /// names used by the GalteDex driver for the codes above
            /// </summary>
            errNotImplemented = EFT_E_NOT_IMPLEMENTED,
            /// <summary>
            /// Each alias from here down has the same numeric value as a code above, so it reaches
            /// the same ErrorText case and the same table rows as that code. This one equals
            /// EFT_E_INVALID_STATE, which has no table row, so getGalteDex2CodeFromException
            /// returns the default 300 for it. When two enum names share a value, .NET
            /// Enum.ToString returns one of them, and which one is not guaranteed. Logs may
            /// therefore show either name.
            /// </summary>
            errConverterTerminalStateError = EFT_E_INVALID_STATE,
            /// <summary>
            /// errAlreadyLoggedIn has the same value as EFT_E_DRIVER_USED. No table row holds that
            /// value, so the reverse lookup gives 300, and no forward lookup can ever produce this
            /// alias.
            /// </summary>
            errAlreadyLoggedIn = EFT_E_DRIVER_USED,
            /// <summary>
            /// errUserAborted has the same value as EFT_E_AUTH_CARDHOLDER_ABORT. The table row for
            /// int 550 produces it, and the reverse lookup turns it back into 550, so this alias
            /// survives a round trip through the table unchanged.
            /// </summary>
            errUserAborted = EFT_E_AUTH_CARDHOLDER_ABORT,
            /// <summary>
            /// errInvalidRequest has the same value as EFT_E_INVALID_REQUEST, which is paired with
            /// -1 in the last table row. Forward lookup of -1 yields this value, and the reverse
            /// lookup yields -1.
            /// </summary>
            errInvalidRequest = EFT_E_INVALID_REQUEST,
            /// <summary>
            /// errCancellation has the same value as EFT_E_NOT_ABORTED, which has no table row. A
            /// round trip therefore changes it: the reverse lookup gives 300, and the forward
            /// lookup of 300 gives EFT_E_UNKNOWN_ERROR, not this code.
            /// </summary>
            errCancellation = EFT_E_NOT_ABORTED,
            /// <summary>
            /// errCommit has the same value as EFT_E_NOT_PREPARED, which is absent from the table.
            /// Like the other unlisted codes, it comes back as 300 from
            /// getGalteDex2CodeFromException.
            /// </summary>
            errCommit = EFT_E_NOT_PREPARED
        }

        /// <summary>
        /// the languages of the error texts (en = 1 as in ControlTexts.GetLangId)
        /// </summary>
        public enum eExceptionLanguage
        {
            /// <summary>
            /// Only en is given a value explicitly; the rest count up from it: de 2, fr 3, it 4, pl
            /// 5, hu 6, sl 7, hr 8, cs 9, sk 10, ro 11, bg 12, sp 13. ErrorText(int, int) compares
            /// its int argument against these numbers. Any other number, 0 included, skips every
            /// language branch and gets the English fallback. Spanish is keyed as sp, not es.
            /// </summary>
            en = 1, de, fr, it, pl, hu, sl, hr, cs, sk, ro, bg, sp
        }

        #endregion
        #region code
        
        #region Translate GalteDex2 <=> GalteDex1
        /// This code is used to translate GalteDex2 exceptions => GalteDex1 codes and GalteDex1 to GalteDex2 error codes

        /// <summary>
        /// A simple structure that represents an entry in the
        /// translation table.
        /// </summary>
        /// <param name="e2"> Contains an GalteDexExceptionCode </param>
        /// <param name="e1"> Contains an GalteDexExceptionCode </param>
        public struct TranslateErrorCodeEntry
        {
            /// <summary>
            /// The enum side of a table row. Both lookup methods scan the table comparing against
            /// either this field or error2, so the two fields must stay paired row by row.
            /// </summary>
            public ExceptionCodes error1;
            /// <summary>
            /// The plain-int side of a row. These numbers are a separate numbering from the enum
            /// values and can clash with them. For example, int 600 maps to EFT_E_ECR_TIMEOUT,
            /// while the enum value 600 is EFT_E_AUTH_FAILED. Never cast one numbering to the other
            /// directly.
            /// </summary>
            public int error2;

            /// <summary>
            /// The int comes first and the enum second, the reverse of the field declaration order.
            /// Every row in ErrorTypeTable is written as (int, enum) to match this.
            /// </summary>
            public TranslateErrorCodeEntry(int e2, ExceptionCodes e1)
            {
                error1 = e1;
                error2 = e2;
            }
        }
        /// <summary>
        /// The translation table itself
        /// </summary>
        static TranslateErrorCodeEntry[] ErrorTypeTable = new TranslateErrorCodeEntry[] {
			// lookup table for translating back and forth
			//          1.0    -> GalteDex2

			new TranslateErrorCodeEntry( 0,    ExceptionCodes.EFT_E_SUCCESS ),

			new TranslateErrorCodeEntry( 50,   ExceptionCodes.EFT_E_ABORTED ),
			new TranslateErrorCodeEntry( 51,   ExceptionCodes.EFT_E_INVALID_FORMAT ),
			new TranslateErrorCodeEntry( 52,   ExceptionCodes.EFT_E_UNSUPPORTED_FUNCTION ),
			new TranslateErrorCodeEntry( 53,   ExceptionCodes.EFT_E_UNSUPPORTED_FUNCTION ),

			new TranslateErrorCodeEntry( 100,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),
			new TranslateErrorCodeEntry( 101,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),
			new TranslateErrorCodeEntry( 102,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),
			new TranslateErrorCodeEntry( 103,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),

			new TranslateErrorCodeEntry( 104,  ExceptionCodes.EFT_E_SOCKET_LINK_ERROR ),
			new TranslateErrorCodeEntry( 105,  ExceptionCodes.EFT_E_SOCKET_LINK_ERROR ),
			new TranslateErrorCodeEntry( 106,  ExceptionCodes.EFT_E_SOCKET_LINK_ERROR ),
			new TranslateErrorCodeEntry( 107,  ExceptionCodes.EFT_E_SOCKET_LINK_ERROR ),
			new TranslateErrorCodeEntry( 101,  ExceptionCodes.EFT_E_DATA_LINK_REJECT ),

			new TranslateErrorCodeEntry( 200,  ExceptionCodes.EFT_E_INVALID_FORMAT ),
			new TranslateErrorCodeEntry( 201,  ExceptionCodes.EFT_E_INVALID_FORMAT ),
			new TranslateErrorCodeEntry( 202,  ExceptionCodes.EFT_E_UNSUPPORTED_FUNCTION ),

			new TranslateErrorCodeEntry( 250,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),
			new TranslateErrorCodeEntry( 251,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),
			new TranslateErrorCodeEntry( 252,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),

			new TranslateErrorCodeEntry( 300,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 301,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 302,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),

			new TranslateErrorCodeEntry( 303,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),

			new TranslateErrorCodeEntry( 304,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 305,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 306,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),

			new TranslateErrorCodeEntry( 400,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 401,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 402,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 403,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 404,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 405,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 406,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 407,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 408,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 409,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 410,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 411,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 412,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 413,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),

			new TranslateErrorCodeEntry( 500,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 501,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),
			new TranslateErrorCodeEntry( 502,  ExceptionCodes.EFT_E_UNKNOWN_ERROR ),

			new TranslateErrorCodeEntry( 550,  ExceptionCodes.EFT_E_AUTH_CARDHOLDER_ABORT ),
			new TranslateErrorCodeEntry( 551,  ExceptionCodes.EFT_E_AUTH_CARDHOLDER_TIMEOUT ),
			new TranslateErrorCodeEntry( 552,  ExceptionCodes.EFT_E_CARD_REMOVED ),

			new TranslateErrorCodeEntry( 600,  ExceptionCodes.EFT_E_ECR_TIMEOUT ),
			new TranslateErrorCodeEntry( 601,  ExceptionCodes.EFT_E_TRY_LATER ),
			new TranslateErrorCodeEntry( 602,  ExceptionCodes.EFT_E_TRY_LATER ),
			new TranslateErrorCodeEntry( 603,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),
			new TranslateErrorCodeEntry( 604,  ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT ),

			new TranslateErrorCodeEntry( 700,  ExceptionCodes.EFT_E_REQUEST_FAILED ),
			new TranslateErrorCodeEntry( 701,  ExceptionCodes.EFT_E_REQUEST_FAILED ),
			new TranslateErrorCodeEntry( 702,  ExceptionCodes.EFT_E_WRONG_CASHIER ),
			new TranslateErrorCodeEntry( 703,  ExceptionCodes.EFT_E_WRONG_ECRID ),
			new TranslateErrorCodeEntry( 704,  ExceptionCodes.EFT_E_AUTH_DENIED ),
			new TranslateErrorCodeEntry( 705,  ExceptionCodes.EFT_E_TRM_BUSY ),
			new TranslateErrorCodeEntry( 706,  ExceptionCodes.EFT_E_TRM_BUSY ),
			new TranslateErrorCodeEntry( 707,  ExceptionCodes.EFT_E_TRM_BUSY ),
			new TranslateErrorCodeEntry( 708,  ExceptionCodes.EFT_E_TRM_BUSY ),

			new TranslateErrorCodeEntry( 800,  ExceptionCodes.EFT_E_AUTH_CASH_OR_OTHER_CARD ),
			new TranslateErrorCodeEntry( 801,  ExceptionCodes.EFT_E_AUTH_LIMIT_EXCEEDED ),
			new TranslateErrorCodeEntry( 802,  ExceptionCodes.EFT_E_AUTH_CASH_OR_OTHER_CARD ),
			new TranslateErrorCodeEntry( 803,  ExceptionCodes.EFT_E_AUTH_CASH_OR_OTHER_CARD ),
			new TranslateErrorCodeEntry( 804,  ExceptionCodes.EFT_E_AUTH_CONTACT_BANK ),

			new TranslateErrorCodeEntry( 805,  ExceptionCodes.EFT_E_AUTH_FAILED ),
			new TranslateErrorCodeEntry( 806,  ExceptionCodes.EFT_E_AUTH_FAILED ),
			new TranslateErrorCodeEntry( 807,  ExceptionCodes.EFT_E_AUTH_DENIED ),
			new TranslateErrorCodeEntry( 808,  ExceptionCodes.EFT_E_PIN_INCORRECT ),
			new TranslateErrorCodeEntry( 809,  ExceptionCodes.EFT_E_AUTH_DENIED ),
			new TranslateErrorCodeEntry( 810,  ExceptionCodes.EFT_E_AUTH_DENIED ),
			new TranslateErrorCodeEntry( 811,  ExceptionCodes.EFT_E_AUTH_DENIED ),
			new TranslateErrorCodeEntry( 812,  ExceptionCodes.EFT_E_AUTH_DOUBLE_OPERATION ),
			new TranslateErrorCodeEntry( 813,  ExceptionCodes.EFT_E_AUTH_FAILED ),
			new TranslateErrorCodeEntry( 814,  ExceptionCodes.EFT_E_AUTH_FAILED ),
			new TranslateErrorCodeEntry( 815,  ExceptionCodes.EFT_E_AUTH_FAILED ),
			new TranslateErrorCodeEntry( 816,  ExceptionCodes.EFT_E_TIMEOUT ),
			new TranslateErrorCodeEntry( 817,  ExceptionCodes.EFT_E_AUTH_FAILED ),
			new TranslateErrorCodeEntry( 818,  ExceptionCodes.EFT_E_AUTH_FAILED ),

			new TranslateErrorCodeEntry( -1,   ExceptionCodes.EFT_E_INVALID_REQUEST )
			};
        #endregion

        #region TranslateFunctions
        /// <summary>
        /// Scans ErrorTypeTable from the first row and returns the enum of the first row whose int
        /// equals e2. For example, 104 gives EFT_E_SOCKET_LINK_ERROR, and -1 gives
        /// EFT_E_INVALID_REQUEST. An int found in no row, such as 999, gives EFT_E_UNKNOWN_ERROR.
        /// The result is meant for the constructors and ErrorText, which expect enum numbering.
        /// </summary>
        public static ExceptionCodes getExceptionCodeFromGalteDex2(int e2)
        {
            // Row order decides duplicates. The int 101 appears twice, and because the timeout row
            // comes first, 101 always yields EFT_E_DATA_LINK_TIMEOUT. The later row for 101 is
            // reached only by the reverse lookup.
            foreach (TranslateErrorCodeEntry e in ErrorTypeTable)
            {
                if (e.error2 == e2)
                    return e.error1;
            }
            // This fallback is the same code that ints 300 to 306, 400 to 413 and 500 to 502 map
            // to explicitly, so a caller cannot tell an unknown int from those ranges.
            return ExceptionCodes.EFT_E_UNKNOWN_ERROR;
        }
        /// <summary>
        /// The reverse of the method above. It returns the int of the first row whose enum equals
        /// e1. Because several ints share one enum, only the first is returned:
        /// EFT_E_DATA_LINK_TIMEOUT gives 100, EFT_E_AUTH_FAILED gives 805, and EFT_E_TRM_BUSY gives
        /// 705.
        /// </summary>
        public static int getGalteDex2CodeFromException(ExceptionCodes e1)
        {
            // Moving a row earlier in ErrorTypeTable changes which int this scan returns for its
            // enum. When adding rows, put the preferred reverse value first.
            foreach (TranslateErrorCodeEntry e in ErrorTypeTable)
            {
                if (e.error1 == e1)
                    return e.error2;
            }
            // Any code with no table row ends here, for example EFT_E_NO_DRIVER_AVAILABLE or
            // EFT_E_GENERIC_DRIVER_ERROR. Feeding 300 back into getExceptionCodeFromGalteDex2
            // gives EFT_E_UNKNOWN_ERROR, so a round trip turns 400 into 420.
            return 300;
        }
        #endregion

        #endregion

        #region code for SIXeftException

        // private variables
        internal int m_ExceptionCode;
        /// <summary>
        /// Optional context set only by the five-argument constructor. The single-argument
        /// constructor leaves this field and the two below at their default values, so readers of
        /// the properties must handle that case.
        /// </summary>
        internal GalteDexNativeError m_NativeError;
        /// <summary>
        /// Filled from the errorPpInfo argument and returned unchanged by ErrorPpInfo.
        /// </summary>
        internal GalteDexPpInfo m_ErrorPpInfo;
        /// <summary>
        /// Filled from the errorApplication argument and returned unchanged by ErrorApplication.
        /// </summary>
        internal GalteDexApplication m_ErrorApplication;

        // public properties
        public ExceptionCodes ExceptionCode
        {
            // Casts the stored int without checking it. A value with no named member, such as 999,
            // still comes back as an ExceptionCodes value, so switch statements on this property
            // need a default branch.
            get { return (ExceptionCodes)m_ExceptionCode; }
        }
        /// <summary>
        /// Returns what the five-argument constructor stored. After the single-argument
        /// constructor, it is the field's default value.
        /// </summary>
        public GalteDexNativeError NativeError
        {
            get { return m_NativeError; }
        }
        /// <summary>
        /// Same rule as NativeError: this is set only through the five-argument constructor.
        /// </summary>
        public GalteDexPpInfo ErrorPpInfo
        {
            get { return m_ErrorPpInfo; }
        }
        /// <summary>
        /// Same rule as NativeError: this is set only through the five-argument constructor.
        /// </summary>
        public GalteDexApplication ErrorApplication
        {
            get { return m_ErrorApplication; }
        }

        // constructors
        internal SIXeftException(int errorCode, String message, GalteDexNativeError nativeError, GalteDexPpInfo errorPpInfo, GalteDexApplication errorApplication)
            : base(message)
        {
            // Stores the code as given, with no check and no table translation. Callers must pass
            // enum numbering. If a table int such as 808 is stored by mistake, the text lookup
            // finds no case and returns "unknown error" instead of the PIN message.
            m_ExceptionCode = errorCode;
            // The message given to base may be any text. Message returns it verbatim when it is
            // non-empty, without passing it through ConvText.
            m_NativeError = nativeError;
            m_ErrorPpInfo = errorPpInfo;
            m_ErrorApplication = errorApplication;
        }
        /// <summary>
        /// Builds the base message from the English text of errorCode. The English fallbacks in
        /// ErrorText contain no "&amp;#ddd;" references, so skipping ConvText here leaves the text
        /// unchanged. For code 0, ErrorText returns an empty string, so Message then takes its
        /// fallback branch, which yields an empty string as well.
        /// </summary>
        internal SIXeftException(int errorCode)
            : base(ErrorText(errorCode, (int)eExceptionLanguage.en))
        {
            // Only the code is set here. The three context fields stay at their defaults, as
            // described at NativeError.
            m_ExceptionCode = errorCode;
        }

        // evaluate message
        public override string Message
        {
            // The result depends on the base message. Stored text is returned as it is; only an
            // empty base message triggers regeneration from the code.
            get
            {
                // This is true when the five-argument constructor received an empty string, or
                // when the single-argument constructor was given code 0 or another code whose
                // ErrorText is empty.
                if (base.Message.Length == 0)
                {
                    // The regenerated text is always English, whatever language the caller uses.
                    // ErrorText(string) is the route to the other languages.
                    return (ConvText(ErrorText(m_ExceptionCode, (int)eExceptionLanguage.en)));
                }
                else
                {
                    // Not passed through ConvText, so any "&#ddd;" reference placed in a
                    // caller-supplied message appears literally.
                    return base.Message;
                }
            }
        }
        /// <summary>
        /// Replaces Exception.ToString, so the result carries no type name, inner exception or
        /// stack trace. Only the number and the message text are included.
        /// </summary>
        public override string ToString()
        {
            // Prints the raw int rather than the enum name. For example, code 604 with the default
            // English message gives "Error 604: cardholder abort". Code 0 gives "Error 0: " with
            // nothing after the colon.
            return "Error " + m_ExceptionCode.ToString() + ": " + Message;
        }

        // convert string
        private static string ConvText(string name)
        {
            // Builds the result one character at a time with string concatenation. Each += creates
            // a new string, which is acceptable for the short texts produced by ErrorText.
            string buf = "";
            int i = 0;
            // The loop index is moved forward inside the body when a reference is consumed, so i
            // is declared outside the loop and changed in two places.
            for (i = 0; i < name.Length; i++)
            {
                // A reference is recognised only when '&' is directly followed by '#'. A lone '&'
                // elsewhere is copied unchanged by the else branch.
                if ((name[i] == '&') && (name[i + 1] == '#'))
                {
                    // Exactly three digits are taken, starting two characters after the '&'. A
                    // reference with fewer or more digits would be cut wrongly. The closing ';' is
                    // skipped by position and is not checked.
                    String digi = name.Substring(i + 2, 3);
                    // Parses the three characters as a decimal number. Convert.ToInt32 throws
                    // FormatException if they are not digits, so every reference in ErrorText must
                    // use three-digit decimal form.
                    int l = System.Convert.ToInt32(digi);
                    // The parsed number is used directly as a UTF-16 code unit. For three digits
                    // this is a single character in the range 0 to 999.
                    buf += System.Convert.ToChar(l);
                    // Skips the rest of the six-character "&#ddd;" sequence. In "a&#252;b", a
                    // reference is found at i=1: characters 3 to 5 give 252, one character is
                    // appended, i becomes 6, and the loop's increment moves to 7, the 'b'. The
                    // output is therefore three characters long.
                    i += 5;
                }
                else
                {
                    // Characters outside a reference pass through unchanged, including quotes and
                    // spaces.
                    buf += name[i];
                }
            }

            // Returns an empty string for empty input, which is the path taken for EFT_E_SUCCESS.
            return buf;
        }

        // language handling
        public string ErrorText(string language)
        {
            // This overload uses the instance's stored code. Only the language is taken from the
            // caller.
            int lang;
            // Reads the first two characters only, so "fr-CH" selects French. A string shorter
            // than two characters makes Substring throw ArgumentOutOfRangeException.
            String sLang = language.Substring(0, 2);

            // The comparisons are exact and case-sensitive. "FR", "es" or "en" all reach the final
            // else and get English. Spanish is selected only by the prefix "sp".
            if (sLang == "fr") lang = (int)eExceptionLanguage.fr;
            else if (sLang == "it") lang = (int)eExceptionLanguage.it;
            else if (sLang == "de") lang = (int)eExceptionLanguage.de;
            else if (sLang == "pl") lang = (int)eExceptionLanguage.pl;
            else if (sLang == "hu") lang = (int)eExceptionLanguage.hu;
            else if (sLang == "sl") lang = (int)eExceptionLanguage.sl;
            else if (sLang == "hr") lang = (int)eExceptionLanguage.hr;
            else if (sLang == "cs") lang = (int)eExceptionLanguage.cs;
            else if (sLang == "sk") lang = (int)eExceptionLanguage.sk;
            else if (sLang == "ro") lang = (int)eExceptionLanguage.ro;
            else if (sLang == "bg") lang = (int)eExceptionLanguage.bg;
            else if (sLang == "sp") lang = (int)eExceptionLanguage.sp;
            else lang = (int)eExceptionLanguage.en;

            // Unlike the raw lookup, this path decodes the references. For example,
            // ErrorText("de") on code 101 returns the German timeout text with its single
            // reference turned into one character, which is five characters shorter than the raw
            // string.
            return (ConvText(ErrorText(m_ExceptionCode, lang)));
        }
        /// <summary>
        /// Returns raw text that still contains "&amp;#ddd;" references, which is why it is
        /// private. Message and ErrorText(string) pass its result through ConvText. Within each
        /// case, the language checks run from de to sp, and the last return is the English text
        /// used for lang 1 or any unknown number.
        /// </summary>
        private static string ErrorText(int exceptionCode, int lang)
        {
            // The case labels are enum members cast to int, so alias names need no cases of their
            // own. Each named code in ExceptionCodes has exactly one case below.
            switch (exceptionCode)
            {
                // Success has no text in any language. This empty string is what makes Message
                // fall back and still produce an empty result for code 0.
                case (int)ExceptionCodes.EFT_E_SUCCESS: return "";
                // Reached for ints 100 to 103, 250 to 252, 603 and 604 once
                // getExceptionCodeFromGalteDex2 has mapped them. The reverse lookup gives 100. The
                // lang 12 branch returns the same wording as the English fallback.
                case (int)ExceptionCodes.EFT_E_DATA_LINK_TIMEOUT: // 101
                    if (lang == (int)eExceptionLanguage.de) return "Zeit&#252;berlauf der Datenverbindung";
                    if (lang == (int)eExceptionLanguage.fr) return "Time-out de la liaison de donn&#233;es";
                    if (lang == (int)eExceptionLanguage.it) return "Timeout di connessione";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczenie czasu po&#179;&#177;czenia";
                    if (lang == (int)eExceptionLanguage.hu) return "Id&#245;t&#250;ll&#233;p&#233;s az adatkapcsolatban";
                    if (lang == (int)eExceptionLanguage.sl) return "Postopek prekinjen";
                    if (lang == (int)eExceptionLanguage.hr) return "Vremenski prekid veze podataka";
                    if (lang == (int)eExceptionLanguage.cs) return "P&#248;ekro&#232;en&#237; &#232;asu datov&#233;ho okruhu";
                    if (lang == (int)eExceptionLanguage.sk) return "Uplynutie &#232;asu d&#225;tov&#233;ho spojenia";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;ntrerupere conexiune date";
                    if (lang == (int)eExceptionLanguage.bg) return "data link timeout";
                    if (lang == (int)eExceptionLanguage.sp) return "Timeout de conexi&#243;n de datos";
                    // The fallback for lang 1 and for any number outside 2 to 13. Every case below
                    // ends with such a return, so no case falls through to the next.
                    return "data link timeout";
                // No forward table lookup produces this code, because int 101 matches the earlier
                // timeout row first. Only an exception built directly with this code shows these
                // texts. getGalteDex2CodeFromException returns 101 for it.
                case (int)ExceptionCodes.EFT_E_DATA_LINK_REJECT: // 102
                    if (lang == (int)eExceptionLanguage.de) return "Die Datenverbindung wurde zur&#252;ckgesetzt";
                    if (lang == (int)eExceptionLanguage.fr) return "La liaison de donn&#233;es a &#233;t&#233; refus&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "La connessione &#232; stata rifiutata";
                    if (lang == (int)eExceptionLanguage.pl) return "Po&#179;&#177;czenie zosta&#179;o anulowane";
                    if (lang == (int)eExceptionLanguage.hu) return "Az adatkapcsolat helyre&#225;ll&#237;t&#225;sra ker&#252;lt";
                    if (lang == (int)eExceptionLanguage.sl) return "Postopek zavrnjen";
                    if (lang == (int)eExceptionLanguage.hr) return "Veza podataka je ponovo uspostavljena";
                    if (lang == (int)eExceptionLanguage.cs) return "Datov&#253; okruh pozastaven";
                    if (lang == (int)eExceptionLanguage.sk) return "D&#225;tov&#233; spojenie bolo vynulovan&#233;";
                    if (lang == (int)eExceptionLanguage.ro) return "Respingere conexiune date";
                    if (lang == (int)eExceptionLanguage.bg) return "the data link was reset";
                    if (lang == (int)eExceptionLanguage.sp) return "La conexi&#243;n de datos fue rechazado";
                    return "the data link was reset";
                // Reached from ints 104 to 107 through the table, and the reverse lookup gives
                // 104. The lang 12 text equals the English fallback, and the lang 13 text mixes
                // languages as written.
                case (int)ExceptionCodes.EFT_E_SOCKET_LINK_ERROR: // 103
                    if (lang == (int)eExceptionLanguage.de) return "Die Socketverbindung wurde zur&#252;ckgesetzt";
                    if (lang == (int)eExceptionLanguage.fr) return "Erreur de la liaison socket";
                    if (lang == (int)eExceptionLanguage.it) return "La connessione socket &#232; stata rifiutata";
                    if (lang == (int)eExceptionLanguage.pl) return "Po&#179;&#177;czenie z gniazdem zosta&#179;o anulowane";
                    if (lang == (int)eExceptionLanguage.hu) return "A socket-kapcsolat helyre&#225;ll&#237;t&#225;sra ker&#252;lt";
                    if (lang == (int)eExceptionLanguage.sl) return "Napaka v povezavi";
                    if (lang == (int)eExceptionLanguage.hr) return "Veza uti&#232;nice je ponovo uspostavljena";
                    if (lang == (int)eExceptionLanguage.cs) return "Socket-spojen&#237; pozastaveno";
                    if (lang == (int)eExceptionLanguage.sk) return "Soketov&#233; spojenie bolo vynulovan&#233;";
                    if (lang == (int)eExceptionLanguage.ro) return "Eroare conexiune";
                    if (lang == (int)eExceptionLanguage.bg) return "the socket link was reset";
                    if (lang == (int)eExceptionLanguage.sp) return "socket link fue rechazado";
                    return "the socket link was reset";
                // This code has no table row, so only direct construction produces it, and the
                // reverse lookup gives 300. The lang 3 text contains a plain apostrophe, which
                // ConvText copies through untouched.
                case (int)ExceptionCodes.EFT_E_NO_DRIVER_AVAILABLE: // 201
                    if (lang == (int)eExceptionLanguage.de) return "Zurzeit ist kein Ger&#228;t verf&#252;gbar";
                    if (lang == (int)eExceptionLanguage.fr) return "Aucun dispositif n'est actuellement disponible";
                    if (lang == (int)eExceptionLanguage.it) return "Nessun dispositivo presente";
                    if (lang == (int)eExceptionLanguage.pl) return "W tej chwili &#191;adne urz&#177;dzenie nie jest dost&#234;pne";
                    if (lang == (int)eExceptionLanguage.hu) return "Jelenleg egy eszk&#246;z sem &#225;ll rendelkez&#233;sre";
                    if (lang == (int)eExceptionLanguage.sl) return "Terminal ni na voljo";
                    if (lang == (int)eExceptionLanguage.hr) return "Trenutno nema dostupnih ure&#240;aja";
                    if (lang == (int)eExceptionLanguage.cs) return "Moment&#225;ln&#236; &#190;&#225;dn&#253; apar&#225;t k dispozici";
                    if (lang == (int)eExceptionLanguage.sk) return "Moment&#225;lne nie je k dispoz&#237;cii &#190;iadny pr&#237;stroj";
                    if (lang == (int)eExceptionLanguage.ro) return "Pe moment nu este disponibil nici un aparat";
                    if (lang == (int)eExceptionLanguage.bg) return "no device is currently available";
                    if (lang == (int)eExceptionLanguage.sp) return "ningun dispositivo disponible";
                    return "no device is currently available";
                // The alias errAlreadyLoggedIn has the same value, so exceptions created with
                // either name land here. The code has no table row.
                case (int)ExceptionCodes.EFT_E_DRIVER_USED: // 202
                    if (lang == (int)eExceptionLanguage.de) return "Zurzeit ist das Ger&#228;t durch andere ECR besetzt";
                    if (lang == (int)eExceptionLanguage.fr) return "Le dispositif est actuellement utilis&#233; par un autre ECR";
                    if (lang == (int)eExceptionLanguage.it) return "Il dispositivo &#232; occupato con un altro ECR";
                    if (lang == (int)eExceptionLanguage.pl) return "W tej chwili urz&#177;dzenie jest zaj&#234;te przez inne ECR";
                    if (lang == (int)eExceptionLanguage.hu) return "Jelenleg az eszk&#246;zt egy m&#225;sik ECR haszn&#225;lja";
                    if (lang == (int)eExceptionLanguage.sl) return "Terminal v uporabi pri drugi blagajni";
                    if (lang == (int)eExceptionLanguage.hr) return "Trenutno je ure&#240;aj zauzet s drugim ECR";
                    if (lang == (int)eExceptionLanguage.cs) return "Moment&#225;ln&#236; je apar&#225;t obsazen jin&#253;my ECR z&#225;kazn&#237;ky";
                    if (lang == (int)eExceptionLanguage.sk) return "Moment&#225;lne je pr&#237;stroj obsaden&#253; in&#253;m ECR";
                    if (lang == (int)eExceptionLanguage.ro) return "Pe moment aparatul este utilizat de al&#254;i ECR";
                    if (lang == (int)eExceptionLanguage.bg) return "the device is currently used by other ECR";
                    if (lang == (int)eExceptionLanguage.sp) return "dispositivo ocupado por otro ECR";
                    return "the device is currently used by other ECR";
                // The lang 7 branch returns an English phrase shorter than the fallback, so
                // Slovenian callers see different wording from English callers for the same code.
                case (int)ExceptionCodes.EFT_E_SESSION_BUSY: // 301
                    if (lang == (int)eExceptionLanguage.de) return "Die Sitzung ist mit einer anderen Operation besch&#228;ftigt";
                    if (lang == (int)eExceptionLanguage.fr) return "La session en cours est occup&#233;e par une autre op&#233;ration";
                    if (lang == (int)eExceptionLanguage.it) return "La sessione &#232; in uso da un altra operazione";
                    if (lang == (int)eExceptionLanguage.pl) return "W tej sesji wykonywana jest inna operacja";
                    if (lang == (int)eExceptionLanguage.hu) return "Az &#252;l&#233;s jelenleg egy m&#225;sik m&#251;velettel foglalkozik";
                    if (lang == (int)eExceptionLanguage.sl) return "Session busy";
                    if (lang == (int)eExceptionLanguage.hr) return "Sjednica se bavi s drugom operacijom";
                    if (lang == (int)eExceptionLanguage.cs) return "Relace je moment&#225;ln&#236; zam&#236;stn&#225;na jin&#253;mi v&#253;kony";
                    if (lang == (int)eExceptionLanguage.sk) return "Rel&#225;cia je zanepr&#225;zdnen&#225;  inou oper&#225;ciou";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiunea este indisponibil&#227; datorit&#227; altor opera&#254;iuni";
                    if (lang == (int)eExceptionLanguage.bg) return "session is busy with another operation";
                    if (lang == (int)eExceptionLanguage.sp) return "Sesi&#243;n ocupada por otra operaci&#243;n";
                    return "session is busy with another operation";
                // As with the session-busy case, lang 7 returns a short English phrase. The other
                // languages carry their own text, several with references that ConvText decodes.
                case (int)ExceptionCodes.EFT_E_SESSION_NOT_CONNECTED: // 302
                    if (lang == (int)eExceptionLanguage.de) return "Die Sitzung ist mit keinem Ger&#228;t verbunden";
                    if (lang == (int)eExceptionLanguage.fr) return "La session n'est connect&#233;e &#224; aucun dispositif";
                    if (lang == (int)eExceptionLanguage.it) return "La sessione non &#232; collegata a nessun dispositivo";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak po&#179;&#177;czenia z urz&#177;dzeniem w tej sesji";
                    if (lang == (int)eExceptionLanguage.hu) return "Az &#252;l&#233;s nem kapcsol&#243;dik semmilyen eszk&#246;zh&#246;z";
                    if (lang == (int)eExceptionLanguage.sl) return "Session not connected";
                    if (lang == (int)eExceptionLanguage.hr) return "Sjednica nije povezana s drugim ure&#240;ajem";
                    if (lang == (int)eExceptionLanguage.cs) return "Relace nen&#237; napojena na apar&#225;t";
                    if (lang == (int)eExceptionLanguage.sk) return "Rel&#225;cia nie je spojen&#225; so &#190;iadnym pr&#237;strojom";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiunea nu este conectat&#227; la dispozitiv";
                    if (lang == (int)eExceptionLanguage.bg) return "session is not connected to a device";
                    if (lang == (int)eExceptionLanguage.sp) return "Sesi&#243;n no conectada al dispositivo";
                    return "session is not connected to a device";
                // The table pairs this code with -1, and the alias errInvalidRequest has the same
                // value. The lang 4 and lang 13 texts are shorter than the others, and the lang 12
                // line repeats the English fallback.
                case (int)ExceptionCodes.EFT_E_INVALID_REQUEST: // 303
                    if (lang == (int)eExceptionLanguage.de) return "Die Sitzung kann die Anfrage nicht bearbeiten";
                    if (lang == (int)eExceptionLanguage.fr) return "La requ&#234;te ne peut pas &#234;tre trait&#233;e durant cette session";
                    if (lang == (int)eExceptionLanguage.it) return "Richiesta non valida";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak mo&#191;liwo&#182;ci przetwarzania zapytania w tej sesji";
                    if (lang == (int)eExceptionLanguage.hu) return "Az &#252;l&#233;s nem tudja feldolgozni a k&#233;r&#233;st";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljavna zahteva";
                    if (lang == (int)eExceptionLanguage.hr) return "Sjednica ne mo&#190;e obraditi upit";
                    if (lang == (int)eExceptionLanguage.cs) return "Relace moment&#225;ln&#236; nem&#249;&#190;e popt&#225;vku zpracovat";
                    if (lang == (int)eExceptionLanguage.sk) return "Rel&#225;cia nem&#244;&#190;e spracova&#187; dotaz";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiunea nu poate prelucra solicitarea";
                    if (lang == (int)eExceptionLanguage.bg) return "the session cannot process the request";
                    if (lang == (int)eExceptionLanguage.sp) return "Demanda no valida";
                    return "the session cannot process the request";
                // This code has no table row. Several branches wrap the word for amount in single
                // quotes, which ConvText leaves in place because only "&#" starts a reference.
                case (int)ExceptionCodes.EFT_E_MISSING_AMOUNT: // 304
                    if (lang == (int)eExceptionLanguage.de) return "Fehlender Betragsparameter";
                    if (lang == (int)eExceptionLanguage.fr) return "Le param&#232;tre 'montant' n'a pas &#233;t&#233; specifi&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Parametro 'importo' non specificato";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak parametru kwoty";
                    if (lang == (int)eExceptionLanguage.hu) return "Hi&#225;nyz&#243; &#246;sszegparam&#233;ter";
                    if (lang == (int)eExceptionLanguage.sl) return "Manjka parameter zneska";
                    if (lang == (int)eExceptionLanguage.hr) return "Nedostaje parametar iznosa";
                    if (lang == (int)eExceptionLanguage.cs) return "Chyb&#236;j&#237;c&#237; &#250;daje o &#232;&#225;stce";
                    if (lang == (int)eExceptionLanguage.sk) return "Ch&#253;baj&#250;ci parameter &#232;iastky";
                    if (lang == (int)eExceptionLanguage.ro) return "Parametru sum&#227; lips&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "missing amount parameter";
                    if (lang == (int)eExceptionLanguage.sp) return "falta par&#225;metro importe";
                    return "missing amount parameter";
                // Not in the table. The lang 12 text starts with a capital letter like the
                // fallback and matches it exactly.
                case (int)ExceptionCodes.EFT_E_INVALID_ARGUMENTS: // 305
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Argumente beim Aufruf einer Sitzungsoperation";
                    if (lang == (int)eExceptionLanguage.fr) return "Arguments pas valables lors d'une op&#233;ration de session";
                    if (lang == (int)eExceptionLanguage.it) return "Argomenti non validi";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawne argumenty podczas wywo&#179;ania operacji sesji";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen argumentumok az egyik &#252;l&#233;sm&#251;velet felh&#237;v&#225;sakor";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljavni argumenti";
                    if (lang == (int)eExceptionLanguage.hr) return "Poni&#185;teni argumenti kod poziva operacije sjednice";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#233; d&#249;vody k v&#253;zv&#236; k relaci";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#233; argumenty pri inicializ&#225;cii oper&#225;cie rel&#225;cie";
                    if (lang == (int)eExceptionLanguage.ro) return "Argumente invalide";
                    if (lang == (int)eExceptionLanguage.bg) return "Invalid argument when calling up a session operation";
                    if (lang == (int)eExceptionLanguage.sp) return "Argumento invalido";
                    return "Invalid argument when calling up a session operation";
                // Not in the table. Every language has its own text except lang 12, which repeats
                // the fallback.
                case (int)ExceptionCodes.EFT_E_MESSAGE_IGNORED: // 306
                    if (lang == (int)eExceptionLanguage.de) return "Nachricht wurde ignoriert";
                    if (lang == (int)eExceptionLanguage.fr) return "Le message a &#233;t&#233; ignor&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Messaggio ignorato";
                    if (lang == (int)eExceptionLanguage.pl) return "Wiadomo&#182;&#230; zosta&#179;a zignorowana";
                    if (lang == (int)eExceptionLanguage.hu) return "Az &#252;zenet figyelmen k&#237;v&#252;l hagyva";
                    if (lang == (int)eExceptionLanguage.sl) return "Sporo&#232;ilo neupo&#185;tevano";
                    if (lang == (int)eExceptionLanguage.hr) return "Poruka je ignorirana";
                    if (lang == (int)eExceptionLanguage.cs) return "Zpr&#225;va byla ignorov&#225;na";
                    if (lang == (int)eExceptionLanguage.sk) return "Spr&#225;va bola ignorovan&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Mesajul a fost ignorat";
                    if (lang == (int)eExceptionLanguage.bg) return "message ignored";
                    if (lang == (int)eExceptionLanguage.sp) return "Mensaje ignorado";
                    return "message ignored";
                // The alias errConverterTerminalStateError has the same value. The lang 4 and lang
                // 11 texts are longer and include a quoted command word; the quotes survive
                // ConvText unchanged.
                case (int)ExceptionCodes.EFT_E_INVALID_STATE: // 307
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltiger Status";
                    if (lang == (int)eExceptionLanguage.fr) return "Etat pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Stato sessione non valido, mandare prima il comando 'open-request'";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny status";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen st&#225;tusz";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljaven postopek";
                    if (lang == (int)eExceptionLanguage.hr) return "Neva&#190;e&#230;i status";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#253; status";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#253; stav";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiune invalid&#227;, da&#254;i mai &#238;nt&#226;i comanda 'ini&#254;iere solicitare'";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid session status";
                    if (lang == (int)eExceptionLanguage.sp) return "estado sesi&#243;n invalido";
                    return "invalid session status";
                // Not in the table. The lang 2 text is plain ASCII, so ConvText returns it with no
                // change.
                case (int)ExceptionCodes.EFT_E_UNSUPPORTED_DEVICE_COMMAND: // 308
                    if (lang == (int)eExceptionLanguage.de) return "Das angegebene Device-Control Kommando wird nicht unterst&#252;tzt";
                    if (lang == (int)eExceptionLanguage.fr) return "La commande de contr&#244;le du dispositif indiqu&#233;e n'est pas support&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Comando non gestito dal dispositivo";
                    if (lang == (int)eExceptionLanguage.pl) return "Podane polecenie kontroli urz&#177;dzenia jest nieobs&#179;ugiwane";
                    if (lang == (int)eExceptionLanguage.hu) return "A megadott eszk&#246;zvez&#233;rl&#233;si utas&#237;t&#225;s nem t&#225;mogatott";
                    if (lang == (int)eExceptionLanguage.sl) return "Izvedba postopka ni podprta";
                    if (lang == (int)eExceptionLanguage.hr) return "Navedeni ure&#240;aj za upravljanje nije podr&#190;an";
                    if (lang == (int)eExceptionLanguage.cs) return "Zadan&#253; Device-Control p&#248;&#237;kaz nebyl akceptov&#225;n";
                    if (lang == (int)eExceptionLanguage.sk) return "Uveden&#253; pr&#237;kaz Device-Control sa nepodporuje";
                    if (lang == (int)eExceptionLanguage.ro) return "Comanda nu poate fi sus&#254;inut&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "unsupported device control command";
                    if (lang == (int)eExceptionLanguage.sp) return "Comando no gestionado por dispositivo";
                    return "unsupported device control command";
                // Not in the table, so a round trip through both lookups ends at
                // EFT_E_UNKNOWN_ERROR, and the code 400 becomes 420. Several language texts here
                // equal those of that unknown-error case.
                case (int)ExceptionCodes.EFT_E_GENERIC_DRIVER_ERROR: // 400
                    if (lang == (int)eExceptionLanguage.de) return "Allgemeiner Treiberfehler";
                    if (lang == (int)eExceptionLanguage.fr) return "Erreur g&#233;n&#233;rique du pilote";
                    if (lang == (int)eExceptionLanguage.it) return "Errore generico del driver";
                    if (lang == (int)eExceptionLanguage.pl) return "Og&#243;lny b&#179;&#177;d sterownika";
                    if (lang == (int)eExceptionLanguage.hu) return "&#193;ltal&#225;nos eszk&#246;zmeghajt&#243; hiba";
                    if (lang == (int)eExceptionLanguage.sl) return "Splo&#185;na napaka gonilnika";
                    if (lang == (int)eExceptionLanguage.hr) return "Op&#230;a gre&#185;ka pogonskog ure&#240;aja";
                    if (lang == (int)eExceptionLanguage.cs) return "V&#185;eobecn&#225; chyba v zad&#225;n&#237;";
                    if (lang == (int)eExceptionLanguage.sk) return "V&#185;eobecn&#225; chyba ovl&#225;da&#232;ov";
                    if (lang == (int)eExceptionLanguage.ro) return "Eroare general&#227; la driver";
                    if (lang == (int)eExceptionLanguage.bg) return "general driver error";
                    if (lang == (int)eExceptionLanguage.sp) return "Error general del driver";
                    return "general driver error";
                // Not in the table. The lang 12 line repeats the English fallback.
                case (int)ExceptionCodes.EFT_E_APPLICATION_TIMEOUT: // 401
                    if (lang == (int)eExceptionLanguage.de) return "Zeit&#252;berlauf auf Anwendungsebene";
                    if (lang == (int)eExceptionLanguage.fr) return "Time-out au niveau de l'application";
                    if (lang == (int)eExceptionLanguage.it) return "Timeout di applicazione";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczenie czasu w warstwie aplikacji";
                    if (lang == (int)eExceptionLanguage.hu) return "Id&#245;t&#250;ll&#233;p&#233;s az alkalmas szintj&#233;n";
                    if (lang == (int)eExceptionLanguage.sl) return "Povpra&#185;evanje prekinjeno";
                    if (lang == (int)eExceptionLanguage.hr) return "Vremenski prekid razina primjene";
                    if (lang == (int)eExceptionLanguage.cs) return "P&#248;ekro&#232;en&#237; &#232;asu k transakci";
                    if (lang == (int)eExceptionLanguage.sk) return "Uplynutie &#232;asu na &#250;rovni aplik&#225;cie";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;ntrerupere aplica&#254;ie";
                    if (lang == (int)eExceptionLanguage.bg) return "timeout on the application level";
                    if (lang == (int)eExceptionLanguage.sp) return "timeout al nivel de aplicaci&#243;n";
                    return "timeout on the application level";
                // Not in the table. A round trip through the table turns it into the unknown-error
                // code.
                case (int)ExceptionCodes.EFT_E_RECORD_SIZE: // 402
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Recordgr&#246;sse";
                    if (lang == (int)eExceptionLanguage.fr) return "La dimension de l'enregistrement n'est pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Dimensione del record non valida";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawna wielko&#182;&#230; zbioru danych";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen rekordm&#233;ret";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljavna velikost zapisa";
                    if (lang == (int)eExceptionLanguage.hr) return "Nevaljana veli&#232;ina zapisa";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#225; velikost z&#225;znamu";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#225; ve&#181;kos&#187; z&#225;znamu";
                    if (lang == (int)eExceptionLanguage.ro) return "Dimensiune &#238;nregistrare invalid&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid record size";
                    if (lang == (int)eExceptionLanguage.sp) return "tama&#241;o de archivo invalido";
                    return "invalid record size";
                // Not in the table. The lang 9 text differs from the record-size case's lang 9
                // text only in its ending.
                case (int)ExceptionCodes.EFT_E_INVALID_RECORD: // 403
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltiger Record";
                    if (lang == (int)eExceptionLanguage.fr) return "Enregistrement pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Record non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny zbi&#243;r danych";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen rekord";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljaven zapis";
                    if (lang == (int)eExceptionLanguage.hr) return "Nevaljani zapis";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#225; velikost";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#253; z&#225;znam";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;nregistrare invalid&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid record";
                    if (lang == (int)eExceptionLanguage.sp) return "archivo invalido";
                    return "invalid record";
                // The alias errCancellation has the same value. Compare with the next case: the
                // two cases hold opposite meanings with similar wording, so check the sign of the
                // message when editing.
                case (int)ExceptionCodes.EFT_E_NOT_ABORTED: // 404
                    if (lang == (int)eExceptionLanguage.de) return "Die Operation wurde nicht abgebrochen";
                    if (lang == (int)eExceptionLanguage.fr) return "L'op&#233;ration est encore en cours";
                    if (lang == (int)eExceptionLanguage.it) return "Operazione non interrotta";
                    if (lang == (int)eExceptionLanguage.pl) return "Operacja nie zosta&#179;a anulowana";
                    if (lang == (int)eExceptionLanguage.hu) return "A m&#251;velet nem szakadt meg";
                    if (lang == (int)eExceptionLanguage.sl) return "Postopek ni prekinjen";
                    if (lang == (int)eExceptionLanguage.hr) return "Operacija nije bila prekinuta";
                    if (lang == (int)eExceptionLanguage.cs) return "V&#253;kon nebyl p&#248;eru&#185;en";
                    if (lang == (int)eExceptionLanguage.sk) return "Oper&#225;cia nebola zru&#185;en&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Opera&#254;iunea nu a fost abandonat&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "operation not aborted";
                    if (lang == (int)eExceptionLanguage.sp) return "operati&#243;n no apollada";
                    return "operation not aborted";
                // The table maps int 50 here, and the reverse lookup returns 50. This is the only
                // code whose table int is below 100 apart from 0, 51, 52 and 53.
                case (int)ExceptionCodes.EFT_E_ABORTED: // 405
                    if (lang == (int)eExceptionLanguage.de) return "Die Operation wurde abgebrochen";
                    if (lang == (int)eExceptionLanguage.fr) return "L'op&#233;ration a &#233;t&#233; interrompue";
                    if (lang == (int)eExceptionLanguage.it) return "Operazione interrotta";
                    if (lang == (int)eExceptionLanguage.pl) return "Operacja zosta&#179;a anulowana";
                    if (lang == (int)eExceptionLanguage.hu) return "A m&#251;velet megszakadt";
                    if (lang == (int)eExceptionLanguage.sl) return "Postopek prekinjen";
                    if (lang == (int)eExceptionLanguage.hr) return "Operacija je bila prekinuta";
                    if (lang == (int)eExceptionLanguage.cs) return "V&#253;kon byl p&#248;eru&#185;en";
                    if (lang == (int)eExceptionLanguage.sk) return "Oper&#225;cia bola zru&#185;en&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Opera&#254;iunea a fost abandonat&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "operation aborted";
                    if (lang == (int)eExceptionLanguage.sp) return "operati&#243;n interrumpida";
                    return "operation aborted";
                // Reached from ints 51, 200 and 201. The reverse lookup returns 51, the first of
                // them. Lang 9 and lang 10 return identical strings.
                case (int)ExceptionCodes.EFT_E_INVALID_FORMAT: // 406
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltiges Format";
                    if (lang == (int)eExceptionLanguage.fr) return "Format pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Formato non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny format";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen form&#225;tum";
                    if (lang == (int)eExceptionLanguage.sl) return "Napaka pri povpra&#185;evanju";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravan oblik";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#253; form&#225;t";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#253; form&#225;t";
                    if (lang == (int)eExceptionLanguage.ro) return "Format invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid format";
                    if (lang == (int)eExceptionLanguage.sp) return "formato invalido";
                    return "invalid format";
                // Not in the table. The lang 12 text repeats the English fallback exactly.
                case (int)ExceptionCodes.EFT_E_UNSUPPORTED_CURRENCY: // 407
                    if (lang == (int)eExceptionLanguage.de) return "Die angegebene W&#228;hrung wird nicht unterst&#252;tzt";
                    if (lang == (int)eExceptionLanguage.fr) return "La devise indiqu&#233;e n'est pas support&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Valuta non supportata";
                    if (lang == (int)eExceptionLanguage.pl) return "Podana waluta nie jest obs&#179;ugiwana";
                    if (lang == (int)eExceptionLanguage.hu) return "A megadott p&#233;nznem nem t&#225;mogatott";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljavna valuta";
                    if (lang == (int)eExceptionLanguage.hr) return "Navedena valuta nije podr&#190;ana";
                    if (lang == (int)eExceptionLanguage.cs) return "Zadan&#225; m&#236;na nebyla akceptov&#225;na";
                    if (lang == (int)eExceptionLanguage.sk) return "Uveden&#225; mena sa nepodporuje";
                    if (lang == (int)eExceptionLanguage.ro) return "Moneda nu este sus&#254;inut&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "currency entered is not supported";
                    if (lang == (int)eExceptionLanguage.sp) return "Divisa no apollada";
                    return "currency entered is not supported";
                // Not in the table. The lang 2 text starts in lower case, unlike most of its
                // neighbours, and is returned as written.
                case (int)ExceptionCodes.EFT_E_DRIVER_BUSY: // 408
                    if (lang == (int)eExceptionLanguage.de) return "mit anderer Operation besch&#228;ftigt";
                    if (lang == (int)eExceptionLanguage.fr) return "Occup&#233; par une autre application";
                    if (lang == (int)eExceptionLanguage.it) return "Il driver &#232; occupato con un'altra operazione";
                    if (lang == (int)eExceptionLanguage.pl) return "Jest zaj&#234;ty wykonywaniem innej operacji";
                    if (lang == (int)eExceptionLanguage.hu) return "M&#225;sik m&#251;velettel elfoglalt";
                    if (lang == (int)eExceptionLanguage.sl) return "Stre&#190;nik zaseden";
                    if (lang == (int)eExceptionLanguage.hr) return "Bavi se s drugom operacijom";
                    if (lang == (int)eExceptionLanguage.cs) return "Zam&#236;stn&#225;n jin&#253;mi v&#253;kony";
                    if (lang == (int)eExceptionLanguage.sk) return "zanepr&#225;zdnen&#225; s inou oper&#225;ciou";
                    if (lang == (int)eExceptionLanguage.ro) return "Ocupat cu alt&#227; opera&#254;iune";
                    if (lang == (int)eExceptionLanguage.bg) return "busy with another operation";
                    if (lang == (int)eExceptionLanguage.sp) return "ocupado con otra operati&#243;n";
                    return "busy with another operation";
                // Not in the table. The lang 12 line repeats the English fallback.
                case (int)ExceptionCodes.EFT_E_JOURNAL_ACCESS: // 409
                    if (lang == (int)eExceptionLanguage.de) return "Journalzugriff fehlgeschlagen";
                    if (lang == (int)eExceptionLanguage.fr) return "L'acc&#232;s au journal a &#233;chou&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Accesso al giornale fallito";
                    if (lang == (int)eExceptionLanguage.pl) return "Dost&#234;p do dziennika nieudany";
                    if (lang == (int)eExceptionLanguage.hu) return "Napl&#243;hozz&#225;f&#233;r&#233;s sikertelen";
                    if (lang == (int)eExceptionLanguage.sl) return "Napaka pri poro&#232;ilu";
                    if (lang == (int)eExceptionLanguage.hr) return "Nije uspjeo pristup &#232;asopisu";
                    if (lang == (int)eExceptionLanguage.cs) return "Chybn&#233; zad&#225;n&#237; k p&#248;&#237;stupu na &#250;&#232;etn&#237; knihu";
                    if (lang == (int)eExceptionLanguage.sk) return "Pr&#237;stup &#190;urn&#225;lu sa nepodaril";
                    if (lang == (int)eExceptionLanguage.ro) return "Accesul la extrasul de cont e&#186;uat";
                    if (lang == (int)eExceptionLanguage.bg) return "journal access failed";
                    if (lang == (int)eExceptionLanguage.sp) return "acceso journal fallido";
                    return "journal access failed";
                // Not in the table. The wording resembles the next shift-closed cases, but this
                // code means the shift must be closed, not that it is closed.
                case (int)ExceptionCodes.EFT_E_CLOSE_SHIFT: // 410
                    if (lang == (int)eExceptionLanguage.de) return "Schicht schliessen";
                    if (lang == (int)eExceptionLanguage.fr) return "Fermer le tour";
                    if (lang == (int)eExceptionLanguage.it) return "Chiudi il turno";
                    if (lang == (int)eExceptionLanguage.pl) return "Zamknij warstw&#234;";
                    if (lang == (int)eExceptionLanguage.hu) return "M&#251;szak lez&#225;r&#225;sa";
                    if (lang == (int)eExceptionLanguage.sl) return "Zaklju&#232;ite izmeno";
                    if (lang == (int)eExceptionLanguage.hr) return "Smjenu zatvoriti";
                    if (lang == (int)eExceptionLanguage.cs) return "Ukon&#232;it sezen&#237;";
                    if (lang == (int)eExceptionLanguage.sk) return "Smenu uzavrie&#187;";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;nchide&#254;i sesiunea";
                    if (lang == (int)eExceptionLanguage.bg) return "close shift";
                    if (lang == (int)eExceptionLanguage.sp) return "cerrar cesi&#243;n";
                    return "close shift";
                // The table maps int 600 here, even though the enum value 600 is
                // EFT_E_AUTH_FAILED. This is a worked case of the two numberings clashing. The
                // reverse lookup gives 600.
                case (int)ExceptionCodes.EFT_E_ECR_TIMEOUT: // 411
                    if (lang == (int)eExceptionLanguage.de) return "Das ECR system hat eine Meldung innerhalb der vorgeschriebenen Zeit nicht beantwortet";
                    if (lang == (int)eExceptionLanguage.fr) return "Le syst&#232;me ECR n'a pas r&#233;pondu au message dans les d&#233;lais";
                    if (lang == (int)eExceptionLanguage.it) return "Il sistema ECR non ha riconosciuto un messaggio nel tempo previsto";
                    if (lang == (int)eExceptionLanguage.pl) return "System ECR nie odpowiedzia&#179; na komunikat w zadanym czasie";
                    if (lang == (int)eExceptionLanguage.hu) return "Az ECR rendszer az &#252;zenetre nem v&#225;laszolt az el&#245;&#237;rt id&#245;n bel&#252;l";
                    if (lang == (int)eExceptionLanguage.sl) return "&#200;asovna omejitev blagajne";
                    if (lang == (int)eExceptionLanguage.hr) return "ECR sustav nije dao odgovor za jednu poruku u predvi&#240;enom vremenu";
                    if (lang == (int)eExceptionLanguage.cs) return "ECR syst&#233;m neodpov&#236;d&#236;l v p&#248;edepsan&#233;m &#232;ase";
                    if (lang == (int)eExceptionLanguage.sk) return "Syst&#233;m ECR nezodpovedal hl&#225;senie v priebehu predp&#237;sanej doby";
                    if (lang == (int)eExceptionLanguage.ro) return "Sistemul ECR nu a r&#227;spuns la un mesaj &#238;n timpul prev&#227;zut";
                    if (lang == (int)eExceptionLanguage.bg) return "the ECR system did not reply to a message in the given time";
                    if (lang == (int)eExceptionLanguage.sp) return "timeout en respuesta de mensaje ECR";
                    return "the ECR system did not reply to a message in the given time";
                // Reached from ints 300 to 306, 400 to 413, 500 to 502 and any int with no row.
                // The English fallback matches the default at the end of the method, but the other
                // languages differ. A code with no case gets English only, while this code follows
                // lang.
                case (int)ExceptionCodes.EFT_E_UNKNOWN_ERROR: // 420
                    if (lang == (int)eExceptionLanguage.de) return "Unbekannter Fehler";
                    if (lang == (int)eExceptionLanguage.fr) return "Erreur g&#233;n&#233;rique";
                    if (lang == (int)eExceptionLanguage.it) return "Errore generico";
                    if (lang == (int)eExceptionLanguage.pl) return "Og&#243;lny b&#179;&#177;d sterownika";
                    if (lang == (int)eExceptionLanguage.hu) return "&#193;ltal&#225;nos eszk&#246;zmeghajt&#243; hiba";
                    if (lang == (int)eExceptionLanguage.sl) return "Splo&#185;na napaka gonilnika";
                    if (lang == (int)eExceptionLanguage.hr) return "Op&#230;a gre&#185;ka pogonskog ure&#240;aja";
                    if (lang == (int)eExceptionLanguage.cs) return "V&#185;eobecn&#225; chyba v zad&#225;n&#237;";
                    if (lang == (int)eExceptionLanguage.sk) return "V&#185;eobecn&#225; chyba ovl&#225;da&#232;ov";
                    if (lang == (int)eExceptionLanguage.ro) return "Eroare general&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "general error";
                    if (lang == (int)eExceptionLanguage.sp) return "error general";
                    return "unknown error";
                // Not in the table. The lang 12 line equals the English fallback.
                case (int)ExceptionCodes.EFT_E_CLIENT_NOT_READY: // 501
                    if (lang == (int)eExceptionLanguage.de) return "Kunde nicht bereit";
                    if (lang == (int)eExceptionLanguage.fr) return "Client pas pr&#234;t";
                    if (lang == (int)eExceptionLanguage.it) return "Utente non pronto";
                    if (lang == (int)eExceptionLanguage.pl) return "Klient nie jest gotowy";
                    if (lang == (int)eExceptionLanguage.hu) return "Az &#252;gyf&#233;l nem &#225;ll k&#233;szen";
                    if (lang == (int)eExceptionLanguage.sl) return "Stranka ni pripravljena";
                    if (lang == (int)eExceptionLanguage.hr) return "Klijent nije spreman";
                    if (lang == (int)eExceptionLanguage.cs) return "Z&#225;kazn&#237;k nen&#237; p&#248;ichyst&#225;n";
                    if (lang == (int)eExceptionLanguage.sk) return "Z&#225;kazn&#237;k nepripraven&#253;";
                    if (lang == (int)eExceptionLanguage.ro) return "Clientul nu este preg&#227;tit";
                    if (lang == (int)eExceptionLanguage.bg) return "customer not ready";
                    if (lang == (int)eExceptionLanguage.sp) return "cliente no listo";
                    return "customer not ready";
                // The table maps int 552 here, and the reverse lookup returns 552.
                case (int)ExceptionCodes.EFT_E_CARD_REMOVED: // 503
                    if (lang == (int)eExceptionLanguage.de) return "Karte entfernt";
                    if (lang == (int)eExceptionLanguage.fr) return "Carte retir&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Carta rimossa";
                    if (lang == (int)eExceptionLanguage.pl) return "Karta wyj&#234;ta";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#225;rtya elt&#225;vol&#237;tva";
                    if (lang == (int)eExceptionLanguage.sl) return "Kartica odstranjena";
                    if (lang == (int)eExceptionLanguage.hr) return "Kartica je uklonjena";
                    if (lang == (int)eExceptionLanguage.cs) return "Karta odstran&#236;na";
                    if (lang == (int)eExceptionLanguage.sk) return "Karta odstr&#225;nen&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Card &#238;ndep&#227;rtat";
                    if (lang == (int)eExceptionLanguage.bg) return "card removed";
                    if (lang == (int)eExceptionLanguage.sp) return "tarjeta retirada";
                    return "card removed";
                // Language by language, these texts match those of EFT_E_AUTH_SHIFT_CLOSED, except
                // that the lang 8 line differs in its last letter. Keep the two cases in step when
                // editing.
                case (int)ExceptionCodes.EFT_E_SHIFT_CLOSED: // 504
                    if (lang == (int)eExceptionLanguage.de) return "Schicht geschlossen";
                    if (lang == (int)eExceptionLanguage.fr) return "Tour ferm&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Turno chiuso";
                    if (lang == (int)eExceptionLanguage.pl) return "Warstwa zamkni&#234;ta";
                    if (lang == (int)eExceptionLanguage.hu) return "M&#251;szak lez&#225;rva";
                    if (lang == (int)eExceptionLanguage.sl) return "Izmena zaklju&#232;ena";
                    if (lang == (int)eExceptionLanguage.hr) return "Smjena je zatvorena";
                    if (lang == (int)eExceptionLanguage.cs) return "Sezen&#237; ukon&#232;eno";
                    if (lang == (int)eExceptionLanguage.sk) return "Smena uzavret&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiune &#238;nchis&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "shift closed";
                    if (lang == (int)eExceptionLanguage.sp) return "cesi&#243;n cerrada";
                    return "shift closed";
                // The English fallback is shorter than the lang 12 text, so English and lang 12
                // callers see different wording for this code.
                case (int)ExceptionCodes.EFT_E_CARD_NOT_REMOVED: // 505
                    if (lang == (int)eExceptionLanguage.de) return "Karte entfernen";
                    if (lang == (int)eExceptionLanguage.fr) return "Retirer la carte";
                    if (lang == (int)eExceptionLanguage.it) return "Rimuovi la carta";
                    if (lang == (int)eExceptionLanguage.pl) return "Wyjmij ostatni&#177; kart&#234;";
                    if (lang == (int)eExceptionLanguage.hu) return "Utols&#243; k&#225;rtya elt&#225;vol&#237;tsa";
                    if (lang == (int)eExceptionLanguage.sl) return "Odstranite prej&#185;njo kartico";
                    if (lang == (int)eExceptionLanguage.hr) return "Zadnju karticu ukloniti";
                    if (lang == (int)eExceptionLanguage.cs) return "Odstranit posledn&#237; kartu";
                    if (lang == (int)eExceptionLanguage.sk) return "posledn&#250; kartu odstr&#225;ni&#187;";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;ndep&#227;rta&#254;i cardul precedent";
                    if (lang == (int)eExceptionLanguage.bg) return "remove preceeding card";
                    if (lang == (int)eExceptionLanguage.sp) return "retirar tarjeta precedente";
                    return "remove card";
                // Reached from ints 601 and 602. The reverse lookup returns 601, the first row.
                case (int)ExceptionCodes.EFT_E_TRY_LATER: // 506
                    if (lang == (int)eExceptionLanguage.de) return "Sp&#228;ter versuchen";
                    if (lang == (int)eExceptionLanguage.fr) return "Essayer plus tard";
                    if (lang == (int)eExceptionLanguage.it) return "Riprovare pi&#249; tardi";
                    if (lang == (int)eExceptionLanguage.pl) return "Spr&#243;buj p&#243;&#188;niej";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#233;s&#245;bbi pr&#243;b&#225;lkoz&#225;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Poskusite kasneje";
                    if (lang == (int)eExceptionLanguage.hr) return "Kasnije poku&#185;ati";
                    if (lang == (int)eExceptionLanguage.cs) return "Zkusit pozd&#236;ji";
                    if (lang == (int)eExceptionLanguage.sk) return "Sk&#250;ste to nesk&#244;r";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;ncerca&#254;i mai t&#226;rziu";
                    if (lang == (int)eExceptionLanguage.bg) return "try later";
                    if (lang == (int)eExceptionLanguage.sp) return "intentar mas tarde";
                    return "try later";
                // Not in the table. The lang 2 text is plain ASCII and passes through ConvText
                // unchanged.
                case (int)ExceptionCodes.EFT_E_AMOUNT_ZERO: // 507
                    if (lang == (int)eExceptionLanguage.de) return "Betrag is null";
                    if (lang == (int)eExceptionLanguage.fr) return "Le montant est z&#233;ro";
                    if (lang == (int)eExceptionLanguage.it) return "L'importo &#232; zero";
                    if (lang == (int)eExceptionLanguage.pl) return "Kwota wynosi zero";
                    if (lang == (int)eExceptionLanguage.hu) return "Az &#246;sszeg nulla";
                    if (lang == (int)eExceptionLanguage.sl) return "Znesek ni&#232;";
                    if (lang == (int)eExceptionLanguage.hr) return "Iznos je ni&#185;tica";
                    if (lang == (int)eExceptionLanguage.cs) return "&#200;&#225;stka je na nule";
                    if (lang == (int)eExceptionLanguage.sk) return "&#200;iastka je nulov&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Valoare zero";
                    if (lang == (int)eExceptionLanguage.bg) return "amount is zero";
                    if (lang == (int)eExceptionLanguage.sp) return "importe es cero";
                    return "amount is zero";
                // Not in the table. The texts are short and mostly without references.
                case (int)ExceptionCodes.EFT_E_NOT_ALLOWED: // 508
                    if (lang == (int)eExceptionLanguage.de) return "Nicht erlaubt";
                    if (lang == (int)eExceptionLanguage.fr) return "Pas permis";
                    if (lang == (int)eExceptionLanguage.it) return "Non permesso";
                    if (lang == (int)eExceptionLanguage.pl) return "Niedozwolone";
                    if (lang == (int)eExceptionLanguage.hu) return "Nem megengedett";
                    if (lang == (int)eExceptionLanguage.sl) return "Ni dovoljeno";
                    if (lang == (int)eExceptionLanguage.hr) return "Nije dopu&#185;teno";
                    if (lang == (int)eExceptionLanguage.cs) return "Nedovoleno";
                    if (lang == (int)eExceptionLanguage.sk) return "Nedovolen&#233;";
                    if (lang == (int)eExceptionLanguage.ro) return "Nu este permis";
                    if (lang == (int)eExceptionLanguage.bg) return "not allowed";
                    if (lang == (int)eExceptionLanguage.sp) return "no permitido";
                    return "not allowed";
                // The table maps int 702 here, and the reverse lookup returns 702. Lang 9 and lang
                // 10 share one string.
                case (int)ExceptionCodes.EFT_E_WRONG_CASHIER: // 509
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Kassierernummer";
                    if (lang == (int)eExceptionLanguage.fr) return "Num&#233;ro de caissier pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Numero cassiere non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny numer kasjera";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen p&#233;nzt&#225;ros-sz&#225;m";
                    if (lang == (int)eExceptionLanguage.sl) return "Napa&#232;en blagajnik";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravan broj blagajnika";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#233; &#232;&#237;slo pokladn&#237;ka";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#233; &#232;&#237;slo pokladn&#237;ka";
                    if (lang == (int)eExceptionLanguage.ro) return "Num&#227;r identificare casier invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid cashier number";
                    if (lang == (int)eExceptionLanguage.sp) return "numero cajero invalido";
                    return "invalid cashier number";
                // The table maps int 703 here, and the reverse lookup returns 703.
                case (int)ExceptionCodes.EFT_E_WRONG_ECRID: // 510
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige ECR ID";
                    if (lang == (int)eExceptionLanguage.fr) return "Num&#233;ro ECR pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "ID ECR non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny nr ident. ECR";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen ECR azonos&#237;t&#243;";
                    if (lang == (int)eExceptionLanguage.sl) return "Napa&#232;na &#185;t. blagajne";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravan ECR id";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#225; ECR identifikace";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#233; ECR ID";
                    if (lang == (int)eExceptionLanguage.ro) return "ID ECR invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid ECR ID";
                    if (lang == (int)eExceptionLanguage.sp) return "ECR ID invalido";
                    return "invalid ECR ID";
                // Not in the table. Code 511 reaches ErrorText only through direct construction.
                case (int)ExceptionCodes.EFT_E_WRONG_PRINTMODE: // 511
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltiger Printmodus";
                    if (lang == (int)eExceptionLanguage.fr) return "Mode d'impression pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Modo stampa non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny tryb drukowania";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen nyomtat&#225;si m&#243;d";
                    if (lang == (int)eExceptionLanguage.sl) return "Napa&#232;en na&#232;in tiskanja";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravan na&#232;in &#185;tampanja";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#253; Printmodus";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#253; re&#190;im tla&#232;e";
                    if (lang == (int)eExceptionLanguage.ro) return "Mod de printare invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid print mode";
                    if (lang == (int)eExceptionLanguage.sp) return "modo impreso invalido";
                    return "invalid print mode";
                // Not in the table. Lang 9 and lang 10 return the same string.
                case (int)ExceptionCodes.EFT_E_WRONG_TERMINAL: // 512
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltiges Terminal";
                    if (lang == (int)eExceptionLanguage.fr) return "Terminal pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Terminale non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny terminal";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen termin&#225;l";
                    if (lang == (int)eExceptionLanguage.sl) return "Napa&#232;en terminal";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravan terminal";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#253; termin&#225;l";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#253; termin&#225;l";
                    if (lang == (int)eExceptionLanguage.ro) return "Terminal invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid terminal";
                    if (lang == (int)eExceptionLanguage.sp) return "terminal invalido";
                    return "invalid terminal";
                // Not in the table. The meaning is close to the close-shift case above, but the
                // texts are separate.
                case (int)ExceptionCodes.EFT_E_NEED_BALANCE: // 513
                    if (lang == (int)eExceptionLanguage.de) return "Tagesabschluss ausf&#252;hren";
                    if (lang == (int)eExceptionLanguage.fr) return "Effectuer le bouclement journalier";
                    if (lang == (int)eExceptionLanguage.it) return "Eseguire la chiusura giornaliera";
                    if (lang == (int)eExceptionLanguage.pl) return "Wykonaj zamkni&#234;cie dnia";
                    if (lang == (int)eExceptionLanguage.hu) return "Napi z&#225;r&#225;s v&#233;grehajt&#225;sa";
                    if (lang == (int)eExceptionLanguage.sl) return "Potrebna poravnava";
                    if (lang == (int)eExceptionLanguage.hr) return "Izvesti saldo";
                    if (lang == (int)eExceptionLanguage.cs) return "Prov&#233;st denn&#237; uz&#225;v&#236;rku";
                    if (lang == (int)eExceptionLanguage.sk) return "Vykona&#187; denn&#250; uz&#225;vierku";
                    if (lang == (int)eExceptionLanguage.ro) return "Este necesar&#227; balan&#254;a zilei";
                    if (lang == (int)eExceptionLanguage.bg) return "carry out daily closing";
                    if (lang == (int)eExceptionLanguage.sp) return "realizar liquidaci&#243;on diaria";
                    return "carry out daily closing";
                // Reached from ints 700 and 701, with 700 returned in reverse. The lang 4 text is
                // identical to the lang 4 text of the device-command-failed case.
                case (int)ExceptionCodes.EFT_E_REQUEST_FAILED: // 514
                    if (lang == (int)eExceptionLanguage.de) return "Anfrage fehlgeschlagen";
                    if (lang == (int)eExceptionLanguage.fr) return "La requ&#234;te a &#233;chou&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Richiesta fallita";
                    if (lang == (int)eExceptionLanguage.pl) return "Zapytanie nieudane";
                    if (lang == (int)eExceptionLanguage.hu) return "Lek&#233;rdez&#233;s sikertelen";
                    if (lang == (int)eExceptionLanguage.sl) return "Povpra&#185;evanje neuspe&#185;no";
                    if (lang == (int)eExceptionLanguage.hr) return "Nije uspjeo upit";
                    if (lang == (int)eExceptionLanguage.cs) return "Dotaz se nezda&#248;il";
                    if (lang == (int)eExceptionLanguage.sk) return "Dotaz sa nepodaril";
                    if (lang == (int)eExceptionLanguage.ro) return "Solicitare nereu&#186;it&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "request failed";
                    if (lang == (int)eExceptionLanguage.sp) return "request fallida";
                    return "request failed";
                // Reached from ints 52, 53 and 202. The reverse lookup returns 52.
                case (int)ExceptionCodes.EFT_E_UNSUPPORTED_FUNCTION: // 515
                    if (lang == (int)eExceptionLanguage.de) return "Funktion wird nicht unterst&#252;tzt";
                    if (lang == (int)eExceptionLanguage.fr) return "Fonction pas support&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Funzione non supportata";
                    if (lang == (int)eExceptionLanguage.pl) return "Funkcja nieobs&#179;ugiwana";
                    if (lang == (int)eExceptionLanguage.hu) return "A funkci&#243; nem t&#225;mogatott";
                    if (lang == (int)eExceptionLanguage.sl) return "Funkcija ni podprta";
                    if (lang == (int)eExceptionLanguage.hr) return "Funkcija nije podr&#190;ana";
                    if (lang == (int)eExceptionLanguage.cs) return "Funkce nejsou syst&#233;mem podpo&#248;eny";
                    if (lang == (int)eExceptionLanguage.sk) return "Funkcia sa nepodporuje";
                    if (lang == (int)eExceptionLanguage.ro) return "Func&#254;ia nu este sprijinit&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "function not supported";
                    if (lang == (int)eExceptionLanguage.sp) return "funci&#243;n no apollada";
                    return "function not supported";
                // Language by language, these texts equal those of EFT_E_AUTH_FILL_IN_VOUCHER,
                // except the lang 8 line, which uses a different word order. Not in the table.
                case (int)ExceptionCodes.EFT_E_AUTH_FILL_IN_VOUCHER_: // 516
                    if (lang == (int)eExceptionLanguage.de) return "Notbeleg ausf&#252;llen";
                    if (lang == (int)eExceptionLanguage.fr) return "Compl&#233;ter le justificatif";
                    if (lang == (int)eExceptionLanguage.it) return "Compilare il voucher";
                    if (lang == (int)eExceptionLanguage.pl) return "Wype&#179;nij dow&#243;d awaryjny";
                    if (lang == (int)eExceptionLanguage.hu) return "V&#233;szbizonylat kit&#246;lt&#233;se";
                    if (lang == (int)eExceptionLanguage.sl) return "Izpolnite kupon";
                    if (lang == (int)eExceptionLanguage.hr) return "Potvrdu za nu&#190;du ispuniti";
                    if (lang == (int)eExceptionLanguage.cs) return "Vyplnit nouzov&#253; doklad";
                    if (lang == (int)eExceptionLanguage.sk) return "N&#250;dzov&#253; doklad vyplni&#187;";
                    if (lang == (int)eExceptionLanguage.ro) return "Completa&#254;i voucher-ul";
                    if (lang == (int)eExceptionLanguage.bg) return "fill in emergency slip";
                    if (lang == (int)eExceptionLanguage.sp) return "complementar comprobante";
                    return "fill in emergency slip";
                // The lang 4 text is identical to the request-failed text, so lang 4 callers
                // cannot tell these two codes apart from the message. Not in the table.
                case (int)ExceptionCodes.EFT_E_DEVICE_COMMAND_FAILED: // 517
                    if (lang == (int)eExceptionLanguage.de) return "Das angegebene Control Kommando ist fehlgeschlagen";
                    if (lang == (int)eExceptionLanguage.fr) return "La commande de contr&#244;le indiqu&#233;e a &#233;chou&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Richiesta fallita";
                    if (lang == (int)eExceptionLanguage.pl) return "Podane polecenie kontrolne niepoprawne";
                    if (lang == (int)eExceptionLanguage.hu) return "A megadott ellen&#245;rz&#245; parancs sikertelen";
                    if (lang == (int)eExceptionLanguage.sl) return "Krmilni ukaz ni uspel";
                    if (lang == (int)eExceptionLanguage.hr) return "Nije uspjeo navedeni kontrolni upravlja&#232;ki ure&#240;aj";
                    if (lang == (int)eExceptionLanguage.cs) return "Zadan&#233; Control Kommando se nezda&#248;ilo";
                    if (lang == (int)eExceptionLanguage.sk) return "Uveden&#253; pr&#237;kaz Control sa nepodaril";
                    if (lang == (int)eExceptionLanguage.ro) return "Comanda de control nereu&#186;it&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "the control command entry has failed";
                    if (lang == (int)eExceptionLanguage.sp) return "comando control fallido";
                    return "the control command entry has failed";
                // Not in the table. The lang 12 line repeats the English fallback.
                case (int)ExceptionCodes.EFT_E_ICC_TIMEOUT: // 518
                    if (lang == (int)eExceptionLanguage.de) return "ICC-Control Kommando Timeout";
                    if (lang == (int)eExceptionLanguage.fr) return "Time-out commande contr&#244;le ICC";
                    if (lang == (int)eExceptionLanguage.it) return "ICC timeout";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczenie czasu polecenia kontrolnego ICC";
                    if (lang == (int)eExceptionLanguage.hu) return "ICC-vez&#233;rl&#233;si utas&#237;t&#225;s id&#245;t&#250;ll&#233;p&#233;s";
                    if (lang == (int)eExceptionLanguage.sl) return "ICC ukaz prekinjen";
                    if (lang == (int)eExceptionLanguage.hr) return "Vremenski prekid icc kontrolnog upravlja&#232;kog ure&#240;aja";
                    if (lang == (int)eExceptionLanguage.cs) return "ICC Kommando vypr&#185;ela doba";
                    if (lang == (int)eExceptionLanguage.sk) return "ICC-Control pr&#237;kaz &#200;asov&#253; limit";
                    if (lang == (int)eExceptionLanguage.ro) return "Comanda ICC &#238;ntrerupt&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "ICC control command timeout";
                    if (lang == (int)eExceptionLanguage.sp) return "ICC control comando timeout";
                    return "ICC control command timeout";
                // Not in the table. Despite the removal wording, the fallback says no card is
                // present.
                case (int)ExceptionCodes.EFT_E_ICC_CARD_IS_REMOVED: // 519
                    if (lang == (int)eExceptionLanguage.de) return "ICC keine Karte";
                    if (lang == (int)eExceptionLanguage.fr) return "ICC pas de carte";
                    if (lang == (int)eExceptionLanguage.it) return "ICC carta rimossa";
                    if (lang == (int)eExceptionLanguage.pl) return "ICC - brak karty";
                    if (lang == (int)eExceptionLanguage.hu) return "ICC nincs k&#225;rtya";
                    if (lang == (int)eExceptionLanguage.sl) return "ICC ni kartice";
                    if (lang == (int)eExceptionLanguage.hr) return "Icc nema kartice";
                    if (lang == (int)eExceptionLanguage.cs) return "ICC chyb&#237; karta";
                    if (lang == (int)eExceptionLanguage.sk) return "ICC &#190;iadna karta";
                    if (lang == (int)eExceptionLanguage.ro) return "ICC lips&#227; card";
                    if (lang == (int)eExceptionLanguage.bg) return "ICC no card";
                    if (lang == (int)eExceptionLanguage.sp) return "ICC no tarjeta";
                    return "ICC no card";
                // Not in the table. Lang 9 keeps the English word Reply inside its text.
                case (int)ExceptionCodes.EFT_E_INVALID_FORMAT_TRM_REPLY: // 520
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltiges Format in Reply";
                    if (lang == (int)eExceptionLanguage.fr) return "Format de r&#233;ponse incorrect";
                    if (lang == (int)eExceptionLanguage.it) return "Formato non valido in reply";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny format w odpowiedzi";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen v&#225;lasz-form&#225;tum";
                    if (lang == (int)eExceptionLanguage.sl) return "Napaka formata v odgovoru";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravan oblik u odgovoru";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#253; form&#225;t v Reply";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#253; form&#225;t v odpovedi";
                    if (lang == (int)eExceptionLanguage.ro) return "Format de r&#227;spuns invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid format in reply";
                    if (lang == (int)eExceptionLanguage.sp) return "formato respuesta invalido";
                    return "invalid format in reply";
                // Reached from ints 705 to 708. The reverse lookup returns 705.
                case (int)ExceptionCodes.EFT_E_TRM_BUSY: // 521
                    if (lang == (int)eExceptionLanguage.de) return "Das Terminal ist besch&#228;ftigt";
                    if (lang == (int)eExceptionLanguage.fr) return "Le terminal est occup&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Terminale occupato";
                    if (lang == (int)eExceptionLanguage.pl) return "Terminal jest zaj&#234;ty";
                    if (lang == (int)eExceptionLanguage.hu) return "A termin&#225;l elfoglalt";
                    if (lang == (int)eExceptionLanguage.sl) return "Terminal zaseden";
                    if (lang == (int)eExceptionLanguage.hr) return "Terminal je zauzet";
                    if (lang == (int)eExceptionLanguage.cs) return "Termin&#225;l obsazen";
                    if (lang == (int)eExceptionLanguage.sk) return "Termin&#225;l je zanepr&#225;zdnen&#253;";
                    if (lang == (int)eExceptionLanguage.ro) return "Terminalul este ocupat";
                    if (lang == (int)eExceptionLanguage.bg) return "terminal is busy";
                    if (lang == (int)eExceptionLanguage.sp) return "terminal ocupado";
                    return "terminal is busy";
                // Reached from ints 805, 806, 813 to 815, 817 and 818. The reverse lookup returns
                // 805. The English fallback says rejected even though the code is named failed.
                case (int)ExceptionCodes.EFT_E_AUTH_FAILED: // 600
                    if (lang == (int)eExceptionLanguage.de) return "Autorisation abgelehnt";
                    if (lang == (int)eExceptionLanguage.fr) return "Autorisation refus&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Autorizzazione fallita";
                    if (lang == (int)eExceptionLanguage.pl) return "Autoryzacja odrzucona";
                    if (lang == (int)eExceptionLanguage.hu) return "J&#243;v&#225;hagy&#225;s elutas&#237;tva";
                    if (lang == (int)eExceptionLanguage.sl) return "Avtorizacija neuspe&#185;na";
                    if (lang == (int)eExceptionLanguage.hr) return "Autorizacija je odbijena";
                    if (lang == (int)eExceptionLanguage.cs) return "Autorizace zam&#237;tnuta";
                    if (lang == (int)eExceptionLanguage.sk) return "Autoriz&#225;cia zamietnut&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Autorizare nereu&#186;it&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "authorization rejected";
                    if (lang == (int)eExceptionLanguage.sp) return "autorizati&#243;n fallida";
                    return "authorization rejected";
                // Reached from ints 704, 807 and 809 to 811. The reverse lookup returns 704. Every
                // text mentions a simulation version except lang 7.
                case (int)ExceptionCodes.EFT_E_AUTH_DENIED: // 601
                    if (lang == (int)eExceptionLanguage.de) return "Autorisation abgelehnt (Simulation Version)";
                    if (lang == (int)eExceptionLanguage.fr) return "Autorisation refus&#233;e (version simulation)";
                    if (lang == (int)eExceptionLanguage.it) return "Autorizazzione rifiutata (Simulation Version)";
                    if (lang == (int)eExceptionLanguage.pl) return "Autoryzacja odrzucona (symulacja wersji)";
                    if (lang == (int)eExceptionLanguage.hu) return "J&#243;v&#225;hagy&#225;s elutas&#237;tva (szimul&#225;ci&#243;s verzi&#243;)";
                    if (lang == (int)eExceptionLanguage.sl) return "Avtorizacija zavrnjena";
                    if (lang == (int)eExceptionLanguage.hr) return "Autorizacija je odbijena (simultana verzija)";
                    if (lang == (int)eExceptionLanguage.cs) return "Autorizace zam&#237;tnuta (Simulation Version)";
                    if (lang == (int)eExceptionLanguage.sk) return "Autoriz&#225;cia zamietnut&#225; (Simul&#225;cia Verzia)";
                    if (lang == (int)eExceptionLanguage.ro) return "Autorizare respins&#227; (versiunea simulat&#227;)";
                    if (lang == (int)eExceptionLanguage.bg) return "authorization denied (simulation version)";
                    if (lang == (int)eExceptionLanguage.sp) return "autorizati&#243;n denegada (simulation version)";
                    return "authorization denied (simulation version)";
                // The table maps int 801 here, and the reverse lookup returns 801.
                case (int)ExceptionCodes.EFT_E_AUTH_LIMIT_EXCEEDED: // 602
                    if (lang == (int)eExceptionLanguage.de) return "Limite &#252;berschritten";
                    if (lang == (int)eExceptionLanguage.fr) return "Limite d&#233;pass&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Limite superato";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczono limity";
                    if (lang == (int)eExceptionLanguage.hu) return "Limitek t&#250;ll&#233;pve";
                    if (lang == (int)eExceptionLanguage.sl) return "Omejitev prese&#190;ena";
                    if (lang == (int)eExceptionLanguage.hr) return "Limiti su prekora&#232;eni";
                    if (lang == (int)eExceptionLanguage.cs) return "P&#248;ekro&#232;en&#237; limit&#249;";
                    if (lang == (int)eExceptionLanguage.sk) return "Limity prekro&#232;en&#233;";
                    if (lang == (int)eExceptionLanguage.ro) return "Limit&#227; dep&#227;&#186;it&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "limit exceeded";
                    if (lang == (int)eExceptionLanguage.sp) return "limite superado";
                    return "limit exceeded";
                // The table maps int 812 here, and the reverse lookup returns 812.
                case (int)ExceptionCodes.EFT_E_AUTH_DOUBLE_OPERATION: // 603
                    if (lang == (int)eExceptionLanguage.de) return "Doppeloperation";
                    if (lang == (int)eExceptionLanguage.fr) return "Op&#233;ration double";
                    if (lang == (int)eExceptionLanguage.it) return "Doppia operazione";
                    if (lang == (int)eExceptionLanguage.pl) return "Operacja podw&#243;jna";
                    if (lang == (int)eExceptionLanguage.hu) return "Dupla m&#251;velet";
                    if (lang == (int)eExceptionLanguage.sl) return "Dvojni postopek";
                    if (lang == (int)eExceptionLanguage.hr) return "Dvostruka operacija";
                    if (lang == (int)eExceptionLanguage.cs) return "Dvojit&#225; operace";
                    if (lang == (int)eExceptionLanguage.sk) return "Dvojit&#225; oper&#225;cia";
                    if (lang == (int)eExceptionLanguage.ro) return "Opera&#254;iune dubl&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "duplicate operation";
                    if (lang == (int)eExceptionLanguage.sp) return "operaci&#243;on doble";
                    return "duplicate operation";
                // The table maps int 550 here, and the alias errUserAborted has the same value.
                // The reverse lookup returns 550.
                case (int)ExceptionCodes.EFT_E_AUTH_CARDHOLDER_ABORT: // 604
                    if (lang == (int)eExceptionLanguage.de) return "Stopp des Kunden";
                    if (lang == (int)eExceptionLanguage.fr) return "Interruption du client";
                    if (lang == (int)eExceptionLanguage.it) return "Interruzione del titolare carta";
                    if (lang == (int)eExceptionLanguage.pl) return "Zatrzymanie klienta";
                    if (lang == (int)eExceptionLanguage.hu) return "Le&#225;ll&#237;t&#225;s az &#252;gyf&#233;l &#225;ltal";
                    if (lang == (int)eExceptionLanguage.sl) return "&#200;asovna omejitev imetnika kartice";
                    if (lang == (int)eExceptionLanguage.hr) return "Klijentov stop";
                    if (lang == (int)eExceptionLanguage.cs) return "Zastaven&#237; z&#225;kazn&#237;kem";
                    if (lang == (int)eExceptionLanguage.sk) return "Stop z&#225;kazn&#237;kov";
                    if (lang == (int)eExceptionLanguage.ro) return "Utilizator de card oprit";
                    if (lang == (int)eExceptionLanguage.bg) return "cardholder abort";
                    if (lang == (int)eExceptionLanguage.sp) return "interrupci&#243;on del cliente";
                    return "cardholder abort";
                // The table maps int 551 here, and the reverse lookup returns 551.
                case (int)ExceptionCodes.EFT_E_AUTH_CARDHOLDER_TIMEOUT: // 605
                    if (lang == (int)eExceptionLanguage.de) return "Timeout Kunde";
                    if (lang == (int)eExceptionLanguage.fr) return "Time-out du client";
                    if (lang == (int)eExceptionLanguage.it) return "Timeout del titolare carta";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczenie czasu klienta";
                    if (lang == (int)eExceptionLanguage.hu) return "&#220;gyf&#233;l id&#245;t&#250;ll&#233;p&#233;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Prekinitev s strani imetnika kartice";
                    if (lang == (int)eExceptionLanguage.hr) return "Klijentov vremenski prekid";
                    if (lang == (int)eExceptionLanguage.cs) return "Time out z&#225;kazn&#237;k";
                    if (lang == (int)eExceptionLanguage.sk) return "&#200;asov&#253; limit Z&#225;kazn&#237;k";
                    if (lang == (int)eExceptionLanguage.ro) return "Utilizator de card &#238;ntrerupt";
                    if (lang == (int)eExceptionLanguage.bg) return "cardholder timeout";
                    if (lang == (int)eExceptionLanguage.sp) return "timeout del cliente";
                    return "cardholder timeout";
                // Not in the table. Each text joins two statements with a comma, which ConvText
                // leaves as is.
                case (int)ExceptionCodes.EFT_E_AUTH_REVERSAL_INVALID: // 606
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Referenznummer, Storno ung&#252;ltig";
                    if (lang == (int)eExceptionLanguage.fr) return "Num&#233;ro de r&#233;f&#233;rence pas valable, annulation impossible";
                    if (lang == (int)eExceptionLanguage.it) return "Numero di riferimento non valido, storno non possibile";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny nr referencyjny, storno niepoprawne";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen referenciasz&#225;m, sztorn&#243; &#233;rv&#233;nytelen";
                    if (lang == (int)eExceptionLanguage.sl) return "Razveljavitev neveljavna";
                    if (lang == (int)eExceptionLanguage.hr) return "Nevaljani referentni broj, nevaljan storno";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#233; &#232;&#237;slo &#250;daj&#249;, storno neplatn&#233;";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#233; referen&#232;n&#233; &#232;&#237;slo, storno neplatn&#233;";
                    if (lang == (int)eExceptionLanguage.ro) return "Num&#227;r de referin&#254;&#227; invalid, stornare invalid&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid reference number, annulation invalid";
                    if (lang == (int)eExceptionLanguage.sp) return "numero referente invalido, anulaci&#243;on invalida";
                    return "invalid reference number, annulation invalid";
                // Not in the table. These texts are repeated from the shift-closed case above,
                // apart from the lang 8 line.
                case (int)ExceptionCodes.EFT_E_AUTH_SHIFT_CLOSED: // 607
                    if (lang == (int)eExceptionLanguage.de) return "Schicht geschlossen";
                    if (lang == (int)eExceptionLanguage.fr) return "Tour ferm&#233;";
                    if (lang == (int)eExceptionLanguage.it) return "Turno chiuso";
                    if (lang == (int)eExceptionLanguage.pl) return "Warstwa zamkni&#234;ta";
                    if (lang == (int)eExceptionLanguage.hu) return "M&#251;szak lez&#225;rva";
                    if (lang == (int)eExceptionLanguage.sl) return "Izmena zaklju&#232;ena";
                    if (lang == (int)eExceptionLanguage.hr) return "Smjena je zatvoren";
                    if (lang == (int)eExceptionLanguage.cs) return "Sezen&#237; ukon&#232;eno";
                    if (lang == (int)eExceptionLanguage.sk) return "Smena uzavret&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiune &#238;nchis&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "shift closed";
                    if (lang == (int)eExceptionLanguage.sp) return "cesi&#243;n cerrada";
                    return "shift closed";
                // Not in the table. The lang 12 line equals the fallback.
                case (int)ExceptionCodes.EFT_E_AUTH_UNKNOWN_TRANSACTION: // 610
                    if (lang == (int)eExceptionLanguage.de) return "Unbekannte Transaktion";
                    if (lang == (int)eExceptionLanguage.fr) return "Transaction inconnue";
                    if (lang == (int)eExceptionLanguage.it) return "Transazione sconosciuta";
                    if (lang == (int)eExceptionLanguage.pl) return "Nieznana transakcja";
                    if (lang == (int)eExceptionLanguage.hu) return "Ismeretlen tranzakci&#243;";
                    if (lang == (int)eExceptionLanguage.sl) return "Neznana transakcija";
                    if (lang == (int)eExceptionLanguage.hr) return "Nepoznata transakcija";
                    if (lang == (int)eExceptionLanguage.cs) return "Nezn&#225;m&#225; transakce";
                    if (lang == (int)eExceptionLanguage.sk) return "Nezn&#225;ma transakcia";
                    if (lang == (int)eExceptionLanguage.ro) return "Tranzac&#254;ie necunoscut&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "unknown transaction";
                    if (lang == (int)eExceptionLanguage.sp) return "transacci&#243;n desconocida";
                    return "unknown transaction";
                // Reached from ints 800, 802 and 803. The reverse lookup returns 800. The lang 13
                // text is shorter than the others.
                case (int)ExceptionCodes.EFT_E_AUTH_CASH_OR_OTHER_CARD: // 611
                    if (lang == (int)eExceptionLanguage.de) return "Bar bezahlen oder andere Karte";
                    if (lang == (int)eExceptionLanguage.fr) return "Paiement comptant ou avec une autre carte";
                    if (lang == (int)eExceptionLanguage.it) return "Pagare a contanti o con un'altra carta";
                    if (lang == (int)eExceptionLanguage.pl) return "Zap&#179;a&#230; got&#243;wk&#177; lub inn&#177; kart&#177;";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#233;szp&#233;nzes fizet&#233;s vagy m&#225;sik k&#225;rtya";
                    if (lang == (int)eExceptionLanguage.sl) return "Gotovina ali druga kartica";
                    if (lang == (int)eExceptionLanguage.hr) return "Platiti u gotovini ili druge kartice";
                    if (lang == (int)eExceptionLanguage.cs) return "V&#253;plata v hotovosti, nebo jinou kartu";
                    if (lang == (int)eExceptionLanguage.sk) return "Plati&#187; v hotovosti alebo in&#225; karta";
                    if (lang == (int)eExceptionLanguage.ro) return "Achita&#254;i numerar sau utiliza&#254;i alt card";
                    if (lang == (int)eExceptionLanguage.bg) return "pay with cash or other card";
                    if (lang == (int)eExceptionLanguage.sp) return "pagar con otra tarjeta";
                    return "pay with cash or other card";
                // Not in the table. The lang 12 line repeats the English fallback.
                case (int)ExceptionCodes.EFT_E_AUTH_CASH_PICKUP_REFUSED: // 612
                    if (lang == (int)eExceptionLanguage.de) return "Barbezug nicht m&#246;glich";
                    if (lang == (int)eExceptionLanguage.fr) return "Retrait d'esp&#232;ces impossible";
                    if (lang == (int)eExceptionLanguage.it) return "Prelievo contanti non possibile";
                    if (lang == (int)eExceptionLanguage.pl) return "Pobranie got&#243;wki niemo&#191;liwe";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#233;szp&#233;nzes v&#225;s&#225;rl&#225;s nem lehets&#233;ges";
                    if (lang == (int)eExceptionLanguage.sl) return "Prevzem denarja zavrnjen";
                    if (lang == (int)eExceptionLanguage.hr) return "Podizanje gotovine nije mogu&#230;e";
                    if (lang == (int)eExceptionLanguage.cs) return "V&#253;plata v hotovosti nen&#237; mo&#190;n&#225;";
                    if (lang == (int)eExceptionLanguage.sk) return "V&#253;ber hotovosti nemo&#190;n&#253;";
                    if (lang == (int)eExceptionLanguage.ro) return "Retragere numerar refuzat&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "cash withdrawal not possible";
                    if (lang == (int)eExceptionLanguage.sp) return "retirar efectivo no posible";
                    return "cash withdrawal not possible";
                // Not in the table. The cash-limit wording is kept separate from the general
                // limit-exceeded case.
                case (int)ExceptionCodes.EFT_E_AUTH_CASH_LIMIT_EXCEEDED: // 613
                    if (lang == (int)eExceptionLanguage.de) return "Limite Barbezug &#252;berschritten";
                    if (lang == (int)eExceptionLanguage.fr) return "Limite de retrait d'esp&#232;ces d&#233;pass&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Limite prelievo superato";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczono limit pobrania got&#243;wki";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#233;szp&#233;nzes v&#225;s&#225;rl&#225;s hat&#225;r&#233;rt&#233;ke t&#250;ll&#233;pve";
                    if (lang == (int)eExceptionLanguage.sl) return "Gotovinska omejitev prese&#190;ena";
                    if (lang == (int)eExceptionLanguage.hr) return "Prekora&#232;eni limiti za podizanje gotovine";
                    if (lang == (int)eExceptionLanguage.cs) return "Limity pro v&#253;platu v hotovosti p&#248;ekro&#232;eny";
                    if (lang == (int)eExceptionLanguage.sk) return "Limity v&#253;beru hotovosti prekro&#232;en&#233;";
                    if (lang == (int)eExceptionLanguage.ro) return "Dep&#227;&#186;ire limit&#227; numerar";
                    if (lang == (int)eExceptionLanguage.bg) return "cash withdrawal limit exceeded";
                    if (lang == (int)eExceptionLanguage.sp) return "limite retirar efectivo superado";
                    return "cash withdrawal limit exceeded";
                // Not in the table. The wording repeats the case for 516 apart from the lang 8
                // line.
                case (int)ExceptionCodes.EFT_E_AUTH_FILL_IN_VOUCHER: // 614
                    if (lang == (int)eExceptionLanguage.de) return "Notbeleg ausf&#252;llen";
                    if (lang == (int)eExceptionLanguage.fr) return "Compl&#233;ter le justificatif";
                    if (lang == (int)eExceptionLanguage.it) return "Compilare il voucher";
                    if (lang == (int)eExceptionLanguage.pl) return "Wype&#179;nij dow&#243;d awaryjny";
                    if (lang == (int)eExceptionLanguage.hu) return "V&#233;szbizonylat kit&#246;lt&#233;se";
                    if (lang == (int)eExceptionLanguage.sl) return "Izpolnite kupon";
                    if (lang == (int)eExceptionLanguage.hr) return "Ispuniti potvrdu za nu&#190;du";
                    if (lang == (int)eExceptionLanguage.cs) return "Vyplnit nouzov&#253; doklad";
                    if (lang == (int)eExceptionLanguage.sk) return "N&#250;dzov&#253; doklad vyplni&#187;";
                    if (lang == (int)eExceptionLanguage.ro) return "Completa&#254;i voucher-ul";
                    if (lang == (int)eExceptionLanguage.bg) return "fill in emergency slip";
                    if (lang == (int)eExceptionLanguage.sp) return "complementar comprobante";
                    return "fill in emergency slip";
                // The lang 3 text is identical to the lang 3 text of the card-not-removed case, so
                // the two codes read the same for lang 3 callers.
                case (int)ExceptionCodes.EFT_E_AUTH_CARD_PICKUP: // 615
                    if (lang == (int)eExceptionLanguage.de) return "Karte einziehen";
                    if (lang == (int)eExceptionLanguage.fr) return "Retirer la carte";
                    if (lang == (int)eExceptionLanguage.it) return "Ritirare la carta";
                    if (lang == (int)eExceptionLanguage.pl) return "W&#179;&#243;&#191; kart&#234;";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#225;rtya bevon&#225;sa";
                    if (lang == (int)eExceptionLanguage.sl) return "Vzemite kartico";
                    if (lang == (int)eExceptionLanguage.hr) return "Karticu uvu&#230;i";
                    if (lang == (int)eExceptionLanguage.cs) return "Vt&#225;hnout kartu";
                    if (lang == (int)eExceptionLanguage.sk) return "Kartu vtiahnu&#187;";
                    if (lang == (int)eExceptionLanguage.ro) return "Ridica&#254;i cardul";
                    if (lang == (int)eExceptionLanguage.bg) return "confiscate card";
                    if (lang == (int)eExceptionLanguage.sp) return "retirar tarjeta";
                    return "confiscate card";
                // Not in the table. The lang 3 text contains periods, which pass through ConvText
                // unchanged.
                case (int)ExceptionCodes.EFT_E_AUTH_WAIT: // 616
                    if (lang == (int)eExceptionLanguage.de) return "Bitte warten";
                    if (lang == (int)eExceptionLanguage.fr) return "Veuillez patienter s.v.p.";
                    if (lang == (int)eExceptionLanguage.it) return "Attendere prego";
                    if (lang == (int)eExceptionLanguage.pl) return "Prosz&#234; czeka&#230;";
                    if (lang == (int)eExceptionLanguage.hu) return "K&#233;rj&#252;k, v&#225;rjon";
                    if (lang == (int)eExceptionLanguage.sl) return "Prosimo po&#232;akajte";
                    if (lang == (int)eExceptionLanguage.hr) return "Molimo &#232;ekajte";
                    if (lang == (int)eExceptionLanguage.cs) return "Pros&#237;m &#232;ekejte";
                    if (lang == (int)eExceptionLanguage.sk) return "&#200;akajte pros&#237;m";
                    if (lang == (int)eExceptionLanguage.ro) return "Va rug&#227;m a&#186;tepta&#254;i";
                    if (lang == (int)eExceptionLanguage.bg) return "please wait";
                    if (lang == (int)eExceptionLanguage.sp) return "espere por favor";
                    return "please wait";
                // The table maps int 804 here, and the reverse lookup returns 804.
                case (int)ExceptionCodes.EFT_E_AUTH_CONTACT_BANK: // 617
                    if (lang == (int)eExceptionLanguage.de) return "Bank anrufen";
                    if (lang == (int)eExceptionLanguage.fr) return "Appeler la banque";
                    if (lang == (int)eExceptionLanguage.it) return "Chiamare la banca";
                    if (lang == (int)eExceptionLanguage.pl) return "Zadzwo&#241; do banku";
                    if (lang == (int)eExceptionLanguage.hu) return "Bank felh&#237;v&#225;sa";
                    if (lang == (int)eExceptionLanguage.sl) return "Pokli&#232;ite banko";
                    if (lang == (int)eExceptionLanguage.hr) return "Nazvati banku";
                    if (lang == (int)eExceptionLanguage.cs) return "Volat banku";
                    if (lang == (int)eExceptionLanguage.sk) return "Banku zavola&#187;";
                    if (lang == (int)eExceptionLanguage.ro) return "Adresa&#254;i-v&#227; b&#227;ncii";
                    if (lang == (int)eExceptionLanguage.bg) return "call bank";
                    if (lang == (int)eExceptionLanguage.sp) return "contactar banco";
                    return "call bank";
                // Langs 5 through 12 all return the same text as the English fallback. Only langs
                // 2, 3, 4 and 13 have their own wording.
                case (int)ExceptionCodes.EFT_E_INVALID_TRACK_DATA: // 618
                    if (lang == (int)eExceptionLanguage.de) return "ung&#252;ltige Spurdaten";
                    if (lang == (int)eExceptionLanguage.fr) return "donn&#233;es de la piste invalides";
                    if (lang == (int)eExceptionLanguage.it) return "dati della traccia non validi";
                    if (lang == (int)eExceptionLanguage.pl) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.hu) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.sl) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.hr) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.cs) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.sk) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.ro) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid Track Data";
                    if (lang == (int)eExceptionLanguage.sp) return "datos de pista no validos";
                    return "invalid Track Data";
                // The table maps int 808 here, and the reverse lookup returns 808. Some branches
                // here are written without references where neighbouring texts use them.
                case (int)ExceptionCodes.EFT_E_PIN_INCORRECT: // 619
                    if (lang == (int)eExceptionLanguage.de) return "PIN falsch";
                    if (lang == (int)eExceptionLanguage.fr) return "PIN incorrect";
                    if (lang == (int)eExceptionLanguage.it) return "PIN sbagliato";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawny PIN";
                    if (lang == (int)eExceptionLanguage.hu) return "rosz vagy hib&#225;s PIN";
                    if (lang == (int)eExceptionLanguage.sl) return "Napacen PIN";
                    if (lang == (int)eExceptionLanguage.hr) return "PIN nije tocan";
                    if (lang == (int)eExceptionLanguage.cs) return "Nespr&#225;vn&#253; PIN";
                    if (lang == (int)eExceptionLanguage.sk) return "PIN nespr&#225;vne";
                    if (lang == (int)eExceptionLanguage.ro) return "PIN incorect";
                    if (lang == (int)eExceptionLanguage.bg) return "PIN incorrect";
                    if (lang == (int)eExceptionLanguage.sp) return "PIN err&#243;neo";
                    return "PIN incorrect";
                // Not in the table. The fallback drops the simulation note used by
                // EFT_E_AUTH_DENIED, so the two codes stay distinguishable in English.
                case (int)ExceptionCodes.EFT_E_AUTH_DENIED_MSC: // 620
                    if (lang == (int)eExceptionLanguage.de) return "Autorisation abgelehnt";
                    if (lang == (int)eExceptionLanguage.fr) return "Autorisation refus&#233;e";
                    if (lang == (int)eExceptionLanguage.it) return "Autorizazzione rifiutata";
                    if (lang == (int)eExceptionLanguage.pl) return "Autoryzacja odrzucona";
                    if (lang == (int)eExceptionLanguage.hu) return "J&#243;v&#225;hagy&#225;s elutas&#237;tva";
                    if (lang == (int)eExceptionLanguage.sl) return "Avtorizacija zavrnjena";
                    if (lang == (int)eExceptionLanguage.hr) return "Autorizacija odbijena";
                    if (lang == (int)eExceptionLanguage.cs) return "Autorizace odm&#237;tnuta";
                    if (lang == (int)eExceptionLanguage.sk) return "Autoriz&#225;cia zamietnut&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Autorizare refuzat&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "authorization denied";
                    if (lang == (int)eExceptionLanguage.sp) return "autorizaci&#243;on denegada";
                    return "authorization denied";
                // Only lang 2 has its own text. Every other language, including lang 1, returns
                // the same English string.
                case (int)ExceptionCodes.EFT_E_AUTH_CARD_EXPIRED: // 621
                    if (lang == (int)eExceptionLanguage.de) return "Karte abgelaufen";
                    if (lang == (int)eExceptionLanguage.fr) return "card expired";
                    if (lang == (int)eExceptionLanguage.it) return "card expired";
                    if (lang == (int)eExceptionLanguage.pl) return "card expired";
                    if (lang == (int)eExceptionLanguage.hu) return "card expired";
                    if (lang == (int)eExceptionLanguage.sl) return "card expired";
                    if (lang == (int)eExceptionLanguage.hr) return "card expired";
                    if (lang == (int)eExceptionLanguage.cs) return "card expired";
                    if (lang == (int)eExceptionLanguage.sk) return "card expired";
                    if (lang == (int)eExceptionLanguage.ro) return "card expired";
                    if (lang == (int)eExceptionLanguage.bg) return "card expired";
                    if (lang == (int)eExceptionLanguage.sp) return "card expired";
                    return "card expired";
                // Not in the table. The lang 12 line repeats the fallback.
                case (int)ExceptionCodes.EFT_E_FIELD_OUT_OF_BUFFER: // 701
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Feldbreite";
                    if (lang == (int)eExceptionLanguage.fr) return "Dimension de champ incorrecte";
                    if (lang == (int)eExceptionLanguage.it) return "Dimensione campo non valida";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawna szeroko&#182;&#230; pola";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen mez&#245;sz&#233;less&#233;g";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljavno &#185;tevilo polj";
                    if (lang == (int)eExceptionLanguage.hr) return "Nevaljana &#185;irina polja";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#225; &#185;&#237;&#248;ka pol&#237;&#232;ka";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#225; &#185;&#237;rka po&#181;a";
                    if (lang == (int)eExceptionLanguage.ro) return "C&#226;mp invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid field width";
                    if (lang == (int)eExceptionLanguage.sp) return "extensi&#243;n de dimensi&#243;n invalida";
                    return "invalid field width";
                // Not in the table. Compare with the invalid-format case 406, which has separate
                // texts.
                case (int)ExceptionCodes.EFT_E_FORMAT_ERROR: // 702
                    if (lang == (int)eExceptionLanguage.de) return "Formatfehler";
                    if (lang == (int)eExceptionLanguage.fr) return "Erreur de format";
                    if (lang == (int)eExceptionLanguage.it) return "Errore di formato";
                    if (lang == (int)eExceptionLanguage.pl) return "B&#179;&#177;d formatu";
                    if (lang == (int)eExceptionLanguage.hu) return "Form&#225;tumhiba";
                    if (lang == (int)eExceptionLanguage.sl) return "Napaka v formatu";
                    if (lang == (int)eExceptionLanguage.hr) return "Gre&#185;ka u obliku";
                    if (lang == (int)eExceptionLanguage.cs) return "Chybn&#253; form&#225;t";
                    if (lang == (int)eExceptionLanguage.sk) return "Chyba form&#225;tu";
                    if (lang == (int)eExceptionLanguage.ro) return "Eroare de format";
                    if (lang == (int)eExceptionLanguage.bg) return "format error";
                    if (lang == (int)eExceptionLanguage.sp) return "formato erroneo";
                    return "format error";
                // Not in the table. The lang 7 branch returns an English phrase rather than the
                // full fallback sentence.
                case (int)ExceptionCodes.EFT_E_CLIENT_SESSION_BUSY: // 801
                    if (lang == (int)eExceptionLanguage.de) return "Die Anwendersitzung ist mit einer anderen Operation besch&#228;ftigt";
                    if (lang == (int)eExceptionLanguage.fr) return "La session utilisateur est occup&#233;e par une autre op&#233;ration";
                    if (lang == (int)eExceptionLanguage.it) return "La sessione utente &#232; occupata con un'altra operazione";
                    if (lang == (int)eExceptionLanguage.pl) return "W sesji u&#191;ytkownika wykonywana jest inna operacja";
                    if (lang == (int)eExceptionLanguage.hu) return "A felhaszn&#225;l&#243;i &#252;l&#233;s egy m&#225;sik m&#251;velettel foglalkozik";
                    if (lang == (int)eExceptionLanguage.sl) return "Client session busy";
                    if (lang == (int)eExceptionLanguage.hr) return "Sjednica korisnika bavi se s drugom operacijom";
                    if (lang == (int)eExceptionLanguage.cs) return "Sezen&#237; u&#190;ivatele se zab&#253;v&#225; moment&#225;ln&#236; jin&#253;my &#250;kony";
                    if (lang == (int)eExceptionLanguage.sk) return "Rel&#225;cia u&#190;&#237;vate&#181;a je zanepr&#225;zdnen&#225; inou oper&#225;ciou";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiunea client este ocupat&#227; cu alt&#227; opera&#254;iune";
                    if (lang == (int)eExceptionLanguage.bg) return "client session is busy with another operation";
                    if (lang == (int)eExceptionLanguage.sp) return "sesi&#243;n cliente occupado con otra operaci&#243;n";
                    return "client session is busy with another operation";
                // Not in the table. The lang 12 line equals the fallback.
                case (int)ExceptionCodes.EFT_E_EXCEPTION: // 802
                    if (lang == (int)eExceptionLanguage.de) return "Ein Ausnahmefehler ist aufgetreten";
                    if (lang == (int)eExceptionLanguage.fr) return "Erreur exceptionnelle";
                    if (lang == (int)eExceptionLanguage.it) return "Si &#232; verificata un'eccezione nell'applicazione";
                    if (lang == (int)eExceptionLanguage.pl) return "Wyst&#177;pi&#179; b&#179;&#177;d";
                    if (lang == (int)eExceptionLanguage.hu) return "Kiv&#233;telhiba l&#233;pett fel";
                    if (lang == (int)eExceptionLanguage.sl) return "Izjema aplikacije";
                    if (lang == (int)eExceptionLanguage.hr) return "Iznimna gre&#185;ka se dogodila";
                    if (lang == (int)eExceptionLanguage.cs) return "Projevila se vyj&#237;me&#232;n&#225; chyba";
                    if (lang == (int)eExceptionLanguage.sk) return "Vyskytla sa v&#253;nimo&#232;n&#225; chyba";
                    if (lang == (int)eExceptionLanguage.ro) return "A ap&#227;rut o excep&#254;ie &#238;n aplica&#254;ie";
                    if (lang == (int)eExceptionLanguage.bg) return "an application error has occured";
                    if (lang == (int)eExceptionLanguage.sp) return "error excepcional";
                    return "an application error has occured";
                // The table maps int 816 here, and the reverse lookup returns 816. The lang 7
                // branch returns an English phrase.
                case (int)ExceptionCodes.EFT_E_TIMEOUT: // 803
                    if (lang == (int)eExceptionLanguage.de) return "Timeout der Anwendersitzung";
                    if (lang == (int)eExceptionLanguage.fr) return "Time-out de la session utilisateur";
                    if (lang == (int)eExceptionLanguage.it) return "Timeout della sessione utente";
                    if (lang == (int)eExceptionLanguage.pl) return "Przekroczenie czasu sesji u&#191;ytkownika";
                    if (lang == (int)eExceptionLanguage.hu) return "Felhaszn&#225;l&#243;i &#252;l&#233;s id&#245;t&#250;ll&#233;p&#233;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Client session timeout";
                    if (lang == (int)eExceptionLanguage.hr) return "Vremenski prekid sjednice korisnika";
                    if (lang == (int)eExceptionLanguage.cs) return "Doba pro proveden&#237; operace vypr&#185;ela";
                    if (lang == (int)eExceptionLanguage.sk) return "&#200;asov&#253; limit rel&#225;cie u&#190;&#237;vate&#181;a";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiune client &#238;ntrerupt&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "client session timeout";
                    if (lang == (int)eExceptionLanguage.sp) return "timeout sesi&#243;n cliente";
                    return "client session timeout";
                // The alias errCommit has the same value. The code is not in the table, so its
                // reverse lookup gives 300.
                case (int)ExceptionCodes.EFT_E_NOT_PREPARED: // 804
                    if (lang == (int)eExceptionLanguage.de) return "Es ist zurzeit keine Transaktion vorbereitet";
                    if (lang == (int)eExceptionLanguage.fr) return "Aucune transaction n'est pr&#233;par&#233;e actuellement";
                    if (lang == (int)eExceptionLanguage.it) return "Non &#232; presente alcuna transazione da confermare";
                    if (lang == (int)eExceptionLanguage.pl) return "W tej chwili brak przygotowanej transakcji";
                    if (lang == (int)eExceptionLanguage.hu) return "Jelenleg nincs el&#245;k&#233;sz&#237;tett tranzakci&#243;";
                    if (lang == (int)eExceptionLanguage.sl) return "Transakcija ni pripravljena";
                    if (lang == (int)eExceptionLanguage.hr) return "Trenutno nije pripremljena nijedna transakcija";
                    if (lang == (int)eExceptionLanguage.cs) return "Moment&#225;ln&#236; z&#225;dn&#225; transakce p&#248;ipravena";
                    if (lang == (int)eExceptionLanguage.sk) return "Moment&#225;lne nie je pripraven&#225; &#190;iadna transakcia";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;n acest moment nu se preg&#227;te&#186;te nici o tranzac&#254;ie pentru efectuare";
                    if (lang == (int)eExceptionLanguage.bg) return "no transaction is currently prepared to be commited";
                    if (lang == (int)eExceptionLanguage.sp) return "ninguna transacci&#243;n preparada";
                    return "no transaction is currently prepared to be commited";
                // Not in the table. Compare with the client-no-connect case further down, which
                // holds a similar message with separate texts.
                case (int)ExceptionCodes.EFT_E_SOCKET_ERROR: // 805
                    if (lang == (int)eExceptionLanguage.de) return "Verbindungsproblem mit dem Treiberprozess";
                    if (lang == (int)eExceptionLanguage.fr) return "Probl&#232;me de connexion avec le processus pilote";
                    if (lang == (int)eExceptionLanguage.it) return "Errore di connessione al processo Driver";
                    if (lang == (int)eExceptionLanguage.pl) return "Problem z po&#179;&#177;czeniem z procesem sterownika";
                    if (lang == (int)eExceptionLanguage.hu) return "Eszk&#246;zmeghajt&#243; folyamat csatlakoz&#225;si hiba";
                    if (lang == (int)eExceptionLanguage.sl) return "Problem povezave s stre&#190;nikom";
                    if (lang == (int)eExceptionLanguage.hr) return "Problem u vezi s pogonskim procesom";
                    if (lang == (int)eExceptionLanguage.cs) return "Problem v ovl&#225;dac&#237;m procesu";
                    if (lang == (int)eExceptionLanguage.sk) return "Probl&#233;m spojenia s procesom ovl&#225;da&#232;ov";
                    if (lang == (int)eExceptionLanguage.ro) return "Probleme de conexiune cu serverul";
                    if (lang == (int)eExceptionLanguage.bg) return "connection problem with the driver process";
                    if (lang == (int)eExceptionLanguage.sp) return "problema connecci&#243;n con proceso driver";
                    return "connection problem with the driver process";
                // Not in the table. The lang 12 line repeats the fallback.
                case (int)ExceptionCodes.EFT_E_NO_OPERATION_PENDING: // 806
                    if (lang == (int)eExceptionLanguage.de) return "Es ist keine Operation h&#228;ngig";
                    if (lang == (int)eExceptionLanguage.fr) return "Pas d'op&#233;ration en cours";
                    if (lang == (int)eExceptionLanguage.it) return "Non ci sono operazioni in sospeso";
                    if (lang == (int)eExceptionLanguage.pl) return "W tej chwili brak oczekuj&#177;cej operacji";
                    if (lang == (int)eExceptionLanguage.hu) return "Jelenleg nincs f&#252;gg&#245;ben l&#233;v&#245; m&#251;velet";
                    if (lang == (int)eExceptionLanguage.sl) return "Trenutno operacija ne poteka";
                    if (lang == (int)eExceptionLanguage.hr) return "Nema operacija u toku";
                    if (lang == (int)eExceptionLanguage.cs) return "Moment&#225;ln&#236; &#190;&#225;dn&#225; transakce neprob&#237;h&#225;";
                    if (lang == (int)eExceptionLanguage.sk) return "Tu nie je &#190;iadna oper&#225;cia po ruke";
                    if (lang == (int)eExceptionLanguage.ro) return "Nu exist&#227; nici o opera&#254;iune &#238;n a&#186;teptare";
                    if (lang == (int)eExceptionLanguage.bg) return "no operation is currently pending";
                    if (lang == (int)eExceptionLanguage.sp) return "ninguna operaci&#243;n pendiente";
                    return "no operation is currently pending";
                // Not in the table. The lang 13 text keeps an English word inside it.
                case (int)ExceptionCodes.EFT_E_STATE_UNEXPECTED: // 807
                    if (lang == (int)eExceptionLanguage.de) return "Die Anfrage ist in diesem Zustand nicht m&#246;glich";
                    if (lang == (int)eExceptionLanguage.fr) return "La requ&#234;te ne peut pas &#234;tre execut&#233;e actuellement";
                    if (lang == (int)eExceptionLanguage.it) return "La richiesta non &#232; supportata nello stato attuale";
                    if (lang == (int)eExceptionLanguage.pl) return "Zapytanie w tym stanie jest niemo&#191;liwe";
                    if (lang == (int)eExceptionLanguage.hu) return "A lek&#233;rdez&#233;s ebben az &#225;llapotban nem lehets&#233;ges";
                    if (lang == (int)eExceptionLanguage.sl) return "Zahtevki trenutno niso podprti";
                    if (lang == (int)eExceptionLanguage.hr) return "Upit nije mogu&#230; u ovoj situaciji";
                    if (lang == (int)eExceptionLanguage.cs) return "Dotaz v tomto stavu nen&#237; mo&#190;no prov&#233;st";
                    if (lang == (int)eExceptionLanguage.sk) return "Dotaz nie je mo&#190;n&#253; v tomto stave";
                    if (lang == (int)eExceptionLanguage.ro) return "&#206;n aceast&#227; situa&#254;ie nu este posibil&#227; solicitarea";
                    if (lang == (int)eExceptionLanguage.bg) return "request not supported in the current state";
                    if (lang == (int)eExceptionLanguage.sp) return "request no apollada en este estado";
                    return "request not supported in the current state";
                // The enum has no member with value 808, so the value jumps from the previous case
                // to this one. An int 808 passed here by mistake gets the default text.
                case (int)ExceptionCodes.EFT_E_OUT_OF_SINKS: // 809
                    if (lang == (int)eExceptionLanguage.de) return "Es sind keine weiteren Ereignisquellen verf&#252;gbar";
                    if (lang == (int)eExceptionLanguage.fr) return "Aucune autre source d'&#233;v&#233;nement n'est disponible";
                    if (lang == (int)eExceptionLanguage.it) return "Non sono disponibili altri eventi";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak innych &#188;r&#243;de&#179; zdarzenia";
                    if (lang == (int)eExceptionLanguage.hu) return "Nem &#225;ll rendelkez&#233;sre tov&#225;bbi esem&#233;nyforr&#225;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Ni drugih virov";
                    if (lang == (int)eExceptionLanguage.hr) return "Nisu raspolo&#190;ivi dalji izvori doga&#240;aja";
                    if (lang == (int)eExceptionLanguage.cs) return "&#174;&#225;dn&#233; dal&#185;&#237; prameny ud&#225;lost&#237; p&#248;&#237;stupn&#233;";
                    if (lang == (int)eExceptionLanguage.sk) return "Tu nie s&#250; k dispoz&#237;cii &#190;iadne &#239;al&#185;ie zdroje udalosti";
                    if (lang == (int)eExceptionLanguage.ro) return "Nu sunt disponibile alte descre&#186;teri";
                    if (lang == (int)eExceptionLanguage.bg) return "no more sinks available";
                    if (lang == (int)eExceptionLanguage.sp) return "no mas sinks disponible";
                    return "no more sinks available";
                // Not in the table. The lang 12 line repeats the fallback.
                case (int)ExceptionCodes.EFT_E_INVALID_SINK: // 810
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Ereigniszielreferenz";
                    if (lang == (int)eExceptionLanguage.fr) return "R&#233;f&#233;rence du bloc r&#233;cepteur pas valable";
                    if (lang == (int)eExceptionLanguage.it) return "Riferimento eventi non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawne odniesienie do celu zdarzenia";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen esem&#233;nyc&#233;l-hivatkoz&#225;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljaven vir";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravna ciljna referencija doga&#240;aja";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#233; reference o ud&#225;lostech";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#225; cie&#181;ov&#225; referencia udalosti";
                    if (lang == (int)eExceptionLanguage.ro) return "Referin&#254;e de descre&#186;tere invalide";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid sink reference";
                    if (lang == (int)eExceptionLanguage.sp) return "referencia sink invalida";
                    return "invalid sink reference";
                // Not in the table. The lang 12 line repeats the fallback.
                case (int)ExceptionCodes.EFT_E_RECEIPT_UNAVAILABLE: // 811
                    if (lang == (int)eExceptionLanguage.de) return "Es sind keine Belegdaten verf&#252;gbar";
                    if (lang == (int)eExceptionLanguage.fr) return "Les donn&#233;es relatives au justificatif ne sont pas disponibles";
                    if (lang == (int)eExceptionLanguage.it) return "Dati della ricevuta non disponibili";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak danych potwierdzenia";
                    if (lang == (int)eExceptionLanguage.hu) return "Nem &#225;llnak rendelkez&#233;sre bizonylat-adatok";
                    if (lang == (int)eExceptionLanguage.sl) return "Potrdilo ni na voljo";
                    if (lang == (int)eExceptionLanguage.hr) return "Nisu dostupni podaci potvrde";
                    if (lang == (int)eExceptionLanguage.cs) return "&#174;&#225;dn&#225; p&#248;&#237;stupn&#225; data k &#250;&#232;etn&#237;m doklad&#249;m";
                    if (lang == (int)eExceptionLanguage.sk) return "Tu nie s&#250; k dispoz&#237;cii &#190;iadne &#250;daje dokladu";
                    if (lang == (int)eExceptionLanguage.ro) return "Nu sunt disponibile datele din chitan&#254;&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "no receipt data is available";
                    if (lang == (int)eExceptionLanguage.sp) return "ningun dato recibo disponible";
                    return "no receipt data is available";
                // Not in the table. The lang 9 text keeps a German word as written.
                case (int)ExceptionCodes.EFT_E_INVALID_ATTRIBUTE_REF: // 812
                    if (lang == (int)eExceptionLanguage.de) return "Ung&#252;ltige Attributreferenz";
                    if (lang == (int)eExceptionLanguage.fr) return "R&#233;ferences attribut pas valables";
                    if (lang == (int)eExceptionLanguage.it) return "Riferimento attributo non valido";
                    if (lang == (int)eExceptionLanguage.pl) return "Niepoprawne odniesienie atrybutu";
                    if (lang == (int)eExceptionLanguage.hu) return "&#201;rv&#233;nytelen attrib&#250;tum-hivatkoz&#225;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Neveljaven atribut";
                    if (lang == (int)eExceptionLanguage.hr) return "Neispravna referencija atributa";
                    if (lang == (int)eExceptionLanguage.cs) return "Neplatn&#225; Attributreferenze";
                    if (lang == (int)eExceptionLanguage.sk) return "Neplatn&#225; referencia atrib&#250;tu";
                    if (lang == (int)eExceptionLanguage.ro) return "Atribut de referin&#254;&#227; invalid";
                    if (lang == (int)eExceptionLanguage.bg) return "invalid attribute reference";
                    if (lang == (int)eExceptionLanguage.sp) return "referencia de atributo invalido";
                    return "invalid attribute reference";
                // Not in the table. The lang 12 line equals the fallback.
                case (int)ExceptionCodes.EFT_E_NO_APPLICATION: // 813
                    if (lang == (int)eExceptionLanguage.de) return "Es sind keine Anwendungsinformationen verf&#252;gbar";
                    if (lang == (int)eExceptionLanguage.fr) return "Les informations sur l'application ne sont pas disponibles";
                    if (lang == (int)eExceptionLanguage.it) return "Le informazioni sull'applicazione non sono disponibili";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak informacji o aplikacji";
                    if (lang == (int)eExceptionLanguage.hu) return "Nem &#225;llnak rendelkez&#233;sre alkalmaz&#225;si inform&#225;ci&#243;k";
                    if (lang == (int)eExceptionLanguage.sl) return "Informacije o uporabi niso na voljo";
                    if (lang == (int)eExceptionLanguage.hr) return "Nisu dostupne korisni&#232;ke informacije";
                    if (lang == (int)eExceptionLanguage.cs) return "&#174;&#225;dn&#233; p&#248;&#237;stupn&#233; u&#190;ivatelsk&#233; informace pro z&#225;kazn&#237;ka";
                    if (lang == (int)eExceptionLanguage.sk) return "Nie s&#250; k dispoz&#237;cii &#190;iadne inform&#225;cie o aplik&#225;cii";
                    if (lang == (int)eExceptionLanguage.ro) return "Nu sunt disponibile informa&#254;ii despre aplica&#254;ie";
                    if (lang == (int)eExceptionLanguage.bg) return "no application information is available";
                    if (lang == (int)eExceptionLanguage.sp) return "no informaci&#243;n de aplicaci&#243;n disponible";
                    return "no application information is available";
                // Not in the table. The fallback says the session was closed, matching the code's
                // socket wording only loosely.
                case (int)ExceptionCodes.EFT_E_CLIENT_SOCKET_CLOSED: // 814
                    if (lang == (int)eExceptionLanguage.de) return "Anwendersitzung wurde getrennt";
                    if (lang == (int)eExceptionLanguage.fr) return "La session utilisateur a &#233;t&#233; interrompue";
                    if (lang == (int)eExceptionLanguage.it) return "Connessione utente chiusa";
                    if (lang == (int)eExceptionLanguage.pl) return "Sesja u&#191;ytkownika zosta&#179;a zako&#241;czona";
                    if (lang == (int)eExceptionLanguage.hu) return "A felhaszn&#225;l&#243;i &#252;l&#233;s megszakadt";
                    if (lang == (int)eExceptionLanguage.sl) return "Priklju&#232;ek za uporabnika zaprt";
                    if (lang == (int)eExceptionLanguage.hr) return "Korisni&#232;ka sjednica je iskop&#232;ana";
                    if (lang == (int)eExceptionLanguage.cs) return "U&#190;ivatelsk&#233; sezen&#237; bylo p&#248;eru&#185;eno";
                    if (lang == (int)eExceptionLanguage.sk) return "Rel&#225;cia u&#190;&#237;vate&#181;a bola odpojen&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Sesiune client &#238;nchis&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "client session closed";
                    if (lang == (int)eExceptionLanguage.sp) return "sesi&#243;n cliente cerrada";
                    return "client session closed";
                // Not in the table. The lang 12 line equals the fallback.
                case (int)ExceptionCodes.EFT_E_CLIENT_NO_CONNECT: // 815
                    if (lang == (int)eExceptionLanguage.de) return "Die Verbindung zum Treiber-Prozess ist fehlgeschlagen";
                    if (lang == (int)eExceptionLanguage.fr) return "Erreur de connexion au processus pilote";
                    if (lang == (int)eExceptionLanguage.it) return "Errore di connessione utente al processo Driver";
                    if (lang == (int)eExceptionLanguage.pl) return "Po&#179;&#177;czenie z procesem sterownika nieudane";
                    if (lang == (int)eExceptionLanguage.hu) return "Az eszk&#246;zmeghajt&#243;-folyamathoz t&#246;rt&#233;n&#245; csatlakoz&#225;s sikertelen";
                    if (lang == (int)eExceptionLanguage.sl) return "Priklju&#232;itev na server neuspe&#185;na";
                    if (lang == (int)eExceptionLanguage.hr) return "Nije uspjela veza s pogonskim procesom";
                    if (lang == (int)eExceptionLanguage.cs) return "Spojen&#237; ovl&#225;dac&#237;ho procesu se nezda&#248;ilo";
                    if (lang == (int)eExceptionLanguage.sk) return "Spojenie k procesu ovl&#225;da&#232;ov sa nepodarilo";
                    if (lang == (int)eExceptionLanguage.ro) return "Conectarea cu serverul nereu&#186;it&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "failed to connect to driver process";
                    if (lang == (int)eExceptionLanguage.sp) return "conexi&#243;n al proceso driver fallida";
                    return "failed to connect to driver process";
                // Not in the table. The lang 12 line equals the fallback.
                case (int)ExceptionCodes.EFT_E_NO_DEVICE: // 816
                    if (lang == (int)eExceptionLanguage.de) return "Es sind keine Ger&#228;teinformationen verf&#252;gbar";
                    if (lang == (int)eExceptionLanguage.fr) return "Les informations sur le dispositif ne sont pas disponibles";
                    if (lang == (int)eExceptionLanguage.it) return "Le informazioni del dispositivo non sono disponibili";
                    if (lang == (int)eExceptionLanguage.pl) return "Brak informacji o urz&#177;dzeniu";
                    if (lang == (int)eExceptionLanguage.hu) return "Nem &#225;llnak rendelkez&#233;sre eszk&#246;z-inform&#225;ci&#243;k";
                    if (lang == (int)eExceptionLanguage.sl) return "Informacije o napravi niso na voljo";
                    if (lang == (int)eExceptionLanguage.hr) return "Nisu dostupne informacije o ure&#240;aju";
                    if (lang == (int)eExceptionLanguage.cs) return "&#174;&#225;dn&#233; informace k za&#248;&#237;zen&#237; k dispozici";
                    if (lang == (int)eExceptionLanguage.sk) return "Nie s&#250; k dispoz&#237;cii &#190;iadne inform&#225;cie o pr&#237;strojoch";
                    if (lang == (int)eExceptionLanguage.ro) return "Nu sunt disponibile informa&#254;ii despre aparat";
                    if (lang == (int)eExceptionLanguage.bg) return "no device information is available";
                    if (lang == (int)eExceptionLanguage.sp) return "no informaci&#243;n del dispositivo disponible";
                    return "no device information is available";
                // Langs 4, 12 and 13 return the same text as the English fallback.
                case (int)ExceptionCodes.EFT_E_BUFFER_OVERFLOW: // 817
                    if (lang == (int)eExceptionLanguage.de) return "Puffer&#252;berlauf";
                    if (lang == (int)eExceptionLanguage.fr) return "d&#233;bordement de la m&#233;moire tampon";
                    if (lang == (int)eExceptionLanguage.it) return "Buffer overflow";
                    if (lang == (int)eExceptionLanguage.pl) return "Przepe&#179;nienie bufora";
                    if (lang == (int)eExceptionLanguage.hu) return "Puffer t&#250;lcsordul&#225;s";
                    if (lang == (int)eExceptionLanguage.sl) return "Prekora&#232;itev medpomnilnika";
                    if (lang == (int)eExceptionLanguage.hr) return "Pretek me&#240;uspremnika";
                    if (lang == (int)eExceptionLanguage.cs) return "P&#248;epln&#236;n&#237; vyrovn&#225;vac&#237; pam&#236;ti";
                    if (lang == (int)eExceptionLanguage.sk) return "Preplnenie vyrovn&#225;vacej pam&#228;te";
                    if (lang == (int)eExceptionLanguage.ro) return "Dep&#227;&#186;ire tampon";
                    if (lang == (int)eExceptionLanguage.bg) return "buffer overflow";
                    if (lang == (int)eExceptionLanguage.sp) return "buffer overflow";
                    return "buffer overflow";
                // The alias errNotImplemented has the same value. This is the highest value in the
                // enum, and the last case before the default return.
                case (int)ExceptionCodes.EFT_E_NOT_IMPLEMENTED: // 818
                    if (lang == (int)eExceptionLanguage.de) return "Diese Funktion ist nicht implementiert";
                    if (lang == (int)eExceptionLanguage.fr) return "Cette fonction n'est pas encore active";
                    if (lang == (int)eExceptionLanguage.it) return "Questa funzione non &#232; implementata";
                    if (lang == (int)eExceptionLanguage.pl) return "Ta funkcja nie jest zaimplementowana";
                    if (lang == (int)eExceptionLanguage.hu) return "A funkci&#243; nem implement&#225;lt";
                    if (lang == (int)eExceptionLanguage.sl) return "Funkcija ni izvedena";
                    if (lang == (int)eExceptionLanguage.hr) return "Ova funkcija nije provedena";
                    if (lang == (int)eExceptionLanguage.cs) return "Tato funkce nen&#237; implementov&#225;na";
                    if (lang == (int)eExceptionLanguage.sk) return "T&#225;to funkcia nie je implementovan&#225;";
                    if (lang == (int)eExceptionLanguage.ro) return "Aceast&#227; func&#254;ie nu este implementat&#227;";
                    if (lang == (int)eExceptionLanguage.bg) return "this feature is not implemented";
                    if (lang == (int)eExceptionLanguage.sp) return "funci&#243;n no disponible";
                    return "this feature is not implemented";
            }
            // Reached by any int with no case, for example 999, or a table int such as 808 stored
            // without translation. The result is English for every lang, unlike the
            // EFT_E_UNKNOWN_ERROR case, which follows lang.
            return "unknown error";
        }
        #endregion
  
        
    }
}
