using System;

namespace CustomBA.Annotations
{
    /// <summary>
    /// Marks a method that raises <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/>
    /// for the property named by its argument; a hint for code analysis only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
