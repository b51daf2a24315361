/*
 * Runs queued actions one at a time, in enqueue order, on one background thread shared through the
 * static instance. QueueItem enqueues under the lock, starts the thread on first use and pulses
 * it; Run sleeps while the queue is empty, dequeues under the lock and invokes each item outside
 * it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Lornevia.WcfUtilities
{
    /// <summary>
    /// Runs queued work items one after the other, in order, on one background thread.
    /// </summary>
    public class BackgroundWorkQueue
    {
        private static readonly BackgroundWorkQueue _instance = new BackgroundWorkQueue();
        private readonly Queue<Action> _items = new Queue<Action>();
        private readonly object _lock = new object();
        private Thread _thread;

        public static BackgroundWorkQueue Instance
        {
            get { return _instance; }
        }

        public void QueueItem(Action workItem)
        {
            lock (_lock)
            {
                _items.Enqueue(workItem);
                // The thread is created once and never exits, so later calls only pulse it.
                if (_thread == null)
                {
                    _thread = new Thread(Run) { IsBackground = true, Name = "BackgroundWorkQueue" };
                    _thread.Start();
                }
                Monitor.Pulse(_lock);
            }
        }

        private void Run()
        {
            while (true)
            {
                Action workItem;
                lock (_lock)
                {
                    while (_items.Count == 0)
                    {
                        // Wait releases the lock so QueueItem can enqueue meanwhile; the loop
                        // rechecks the count after each wake-up.
                        Monitor.Wait(_lock);
                    }
                    workItem = _items.Dequeue();
                }
                try
                {
                    // Running outside the lock lets an item queue further items without blocking.
                    workItem();
                }
                catch (Exception e)
                {
                    // Catching here keeps the single worker thread alive for the items behind a
                    // failed one.
                    WcfUtilitiesModule.LogDebug("BackgroundWorkQueue", "Work item failed: " + e.Message, 0);
                }
            }
        }
    }
}
