/*
 * Maps positions between the geographic, world, camera, transducer, vessel and pixel frames for
 * one view. It holds the vessel, camera, viewport size, scale and range vectors and a center
 * offset. CameraTargetDelegate and CalculateViewScaleVectorDelegate let the owner plug in how the
 * target and the scale are worked out. UpdateCamera reports whether the camera changed.
 * RaiseTransformationChangedEvent fires TransformationChanged so that views can redraw.
 */
using System;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    public interface IViewTransformation
    {
        ViewType TransformationType { get; }
        bool IsCameraDirty { get; set; }

        /// <summary>
        /// NewVessel can only be written, while Vessel can be read and written, so the two are
        /// separate ways of setting the vessel.
        /// </summary>
        IVessel NewVessel { set; }
        IVessel Vessel { get; set; }

        ICamera Camera { get; set; }
        Size ViewPort { get; set; }
        IVector3 ViewScaleVector { get; set; }
        IVector3 ViewRangeVector { get; set; }

        /// <summary>
        /// Gets the camera target (world coordinates), after bounding, if any.
        /// </summary>
        IVector3 CameraTarget { get; }

        IVector3 CenterOffset { get; set; }

        CameraTargetDelegate CameraTargetDelegate { set; }
        CalculateViewScaleVectorDelegate CalculateViewScaleVectorDelegate { set; }

        // Towards World
        IVector3 Geo2World(double latitude, double longitude, double depth);

        /// <summary>
        /// This form reports its result through the bool and out values; the next overload returns
        /// a nullable GeoPos instead.
        /// </summary>
        bool World2Geo(IVector3 worldPos, out double latitude, out double longitude, out double depth);
        GeoPos? World2Geo(IVector3 worldPos);

        IVector3 Geo3D2World(GeoPos3D geoPos3D);

        GeoPos3D World2Geo3D(IVector3 worldPos);

        void RaiseTransformationChangedEvent();

        bool UpdateCamera();    // Returns true if camera was updated

        event EventHandler TransformationChanged;

        // Towards View        
        IVector3 View2World(Point point);
        IVector3 View2Transducer(Point point);
        IVector3 View2HorizontalTransducer(Point point);
        IVector3 View2HorizontalVessel(Point point);

        Point HorizontalVessel2View(IVector3 pos);
        Point HorizontalTransducer2View(IVector3 pos);
        Point HorizontalTransducer2View(double range, double tilt, double train);
        Point HorizontalTransducer2View(IVector3 rangeVector, double tilt, double train);

        Point Meters2Pixels(Point meterPoint);
        Point Pixels2Meters(Point pixelPoint);

        IVector3 World2Camera(IVector3 worldPos);
        IVector3 Camera2World(IVector3 cameraPos);
        IVector3 HorizontalTransducer2World(IVector3 pos);
        IVector3 World2HorizontalTransducer(IVector3 pos);

        IVector3 OffsetWorldPosInView(IVector3 originalWorldPos, Point newViewPoint);

        /// <summary>
        /// Geo2View and World2ViewFiltered return a nullable Point, unlike World2View, so callers
        /// must handle a missing result.
        /// </summary>
        Point? Geo2View(double latitude, double longitude, double depth);

        Point World2View(IVector3 pos);
        /// <summary>
        /// filterFactors is optional and defaults to null.
        /// </summary>
        Point? World2ViewFiltered(IVector3 pos, IVector3 filterFactors = null);
        Point Transducer2View(double range, double tilt, double train);
        Point Transducer2View(IVector3 rangeVector, double tilt, double train);

        Point Transducer2View(IVector3 pos);

        /// <summary>
        /// Range and bearing queries come in pairs, one from the antenna and one from ownship, each
        /// taking a view point. Bearings come in relative and true forms.
        /// </summary>
        double RangeFromAntenna(Point point);
        double RangeFromOwnship(Point viewPoint);

        IVector3 RotateVector(IVector3 v, double tilt, double train);

        /// <summary>
        /// These two methods map between range space and scale space, one in each direction.
        /// </summary>
        IVector3 MapRangeSpaceToScaleSpace(IVector3 ranges);
        IVector3 MapScaleSpaceToRangeSpace(IVector3 scales);


        double RelativeBearingFromAntenna(Point point);
        double TrueBearingFromAntenna(Point point);
        double RelativeBearingFromOwnship(Point viewPoint);
        double TrueBearingFromOwnship(Point viewPoint);
    }
}
