using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Runtime.InteropServices;

namespace Lornevia.ComponentManagement.ComponentManager
{
    /// <summary>
    /// Wraps access to both IComponentInfo and IObjectInfo.
    /// </summary>
    internal class ComponentInfoWrapper
    {
        /// <summary>
        /// Either field may be null. The object may implement one interface, both, or neither.
        /// </summary>
        private readonly IObjectInfo oi;
        private readonly IComponentInfo ci;

        /// <summary>
        /// Constructor
        /// </summary>
        internal ComponentInfoWrapper(object o)
        {
            oi = o as IObjectInfo;
            ci = o as IComponentInfo;
        }

        /// <summary>
        /// Shows if the ComponentInfoWrapper contains an initialized member
        /// </summary>
        /// <returns>True if the wrapper does not point to any interface</returns>
        public static bool IsNullOrEmpty(ComponentInfoWrapper ciw)
        {
            // ciw must not be null, because its fields are read without a check.
            if(null == ciw.ci && null == ciw.oi)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The wrapped inteface
        /// </summary>
        public object Value
        {
            get
            {
                // IObjectInfo takes priority when the object implements both interfaces.
                if (null != oi)
                {
                    return oi;
                }
                if (null != ci)
                {
                    return ci;
                }
                return null;
            }
        }

        /// <summary>
        /// Setting/getting the description of the component
        /// </summary>
        public static string Description
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Setting/getting the name of the component
        /// </summary>
        public string Name
        {
            get
            {
                if (null != oi)
                {
                    // COM failures on the IObjectInfo name are traced and turned into null. There
                    // is no fallback to IComponentInfo in that case.
                    try
                    {
                        return oi.Name;
                    }
                    catch (COMException x)
                    {
                        System.Diagnostics.Trace.WriteLine(x.Message);
                        return null;
                    }
                }
                if (null != ci)
                {
                    return ci.Name;
                }
                return null;
            }
            set
            {
                // The name is written to both interfaces when both are present. A COM failure on
                // the first write does not stop the second.
                if(null!=oi)
                {
                    try
                    {
                        oi.Name = value;
                    }
                    catch (COMException x)
                    {
                        System.Diagnostics.Trace.WriteLine(x.Message);
                    }
                }
                if(null!=ci)
                {
                    ci.Name = value;
                }
            }
        }

        /// <summary>
        /// Getter/setter for the ID of the component 
        /// </summary>
        public static int Id
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Getter for the children of the component
        /// </summary>
        public static System.Collections.IEnumerable Children
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Getter for child object, provided by its name
        /// </summary>
        /// <param name="child">Name of the child</param>
        /// <returns>Always null</returns>
        public static object GetChildByName(string child)
        {
            return null;
        }

        /// <summary>
        /// Returns the class ID of the wrapped component
        /// </summary>
        public static string CLSID
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Enumerates the subcomponents (children)
        /// </summary>
        public static void EnumSubObjects(out object ppIUnkEnum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Getter/setter for the ID of the object
        /// </summary>
        public static int ID
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public static object MetaObject
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        public static object Owner
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the number of subcomponents (children)
        /// </summary>
        public static int SubObjectsCount
        {
            get
            {
                throw new NotImplementedException();
            }
        }
    }
}
