/*
 * Delegate for handlers that receive a run-method error message.
 */
namespace SonarTopsideProxies.OnOffManagement
{
    internal delegate void OnRunMethodErrorHandler(string errorMessage);
}
