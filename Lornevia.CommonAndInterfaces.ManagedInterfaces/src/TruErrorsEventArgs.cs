/*
 * Carries one or more error messages with an event as an ArrayList. When all is true, a
 * semicolon-separated string is split into separate entries.
 */
using System;
using System.Collections;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruErrorsEventArgs : EventArgs
    {

        private readonly ArrayList _errorList = new ArrayList(5); 

        public TruErrorsEventArgs(string errorMessage, bool all)
        {
            // With all true, "a;b;c" gives three entries, "a;;b" keeps an empty middle entry, and
            // a null errorMessage throws. With all false, the whole text is one entry even if it
            // contains semicolons.
            if (all)
            {
                _errorList.Clear();
                var allErrorsMessages = errorMessage.Split(';');
                _errorList.AddRange(allErrorsMessages);
            }
            else
                _errorList.Add(errorMessage);
        }

        /// <summary>
        /// Returns the stored list itself, so a receiver that changes it changes what this object
        /// holds.
        /// </summary>
        public ArrayList ErrorList
        {
            get { return _errorList; }
        }
    }
}
