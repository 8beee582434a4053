/*
 * Implements the action and guard handlers of the EFTDriver state machine in the terminal
 * simulator. OnEvent passes each incoming message to OnEventSm, which calls these handlers; each
 * handler returns a small integer trigger that selects the next transition. The handlers share
 * state mostly through static holders: EFTmsgValues carries request and reply fields, EFTState
 * carries reader, device, amount and receipt state, and Globals.mh sends messages and arms timers.
 * Replies go to Globals.activeDriver, while internal follow-up events and timers target this
 * driver. Handlers that only set fields, such as SetErrorTimeout or SaveTIPAmount, must run before
 * the handler that sends or uses those fields.
 */
namespace TRMSimulator
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;

	#region Base Class for EFT SM

    /// <summary>
    /// Base Class for EFT SM
    /// </summary>
    public partial class EFTDriver : MessageTarget
    {
        /// <summary>
        /// Event Handling for EFT SM
        /// </summary>
        /// <param name="msg">the incoming message</param>
        /// <returns></returns>
		public new bool OnEvent(Message msg)
		{
			// b stays false when OnEventSm throws, so an event whose handler failed is reported as
			// not handled.
			bool b = false;
            // smLog is cleared for every event, so the log printed below holds only this event's
            // trace; a log of length 0 or 1 is not printed.
            this.smLog = "";
			try
			{
				b = this.OnEventSm(msg.type, msg);
			}
			catch (Exception e)
			{
				// Exceptions from any handler are caught here and logged at level 1, so one
				// failing event does not stop the processing of later messages.
				DebugPrint.Print(1, "OnEventSm: {0}", e.ToString());
			}
			if (this.smLog.Length > 1) { DebugPrint.Print(this.debugSM, this.smLog); }
			return b;
		}

        /// <summary>
        /// Get actual driver class name
        /// </summary>
        /// <returns></returns>
		public new string GetClassName()
		{
			return "EFTDriver";
		}

        /// <summary>
        /// Get actual driver class state name
        /// </summary>
        /// <returns></returns>
		public new string GetStateName()
		{
            return StateName(this.state);
		}

        /// <summary>
        /// Get actual driver class state
        /// </summary>
		public StateType eftstate 
		{
			get { return this.state; }
		}


		#region Kiosk Api-Functions

        /// <summary>
        /// Device Status
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int EvalDeviceStatus(Message msg)
		{
			// Returns 1 for every device state other than open, including busy and unbusy. In the
			// open state a vending configuration gives 3 and a kiosk configuration gives 2.
			if (EFTState.DeviceState == EFTState.DeviceStateType.open)
			{
				// after FCL overall Open always Inactive!
				// Busy if input
				if (EFTSettings.isVending())
				{
					return 3; //EFTv passive+vending
				}
				return 2; // EFTv Kiosk+passive
			}
			return 1; // default closed
		}

        /// <summary>
        /// start DelayTimer (delay depending on state)
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int StartDelayTimer(Message msg)
		{
			// Any state not listed below uses 10000, so an E_TIMER is armed for this driver on
			// every call.
			int to = 10000;
			switch (this.state)
			{
				case StateType.S_OPENING:
					to = EFTTimers.OpeningTime;
					break;
				case StateType.S_CLOSING:
					to = EFTTimers.ClosingTime;
					break;
				case StateType.S_DCCEXRATE_TC:
					to = EFTTimers.Timeout_short;
					break;
			}
            Globals.mh.SetTimer(to, MessageType.E_TIMER, this);
			return 1;
		}

        /// <summary>
        /// start StartTimeoutTimer (depending on state)
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int StartTimeoutTimer(Message msg)
		{
			// The default of 10000 applies to any state that has no case below.
			int to = 10000;
            switch (this.state)
			{
				case StateType.S_WAIT_AMOUNT:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_XACT_REVERSAL:
					to = 1000;
					break;
				case StateType.S_INIT_XACT:
                case StateType.S_XACT_WAIT_CARD:
                    // trxTimeout from the request sets the card-wait time. A value of 0 uses the
                    // one-minute timer. A value of 9999 sets to to 0, so the timer is cleared
                    // below. Any other value is multiplied by 1000, e.g. 45 becomes 45000.
                    if (EFTmsgValues.trxTimeout == 0)
                    {
                        to = EFTTimers.Timeout_1min;
                    }
                    else if (EFTmsgValues.trxTimeout == 9999)
                    {
                        to = 0;
                    }
                    else
                    {
                        to = EFTmsgValues.trxTimeout * 1000;
                    }
                    break;
				case StateType.S_WAIT_OK:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_TIP:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_WAIT_OK_DCC:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_DCC_WAIT_PHASE2:
					to = 30000;
					break;
                case StateType.S_WAIT_CARD_RECOGNIZED:
                    to = 1500;
                    break;
                case StateType.S_INIT_XACT_WAIT_CARD_RECOGNIZED:
                    to = 1500;
                    break;
                case StateType.S_WAIT_AUTH:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_WAIT_COMMIT_CARD:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_WAIT_COMMIT:
					to = EFTTimers.Timeout_1min;
					break;
				case StateType.S_ABORTED:
					to = EFTTimers.Timeout_short;
					break;
				case StateType.S_ABORTED_CARD_VM:
					to = 35000;
                    break;
                case StateType.S_WAIT_CARD_REMOVE_VM:
                    to = 35000;
                    break;
				case StateType.S_END_COMMIT:
					to = EFTTimers.Timeout_short;
					break;
				case StateType.S_END_COMMIT_NOK:
					to = EFTTimers.Timeout_short;
					break;
				case StateType.S_DCC_WAIT_CURR:
					to = 35000;
					break;
                case StateType.S_XACT_DEBIT_PREAUTH:
                    to = 1000;
                    break;

			}
			// A timeout of zero or less clears any pending E_TIMER instead of arming one, so the
			// wait has no time limit.
			if (to > 0)
			{
				Globals.mh.SetTimer(to, MessageType.E_TIMER, this);
			}
			else
			{
				Globals.mh.ClearTimer(MessageType.E_TIMER, this);
			}
			return 1;
		}

        /// <summary>
        /// start CommitTimer
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int StartCommitTimer(Message msg) 
		{
			// Arms a timer of type EFT_M_COMMIT_RESPONSE rather than E_TIMER, so this driver gets
			// a commit response event after Timeout_short. StopTimer does not cancel it. If
			// Timeout_short is 0 or less, nothing is scheduled.
			int to = EFTTimers.Timeout_short;
			if (to > 0)
			{
				Globals.mh.SetTimer(to, MessageType.EFT_M_COMMIT_RESPONSE, this);
			}
			return 1;
		}

        /// <summary>
        /// sending CommitResponse-message 
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendCommitResponse(Message msg)
		{
			// Unlike StartCommitTimer, this sends the commit response to the active driver at
			// once.
			Globals.mh.MsgSend(MessageType.EFT_M_COMMIT_RESPONSE, Globals.activeDriver);
			return 1;
		}

        /// <summary>
        /// start ECR-Timeout-Timer
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int StartECRTimeoutTimer(Message msg)
        {
            // The ECR timeout is a fixed 5000, whatever the state.
            int to = 5000;

            Globals.mh.SetTimer(to, MessageType.E_TIMER, this);
            return 1;
        }

        /// <summary>
        /// start Disp-Timeout-Timer
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int StartDispTimeoutTimer(Message msg)
        {
            int to = 5000;

            // In the two paymit states the wait comes from the parsed request's TimeOut multiplied
            // by 1000, e.g. 60 gives 60000. paymitRequest is created by ProcessDeviceAccess, so
            // these states rely on it having run first.
            if (this.state == StateType.S_PAYMIT_INIT)
            {
                to = EFTmsgValues.paymitRequest.TimeOut * 1000;
            }
            if (this.state == StateType.S_PAYMIT_SCANNED)
            {
                to = EFTmsgValues.paymitRequest.TimeOut * 1000;
            }

            Globals.mh.SetTimer(to, MessageType.E_TIMER, this);
            return 1;
        }

        /// <summary>
        /// start Beleg-Timeout-Timer
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int StartBelegTimeoutTimer(Message msg)
        {
            int to = 5000;

            Globals.mh.SetTimer(to, MessageType.E_TIMER, this);
            return 1;
        }

        /// <summary>
        /// start Paymit-Timeout-Timer
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int StartPaymitTimer(Message msg)
        {
            int to;
            // The timeout is drawn from EFTProfiles for the Paymit profile entry and multiplied by
            // 1000, so successive runs can wait different times.
            to = EFTProfiles.GetRandomTimeout(EFTProfiles.ProfileEntry.Paymit) * 1000;

            Globals.mh.SetTimer(to, MessageType.E_TIMER, this);
            return 1;
        }

        /// <summary>
        /// clear timeout timer
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int StopTimer(Message msg)
		{
			// Only this driver's E_TIMER is cleared; a pending EFT_M_COMMIT_RESPONSE timer stays
			// armed.
			Globals.mh.ClearTimer(MessageType.E_TIMER, this);
			return 1;
		}

        /// <summary>
        /// sending Open-Response
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendOpenReply(Message msg)
		{
			Globals.mh.MsgSend(MessageType.EFT_M_OPEN_RESPONSE, Globals.activeDriver);
			return 1;
		}

		/// <summary>
		/// Sends the close response to the active driver and always returns trigger 1.
		/// </summary>
		protected int SendCloseReply(Message msg)
		{
			Globals.mh.MsgSend(MessageType.EFT_M_CLOSE_RESPONSE, Globals.activeDriver);
			return 1;
		}


        /// <summary>
        /// Answers a balance request one reply at a time. Type 16 starts a sequence and resets the
        /// brand counter. Each type 1 request reports the next active brand, and reply type 0
        /// signals that no brands are left. Type 0 returns trigger 2 at once without sending a
        /// record. Any other type sends a record with whatever balanceReplyType was left from
        /// before.
        /// </summary>
        protected int ProcessBalanceReq(Message msg)
        {
            this.actualBalanceRequestType = EFTmsgValues.balanceRequestType;
            if (EFTmsgValues.balanceRequestType == 0)
            {
                return 2;
            }
            else if (EFTmsgValues.balanceRequestType == 16)
            {
                this.actualBalanceRequestType = 16;
                this.subsequentBalanceRequestCount = 0;
                EFTmsgValues.balanceReplyType = 1;
            }
            else if (EFTmsgValues.balanceRequestType == 1)
            {
                // Example with two active brands: after type 16, the first type 1 reports brand 0
                // and the second reports brand 1, leaving the counter at 2. A third type 1 gets
                // reply type 0.
                if (Cards.activeBrands.Count > this.subsequentBalanceRequestCount)
                {
                    EFTmsgValues.balancedCard.brand = Cards.activeBrands[this.subsequentBalanceRequestCount++];
                    EFTmsgValues.balanceReplyType = 2;
                }
                else
                {
                    EFTmsgValues.balanceReplyType = 0;
                }
            }

            Globals.mh.MsgSend(MessageType.EFT_M_BALANCE_RECORD, Globals.activeDriver);

            return 1;
        }

        /// <summary>
        /// Clears the transactions held in all brands and advances BookingPeriod by one, so later
        /// bookings fall into the next period.
        /// </summary>
        protected int ClearBalancedValues(Message msg)
        {
            Cards.ClearTransactionsInBrands();
            EFTState.BookingPeriod += 1;

            return 1;
        }

        /// <summary>
        /// Follows the same sequence as ProcessBalanceReq, except that type 0 also starts a
        /// sequence, like type 16. When a type 1 request finds no brand left, the balanced values
        /// are cleared as well.
        /// </summary>
        protected int ProcessBalanceReqTA(Message msg)
        {
            bool clearMemory = false;
            if (EFTmsgValues.balanceRequestType == 0)
            {
                this.actualBalanceRequestType = 0;
                this.subsequentBalanceRequestCount = 0;
                EFTmsgValues.balanceReplyType = 1;
            }
            else if (EFTmsgValues.balanceRequestType == 16)
            {
                this.actualBalanceRequestType = 16;
                this.subsequentBalanceRequestCount = 0;
                EFTmsgValues.balanceReplyType = 1;
            }
            else if (EFTmsgValues.balanceRequestType == 1)
            {
                if (Cards.activeBrands.Count > this.subsequentBalanceRequestCount)
                {
                    EFTmsgValues.balancedCard.brand = Cards.activeBrands[this.subsequentBalanceRequestCount++];
                    EFTmsgValues.balanceReplyType = 2;
                }
                else
                {
                    EFTmsgValues.balanceReplyType = 0;
                    clearMemory = true;
                }
            }

            // The final record is sent before ClearBalancedValues runs, so the last reply still
            // goes out first. Trigger 2 then marks the end of the balance.
            Globals.mh.MsgSend(MessageType.EFT_M_BALANCE_RECORD, Globals.activeDriver);
            if (clearMemory)
            {
                this.ClearBalancedValues(null);
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// Trigger 3 only while the device is closed; any other device state gives 4.
        /// </summary>
        protected int IsBalanceAllowed(Message msg)
        {
            if (EFTState.DeviceState == EFTState.DeviceStateType.closed)
            {
                return 3;
            }
            return 4;
        }

        protected int IsBalanceOk(Message msg)
        {
            // IsBalanceOk and IsInitOk both test bConnectionPMS: 5 when it is set, 6 otherwise.
            if (EFTState.bConnectionPMS)
            {
                return 5;
            }
            return 6;
        }

        protected int IsInitOk(Message msg)
        {
            if (EFTState.bConnectionPMS)
            {
                return 5;
            }
            return 6;
        }

		/// <summary>
		/// set Display Status for actual SM State
		/// </summary>
		/// <param name="msg">the incoming trigger message</param>
		/// <returns>the next trigger</returns>
        protected int SetDisplay(Message msg)
		{
			// Updates both the status display and the main form with the current state and an
			// empty text.
			StatusDisplay.SetEFTStateDisplay(this.state, "");
			MainForm.SetEFTStateDisplay(this.state, "");
			return 1;
		}
		#endregion

		#region init

        /// <summary>
        /// Takes over the inserted card's language. A status message is sent only when the language
        /// actually changes, so repeated calls with the same language send nothing.
        /// </summary>
        protected int SetCardLang(Message msg)
        {
            if (EFTState.actualLanguage != EFTState.cardLanguage)
            {
                EFTState.actualLanguage = EFTState.cardLanguage;
                Globals.mh.MsgSend(MessageType.EFT_M_SEND_STATUS, Globals.activeDriver);
            }

            return 1;
        }

        /// <summary>
        /// Marks DCC as selected in every case. Trigger 2 is returned only when dccFlag equals
        /// EFT_DCC_USED, otherwise 1.
        /// </summary>
        protected int SetDCCSelectedAndSwitchPhase(Message msg)
        {
            EFTmsgValues.dccSelected = 1;
            if (EFTmsgValues.dccFlag == (int) EFT_DCC_FLAG.EFT_DCC_USED)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// A positive dccAckFlag keeps DCC and gives trigger 1. Otherwise the selection and flag
        /// are reset to unused, so later handlers treat the transaction as non-DCC, and trigger 2
        /// follows.
        /// </summary>
        protected int IsDCC(Message msg)
        {
            if (EFTmsgValues.dccAckFlag > 0)
            {
                return 1;
            }

            EFTmsgValues.dccSelected = 0;
            EFTmsgValues.dccFlag = (int) EFT_DCC_FLAG.EFT_DCC_UNUSED;
            return 2;
        }

        /// <summary>
        /// Brands are configured before SetupControls, so the form's controls reflect the new brand
        /// setup.
        /// </summary>
        protected int DoConfig(Message msg)
        {
            Globals.ConfigBrands();
            Globals.mainForm.SetupControls();

            return 1;
        }

		/// <summary>
		/// Trigger 3 when the device-control command is EFT_DCA_TC_CONFIGINIT, 4 for any other
		/// command.
		/// </summary>
		protected int IsInitAlso(Message msg)
		{
			if (EFTmsgValues.dcControlCommand == (int) VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_CONFIGINIT)
			{
				return 3;
			}
			return 4;
		}

        /// <summary>
        /// Set access to kiosk busy
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SetBusy(Message msg)
		{
			EFTState.DeviceState = EFTState.DeviceStateType.busy;
			return 1;
		}

        /// <summary>
        /// Reset access to kiosk busy
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int ResetBusy(Message msg)
        {
            EFTState.DeviceState = EFTState.DeviceStateType.unbusy;
            return 1;
        }

        /// <summary>
        /// Processing of DeviceAccess-message
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int ProcessDeviceAccess(Message msg)
        {
            // Only the device-access id "paymit" is handled, by exact, case-sensitive comparison.
            // Any other id gets a response with controlResult 255.
            if (EFTmsgValues.daId == "paymit")
            {
                // A new request object is created for each access and replaces the one that
                // StartDispTimeoutTimer reads.
                EFTmsgValues.paymitRequest = new PaymitCValue();
                // When the data cannot be parsed, the reply carries controlResult 0 and the
                // re-serialised request, and no internal paymit event is raised.
                if (EFTmsgValues.paymitRequest.SetPaymitValues(EFTmsgValues.daData) == false)
                {
                    EFTmsgValues.controlResult = 0;
                    EFTmsgValues.daData = EFTmsgValues.paymitRequest.GetPaymitString();
                    Globals.mh.MsgSend(MessageType.EFT_M_DEVICE_ACCESS_RESP, Globals.activeDriver);
                    return 1;
                }

                // A fresh response object is created before dispatching, so the reply handlers
                // fill only the fields of the current request.
                EFTmsgValues.paymitResponse = new PaymitCValue();

                // The three functions are posted to this driver as internal events, not to the
                // active driver. A function not listed here raises no event, and this handler
                // sends no reply for it.
                switch (EFTmsgValues.paymitRequest.function)
                {
                    case PaymitCValue.Functions.Initiate:
                        Globals.mh.MsgSend(MessageType.EFT_M_PAYMIT_INIT, this);
                        break;
                    case PaymitCValue.Functions.Request:
                        Globals.mh.MsgSend(MessageType.EFT_M_PAYMIT_REQ, this);
                        break;
                    case PaymitCValue.Functions.Abort:
                        Globals.mh.MsgSend(MessageType.EFT_M_PAYMIT_ABORT, this);
                        break;
                }
            }
            else
            {
                EFTmsgValues.controlResult = 255;
                Globals.mh.MsgSend(MessageType.EFT_M_DEVICE_ACCESS_RESP, Globals.activeDriver);
            }

			return 1;
		}

        /// <summary>
        /// Sending answer buzzer (access to external device currently not possible
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendPaymitNotAllowed(Message msg)
		{
            // Each paymit reply handler sets one or two fields on paymitResponse and then calls
            // SendPaymitResponse. Fields it does not set keep the values of the response object
            // created in ProcessDeviceAccess.
            EFTmsgValues.paymitResponse.ErrorCode = "F5";
			this.SendPaymitResponse();
			return 1;
        }

        protected int PaymitInitResponse(Message msg)
        {
            EFTmsgValues.paymitResponse.ErrorCode = "00";
            this.SendPaymitResponse();
            return 1;
        }

        protected int SendPaymitAborted(Message msg)
        {
            EFTmsgValues.paymitResponse.ErrorCode = "E9";
            this.SendPaymitResponse();
            return 1;
        }

        protected int SendPaymitNotAccepted(Message msg)
        {
            // Only ConsDataPaym is set here; ErrorCode keeps whatever value the response already
            // holds. The same applies to SendPaymitOpen.
            EFTmsgValues.paymitResponse.ConsDataPaym = "10";
            this.SendPaymitResponse();
            return 1;
        }

        protected int SendPaymitOpen(Message msg)
        {
            EFTmsgValues.paymitResponse.ConsDataPaym = "20";
            this.SendPaymitResponse();
            return 1;
        }

        protected int SendPaymitOther(Message msg)
        {
            EFTmsgValues.paymitResponse.ErrorCode = "E5";
            this.SendPaymitResponse();
            return 1;
        }

        protected int SendPaymitResult(Message msg)
        {
            EFTmsgValues.paymitResponse.ErrorCode = "00";
            EFTmsgValues.paymitResponse.ConsDataPaym = "00";
            // The loyalty data is derived from the customer stored in paymitCustomer.
            EFTmsgValues.paymitResponse.ConsDataLoyalty = Globals.GetPaymitLoyality(EFTmsgValues.paymitCustomer);

            this.SendPaymitResponse();
            return 1;
        }

        protected int InsertPaymitCard(Message msg)
        {
            // Stops the form's auto-insert countdown and button blinking before any card is
            // loaded.
            Globals.mainForm.lbTimeoutAutoInsert.Visible = false;
            Globals.mainForm.autoRemove = -1;
            Globals.mainForm.btInsertCard.BackColor = Globals.mainForm.cblinkoff;
            
            // A card is loaded only when the reader is empty, so a card already inserted is never
            // replaced. The card is Cards.GetCardType(28, 1), loaded with language "de" and
            // currency "CHF".
            if (EFTState.ReaderState == EFTState.ReaderStateType.empty)
            {
                EFTState.LoadCard(Cards.GetCardType(28, 1), true, "de", "CHF");
            }
            return 1;
        }

        /// <summary>
        /// Common sender for every paymit reply. It serialises the response into daData, sets
        /// controlResult 0 and sends the device-access response to the active driver. Callers must
        /// set the response fields first.
        /// </summary>
        protected void SendPaymitResponse()
        {
            EFTmsgValues.daData = EFTmsgValues.paymitResponse.GetPaymitString();
            EFTmsgValues.controlResult = 0;
            Globals.mh.MsgSend(MessageType.EFT_M_DEVICE_ACCESS_RESP, Globals.activeDriver);
        }

        /// <summary>
        /// Builds a 40-character receipt line with s1 on the left and s2 on the right, filling the
        /// gap with spaces. For example, "Trm-Id:" (7 chars) and a 4-char id get 29 spaces between
        /// them. If both together are 40 chars or longer, the loop does not run and they are joined
        /// directly.
        /// </summary>
        protected string SetLine(string s1, string s2)
        {
            string s = s1;
            for (int i = 0, len = 40 - s1.Length - s2.Length; i < len; i++)
                s += " ";

            s += s2;

            return s;
        }

        /// <summary>
        /// Puts a space between every pair of characters, e.g. "VISA" becomes "V I S A"; n input
        /// characters give 2n-1 output characters.
        /// </summary>
        protected string SetLineSpaced(string s1)
        {
            string s = s1.Substring(0, 1);
            for (int i = 1; i < s1.Length; i++)
                s += " " + s1.Substring(i, 1);

            return s;
        }

		#region receipt
        protected int PrintReceipt(Message msg)
        {
            Globals.mh.MsgSend(MessageType.EFT_M_EFT_PRINT_REQ, Globals.activeDriver);
            return 1;
        }

		/// <summary>
		/// Rebuilds the receipt from scratch. It holds a heading, the current date and time spaced
		/// out, the terminal id and language, then each listed active brand's name followed by one
		/// AID line per card of that brand.
		/// </summary>
		protected int ConstructInitReceipt(Message msg)
		{
			EFTState.Receipt.Clear();
    
			EFTState.Receipt.Add("***  I n i t i a l i s i e r u n g ***");
			EFTState.Receipt.Add("");
            // The "G" pattern with de-DE gives day.month.year followed by hours:minutes:seconds,
            // whatever the machine's own culture.
            string n = DateTime.Now.ToString("G", CultureInfo.CreateSpecificCulture("de-DE"));
            EFTState.Receipt.Add(SetLineSpaced(n));
			EFTState.Receipt.Add("");
			EFTState.Receipt.Add(SetLine("Trm-Id:", EFTSettings.TID));
			EFTState.Receipt.Add(SetLine("Trm-Sprache:", EFTSettings.trmLanguage));

            // x holds the previous brand id, so consecutive brands with the same id are listed
            // once. Because x starts at 0, a brand whose id is 0 is not listed.
            int x = 0;
			foreach (Cards.Brand b in Cards.activeBrands)
			{
                if (x != b.id)
                {
                    x = b.id;
                    EFTState.Receipt.Add(SetLineSpaced(b.brandname));
                    
                    Cards.Card[] cards = Cards.GetCards(b.id);
                    foreach (Cards.Card c in cards)
                    {
                        EFTState.Receipt.Add(SetLine("  AID:", c.aid));
                    }
                }
            }
			EFTState.Receipt.Add("");
            return 1;
        }

        /// <summary>
        /// Rebuilds the receipt with a fixed header and one line per entry of
        /// Currency.DCCRateTable. Each line shows one unit of the entry's currency against its rate
        /// in currency1.
        /// </summary>
        protected int ConstructDCCExRateReceipt(Message msg)
        {
            EFTState.Receipt.Clear();

            EFTState.Receipt.Add("|--------------------------------------|");
            EFTState.Receipt.Add("|                                      |");
            EFTState.Receipt.Add("|     T e s t   C o m p a n y   A G    |");
            EFTState.Receipt.Add("|                                      |");
            EFTState.Receipt.Add("|            1234 Testingen            |");
            EFTState.Receipt.Add("|                                      |");
            EFTState.Receipt.Add("|--------------------------------------|");
            EFTState.Receipt.Add("   D C C   e x c h a n g e   r a t e s  ");
            EFTState.Receipt.Add("         S I X   M u l t i p a y        ");
            EFTState.Receipt.Add(" 2% markup included in the exchange rate");
            EFTState.Receipt.Add("");
            string s;
            DateTime d = DateTime.Now;
            // The validity date is today's date in de-DE short date format.
            s = "Validity date:                " + d.ToString("d", CultureInfo.CreateSpecificCulture("de-DE"));
            EFTState.Receipt.Add(s);
            EFTState.Receipt.Add("");
            int exp;
            double r;
            string rateFormat;
            string localCurrency, unitFormat, currencyName, code;
            int _MAXLEN, l;

            int len0;

            foreach (Currency.DCCRateEntry e in Currency.DCCRateTable)
            {
                localCurrency = EFTConfig.currency1;
                exp = Currency.getExp(e.code);
                unitFormat = "F" + exp;
                r = (double)e.rate;
                len0 = e.len;
                rateFormat = "F9";
                currencyName = e.name;
                // Names longer than 13 characters are cut to 12 plus a dot, e.g. "Hong Kong
                // Dollar" becomes "Hong Kong Do.". The format below pads every name to a
                // 14-character column.
                _MAXLEN = 14;
                if (currencyName.Length > _MAXLEN - 1)
                {
                    currencyName = currencyName.Substring(0, _MAXLEN - 2) + ".";
                }

                code = e.code;
                l = _MAXLEN;
                // The fields are the padded name, the code, and one unit with the currency's
                // exponent as decimals, left-aligned in 5 (exponent 2 gives 1.00). Then come "=",
                // the local currency and the rate with nine decimals. These numbers use the
                // current culture, unlike the date.
                s = string.Format("{0,-" + l + "}{1} {2,-5}= {3} {4}", currencyName, code, (1d).ToString(unitFormat), localCurrency, r.ToString(rateFormat));
                EFTState.Receipt.Add(s);
            }
            EFTState.Receipt.Add("");
            return 1;
        }


		#endregion

		#region ReleaseApp
		/// <summary>
		/// Closes the reader only when it is empty; any other reader state is left unchanged.
		/// </summary>
		protected int SetReaderClosed(Message msg)
		{
			if (EFTState.ReaderState == EFTState.ReaderStateType.empty)
			{
				EFTState.ReaderState = EFTState.ReaderStateType.closed;
			}
			return 1;
		}
		#endregion

		#region general Kiosk Status
		#region open
		/// <summary>
		/// Reopens only a closed reader, moving it to empty; any other reader state is left
		/// unchanged.
		/// </summary>
		protected int SetReaderOpen(Message msg)
		{
			if (EFTState.ReaderState == EFTState.ReaderStateType.closed)
			{
				EFTState.ReaderState = EFTState.ReaderStateType.empty;
			}
			return 1;
		}
		#endregion

		#region ReaderState

		/// <summary>
		/// Sets the reader state to fit the current state-machine state. After open, abort and both
		/// commit ends, a vending setup keeps the reader closed and a kiosk setup leaves it empty.
		/// Most cases also reset cardProcessingInfo, but S_INIT_XACT, S_XACT_WAIT_CARD and S_PAT
		/// keep it. States not listed change nothing.
		/// </summary>
		protected int SetReaderState(Message msg)
		{
			switch (this.state)
			{
				case StateType.S_CLOSED:
					EFTState.ReaderState = EFTState.ReaderStateType.closed;
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_OPEN:
					if (EFTSettings.isVending())
					{
						EFTState.ReaderState = EFTState.ReaderStateType.closed;
					}
					else
					{
						EFTState.ReaderState = EFTState.ReaderStateType.empty;
					}
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_ABORTED:
					if (EFTSettings.isVending())
					{
						EFTState.ReaderState = EFTState.ReaderStateType.closed;
					}
					else
					{
						EFTState.ReaderState = EFTState.ReaderStateType.empty;
					}
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_OPEN_VM:
					EFTState.ReaderState = EFTState.ReaderStateType.empty;
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_INIT_XACT:
                case StateType.S_XACT_WAIT_CARD:
					EFTState.ReaderState = EFTState.ReaderStateType.empty;
					break;
				case StateType.S_WAIT_COMMIT:
					EFTState.ReaderState = EFTState.ReaderStateType.closed;
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_END_COMMIT:
					if (EFTSettings.isVending())
					{
						EFTState.ReaderState = EFTState.ReaderStateType.closed;
					}
					else
					{
						EFTState.ReaderState = EFTState.ReaderStateType.empty;
					}
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_END_COMMIT_NOK:
					if (EFTSettings.isVending())
					{
						EFTState.ReaderState = EFTState.ReaderStateType.closed;
					}
					else
					{
						EFTState.ReaderState = EFTState.ReaderStateType.empty;
					}
					EFTState.cardProcessingInfo = EFTState.CardProcessingInfo.Empty;
					break;
				case StateType.S_PAT:
					EFTState.ReaderState = EFTState.ReaderStateType.closed;
					break;
			}
			return 1;
		}

		#endregion

		#region Status

        /// <summary>
        /// Sending Status-Message with actual status
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendStatus(Message msg)
		{
			Globals.mh.MsgSend(MessageType.EFT_M_SEND_STATUS, Globals.activeDriver);
			return 1;
		}

        /// <summary>
        /// sending status reply DC-Open
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
        protected int SendStatusA5(Message msg)
        {
            // Sets deviceState2 to stop, then sends the second status message.
            EFTState.deviceState2 = EFTState.DeviceStateType2.stop;
            Globals.mh.MsgSend(MessageType.EFT_M_SEND_STATUS2, Globals.activeDriver);

            return 1;
        }

        /// <summary>
        /// sending transaction-error not-allowed
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendNotAllowed(Message msg)
		{
			// Sets code 508 and the matching text from StatusMsg before sending, so the error
			// message carries both.
			EFTmsgValues.errorStatusCode = 508;
			EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(508);
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}

        /// <summary>
        /// sending transaction-error try-again-later
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendTryLater(Message msg)
		{
			EFTmsgValues.errorStatusCode = 506;
			EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(506);
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}

        /// <summary>
        /// sending Xact-Response
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SendXactResponse(Message msg)
		{
			// The authorised amount starts as the requested amount. With any positive
			// partialApprovalCap exactly 100 is deducted, whatever the cap's value, e.g. 1000
			// becomes 900.
			EFTState.AuthAmount = EFTmsgValues.reqAmount;
			if (EFTmsgValues.partialApprovalCap > 0)
			{
				EFTState.AuthAmount -= 100;
			}
			// booking record
			Globals.dataBase.CreateTransaction();
			// The transaction record is created before the response is sent.
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_RESPONSE, Globals.activeDriver);
			return 1;
		}
        protected int SendProcessNotificationDCC(Message msg)
        {
            // Takes the requested amount without the partial-approval deduction used in
            // SendXactResponse.
            EFTState.AuthAmount = EFTmsgValues.reqAmount;

            Globals.mh.MsgSend(MessageType.EFT_M_PROC_NOTI_DCC, Globals.activeDriver);
            return 1;
        }

        protected int SendProcessNotificationLoy(Message msg)
        {
            Globals.mh.MsgSend(MessageType.EFT_M_PROC_NOTI_LOY, Globals.activeDriver);
            return 1;
        }

        /// <summary>
        /// A vending setup returns trigger 2 before any booking or message is made. Otherwise the
        /// transaction is booked and the response sent. The result is trigger 1 if the card is
        /// already ejected and 3 if it is still in the reader.
        /// </summary>
        protected int SendXactResponse2(Message msg)
        {
            EFTState.AuthAmount = EFTmsgValues.reqAmount;
            if (EFTmsgValues.partialApprovalCap > 0)
            {
                EFTState.AuthAmount -= 100;
            }
            if (EFTSettings.isVending())
            {	// vending
                return 2;
            }

			// booking record
			Globals.dataBase.CreateTransaction();
            Globals.mh.MsgSend(MessageType.EFT_M_XACT_RESPONSE, Globals.activeDriver);
            if (EFTState.ReaderState == EFTState.ReaderStateType.ejected)
            {
                return 1;
            }
            return 3;
        }

        /// <summary>
        /// Looks up the original transaction by RefNumber. A requested amount of 0, or one equal to
        /// the original, reverses the full original amount. For example, an original of 1500 with a
        /// request of 0 or 1500 books a reversal of 1500, while a request of 1000 gets error 606
        /// with ": Amount wrong" appended. Trigger 1 on success, 2 on any error.
        /// </summary>
        protected int ProcessStorno(Message msg)
        {
            if (Globals.dataBase.GetOrigValuesForReversal(EFTState.RefNumber))
            {
                if (EFTmsgValues.reqAmount == 0 || EFTmsgValues.reqAmount == EFTState.TrxAmountOrig)
                {
                    // The card of the last transaction is reloaded, and no PIN is required for the
                    // reversal.
                    EFTState.loadedCard = EFTState.LastLoadedCard;
                    EFTState.bPINrerquired = false;
                    EFTState.AuthAmount = EFTState.TrxAmountOrig;
                    // booking record
                    Globals.dataBase.CreateReversalTransaction();
                    Globals.mh.MsgSend(MessageType.EFT_M_XACT_RESPONSE, Globals.activeDriver);
                    return 1;
                }
                else
                {
                    DebugPrint.Print(2, "[ProcessStorno] Amount of reversal not equal Original Amount");
                    EFTmsgValues.errorStatusCode = 606;
                    EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(606) + ": Amount wrong";
                    Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
                    return 2;
                }
            }
            else
            {
                EFTmsgValues.errorStatusCode = 606;
                EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(606);
                Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
                return 2;
            }
        }

        /// <summary>
        /// Looks up the original by TrxSeqNum. The new amount may be equal to or lower than the
        /// original: an original of 5000 allows 3000 or 5000, while 6000 gets error 602. An
        /// original that is not found gets error 610. Trigger 1 on success, 2 on error.
        /// </summary>
        protected int ProcessDebitPreauth(Message msg)
        {
            if (Globals.dataBase.GetOrigValuesForDebitPreauth(EFTState.TrxSeqNum.ToString()))
            {
                // The last card and the PIN flag are set before the amount check, so they stay set
                // even when the amount is rejected.
                EFTState.loadedCard = EFTState.LastLoadedCard;
                EFTState.bPINrerquired = false;
                if (EFTmsgValues.reqAmount <= EFTState.TrxAmountOrig)
                {
                    EFTState.AuthAmount = EFTmsgValues.reqAmount;
                }
                else
                {
                    DebugPrint.Print(2, "[ProcessDebitPreauth] Amount of debit-preauth is bigger than Original Amount");
                    EFTmsgValues.errorStatusCode = 602;
                    EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(602);
                    Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
                    return 2;
                }
                // booking record
                Globals.dataBase.CreateDebitPreauthTransaction();
                Globals.mh.MsgSend(MessageType.EFT_M_XACT_RESPONSE, Globals.activeDriver);
                return 1;
            }
            else
            {
                EFTmsgValues.errorStatusCode = 610;
                EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(610);
                Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
                return 2;
            }
        }

        /// <summary>
        /// sending transaction-error abortet-by-times-out
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int SetErrorTimeout(Message msg)
		{
			// Only sets code 605 and its text; a later sending handler such as SendXactError
			// reports them.
			EFTmsgValues.errorStatusCode = 605;
			EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(605);

			return 1;
		}

		#region Card
		#region check Currency

        /// <summary>
        /// Testing the currency-depending functions, call currency-mask, dcc, loyalty 
        /// </summary>
        /// <param name="msg">the incoming trigger message</param>
        /// <returns>the next trigger</returns>
		protected int TestCurrencyAndDCCAndLoy(Message msg)
		{
            // Returns 3 when the card's brand is not configured or the amount currency is not
            // accepted. It returns 2 when DCC applies, 4 for loyalty mode on brand 28 with loyalty
            // data, and 1 when the transaction goes on in the requested currency.
            int brand = EFTState.loadedCard.brandid;
            // configure by priority
            EFTConfig.ConfigBrand configBrand = EFTConfig.FindBrand(brand);
            if (configBrand == null) // not configured
            {
                return 3;
            }
            // call DCC from original-card-currency into local-currency
            if (configBrand.hasDCC && EFTmsgValues.dccFlag > 0 
                && configBrand.localCurrency == EFTmsgValues.amountCurrency
                && EFTState.cardCurrency != EFTConfig.currency1)
            {
                // DCC applies only when four conditions hold. The brand has DCC, dccFlag is
                // positive, the amount is in the brand's local currency, and the card currency
                // differs from currency1. dccAmount then holds the requested amount converted for
                // the card's currency.
                EFTmsgValues.dccAmount = Currency.DCCAmount(EFTState.cardCurrency, EFTmsgValues.reqAmount);
                return 2;
            }

            // loyaltyData is reset for every card so a value from an earlier transaction does not
            // carry over; only brand 28 fills it.
            EFTmsgValues.loyaltyData = "";
            if (brand == 28)
            {
                string loyaltyString = Globals.GetPaymitLoyality(EFTmsgValues.paymitCustomer);
                if (loyaltyString != null)
                {
                    EFTmsgValues.loyaltyData = loyaltyString;
                }
                else
                {
                    EFTmsgValues.loyaltyData = "";
                }
                if (EFTmsgValues.loyaltyMode == 1 && loyaltyString != null)
                {
                    return 4;
                }
            }


            // after call dcc or loyalty go ahead if local-currency
            string amountCurrency = EFTmsgValues.amountCurrency;
            // The brand's local currency is always accepted; any other currency must appear in the
            // brand's currencies list.
            if (amountCurrency == configBrand.localCurrency)
            {
                return 1;
            }

            // test if currency is configured in card
            foreach (string s in configBrand.currencies)
            {
                if (s == amountCurrency)
                {
                    return 1;
                }
            }

            return 3;
        }
		#endregion
		#region check TIP

        protected int TestTIP(Message msg)
        {
            // The tip is reset on every test so an earlier tip is not added again.
            EFTmsgValues.tipAmount = 0;
            if (EFTmsgValues.posTipInd > 0)
            {
				// A tip is taken only on debit transactions, giving trigger 3. For any other type
				// the tip indicator is cleared and trigger 4 goes on without a tip.
				if (EFTmsgValues.transactionType == EFT_XACT_TYPE.EFT_X_DEBIT)
				{
					return 3;
				}
                else
                {	// currently ignore TIP
                    EFTmsgValues.posTipInd = 0;
                }
            }
            return 4;
        }

		/// <summary>
		/// Reads the tip typed on the main form and scales it by the currency's exponent factor. It
		/// then adds the result to reqAmount, so it must run once per transaction, after TestTIP
		/// has returned 3.
		/// </summary>
		protected int SaveTIPAmount(Message msg)
		{
			decimal d = new decimal(0);
			try
			{
				// Input that Convert.ToDecimal cannot parse, which uses the current culture,
				// leaves the tip at 0.
				d = Convert.ToDecimal(Globals.mainForm.GetEdit());
			}
			catch
			{
			}
			d *= Currency.getExpFactor(EFTmsgValues.amountCurrency);
            // The cast truncates toward zero, e.g. with a factor of 100 an input of 2.505 gives
            // 250.
            EFTmsgValues.tipAmount = (int)d;

			EFTmsgValues.reqAmount += EFTmsgValues.tipAmount;
			return 1;
		}
		#endregion
		#endregion
		#region Abort

		protected int SetErrorAborted(Message msg)
		{
			// Only sets code 604 and its text; sending is left to a later handler.
			EFTmsgValues.errorStatusCode = 604;
			EFTmsgValues.errorStatusText = StatusMsg.GetStatusTextFromStatusCode(604);

			return 1;
		}

		protected int IsSilentAbort(Message msg)
		{
			// Trigger 1 when silentAbort is positive, 2 otherwise.
			if (EFTmsgValues.silentAbort > 0)
			{
				return 1;
			}
			return 2;
		}
		#endregion

		#region error
		protected int SendXactNotAllowed(Message msg)
		{
			// Code 607 when the state machine is closed, 508 otherwise. Only the code is set here;
			// errorStatusText is not changed.
			if (this.state == StateType.S_CLOSED)
			{
				EFTmsgValues.errorStatusCode = 607;
			}
			else
			{
				EFTmsgValues.errorStatusCode = 508;
			}
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);

			return 1;
		}

		protected int SendCommitNotAllowed(Message msg)
		{
			// Only code 804 is set before sending.
			EFTmsgValues.errorStatusCode = 804;
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}

		protected int SendXactError(Message msg)
		{
			// Sends with whatever code and text an earlier handler, such as SetErrorTimeout or
			// SetErrorAborted, has set.
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}

        protected int SendXactError2(Message msg)
        {
            // Same branching as SendXactResponse2: a vending setup returns 2 without sending.
            // Otherwise the result is 1 when the card is ejected and 3 when it is still inserted.
            if (EFTSettings.isVending())
            {	// vending
                return 2;
            }
            Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
            if (EFTState.ReaderState == EFTState.ReaderStateType.ejected)
            {
                return 1;
            }
            return 3;
        }
		protected int SendXactError3(Message msg)
		{
			// The code and text are fixed here rather than looked up through StatusMsg.
			EFTmsgValues.errorStatusCode = 600;	// Techn.Problem
			EFTmsgValues.errorStatusText = "Techn. Problem";
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}

		protected int SendXactError4(Message msg)
		{
			EFTmsgValues.errorStatusCode = 611;	// Waehrung nicht verfuegbar
			EFTmsgValues.errorStatusText = "Waehrung nicht verfuegbar";
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}

		protected int SendXactErrorS(Message msg)
		{
			Globals.mh.MsgSend(MessageType.EFT_M_XACT_ERROR, Globals.activeDriver);
			return 1;
		}
		#endregion

		#region Commit
		protected int CommitOk(Message msg)
		{
            // Books the transaction in its brand before the commit amount is chosen.
            Cards.BookTransactionInBrand();

            switch (EFTmsgValues.transactionType)
            {
                case EFT_XACT_TYPE.EFT_X_DEBIT:
                case EFT_XACT_TYPE.EFT_X_PREAUTH:
                case EFT_XACT_TYPE.EFT_X_CASH_ADVANCE:
				case EFT_XACT_TYPE.EFT_X_CREDIT:
					// For these four types a partial commit keeps the CommitAmount set earlier;
					// otherwise the full authorised amount is committed. Debit-preauth and
					// reversal always commit AuthAmount, and any other type leaves CommitAmount as
					// it is.
					if (!EFTState.PartialCommit)
					{
						EFTState.CommitAmount = EFTState.AuthAmount;
					}
					break;
                case EFT_XACT_TYPE.EFT_X_DEBIT_PREAUT:
                    EFTState.CommitAmount = EFTState.AuthAmount;
                    break;
                case EFT_XACT_TYPE.EFT_X_REVERSAL:
                    EFTState.CommitAmount = EFTState.AuthAmount;
                    break;
            }
			// The database commit runs only after CommitAmount has been settled above.
			Globals.dataBase.CommitTransaction();


			return 1;
		}

		protected int CommitNok(Message msg)
		{
			// Rolls back the transaction record created when the response was sent.
			Globals.dataBase.RollbackTransaction();

			return 1;
		}
		#endregion

        protected int SendDCResponse(Message msg)
        {
            // Sets controlResult to 0 before the device-control response is sent.
            EFTmsgValues.controlResult = 0;
            Globals.mh.MsgSend(MessageType.EFT_M_DC_RESP, Globals.activeDriver);

            return 1;
        }
		#endregion
		#endregion
		#endregion
		#region EFT-Driver Variables
		#endregion
	}
	#endregion
}
