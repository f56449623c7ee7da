/*
 * Runs the bootstrapper application until it returns, then ends the process with exit code 0.
 */
using System;
using WixToolset.BootstrapperApplicationApi;

namespace DYMO.ID.Installer.Bootstrapper;

static class Program
{
    static void Main()
    {
        ManagedBootstrapperApplication.Run(new LanguageSelectorBootstrapperApplication());
        Environment.Exit(exitCode: 0);
    }
}
