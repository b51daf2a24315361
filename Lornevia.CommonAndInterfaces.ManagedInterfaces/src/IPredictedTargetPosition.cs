/*
 * Holds a predicted target latitude and longitude and whether prediction is running. It has a
 * change event and an On method paired with that event.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPredictedTargetPosition
    {
        double Latitude { get; set; }
        double Longitude { get; set; }

        bool PredictionRunning { get; set; }

        event EventHandler PredictedTargetPositionChanged;

        void OnPredictedTargetPositionChanged();
    }
}
