/*
 * Encodes and decodes framed card-payment messages exchanged with an ECR. Incoming bytes go
 * through WriteRaw, which strips the SYN/DLE/STX framing and DLE stuffing into buffer.
 * ValidateFrame then checks the CRC and copies the payload into the data overlay. Read_I_Data
 * dispatches on the message code to a read* method, which checks the ECR number and copies fixed
 * fields and parsed TLV values into the shared EFTmsgValues and EFTState. Replies run the other
 * way: a set* method fills a struct view of data, sets datasize and appends a TLV container, and
 * WriteData wraps data.bin into a stuffed, CRC-protected frame in raw.
 */
using System;
using System.Runtime.InteropServices;

namespace TRMSimulator
{
    /// <summary>
    /// Holds exactly one frame at a time, and the receive path (WriteRaw, ValidateFrame, read*) and
    /// the send path (set*, WriteData) share the same fields. The unsafe modifier lets its methods
    /// pin the fixed-size arrays inside data and write through pointers.
    /// </summary>
    public unsafe class VEZmsg
    {
        /// <summary>
        /// Unstuffed frame bytes: frame type at index 0, frame number at 1, extension flags at 2
        /// and payload from 3. Both WriteData and WriteRaw refill it, and wptr is its fill length.
        /// </summary>
        public byte[] buffer = new byte[2048];
        /// <summary>
        /// On-wire frame bytes, including SYN, DLE, STX, stuffed DLEs, the DLE ETX trailer and both
        /// CRC bytes. WriteData leaves the frame to send here, and WriteRaw mirrors received bytes
        /// here as it accepts them.
        /// </summary>
        public byte[] raw = new byte[2048];

        /// <summary>
        /// Payload view that overlays every message struct on one 2000-byte area; for most views
        /// the message code is the first byte.
        /// </summary>
        public VEZ_MESSAGE data;
        /// <summary>
        /// Payload length in data.bin. Each set* method first assigns it the fixed struct size;
        /// AddTLVContainer then appends from this position and advances it. It must therefore be
        /// set before appending.
        /// </summary>
        public int datasize;
        /// <summary>
        /// CRC received after DLE ETX, low byte first and then high byte. ValidateFrame compares it
        /// with a recomputed value.
        /// </summary>
        public int fcs;
        /// <summary>
        /// Fill length of buffer. FT, FN, FEXT and MT check it before reading header bytes.
        /// </summary>
        public int wptr;
        /// <summary>
        /// On send, the number of frame bytes in raw. On receive, the number of raw bytes stored
        /// since the last SYN.
        /// </summary>
        public int rptr;
        /// <summary>
        /// Receiver state of WriteRaw. It survives between calls, so a frame may arrive split
        /// across several reads; 0 means hunting for SYN.
        /// </summary>
        public int s;
        /// <summary>
        /// True only after WriteRaw has consumed both CRC bytes of a frame. WriteData and WriteRaw
        /// both clear it on entry.
        /// </summary>
        public bool complete;

        /// <summary>
        /// Control class byte of device control requests and responses. readDCReqMsg switches on it
        /// first and only then on the command byte.
        /// </summary>
        public enum EFTDeviceControlClass
        {
            EFT_DCC_CARD_READER		    = 0x01 , // Card Reader Control
            EFT_DCC_TERMINAL_CONFIGURATION   = 0x02 , // Terminal Configuration Control
            EFT_DCC_FINANCIAL_FLOW		    = 0x03 , // Financial Flow Control
            EFT_DCC_TERMINAL_UI		    = 0x04 , // Terminal UI
            EFT_DCC_DCC				    = 0x05 , // DCC
            EFT_DCC_VOUCHER			    = 0x06 , // Voucher
            EFT_DCC_PAY_AT_THE_TABLE	    = 0x07 , // Pay at the table
            EFT_DCC_DRIVER_SESSION	    = 0X20 , // Driver Session
            EFT_DCC_PCD   			    = 0X80 , // LFV - Device Backend 
        }

        /// <summary>
        /// Command values repeat from class to class (several equal 0x01). A value therefore
        /// identifies a command only together with the control class it arrived with.
        /// </summary>
        public enum EFTDeviceControlAction
        {
            // *** EFT_DCC_CARD_READER *** Card Reader Control
            EFT_DCA_CR_CARD_RETRACT      = 0x01 , // Card retract 
            EFT_DCA_CR_CARD_REPOSITION   = 0x02 , // Card Reposition 
            EFT_DCA_CR_SHUTTER_OPEN      = 0x03 , // Shutter open 
            EFT_DCA_CR_SHUTTER_CLOSE     = 0x04 , // Shutter close 
            EFT_DCA_CR_CARD_EJECT        = 0x05 , // Card Eject Request to Console used only in internal mode
            // *** EFT_DCC_TERMINAL_CONFIGURATION *** Terminal Configuration Control
            EFT_DCA_TC_CONFIGURE         = 0x01 , // Configure terminal
            EFT_DCA_TC_INITIALIZE        = 0x02 , // Initialize terminal
            EFT_DCA_TC_CONFIGINIT        = 0x03 , // Configure and initialize terminal
            EFT_DCA_TC_DOWNLOAD          = 0x04 , // Download
            // *** EFT_DCC_FINANCIAL_FLOW *** Financial Flow Control 
            EFT_DCA_FF_SUBMISSION        = 0x01 , // Submission
            // *** EFT_DCC_TERMINAL_UI *** Terminal UI 
            EFT_DCA_TU_SERVICE_MENU      = 0x01 , // Call service menu
            EFT_DCA_TU_ACTIVATE_UI       = 0x02 , // Activate terminal for UI control
            // *** EFT_DCC_DCC *** DCC
            EFT_DCA_DC_EXCHANGE_RATE     = 0x01 , // Request exchange rate
	        // *** EFT_DCC_VAS *** VAS
            EFT_DCA_DC_VS_SERVICES       = 0x01 , // Request of VAS services
            // *** EFT_DCC_DRIVER_SESSION *** Driver Session 
            // Use 16 bits control code here. Upper byte: class, lower byte: command
            // class = EFT_DCC_DRIVER_SESSION
            EFT_DCA_DS_DEVICE_LIST       = 0x01 , // Get list of available devices
            EFT_DCA_DS_SHUTDOWN          = 0x02 , // Disconnect EFTServer
            EFT_DCA_DS_INIT_RECEIPT      = 0x03 , // Connect and inquire terminal status for printer replacement
            EFT_DCA_DS_GET_DEVICE        = 0x04 , // Acquire a device
            EFT_DCA_DS_RELEASE_DEVICE    = 0x05 , // Release the currently active device
            EFT_DCA_DS_GET_TERMINAL_INFO = 0x06 , // Send EFT serial number and TID instantly without sending further VoS commands within message 131 up from LV4
            // *** EFT_DCC_PCD *** Control Messages between ControlClass 128 and 7 are identical 
            // for control message 128 and 7 
            // class = EFT_DCC_PCD 
            EFT_DCA_PA_GENERAL_OK        = 0x00 , // Request to enter PIN between LFV-Device Driver and LFV-Backend now.
            EFT_DCA_PA_TOTAL_AMOUNT      = 0x01 , // Used by LFV-Backend within the flow of the FTLU Control messages to tell 
                                                     // LFV-Device Driver total amount of sale including Pay at the Table target amount
            EFT_DCA_PA_ACTOR_INFO        = 0x02 , // Used by the LFV-Device Driver to determinate the current actor

            EFT_DCA_PA_GENERIC_ERROR     = 0x90 , // Used by LFV-Backend to tell an error status. Request from LFV-Backend to the LFV-Device Driver to cancel the ongoing action.
            EFT_DCA_PA_ERROR_REFNUM      = 0x91 , // Used if reference number is unkown
            EFT_DCA_PA_ERROR_AMOUNT      = 0x92 , // Invalid sale amount
            EFT_DCA_PA_ERROR_ACTOR       = 0x93 , // Cashier not allowed to split the bill, or Guest not allowed to execute cashier operations e.g.
        }

        /// <summary>
        /// Fixed part of an incoming open request, 1 + 2 + 2 + 1 = 6 bytes; readOpenReqMsg starts
        /// TLV parsing right after it. The private code byte still occupies offset 0, so ecrNumber
        /// lines up at offset 1.
        /// </summary>
        public struct VEZ_OPEN_REQUEST
        {
            byte          messageCode;
	        public fixed byte ecrNumber[2];
	        public fixed byte operatorNumber[2]; 
	        public byte   hfFlag;
        }
 
        /// <summary>
        /// Holds managed references (a string and an array). Unlike the byte-only structs, it
        /// therefore cannot be placed in the VEZ_MESSAGE overlay.
        /// </summary>
        public struct VEZ_BROADCAST
        {
            public string ip;
            public byte[] data;
        }

        
        /// <summary>
        /// Open confirmation built by setOpenResponse: 1 + 2 + 1 + 1 + 3 + 80 + 5 = 93 bytes. The
        /// 80-byte receipt header block sits between the sequence number and the timestamp.
        /// </summary>
        public struct VEZ_OPEN_CONFIRM
        {
	        public byte   messageCode;
	        public fixed byte ecrNumber[2];
	        public byte   terminalType;
            public byte   cardElements;
            public fixed byte ecrSeq[3];
	        public VEZ_RECEIPT_HEADERS receiptHeaders;
            public fixed byte datetime[5];
        }

        /// <summary>
        /// Fixed part of an amount message, 97 bytes in total. The two track fields come last, so
        /// when the ECR leaves them out readAmountMsg moves the TLV start back by 74 or 54 bytes.
        /// </summary>
        public struct VEZ_AMOUNT
        {
            public byte   messageCode;
            public fixed byte ecrNumber[2];
            public fixed byte ecrSeq[3];
            public fixed byte amount[4];
            public byte   Type;
            public fixed byte refNumber[3];
            public fixed byte totalAmount[5];
            public byte   printMode;
            public byte   customerLanguage;
            public byte   trackPresence;
            public byte   trackReadMethod;
            public fixed byte track2[20];
            public fixed byte track3[54];
        }

        /// <summary>
        /// Authorization with the full receipt: 1 + 2 + 121 receipt bytes = 124. It is sent when
        /// the print format is CC or 5.
        /// </summary>
        public struct VEZ_AUTHORIZATION
        {
            public byte   messageCode;
            public fixed byte ecrNumber[2];
            public VEZ_RECEIPT_DATA receipt;
        }

        /// <summary>
        /// Shorter authorization whose receipt stops after voidNumber: 92 bytes, 32 fewer than
        /// VEZ_AUTHORIZATION. setXactResponse uses only its size; the fields are still written
        /// through the auth view, whose leading bytes have the same layout.
        /// </summary>
        public struct VEZ_AUTHORIZATION_EC
        {
            public byte	messageCode;
	        public fixed byte ecrNumber[2];
	        public VEZ_RECEIPT_DATA_EC receipt;
        }

        /// <summary>
        /// Close request, 8 bytes; readCloseReqMsg reads only its ECR number.
        /// </summary>
        public struct VEZ_CLOSE_REQUEST
        {
	        public byte		messageCode;
	        public fixed byte   ecrNumber[2];
	        public fixed byte   totalAmount[5];
        }

        /// <summary>
        /// Close confirmation, 9 bytes. setCloseResponse writes the code and ECR number, then
        /// appends the TID as a TLV.
        /// </summary>
        public struct VEZ_CLOSE_CONFIRM
        {
            public byte   messageCode;
            public fixed byte ecrNumber[2];
            public fixed byte totalAmount[5];
            public byte   financeControlFlag;
        }

        /// <summary>
        /// Device control request, 5 bytes. The TLV part of commands such as device access or pay
        /// at the table starts right after it.
        /// </summary>
        public struct VEZ_DEVICE_CONTROL_REQUEST
        {
	        public byte	messageCode;
	        public fixed byte ecrNumber[2];
	        public byte    controlClass;
	        public byte    controlCommand;
        }

        /// <summary>
        /// Device control response, 6 bytes. It echoes the request's class and command and adds a
        /// result byte.
        /// </summary>
        public struct VEZ_DEVICE_CONTROL_RESPONSE
        {
	        public byte messageCode;
	        public fixed byte ecrNumber[2];
	        public byte controlClass;
	        public byte controlCommand;
	        public byte controlResult;
        }

        /// <summary>
        /// Two ASCII status characters at the very start of data.bin, so a device status message
        /// has no separate code byte. datasize is 2, and the TLV container follows at offset 2.
        /// </summary>
        public struct VEZ_DEVICE_STATUS
        {
            public fixed byte status[2];
        }

        /// <summary>
        /// ECR status, 4 bytes. statusCode holds a VEZ_ECR_STATUS_TYPE value, and TLVs follow at
        /// offset 4.
        /// </summary>
        public struct VEZ_ECR_STATUS
        {
        	public byte  messageCode;
	        public fixed byte ecrNumber[2];
	        public byte  statusCode;
        }

        /// <summary>
        /// Balance request, 6 bytes; readBalReqMsg keeps only requestType.
        /// </summary>
        public struct VEZ_BALANCE_REQUEST
        {
	        public byte  messageCode;
	        public fixed byte ecrNumber[2];
	        public byte  requestType;
            public fixed byte EPSYSbalanceSwitch[1];
            public fixed byte EPSYSpresetTimeSwitch[1];
        }

        public struct VEZ_BALANCE_TIME
        {
            public fixed byte datetime[5]; // timestamp
        }

        public struct VEZ_TOTAL
        {
            public fixed byte count[2];
            public fixed byte amount[5];
        }

        /// <summary>
        /// Issuer balance counters, 62 bytes: 1 issuer number, 24 name, 6 terminal id, 2 period,
        /// three 7-byte totals, a sign byte and the overall 7-byte total.
        /// </summary>
        public struct VEZ_BALANCE_COUNTER
        {
            public fixed byte issuerNumber[1] ;
            public fixed byte issuerName[24] ;
            public fixed byte terminalId[6] ;
            public fixed byte period[2];
            public VEZ_TOTAL  debit  ;
            public VEZ_TOTAL  credit ;   
            public VEZ_TOTAL  voids  ;
            public byte       totalSign;
            public VEZ_TOTAL  total  ;   
        }
        
        /// <summary>
        /// Both views start at offset 0, so the union is 62 bytes, the size of the counter view.
        /// setBalReply fills only the view that matches the reply type.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct BalanceUnion
        {
            [FieldOffset(0)]
            public VEZ_BALANCE_TIME date;
            [FieldOffset(0)]
            public VEZ_BALANCE_COUNTER counter;
        }

        /// <summary>
        /// Balance reply: a 4-byte header (code, ECR number, reply type) followed by the union.
        /// setBalReply adds these 4 bytes to the view size, e.g. a time reply is 5 + 4 = 9 bytes.
        /// </summary>
        public struct VEZ_BALANCE_REPLY
        {
	        public byte  messageCode;
	        public fixed byte ecrNumber[2];
	        public byte  replyType;
            public BalanceUnion u;
        }

        public struct VEZ_PRINT_REQUEST
        {
            public byte messageCode;
            public fixed byte ecrNumber[2];
            public byte requestType;
        }
        
        public struct VEZ_PRINT_RESPONSE
        {
            public byte messageCode;
            public fixed byte ecrNumber[2];
            public byte printerStatus;
        }

        public struct VEZ_EPSYS_INIT_REQUEST
        {
            byte messageCode;
            fixed byte ecrNumber[2];
        }

        /// <summary>
        /// Explicit layout puts every view at offset 0 over the same 2000 bytes, so writing one
        /// view changes what all the others see. bin gives raw byte access for framing and TLV
        /// appends, and mc gives the first byte.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct VEZ_MESSAGE 
        {
	        [FieldOffset(0)]
	        public byte mc;
	        [FieldOffset(0)]
	        public fixed byte bin[2000];
	        [FieldOffset(0)]
	        public VEZ_EFT_STATUS eftStatus;
	        [FieldOffset(0)]
	        public VEZ_STATUS_WITH_RECEIPT_DATA eftStatusWithReceipt;
	        [FieldOffset(0)]
	        public VEZ_AUTHORIZATION auth;
	        [FieldOffset(0)]
	        public VEZ_AMOUNT amount;
	        [FieldOffset(0)]
	        public VEZ_ECR_STATUS ecrStatus;
	        [FieldOffset(0)]
	        public VEZ_BALANCE_REQUEST balRequest;
	        [FieldOffset(0)]
	        public VEZ_BALANCE_REPLY balReply;
	        [FieldOffset(0)]
	        public VEZ_OPEN_REQUEST openRequest;
	        [FieldOffset(0)]
	        public VEZ_OPEN_CONFIRM openConfirm;
	        [FieldOffset(0)]
	        public VEZ_CLOSE_REQUEST closeRequest;
	        [FieldOffset(0)]
	        public VEZ_CLOSE_CONFIRM closeConfirm;
	        [FieldOffset(0)]
	        public VEZ_DEVICE_STATUS deviceStatus;
	        [FieldOffset(0)]
	        public VEZ_EFT_PRINT_REQ printReq;
	        [FieldOffset(0)]
	        public VEZ_EPSYS_INIT_REQUEST epsysInitRequest;
	        [FieldOffset(0)]
	        public VEZ_EPSYS_INIT_REPLY epsysInitReply;
            [FieldOffset(0)]
            public VEZ_READER_EVENT_NOTIFICATION readerEvent;
            [FieldOffset(0)]
            public VEZ_DEVICE_CONTROL_REQUEST dcRequest;
            [FieldOffset(0)]
            public VEZ_DEVICE_CONTROL_RESPONSE dcResponse;
            [FieldOffset(0)]
            public VEZ_PROCESS_NOTIFICATION prNotification;
            [FieldOffset(0)]
            public VEZ_PROCESS_ACKNOWLEDGE prAcknowledge;

	        [FieldOffset(0)]
	        public VEZ_PRINT_REQUEST prnRequest;
	        [FieldOffset(0)]
	        public VEZ_PRINT_RESPONSE prnResponse;
        }

        /// <summary>
        /// Values of the first frame byte. FrameName turns them into text, while MessageName
        /// decodes only I-data frames. FT_G_BIT equals DLE (0x10), so like any 0x10 byte it is
        /// doubled on the wire.
        /// </summary>
        public enum VEZ_FRAME_TYPE
        {
	        FT_TST  = 0,      //  test messages device
	        FT_CR   = 1,      //  connection request
	        FT_CC   = 2,      //  connection confirm
	        FT_DR   = 3,      //  disconnect request 
	        FT_DC   = 4,      //  disconnect confirm  
	        FT_RR   = 5,      //  receive ready for next frame of data
	        FT_REJ  = 6,      //  reject, retransmit data frame   
	        FT_I_DATA  = 0x80,   //  information frame T 
	        FT_UI_DATA = 0x81,   //  unnumbered info
	        FT_G_BIT   = 0x10, //  gateway flag  
	        FT_G_XCR   = 0x11, //  N-CONNECT.request gateway 
	        FT_G_XCC   = 0x12, //  N-CONNECT.response gateway 
	        FT_G_XDR   = 0x13, //  N-DISCONNECT.request gateway
	        FT_G_XDC   = 0x14, //  N-DISCONNECT.response gateway
	        FT_G_XRR   = 0x15, //  gateway acknowledge
	        FT_G_XREJ  = 0x16, //  gateway reject
	        FT_G_XDATA = 0x90, //  gateway I data
	        FT_G_XDATA_M = 0x98, //  more data gateway
        }

        /// <summary>
        /// Codes in VEZ_ECR_STATUS.statusCode. readECRStatus maps accepted to commit, failed and
        /// abort to abort, and reset timeout to its own message type; it rejects anything else.
        /// </summary>
        public enum VEZ_ECR_STATUS_TYPE
        {
	        VEZ_XS_TRANSACTION_ACCEPTED = 0,
	        VEZ_XS_TRANSACTION_FAILED   = 1,
	        VEZ_XS_ABORT_TRANSACTION    = 0x10,
	        VEZ_XS_RESET_TIMEOUT        = 0x21
        }

        /// <summary>
        /// Message codes carried in the first payload byte, buffer[3]. Read_I_Data dispatches the
        /// inbound codes, and the set* methods write the outbound ones.
        /// </summary>
        public enum VEZ_MESSAGE_TYPE
        {
	        VEZ_MT_ERROR            = 0,
	        VEZ_MT_OPENING_REQUEST  = 1,
	        VEZ_MT_OPENING_CONFIRMATION = 2,
	        VEZ_MT_CLOSING_REQUEST  = 3,
	        VEZ_MT_CLOSING_CONFIRMATION = 4,
	        VEZ_MT_AMOUNT           = 5,
	        VEZ_MT_AUTHORIZATION    = 6,
	        VEZ_MT_ECR_STATUS       = 7,
	        VEZ_MT_EFT_STATUS       = 8,
	        VEZ_MT_BALANCE_REQUEST  = 0x40,
	        VEZ_MT_BALANCE_REPLY    = 0x41,
	        VEZ_MT_PRINT_REQUEST    = 0x50,
	        VEZ_MT_PRINT_REPLY      = 0x51,
	        VEZ_MT_EPSYS_INIT_REQUEST = 0x60,
	        VEZ_MT_EPSYS_INIT_REPLY = 0x61,
	        VEZ_MT_JOURNAL          = 0xD0,
	        VEZ_MT_READER_EVENT     = 0x80,
            VEZ_MT_DC_REQ           = 0x81,
            VEZ_MT_DC_RES           = 0x82,
            VEZ_MT_PR_NOTIFIC       = 0x83,
            VEZ_MT_PR_ACKNO         = 0x84
        }

        /// <summary>
        /// Codes found in VEZ_AMOUNT.Type. readAmountMsg accepts only payment of goods, cash
        /// advance, credit, payment with cashback and the two voids; it returns false for every
        /// other value.
        /// </summary>
        public enum VEZ_TRANSACTION_TYPE
        {
            VEZ_TT_INVALID = 0,
            VEZ_TT_PAYMENT_OF_GOODS = 0x2,
            VEZ_TT_CASH_ADVANCE = 0x3,
            VEZ_TT_VOID_PAYMENT_OF_GOODS = 0x5, 
            VEZ_TT_VOID_CASH_ADVANCE = 0x6,
            VEZ_TT_PAYMENT_REFERRAL = 0x10,
            VEZ_TT_CREDIT = 0x11,
            VEZ_TT_MAIL_ORDER = 0x12,
            VEZ_TT_OWN_RISK = 0x13,
            VEZ_TT_DOWN_TIME = 0x14,
            VEZ_TT_PAYMENT_WITH_TIP = 0x15,
            VEZ_TT_VOID_PAYMENT_WITH_TIP = 0x16,
            VEZ_TT_PREAUTHORIZATION = 0x17,
            VEZ_TT_BOOK_PREAUTHORIZATION = 0x19,
            VEZ_TT_BOOK_PREAUTH_BY_TEL = 0x1A,
            VEZ_TT_CARD_ACTIVATION = 0x20,
            VEZ_TT_CARD_BALANCE = 0x21,
            VEZ_TT_VOID_CARD_ACTIVATION = 0x25,
            VEZ_TT_PAYMENT_W_CASHBACK = 0x30
        }

        /// <summary>
        /// Receipt print formats. setXactResponse and setCommitResponse start from CC and switch by
        /// card brand; only CC (or the raw value 5) selects the long receipt with auth code and
        /// text.
        /// </summary>
        public enum VEZ_RECEIPT_FORMAT
        {
	        VEZ_RF_PC = 1,
	        VEZ_RF_EC = 2,
	        VEZ_RF_CC = 3,
	        VEZ_RF_TU = 4
        }
 
        public enum VEZ_BALANCE_REQUEST_TYPE
        {
	        VEZ_BA_FIRST_REQUEST 		= 0x00, // first request at card reader
	        VEZ_BA_SUBSEQUENT_REQUEST	= 0x01, // get reply from last request
	        VEZ_BA_PERIOD_COUNTER_REQUEST 	= 0x10, // get period counter
	        VEZ_BA_SHIFT_COUNTER_REQUEST 	= 0x11  // get shift counter
        }

        /// <summary>
        /// Reply kinds of a balance reply. setBalReply builds END, TIME and ISSUER_OK, and for any
        /// other value it leaves the message as it was.
        /// </summary>
        public enum VEZ_BALANCE_REPLY_TYPE
        {
	        VEZ_BR_END = 0,			           // no reply
	        VEZ_BR_TIME = 1, 			           // date and time of last issuer dependant balance 
	        VEZ_BR_ISSUER_OK = 2, 		           // same balance as last at issuer
	        VEZ_BR_TIME_LAST_BALANCE = 3, 	       // date and time of last balance 
	        VEZ_BR_ISSUER_DIFFERENCE = 4 	       // issuer dependant balance data
        }
        
        public enum VEZ_TCP_STATUS
        {
	        VEZ_TCP_REJECTED	= 0,	// TRM answer to connection request, time out, number ok, wrong number
	        VEZ_TCP_ACCEPTED	= 1,	// TRM answer to connection request, port ok, time ok, order ok
	        VEZ_TCP_CONNECTED	= 2	// TRM answer to connection request at UA4.04
        }

        // bit value options for extofFlags field in VEZ frame header
        // refer to documented usage of class members VEZ.extFlags
        public enum VEZ_EXTENSION_FLAGS
        {
	        VEZ_STANDARD		= 0x00,
	        VEZ_EXT_PLUSPLUS  	= 0x01,
	        VEZ_EXT_GATEWAY		= 0x02,
	        VEZ_EXT_EPSYS		= 0x04,
            VEZ_EXT_PARA_POLL   = 0x08,
            VEZ_EXT_MPD08       = 0x10,

            /// <summary>
            /// The bits are disjoint, so the sum equals the OR: 0x08 + 0x04 = 0x0C, with both
            /// para-poll and EPSYS set.
            /// </summary>
            VEZ_EXT_NON_NEGOTIATED = VEZ_EXT_PARA_POLL + VEZ_EXT_EPSYS 
        }

        public enum VEZ_READER_EVENT
        {
	        VEZ_RS_EMPTY    = 0,
	        VEZ_RS_LOADED   = 1,
	        VEZ_RS_EJECTED  = 2
        }

        public struct VEZ_EPSYS_INIT_REPLY
        {
            byte messageCode;
            fixed byte ecrNumber[2];
            fixed byte errorCode[1];
            fixed byte presetTime[2];
            fixed byte taKaSwitch[1];
        }
    
        /// <summary>
        /// Journal payload: code, length and 240 data bytes, 242 in total. setPrintReq packs
        /// CR-separated receipt lines into data and stores the number of bytes used in length.
        /// </summary>
        public struct VEZ_EFT_PRINT_REQ
        {
            public byte messageCode;
	        public byte length;
	        public fixed byte data[240];
        }

        /// <summary>
        /// Status followed by the 121-byte receipt block. setErrorStatusMsg writes only its first
        /// 24 bytes (code, ECR number, status, display text), which match
        /// VEZ_STATUS_WITHOUT_RECEIPT_DATA.
        /// </summary>
        public struct VEZ_EFT_STATUS
        {
	        public byte   messageCode;
	        public fixed byte ecrNumber[2];
            public byte   statusCode;
            public fixed byte displayText[20];
            public VEZ_RECEIPT_DATA receipt;
        }

        public struct VEZ_READER_EVENT_NOTIFICATION
        {
	        byte   messageCode;		// 	VEZ_MT_READER_EVENT
	        byte   readerStatus; 	// 	Reader status information  
        }

        public struct VEZ_PROCESS_NOTIFICATION
        {
	        public byte messageCode;
	        public fixed byte ecrNumber[2];
	        public fixed byte notificationCode[2];
        }

        public struct VEZ_PROCESS_ACKNOWLEDGE
        {
	        public byte messageCode;
	        public fixed byte ecrNumber[2];
            public fixed byte notificationCode[2];
        }

        /// <summary>
        /// 24-byte status header; setErrorStatusMsg uses its size as datasize.
        /// </summary>
        public struct VEZ_STATUS_WITHOUT_RECEIPT_DATA
        {
            public byte messageCode;
            public fixed byte ecrNumber[2];
            public byte statusCode;
            public fixed byte displayText[20];
        }
        
        /// <summary>
        /// Status with receipt fields inline, 146 bytes; this is the layout setCommitResponse
        /// fills. Its terminalSubId is 2 bytes wide, against 1 byte in VEZ_RECEIPT_DATA.
        /// </summary>
        public struct VEZ_STATUS_WITH_RECEIPT_DATA
        {
            public byte messageCode;
            public fixed byte ecrNumber[2];
            public byte statusCode;
            public fixed byte displayText[20];
            public fixed byte ecrSeq[3];
            public fixed byte amount[4];
            public byte printFormat;
            public fixed byte issuerNumber[1];
            public fixed byte issuerName[24];
            public fixed byte cardNumber[30];
            public fixed byte terminalId[6];
            public fixed byte terminalSubId[2];
            public fixed byte period[2];
            public fixed byte refNumber[3];
            public fixed byte datetime[5];
            public byte customerLanguage;
            public fixed byte totalAmount[5];
            public fixed byte voidNumber[3];
            public fixed byte manufacturerId[1];
            public fixed byte contractNumber[5];
            public fixed byte authcode[6];
            public fixed byte text[20];
        }

        public struct VEZ_EPSYS_WITH_STATUS_RECEIPT_DATA
        {
	        byte messageCode;
	        fixed byte ecrNumber[2];
	        byte statusCode;
	        fixed byte displayText[20];
	        fixed byte ecrSeq[3];
	        fixed byte amount[4];
	        byte printFormat;
	        byte issuerNumber;
	        fixed byte issuerName[24];
	        fixed byte cardNumber[30];
	        fixed byte terminalId[6];
	        fixed byte terminalSubId[2];
	        fixed byte period[2];
	        fixed byte refNumber[3];
	        fixed byte datetime[5];
	        byte customerLanguage;
	        fixed byte totalAmount[5];
	        fixed byte voidNumber[3];
	        fixed byte JournalLevel[2];
	        fixed byte manufacturerId[1];
	        fixed byte contractNumber[5];
	        fixed byte authcode[6];
	        fixed byte text[20];
        }

        public struct VEZ_EPSYS_RECEIPT_DATA
        {
	        fixed byte ecrSeq[3];
	        fixed byte amount[4];
	        byte printFormat;
	        byte issuerNumber;
	        fixed byte issuerName[24];
	        fixed byte cardNumber[30];
	        fixed byte terminalId[6];
	        fixed byte terminalSubId[1];
	        fixed byte period[2];
	        fixed byte refNumber[3];
	        fixed byte datetime[5];
	        byte customerLanguage;
	        fixed byte totalAmount[5];
	        fixed byte voidNumber[3];
	        fixed byte JournalLevel[2];
	        fixed byte manufacturerId[1];
	        fixed byte contractNumber[5];
	        fixed byte authcode[6];
	        fixed byte text[20];
        }

        public struct VEZ_RECEIPT_DATA_EC
        {
	        public fixed byte   ecrSeq[3];
	        public fixed byte   amount[4];
	        public byte     printFormat;
	        public byte     issuerNumber;
	        public fixed byte   issuerName[24];
	        public fixed byte   cardNumber[30];
	        public fixed byte   terminalId[6];
	        public fixed byte   terminalSubId[1];
	        public fixed byte   period[2];
	        public fixed byte   refNumber[3];
	        public fixed byte   datetime[5];
	        public byte     customerLanguage;
	        public fixed byte   totalAmount[5];
	        public fixed byte   voidNumber[3];
        }

        /// <summary>
        /// Receipt block embedded in authorizations, 121 bytes. Its fields up to voidNumber match
        /// VEZ_RECEIPT_DATA_EC byte for byte.
        /// </summary>
        public struct VEZ_RECEIPT_DATA
        {
            public fixed byte ecrSeq[3];
            public fixed byte amount[4];
            public byte printFormat;
            public fixed byte issuerNumber[1];
            public fixed byte issuerName[24];
            public fixed byte cardNumber[30];
            public fixed byte terminalId[6];
            public fixed byte terminalSubId[1];
            public fixed byte period[2];
            public fixed byte refNumber[3];
            public fixed byte datetime[5];
            public byte customerLanguage;
            public fixed byte totalAmount[5];
            public fixed byte voidNumber[3];
            public fixed byte manufacturerId[1];
            public fixed byte contractNumber[5];
            public fixed byte authcode[6];
            public fixed byte text[20];
        }

        /// <summary>
        /// Four 20-character receipt lines, 80 bytes; setOpenResponse writes header1 and header2.
        /// </summary>
        public struct VEZ_RECEIPT_HEADERS
        {
	        public fixed byte header1[20];
            public fixed byte header2[20];
            public fixed byte footer1[20];
            public fixed byte footer2[20];
        }
        

        /// <summary>
        /// Returns the frame type, or 255 when fewer than 3 header bytes are present. 255 is no
        /// VEZ_FRAME_TYPE value, so FrameName reports it as "unknown".
        /// </summary>
        public byte FT()
        {
	        if (wptr > 2) { return buffer[0]; }
	        else return 255;
        }
 
        /// <summary>
        /// Frame number from byte 1, with the same 255 result when the header is incomplete.
        /// </summary>
        public byte FN()
        {
	        if (wptr > 2) { return buffer[1]; }
	        else return 255;
        }

        /// <summary>
        /// Extension flags byte. An incomplete header reads as 0x00, the VEZ_STANDARD value.
        /// </summary>
        public byte FEXT()
        {
	        if (wptr > 2) { return buffer[2]; }
	        else return 0x00;
        }
	
        /// <summary>
        /// Message code from the first payload byte; it needs at least 4 bytes. A header-only frame
        /// yields 255, which matches no case in Read_I_Data and ends as E_ERROR.
        /// </summary>
        public byte MT()
        {
	        if (wptr > 3) { return buffer[3]; }
	        else return 255;
        }
 
        /// <summary>
        /// Labels the frame type of the frame currently in buffer.
        /// </summary>
        public string FrameName()
        {
	        return FrameName(FT());
        }
 
        /// <summary>
        /// Maps a frame type byte to a readable label. Any value not listed, including the 255
        /// returned by FT, gives "unknown".
        /// </summary>
        public string FrameName(byte ft)
        {
	        switch(ft) {
		        case((byte)VEZ_FRAME_TYPE.FT_TST):    return("test message (TST)");
		        case((byte)VEZ_FRAME_TYPE.FT_CR):     return("connection request (CR)");
		        case((byte)VEZ_FRAME_TYPE.FT_CC):     return("connection confirm (CC)");
		        case((byte)VEZ_FRAME_TYPE.FT_DR):     return("disconnect request (DR)");
		        case((byte)VEZ_FRAME_TYPE.FT_DC):     return("disconnect confirm (DC)");
		        case((byte)VEZ_FRAME_TYPE.FT_I_DATA): return("information frame (IF)");
		        case((byte)VEZ_FRAME_TYPE.FT_UI_DATA):return("unnumbered information frame (UF)");
		        case((byte)VEZ_FRAME_TYPE.FT_RR):     return("receive ready (RR)");
		        case((byte)VEZ_FRAME_TYPE.FT_REJ):    return("reject (REJ)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XCR):  return("gateway connect request (XCR)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XCC):  return("gateway connect response (XCC)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XDR):  return("gateway disconnect request (XDR)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XDC):  return("gateway disconnect response (XDC)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XRR):  return("gateway ack (XRR)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XREJ): return("gateway reject (XREJ)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XDATA):return("gateway data (XDATA)");
		        case((byte)VEZ_FRAME_TYPE.FT_G_XDATA_M):return("gateway data (XDATA) M-bit");
		        default:                        return("unknown");
	        }
        }

        /// <summary>
        /// Names only information frames, using the message code in buffer[3]. Unnumbered frames,
        /// other frame types and unknown codes all give an empty string.
        /// </summary>
        public string MessageName()
        {
	        int ft=FT();

	        switch(ft) {
		        case((int)VEZ_FRAME_TYPE.FT_I_DATA):
			        switch(buffer[3]) {  
				        // inbound
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_REQUEST): 		return("OPEN-REQUEST");	 
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_AMOUNT):		        return("AMOUNT");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_REQUEST): 		return("CLOSE-REQUEST");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_ECR_STATUS):		    return("ECR-STATUS");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REQUEST): 		return("BALANCE-REQUEST");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REQUEST): 		return("PRINT-REQUEST");
				        // outbound
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_CONFIRMATION): return("OPEN-REPLY");	 
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_AUTHORIZATION): 		return("AUTHORIZATION");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_EFT_STATUS):		    return("EFT-STATUS");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_CONFIRMATION): return("CLOSE-REPLY");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REPLY): 		return("BALANCE-REPLY");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REPLY):		    return("PRINT-REPLY");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_JOURNAL):      		return("JOURNAL");
				        case((byte)VEZ_MESSAGE_TYPE.VEZ_MT_READER_EVENT):  		return("READER-EVENT");

				        default:                                            return("");
			        }
		        case((int)VEZ_FRAME_TYPE.FT_UI_DATA):
			        return("");
		        default:
			        return("");
	        }
        }

        /// <summary>
        /// Copies src as ASCII into a fixed-width field, cutting at destlen and padding the rest
        /// with spaces. Example: "OK" into 4 bytes gives 'O','K',0x20,0x20. Characters outside
        /// ASCII become '?' through Encoding.ASCII.
        /// </summary>
        private void setString2Text(string src, byte* dest, int destlen)
        {
            byte[] d = System.Text.Encoding.ASCII.GetBytes(src);
            int lsrc = d.Length;
            for (int i = 0; i < destlen; i++ )
            {
                if (i >= lsrc)
                {   // pad
                    dest[i] = 0x20;
                }
                else
                {
                    dest[i] = d[i];
                }
            }
        }

        /// <summary>
        /// Same copy, but it pads with 0x00 and returns the source byte count rather than the bytes
        /// written. When src is longer than destlen, the return value exceeds what was copied.
        /// setPrintReq uses the return value to advance its write position.
        /// </summary>
        private int setString2String(string src, byte* dest, int destlen)
        {
            byte[] d = System.Text.Encoding.ASCII.GetBytes(src);
            int lsrc = d.Length;
            for (int i = 0; i < destlen; i++)
            {
                if (i >= lsrc)
                {   // pad
                    dest[i] = 0x0;
                }
                else
                {
                    dest[i] = d[i];
                }
            }
            return (lsrc);
        }

        /// <summary>
        /// Writes the bytes that Translation.I2BCD returns for destlen into dest. It zero-pads if
        /// fewer come back and drops any beyond destlen.
        /// </summary>
        private void setI2BCD(int src, byte* dest, int destlen)
        {
            byte[] d = Translation.I2BCD(src, destlen);
            int lsrc = d.Length;
            for (int i = 0; i < destlen; i++)
            {
                if (i >= lsrc)
                {   // pad
                    dest[i] = 0x00;
                }
                else
                {
                    dest[i] = d[i];
                }
            }
        }

        /// <summary>
        /// Writes a 5-byte timestamp: day, month, two-digit year, hour and minute, each converted
        /// by I2BCD1. Seconds are not stored, and Year % 100 keeps only the last two digits of the
        /// year.
        /// </summary>
        private void setDateTime(DateTime dt, byte* dest)
        {
            dest[0] = Translation.I2BCD1(dt.Day);
            dest[1] = Translation.I2BCD1(dt.Month);
            dest[2] = Translation.I2BCD1(dt.Year%100);
            dest[3] = Translation.I2BCD1(dt.Hour);
            dest[4] = Translation.I2BCD1(dt.Minute);
        }

        /// <summary>
        /// Copies srclen bytes out of the pinned field into a managed array, because
        /// Translation.BCD2I takes a byte[]. It then stores the converted number in dest.
        /// </summary>
        private void getBCD2I(byte* src, int srclen, ref int dest)
        {
            byte[] s = new byte[srclen];
            for (int i = 0; i < srclen; i++)
            {
                s[i] = src[i];
            }
            dest = Translation.BCD2I(s, srclen, 0);
        }

        /// <summary>
        /// Same copy as getBCD2I, producing text through Translation.BCD2TEXT; readAmountMsg uses
        /// it for track 2.
        /// </summary>
        private void getBCD2TEXT(byte* src, int srclen, ref string dest)
        {
            byte[] s = new byte[srclen];
            for (int i = 0; i < srclen; i++)
            {
                s[i] = src[i];
            }
            dest = Translation.BCD2TEXT(s, srclen);
        }

        /// <summary>
        /// ASCII control bytes that frame the stream: SYN opens a frame, DLE STX starts the data,
        /// DLE ETX ends it, and a DLE inside the data is sent twice.
        /// </summary>
        private const byte SYN                          = 0x16;
        private const byte DLE                          = 0x10;
	    private const byte STX 						    = 0x02;
	    private const byte ETX 						    = 0x03;

        /// <summary>
        /// Appends the bytes at data.bin[datasize] and advances datasize by the array length, so
        /// callers must first set datasize to the fixed-part size. Example: after setCloseResponse
        /// sets 9, a 20-byte container fills bytes 9 to 28 and datasize becomes 29.
        /// </summary>
        public void AddTLVContainer(byte[] tlvData)
        {
            fixed (byte* p = data.bin) {
	            for (int q = 0; q < tlvData.Length; q++)
	            {
		            p[datasize++] = tlvData[q];
	            }
            }
        }

        /// <summary>
        /// Bitwise CRC-16, least significant bit first, with the reflected polynomial 0xA001. s0
        /// carries the running value, so a second call can fold in the ETX byte. Example: CRC(0,
        /// {0x01}, 1) = 0xC0C1.
        /// </summary>
        private ushort CRC(ushort s0, byte[] data, int size)
        {
            for (int i = 0; i < size; i++)
            {
                byte b = data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    // If the low bit of the data byte differs from the low bit of the register,
                    // shift and XOR in the polynomial; otherwise just shift.
                    if (((b ^ s0) & 1) != 0)
                    {
                        s0 = (ushort)((s0 >> 1) ^ 0xA001);
                    }
                    else
                    {
                        s0 >>= 1;
                    }
                    b >>= 1;
                }
            }
            return s0;
        }

        /// <summary>
        /// Builds the outbound frame from the payload in data.bin[0..datasize). It returns true in
        /// every case.
        /// </summary>
        public bool WriteData(byte ft, byte fn, byte fext)
        {
            byte[] etx = { ETX };
            ushort crc;
            int pos;

            // Building an outbound frame clears the received-frame flag held in this object.
            complete = false;
            buffer[0] = ft;
            buffer[1] = fn;
            buffer[2] = fext;
            // wptr starts at the header length and ends at the end of the copied payload, so after
            // the loop buffer[0..wptr) holds the unstuffed frame.
            wptr = 3;
            if (datasize > 0)
            {
                fixed (byte* p = data.bin)
                {
                    for (int i = 0; i < datasize; i++)
                    {
                        buffer[wptr++] = p[i];
                    }
                }
            }

            // The checksum covers the unstuffed header and payload, then the ETX byte; SYN, DLE,
            // STX and the stuffing bytes are left out. ValidateFrame recomputes it over buffer the
            // same way.
            crc = CRC(0, buffer, wptr);
            crc = CRC(crc, etx, 1);

            pos = 0;
            // The frame opens with SYN DLE STX; these bytes go out unstuffed.
            raw[pos++] = SYN;
            raw[pos++] = DLE;
            raw[pos++] = STX;
            for (int i = 0; i < wptr; i++)
            {
                raw[pos++] = buffer[i];
                // Doubling each 0x10 keeps a data byte from being read as the DLE of DLE ETX.
                // Example: payload 0x10 0x03 goes out as 0x10 0x10 0x03.
                if (buffer[i] == DLE)
                {   // stuff DLE
                    raw[pos++] = DLE;
                }
            }
            // The trailer is DLE ETX, then the CRC low byte and the high byte. WriteRaw assembles
            // fcs in the same order.
            raw[pos++] = DLE;
            raw[pos++] = ETX;
            raw[pos++] = (byte)(crc & 0xFF);
            raw[pos++] = (byte)(crc >> 8);
            // rptr now holds the number of raw bytes to transmit.
            rptr = pos;
            return true;
        }

        /// <summary>
        /// Feeds received bytes through the frame state machine. It returns true as soon as a whole
        /// frame, up to and including the second CRC byte, is in buffer, and false if the bytes run
        /// out first. On true, later bytes in the array are not examined by this call.
        /// </summary>
        public bool WriteRaw(byte[] data, int size)
        {
            complete = false;
            for (int i = 0; i < size; i++)
            {
                byte d = data[i];
                switch (s)
                {
                    // Bytes before a SYN are ignored. A SYN resets both positions and starts a new
                    // frame, and the copy after the switch stores it at raw[0].
                    case 0:
                        if (d == SYN)
                        {
                            wptr = rptr = 0;
                            s = 1;
                        }
                        break;
                    // SYN must be followed directly by DLE and then STX; any other byte goes back
                    // to hunting for SYN. Since s is then 0, that byte is not copied to raw.
                    case 1:
                        if (d == DLE) { s = 2; }
                        else { s = 0; }
                        break;
                    case 2:
                        if (d == STX) { s = 3; }
                        else { s = 0; }
                        break;
                    // Inside the data, a DLE is held back until the next byte shows whether it is
                    // stuffing or the end marker. A SYN here is ordinary data.
                    case 3:
                        if (d == DLE) { s = 7; }
                        else { buffer[wptr++] = d; }
                        break;
                    // DLE ETX ends the data, DLE DLE stores a single 0x10, and DLE followed by
                    // anything else abandons the frame.
                    case 7:
                        if (d == ETX)
                        {
                            s = 8;
                        }
                        else if (d == DLE)
                        {   // stuffed DLE
                            buffer[wptr++] = d;
                            s = 3;
                        }
                        else
                        {
                            s = 0;
                        }
                        break;
                    // The first CRC byte is the low half.
                    case 8:
                        fcs = d;
                        s = 9;
                        break;
                    // The second CRC byte becomes the high half and completes the frame. s has
                    // already been reset to 0, so the copy below would skip this byte; it is
                    // therefore copied to raw here before returning.
                    case 9:
                        fcs += d << 8;
                        complete = true;
                        s = 0;
                        raw[rptr++] = d;
                        return true;
                }
                // Every byte accepted while a frame is in progress is mirrored into raw, including
                // SYN, DLE, STX, stuffing and ETX.
                if (s > 0)
                {
                    raw[rptr++] = d;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks a frame that WriteRaw has completed and moves its payload into data. Call it only
        /// after WriteRaw has returned true, because it compares against the fcs set by that call.
        /// </summary>
        public bool ValidateFrame()
        {
            byte[] etx = { ETX };
            ushort crc;

            // At least the 3 header bytes are required, and the payload must fit the 2000-byte
            // data.bin.
            if (wptr < 3 || wptr - 3 > 2000)
            {
                return false;
            }

            // Recomputed exactly as WriteData computes it: over buffer[0..wptr), then over ETX.
            crc = CRC(0, buffer, wptr);
            crc = CRC(crc, etx, 1);
            if (crc != fcs)
            {
                DebugPrint.Print(2, "[VEZ51Frame::ValidateFrame] invalid CRC checksum");
                return false;
            }

            // The payload starts after the type, number and extension bytes; for example, a wptr
            // of 10 copies 7 bytes and sets datasize to 7.
            fixed (byte* p = data.bin)
            {
                for (int i = 0; i < wptr - 3; i++)
                {
                    p[i] = buffer[i + 3];
                }
            }
            datasize = wptr - 3;
            return true;
        }

        /// <summary>
        /// Wraps data.bin from TLVstartpos up to datasize in a new TLVData and parses it. It
        /// returns null when TLVDataLoad reports failure, and callers then skip every TLV read.
        /// </summary>
        public TLVData prepareTLVContainerAndParse(int TLVstartpos)
        {
	        // add extension TLV Data
	        TLVData tlv =  new TLVData();

	        bool ret;
	        fixed(byte* p =this.data.bin) {
		        ret = tlv.TLVDataLoad(p,TLVstartpos,datasize);
	        }

	        if (ret == true) {
		        tlv.Parse();
		        return(tlv);
	        }

	        return(null);
        }

 
        /// <summary>
        /// Numeric terminal status for the TRM status TLV, derived from the global device and
        /// reader state. A closed device gives 10 and a busy one 12. An open device reports its
        /// reader: 21 with a card loaded, 1013 after ejection, and 20 for closed, empty or
        /// not-removed readers. Any other state gives 99.
        /// </summary>
        public int DeviceStateVEZ
        {
            get
            {
                switch (EFTState.DeviceState)
                {
                    case EFTState.DeviceStateType.closed: return (10);
                    case EFTState.DeviceStateType.open:
                        switch (EFTState.ReaderState)
                        {
                            case EFTState.ReaderStateType.closed:
                                return (20); // Leser: leer
                            case EFTState.ReaderStateType.empty:
                                return (20); // Leser: leer
                            case EFTState.ReaderStateType.loaded:
                                return (21); // Leser: Karte im Leser
                            case EFTState.ReaderStateType.ejected:
                                return (1013); // erzwungene Kartenauswurf
                            case EFTState.ReaderStateType.notremoved:
                                return (20); // Leser: leer
                            default:
                                return (99); // Device in fehlerhaftem Zustand
                        }

                    case EFTState.DeviceStateType.busy: return (12);
                    default: return (99); // Device in fehlerhaftem Zustand
                }
            }
        }

        /// <summary>
        /// Variant for the second device state model, used by setStatus2. The open branch matches
        /// DeviceStateVEZ, and init, config, transaction, datatrans, datasub and stop map to 12,
        /// 11, 22, 23, 24 and 8000.
        /// </summary>
        public int DeviceStateVEZ2
        {
            get
            {
                switch (EFTState.deviceState2)
                {
                    case EFTState.DeviceStateType2.closed: return (10);

                    case EFTState.DeviceStateType2.open:
                        switch (EFTState.ReaderState)
                        {
                            case EFTState.ReaderStateType.closed:
                                return (20); // Leser: leer
                            case EFTState.ReaderStateType.empty:
                                return (20); // Leser: leer
                            case EFTState.ReaderStateType.loaded:
                                return (21); // Leser: Karte im Leser
                            case EFTState.ReaderStateType.ejected:
                                return (1013); // erzwungene Kartenauswurf
                            case EFTState.ReaderStateType.notremoved:
                                return (20); // Leser: leer
                            default:
                                return (99); // Device in fehlerhaftem Zustand
                        }

                    case EFTState.DeviceStateType2.init: return (12);
                    case EFTState.DeviceStateType2.config: return (11);
                    case EFTState.DeviceStateType2.transaction: return (22);
                    case EFTState.DeviceStateType2.datatrans: return (23);
                    case EFTState.DeviceStateType2.datasub: return (24);

                    case EFTState.DeviceStateType2.stop: return (8000);
                    default: return (99); // Device in fehlerhaftem Zustand
                }
            }
        }

        /// <summary>
        /// Two-character reader indicator for the status field: "OK" when a card is loaded, "EJ"
        /// when ejected, and two spaces in every other state. It is always exactly two characters,
        /// so it fills the 2-byte field.
        /// </summary>
        public string ReaderStateVEZ
        {
            get
            {
                switch (EFTState.ReaderState)
                {
                    case EFTState.ReaderStateType.empty: return ("  ");
                    case EFTState.ReaderStateType.loaded: return ("OK");
                    case EFTState.ReaderStateType.ejected: return ("EJ");
                    case EFTState.ReaderStateType.notremoved: return ("  ");
                    default: return ("  ");
                }
            }
        }

        /// <summary>
        /// Device status payload: two status characters at offset 0 and datasize 2. A TLV container
        /// with the numeric terminal status and the TID follows.
        /// </summary>
        public void setDeviceStatus()
        {
            this.datasize = sizeof(VEZmsg.VEZ_DEVICE_STATUS);
            fixed (byte* p = this.data.deviceStatus.status)
            {
                setString2Text(this.ReaderStateVEZ, p, 2);
            }
            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TRM_STATUS, this.DeviceStateVEZ);
            tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_TID, EFTSettings.TID); 

            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Same as setDeviceStatus, without the TID TLV.
        /// </summary>
        public void setStatus()
        {
            this.datasize = sizeof(VEZmsg.VEZ_DEVICE_STATUS);
            fixed (byte* p = this.data.deviceStatus.status)
            {
                setString2Text(this.ReaderStateVEZ, p, 2);
            }
            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TRM_STATUS, this.DeviceStateVEZ);

            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Status from the second device state model. A stopped device reports "A5" instead of the
        /// reader indicator, and the TLV carries DeviceStateVEZ2.
        /// </summary>
        public void setStatus2()
        {
            this.datasize = sizeof(VEZmsg.VEZ_DEVICE_STATUS);

            if (EFTState.deviceState2 == EFTState.DeviceStateType2.stop)
            {
                fixed (byte* p = this.data.deviceStatus.status)
                {
                    setString2Text("A5", p, 2); // status code for fatal error
                }
            }
            else
            {
                fixed (byte* p = this.data.deviceStatus.status)
                {
                    setString2Text(this.ReaderStateVEZ, p, 2);
                }
            }
            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TRM_STATUS, this.DeviceStateVEZ2);

            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Pay-at-the-table action request: status "AR" plus TLVs chosen by the current status and
        /// request type held in EFTmsgValues.
        /// </summary>
        public void setPosActionReq()
        {
	        this.datasize = sizeof(VEZmsg.VEZ_DEVICE_STATUS);
            fixed (byte* p =this.data.deviceStatus.status) {
                setString2Text("AR", p, 2); // status code for action request
            }

            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TRM_STATUS,EFTmsgValues.PARTRMStatus);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_REQ_TYPE, EFTmsgValues.PARReqType);

            // While waiting for actor information, no reference is sent.
            if (EFTmsgValues.PARTRMStatus != (int)EFT_T_CTL_STATUS.CTL_WAIT_FOR_ACTOR_INFO)
            {
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_REFERENZ, EFTmsgValues.PARReferenz);
            }

            tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_ACTOR, EFTmsgValues.PARActor);
            // Identification and waiter-unlock requests carry no actor password.
            if ((EFTmsgValues.PARReqType != (int)EFT_T_PAR_REQ_TYPE.PAR_REQ_TYPE_IDENTIFICATION)  &&
                (EFTmsgValues.PARReqType != (int)EFT_T_PAR_REQ_TYPE.PAR_REQ_TYPE_UNLOCK_WAITER))
            {
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_ACTOR_PWD, EFTmsgValues.PARActorPwd);
            }

            // The amount is sent when waiting for the total, or when waiting for a reference
            // during a split-bill request; other combinations leave it out.
            if (EFTmsgValues.PARTRMStatus == (int)EFT_T_CTL_STATUS.CTL_WAIT_FOR_TOTAL)
            {
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_AMOUNT, EFTmsgValues.PARamount);
            }

	        if (EFTmsgValues.PARTRMStatus == (int)EFT_T_CTL_STATUS.CTL_WAIT_FOR_REFERENZ)
	        {
                if (EFTmsgValues.PARReqType == (int)EFT_T_PAR_REQ_TYPE.PAR_REQ_TYPE_SPLIT_BILL)
		        {
                    tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_AMOUNT, EFTmsgValues.PARamount);
		        }
	        }

            this.AddTLVContainer(tlvData.getTLVData());
        }


        /// <summary>
        /// Open confirmation: the 93-byte fixed part, then TLVs with all three header lines, the
        /// TID and the action sequence.
        /// </summary>
        public void setOpenResponse()
        {
	        this.datasize = sizeof(VEZmsg.VEZ_OPEN_CONFIRM);

            // Only the fields assigned below are refreshed. footer1 and footer2 keep whatever
            // bytes the shared data area already holds.
            this.data.openConfirm.messageCode = (byte) VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_CONFIRMATION;
            fixed (byte* p = this.data.openConfirm.ecrNumber) {
                setI2BCD(EFTmsgValues.ecrid, p, 2);
            }
            this.data.openConfirm.terminalType = 21;
            this.data.openConfirm.cardElements = Translation.I2BCD1(EFTState.CardElements);
            fixed (byte* p = this.data.openConfirm.ecrSeq) {
	            setI2BCD(EFTState.ecrSeq,p,3);
            }
            fixed (byte* p = this.data.openConfirm.receiptHeaders.header1) {
                setString2Text(EFTSettings.headerline1, p, 20);
            }
            fixed (byte* p = this.data.openConfirm.receiptHeaders.header2) {
                setString2Text(EFTSettings.headerline3, p, 20);
            }
            fixed (byte* p = this.data.openConfirm.datetime) {
                setDateTime(System.DateTime.Now,p);
            }
	        // add extension TLV Data
	        TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);

	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_1, EFTSettings.headerline1);
	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_2, EFTSettings.headerline2);
	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_3, EFTSettings.headerline3);
	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_TID, EFTSettings.TID);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_ACTSEQ, EFTmsgValues.actseq);

            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Authorization reply for the loaded card. With an online authorization, the shared
        /// AuthCode counter is incremented before anything else is written.
        /// </summary>
        public void setXactResponse()
        {
	        if (EFTState.bAuthOnline) { EFTState.AuthCode++; }
            
            this.data.auth.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_AUTHORIZATION;
            fixed (byte* p = this.data.auth.ecrNumber) {
                setI2BCD(EFTmsgValues.ecrid, p, 2);
            }
            fixed (byte* p = this.data.auth.receipt.ecrSeq) {
                setI2BCD(EFTState.ecrSeq, p, 3);
            }
	        // With DCC selected, the receipt amount is the converted dccAmount; otherwise it is
	        // the authorized amount. Either is written into 4 bytes.
	        if (EFTmsgValues.dccSelected == (int) tmsg_flags.TMSG_OFF) {
		        fixed (byte* p = this.data.auth.receipt.amount) {
			        setI2BCD(EFTState.AuthAmount,p,4);
		        }
	        } else {
		        fixed (byte* p = this.data.auth.receipt.amount) {
			        setI2BCD(EFTmsgValues.dccAmount,p,4);
		        }
	        }
	        // Starts from CC; brand TU switches it to PC, and brands PC and EC switch it to EC.
	        // Only CC (or 5) keeps the long receipt below.
	        byte printformat = (byte) VEZ_RECEIPT_FORMAT.VEZ_RF_CC;
	        if (EFTState.bPINrerquired) { printformat = (byte) VEZ_RECEIPT_FORMAT.VEZ_RF_CC; }

	        if (EFTState.loadedCard.brandid == (byte) TLVData.CardIDs.BRAND_TU) {
		        printformat = (byte) VEZ_RECEIPT_FORMAT.VEZ_RF_PC;
	        } else if (EFTState.loadedCard.brandid == (byte) TLVData.CardIDs.BRAND_PC) {
		        printformat = (byte) VEZ_RECEIPT_FORMAT.VEZ_RF_EC;
	        } else if (EFTState.loadedCard.brandid == (byte) TLVData.CardIDs.BRAND_EC) {
		        printformat = (byte) VEZ_RECEIPT_FORMAT.VEZ_RF_EC;
	        }
	
	        this.data.auth.receipt.printFormat = printformat;
	        // Issuer number, name and card text are written only when a brand is set. A brand id
	        // of 0 leaves these fields as they were.
	        if (EFTState.loadedCard.brandid > 0) {
		        fixed (byte* p = this.data.auth.receipt.issuerNumber) {
			        setI2BCD(EFTState.loadedCard.brandid,p,1);
		        }
		        fixed (byte* p = this.data.auth.receipt.issuerName) {
			        setString2String(EFTState.loadedCard.name,p,24);
		        }
		        // we always have to fit 30 bytes
		        string card = EFTState.loadedCard.cardNumber;
		        // For the long format, the card number is padded so that number, expiry and read
		        // flag fill 30 bytes. Example: a 16-digit number is padded to 23 characters, then
		        // " " + 4-character expiry + " " + "M" gives exactly 30. A number of 23 characters
		        // or more gets no padding, and setString2Text cuts the result at 30.
		        if (printformat == (int) VEZ_RECEIPT_FORMAT.VEZ_RF_CC || printformat == 5) {
			        while (card.Length+7 < 30) {
				        card += " ";
			        }

			        card += " ";
			        card += EFTState.loadedCard.cardExp;
			        card += " ";
			        // 'M' marks a manually entered card; every other read method is written as
			        // 'A'.
			        if (EFTmsgValues.trackReadMethod == 'M')  {
				        card += "M";
			        }  else  {
				        card += "A";
			        }
		        }

		        fixed (byte* p = this.data.auth.receipt.cardNumber) {
			        setString2Text(card, p, 30);
		        }
	        }
	        // Convert.ToInt32 needs EFTSettings.TID to be a decimal integer string; a non-numeric
	        // TID throws FormatException here.
	        fixed (byte* p = this.data.auth.receipt.terminalId) {
		        setI2BCD(Convert.ToInt32(EFTSettings.TID),p,6);
	        }
	        fixed (byte* p = this.data.auth.receipt.period) {
                setI2BCD(EFTState.BookingPeriod, p, 2);
	        }
	        fixed (byte* p = this.data.auth.receipt.refNumber) {
                setI2BCD(EFTState.RefNumBase, p, 3);
	        }
	        fixed (byte* p = this.data.auth.receipt.datetime) {
		        setDateTime(System.DateTime.Now,p);
	        }

	        // The total amount and void number are sent as zero.
	        fixed (byte* p = this.data.auth.receipt.totalAmount) {
		        setI2BCD(0,p,5);
	        }

	        fixed (byte* p = this.data.auth.receipt.voidNumber) {
		        setI2BCD(0,p,3);
	        }

	        // The CC format sends the full 124-byte authorization with the auth code (blank when
	        // offline) and a blank text line. Every other format sends 92 bytes, ending after
	        // voidNumber.
	        if (printformat == (int) VEZ_RECEIPT_FORMAT.VEZ_RF_CC  || printformat == 5) {
		        this.datasize = sizeof(VEZmsg.VEZ_AUTHORIZATION);
		        if (EFTState.bAuthOnline) {
			        fixed (byte* p = this.data.auth.receipt.authcode) {
				        setString2Text(EFTState.AuthCodeS6,p,6);
			        }
		        } else {
			        fixed (byte* p = this.data.auth.receipt.authcode) {
				        setString2Text(" ",p,6);
			        }
		        }

		        fixed (byte* p = this.data.auth.receipt.text) {
			        setString2Text(" ",p,20);
		        }
	        }
	        else {
		        this.datasize = sizeof(VEZmsg.VEZ_AUTHORIZATION_EC);
	        }
	        // The TLV container carries data not in the fixed part; the per-card tags appear only
	        // when a brand is set.
	        TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);

	        tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_ACTSEQ, EFTmsgValues.actseq);
	        if (EFTState.bAuthOnline) {
		        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_APP_CODE, EFTState.AuthCodeS6);
	        }

	        if (EFTState.loadedCard.brandid > 0) {
                tlvData.writeTLV_String2HEX(TLVData.Tags.EFT_P_AID, EFTState.loadedCard.aid);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_APP_CARD_NAME, EFTState.loadedCard.name);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_CARD_PAN, EFTState.loadedCard.card);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_ECR_CARD_PAN, EFTState.loadedCard.ecrPAN);
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_STKEY_PAN_INDEX, EFTState.loadedCard.staticKeyPanIndex);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_ACQ_ID, EFTState.loadedCard.acqId);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_CARD_SUBBRAND, EFTState.loadedCard.subBrand);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_CASHIER_LANGUAGE, EFTState.cardLanguage); 
	        }

            // 0 when a PIN was required, otherwise 1.
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_SIGNATUREREQUEST , EFTState.bPINrerquired ? 0 : 1); // signature required

	        if (EFTState.bAuthOnline) {
		        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_TRM_TRX_ID, EFTState.TrxRefNum);
	        }
	        tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_CUST_ID, EFTState.TrxSeqNum);
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_TRX_KIND, 1);

	        if (EFTmsgValues.posTipInd > 0) {
		        tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_TRX_CARDTIP_AMOUNT , EFTmsgValues.tipAmount); // tip amount
	        }
	        if (EFTmsgValues.amountOther > 0) {
		        tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_SVC_OTHER_AMOUNT , EFTmsgValues.amountOther); // other amount
	        }
	        if (EFTmsgValues.feeAmount > 0) {
		        tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_SERVICEFEE_AMOUNT , EFTmsgValues.feeAmount); // fee amount
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_FEE , EFTSettings.feeTicketText); // fee text for voucher
	        }
	        // DCC details go into a nested container built separately and appended whole, followed
	        // by the DCC voucher text.
	        if (EFTmsgValues.dccSelected > 0) {
		        // add DCC data to receipt
		        TLVData dccTlvData = new TLVData(646, (int)TLVData.FieldOption.FO_CONTAINER);

		        dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_AMOUNT_AUTH , EFTState.AuthAmount);
		        dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_NUMBER , Currency.getCode(EFTState.cardCurrency));
		        dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_EXP , Currency.getExp(EFTState.cardCurrency));
		        dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_ORIGCCY_NUMBER , Currency.getCode(EFTmsgValues.amountCurrency));
		        dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_EXRATE_VALUE, Currency.DCCExRate(EFTState.cardCurrency));
		        dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_EXRATE_EXP , Currency.DCCExRateExp(EFTState.cardCurrency));

		        tlvData.AppendTLVData(dccTlvData.getTLVData());
		        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_DCC , EFTSettings.dccTicketText); // DCC text for voucher
	        }

	        // The loyalty response is sent only when the string has more than one character.
	        if (EFTmsgValues.loyaltyData.Length>1) {
		        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_PLU_RESP , EFTmsgValues.loyaltyData);
	        }
            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Final status after a commit, carrying a full receipt. The message code is written
        /// through the auth view, which shares byte 0 with eftStatusWithReceipt.
        /// </summary>
        public void setCommitResponse()
        {
            this.data.auth.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_EFT_STATUS;
            this.data.eftStatusWithReceipt.statusCode = 130;

            // setString2String pads with zeros, and "FINAL AUTHORIZATION" has 19 characters, so
            // the 20th display byte is 0x00.
            fixed (byte* p = this.data.eftStatusWithReceipt.displayText)
            {
                setString2String("FINAL AUTHORIZATION", p, 20);
            }

            fixed (byte* p = this.data.eftStatusWithReceipt.ecrNumber)
            {
                setI2BCD(EFTmsgValues.ecrid, p, 2);
            }
            fixed (byte* p = this.data.eftStatusWithReceipt.ecrSeq)
            {
                setI2BCD(EFTState.ecrSeq, p, 3);
            }
            // Unless DCC is selected, the receipt carries the commit amount, not the authorized
            // amount. readECRStatus may have lowered CommitAmount for a partial commit.
            if (EFTmsgValues.dccSelected == (int)tmsg_flags.TMSG_OFF)
            {
                fixed (byte* p = this.data.eftStatusWithReceipt.amount)
                {
                    setI2BCD(EFTState.CommitAmount, p, 4);
                }
            }
            else
            {
                fixed (byte* p = this.data.eftStatusWithReceipt.amount)
                {
                    setI2BCD(EFTmsgValues.dccAmount, p, 4);
                }
            }
            byte printformat = (byte)VEZ_RECEIPT_FORMAT.VEZ_RF_CC;
            if (EFTState.bPINrerquired) { printformat = (byte)VEZ_RECEIPT_FORMAT.VEZ_RF_CC; }

            if (EFTState.loadedCard.brandid == (byte)TLVData.CardIDs.BRAND_TU)
            {
                printformat = (byte)VEZ_RECEIPT_FORMAT.VEZ_RF_PC;
            }
            else if (EFTState.loadedCard.brandid == (byte)TLVData.CardIDs.BRAND_PC)
            {
                printformat = (byte)VEZ_RECEIPT_FORMAT.VEZ_RF_EC;
            }
            else if (EFTState.loadedCard.brandid == (byte)TLVData.CardIDs.BRAND_EC)
            {
                printformat = (byte)VEZ_RECEIPT_FORMAT.VEZ_RF_EC;
            }

            // Unlike setXactResponse, this writes the issuer and card fields even when no brand is
            // set.
            this.data.eftStatusWithReceipt.printFormat = printformat;
            {
                fixed (byte* p = this.data.eftStatusWithReceipt.issuerNumber)
                {
                    setI2BCD(EFTState.loadedCard.brandid, p, 1);
                }
                fixed (byte* p = this.data.eftStatusWithReceipt.issuerName)
                {
                    setString2String(EFTState.loadedCard.name, p, 24);
                }
                // we always have to fit 30 bytes
                string card = EFTState.loadedCard.cardNumber;
                if (printformat == (int)VEZ_RECEIPT_FORMAT.VEZ_RF_CC || printformat == 5)
                {
                    while (card.Length + 7 < 30)
                    {
                        card += " ";
                    }

                    card += " ";
                    card += EFTState.loadedCard.cardExp;
                    card += " ";
                    if (EFTmsgValues.trackReadMethod == 'M')
                    {
                        card += "M";
                    }
                    else
                    {
                        card += "A";
                    }
                }

                fixed (byte* p = this.data.eftStatusWithReceipt.cardNumber)
                {
                    setString2Text(card, p, 30);
                }
            }
            fixed (byte* p = this.data.eftStatusWithReceipt.terminalId)
            {
                setI2BCD(Convert.ToInt32(EFTSettings.TID), p, 6);
            }
            fixed (byte* p = this.data.eftStatusWithReceipt.period)
            {
                setI2BCD(EFTState.BookingPeriod, p, 2);
            }
            fixed (byte* p = this.data.eftStatusWithReceipt.refNumber)
            {
                setI2BCD(EFTState.RefNumBase, p, 3);
            }
            fixed (byte* p = this.data.eftStatusWithReceipt.datetime)
            {
                setDateTime(System.DateTime.Now, p);
            }

            fixed (byte* p = this.data.eftStatusWithReceipt.totalAmount)
            {
                setI2BCD(0, p, 5);
            }

            fixed (byte* p = this.data.eftStatusWithReceipt.voidNumber)
            {
                setI2BCD(0, p, 3);
            }

            // datasize is 146 in both branches; only the CC branch refreshes the auth code and
            // text.
            if (printformat == (int)VEZ_RECEIPT_FORMAT.VEZ_RF_CC || printformat == 5)
            {
                this.datasize = sizeof(VEZmsg.VEZ_STATUS_WITH_RECEIPT_DATA);
                if (EFTState.bAuthOnline)
                {
                    fixed (byte* p = this.data.eftStatusWithReceipt.authcode)
                    {
                        setString2Text(EFTState.AuthCodeS6, p, 6);
                    }
                }
                else
                {
                    fixed (byte* p = this.data.eftStatusWithReceipt.authcode)
                    {
                        setString2Text(" ", p, 6);
                    }
                }

                fixed (byte* p = this.data.eftStatusWithReceipt.text)
                {
                    setString2Text(" ", p, 20);
                }
            }
            else
            {
                this.datasize = sizeof(VEZmsg.VEZ_STATUS_WITH_RECEIPT_DATA);
            }
            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);

            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_ACTSEQ, EFTmsgValues.actseq);
            if (EFTState.bAuthOnline)
            {
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_APP_CODE, EFTState.AuthCodeS6);
            }

            {
                tlvData.writeTLV_String2HEX(TLVData.Tags.EFT_P_AID, EFTState.loadedCard.aid);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_APP_CARD_NAME, EFTState.loadedCard.name);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_CARD_PAN, EFTState.loadedCard.card);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_ECR_CARD_PAN, EFTState.loadedCard.ecrPAN);
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_STKEY_PAN_INDEX, EFTState.loadedCard.staticKeyPanIndex);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_ACQ_ID, EFTState.loadedCard.acqId);
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_CARD_SUBBRAND, EFTState.loadedCard.subBrand);
            }
            tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_CASHIER_LANGUAGE, EFTState.cardLanguage);

            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_SIGNATUREREQUEST, EFTState.bPINrerquired ? 0 : 1);

            if (EFTState.bAuthOnline)
            {
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_TRM_TRX_ID, EFTState.TrxRefNum);
            }
            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_CUST_ID, EFTState.TrxSeqNum);

            if (EFTmsgValues.posTipInd > 0)
            {
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_TRX_CARDTIP_AMOUNT, EFTmsgValues.tipAmount); // tip amount
            }
            if (EFTmsgValues.amountOther > 0)
            {
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_SVC_OTHER_AMOUNT, EFTmsgValues.amountOther); // other amount
            }
            if (EFTmsgValues.feeAmount > 0)
            {
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_P_SERVICEFEE_AMOUNT, EFTmsgValues.feeAmount); // fee amount
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_FEE, EFTSettings.feeTicketText); // fee text for voucher
            }
            // The DCC block matches setXactResponse, but it reports CommitAmount and uses the
            // second DCC voucher text.
            if (EFTmsgValues.dccSelected > 0)
            {
                // add DCC data to receipt
                TLVData dccTlvData = new TLVData(646, (int)TLVData.FieldOption.FO_CONTAINER);

                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_AMOUNT_AUTH, EFTState.CommitAmount);
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_NUMBER, Currency.getCode(EFTState.cardCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_EXP, Currency.getExp(EFTState.cardCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_ORIGCCY_NUMBER, Currency.getCode(EFTmsgValues.amountCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_EXRATE_VALUE, Currency.DCCExRate(EFTState.cardCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_EXRATE_EXP, Currency.DCCExRateExp(EFTState.cardCurrency));

                tlvData.AppendTLVData(dccTlvData.getTLVData());
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_DCC, EFTSettings.dccTicketText2); // DCC text for voucher
            }
            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Process notification for DCC. The notification code is the numeric tag
        /// EFT_S_DCC_MSG_CODE written into 2 bytes, and readProcessAckMsg matches the ECR's
        /// acknowledgement against the same value.
        /// </summary>
        public void setProcessNotificationDCC()
        {
            this.datasize = sizeof(VEZmsg.VEZ_PROCESS_NOTIFICATION);

            this.data.prNotification.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_PR_NOTIFIC;
            fixed (byte* p = this.data.prNotification.ecrNumber)
            {
                setI2BCD(EFTmsgValues.ecrid, p, 2);
            }
            fixed (byte* p = this.data.prNotification.notificationCode)
            {
                setI2BCD(TLVData.Tags.EFT_S_DCC_MSG_CODE, p, 2);
            }

            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);

            // Without a DCC selection, the outer container is appended with none of the DCC
            // values.
            if (EFTmsgValues.dccSelected > 0)
            {
                // add DCC data to receipt
                TLVData dccTlvData = new TLVData(646, (int)TLVData.FieldOption.FO_CONTAINER);

                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_AMOUNT_AUTH, EFTState.AuthAmount);
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_NUMBER, Currency.getCode(EFTState.cardCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_EXP, Currency.getExp(EFTState.cardCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_ORIGCCY_NUMBER, Currency.getCode(EFTmsgValues.amountCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_EXRATE_VALUE, Currency.DCCExRate(EFTState.cardCurrency));
                dccTlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_EXRATE_EXP, Currency.DCCExRateExp(EFTState.cardCurrency));

                tlvData.AppendTLVData(dccTlvData.getTLVData());
                // The converted amount travels under the DCC message code tag.
                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_MSG_CODE, EFTmsgValues.dccAmount);
            }
            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Loyalty process notification. It has the same shape as the DCC one but uses the PLU
        /// notification code, and it carries the loyalty data when that is not null.
        /// </summary>
        public void setProcessNotificationLoy()
        {
            this.datasize = sizeof(VEZmsg.VEZ_PROCESS_NOTIFICATION);

            this.data.prNotification.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_PR_NOTIFIC;
            fixed (byte* p = this.data.prNotification.ecrNumber)
            {
                setI2BCD(EFTmsgValues.ecrid, p, 2);
            }
            fixed (byte* p = this.data.prNotification.notificationCode)
            {
                setI2BCD(TLVData.Tags.EFT_S_PLU_MSG_CODE, p, 2);
            }

            TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);

            if (EFTmsgValues.loyaltyData != null)
            {
                tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_PLU_RESP, EFTmsgValues.loyaltyData);
            }
            this.AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Close confirmation addressed to ecrid2: readCloseReqMsg resets ecrid to -1 but leaves
        /// the sender's number in ecrid2.
        /// </summary>
        public void setCloseResponse()
        {
	        this.datasize = sizeof(VEZmsg.VEZ_CLOSE_CONFIRM);
	        this.data.closeConfirm.messageCode = (byte) VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_CONFIRMATION;
            fixed (byte* p = this.data.closeConfirm.ecrNumber) {
		        setI2BCD(EFTmsgValues.ecrid2,p,2);
	        }

	        TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_TID, EFTSettings.TID);

	        AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Print reply with the printer status, followed by the TID TLV.
        /// </summary>
        public void setPrintResponse()
        {
	        this.datasize = sizeof(VEZmsg.VEZ_PRINT_RESPONSE);
	        this.data.prnResponse.messageCode = (byte) VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REPLY;
            fixed (byte* p = this.data.prnResponse.ecrNumber) {
		        setI2BCD(EFTmsgValues.ecrid2,p,2);
            }

	        this.data.prnResponse.printerStatus = (byte) EFTmsgValues.printerStatus;

	        TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_TID, EFTSettings.TID);

	        AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Device control response that echoes the class and command stored by readDCReqMsg, plus
        /// the result left in controlResult. It adds no TLVs.
        /// </summary>
        public void setDCResponse()
        {
	        this.datasize = sizeof(VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE);
	        this.data.dcResponse.messageCode = (byte) VEZ_MESSAGE_TYPE.VEZ_MT_DC_RES;
            fixed (byte* p = this.data.dcResponse.ecrNumber) {
		        setI2BCD(EFTmsgValues.ecrid2,p,2);
            }
	        this.data.dcResponse.controlClass = EFTmsgValues.dcControlClass;
	        this.data.dcResponse.controlCommand = EFTmsgValues.dcControlCommand;
	        this.data.dcResponse.controlResult = EFTmsgValues.controlResult;
        }

        /// <summary>
        /// Response to a device access request, command 0x30 of the card reader class in
        /// readDCReqMsg. It returns daData in the actor data TLV.
        /// </summary>
        public void setDAResponse()
        {

	        this.datasize = sizeof(VEZmsg.VEZ_DEVICE_CONTROL_RESPONSE);
	        this.data.dcResponse.messageCode = (byte) VEZ_MESSAGE_TYPE.VEZ_MT_DC_RES;
            fixed (byte* p = this.data.dcResponse.ecrNumber) {
		        setI2BCD(EFTmsgValues.ecrid2,p,2);
            }
	        this.data.dcResponse.controlClass = (byte) EFTDeviceControlClass.EFT_DCC_CARD_READER;
	        this.data.dcResponse.controlCommand = 0x30; // device access
	        this.data.dcResponse.controlResult = EFTmsgValues.controlResult;

	        TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
	        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_P_ACTOR_DATA, EFTmsgValues.daData);

	        AddTLVContainer(tlvData.getTLVData());
        }

        /// <summary>
        /// Journal message filled with as many whole receipt lines as fit, starting at
        /// actualReceiptLine. Repeated calls continue where the last one stopped.
        /// </summary>
        public void setPrintReq()
        {
	        this.datasize = sizeof(VEZmsg.VEZ_EFT_PRINT_REQ);
            this.data.printReq.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_JOURNAL;
            int onelinebytes = 0;
            int byteswritten = 0;

            // sizeof(VEZ_EFT_PRINT_REQ) is 242; subtracting the 2 header bytes leaves the 240-byte
            // data field. A line is therefore copied only if it and its CR fit the remaining
            // space. Example: an 11-character line at position 0 passes 11 < 240, takes bytes 0 to
            // 10 with the CR at 11, and the next limit is 228.
            while (EFTState.Receipt[EFTState.actualReceiptLine].Length < (sizeof(VEZmsg.VEZ_EFT_PRINT_REQ) - byteswritten - 2))
            {
                fixed (byte* p = this.data.printReq.data)
                {
                    // The space after the line is zero-filled. The returned source length moves
                    // the position to just past the line, where the CR goes.
                    onelinebytes = setString2String(EFTState.Receipt[EFTState.actualReceiptLine], p + byteswritten, sizeof(VEZmsg.VEZ_EFT_PRINT_REQ) - byteswritten - 2);
                    byteswritten += onelinebytes;
                    p[byteswritten++] = 0x0d; // cr
                }
                // Moves on to the next line and stops once every stored line has been packed.
                EFTState.actualReceiptLine++;
                if (EFTState.Receipt.Count <= EFTState.actualReceiptLine)
                    break;
            }

            // length tells the receiver how many data bytes are valid, while datasize stays the
            // full 242.
            this.data.printReq.length = (byte)byteswritten;
        }

        /// <summary>
        /// Error status: the 24-byte header, with the status code mapped by StatusMsg from the
        /// internal error code and the error text padded to 20 characters.
        /// </summary>
        public void setErrorStatusMsg()
        {
            this.datasize = sizeof(VEZmsg.VEZ_STATUS_WITHOUT_RECEIPT_DATA);
            this.data.eftStatus.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_EFT_STATUS;
            fixed (byte* p = this.data.eftStatus.ecrNumber)
            {
                setI2BCD(EFTmsgValues.ecrid2, p, 2);
            }

            this.data.eftStatus.statusCode = StatusMsg.GetVEZCodeFromStatusCode(EFTmsgValues.errorStatusCode);

            fixed (byte* p = this.data.eftStatus.displayText)
            {
                setString2Text(EFTmsgValues.errorStatusText, p, 20);
            }
        }

        /// <summary>
        /// Balance reply shaped by balanceReplyType. Each case sets datasize to the 4 header bytes
        /// plus the size of the union view it fills.
        /// </summary>
        public void setBalReply()
        {
            switch (EFTmsgValues.balanceReplyType)
            {
                case (int)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_TIME: // date and time of last balance
                    {
                        // 5 timestamp bytes + 4 = 9 bytes, carrying the current time.
                        this.datasize = sizeof(VEZmsg.VEZ_BALANCE_TIME) + 4;
                        this.data.balReply.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REPLY;
                        fixed (byte* p = this.data.balReply.ecrNumber)
                        {
                            setI2BCD(EFTmsgValues.ecrid2, p, 2);
                        }
                        this.data.balReply.replyType = (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_TIME;
                        fixed (byte* p = data.balReply.u.date.datetime)
                        {
                            setDateTime(System.DateTime.Now, p);
                        }
                        return;
                    }

                case (int)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_ISSUER_OK: // same balance as shown on receipt
                    {
                        // 62 counter bytes + 4 = 66 bytes, followed by TLVs.
                        this.datasize = sizeof(VEZmsg.VEZ_BALANCE_COUNTER) + 4;
                        this.data.balReply.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REPLY;
                        fixed (byte* p = this.data.balReply.ecrNumber)
                        {
                            setI2BCD(EFTmsgValues.ecrid2, p, 2);
                        }
                        this.data.balReply.replyType = (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_ISSUER_OK;
                        fixed (byte* p = this.data.balReply.u.counter.issuerNumber)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.id, p, 1);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.issuerName)
                        {
                            setString2Text(EFTmsgValues.balancedCard.brand.brandname, p, 24);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.terminalId)
                        {
                            setI2BCD(Convert.ToInt32(EFTSettings.TID), p, 6);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.period)
                        {
                            setI2BCD(Convert.ToInt32(EFTState.BookingPeriod), p, 2);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.total.count)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.totalCount, p, 2);
                        }
                        // Amount fields hold magnitudes. A negative total is written as its
                        // absolute value with totalSign set to 1, e.g. -2500 goes out as 2500 with
                        // sign 1.
                        if (EFTmsgValues.balancedCard.brand.totalAmount < 0.0)
                        {
                            fixed (byte* p = this.data.balReply.u.counter.total.amount)
                            {
                                setI2BCD(-1 * EFTmsgValues.balancedCard.brand.totalAmount, p, 5);
                            }
                            this.data.balReply.u.counter.totalSign = 1;
                        }
                        else
                        {
                            fixed (byte* p = this.data.balReply.u.counter.total.amount)
                            {
                                setI2BCD(EFTmsgValues.balancedCard.brand.totalAmount, p, 5);
                            }
                        }
                        fixed (byte* p = this.data.balReply.u.counter.debit.count)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.debitCount, p, 2);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.debit.amount)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.debitAmount, p, 5);
                        }

                        fixed (byte* p = this.data.balReply.u.counter.credit.count)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.creditCount, p, 2);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.credit.amount)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.creditAmount, p, 5);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.voids.count)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.voidCount, p, 2);
                        }
                        fixed (byte* p = this.data.balReply.u.counter.voids.amount)
                        {
                            setI2BCD(EFTmsgValues.balancedCard.brand.voidAmount, p, 5);
                        }
                        TLVData tlvData = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);

                        tlvData.writeTLV_String2Text(TLVData.Tags.EFT_S_CARD_NAME, EFTmsgValues.balancedCard.brand.brandname);
                        tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TRXCCY_NUMBER, EFTmsgValues.balancedCard.brand.currency);
                        // Original-currency amounts are added only for DCC brands that have a DCC
                        // currency. A DCC brand without one sends only the use-original-amount
                        // flag.
                        if (EFTmsgValues.balancedCard.brand.bDCC)
                        {
                            tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_USE_ORIG_AMOUNT, 1);
                            if (EFTmsgValues.balancedCard.brand.DCCcurrency > 0)
                            {
                                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_ORIGCCY_NUMBER, EFTmsgValues.balancedCard.brand.DCCcurrency);
                                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TOTAL_AMOUNT_IN_ORIGCCY, EFTmsgValues.balancedCard.brand.DCCtotalAmount);
                                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_DEBIT_AMOUNT_IN_ORIGCCY, EFTmsgValues.balancedCard.brand.DCCdebitAmount);
                                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_CREDIT_AMOUNT_IN_ORIGCCY, EFTmsgValues.balancedCard.brand.DCCcreditAmount);
                                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_VOID_AMOUNT_IN_ORIGCCY, EFTmsgValues.balancedCard.brand.DCCvoidAmount);
                                tlvData.writeTLV_I2BCD(TLVData.Tags.EFT_S_TPP_AMOUNT_IN_ORIGCCY, EFTmsgValues.balancedCard.brand.DCCreservationAmount);
                            }
                        }
                        this.AddTLVContainer(tlvData.getTLVData());
                        return;
                    }
                // No balance data: only the 4-byte header is sent.
                case (int)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_END: // no balance
                    this.datasize = 4;
                    this.data.balReply.messageCode = (byte)VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REPLY;
                    fixed (byte* p = this.data.balReply.ecrNumber)
                    {
                        setI2BCD(EFTmsgValues.ecrid2, p, 2);
                    }
                    this.data.balReply.replyType = (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_END;
                    return;
            }
        }

        /// <summary>
        /// Connection messages have no fixed part, so TLV parsing starts at offset 0; only the
        /// connection status is read.
        /// </summary>
        public unsafe void readConnectionMsg()
        {
	        TLVData tlvData = prepareTLVContainerAndParse(0);

	        if (tlvData != null) {
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_S_CONNECTION_STATUS,ref EFTState.ConnState);
	        }
        }


        /// <summary>
        /// Parses an open request. It returns false when the ECR number differs from the one
        /// already bound.
        /// </summary>
        public unsafe bool readOpenReqMsg()
        {
	        int TLVstartpos;
	        int ecrid = 0;

	        TLVstartpos = sizeof(VEZmsg.VEZ_OPEN_REQUEST);

            fixed (byte* p = this.data.openRequest.ecrNumber) {
		        getBCD2I(p,2,ref ecrid);
            }

	        // An ecrid below 0 means no ECR is bound, so the sender becomes the bound ECR in both
	        // ecrid and ecrid2. Otherwise the numbers must match. The amount, ECR status, process
	        // ack and print readers apply the same rule.
	        if (EFTmsgValues.ecrid<0) {
		        EFTmsgValues.ecrid = ecrid;
		        EFTmsgValues.ecrid2 = ecrid;
	        } else {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(false);
		        }
	        }

            fixed (byte* p = this.data.openRequest.operatorNumber) {
                getBCD2I(p, 2, ref EFTmsgValues.cassier);
            }

	        // TLVs begin after the 6-byte fixed part.
	        TLVData tlvData = prepareTLVContainerAndParse(TLVstartpos);

	        if (tlvData != null) {
		        tlvData.readTLV_Text2String(TLVData.Tags.EFT_S_ECR_VERSION,ref EFTmsgValues.driver_version);
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_USE_MODE, ref EFTmsgValues.useMode);
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_CP_METHOD , ref EFTState.PARCPMethod);
            }	        

	        return(true);
        }

        /// <summary>
        /// Parses an amount message into EFTmsgValues and EFTState. It returns false for a foreign
        /// ECR number or an unsupported transaction type.
        /// </summary>
        public unsafe bool readAmountMsg()
        {
	        int TLVstartpos;

	        int ecrid = 0;

	        // The fee is cleared on every amount message, so a fee from an earlier transaction
	        // does not carry over.
	        EFTmsgValues.feeAmount = 0; 

	        TLVstartpos = sizeof(VEZmsg.VEZ_AMOUNT);

            fixed(byte* p=this.data.amount.ecrNumber) {
	            getBCD2I(p,2,ref ecrid);
            }

	        if (EFTmsgValues.ecrid<0) {
		        EFTmsgValues.ecrid = ecrid;
		        EFTmsgValues.ecrid2 = ecrid;
	        } else  {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(false);
		        }
	        }
	        // A rejected type returns before any amounts are read, so the previous request values
	        // stay in EFTmsgValues.
	        switch (data.amount.Type) {
		        case((byte) VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_PAYMENT_OF_GOODS):
			        EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_DEBIT;
			        break;
		        case((byte) VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_CASH_ADVANCE):
			        EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_CASH_ADVANCE;
			        break;
		        case((byte) VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_CREDIT):
			        EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_CREDIT;
			        break;
                
                case((byte)VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_PAYMENT_W_CASHBACK):
                    EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_DEBIT_WITH_CB;
                    break;
		        // Both void types map to a reversal; Read_I_Data then derives the reference number
		        // from refNumber.
		        case((byte) VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_PAYMENT_OF_GOODS): 
			        EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_REVERSAL;
			        break;
		        case((byte) VEZmsg.VEZ_TRANSACTION_TYPE.VEZ_TT_VOID_CASH_ADVANCE):
			        EFTmsgValues.transactionType = EFT_XACT_TYPE.EFT_X_REVERSAL;
			        break;
		        default:
			        return(false);
	        }
	        fixed (byte* p = this.data.amount.amount) {
		        getBCD2I(p, 4, ref EFTmsgValues.reqAmount);
            }
	        fixed (byte* p = this.data.amount.ecrSeq) {
		        getBCD2I(p, 3, ref EFTState.ecrSeq);
            }
	        fixed (byte* p = this.data.amount.refNumber) {
		        getBCD2I(p, 3, ref EFTmsgValues.refNumber);
            }
	        fixed (byte* p = this.data.amount.totalAmount) {
		        getBCD2I(p, 5, ref EFTmsgValues.totalAmount);
            }

	        EFTmsgValues.printMode         = this.data.amount.printMode;
	        EFTmsgValues.customerLanguage  = this.data.amount.customerLanguage;
	        
	        EFTmsgValues.trackPresence     = this.data.amount.trackPresence;
	        EFTmsgValues.trackReadMethod   = (char) this.data.amount.trackReadMethod;

	        // trackPresence decides where the TLVs begin, because absent track fields are not
	        // sent. Without tracks they start at 97 - 20 - 54 = 23, with track 2 only at 97 - 54 =
	        // 43, and with both at 97. Track 3 is never decoded. Any other trackPresence value
	        // leaves the start at 97 and the track strings unchanged.
	        if (EFTmsgValues.trackPresence == (byte) tmsg_tpresence.VEZ_TP_ECR) {
		        TLVstartpos = sizeof(VEZmsg.VEZ_AMOUNT)-20-54;

		        EFTmsgValues.track2  = "";
		        EFTmsgValues.track3  = "";
	        }

	        if (EFTmsgValues.trackPresence == (byte) tmsg_tpresence.VEZ_TP_ECR_TRK2) {
		        TLVstartpos = sizeof(VEZmsg.VEZ_AMOUNT)-54;
		        fixed (byte* p = this.data.amount.track2) {
			        getBCD2TEXT(p,20,ref EFTmsgValues.track2);
		        }
		        EFTmsgValues.track3  = "";
	        }
	        if (EFTmsgValues.trackPresence == (byte) tmsg_tpresence.VEZ_TP_BOTH) {
		        TLVstartpos = sizeof(VEZmsg.VEZ_AMOUNT);
		        fixed (byte* p = this.data.amount.track2) {
			        getBCD2TEXT(p,20,ref EFTmsgValues.track2);
		        }
		        EFTmsgValues.track3  = "";
	        }

	        // Without track 2 data the read method is forced to 'A', so Read_I_Data does not treat
	        // the request as manual.
	        if (EFTmsgValues.track2.Length == 0) {
		        EFTmsgValues.trackReadMethod = 'A';
	        }

	        TLVData tlvData = prepareTLVContainerAndParse(TLVstartpos);
	        if (tlvData != null) {
		        int amtCurrencyCode=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_DCC_TRXCCY_NUMBER,ref amtCurrencyCode);
		        // A missing or zero currency code falls back to "CHF".
		        if (amtCurrencyCode != 0) {
			        EFTmsgValues.amountCurrency = Currency.getName(amtCurrencyCode);
		        } else  {
			        EFTmsgValues.amountCurrency = "CHF";
		        }
		        // get language information for receipt
		        string lang="";
		        tlvData.readTLV_Text2String(TLVData.Tags.EFT_S_CASHIER_LANGUAGE,ref lang); // TCL optional
		        // Only a two-character language code replaces the current language.
		        if (lang.Length == 2) { EFTState.actualLanguage = lang; }

		        // Each TLV is read into a local preset to 0 and then copied, so the stored field
		        // is 0 unless the read changes the local.
		        int dccflag=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_DCC_FLAG , ref dccflag);
		
		        EFTmsgValues.dccFlag = dccflag;
		        // depenting on delivered TLV at amount request dcc_flag will remain 0 because TLV is not delivered
        		// DCC always off in that case and will be overwritten
		        EFTmsgValues.dccSelected = (int) tmsg_flags.TMSG_OFF;

		        int tipflag=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_TIP_FLAG , ref tipflag);
		        EFTmsgValues.tipFlag = tipflag;

		        int suppflag=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_RECEIPT_ON_EFT , ref suppflag);
		        EFTmsgValues.suppressReceiptOnEFT = suppflag;

		        int postipind=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_TIP_FLAG , ref postipind);
		        EFTmsgValues.posTipInd = postipind;

		        int trxtimeout=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_TIMEOUT , ref trxtimeout);
		        EFTmsgValues.trxTimeout = trxtimeout;

		        int amountOther=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_SVC_OTHER_AMOUNT , ref amountOther);
		        EFTmsgValues.amountOther = amountOther;

		        int partapp=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_MAX_PARTIAL_AMOUNT , ref partapp);
		        EFTmsgValues.partialApprovalCap = partapp;

		        int ploy=0;
		        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_PLU , ref ploy);
		        EFTmsgValues.loyaltyMode = ploy;
	        }
	        return(true);
        }


        /// <summary>
        /// Parses an ECR status and returns the resulting message type. A foreign ECR or an unknown
        /// status code gives E_INVALID.
        /// </summary>
        public unsafe MessageType readECRStatus()
        {
	        int TLVstartpos=0;
	        int ecrid = 0;
	        TLVData tlvData=null;

	        // silentAbort is cleared on every status, so only an abort carrying the TLV sets it.
	        EFTmsgValues.silentAbort = 0;

	        TLVstartpos = sizeof(VEZ_ECR_STATUS);

            fixed (byte* p = this.data.ecrStatus.ecrNumber) {
		        getBCD2I(p, 2, ref ecrid); // caution leaving intel style orderd
            }

	        if (EFTmsgValues.ecrid<0) {
		        EFTmsgValues.ecrid = ecrid;
		        EFTmsgValues.ecrid2 = ecrid;
	        } else  {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(MessageType.E_INVALID);
		        }
	        }

	        switch (this.data.ecrStatus.statusCode) {
		        case((byte)VEZ_ECR_STATUS_TYPE.VEZ_XS_TRANSACTION_ACCEPTED):
			        // An accepted status commits the full authorized amount unless the TLV asks
			        // for less. Example: an AuthAmount of 5000 and a commit amount TLV of 3000
			        // give PartialCommit true and CommitAmount 3000. With DCC selected, the
			        // converted amount is recomputed for 3000.
			        EFTState.PartialCommit = false;
			        EFTState.CommitAmount = EFTState.AuthAmount;

			        // TLV flags
			        tlvData = prepareTLVContainerAndParse(TLVstartpos);

			        if (tlvData != null) {
				        int camount=0;
				        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_COMMIT_AMOUNT ,ref camount);
				        if (camount > 0) {
					        EFTState.PartialCommit = true;
					        EFTState.CommitAmount = camount;
					        if (EFTmsgValues.dccSelected > 0) {
						        EFTmsgValues.dccAmount = Currency.DCCAmount(EFTState.cardCurrency, EFTState.CommitAmount);
					        }
				        }
			        }
			        return(MessageType.EFT_M_COMMIT);

		        // Failed and abort share one path; the abort TLV value is kept in silentAbort.
		        case((byte)VEZ_ECR_STATUS_TYPE.VEZ_XS_TRANSACTION_FAILED):
		        case((byte)VEZ_ECR_STATUS_TYPE.VEZ_XS_ABORT_TRANSACTION):
			        tlvData = prepareTLVContainerAndParse(TLVstartpos);
			        if (tlvData != null) {
				        int abort=0;
				        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_TRX_ABORT, ref abort);
				        EFTmsgValues.silentAbort = abort;
			        }
			        return(MessageType.EFT_M_ABORT);

		        // A reset timeout has no TLVs to read.
		        case((byte)VEZ_ECR_STATUS_TYPE.VEZ_XS_RESET_TIMEOUT):
			        return(MessageType.EFT_M_RESET_COMMIT_TIMEOUT);

		        default:
			        return(MessageType.E_INVALID);
	        }
        }

        
        /// <summary>
        /// Parses a process acknowledgement; its notification code selects which TLV is read.
        /// </summary>
        public unsafe bool readProcessAckMsg()
        {
	        int TLVstartpos;

	        int ecrid = 0;
	        int notifcode = 0;

	        TLVstartpos = sizeof(VEZmsg.VEZ_PROCESS_ACKNOWLEDGE);


            fixed (byte* p = this.data.prAcknowledge.ecrNumber) {
		        getBCD2I(p, 2, ref ecrid);
            }

	        fixed (byte* p = this.data.prAcknowledge.notificationCode) {
		        getBCD2I(p, 2, ref notifcode);
            }

	        if (EFTmsgValues.ecrid < 0) {
		        EFTmsgValues.ecrid    = ecrid;
		        EFTmsgValues.ecrid2   = ecrid;
	        } else {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(false);
		        }
	        }

	        // get the ack data
	        TLVData tlvData = prepareTLVContainerAndParse(TLVstartpos);
	        if (tlvData != null) {
		        // For DCC, the ECR's choice is stored in dccAckFlag.
		        if (notifcode == TLVData.Tags.EFT_S_DCC_MSG_CODE) { 
			        int ack=0;
			        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_DCC_FLAG , ref ack); // this TLV exists only if there are to amounts to choose
			        EFTmsgValues.dccAckFlag = ack;
		        }
		        // For loyalty, a positive amount replaces the requested amount; zero or an absent
		        // TLV keeps it.
		        if (notifcode == TLVData.Tags.EFT_S_PLU_MSG_CODE) { 
			        int amount=0;
			        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_TRX_AMOUNT , ref amount); // this TLV could overwrite the original amount if PLU is required
			        if (amount>0) {
				        EFTmsgValues.reqAmount = amount;
			        }
		        }
	        }
	        return(true);
        }

        /// <summary>
        /// Parses a print request. Only a comfortpay terminal accepts one; every other type returns
        /// false before the frame is read.
        /// </summary>
        public unsafe bool readPrintReq()
        {
	        int TLVstartpos;

	        int ecrid = 0;

	        if (EFTSettings.TerminalType != EFTSettings.TerminalTypes.comfortpay) { return(false); }

	        TLVstartpos = sizeof(VEZmsg.VEZ_PRINT_REQUEST);


            fixed (byte* p = this.data.prnRequest.ecrNumber) {
		        getBCD2I(p, 2, ref ecrid);
            }

	        if (EFTmsgValues.ecrid < 0) {
		        EFTmsgValues.ecrid    = ecrid;
		        EFTmsgValues.ecrid2   = ecrid;
	        } else  {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(false);
		        }
	        }

	        EFTmsgValues.printRequestType = this.data.prnRequest.requestType;

	        TLVData tlvData = prepareTLVContainerAndParse(TLVstartpos);
	        if (tlvData != null) {
		        // The voucher text is cleared before reading, so an absent TLV yields an empty
		        // string.
		        EFTmsgValues.printReqText = "";
		        tlvData.readTLV_Text2String(TLVData.Tags.EFT_S_RECPT_HEADER_DCC,ref EFTmsgValues.printReqText); //voucher text
	        }
	
	        return(true);
        }

        /// <summary>
        /// Parses a close request, and on success always ends with no ECR bound.
        /// </summary>
        public unsafe bool readCloseReqMsg()
        {
	        int ecrid = 0;

            fixed (byte* p = this.data.closeRequest.ecrNumber) {
		        getBCD2I(p, 2, ref ecrid);
            }

	        // With no bound ECR, any sender is accepted and recorded only in ecrid2, which
	        // setCloseResponse uses to address the reply.
	        if (EFTmsgValues.ecrid<0) {
		        EFTmsgValues.ecrid = -1; // no login before so start monitor
		        EFTmsgValues.ecrid2 = ecrid;
	        } else  {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(false);
		        }
	        }
	        // Clearing the binding lets the next open or amount message bind whichever ECR sends
	        // it.
	        EFTmsgValues.ecrid = -1; // temorary, can be overwritten during next open message
	        return(true);
        }


        /// <summary>
        /// Parses a balance request. When no ECR is bound, it records the sender in ecrid2 but
        /// leaves the binding open, unlike the open and amount readers.
        /// </summary>
        public unsafe bool readBalReqMsg()
        {
	        int ecrid = 0;

            fixed (byte* p = this.data.balRequest.ecrNumber) {
		        getBCD2I(p, 2, ref ecrid);
            }

	        if (EFTmsgValues.ecrid<0) {
		        EFTmsgValues.ecrid2 = ecrid;
	        } else  {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(false);
		        }
	        }
	        EFTmsgValues.balanceRequestType = this.data.balRequest.requestType;
	        return(true);
        }

        /// <summary>
        /// Parses a device control request and returns the message type for its class and command.
        /// A foreign ECR, an unknown class or an unknown command gives E_ERROR.
        /// </summary>
        public unsafe MessageType readDCReqMsg()
        {
	        int TLVstartpos;

	        int ecrid = 0;
	        TLVData tlvData=null;

	        // Receipt lines are cleared before the ECR check, so even a rejected request empties
	        // them.
	        EFTState.Receipt.Clear();

	        TLVstartpos = sizeof(VEZmsg.VEZ_DEVICE_CONTROL_REQUEST);

	        fixed (byte* p = this.data.dcRequest.ecrNumber) {
		        getBCD2I(p,2,ref ecrid);
	        }

	        if (EFTmsgValues.ecrid<0) {
		        EFTmsgValues.ecrid2 = ecrid;
	        } else  {
		        if (EFTmsgValues.ecrid != ecrid) {
			        return(MessageType.E_ERROR);
		        }
	        }

	        // Class and command are stored for setDCResponse to echo back.
	        EFTmsgValues.dcControlClass = this.data.dcRequest.controlClass;
	        EFTmsgValues.dcControlCommand = this.data.dcRequest.controlCommand;
            switch (EFTmsgValues.dcControlClass)
            {
                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_CARD_READER): // card reader
                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_CARD_RETRACT): // card_retract
                            return (MessageType.EFT_DCA_CR_CARD_RETRACT);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_CARD_REPOSITION): // card_reposition
                            return (MessageType.EFT_DCA_CR_CARD_REPOSITION);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_SHUTTER_OPEN): // shutter open
                            return (MessageType.EFT_DCA_CR_SHUTTER_OPEN);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_SHUTTER_CLOSE): // shutter close
                            return (MessageType.EFT_DCA_CR_SHUTTER_CLOSE);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_CR_CARD_EJECT): // card eject
                            return (MessageType.EFT_DCA_CR_CARD_EJECT);

                        // Device access reads an ID and actor data; setDAResponse later returns
                        // the actor data as daData.
                        case 0x30: // device access
                            tlvData = prepareTLVContainerAndParse(TLVstartpos);
                            if (tlvData != null)
                            {
                                string daid = "";
                                tlvData.readTLV_Text2String(TLVData.Tags.EFT_P_DEVICE_ACCESS_ID, ref daid);
                                EFTmsgValues.daId = daid;

                                string madata = "";
                                tlvData.readTLV_Text2String(TLVData.Tags.EFT_P_ACTOR_DATA, ref madata);
                                EFTmsgValues.daData = madata;
                            }
                            return (MessageType.EFT_M_DEVICE_ACCESS_REQ);

                        default:
                            return (MessageType.E_ERROR);
                    }

                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_CONFIGURATION): // terminal configuration
                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_CONFIGURE): // config
                            return (MessageType.EFT_DCA_TC_CONFIGURE);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_INITIALIZE): // init
                            return (MessageType.EFT_DCA_TC_INITIALIZE);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_CONFIGINIT): // configinit
                            return (MessageType.EFT_DCA_TC_CONFIGINIT);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_DOWNLOAD): // download
                            return (MessageType.EFT_DCA_TC_DOWNLOAD);

                        default:
                            return (MessageType.E_ERROR);
                    }

                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_FINANCIAL_FLOW): // financial flow
                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_FF_SUBMISSION): // submission
                            return (MessageType.EFT_DCA_FF_SUBMISSION);

                        default:
                            return (MessageType.E_ERROR);
                    }

                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_UI): // terminal UI
                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_TU_SERVICE_MENU): // service menu
                            return (MessageType.EFT_DCA_TU_SERVICE_MENU);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_TU_ACTIVATE_UI): // UI control has been taken
                            tlvData = prepareTLVContainerAndParse(TLVstartpos);
                            if (tlvData != null)
                            {
                                string lang = "";
                                tlvData.readTLV_Text2String(TLVData.Tags.EFT_S_CASHIER_LANGUAGE, ref lang);
                                if (lang.Length == 2) { EFTState.actualLanguage = lang; }

                                string actorData = "";
                                tlvData.readTLV_Text2String(TLVData.Tags.EFT_P_ACTOR_DATA, ref actorData);
                                // Actor data such as "12;34" sets displayText1 to 12 and
                                // displayText2 to 34. A non-numeric part or a missing second part
                                // throws inside the try and is ignored, so earlier values stay, or
                                // only the first one is updated. Strings of 2 characters or fewer
                                // are skipped.
                                if (actorData.Length > 2)
                                {
                                    try
                                    {
                                        char[] sep = { ';' };
                                        string[] s = actorData.Split(sep);

                                        EFTmsgValues.displayText1 = Convert.ToInt32(s[0]);
                                        EFTmsgValues.displayText2 = Convert.ToInt32(s[1]);
                                    }
                                    catch { };
                                }
                            }
                            return (MessageType.EFT_DCA_TU_ACTIVATE_UI);

                        default:
                            return (MessageType.E_ERROR);
                    }

                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_DCC): // dcc
                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_DC_EXCHANGE_RATE): // exchange rate
                            return (MessageType.EFT_DCA_DC_EXCHANGE_RATE);

                        default:
                            return (MessageType.E_ERROR);
                    }

                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_VOUCHER): // voucher
                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_DC_VS_SERVICES): // VAS services
                            return (MessageType.EFT_DCA_DC_VS_SERVICES);

                        default:
                            return (MessageType.E_ERROR);
                    }

                // Pay-at-the-table TLVs are read before the command is examined, so they are
                // stored even for commands that then give E_ERROR. Each target is reset before its
                // read.
                case ((int)VEZmsg.EFTDeviceControlClass.EFT_DCC_PAY_AT_THE_TABLE):
                    // terminal communication data
                    tlvData = prepareTLVContainerAndParse(TLVstartpos);
                    if (tlvData != null)
                    {
                        EFTmsgValues.dcrTerminalId = "";
                        tlvData.readTLV_Text2String(TLVData.Tags.EFT_S_TID, ref EFTmsgValues.dcrTerminalId);
                        EFTmsgValues.dcrPARReferenz = "";
                        tlvData.readTLV_Text2String(TLVData.Tags.EFT_P_REFERENZ, ref EFTmsgValues.dcrPARReferenz);
                        EFTmsgValues.dcrPARActor = "";
                        tlvData.readTLV_Text2String(TLVData.Tags.EFT_P_ACTOR, ref EFTmsgValues.dcrPARActor);
                        EFTmsgValues.dcrPARActorPwd = "";
                        tlvData.readTLV_Text2String(TLVData.Tags.EFT_P_ACTOR_PWD, ref EFTmsgValues.dcrPARActorPwd);

                        EFTmsgValues.dcrPARamount = 0;
                        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_AMOUNT, ref EFTmsgValues.dcrPARamount);

                        int pc = 0;
                        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_REQ_CURRENCY, ref pc);
                        // A zero or absent currency falls back to "CHF", and the exponent stays 2
                        // unless the TLV supplies one.
                        if (pc != 0)
                        {
                            EFTmsgValues.dcrPARcurrency = Currency.getName(pc);
                        }
                        else
                        {
                            EFTmsgValues.dcrPARcurrency = "CHF";
                        }

                        EFTmsgValues.dcrPARcurrE = 2;
                        tlvData.readTLV_BCD2I(TLVData.Tags.EFT_P_REQ_CURRENCY_EXP, ref EFTmsgValues.dcrPARcurrE);
                    }

                    switch (EFTmsgValues.dcControlCommand)
                    {
                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_GENERAL_OK): // general OK
                            return (MessageType.EFT_DCA_PA_GENERAL_OK);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_TOTAL_AMOUNT): // amount received
                            return (MessageType.EFT_DCA_PA_TOTAL_AMOUNT);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ACTOR_INFO): // actor info
                            return (MessageType.EFT_DCA_PA_ACTOR_INFO);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_GENERIC_ERROR): // general error
                            return (MessageType.EFT_DCA_PA_GENERIC_ERROR);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ERROR_REFNUM): // refnum unknown
                            return (MessageType.EFT_DCA_PA_ERROR_REFNUM);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ERROR_AMOUNT): // invalid sale amount
                            return (MessageType.EFT_DCA_PA_ERROR_AMOUNT);

                        case ((int)VEZmsg.EFTDeviceControlAction.EFT_DCA_PA_ERROR_ACTOR): // actor not allowed to do the operation
                            return (MessageType.EFT_DCA_PA_ERROR_ACTOR);

                        default:
                            return (MessageType.E_ERROR);
                    }
                // Classes without a case, such as EFT_DCC_DRIVER_SESSION and EFT_DCC_PCD, give
                // E_ERROR.
                default:
                    return (MessageType.E_ERROR);
            }

        }


        /// <summary>
        /// Dispatches a validated I-data frame on its message code to the matching reader and maps
        /// a false or invalid result to E_ERROR. Codes without a case, including the 255 of an
        /// incomplete frame, also give E_ERROR.
        /// </summary>
        public MessageType Read_I_Data()
        {
            switch (MT())
            {
                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_REQUEST: // open request
                    if (readOpenReqMsg() == true)
                    {
                        return (MessageType.EFT_M_OPEN_REQUEST);
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }

                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_AMOUNT:		// read amount message
                    if (readAmountMsg() == true)
                    {
                        // A reversal stores its reference as the text of refNumber + 21000000; for
                        // example, refNumber 123 becomes "21000123".
                        if (EFTmsgValues.transactionType == EFT_XACT_TYPE.EFT_X_REVERSAL) { EFTState.RefNumber = (EFTmsgValues.refNumber+21000000).ToString(); }
                        // Manual entry ('M') asks for a manual transaction; every other read
                        // method asks for a normal one.
                        if (EFTmsgValues.trackReadMethod == 'M')
                        {
                            return (MessageType.EFT_M_XACT_MAN_REQUEST);
                        }
                        else
                        {
                            return (MessageType.EFT_M_XACT_REQUEST);
                        }
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }

                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_ECR_STATUS: // ecr status
                    MessageType retM = readECRStatus();
                    if (retM != MessageType.E_INVALID)
                    {
                        return (retM);
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }

                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_REQUEST: // close day request
                    if (readCloseReqMsg() == true)
                    {
                        return (MessageType.EFT_M_CLOSE_REQUEST);
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }

                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_PR_ACKNO: // Process Ack messag
                    if (readProcessAckMsg() == true)
                    {
                        return (MessageType.EFT_M_PROC_ACK);
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }

                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_BALANCE_REQUEST: // get balance request
                    if (readBalReqMsg() == true)
                    {
                        return (MessageType.EFT_M_BALANCE_REQUEST);
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }

                // The device control reader returns its own message type, E_ERROR included.
                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_DC_REQ: // device control
                    return (readDCReqMsg());

                case (int)VEZ_MESSAGE_TYPE.VEZ_MT_PRINT_REQUEST: // print request
                    if (readPrintReq() == true)
                    {
                        return (MessageType.EFT_M_PRINT_REQUEST);
                    }
                    else
                    {
                        return (MessageType.E_ERROR);
                    }
                default:
                    return (MessageType.E_ERROR);
            }
        }
    }
}
