/*
 * Holds the program's shared objects (message handler, drivers, ports, forms) and saves settings
 * to four XML files beside the executable: setup.xml, config.xml, profile.xml and state.xml. It
 * also reads one customer loyalty entry from a fifth file. Initialize loads the files in a fixed
 * order: setup, then config (filling EFTConfig.configBrands), then profile, then state. If no
 * saved active brands exist, LoadState rebuilds them from the config through ConfigBrands. Startup
 * creates the message handler and drivers, picks the VEZ or GalteDex classes by
 * EFTSettings.ProtocolMode and schedules E_START for each one. Cleanup writes state and profile
 * back and drops the driver references, and Restart chains Cleanup into the main form's restart.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Xml;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Globals contains all objects required for the VEZUtility class 
    /// and utilities to handle reguests from the host and the Reader
    ///  
    /// Globals also handles loading and saving of state and parameters of objects as well as provides common utilities
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// The Messagehandler handling messages in a message queue the message handler 
        /// implements a debugprinting facility with 4 levels
        /// 1..4 where 1 = errors 2 = warnings 3 = normal 4 = verbose
        /// </summary>
        static public MessageHandler mh = null;

        /// <summary>
        /// Uses Messagehandler to implement communication (simulation) of with the Reader
        /// </summary>
        static public EFTDriver     eftdrv = null;

        /// <summary>
        /// Port for incoming and outgoing messages of the VEZ protocol
        /// </summary>
        static public VEZPortBase port = null;

        /// <summary>
        /// Uses Messagehandler, implements communication to EFT Driver for VEZ driver (PIN Driver in MeOS)
        /// </summary>
        static public VEZDriver     vezdrv = null;

        /// <summary>
        /// Reference to driver (VEZ or GALTEDEX) for host call
        /// </summary>
        static public MessageTarget  activeDriver = null;

        /// <summary>
        /// Driver for async comm indep of protocol
        /// </summary>
        static public GalteDexPort galtedexPort = null;

        /// <summary>
        /// Driver for galtedex protocol
        /// </summary>
        static public GalteDexDriver galtedexDriver = null;

        /// <summary>
        /// Created by Startup; nothing else in this class uses it.
        /// </summary>
        static public DataBase dataBase = null;

        /// <summary>
        /// Not assigned in this class. PrintOnEFTShow uses its position and size to place the
        /// receipt window, and Restart calls its Restart, so it must be set before either runs.
        /// </summary>
        static public MainForm      mainForm = null;
        static public LogDisplay    logDisplay = null;
        static public StatusDisplay statusDisplay = null;
        /// <summary>
        /// Created on first use by PrintOnEFTShow and reused by every later call.
        /// </summary>
        static public PrintDisplay frmPrintOnEFT = null;
        static public SetupForm     setupForm = null;
        static public ConfigForm    configForm = null;
        static public ProfileForm   profileForm = null;

        /// <summary>
        /// Starts at 3; LoadSetup and SaveSetup neither read nor write it, so it is not saved in
        /// setup.xml.
        /// </summary>
        static public int iLogLevel = 3;
        /// <summary>
        /// This default holds until LoadSetup reads the root log-dir attribute of setup.xml;
        /// SaveSetup writes the current value back to that same attribute.
        /// </summary>
        static public string sLogDir = "c:\\Temp";

        /// <summary>
        /// Display receipt 
        /// </summary>
        /// <param name="s">Receipt data</param>
        static public void PrintOnEFTShow(string s)
        {
            // The first call builds the window and places it just right of the main form, 20
            // pixels below its top edge, so mainForm must already be set.
            if (frmPrintOnEFT == null)
            {
                frmPrintOnEFT = new PrintDisplay();
                frmPrintOnEFT.Show();
                frmPrintOnEFT.SetDesktopLocation(mainForm.Left + mainForm.Width, mainForm.Top + 20);
                frmPrintOnEFT.Display(s);
            }
            else
            {
                // Later calls reuse the window: a minimized window is restored to normal size, the
                // new text replaces the old, and Activate brings the window to the front.
                frmPrintOnEFT.WindowState = FormWindowState.Normal;
                frmPrintOnEFT.Display(s);
                frmPrintOnEFT.Activate();
            }
        }

        /// <summary>
        /// Returns a string of the amount including currency (depending on exp)
        /// </summary>
        /// <param name="curr">Currency (iso-numeric)</param>
        /// <param name="amount">Amount</param>
        /// <returns>String with amount</returns>
        static public string DisplayAmount(string curr, int amount)
        {
            // Two decimals is the fallback when the currency is not found. Only an index above
            // zero picks up the table's exp value; for example, a currency with exp 0 and amount
            // 500 gives "<curr> 500".
            int exp = 2;

            int currIdx = Currency.getIndex(curr);
            if (currIdx > 0)
            {
                exp = Currency.CurrencyCodeTable[currIdx].exp;
            }
            // The currency string is printed unchanged in front of the formatted amount, separated
            // by one space.
            return String.Format("{0} {1}", curr, DisplayAmount(amount, exp));
        }

        /// <summary>
        /// Returns a string of the amount (depending on exp)
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        static public string DisplayAmount(int amount, int exp)
        {
            // Divides by ten exp times in floating point, then formats with exactly exp decimals.
            // For example, amount 12345 with exp 2 goes 12345 → 1234.5 → 123.45 → "123.45". Exp 0
            // gives "12345", and amount -5 with exp 2 gives "-0.05". The decimal separator follows
            // the current culture.
            double fAmount = amount;

            for (int i = 0; i < exp; i++)
            {
                fAmount = fAmount / 10;
            }
            return fAmount.ToString("F" + exp);
        }

        /// <summary>
        /// Rebuilds Cards.activeBrands from EFTConfig.configBrands. Each configured brand first
        /// gets one entry in its local currency, passed with true and the brand's DCC flag. Further
        /// entries, passed with false and false, follow for its other currencies. Default brands
        /// take these from the global currency2..currency5 wherever the matching bCurr flag is set,
        /// with no check for empty strings. Other brands use their own currencies list. LoadState
        /// calls this when no saved brands exist.
        /// </summary>
        static public void ConfigBrands()
        {
            // Clearing first drops any running totals held in the current active brands.
            Cards.activeBrands.Clear(); // remove existing (if any)

            foreach (EFTConfig.ConfigBrand cb in EFTConfig.configBrands)
            {
                Cards.AddActiveBrand(cb.id, Currency.getCode(cb.localCurrency), true, cb.hasDCC);

                if (cb.isDefault)
                {
                    // For example, with bCurr2 and bCurr4 set, a default brand ends up with three
                    // entries: its local currency, currency2 and currency4.
                    if (EFTConfig.bCurr2)
                        Cards.AddActiveBrand(cb.id, Currency.getCode(EFTConfig.currency2), false, false);
                    if (EFTConfig.bCurr3)
                        Cards.AddActiveBrand(cb.id, Currency.getCode(EFTConfig.currency3), false, false);
                    if (EFTConfig.bCurr4)
                        Cards.AddActiveBrand(cb.id, Currency.getCode(EFTConfig.currency4), false, false);
                    if (EFTConfig.bCurr5)
                        Cards.AddActiveBrand(cb.id, Currency.getCode(EFTConfig.currency5), false, false);
                }
                else
                {
                    // Non-default brands keep their currencies as strings, and each one is turned
                    // into a code with Currency.getCode.
                    foreach (string curr in cb.currencies)
                    {
                        Cards.AddActiveBrand(cb.id, Currency.getCode(curr), false, false);
                    }
                }
            }

            // after creation of profiles - create currency rates list for DCC, if one or several brands support DCC
            Currency.LoadDCCRates();
        }

        /// <summary>
        /// Loads general setup from setup.xml
        /// </summary>
        /// <returns>true if successfully read from setup.xml</returns>
        static public bool LoadSetup()
        {
            // Returns false when setup.xml is missing or its root is not named setup; the settings
            // keep their current values in both cases, and Initialize passes this result on.
            string path = Application.StartupPath + "\\setup.xml";
            FileInfo info = new FileInfo(path);

            if (info.Exists)
            {
                XmlDocument doc = new XmlDocument();
                XmlReader reader = XmlReader.Create(path);
                doc.Load(reader);

                XmlElement root = doc.DocumentElement;
                if (root.Name == "setup")
                {
                    try
                    {
                        // A missing log-dir attribute makes the indexer return null, so the .Value
                        // access throws and the catch logs an error while sLogDir keeps its
                        // default.
                        sLogDir = root.Attributes["log-dir"].Value;
                    }
                    catch
                    {
                        DebugPrint.Print(1, "Error: setup file has no log-dir");
                    }
                    // The settings live in a child element that is also named setup, matching what
                    // SaveSetup writes. If it is absent, gen is null and every try block below
                    // throws and is ignored, yet the method still returns true.
                    XmlElement gen = (XmlElement)root.SelectSingleNode("setup");
                    // Inside this block, a missing or non-numeric attribute stops everything after
                    // it. For example, with no baud attribute, ip, ip-port and tid keep their
                    // earlier values. Only language is optional.
                    try
                    {
                        if (gen.HasAttribute("language"))
                        {
                            EFTSettings.trmLanguage = gen.Attributes["language"].Value;
                        }
                        EFTSettings.ConnectionMode = Convert.ToInt32(gen.Attributes["conn-mode"].Value);
                        EFTSettings.SerialPort = gen.Attributes["port"].Value;
                        EFTSettings.SerialBaudrate = Convert.ToInt32(gen.Attributes["baud"].Value);
                        EFTSettings.ConnectionIPString = gen.Attributes["ip"].Value;
                        EFTSettings.ConnectionIPPort = gen.Attributes["ip-port"].Value;
                        EFTSettings.TID = gen.Attributes["tid"].Value;
                    }
                    catch
                    {
                    }
                    // prot-mode and trm-type get their own try blocks, so each still loads when
                    // the block above failed.
                    try
                    {
                        EFTSettings.ProtocolMode = Convert.ToInt32(gen.Attributes["prot-mode"].Value);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The stored integer is cast straight to TerminalTypes, mirroring the int
                        // cast in SaveSetup, with no range check.
                        EFTSettings.TerminalType = (EFTSettings.TerminalTypes)(Convert.ToInt32(gen.Attributes["trm-type"].Value));
                    }
                    catch
                    {
                    }
                }
                else
                {
                    DebugPrint.Print(1, "Error: setup file has no setup Element");
                    reader.Close();
                    return false;
                }
                reader.Close();
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Saves the content of setup to setup.xml
        /// </summary>
        static public void SaveSetup()
        {
            // Writes the same layout LoadSetup reads: log-dir on the root element, all other
            // settings on a child element named setup. doc.Save overwrites setup.xml, and any
            // write error reaches the caller.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("setup");
            XmlElement setupElement;

            XmlAttribute attributeElement = doc.CreateAttribute("log-dir");
            attributeElement.Value = Globals.sLogDir;
            root.Attributes.Append(attributeElement);

            setupElement = doc.CreateElement("setup");

            // The terminal type is stored as its integer value.
            attributeElement = doc.CreateAttribute("trm-type");
            attributeElement.Value = ((int)EFTSettings.TerminalType).ToString();
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("tid");
            attributeElement.Value = EFTSettings.TID;
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("language");
            attributeElement.Value = EFTSettings.trmLanguage;
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("conn-mode");
            attributeElement.Value = EFTSettings.ConnectionMode.ToString();
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("prot-mode");
            attributeElement.Value = EFTSettings.ProtocolMode.ToString();
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("port");
            attributeElement.Value = EFTSettings.SerialPort;
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("baud");
            attributeElement.Value = EFTSettings.SerialBaudrate.ToString();
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("ip");
            attributeElement.Value = EFTSettings.ConnectionIPString;
            setupElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("ip-port");
            attributeElement.Value = EFTSettings.ConnectionIPPort;
            setupElement.Attributes.Append(attributeElement);

            root.AppendChild(setupElement);

            doc.AppendChild(root);

            doc.Save(Application.StartupPath + "\\setup.xml");
        }

        /// <summary>
        /// Load config from config.xml
        /// </summary>
        /// 
        static public void LoadConfig()
        {
            // Brands are appended to EFTConfig.configBrands, which is not cleared here, so the
            // default fallback below only applies while that list is still empty.
            string path = Application.StartupPath + "\\config.xml";
            FileInfo info = new FileInfo(path);

            if (info.Exists)
            {
                XmlDocument doc = new XmlDocument();
                XmlReader reader = XmlReader.Create(path);
                doc.Load(reader);

                XmlElement root = doc.DocumentElement;
                if (root.Name == "config")
                {
                    // Load defaults
                    try
                    {
                        // If the default element or any of curr1..curr5 is missing, the outer
                        // catch skips everything below, all brands included, and the fallback
                        // brands are used.
                        XmlElement def = root["default"];

                        EFTConfig.currency1 = def.Attributes["curr1"].Value;
                        EFTConfig.currency2 = def.Attributes["curr2"].Value;
                        EFTConfig.currency3 = def.Attributes["curr3"].Value;
                        EFTConfig.currency4 = def.Attributes["curr4"].Value;
                        EFTConfig.currency5 = def.Attributes["curr5"].Value;

                        // These flags are set by the attribute merely being present, whatever its
                        // value; SaveConfig writes each one only when its flag is true.
                        if (def.HasAttribute("hasDCC"))
                            EFTConfig.hasDCC = true;
                        else
                            EFTConfig.hasDCC = false;

                        if (def.HasAttribute("bCurr2"))
                            EFTConfig.bCurr2 = true;
                        else
                            EFTConfig.bCurr2 = false;

                        if (def.HasAttribute("bCurr3"))
                            EFTConfig.bCurr3 = true;
                        else
                            EFTConfig.bCurr3 = false;

                        if (def.HasAttribute("bCurr4"))
                            EFTConfig.bCurr4 = true;
                        else
                            EFTConfig.bCurr4 = false;

                        if (def.HasAttribute("bCurr5"))
                            EFTConfig.bCurr5 = true;
                        else
                            EFTConfig.bCurr5 = false;

                        // Load brands
                        XmlElement brs = root["brands"];

                        foreach (XmlNode brand in brs.ChildNodes)
                        {
                            // Only element children named brand are used; whitespace and comment
                            // nodes are passed over.
                            if (brand.NodeType == XmlNodeType.Element && brand.Name == "brand")
                            {
                                try
                                {
                                    // A missing or non-numeric Id or default attribute throws
                                    // before anything is added, so the inner catch skips that
                                    // brand.
                                    int Id = Convert.ToInt32(brand.Attributes["Id"].Value);  // check if defined
                                    int def2 = Convert.ToInt32(brand.Attributes["default"].Value);

                                    // The brand joins the list before its fields are filled. An
                                    // exception in the non-default branch, such as a missing
                                    // hasDCC or localCurrency attribute, therefore leaves it in
                                    // the list with only id and isDefault set.
                                    EFTConfig.ConfigBrand cb = new EFTConfig.ConfigBrand();
                                    EFTConfig.configBrands.Add(cb);

                                    cb.id = Id;
                                    cb.isDefault = def2 > 0 ? true : false;

                                    // Any default value above zero makes a default brand. Its DCC
                                    // flag and local currency come from the default element, and
                                    // currency2..currency5 are added only when their bCurr flag is
                                    // set and the string is not empty. Any c children saved for
                                    // such a brand are ignored.
                                    if (def2 > 0)  // default config
                                    {
                                        cb.hasDCC = EFTConfig.hasDCC;
                                        cb.localCurrency = EFTConfig.currency1;

                                        if (EFTConfig.bCurr2 && EFTConfig.currency2.Length > 0)
                                            cb.currencies.Add(EFTConfig.currency2);
                                        if (EFTConfig.bCurr3 && EFTConfig.currency3.Length > 0)
                                            cb.currencies.Add(EFTConfig.currency3);
                                        if (EFTConfig.bCurr4 && EFTConfig.currency4.Length > 0)
                                            cb.currencies.Add(EFTConfig.currency4);
                                        if (EFTConfig.bCurr5 && EFTConfig.currency5.Length > 0)
                                            cb.currencies.Add(EFTConfig.currency5);
                                    }
                                    else
                                    {
                                        // Non-default brands carry their own DCC flag (any value
                                        // above zero counts as true), their own local currency and
                                        // a list of c child elements; empty c texts are dropped.
                                        cb.isDefault = false;
                                        cb.hasDCC = (Convert.ToInt32(brand.Attributes["hasDCC"].Value) > 0);
                                        cb.localCurrency = brand.Attributes["localCurrency"].Value;

                                        foreach (XmlNode cur in brand.ChildNodes)
                                        {
                                            if (cur.NodeType == XmlNodeType.Element && cur.Name == "c")
                                            {
                                                string sCur = cur.InnerText;
                                                if (sCur.Length > 0)
                                                    cb.currencies.Add(sCur);
                                            }
                                        }
                                    }
                                }
                                catch { } // just continue with next
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                reader.Close();

                // if no brand is configured: default is TCB, MasterCard & VISA
                if (EFTConfig.configBrands.Count == 0)
                {
                    // Reached when the file exists but yields no brands, for example because the
                    // root has another name, the brands element is empty, or every brand failed to
                    // parse.
                    AddConfigBrandDefault(1);
                    AddConfigBrandDefault(2);
                    AddConfigBrandDefault(5);
                }
            }
            else  // no config file found (first time start / update)   default is TCB, MasterCard & VISA --> no currency setup there, but dialog at config
            {
                AddConfigBrandDefault(1);
                AddConfigBrandDefault(2);
                AddConfigBrandDefault(5);
            }

            // after creation of profiles - create currency rates list for DCC, if one or several brands support DCC
            Currency.LoadDCCRates();
        }

        /// <summary>
        /// Adds a default brand with local currency CHF, no DCC and no currencies of its own.
        /// Because it is a default brand, ConfigBrands later gives it currency2..currency5 from the
        /// global config.
        /// </summary>
        static void AddConfigBrandDefault(int id)
        {
            EFTConfig.ConfigBrand cb = new EFTConfig.ConfigBrand();
            cb.id = id;
            cb.localCurrency = "CHF";
            cb.isDefault = true;
            cb.hasDCC = false;
            EFTConfig.configBrands.Add(cb);
        }

        /// <summary>
        /// Save current config to config.xml
        /// </summary>
        static public void SaveConfig()
        {
            // Writes the layout LoadConfig reads: a default element holding curr1..curr5 and the
            // presence-only flags, then one brand element per configured brand. A name attribute
            // from Cards.GetBrandName is written for each brand, but LoadConfig never reads it
            // back.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("config");
            XmlElement setupElement;
            XmlAttribute attributeElement;

            setupElement = doc.CreateElement("default");

            attributeElement = doc.CreateAttribute("curr1");
            attributeElement.Value = EFTConfig.currency1;
            setupElement.Attributes.Append(attributeElement);
            attributeElement = doc.CreateAttribute("curr2");
            attributeElement.Value = EFTConfig.currency2;
            setupElement.Attributes.Append(attributeElement);
            attributeElement = doc.CreateAttribute("curr3");
            attributeElement.Value = EFTConfig.currency3;
            setupElement.Attributes.Append(attributeElement);
            attributeElement = doc.CreateAttribute("curr4");
            attributeElement.Value = EFTConfig.currency4;
            setupElement.Attributes.Append(attributeElement);
            attributeElement = doc.CreateAttribute("curr5");
            attributeElement.Value = EFTConfig.currency5;
            setupElement.Attributes.Append(attributeElement);

            // hasDCC and bCurr2..bCurr5 are written only when true, because LoadConfig treats
            // presence alone as true; a written "0" would read back as set.
            if (EFTConfig.hasDCC)
            {
                attributeElement = doc.CreateAttribute("hasDCC");
                attributeElement.Value = "1";
                setupElement.Attributes.Append(attributeElement);
            }

            if (EFTConfig.bCurr2)
            {
                attributeElement = doc.CreateAttribute("bCurr2");
                attributeElement.Value = "1";
                setupElement.Attributes.Append(attributeElement);
            }
            if (EFTConfig.bCurr3)
            {
                attributeElement = doc.CreateAttribute("bCurr3");
                attributeElement.Value = "1";
                setupElement.Attributes.Append(attributeElement);
            }
            if (EFTConfig.bCurr4)
            {
                attributeElement = doc.CreateAttribute("bCurr4");
                attributeElement.Value = "1";
                setupElement.Attributes.Append(attributeElement);
            }
            if (EFTConfig.bCurr5)
            {
                attributeElement = doc.CreateAttribute("bCurr5");
                attributeElement.Value = "1";
                setupElement.Attributes.Append(attributeElement);
            }

            root.AppendChild(setupElement);

            setupElement = doc.CreateElement("brands");

            foreach (EFTConfig.ConfigBrand cb in EFTConfig.configBrands)
            {
                XmlElement brand;
                XmlAttribute attributeBrand;

                brand = doc.CreateElement("brand");
                attributeBrand = doc.CreateAttribute("Id");
                attributeBrand.Value = cb.id.ToString();
                brand.Attributes.Append(attributeBrand);
                attributeBrand = doc.CreateAttribute("name");
                attributeBrand.Value = Cards.GetBrandName(cb.id);
                brand.Attributes.Append(attributeBrand);
                attributeBrand = doc.CreateAttribute("default");
                attributeBrand.Value = cb.isDefault ? "1" : "0";
                brand.Attributes.Append(attributeBrand);
                attributeBrand = doc.CreateAttribute("hasDCC");
                attributeBrand.Value = cb.hasDCC ? "1" : "0";
                brand.Attributes.Append(attributeBrand);
                attributeBrand = doc.CreateAttribute("localCurrency");
                attributeBrand.Value = cb.localCurrency;
                brand.Attributes.Append(attributeBrand);

                // Default brands get a c child for each non-empty currency2..currency5, whatever
                // its bCurr flag says. LoadConfig ignores these for default brands and rebuilds
                // the list from the flags.
                if (cb.isDefault)
                {
                    if (EFTConfig.currency2 != null && EFTConfig.currency2.Length > 0)
                    {
                        XmlElement ce = doc.CreateElement("c");
                        ce.InnerText = EFTConfig.currency2;
                        brand.AppendChild(ce);
                    }
                    if (EFTConfig.currency3 != null && EFTConfig.currency3.Length > 0)
                    {
                        XmlElement ce = doc.CreateElement("c");
                        ce.InnerText = EFTConfig.currency3;
                        brand.AppendChild(ce);
                    }
                    if (EFTConfig.currency4 != null && EFTConfig.currency4.Length > 0)
                    {
                        XmlElement ce = doc.CreateElement("c");
                        ce.InnerText = EFTConfig.currency4;
                        brand.AppendChild(ce);
                    }
                    if (EFTConfig.currency5 != null && EFTConfig.currency5.Length > 0)
                    {
                        XmlElement ce = doc.CreateElement("c");
                        ce.InnerText = EFTConfig.currency5;
                        brand.AppendChild(ce);
                    }
                }
                else
                {
                    // Non-default brands save their own currencies and skip empty strings, just as
                    // LoadConfig does when reading.
                    foreach (string curr in cb.currencies)
                    {
                        if (curr.Length > 0)
                        {
                            XmlElement ce = doc.CreateElement("c");
                            ce.InnerText = curr;
                            brand.AppendChild(ce);
                        }
                    }
                }

                setupElement.AppendChild(brand);
            }

            root.AppendChild(setupElement);

            doc.AppendChild(root);

            doc.Save(Application.StartupPath + "\\config.xml");
        }

        /// <summary>
        /// Load profile from profile.xml
        /// </summary>
        /// 
        static public void LoadProfile()
        {
            // A missing file, or a root not named profile, leaves every profile value as it is.
            string path = Application.StartupPath + "\\profile.xml";
            FileInfo info = new FileInfo(path);

            if (info.Exists)
            {
                XmlDocument doc = new XmlDocument();
                XmlReader reader = XmlReader.Create(path);
                doc.Load(reader);

                XmlElement root = doc.DocumentElement;
                if (root.Name == "profile")
                {
                    // One try covers everything: the first missing or non-numeric attribute stops
                    // the load, and values read before it stay applied. For example, with no Time
                    // element, the four active flags, CardMode and AuthAnswer are set, while all
                    // min and max times keep their previous values.
                    try
                    {
                        XmlElement auto = root["Auto"];
                        // Only the exact text "1" turns an entry on; any other value turns it off.
                        EFTProfiles.SetActive(EFTProfiles.ProfileEntry.InsertCard, auto.Attributes["Insert"].Value == "1" ? true : false);
                        EFTProfiles.SetActive(EFTProfiles.ProfileEntry.RemoveCard, auto.Attributes["Remove"].Value == "1" ? true : false);
                        EFTProfiles.SetActive(EFTProfiles.ProfileEntry.PressOk, auto.Attributes["PressOk"].Value == "1" ? true : false);
                        EFTProfiles.SetActive(EFTProfiles.ProfileEntry.Auth, auto.Attributes["Auth"].Value == "1" ? true : false);

                        EFTProfiles.useCardMode = Convert.ToInt32(auto.Attributes["CardMode"].Value);
                        EFTProfiles.useAuthAnswer = Convert.ToInt32(auto.Attributes["AuthAnswer"].Value);

                        XmlElement times = root["Time"];

                        // ProfileItems is indexed by the ProfileEntry value cast to int; lowTime
                        // comes from the Min attribute and highTime from the Max attribute.
                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.InsertCard].lowTime = Convert.ToInt32(times.Attributes["InsertMin"].Value);
                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.InsertCard].highTime = Convert.ToInt32(times.Attributes["InsertMax"].Value);

                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.RemoveCard].lowTime = Convert.ToInt32(times.Attributes["RemoveMin"].Value);
                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.RemoveCard].highTime = Convert.ToInt32(times.Attributes["RemoveMax"].Value);

                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.PressOk].lowTime = Convert.ToInt32(times.Attributes["PressOkMin"].Value);
                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.PressOk].highTime = Convert.ToInt32(times.Attributes["PressOkMax"].Value);

                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.Auth].lowTime = Convert.ToInt32(times.Attributes["AuthMin"].Value);
                        EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.Auth].highTime = Convert.ToInt32(times.Attributes["AuthMax"].Value);
                    }
                    catch
                    {
                    }
                }

                reader.Close();
            }
        }

        /// <summary>
        /// Save profile to profile.xml
        /// </summary>
        static public void SaveProfile()
        {
            // Mirrors LoadProfile: an Auto element with the four active flags as "1" or "0" plus
            // CardMode and AuthAnswer, then a Time element with a Min and a Max for each entry.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("profile");
            XmlElement profileElement;
            XmlAttribute attributeElement;

            profileElement = doc.CreateElement("Auto");

            attributeElement = doc.CreateAttribute("Insert");
            attributeElement.Value = EFTProfiles.GetActive(EFTProfiles.ProfileEntry.InsertCard) ? "1" : "0";
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("Remove");
            attributeElement.Value = EFTProfiles.GetActive(EFTProfiles.ProfileEntry.RemoveCard) ? "1" : "0";
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("PressOk");
            attributeElement.Value = EFTProfiles.GetActive(EFTProfiles.ProfileEntry.PressOk) ? "1" : "0";
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("Auth");
            attributeElement.Value = EFTProfiles.GetActive(EFTProfiles.ProfileEntry.Auth) ? "1" : "0";
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("CardMode");
            attributeElement.Value = EFTProfiles.useCardMode.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("AuthAnswer");
            attributeElement.Value = EFTProfiles.useAuthAnswer.ToString();
            profileElement.Attributes.Append(attributeElement);

            root.AppendChild(profileElement);

            profileElement = doc.CreateElement("Time");

            attributeElement = doc.CreateAttribute("InsertMin");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.InsertCard].lowTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("InsertMax");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.InsertCard].highTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("RemoveMin");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.RemoveCard].lowTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("RemoveMax");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.RemoveCard].highTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("PressOkMin");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.PressOk].lowTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("PressOkMax");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.PressOk].highTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("AuthMin");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.Auth].lowTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("AuthMax");
            attributeElement.Value = EFTProfiles.ProfileItems[(int)EFTProfiles.ProfileEntry.Auth].highTime.ToString();
            profileElement.Attributes.Append(attributeElement);

            root.AppendChild(profileElement);

            doc.AppendChild(root);

            // Unlike SaveSetup, SaveConfig and SaveState, a failed write here is ignored without
            // notice.
            try
            {
                doc.Save(Application.StartupPath + "\\profile.xml");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Load all current active profiles from state.xml
        /// Note: activeProfiles are set during a trasaction, load allows to restore transactions across a shutdown
        /// </summary>
        static public void LoadState()
        {
            // Restores the device and reader state, the window positions and modes, and the active
            // brands with their running totals, as written by SaveState. Without a state file, or
            // when the file holds no brand, the active brands are rebuilt through ConfigBrands,
            // which needs LoadConfig to have run first.
            string path = Application.StartupPath + "\\state.xml";
            FileInfo info = new FileInfo(path);

            if (info.Exists)
            {
                XmlDocument doc = new XmlDocument();
                XmlReader reader = XmlReader.Create(path);
                doc.Load(reader);

                XmlElement root = doc.DocumentElement;

                if (root.Name == "state")
                {
                    // One try covers the root attributes: a missing or bad attribute logs an error
                    // and leaves it and all later ones unchanged. The device and reader integers
                    // are cast to their enum types with no range check.
                    try
                    {
                        EFTState.DeviceState = (EFTState.DeviceStateType)Convert.ToInt32(root.Attributes["device-state"].Value);
                        EFTState.ReaderState = (EFTState.ReaderStateType)Convert.ToInt32(root.Attributes["reader-state"].Value);
                        EFTState.MainFormLeft = Convert.ToInt32(root.Attributes["main-left"].Value);
                        EFTState.MainFormTop = Convert.ToInt32(root.Attributes["main-top"].Value);
                        EFTState.LogFormMode = Convert.ToInt32(root.Attributes["log-mode"].Value);
                        EFTState.LogFormLeft = Convert.ToInt32(root.Attributes["log-left"].Value);
                        EFTState.LogFormTop = Convert.ToInt32(root.Attributes["log-top"].Value);
                        EFTState.StatusFormMode = Convert.ToInt32(root.Attributes["status-mode"].Value);
                        EFTState.StatusFormLeft = Convert.ToInt32(root.Attributes["status-left"].Value);
                        EFTState.StatusFormTop = Convert.ToInt32(root.Attributes["status-top"].Value);
                    }
                    catch
                    {
                        DebugPrint.Print(1, "Error: state file has errors");
                    }
                }
                else
                {
                    DebugPrint.Print(1, "Error: state file has no state Element");
                }

                // Brands are read even when the root element is not named state.
                try
                {
                    XmlElement brds = root["brands"];

                    // The list is cleared before parsing. If the brands element is missing, the
                    // foreach then throws, the catch swallows it, and the active list stays empty
                    // without the ConfigBrands fallback. A failure partway through keeps the
                    // brands added so far.
                    Cards.activeBrands.Clear(); // clear list before creating from state.xml

                    foreach (XmlNode brd in brds.ChildNodes)
                    {
                        if (brd.NodeType == XmlNodeType.Element && brd.Name == "brand")
                        {
                            Cards.Brand newBrd = new Cards.Brand();

                            // Here the currency is stored as an integer code, not as a string as
                            // in config.xml. isLocalCurrency and bDCC are only ever set to true
                            // here, when their attributes are present.
                            newBrd.id = Convert.ToInt32(((XmlElement)brd).Attributes["id"].Value);
                            newBrd.currency = Convert.ToInt32(((XmlElement)brd).Attributes["curr"].Value);
                            if (((XmlElement)brd).HasAttribute("localcurr"))
                                newBrd.isLocalCurrency = true;
                            if (((XmlElement)brd).HasAttribute("DCC"))
                                newBrd.bDCC = true;

                            // Every amount and count attribute, the DCC ones included, is
                            // required; a missing one aborts the rest of the brand load.
                            newBrd.totalAmount = Convert.ToInt32(((XmlElement)brd).Attributes["totalAmount"].Value);
                            newBrd.totalCount = Convert.ToInt32(((XmlElement)brd).Attributes["totalCount"].Value);
                            newBrd.debitAmount = Convert.ToInt32(((XmlElement)brd).Attributes["debitAmount"].Value);
                            newBrd.debitCount = Convert.ToInt32(((XmlElement)brd).Attributes["debitCount"].Value);
                            newBrd.creditAmount = Convert.ToInt32(((XmlElement)brd).Attributes["creditAmount"].Value);
                            newBrd.creditCount = Convert.ToInt32(((XmlElement)brd).Attributes["creditCount"].Value);
                            newBrd.voidAmount = Convert.ToInt32(((XmlElement)brd).Attributes["voidAmount"].Value);
                            newBrd.voidCount = Convert.ToInt32(((XmlElement)brd).Attributes["voidCount"].Value);

                            // fields for DCC
                            newBrd.DCCcurrency = Convert.ToInt32(((XmlElement)brd).Attributes["DCCcurr"].Value);
                            newBrd.DCCtotalAmount = Convert.ToInt32(((XmlElement)brd).Attributes["DCCtotalAmount"].Value);
                            newBrd.DCCdebitAmount = Convert.ToInt32(((XmlElement)brd).Attributes["DCCdebitAmount"].Value);
                            newBrd.DCCcreditAmount = Convert.ToInt32(((XmlElement)brd).Attributes["DCCcreditAmount"].Value);
                            newBrd.DCCvoidAmount = Convert.ToInt32(((XmlElement)brd).Attributes["DCCvoidAmount"].Value);

                            Cards.AddActiveBrand(newBrd);
                        }
                    }

                    // if no brand is stored: build the active brands from config
                    if (Cards.activeBrands.Count == 0)
                        ConfigBrands();
                }
                catch
                {
                }

                reader.Close();
            }
            else  // no state file found (first time start): build the active brands from config
            {
                ConfigBrands();
            }
        }

        /// <summary>
        /// Save current state of all active transactions to state.xml
        /// </summary>
        static public void SaveState()
        {
            // Writes the state and window values on the root and one brand element per active
            // brand. All totals and DCC fields are always included, so LoadState finds every
            // attribute it requires. localcurr and DCC appear only when true, because LoadState
            // reads them by presence.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("state");
            XmlAttribute attributeElement;

            attributeElement = doc.CreateAttribute("device-state");
            attributeElement.Value = ((int)EFTState.DeviceState).ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("reader-state");
            attributeElement.Value = ((int)EFTState.ReaderState).ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("main-left");
            attributeElement.Value = EFTState.MainFormLeft.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("main-top");
            attributeElement.Value = EFTState.MainFormTop.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("log-left");
            attributeElement.Value = EFTState.LogFormLeft.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("log-mode");
            attributeElement.Value = EFTState.LogFormMode.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("log-top");
            attributeElement.Value = EFTState.LogFormTop.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("status-mode");
            attributeElement.Value = EFTState.StatusFormMode.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("status-left");
            attributeElement.Value = EFTState.StatusFormLeft.ToString();
            root.Attributes.Append(attributeElement);

            attributeElement = doc.CreateAttribute("status-top");
            attributeElement.Value = EFTState.StatusFormTop.ToString();
            root.Attributes.Append(attributeElement);

            XmlElement brands = doc.CreateElement("brands");

            foreach (Cards.Brand brand in Cards.activeBrands)
            {
                XmlElement brd = doc.CreateElement("brand");

                attributeElement = doc.CreateAttribute("id");
                attributeElement.Value = brand.id.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("curr");
                attributeElement.Value = brand.currency.ToString();
                brd.Attributes.Append(attributeElement);
                if (brand.isLocalCurrency)
                {
                    attributeElement = doc.CreateAttribute("localcurr");
                    attributeElement.Value = "1";
                    brd.Attributes.Append(attributeElement);
                }
                if (brand.bDCC)
                {
                    attributeElement = doc.CreateAttribute("DCC");
                    attributeElement.Value = "1";
                    brd.Attributes.Append(attributeElement);
                }

                attributeElement = doc.CreateAttribute("debitAmount");
                attributeElement.Value = brand.debitAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("debitCount");
                attributeElement.Value = brand.debitCount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("creditAmount");
                attributeElement.Value = brand.creditAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("creditCount");
                attributeElement.Value = brand.creditCount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("voidAmount");
                attributeElement.Value = brand.voidAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("voidCount");
                attributeElement.Value = brand.voidCount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("totalAmount");
                attributeElement.Value = brand.totalAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("totalCount");
                attributeElement.Value = brand.totalCount.ToString();
                brd.Attributes.Append(attributeElement);

                attributeElement = doc.CreateAttribute("DCCcurr");
                attributeElement.Value = brand.DCCcurrency.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("DCCdebitAmount");
                attributeElement.Value = brand.DCCdebitAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("DCCcreditAmount");
                attributeElement.Value = brand.DCCcreditAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("DCCvoidAmount");
                attributeElement.Value = brand.DCCvoidAmount.ToString();
                brd.Attributes.Append(attributeElement);
                attributeElement = doc.CreateAttribute("DCCtotalAmount");
                attributeElement.Value = brand.DCCtotalAmount.ToString();
                brd.Attributes.Append(attributeElement);

                brands.AppendChild(brd);
            }

            root.AppendChild(brands);

            doc.AppendChild(root);

            // Overwrites state.xml; a write error reaches the caller, which is Cleanup at
            // shutdown.
            doc.Save(Application.StartupPath + "\\state.xml");
        }

        /// <summary>
        /// Gets Paymit Loyality ID of a customer
        /// </summary>
        /// <param name="customer">Customer number</param>
        /// <returns>Loyality ID if available</returns>
        static public string GetPaymitLoyality(int customer)
        {
            // Looks up the text of the element customer<n> under loyalty; for example, customer 7
            // reads loyalty/customer7. Returns an empty string when the file is missing, null when
            // the root has the wrong name or the loyalty or customer element is absent, and the
            // element's text otherwise.
            string path = Application.StartupPath + "\\paymit.xml";
            FileInfo info = new FileInfo(path);
            string res = "";

            if (info.Exists)
            {
                XmlDocument doc = new XmlDocument();
                XmlReader reader = XmlReader.Create(path);
                doc.Load(reader);

                XmlElement root = doc.DocumentElement;
                if (root.Name == "paymit")
                {
                    XmlElement loyal = (XmlElement)root.SelectSingleNode("loyalty");
                    try
                    {
                        // A missing loyalty or customer element gives null here, so the property
                        // access throws and the catch turns that into a null result.
                        XmlElement cust = (XmlElement)loyal.SelectSingleNode("customer" + customer.ToString());
                        res = cust.InnerText;
                    }
                    catch
                    {
                        return null;
                    }
                }
                else
                {
                    DebugPrint.Print(1, "Error: paymit file has no paymit Element");
                    reader.Close();
                    return null;
                }
                reader.Close();
            }
            else
                return "";

            return res;
        }

        /// <summary>
        /// Build all global objects
        /// </summary>
        /// <returns>True if successful</returns>
        static public bool Initialize()
        {
            // LoadConfig must run before LoadState, because LoadState may call ConfigBrands, which
            // builds active brands from EFTConfig.configBrands. The result comes from LoadSetup
            // alone; the other loaders fall back to defaults or existing values and report
            // nothing.
            Cards.LoadCards();
            
            bool bRes = LoadSetup();
            LoadConfig();
            LoadProfile();
            LoadState();

            return bRes;
        }

        /// <summary>
        /// Startup the program with all it's objects
        ///  - initializes drivers 
        ///  - starts the port of the selected protocol
        /// </summary>
        static public void Startup()
        {
            // The message handler is created first because every SetTimer call below goes through
            // it.
            mh = new MessageHandler();

            dataBase = new DataBase();

            eftdrv = new EFTDriver();
            // The SetTimer values rise from 1000 for the EFT driver to 1200 for the protocol
            // driver and 1400 for its port, and each timer sends E_START to its target.
            mh.SetTimer(1000, MessageType.E_START, eftdrv);

            // ProtocolMode 0 selects VEZPortBase and VEZDriver, and 1 or 2 selects the GalteDex
            // port and driver. Any other value creates no protocol driver and leaves activeDriver
            // as it was. The VEZ path ignores ConnectionMode.
            if (EFTSettings.ProtocolMode == 0)  // VEZ
            {
                port = new VEZPortBase();
                vezdrv = new VEZDriver();
                activeDriver = vezdrv;
                mh.SetTimer(1200, MessageType.E_START, vezdrv);
                mh.SetTimer(1400, MessageType.E_START, port);
            }
            else if (EFTSettings.ProtocolMode == 1 || EFTSettings.ProtocolMode == 2)
            {
                // ConnectionMode 0 selects the HDLC port class; any other value selects the TCP
                // one.
                if (EFTSettings.ConnectionMode == 0)
                    galtedexPort = new GalteDexPortHDLC();
                else
                    galtedexPort = new GalteDexPortTCP();

                galtedexDriver = new GalteDexDriver();
                activeDriver = galtedexDriver;

                mh.SetTimer(1200, MessageType.E_START, galtedexDriver);
                mh.SetTimer(1400, MessageType.E_START, galtedexPort);
            }

            DebugPrint.Print(0, "*************************************");
            DebugPrint.Print(0, "* Start TRM Simulator Version {0} *", Application.ProductVersion);
            DebugPrint.Print(0, "*************************************");
            EFTSettings.Log();
        }

        /// <summary>
        /// Shuts down all objects of the program
        /// </summary>
        static public void Cleanup()
        {
            // State and profile are saved first, while the active brands and profile values are
            // still in place; setup and config are not written here. An exception from SaveState
            // stops the rest of the cleanup.
            SaveState();
            SaveProfile();

            // Only the ports get Cleanup; the drivers are just dereferenced. mh, dataBase and
            // activeDriver keep their references.
            if (port != null)
            {
                port.Cleanup();
            }
            if (galtedexPort != null)
            {
                galtedexPort.Cleanup();
            }
            port = null;
            vezdrv = null;

            galtedexPort = null;
            galtedexDriver = null;

            eftdrv = null;
            DebugPrint.FlushLogs();
        }

        /// <summary>
        /// Saves and tears down through Cleanup, then asks the main form to restart, which requires
        /// mainForm to be set.
        /// </summary>
        static public void Restart()
        {
            Cleanup();
            mainForm.Restart();
        }
    }
}
