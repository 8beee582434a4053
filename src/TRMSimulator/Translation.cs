/*
 * Translation functions for various data formats necessary for SI and TLV driver.
 */


namespace TRMSimulator
{
    public static class Translation
    {
        /*
         * int -> bcd
         * destlen defines the field length in bcd format 0...7
         * 0: estimate field length
         * x: fixed field length
         */
        public static byte[] I2BCD(int val, int destlen = 0)
        {
            //Ermittle Feldlaenge 0...7
            int tval = val;
            // With destlen 0, the width is one byte per two decimal digits, so 12345 gives 3
            // bytes, and 0 still gives 1 byte.
            int mx = 0;
            if (destlen > 0) mx = destlen;
            else
            {
                do
                {
                    tval /= 10;
                    tval /= 10;
                    mx++;
                } while (tval > 0);
            }

            //Beginne mit LSB
            byte[] destdata = new byte[mx];
            tval = val;
            // Fills from the last byte backward with the lower digit in the low nibble, so 12345
            // becomes {0x01, 0x23, 0x45}. A fixed width that is too small drops the high digits:
            // width 2 gives {0x23, 0x45}.
            for (int p = mx - 1; p >= 0; p--)
            {
                //Wandle 2 Ziffern um
                byte digit = (byte)(tval % 10);
                tval /= 10;
                digit += (byte)(16 * (tval % 10));
                tval /= 10;
                destdata[p] = digit;
            }
            return destdata;
        }

        /**
         * destlen: 
         * 0: Maximal-Länge des Ziels = Länge der Eingangsdaten
         * x: Maximal-Länge des Ziels 
         **/
        public static byte[] String2HEX(string src, int destlen = 0)
        {
            int i, cnt;
            if (destlen > 0)
            {
                // When src is longer, destlen caps the characters read at destlen*2, so "ABCDEF"
                // with destlen 2 reads only "ABCD".
                cnt = (src.Length / 2 <= destlen) ? src.Length : destlen * 2;
            }
            else cnt = src.Length;

            int len = cnt / 2 + cnt % 2;

            byte[] ret = new byte[len];
            int j = 0;
            for (i = 0; i < cnt; i++)
            {
                // Only 0-9 and uppercase A-F convert; the first other character ends parsing, and
                // the remaining bytes stay 0. An odd final character fills a high nibble, so "1A2"
                // gives {0x1A, 0x20}.
                char srcchr = src[i];
                byte bt;
                if (srcchr < '0')
                {
                    break;
                }
                else if (srcchr <= '9')
                {
                    bt = (byte)(srcchr - '0');
                }
                else if (srcchr < 'A' || srcchr > 'F')
                {
                    break;
                }
                else
                {
                    bt = (byte)(srcchr - 'A' + 0x0A); // G¸ltiger ASCII-Code? (0-9, A-F)
                }
                if ((i & 0x01) == 0)
                {
                    ret[j] = (byte)(bt * 16);
                }
                else
                {
                    ret[j] += bt;
                    j++;
                }
            }
            return ret;
        }
        /*
         * calls I2BCD with 1 byte data field
         */
        public static byte I2BCD1(int val)
        {
            // Values over 99 keep only their last two digits, so 123 gives 0x23.
            byte[] ret = I2BCD(val, 1);
            return ret[0];
        }


        /*
         * Konvertiert BCD in Integer
         * start ist optional, um Vorzeichen zu überspringen
         */
        public static int BCD2I(byte[] srcdata, int srcsize, short start = 0)
        {
            if (srcdata == null) return 0;
            int ret = 0;
            // Reads srcsize bytes starting at index start, two digits per byte, so {0x01, 0x23}
            // gives 123. Any nibble above 9 is logged and returns 0, and null input also returns
            // 0.
            for (short i = start; i < srcsize + start; i++)
            {
                byte h1 = (byte)(srcdata[i] >> 4);
                byte h2 = (byte)(srcdata[i] & 0x0F);
                if (h1 > 9 || h2 > 9)
                {
                    DebugPrint.Print(1, "[TranslateBCD2I] invalid content");
                    return 0;
                }
                ret = ret * 10 + h1;
                ret = ret * 10 + h2;
            }
            return ret;
        }

        static char NibbleToChar(byte v)
        {
            // Nibble 15 maps to '\0', which BCD2TEXT skips, so filler nibbles vanish and {0x12,
            // 0x3F} gives "123".
            if (v <= 9)
                return (char)('0' + v);
            else if (v <= 14)
                return (char)('A' + v - 10);
            return '\0';
        }

        public static string BCD2TEXT(byte[] srcdata, int srcsize)
        {
            short i;
            byte nibbH, nibbL;
            char nchar = (char)(0);
            string ret = "";

            for(i = 0;i<srcsize;i++)
            {
                nibbH = (byte)(srcdata[i] >> 4);
                nibbL = (byte)(srcdata[i] & 0x0f);
                //first nibble
                nchar = NibbleToChar(nibbH);
                if (nchar != '\0')
                    ret += nchar;
                //second nibble
                nchar = NibbleToChar(nibbL);
                if (nchar != '\0')
                    ret += nchar;
            }
            return ret;
        }
    }
}
