/*
 * Builds, parses and serializes a tree of BER-TLV elements in which each node holds a tag number,
 * option flags, a value array and child nodes. TLVDataLoad reads an outer 0x30 container, and
 * Parse splits its value into child nodes, recursing into constructed ones. Insert and
 * InsertContainer build a tree by hand. getTLVData serializes recursively, rebuilding a
 * container's value from its children each time and mapping the internal tag numbers back to wire
 * tag bytes. Parse keeps only the tag number bits, so getTLVData restores the prefix bytes from
 * the tag number and the container flag.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TRMSimulator
{
    public class TLVData
    {
        /// <summary>
        /// Bit flags combined into fo; within this class only FO_CONTAINER is tested, in
        /// getTLVData.
        /// </summary>
        public enum FieldOption
        {
            FO_NORMAL = 0x00,
            FO_OPTIONAL = 0x01,
            FO_NLZ = 0x02,
            FO_CONST = 0x04,
			FO_CONTAINER = 0x08,
			FO_ARRAY = 0x10,
			FO_NONZERO_ONLY = 0x20,
			FO_TRUNCATE_IF_OF = 0x40,
			FO_UTF2ASCII = 0x80,
			FO_OPTIONAL_NON_ZERO = 0x100
        };

        /// <summary>
        /// the tags of the VEZ+ TLV container (0x30). The tags that TLVData writes in a form of
        /// their own carry their EMV tag; the parameters (EFT_P_) take 0x01xx, the status values
        /// (EFT_S_) 0x02xx, the DCC values (EFT_DCC_, in the DCC container 0x0286) 0x03xx.
        /// The IP port of a broadcast comes with the tag 0x0280. EFT_S_DCC_MSG_CODE and
        /// EFT_S_PLU_MSG_CODE are the notification codes of a process notification.
        /// </summary>
        public static class Tags
        {
            public const int EFT_P_ACQ_ID = 0x0100;
            public const int EFT_P_ACTOR = 0x0101;
            public const int EFT_P_ACTOR_DATA = 0x0102;
            public const int EFT_P_ACTOR_PWD = 0x0103;
            public const int EFT_P_ACTSEQ = 0x0104;
            public const int EFT_P_AID = 0x06; // 9F 06: AID
            public const int EFT_P_AMOUNT = 0x0105;
            public const int EFT_P_APP_CARD_NAME = 0x10; // 50: application label
            public const int EFT_P_APP_CODE = 0x0106;
            public const int EFT_P_CARD_SUBBRAND = 0x0107;
            public const int EFT_P_COMMIT_AMOUNT = 0x0108;
            public const int EFT_P_CP_METHOD = 0x0109;
            public const int EFT_P_DCC_FLAG = 0x010A;
            public const int EFT_P_DEVICE_ACCESS_ID = 0x010B;
            public const int EFT_P_MAX_PARTIAL_AMOUNT = 0x010C;
            public const int EFT_P_PLU = 0x010D;
            public const int EFT_P_PLU_RESP = 0x010E;
            public const int EFT_P_RECEIPT_ON_EFT = 0x010F;
            public const int EFT_P_REFERENZ = 0x0110;
            public const int EFT_P_REQ_CURRENCY = 0x0111;
            public const int EFT_P_REQ_CURRENCY_EXP = 0x0112;
            public const int EFT_P_SERVICEFEE_AMOUNT = 0x0113;
            public const int EFT_P_SIGNATUREREQUEST = 0x0114;
            public const int EFT_P_STKEY_PAN_INDEX = 0x0115;
            public const int EFT_P_SVC_OTHER_AMOUNT = 0x0116;
            public const int EFT_P_TIMEOUT = 0x0117;
            public const int EFT_P_TIP_FLAG = 0x0118;
            public const int EFT_P_TRX_ABORT = 0x0119;
            public const int EFT_P_TRX_AMOUNT = 0x011A;
            public const int EFT_P_TRX_CARDTIP_AMOUNT = 0x011B;
            public const int EFT_P_TRX_KIND = 0x011C;
            public const int EFT_P_USE_MODE = 0x011D;

            public const int EFT_S_CARD_NAME = 0x0200;
            public const int EFT_S_CARD_PAN = 0x0201;
            public const int EFT_S_CASHIER_LANGUAGE = 0x0202;
            public const int EFT_S_CONNECTION_STATUS = 0x0203;
            public const int EFT_S_CREDIT_AMOUNT_IN_ORIGCCY = 0x0204;
            public const int EFT_S_CUST_ID = 0x0205;
            public const int EFT_S_DCC_MSG_CODE = 0x0206;
            public const int EFT_S_DEBIT_AMOUNT_IN_ORIGCCY = 0x0207;
            public const int EFT_S_ECR_CARD_PAN = 0x0208;
            public const int EFT_S_ECR_VERSION = 0x0209;
            public const int EFT_S_ORIGCCY_NUMBER = 0x020A;
            public const int EFT_S_PLU_MSG_CODE = 0x020B;
            public const int EFT_S_RECPT_HEADER_1 = 0x020C;
            public const int EFT_S_RECPT_HEADER_2 = 0x020D;
            public const int EFT_S_RECPT_HEADER_3 = 0x020E;
            public const int EFT_S_RECPT_HEADER_DCC = 0x020F;
            public const int EFT_S_RECPT_HEADER_FEE = 0x0210;
            public const int EFT_S_REQ_TYPE = 0x0211;
            public const int EFT_S_TID = 0x1C; // 9F 1C: terminal id
            public const int EFT_S_TOTAL_AMOUNT_IN_ORIGCCY = 0x0212;
            public const int EFT_S_TPP_AMOUNT_IN_ORIGCCY = 0x0213;
            public const int EFT_S_TRM_STATUS = 0x0214;
            public const int EFT_S_TRM_TRX_ID = 0x0215;
            public const int EFT_S_TRXCCY_NUMBER = 0x0216;
            public const int EFT_S_USE_ORIG_AMOUNT = 0x0217;
            public const int EFT_S_VOID_AMOUNT_IN_ORIGCCY = 0x0218;

            public const int EFT_DCC_AMOUNT_AUTH = 0x0300;
            public const int EFT_DCC_EXRATE_EXP = 0x0301;
            public const int EFT_DCC_EXRATE_VALUE = 0x0302;
            public const int EFT_DCC_MSG_CODE = 0x0303;
            public const int EFT_DCC_ORIGCCY_NUMBER = 0x0304;
            public const int EFT_DCC_TRXCCY_EXP = 0x0305;
            public const int EFT_DCC_TRXCCY_NUMBER = 0x2A; // 5F 2A: transaction currency
        }

        /// <summary>
        /// the brand ids (Cards.xml) whose receipts take a format of their own
        /// </summary>
        public enum CardIDs
        {
            BRAND_EC = 3,
            BRAND_PC = 4,
            BRAND_TU = 6
        };

        /// <summary>
        /// Tag number without the class and constructed bits of the first tag byte; for example,
        /// the bytes 9F 82 05 give 0x0105.
        /// </summary>
        private int wTag;
        /// <summary>
        /// FieldOption bits; FO_CONTAINER selects the BF prefix in getTLVData.
        /// </summary>
        private int fo;

        /// <summary>
        /// Number of value bytes in data.
        /// </summary>
        private int datalen;
        private byte[] data;

        /// <summary>
        /// Header length written by the latest getTLVData call.
        /// </summary>
        private int tlvlen;
        /// <summary>
        /// Child elements in insertion or parse order; when the list is non-empty, getTLVData
        /// builds the value from it.
        /// </summary>
        private List<TLVData> childs = new List<TLVData>();

        public TLVData() { }

        public TLVData(int aTag, int fieldOption = (int)FieldOption.FO_NORMAL)
        {
            wTag = aTag;
            fo = fieldOption;
        }

        /// <summary>
        /// Reads an outer container from raw memory at start. Only a first byte of 0x30 is
        /// accepted. A length byte below 0x80 is the length itself, 0x81 takes the next byte, and
        /// any other form takes the next two bytes big-endian, so 30 82 01 2C announces 300 bytes.
        /// The value is copied into data but, unlike the array overload, not parsed into children.
        /// </summary>
        public unsafe bool TLVDataLoad(byte* containerToParse, int start, int size)
        {
            int offest = start;
            if (containerToParse[offest] == 0x30) // WTag = 48
            {
                wTag = 48;
                fo = (int)FieldOption.FO_CONTAINER;
                offest++;

                int lenTmp;
                byte c = containerToParse[offest++];
                if ((c & 0x80) == 0)
                { /* One ASN.1 Length byte, lenTmp = length */
                    lenTmp = c;
                }
                else if (c == 0x81)
                { /* Two ASN.1 Length bytes, lenTmp = length */
                    lenTmp = containerToParse[offest++];
                }
                else
                {
                    lenTmp = containerToParse[offest++] * 256;
                    lenTmp += containerToParse[offest++];
                }

                // Fails when the announced length is larger than the bytes left before size.
                if (lenTmp > size - offest)
                {
                    DebugPrint.Print(2, "[TLVData::TLVDataLoad] size error");
                    return false;
                }
                data = new byte[lenTmp];
                for (uint i = 0; i < lenTmp; i++)
                {
                    data[i] = containerToParse[offest++];
                }
                datalen = lenTmp;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the header the same way as the pointer overload, with the array length as the
        /// limit, and then runs Parse so the container's children are ready to use.
        /// </summary>
        public bool TLVDataLoad(byte[] containerToParse, int start)
        {
            int offest = start;
            int size = containerToParse.Length;

            if (containerToParse[offest] == 0x30) // WTag = 48
            {
                wTag = 48;
                fo = (int)FieldOption.FO_CONTAINER;
                offest++;

                int lenTmp;
                byte c = containerToParse[offest++];
                if ((c & 0x80) == 0)
                { /* One ASN.1 Length byte, lenTmp = length */
                    lenTmp = c;
                }
                else if (c == 0x81)
                { /* Two ASN.1 Length bytes, lenTmp = length */
                    lenTmp = containerToParse[offest++];
                }
                else
                {
                    lenTmp = containerToParse[offest++] * 256;
                    lenTmp += containerToParse[offest++];
                }

                if (lenTmp > size - offest)
                {
                    DebugPrint.Print(2, "[TLVData::TLVDataLoad] size error");
                    return false;
                }
                data = new byte[lenTmp];
                for (uint i = 0; i < lenTmp; i++)
                {
                    data[i] = containerToParse[offest++];
                }
                datalen = lenTmp;
                return Parse();
            }
            return false;
        }


        /// <summary>
        /// Splits data into child elements with a small state machine in op. Step 1 reads the first
        /// tag byte, 2 the following tag bytes, 3 the first length byte and 4 any further length
        /// bytes, while 5 creates the child without consuming a byte. For example, 9F 82 05 gives
        /// 0x1F, so op becomes 2; then 82 gives 2 and 05 gives (2 &lt;&lt; 7) | 5 = 261 = 0x0105.
        /// </summary>
        public bool Parse()
        {
            int op = 1;
            int constructed = 0;
            int tag = 0;
            int len = 0;
            int lenMultiBytes = 0;
            bool next;
            int i = 0;
            byte[] d = data;
            TLVData tlv;

            int end = i + datalen;

            lenMultiBytes = 0;
            op = 1;
            // The loop goes on while op is 5 even at the end, so an element with an empty value at
            // the very end is still added.
            while (i < end || op == 5)
            {
                next = true;
                switch (op)
                {
                    case 1:
                        // Bit 0x20 marks a constructed element and the low five bits hold the tag
                        // number; a value of 0x1F means the number follows in later bytes.
                        constructed = ((d[i] & 0x20) > 0) ? 1 : 0;
                        tag = d[i] & 0x1F;
                        if (tag == 0x1f)
                        {
                            tag = 0x00;
                            op = 2;
                        }
                        else
                        {
                            op = 3;
                        }
                        break;
                    case 2:
                        // Each further tag byte adds seven bits; a byte without its 0x80 bit ends
                        // the tag.
                        tag <<= 7;
                        tag |= d[i] & 0x7f;
                        if ((d[i] & 0x80) == 0)
                        {
                            op = 3;
                        }
                        break;
                    case 3:
                        if ((d[i] & 0x80) == 0)
                        {
                            lenMultiBytes = 0;
                            len = d[i];
                            op = 5;
                        }
                        else
                        {
                            // In long form the low seven bits give the count of length bytes that
                            // follow, read big-endian in step 4; 82 01 2C gives 300.
                            lenMultiBytes = d[i] & 0x7f;
                            len = 0;
                            op = 4;
                        }
                        break;
                    case 4:
                        len <<= 8;
                        len += d[i];
                        lenMultiBytes--;
                        if (lenMultiBytes == 0)
                        {
                            op = 5;
                        }
                        break;
                    case 5:
                        {
                            // A value that runs past the end is cut to the remaining bytes.
                            if (i + len > end)
                            {
                                len = end - i;
                            }
                            next = false;
                            if (len > datalen - i)
                            {
                                DebugPrint.Print(2, "[TLVData::Parse] size error");
                                return false;
                            }
                            else
                            {
                                if (constructed > 0)
                                {
                                    tlv = new TLVData(tag, (int)FieldOption.FO_CONTAINER);
                                }
                                else
                                {
                                    tlv = new TLVData(tag);
                                }
                                // The child gets its own copy of the value, and constructed
                                // children are parsed at once, so one call builds the whole tree.
                                tlv.SetTLVData(data, i, len);
                                if (constructed > 0)
                                {
                                    tlv.Parse();
                                }
                                tlv.ParentNode = this;
                                childs.Add(tlv);
                                // Skips past the value and returns to reading the next tag.
                                i += len;
                                next = false;
                                op = 1;
                            }
                        }
                        break;
                    case 6:
                        next = false;
                        op = 1;
                        break;
                }
                if (next) i++;
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tag">the TLV Tag</param>
        /// <returns>
        /// the matching TLV Object or null when no such tlv exists
        /// </returns>
        public TLVData Select(int tag)
        {
            // Searches direct children only and returns the first one with the tag, so any later
            // duplicates are never returned.
            foreach (TLVData t in childs)
            {
                if (t.wTag == tag)
                {
                    return t;
                }
            }
            return null;
        }

        public int Tag
        {
            get { return wTag; }
        }

        public List<TLVData> ChildNodes
        {
            get { return childs; }
        }

        /// <summary>
        /// Set by Parse, Insert and InsertContainer.
        /// </summary>
        public TLVData ParentNode;
        public int SavedListIndex;

        public bool HasData()
        {
            return (childs.Count > 0) || (datalen > 0);
        }

        /// <summary>
        /// Adds a primitive child holding the ASCII bytes of text; a null text gives an empty
        /// value.
        /// </summary>
        public void Insert(int tag, string text)
        {
            TLVData tlv = new TLVData(tag);
            tlv.setTEXT(text);
            tlv.ParentNode = this;
            childs.Add(tlv);
        }

        /// <summary>
        /// Adds a primitive child whose value is the BCD form of val produced by Translation.I2BCD.
        /// </summary>
        public void Insert(int tag, int val)
        {
            TLVData tlv = new TLVData(tag);
            tlv.setI2BCD(val);
            tlv.ParentNode = this;
            childs.Add(tlv);
        }

        /// <summary>
        /// Returns the new empty container so the caller can fill it; getTLVData builds its value
        /// from its children.
        /// </summary>
        public TLVData InsertContainer(int tag)
        {
            TLVData tlv = new TLVData(tag, (int)FieldOption.FO_CONTAINER);
            tlv.ParentNode = this;
            childs.Add(tlv);
            return tlv;
        }

        /// <summary>
        /// When there is no value yet, b itself becomes data without a copy; otherwise data is
        /// enlarged and b is copied behind the old bytes. getTLVData uses this to join the
        /// serialized children.
        /// </summary>
        public void AppendTLVData(byte[] b)
        {
            if (datalen == 0)
            {
                data = b;
            }
            else
            {
                Array.Resize(ref data, datalen + b.Length);
                Array.Copy(b, 0, data, datalen, b.Length);
            }
            datalen += b.Length;
        }

        /// <summary>
        /// Copies len bytes from start, so the node does not share b.
        /// </summary>
        public void SetTLVData(byte[] b, int start, int len)
        {
            data = new byte[len];
            Array.Copy(b, start, data, 0, len);
            datalen = len;
        }

        public void setI2BCD(int val, int destlen = 0)
        {
            data = Translation.I2BCD(val, destlen);
            datalen = data.Length;
        }

        public void setString2HEX(String val, int destlen = 0)
        {
            data = Translation.String2HEX(val, destlen);
            datalen = data.Length;
        }

        public int getBCD2I()
        {
            return Translation.BCD2I(data, datalen, 0);
        }


        /// <summary>
        /// Decodes the whole data array as ASCII.
        /// </summary>
        public string getText2String()
        {
            return System.Text.Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// A null string is stored as an empty value.
        /// </summary>
        public void setTEXT(string ascval)
        {
            data = System.Text.Encoding.ASCII.GetBytes(ascval ?? "");
            datalen = data.Length;
        }


        /// <summary>
        /// Serializes this node as tag bytes, length bytes and value. A node with children first
        /// rebuilds data from their serialized forms, so any value set directly on a container is
        /// replaced. The header is built in a six-byte buffer that is then resized to the header
        /// plus the value.
        /// </summary>
        public byte[] getTLVData()
        {
            int bufsize = 6;
            byte[] tlvPack = new byte[bufsize];
            tlvlen = 0;

            if (childs.Count > 0)
            {
                // Setting datalen to 0 makes the first AppendTLVData take the first child's array
                // as data.
                datalen = 0;
                foreach (TLVData t in childs)
                {
                    AppendTLVData(t.getTLVData());
                }
            }

            // Tag numbers below 31 fit in one byte: 0x04 is written unchanged, 0x06 and 0x1C get
            // the 9F prefix, 0x10 becomes 0x50, and any other becomes 0x80 | tag.
            if (wTag < 31) /* cTag belongs to one byte tag-number */
            {
                switch (wTag)
                {
                    case 0x4:
                        tlvPack[tlvlen++] = (byte)wTag;
                        break;
                    case 0x06:
                        tlvPack[tlvlen++] = 0x9F;
                        tlvPack[tlvlen++] = 0x06;
                        break;
                    case 0x10:
                        tlvPack[tlvlen++] = 0x50;
                        break;
                    case 0x1C:
                        tlvPack[tlvlen++] = 0x9F;
                        tlvPack[tlvlen++] = 0x1C;
                        break;
                    default:
                        tlvPack[tlvlen++] = (byte)(wTag | 0x80);
                        break;
                }
            }
            else /* cTag belongs to multi byte tag-number */
            {
                // Larger numbers get a prefix byte: 5F for 0x2A, BF for containers and 9F for
                // other primitives. A 0x30 container gets no prefix, so it is written as the
                // single byte 0x30.
                switch (wTag)
                {
                    case 0x2A:
                        tlvPack[tlvlen++] = 0x5F;
                        break;
                    default:
                        if ((fo & (int)FieldOption.FO_CONTAINER) > 0)
                        {
                            if (wTag == 0x30)
                            {
                                wTag = 0x30;
                            }
                            else
                            {
                                tlvPack[tlvlen++] = 0xBF;
                            }
                        }
                        else
                        {
                            tlvPack[tlvlen++] = 0x9F;
                        }
                        break;
                }
                // The number is written in base 128 with 0x80 on every byte but the last; 0x0105 =
                // 261 gives 82 05, so EFT_P_AMOUNT is written as 9F 82 05.
                if (wTag < 128)
                {
                    tlvPack[tlvlen++] = (byte)wTag;
                }
                else if (wTag < (128 * 128))
                {
                    tlvPack[tlvlen++] = (byte)(0x80 | (byte)(wTag / 128));
                    tlvPack[tlvlen++] = (byte)(wTag % 128);
                }
                else
                {
                    tlvPack[tlvlen++] = (byte)(0x80 | (byte)(wTag / (128 * 128)));
                    tlvPack[tlvlen++] = (byte)(0x80 | (byte)(wTag / 128));
                    tlvPack[tlvlen++] = (byte)(wTag % 128);
                }
            }

            // Lengths below 128 take one byte, lengths below 256 take 81 nn, and larger ones take
            // 82 hh ll, so a 300-byte value gives 82 01 2C; these are the forms Parse and
            // TLVDataLoad read.
            if (datalen < 128)
            { /* One ASN.1 Length byte, lenTmp = length */
                tlvPack[tlvlen++] = (byte)datalen;
            }
            else if (datalen < 256)
            { /* Two ASN.1 Length bytes, lenTmp = length */
                tlvPack[tlvlen++] = 0x81;
                tlvPack[tlvlen++] = (byte)datalen;
            }
            else
            {
                tlvPack[tlvlen++] = 0x82;
                tlvPack[tlvlen++] = (byte)(datalen / 256);
                tlvPack[tlvlen++] = (byte)(datalen % 256);
            }
            if (tlvlen + datalen != bufsize)
            {
                Array.Resize(ref tlvPack, tlvlen + datalen);
            }
            if (datalen > 0)
            {
                Array.Copy(data, 0, tlvPack, tlvlen, datalen);
            }
            return tlvPack;
        }



        /// <summary>
        /// Leaves dest untouched and returns false when no direct child has the tag.
        /// </summary>
        public bool readTLV_BCD2I(int tag, ref int dest)
        {
            TLVData tlv = Select(tag);
            if (tlv != null)
            {
                dest = tlv.getBCD2I();
                return true;
            }
            return false;
        }


        public bool readTLV_Text2String(int tag, ref string dest)
        {
            TLVData tlv = Select(tag);
            if (tlv != null)
            {
                dest = tlv.getText2String();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Serializes a standalone element and appends its bytes to this node's value instead of
        /// adding a child. When the node has children, getTLVData replaces that value with their
        /// serialization.
        /// </summary>
        public void writeTLV_I2BCD(int tag, int src)
        {
            TLVData tlv = new TLVData(tag, (int)FieldOption.FO_NORMAL);
            tlv.setI2BCD(src);
            AppendTLVData(tlv.getTLVData());
        }


        public void writeTLV_String2Text(int tag, string src)
        {
            TLVData tlv = new TLVData(tag, (int)FieldOption.FO_NORMAL);
            tlv.setTEXT(src);
            AppendTLVData(tlv.getTLVData());
        }


        public void writeTLV_String2HEX(int tag, string src)
        {
            TLVData tlv = new TLVData(tag, (int)FieldOption.FO_NORMAL);
            tlv.setString2HEX(src);
            AppendTLVData(tlv.getTLVData());
        }


    }
}
