/*
 * Builds and applies a flat list of platform descriptions for the own ship, its via points and its
 * transducers. GetPlatforms reads the vessel and the Transducers list to produce PlatformInfo1
 * entries. SetPlatforms takes such entries back during replay and writes offsets and rotations
 * into the matching via points or transducers, found by name. LoadConfiguration sets two flags:
 * one controls the own-ship entry on output and the other controls all replay on input, so it must
 * run first for stored settings to take effect. Subscribers are kept once each and notified one
 * platform at a time, while the run-control methods do nothing and return true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    internal class PhysicalConfigPublisher : IPhysicalConfigurationPublisherU, IComponentRunControl, IPhysicalConfigurationReplayDataSink
    {
        /// <summary>
        /// Each subscriber reference appears here at most once, so a notification reaches a given
        /// subscriber only once.
        /// </summary>
        private readonly List<IPhysicalConfigurationSubscriber> _subscribers = new List<IPhysicalConfigurationSubscriber>();
        private readonly Vessel OwnVessel;
        private bool _publishOwnShip = true;
        private bool _replayPhysicalConfig = true;
        /// <summary>
        /// Assigned from outside after construction; while null, GetPlatforms emits no transducer
        /// entries and SetPlatforms does no transducer lookup.
        /// </summary>
        internal List<Transducer> Transducers { private get; set; }

        internal PhysicalConfigPublisher(Vessel vessel)
        {
            OwnVessel = vessel;
        }
        public void GetPlatforms(out PlatformInfo1[] platforms)
        {
            var pl = new List<PlatformInfo1>();
            // The own-ship entry needs both the publish flag and a vessel. Height is fixed at 0
            // because only length and width come from the vessel.
            if (_publishOwnShip && OwnVessel != null)
            {
                var d = new PlatformInfo1
                {
                    TheType = PlatformType.Own_Ship,
                    Dimension =
                    {
                        Len = OwnVessel.ShipLength,
                        Wid = OwnVessel.ShipWidth,
                        Hei = 0
                    },
                    OriginOffsetFromCenter = OwnVessel.ReferencePoint.Installation.Offset
                };
                pl.Add(d);
            }
            if (OwnVessel != null)
            {
                var vp = OwnVessel.ViaPoints;
                if (vp != null)
                    foreach (var kvp in vp)
                    {
                        var pt = new PlatformInfo1
                        {
                            TheType = PlatformType.Via_Point,
                            Name = kvp.Value.Name
                        };
                        // A via point without a RelativeTo parent leaves ParentPlatform unset.
                        if (kvp.Value.Installation.RelativeTo != null)
                            pt.ParentPlatform = kvp.Value.Installation.RelativeTo.Name;
                        pt.Offset = kvp.Value.Installation.Offset;
                        pt.Rotation = kvp.Value.Installation.Alpha;

                        pl.Add(pt);
                    }
            }
            if (Transducers != null)
            {
                // Transducers are published with the Via_Point type, so consumers see them
                // alongside the vessel's own via points.
                foreach (var t in Transducers)
                {
                    var ts = new PlatformInfo1
                    {
                        TheType = PlatformType.Via_Point,
                        Name = t.Name
                    };

                    // The parent is "TransducerOrigo" only when the vessel has a via point with
                    // that key; otherwise the entry has no parent.
                    if (OwnVessel.ViaPoints.ContainsKey("TransducerOrigo"))
                        ts.ParentPlatform = "TransducerOrigo";

                    ts.Offset = t.Location.Installation.Offset;
                    ts.Rotation = t.Location.Installation.Alpha;

                    pl.Add(ts);
                }
            }
            platforms = pl.ToArray();
        }

        public void Subscribe(IPhysicalConfigurationSubscriber subscriber)
        {
            if (subscriber == null)
                return;

            // An interface reference has no overloaded ==, so this compares references and the
            // same object added twice is kept once.
            if (!_subscribers.Any(physicalConfigurationSubscriber => subscriber == physicalConfigurationSubscriber))
                _subscribers.Add(subscriber);
        }

        public void Unsubscribe(IPhysicalConfigurationSubscriber subscriber)
        {
            if (subscriber == null)
                return;

            // Asking to remove a subscriber that was never added does nothing.
            if (_subscribers.Any(physicalConfigurationSubscriber => subscriber == physicalConfigurationSubscriber))
                _subscribers.Remove(subscriber);
        }

        private void PublishPhysicalConfigurationValues(PlatformInfo1 platform)
        {
            foreach (var subscriber in _subscribers)
            {
                subscriber.NotifyPhysicalConfigurationChanged(platform);
            }
        }

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg == null) return false;

            // A missing key keeps the current value as its default. For example, a store without
            // "ReplayPhysicalConfig" leaves replay at true. A null store returns false and leaves
            // both flags unchanged.
            _publishOwnShip = stg.GetValue("PublishOwnShip", _publishOwnShip);
            _replayPhysicalConfig = stg.GetValue("ReplayPhysicalConfig", _replayPhysicalConfig);

            return true;
        }

		#region Implementation of IComponentRunControl

        /// <summary>
        /// Acquires used services.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            return true;
        }

        /// <summary>
        /// Starts the component. (The component should NOT change value of given inputs during this call.)
        /// </summary>
        public bool Start()
        {
            return true;
        }

        /// <summary>
        /// Stops the component. (The component should NOT change value of given inputs during this call.)
        /// </summary>
        public bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Releases acquired services.
        /// </summary>
        public bool ReleaseServices()
        {
            return true;
        }
		#endregion

        public void SetPlatforms(PlatformInfo1[] platforms)
        {
            // With replay off, every incoming platform is ignored.
            if (!_replayPhysicalConfig)
                return;

            // Only Own_Ship and Via_Point entries are handled, and entries of any other type are
            // skipped. An Own_Ship entry overwrites the vessel's dimensions and origin offset.
            foreach (var pf in platforms)
                if (pf.TheType == PlatformType.Own_Ship)
                {
                    if (OwnVessel != null)
                        OwnVessel.SetShipParameters(pf.Dimension, pf.OriginOffsetFromCenter);
                }
                else if (pf.TheType == PlatformType.Via_Point)
                {
                    // Via points are searched first, and the first name match wins. Transducers
                    // are searched only when no via point matched, so a name shared by both
                    // updates only the via point.
                    bool ok = false;
                    if (OwnVessel != null)
                    {
                        var vp = OwnVessel.ViaPoints;
                        if (vp != null)
                            foreach (var kvp in vp)
                                if (kvp.Value.Name == pf.Name)
                                {
                                    kvp.Value.SetInstallationOffset(pf.Offset);
                                    kvp.Value.SetInstallationAlpha(pf.Rotation);
                                    ok = true;
                                    break;
                                }
                    }
                    if (!ok && Transducers != null)
                        foreach (var t in Transducers)
                            if (t.Name == pf.Name)
                            {
                                // A transducer whose IsAutoSaveConfig is false still counts as
                                // matched, but its installation stays unchanged.
                                if (t.Location.Installation.IsAutoSaveConfig)
                                    ((ITransducer)t).SetInstallationParameters(pf.Offset, pf.Rotation);
                                ok = true;
                                break;
                            }
                }
        }

    }
}
