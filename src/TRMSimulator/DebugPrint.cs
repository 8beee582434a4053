/*
 * Writes timestamped, level-tagged log lines to a per-day file and to an optional on-screen
 * display, and dumps byte arrays as hex-plus-ASCII rows. Each Print overload builds its text and
 * passes it through the level filter, which adds time and tag, and PrintS then appends it. PrintS
 * opens the writer when needed, writes one line, and FlushLogs closes it again, so the file is
 * reopened for every line.
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace TRMSimulator
{
	public static class DebugPrint
	{
		private const int TRACE_WIDTH = 16;

		/// <summary>
		/// Starts above any real hour so the first PrintS builds a file name; afterwards it holds
		/// the hour of the last open, and a smaller current hour means the day has changed.
		/// </summary>
		static int iLogHour = 25;
		static System.IO.FileInfo fi = null;
		static System.IO.StreamWriter sw = null;

		static string hextab = "0123456789ABCDEF";

		/// <summary>
		/// Blank template for one dump row: four leading spaces, sixteen hex pairs with separators,
		/// then sixteen ASCII columns from index 53 to 68.
		/// </summary>
		static string buf1 = new string (' ', 69);

		static string sLogLevel (LogLevel l)
		{
			switch (l) {
			case LogLevel.warning:
				return "  WARNING  ";
			case LogLevel.error:
				return "  ERROR    ";
			case LogLevel.info:
				return "           ";
			case LogLevel.mark:
				return "  =====>   ";
			case LogLevel.port:
				return "  port     ";
			case LogLevel.vez:
				return "  vez      ";
			case LogLevel.eft:
				return "  eft      ";
			case LogLevel.galtedex:
				return "  galtedex    ";
			}
			return "           ";
		}

		public static void PrintS (string s)
		{
			try {
				if (sw == null) {
					DateTime dt = DateTime.Now;
					// The "Date:" header is written only when the day's file does not exist yet;
					// if the hour has not dropped, the file chosen earlier is reused.
					if (dt.Hour < iLogHour) {
						string fname = Globals.sLogDir + @"\TRMsim" + dt.Year.ToString ("D4") + dt.Month.ToString ("D2") + dt.Day.ToString ("D2") + ".log";
						fi = new System.IO.FileInfo (fname);
						if (!fi.Exists) {
							sw = fi.AppendText ();
							sw.WriteLine ("Date: " + dt.Year.ToString ("D4") + "-" + dt.Month.ToString ("D2") + "-" + dt.Day.ToString ("D2"));
							sw.Close ();
						}
					}

					iLogHour = dt.Hour;
					sw = fi.AppendText ();
				}

				sw.WriteLine (s);
				FlushLogs ();
			} catch {
			}

			if (Globals.logDisplay != null) {
				Globals.logDisplay.Display (s);
			}
		}

		public static void Print (int level, string s)
		{
			// A line passes when the global level is at least modem, which logs everything, or
			// when the message level is not above the global level.
			if (Globals.iLogLevel >= (int)LogLevel.modem || level <= Globals.iLogLevel) {
				DateTime dt = DateTime.Now;
				if (dt.Hour < iLogHour && sw != null) {
					FlushLogs ();
				}

				string t = dt.Hour.ToString ("D2") + ":" + dt.Minute.ToString ("D2") + ":" +
				          dt.Second.ToString ("D2") + "." + dt.Millisecond.ToString ("D3");

				String ss = t + sLogLevel ((LogLevel)level) + s;
				PrintS (ss);
			}
		}

		public static void Print (int level, string format, object[] args)
		{
			string s = string.Format (format, args);
			Print (level, s);
		}

		public static void Print (int level, string format, object arg0)
		{
			string s = string.Format (format, arg0);
			Print (level, s);
		}

		public static void Print (int level, string format, object arg0, object arg1)
		{
			string s = string.Format (format, arg0, arg1);
			Print (level, s);
		}

		public static void Print (int level, string format, object arg0, object arg1, object arg2)
		{
			string s = string.Format (format, arg0, arg1, arg2);
			Print (level, s);
		}

		public static void Print (int level, string format, object arg0, object arg1, object arg2, object arg3)
		{
			String s = string.Format (format, arg0, arg1, arg2, arg3);
			Print (level, s);
		}

		public static void Print (int level, byte[] data, int size)
		{
			byte[] buf;
			int prebuf = 4;
			if (size == 0)
				return;
			// Example: byte 0x4A puts "4A" at 4+3p and 'J' at 53+p; only p = 7 gets a '-' after
			// it, splitting the row into two groups of eight, and bytes outside 32..127 show as
			// '.'.
			for (int o = 0; o < size; o += TRACE_WIDTH) {
				buf = Encoding.ASCII.GetBytes (buf1);
				int el = size - o;
				if (el > TRACE_WIDTH)
					el = TRACE_WIDTH;
				for (int p = 0; p < el; p++) {
					byte d = data [o + p];
					buf [prebuf + 3 * p] = (byte)hextab [d / TRACE_WIDTH];
					buf [prebuf + (3 * p + 1)] = (byte)hextab [d % TRACE_WIDTH];
					if (p % 8 == 7 && p % TRACE_WIDTH != TRACE_WIDTH - 1)
						buf [prebuf + (3 * p + 2)] = 45;
					buf [prebuf + (3 * TRACE_WIDTH + 1) + p] = (32 <= d && d < 128) ? d : (byte)46;
				}

				string s = Encoding.ASCII.GetString (buf);
				PrintS (s);
			}
			PrintS ("");
		}

		public static void FlushLogs ()
		{
			if (sw != null) {
				sw.Flush ();
				sw.Close ();
				sw = null;
			}
		}
	}
}
