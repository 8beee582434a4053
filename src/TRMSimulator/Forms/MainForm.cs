/*
 * Builds the simulated terminal window and turns its keys, card, authorisation and switch actions
 * into EFTState changes and messages for Globals.eftdrv. Globals.mh.DoWork runs only on the UI
 * thread: through RunQueue after each local action, when mhTimer reaches the delay DoWork
 * returned, and posted by BeginInvoke when the handler raises its DoWork event from other threads.
 * EFTDriver sets the display through the static SetEFTStateDisplay, which may run before the
 * window exists; ShowDisplay then refreshes texts, buttons and automation. tmAuto ticks every 500
 * ms to blink the insert button, and every second tick counts down the profile step the driver
 * state asks for. Window positions and visibility are kept in EFTState when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TRMSimulator
{
    /// <summary>
    /// The terminal: display, keys and edit field, card reader, authorisation answer,
    /// the switches of host and ECR link, the dialogs and the automatic steps of the profile.
    /// Drives the MessageHandler on the UI thread.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Steps the profile can do by itself
        /// </summary>
        enum AutoStep
        {
            none,
            insert,
            ok,
            auth,
            remove
        }

        /// <summary>
        /// A card of Cards.xml in the card choice
        /// </summary>
        class CardItem
        {
            public Cards.Card card;
            public string brandname;

            public CardItem(Cards.Card c, string brand)
            {
                card = c;
                brandname = brand;
            }

            public override string ToString()
            {
                // Text of an entry: brand / card (aid).
                return brandname + " / " + card.card + " (" + card.aid + ")";
            }
        }

        /// <summary>
        /// A status code of the StatusMsg table in the decline choice
        /// </summary>
        class StatusItem
        {
            public StatusMsg.StatusDesc desc;

            public StatusItem(StatusMsg.StatusDesc d)
            {
                desc = d;
            }

            public override string ToString()
            {
                return desc.statusCode.ToString() + " " + desc.statusText;
            }
        }

        /// <summary>
        /// Card language choices; SetupControls preselects EFTSettings.trmLanguage.
        /// </summary>
        static readonly string[] languages = { "en", "de", "fr", "it", "pl", "hu", "sl", "hr", "cs", "sk", "ro", "bg" };

        // the display (EFTDriver may set it before the window exists or from another thread)
        static string displayText = "";

        #region Controls
        public Button btInsertCard;
        public Label lbTimeoutAutoInsert;

        MenuStrip menu;
        ToolStripMenuItem mnuSettings;
        ToolStripMenuItem mnuSetup;
        ToolStripMenuItem mnuConfig;
        ToolStripMenuItem mnuProfile;
        ToolStripMenuItem mnuWindows;
        ToolStripMenuItem mnuLog;
        ToolStripMenuItem mnuStatus;

        Label lbDisplay;
        TextBox tbEdit;
        Button btYes;
        Button btNo;

        GroupBox gbCard;
        ComboBox cbCard;
        CheckBox cbPIN;
        Label lbLanguage;
        ComboBox cbLanguage;
        Label lbCurrency;
        ComboBox cbCurrency;
        Button btRemoveCard;
        Label lbCard;

        GroupBox gbAuth;
        ComboBox cbStatus;
        Button btApprove;
        Button btDecline;

        GroupBox gbSwitches;
        CheckBox cbAuthOnline;
        CheckBox cbConnPMS;
        CheckBox cbConnECR;
        CheckBox cbPrinter;

        Timer mhTimer;
        Timer tmAuto;
        #endregion

        /// <summary>
        /// seconds until the card is removed by the profile, -1 none
        /// </summary>
        public int autoRemove = -1;
        /// <summary>
        /// colour of the insert button when it does not blink
        /// </summary>
        public Color cblinkoff = SystemColors.Control;

        /// <summary>
        /// Seconds until the profile inserts the card, presses OK or answers the authorisation; -1
        /// means no countdown.
        /// </summary>
        int autoInsert = -1;
        int autoOk = -1;
        int autoAuth = -1;
        /// <summary>
        /// Step the countdowns were started for; CheckAutomation restarts them only when the step
        /// changes, not on every call.
        /// </summary>
        AutoStep autoStep = AutoStep.none;
        bool blinkOn = false;
        /// <summary>
        /// tmAuto ticks every 500 ms; the countdowns run only when this flips to true, once a
        /// second.
        /// </summary>
        bool secondTick = false;

        /// <summary>
        /// Handler whose events are subscribed, kept so they can be unsubscribed on restart and on
        /// close.
        /// </summary>
        MessageHandler mhHooked = null;
        /// <summary>
        /// Set while DoWork runs; a RunQueue reached during it returns at once instead of entering
        /// DoWork again.
        /// </summary>
        bool inDoWork = false;
        bool started = false;
        /// <summary>
        /// Language the controls were last labelled in; null until ApplyTexts has run once.
        /// </summary>
        string textsLanguage = null;
        string noCardText = "No card";
        string autoInsertFormat = "Insert in {0} s";

        public MainForm()
        {
            // Registered before the controls are built, so Globals.mainForm is set from the start.
            Globals.mainForm = this;
            InitializeComponent();
        }

        #region Start and stop
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Both windows exist from here on, shown or not; the placing below uses them.
            Globals.logDisplay = new LogDisplay();
            Globals.statusDisplay = new StatusDisplay();

            if (!Globals.Initialize())
            {
                // no setup.xml yet: ask for the setup (saving it restarts), else the defaults stay
                ShowSetup();
            }
            // Restart sets started; it runs here only if it has not run yet.
            if (!started)
            {
                Restart();
            }

            // A saved position is used only if both coordinates are non-negative; otherwise the
            // one set in InitializeComponent stays.
            if (EFTState.MainFormLeft >= 0 && EFTState.MainFormTop >= 0)
            {
                Location = new Point(EFTState.MainFormLeft, EFTState.MainFormTop);
            }
            // log window right of the terminal, status window below it, unless placed before
            Globals.logDisplay.StartPosition = FormStartPosition.Manual;
            if (EFTState.LogFormLeft >= 0 && EFTState.LogFormTop >= 0)
                Globals.logDisplay.Location = new Point(EFTState.LogFormLeft, EFTState.LogFormTop);
            else
                Globals.logDisplay.Location = new Point(Right, Top);
            Globals.statusDisplay.StartPosition = FormStartPosition.Manual;
            if (EFTState.StatusFormLeft >= 0 && EFTState.StatusFormTop >= 0)
                Globals.statusDisplay.Location = new Point(EFTState.StatusFormLeft, EFTState.StatusFormTop);
            else
                Globals.statusDisplay.Location = new Point(Left, Bottom);
            // Mode 0 means hidden; any other value shows the window.
            if (EFTState.LogFormMode != 0)
                Globals.logDisplay.Show();
            if (EFTState.StatusFormMode != 0)
                Globals.statusDisplay.Show();

            // Shows the text an EFTDriver state may have set before the window existed, then
            // starts blinking and automation.
            ShowDisplay();
            tmAuto.Start();
            EFTState.MainFormStarting = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // A handler that cancelled the close leaves everything running.
            if (e.Cancel)
                return;

            // Set first: BeginInvokeSafe, ArmTimer and RunQueue check it and stop posting, arming
            // and processing.
            EFTState.MainFormClosing = true;
            tmAuto.Stop();
            mhTimer.Stop();

            // Minimized or maximized bounds are not the normal position, so the position is kept
            // only in the normal state.
            if (WindowState == FormWindowState.Normal)
            {
                EFTState.MainFormLeft = Left;
                EFTState.MainFormTop = Top;
            }
            if (Globals.logDisplay != null && !Globals.logDisplay.IsDisposed)
            {
                EFTState.LogFormMode = Globals.logDisplay.Visible ? 1 : 0;
                EFTState.LogFormLeft = Globals.logDisplay.Left;
                EFTState.LogFormTop = Globals.logDisplay.Top;
            }
            if (Globals.statusDisplay != null && !Globals.statusDisplay.IsDisposed)
            {
                EFTState.StatusFormMode = Globals.statusDisplay.Visible ? 1 : 0;
                EFTState.StatusFormLeft = Globals.statusDisplay.Left;
                EFTState.StatusFormTop = Globals.statusDisplay.Top;
            }

            // Unsubscribed before Globals.Cleanup, so the handler raises no more events into this
            // form.
            HookMessageHandler(null);
            Globals.Cleanup();
        }

        /// <summary>
        /// Starts the drivers and the port (again, after Globals.Cleanup)
        /// </summary>
        public void Restart()
        {
            // Globals.Startup comes first, since the hook below takes the Globals.mh it leaves.
            // autoStep is reset so the next check restarts the countdowns, and RunQueue processes
            // anything already queued.
            Globals.Startup();
            started = true;
            HookMessageHandler(Globals.mh);
            autoStep = AutoStep.none;
            SetupControls();
            DisplayCard();
            RunQueue();
        }
        #endregion

        #region MessageHandler
        void HookMessageHandler(MessageHandler mh)
        {
            // The old handler is unhooked before the new one is hooked, so restarting never
            // doubles a subscription; null only unhooks.
            if (mhHooked != null)
            {
                mhHooked.OnTimerDelayChangedEvent -= mh_TimerDelayChanged;
                mhHooked.OnDoWorkEvent -= mh_DoWork;
            }
            mhHooked = mh;
            if (mhHooked != null)
            {
                mhHooked.OnTimerDelayChangedEvent += mh_TimerDelayChanged;
                mhHooked.OnDoWorkEvent += mh_DoWork;
            }
        }

        void mh_TimerDelayChanged(int delay)
        {
            // The event can come from another thread; ArmTimer works the forms Timer, which
            // belongs to the UI thread.
            if (InvokeRequired)
            {
                BeginInvokeSafe(new OnTimerDelayChanged(ArmTimer), delay);
                return;
            }
            ArmTimer(delay);
        }

        // raised by the socket and serial threads
        void mh_DoWork()
        {
            // Always posted, so RunQueue runs from the message loop of the UI thread and never on
            // the raising thread.
            BeginInvokeSafe(new MethodInvoker(RunQueue));
        }

        void BeginInvokeSafe(Delegate d, params object[] args)
        {
            // No posting while closing, after disposal or before the handle exists; BeginInvoke
            // would throw without a handle.
            if (EFTState.MainFormClosing || IsDisposed || !IsHandleCreated)
                return;
            // The handle can still go between the check and the call; the
            // InvalidOperationException is then ignored and the call dropped.
            try
            {
                BeginInvoke(d, args);
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// delay in ms: -1 no timer, 0 at once
        /// </summary>
        void ArmTimer(int delay)
        {
            // Stopped first, so at most one tick is pending; a negative delay leaves the timer
            // off.
            mhTimer.Stop();
            if (delay < 0 || EFTState.MainFormClosing)
                return;
            // The forms Timer needs an interval above 0, so 0 (at once) becomes 1 ms.
            mhTimer.Interval = Math.Max(1, delay);
            mhTimer.Start();
        }

        void mhTimer_Tick(object sender, EventArgs e)
        {
            // One-shot: RunQueue arms the timer again with the next delay.
            mhTimer.Stop();
            RunQueue();
        }

        /// <summary>
        /// Processes the queue and the due timers of the MessageHandler
        /// </summary>
        void RunQueue()
        {
            // No handler yet, DoWork already running, or closing: nothing to do.
            if (Globals.mh == null || inDoWork || EFTState.MainFormClosing)
                return;

            int delay;
            inDoWork = true;
            try
            {
                // DoWork returns the delay to the next due timer; if it throws, finally still
                // clears the flag but no timer is armed.
                delay = Globals.mh.DoWork();
            }
            finally
            {
                inDoWork = false;
            }
            ArmTimer(delay);
        }

        void SendEvent(MessageType type)
        {
            if (Globals.mh == null || Globals.eftdrv == null)
                return;
            // The message goes to the EFT driver and is processed at once, not on the next timer
            // tick.
            Globals.mh.MsgSend(type, Globals.eftdrv);
            RunQueue();
        }
        #endregion

        #region Display and edit field
        /// <summary>
        /// Shows the prompt of an EFTDriver state (or the text given)
        /// </summary>
        public static void SetEFTStateDisplay(EFTDriver.StateType state, string text)
        {
            // A given text wins over the state prompt; it is kept in displayText and
            // EFTState.Displayline even when no window is there to show it.
            if (text != null && text.Length > 0)
                displayText = text;
            else
                displayText = GetPrompt(state);
            EFTState.Displayline = displayText;

            MainForm f = Globals.mainForm;
            // Without a window handle the text waits; OnLoad shows it through ShowDisplay.
            if (f == null || f.IsDisposed || !f.IsHandleCreated)
                return;
            if (f.InvokeRequired)
                f.BeginInvokeSafe(new MethodInvoker(f.ShowDisplay));
            else
                f.ShowDisplay();
        }

        static string GetPrompt(EFTDriver.StateType state)
        {
            // Requested amount in the amount currency, used by several prompts below.
            string amount = Globals.DisplayAmount(EFTmsgValues.amountCurrency, EFTmsgValues.reqAmount);

            switch (state)
            {
                case EFTDriver.StateType.S_CLOSED:
                    return ControlTexts.Text("dspClosed");

                case EFTDriver.StateType.S_OPEN:
                case EFTDriver.StateType.S_OPEN_VM:
                    return ControlTexts.Text("dspWelcome");

                case EFTDriver.StateType.S_CLOSING:
                case EFTDriver.StateType.S_OPENING:
                case EFTDriver.StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
                case EFTDriver.StateType.S_WAIT_CARD_RECOGNIZED:
                case EFTDriver.StateType.S_XACT_REVERSAL:
                case EFTDriver.StateType.S_XACT_DEBIT_PREAUTH:
                case EFTDriver.StateType.S_DCC_WAIT_PHASE2:
                case EFTDriver.StateType.S_LOY_WAIT_PHASE2:
                case EFTDriver.StateType.S_WAIT_COMMIT:
                case EFTDriver.StateType.S_PAT_TEST_ACTOR_ID:
                case EFTDriver.StateType.S_PAT_ACTOR_AUTH:
                case EFTDriver.StateType.S_PAT_WAIT_AMOUNT:
                case EFTDriver.StateType.S_PAT_WAIT_AMOUNT_2:
                case EFTDriver.StateType.S_PAT_WAIT_BELEG:
                case EFTDriver.StateType.S_PAT_WAIT_BELEG_2:
                case EFTDriver.StateType.S_PAT_BAR:
                case EFTDriver.StateType.S_PAT_KARTE:
                case EFTDriver.StateType.S_PAYMIT_SCANNED:
                    return ControlTexts.Text("dspPleaseWait");

                case EFTDriver.StateType.S_INIT_XACT:
                    return ControlTexts.Text("dspInsertCard");

                case EFTDriver.StateType.S_XACT_WAIT_CARD:
                    return amount + "\r\n" + ControlTexts.Text("dspInsertCard");

                case EFTDriver.StateType.S_WAIT_AMOUNT:
                    return ControlTexts.Text("dspWaitAmount");

                case EFTDriver.StateType.S_TIP:
                    return amount + "\r\n" + ControlTexts.Text("dspTip");

                case EFTDriver.StateType.S_WAIT_OK:
                    // EFTState.bPINrerquired picks the PIN prompt over the confirm prompt.
                    return amount + "\r\n" + ControlTexts.Text(EFTState.bPINrerquired ? "dspEnterPin" : "dspConfirm");

                case EFTDriver.StateType.S_WAIT_OK_DCC:
                    return Globals.DisplayAmount(EFTState.cardCurrency, EFTmsgValues.dccAmount) + "\r\n"
                        + ControlTexts.Text(EFTState.bPINrerquired ? "dspEnterPin" : "dspConfirm");

                case EFTDriver.StateType.S_DCC_WAIT_CURR:
                    // Currency choice: SK1 shows the requested amount, SK2 the DCC amount in the
                    // card's currency.
                    return ControlTexts.Text("dspChooseCurrency") + "\r\nSK1 " + amount
                        + "  SK2 " + Globals.DisplayAmount(EFTState.cardCurrency, EFTmsgValues.dccAmount);

                case EFTDriver.StateType.S_WAIT_AUTH:
                    return amount + "\r\n" + ControlTexts.Text("dspAuthorising");

                case EFTDriver.StateType.S_WAIT_COMMIT_CARD:
                case EFTDriver.StateType.S_END_COMMIT_CARD:
                case EFTDriver.StateType.S_WAIT_CARD_REMOVE_VM:
                    return ControlTexts.Text("dspApprovedRemove");

                case EFTDriver.StateType.S_END_COMMIT:
                    return ControlTexts.Text("dspApproved");

                case EFTDriver.StateType.S_END_COMMIT_NOK_CARD:
                case EFTDriver.StateType.S_ABORTED_CARD:
                case EFTDriver.StateType.S_ABORTED_CARD_VM:
                    return ControlTexts.Text("dspAbortedRemove");

                case EFTDriver.StateType.S_END_COMMIT_NOK:
                case EFTDriver.StateType.S_ABORTED:
                    return ControlTexts.Text("dspAborted");

                case EFTDriver.StateType.S_BALANCE:
                case EFTDriver.StateType.S_BALANCE_M:
                case EFTDriver.StateType.S_BALANCE_M_TU:
                    return ControlTexts.Text("dspBalance");

                case EFTDriver.StateType.S_INIT_TC:
                case EFTDriver.StateType.S_INIT_M:
                case EFTDriver.StateType.S_INIT_M_TU:
                    return ControlTexts.Text("dspInit");

                case EFTDriver.StateType.S_CONFIG_TC:
                case EFTDriver.StateType.S_CONFIG_M:
                case EFTDriver.StateType.S_CONFIG_M_TU:
                    return ControlTexts.Text("dspConfig");

                case EFTDriver.StateType.S_SW_DOWNLOAD_TC:
                    return ControlTexts.Text("dspDownload");

                case EFTDriver.StateType.S_SUBMIT_TC:
                    return ControlTexts.Text("dspSubmit");

                case EFTDriver.StateType.S_MENU:
                case EFTDriver.StateType.S_MENU_TU:
                    return ControlTexts.Text("dspMenu");

                case EFTDriver.StateType.S_MENU_2:
                case EFTDriver.StateType.S_MENU_2_TU:
                    return ControlTexts.Text("dspMenuBalance");

                case EFTDriver.StateType.S_MENU_5:
                case EFTDriver.StateType.S_MENU_5_TU:
                    return ControlTexts.Text("dspMenuSystem");

                case EFTDriver.StateType.S_PAT_Q_ACTOR:
                    return ControlTexts.Text("dspWaiterId");

                case EFTDriver.StateType.S_PAT_Q_ACTORPWD:
                case EFTDriver.StateType.S_PAT_Q_ACTORPWD_2:
                    return ControlTexts.Text("dspPassword");

                case EFTDriver.StateType.S_PAT_Q_REFERENZ:
                    return ControlTexts.Text("dspTable");

                case EFTDriver.StateType.S_PAT_Q_RECHN:
                case EFTDriver.StateType.S_PAT_Q_RECHN_2:
                    return ControlTexts.Text("dspPrintBill");

                case EFTDriver.StateType.S_PAT_SHOW_AMOUNT:
                    return Globals.DisplayAmount(EFTmsgValues.dcrPARcurrency, EFTmsgValues.dcrPARamount) + "\r\n"
                        + ControlTexts.Text("dspPayMode");

                case EFTDriver.StateType.S_PAT_SHOW_AMOUNT_SPLIT:
                    return Globals.DisplayAmount(EFTmsgValues.dcrPARcurrency, EFTState.PARamount) + "\r\n"
                        + ControlTexts.Text("dspPayModeSplit");

                case EFTDriver.StateType.S_PAT_Q_SPLIT:
                    return Globals.DisplayAmount(EFTmsgValues.dcrPARcurrency, EFTmsgValues.dcrPARamount) + "\r\n"
                        + ControlTexts.Text("dspSplitAmount");

                case EFTDriver.StateType.S_PAT_Q_SPLIT_ERROR:
                    return ControlTexts.Text("dspAmountTooHigh");

                case EFTDriver.StateType.S_PAT_RECHNUNG_O:
                    return ControlTexts.Text("dspNoBill");

                case EFTDriver.StateType.S_PAT_ERROR_REFNUM:
                    return ControlTexts.Text("dspInvalidTable");

                case EFTDriver.StateType.S_PAT_ERROR_ACTOR:
                    return ControlTexts.Text("dspInvalidWaiter");

                case EFTDriver.StateType.S_PAT_ERROR_TIMEOUT:
                    return ControlTexts.Text("dspNoAnswer");

                case EFTDriver.StateType.S_PAT_BAR_BELEG:
                    return ControlTexts.Text("dspPrintReceipt");

                case EFTDriver.StateType.S_PAYMIT_INIT:
                    return ControlTexts.Text("dspScanQr");
            }
            // States without a prompt give an empty display.
            return "";
        }

        void ShowDisplay()
        {
            // Text first, then labels in the current language, button states and the profile step
            // for the new state.
            lbDisplay.Text = displayText;
            ApplyTexts();
            UpdateControls();
            CheckAutomation();
        }

        public void BeginEdit()
        {
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has run it, so the field is cleared and enabled
                // when the caller continues.
                Invoke(new MethodInvoker(BeginEdit));
                return;
            }
            tbEdit.Text = "";
            tbEdit.Enabled = true;
            tbEdit.Focus();
        }

        public void EndEdit()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(EndEdit));
                return;
            }
            tbEdit.Enabled = false;
        }

        public string GetEdit()
        {
            return tbEdit.Text;
        }
        #endregion

        #region Card
        /// <summary>
        /// Rebuilds the card choice from the active brands (after a config change) and sets the texts
        /// </summary>
        public void SetupControls()
        {
            ApplyTexts();

            // The chosen card is found again by cardid after the rebuild.
            CardItem selected = cbCard.SelectedItem as CardItem;
            cbCard.Items.Clear();
            List<int> brandIds = new List<int>();
            foreach (Cards.Brand b in Cards.activeBrands)
            {
                // Cards.activeBrands can hold a brand more than once, once per currency as
                // BrandCurrencies reads it; its cards are listed once.
                if (brandIds.Contains(b.id))
                    continue;
                brandIds.Add(b.id);
                foreach (Cards.Card c in Cards.GetCards(b.id))
                {
                    // Cards without a card text are left out of the choice.
                    if (c.card == null)
                        continue;
                    cbCard.Items.Add(new CardItem(c, b.brandname));
                    if (selected != null && selected.card.cardid == c.cardid)
                        cbCard.SelectedIndex = cbCard.Items.Count - 1;
                }
            }
            // Falls back to the first card if the chosen one is gone.
            if (cbCard.SelectedIndex < 0 && cbCard.Items.Count > 0)
                cbCard.SelectedIndex = 0;
            FillCurrencies();

            // The language is preset only while none is chosen; a trmLanguage not among the
            // choices leaves it unchosen.
            if (cbLanguage.SelectedIndex < 0)
                cbLanguage.SelectedItem = EFTSettings.trmLanguage;

            // The switches mirror EFTState; setting Checked to a new value runs its handler, which
            // writes the same value back. Printer status 0 means ready.
            cbAuthOnline.Checked = EFTState.bAuthOnline;
            cbConnPMS.Checked = EFTState.bConnectionPMS;
            cbConnECR.Checked = EFTState.bConnectionECR;
            cbPrinter.Checked = EFTState.printerStatus == 0;
        }

        /// <summary>
        /// currencies of a brand, the local currency first
        /// </summary>
        static List<string> BrandCurrencies(int brandid)
        {
            // Example: entries of brand 5 with USD, then EUR as local currency, then EUR again
            // give [EUR, USD]: a local currency goes to the front, while repeats and empty names
            // are skipped.
            List<string> list = new List<string>();
            foreach (Cards.Brand b in Cards.activeBrands)
            {
                if (b.id != brandid)
                    continue;
                string name = Currency.getName(b.currency);
                if (name.Length == 0 || list.Contains(name))
                    continue;
                if (b.isLocalCurrency)
                    list.Insert(0, name);
                else
                    list.Add(name);
            }
            return list;
        }

        void FillCurrencies()
        {
            // The chosen currency is kept if the new card's brand offers it, else the first one,
            // the local one if present, is chosen; no card leaves the list empty.
            string selected = cbCurrency.SelectedItem as string;
            cbCurrency.Items.Clear();
            CardItem item = cbCard.SelectedItem as CardItem;
            if (item == null)
                return;
            foreach (string name in BrandCurrencies(item.card.brandid))
                cbCurrency.Items.Add(name);
            if (selected != null && cbCurrency.Items.Contains(selected))
                cbCurrency.SelectedItem = selected;
            else if (cbCurrency.Items.Count > 0)
                cbCurrency.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the card in the reader
        /// </summary>
        public void DisplayCard()
        {
            if (InvokeRequired)
            {
                BeginInvokeSafe(new MethodInvoker(DisplayCard));
                return;
            }
            EFTState.ReaderStateType rs = EFTState.ReaderState;
            // Card details only while a card is in the reader: loaded, ejected or not removed.
            if (rs == EFTState.ReaderStateType.loaded || rs == EFTState.ReaderStateType.ejected || rs == EFTState.ReaderStateType.notremoved)
            {
                Cards.Card c = EFTState.loadedCard;
                lbCard.Text = Cards.GetBrandName(c.brandid) + " / " + c.card + "\r\n"
                    + (EFTState.bPINrerquired ? "PIN, " : "") + EFTState.cardLanguage + ", " + EFTState.cardCurrency
                    + "  [" + EFTState.getReaderStateText() + "]";
            }
            else
            {
                lbCard.Text = noCardText + "  [" + EFTState.getReaderStateText() + "]";
            }
            UpdateControls();
        }

        void InsertCard(CardItem item, string currency)
        {
            // A card goes only into an empty reader; missing language and currency fall back to
            // the terminal language and the default local currency.
            if (item == null || EFTState.ReaderState != EFTState.ReaderStateType.empty)
                return;
            string lang = cbLanguage.SelectedItem as string;
            if (lang == null)
                lang = EFTSettings.trmLanguage;
            if (currency == null)
                currency = EFTConfig.currency1;

            EFTState.LoadCard(item.card, cbPIN.Checked, lang, currency);
            DisplayCard();
            // RunQueue lets the driver react to the card at once.
            RunQueue();
        }

        void RemoveCard()
        {
            // The reader is emptied directly, whatever its state.
            EFTState.ReaderState = EFTState.ReaderStateType.empty;
            DisplayCard();
            RunQueue();
        }

        void btInsertCard_Click(object sender, EventArgs e)
        {
            InsertCard(cbCard.SelectedItem as CardItem, cbCurrency.SelectedItem as string);
        }

        void btRemoveCard_Click(object sender, EventArgs e)
        {
            RemoveCard();
        }

        /// <summary>
        /// a card is awaited: the insert button blinks
        /// </summary>
        static bool CardAwaited()
        {
            // True only with an empty reader while the driver waits for a card in S_INIT_XACT or
            // S_XACT_WAIT_CARD.
            if (Globals.eftdrv == null || EFTState.ReaderState != EFTState.ReaderStateType.empty)
                return false;
            return Globals.eftdrv.eftstate == EFTDriver.StateType.S_XACT_WAIT_CARD
                || Globals.eftdrv.eftstate == EFTDriver.StateType.S_INIT_XACT;
        }

        void UpdateControls()
        {
            EFTState.ReaderStateType rs = EFTState.ReaderState;
            btInsertCard.Enabled = rs == EFTState.ReaderStateType.empty;
            btRemoveCard.Enabled = rs == EFTState.ReaderStateType.loaded || rs == EFTState.ReaderStateType.ejected
                || rs == EFTState.ReaderStateType.notremoved;

            // Approve and Decline answer only in S_WAIT_AUTH.
            bool waitAuth = Globals.eftdrv != null && Globals.eftdrv.eftstate == EFTDriver.StateType.S_WAIT_AUTH;
            btApprove.Enabled = waitAuth;
            btDecline.Enabled = waitAuth;
        }
        #endregion

        #region Authorisation answer
        void Approve()
        {
            SendEvent(MessageType.EFT_M_XACT_RESPONSE);
        }

        void Decline()
        {
            StatusItem item = cbStatus.SelectedItem as StatusItem;
            if (item == null)
                return;
            // The status is stored in EFTmsgValues before the error event, so it is in place when
            // SendEvent processes the event.
            EFTmsgValues.errorStatusCode = item.desc.statusCode;
            EFTmsgValues.errorStatusText = item.desc.statusText;
            SendEvent(MessageType.EFT_M_XACT_ERROR);
        }
        #endregion

        #region Profile automation
        AutoStep StepOfState()
        {
            // Maps the driver state to the step the profile may take: insert needs an empty
            // reader, remove needs a card in the reader.
            if (Globals.eftdrv == null)
                return AutoStep.none;

            EFTState.ReaderStateType rs = EFTState.ReaderState;
            switch (Globals.eftdrv.eftstate)
            {
                case EFTDriver.StateType.S_INIT_XACT:
                case EFTDriver.StateType.S_XACT_WAIT_CARD:
                    if (rs == EFTState.ReaderStateType.empty)
                        return AutoStep.insert;
                    break;

                case EFTDriver.StateType.S_WAIT_OK:
                case EFTDriver.StateType.S_WAIT_OK_DCC:
                    return AutoStep.ok;

                case EFTDriver.StateType.S_WAIT_AUTH:
                    return AutoStep.auth;

                case EFTDriver.StateType.S_WAIT_COMMIT_CARD:
                case EFTDriver.StateType.S_END_COMMIT_CARD:
                case EFTDriver.StateType.S_END_COMMIT_NOK_CARD:
                case EFTDriver.StateType.S_ABORTED_CARD:
                case EFTDriver.StateType.S_ABORTED_CARD_VM:
                case EFTDriver.StateType.S_WAIT_CARD_REMOVE_VM:
                    if (rs == EFTState.ReaderStateType.loaded || rs == EFTState.ReaderStateType.ejected
                        || rs == EFTState.ReaderStateType.notremoved)
                        return AutoStep.remove;
                    break;
            }
            return AutoStep.none;
        }

        /// <summary>
        /// When the state asks for another step: start its countdown if the profile entry is on
        /// </summary>
        void CheckAutomation()
        {
            AutoStep step = StepOfState();
            // Same step as before: the running countdown stays untouched.
            if (step == autoStep)
                return;

            autoStep = step;
            // All countdowns are cleared; only the one for the new step starts, and only if its
            // profile entry is active. Example: entering S_WAIT_AUTH with Auth active and a random
            // timeout of 3 sets autoAuth to 3, due three seconds later.
            autoInsert = -1;
            autoOk = -1;
            autoAuth = -1;
            autoRemove = -1;
            switch (step)
            {
                case AutoStep.insert:
                    if (EFTProfiles.GetActive(EFTProfiles.ProfileEntry.InsertCard))
                        autoInsert = EFTProfiles.GetRandomTimeout(EFTProfiles.ProfileEntry.InsertCard);
                    break;
                case AutoStep.ok:
                    if (EFTProfiles.GetActive(EFTProfiles.ProfileEntry.PressOk))
                        autoOk = EFTProfiles.GetRandomTimeout(EFTProfiles.ProfileEntry.PressOk);
                    break;
                case AutoStep.auth:
                    if (EFTProfiles.GetActive(EFTProfiles.ProfileEntry.Auth))
                        autoAuth = EFTProfiles.GetRandomTimeout(EFTProfiles.ProfileEntry.Auth);
                    break;
                case AutoStep.remove:
                    if (EFTProfiles.GetActive(EFTProfiles.ProfileEntry.RemoveCard))
                        autoRemove = EFTProfiles.GetRandomTimeout(EFTProfiles.ProfileEntry.RemoveCard);
                    break;
            }
            ShowAutoInsert();
        }

        void ShowAutoInsert()
        {
            // The countdown label shows only while an insert is pending, in the format taken from
            // the texts.
            lbTimeoutAutoInsert.Visible = autoInsert >= 0;
            if (autoInsert >= 0)
                lbTimeoutAutoInsert.Text = String.Format(autoInsertFormat, autoInsert);
        }

        /// <summary>
        /// counts a second down; true when the step is due
        /// </summary>
        static bool CountDown(ref int seconds)
        {
            // Example: 3 becomes 2, then 1, and the third call returns true and sets -1; 1 or 0 is
            // due at the first call, -1 never.
            if (seconds < 0)
                return false;
            if (seconds > 1)
            {
                seconds--;
                return false;
            }
            seconds = -1;
            return true;
        }

        void tmAuto_Tick(object sender, EventArgs e)
        {
            // insert button blinks while a card is awaited
            blinkOn = CardAwaited() && !blinkOn;
            Color c = blinkOn ? Color.Gold : cblinkoff;
            // The colour is set only when it changes.
            if (btInsertCard.BackColor != c)
                btInsertCard.BackColor = c;
            UpdateControls();
            CheckAutomation();

            // Countdowns run on every second tick, so once a second.
            secondTick = !secondTick;
            if (!secondTick)
                return;

            // GetActive is asked again, so a profile entry turned off during the countdown stops
            // the step.
            if (CountDown(ref autoInsert) && EFTProfiles.GetActive(EFTProfiles.ProfileEntry.InsertCard))
            {
                // useCardMode 0, or an empty choice, inserts the selected card and currency; any
                // other value picks a random card of the choice with the first currency of its
                // brand, the local one if present.
                if (EFTProfiles.useCardMode == 0 || cbCard.Items.Count == 0)
                {
                    InsertCard(cbCard.SelectedItem as CardItem, cbCurrency.SelectedItem as string);
                }
                else
                {
                    // a card of the choice at random, in its local currency
                    CardItem item = (CardItem)cbCard.Items[EFTProfiles.random.Next(cbCard.Items.Count)];
                    List<string> currencies = BrandCurrencies(item.card.brandid);
                    InsertCard(item, currencies.Count > 0 ? currencies[0] : null);
                }
            }
            if (CountDown(ref autoOk) && EFTProfiles.GetActive(EFTProfiles.ProfileEntry.PressOk))
            {
                SendEvent(MessageType.E_OK_PRESSED);
            }
            if (CountDown(ref autoAuth) && EFTProfiles.GetActive(EFTProfiles.ProfileEntry.Auth))
            {
                // useAuthAnswer 0 approves; any other value declines with the status selected in
                // cbStatus.
                if (EFTProfiles.useAuthAnswer == 0)
                    Approve();
                else
                    Decline();
            }
            if (CountDown(ref autoRemove) && EFTProfiles.GetActive(EFTProfiles.ProfileEntry.RemoveCard))
            {
                RemoveCard();
            }
            ShowAutoInsert();
        }
        #endregion

        #region Dialogs and windows
        void ShowSetup()
        {
            // on OK the setup is saved and the program restarted (Globals.Restart)
            Globals.setupForm = new SetupForm();
            Globals.setupForm.ShowDialog(this);
            Globals.setupForm.Dispose();
            Globals.setupForm = null;
            // The controls are refreshed only once Restart has run.
            if (started)
                SetupControls();
        }

        void ShowConfig()
        {
            Globals.configForm = new ConfigForm();
            Globals.configForm.ShowDialog(this);
            Globals.configForm.Dispose();
            Globals.configForm = null;
            // Refreshed whether the dialog ended with OK or Cancel.
            SetupControls();
        }

        void ShowProfile()
        {
            Globals.profileForm = new ProfileForm();
            Globals.profileForm.ShowDialog(this);
            Globals.profileForm.Dispose();
            Globals.profileForm = null;
            autoStep = AutoStep.none;  // the next tick starts the countdowns of the new profile
        }

        void ToggleLog()
        {
            // A window disposed by then is created anew before its visibility is flipped.
            if (Globals.logDisplay == null || Globals.logDisplay.IsDisposed)
                Globals.logDisplay = new LogDisplay();
            Globals.logDisplay.Visible = !Globals.logDisplay.Visible;
            EFTState.LogFormMode = Globals.logDisplay.Visible ? 1 : 0;
        }

        void ToggleStatus()
        {
            if (Globals.statusDisplay == null || Globals.statusDisplay.IsDisposed)
                Globals.statusDisplay = new StatusDisplay();
            Globals.statusDisplay.Visible = !Globals.statusDisplay.Visible;
            EFTState.StatusFormMode = Globals.statusDisplay.Visible ? 1 : 0;
        }

        void mnuWindows_DropDownOpening(object sender, EventArgs e)
        {
            // The check marks show the windows' visibility when the menu opens, as closing a
            // window hides it without using the menu.
            mnuLog.Checked = Globals.logDisplay != null && !Globals.logDisplay.IsDisposed && Globals.logDisplay.Visible;
            mnuStatus.Checked = Globals.statusDisplay != null && !Globals.statusDisplay.IsDisposed && Globals.statusDisplay.Visible;
        }
        #endregion

        #region Texts
        /// <summary>
        /// The window speaks the terminal's language; only the display follows the card's language
        /// </summary>
        void ApplyTexts()
        {
            // Unchanged language: nothing to do. After the first labelling a change is taken only
            // if the new language is the terminal's, so a card language never relabels the window.
            // Example: terminal de, card fr: fr is skipped and the controls stay in de.
            if (EFTState.actualLanguage == textsLanguage)
                return;
            if (textsLanguage != null && EFTState.actualLanguage != EFTSettings.trmLanguage)
                return;
            textsLanguage = EFTState.actualLanguage;

            mnuSettings.Text = ControlTexts.Text("mnuSettings");
            mnuSetup.Text = ControlTexts.Text("mnuSetup");
            mnuConfig.Text = ControlTexts.Text("mnuConfig");
            mnuProfile.Text = ControlTexts.Text("mnuProfile");
            mnuWindows.Text = ControlTexts.Text("mnuWindows");
            mnuLog.Text = ControlTexts.Text("mnuLog");
            mnuStatus.Text = ControlTexts.Text("mnuStatus");
            gbCard.Text = ControlTexts.Text("gbCard");
            lbLanguage.Text = ControlTexts.Text("lbLanguage");
            lbCurrency.Text = ControlTexts.Text("lbCurrency");
            btInsertCard.Text = ControlTexts.Text("btInsertCard");
            btRemoveCard.Text = ControlTexts.Text("btRemoveCard");
            gbAuth.Text = ControlTexts.Text("gbAuth");
            btApprove.Text = ControlTexts.Text("btApprove");
            btDecline.Text = ControlTexts.Text("btDecline");
            gbSwitches.Text = ControlTexts.Text("gbSwitches");
            cbAuthOnline.Text = ControlTexts.Text("cbAuthOnline");
            cbConnPMS.Text = ControlTexts.Text("cbConnPMS");
            cbConnECR.Text = ControlTexts.Text("cbConnECR");
            cbPrinter.Text = ControlTexts.Text("cbPrinter");
            btYes.Text = ControlTexts.Text("btYes");
            btNo.Text = ControlTexts.Text("btNo");
            // The texts used by DisplayCard and ShowAutoInsert are refreshed too; DisplayCard then
            // redraws the card label with them.
            noCardText = ControlTexts.Text("lbNoCard");
            autoInsertFormat = ControlTexts.Text("lbTimeoutAutoInsert");
            DisplayCard();
        }
        #endregion

        #region InitializeComponent
        Button NewKey(string text, int x, int y, int width, Color back, MessageType key)
        {
            Button b = new Button();
            b.Text = text;
            b.Location = new Point(x, y);
            b.Size = new Size(width, 30);
            // Color.Empty keeps the visual style; any other colour turns it off so the colour
            // shows.
            if (back != Color.Empty)
            {
                b.BackColor = back;
                b.UseVisualStyleBackColor = false;
            }
            // Each key captures its own message type and sends it to the driver through SendEvent.
            b.Click += delegate { SendEvent(key); };
            Controls.Add(b);
            return b;
        }

        /// <summary>
        /// Builds all controls in code. mhTimer gets no interval here; ArmTimer sets one before
        /// each start. tmAuto ticks every 500 ms, the status choice takes the StatusMsg table up to
        /// its first entry with code 0, and PIN starts checked.
        /// </summary>
        void InitializeComponent()
        {
            SuspendLayout();

            // menu
            mnuSetup = new ToolStripMenuItem("Setup...", null, delegate { ShowSetup(); });
            mnuConfig = new ToolStripMenuItem("Configuration...", null, delegate { ShowConfig(); });
            mnuProfile = new ToolStripMenuItem("Profile...", null, delegate { ShowProfile(); });
            mnuSettings = new ToolStripMenuItem("Settings", null, mnuSetup, mnuConfig, mnuProfile);
            mnuLog = new ToolStripMenuItem("Log window", null, delegate { ToggleLog(); });
            mnuStatus = new ToolStripMenuItem("Status window", null, delegate { ToggleStatus(); });
            mnuWindows = new ToolStripMenuItem("Windows", null, mnuLog, mnuStatus);
            mnuWindows.DropDownOpening += mnuWindows_DropDownOpening;
            menu = new MenuStrip();
            menu.Items.Add(mnuSettings);
            menu.Items.Add(mnuWindows);

            // display and edit field
            lbDisplay = new Label();
            lbDisplay.Location = new Point(10, 34);
            lbDisplay.Size = new Size(360, 70);
            lbDisplay.BorderStyle = BorderStyle.Fixed3D;
            lbDisplay.BackColor = Color.FromArgb(190, 210, 150);
            lbDisplay.ForeColor = Color.Black;
            lbDisplay.Font = new Font(FontFamily.GenericMonospace, 12f, FontStyle.Bold);
            lbDisplay.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(lbDisplay);

            tbEdit = new TextBox();
            tbEdit.Location = new Point(10, 110);
            tbEdit.Size = new Size(360, 22);
            tbEdit.Font = new Font(FontFamily.GenericMonospace, 11f);
            tbEdit.Enabled = false;
            Controls.Add(tbEdit);

            // keys
            NewKey("SK1", 10, 142, 84, Color.Empty, MessageType.E_SK1_PRESSED);
            NewKey("SK2", 102, 142, 84, Color.Empty, MessageType.E_SK2_PRESSED);
            NewKey("SK4", 194, 142, 84, Color.Empty, MessageType.E_SK4_PRESSED);
            NewKey("Menu", 286, 142, 84, Color.Empty, MessageType.E_MENU_PRESSED);
            NewKey("Scan", 10, 178, 84, Color.Empty, MessageType.E_SCAN_PRESSED);
            btYes = NewKey("Yes", 102, 178, 84, Color.Empty, MessageType.E_YES);
            btNo = NewKey("No", 194, 178, 84, Color.Empty, MessageType.E_NO);
            NewKey("Stop", 10, 214, 84, Color.IndianRed, MessageType.E_STOP_PRESSED);
            NewKey("Corr", 102, 214, 84, Color.Khaki, MessageType.E_CORR_PRESSED);
            NewKey("OK", 194, 214, 176, Color.MediumSeaGreen, MessageType.E_OK_PRESSED);

            // switches of host and ECR link
            gbSwitches = new GroupBox();
            gbSwitches.Text = "Connections";
            gbSwitches.Location = new Point(10, 254);
            gbSwitches.Size = new Size(360, 76);
            cbAuthOnline = new CheckBox();
            cbAuthOnline.Text = "Host online";
            cbAuthOnline.Location = new Point(10, 20);
            cbAuthOnline.Size = new Size(170, 22);
            cbAuthOnline.CheckedChanged += delegate { EFTState.bAuthOnline = cbAuthOnline.Checked; };
            cbConnPMS = new CheckBox();
            cbConnPMS.Text = "PMS connection";
            cbConnPMS.Location = new Point(185, 20);
            cbConnPMS.Size = new Size(170, 22);
            cbConnPMS.CheckedChanged += delegate { EFTState.bConnectionPMS = cbConnPMS.Checked; };
            cbConnECR = new CheckBox();
            cbConnECR.Text = "ECR connection";
            cbConnECR.Location = new Point(10, 46);
            cbConnECR.Size = new Size(170, 22);
            cbConnECR.CheckedChanged += delegate { EFTState.bConnectionECR = cbConnECR.Checked; };
            cbPrinter = new CheckBox();
            cbPrinter.Text = "Printer ready";
            cbPrinter.Location = new Point(185, 46);
            cbPrinter.Size = new Size(170, 22);
            cbPrinter.CheckedChanged += delegate { EFTState.printerStatus = cbPrinter.Checked ? 0 : 1; };
            gbSwitches.Controls.Add(cbAuthOnline);
            gbSwitches.Controls.Add(cbConnPMS);
            gbSwitches.Controls.Add(cbConnECR);
            gbSwitches.Controls.Add(cbPrinter);
            Controls.Add(gbSwitches);

            // card
            gbCard = new GroupBox();
            gbCard.Text = "Card";
            gbCard.Location = new Point(380, 34);
            gbCard.Size = new Size(280, 210);
            cbCard = new ComboBox();
            cbCard.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCard.Location = new Point(10, 20);
            cbCard.Size = new Size(260, 22);
            cbCard.SelectedIndexChanged += delegate { FillCurrencies(); };
            cbPIN = new CheckBox();
            cbPIN.Text = "PIN";
            cbPIN.Checked = true;
            cbPIN.Location = new Point(10, 48);
            cbPIN.Size = new Size(80, 22);
            lbLanguage = new Label();
            lbLanguage.Text = "Language";
            lbLanguage.Location = new Point(10, 79);
            lbLanguage.Size = new Size(90, 20);
            cbLanguage = new ComboBox();
            cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLanguage.Location = new Point(105, 76);
            cbLanguage.Size = new Size(70, 22);
            cbLanguage.Items.AddRange(languages);
            lbCurrency = new Label();
            lbCurrency.Text = "Currency";
            lbCurrency.Location = new Point(10, 107);
            lbCurrency.Size = new Size(90, 20);
            cbCurrency = new ComboBox();
            cbCurrency.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCurrency.Location = new Point(105, 104);
            cbCurrency.Size = new Size(70, 22);
            btInsertCard = new Button();
            btInsertCard.Text = "Insert";
            btInsertCard.Location = new Point(10, 134);
            btInsertCard.Size = new Size(125, 28);
            btInsertCard.BackColor = cblinkoff;
            btInsertCard.UseVisualStyleBackColor = false;
            btInsertCard.Click += btInsertCard_Click;
            btRemoveCard = new Button();
            btRemoveCard.Text = "Remove";
            btRemoveCard.Location = new Point(145, 134);
            btRemoveCard.Size = new Size(125, 28);
            btRemoveCard.Click += btRemoveCard_Click;
            lbCard = new Label();
            lbCard.Location = new Point(10, 166);
            lbCard.Size = new Size(260, 34);
            lbTimeoutAutoInsert = new Label();
            lbTimeoutAutoInsert.Location = new Point(185, 79);
            lbTimeoutAutoInsert.Size = new Size(90, 40);
            lbTimeoutAutoInsert.ForeColor = Color.DarkRed;
            lbTimeoutAutoInsert.Visible = false;
            gbCard.Controls.Add(cbCard);
            gbCard.Controls.Add(cbPIN);
            gbCard.Controls.Add(lbLanguage);
            gbCard.Controls.Add(cbLanguage);
            gbCard.Controls.Add(lbCurrency);
            gbCard.Controls.Add(cbCurrency);
            gbCard.Controls.Add(btInsertCard);
            gbCard.Controls.Add(btRemoveCard);
            gbCard.Controls.Add(lbCard);
            gbCard.Controls.Add(lbTimeoutAutoInsert);
            Controls.Add(gbCard);

            // authorisation answer
            gbAuth = new GroupBox();
            gbAuth.Text = "Authorisation";
            gbAuth.Location = new Point(380, 254);
            gbAuth.Size = new Size(280, 76);
            cbStatus = new ComboBox();
            cbStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            cbStatus.Location = new Point(10, 20);
            cbStatus.Size = new Size(260, 22);
            foreach (StatusMsg.StatusDesc d in StatusMsg.StatusDescTable)
            {
                if (d.statusCode == 0)  // "display until here"
                    break;
                cbStatus.Items.Add(new StatusItem(d));
            }
            if (cbStatus.Items.Count > 0)
                cbStatus.SelectedIndex = 0;
            btApprove = new Button();
            btApprove.Text = "Approve";
            btApprove.Location = new Point(10, 46);
            btApprove.Size = new Size(125, 24);
            btApprove.Click += delegate { Approve(); };
            btDecline = new Button();
            btDecline.Text = "Decline";
            btDecline.Location = new Point(145, 46);
            btDecline.Size = new Size(125, 24);
            btDecline.Click += delegate { Decline(); };
            gbAuth.Controls.Add(cbStatus);
            gbAuth.Controls.Add(btApprove);
            gbAuth.Controls.Add(btDecline);
            Controls.Add(gbAuth);

            // timers: MessageHandler and profile automation / blinking
            mhTimer = new Timer();
            mhTimer.Tick += mhTimer_Tick;
            tmAuto = new Timer();
            tmAuto.Interval = 500;
            tmAuto.Tick += tmAuto_Tick;

            Controls.Add(menu);
            MainMenuStrip = menu;
            Text = "TRM Simulator";
            ClientSize = new Size(670, 340);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(20, 20);

            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
