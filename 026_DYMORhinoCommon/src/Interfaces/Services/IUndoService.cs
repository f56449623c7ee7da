/*
 * Declares an undo and redo service with availability flags, an enable switch and a base-setting
 * call.
 */
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.Rhino.Common.Interfaces.Services
{
    public interface IUndoService : IDYMOService
    {
        void ReDo();
        void UnDo();
        bool UnDoAvailable { get; }
        bool ReDoAvailable { get; }
        bool IsEnabled { get; set; }
        void SetBase();
    }
}
