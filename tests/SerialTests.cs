/*
 * Drives the simulated terminal from the ECR's side, over a serial link and over UDP broadcasts.
 * Cable starts socat to make a linked pty pair and gives the terminal one end through StartOn. It
 * reads the other end on a background thread into a queue, from which ReadByte serves bytes with a
 * timeout. The VEZ+ helpers build frames with VEZmsg and rebuild the replies byte by byte, while
 * the HDLC helpers frame, escape and checksum bytes by hand. Each test starts or restarts the
 * shared Terminal, and disposing a Cable restarts it with its defaults.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TorteTia;
using Xunit;

namespace TRMSimulator.Tests
{
    /// <summary>
    /// The serial line (connection mode 0) and the broadcast (mode 3): the ECR's side is played here,
    /// over a socat pty pair standing in for the cable and over UDP on the loopback.
    /// </summary>
    public class SerialTests
    {
        /// <summary>
        /// Rate written into EFTSettings.SerialBaudrate for the terminal's end; the ECR's end never
        /// sets a rate.
        /// </summary>
        const int Baud = 38400;

        /// <summary>
        /// A pty pair: the terminal's end and the ECR's end, linked in a folder of its own
        /// </summary>
        sealed class Cable : IDisposable
        {
            readonly Process socat;
            /// <summary>
            /// A fresh folder per Cable, so the two pty links never clash with those of another
            /// Cable or of an earlier run.
            /// </summary>
            readonly string dir = Path.Combine(Path.GetTempPath(), "trmpty" + Guid.NewGuid().ToString("N"));
            public readonly string Trm, Ecr;
            public FileStream Port;
            /// <summary>
            /// Filled by the reader thread that Open starts, so ReadByte can wait with a timeout
            /// instead of blocking on the port.
            /// </summary>
            readonly System.Collections.Concurrent.BlockingCollection<byte> rx = new System.Collections.Concurrent.BlockingCollection<byte>();

            public Cable()
            {
                Directory.CreateDirectory(dir);
                Trm = Path.Combine(dir, "ttyTRM");
                Ecr = Path.Combine(dir, "ttyECR");
                socat = Process.Start(new ProcessStartInfo("socat",
                    "pty,raw,echo=0,link=" + Trm + " pty,raw,echo=0,link=" + Ecr) { UseShellExecute = false });
                // Polls up to 100 times at 50 ms, about 5 s in all, until socat has made both
                // links.
                for (int i = 0; i < 100 && !(File.Exists(Trm) && File.Exists(Ecr)); i++)
                    Thread.Sleep(50);
                Assert.True(File.Exists(Trm) && File.Exists(Ecr), "socat made no pty pair");
            }

            /// <summary>
            /// The buffer size of 1 leaves writes unbuffered in the FileStream, and Write still
            /// flushes after each frame; call Open only after the terminal has opened its own end.
            /// </summary>
            public void Open()
            {
                // the ECR's end as a plain file: a pty needs no line settings, nor the modem lines of stubs/serial
                Port = new FileStream(Ecr, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                Thread reader = new Thread(() =>
                {
                    byte[] b = new byte[256];
                    int n;
                    try
                    {
                        // The loop ends when Read returns 0, or through the empty catch once
                        // Dispose closes Port under it.
                        while ((n = Port.Read(b, 0, b.Length)) > 0)
                            for (int i = 0; i < n; i++)
                                rx.Add(b[i]);
                    }
                    catch (Exception)
                    {
                    }
                });
                // Background, so a reader still blocked in Read does not keep the test process
                // alive.
                reader.IsBackground = true;
                reader.Start();
            }

            public void Write(byte[] b, int len)
            {
                Port.Write(b, 0, len);
                Port.Flush();
            }

            /// <summary>
            /// The next byte from the terminal, -1 when none came within ms
            /// </summary>
            public int ReadByte(int ms)
            {
                byte b;
                // TryTake waits at most ms milliseconds; for example, ReadByte(200) with nothing
                // queued returns -1 after 200 ms.
                return rx.TryTake(out b, ms) ? b : -1;
            }

            public void Dispose()
            {
                // back to the LAN: the restart closes the terminal's serial port and stops its threads
                Terminal.Start();
                // socat may already have exited, so it is only killed while running; WaitForExit
                // then reaps it either way.
                if (!socat.HasExited)
                    socat.Kill();
                socat.WaitForExit();
                if (Port != null)
                    Port.Close();
                Directory.Delete(dir, true);
            }
        }

        static void StartOn(string serialPort, int protocolMode, int connectionMode)
        {
            Action set = () => { EFTSettings.SerialPort = serialPort; EFTSettings.SerialBaudrate = Baud; };
            // Before the first start there is no form to invoke on, so the settings are set
            // directly; afterwards they are set on the UI thread through Invoke.
            if (Terminal.Form == null)
                set();
            else
                Terminal.Ui(set);
            Terminal.Start(protocolMode, connectionMode);
        }

        // ---------------------------------------------------------------- VEZ+ over the serial line

        static VEZmsg Frame(byte ft, byte fn, params byte[] payload)
        {
            VEZmsg m = new VEZmsg();
            if (payload.Length > 0)
                m.AddTLVContainer(payload);
            // The frame type and number go into the header with the VEZ_EXT_PLUSPLUS flag; rq.raw
            // and rq.rptr then hold the bytes to send and their count.
            m.WriteData(ft, fn, (byte)VEZmsg.VEZ_EXTENSION_FLAGS.VEZ_EXT_PLUSPLUS);
            return m;
        }

        /// <summary>
        /// Waits up to 10 s in total, polling one byte every 200 ms; frames that do not match are
        /// checked for their CRC and then dropped.
        /// </summary>
        static VEZmsg ReadVez(Cable c, Predicate<VEZmsg> match)
        {
            VEZmsg rx = new VEZmsg();
            byte[] one = new byte[1];
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (DateTime.UtcNow < end)
            {
                int b = c.ReadByte(200);
                if (b < 0)
                    continue;
                one[0] = (byte)b;
                // WriteRaw returns true once the bytes fed so far make a whole frame; until then
                // bytes keep accumulating in rx.
                if (rx.WriteRaw(one, 1))
                {
                    Assert.True(rx.ValidateFrame(), "frame with a wrong CRC");
                    if (match(rx))
                        return rx;
                    // A fresh VEZmsg for the next frame, so bytes of the dropped frame do not
                    // carry over.
                    rx = new VEZmsg();
                }
            }
            throw new Xunit.Sdk.XunitException("no such VEZ frame from the terminal");
        }

        /// <summary>
        /// An I frame from the ECR: its RR, the terminal's answer and the RR to it; the answer's message type
        /// </summary>
        static byte Request(Cable c, byte fn, params byte[] payload)
        {
            VEZmsg rq = Frame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA, fn, payload);
            c.Write(rq.raw, rq.rptr);
            ReadVez(c, f => f.FT() == (byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR);
            VEZmsg answer = ReadVez(c, f => f.FT() == (byte)VEZmsg.VEZ_FRAME_TYPE.FT_I_DATA);
            // The acknowledgement carries the frame number of the answer it acknowledges, and it
            // has no payload.
            VEZmsg rr = Frame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_RR, answer.FN());
            c.Write(rr.raw, rr.rptr);
            return answer.MT();
        }

        [Fact]
        public void VezOverSerialConnectsAndOpensTheShift()
        {
            using (Cable c = new Cable())
            {
                StartOn(c.Trm, 0, 0);
                // ECR-side I/O starts only after the terminal reports its port open, so none of
                // the first bytes are lost.
                Assert.True(Terminal.WaitFor(() => EFTState.ConnectionState == EFTState.ConnType.portopen, 3000),
                    "the terminal did not open its serial port (a pty needs stubs/serial/ptylines.so preloaded)");
                c.Open();
                Thread.Sleep(500);
                // A connect request with frame number 0 and no payload; nothing else is sent until
                // the connect confirmation arrives.
                VEZmsg cr = Frame((byte)VEZmsg.VEZ_FRAME_TYPE.FT_CR, 0);
                c.Write(cr.raw, cr.rptr);
                ReadVez(c, f => f.FT() == (byte)VEZmsg.VEZ_FRAME_TYPE.FT_CC);

                // Post-increment below: if an old shift must be closed, that request uses number 0
                // and the opening request uses 1; otherwise the opening uses 0.
                byte fn = 0;
                if (Terminal.Ui(() => Terminal.State) == "S_OPEN")
                {
                    // the shift of an earlier run: closing request, ECR 0001, total 0
                    Assert.Equal((byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_CONFIRMATION, Request(c, fn++,
                        (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_CLOSING_REQUEST, 0x00, 0x01, 0x00, 0x00, 0x00, 0x00));
                    Terminal.WaitForState("S_CLOSED");
                }
                // opening request: message code, ECR 0001, operator 0001, no flags
                Assert.Equal((byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_CONFIRMATION, Request(c, fn,
                    (byte)VEZmsg.VEZ_MESSAGE_TYPE.VEZ_MT_OPENING_REQUEST, 0x00, 0x01, 0x00, 0x01, 0x00));
                Terminal.WaitForState("S_OPEN");
            }
        }

        // ---------------------------------------------------------------- GalteDex over HDLC

        /// <summary>
        /// CRC-16 of HDLC (X.25): reflected 0x8408, initial 0xFFFF, sent complemented, low byte first
        /// </summary>
        static ushort Fcs(IEnumerable<byte> data)
        {
            // Feeds each byte in lowest bit first; the value returned is not complemented, so Hdlc
            // complements it and ReadHdlc compares it to the fixed residue.
            ushort fcs = 0xFFFF;
            foreach (byte b in data)
            {
                fcs ^= b;
                for (int i = 0; i < 8; i++)
                    fcs = (ushort)((fcs & 1) != 0 ? (fcs >> 1) ^ 0x8408 : fcs >> 1);
            }
            return fcs;
        }

        /// <summary>
        /// 7E, address FF, control, data, FCS, 7E; 7E and 7D inside escaped as 7D, byte ^ 20
        /// </summary>
        static byte[] Hdlc(byte control, byte[] data, bool goodFcs = true)
        {
            List<byte> body = new List<byte> { 0xFF, control };
            body.AddRange(data);
            // The checksum covers address, control and data before escaping; for a complemented
            // value of 0x1234, 0x34 is sent first and then 0x12.
            ushort fcs = (ushort)~Fcs(body);
            // Flipping bit 8 changes only the low bit of the second checksum byte, so the bad
            // frame is otherwise the same as the good one.
            if (!goodFcs)
                fcs ^= 0x0100;
            body.Add((byte)fcs);
            body.Add((byte)(fcs >> 8));
            List<byte> raw = new List<byte> { 0x7E };
            foreach (byte b in body)
            {
                // For example 0x7E goes out as 7D 5E and 0x7D as 7D 5D; the checksum bytes are
                // escaped too.
                if (b == 0x7E || b == 0x7D)
                {
                    raw.Add(0x7D);
                    raw.Add((byte)(b ^ 0x20));
                }
                else
                    raw.Add(b);
            }
            raw.Add(0x7E);
            return raw.ToArray();
        }

        /// <summary>
        /// The next frame from the terminal, unescaped, its FCS checked and removed (null: none within ms)
        /// </summary>
        static byte[] ReadHdlc(Cable c, int ms)
        {
            List<byte> f = new List<byte>();
            bool esc = false;
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            while (DateTime.UtcNow < end)
            {
                int b = c.ReadByte(100);
                if (b < 0)
                    continue;
                if (b == 0x7E)
                {
                    // A 7E with nothing collected is an opening flag and is skipped; the next 7E
                    // closes the frame.
                    if (f.Count == 0)
                        continue;
                    // CRC run over data plus its complemented checksum gives the constant 0xF0B8
                    // when intact; a damaged frame fails the test rather than being skipped.
                    Assert.Equal(0xF0B8, Fcs(f));
                    f.RemoveRange(f.Count - 2, 2);
                    return f.ToArray();
                }
                if (b == 0x7D)
                    esc = true;
                else
                {
                    // The byte after 7D is XORed with 0x20; for example 7D 5E gives 0x7E.
                    f.Add((byte)(esc ? b ^ 0x20 : b));
                    esc = false;
                }
            }
            return null;
        }

        [Fact]
        public void GalteDexOverHdlcAnswersOnlyFramesWithAGoodChecksum()
        {
            using (Cable c = new Cable())
            {
                StartOn(c.Trm, 1, 0);
                c.Open();
                GalteDexXMLMessage request = new GalteDexXMLMessage();
                request.PrepareRequest(GalteDexEnums.FunctionGroup.Status, (int)GalteDexEnums.StatusFunctions.TerminalStatus);
                GalteDexMessage.GalteDexMsgData data = request.FinishRequestMessage();
                byte[] payload = new byte[data.message.Length + 2];
                payload[0] = GalteDexPortHDLC.GalteDex_MPC_Only;
                payload[1] = (byte)data.prot;
                data.message.CopyTo(payload, 2);

                byte[] bad = Hdlc(1 << 1, payload, false);
                c.Write(bad, bad.Length);
                // No reply at all within 700 ms shows the frame with the bad checksum was dropped,
                // not refused.
                Assert.Null(ReadHdlc(c, 700));

                byte[] good = Hdlc(1 << 1, payload);
                c.Write(good, good.Length);
                byte[] rr = ReadHdlc(c, 3000);
                // Control 0x21 is a supervisory RR frame (low two bits 01) carrying 1 in its top
                // three bits.
                Assert.Equal(new byte[] { 0xFF, 0x01 | (1 << 5) }, rr);

                byte[] answer = ReadHdlc(c, 5000);
                Assert.NotNull(answer);
                Assert.Equal(0, answer[1] & 0x01);
                Assert.Equal(GalteDexPortHDLC.GalteDex_MPC_Only, answer[2]);
                string xml = Encoding.UTF8.GetString(answer, 4, answer.Length - 4);
                Assert.Contains("Response", xml);
                // The answer's send number in bits 1 to 3 moves to bits 5 to 7: an answer control
                // of 0x02 gives 0x02 << 4 | 0x01 = 0x21, the same form as the terminal's RR.
                byte[] ack = Hdlc((byte)(0x01 | (answer[1] & 0x0E) << 4), new byte[0]);
                c.Write(ack, ack.Length);
            }
        }

        // ---------------------------------------------------------------- broadcasts

        static void Broadcast(string tid, int port)
        {
            // A TLV container with the terminal ID and, under tag 0x0280, the ECR's port as text,
            // sent to UDP port 33333 on loopback.
            TLVData tlv = new TLVData(48, (int)TLVData.FieldOption.FO_CONTAINER);
            tlv.writeTLV_String2Text(TLVData.Tags.EFT_S_TID, tid);
            tlv.writeTLV_String2Text(0x0280, port.ToString());
            byte[] b = tlv.getTLVData();
            using (UdpClient u = new UdpClient())
                u.Send(b, b.Length, new IPEndPoint(IPAddress.Loopback, 33333));
        }

        [Fact]
        public void VezWaitsForTheBroadcastOfItsTidAndConnectsToTheSender()
        {
            // Port 0 lets the system choose a free port, which the broadcast then names.
            TcpListener ecr = new TcpListener(IPAddress.Loopback, 0);
            ecr.Start();
            try
            {
                int port = ((IPEndPoint)ecr.LocalEndpoint).Port;
                Terminal.Start(0, 3);
                Thread.Sleep(1000);
                string tid = Terminal.Ui(() => EFTSettings.TID);
                // The other TID is picked to differ from the terminal's own, so that broadcast
                // must be ignored.
                Broadcast(tid == "99999999" ? "88888888" : "99999999", port);
                Thread.Sleep(1500);
                Assert.False(ecr.Pending(), "connected on the broadcast of another terminal");

                Broadcast(tid, port);
                Assert.True(Terminal.WaitFor(() => ecr.Pending(), 5000), "no connection after the broadcast");
                ecr.AcceptSocket().Close();
            }
            finally
            {
                ecr.Stop();
            }
        }

        [Fact]
        public void GalteDexAnswersTheTerminalRequestOfItsTidOnly()
        {
            // The reply is expected on 33335 while requests go to 33334 from a throwaway port, so
            // a reply sent back to the request's source would not arrive.
            using (UdpClient ecr = new UdpClient(new IPEndPoint(IPAddress.Loopback, 33335)))
            {
                Terminal.Start(1, 3);
                Thread.Sleep(1000);
                string tid = Terminal.Ui(() => EFTSettings.TID);
                ecr.Client.ReceiveTimeout = 1500;
                IPEndPoint from = null;
                Action<string> request = t =>
                {
                    byte[] b = Encoding.ASCII.GetBytes("GalteDex\r\nTerminalRequest\r\n" + t + "\r\n");
                    using (UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                        u.Send(b, b.Length, new IPEndPoint(IPAddress.Loopback, 33334));
                };

                request(tid == "99999999" ? "88888888" : "99999999");
                // With the 1.5 s ReceiveTimeout, Receive throws SocketException when no reply
                // comes, which is what a foreign TID should get.
                Assert.Throws<SocketException>(() => ecr.Receive(ref from));

                request(tid);
                ecr.Client.ReceiveTimeout = 5000;
                string info = Encoding.ASCII.GetString(ecr.Receive(ref from));
                Assert.Equal("GalteDex\r\nTerminalInfo\r\n" + tid + "\r\n", info);
            }
        }
    }
}
