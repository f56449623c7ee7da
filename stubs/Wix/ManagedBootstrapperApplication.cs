// Stand-in for the Burn engine (WixToolset.BootstrapperApplicationApi): how a bootstrapper application's
// Main hands the application to its engine. Here the engine is the in-process StandInEngine, set up from
// the program's command line (see StandInEngine.FromCommandLine).
using System;
using System.Linq;

namespace WixToolset.BootstrapperApplicationApi
{
    public static class ManagedBootstrapperApplication
    {
        public static void Run(BootstrapperApplication application)
        {
            var engine = StandInEngine.FromCommandLine(Environment.GetCommandLineArgs().Skip(1).ToList());
            var status = engine.Run(application);
            foreach (var variable in engine.VariablesSetByApplication)
            {
                Console.WriteLine($"Variable set: {variable.Key}={variable.Value}");
            }

            foreach (var package in engine.Packages)
            {
                Console.WriteLine($"Package {package.Id}: requested {package.Requested}, UI {package.UiLevel}, now {package.State}");
            }

            Console.WriteLine($"Engine result: {status}");
        }
    }
}
