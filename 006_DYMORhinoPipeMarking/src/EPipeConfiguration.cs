/*
 * Pipe-marking layout types. Each value carries a localized description key that is looked up in
 * the PipMarkingLoc resources to give its display text.
 */
using DYMO.Rhino.PipeMarking.Resources.LocalizationResources;
using DYMO.Common;

namespace DYMO.Rhino.PipeMarking
{
    public enum EPipeConfiguration
    {
        [LocalizedDescription(typeof(PipMarkingLoc), "ASME_01")]
        ASME01,
        [LocalizedDescription(typeof(PipMarkingLoc), "ASME_02")]
        ASME02,
        [LocalizedDescription(typeof(PipMarkingLoc), "ASME_03")]
        ASME03,
        [LocalizedDescription(typeof(PipMarkingLoc), "ASME_04")]
        ASME04,
        [LocalizedDescription(typeof(PipMarkingLoc), "Other_01")]
        Other01,
        [LocalizedDescription(typeof(PipMarkingLoc), "Other_02")]
        Other02
    }
}
