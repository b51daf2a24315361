namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// A species of the survey database.
    /// </summary>
    public interface ISpecies
    {
        string CommonName { get; }
        int SpeciesCode { get; }
        int Purpose { get; }
    }
}
