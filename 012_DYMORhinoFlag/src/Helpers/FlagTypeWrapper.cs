/*
 * Wraps a cable size so that a list shows its localized description instead of the enum name.
 */
using DYMO.Common;

namespace DYMO.Rhino.Flag.Helpers
{
    public class FlagTypeWrapper
    {
        public ECableSize CableType { get; private set; }

        public FlagTypeWrapper(ECableSize type)
        {
            CableType = type;
        }

        public override string ToString()
        {
            return Tools.GetLocalizedDescription(CableType);
        }
    }
}
