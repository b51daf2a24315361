/*
 * Event argument reporting that a named parameter has taken a new value. Both are set once in the
 * constructor and exposed read-only.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class ParameterChangedEventArgs : EventArgs
    {
        private object parameterValue;
        private string parameterName;


        public object Value
        {
            get { return parameterValue; }
        }

        public string Name
        {
            get { return parameterName; }
        }

       

        /// <summary>
        /// Neither argument is checked, so Value and Name may be null.
        /// </summary>
        public ParameterChangedEventArgs(object val, string n) : base()
        {
            parameterValue = val;
            parameterName = n;
        }

    }
}
