using System;
using System.Drawing;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// Receipt window: shows the receipts and print requests of the terminal (Globals.PrintOnEFTShow)
    /// </summary>
    public class PrintDisplay : Form
    {
        TextBox tbPrint;

        public PrintDisplay()
        {
            Text = "Receipts";
            ClientSize = new Size(360, 480);
            ShowInTaskbar = false;

            tbPrint = new TextBox();
            tbPrint.Multiline = true;
            tbPrint.ReadOnly = true;
            tbPrint.WordWrap = false;
            tbPrint.ScrollBars = ScrollBars.Both;
            tbPrint.Font = new Font(FontFamily.GenericMonospace, 9f);
            tbPrint.BackColor = Color.White;
            tbPrint.Dock = DockStyle.Fill;

            Button btClear = new Button();
            btClear.Text = "Clear";
            btClear.Dock = DockStyle.Bottom;
            btClear.Click += delegate { tbPrint.Clear(); };

            Controls.Add(tbPrint);
            Controls.Add(btClear);

            // a new window is built for the next print
            FormClosed += delegate
            {
                if (Globals.frmPrintOnEFT == this)
                    Globals.frmPrintOnEFT = null;
            };
        }

        /// <summary>
        /// Appends a receipt or print text; "(BR)" and "\n" mark line breaks
        /// </summary>
        /// <param name="s">Receipt text</param>
        public void Display(string s)
        {
            s = s.Replace("(BR)", "\n").Replace("\r\n", "\n").Replace("\n", "\r\n");
            if (s.Length > 0 && !s.EndsWith("\r\n"))
                s += "\r\n";
            tbPrint.AppendText(s + new string('-', ReceiptGenerator.width) + "\r\n");
        }
    }
}
