/*
 * Lets the user set, for each of four terminal steps, whether it runs by itself and its min and
 * max seconds, plus the card mode and the authorisation answer. The constructor reads these from
 * EFTProfiles into the controls. Nothing goes back until OK: OnOk writes every value into the
 * shared static EFTProfiles fields, calls Globals.SaveProfile and closes with DialogResult.OK.
 * Cancel only closes, so EFTProfiles keeps its old values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Profile dialog: which steps the terminal does by itself (EFTProfiles) and after how many seconds.
    /// OK saves profile.xml.
    /// </summary>
    public class ProfileForm : Form
    {
        /// <summary>
        /// entries, entryNames and the three control arrays are parallel: row i shows entries[i]
        /// with label entryNames[i]. They must keep the same order and length, or the loops index
        /// past the four-slot control arrays.
        /// </summary>
        static readonly EFTProfiles.ProfileEntry[] entries = {
            EFTProfiles.ProfileEntry.InsertCard,
            EFTProfiles.ProfileEntry.PressOk,
            EFTProfiles.ProfileEntry.Auth,
            EFTProfiles.ProfileEntry.RemoveCard };
        static readonly string[] entryNames = { "Insert card", "Press OK", "Authorisation", "Remove card" };

        CheckBox[] cbActive = new CheckBox[4];
        NumericUpDown[] nuMin = new NumericUpDown[4];
        NumericUpDown[] nuMax = new NumericUpDown[4];
        ComboBox cbCardMode;
        ComboBox cbAuthAnswer;

        public ProfileForm()
        {
            Text = "Profile";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(330, 250);

            AddLabel("automatic", 12, 10, 120);
            AddLabel("min [s]", 150, 10, 70);
            AddLabel("max [s]", 230, 10, 70);

            for (int i = 0; i < entries.Length; i++)
            {
                // ProfileItems is indexed by the enum value cast to int, not by the row number i,
                // so the rows can follow any order of the enum.
                EFTProfiles.ProfileItem pi = EFTProfiles.ProfileItems[(int)entries[i]];
                // Rows are 28 pixels apart below the header labels at y 10; for example, row 3
                // (Remove card) sits at y 116.
                int y = 32 + i * 28;

                cbActive[i] = new CheckBox();
                cbActive[i].Text = entryNames[i];
                cbActive[i].Checked = pi.active;
                cbActive[i].Location = new Point(12, y);
                cbActive[i].Width = 130;
                Controls.Add(cbActive[i]);

                // AddNumber clamps the stored seconds to 0..3600, so a stored value outside that
                // range is replaced by the clamped value when OK is pressed.
                nuMin[i] = AddNumber(pi.lowTime, 150, y);
                nuMax[i] = AddNumber(pi.highTime, 230, y);
            }

            AddLabel("Card:", 12, 151, 80);
            cbCardMode = new ComboBox();
            cbCardMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCardMode.Items.AddRange(new string[] { "selected card", "random card" });
            // Any useCardMode other than 1 is shown as "selected card" (index 0), so OK then
            // stores 0 in place of the odd value.
            cbCardMode.SelectedIndex = EFTProfiles.useCardMode == 1 ? 1 : 0;
            cbCardMode.Location = new Point(150, 148);
            cbCardMode.Width = 150;
            Controls.Add(cbCardMode);

            AddLabel("Authorisation:", 12, 181, 130);
            cbAuthAnswer = new ComboBox();
            cbAuthAnswer.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAuthAnswer.Items.AddRange(new string[] { "approve", "decline" });
            // Any useAuthAnswer other than 0 is shown as "decline" (index 1), so OK then stores 1.
            cbAuthAnswer.SelectedIndex = EFTProfiles.useAuthAnswer == 0 ? 0 : 1;
            cbAuthAnswer.Location = new Point(150, 178);
            cbAuthAnswer.Width = 150;
            Controls.Add(cbAuthAnswer);

            Button btOk = new Button();
            btOk.Text = "OK";
            btOk.Location = new Point(150, 215);
            btOk.Click += OnOk;
            Controls.Add(btOk);

            Button btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(235, 215);
            Controls.Add(btCancel);

            // Enter runs OnOk and Esc runs the Cancel button, which closes through its
            // DialogResult without saving.
            AcceptButton = btOk;
            CancelButton = btCancel;
        }

        void AddLabel(string text, int x, int y, int width)
        {
            Label lb = new Label();
            lb.Text = text;
            lb.Location = new Point(x, y);
            lb.Size = new Size(width, 20);
            Controls.Add(lb);
        }

        NumericUpDown AddNumber(int value, int x, int y)
        {
            NumericUpDown nu = new NumericUpDown();
            nu.Minimum = 0;
            nu.Maximum = 3600;
            // NumericUpDown rejects a Value outside Minimum..Maximum with an exception, so the
            // value is clamped first; 5000 becomes 3600 and -5 becomes 0.
            nu.Value = Math.Max(0, Math.Min(3600, value));
            nu.Location = new Point(x, y);
            nu.Width = 70;
            Controls.Add(nu);
            return nu;
        }

        void OnOk(object sender, EventArgs e)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                int idx = (int)entries[i];
                EFTProfiles.ProfileItems[idx].active = cbActive[i].Checked;
                // The boxes have no decimal places, so the decimal Value casts to a whole number
                // of seconds.
                EFTProfiles.ProfileItems[idx].lowTime = (int)nuMin[i].Value;
                EFTProfiles.ProfileItems[idx].highTime = (int)nuMax[i].Value;
            }
            // The list index is stored as the mode number, so the item order above must match the
            // codes 0 and 1.
            EFTProfiles.useCardMode = cbCardMode.SelectedIndex;
            EFTProfiles.useAuthAnswer = cbAuthAnswer.SelectedIndex;

            // The save runs after every field is written, so the file holds the new values.
            Globals.SaveProfile();

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
