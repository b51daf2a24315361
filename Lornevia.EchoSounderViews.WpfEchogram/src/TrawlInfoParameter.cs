/*
 * Base entry for one trawl sensor: it subscribes a single double parameter at the fishing gear
 * manager path built from the transducer id and component name, and exposes its latest value as
 * CurrentValue. The drawing members are empty hooks that report no data, so TrawlInfo can handle
 * every sensor the same way; TrawlLineParameter overrides them to draw lines.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using System.Windows.Threading;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    class TrawlInfoParameter
    {
        protected ParameterProxySet parameterSet;
        protected DoubleParameterProxy sensorValue = new DoubleParameterProxy();
        protected IntParameterProxy qualityValue = new IntParameterProxy();
        protected string sensorID;
        protected string sensorValueName;
        protected EchogramView parentView;
        protected IEchogramWorld2View _world2View;
        protected bool showTrawl;

        /// <summary>
        /// InitializeParameters is virtual and runs here, before a subclass constructor body, so
        /// subclass fields set in that body still hold defaults during it.
        /// </summary>
        public TrawlInfoParameter(string id, IComponentInfo component, IParameterServerDN srv)
        {
            parameterSet = new ParameterProxySet(srv);
            sensorID = id;
            sensorValueName = component.Name;
            InitializeParameters();
        }
        /// <summary>
        /// Subclasses add their own proxies before calling this, so the one Subscribe covers them;
        /// the handler is attached after subscribing.
        /// </summary>
        protected virtual void InitializeParameters()
        {
            parameterSet.Add(sensorValue.Initialize(EKText.FishingGearManagerString + "/" + sensorID + "/" + sensorValueName + "/" + EKText.SensorValueString));
            parameterSet.Subscribe("Local");
            sensorValue.ValueChangeEvent += new ValueChangeEventHandler(sensorValue_ValueChangeEvent);
        }

        protected virtual void sensorValue_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
        }
        internal virtual void Redraw(EchogramView echogramView)
        {
        }
        internal virtual void Scroll(double scrollWidth)
        {
        }
        internal virtual bool ShowTrawl
        {
            set
            {
                showTrawl = value;
            }
        }
        /// <summary>
        /// Returning false makes TrawlInfo.GetTrawlSegments skip this entry.
        /// </summary>
        internal virtual bool GetTrawlSegments(long startPing, long stopPing, out int color, out SortedList<long, double> uLine, out SortedList<long, double> lLine)
        {
            color = 0;
            uLine = null;
            lLine = null;
            // Dummy
            return false;
        }
        /// <summary>
        /// The null check lets Close run more than once.
        /// </summary>
        internal virtual void Close()
        {
            if (parameterSet != null)
            {
                parameterSet.Unsubscribe();
                parameterSet.Terminate();
                parameterSet = null;
            }
        }
        public double CurrentValue
        {
            get 
            {
                return sensorValue.GetValue();
            }
        }
        public EchogramView ParentView
        {
            set
            {
                parentView = value;
            }
        }
    }
}
