/*
 * Translates a display string through a two-dimensional table whose rows are entries and whose
 * columns are languages. Text finds the row by searching columns 0, 1 and 2, then reads the column
 * that GetLangId picks from EFTState.actualLanguage.
 */
using System;

namespace TRMSimulator
{
	public static partial class ControlTexts
	{
		private static object[,] g_translations;

		public static int FindText(string text, int langId)
		{
			int i;
			for (i = 0; i < g_translations.GetLength(0); i++)
			{
                object elto = g_translations[i, langId];
                // Cells holding value types are not text, so they are skipped rather than cast.
                if (elto.GetType().IsValueType)
				    continue;
				
				if (text == (string) elto)
					return i;
			}
			return -1;
		}

		public static int GetLangId(string lang)
		{
			switch (lang)
			{
				case "en":
					return 1;
				case "de":
					return 2;
				case "fr":
					return 3;
				case "it":
					return 4;
				case "pl":
					return 5;
				case "hu":
					return 6;
				case "sl":
					return 7;
				case "hr":
					return 8;
				case "cs":
					return 9;
				case "sk":
					return 10;
				case "ro":
					return 11;
				case "bg":
					return 12;
				default:
					// Unknown codes fall back to column 1, the same column as "en".
					return 1;
			}
		}

		public static string Text(string text)
		{
		    // Strings under three characters skip the lookup and the warning.
		    if (text.Length < 3)
				return text;

			int index = FindText(text, 0);
			if (index < 0)
				index = FindText(text, 1);
			if (index < 0)
				index = FindText(text, 2);
			if (index >= 0)
			{
                object value = g_translations[index, GetLangId(EFTState.actualLanguage)];
                if (value.GetType().IsValueType)
                   return text;

                int p = ((string) value).IndexOf("<BR>");
                if (p < 0)
                    return (string) value;

                // Only the first "<BR>" is replaced, so "a<BR>b" becomes "a\r\nb".
                return ((string) value).Substring(0, p) + "\r\n" + ((string) value).Substring(p+4);
			}
            DebugPrint.Print(2, "WARNING ControlTexts: could not find text: {0}", text);
			return text;
		}
	}
}
