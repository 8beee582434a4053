using System;
using System.Threading;
using TRMSimulator;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TRMSimulator.Tests
{
    /// <summary>
    /// Starts the program's objects the way MainForm does and drives the MessageHandler as its timer would.
    /// </summary>
    static class Terminal
    {
        static bool initialized;

        public static void Start(int protocolMode = 0, int connectionMode = 1)
        {
            if (!initialized)
            {
                Globals.Initialize();
                initialized = true;
            }
            if (Globals.eftdrv != null)
                Globals.Cleanup();
            EFTSettings.ProtocolMode = protocolMode;
            EFTSettings.ConnectionMode = connectionMode;
            Globals.Startup();
        }

        public static bool Pump(Func<bool> until, int timeoutMs = 10000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                Globals.mh.DoWork();
                System.Windows.Forms.Application.DoEvents();
                if (until())
                    return true;
                Thread.Sleep(20);
            }
            return until();
        }

        public static string State
        {
            get { return Globals.eftdrv.GetStateName(); }
        }
    }
}
