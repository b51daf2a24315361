using System;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// An audit output: besides the file start and end it makes an update report when channel,
    /// sensor, transducer or environment settings change.
    /// </summary>
    public interface IAuditDataOutputMaker : IDataOutputMaker
    {
        byte[] MakeOutPutDataChannel(EventArgs eventArgs);
        byte[] MakeOutPutDataSensor(EventArgs eventArgs);
        byte[] MakeOutPutDataTransducer(EventArgs eventArgs);
        byte[] MakeOutPutDataEnvironment(EventArgs eventArgs);
    }
}
