using System;
using System.IO;
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities
{
    /// <summary>
    /// Opens forms by assembly file and type name with the services and the state storage the
    /// window manager hands over when it makes the launcher. Each form keeps its state under a key
    /// named after its type.
    /// </summary>
    public class FormLauncher
    {
        /// <summary>
        /// The generic form that hosts a UserControl node (CommonWpfForms.dll).
        /// </summary>
        private const string LorneviaFormAssembly = "CommonWpfForms.dll";
        private const string LorneviaFormType = "Lornevia.FormsAndControls.CommonWpfForms.GeneralForms.LorneviaForm";

        private static IServiceProvider _serviceProvider;
        private static IHierarchicalParameterStg _storage;

        public FormLauncher(IServiceProvider serviceProvider, IHierarchicalParameterStg storage)
        {
            _serviceProvider = serviceProvider;
            _storage = storage;
        }

        public static void Launch(string assemblyPath, string formNamespace)
        {
            Launch(assemblyPath, formNamespace, false, null);
        }

        /// <summary>
        /// Makes the form, initializes it and shows it (modal unless modeless).
        /// </summary>
        public static void Launch(string assemblyPath, string formNamespace, bool modeless, object[] objects)
        {
            object form = Instantiator.CreateInstance<object>(FullPath(assemblyPath), formNamespace);
            var form2 = form as IForm2;
            if (form2 != null)
            {
                form2.Initialize(_serviceProvider, StorageOf(formNamespace), objects);
                form2.Show(modeless);
                return;
            }
            var form1 = form as IForm;
            if (form1 != null)
            {
                form1.Initialize(_serviceProvider, StorageOf(formNamespace), objects);
                form1.Activate(modeless ? 1 : 0);
            }
        }

        /// <summary>
        /// Shows the UserControl node of the document in the generic form, owned by owner.
        /// </summary>
        public static void LaunchLorneviaForm(Window owner, XmlDocument formDocument, IHierarchicalParameterStg storage, bool modeless, object[] objects, bool topmost)
        {
            LaunchLorneviaForm(_serviceProvider, owner, formDocument, storage, modeless, objects, topmost);
        }

        /// <summary>
        /// The same with the given services (those of the form that launches it).
        /// </summary>
        public static void LaunchLorneviaForm(IServiceProvider serviceProvider, Window owner, XmlDocument formDocument, IHierarchicalParameterStg storage, bool modeless, object[] objects, bool topmost)
        {
            var form = Instantiator.CreateInstance<IForm2>(FullPath(LorneviaFormAssembly), LorneviaFormType);
            if (form == null)
                return;
            XmlNode controlNode = formDocument.DocumentElement;
            form.LoadMenuConfig(controlNode);
            form.Initialize(serviceProvider, storage ?? StorageOf(XmlUtilities.GetXmlAttribute(controlNode, "namespace")), objects);
            var window = form as Window;
            if (window != null)
                window.Topmost = topmost;
            form.Show(owner, modeless);
        }

        private static IHierarchicalParameterStg StorageOf(string formNamespace)
        {
            return (_storage != null && !string.IsNullOrEmpty(formNamespace)) ? _storage.Clone(formNamespace) : null;
        }

        /// <summary>
        /// A bare file name is taken from the application's bin folder.
        /// </summary>
        private static string FullPath(string assemblyPath)
        {
            return Path.IsPathRooted(assemblyPath) ? assemblyPath : Path.Combine(ApplicationProperties.ApplicationBinPath, assemblyPath);
        }
    }
}
