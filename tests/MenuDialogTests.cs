/*
 * Walks the Dialog and UserControl entries of the loaded product menu and checks that each
 * referenced type exists in the bin folder's assemblies. Types are looked up in each assembly's
 * metadata with System.Reflection.Metadata, so no WPF type is ever loaded. Find returns a TypeInfo
 * wrapper. TypeInfo answers whether a public parameterless constructor exists and which interfaces
 * the type and its base types in the bin folder implement. Interface names are compared without
 * their namespace.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml;
using Lornevia.MenuManagement;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The menu's dialog openers: every "Dialog" item of the loaded menu (DialogMenuItemData, DialogHelper) names
    /// a form that Instantiator can create from the named assembly (public parameterless constructor) and that
    /// LaunchDialog starts (IForm2, IForm or IFormControl); the pages and view models the forms create from the
    /// item, and the menu's UserControl items, exist too. The forms are WPF, so they are read from the assemblies'
    /// metadata, not loaded.
    /// </summary>
    public class MenuDialogTests
    {
        /// <summary>
        /// Folder of the assembly that holds MenuInit; the menu and every referenced assembly file
        /// are looked up there.
        /// </summary>
        private static string BinPath
        {
            get { return Path.GetDirectoryName(typeof(MenuInit).Assembly.Location); }
        }

        [Fact]
        public void EveryDialogItemNamesAFormThatTheDialogHelperCanStart()
        {
            XmlDocument doc = MenuInit.Load(BinPath, "MenuES80.dll");
            // Dialog elements under the Button of any MenuItem of type Dialog, at any depth below
            // MenuControl.
            XmlNodeList dialogs = doc.SelectNodes("SOS/MenuControl//MenuItem[@type='Dialog']/Button/Dialog");
            // Guards against a pass with nothing checked if the query stops matching.
            Assert.NotEmpty(dialogs.Cast<XmlNode>());

            foreach (XmlNode dialog in dialogs)
            {
                string type = dialog.Attributes["type"].Value;
                // The type attribute holds a full type name, and path holds the assembly file
                // relative to the bin folder.
                var form = Find(dialog.Attributes["path"].Value, type);
                // The type name is the failure message, so a failing run names the broken item;
                // the page and view model checks below do the same.
                Assert.True(form != null, type);
                Assert.True(form.HasPublicDefaultConstructor, type + " has no public parameterless constructor");
                Assert.True(form.Interfaces().Any(i => i == "IForm2" || i == "IForm" || i == "IFormControl"), type + " is no form");

                // Pages may sit anywhere inside the dialog element; their full type name is in the
                // namespace attribute.
                foreach (XmlElement page in dialog.SelectNodes(".//UserControl"))
                {
                    string path = page.GetAttribute("path");
                    Assert.True(Find(path, page.GetAttribute("namespace")) != null, page.GetAttribute("namespace"));
                    var viewModel = (XmlElement)page.SelectSingleNode("ViewModel");
                    if (viewModel != null)
                    {
                        // A view model without its own path is looked for in the page's assembly.
                        string viewModelPath = viewModel.HasAttribute("path") ? viewModel.GetAttribute("path") : path;
                        Assert.True(Find(viewModelPath, viewModel.GetAttribute("namespace")) != null, viewModel.GetAttribute("namespace"));
                    }
                }
            }
            foreach (XmlElement item in doc.SelectNodes("SOS/MenuControl//MenuItem[@type='UserControl']"))
            {
                // Menu-level UserControl items name their file in an assembly attribute instead of
                // path.
                Assert.True(Find(item.GetAttribute("assembly"), item.GetAttribute("namespace")) != null, item.GetAttribute("namespace"));
            }
        }

        /// <summary>The type of that full name in the bin folder's assembly, or null.</summary>
        private static TypeInfo Find(string assemblyFile, string fullName)
        {
            string file = Path.Combine(BinPath, assemblyFile);
            // A missing file gives null, which callers report as a missing type; BaseType relies
            // on this to stop at base types whose assembly is not in the bin folder.
            if (!File.Exists(file))
                return null;
            // The whole file is read into memory, so no file handle stays open while the metadata
            // is read.
            var peReader = new PEReader(new MemoryStream(File.ReadAllBytes(file)));
            MetadataReader reader = peReader.GetMetadataReader();
            foreach (TypeDefinitionHandle handle in reader.TypeDefinitions)
            {
                TypeDefinition definition = reader.GetTypeDefinition(handle);
                // Compares namespace, a dot and simple name with the wanted name; the first match
                // wins.
                if (reader.GetString(definition.Namespace) + "." + reader.GetString(definition.Name) == fullName)
                    return new TypeInfo(reader, definition);
            }
            return null;
        }

        /// <summary>
        /// A type definition paired with the reader of its assembly, which every handle in the
        /// definition needs.
        /// </summary>
        private sealed class TypeInfo
        {
            private readonly MetadataReader _reader;
            private readonly TypeDefinition _definition;

            public TypeInfo(MetadataReader reader, TypeDefinition definition)
            {
                _reader = reader;
                _definition = definition;
            }

            public bool HasPublicDefaultConstructor
            {
                get
                {
                    // Looks only at the type's own methods, so a base class constructor does not
                    // count.
                    return _definition.GetMethods().Select(h => _reader.GetMethodDefinition(h)).Any(m =>
                        _reader.GetString(m.Name) == ".ctor" && (m.Attributes & System.Reflection.MethodAttributes.Public) != 0 && ParameterCount(m) == 0);
                }
            }

            private int ParameterCount(MethodDefinition method)
            {
                // A method signature blob starts with a header byte followed by the compressed
                // parameter count, so reading those two gives the count.
                BlobReader blob = _reader.GetBlobReader(method.Signature);
                blob.ReadSignatureHeader();
                return blob.ReadCompressedInteger();
            }

            /// <summary>The names of the interfaces of the type and its base types that lie in the bin folder.</summary>
            public IEnumerable<string> Interfaces()
            {
                // Own interfaces first, then the base type's, recursively, so an interface that a
                // base class in another bin-folder assembly implements is found as well.
                foreach (InterfaceImplementationHandle handle in _definition.GetInterfaceImplementations())
                    yield return Name(_reader, _reader.GetInterfaceImplementation(handle).Interface);
                TypeInfo baseType = BaseType();
                if (baseType != null)
                    foreach (string name in baseType.Interfaces())
                        yield return name;
            }

            private TypeInfo BaseType()
            {
                EntityHandle handle = _definition.BaseType;
                // A base type in the same assembly is a definition and is wrapped directly.
                if (handle.Kind == HandleKind.TypeDefinition)
                    return new TypeInfo(_reader, _reader.GetTypeDefinition((TypeDefinitionHandle)handle));
                if (handle.Kind != HandleKind.TypeReference)
                    return null;
                TypeReference reference = _reader.GetTypeReference((TypeReferenceHandle)handle);
                // Only references resolved through an assembly reference are followed; other
                // scopes, such as a nested type's, end the climb.
                if (reference.ResolutionScope.Kind != HandleKind.AssemblyReference)
                    return null;
                string assembly = _reader.GetString(_reader.GetAssemblyReference((AssemblyReferenceHandle)reference.ResolutionScope).Name);
                // The referenced assembly's name plus .dll is searched in the bin folder; if that
                // file is absent, Find returns null and the climb ends.
                return Find(assembly + ".dll", _reader.GetString(reference.Namespace) + "." + _reader.GetString(reference.Name));
            }

            private static string Name(MetadataReader reader, EntityHandle handle)
            {
                if (handle.Kind == HandleKind.TypeReference)
                    return reader.GetString(reader.GetTypeReference((TypeReferenceHandle)handle).Name);
                if (handle.Kind == HandleKind.TypeDefinition)
                    return reader.GetString(reader.GetTypeDefinition((TypeDefinitionHandle)handle).Name);
                // Other kinds, such as a generic interface instance, give an empty name that
                // matches no form interface.
                return string.Empty;
            }
        }
    }
}
