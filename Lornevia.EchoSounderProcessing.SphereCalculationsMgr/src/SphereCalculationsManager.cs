/*
 * Keeps a list of calibration sphere objects in memory. It loads them from an XML file named in
 * the component's configuration, writes them back to that file, and fills in a sphere's frequency
 * response from CalculateTS. The constructor allocates a native library object, which
 * ReleaseResources deletes when Dispose runs. OnLoadConfiguration creates the storage object that
 * SaveConfiguration later writes through, so saving returns false until a load has run. A load
 * failure is stored as a warning and only logged in OnAcquireServices. A CalibrationActive
 * parameter, registered with the base component, holds the value passed to SetCalibrationState.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using SphereCalculations;

namespace Lornevia.EchoSounderProcessing.SphereCalculationsMgr
{
    [ProgId("Lornevia.EchoSounderProcessing.SphereCalculationsManager")]
    [Guid("5EA8B55E-1BDB-40D3-A05D-56C60FD6B229")]
    public partial class SphereCalculationsManager : ParameterProviderComponent, ISphereCalculations, IDisposable
    {
        /// <summary>
        /// Native object pointer. It is null if allocation returned a zero pointer, and it is reset
        /// to null after deletion so a second release skips the delete.
        /// </summary>
        private unsafe SphereCalculationsMgrLib.SphereCalculationsMgrLib* sphereCalculationsMgrLib;
        private List<ISphere> _listOfSpheres;
        /// <summary>
        /// GetListOfSphereNames returns this same instance each time, so a caller's reference is
        /// cleared and refilled by the next call.
        /// </summary>
        private List<string> _listOfSphereNames;
        /// <summary>
        /// Assigned only in OnLoadConfiguration, even when the file failed to load, so that a save
        /// can still create the file.
        /// </summary>
        private IXmlStructuredStorage _sphereDataFileStorage;
        private string _sphereDataFileWithPath;
        /// <summary>
        /// Holds a load failure until OnAcquireServices can log it.
        /// </summary>
        private string _warningMsg;
        private IntParameter _calibrationActive;

        /// <summary>
        /// Default constructor, it will allocate interop sphereCalculationsMgr.
        /// </summary>
        public SphereCalculationsManager()
            : base() // Do not change
        {
            _calibrationActive = new IntParameter();

            System.IntPtr pt = SphereCalculationsMgrLib.SphereCalculationsMgrLib.SphereCalculationsMgrLib_new(SphereCalculationsMgrLib.SphereCalculationsMgrLib.SphereCalculationsMgrLib_DefaultConstructorKind);
            unsafe
            {
                // A zero IntPtr from the native constructor is stored as a null pointer, which
                // ReleaseResources checks before deleting.
                sphereCalculationsMgrLib = (SphereCalculationsMgrLib.SphereCalculationsMgrLib*)((pt == System.IntPtr.Zero) ? null : pt.ToPointer());
            }

            _listOfSpheres = new List<Lornevia.CommonAndInterfaces.ManagedInterfaces.ISphere>();
            _listOfSphereNames = new List<string>();

            // Add registers the parameter with the base component, so CalibrationActive is exposed
            // alongside the component's other parameters.
            this.Add(_calibrationActive.Initialize("CalibrationActive", "Show if calibration is ongoing. Set by calibration code.", 0, 0, 1, 0));
        }

        /// <summary>
        /// Releases the interop object, the spheres and the lists.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            SphereCalculationsMgrLib.SphereCalculationsMgrLib* lib = sphereCalculationsMgrLib;
            // The null check together with the reset below lets ReleaseResources run more than
            // once without deleting the native object twice.
            if (lib != null)
            {
                SphereCalculationsMgrLib.SphereCalculationsMgrLib.SphereCalculationsMgrLib_delete(new System.IntPtr(lib));
                sphereCalculationsMgrLib = null;
            }

            // Only spheres that implement IDisposable are disposed, and null entries are skipped.
            // The list still holds the disposed spheres afterwards.
            for (int i = 0; i < _listOfSpheres.Count; i++)
            {
                ISphere sphere = _listOfSpheres[i];
                if (sphere != null)
                {
                    IDisposable disposableSphere = sphere as IDisposable;
                    if (disposableSphere != null)
                    {
                        disposableSphere.Dispose();
                    }
                }
            }

            IDisposable disposableSpheres = _listOfSpheres as IDisposable;
            if (disposableSpheres != null)
            {
                disposableSpheres.Dispose();
            }

            IDisposable disposableNames = _listOfSphereNames as IDisposable;
            if (disposableNames != null)
            {
                disposableNames.Dispose();
            }
        }

        #region Implementation of ISphereCalculations

        /// <summary>
        /// Calculates the frequency response for a specific sphere. The result will be set in the sphere.
        /// </summary>
        /// <param name="calibrationSphere"></param>
        /// <param name="cWater"></param>
        /// <param name="startFrequency"></param>
        /// <param name="stopFrequency"></param>
        public virtual void CalculateFrequencyResponse(ISphere calibrationSphere, double cWater, int startFrequency, int stopFrequency)
        {
            // The sphere's material properties, its diameter and the water sound speed are passed
            // to CalculateTS with the frequency range.
            double[] frequencyResponse = CalculateTS(calibrationSphere.LongitudinalSoundSpeed,
                                                               calibrationSphere.TransversalSoundSpeed,
                                                               calibrationSphere.Density,
                                                               calibrationSphere.Diameter,
                                                               cWater,
                                                               startFrequency, stopFrequency);
            // A null result leaves the sphere unchanged. On success the integer range is stored as
            // doubles, so 90000 to 160000 becomes 90000.0 to 160000.0.
            if (frequencyResponse != null)
            {
                calibrationSphere.FrequencyResponse = frequencyResponse;
                calibrationSphere.FrequencyResponseStartFrequency = (double)startFrequency;
                calibrationSphere.FrequencyResponseEndFrequency = (double)stopFrequency;
            }
        }

        /// <summary>
        /// Create a sphere with given frequency response
        /// </summary>
        /// <param name="startFrequency"></param>
        /// <param name="stopFrequency"></param>
        /// <param name="frequencyResponse"></param>
        /// <returns></returns>
        public virtual ISphere CreateSphereFromFrequencyResponse(double startFrequency, double stopFrequency, double[] frequencyResponse)
        {
            // The sphere carries only a frequency range and response and is not added to the
            // manager's list.
            ISphere sphere = new Sphere();

            sphere.FrequencyResponseStartFrequency = startFrequency;
            sphere.FrequencyResponseEndFrequency = stopFrequency;
            sphere.FrequencyResponse = frequencyResponse;

            return sphere;
        }

        /// <summary>
        /// Get the list of sphere names that is ready for use.
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetListOfSphereNames()
        {
            if (_listOfSpheres == null)
            {
                return null;
            }

            // Null entries are skipped and duplicate names are kept, so the result can be shorter
            // than the sphere list.
            _listOfSphereNames.Clear();
            for (int i = 0; i < _listOfSpheres.Count; i++)
            {
                ISphere sphere = _listOfSpheres[i];
                if (sphere != null)
                {
                    _listOfSphereNames.Add(sphere.Name);
                }
            }

            return _listOfSphereNames;
        }

        /// <summary>
        /// Add a new sphere to the list of spheres
        /// </summary>
        /// <param name="sphere"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AddNewSphere(Lornevia.CommonAndInterfaces.ManagedInterfaces.ISphere sphere)
        {
            // There is no duplicate check. A second sphere with an existing name is still added,
            // and GetSphere will only ever return the first one.
            if (_listOfSpheres != null && sphere != null)
            {
                _listOfSpheres.Add(sphere);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove the sphere from the list of spheres.
        /// </summary>
        /// <param name="selectedSphere"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool RemoveSphere(string selectedSphere)
        {
            // The lookup is by name, so only the first sphere with that name is found and removed.
            ISphere sphere = GetSphere(selectedSphere);
            if (_listOfSpheres != null && sphere != null)
            {
                _listOfSpheres.Remove(sphere);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get a sphere
        /// </summary>
        /// <param name="selectedSphere"></param>
        /// <returns></returns>
        public virtual Lornevia.CommonAndInterfaces.ManagedInterfaces.ISphere GetSphere(string selectedSphere)
        {
            if (_listOfSpheres != null)
            {
                for (int i = 0; i < _listOfSpheres.Count; i++)
                {
                    ISphere sphere = _listOfSpheres[i];
                    // Comparison uses string equality, which is exact and case-sensitive. The
                    // first match in list order wins.
                    if (sphere.Name == selectedSphere)
                    {
                        return sphere;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Save the list of spheres to file.
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SaveConfiguration()
        {
            if (_listOfSpheres == null)
            {
                return false;
            }

            if (_sphereDataFileStorage == null)
            {
                return false;
            }

            // The XML storage is also used through its hierarchical interface to navigate and
            // create child nodes.
            IHierarchicalParameterStg3 hParStg3 = (IHierarchicalParameterStg3)_sphereDataFileStorage;
            if (hParStg3 == null)
            {
                return false;
            }

            string errorMsg = null;
            int ret = 0;

            if (hParStg3.CurrentNode == null)
            {
                // Just to make sure we know that we are on a node in the file hierarchy.
                _sphereDataFileStorage.InitializeEmpty("Root", ref errorMsg, ref ret);
            }

            // Existing child storages are cleared before writing, so the file holds only the
            // spheres in the current list.
            hParStg3.DeleteSubStorage("*");

            int n = 0;
            for (int i = 0; i < _listOfSpheres.Count; i++)
            {
                // Names run Sphere1, Sphere2 and so on, with n always equal to i. A null entry
                // still gets an empty node, so for three entries the nodes are Sphere1 to Sphere3.
                string storageName = "Sphere" + (n + 1);
                hParStg3.AppendStorageAndNavigateInto(storageName);
                ISphere sphere = _listOfSpheres[i];
                if (sphere != null)
                {
                    sphere.SaveConfiguration(hParStg3);
                }
                // Moving back up to the parent is required before the next append. Without it,
                // Sphere2 would be created inside Sphere1.
                hParStg3.NavigateUp();
                n++;
            }
            // A write failure is logged at debug level, and the method returns false.
            _sphereDataFileStorage.SaveToXmlFile(_sphereDataFileWithPath, ref errorMsg, ref ret);
            if (ret != 0)
            {
                string msg = "Failed to open file: ";
                msg = msg + _sphereDataFileWithPath;
                MsgLog.LogDebugMessage(msg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The value is passed straight to the CalibrationActive parameter.
        /// </summary>
        public virtual void SetCalibrationState(int state)
        {
            _calibrationActive.Set(state);
        }
        #endregion

        #region Implementation of IPlugIn

        /// <summary>
        /// Init function to load the list of spheres from file.
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool OnLoadConfiguration()
        {
            if (_listOfSpheres == null)
            {
                return false;
            }

            if (ConfigStg == null)
            {
                return false;
            }

            string sphereDataFile;
            // A missing SphereFileName key gives an empty name, and the path then ends at the
            // ConfigSettings folder. For "Spheres.xml" the path is the data root followed by
            // \ConfigSettings\Spheres.xml.
            sphereDataFile = ConfigStg.GetValue("SphereFileName", "");
            _sphereDataFileWithPath = ApplicationProperties.ApplicationDataRootPath + "\\ConfigSettings\\" + sphereDataFile;
            IXmlStructuredStorage dataFileStorage = new XmlStructuredStorage();

            string errorMsg = null;
            int ret = 0;
            // The storage starts as an empty Root node, so it can still be used, and saved, if the
            // file load below fails.
            dataFileStorage.InitializeEmpty("Root", ref errorMsg, ref ret);
            dataFileStorage.LoadFromXmlFile(_sphereDataFileWithPath, ref errorMsg, ref ret);
            // A missing or unreadable file is not fatal. The empty storage is kept, the list is
            // left as it was, true is returned and the warning is logged later.
            if (ret != 0)
            {
                string msg = "Failed to open file: ";
                _warningMsg = msg;
                _warningMsg = msg + _sphereDataFileWithPath;
                _sphereDataFileStorage = dataFileStorage;
                return true;
            }
            _sphereDataFileStorage = dataFileStorage;
            IHierarchicalParameterStg3 hParStg3 = (IHierarchicalParameterStg3)dataFileStorage;
            if (hParStg3 == null)
            {
                return false;
            }


            // Each child node is loaded into a new Sphere. Spheres whose LoadConfiguration returns
            // false are dropped without any message, and loaded spheres are appended to whatever
            // the list already holds.
            foreach (string childName in hParStg3.GetSubStgs())
            {
                ISphere sphere = new Sphere();
                hParStg3.NavigateDown(childName.ToString());
                if (sphere.LoadConfiguration(hParStg3))
                {
                    _listOfSpheres.Add(sphere);
                }
                // Returning to the parent restores the position, so the next child name is
                // resolved from the root level.
                hParStg3.NavigateUp();
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool OnAcquireServices()
        {
            // The load warning is logged here, at the service stage, instead of during
            // configuration loading.
            if (_warningMsg != null)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogWarningMessage(_warningMsg);
            }
            return true;
        }

        /// <summary>
        /// Start, stop and release need no work, because the native object and the sphere list stay
        /// alive until Dispose.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool OnStart()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool OnStop()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool OnReleaseServices()
        {
            return true;
        }

        #endregion Implementation of IPlugIn

        /// <summary>
        /// With disposing false nothing is released, so the native object and the spheres are freed
        /// only through the public Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        /// <summary>
        /// Dispose is sealed so that subclasses extend cleanup through Dispose(bool). Finalization
        /// is suppressed once resources have been released.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
