/*
 * Declares the abstract port contract that concrete ports implement: handle events, report class
 * and state names, clean up, and send GalteDex message data.
 */
using TorteTia;

namespace TRMSimulator
{
    public abstract class GalteDexPort : MessageTarget
    {
        public abstract bool OnEvent(Message msg);

        public abstract string GetClassName();

        public abstract string GetStateName();

        public abstract void Cleanup();

        public abstract bool SendMessage(TorteTia.GalteDexMessage.GalteDexMsgData msg);
    }
}
