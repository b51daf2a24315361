/*
 * A camera holding model-view, view and projection matrices, with a read-only inverse view matrix.
 * LookAt positions the camera from eye, target and up vectors. Orthographic projection is set for
 * a viewport size either by range or by a scale vector, and changes are announced through
 * PropertyChanged.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces   
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Default camera interface.
    /// </summary>
    public interface ICamera
    {
        IMatrix ModelViewMatrix { get; set; }
        IMatrix ViewMatrix { get; set; }
        IMatrix InverseViewMatrix { get; }
        IMatrix ProjectionMatrix { get; }

        void LookAt(IVector3 eye, IVector3 target, IVector3 up);

        /// <summary>
        /// cameraPlatform is passed by ref, so an implementation may replace the caller's matrix
        /// reference.
        /// </summary>
        void LookAt(IVector3 eye, IVector3 target, IVector3 up, ref IMatrix cameraPlatform);

        void SetOrthoProjectionByRange(double viewRange, Size viewPort);

        void SetOrthoProjectionByScale(IVector3 scaleVector, Size viewPort);

        event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name);
    }
}
