/*
 * Receives datasets of type TDataset from Publisher under one subscription. OpenSubscription
 * stores the subscription ID, notifications carrying other IDs are ignored, and matching datasets
 * go to NewDatasetCallback. Publisher must be set before opening.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.CommonAndInterfaces.Utility.Dataset
{
  public class DatasetSubscriber<TDataset> : IDatasetSubscriber
  {
    private int _subscriptionId;

    public bool OpenSubscription(string specification)
    {
      try
      {
        // Any failure, including a null Publisher, is logged and reported as false.
        Publisher.OpenDatasetSubscription(specification, this, out _subscriptionId);
        return true;
      }
      catch (Exception e)
      {
        MsgLog.LogDebugMessage("Failed to open dataset subscription: " + e.Message);
        return false;
      }
    }

    public bool CloseSubscription()
    {
      // An ID of 0 means no subscription is open, so a second close returns false.
      if (_subscriptionId == 0)
      {
        return false;
      }

      Publisher.CloseDatasetSubscription(_subscriptionId);
      _subscriptionId = 0;
      return true;
    }

    public IDatasetPublisher Publisher { get; set; }

    public Action<TDataset> NewDatasetCallback { get; set; }

    void IDatasetSubscriber.NotifyNewData(int subscriptionId, IDataset dataset)
    {
      if (_subscriptionId != subscriptionId)
      {
        return;
      }

      var ds = (TDataset)(object)dataset;
      if (ds == null)
      {
        return;
      }

      if (NewDatasetCallback != null)
      {
        NewDatasetCallback(ds);
      }
    }
  }
}
