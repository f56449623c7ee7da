// Stand-in for the WPFCommon library: cut, copy and paste of label objects (with their data mappings)
// and of text content, through the system clipboard. Within the program the copied objects travel as
// they are; pasted copies get fresh names and are moved a little further for each paste.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.HelperClasses.ClipboardHelpers
{
    /// <summary>One copied label object, its mapping and where it stood.</summary>
    public class LabelObjectData
    {
        public LabelObjectData(LabelObject labelObject, DataMapping mapping, Rect bounds)
        {
            LabelObject = labelObject;
            Mapping = mapping;
            Bounds = bounds;
        }

        public LabelObject LabelObject { get; }
        public DataMapping Mapping { get; }
        public Rect Bounds { get; }
    }

    public class LabelObjectDataList : List<LabelObjectData>
    {
        public const string Format = "DYMO.WPFCommon.LabelObjectDataList";
    }

    /// <summary>A copied piece of text content: plain text, or a mapping item (field or styled text).</summary>
    public class LabelContentData
    {
        public LabelContentData(object content)
        {
            Mapping = content as DataMappingItem;
            Text = Mapping == null ? Convert.ToString(content) : null;
        }

        public DataMappingItem Mapping { get; }
        public string Text { get; }
    }

    public class LabelContentDataList : List<LabelContentData>
    {
        public const string Format = "DYMO.WPFCommon.LabelContentDataList";
    }

    public abstract class ClipboardHelper
    {
        /// <summary>Offset (DIPs) of each further paste of the same copy.</summary>
        protected const double PasteOffset = 10.0;

        /// <summary>Object kinds the current label type's toolbox offers; pasted objects of other kinds are left out.</summary>
        public static ToolBoxItems ToolBoxItemList { get; set; } = ToolBoxItems.All;

        /// <summary>How many times the current copy has been pasted, plus one.</summary>
        public int PasteCount { get; set; } = 1;

        public void CopyContentToClipboard(SelectedTextInfoCollection content)
        {
            var list = new LabelContentDataList();
            list.AddRange(content.Select(c => new LabelContentData(c.ObjContent is ICloneable cl ? cl.Clone() : c.ObjContent)));
            Clipboard.SetDataObject(new DataObject(LabelContentDataList.Format, list), false);
            PasteCount = 1;
        }

        public void CutUIContentFromClipBoard(SelectedTextInfoCollection content)
        {
            CopyContentToClipboard(content);
            foreach (var info in content.ToList())
            {
                if (info.ObjContent is DataMappingItem item)
                {
                    info.Mapping?.Items.Remove(item);
                }
            }
            content.Clear();
        }

        public void CopyUIObjectToClipboard(SelectedObjectInfoCollection selection, Rect printableArea)
        {
            var list = new LabelObjectDataList();
            foreach (var info in selection)
            {
                list.Add(new LabelObjectData((LabelObject)info.LabelObject.Clone(),
                    info.Mapping == null ? null : (DataMapping)info.Mapping.Clone(),
                    BoundsOf(info.LabelObject)));
            }
            Clipboard.SetDataObject(new DataObject(LabelObjectDataList.Format, list), false);
            PasteCount = 1;
        }

        public void CutUIObjectsFromClipBoard(SelectedObjectInfoCollection selection, Label label, DataMappingListCollection mappings, Rect printableArea)
        {
            foreach (var info in selection)
            {
                CurrentBounds[info.LabelObject] = BoundsIn(label, info.LabelObject);
            }
            CopyUIObjectToClipboard(selection, printableArea);
            CurrentBounds.Clear();
            foreach (var info in selection.ToList())
            {
                RemoveFromLabel(label, info.LabelObject);
                var mapping = mappings?.Mapping(info.LabelObject.Name);
                if (mapping != null)
                {
                    mappings.Remove(mapping);
                }
            }
        }

        /// <summary>
        /// Pastes what the clipboard holds: objects go onto the label (renamed, moved by the paste count,
        /// recoloured to the cassette when its colours changed) with their mappings and become the selection;
        /// text content goes into the mapping of the one selected object.
        /// </summary>
        public void PasteDataObjectFromClipboard(Label label, Rect printableArea, LabelColors colors, DataMappingListCollection mappings,
            SelectedObjectInfoCollection selection, bool fitChanged)
        {
            var data = Clipboard.GetDataObject();
            if (data == null || label == null)
            {
                return;
            }

            if (data.GetDataPresent(LabelObjectDataList.Format) && data.GetData(LabelObjectDataList.Format) is LabelObjectDataList objects)
            {
                selection?.Clear();
                foreach (var copied in objects.Where(o => Allowed(o.LabelObject)))
                {
                    var labelObject = (LabelObject)copied.LabelObject.Clone();
                    string oldName = labelObject.Name;
                    labelObject.Name = UniqueName(label, oldName);
                    if (fitChanged && colors != null)
                    {
                        labelObject.ForegroundColor = colors.ForegroundColor;
                    }
                    var bounds = copied.Bounds.IsEmpty ? printableArea : copied.Bounds;
                    if (!bounds.IsEmpty)
                    {
                        var moved = bounds;
                        moved.Offset(PasteOffset * PasteCount, PasteOffset * PasteCount);
                        if (printableArea.IsEmpty || printableArea.Contains(moved))
                        {
                            bounds = moved;
                        }
                    }
                    AddToLabel(label, labelObject, bounds);

                    DataMapping mapping = null;
                    if (copied.Mapping != null && mappings != null)
                    {
                        mapping = (DataMapping)copied.Mapping.Clone();
                        mapping.TargetFieldName = labelObject.Name;
                        if (fitChanged && colors != null)
                        {
                            foreach (var item in mapping.Items)
                            {
                                MappingItemColors.Update(item, colors.ForegroundColor, colors.BackgroundColor);
                            }
                        }
                        mappings.Add(mapping);
                    }
                    selection?.Add(new SelectedObjectInfo(labelObject, mapping));
                }
                PasteCount++;
            }
            else if (data.GetDataPresent(LabelContentDataList.Format) && data.GetData(LabelContentDataList.Format) is LabelContentDataList content
                     && selection != null && selection.Count == 1 && mappings != null)
            {
                var target = selection[0].LabelObject;
                var mapping = mappings.Mapping(target.Name);
                if (mapping == null)
                {
                    mapping = new DataMapping(target.Name);
                    mappings.Add(mapping);
                }
                foreach (var piece in content)
                {
                    if (piece.Mapping != null)
                    {
                        mapping.Items.Add((DataMappingItem)piece.Mapping.Clone());
                    }
                    else
                    {
                        var style = (target as TextObject)?.DefaultTextStyle ?? new TextStyle();
                        mapping.Items.Add(new DataMappingTextItem(new TextData(new StyledText(piece.Text, style))));
                    }
                }
            }
        }

        /// <summary>Bounds of objects being cut, taken before they leave the label.</summary>
        private Dictionary<LabelObject, Rect> CurrentBounds { get; } = new Dictionary<LabelObject, Rect>();

        private Rect BoundsOf(LabelObject labelObject)
        {
            // A copy (no label at hand) keeps no place: it is pasted at the printable area.
            return CurrentBounds.TryGetValue(labelObject, out var bounds) ? bounds : Rect.Empty;
        }

        protected abstract Rect BoundsIn(Label label, LabelObject labelObject);

        protected abstract void AddToLabel(Label label, LabelObject labelObject, Rect bounds);

        protected abstract void RemoveFromLabel(Label label, LabelObject labelObject);

        private static bool Allowed(LabelObject labelObject)
        {
            if (labelObject is TextObject)
            {
                return ToolBoxItemList.HasFlag(ToolBoxItems.Text);
            }
            if (labelObject is BarcodeObject)
            {
                return ToolBoxItemList.HasFlag(ToolBoxItems.Barcode);
            }
            if (labelObject is ImageObject)
            {
                return ToolBoxItemList.HasFlag(ToolBoxItems.Image);
            }
            return true;
        }

        /// <summary>The name with its number part raised until no object of the label has it ("TEXT_2" -> "TEXT_3").</summary>
        private static string UniqueName(Label label, string name)
        {
            var taken = new HashSet<string>(label.LabelObjects.Select(o => o.Name));
            if (!taken.Contains(name))
            {
                return name;
            }
            int separator = name.LastIndexOf('_');
            string stem = separator >= 0 ? name.Substring(0, separator) : name;
            for (int n = 1; ; n++)
            {
                string candidate = stem + "_" + n;
                if (!taken.Contains(candidate))
                {
                    return candidate;
                }
            }
        }
    }

    /// <summary>Clipboard for die-cut labels: objects are placed by their bounds.</summary>
    public class DieCutClipboardHelper : ClipboardHelper
    {
        protected override Rect BoundsIn(Label label, LabelObject labelObject)
        {
            return (label as DieCutLabel)?.GetObjectInfo(labelObject)?.Bounds ?? Rect.Empty;
        }

        protected override void AddToLabel(Label label, LabelObject labelObject, Rect bounds)
        {
            if (label is DieCutLabel dieCut)
            {
                dieCut.ObjectInfos.Add(new DieCutLabel.ObjectInfo(labelObject, bounds));
            }
        }

        protected override void RemoveFromLabel(Label label, LabelObject labelObject)
        {
            (label as DieCutLabel)?.Remove(labelObject);
        }
    }

    /// <summary>Clipboard for continuous labels: objects go into the label's row of cells.</summary>
    public class ContinuousClipboardHelper : ClipboardHelper
    {
        protected override Rect BoundsIn(Label label, LabelObject labelObject)
        {
            return Rect.Empty;
        }

        protected override void AddToLabel(Label label, LabelObject labelObject, Rect bounds)
        {
            if (label is ContinuousLabel continuous)
            {
                continuous.RootCell.Subcells.Add(new CellLayoutManager.Cell(CellLayoutManager.Orientation.Horizontal,
                    CellLayoutManager.LengthMode.AutoSize, 0, labelObject));
            }
        }

        protected override void RemoveFromLabel(Label label, LabelObject labelObject)
        {
            if (label is ContinuousLabel continuous)
            {
                var cell = continuous.RootCell.Subcells.FirstOrDefault(c => ReferenceEquals(c.LabelObject, labelObject));
                if (cell != null)
                {
                    continuous.RootCell.Subcells.Remove(cell);
                }
            }
        }
    }
}
