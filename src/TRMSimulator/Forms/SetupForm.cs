/*
 * Builds a setup dialog of labelled rows, each filled from EFTSettings or Globals.sLogDir, and
 * writes them back only on OK. Each AddRow call places its controls from the shared row counter
 * and then advances it. The buttons and the window height are computed from the final count, so
 * they must be built after the last row. OnOk first runs CheckFields. If a check fails, it shows
 * an error, focuses that field and stores nothing. Otherwise it copies every field into
 * EFTSettings, saves with Globals.SaveSetup, closes and calls Globals.Restart. Combo indexes are
 * stored as setting numbers, so list order is significant.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Net;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Setup dialog: terminal type, protocol, connection, TID, language and log directory (EFTSettings).
    /// OK saves setup.xml and restarts the drivers and ports.
    /// </summary>
    public class SetupForm : Form
    {
        /// <summary>
        /// A stored language code that is not in this list is added to the combo, so it can still
        /// be selected.
        /// </summary>
        static readonly string[] languages = { "en", "de", "fr", "it", "pl", "hu", "sl", "hr", "cs", "sk", "ro", "bg" };
        /// <summary>
        /// A stored baudrate that is not in this list is added to the combo, so it can still be
        /// selected.
        /// </summary>
        static readonly int[] baudrates = { 9600, 19200, 38400, 57600, 115200 };

        ComboBox cbTerminalType;
        ComboBox cbProtocol;
        ComboBox cbConnection;
        ComboBox cbSerialPort;
        ComboBox cbBaudrate;
        TextBox tbIP;
        TextBox tbIPPort;
        TextBox tbTID;
        ComboBox cbLanguage;
        TextBox tbLogDir;
        /// <summary>
        /// The next free row. With the ten rows built here, the buttons land at y 16 + 10 * 28 =
        /// 296 and the client height is 52 + 280 = 332.
        /// </summary>
        int row = 0;

        public SetupForm()
        {
            Text = "Setup";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            cbTerminalType = AddCombo("Terminal type:", true);
            for (EFTSettings.TerminalTypes t = EFTSettings.TerminalTypes.davincipin; t < EFTSettings.TerminalTypes.end; t++)
                cbTerminalType.Items.Add(EFTSettings.getTerminalTypeText(t));
            // ComboBox throws if SelectedIndex is at or past the item count, so the stored type
            // must lie inside the listed range.
            cbTerminalType.SelectedIndex = (int)EFTSettings.TerminalType;

            cbProtocol = AddCombo("Protocol:", true);
            cbProtocol.Items.AddRange(new string[] { "VEZ+", "GalteDex", "GalteDex2" });
            // ProtocolMode 0, 1 and 2 map to VEZ+, GalteDex and GalteDex2 in this order.
            cbProtocol.SelectedIndex = EFTSettings.ProtocolMode;

            cbConnection = AddCombo("Connection:", true);
            cbConnection.Items.AddRange(new string[] { "serial", "LAN localhost", "LAN IP / port", "LAN broadcast" });
            cbConnection.SelectedIndex = EFTSettings.ConnectionMode;

            // This combo is editable because GetPortNames lists only the ports present now. A
            // stored or typed port name must still be accepted.
            cbSerialPort = AddCombo("Serial port:", false);
            cbSerialPort.Items.AddRange(SerialPort.GetPortNames());
            // Setting Text keeps the stored name even when it is not among the listed ports.
            cbSerialPort.Text = EFTSettings.SerialPort;

            cbBaudrate = AddCombo("Baudrate:", true);
            foreach (int b in baudrates)
                cbBaudrate.Items.Add(b.ToString());
            // The stored rate is added if it is missing, so SelectedItem finds it. Otherwise no
            // item would be selected, and OnOk's Convert.ToInt32 of a null item would store 0.
            if (!cbBaudrate.Items.Contains(EFTSettings.SerialBaudrate.ToString()))
                cbBaudrate.Items.Add(EFTSettings.SerialBaudrate.ToString());
            cbBaudrate.SelectedItem = EFTSettings.SerialBaudrate.ToString();

            tbIP = AddText("IP address:", EFTSettings.ConnectionIPString);
            tbIPPort = AddText("IP port:", EFTSettings.ConnectionIPPort);
            tbTID = AddText("TID:", EFTSettings.TID);

            cbLanguage = AddCombo("Language:", true);
            cbLanguage.Items.AddRange(languages);
            if (!cbLanguage.Items.Contains(EFTSettings.trmLanguage))
                cbLanguage.Items.Add(EFTSettings.trmLanguage);
            cbLanguage.SelectedItem = EFTSettings.trmLanguage;

            tbLogDir = AddText("Log directory:", Globals.sLogDir);
            // The width is widened after AddRow because AddRow sets every control to 160.
            tbLogDir.Width = 260;

            Button btOk = new Button();
            btOk.Text = "OK";
            btOk.Location = new Point(120, 16 + row * 28);
            btOk.Click += OnOk;
            Controls.Add(btOk);

            Button btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(210, 16 + row * 28);
            Controls.Add(btCancel);

            AcceptButton = btOk;
            CancelButton = btCancel;
            ClientSize = new Size(400, 52 + row * 28);
        }

        /// <summary>
        /// The label sits 3 pixels lower than its control so their text lines up.
        /// </summary>
        Control AddRow(string name, Control c)
        {
            Label lb = new Label();
            lb.Text = name;
            lb.Location = new Point(12, 15 + row * 28);
            lb.Size = new Size(105, 20);
            Controls.Add(lb);

            c.Location = new Point(120, 12 + row * 28);
            c.Width = 160;
            Controls.Add(c);
            row++;
            return c;
        }

        ComboBox AddCombo(string name, bool fixedList)
        {
            ComboBox cb = new ComboBox();
            // DropDownList allows only list items; DropDown also lets the user type.
            cb.DropDownStyle = fixedList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            AddRow(name, cb);
            return cb;
        }

        TextBox AddText(string name, string value)
        {
            TextBox tb = new TextBox();
            tb.Text = value;
            AddRow(name, tb);
            return tb;
        }

        /// <summary>
        /// Returns false so a check can end with return Refuse(...), which also puts the cursor in
        /// the faulty field.
        /// </summary>
        bool Refuse(Control c, string text)
        {
            MessageBox.Show(this, text, "Setup", MessageBoxButtons.OK, MessageBoxIcon.Error);
            c.Focus();
            return false;
        }

        bool CheckFields()
        {
            IPAddress ip;
            // The IP fields are checked in every connection mode, not only the LAN modes.
            if (!IPAddress.TryParse(tbIP.Text.Trim(), out ip))
                return Refuse(tbIP, "The IP address is not valid.");

            int port;
            // "0", "70000", "-5" and "abc" are rejected; 1 to 65535 passes.
            if (!Int32.TryParse(tbIPPort.Text.Trim(), out port) || port <= 0 || port > 65535)
                return Refuse(tbIPPort, "The IP port must be a number from 1 to 65535.");

            string tid = tbTID.Text.Trim();
            int n;
            // The TID must be 1 to 8 characters, parse as an int and not be negative. "00001234"
            // passes; "123456789" fails on length and "-1" fails on sign.
            if (tid.Length == 0 || tid.Length > 8 || !Int32.TryParse(tid, out n) || n < 0)
                return Refuse(tbTID, "The TID must be a number of up to 8 digits.");

            // A serial port is required only when the connection is index 0, which is serial.
            if (cbConnection.SelectedIndex == 0 && cbSerialPort.Text.Trim().Length == 0)
                return Refuse(cbSerialPort, "Please give a serial port.");

            return true;
        }

        void OnOk(object sender, EventArgs e)
        {
            // On failure the dialog stays open with the earlier settings unchanged.
            if (!CheckFields())
                return;

            EFTSettings.TerminalType = (EFTSettings.TerminalTypes)cbTerminalType.SelectedIndex;
            EFTSettings.ProtocolMode = cbProtocol.SelectedIndex;
            EFTSettings.ConnectionMode = cbConnection.SelectedIndex;
            EFTSettings.SerialPort = cbSerialPort.Text.Trim();
            // The items are the rate strings, so SelectedItem converts back to the rate number.
            EFTSettings.SerialBaudrate = Convert.ToInt32(cbBaudrate.SelectedItem);
            EFTSettings.ConnectionIPString = tbIP.Text.Trim();
            EFTSettings.ConnectionIPPort = tbIPPort.Text.Trim();
            EFTSettings.TID = tbTID.Text.Trim();
            EFTSettings.trmLanguage = (string)cbLanguage.SelectedItem;
            Globals.sLogDir = tbLogDir.Text.Trim();

            Globals.SaveSetup();

            DialogResult = DialogResult.OK;
            Close();
            // Restart runs last, after the new settings are in EFTSettings and have been saved.
            Globals.Restart();
        }
    }
}
