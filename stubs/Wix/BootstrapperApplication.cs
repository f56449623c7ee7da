// Stand-in for the Burn engine's side (WixToolset.BootstrapperApplicationApi): the base class of a
// bootstrapper application. The engine calls the On… methods; an application overrides those it handles.
namespace WixToolset.BootstrapperApplicationApi
{
    public abstract class BootstrapperApplication
    {
        /// <summary>The engine that hosts this application, known from OnCreate on.</summary>
        protected IEngine Engine { get; private set; }

        /// <summary>Runs the application's UI; returns when the application is done.</summary>
        protected internal abstract void Run();

        protected internal virtual void OnCreate(CreateEventArgs args)
        {
            Engine = args.Engine;
        }

        protected internal virtual void OnDetectPackageComplete(DetectPackageCompleteEventArgs args)
        {
        }

        protected internal virtual void OnDetectComplete(DetectCompleteEventArgs args)
        {
        }

        protected internal virtual void OnPlanPackageBegin(PlanPackageBeginEventArgs args)
        {
        }

        protected internal virtual void OnPlanMsiPackage(PlanMsiPackageEventArgs args)
        {
        }

        protected internal virtual void OnPlanPackageComplete(PlanPackageCompleteEventArgs args)
        {
        }

        protected internal virtual void OnPlanComplete(PlanCompleteEventArgs args)
        {
        }

        protected internal virtual void OnCacheAcquireBegin(CacheAcquireBeginEventArgs args)
        {
        }

        protected internal virtual void OnExecutePackageBegin(ExecutePackageBeginEventArgs args)
        {
        }

        protected internal virtual void OnProgress(ProgressEventArgs args)
        {
        }

        protected internal virtual void OnApplyComplete(ApplyCompleteEventArgs args)
        {
        }
    }
}
