using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.SurveyManagement;
using SurveySpecies = Lornevia.CommonAndInterfaces.Interop.SurveyManagement.ISpecies;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The survey database: its species, and the observers told of changes.
    /// </summary>
    public interface ISurveyDatabase
    {
        IList<SurveySpecies> Species { get; }
        void AddDatabaseChangeObserver(ISurveyDatabaseChangeObserver observer, int flags);
        void RemoveDatabaseChangeObserver(ISurveyDatabaseChangeObserver observer);
    }
}
