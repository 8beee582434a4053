using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Sdk;
using MT = TRMSimulator.VEZmsg.VEZ_MESSAGE_TYPE;
using TT = TRMSimulator.VEZmsg.VEZ_TRANSACTION_TYPE;

namespace TRMSimulator.Tests
{
    /// <summary>
    /// The cash register over VEZ+: the ECR end of the link listens on 127.0.0.1:8138, frames its requests
    /// with the program's VEZmsg and TLVData and acknowledges the terminal's I frames; the terminal, restarted
    /// in VEZ+ over LAN localhost, joins VEZPortBase, VEZDriver and EFTDriver as Globals.Startup does.
    /// </summary>
    public class VezTests
    {
        const byte FT_CR = 1, FT_CC = 2, FT_RR = 5, FT_REJ = 6, FT_I = 0x80, FT_UI = 0x81;
        const int FINAL_AUTHORIZATION = 130;
        /// <summary>
        /// The ECR number follows the message type in every request. Taking two bytes, it puts the
        /// first field after it at payload offset 3.
        /// </summary>
        static readonly byte[] EcrNo = Translation.I2BCD(1, 2);
        /// <summary>
        /// Incremented by each Amount call and never reset, so it runs on across tests; the
        /// authorization echoes the latest value at payload offset 3.
        /// </summary>
        static int ecrSeq;

        /// <summary>
        /// The ECR's end of one connection: a reader thread answers each I frame of the terminal with RR
        /// and queues the frames (a frame sent again is not queued twice).
        /// </summary>
        sealed class Ecr : IDisposable
        {
            readonly object writeLock = new object();
            TcpListener listener;
            Socket sock;
            /// <summary>
            /// Replaced for each accepted connection, so the reader thread of an earlier socket
            /// only completes its own queue.
            /// </summary>
            BlockingCollection<VEZmsg> frames;
            /// <summary>
            /// Time of the last send on either socket, used by Write to keep 80 ms between frames.
            /// </summary>
            DateTime lastWrite;
            byte sendFN;

            /// <summary>
            /// Restarts the terminal, takes its connection and links up: its status frame answered with
            /// "connection accepted" (10), then CR, CC.
            /// </summary>
            public Ecr()
            {
                // the port is free again when no other ECR of this machine listens
                for (DateTime end = DateTime.UtcNow.AddSeconds(30); listener == null; Thread.Sleep(200))
                    try
                    {
                        // A SocketException is retried every 200 ms until 30 s have passed. After
                        // that the filter is false and the exception leaves the constructor.
                        listener = new TcpListener(IPAddress.Loopback, 8138);
                        listener.Start();
                    }
                    catch (SocketException) when (DateTime.UtcNow < end)
                    {
                        listener = null;
                    }
                try
                {
                    Terminal.Start(0, 1);
                    // a connection made before the restart is closed by it, one of another terminal on this
                    // machine does not connect our VEZDriver: take the next one
                    while (true)
                    {
                        // Waits up to 15 s (the argument is in microseconds) for a pending
                        // connection, instead of blocking in AcceptSocket.
                        if (!listener.Server.Poll(15000000, SelectMode.SelectRead))
                            throw new XunitException("the terminal did not connect to 127.0.0.1:8138");
                        // Drops a socket taken in an earlier pass of the loop before the next
                        // accept.
                        Close();
                        Socket s = sock = listener.AcceptSocket();
                        BlockingCollection<VEZmsg> q = frames = new BlockingCollection<VEZmsg>();
                        new Thread(() => Read(s, q)) { IsBackground = true }.Start();
                        // The terminal's first UI frame is its status. If none comes within 5 s,
                        // this connection is not the one wanted and the loop accepts another.
                        if (Next(f => f.FT() == FT_UI, 5000, false) == null)
                            continue;
                        TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
                        tlv.writeTLV_I2BCD(TLVData.Tags.EFT_S_CONNECTION_STATUS, 10);
                        // The status reply goes out before CR. The link counts as up only when CC
                        // returns within 2 s and VEZDriver then reports S_CONNECTED within a
                        // further second.
                        Write(Frame(FT_UI, 0, tlv.getTLVData()));
                        Write(Frame(FT_CR, 0, null));
                        if (Next(f => f.FT() == FT_CC, 2000, false) != null
                            && Terminal.WaitFor(() => Globals.vezdrv.GetStateName() == "S_CONNECTED", 1000))
                            break;
                    }
                }
                catch
                {
                    // A failure here closes the socket and stops the listener before rethrowing,
                    // since the caller's using block never receives an object to dispose.
                    Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Received bytes go into rx one at a time, and WriteRaw returns true once a frame is
            /// complete. A fresh VEZmsg then starts the next frame, so bytes past a frame's end
            /// within one Receive still reach the following frame.
            /// </summary>
            void Read(Socket s, BlockingCollection<VEZmsg> q)
            {
                VEZmsg rx = new VEZmsg();
                byte[] buf = new byte[2048], one = new byte[1], last = null;
                try
                {
                    int n;
                    while ((n = s.Receive(buf)) > 0)
                        for (int i = 0; i < n; i++)
                        {
                            one[0] = buf[i];
                            if (!rx.WriteRaw(one, 1))
                                continue;
                            VEZmsg f = rx;
                            rx = new VEZmsg();
                            // Frames failing validation, such as one with a bad CRC, are neither
                            // acknowledged nor queued.
                            if (!f.ValidateFrame())
                                continue;
                            if (f.FT() == FT_I)
                            {
                                Write(Frame(FT_RR, f.FN(), null), s);
                                byte[] key = f.buffer.Take(f.wptr).ToArray();
                                if (last != null && key.SequenceEqual(last))
                                    continue;
                                last = key;
                            }
                            q.Add(f);
                        }
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                }
                // Completing the queue on disconnect makes Next's TryTake return false at once
                // instead of waiting out its timeout.
                q.CompleteAdding();
            }

            /// <summary>
            /// Writes a frame; the terminal takes one frame per read, so frames are written apart
            /// </summary>
            public void Write(VEZmsg m, Socket s = null)
            {
                lock (writeLock)
                {
                    // Example: a frame written 30 ms after the previous one sleeps 50 ms. The lock
                    // keeps the reader thread's RR and the test's frames from passing this check
                    // at the same time.
                    int wait = 80 - (int)(DateTime.UtcNow - lastWrite).TotalMilliseconds;
                    if (wait > 0)
                        Thread.Sleep(wait);
                    (s ?? sock).Send(m.raw, 0, m.rptr, SocketFlags.None);
                    lastWrite = DateTime.UtcNow;
                }
            }

            public VEZmsg Send(byte[] payload)
            {
                // The returned frame can be written again unchanged, to see how the terminal
                // treats a repeat.
                VEZmsg m = Frame(FT_I, sendFN++, payload);
                Write(m);
                return m;
            }

            /// <summary>
            /// The next frame of the terminal that matches; the others before it are passed over
            /// </summary>
            public VEZmsg Next(Func<VEZmsg, bool> match, int timeoutMs = 10000, bool required = true)
            {
                // Frames taken before the match, such as status UI frames or other answers, are
                // discarded. The remaining time is recomputed for each take, so the whole search
                // keeps one deadline; with required false a timeout yields null.
                DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                VEZmsg f;
                int left;
                while ((left = (int)(end - DateTime.UtcNow).TotalMilliseconds) > 0 && frames.TryTake(out f, left))
                    if (match(f))
                        return f;
                if (required)
                    throw new XunitException("no awaited frame from the terminal; it is in " + Terminal.Ui(() => Terminal.State));
                return null;
            }

            /// <summary>
            /// The terminal's answer of the type given, or its EFT status
            /// </summary>
            public VEZmsg Answer(MT type, int timeoutMs = 10000)
            {
                // EFT status is accepted too, because a refused request is answered with EFT
                // status instead of the awaited type (see AssertRefused).
                return Next(f => f.FT() == FT_I && (f.MT() == (byte)type || f.MT() == (byte)MT.VEZ_MT_EFT_STATUS), timeoutMs);
            }

            public VEZmsg Ask(byte[] payload, MT type, int timeoutMs = 10000)
            {
                Send(payload);
                return Answer(type, timeoutMs);
            }

            /// <summary>
            /// Opens or closes the shift when the terminal is not so already
            /// </summary>
            public void Shift(bool open)
            {
                // Any state other than S_OPEN counts as closed, so Shift(false) does nothing in
                // S_CLOSED or in any other state.
                if ((Terminal.Ui(() => Terminal.State) == "S_OPEN") == open)
                    return;
                MT answer = open ? MT.VEZ_MT_OPENING_CONFIRMATION : MT.VEZ_MT_CLOSING_CONFIRMATION;
                Assert.Equal((byte)answer, Ask(open ? OpenRequest() : CloseRequest(), answer).MT());
                Terminal.WaitForState(open ? "S_OPEN" : "S_CLOSED");
            }

            void Close()
            {
                if (sock != null)
                    sock.Close();
            }

            public void Dispose()
            {
                Close();
                if (listener != null)
                    listener.Stop();
            }
        }

        /// <summary>
        /// AddTLVContainer stores the payload first, then WriteData adds frame type, number and the
        /// VEZ++ extension flag. The wire form ends up in raw up to rptr, as
        /// FrameCarriesCrcAndDoublesDle shows.
        /// </summary>
        static VEZmsg Frame(byte ft, byte fn, byte[] payload)
        {
            VEZmsg m = new VEZmsg();
            if (payload != null)
                m.AddTLVContainer(payload); // appends the bytes to the message
            m.WriteData(ft, fn, (byte)VEZmsg.VEZ_EXTENSION_FLAGS.VEZ_EXT_PLUSPLUS);
            return m;
        }

        /// <summary>
        /// Byte arrays are copied; everything else goes through Convert.ToByte, so enum members and
        /// chars become one byte ('A' gives 65), and a value over 255 throws OverflowException.
        /// </summary>
        static byte[] Bytes(params object[] parts)
        {
            List<byte> l = new List<byte>();
            foreach (object p in parts)
                if (p is byte[])
                    l.AddRange((byte[])p);
                else
                    l.Add(Convert.ToByte(p));
            return l.ToArray();
        }

        static byte[] OpenRequest()
        {
            return Bytes(MT.VEZ_MT_OPENING_REQUEST, EcrNo, Translation.I2BCD(1, 2), 0);
        }

        static byte[] CloseRequest()
        {
            return Bytes(MT.VEZ_MT_CLOSING_REQUEST, EcrNo, Translation.I2BCD(0, 5));
        }

        /// <summary>
        /// Amount (05) in CHF; with track 2 ("B...D...") the card number is entered by hand ('M')
        /// </summary>
        static byte[] Amount(int cents, TT type, int refNumber = 0, string track2 = null)
        {
            TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlv.writeTLV_I2BCD(TLVData.Tags.EFT_DCC_TRXCCY_NUMBER, Currency.getCode("CHF"));
            // The amount appears twice, in four and in five BCD bytes. Track 2 is padded with 'F'
            // to 40 characters and packed into 20 bytes; for example, the 22 characters used in
            // the refusal test get 18 'F's. The currency TLV container comes last.
            return Bytes(MT.VEZ_MT_AMOUNT, EcrNo, Translation.I2BCD(++ecrSeq, 3), Translation.I2BCD(cents, 4), type,
                Translation.I2BCD(refNumber, 3), Translation.I2BCD(cents, 5), 0, 0,
                track2 == null ? tmsg_tpresence.VEZ_TP_ECR : tmsg_tpresence.VEZ_TP_ECR_TRK2, track2 == null ? 'A' : 'M',
                track2 == null ? new byte[0] : Translation.String2HEX(track2.PadRight(40, 'F'), 20), tlv.getTLVData());
        }

        static byte[] Balance(VEZmsg.VEZ_BALANCE_REQUEST_TYPE type)
        {
            return Bytes(MT.VEZ_MT_BALANCE_REQUEST, EcrNo, type, 0, 0);
        }

        static byte[] Print(int type, string text)
        {
            TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlv.writeTLV_String2Text(TLVData.Tags.EFT_S_RECPT_HEADER_DCC, text);
            return Bytes(MT.VEZ_MT_PRINT_REQUEST, EcrNo, type, tlv.getTLVData());
        }

        // fields of a message by their place in its payload
        static int Bcd(VEZmsg f, int at, int len)
        {
            // Offsets count from after the decoded buffer's three header bytes (type, number,
            // extension). Offset 0 is the message type and 1 and 2 the ECR number, so offset 3 is
            // the first field of an answer.
            return Translation.BCD2I(f.buffer, len, (short)(3 + at));
        }

        static string Text(VEZmsg f, int at, int len)
        {
            // Trailing NULs and spaces of a fixed-width field are cut, so a 20-byte text compares
            // equal to its words.
            return Encoding.ASCII.GetString(f.buffer, 3 + at, len).Trim('\0', ' ');
        }

        static int TrmStatus(VEZmsg status)
        {
            // 0 is returned for a status frame without a container or without the tag.
            int v = 0;
            TLVData tlv = status.prepareTLVContainerAndParse(2);
            if (tlv != null)
                tlv.readTLV_BCD2I(TLVData.Tags.EFT_S_TRM_STATUS, ref v);
            return v;
        }

        /// <summary>
        /// The booking of a reference number in DB_TRMSimulator.s3db: type, authorised, committed, reversed
        /// </summary>
        static object[] Booking(int refNumber)
        {
            using (SQLiteConnection con = new SQLiteConnection("Data Source = " + Path.Combine(Application.StartupPath, "DB_TRMSimulator.s3db")))
            {
                con.Open();
                using (SQLiteCommand com = new SQLiteCommand("SELECT TrxType, AmountAuth, AmountCommitted, IsReversed FROM Transactions WHERE TrxSeqNum = @n", con))
                {
                    SQLiteParameter p = new SQLiteParameter("@n");
                    p.Value = 21000000 + refNumber;
                    com.Parameters.Add(p);
                    // Columns come back as Int64, so expected arrays use long literals such as
                    // 1250L; null means no row for that reference number.
                    using (SQLiteDataReader r = com.ExecuteReader())
                        return r.Read() ? new object[] { r.GetString(0).Trim(), r.GetInt64(1), r.GetInt64(2), r.GetInt64(3) } : null;
                }
            }
        }

        /// <summary>
        /// ECR status "transaction accepted": the terminal answers FINAL AUTHORIZATION
        /// </summary>
        static void Commit(Ecr ecr)
        {
            VEZmsg st = ecr.Ask(Bytes(MT.VEZ_MT_ECR_STATUS, EcrNo, VEZmsg.VEZ_ECR_STATUS_TYPE.VEZ_XS_TRANSACTION_ACCEPTED), MT.VEZ_MT_EFT_STATUS);
            // Payload byte 3, right after message type and ECR number, holds the status code; its
            // text follows as 20 characters.
            Assert.Equal(FINAL_AUTHORIZATION, st.buffer[3 + 3]);
            Assert.Equal("FINAL AUTHORIZATION", Text(st, 4, 20));
        }

        static void AssertRefused(VEZmsg status, int statusCode, string text = null)
        {
            Assert.Equal((byte)MT.VEZ_MT_EFT_STATUS, status.MT());
            // Checks both sides: the code the terminal stored, and the VEZ code mapped from it in
            // the answer.
            Assert.Equal(statusCode, Terminal.Ui(() => EFTmsgValues.errorStatusCode));
            Assert.Equal(StatusMsg.GetVEZCodeFromStatusCode(statusCode), status.buffer[3 + 3]);
            if (text != null)
                Assert.Equal(text, Text(status, 4, 20));
        }

        [Fact]
        public void PaymentIsAuthorizedCommittedBookedAndVoided()
        {
            using (Ecr ecr = new Ecr())
            {
                Assert.Equal((byte)MT.VEZ_MT_OPENING_CONFIRMATION, ecr.Ask(OpenRequest(), MT.VEZ_MT_OPENING_CONFIRMATION).MT());
                Terminal.WaitForState("S_OPEN");

                ecr.Send(Amount(1250, TT.VEZ_TT_PAYMENT_OF_GOODS));
                Terminal.WaitForState("S_XACT_WAIT_CARD");
                Terminal.Press("Insert");
                Terminal.WaitForState("S_WAIT_OK");
                Terminal.Press("OK");
                Terminal.WaitForState("S_WAIT_AUTH");
                Terminal.Press("Approve");
                VEZmsg auth = ecr.Answer(MT.VEZ_MT_AUTHORIZATION);
                Assert.Equal((byte)MT.VEZ_MT_AUTHORIZATION, auth.MT());
                // Authorization fields by payload offset: 3 echoes the sequence number of the
                // amount request, 6 the amount, 36 the card number as 30 characters of text, and
                // 75 the reference number.
                Assert.Equal(ecrSeq, Bcd(auth, 3, 3));
                Assert.Equal(1250, Bcd(auth, 6, 4));
                Assert.StartsWith(Terminal.Ui(() => EFTState.loadedCard.cardNumber), Text(auth, 36, 30));
                int refNumber = Bcd(auth, 75, 3);
                // Before the commit the booking holds the authorised amount and nothing committed.
                Assert.Equal(new object[] { "debit", 1250L, 0L, 0L }, Booking(refNumber));

                Commit(ecr);
                Assert.Equal(new object[] { "debit", 1250L, 1250L, 0L }, Booking(refNumber));
                Terminal.Press("Remove");
                Terminal.WaitForState("S_OPEN");

                // the void finds the payment by its reference number, no card needed
                auth = ecr.Ask(Amount(1250, TT.VEZ_TT_VOID_PAYMENT_OF_GOODS, refNumber), MT.VEZ_MT_AUTHORIZATION);
                Assert.Equal((byte)MT.VEZ_MT_AUTHORIZATION, auth.MT());
                Assert.Equal(1250, Bcd(auth, 6, 4));
                int voidRef = Bcd(auth, 75, 3);
                Commit(ecr);
                // The original is marked reversed, and the void is booked on its own under the
                // reference number returned in its authorization.
                Assert.Equal(1L, Booking(refNumber)[3]);
                Assert.Equal(new object[] { "reversal-debit", 1250L, 1250L, 0L }, Booking(voidRef));
                Terminal.WaitForState("S_OPEN", 15000);
            }
        }

        [Fact]
        public void BalanceWhileClosedReportsEachActiveBrandAndStartsANewPeriod()
        {
            using (Ecr ecr = new Ecr())
            {
                // The balance is only served while closed, as the refusal test shows.
                ecr.Shift(false);
                int period = Terminal.Ui(() => EFTState.BookingPeriod);
                List<int> brands = Terminal.Ui(() => Cards.activeBrands.Select(b => b.id).ToList());

                VEZmsg reply = ecr.Ask(Balance(VEZmsg.VEZ_BALANCE_REQUEST_TYPE.VEZ_BA_FIRST_REQUEST), MT.VEZ_MT_BALANCE_REPLY, 20000);
                Assert.Equal((byte)MT.VEZ_MT_BALANCE_REPLY, reply.MT());
                Assert.Equal((byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_TIME, reply.buffer[3 + 3]);
                List<int> issuers = new List<int>();
                // One ask per active brand plus one more, which should bring the end reply; the
                // loop stops at the first reply that is not an issuer line. Example: with three
                // brands four asks are made, giving three issuer lines and then END.
                for (int i = 0; i <= brands.Count; i++)
                {
                    reply = ecr.Ask(Balance(VEZmsg.VEZ_BALANCE_REQUEST_TYPE.VEZ_BA_SUBSEQUENT_REQUEST), MT.VEZ_MT_BALANCE_REPLY);
                    if (reply.buffer[3 + 3] != (byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_ISSUER_OK)
                        break;
                    issuers.Add(Bcd(reply, 4, 1));
                    // Each issuer line carries the period as it stood before the balance; the
                    // increment is checked only after END.
                    Assert.Equal(period, Bcd(reply, 35, 2));
                }
                Assert.Equal((byte)VEZmsg.VEZ_BALANCE_REPLY_TYPE.VEZ_BR_END, reply.buffer[3 + 3]);
                Assert.Equal(brands, issuers);
                Assert.True(Terminal.WaitFor(() => EFTState.BookingPeriod == period + 1));
                Terminal.WaitForState("S_CLOSED");
            }
        }

        [Fact]
        public void DeviceControlConfigRunsBusyAndAnswersOk()
        {
            using (Ecr ecr = new Ecr())
            {
                ecr.Shift(false);
                // Sent without Ask, because the busy status UI frame comes before DC_RES and
                // Answer would pass over it.
                ecr.Send(Bytes(MT.VEZ_MT_DC_REQ, EcrNo, VEZmsg.EFTDeviceControlClass.EFT_DCC_TERMINAL_CONFIGURATION, VEZmsg.EFTDeviceControlAction.EFT_DCA_TC_CONFIGURE));
                ecr.Next(f => f.FT() == FT_UI && TrmStatus(f) == 12); // status: busy, then closed (10)
                VEZmsg res = ecr.Answer(MT.VEZ_MT_DC_RES, 20000);
                // Payload bytes 0 to 5 of the answer must match exactly.
                Assert.Equal(new byte[] { (byte)MT.VEZ_MT_DC_RES, 0x00, 0x01, 0x02, 0x01, 0x00 }, res.buffer.Skip(3).Take(6));
                Assert.Equal(10, TrmStatus(ecr.Next(f => f.FT() == FT_UI)));
                Terminal.WaitForState("S_CLOSED");
            }
        }

        [Fact]
        public void PrintRequestsOfComfortPayReachTheReceiptWindow()
        {
            using (Ecr ecr = new Ecr())
            {
                ecr.Shift(false); // an open ComfortPay terminal waits for pay at the table
                // Set on the UI thread after the shift is closed; the finally block puts the type
                // back, so later tests get a davincipin terminal.
                Terminal.Ui(() => { EFTSettings.TerminalType = EFTSettings.TerminalTypes.comfortpay; });
                try
                {
                    // Byte 3 of the first reply must be 0. The (BR) in the text becomes a line
                    // break in the receipt window, as the final check shows.
                    VEZmsg reply = ecr.Ask(Print(1, "VEZ print line 1(BR)"), MT.VEZ_MT_PRINT_REPLY);
                    Assert.Equal((byte)MT.VEZ_MT_PRINT_REPLY, reply.MT());
                    Assert.Equal(0, reply.buffer[3 + 3]);
                    Assert.Equal((byte)MT.VEZ_MT_PRINT_REPLY, ecr.Ask(Print(3, "VEZ print line 2"), MT.VEZ_MT_PRINT_REPLY).MT());
                    Assert.True(Terminal.WaitFor(() => Globals.frmPrintOnEFT != null
                        && Globals.frmPrintOnEFT.Controls.OfType<TextBox>().Single().Text.Contains("VEZ print line 1\r\nVEZ print line 2\r\n")));
                }
                finally
                {
                    Terminal.Ui(() => { EFTSettings.TerminalType = EFTSettings.TerminalTypes.davincipin; });
                }
            }
        }

        [Fact]
        public void FrameCarriesCrcAndDoublesDle()
        {
            // type I, number 0x10, ext 01, payload 05 10 02; CRC-16 (0xA001 reflected, init 0) over the unstuffed bytes and ETX
            byte[] wire = { 0x16, 0x10, 0x02, 0x80, 0x10, 0x10, 0x01, 0x05, 0x10, 0x10, 0x02, 0x10, 0x03, 0xFE, 0xF0 };
            // The frame number 0x10 and the payload's 0x10 are each doubled on the wire, while the
            // decoded buffer holds them once; datasize counts the three payload bytes.
            VEZmsg m = Frame(FT_I, 0x10, new byte[] { 0x05, 0x10, 0x02 });
            Assert.Equal(wire, m.raw.Take(m.rptr));

            VEZmsg r = new VEZmsg();
            Assert.True(r.WriteRaw(wire, wire.Length));
            Assert.True(r.ValidateFrame());
            Assert.Equal(new byte[] { 0x80, 0x10, 0x01, 0x05, 0x10, 0x02 }, r.buffer.Take(r.wptr));
            Assert.Equal(3, r.datasize);

            // Flipping one bit of the first payload byte (0x05 becomes 0x04) still leaves a
            // complete frame for WriteRaw but breaks its CRC, so ValidateFrame must fail.
            wire[7] ^= 0x01;
            r = new VEZmsg();
            Assert.True(r.WriteRaw(wire, wire.Length));
            Assert.False(r.ValidateFrame());
        }

        [Fact]
        public void LinkRejectsABadCrcAndOnlyAcknowledgesARepeatedFrame()
        {
            using (Ecr ecr = new Ecr())
            {
                VEZmsg bad = Frame(FT_I, 0, OpenRequest());
                // Corrupts the last CRC byte. The match also takes RR and I, so a wrong reaction
                // fails the assertion instead of timing out.
                bad.raw[bad.rptr - 1] ^= 0xFF;
                ecr.Write(bad);
                Assert.Equal(FT_REJ, ecr.Next(f => f.FT() == FT_REJ || f.FT() == FT_RR || f.FT() == FT_I).FT());

                VEZmsg open = ecr.Send(OpenRequest());
                Assert.Equal((byte)MT.VEZ_MT_OPENING_CONFIRMATION, ecr.Answer(MT.VEZ_MT_OPENING_CONFIRMATION).MT());
                Terminal.WaitForState("S_OPEN");
                // The same frame, with the same number and payload, written again must only be
                // acknowledged.
                ecr.Write(open);
                Assert.Equal(FT_RR, ecr.Next(f => f.FT() == FT_RR || f.FT() == FT_REJ || f.FT() == FT_I).FT());

                // the next answer is the one to the next frame: the repeated one was not taken again
                ecr.Send(CloseRequest());
                Assert.Equal((byte)MT.VEZ_MT_CLOSING_CONFIRMATION, ecr.Next(f => f.FT() == FT_I).MT());
            }
        }

        [Fact]
        public void RequestsTheTerminalMayNotServeAreRefusedWithEftStatus()
        {
            using (Ecr ecr = new Ecr())
            {
                // a payment only while open
                ecr.Shift(false);
                // Each refusal is checked by its code, and the test waits for the shift state
                // again before the next request.
                AssertRefused(ecr.Ask(Amount(700, TT.VEZ_TT_PAYMENT_OF_GOODS), MT.VEZ_MT_AUTHORIZATION), 607);
                ecr.Shift(true);

                // balance only while closed
                AssertRefused(ecr.Ask(Balance(VEZmsg.VEZ_BALANCE_REQUEST_TYPE.VEZ_BA_FIRST_REQUEST), MT.VEZ_MT_BALANCE_REPLY), 508);
                Terminal.WaitForState("S_OPEN");

                // a void whose original is not booked
                int unknown = Terminal.Ui(() => EFTState.RefNumBase) + 1;
                AssertRefused(ecr.Ask(Amount(700, TT.VEZ_TT_VOID_PAYMENT_OF_GOODS, unknown), MT.VEZ_MT_AUTHORIZATION), 606);
                Terminal.WaitForState("S_OPEN");

                // a card number typed in, in the VISA range, failing the Luhn check (…0010 passes)
                AssertRefused(ecr.Ask(Amount(700, TT.VEZ_TT_PAYMENT_OF_GOODS, 0, "B4761739001010011D2812"), MT.VEZ_MT_AUTHORIZATION), 611, "Kartenfehler");
                Terminal.WaitForState("S_OPEN");
            }
        }
    }
}
