using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using System.Collections;


namespace TRMSimulator
{
    // asyncronous handling of sending and receiving data from and to a
    // serial port. Received data is forwarded to the SocketHandlerClient
    // Data to be sent is received from the SocketHandlerClient.
    public class SerialHandler
    {
        // reference to the socket handling object that created
        // this object
        static SocketHandlerClient client;
        // serial port
        SerialPort com;
        // thread receiving serial data asyncronously
        Thread receiveThread;
        // thread sending serial data asyncronously
        Thread sendThread;
        // serial data to be sent
        Queue<byte[]> SendQueue = new Queue<byte[]>();
        // mutex guarding the SendQueue
        Mutex mutexSend = new Mutex();
        // buffer of data received from serial port
        byte[] receiveBuffer = new byte[256];
        // event triggered when data to be sent is available
        AutoResetEvent newSendEvent = new AutoResetEvent(false);

        // constructor sets reference to parent object
        public SerialHandler(SocketHandlerClient c)
        {
            // client is static, so the most recently constructed SerialHandler decides where every
            // instance forwards received bytes.
            client = c;
        }
        // disconnect the serial port
        public void Disconnect()
        {
            try
            {
                com.Close();
            }
            catch
            {
            }
        }
        // abort communication threads
        public void Cleanup()
        {
            if (receiveThread != null)
                receiveThread.Abort();
            if (sendThread != null)
                sendThread.Abort();
        }
        // initialize the serial port
        public bool InitCom(string port, int baud)
        {
            // 8 data bits, no parity, one stop bit.
            com = new SerialPort(port, baud, Parity.None, 8, StopBits.One);

            try
            {
                com.Open();
            }
            catch (Exception e)
            {
                DebugPrint.Print((int)LogLevel.error, "ERROR: SerialHandler could not open port {0}", e.ToString());
                return false;
            }
            // start receive and send threads
            receiveThread = new Thread(Receive);
            receiveThread.Start();
            sendThread = new Thread(Send);
            sendThread.Start();

            return true;
        }

        // send thread function
        private void Send()
        {
            // Sends anything queued before this thread started, since the wait below only sees Set
            // calls made after it.
            while (SendQueue.Count > 0)
            {
                // get data to be send from queue
                mutexSend.WaitOne();
                byte[] buffer;
                try
                {
                    buffer = SendQueue.Dequeue();
                    mutexSend.ReleaseMutex();
                }
                catch
                {
                    mutexSend.ReleaseMutex();
                    break;
                }
                // send data on serial port
                com.Write(buffer, 0, buffer.Length);
                // indicate end of transmission
                Globals.mh.MsgSendFromThread(new Message(MessageType.E_SEND_MSG_FINISHED), Globals.port);
            }
            while (true)
            {
                // The runtime re-raises ThreadAbortException at the end of this catch, so Cleanup
                // still ends the thread.
                try
                {
                    // wait for new event to handle
                    newSendEvent.WaitOne();
                }
                catch (ThreadAbortException)
                {
                }
                // AutoResetEvent wakes once per wait however many Set calls came before it, so
                // this loop drains every buffer queued since the last wake.
                while (SendQueue.Count > 0)
                {
                    // get data to be send from queue
                    mutexSend.WaitOne();
                    byte[] buffer;
                    try
                    {
                        buffer = SendQueue.Dequeue();
                        mutexSend.ReleaseMutex();
                    }
                    catch
                    {
                        mutexSend.ReleaseMutex();
                        break;
                    }
                    // send data on serial port
                    try
                    {
                        // Each buffer written is followed by one E_SEND_MSG_FINISHED to
                        // Globals.port, which also triggers the work handler.
                        com.Write(buffer, 0, buffer.Length);
                    }
                    catch
                    {
                        // After a failed write, the remaining buffers stay queued until the next
                        // SendData wakes the thread.
                        break;
                    }
                    // indicate end of transmission
                    Globals.mh.MsgSendFromThread(new Message(MessageType.E_SEND_MSG_FINISHED), Globals.port);
                }
            }
        }
        // receive thread receives data from serial port and forwards it to SocketHandlerClient
        private void Receive()
        {
            // Reads one byte per call so each byte is forwarded as soon as it arrives. Any
            // exception, including the one that follows closing the port in Disconnect, ends the
            // thread.
            int numReceived = 0;

            // read one byte at a time
            while (true)
            {
                try
                {
                    numReceived = com.Read(receiveBuffer, 0, 1);
                    client.OnReceiveData(receiveBuffer, numReceived);
                }
                catch
                {
                    break;
                }
            }
        }
        // inserts data to be sent in the respective queue, handled from send thread, 
        // data is copied since the parameter refers to local buffer that may not exist
        // when data is physically sent
        // parameters: b and len, data and length of data
        // return value: true if successful
        public bool SendData(byte[] b, int len)
        {
            // len must not exceed b.Length, or Array.Copy throws. The method always returns true.
            byte[] sendBuffer = new byte[len];

            Array.Copy(b, sendBuffer, len);
            mutexSend.WaitOne();
            SendQueue.Enqueue(sendBuffer);
            mutexSend.ReleaseMutex();
            newSendEvent.Set();

            return true;
        }
    }
}
