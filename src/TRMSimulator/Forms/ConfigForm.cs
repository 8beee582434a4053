/*
 * Edits the default currencies and DCC flag and, for each brand of Cards.brands, either the
 * defaults or the brand's own local currency, DCC flag and currency list, then writes them into
 * EFTConfig. The constructor copies each brand's EFTConfig entry into work, keyed by brand id, so
 * every edit stays on a copy until OK. ShowBrand and KeepBrand move values between the one set of
 * brand controls and the copy of the brand shown, and KeepBrand always runs before another brand
 * is shown. OnOk writes the defaults, rebuilds EFTConfig.configBrands, saves config.xml, rebuilds
 * the active brands and refreshes the main form. Cancel leaves EFTConfig untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Config dialog: default currencies and DCC, and per brand of Cards.xml the default or its own
    /// local currency, DCC and currencies (EFTConfig). OK saves config.xml and builds the active brands.
    /// </summary>
    public class ConfigForm : Form
    {
        /// <summary>
        /// Each currency name of Currency.CurrencyCodeTable once, in table order; every currency
        /// combo and the brand currency list are filled from it.
        /// </summary>
        List<string> currencyNames = new List<string>();
        /// <summary>
        /// Working copy per brand id of Cards.brands, edited by KeepBrand and written to EFTConfig
        /// only in OnOk.
        /// </summary>
        Dictionary<int, EFTConfig.ConfigBrand> work = new Dictionary<int, EFTConfig.ConfigBrand>();

        /// <summary>
        /// Index 0 is the local currency and 1 to 4 are currencies 2 to 5; cbUseCurrency[0] stays
        /// null because the local currency has a label instead of a check box.
        /// </summary>
        ComboBox[] cbCurrency = new ComboBox[5];
        CheckBox[] cbUseCurrency = new CheckBox[5];
        CheckBox cbDCC;

        CheckedListBox clbBrands;
        RadioButton rbDefault;
        RadioButton rbOwn;
        ComboBox cbBrandCurrency;
        CheckBox cbBrandDCC;
        CheckedListBox clbBrandCurrencies;
        /// <summary>
        /// Brand id, not list index, whose values the brand controls show; -1 means none, and then
        /// KeepBrand keeps nothing and EnableOwn disables the own fields.
        /// </summary>
        int shownBrand = -1;

        public ConfigForm()
        {
            Text = "Config";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(620, 420);

            // Names repeated in the table are taken once.
            foreach (Currency.CurrencyCodeEntry ce in Currency.CurrencyCodeTable)
            {
                if (!currencyNames.Contains(ce.name))
                    currencyNames.Add(ce.name);
            }

            // default currencies
            GroupBox gbDefault = new GroupBox();
            gbDefault.Text = "Default";
            gbDefault.Location = new Point(10, 10);
            gbDefault.Size = new Size(220, 210);
            Controls.Add(gbDefault);

            string[] curr = { EFTConfig.currency1, EFTConfig.currency2, EFTConfig.currency3, EFTConfig.currency4, EFTConfig.currency5 };
            // The local currency is always in use; its true only lines the array up with the
            // currency indices, and OnOk never reads cbUseCurrency[0].
            bool[] use = { true, EFTConfig.bCurr2, EFTConfig.bCurr3, EFTConfig.bCurr4, EFTConfig.bCurr5 };
            for (int i = 0; i < 5; i++)
            {
                int y = 24 + i * 30;
                if (i == 0)
                {
                    Label lb = new Label();
                    lb.Text = "Local currency";
                    lb.Location = new Point(10, y + 3);
                    lb.Size = new Size(105, 20);
                    gbDefault.Controls.Add(lb);
                }
                else
                {
                    cbUseCurrency[i] = new CheckBox();
                    cbUseCurrency[i].Text = "Currency " + (i + 1);
                    cbUseCurrency[i].Checked = use[i];
                    cbUseCurrency[i].Location = new Point(10, y);
                    cbUseCurrency[i].Width = 105;
                    gbDefault.Controls.Add(cbUseCurrency[i]);
                }
                // Only currencies 2 to 5 get an empty entry, so they can be left unset; the local
                // currency combo offers none.
                cbCurrency[i] = NewCurrencyCombo(curr[i], i > 0);
                cbCurrency[i].Location = new Point(120, y);
                gbDefault.Controls.Add(cbCurrency[i]);
            }

            cbDCC = new CheckBox();
            cbDCC.Text = "DCC";
            cbDCC.Checked = EFTConfig.hasDCC;
            cbDCC.Location = new Point(10, 174);
            gbDefault.Controls.Add(cbDCC);

            // brands of Cards.xml
            GroupBox gbBrands = new GroupBox();
            gbBrands.Text = "Brands";
            gbBrands.Location = new Point(240, 10);
            gbBrands.Size = new Size(370, 360);
            Controls.Add(gbBrands);

            clbBrands = new CheckedListBox();
            clbBrands.CheckOnClick = true;
            clbBrands.Location = new Point(10, 22);
            clbBrands.Size = new Size(170, 325);
            gbBrands.Controls.Add(clbBrands);

            foreach (Cards.Brand br in Cards.brands)
            {
                // FindBrand gives null for a brand config.xml does not hold; its copy then starts
                // with the default local currency and its list entry unchecked.
                EFTConfig.ConfigBrand cb = EFTConfig.FindBrand(br.id);
                EFTConfig.ConfigBrand copy = new EFTConfig.ConfigBrand();
                copy.id = br.id;
                if (cb != null)
                {
                    copy.localCurrency = cb.localCurrency;
                    copy.hasDCC = cb.hasDCC;
                    copy.isDefault = cb.isDefault;
                    // AddRange copies the names into the copy's list, so edits change nothing in
                    // EFTConfig before OK.
                    copy.currencies.AddRange(cb.currencies);
                }
                else
                {
                    copy.localCurrency = EFTConfig.currency1;
                }
                work[br.id] = copy;
                clbBrands.Items.Add(br.id + " " + br.brandname, cb != null);
            }
            // Changing the selection runs ShowBrand, which first stores the fields of the brand
            // shown until then.
            clbBrands.SelectedIndexChanged += delegate { ShowBrand(); };

            rbDefault = new RadioButton();
            rbDefault.Text = "default";
            rbDefault.Location = new Point(190, 20);
            rbDefault.Width = 80;
            gbBrands.Controls.Add(rbDefault);

            rbOwn = new RadioButton();
            rbOwn.Text = "own";
            rbOwn.Location = new Point(275, 20);
            rbOwn.Width = 80;
            // Only rbOwn is hooked: checking rbDefault unchecks rbOwn, which raises CheckedChanged
            // as well.
            rbOwn.CheckedChanged += delegate { EnableOwn(); };
            gbBrands.Controls.Add(rbOwn);

            // Starts on the default local currency; ShowBrand replaces the selection for each
            // brand shown.
            cbBrandCurrency = NewCurrencyCombo(EFTConfig.currency1, false);
            cbBrandCurrency.Location = new Point(190, 50);
            cbBrandCurrency.Width = 80;
            gbBrands.Controls.Add(cbBrandCurrency);

            cbBrandDCC = new CheckBox();
            cbBrandDCC.Text = "DCC";
            cbBrandDCC.Location = new Point(280, 50);
            cbBrandDCC.Width = 80;
            gbBrands.Controls.Add(cbBrandDCC);

            clbBrandCurrencies = new CheckedListBox();
            clbBrandCurrencies.CheckOnClick = true;
            clbBrandCurrencies.Location = new Point(190, 82);
            clbBrandCurrencies.Size = new Size(170, 265);
            clbBrandCurrencies.Items.AddRange(currencyNames.ToArray());
            gbBrands.Controls.Add(clbBrandCurrencies);

            Button btOk = new Button();
            btOk.Text = "OK";
            btOk.Location = new Point(440, 385);
            btOk.Click += OnOk;
            Controls.Add(btOk);

            Button btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(530, 385);
            Controls.Add(btCancel);

            AcceptButton = btOk;
            CancelButton = btCancel;

            // With no brand at all ShowBrand runs directly, so the radio buttons and the own
            // fields end up disabled.
            if (clbBrands.Items.Count > 0)
                clbBrands.SelectedIndex = 0;
            else
                ShowBrand();
        }

        /// <summary>
        /// Builds a fixed-choice combo of currencyNames and selects value. A DropDownList combo can
        /// only select one of its items, so a missing value is appended first: a null value becomes
        /// "", which the local currency combo then gets as an extra last entry.
        /// </summary>
        ComboBox NewCurrencyCombo(string value, bool withEmpty)
        {
            ComboBox cb = new ComboBox();
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Width = 80;
            if (withEmpty)
                cb.Items.Add("");
            cb.Items.AddRange(currencyNames.ToArray());
            if (value == null)
                value = "";
            if (!cb.Items.Contains(value))
                cb.Items.Add(value);
            cb.SelectedItem = value;
            return cb;
        }

        void EnableOwn()
        {
            // The own fields are editable only while "own" is chosen and a brand is shown.
            bool own = rbOwn.Checked && shownBrand >= 0;
            cbBrandCurrency.Enabled = own;
            cbBrandDCC.Enabled = own;
            clbBrandCurrencies.Enabled = own;
        }

        /// <summary>
        /// Takes the brand fields into the working copy of the brand shown
        /// </summary>
        void KeepBrand()
        {
            // No brand shown: nothing to keep.
            if (shownBrand < 0)
                return;
            EFTConfig.ConfigBrand cb = work[shownBrand];
            cb.isDefault = rbDefault.Checked;
            // A brand switched to default keeps its former own values in the copy; OnOk replaces
            // them by the defaults if the brand is checked.
            if (!cb.isDefault)
            {
                cb.localCurrency = (string)cbBrandCurrency.SelectedItem;
                cb.hasDCC = cbBrandDCC.Checked;
                // The list is rebuilt from the checked entries, so names unchecked here are
                // dropped.
                cb.currencies.Clear();
                foreach (object o in clbBrandCurrencies.CheckedItems)
                    cb.currencies.Add((string)o);
            }
        }

        void ShowBrand()
        {
            KeepBrand();
            // shownBrand stays -1 while the controls are set, so the EnableOwn run by rbOwn's
            // CheckedChanged keeps the own fields disabled until the brand is complete; EnableOwn
            // at the end then sets them.
            shownBrand = -1;
            int idx = clbBrands.SelectedIndex;
            if (idx >= 0)
            {
                // List index idx matches Cards.brands[idx], as the constructor filled clbBrands in
                // that order.
                EFTConfig.ConfigBrand cb = work[Cards.brands[idx].id];
                // A stored currency missing from the combo is added, else SelectedItem could not
                // show it.
                if (!cbBrandCurrency.Items.Contains(cb.localCurrency))
                    cbBrandCurrency.Items.Add(cb.localCurrency);
                cbBrandCurrency.SelectedItem = cb.localCurrency;
                cbBrandDCC.Checked = cb.hasDCC;
                for (int i = 0; i < clbBrandCurrencies.Items.Count; i++)
                    clbBrandCurrencies.SetItemChecked(i, cb.currencies.Contains((string)clbBrandCurrencies.Items[i]));
                rbDefault.Checked = cb.isDefault;
                rbOwn.Checked = !cb.isDefault;
                shownBrand = cb.id;
            }
            // The radio buttons only work while a brand is selected.
            rbDefault.Enabled = rbOwn.Enabled = idx >= 0;
            EnableOwn();
        }

        void OnOk(object sender, EventArgs e)
        {
            // At least one brand must be checked; otherwise the dialog stays open and nothing is
            // changed.
            if (clbBrands.CheckedItems.Count == 0)
            {
                MessageBox.Show(this, "Please select at least one brand.", "Config", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // KeepBrand first, so edits to the brand shown are in work before it is read below.
            KeepBrand();

            EFTConfig.currency1 = (string)cbCurrency[0].SelectedItem;
            EFTConfig.currency2 = (string)cbCurrency[1].SelectedItem;
            EFTConfig.currency3 = (string)cbCurrency[2].SelectedItem;
            EFTConfig.currency4 = (string)cbCurrency[3].SelectedItem;
            EFTConfig.currency5 = (string)cbCurrency[4].SelectedItem;
            // A currency counts as used only if its box is checked and a currency is chosen; a
            // checked box with "" gives false.
            EFTConfig.bCurr2 = cbUseCurrency[1].Checked && EFTConfig.currency2.Length > 0;
            EFTConfig.bCurr3 = cbUseCurrency[2].Checked && EFTConfig.currency3.Length > 0;
            EFTConfig.bCurr4 = cbUseCurrency[3].Checked && EFTConfig.currency4.Length > 0;
            EFTConfig.bCurr5 = cbUseCurrency[4].Checked && EFTConfig.currency5.Length > 0;
            EFTConfig.hasDCC = cbDCC.Checked;

            // brands that Cards.xml does not know stay as they are
            List<EFTConfig.ConfigBrand> brands = new List<EFTConfig.ConfigBrand>();
            foreach (EFTConfig.ConfigBrand cb in EFTConfig.configBrands)
            {
                if (!work.ContainsKey(cb.id))
                    brands.Add(cb);
            }
            // Index i matches Cards.brands[i]; unchecked brands are left out of configBrands and
            // their edits are dropped.
            for (int i = 0; i < clbBrands.Items.Count; i++)
            {
                if (!clbBrands.GetItemChecked(i))
                    continue;
                EFTConfig.ConfigBrand cb = work[Cards.brands[i].id];
                if (cb.isDefault)  // as config.xml loads a default brand
                {
                    // Example: local currency CHF, currency 2 EUR used and currency 3 USD unused
                    // give localCurrency CHF and currencies [EUR].
                    cb.hasDCC = EFTConfig.hasDCC;
                    cb.localCurrency = EFTConfig.currency1;
                    cb.currencies.Clear();
                    if (EFTConfig.bCurr2 && EFTConfig.currency2.Length > 0)
                        cb.currencies.Add(EFTConfig.currency2);
                    if (EFTConfig.bCurr3 && EFTConfig.currency3.Length > 0)
                        cb.currencies.Add(EFTConfig.currency3);
                    if (EFTConfig.bCurr4 && EFTConfig.currency4.Length > 0)
                        cb.currencies.Add(EFTConfig.currency4);
                    if (EFTConfig.bCurr5 && EFTConfig.currency5.Length > 0)
                        cb.currencies.Add(EFTConfig.currency5);
                }
                brands.Add(cb);
            }
            // The existing list object is refilled rather than replaced.
            EFTConfig.configBrands.Clear();
            EFTConfig.configBrands.AddRange(brands);

            // config.xml is saved from EFTConfig, then the active brands are rebuilt, and only
            // then SetupControls refills the card choice from Cards.activeBrands.
            Globals.SaveConfig();
            Globals.ConfigBrands();
            Globals.mainForm.SetupControls();

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
