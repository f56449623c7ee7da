/*
 * Exposes an editor state and current consumable; the out variance lets a source of a derived
 * state be used as a base-state source.
 */
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;

namespace DYMO.Rhino.Common.Labels.LabelFactories
{
    public interface ILabelFactorySource<out T> where T: EditorState
    {
        T EditorState { get; }
        IConsumable CurrentDZSKU { get; }
    }
}
