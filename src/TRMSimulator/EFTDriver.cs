using System.Windows.Forms;
using System.Drawing.Printing;
using System.Net.Sockets;

namespace TRMSimulator
{
    public partial class EFTDriver : MessageTarget
    {
        #region State Variables
        /// <summary>
        /// Both log strings start as null rather than empty until first assigned.
        /// </summary>
        protected string smLog;    /* contain logging messages for the complete period of the last trasaction for all states */
        protected string smLogBuf; // accumulate intermediate messages in each state till successfull exit
        protected int smIdleLogFlag;
        protected Message msg0 = new Message(); // variable to save the message received only during states BUSY_ACCEPT_CARD and BUSY_ACCEPT_TENDERS. For any other states, this will/should never contain any information.
        /// <summary>
        /// Every new driver instance begins in S_START.
        /// </summary>
        protected StateType state = StateType.S_START;
        private int subsequentBalanceRequestCount = 0;
        private int PrintOnEFTState = 0;

        #endregion State Variables
    }
}
