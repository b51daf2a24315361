/*
 * Exception that carries a message together with an ArrayList of error entries, which ErrorList
 * returns as given.
 */
using System;
using System.Collections;

namespace RegistryStoreRestore
{
    public class RegistryValueNotFoundException : Exception
    {
        private readonly ArrayList _errorList;

        public RegistryValueNotFoundException(string message, ArrayList errorList) : base(message)
        {
            _errorList = errorList;
        }

        public ArrayList ErrorList
        {
            get { return _errorList; }
        }
    }
}
