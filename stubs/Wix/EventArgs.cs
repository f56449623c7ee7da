// Stand-in for the Burn engine's side (WixToolset.BootstrapperApplicationApi): the event arguments the
// engine hands to the bootstrapper application.
using System;

namespace WixToolset.BootstrapperApplicationApi
{
    public class CreateEventArgs : EventArgs
    {
        public CreateEventArgs(IEngine engine, IBootstrapperCommand command)
        {
            Engine = engine;
            Command = command;
        }

        public IEngine Engine { get; }
        public IBootstrapperCommand Command { get; }
    }

    /// <summary>Arguments of an event that ends a phase with an HRESULT (negative on failure).</summary>
    public abstract class StatusEventArgs : EventArgs
    {
        protected StatusEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; }
    }

    public class DetectPackageCompleteEventArgs : EventArgs
    {
        public DetectPackageCompleteEventArgs(string packageId, PackageState state)
        {
            PackageId = packageId;
            State = state;
        }

        public string PackageId { get; }
        public PackageState State { get; }
    }

    public class DetectCompleteEventArgs : StatusEventArgs
    {
        public DetectCompleteEventArgs(int status) : base(status)
        {
        }
    }

    /// <summary>
    /// WiX's PlanPackageBeginEventArgs also carries the current and recommended states and a Cancel
    /// flag; this stub carries only the package id and the requested state.
    /// </summary>
    public class PlanPackageBeginEventArgs : EventArgs
    {
        public PlanPackageBeginEventArgs(string packageId, RequestState state)
        {
            PackageId = packageId;
            State = state;
        }

        public string PackageId { get; }

        /// <summary>The requested state; the application may change it.</summary>
        public RequestState State { get; set; }
    }

    public class PlanMsiPackageEventArgs : EventArgs
    {
        public PlanMsiPackageEventArgs(INSTALLUILEVEL uiLevel)
        {
            UiLevel = uiLevel;
        }

        /// <summary>The MSI's own UI level; the application may change it.</summary>
        public INSTALLUILEVEL UiLevel { get; set; }
    }

    public class PlanPackageCompleteEventArgs : EventArgs
    {
        public PlanPackageCompleteEventArgs(string packageId, RequestState requested)
        {
            PackageId = packageId;
            Requested = requested;
        }

        public string PackageId { get; }
        public RequestState Requested { get; }
    }

    public class PlanCompleteEventArgs : StatusEventArgs
    {
        public PlanCompleteEventArgs(int status) : base(status)
        {
        }
    }

    public class CacheAcquireBeginEventArgs : EventArgs
    {
    }

    public class ExecutePackageBeginEventArgs : EventArgs
    {
        public ExecutePackageBeginEventArgs(string packageId, bool shouldExecute)
        {
            PackageId = packageId;
            ShouldExecute = shouldExecute;
        }

        public string PackageId { get; }
        public bool ShouldExecute { get; }
    }

    /// <summary>
    /// Unlike WiX's ProgressEventArgs, this stub has only OverallPercentage and no Cancel, so an
    /// application cannot stop apply from its progress handler.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int overallPercentage)
        {
            OverallPercentage = overallPercentage;
        }

        /// <summary>Share of the whole apply done, 0 to 100.</summary>
        public int OverallPercentage { get; }
    }

    public class ApplyCompleteEventArgs : StatusEventArgs
    {
        public ApplyCompleteEventArgs(int status) : base(status)
        {
        }
    }
}
