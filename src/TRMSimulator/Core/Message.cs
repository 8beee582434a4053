namespace TRMSimulator
{
    /// <summary>
    /// A message of the MessageHandler queue: its type, the target that processes it and its data
    /// (a VEZmsg, a broadcast or a GalteDex message).
    /// </summary>
    public class Message
    {
        public MessageType type;
        public MessageTarget mt;
        public object data;

        public Message()
        {
        }

        public Message(MessageType type)
        {
            this.type = type;
        }

        public static string Name(MessageType type)
        {
            return type.ToString();
        }
    }

    /// <summary>
    /// Receiver of the messages of the MessageHandler (drivers and ports)
    /// </summary>
    public interface MessageTarget
    {
        bool OnEvent(Message msg);
        string GetClassName();
        string GetStateName();
    }

    /// <summary>
    /// Receiver of the events and data of a SocketHandler or SerialHandler
    /// </summary>
    public interface SocketHandlerClient
    {
        void OnSocketEvent(int ev, int error);
        void OnReceiveData(byte[] data, int len);
        void OnReceiveBroadcast(byte[] data, int len, System.Net.EndPoint from);
    }

    /// <summary>
    /// Log levels of DebugPrint: 1 error, 2 warning, 3 info, 4 verbose; the state machines log at 11..14
    /// </summary>
    public enum LogLevel
    {
        error = 1,
        warning = 2,
        info = 3,
        mark = 4,
        port = 11,
        vez = 12,
        eft = 13,
        galtedex = 14,
        modem = 15,
    }

    public enum ReceiptTextAlignment
    {
        receiptLeft,
        receiptRight,
    }
}
