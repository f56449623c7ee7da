/*
 * Print flags compared by value: two instances are equal when both Mirror and Collate match.
 */
using System;

namespace DYMO.Rhino.Common.Printing
{
  [Serializable()]
  public class PrintOptions
  {
    public bool Mirror { get; set; }
    public bool Collate { get; set; }

    public override bool Equals(object obj)
    {
        if (obj is not PrintOptions printParams)
            return false;

        var areEqual = false;

        if (Mirror == printParams.Mirror && Collate == printParams.Collate)
            areEqual = true;

        return areEqual;
    }

    public override int GetHashCode()
    {
        // Mirror sets bit 0 and Collate bit 1, so Mirror alone gives 1 and both give 3.
        return (Mirror ? 1 : 0) | (Collate ? 2 : 0);
    }
  }
}
