/*
 * Pipe flow directions, which the editor lists with arrow images.
 */
namespace DYMO.Rhino.PipeMarking
{
    public enum EFlowDirection
    {
        Left,
        Right,
        Both
    }
}
