/*
 * Keeps an ordered log of license operations and can apply their inverses to an options manager.
 * The four record methods only append an entry named after themselves and do not call the manager.
 * UndoLicenseChanges walks the log from newest to oldest, issues the opposite call for each entry
 * and then empties the log. ClearChanges empties the log without undoing anything.
 */
using System.Collections.Generic;
using System.Reflection;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class OptionsManagerUndoProxy
    {
        private IOptionsManager3 _optionsManager;
        /// <summary>
        /// Entries are kept in call order; UndoLicenseChanges depends on this order to undo them in
        /// reverse.
        /// </summary>
        private List<LicenseOperation> _licenseOperations = new List<LicenseOperation>();

        public OptionsManagerUndoProxy(IOptionsManager3 optionsManager)
        {
            _optionsManager = optionsManager;
        }

        /// <summary>
        /// Counts every recorded call, including repeated calls with the same license string.
        /// </summary>
        public int NoPendingChanges
        {
            get { return _licenseOperations.Count; }
        }

        public void AddLicenceToActiveList(string licenseString)
        {
            // MethodBase.ToString gives a signature such as "Void
            // AddLicenceToActiveList(System.String)", and UndoLicenseChanges matches on the method
            // name inside it.
            _licenseOperations.Add(new LicenseOperation()
            {
                Operation = MethodBase.GetCurrentMethod().ToString(),
                LicenseString = licenseString
            });
        }

        public void RemoveLicenceFromActiveList(string licenseString)
        {
            _licenseOperations.Add(new LicenseOperation()
            {
                Operation = MethodBase.GetCurrentMethod().ToString(),
                LicenseString = licenseString
            });
        }

        public void AddLicenseString(string licenseString)
        {
            _licenseOperations.Add(new LicenseOperation()
            {
                Operation = MethodBase.GetCurrentMethod().ToString(),
                LicenseString = licenseString
            });
        }

        public void DeleteLicenseString(string licenseString)
        {
            _licenseOperations.Add(new LicenseOperation()
            {
                Operation = MethodBase.GetCurrentMethod().ToString(),
                LicenseString = licenseString
            });
        }

        /// <summary>
        /// Visits the entries from index Count-1 down to 0. For example, the log [AddLicenseString
        /// A, DeleteLicenseString A] first calls AddLicenseString(A) and then
        /// DeleteLicenseString(A). An empty log does no calls, and entries that match no name are
        /// skipped.
        /// </summary>
        public bool UndoLicenseChanges()
        {
            for (
                int removePendingChangesIndex = _licenseOperations.Count, i = 1;
                i <= removePendingChangesIndex;
                i++
            )
            {
                int index = removePendingChangesIndex - i;
                if (_licenseOperations[index].Operation.Contains("AddLicenceToActiveList"))
                {
                    _optionsManager.RemoveLicenceFromActiveList(_licenseOperations[index].LicenseString);
                }
                else if (_licenseOperations[index].Operation.Contains("RemoveLicenceFromActiveList"))
                {
                    _optionsManager.AddLicenceToActiveList(_licenseOperations[index].LicenseString);
                }
                else if (_licenseOperations[index].Operation.Contains("AddLicenseString"))
                {
                    ((IOptionsManager)_optionsManager).DeleteLicenseString(_licenseOperations[index].LicenseString);
                }
                else if (_licenseOperations[index].Operation.Contains("DeleteLicenseString"))
                {
                    ((IOptionsManager)_optionsManager).AddLicenseString(_licenseOperations[index].LicenseString);
                }

            }
            // The log is emptied after the undo, so calling this method again does nothing; the
            // return value is always false.
            ClearChanges();
            return false;
        }

        public void ClearChanges()
        {
            _licenseOperations.Clear();
        }

    }

    /// <summary>
    /// One log entry: the recording method's signature string and the license string it was given.
    /// </summary>
    public class LicenseOperation
    {
        public string Operation;
        public string LicenseString;
    }

}
