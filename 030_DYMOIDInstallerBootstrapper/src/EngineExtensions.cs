/*
 * Checks that an engine variable exists, and logs an error and returns false when it is missing so
 * callers can stop early.
 */
using WixToolset.BootstrapperApplicationApi;

namespace DYMO.ID.Installer.Bootstrapper;

internal static class EngineExtensions
{
    public static bool RequireVariable(this IEngine engine, string variableName)
    {
        if (engine.ContainsVariable(variableName))
        {
            return true;
        }

        engine.Log(LogLevel.Error, $"Missing required '{variableName}' variable.");
        return false;
    }
}
