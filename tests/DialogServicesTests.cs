/*
 * Checks, within the operator start that OperatorWindowTests.WithOperatorStart provides, that the
 * language manager and the help manager located from the same services share the selected
 * language: the help manager's LocalID reads "en" at start and "fr" once French is selected.
 */
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.HelpMgr.HelpMgr;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The services the dialogs locate through the operator's integrator, from the operator's own start.
    /// </summary>
    public class DialogServicesTests
    {
        [Fact]
        public void TheOperatorServesTheLanguageManagerAndItsUsersFollowTheSelectedLanguage()
        {
            OperatorWindowTests.WithOperatorStart((launcher, services) =>
            {
                var languages = ServiceLocator.LocateService<ILanguageManager>(services);
                var help = (HelpManager)services.GetService(typeof(IHelpMgr));
                Assert.Equal("en", help.LocalID);
                // Only the language manager is told of the change, so a LocalID of "fr" shows that
                // the help manager follows it.
                languages.SelectLanguage("fr");
                Assert.Equal("fr", help.LocalID);
            });
        }
    }
}
