namespace Lornevia.CommonAndInterfaces.Interop.OwnShip
{
    /// <summary>
    /// The core's own-ship interface: current heading, position and speed, and subscriptions.
    /// </summary>
    public interface IOwnShipSubscription
    {
        void CloseSubscription(string bstrParameter, int lSubcriptionID);
        void GetHeading(out double dblHeading);
        void GetPosition(out double dblLat, out double dbLong);
        void GetSpeed(out double dblSpeedAlong, out double dblSpeedAthwart);
        void GetTime(out double pdblTime);
        void SetPosition(double dblLat, double dbLong);
        void Subscribe(string bstrParameter, object ISubscriber, out int lSubcriptionID);
    }
}
