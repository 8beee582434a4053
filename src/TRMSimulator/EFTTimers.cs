/*
 * Keeps four mutable integer timing values together in one static class.
 */
namespace TRMSimulator
{
    public static class EFTTimers
    {
        public static int OpeningTime = 1000;
        public static int ClosingTime = 800;
        public static int Timeout_1min = 60000;
        public static int Timeout_short = 3000;
    }
}
