/*
 * Event argument for acquiring a parameter value. Name and time are fixed at construction, while
 * Value, Result and ResultInfo are writable so a handler can return the value and a result code.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	 public class ParameterAcquisitionEventArgs : EventArgs
    {
        private string parameterName;
        private ulong time;
        private int result;
        private string resultInfo;
        private object parameterValue; 

        public string Name
        {
            get { return parameterName; }
        }

        public ulong Time
        {
            get { return time; }
        }

        public object Value
        {
            get { return parameterValue; }
            set { parameterValue = value; }
        }

        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        public string ResultInfo
        {
            get { return resultInfo; }
            set { resultInfo = value; }
        }

        /// <summary>
        /// Result starts at 0, the code the attribute walk in AttributeCollection treats as
        /// success. Value and ResultInfo start null.
        /// </summary>
        public ParameterAcquisitionEventArgs(string n, ulong t)
        {
            parameterName = n;
            time = t;
            result = 0;
        }

    }
}
