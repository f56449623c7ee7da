/*
 * Two strategy kinds for consumables: preview or standard.
 */
namespace DYMO.Rhino.Common.Enums
{
    public enum EConsumableStrategyType
    {
        Preview,
        Standard
    }
}
