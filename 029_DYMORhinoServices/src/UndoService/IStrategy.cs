/*
 * Undo strategy contract: it is given an UnDoService, takes pushed mementos, and is told when
 * suspension starts and completes.
 */
namespace DYMO.Rhino.Services.UndoService
{
    public interface IStrategy
    {
        UnDoService Service { set; }

        void Push(UndoMemento memento);
        void SuspendStarted();
        void SuspendCompleted(bool skipLabelChanged);
    }
}
