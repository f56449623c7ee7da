/*
 * Orders LabelTemplate objects for a sort by the property named in PropertyName, in the Direction
 * inherited from TemplateComparer. RecommendedTapeWidth values are compared as fractions once a
 * trailing inch mark is trimmed. Manufacturer, PartNumber and OptionalNumber break ties on the
 * other two of those three properties. OptionalNumber values that differ are compared as numbers,
 * and any other property is compared as plain text. Descending order comes from swapping the
 * operands rather than negating the result, so every branch returns the raw CompareTo value of one
 * operand against the other.
 */
using System;
using System.ComponentModel;
using DYMO.Rhino.Common.Templates;
using DYMO.Common;

namespace DYMO.Rhino.Common.HelperClasses
{
#pragma warning disable CS0618 // Type or member is obsolete
    public class PatchPanelTemplateComparer : TemplateComparer
    {
        /// <summary>
        /// Both arguments must be LabelTemplate instances whose Properties hold PropertyName and
        /// every tie-break key this method reads. Each branch returns negative, zero or positive in
        /// the usual IComparer sense.
        /// </summary>
        public override int Compare(object x, object y)
        {
            LabelTemplate xTemplate = x as LabelTemplate;
            LabelTemplate yTemplate = y as LabelTemplate;
            string xValue = xTemplate.Properties[PropertyName];
            string yValue = yTemplate.Properties[PropertyName];

            if (PropertyName == "RecommendedTapeWidth")
            {
                // TrimEnd strips any trailing double quotes, so a value such as 1/2 followed by an
                // inch mark reaches the Fraction constructor as 1/2.
                Fraction xFracion = new Fraction(xValue.TrimEnd('\"'));
                Fraction yFracion = new Fraction(yValue.TrimEnd('\"'));
                if (Direction == ListSortDirection.Ascending)
                {
                    return xFracion.CompareTo(yFracion);
                }
                return yFracion.CompareTo(xFracion);
            }
            else if (PropertyName == "Manufacturer")
            {
                // Equal manufacturers fall back to PartNumber, and equal part numbers fall back to
                // OptionalNumber. These tie-breaks compare as text, so OptionalNumber 10 sorts
                // before 9 when ascending, because the first characters 1 and 9 decide.
                if (xValue == yValue)
                {
                    string PartxValue = xTemplate.Properties["PartNumber"];
                    string PartyValue = yTemplate.Properties["PartNumber"];
                    if (PartxValue == PartyValue)
                    {
                        string IDxValue = xTemplate.Properties["OptionalNumber"];
                        string IDyValue = yTemplate.Properties["OptionalNumber"];
                        if (Direction != ListSortDirection.Ascending)
                        {
                            return IDyValue.CompareTo(IDxValue);
                        }
                        return IDxValue.CompareTo(IDyValue);
                    }
                    else
                    {
                        if (Direction != ListSortDirection.Ascending)
                        {
                            return PartyValue.CompareTo(PartxValue);
                        }
                        return PartxValue.CompareTo(PartyValue);
                    }
                }
                else
                {
                    if (Direction != ListSortDirection.Ascending)
                    {
                        return yValue.CompareTo(xValue);
                    }
                    return xValue.CompareTo(yValue);
                }

            }
            else if (PropertyName == "PartNumber")
            {
                // Mirrors the Manufacturer branch with the first two keys swapped: PartNumber,
                // then Manufacturer, then OptionalNumber as text.
                if (xValue == yValue)
                {
                    string ManxValue = xTemplate.Properties["Manufacturer"];
                    string ManyValue = yTemplate.Properties["Manufacturer"];
                    if (ManxValue == ManyValue)
                    {
                        string IDxValue = xTemplate.Properties["OptionalNumber"];
                        string IDyValue = yTemplate.Properties["OptionalNumber"];
                        if (Direction != ListSortDirection.Ascending)
                        {
                            return IDyValue.CompareTo(IDxValue);
                        }
                        return IDxValue.CompareTo(IDyValue);
                    }
                    else
                    {
                        if (Direction != ListSortDirection.Ascending)
                        {
                            return ManyValue.CompareTo(ManxValue);
                        }
                        return ManxValue.CompareTo(ManyValue);
                    }
                }
                else
                {
                    if (Direction != ListSortDirection.Ascending)
                    {
                        return yValue.CompareTo(xValue);
                    }
                    return xValue.CompareTo(yValue);
                }
            }
            else if (PropertyName == "OptionalNumber")
            {
                // Equal optional numbers fall back to Manufacturer, then PartNumber, both compared
                // as text.
                if (xValue == yValue)
                {
                    string ManxValue = xTemplate.Properties["Manufacturer"];
                    string ManyValue = yTemplate.Properties["Manufacturer"];
                    if (ManxValue == ManyValue)
                    {
                        string PartxValue = xTemplate.Properties["PartNumber"];
                        string PartyValue = yTemplate.Properties["PartNumber"];
                        if (Direction != ListSortDirection.Ascending)
                        {
                            return PartyValue.CompareTo(PartxValue);
                        }
                        return PartxValue.CompareTo(PartyValue);
                    }
                    else
                    {
                        if (Direction != ListSortDirection.Ascending)
                        {
                            return ManyValue.CompareTo(ManxValue);
                        }
                        return ManxValue.CompareTo(ManyValue);
                    }
                }
                else
                {
                    // Differing values are parsed with double.Parse under the current culture, so
                    // both must be numeric or a FormatException escapes the sort; when ascending,
                    // 9 then comes before 10.
                    double t = double.Parse(xValue);
                    double s = double.Parse(yValue);
                    if (Direction != ListSortDirection.Ascending)
                    {
                        return s.CompareTo(t);
                    }
                    return t.CompareTo(s);
                }
            }
            else
            {
                // Any other property name compares its two values as culture-sensitive strings
                // with no tie-break, so equal values return zero.
                if (Direction != ListSortDirection.Ascending)
                {
                    return yValue.CompareTo(xValue);
                }
                return xValue.CompareTo(yValue);
            }
        }
    }
#pragma warning restore CS0618 // Type or member is obsolete
}
