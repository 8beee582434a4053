/*
 * Keeps the simulator's card catalog and per-brand transaction totals in static lists. LoadCards
 * reads Cards.xml from the startup folder into brands, cards and cardRanges, which the lookup
 * methods then search in list order. Callers register booking entries in activeBrands through
 * AddActiveBrand; BookTransactionInBrand then adds each finished transaction to the entry matching
 * its brand and currency, and ClearTransactionsInBrands zeroes those totals. A card is identified
 * by one combined id, its brand id times 100 plus its id within the brand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml;


namespace TRMSimulator
{
    public static class Cards
    {
        /// <summary>
        /// A brand read from Cards.xml; instances in activeBrands also carry one currency and the
        /// totals booked in it. Brand is a class, so changes made through a reference taken from
        /// activeBrands update the listed entry itself.
        /// </summary>
        public class Brand
        {
            public int id;
            public string brandname;
            /// <summary>
            /// Numeric currency code, compared with the result of Currency.getCode when a
            /// transaction is booked.
            /// </summary>
            public int currency;
            public bool isLocalCurrency;
            
            /// <summary>
            /// The total is a signed net (debits add, credits subtract, reversals undo the original
            /// direction), while the per-type amounts below only grow.
            /// </summary>
            public int totalAmount;
            public int totalCount;
            public int debitAmount;
            public int debitCount;
            public int creditAmount;
            public int creditCount;
            public int voidAmount;
            public int voidCount;
            public int reservationAmount;
            public int reservationCount;
            
            // DCC Stuff
            public bool bDCC;
            /// <summary>
            /// For an entry created by BookTransactionInBrand, the currency of the brand's
            /// local-currency entry it was copied from.
            /// </summary>
            public int DCCcurrency;
            /// <summary>
            /// The DCC amounts accumulate EFTState.AuthAmount, not the amount added to the plain
            /// totals.
            /// </summary>
            public int DCCtotalAmount;
            public int DCCdebitAmount;
            public int DCCcreditAmount;
            public int DCCvoidAmount;
            public int DCCreservationAmount;
        }
        /// <summary>
        /// Catalog of brands in file order; activeBrands holds the booking entries, which may
        /// repeat a brand id once per currency.
        /// </summary>
        public static List<Brand> brands = new List<Brand>();
        public static List<Brand> activeBrands = new List<Brand>();
        public static List<Card> cards = new List<Card>();
        /// <summary>
        /// Prefix ranges searched by GetCardIdFromCardNumber; the first match in list order wins,
        /// so overlapping ranges resolve by load order.
        /// </summary>
        public static List<CardRange> cardRanges= new List<CardRange>();
        /// <summary>
        /// Card is a struct, so the lookup methods return copies and changing one does not change
        /// the entry in cards.
        /// </summary>
        public struct Card
        {
            public override string ToString()
            {
                return card;
            }
            /// <summary>
            /// Assumes id stays between 0 and 99; for example brand 3 and id 7 give 307, which
            /// getBrandId turns back into 3 and getId into 7.
            /// </summary>
            public static int getCardId(int brandid, int id)
            {
                return brandid * 100 + id;
            }
            public static int getBrandId(int cardid)
            {
                return cardid / 100;
            }
            public static int getId(int cardid)
            {
                return cardid % 100;

            }
            /// <summary>
            /// Derived on every read, so it always agrees with brandid and id.
            /// </summary>
            public int cardid
            {
                get
                {
                    return getCardId(brandid, id);
                }
            }


            public int brandid;   // e.g. VISA
            public int id;  // e.g. Visa card VISA DEBIT, VISA CREDIT 
            
            public string card;
            public string name;
            public string aid;

            //card number and expiration date of the card (as per the card data file)
            public string cardNumber;
            public string cardExp;
            public string ecrPAN;
            // Cards for injection tests for P400/P200
            public int staticKeyPanIndex; // Which entry in the pan list to use in the P400 / P200 static key injection file
            public string acqId;
            public string subBrand;
        }
        public struct BalancedCard
        {
            public Brand brand;
        }
        /// <summary>
        /// Inclusive bounds on the first six digits of a card number, mapped to a combined card id.
        /// </summary>
        public struct CardRange
        {
            public int cardid;
            public int min;
            public int max;
        }
        /// <summary>
        /// Appends to the lists and never clears them, so a second call adds duplicate brands,
        /// cards and ranges.
        /// </summary>
        public static void LoadCards()
        {
            string filename = Application.StartupPath + "\\Cards.xml";

            FileInfo fi = new FileInfo(filename);
            if (fi.Exists)
            {
                //create an XmlDocument
                XmlDocument xmlDoc = new System.Xml.XmlDocument();
                XmlReader reader = XmlReader.Create(filename);
                xmlDoc.Load(reader);

                // get the document element
                XmlElement xmlRoot = xmlDoc.DocumentElement;


                //get all childnodes of the document element
                try
                {
                    // A root element with another name loads nothing and prints no message.
                    if (xmlRoot.Name == "cards")
                    {
                        foreach (XmlNode childNode in xmlRoot.ChildNodes)
                        {
                            if (childNode.NodeType == XmlNodeType.Element)
                            {
                                if (childNode.Name == "brand")
                                {
                                    // Attributes returns null for a missing attribute, so reading
                                    // Value throws and the outer catch ends the whole load.
                                    int id = Convert.ToInt32(((XmlElement)childNode).Attributes["id"].Value);
                                    string brandname = ((XmlElement)childNode).Attributes["brandname"].Value;
                                    // The brand is registered before its children are read, so it
                                    // stays in brands even if one of its aid elements fails.
                                    AddBrand(id, brandname);
                                    // get the static key PAN index. The index will tell which card is
                                    // used from the pan list in the static key injection file. This 
                                    // attribute is only supported by P400/P200 terminals.
                                    int staticKeyPanIndex;
                                    // Each optional attribute is read inside its own try so that a
                                    // missing one falls back to a default instead of stopping the
                                    // load.
                                    try
                                    {
                                        staticKeyPanIndex = Convert.ToInt32(((XmlElement)childNode).Attributes["static-key-pan-index"].Value);
                                    }
                                    catch
                                    {
                                        staticKeyPanIndex = 0;
                                    }
                                    string acqId;
                                    try
                                    {
                                        acqId = ((XmlElement)childNode).Attributes["acq-id"].Value;
                                    }
                                    catch
                                    {
                                        acqId = "";
                                    }
                                    string subBrand;
                                    try
                                    {
                                        subBrand = ((XmlElement)childNode).Attributes["sub-brand"].Value;
                                    }
                                    catch
                                    {
                                        subBrand = "";
                                    }
                                    // Holds the id of the most recent aid element in this brand,
                                    // so a range element belongs to the aid before it; a range
                                    // before any aid maps to card id 0 of the brand.
                                    int cardid = 0;
                                    foreach( XmlNode cardNode in childNode.ChildNodes) {
                                        if (cardNode.NodeType == XmlNodeType.Element)
                                        {
                                            if( cardNode.Name=="range") {
                                                try
                                                {
                                                    CardRange cr;
                                                    // For example brand 4 after an aid with id 2 gives
                                                    // 402, the same value Card.getCardId computes.
                                                    cr.cardid = id * 100 + cardid;
                                                    cr.min = Convert.ToInt32(((XmlElement)cardNode).Attributes["min"].Value);
                                                    cr.max = Convert.ToInt32(((XmlElement)cardNode).Attributes["max"].Value);
                                                    cardRanges.Add(cr);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            if (cardNode.Name == "aid")
                                            {
                                                string aid = ((XmlElement)cardNode).InnerText;
                                                // The id and card attributes are required; without
                                                // them the outer catch stops the load.
                                                cardid = Convert.ToInt32(((XmlElement)cardNode).Attributes["id"].Value);
                                                string card = ((XmlElement)cardNode).Attributes["card"].Value;
                                                string name;
                                                try
                                                {
                                                    name = ((XmlElement)cardNode).Attributes["name"].Value;
                                                }
                                                catch
                                                {
                                                    // Without a name the card is shown under its brand
                                                    // name.
                                                    name = brandname;
                                                }
                                                string cardNumber;
                                                try
                                                {
                                                    cardNumber = ((XmlElement)cardNode).Attributes["card-number"].Value;
                                                }
                                                catch
                                                {
                                                    // Missing card data falls back to fixed default
                                                    // values.
                                                    cardNumber = "1234";
                                                }
                                                string cardExp;
                                                try
                                                {
                                                    cardExp = ((XmlElement)cardNode).Attributes["card-expiration"].Value;
                                                }
                                                catch
                                                {
                                                    cardExp = "1212";
                                                }
                                                string ecrPAN;
                                                try
                                                {
                                                    ecrPAN = ((XmlElement)cardNode).Attributes["encrypted-pan"].Value;
                                                }
                                                catch
                                                {
                                                    ecrPAN = "ABCD";
                                                }
                                                AddCardType(id, cardid, card, name, aid, cardNumber, cardExp, ecrPAN, staticKeyPanIndex, acqId, subBrand);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                catch
                {
                    // Reports the failure only; brands and cards added before the failing element
                    // stay in the lists.
                    DebugPrint.Print(1, "Error:error in \"{0}\"", filename);
                }
                reader.Close();
            }
            else
            {
                DebugPrint.Print(1, "Error: setup file \"{0}\" does not exist", filename);
            }
        }

        public static void AddBrand(int id, string brandname)
        {
            Brand br = new Brand();
            br.id = id;
            br.brandname = brandname;
            brands.Add(br);
        }

        /// <summary>
        /// Creates a new entry that copies only the id and name from the catalog; an id not in
        /// brands adds nothing, and calling twice adds two entries.
        /// </summary>
        public static void AddActiveBrand(int id, int currency, bool isLocalC, bool bDCC)
        {
            foreach (Brand br in brands)
            {
                if (br.id == id)
                {
                    Brand br2 = new Brand();
                    br2.id = br.id;
                    br2.brandname = br.brandname;
                    br2.currency = currency;
                    br2.isLocalCurrency = isLocalC;
                    br2.bDCC = bDCC;
                    activeBrands.Add(br2);
                    break;
                }
            }
        }
        /// <summary>
        /// Adds the caller's own instance rather than a copy, after overwriting its brandname with
        /// the catalog name, so the caller's object becomes the booked entry.
        /// </summary>
        public static void AddActiveBrand(Brand brand)
        {
            foreach (Brand br in brands)
            {
                if (br.id == brand.id)
                {
                    Brand br2 = brand;
                    br2.brandname = br.brandname;
                    activeBrands.Add(br2);
                    break;
                }
            }
        }
        /// <summary>
        /// Returns an empty string for an unknown id.
        /// </summary>
        public static string GetBrandName(int id)
        {
            foreach (Brand br in brands)
            {
                if (br.id == id)
                {
                    return br.brandname;
                }
            }
            return "";
        }
        // Handling of DCC amounts
        public static void BookTransactionInBrand()
        {
            // Books the current transaction from EFTState and EFTmsgValues into one activeBrands
            // entry. With DCC the booked amount is dccAmount in the card currency and AuthAmount
            // feeds the DCC fields; otherwise CommitAmount in the transaction currency is booked
            // and AuthAmount stays 0.
            int brandid;
            int amount;
            int currencyCode;
            int AuthAmount = 0;
            bool isDCC;
            Brand activeBrand;

            brandid = EFTState.loadedCard.brandid;
            isDCC = EFTmsgValues.dccSelected > 0;
            if (isDCC)
            {
                amount = EFTmsgValues.dccAmount;
                currencyCode = Currency.getCode(EFTState.cardCurrency);
                AuthAmount = EFTState.AuthAmount;
            }
            else
            {
                amount = EFTState.CommitAmount;
                currencyCode = Currency.getCode(EFTmsgValues.amountCurrency);
            }
            activeBrand = null;
            // A non-DCC booking matches an entry with the same currency that is local or has no
            // DCC; a DCC booking matches one with the same currency that is foreign with DCC, so
            // one brand can hold both kinds of entry.
            for (int iy = 0; iy < activeBrands.Count; iy++)
            {
                Brand brand = activeBrands[iy];
                if (brand.id == brandid)
                {
                    if (!isDCC)
                    {
                        // For example, with a local entry in currency 756 and a non-local DCC
                        // entry in 978, a non-DCC booking in 978 matches neither, while a DCC
                        // booking in 978 takes the second.
                        if (brand.currency == currencyCode && (brand.isLocalCurrency || !brand.bDCC))
                        {
                            activeBrand = brand;
                            break;
                        }
                    }
                    else if (brand.currency == currencyCode && (!brand.isLocalCurrency && brand.bDCC))
                    {
                        activeBrand = brand;
                        break;
                    }
                }
            }

            // A non-DCC transaction without a matching entry is not booked at all.
            if (activeBrand == null)
            {
                if (isDCC)
                {
                    // For DCC transactions without an entry in the active DCC brands
                    // create a new active brand entry for the DCC brand
                    Brand brand = null;
                    int i;
                    // The new DCC entry is derived from the brand's local-currency entry; if the
                    // brand has none, the DCC transaction is dropped.
                    for (i = 0; i < activeBrands.Count; i++)
                    {
                        Brand activeB = activeBrands[i];
                        if (activeB.id == brandid && activeB.isLocalCurrency)
                        {
                            brand = activeB;
                            break;
                        }
                    }
                    if (brand == null)
                    {
                        return;
                    }
                    Brand br2 = new Brand();
                    br2.id = brand.id;
                    br2.brandname = brand.brandname;
                    br2.bDCC = true;
                    br2.currency = currencyCode;
                    br2.DCCcurrency = brand.currency;
                    // Placing the entry right after its local entry keeps a brand's entries next
                    // to each other in activeBrands; it is created before the switch, so it
                    // remains even when the transaction type is not booked.
                    activeBrands.Insert(i + 1, br2);
                    activeBrand = br2;
                }
                else
                {
                    // No additional entry needed for Non DCC amounts
                    return;
                }
            }
            // Types other than the four cases below leave all totals unchanged.
            switch (EFTmsgValues.transactionType)
            {
                case EFT_XACT_TYPE.EFT_X_DEBIT:
                case EFT_XACT_TYPE.EFT_X_CASH_ADVANCE:
                    activeBrand.totalAmount += amount;
                    activeBrand.totalCount++;
                    activeBrand.debitAmount += amount;
                    activeBrand.debitCount++;
                    if (isDCC)
                    {
                        activeBrand.DCCtotalAmount += AuthAmount;
                        activeBrand.DCCdebitAmount += AuthAmount;
                    }
                    break;
                case EFT_XACT_TYPE.EFT_X_CREDIT:
                    // Example: a debit of 1000 followed by a credit of 300 leaves totalAmount 700,
                    // totalCount 2, debitAmount 1000 and creditAmount 300.
                    activeBrand.totalAmount -= amount;
                    activeBrand.totalCount++;
                    activeBrand.creditAmount += amount;
                    activeBrand.creditCount++;
                    if (isDCC)
                    {
                        activeBrand.DCCtotalAmount -= AuthAmount;
                        activeBrand.DCCcreditAmount += AuthAmount;
                    }
                    break;
                case EFT_XACT_TYPE.EFT_X_REVERSAL:
                    // A reversal undoes the direction of the original transaction, so reversing
                    // that credit of 300 adds 300 back; the DCC total follows the same sign, and
                    // for non-DCC bookings AuthAmount is 0 so it stays unchanged.
                    if (EFTState.FunctionCodeOrig == EFT_XACT_TYPE.EFT_X_CREDIT )
                    {
                        activeBrand.totalAmount += amount;

                        // Handling of DCC amounts
                        activeBrand.DCCtotalAmount += AuthAmount;
                    }
                    else
                    {
                        activeBrand.totalAmount -= amount;

                        // Handling of DCC amounts
                        activeBrand.DCCtotalAmount -= AuthAmount;
                    }
                    activeBrand.totalCount++;
                    activeBrand.voidAmount += amount;
                    activeBrand.voidCount++;
                    if (isDCC)
                    {
                        activeBrand.DCCvoidAmount += AuthAmount;
                    }
                    break;
            }
        }
        /// <summary>
        /// Zeroes totals but keeps every entry, including DCC entries inserted by
        /// BookTransactionInBrand.
        /// </summary>
        public static void ClearTransactionsInBrands()
        {
            foreach (Brand br in activeBrands)
            {
                br.totalAmount = 0;
                br.totalCount = 0;
                br.debitAmount = 0;
                br.debitCount = 0;
                br.creditAmount = 0;
                br.creditCount = 0;
                br.voidAmount = 0;
                br.voidCount = 0;
                br.reservationAmount = 0;
                br.reservationCount = 0;
                
                br.DCCtotalAmount = 0;
                br.DCCdebitAmount = 0;
                br.DCCcreditAmount = 0;
                br.DCCvoidAmount = 0;
                br.DCCreservationAmount = 0;
            }
        }
        /// <summary>
        /// Returns 0 when the number has fewer than six characters, its prefix is not numeric, or
        /// no range contains it.
        /// </summary>
        public static int GetCardIdFromCardNumber(string cardNumber)
        {
            int prefix;
            try
            {
                // For example "412345..." gives the prefix 412345, which a range from 400000 to
                // 499999 would map to its card id.
                prefix = Convert.ToInt32(cardNumber.Substring(0, 6));
            }
            catch
            {
                // error -> invalid prefix
                return 0;
            }
            foreach (CardRange cr in cardRanges)
            {
                if ((prefix >= cr.min) && (prefix <= cr.max))
                {
                    // found cardid
                    return cr.cardid;
                }
            }
            return 0;
        }
        /// <summary>
        /// The result array grows by one slot for each further match, keeping the cards in list
        /// order.
        /// </summary>
        public static Card[] GetCards(int brandid)
        {
            Card[] ret= new Card[1];
            int nRet = 0; ;
            foreach( Card c in cards)
            {
                if (c.brandid == brandid)
                {
                    if (nRet >= ret.Length)
                    {
                        Array.Resize(ref ret, nRet + 1);
                    }
                    ret[nRet++] = c;
                }
            }
            return ret;
        }
        /// <summary>
        /// An unknown id falls back to the first loaded card; with an empty cards list the indexing
        /// throws.
        /// </summary>
        public static Card GetCard(int cardid)
        {
            foreach (Card c in cards)
            {
                if (c.cardid == cardid)
                {
                    return c;
                }
            }
            // Fehler
            return cards[0];
        }
        /// <summary>
        /// Appends without checking for an existing card with the same brand id and id, so lookups
        /// return the first one added.
        /// </summary>
        public static void AddCardType(int brandid,int id,string card,string name,string aid,string cardNumber,string cardExp,string ecrPAN,int staticKeyPanIndex, string acqId, string subBrand)
        {
            Card c;
            c.brandid = brandid;
            c.id = id;
            c.card = card;
            c.name = name;
            c.aid = aid;
            c.cardNumber = cardNumber;
            c.cardExp = cardExp;
            c.ecrPAN = ecrPAN;
            c.staticKeyPanIndex = staticKeyPanIndex;
            c.acqId = acqId;
            c.subBrand = subBrand;
            cards.Add(c);
        }
        /// <summary>
        /// Same fallback as GetCard: the first loaded card when nothing matches, and an exception
        /// when cards is empty.
        /// </summary>
        public static Card GetCardType(int brandid, int id)
        {
            foreach (Card c in cards)
            {
                if (c.brandid == brandid && c.id == id)
                {
                    return c;
                }
            }
            // Fehler
            return cards[0];
        }
    }
}
