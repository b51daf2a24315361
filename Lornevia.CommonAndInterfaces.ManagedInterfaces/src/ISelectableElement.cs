namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Lets selection be set and read the same way across element types.
    /// </summary>
    public interface ISelectableElement
    {
        #region Members

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ISelectableElement"/> is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        bool IsSelected { get; set; }

        #endregion
    }
}
