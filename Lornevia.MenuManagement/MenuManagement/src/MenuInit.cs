using System;
using System.Reflection;
using System.Xml;

namespace Lornevia.MenuManagement {
    public static class MenuInit {
        /// <summary>
        /// Loads a plug-in assembly from rootPath plus name and has its
        /// "Lornevia.MenuManagement.Menu" type load the menu. Returns null for a null name, and also
        /// when that type is absent or not a BasicMenuXML.
        /// </summary>
        public static XmlDocument Load(string rootPath, string name) {
            if (name != null) {
                char[] seps = { '\\', '/' };
                // Separators are trimmed on both sides so "C:\p\" with "/m.dll" joins as
                // "C:\p\m.dll".
                string root = rootPath.TrimEnd(seps) + "\\";
                string path = root + name.TrimStart(seps);
                Assembly myAssembly = Assembly.LoadFrom(path);
                
                if (null != myAssembly) {
                    BasicMenuXML mxml = myAssembly.CreateInstance("Lornevia.MenuManagement.Menu") as BasicMenuXML;
                    if (mxml != null) {
                        mxml.RootPath = root;
                        mxml.LoadMenu();
                    }

                    return mxml;
                }
            }
            return null;
        }
    }
}
