// Stand-in for the WPFCommon library: makes label objects for the toolbox and puts them on a label.
using System;
using System.Linq;
using System.Windows;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class LabelObjectHelpers
    {
        /// <summary>A new object of the toolbox kind, named and holding the text given.</summary>
        public static LabelObject CreateLabelObject(ToolboxItemType type, string name, string text)
        {
            switch (type)
            {
                case ToolboxItemType.Text:
                case ToolboxItemType.TextualObject:
                    return new TextObject(name ?? string.Empty, new StyledText(text ?? string.Empty, new TextStyle()));
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// Puts the object on a die-cut label at position (label coordinates, DIPs) and sized to the rest of
        /// the printable area, and gives it an (empty) data mapping when it has none. Barcodes take the
        /// barcode type named by barcodeType when it is one.
        /// </summary>
        public static void AddObjectsToLabel(LabelObject labelObject, Label label, DataMappingListCollection mappings, Rect printableArea,
            Point position, bool keepExistingBounds, bool isDieCut, string barcodeType)
        {
            if (labelObject == null || !(label is DieCutLabel dieCutLabel))
            {
                return;
            }

            if (labelObject is BarcodeObject barcode && !string.IsNullOrEmpty(barcodeType)
                && Enum.TryParse(barcodeType, true, out BarcodeType parsed))
            {
                barcode.BarcodeType = parsed;
            }

            var existing = dieCutLabel.GetObjectInfo(labelObject);
            if (existing == null)
            {
                dieCutLabel.ObjectInfos.Add(new DieCutLabel.ObjectInfo(labelObject, FitInto(printableArea, position)));
            }
            else if (!keepExistingBounds)
            {
                existing.Bounds = FitInto(printableArea, position);
            }

            if (mappings != null && (labelObject is TextObject || labelObject is BarcodeObject) && mappings.Mapping(labelObject.Name) == null)
            {
                mappings.Add(new DataMapping(labelObject.Name));
            }
        }

        /// <summary>The part of the printable area from position on (the whole area when position lies outside it).</summary>
        internal static Rect FitInto(Rect printableArea, Point position)
        {
            if (printableArea.IsEmpty)
            {
                return new Rect(position, new Size(0, 0));
            }
            var origin = new Point(printableArea.X + position.X, printableArea.Y + position.Y);
            if (!printableArea.Contains(origin))
            {
                return printableArea;
            }
            return new Rect(origin, new Point(printableArea.Right, printableArea.Bottom));
        }
    }
}
