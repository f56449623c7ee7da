// Stand-in for the WPFCommon library: the z-order moves of a label object and the strategy contract
// that carries them out on a die-cut label.
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.Controls;

namespace DYMO.WPFCommon.HelperClasses.ArrangeStrategies
{
    public enum ELabelObjectArrangeType
    {
        BRINGTOFRONT,
        BRINGFORWARD,
        SENDTOBACK,
        SENDBACKWARD
    }

    public interface IArrangeStrategy
    {
        void Arrange(DieCutLabel label, LabelObject toArrange, ELabelObjectArrangeType type);

        bool CanArrange(ELabelObjectArrangeType type, EditObjectFrameList frameList);
    }
}
