using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Dataset
{
  /// <summary>
  /// Wraps an IDataset: Increments reference count on contruction, decrements when destructed. 
  /// </summary>
  public class DatasetWrapper : IDisposable
  {
    /// <summary>
    /// Holds one dataset and whether this wrapper currently owns a reference on it, so Acquire and
    /// Release stay paired.
    /// </summary>
    private IDataset _dataset;
    private bool _isAcquired;

    public DatasetWrapper()
    {
      CommonCTOR();
    }

    public DatasetWrapper(IDatasetUser user)
    {
      CommonCTOR();
      User = user;
    }

    public DatasetWrapper(IDatasetUser user, IDataset dataset)
    {
      CommonCTOR();
      User = user;
      _dataset = dataset;
      AcquireDS();
    }

    public T CreateInstance<T>(string type, string name = null, int id = 1)
    {
      // Only the DatasetFactory ProgID is used; if it cannot be created the result is default(T)
      // and nothing is acquired.
      const string progID = "Lornevia.DatasetMgm.DatasetFactory"; // see IDatasetFactory.idl     

      var factory = Instantiator.CreateInstanceFromProgID<IDatasetFactory>(progID);
      if (factory == null)
      {
        // something is seriously wrong, no DatasetFactory available       
        return default(T);
      }

      // user required to make sure user != null, this is because factory might be bypassed
      _dataset = factory.GetDataset(type, name, id, User);
      if (_dataset != null)
      {
        // The factory result is treated as already acquired, so no extra AcquireDataset is made
        // and Dispose releases it once.
        _isAcquired = true;
      }

      // A non-null dataset that is not a T throws InvalidCastException here.
      return (T)_dataset;
    }

    public IDatasetUser User { get; set; }

    public IDataset PTR
    {
      get { return _dataset; }
    }

    /// <summary>
    /// Assign a new dataset to the encapsulated member, replacing the old one
    /// </summary>
    public void Attach(IDataset datset)
    {
      // The old dataset is released before the new one is acquired, so attaching the same dataset
      // leaves the count unchanged.
      ReleaseDS();
      _dataset = datset;
      AcquireDS();
    }

    public void Attach(DatasetWrapper dsw)
    {
      ReleaseDS();
      // Takes a reference of its own; each wrapper releases separately.
      _dataset = dsw.PTR;
      AcquireDS();
    }

    public void Detach()
    {
      // The pointer is kept after release, so PTR still returns it and a later Attach will not
      // release it again.
      ReleaseDS();
    }

    public void Dispose()
    {
      ReleaseDS();
    }

    #region local functions

    private void CommonCTOR()
    {
      _isAcquired = false;
    }

    private void AcquireDS()
    {
      if (_isAcquired)
      {
        return;      // already done
      }

      var ds = _dataset;
      if (ds == null)
      {
        return;
      }

      // User is passed both here and on release, so it should not change while acquired.
      ds.AcquireDataset(User);
      _isAcquired = true;
    }

    private void ReleaseDS()
    {
      if (!_isAcquired)
      {
        return;
      }

      var ds = _dataset;
      if (ds == null)
      {
        return;
      }

      ds.ReleaseDataset(User);
      _isAcquired = false;
    }

    #endregion
  }
}
