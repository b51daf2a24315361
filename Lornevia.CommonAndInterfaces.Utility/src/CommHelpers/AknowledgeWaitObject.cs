/*
 * Wraps a repeating dispatcher timer that, on each tick, raises WaitObjectEvent carrying the
 * message ID, sequence number and current WaitNumber, so a listener can act on a message that is
 * still waiting for a reply. Ticks run on the thread of the dispatcher passed in.
 */
using System;
using System.Windows.Threading;

namespace Lornevia.CommonAndInterfaces.Utility.CommHelpers
{
  public class WaitObjectEventArgs : EventArgs
  {
    public WaitObjectEventArgs(int messageID, uint sequenceNumber, int waitNumber)
    {
      MessageID = messageID;
      SequenceNumber = sequenceNumber;
      WaitNumber = waitNumber;
    }

    public int WaitNumber { get; set; }
    public int MessageID { get; set; }
    public uint SequenceNumber { get; set; }
  }

  public class AknowledgeWaitObject
  {
    #region public interface

    public AknowledgeWaitObject(int messageID, uint sequenceNumber, int time, Dispatcher dispatcher)
    {
      _sequenceNumber = sequenceNumber;
      _messageID = messageID;
      // The interval is in milliseconds, so a time of 500 ticks every half second; the timer keeps
      // repeating until Stop is called.
      _timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, time),
                                              DispatcherPriority.Background,
                                              OnTimerEvent,
                                              dispatcher
        );
      WaitNumber = 1;
    }

    public void Stop()
    {
      _timer.Stop();
    }

    public void Start()
    {
      _timer.Start();
    }

    #endregion

    public event EventHandler<WaitObjectEventArgs> WaitObjectEvent;

    private void OnTimerEvent(object sender, EventArgs e)
    {
      EventHandler<WaitObjectEventArgs> handler = WaitObjectEvent;
      if (handler != null)
      {
        // WaitNumber is read at each tick, so a handler that raises it sees the new value on the
        // next tick.
        handler(this, new WaitObjectEventArgs(_messageID, _sequenceNumber, WaitNumber));
      }
    }

    #region private data

    private readonly uint _sequenceNumber;
    private readonly int _messageID;
    private readonly DispatcherTimer _timer;

    #endregion

    public int WaitNumber { get; set; }

    public byte[] ByteArray { get; set; }
  }
}
