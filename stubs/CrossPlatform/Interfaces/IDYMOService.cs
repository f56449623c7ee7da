// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Common.Interfaces): marks a program service.
namespace DYMO.CrossPlatform.Common.Interfaces
{
    /// <summary>Implemented by the program's services (the classes exported with DYMOServiceExport).</summary>
    public interface IDYMOService
    {
    }
}
