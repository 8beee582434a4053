/*
 * Holds a fixed table of currencies, each with a three-letter name, a numeric code and an exponent
 * giving how many decimal digits its minor unit has, and answers lookups against that table. Each
 * lookup walks the table from the start and returns at the first matching entry, so table order
 * decides which entry wins when a name or code appears more than once. Name-based lookups fall
 * back to fixed defaults for null or unknown names: index -1, code 0, exponent 2 and factor 100.
 * DisplayAmount pairs with getExp and getExpFactor, turning an integer count of minor units into a
 * decimal string using the exponent passed in.
 */
using System;

namespace TRMSimulator
{
	public static class CurrencyFunctions
	{
		/// <summary>
		/// One table row. exp is the number of decimal places, so an amount in minor units is
		/// divided by 10 to the power exp to get whole units, which is what getExpFactor and
		/// DisplayAmount do.
		/// </summary>
		public struct CurrencyCodeEntry {
			public string name; public int code, exp;

			public CurrencyCodeEntry(string n, int c, int e) {
				name = n; code = c; exp = e;
			}
		}

		/// <summary>
		/// The array is public, static and mutable, so any code can replace or edit entries, and
		/// every lookup below sees the change. Lookups take time linear in the table length and
		/// compare names with ordinal, case-sensitive string equality, so "usd" finds nothing.
		/// </summary>
		public static CurrencyCodeEntry[] CurrencyCodeTable = new CurrencyCodeEntry[] {
			new CurrencyCodeEntry("AED", 784, 2),
			new CurrencyCodeEntry("AFN", 971, 2),
			new CurrencyCodeEntry("ALL", 8, 2),
			new CurrencyCodeEntry("AMD", 51, 2),
			new CurrencyCodeEntry("ANG", 532, 2),
			new CurrencyCodeEntry("AOA", 973, 2),
			new CurrencyCodeEntry("ARS", 32, 2),
			new CurrencyCodeEntry("ATS", 40, 2),
			new CurrencyCodeEntry("AUD", 36, 2),
			new CurrencyCodeEntry("AWG", 533, 2),
			new CurrencyCodeEntry("AZM", 31, 2),
			new CurrencyCodeEntry("BAM", 977, 2),
			new CurrencyCodeEntry("BBD", 52, 2),
			new CurrencyCodeEntry("BDT", 50, 2),
			new CurrencyCodeEntry("BEF", 56, 2),
			new CurrencyCodeEntry("BGN", 975, 2),
			new CurrencyCodeEntry("BGL", 100, 2),
			new CurrencyCodeEntry("BHD", 48, 3),
			new CurrencyCodeEntry("BIF", 108, 0),
			new CurrencyCodeEntry("BMD", 60, 2),
			new CurrencyCodeEntry("BND", 96, 2),
			new CurrencyCodeEntry("BOB", 68, 2),
			new CurrencyCodeEntry("BOV", 984, 2),
			new CurrencyCodeEntry("BRL", 986, 2),
			new CurrencyCodeEntry("BSD", 44, 2),
			new CurrencyCodeEntry("BTN", 64, 2),
			new CurrencyCodeEntry("BWP", 72, 2),
			new CurrencyCodeEntry("BYR", 974, 0),
			new CurrencyCodeEntry("BZD", 84, 2),
			new CurrencyCodeEntry("CAD", 124, 2),
			new CurrencyCodeEntry("CDF", 976, 2),
			new CurrencyCodeEntry("CHE", 947, 2),
			new CurrencyCodeEntry("CHF", 756, 2),
			new CurrencyCodeEntry("CHW", 948, 2),
			new CurrencyCodeEntry("CHE", 947, 2),
			new CurrencyCodeEntry("CLF", 990, 0),
			new CurrencyCodeEntry("CLP", 152, 0),
			new CurrencyCodeEntry("CNY", 156, 2),
			new CurrencyCodeEntry("COP", 170, 2),
			new CurrencyCodeEntry("COU", 970, 2),
			new CurrencyCodeEntry("CRC", 188, 2),
			new CurrencyCodeEntry("CUP", 192, 2),
			new CurrencyCodeEntry("CVE", 132, 2),
			new CurrencyCodeEntry("CYP", 196, 2),
			new CurrencyCodeEntry("CZK", 203, 2),
			new CurrencyCodeEntry("DCC", 999, 2),
			new CurrencyCodeEntry("DJF", 262, 0),
			new CurrencyCodeEntry("DKK", 208, 2),
			new CurrencyCodeEntry("DOP", 214, 2),
			new CurrencyCodeEntry("DZD", 12, 2),
			new CurrencyCodeEntry("ECS", 218, 2),
			new CurrencyCodeEntry("EEK", 233, 2),
			new CurrencyCodeEntry("EGP", 818, 2),
			new CurrencyCodeEntry("ERN", 232, 2),
			new CurrencyCodeEntry("ESP", 724, 2),
			new CurrencyCodeEntry("ETB", 230, 2),
			new CurrencyCodeEntry("EUR", 978, 2),
			new CurrencyCodeEntry("FJD", 242, 2),
			new CurrencyCodeEntry("FKP", 238, 2),
			new CurrencyCodeEntry("FRF", 250, 2),
			new CurrencyCodeEntry("GBP", 826, 2),
			new CurrencyCodeEntry("GEL", 981, 2),
			new CurrencyCodeEntry("GHS", 936, 2),
			new CurrencyCodeEntry("GIP", 292, 2),
			new CurrencyCodeEntry("GMD", 270, 2),
			new CurrencyCodeEntry("GNF", 324, 0),
			new CurrencyCodeEntry("GRD", 300, 2),
			new CurrencyCodeEntry("GTQ", 320, 2),
			new CurrencyCodeEntry("GYD", 328, 2),
			new CurrencyCodeEntry("HKD", 344, 2),
			new CurrencyCodeEntry("HNL", 340, 2),
			new CurrencyCodeEntry("HRK", 191, 2),
			new CurrencyCodeEntry("HTG", 332, 2),
			new CurrencyCodeEntry("HUF", 348, 2),
			new CurrencyCodeEntry("IDR", 360, 2),
			new CurrencyCodeEntry("IEP", 372, 2),
			new CurrencyCodeEntry("ILS", 376, 2),
			new CurrencyCodeEntry("INR", 356, 2),
			new CurrencyCodeEntry("IQD", 368, 3),
			new CurrencyCodeEntry("IRR", 364, 2),
			new CurrencyCodeEntry("JMD", 388, 2),
			new CurrencyCodeEntry("JOD", 400, 3),
			new CurrencyCodeEntry("JPY", 392, 0),
			new CurrencyCodeEntry("KES", 404, 2),
			new CurrencyCodeEntry("KGS", 417, 2),
			new CurrencyCodeEntry("KHR", 116, 2),
			new CurrencyCodeEntry("KMF", 174, 0),
			new CurrencyCodeEntry("KPW", 408, 2),
			new CurrencyCodeEntry("KRW", 410, 0),
			new CurrencyCodeEntry("KWD", 414, 3),
			new CurrencyCodeEntry("KYD", 136, 2),
			new CurrencyCodeEntry("KZT", 398, 2),
			new CurrencyCodeEntry("LAK", 418, 2),
			new CurrencyCodeEntry("LBP", 422, 2),
			new CurrencyCodeEntry("LKR", 144, 2),
			new CurrencyCodeEntry("LRD", 430, 2),
			new CurrencyCodeEntry("LSL", 426, 2),
			new CurrencyCodeEntry("LTL", 440, 2),
			new CurrencyCodeEntry("LYD", 434, 3),
			new CurrencyCodeEntry("LVL", 428, 2),
			new CurrencyCodeEntry("MAD", 504, 2),
			new CurrencyCodeEntry("MDL", 498, 2),
			new CurrencyCodeEntry("MGA", 969, 2),
			new CurrencyCodeEntry("MKD", 807, 2),
			new CurrencyCodeEntry("MMK", 104, 2),
			new CurrencyCodeEntry("MNT", 496, 2),
			new CurrencyCodeEntry("MOP", 446, 2),
			new CurrencyCodeEntry("MRO", 478, 2),
			new CurrencyCodeEntry("MTL", 470, 2),
			new CurrencyCodeEntry("MUR", 480, 2),
			new CurrencyCodeEntry("MVR", 462, 2),
			new CurrencyCodeEntry("MWK", 454, 2),
			new CurrencyCodeEntry("MXN", 484, 2),
			new CurrencyCodeEntry("MXV", 979, 2),
			new CurrencyCodeEntry("MYR", 458, 2),
			new CurrencyCodeEntry("MZN", 943, 2),
			new CurrencyCodeEntry("NAD", 516, 2),
			new CurrencyCodeEntry("NGN", 566, 2),
			new CurrencyCodeEntry("NIO", 558, 2),
			new CurrencyCodeEntry("NOK", 578, 2),
			new CurrencyCodeEntry("NPR", 524, 2),
			new CurrencyCodeEntry("NZD", 554, 2),
			new CurrencyCodeEntry("OMR", 512, 3),
			new CurrencyCodeEntry("PAB", 590, 2),
			new CurrencyCodeEntry("PEN", 604, 2),
			new CurrencyCodeEntry("PGK", 598, 2),
			new CurrencyCodeEntry("PHP", 608, 2),
			new CurrencyCodeEntry("PKR", 586, 2),
			new CurrencyCodeEntry("PLN", 985, 2),
			new CurrencyCodeEntry("PTE", 620, 2),
			new CurrencyCodeEntry("PYG", 600, 2),
			new CurrencyCodeEntry("QAR", 634, 2),
			new CurrencyCodeEntry("RON", 946, 2),
			new CurrencyCodeEntry("RSD", 941, 2),
			new CurrencyCodeEntry("RUB", 643, 2),
			new CurrencyCodeEntry("RWF", 646, 0),
			new CurrencyCodeEntry("RUR", 810, 2),
			new CurrencyCodeEntry("SAR", 682, 2),
			new CurrencyCodeEntry("SBD", 90, 2),
			new CurrencyCodeEntry("SCR", 690, 2),
			new CurrencyCodeEntry("SDG", 938, 2),
			new CurrencyCodeEntry("SEK", 752, 2),
			new CurrencyCodeEntry("SGD", 702, 2),
			new CurrencyCodeEntry("SHP", 654, 2),
			new CurrencyCodeEntry("SKK", 703, 2),
			new CurrencyCodeEntry("SLL", 694, 2),
			new CurrencyCodeEntry("SOS", 706, 2),
			new CurrencyCodeEntry("SRD", 968, 2),
			new CurrencyCodeEntry("STD", 678, 2),
			new CurrencyCodeEntry("SYP", 760, 2),
			new CurrencyCodeEntry("SZL", 748, 2),
			new CurrencyCodeEntry("THB", 764, 2),
			new CurrencyCodeEntry("TJS", 972, 2),
			new CurrencyCodeEntry("TMM", 795, 2),
			new CurrencyCodeEntry("TND", 788, 3),
			new CurrencyCodeEntry("TOP", 776, 2),
			new CurrencyCodeEntry("TRY", 949, 2),
			new CurrencyCodeEntry("TTD", 780, 2),
			new CurrencyCodeEntry("TWD", 901, 2),
			new CurrencyCodeEntry("TZS", 834, 2),
			new CurrencyCodeEntry("UAH", 980, 2),
			new CurrencyCodeEntry("UGX", 800, 2),
			new CurrencyCodeEntry("USD", 840, 2),
			new CurrencyCodeEntry("USN", 997, 2),
			new CurrencyCodeEntry("USS", 998, 2),
			new CurrencyCodeEntry("UYU", 858, 2),
			new CurrencyCodeEntry("UZS", 860, 2),
			new CurrencyCodeEntry("VEF", 937, 2),
			new CurrencyCodeEntry("VND", 704, 2),
			new CurrencyCodeEntry("VUV", 548, 0),
			new CurrencyCodeEntry("WST", 882, 2),
			new CurrencyCodeEntry("XAF", 950, 0),
			new CurrencyCodeEntry("XCD", 951, 2),
			new CurrencyCodeEntry("XOF", 952, 0),
			new CurrencyCodeEntry("XPF", 953, 2),
			new CurrencyCodeEntry("YER", 886, 2),
			new CurrencyCodeEntry("ZAR", 710, 2),
			new CurrencyCodeEntry("ZMK", 894, 2),
			new CurrencyCodeEntry("ZWD", 716, 2)
		};

		/// <summary>
		/// Returns the zero-based position of the first entry whose name equals name, or -1 when
		/// name is null or absent. The counter i advances once per entry visited, so at the match
		/// it equals that entry's position.
		/// </summary>
		public static int getIndex (string name) {
			int i = 0;
			if (name == null) return -1;
			foreach (CurrencyCodeEntry cce in CurrencyCodeTable) {
			if (name == cce.name) return i;
				i++;
			}
			return -1;
		}

		/// <summary>
		/// Returns the numeric code of the first entry with this name. Null and unknown names both
		/// give 0, and no entry has code 0, so a result of 0 always means not found.
		/// </summary>
		public static int getCode (string name) {
			if (name == null) return 0;
			foreach (CurrencyCodeEntry cce in CurrencyCodeTable) {
			if (name == cce.name) return cce.code;
			}
			// The literal 000 is simply the decimal integer zero in C#, the same value returned
			// for null above.
			return 000;
		}

		/// <summary>
		/// Null and unknown names both yield 2, so an unrecognised currency is treated as having
		/// two decimal places rather than reported as missing. Callers cannot tell those cases
		/// apart from a real two-decimal currency by the result alone.
		/// </summary>
		public static int getExp (string name) {
			if (name == null) return 2;
			foreach (CurrencyCodeEntry cce in CurrencyCodeTable) {
			if (name == cce.name) return cce.exp;
			}
			return 2;
		}

		/// <summary>
		/// Returns 10 raised to the entry's exp, built by repeated multiplication: exp 0 gives 1,
		/// exp 2 gives 100 and exp 3 gives 1000. The fallback of 100 for null or unknown names
		/// matches getExp's default of 2.
		/// </summary>
		public static int getExpFactor (string name) {
			int x;
			if (name == null) return 100;
			foreach (CurrencyCodeEntry cce in CurrencyCodeTable) {
				if (name == cce.name) {
					x = 1;
					for(int i = 0; i < cce.exp; i++) x *=10;
					return x;
				}
			}
			return 100;
		}
		
		/// <summary>
		/// Treats amount as a count of minor units and moves the decimal point left by exp places,
		/// dividing by 10 once per place, then formats with exactly exp decimals. For example,
		/// 12345 with exp 2 becomes 123.45 and prints "123.45"; with exp 0 no division happens and
		/// the F0 format prints "12345". The decimal separator follows the current culture because
		/// no format provider is passed.
		/// </summary>
		public static string DisplayAmount(int amount, int exp) {
			double x;
			x = Convert.ToDouble(amount);
			for (int i = 0; i < exp; i++) x /= 10;
			// Fixed-point formatting to exp decimals rounds away any tiny binary error left by the
			// repeated double division, such as 123.4499999 printing as 123.45.
			return x.ToString("F" + exp);
			
		}
		
		/// <summary>
		/// Reverse lookup from numeric code to name. It returns the first match, for example 978
		/// gives "EUR", or an empty string when no entry has that code.
		/// </summary>
		public static string getName (int code) {
			int i = 0; foreach (CurrencyCodeEntry cce in CurrencyCodeTable) {
			if (code == cce.code) return cce.name;
				i++;
			}
			return "";
		}
	}
}
