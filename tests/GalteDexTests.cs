/*
 * These tests drive the GalteDex driver as a cash register would. Request builds a request with
 * the XML or TLV message classes. The request either reaches the driver as an E_MSG_RECEIVED
 * message, with the driver's sends caught by CapturePort, or it is framed and written to the
 * terminal's TCP port. Replies are parsed into the shared received list, and Response polls that
 * list until the matching response appears, then removes it. A test must start the terminal first
 * (StartDriver or Terminal.Start), and a purchase needs Login and Activate before it and a card,
 * OK and approval at the terminal to finish.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using TorteTia;
using Xunit;
using V = TorteTia.GalteDexEnums.Values;
using MsgData = TorteTia.GalteDexMessage.GalteDexMsgData;

namespace TRMSimulator.Tests
{
    /// <summary>
    /// The cash register over GalteDex: requests built with the program's message classes go to
    /// GalteDexDriver (through GalteDexPortTCP, or straight to the driver with the port's sends captured),
    /// which answers them with EFTDriver; the card, OK and approval are given as MainForm gives them.
    /// </summary>
    public class GalteDexTests
    {
        /// <summary>
        /// the driver's port: keeps what the driver sends
        /// </summary>
        class CapturePort : GalteDexPort
        {
            /// <summary>
            /// Holds the raw outgoing messages until Captured parses them into received and empties
            /// this list.
            /// </summary>
            public readonly List<MsgData> sent = new List<MsgData>();
            public override bool OnEvent(Message msg) { return false; }
            public override string GetClassName() { return "capture"; }
            public override string GetStateName() { return "S_OPEN"; }
            public override void Cleanup() { }
            /// <summary>
            /// Reports every send as successful, so the driver proceeds as if the message went out.
            /// </summary>
            public override bool SendMessage(MsgData msg) { sent.Add(msg); return true; }
        }

        /// <summary>
        /// Shared by all tests and only ever incremented; the modulo keeps sequence numbers within
        /// 0..899, so a seq of 905 gives 5.
        /// </summary>
        static int seq;
        /// <summary>
        /// Holds every parsed reply, responses and notifications alike; Response takes out only the
        /// response it matches, so notifications stay for tests to inspect.
        /// </summary>
        static readonly List<GalteDexMessage> received = new List<GalteDexMessage>();
        CapturePort capture;

        static MsgData Request(bool tlv, GalteDexEnums.FunctionGroup fg, int fn, Action<GalteDexMessage> values = null)
        {
            // The message class fixes the wire protocol: TLV when tlv is true, XML otherwise.
            GalteDexMessage m = tlv ? (GalteDexMessage)new GalteDexTLVMessage() : new GalteDexXMLMessage();
            m.msgSequenceNumber = seq++ % 900;
            // PrepareRequest must come before the values and FinishRequestMessage after them,
            // because the values are written into the request it opened.
            m.PrepareRequest(fg, fn);
            if (values != null)
                values(m);
            return m.FinishRequestMessage();
        }

        static MsgData Login(string posId, bool tlv = false, int autoCommit = 0)
        {
            // The cardholder print width of 40 is what the nested-container test later expects in
            // ReceiptGenerator.width after login.
            return Request(tlv, GalteDexEnums.FunctionGroup.Admin, (int)GalteDexEnums.AdminFunctions.Login, m =>
            {
                m.InsertString(V.PosId, posId);
                GalteDexPrintOptionList print = new GalteDexPrintOptionList();
                print.Merchant.PrintWidth = 32;
                print.Cardholder.PrintWidth = 40;
                m.InsertCValue(V.PrintOptionList, print);
                // Opens a ProtocolOption inside a ProtocolOptionList; the two WriteContainerUp
                // calls below close them innermost first.
                m.InsertContainer(V.ProtocolOptionList);
                m.InsertContainer(V.ProtocolOption);
                m.SetAttributeString(V.OptionType, "galtedex:AutoCommit");
                // The option's value goes under the tag the open container names for its value, so
                // it is written by containerValueTag and not by a fixed tag.
                m.InsertInt((V)m.containerValueTag, autoCommit);
                m.WriteContainerUp();
                m.WriteContainerUp();
            });
        }

        static MsgData Activate()
        {
            return Request(false, GalteDexEnums.FunctionGroup.Admin, (int)GalteDexEnums.AdminFunctions.Activate, m => m.InsertInt(V.UsrId, 7));
        }

        static MsgData Transaction(GalteDexEnums.FinTransactionFunctions fn, int cents = 0, string transRef = null, bool tlv = false)
        {
            return Request(tlv, GalteDexEnums.FunctionGroup.FinTransaction, (int)fn, m =>
            {
                // With zero cents the request carries no amount and no TransactionData, which is
                // how Commit and Rollback are sent here.
                if (cents == 0)
                    return;
                m.InsertCValue(V.Amount, new GalteDexAmount(cents, "CHF"));
                m.InsertContainer(V.TransactionData);
                // TransRef is an attribute of TransactionData and is set only when a reference is
                // given, as for a reversal.
                if (transRef != null)
                    m.SetAttributeString(V.TransRef, transRef);
                m.WriteContainerUp();
            });
        }

        static GalteDexMessage Read(MsgData data)
        {
            // The class to parse with is chosen by the protocol byte of the data, so the XML and
            // TLV replies are both read correctly.
            GalteDexMessage m = data.prot == GalteDexMessage.ProtocolTypes.protGalteDexTLV
                ? (GalteDexMessage)new GalteDexTLVMessage() : new GalteDexXMLMessage();
            Assert.True(m.ReadMessage(data));
            return m;
        }

        /// <summary>
        /// "SIXml", 0, length of prot and payload (high, low), prot, payload
        /// </summary>
        static byte[] Frame(MsgData data)
        {
            // For a 300-byte payload the length field is 301 (protocol byte plus payload), written
            // as high byte 1 and low byte 45.
            List<byte> frame = new List<byte>(System.Text.Encoding.ASCII.GetBytes("SIXml\0"));
            frame.AddRange(new byte[] { (byte)((data.message.Length + 1) / 256), (byte)((data.message.Length + 1) % 256), (byte)data.prot });
            frame.AddRange(data.message);
            return frame.ToArray();
        }

        /// <summary>
        /// waits for the response to the request given, takes it from the messages received and checks its sequence number
        /// </summary>
        static GalteDexMessage Response(MsgData request, Func<bool> receive)
        {
            // The request is parsed again only to learn its function group, function and sequence
            // number.
            GalteDexMessage req = Read(request), resp = null;
            Assert.True(Terminal.WaitFor(() =>
            {
                // Each poll first pulls in whatever has arrived; the value receive returns is not
                // used.
                if (receive != null)
                    receive();
                // The match uses message class, function group and function only, so a
                // notification with the same function is never taken as the response.
                resp = received.Find(m => m.ReadMessageClass == GalteDexMessage.MessageDataClass.Response
                    && m.ReadFunctionGroup == req.ReadFunctionGroup && m.ReadFunction == req.ReadFunction);
                return resp != null;
            }), "no response to " + req.ReadFunctionGroup + " " + req.ReadFunction);
            // Removing the match lets a later request with the same function find its own response
            // and not this one.
            received.Remove(resp);
            // The driver must echo the request's sequence number in its response.
            Assert.Equal(req.ReadSequenceNumber, resp.ReadSequenceNumber);
            return resp;
        }

        /// <summary>
        /// GalteDex with the HDLC port, whose sends are captured; requests go straight to the driver
        /// </summary>
        void StartDriver(int protocolMode = 1)
        {
            Terminal.Start(protocolMode, 0);
            capture = new CapturePort();
            received.Clear();
            Terminal.Ui(() =>
            {
                // Swapped in on the UI thread so that every message the driver sends lands in
                // capture. The reader is set empty so that no card is present when a test starts.
                Globals.galtedexPort = capture;
                EFTState.ReaderState = EFTState.ReaderStateType.empty;
            });
            // Requests are delivered only once the driver has reached its logged-out state.
            Assert.True(Terminal.WaitFor(() => Globals.galtedexDriver.GetStateName() == "S_LOGGEDOUT"));
        }

        bool Captured()
        {
            // Moves captured sends into received. It returns false so that Response's own check
            // decides when to stop waiting.
            foreach (MsgData d in capture.sent)
                received.Add(Read(d));
            capture.sent.Clear();
            return false;
        }

        /// <summary>
        /// a request to the driver, as its port passes it on
        /// </summary>
        static void Deliver(MsgData request)
        {
            // Builds the same E_MSG_RECEIVED message a port posts when data arrives and sends it
            // to the driver with the request attached.
            Message m = new Message(MessageType.E_MSG_RECEIVED);
            m.data = request;
            Globals.mh.MsgSendFromThread(m, Globals.galtedexDriver);
        }

        GalteDexMessage Exchange(MsgData request)
        {
            // The driver's reply comes back through capture, so Captured is the receive step for
            // Response.
            Deliver(request);
            return Response(request, Captured);
        }

        /// <summary>
        /// login, activate and a purchase that waits for its card
        /// </summary>
        MsgData StartPurchase(int autoCommit = 0)
        {
            StartDriver();
            Exchange(Login("ECR1", false, autoCommit));
            // Activate must succeed before the purchase can start; the login result is not checked
            // here.
            Assert.Equal(0, Exchange(Activate()).ReadResultCode);
            MsgData purchase = Transaction(GalteDexEnums.FinTransactionFunctions.Purchase, 800);
            // Only delivered, not exchanged, because the purchase response comes after payment;
            // callers collect it later with Response.
            Deliver(purchase);
            Terminal.WaitForState("S_XACT_WAIT_CARD");
            return purchase;
        }

        /// <summary>
        /// card, OK and approval at the terminal window
        /// </summary>
        static void PayAtTheTerminal()
        {
            // Each press waits for the state that accepts it: the card first, then OK, then
            // approval.
            Terminal.Press("Insert");
            Terminal.WaitForState("S_WAIT_OK");
            Terminal.Press("OK");
            Terminal.WaitForState("S_WAIT_AUTH");
            Terminal.Press("Approve");
        }

        [Fact]
        public void EcrRunsLoginActivatePurchaseCommitReversalRollbackAndStatusOverTcp()
        {
            // a free port in place of 7784, which another terminal on this machine may hold
            TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
            // Binding to port 0 makes the system pick a free port; stopping the listener leaves
            // that port for the terminal to open.
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Set before Terminal.Start so the terminal listens on the chosen port; the finally
            // block restores 7784.
            GalteDexPortTCP.DEFAULT_SIXMLTCP_TERMINAL_PORT = port;
            Terminal.Start(1, 1);
            received.Clear();
            Terminal.Ui(() => EFTState.ReaderState = EFTState.ReaderStateType.empty);
            TcpClient ecr = null;
            try
            {
                // Retries up to 50 times, 200 ms apart (about 10 s), while the terminal opens its
                // listener.
                for (int i = 0; ecr == null && i < 50; i++)
                {
                    try { ecr = new TcpClient("127.0.0.1", port); }
                    catch (SocketException) { System.Threading.Thread.Sleep(200); }
                }
                NetworkStream s = ecr.GetStream();
                List<byte> input = new List<byte>();
                Func<bool> receive = () =>
                {
                    // Drains every byte available now, so one call may leave partial frames as
                    // well as whole ones.
                    while (s.DataAvailable)
                        input.Add((byte)s.ReadByte());
                    // A frame is complete once its 9-byte head (six tag bytes, two length bytes
                    // and the protocol byte) is in and the count reaches 8 plus the length. For
                    // length 301 that is 309 bytes, which gives a 300-byte payload.
                    while (input.Count >= 9 && input.Count >= 8 + input[6] * 256 + input[7])
                    {
                        int len = input[6] * 256 + input[7] - 1;
                        MsgData d = new MsgData();
                        d.prot = (GalteDexMessage.ProtocolTypes)input[8];
                        d.message = input.GetRange(9, len).ToArray();
                        // Drops the consumed frame, so the loop can cut several frames that
                        // arrived in one read and keep a trailing partial frame for the next call.
                        input.RemoveRange(0, 9 + len);
                        received.Add(Read(d));
                    }
                    return false;
                };
                Func<MsgData, GalteDexMessage> exchange = request =>
                {
                    // Frame builds the same bytes on both calls, one for the buffer and one for
                    // its length.
                    s.Write(Frame(request), 0, Frame(request).Length);
                    // The purchase response arrives only after payment, so the card, OK and
                    // approval are given before waiting for it.
                    if (Read(request).ReadFunctionGroup == GalteDexEnums.FunctionGroup.FinTransaction
                        && Read(request).ReadFunction == (int)GalteDexEnums.FinTransactionFunctions.Purchase)
                    {
                        Terminal.WaitForState("S_XACT_WAIT_CARD");
                        PayAtTheTerminal();
                    }
                    return Response(request, receive);
                };

                Assert.Equal(0, exchange(Login("ECR1")).ReadResultCode);
                Assert.Equal(0, exchange(Activate()).ReadResultCode);
                GalteDexMessage purchase = exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Purchase, 1250));
                Assert.Equal(0, purchase.ReadResultCode);
                // Amount is a container whose value sits under containerValueTag; ReadContainerUp
                // returns to the top level before TransactionInformation is read.
                Assert.True(purchase.ReadContainerDown(V.Amount));
                Assert.Equal(1250, purchase.ReadInt((V)purchase.containerValueTag));
                purchase.ReadContainerUp();
                Assert.True(purchase.ReadContainerDown(V.TransactionInformation));
                // The reference the terminal gave the purchase is what the reversal later names.
                string transRef = purchase.ReadAttributeString(V.TransRef);
                Assert.Equal(0, exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Commit)).ReadResultCode);
                // Removing the card lets the terminal finish the transaction and return to S_OPEN,
                // which can take up to 15 s here.
                Terminal.Press("Remove");
                Terminal.WaitForState("S_OPEN", 15000);

                // The reversal is sent as TLV, and the assertion below checks that the response
                // comes back in TLV too.
                GalteDexMessage reversal = exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Reversal, 1250, transRef, true));
                Assert.Equal(GalteDexMessage.ProtocolTypes.protGalteDexTLV, reversal.ProtocolType);
                Assert.Equal(0, reversal.ReadResultCode);
                Assert.Equal(0, exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Rollback)).ReadResultCode);

                GalteDexMessage status = exchange(Request(false, GalteDexEnums.FunctionGroup.Status, (int)GalteDexEnums.StatusFunctions.TerminalStatus));
                Assert.Equal((int)GalteDexEnums.ConnectionStatus.LoggedIn, status.ReadEnum(V.ConnectionStatus));
                Assert.Equal((int)GalteDexEnums.ManagementStatus.Open, status.ReadEnum(V.ManagementStatus));
                // The terminal-status notification is still in received because Response takes
                // only messages of the Response class.
                Assert.Contains(received, m => m.ReadMessageClass == GalteDexMessage.MessageDataClass.Notification
                    && m.ReadFunction == (int)GalteDexEnums.StatusFunctions.TerminalStatus);
            }
            finally
            {
                // the terminal stops listening on the test's port
                if (ecr != null)
                    ecr.Close();
                // Cleanup runs on the UI thread and closes the terminal's listener on the chosen
                // port before the default port is restored.
                Terminal.Ui(() => Globals.galtedexPort.Cleanup());
                GalteDexPortTCP.DEFAULT_SIXMLTCP_TERMINAL_PORT = 7784;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NestedContainersOfLoginAndTransactionReadBack(bool tlv)
        {
            StartDriver();
            // Setting 24 first makes the change to 40 by the login's cardholder print width
            // visible.
            Terminal.Ui(() => ReceiptGenerator.width = 24);

            Assert.Equal(0, Exchange(Login("ECR1", tlv, 1)).ReadResultCode);
            Assert.Equal(40, Terminal.Ui(() => ReceiptGenerator.width));
            // With AutoCommit set to 1 in the login, the terminal does not require a commit.
            Assert.False(Terminal.Ui(() => EFTState.bCommitRequired));

            // The nested amount and TransactionData of the reversal must reach the terminal's
            // request values and reference number.
            Exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Reversal, 1250, "4711", tlv));
            Assert.Equal(1250, Terminal.Ui(() => EFTmsgValues.reqAmount));
            Assert.Equal("CHF", Terminal.Ui(() => EFTmsgValues.amountCurrency));
            Assert.Equal("4711", Terminal.Ui(() => EFTState.RefNumber));
            // Select has to report false for an element the message does not contain, here
            // TransactionData in a login.
            Assert.False(Read(Login("ECR1", tlv)).Select(V.TransactionData), "an absent element is selected");
        }

        [Fact]
        public void TransactionIsRefusedBeforeActivate()
        {
            StartDriver();
            // A terminal that is open is closed first, so the test starts from S_CLOSED.
            if (Terminal.Ui(() => Terminal.State) == "S_OPEN")
            {
                Globals.mh.MsgSendFromThread(new Message(MessageType.EFT_M_CLOSE_REQUEST), Globals.eftdrv);
                Terminal.WaitForState("S_CLOSED");
            }
            // Refused once before login, and again after login because Activate was never sent;
            // the terminal stays closed throughout.
            Assert.NotEqual(0, Exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Purchase, 500)).ReadResultCode);
            Assert.Equal(0, Exchange(Login("ECR1")).ReadResultCode);
            Assert.NotEqual(0, Exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Purchase, 500)).ReadResultCode);
            Assert.Equal("S_CLOSED", Terminal.Ui(() => Terminal.State));
        }

        [Fact]
        public void SecondLoginFromAnotherPosIdIsRefused()
        {
            StartDriver();
            // ECR2 is refused while ECR1 is logged in, ECR1 may log in again, and after a logout
            // ECR2 is accepted.
            Assert.Equal(0, Exchange(Login("ECR1")).ReadResultCode);
            Assert.NotEqual(0, Exchange(Login("ECR2")).ReadResultCode);
            Assert.Equal(0, Exchange(Login("ECR1")).ReadResultCode);
            Assert.Equal(0, Exchange(Request(false, GalteDexEnums.FunctionGroup.Admin, (int)GalteDexEnums.AdminFunctions.Logout)).ReadResultCode);
            Assert.Equal(0, Exchange(Login("ECR2")).ReadResultCode);
        }

        [Fact]
        public void SystemInformationCarriesTheReceiptHeaderUnchanged()
        {
            StartDriver();
            // The header is saved here and restored in the finally block; the non-ASCII characters
            // check that the text comes through unchanged.
            string header = Terminal.Ui(() => EFTSettings.headerline1);
            Terminal.Ui(() => EFTSettings.headerline1 = "Café Zürich");
            try
            {
                GalteDexMessage info = Exchange(Request(false, GalteDexEnums.FunctionGroup.Status, (int)GalteDexEnums.StatusFunctions.SystemInformation));
                Assert.True(info.ReadContainerDown(V.ConfigData));
                Assert.True(info.ReadContainerDown(V.ReceiptHeader));
                Assert.Equal("Café Zürich", info.ReadString((V)info.containerValueTag));
            }
            finally
            {
                Terminal.Ui(() => EFTSettings.headerline1 = header);
            }
        }

        [Fact]
        public void CommitThatComesTooLateIsRefused()
        {
            // The purchase is approved without AutoCommit, and no Commit is sent after the
            // response.
            MsgData purchase = StartPurchase();
            PayAtTheTerminal();
            Assert.Equal(0, Response(purchase, Captured).ReadResultCode);

            // the driver waits 20 s for the commit, then aborts the transaction
            Assert.True(Terminal.WaitFor(() => Globals.galtedexDriver.GetStateName() == "S_IDLE", 30000));
            // Once the driver has aborted and gone idle, the late Commit must be refused.
            Assert.NotEqual(0, Exchange(Transaction(GalteDexEnums.FinTransactionFunctions.Commit)).ReadResultCode);
        }

        [Fact]
        public void AutoCommitCommitsTheApprovedPurchase()
        {
            // AutoCommit set to 1 lets the terminal commit the approved purchase by itself.
            MsgData purchase = StartPurchase(1);
            PayAtTheTerminal();
            Assert.Equal(0, Response(purchase, Captured).ReadResultCode);

            // committed without a Commit from the ECR, well before the driver's 20 s run out
            Terminal.WaitForState("S_END_COMMIT_CARD");
        }

        [Fact]
        public void CancelEndsTheRunningPurchase()
        {
            MsgData purchase = StartPurchase();
            // Cancel is answered with success while the purchase waits for its card, and the
            // pending purchase then ends with a nonzero result.
            Assert.Equal(0, Exchange(Request(false, GalteDexEnums.FunctionGroup.NonFinTransaction, (int)GalteDexEnums.NonFinTransactionFunctions.Cancel)).ReadResultCode);
            Assert.NotEqual(0, Response(purchase, Captured).ReadResultCode);
        }

        [Fact]
        public void InitTransactionInGalteDex2AnswersTheCardsBrand()
        {
            // Protocol mode 2 selects GalteDex 2, in which InitTransaction is handled.
            StartDriver(2);
            Exchange(Login("ECR1"));
            Assert.Equal(0, Exchange(Activate()).ReadResultCode);
            MsgData init = Request(false, GalteDexEnums.FunctionGroup.NonFinTransaction, (int)GalteDexEnums.NonFinTransactionFunctions.InitTransaction);
            Deliver(init);
            // The driver waits in S_INIT_XACT for a card; inserting one makes it answer.
            Terminal.WaitForState("S_INIT_XACT");
            Terminal.Press("Insert");
            GalteDexMessage resp = Response(init, Captured);
            Assert.Equal(0, resp.ReadResultCode);
            Assert.True(resp.ReadContainerDown(V.CardData));
            // The brand returned must be the card the terminal loaded on Insert.
            Assert.Equal(Terminal.Ui(() => EFTState.loadedCard.card), resp.ReadAttributeString(V.BrandName));
        }

        [Fact]
        public void FramesAreCutByTheirLengthNotByTheReads()
        {
            StartDriver();
            // Calling OnReceiveData on this port stands for the socket reads, so the port itself
            // must cut frames out of a byte stream; the replies still go to capture.
            GalteDexPortTCP port = new GalteDexPortTCP();
            MsgData first = Request(false, GalteDexEnums.FunctionGroup.Status, (int)GalteDexEnums.StatusFunctions.KeepAlive);
            MsgData second = Request(true, GalteDexEnums.FunctionGroup.Status, (int)GalteDexEnums.StatusFunctions.FeatureRequest);
            List<byte> bytes = new List<byte>(Frame(first));
            bytes.AddRange(Frame(second));

            // the first read ends inside the first frame, the second holds its rest and the whole second frame
            port.OnReceiveData(bytes.ToArray(), 20);
            // Twenty bytes hold the 9-byte head and only part of the first payload, so for a
            // second nothing may be answered.
            Assert.False(Terminal.WaitFor(() => { Captured(); return received.Count > 0; }, 1000));
            // The rest completes the first frame and carries the whole second one, so both
            // requests are answered in order.
            port.OnReceiveData(bytes.GetRange(20, bytes.Count - 20).ToArray(), bytes.Count - 20);
            Assert.Equal(0, Response(first, Captured).ReadResultCode);
            Assert.Equal(0, Response(second, Captured).ReadResultCode);
        }
    }
}
