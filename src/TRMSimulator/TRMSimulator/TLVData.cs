using System;
using System.Collections.Generic;
using System.Text;

namespace TRMSimulator
{
    public class TLVData
    {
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

        private int wTag;
        private int fo;

        private int datalen;
        private byte[] data;

        private int tlvlen;
        private List<TLVData> childs = new List<TLVData>();

        public TLVData() { }

        public TLVData(int aTag, int fieldOption = (int)FieldOption.FO_NORMAL)
        {
            wTag = aTag;
            fo = fieldOption;
        }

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
                else if (c == (byte)0x81)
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
                return true;
            }
            return false;
        }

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
                return true;
            }
            return false;
        }


        public bool Parse()
        {
            int op = 1;
            int tagtmp = 0;
            int tag = 0;
            int len = 0;
            int lenMultiBytes = 0;
            bool next;
            int i = 0;
            byte[] d = data;
            TLVData tlv;

            int end = i + datalen;

            tag = d[i];
            lenMultiBytes = 0;
            op = 1;
            while (i < end)
            {
                next = true;
                switch (op)
                {
                    case 1:
                        tagtmp = ((d[i] & 0x20) > 0) ? 1 : 0;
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
                            lenMultiBytes = d[i] & (byte)0x7f;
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
                        if (tagtmp > 0)
                        {
                            next = false;
                            op = 6;
                        }
                        else
                        {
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
                                if (tagtmp > 0)
                                {
                                    tlv = new TLVData(tag, (int)FieldOption.FO_CONTAINER);
                                }
                                else
                                {
                                    tlv = new TLVData(tag);
                                }
                                tlv.SetTLVData(data, i, len);
                                if (tagtmp > 0)
                                {
                                    tlv.Parse();
                                }
                                childs.Add(tlv);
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
            foreach (TLVData t in childs)
            {
                if (t.wTag == tag)
                {
                    return t;
                }
            }
            return null;
        }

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

        public void SetTLVData(byte[] b, int start, int len)
        {
            if (len > 0)
            {
                data = new byte[len];
                Array.Copy(b, start, data, 0, len);
                datalen = len;
            }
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


        public string getText2String()
        {
            return System.Text.Encoding.ASCII.GetString(data);
        }

        public void setTEXT(string ascval)
        {
            data = System.Text.Encoding.ASCII.GetBytes(ascval);
            datalen = data.Length;
        }


        public byte[] getTLVData()
        {
            int bufsize = 6;
            byte[] tlvPack = new byte[bufsize];

            if (wTag < 31) /* cTag belongs to one byte tag-number */
            {
                switch (wTag)
                {
                    case 0x4:
                        tlvPack[tlvlen++] = (byte)wTag;
                        break;
                    case 0x06:
                        tlvPack[tlvlen++] = (byte)0x9F;
                        tlvPack[tlvlen++] = (byte)0x06;
                        break;
                    case 0x10:
                        tlvPack[tlvlen++] = (byte)0x50;
                        break;
                    case 0x1C:
                        tlvPack[tlvlen++] = (byte)0x9F;
                        tlvPack[tlvlen++] = (byte)0x1C;
                        break;
                    default:
                        tlvPack[tlvlen++] = (byte)(wTag | 0x80);
                        break;
                }
            }
            else /* cTag belongs to multi byte tag-number */
            {
                switch (wTag)
                {
                    case 0x2A:
                        tlvPack[tlvlen++] = (byte)0x5F;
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
                                tlvPack[tlvlen++] = (byte)0xBF;
                            }
                        }
                        else
                        {
                            tlvPack[tlvlen++] = (byte)0x9F;
                        }
                        break;
                }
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

            if (datalen < 128)
            { /* One ASN.1 Length byte, lenTmp = length */
                tlvPack[tlvlen++] = (byte)datalen;
            }
            else if (datalen < 256)
            { /* Two ASN.1 Length bytes, lenTmp = length */
                tlvPack[tlvlen++] = (byte)0x81;
                tlvPack[tlvlen++] = (byte)datalen;
            }
            else
            {
                tlvPack[tlvlen++] = (byte)0x82;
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
