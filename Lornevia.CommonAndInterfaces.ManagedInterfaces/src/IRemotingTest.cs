/*
 * Exposes a single call that activates a test browser.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IRemotingTest
    {
        void ActivateTestBrowser();
    }
}
