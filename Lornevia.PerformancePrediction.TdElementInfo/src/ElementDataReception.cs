/*
 * Receives element datagrams, either from a local UDP socket read on its own thread or from the
 * communication manager callback DataReceivedFrom, and parses each one in ProcessMessage. A
 * 44-byte header selects amplitude ('ESA') or complex ('ESC') data, gives the element number and
 * sample offset, and is followed by float samples that are written into the current buffer. A
 * datagram whose flags have the top bit set ends a loop: the sample count is taken from the
 * per-element counters, a fresh buffer takes over, and the filled one is published to subscribers
 * on the thread pool. SetLocal must come before AcquireServices and Start for the manager
 * subscription to happen.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.NotifyCommunication;

namespace Lornevia.PerformancePrediction.TdElementInfo
{
    public class BiteUdpClient : UdpClient
    {
        /// <summary>
        /// A null or empty ip binds to all local interfaces; otherwise IPAddress.Parse throws on
        /// text that is not an address.
        /// </summary>
        public BiteUdpClient(string ip, int port)
        {
            IPEndPoint ipep;
            if (String.IsNullOrEmpty(ip))
            {
                ipep = new IPEndPoint(IPAddress.Any, port);
            }
            else
            {
                ipep = new IPEndPoint(IPAddress.Parse(ip), port);
            }
            this.Client.Bind(ipep);
            System.Net.Sockets.Socket s = this.Client;
            // Asks for an 8,000,000-byte receive buffer so that bursts of datagrams can queue
            // while ProcessMessage runs.
            s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 8000000);
        }

        public Socket GetSocket()
        {
            return this.Client;
        }
    }

    /// <summary>
    /// A class that receives publishes incoming element amplitude data via BITE subscribe and publishes locally
    /// </summary>
    public class ElementDataReception : Lornevia.CommonAndInterfaces.InteropInterfaces.IObjectRunControl, Lornevia.CommonAndInterfaces.Interop.NotifyCommunication.ICommNotify6
    {
        #region private fields

        /// <summary>
        /// Default local port, used by the receive thread unless BITEReceivePort is set to another
        /// value.
        /// </summary>
        int _biteReceivePort = 23400;

        private Thread receiveBITEThread;
        private BiteUdpClient receiveBITEUdpClient;

        private ElementAmplitudeData eAD = new ElementAmplitudeData();
        /// <summary>
        /// Buffers being filled; each is swapped for a new instance when its loop completes, so
        /// published data is never written by later datagrams.
        /// </summary>
        private ElementComplexData eCD = new ElementComplexData();

        /// <summary>
        /// Receivers of published buffers; the same object added twice is called twice.
        /// </summary>
        private readonly List<IBiteCommunication> _subscribers = new List<IBiteCommunication>();
        private int m_iBiteSubscriberID;
        /// <summary>
        /// From the DebugFlag setting; the value 2 logs each completed group.
        /// </summary>
        private int debugFlag;
        /// <summary>
        /// Flag set via SetLocal. When set, the services are acquired and BITE data is
        /// subscribed from the WinsonCommMgr on Start.
        /// </summary>
        bool _locallyActivated = false;

        // reference to the winson communication manager
        Lornevia.CommonAndInterfaces.Interop.Communication.IWinsonCommunicationManager _winsonCommMgr;

        // counters used to ensure we have complete loops of datagrams received
        readonly int[] _amplitudeSamplesReceived = new int[ElementAmplitudeData.MaxNumberOfElements];
        /// <summary>
        /// Per element, the index one past the last sample stored in the current loop, reduced to
        /// NoOfSamples when the loop ends.
        /// </summary>
        readonly int[] _complexSamplesReceived = new int[ElementComplexData.NumberOfElements];
        /// <summary>
        /// Last-of-loop datagrams since the last counter reset; zero lets the reset methods skip
        /// clearing.
        /// </summary>
        int _noOfLastAmplitudeSamplesDatagramReceived;
        int _noOfLastComplexSamplesDatagramReceived;

        /// <summary>
        /// Limits logging to the first exception of a failing run in DataReceivedFrom.
        /// </summary>
        bool localExceptionReported;
        #endregion

        private IInformation topLevel;


        #region Constructor and other local functions
        public ElementDataReception(object _topLevel)
        {
            // The counts are still zero here, so both resets return at once.
            ResetAmplitudeSamplesReception();
            ResetComplexSamplesReception();
            // Null when the object is not IInformation, in which case Publish skips SetInfo.
            topLevel = _topLevel as IInformation;
        }

        /// <summary>
        /// for a mimic to set that this instance shall subscribe BITE data itself
        /// </summary>
        public void SetLocal()
        {
            _locallyActivated = true;
        }

        /// <summary>
        /// Portnumber for local BITE data. Will start a Local BITE Thread.
        /// </summary>
        public int BITEReceivePort
        {
            get { return _biteReceivePort; }
            set
            {
                _biteReceivePort = value;
                // Only the first set, or the first after Stop, starts the thread, and the thread
                // reads the port when it binds.
                StartLocalThread();
            }
        }

        /// <summary>
        /// IP address for local BITE data (optional)
        /// </summary>
        public string BITEReceiveIP { get; set; }

        /// <summary>
        /// Called by the interface for starting. Subscribe BITE
        /// </summary>
        public void Start()
        {
            // Subscribes only when SetLocal was called and AcquireServices found the manager.
            if (_locallyActivated)
            {
                if (_winsonCommMgr != null)
                {
                    _winsonCommMgr.SubscribeBITE(this, ref m_iBiteSubscriberID);
                }
                // The ID starts at 0, so no warning is logged when no manager was acquired.
                if (m_iBiteSubscriberID < 0)
                {
                    Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage("Element data reception: Failed to subscribe on BITE from WinsonCommMgr, received " + m_iBiteSubscriberID);
                }
            }
        }

        /// <summary>
        /// A non-null thread field means a thread was already started, so a second one is not
        /// created.
        /// </summary>
        private void StartLocalThread()
        {
            if (receiveBITEThread == null)
            {
                receiveBITEThread = new Thread(new ThreadStart(ReceiveBITEThread));
                receiveBITEThread.Name = "Receive BITE thread";
                // A background thread does not keep the process alive.
                receiveBITEThread.IsBackground = true;
                receiveBITEThread.Start();
            }
        }

        /// <summary>
        /// Called by the IObjectRunControl interface to load the configuration (the debug flag)
        /// </summary>
        /// <param name="pUnkConfigManager">Pointer to the IConfigManager interface</param>
        public void LoadConfiguration(object pUnkConfigManager)
        {
            Lornevia.CommonAndInterfaces.Utility.ParamStg pStg = null;
            try
            {
                pStg = new Lornevia.CommonAndInterfaces.Utility.ParamStg(pUnkConfigManager);
                // Missing setting defaults to 0; any failure is logged, and debugFlag keeps its
                // value.
                debugFlag = pStg.GetLongValue("DebugFlag", 0);
            }
            catch (Exception exp)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("Element data reception: Exception in LoadConfiguration" + exp.Message);
            }
        }

        /// <summary>
        /// Is called by the interface implementation to retrieve the services needed by an instance
        /// of this class: i.e, in this case, WinsonCommunicationManager
        /// </summary>
        /// <param name="pUnkRunContext">A pointer to the IRunContext interface, so that the services
        /// may be retrieved</param>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                //  create a service locator
                Lornevia.CommonAndInterfaces.Utility.ServiceLocator Locator = new Lornevia.CommonAndInterfaces.Utility.ServiceLocator(pUnkRunContext);

                //  locate the services
                if (_locallyActivated)
                {
                    // The manager is looked up only when SetLocal has already been called;
                    // otherwise it stays null and Start does nothing.
                    _winsonCommMgr = Locator.LocateService(typeof(Lornevia.CommonAndInterfaces.Interop.Communication.IWinsonCommunicationManager)) as Lornevia.CommonAndInterfaces.Interop.Communication.IWinsonCommunicationManager;
                }
            }
            catch (Exception exp)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("Element data reception: Exception in AcquireServices" + exp.Message);
            }
        }


        #endregion

        #region Implementation of IObjectRunControl
        /// <summary>
        /// Release references when commanded to objectRunControl (due to setting value to null of properties in TdElementMimic3)
        /// </summary>
        public void ReleaseServices()
        {
            // Closing the client makes a blocked Receive on the local thread throw, which ends
            // that thread.
            if (receiveBITEUdpClient != null)
            {
                receiveBITEUdpClient.Close();
                receiveBITEUdpClient = null;
            }
            _winsonCommMgr = null;
        }

        /// <summary>
        /// Called by the interface via parent mimic for stopping
        /// </summary>
        public void Stop()
        {
            if (receiveBITEThread != null)
            {
                // The abort raises ThreadAbortException in ReceiveBITEThread, and that exception
                // is caught there without logging.
                receiveBITEThread.Abort();
                receiveBITEThread = null;
            }

            if (receiveBITEUdpClient != null)
            {
                receiveBITEUdpClient.Close();
            }
            receiveBITEUdpClient = null;
            try
            {
                if (_winsonCommMgr != null)
                {
                    // Unsubscribing only happens with a positive ID; zero or negative IDs are
                    // logged.
                    if (m_iBiteSubscriberID > 0)
                    {
                        _winsonCommMgr.UnsubscribeBITE(this, ref m_iBiteSubscriberID);
                    }
                    else
                    {
                        Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage("Not able to Unscribe on BITE. Subscribtion id = " + m_iBiteSubscriberID);
                    }
                }
            }
            catch (Exception exp)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogErrorMessage("Exception when trying to unsubscribe BITE ID " + m_iBiteSubscriberID + " This = " + this.ToString() + ". Exception = " + exp.ToString());
            }
        }
        #endregion

        #region Implementation of IPublishSubscribe_BITE
        public void  Subscribe(object dataProcessor)
        {
            var dp = dataProcessor as IBiteCommunication;
            // Objects that are not IBiteCommunication are ignored.
            if (dp != null) _subscribers.Add(dp);
        }

        public void  Unsubscribe(object dataProcessor)
        {
            var dp = dataProcessor as IBiteCommunication;
            // Removes one occurrence of a subscriber that was added more than once.
            if (dp != null) _subscribers.Remove(dp);
        }

        private void Publish(object data)
        {
            try
            {
                // A throwing subscriber stops the rest of this call and SetInfo, and is logged.
                foreach (var sub in _subscribers)
                {
                    sub.DataReceived(data);
                }
                if (topLevel != null)
                {
                    topLevel.SetInfo(Information.SetTime, null);
                }
            }
            catch (Exception exp)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("BITE: exception processing BITE data: " + exp.ToString() );
            }
        }
        #endregion

        #region Implementation of ICommNotify6
        public void  ConnectionRequest(uint nAdapter, uint dwIP)
        {
        }

        /// <summary>
        /// Data from WinsonCommunicationManager, comes at a rate of 50ms data outs group 0
        /// </summary>
        public void DataReceivedFrom(int nLength, byte[] pData, uint dwIP, ushort usPort)
        {
            try
            {
              
                // The whole array is parsed, and its length is used instead of nLength.
                ProcessMessage(pData);

                // Success re-arms logging, so the next failure after a good message is logged
                // again.
                localExceptionReported = false;
            }
            catch (Exception exp)
            {
                if (!localExceptionReported)
                {
                    Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogExMessage("ElementDataReception: exception in DataReceivedFrom: " + exp.Message, exp, Lornevia.CommonAndInterfaces.ManagedInterfaces.MessageType.Error, true);
                    localExceptionReported = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Thread receiving BITE datagrams on the local port.
        /// </summary>
        public void ReceiveBITEThread()
        {
            try
            {
                // Bind failures land in the catch blocks below, so the thread ends after logging.
                receiveBITEUdpClient = new BiteUdpClient(BITEReceiveIP, BITEReceivePort);
                IPEndPoint remoteEp = null;
                while (true)
                {
                    if (receiveBITEUdpClient==null)
                        break;
                    byte[] receiveBytes = receiveBITEUdpClient.Receive(ref remoteEp);

                    if (receiveBytes == null)
                        break;
                    // Datagrams shorter than a header are dropped here without the warning that
                    // ProcessMessage would log.
                    if (receiveBytes.Length >= 44)
                    {
                        ProcessMessage(receiveBytes);
                    }
                }
            }
            catch (SocketException e)
            {
                // 10048 is the Winsock address-in-use error, which occurs when another socket
                // holds the port.
                if (e.ErrorCode == 10048)
                {
                    Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Socket address " + BITEReceivePort.ToString() + " already in use");
                }
                else
                {
                    Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(e.ToString());
                }
            }
            catch (ThreadAbortException)   // when a thread abort exception happens, it should not restart the thread
            {
            }
            catch (Exception e)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(e.ToString());
            }
            finally
            {
                // Closes the socket on every exit path.
                if (receiveBITEUdpClient != null)
                {
                    receiveBITEUdpClient.Close();
                }
                receiveBITEUdpClient = null;
            }
        }

        /// <summary>
        /// Parses one datagram in place through a pinned pointer; integers and floats are read in
        /// machine byte order.
        /// </summary>
        unsafe private void ProcessMessage(byte[] receiveBytes)
        {
            if (receiveBytes == null || receiveBytes.Length < 44)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Wrong message length: " + (receiveBytes == null ? "0" : receiveBytes.Length.ToString()));
                return;
            }
            unsafe
            {
                fixed (byte* p = receiveBytes)
                {
                    byte b;
                    byte* up = p;
                    Char[] idCode = new Char[4];
                    // GENERIC   
                    int Size = (*((int*)up));
                    up += 4;
                    b = *up++; idCode[0] = (Char) b;
                    b = *up++; idCode[1] = (Char) b;
                    b = *up++; idCode[2] = (Char) b;
                    b = *up++; idCode[3] = (Char) b;
                    // ElementGroupNumber
                    int numGroup = (*((int*)up));
                    up += 4;
                    // element number within the group
                    int elementInGroup = (*((int*)up));
                    up += 4;
                    // ElementsPerGroup
                    int elementsPerGroup = (*((int*)up));
                    up += 4;
                    // index of the first sample in this datagram
                    int sampleIndex = (*((int*)up));
                    up += 4;
                    // NumberOfElementSamples in this datagram
                    int noOfElementSamples = (*((int*)up));
                    up += 4;
                    // flags, the highest bit marks the last datagram of a loop
                    int flags = (*((int*)up));
                    up += 4;
                    // FirstElementSample
                    int firstElementSample = (*((int*)up));
                    up += 4;
                    // DecimationFactor
                    int decimationFactor = (*((int*)up));
                    up += 4;
                    // not used
                    up += 4;

                    // Element number
                    int elementNumber = (numGroup*elementsPerGroup) + elementInGroup;

                    if (idCode[0] == 'E' && idCode[1] == 'S' && idCode[2] == 'A' && idCode[3] == 0)
                    {
                        // check message length
                        if (receiveBytes.Length != Size || Size != 44 + ((long)noOfElementSamples*4))
                        {
                            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Wrong message length: " + receiveBytes.Length.ToString());
                            return;
                        }
                        // Limited by NumberOfElements of the fresh buffer, which is 800.
                        if (elementNumber < 0 || elementNumber >= eAD.NumberOfElements)
                        {
                            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Illegal Element number: " + elementNumber.ToString());
                            return;
                        }
                        if (sampleIndex < 0)
                        {
                            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Illegal sample index: " + sampleIndex.ToString());
                            return;
                        }

                        // read the data
                        for (int i = 0; i < noOfElementSamples; i++)
                        {
                            // Samples past index 1199 are dropped. For example, index 1000 with
                            // 300 samples stores 1000..1199 and leaves the counter at 1200.
                            if (sampleIndex >= ElementAmplitudeData.MaxNumberOfSamples)
                                break;
                            eAD.f[elementNumber, sampleIndex++] = *(float*)up;
                            up += 4;
                            _amplitudeSamplesReceived[elementNumber] = sampleIndex;     // count no. of samples per element
                        }
                        // write common data
                        if (eAD.FirstElementSample < 0)
                        {
                            eAD.FirstElementSample = firstElementSample;
                        }
                        if (eAD.DecimationFactor < 0)
                        {
                            eAD.DecimationFactor = decimationFactor;
                        }
                        // when the last flag is received, the data shall be processed and published
                        if ((flags & 0x80000000L) != 0)
                        {
                            _noOfLastAmplitudeSamplesDatagramReceived++;
                            // Adds a whole group per last datagram; the element number is not
                            // used.
                            eAD.ElementsReceived = eAD.ElementsReceived + elementsPerGroup;

                            if (debugFlag == 2)
                            {
                                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("Group " + numGroup.ToString() + " recived ");
                            }

                            // extract no of samples
                            eAD.NoOfSamples = 0;
                            // Uses the largest filled extent of any element as the loop's sample
                            // count.
                            for (int i = 0; i < _amplitudeSamplesReceived.Length; i++)
                            {
                                if (_amplitudeSamplesReceived[i] > eAD.NoOfSamples)
                                    eAD.NoOfSamples = _amplitudeSamplesReceived[i];
                            }
                            // publish the result, on a threadpool
                            ElementAmplitudeData publishedAmplitudeData = eAD;
                            // Later datagrams go to the fresh buffer, so publishing on the pool
                            // does not race with filling.
                            eAD = new ElementAmplitudeData();
                            ResetAmplitudeSamplesReception();
                            System.Threading.ThreadPool.QueueUserWorkItem((object state) =>
                            {
                                Publish(publishedAmplitudeData);
                                // Zeroed after all subscribers return, so subscribers must copy
                                // any data they keep.
                                publishedAmplitudeData.Reset();
                            });
                        }
                    }
                    else if (idCode[0] == 'E' && idCode[1] == 'S' && idCode[2] == 'C' && idCode[3] == 0)
                    {
                        // check message length
                        if (receiveBytes.Length != 44 + ((long)noOfElementSamples*8))
                        {
                            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Wrong message length: " + receiveBytes.Length.ToString());
                            return;
                        }

                        if (elementNumber < 0 || elementNumber >= ElementComplexData.NumberOfElements)
                        {
                            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Illegal Element number: " + elementNumber.ToString());
                            return;
                        }
                        if (sampleIndex < 0)
                        {
                            Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Illegal sample index: " + sampleIndex.ToString());
                            return;
                        }
                        // read the data
                        for (int i = 0; i < noOfElementSamples; i++)
                        {
                            // Samples past index 599 are dropped.
                            if (sampleIndex >= ElementComplexData.MaxNumberOfSamples)
                                break;
                            // The two floats of each sample go into component planes 0 and 1 at
                            // the same index.
                            eCD.f[elementNumber, 0, sampleIndex] = *(float*)up;
                            up += 4;
                            eCD.f[elementNumber, 1, sampleIndex++] = *(float*)up;
                            up += 4;
                            _complexSamplesReceived[elementNumber] = sampleIndex;     // count no. of samples per element
                        }

                        // write common data
                        if (eCD.FirstElementSample < 0)
                        {
                            eCD.FirstElementSample = firstElementSample;
                        }
                        if (eCD.DecimationFactor < 0)
                        {
                            eCD.DecimationFactor = decimationFactor;
                        }
                        // when the last flag is received, the data shall be processed and published
                        if ((flags & 0x80000000L) != 0)
                        {
                            _noOfLastComplexSamplesDatagramReceived++;
                            eCD.ElementsReceived = eCD.ElementsReceived + elementsPerGroup;

                            // find the number of samples
                            eCD.NoOfSamples = 0;
                            for (int i = 0; i < _complexSamplesReceived.Length; i++)
                            {
                                if (_complexSamplesReceived[i] > eCD.NoOfSamples)
                                    eCD.NoOfSamples = _complexSamplesReceived[i];
                            }

                            // publish data
                            ElementComplexData publishedComplexData = eCD;
                            // Same swap as for amplitude data, so the pool thread holds the only
                            // reference to the filled buffer.
                            eCD = new ElementComplexData();
                            ResetComplexSamplesReception();
                            System.Threading.ThreadPool.QueueUserWorkItem((object state) =>
                            {
                                Publish(publishedComplexData);
                                publishedComplexData.Reset();
                            });
                        }
                    }
                    else
                    {
                        Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(Thread.CurrentThread.Name + " : Unknown message type received");
                    }
                }
            }
        }

        public void ResetAmplitudeSamplesReception()
        {
            // Called right after a loop ends, the count is at least 1, so the clearing below runs.
            if (_noOfLastAmplitudeSamplesDatagramReceived == 0)
                return;
            for (int i = 0; i < _amplitudeSamplesReceived.Length; i++)
            {
                _amplitudeSamplesReceived[i] = 0;
            }
            _noOfLastAmplitudeSamplesDatagramReceived = 0;
        }

        /// <summary>
        /// Clears the counters from start up to stop or the array end, whichever is lower, and
        /// always zeroes the count.
        /// </summary>
        void ResetAmplitudeSamplesReceptionEx(int start, int stop)
        {
            for (int i = start; i < _amplitudeSamplesReceived.Length && i<stop; i++)
            {
                _amplitudeSamplesReceived[i] = 0;
            }
            _noOfLastAmplitudeSamplesDatagramReceived = 0;
        }

        void ResetComplexSamplesReception()
        {
            if (_noOfLastComplexSamplesDatagramReceived == 0)
                return;
            for (int i = 0; i < _complexSamplesReceived.Length; i++)
            {
                _complexSamplesReceived[i] = 0;
            }
            _noOfLastComplexSamplesDatagramReceived = 0;
        }
    }
}
