/*
 * Keeps the currency and brand configuration as mutable static state that any part of the program
 * can read or change. Up to five currency codes each have an enable flag, and a list of per-brand
 * entries can be searched by numeric id.
 */
using System.Collections.Generic;

namespace TRMSimulator
{
    public static class EFTConfig
    {
        public static string currency1 = "CHF";
        public static string currency2 = "EUR";
        public static string currency3 = "USD";
        public static string currency4 = "";
        public static string currency5 = "";
        public static bool hasDCC = false;
        public static bool bCurr2 = false;
        public static bool bCurr3 = false;
        public static bool bCurr4 = false;
        public static bool bCurr5 = false;
        public static List<ConfigBrand> configBrands = new List<ConfigBrand>();

        public class ConfigBrand
        {
            public int id;
            public string localCurrency;
            public bool hasDCC;
            public bool isDefault = true;
            public List<string> currencies = new List<string>();
        }

        /// <summary>
        /// Searches configBrands in list order and returns the first entry whose id matches. It
        /// returns null when there is no match or the list is empty, so callers must check the
        /// result.
        /// </summary>
        public static ConfigBrand FindBrand(int id)
        {
            foreach (ConfigBrand cb in configBrands)
            {
                if (cb.id == id) return cb;
            }
            return null;
        }
    }
}
