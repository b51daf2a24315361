/*
 * Event argument for a parameter change with a value, a name and a time, all fixed at
 * construction. Result and ResultInfo stay writable so handlers can answer through the argument
 * object.
 */
using System;


namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	 public class ParameterChangingEventArgs : EventArgs
    {
        private object parameterValue; 
        private string parameterName;
        private ulong time;
        private int result;
        private string resultInfo;


        public object Value
        {
            get { return parameterValue; }
        }

        public string Name
        {
            get { return parameterName; }
        }

        public ulong Time
        {
            get { return time; }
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
        /// Result starts at 0 and ResultInfo at null. Setting them is the only way this class lets
        /// a handler pass an outcome back to whoever raised the event.
        /// </summary>
        public ParameterChangingEventArgs(object val, string n, ulong t) : base()
        {
            parameterValue = val;
            parameterName = n;
            time = t;
            result = 0;
        }

    }
}
