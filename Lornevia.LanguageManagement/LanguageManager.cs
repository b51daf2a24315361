using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.LanguageManagement
{
    /// <summary>
    /// The language manager that the menus and dialogs locate through the integrator. No translation table
    /// ships, so a text is shown untranslated: a key or an untranslated text is returned as it is (callers
    /// such as the relay output page take a result equal to the key as "no translation"). The language is
    /// English ("en", also the help manager's language folder) until another culture is selected; the
    /// language users advised are then told of the change.
    /// </summary>
    public class LanguageManager : ILanguageManager
    {
        private readonly List<ILanguageUser> _languageUsers = new List<ILanguageUser>();

        public LanguageManager()
        {
            CultureName = "en";
        }

        public string CultureName { get; private set; }

        public string GetString(string textNamespace, string text)
        {
            return text;
        }

        public string GetString(string key)
        {
            return key;
        }

        public void SelectLanguage(string theCultureName)
        {
            CultureName = theCultureName;
            ILanguageUser[] users;
            lock (_languageUsers)
            {
                users = _languageUsers.ToArray();
            }
            foreach (ILanguageUser languageUser in users)
            {
                languageUser.OnLanguageChanged(this, EventArgs.Empty);
            }
        }

        public void Advice(ILanguageUser languageUser)
        {
            lock (_languageUsers)
            {
                _languageUsers.Add(languageUser);
            }
        }

        public void UnAdvice(ILanguageUser languageUser)
        {
            lock (_languageUsers)
            {
                _languageUsers.Remove(languageUser);
            }
        }
    }
}
