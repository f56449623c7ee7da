// Stand-in for the WPFCommon library: a flag that can be set several times over; it stays true until
// it has been cleared as often as it was set, and tells when it first turns true and finally false.
using System;

namespace DYMO.WPFCommon.DataSourceClasses
{
    public class NestedBool
    {
        private int _depth;

        public event EventHandler InitialTrueSet;
        public event EventHandler FinalFalseSet;

        public bool Value
        {
            get { return _depth > 0; }
            set
            {
                if (value)
                {
                    _depth++;
                    if (_depth == 1)
                    {
                        InitialTrueSet?.Invoke(this, EventArgs.Empty);
                    }
                }
                else if (_depth > 0)
                {
                    _depth--;
                    if (_depth == 0)
                    {
                        FinalFalseSet?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
