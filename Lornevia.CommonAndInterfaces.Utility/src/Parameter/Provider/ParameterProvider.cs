/*
 * Keeps the added parameters in a list guarded by locking on the list itself. Serves them through
 * COM-style calls ending in _r, which return an int result and leave their explanation in one
 * errorInformation field shared by all callers. Reads and writes go through Read and Write, which
 * let the acquisition or changing handlers answer first, then look the parameter up by name and
 * delegate to it. Attribute, serialization and subscription calls skip the handlers and go
 * straight to the parameter. GetParameter and SetParameter wrap the _r calls and turn negative
 * results into a COMException.
 */
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;

    /// <summary>
    /// Publishes a component's parameters by name. Reads first raise ParameterAcquisition and
    /// writes first raise ParameterChanging: a handler that sets a nonzero Result answers the call
    /// itself (3 means handled, a negative value is an error). Otherwise the added parameter of
    /// that name is read or written, and a successful write raises ParameterChanged. Result -1
    /// means no parameter of that name.
    /// </summary>
    public class ParameterProvider : IParameterProvider, IParameterProviderDN
    {
        /// <summary>
        /// Every read or change of this list holds its lock; it keeps the order of addition, which
        /// is the order GetFirstParameter_r and GetNextParameter_r walk.
        /// </summary>
        private readonly List<ParameterBase> parameters = new List<ParameterBase>();
        /// <summary>
        /// There is one cursor per provider, so two callers walking the names at the same time
        /// advance the same index.
        /// </summary>
        private int enumerationIndex;
        /// <summary>
        /// Advanced only by SubscribeEx1_r; the first cookie it gives out is 1.
        /// </summary>
        private int lastCookie;
        /// <summary>
        /// Also written through the out argument of each parameter call, on success as well as
        /// failure, so it holds whatever the last call from any thread left.
        /// </summary>
        private string errorInformation = string.Empty;

        public event ParameterAcquisitionEventHandler ParameterAcquisition;
        public event ParameterChangingEventHandler ParameterChanging;
        public event ParameterChangedEventHandler ParameterChanged;

        /// <summary>
        /// There is no check for duplicates: Find returns the first added parameter whose name
        /// matches, so a later one with the same name is never reached by name.
        /// </summary>
        public void Add(ParameterBase parameter)
        {
            lock (parameters)
            {
                parameters.Add(parameter);
            }
        }

        /// <summary>
        /// Drops every subscriber of every parameter and then the parameters themselves.
        /// </summary>
        public void CleanupParameters()
        {
            lock (parameters)
            {
                foreach (ParameterBase parameter in parameters)
                {
                    parameter.ReleaseServices();
                }
                parameters.Clear();
            }
        }

        private ParameterBase Find(string parameterName)
        {
            lock (parameters)
            {
                ParameterBase parameter = parameters.Find(p => p.IsEqualName(parameterName));
                if (parameter == null)
                {
                    // Only a miss writes here; a successful lookup leaves an older explanation in
                    // place.
                    errorInformation = "Parameter not found, " + parameterName;
                }
                return parameter;
            }
        }

        private void Read(string parameterName, ulong time, out object parameterValue, out int result)
        {
            parameterValue = null;
            ParameterAcquisitionEventHandler acquisition = ParameterAcquisition;
            if (acquisition != null)
            {
                ParameterAcquisitionEventArgs args = new ParameterAcquisitionEventArgs(parameterName, time);
                acquisition(this, args);
                // Zero leaves the read to the stored parameter. Any other result, 3 or negative
                // alike, is returned with the handler's Value and ResultInfo, and the parameter is
                // not consulted.
                if (args.Result != 0)
                {
                    parameterValue = args.Value;
                    errorInformation = args.ResultInfo;
                    result = args.Result;
                    return;
                }
            }
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            ulong valueTime;
            // The time the parameter reports for its value is dropped; callers get only the value
            // and the result.
            parameter.GetValue_r(out parameterValue, out valueTime, out result, out errorInformation);
        }

        private void Write(string parameterName, object parameterValue, ulong time, out int result)
        {
            ParameterChangingEventHandler changing = ParameterChanging;
            if (changing != null)
            {
                ParameterChangingEventArgs args = new ParameterChangingEventArgs(parameterValue, parameterName, time);
                changing(this, args);
                // A handler that answers the write leaves the parameter unchanged, and
                // ParameterChanged is not raised.
                if (args.Result != 0)
                {
                    errorInformation = args.ResultInfo;
                    result = args.Result;
                    return;
                }
            }
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            parameter.SetValue_r(parameterValue, time, out result, out errorInformation);
            ParameterChangedEventHandler changed = ParameterChanged;
            // Raised for every non-negative result with the value read back from the parameter,
            // not the one passed in: writing the string "1" to a BoolParameter reports the int 1.
            if (result >= 0 && changed != null)
            {
                changed(this, new ParameterChangedEventArgs(parameter.GetValue(), parameterName));
            }
        }

        // IParameterProvider

        public object GetParameter(string bstrParameterName)
        {
            object parameterValue;
            int result;
            GetParameter_r(bstrParameterName, out parameterValue, out result);
            // Only negative results throw, with the result as the HRESULT; positive ones such as 3
            // from a handler return normally.
            if (result < 0)
            {
                throw new COMException(errorInformation, result);
            }
            return parameterValue;
        }

        public void SetParameter(string bstrParameterName, object vPar)
        {
            int result;
            SetParameter_r(bstrParameterName, vPar, out result);
            if (result < 0)
            {
                throw new COMException(errorInformation, result);
            }
        }

        // IParameterProviderDN

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            // Handlers of ParameterAcquisition see time 0 for this untimed read.
            Read(parameterName, 0, out parameterValue, out result);
        }

        /// <summary>
        /// The parameters hold only their latest value, so the time reaches only the
        /// ParameterAcquisition handlers.
        /// </summary>
        public virtual void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            Read(parameterName, time, out parameterValue, out result);
        }

        /// <summary>
        /// The value is stamped with the current time.
        /// </summary>
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            // ToFileTime converts the local time to UTC and counts it in Windows file time units
            // of 100 nanoseconds.
            Write(parameterName, parameterValue, (ulong)DateTime.Now.ToFileTime(), out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            Write(parameterName, parameterValue, time, out result);
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            attribute = null;
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            // Attribute calls go to the parameter without raising ParameterAcquisition or
            // ParameterChanging.
            parameter.GetAttribute_r(attributeName, out attribute, out result, out errorInformation);
        }

        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            parameter.SetAttribute_r(attributeName, attributeValue, out result, out errorInformation);
        }

        /// <summary>
        /// Result: 0 succeeded, -1 parameter not found, -2 the storage is no
        /// IStructuredParameterStorage2, -3 exception.
        /// </summary>
        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            // Checked before Serialize, so a storage of the wrong type gives -2 rather than
            // reaching the parameter.
            if (!(storage is IStructuredParameterStorage2))
            {
                errorInformation = "Storage is no IStructuredParameterStorage2";
                result = -2;
                return;
            }
            try
            {
                parameter.Serialize(storage);
                result = 0;
            }
            catch (Exception e)
            {
                errorInformation = e.Message;
                result = -3;
            }
        }

        public void FindParameter_r(string parameterName, out object parameter, out int result)
        {
            // Hands out the ParameterBase object itself as the result.
            parameter = Find(parameterName);
            result = parameter == null ? -1 : 0;
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            lock (parameters)
            {
                // The count may already differ by the time the caller uses it, since the lock ends
                // here.
                count = parameters.Count;
            }
            result = 0;
        }

        /// <summary>
        /// The enumerator walks the parameter objects added at the time of the call.
        /// </summary>
        public void EnumParameters_r(out object enumerator, out int result)
        {
            lock (parameters)
            {
                // ToArray takes a snapshot, so a later Add or CleanupParameters does not change
                // what this enumerator walks.
                enumerator = new ObjectEnumerator(parameters.ToArray());
            }
            result = 0;
        }

        /// <summary>
        /// Running past the last parameter gives result 1, as the attribute walk of ParameterBase.
        /// </summary>
        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            // Restarts the shared cursor, which also restarts any walk another caller has in
            // progress.
            enumerationIndex = 0;
            GetNextParameter_r(out parameterName, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            lock (parameters)
            {
                // With three parameters, the calls give indices 0, 1 and 2 with result 0, and the
                // fourth gives null with result 1; if CleanupParameters ran meanwhile, this check
                // ends the walk early.
                if (enumerationIndex < parameters.Count)
                {
                    parameterName = parameters[enumerationIndex].Name;
                    enumerationIndex++;
                    result = 0;
                }
                else
                {
                    parameterName = null;
                    result = 1;
                }
            }
        }

        /// <summary>
        /// Subscribes with a cookie the caller chooses.
        /// </summary>
        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            // The cookie is passed through unchanged, and closing needs the same cookie with
            // CloseSubscriptionEx_r.
            parameter.Subscribe_r(cookie, notificationCallback, out result, out errorInformation);
        }

        /// <summary>
        /// Gives out a new cookie and returns the current value with it.
        /// </summary>
        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            cookie = 0;
            parameterValue = null;
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            // Interlocked gives concurrent subscribers distinct cookies without taking the list
            // lock.
            int newCookie = Interlocked.Increment(ref lastCookie);
            parameter.Subscribe_r(newCookie, notificationCallback, out result, out errorInformation);
            if (result < 0)
            {
                // On a failed subscription the cookie stays 0 and the value null.
                return;
            }
            // The cookie is set before the value is read, so if that read fails the subscription
            // stays in place and the caller still has the cookie to close it.
            cookie = newCookie;
            ulong valueTime;
            parameter.GetValue_r(out parameterValue, out valueTime, out result, out errorInformation);
        }

        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            ParameterBase parameter = Find(parameterName);
            if (parameter == null)
            {
                result = -1;
                return;
            }
            // Closed by cookie alone; no callback is passed.
            parameter.CloseSubscription_r(cookie, null, out result, out errorInformation);
        }

        /// <summary>
        /// The explanation given with the last failed call.
        /// </summary>
        public void GetErrorInformation(out string info)
        {
            // Returns what the last call on any thread left, which need not be the caller's own
            // failure.
            info = errorInformation;
        }
    }
}
