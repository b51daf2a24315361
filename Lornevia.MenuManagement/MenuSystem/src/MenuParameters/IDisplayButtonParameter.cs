/*
 * Contract for a parameter as a menu button shows and steps it. It covers the underlying proxy,
 * the shown value and unit, list selection and the plus, minus and command actions. The two Advice
 * overloads register a user of parameter changes or of validation changes.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A parameter as a menu button shows and steps it.
    /// </summary>
    public interface IDisplayButtonParameter
    {
        IParameterProxy Parameter { get; }
        string ParameterType { get; }
        int ListIndex { get; set; }
        bool Enabled { get; set; }
        /// <summary>
        /// The value in the text form the parameter keeps, apart from DisplayValueWithoutUnit.
        /// </summary>
        string InternalValue { get; set; }
        string Name { get; }
        string DisplayValueWithoutUnit { get; set; }
        string DisplayUnit { get; }
        IEditField EditField { set; }
        IParameterList ParameterList { get; }
        int SelectIndex { get; set; }
        string ServerPrefix { set; }
        bool ApplyToAll { get; set; }
        bool ChangeSign { get; }
        string FalseTrueText { get; set; }
        double? MultiplyFactor { get; set; }
        void Increment(Accelerate accelerate);
        void Decrement(Accelerate accelerate);
        void Flush();
        void ChangeSubscription(string path);
        void SetValue(string path);
        void Advice(IParameterUser parameterUser);
        void Advice(IParameterValidationUser parameterValidationUser);
        void DoCommand();
        void Initialize();
    }
}
