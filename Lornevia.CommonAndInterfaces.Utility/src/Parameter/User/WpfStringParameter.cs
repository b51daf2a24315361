/*
 * Exposes a string parameter to WPF bindings through INotifyPropertyChanged, adding Name,
 * Namespace, Description, Default and a translated value list taken from parameter attributes.
 * Value and attribute changes are queued onto CurrentDispatcher when one is set and handled at
 * once otherwise, then raise PropertyChanged. A language manager, located lazily in
 * UpdateValueList, translates the stored value and the list entries for display. valueDictionary
 * maps each translated entry back to its raw text, so Value's setter stores raw text. A language
 * change rebuilds the list and refreshes Value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Linq;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    public class WpfStringParameter : StringParameterProxy, INotifyPropertyChanged, ILanguageUser
    {
        private ObservableCollection<string> valueList = new ObservableCollection<string>();
        ILanguageManager languageManager;

        private string name;
        private string nspace;
        private string description;
        private string defaultValue;
        private string valueListString;
        /// <summary>
        /// This is keyed by translated text, with the raw entry as the value. Entries are added or
        /// overwritten but never removed, so older translations still map.
        /// </summary>
        private Dictionary<string, string> valueDictionary = new Dictionary<string, string>();
        private bool autoApply;
        
        public WpfStringParameter() { }

        public WpfStringParameter(string path) : base(path) { }

        public string Name {
            get { return name; }
            private set {
                // Equal values return early, so bindings get no redundant notification.
                if(name == value) return;
                name = value;
                RaisePropertyChanged(ParamAttributes.Name);
            }
        }

        public string Namespace {
            get { return nspace; }
            private set {
                if (nspace == value) return;
                nspace = value;
                RaisePropertyChanged(ParamAttributes.Namespace);
            }
        }

        public string Description {
            get { return description; }
            private set {
                if (description == value) return;
                description= value;
                RaisePropertyChanged(ParamAttributes.Description);
            }
        }

        public string Value {
            get {
                // A null stored value reads as empty and is not passed to the language manager.
                string ret = localValue ?? string.Empty;
                if(languageManager != null && string.IsNullOrEmpty(ret) == false)
                {
                    ret = languageManager.GetString(localValue);
                }
                return ret;
            }
            set {
                if (value == null) return;
                string actVal = value;
                // If translation turned the raw entry "low" into "Low level", setting "Low level"
                // stores "low". Text not found in the dictionary is stored as given.
                if (valueDictionary.Keys.Contains(value)) actVal = valueDictionary[value];
                SetValue(actVal);
                if(autoApply)
                {
                    // With AutoApply the edit is committed at once through the base AcceptChanges;
                    // otherwise it waits for a caller to accept it.
                    base.AcceptChanges();
                }
                RaisePropertyChanged("Value");
            }
        }

        public void SetValueNoNotify(string value)
        {
            if (value == null) return;
            string actVal = value;
            if (valueDictionary.Keys.Contains(value)) actVal = valueDictionary[value];
            SetValueNn(actVal);
        }

        public string Default {
            get { return defaultValue; }
            private set {
                if (defaultValue == value) return;
                defaultValue = value;
                RaisePropertyChanged(ParamAttributes.Default);
            }
        }

        public ObservableCollection<string> ValueList {
            get { return valueList; }
        }

        public void UpdateValueList(string vl)
        {
            // An equal list text returns before anything else; OnLanguageChanged clears
            // valueListString to get past this check.
            if (vl == valueListString) return;
            valueListString = vl;
            if (languageManager == null)
            {
                // The manager is located once against Server and registered with Advice so that
                // OnLanguageChanged reaches this object; OnTerminating undoes the registration.
                languageManager = ServiceLocator.LocateService<ILanguageManager>(Server);
                if (languageManager != null) languageManager.Advice(this);
            }
            // A null or empty list returns here and leaves the current ValueList unchanged.
            if (string.IsNullOrEmpty(vl)) return;

            List<string> values = new List<string>();
            // Only the separator's first character splits the text. Entries a, b, a give a, b, and
            // when two raw entries translate to the same text, the first one is kept.
            foreach (string entry in vl.Split(ParamAttributes.ValueListSeparator[0]))
            {
                string translated = entry;
                if(languageManager != null)
                {
                    translated = languageManager.GetString(entry);
                }
                if (!values.Contains(translated))
                {
                    valueDictionary[translated] = entry;
                    values.Add(translated);
                }
            }

            bool valuesChanged = (valueList.Count != values.Count);
            if(!valuesChanged )
            {
                // The lists are compared by count, then index by index, so the same entries in a
                // new order count as a change.
                if(values.Where((t,i) => t != valueList[i]).Any())
                {
                    valuesChanged = true;
                }
            }
            if (valuesChanged)
            {
                if(CurrentDispatcher != null)
                {
                    // An ObservableCollection bound in WPF must be changed on the dispatcher's
                    // thread, so the rebuild is queued there.
                    CurrentDispatcher.InvokeAsynchronouslyIfRequired(() => DoValueListChanged(values));
                } else
                {
                    DoValueListChanged(values);
                }
            }
        }

        private void DoValueListChanged(IEnumerable<string> values)
        {
            valueList.Clear();
            foreach (string s in values)
            {
                valueList.Add(s);
            }
            RaisePropertyChanged("ValueList");
            // Value is announced again only when its translated text is in the new list, so a
            // bound selector can match it.
            if (!string.IsNullOrEmpty(Value) && valueList.Contains(Value))
            {
                RaisePropertyChanged("Value");
            }
        }

        public bool AutoApply {
            get { return autoApply; }
            set { autoApply = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Send PropertyChanged-message for one property on the current thread
        /// </summary>
        /// <param name="propName">Name of the changed property</param>
        protected void RaisePropertyChanged(string propName)
        {
            PropertyChangedEventHandler eventHandler = PropertyChanged;
            if (null != eventHandler)
            {
                eventHandler(this, new PropertyChangedEventArgs(propName));
            }
        }

        protected override void OnValueChangeEvent(ValueChangeEventArgs e)
        {
            if(CurrentDispatcher == null)
            {
                DoValueChanged(e);
                return;
            }

            // The snapshot is taken before queuing because DoValueChanged reads e.Attributes only
            // later, when the dispatcher runs it, and disposes e at the end.
            e.MakeAttributeSnapshot();
            CurrentDispatcher.InvokeAsynchronously(() => DoValueChanged(e));
        }

        private void DoValueChanged(ValueChangeEventArgs e)
        {
            // e.parameterValue must be a string or null; the cast throws for any other type.
            if (localValue != (string)e.parameterValue)
            {
                localValue = (string)e.parameterValue;
            }
            RaiseValueChanged(e);

            // Attributes present in the event refresh the bound properties; absent ones leave them
            // as they were.
            if (e.Attributes.Contains(ParamAttributes.Name)) Name = e.Attributes[ParamAttributes.Name].Value as string;
            if (e.Attributes.Contains(ParamAttributes.Namespace)) Namespace = e.Attributes[ParamAttributes.Namespace].Value as string;
            if (e.Attributes.Contains(ParamAttributes.Description)) Description = e.Attributes[ParamAttributes.Description].Value as string;

            if (e.Attributes.Contains(ParamAttributes.ValueList)) UpdateValueList(e.Attributes[ParamAttributes.ValueList].Value as string);
            if (e.Attributes.Contains(ParamAttributes.Default)) Default = e.Attributes[ParamAttributes.Default].Value as string;

            // This is raised even when the raw value is unchanged, because UpdateValueList above
            // may just have found a language manager, which changes what Value returns.
            RaisePropertyChanged("Value");
            e.Dispose();
        }

        protected override void AttributeChanged(string attributeName, object attributeValue, object pIUnkParam)
        {
            if(CurrentDispatcher == null)
            {
                DoAttributeChanged(attributeName, attributeValue, pIUnkParam);
                return;
            }

            CurrentDispatcher.InvokeAsynchronously(() => DoAttributeChanged(attributeName, attributeValue, pIUnkParam));
        }

        private void DoAttributeChanged(string attributeName, object attributeValue, object pIUnkParam)
        {
            // Base handling runs first; after that, only the five attribute names below update a
            // property.
            base.AttributeChanged(attributeName, attributeValue, pIUnkParam);
            if (attributeName == ParamAttributes.Name)
            {
                Name = attributeValue as string;
            }
            else  if (attributeName == ParamAttributes.Namespace)
            {
                Namespace = attributeValue as string;
            }
            else if (attributeName == ParamAttributes.Description)
            {
                Description = attributeValue as string;
            }
            else if (attributeName == ParamAttributes.ValueList)
            {
                UpdateValueList(attributeValue as string);
            }
            else if (attributeName == ParamAttributes.Default)
            {
                Default = attributeValue as string;
            }
        }

        protected override void OnTerminating()
        {
            // This undoes the Advice registration and drops the manager, so a later
            // UpdateValueList would locate it again.
            if (languageManager != null)
            {
                languageManager.UnAdvice(this);
                languageManager = null;
            }
            base.OnTerminating();
        }
        void ILanguageUser.OnLanguageChanged(object sender, EventArgs e)
        {
            // Clearing the stored text makes UpdateValueList rebuild with the new translations
            // even though the list text is the same; Value is raised afterwards because its getter
            // translates too.
            string vl = valueListString;
            valueListString = string.Empty;
            UpdateValueList(vl);
            RaisePropertyChanged("Value");
        }
    }
}
