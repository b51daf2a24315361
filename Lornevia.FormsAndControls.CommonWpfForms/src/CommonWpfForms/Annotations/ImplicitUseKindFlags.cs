using System;

namespace Lornevia.FormsAndControls.CommonWpfForms.Annotations
{
    /// <summary>
    /// Specify what usage kind of implicitly used symbol should be highlighted
    /// (<c>SimpleAccess</c>, <c>WriteAccess</c> or <c>Instantiate</c>).
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Specify what is considered to be used implicitly when marked
        /// with <see cref="CodeAnnotations.MeansImplicitUseAttribute"/>
        /// or <see cref="UsedImplicitlyAttribute"/>: highlight as implicitly used.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Symbol is reported as implicitly used when constant or field is accessed.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Symbol is reported as implicitly used when it is assigned a value.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Specify that symbol is implicitly instantiated
        /// when it has fixed constructor signature, i.e.,
        /// constructors with special <see cref="CodeAnnotations.ImplicitUseTargetFlags"/>.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Specify that symbol is implicitly instantiated
        /// when it doesn't have fixed constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
