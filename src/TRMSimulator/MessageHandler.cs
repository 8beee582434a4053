/*
 * Queues messages addressed to MessageTarget objects and keeps timed requests sorted by due time,
 * and delivers both when DoWork is called. DoWork fires the earliest due timer, which enqueues its
 * message, then drains the queue through each target's OnEvent, and returns the milliseconds until
 * the next timer. MsgSendFromThread enqueues a message and raises OnDoWorkEvent so the work thread
 * can call DoWork. OnTimerDelayChangedEvent reports a new delay when the head of the timer list
 * may have changed. One mutex guards the queue and another guards the timer list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace TRMSimulator
{
    public delegate void OnDoWork();
    public delegate void OnTimerDelayChanged(int delay);


    public class MessageHandler
    {
        /// <summary>
        /// One pending timer: the absolute UTC time at which its message type is sent to its
        /// target.
        /// </summary>
        private struct TimerRequest {
            public DateTime toRaise;
            public MessageType mtype;
            public MessageTarget mt;
        }
        /// <summary>
        /// Kept in ascending toRaise order, and SetTimer leaves at most one entry per target and
        /// type.
        /// </summary>
        private List<TimerRequest> TimerList = new List<TimerRequest>();

        private Mutex mutexMsg = new Mutex();
        private Mutex mutexTimer = new Mutex();
        private Queue<Message> MsgQueue = new Queue<Message>();
        private OnDoWork doWorkHandler;
        private OnTimerDelayChanged timerDelayChangedHandler;

        public event OnDoWork OnDoWorkEvent
        {
            // Retries until CompareExchange finds the field unchanged since it was read, so a
            // handler added at the same moment on another thread is not lost.
            add
            {
                OnDoWork original;
                OnDoWork prior;
                do
                {
                    original = this.doWorkHandler;
                    prior = System.Threading.Interlocked.CompareExchange
                        (ref this.doWorkHandler, (OnDoWork)Delegate.Combine(original, value), original);
                } while (prior != original);

            }
            remove
            {
                OnDoWork original;
                OnDoWork prior;
                do
                {
                    original = this.doWorkHandler;
                    prior = System.Threading.Interlocked.CompareExchange
                        (ref this.doWorkHandler, (OnDoWork)Delegate.Remove(original, value), original);
                } while (prior != original);

            }
        }
        public event OnTimerDelayChanged OnTimerDelayChangedEvent
        {
            add
            {
                OnTimerDelayChanged original;
                OnTimerDelayChanged prior;
                do
                {
                    original = this.timerDelayChangedHandler;
                    prior = System.Threading.Interlocked.CompareExchange
                        (ref this.timerDelayChangedHandler, (OnTimerDelayChanged)Delegate.Combine(original, value), original);
                } while (prior != original);

            }
            remove
            {
                OnTimerDelayChanged original;
                OnTimerDelayChanged prior;
                do
                {
                    original = this.timerDelayChangedHandler;
                    prior = System.Threading.Interlocked.CompareExchange
                        (ref this.timerDelayChangedHandler, (OnTimerDelayChanged)Delegate.Remove(original, value), original);
                } while (prior != original);

            }
        }

        public void SetTimer(int timeout, MessageType mtype, MessageTarget mt)
        {
            TimerRequest timer = new TimerRequest();

            // A relative timeout becomes an absolute time, so a 500 ms timeout is due at the
            // current UTC time plus 500 ms.
            timer.toRaise = DateTime.UtcNow.AddMilliseconds(timeout);
            timer.mtype = mtype;
            timer.mt = mt;

            int pos = 0;
            // Keep only the last request for each target+type,
            // so delete any other entry, for the same target+type
            mutexTimer.WaitOne();
            foreach (TimerRequest tmax in TimerList)
            {
                if ((tmax.mt == mt) && (mtype == tmax.mtype))
                {
                    // The break right after RemoveAt matters, because continuing the foreach over
                    // a modified list would throw InvalidOperationException.
                    TimerList.RemoveAt(pos);
                    break;
                }
                pos++;
            }
            pos = 0;
            // Find its position in the sorted list
            foreach (TimerRequest tx in TimerList)
            {
                // The strict comparison places the new timer after existing ones with the same due
                // time. With entries due at 100 and 300 and a new one at 300, pos ends at 2.
                if (timer.toRaise < tx.toRaise)
                    break;
                pos++;
            }
            // And insert it at the right position
            TimerList.Insert(pos, timer);

            mutexTimer.ReleaseMutex();

            // pos 0 means the new timer is now the earliest, so the wait reported to listeners may
            // have shortened.
            if (pos == 0)
                if (timerDelayChangedHandler != null)
                    timerDelayChangedHandler(GetDelay());
        }

        public void ClearTimer(MessageType mtype, MessageTarget mt)
        {
            int pos = 0;
            mutexTimer.WaitOne();
            // Delete an entry, for the same target+type
            foreach (TimerRequest tmax in TimerList)
            {
                if ((tmax.mt == mt) && (mtype == tmax.mtype))
                {
                    TimerList.RemoveAt(pos);
                    break;
                }
                pos++;
            }
            mutexTimer.ReleaseMutex();
            // pos stays 0 when the removed entry was the head or the list was empty, and in the
            // empty case listeners receive -1.
            if (pos == 0)
                if (timerDelayChangedHandler != null)
                    timerDelayChangedHandler(GetDelay());
        }

        protected void EvalsTimers()
        {
            mutexTimer.WaitOne();
            // At most one timer fires per call, and DoWork loops while the delay is 0, so other
            // due timers fire on later passes.
            if (TimerList.Count > 0)
                if (TimerList[0].toRaise <= DateTime.UtcNow)
                {
                    // mutexMsg is taken inside MsgSend while mutexTimer is still held, so the
                    // timer lock is always taken first here.
                    MsgSend(TimerList[0].mtype, TimerList[0].mt);
                    TimerList.RemoveAt(0);
                }
            mutexTimer.ReleaseMutex();
        }

        public void MsgSend(Message msg, MessageTarget mt)
        {
            mutexMsg.WaitOne();
            msg.mt = mt;
            MsgQueue.Enqueue(msg);
            mutexMsg.ReleaseMutex();
        }

        public void MsgSendFromThread(Message msg, MessageTarget mt)
        {
            // This method sends a message, from a different thread,
            // so it needs to raise an event for the work thread to process
            // the Message
            mutexMsg.WaitOne();
            msg.mt = mt;
            MsgQueue.Enqueue(msg);
            mutexMsg.ReleaseMutex();
            // The handler runs on the calling thread after the queue mutex is released.
            if (doWorkHandler != null)
                doWorkHandler();
        }

        public void MsgSend(MessageType smevent, MessageTarget mt)
        {
            
            mutexMsg.WaitOne();
            Message msg = new Message();
            msg.type = smevent;
            msg.mt = mt;

            MsgQueue.Enqueue(msg);
            mutexMsg.ReleaseMutex();
        }

        /// <summary>
        /// Takes one message at a time and releases the queue mutex before dispatching it. It
        /// returns true if at least one message was dispatched. An exception from OnEvent ends the
        /// draining, and any later messages stay queued.
        /// </summary>
        private bool ProcessQueue()
        {
            Message msg;
            bool isEvent = false;
            try {
                do {

                    mutexMsg.WaitOne();
                    if (MsgQueue.Count > 0)
                    {
                        try
                        {
                            msg = MsgQueue.Dequeue();
                            mutexMsg.ReleaseMutex();
                        }
                        catch
                        {
                            mutexMsg.ReleaseMutex();
                            return isEvent;
                        }
                    }
                    else
                    {
                        mutexMsg.ReleaseMutex();
                        return isEvent;
                    }

                    // A false result only logs a warning, and the message is dropped either way.
                    if (msg.mt.OnEvent(msg) == false)
                        DebugPrint.Print((int)LogLevel.warning,
                            "Warning: EVENT {0} was not processed in State {1} of {2}",
                            msg.type, msg.mt.GetStateName(), msg.mt.GetClassName());
                    isEvent = true;
                } while (msg != null);
            }
            catch {
                return isEvent;
            }
            return isEvent;
        }

        /// <summary>
        /// Returns the milliseconds until the next timer, or -1 when none is pending, and never
        /// returns 0.
        /// </summary>
        public int DoWork()
        {
            int res = 0;
            
            do
            {
                EvalsTimers();
                ProcessQueue();
                res = GetDelay();
            } while (res == 0);
            return (res);
        }

        private int GetDelay()
        {
            if (TimerList.Count > 0)
            {
                if (TimerList[0].toRaise > DateTime.UtcNow) {

                    // The cast truncates, so 0.7 ms remaining gives 0 and DoWork runs another
                    // pass.
                    TimeSpan diff = TimerList[0].toRaise - DateTime.UtcNow;
                    return (int)diff.TotalMilliseconds;
                }
                else return (0);
            }
            else return (-1);
        }
    }
}
