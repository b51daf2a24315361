using System;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    #region ParameterValueChangedEventArgs
    /// <summary>
    /// ParameterValueChangedEventArgs class
    /// </summary>
    /// <typeparam name="T">Paramater type</typeparam>
    public class ParameterValueChangedEventArgs<T> : EventArgs
    {
        private T parameterValue;
        private string parameterName;

        /// <summary>
        /// Readonly property for the parameter value
        /// </summary>
        public T Value
        {
            get { return this.parameterValue; }
        }

        /// <summary>
        /// The parameter's name
        /// </summary>
        public string Name
        {
            get { return this.parameterName; }
        }

        /// <summary>
        /// Time of last update
        /// </summary>
        public ulong UpdateTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor for the ParameterValueChangedEventArgs class
        /// </summary>
        /// <param name="val">The new parameter value</param>
        /// <param name="name">The name of the parameter</param>
        public ParameterValueChangedEventArgs(T val, string name)
        {
            this.parameterValue = val;
            this.parameterName = name;
            // UpdateTime is 0 when no time is given, so 0 means no timestamp. The parameter
            // classes here always use this overload.
            this.UpdateTime = 0;
        }

        /// <summary>
        /// Use this overload to carry the update time to handlers.
        /// </summary>
        public ParameterValueChangedEventArgs(T val, string name, ulong time)
        {
            this.parameterValue = val;
            this.parameterName = name;
            this.UpdateTime = time;
        }
    }
    #endregion
}
