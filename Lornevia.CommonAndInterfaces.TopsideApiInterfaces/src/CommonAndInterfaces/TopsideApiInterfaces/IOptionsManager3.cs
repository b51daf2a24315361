/*
 * Extends the options manager COM interface with licence and option calls, and lists both earlier
 * versions as bases. An implementation must therefore supply every member of both.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    [ComVisible (true), Guid ("46CDE031-EAE2-4702-BDD2-858287810946"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOptionsManager3 : IOptionsManager2, IOptionsManager
    {
        string OsHwid ();
        void StoreLicens ();
        string ShowLicenceInformation (string licence);
        void RemoveLicenceFromActiveList (string licenceToRemove);
        void AddLicenceToActiveList (string licenceToAdd);
        /// <summary>
        /// The enumerator comes back as an untyped IUnknown, which the caller has to query for a
        /// usable interface.
        /// </summary>
        void EnumLicences ([MarshalAs (UnmanagedType.IUnknown)] out object ppIUnkEnum);
        void EnumOptions ([MarshalAs (UnmanagedType.IUnknown)] out object ppIUnkEnum);
        int GetSerialNumber (string licence);
    }
}
