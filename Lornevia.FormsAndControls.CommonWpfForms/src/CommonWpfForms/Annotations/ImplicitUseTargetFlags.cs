using System;

namespace Lornevia.FormsAndControls.CommonWpfForms.Annotations
{
    /// <summary>
    /// Specify the details of implicitly used symbol when it is marked
    /// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Specify what is considered to be used implicitly when marked
        /// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>:
        /// members of entity marked with attribute are considered used.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Members of entity marked with attribute are considered used.
        /// </summary>
        Members = 2,

        /// <summary>
        /// Entity marked with attribute and all its members considered used.
        /// </summary>
        WithMembers = Itself | Members,

        /// <summary>
        /// Entity marked with attribute is considered used.
        /// </summary>
        Itself = 1,
    }
}
