/*
 * Specializes the general output page for the RelayOutput data type and shows output types under
 * language-manager texts. TranslateOutputType fills _translation while the base loads the type
 * list, and UnTranslateOutputType uses that map when a selection is made, handing the raw name
 * back to AddOutput.
 */
#region Using Directives

using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.LanguageManagement.LanguageTexts;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class RelayOutputFormControlViewModel : GeneralOutputFormControlViewModel
    {
        /// <summary>
        /// Maps each display text to the first raw type name that produced it; later duplicates are
        /// not stored.
        /// </summary>
        Dictionary<string, string> _translation = new Dictionary<string, string>();

        public RelayOutputFormControlViewModel(IFormService formService) 
                : base(formService)
        {
            HelpId = "relay_output.html";
            Name = "RelayOutputFormControlViewModel";
            ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.RelayElementViewModel";
            DataType = "RelayOutput";
            DataTypeLongName = Properties.Resources.RelayOutput_Generic;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);

            SetDefaultOutputTypeString();
        }


        protected override string TranslateOutputType(string outputTypeName)
        {
            ILanguageManager languageManager = ServiceProvider.GetService(typeof(ILanguageManager)) as ILanguageManager;
            if (null == languageManager) return outputTypeName;


            // A lookup that returns the name itself counts as untranslated, so the "_Generic" key
            // is tried next; for example, if "X" gives back "X", the text for "X_Generic" is used.
            string translatedName = languageManager.GetString(outputTypeName);
            if (translatedName == outputTypeName)
            {
                translatedName = languageManager.GetString(outputTypeName + "_Generic");
            }

            if (!_translation.ContainsKey(translatedName))
            {
                _translation.Add(translatedName, outputTypeName);
            }

            return translatedName;
        }

        protected override string UnTranslateOutputType(string outputTypeName)
        {
            // Texts that are not in the map, such as names seen while no language manager was
            // available, pass through unchanged.
            if (_translation.ContainsKey(outputTypeName))
            {
                return _translation[outputTypeName];
            }
            return outputTypeName;
        }
    }
}
