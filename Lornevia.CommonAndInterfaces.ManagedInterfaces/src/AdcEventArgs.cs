/*
 * Immutable event argument types for status notifications: Adc state with tolerance and hint text,
 * Adc depth, winch speed, the heating element, crane-and-winch status with its type, and a
 * run-winch command. Each class only copies its constructor arguments into properties with private
 * setters. Handlers can therefore read the values but cannot reassign them on an event they
 * receive.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class AdcStatusEventArgs : EventArgs
    {
        /// <summary>
        /// The hint is stored as given and is not checked, so it may be null.
        /// </summary>
        public AdcStatusEventArgs(bool adcEnabled, bool adcAvailable, double adcTolerance, String hint)
        {
            AdcEnabled = adcEnabled;
            AdcAvailable = adcAvailable;
            AdcTolerance = adcTolerance;
            Hint = hint;
        }

        public bool AdcEnabled { get; private set; }
        public bool AdcAvailable { get; private set; }
        public double AdcTolerance { get; private set; }
        public String Hint { get; private set; }
    }

    public class AdcDepthEventArgs : EventArgs
    {
        /// <summary>
        /// The depth is an integer stored unchanged. No unit conversion or range check happens
        /// here.
        /// </summary>
        public AdcDepthEventArgs(Int32 adcDepth)
        {
            AdcDepth = adcDepth;
        }

        public Int32 AdcDepth { get; private set; }
    }

    public class WinchSpeedStatusEventArgs : EventArgs
    {
        public WinchSpeedStatusEventArgs(bool winchSpeedFull)
        {
            WinchSpeedFull = winchSpeedFull;
        }

        public bool WinchSpeedFull { get; private set; }
    }

    public class HeatingElementStatusEventArgs : EventArgs
    {
        public HeatingElementStatusEventArgs(bool heatingElementOn)
        {
            HeatingElementOn = heatingElementOn;
        }

        public bool HeatingElementOn { get; private set; }
    }

    public class CraneAndWinchStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Status and type travel together, so a handler knows which crane or winch kind the status
        /// belongs to without a second lookup.
        /// </summary>
        public CraneAndWinchStatusEventArgs(CraneAndWinchStatus craneAndWinchStatus, CraneAndWinchType craneAndWinchType)
        {
            CaWStatus = craneAndWinchStatus;
            CaWType = craneAndWinchType;
        }

        public CraneAndWinchStatus CaWStatus { get; private set; }
        public CraneAndWinchType CaWType { get; private set; }
    }

    public class RunWinchCommandStatusEventArgs : EventArgs
    {
        public RunWinchCommandStatusEventArgs(RunWinchCommand runWinchCommandStatus)
        {
            RunWinchCommandStatus = runWinchCommandStatus;
        }

        public RunWinchCommand RunWinchCommandStatus { get; private set; }
    }
}
