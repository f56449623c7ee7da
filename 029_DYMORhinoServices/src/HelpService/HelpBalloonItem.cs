/*
 * Identifies a help balloon by parent and element names; equality compares both strings ordinally.
 */
using System;

namespace DYMO.Rhino.Services.HelpService
{
    [Serializable]
    public class HelpBalloonItem : IEquatable<HelpBalloonItem>
    {
        public string Parent { get; set; }
        public string Element { get; set; }

        public bool Equals(HelpBalloonItem other)
        {
            return Parent == other.Parent && Element == other.Element;
        }
    }
}
