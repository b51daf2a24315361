using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System;
using System.Reflection;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// A class for instantiating Assemblies on demand
    /// </summary>
    /// <remarks>
    /// This is being used for getting access to other components in the system.
    /// Some may debate the need for a result checking for the object to be null. 
    /// Due to the circumlocution of methods in order to obtain an object from a certain assembly file,
    /// there's a need to verify the result when handling this in an external code. 
    /// </remarks>
    public class Instantiator
    {
        /// <summary>
        /// Create a message box instance
        /// </summary>
        /// <returns>IMessageBoxForm or null</returns>
        public static IMessageBoxForm CreateMessageBox()
        {
            // All three forms load from CommonWpfForms.dll in the application bin folder. This
            // overload matches type names case-sensitively, and it returns null if the type is not
            // found.
            return CreateInstance<IMessageBoxForm>(ApplicationProperties.ApplicationBinPath + "\\CommonWpfForms.dll", "Lornevia.FormsAndControls.MessageBoxForm");
        }

        /// <summary>
        /// Create input form instance
        /// </summary>
        /// <returns>IInputForm or null</returns>
        public static IInputForm CreateInputForm()
        {
            return CreateInstance<IInputForm>(ApplicationProperties.ApplicationBinPath + "\\CommonWpfForms.dll", "Lornevia.FormsAndControls.InputForm");
        }

        /// <summary>
        /// Create input IP address form instance
        /// </summary>
        /// <returns>IInputIPAddressForm or null</returns>
        public static IInputIPAddressForm CreateInputIPAddressForm()
        {
            return CreateInstance<IInputIPAddressForm>(ApplicationProperties.ApplicationBinPath + "\\CommonWpfForms.dll", "Lornevia.FormsAndControls.InputIPAddress");
        }

        /// <summary>
        /// Creates an instance based on parameters.
        /// If it is not possible to create the instance, a null reference will be returned.
        /// </summary>
        /// <typeparam name="T">
        /// T is meant to be specified by the user.
        /// This will usually be an interface that the result should fulfill.
        /// </typeparam>
        /// <param name="assemblyFileName">Filename of the assembly that contains the object</param>
        /// <param name="classNamespace">Namespace of the assembly</param>
        /// <returns>An instance of the object if successfull.</returns>
        public static T CreateInstance<T>(string assemblyFileName, string classNamespace)
        {
            try
            {
                // A null file name searches the assembly that called this method instead of
                // loading a file.
                Assembly assembly = (null != assemblyFileName) ? Assembly.LoadFrom(assemblyFileName) : Assembly.GetCallingAssembly();
                // An unknown type name yields null without a log entry. A type that does not
                // implement T throws InvalidCastException, which is caught and logged, and also
                // yields default(T).
                if (assembly != null) return (T)assembly.CreateInstance(classNamespace);
            }
            catch (Exception ee)
            {
                MsgLog.LogExMessage("CreateInstance failed: " + (assemblyFileName != null ? assemblyFileName : "null") +
                    "; " + (classNamespace != null ? classNamespace : "null"), ee, MessageType.Warning);
            }
            // default(T) is null for interface and reference types. For a value type T, a failure
            // cannot be told apart from the zero value.
            return default(T);
        }

        /// <summary>
        /// Creates an instance based on parameters.
        /// If it is not possible to create the instance, a null reference will be returned.
        /// </summary>
        /// <typeparam name="T">
        /// T is meant to be specified by the user.
        /// This will usually be an interface that the result should fulfill.
        /// </typeparam>
        /// <param name="assemblyFileName">Filename of the assembly that contains the object</param>
        /// <param name="classNamespace">Namespace of the assembly</param>
        /// <param name="arguments">Constructor arguments to instantiate the object</param>
        /// <returns>An instance of the object if successfull.</returns>
        public static T CreateInstance<T>(string assemblyFileName, string classNamespace, params object[] arguments)
        {
            try
            {
                Assembly assembly = (null != assemblyFileName) ? Assembly.LoadFrom(assemblyFileName) : Assembly.GetCallingAssembly();
                // Unlike the two-argument overload, type name matching here ignores case. The
                // constructor is chosen by matching the given arguments.
                if (assembly != null) return (T)assembly.CreateInstance(classNamespace, true, BindingFlags.CreateInstance, null, arguments, null, null);
            }
            catch (Exception ee)
            {
                string argString = "arguments: ";
                foreach (object arg in arguments ?? new object[0])
                {
                    // Each argument is appended with a trailing comma, e.g. "arguments: 5,abc,".
                    argString += (arg != null ? arg.ToString() : "null") + ",";
                }
                MsgLog.LogExMessage("CreateInstance failed: " + (assemblyFileName != null ? assemblyFileName : "null") + "; " + (classNamespace != null ? classNamespace : "null") + "; " + argString, ee, MessageType.Warning);
            }
            return default(T);
        }
        /// <summary>
        /// Creates an instance based on progID.
        /// If it is not possible to create the instance, a null reference will be returned.
        /// </summary>
        /// <typeparam name="T">
        /// T is meant to be specified by the user.
        /// This will usually be an interface that the result should fulfill.
        /// </typeparam>
        /// <param name="progID">ProgID of the object</param>
        /// <returns>An instance of the object if successfull.</returns>
        public static T CreateInstanceFromProgID<T>(string progID)
        {
            try
            {
                // An unregistered ProgID gives a null type, so default(T) is returned without
                // logging. Failures in creation or in the cast to T are logged.
                Type comType = Type.GetTypeFromProgID(progID);
                if (comType != null)
                    return (T)Activator.CreateInstance(comType);
            }
            catch (Exception ee)
            {
                MsgLog.LogExMessage("CreateInstanceFromProgID failed: " + (progID != null ? progID : "null"), ee, MessageType.Warning);
            }
            return default(T);
        }
    }
}
