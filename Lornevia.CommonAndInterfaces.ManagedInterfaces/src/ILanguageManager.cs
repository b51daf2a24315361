/*
 * COM-visible manager that looks up localized strings by namespace and text or by key. It selects
 * the culture by name and keeps registered language users.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), Guid("D8667722-9D48-4703-B7F7-9BEA5F046B16")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILanguageManager
    {
        string GetString(string textNamespace, string text);
        string GetString(string key);
        void SelectLanguage(string theCultureName);
        /// <summary>
        /// Registers a language user; UnAdvice removes it again.
        /// </summary>
        void Advice(ILanguageUser languageUser);
        void UnAdvice(ILanguageUser languageUser);
        string CultureName { get; }
    }
}
