// Stand-in for the message-log product's client API (Zalrozo.MsgLog.Api.Common.IdGenerator): the
// sequence numbers of the messages an application logs.
using System.Threading;

namespace Zalrozo.MsgLog.Api.Common
{
    /// <summary>
    /// Gives increasing sequence numbers, starting at 1, within the process.
    /// </summary>
    public static class IdGenerator
    {
        private static int _lastId;

        public static int GetNextId()
        {
            return Interlocked.Increment(ref _lastId);
        }
    }
}
