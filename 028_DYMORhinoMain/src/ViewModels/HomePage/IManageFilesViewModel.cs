/*
 * Contract for a titled view model with a visibility toggle, setup and teardown.
 */
namespace DYMO.Rhino.Main.ViewModels.HomePage
{
    public interface IManageFilesViewModel
    {
        string Title { get; }
        void ChangeVisibility();
        void Initialize();
        void UnInitialize();
    }
}
