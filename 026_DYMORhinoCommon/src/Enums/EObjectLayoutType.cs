/*
 * Object layout flags; FreeForm and Linear may combine as value 3.
 */
using System;

namespace DYMO.Rhino.Common.Enums
{
    [Flags]
    public enum EObjectLayoutType
    {
        FreeForm = 1, Linear = 2
    }
}
