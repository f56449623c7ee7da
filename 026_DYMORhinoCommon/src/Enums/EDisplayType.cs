/*
 * Whether an item is shown as text or as a thumbnail.
 */
using System;

namespace DYMO.Rhino.Common.Enums
{
    public enum EDisplayType
    {
        String,
        Thumbnail
    }
}
