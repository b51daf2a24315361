/*
 * Serializable deviation curve made of a comment text and a list of DevPoint entries. Each
 * constructor either starts a new empty list or copies the given one, so a new instance never
 * shares its list with the caller's list.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [Serializable]
    public class DeviationCurve
    {
        public string Comment;
        public List<DevPoint> DeviationPoints;

        public DeviationCurve()
        {
            Comment = "";
            DeviationPoints = new List<DevPoint>();
        }

        public DeviationCurve(string comment)
        {
            Comment = comment;
            DeviationPoints = new List<DevPoint>();
        }

        /// <summary>
        /// A null deviationPoints makes the List copy constructor throw ArgumentNullException.
        /// </summary>
        public DeviationCurve(string comment, List<DevPoint> deviationPoints)
        {
            Comment = comment;

            // Must deep copy the deviation list
            DeviationPoints = new List<DevPoint>(deviationPoints);
        }

        /// <summary>
        /// Copying from a null curve throws NullReferenceException when Comment is read.
        /// </summary>
        public DeviationCurve(DeviationCurve deviationCurve)
        {
            Comment = deviationCurve.Comment;

            // Must deep copy the deviation list
            DeviationPoints = new List<DevPoint>(deviationCurve.DeviationPoints);
        }
    }
}
