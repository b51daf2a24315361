/*
 * Serves one client's view of a single transceiver's BITE data over WCF. TransceiverPageActivated
 * records the transceiver name, and the private TransceiverRepository property uses it to look up
 * and cache the repository through the located IBiteDisplayRepository service. The other members
 * read that property and fall back to null, 0, 9 or an empty configuration when nothing resolves.
 * A callback handler built on the client's WCF channel is created on activation, told about page
 * activation and deactivation, and terminated when the service closes. Several setters and every
 * subscription start are queued on the thread pool, so their effects land after the call returns.
 */
namespace Lornevia.SonarTopsideServices
{
    using System.Threading;
    using Lornevia.TopsideApiContracts.BITE;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.WcfUtilities.Intranet;
    using Lornevia.WcfUtilities.Server;
    
    /// <summary>
    /// WCF Service class that implements the service contract.
    /// </summary>
    [IntranetServiceBehavior]
    public class TransceiverRepositoryServices : ServiceBase, ITransceiverRepositoryService
    {
        /// <summary>
        /// Created by CheckInitializeCallback and reused until deactivation or close. Deactivation
        /// drops it without Terminate; closing calls Terminate first.
        /// </summary>
        private TransceiverRepositoryServiceCallbackHandler _callback;
        /// <summary>
        /// Cache for the repository resolved from _transceiverName; null means not yet resolved or
        /// dropped after a name change.
        /// </summary>
        private ITransceiverRepository _transceiverRepository;
        /// <summary>
        /// Set only by TransceiverPageActivated; every later lookup, including the fresh one in
        /// GetFullName, uses this name.
        /// </summary>
        private string _transceiverName;

        public TransceiverRepositoryServices()
            : base()
        {
            LogMessage("TransceiverRepositoryServices.CTOR");
        }

        /// <summary>
        /// Only the callback handler is terminated here; the cached repository and its
        /// subscriptions are not touched.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("TransceiverRepositoryServices.OnServiceClosing");

            CheckTerminateCallback();
        }

        public void TransceiverPageActivated(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                LogMessage("TransceiverRepositoryServices.TransceiverPageActivated: Empty name");
                return;
            }

            // Stored first because the TransceiverRepository getter resolves by this name.
            if (_transceiverName != name)
            {
                // A name change clears only the cached repository; an existing callback handler is
                // kept.
                _transceiverRepository = null;
            }

            _transceiverName = name;

            // Reading the property here performs the lookup for the new name and caches a non-null
            // result.
            if (TransceiverRepository == null)
            {
                LogMessage("TransceiverRepositoryServices.TransceiverPageActivated: Invalid name: " + name);
                return;
            }

            // When a handler already exists this returns early, so the handler keeps whatever
            // repository it was given when it was created.
            CheckInitializeCallback();

            LogMethodCallInfo("TransceiverRepositoryServices.TransceiverPageActivated (" + name + ")");
            // The handler is created just above, so _callback is not null at this point.
            RunMethod(() => _callback.TransceiverPageActivated(name), "TransceiverPageActivated failed: ");

            // Captured in a local so the queued work item uses the repository resolved now, even
            // if the field changes before it runs.
            var transceiverRepository = TransceiverRepository;
            // Subscriptions are started off the request thread, so the page call returns before
            // they are active.
            ThreadPool.QueueUserWorkItem(o => transceiverRepository.ActivateSubscriptions(true));
        }

        public void TransceiverPagedeactivated(string name)
        {
            // The name argument is only logged and forwarded to the client; it is not compared
            // with _transceiverName.
            LogMethodCallInfo("TransceiverRepositoryServices.TransceiverPagedeactivated("  + name + ")");

            // Reads the field rather than the property, so deactivation does nothing unless a
            // repository was already resolved.
            if (_transceiverRepository == null)
            {
                return;
            }

            RunMethod(() => _callback.TransceiverPageDeactivated(name), "TransceiverPagedeactivated failed: ");

            // Stopping subscriptions runs synchronously, unlike the queued start in
            // TransceiverPageActivated.
            _transceiverRepository.ActivateSubscriptions(false);
            // The repository cache is kept, so getters keep answering for the same transceiver and
            // the next activation builds a new handler.
            _callback = null;
        }

        public string GetFullName()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                // For example, a cached repository reporting "Array Lost" leads into the branch
                // below, while "Array" is returned as is.
                string fullName = transceiverRepository.GetFullName();
                // A name containing "Lost" prompts a fresh lookup by _transceiverName. When the
                // fresh repository reports a name without "Lost", this service switches to it: the
                // old page is deactivated, its subscriptions are stopped and the client is
                // re-activated against the new repository.
                if (fullName.Contains("Lost"))
                {
                    // This lookup goes straight to the BITE display repository and bypasses the
                    // cache, so it can find a replacement for the stale entry.
                    ITransceiverRepository transceiverRepository2 = null;
                    var repository = LocateService<IBiteDisplayRepository>();
                    if (repository != null)
                    {
                        transceiverRepository2 = repository.GetTransceiverRepository(_transceiverName);
                    }

                    if (transceiverRepository2 != null)
                    {
                        fullName = transceiverRepository2.GetFullName();
                        if (!fullName.Contains("Lost"))
                        {
                            // The client is sent the new repository's name in the deactivation
                            // notice, not the old name.
                            RunMethod(() => _callback.TransceiverPageDeactivated(fullName), "TransceiverPagedeactivated failed: ");

                            // The field equals the local transceiverRepository here, since the
                            // property has just cached a non-null value.
                            _transceiverRepository.ActivateSubscriptions(false);
                            // The cache is replaced before the callback is initialized, so
                            // CheckInitializeCallback picks up the new repository through the
                            // property.
                            _transceiverRepository = transceiverRepository2;

                            if (_callback != null)
                            {
                                // An existing handler is pointed at the new repository directly,
                                // because CheckInitializeCallback would return early without
                                // updating it.
                                _callback.TransceiverRepository = transceiverRepository2;
                            }
                            else
                            {
                                CheckInitializeCallback();
                            }

                            RunMethod(() => _callback.TransceiverPageActivated(fullName), "TransceiverPageActivated failed: ");

                            ThreadPool.QueueUserWorkItem(o => transceiverRepository2.ActivateSubscriptions(true));

                            // The name is queried again from the new repository after activation
                            // has been queued.
                            return transceiverRepository2.GetFullName();
                        }

                    }

                }
            }

            // Calls GetFullName again instead of reusing fullName, so the result reflects the
            // repository's current state.
            return transceiverRepository != null ? transceiverRepository.GetFullName() : null;
        }

        /// <summary>
        /// Returns null rather than an empty array when no repository is resolved; the two getters
        /// below do the same.
        /// </summary>
        public int[] GetDisabledBoards()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository == null)
            {
                return null;
            }

            return transceiverRepository.GetDisabledBoards();
        }

        public int[] GetDisabledModules(int boardNo)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository == null)
            {
                return null;
            }

            return transceiverRepository.GetDisabledModules(boardNo);
        }

        public int[] GetDisabledElements()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository == null)
            {
                return null;
            }

            return transceiverRepository.GetDisabledElements();
        }

        public void DisableElement(int p1, bool p2, bool p3)
        {
            // The repository is resolved inside the work item, and any failure there is not
            // reported to the client.
            ThreadPool.QueueUserWorkItem(x =>
                                             {
                                                 // The property is read on the pool thread, so it
                                                 // uses whatever repository is cached when the work
                                                 // item runs, not when the request arrived. The same
                                                 // holds for the three methods below.
                                                 var transceiverRepository = TransceiverRepository;
                                                 if (transceiverRepository != null)
                                                 {
                                                     transceiverRepository.DisableElement(p1, p2, p3);
                                                 }
                                             });
        }

        public void DisableBoard(int boardNo, bool isChecked)
        {
            ThreadPool.QueueUserWorkItem(x =>
                                             {
                                                 var transceiverRepository = TransceiverRepository;
                                                 if (transceiverRepository != null)
                                                 {
                                                     transceiverRepository.DisableBoard(boardNo, isChecked);
                                                 }
                                             });
        }

        public void DisableModule(int p1, int p2, bool p3)
        {
            ThreadPool.QueueUserWorkItem(x =>
                                             {
                                                 var transceiverRepository = TransceiverRepository;
                                                 if (transceiverRepository != null)
                                                 {
                                                     transceiverRepository.DisableModule(p1, p2, p3);
                                                 }
                                             });
        }

        public void SwitchElements(int enableNo, int disableNo, bool p3)
        {
            ThreadPool.QueueUserWorkItem(x =>
                                             {
                                                 var transceiverRepository = TransceiverRepository;
                                                 if (transceiverRepository != null)
                                                 {
                                                     transceiverRepository.SwitchElements(enableNo, disableNo, p3);
                                                 }
                                             });
        }

        public void PollSubscriptions()
        {
            // Unlike the Disable methods, the repository is resolved on the request thread and
            // only the poll itself is queued.
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                ThreadPool.QueueUserWorkItem(x => transceiverRepository.PollSubscriptions());
            }
        }

        public int GetMasterTransmitterer()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                return transceiverRepository.GetMasterTransmitterer();
            }

            // 9 is returned when no repository is resolved; the same value is used by
            // GetMasterReceiverer.
            return 9;
        }

        public int GetMasterReceiverer()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                return transceiverRepository.GetMasterReceiverer();
            }

            return 9;
        }

        public short[] GetElementStatusRx(out ulong testTime)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                return transceiverRepository.GetElementStatusRx(out testTime);
            }

            // testTime is 0 with a null result when no repository is resolved.
            testTime = 0;
            return null;
        }

        /// <summary>
        /// Passes the test time and results through unchanged; without a repository the call does
        /// nothing. SetElementStatusTx behaves the same.
        /// </summary>
        public void SetElementStatusRx(ulong testTime, short[] testResult)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                transceiverRepository.SetElementStatusRx(testTime, testResult);
            }
        }

        public short[] GetElementStatusTx(out ulong testTime)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                return transceiverRepository.GetElementStatusTx(out testTime);
            }

            testTime = 0;
            return null;
        }

        public void SetElementStatusTx(ulong testTime, short[] testResult)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                transceiverRepository.SetElementStatusTx(testTime, testResult);
            }
        }

        /// <summary>
        /// Falls back to a new default configuration instead of null, unlike the board and element
        /// getters.
        /// </summary>
        public BiteTestConfiguration GetBiteTestConfiguration()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                return transceiverRepository.GetBiteTestConfiguration();
            }

            return new BiteTestConfiguration();
        }

        public void SetBiteTestConfiguration(BiteTestConfiguration testConfiguration)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                // Queued, so the client cannot tell whether the configuration was applied.
                ThreadPool.QueueUserWorkItem(x => transceiverRepository.SetBiteTestConfiguration(testConfiguration));
            }
        }

        public void SetSignalGenerator(int setting)
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                // Runs synchronously, unlike the other setters that go through the thread pool.
                transceiverRepository.SetSignalGenerator(setting);
            }
        }

        public int GetDebugLevel()
        {
            var transceiverRepository = TransceiverRepository;
            if (transceiverRepository != null)
            {
                return transceiverRepository.GetDebugLevel();
            }

            // Without a repository the debug level is reported as 0.
            return 0;
        }

        /// <summary>
        /// Creates the handler only once. Its repository comes from the property, which may trigger
        /// a lookup and may still be null if the name does not resolve.
        /// </summary>
        void CheckInitializeCallback()
        {
            if (_callback != null)
            {
                return;
            }

            _callback = new TransceiverRepositoryServiceCallbackHandler(GetWcfChannel<ITransceiverServiceClient>());
            _callback.TransceiverRepository = TransceiverRepository;
        }

        void CheckTerminateCallback()
        {
            if (_callback == null)
            {
                return;
            }

            // Terminate runs before the field is cleared, so the handler can release its client
            // channel work first.
            _callback.Terminate();
            _callback = null;
        }

        /// <summary>
        /// The transceiver repository.
        /// </summary>
        ITransceiverRepository TransceiverRepository
        {
            // Lazily resolves the repository by _transceiverName through the BITE display
            // repository and caches it. A null result is not cached, so the lookup is retried.
            get
            {
                if (_transceiverRepository != null)
                {
                    return _transceiverRepository;
                }

                // The service is located again on every access while the cache is empty, so a
                // repository that appears later is still found.
                var biteDisplayRepository = LocateService<IBiteDisplayRepository>();
                if (biteDisplayRepository != null)
                {
                    _transceiverRepository = biteDisplayRepository.GetTransceiverRepository(_transceiverName);
                }

                return _transceiverRepository;
            }
        }
    }
}
