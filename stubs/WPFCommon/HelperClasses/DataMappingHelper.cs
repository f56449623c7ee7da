// Stand-in for the WPFCommon library: puts one data row onto a label through its data mappings —
// each mapped object gets its mapping's fixed text and field values (in the field's style) in order;
// an object whose mapping holds nothing shows nothing; one no longer mapped shows its own text again.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class DataMappingHelper
    {
        /// <summary>The text an object had of its own (a template's or a job's) before a mapping was first put on it.</summary>
        private static readonly ConditionalWeakTable<LabelObject, Action> _ownText = new ConditionalWeakTable<LabelObject, Action>();

        /// <param name="showMissingLinkedFilepopup">Tell the user when an image object's linked file is not there.</param>
        public static void MapData(Label label, DataRow row, DataMappingListCollection mappings, bool showMissingLinkedFilepopup)
        {
            if (label == null || mappings == null)
            {
                return;
            }

            foreach (var unmapped in label.LabelObjects.Where(o => mappings.Mapping(o.Name) == null).ToList())
            {
                if (_ownText.TryGetValue(unmapped, out var restore))
                {
                    restore();
                    _ownText.Remove(unmapped);
                }
            }

            foreach (DataMapping mapping in mappings)
            {
                var target = label.LabelObjects.FirstOrDefault(o => o.Name == mapping.TargetFieldName);
                if (target == null)
                {
                    continue;
                }

                var runs = new List<StyledTextElement>();
                foreach (var item in mapping.Items)
                {
                    if (item is DataMappingTextItem textItem)
                    {
                        runs.AddRange(textItem.TextData.StyledText.Elements);
                    }
                    else if (item is DataMappingFieldItem fieldItem)
                    {
                        runs.Add(new StyledTextElement(FieldValue(row, fieldItem.FieldName),
                            fieldItem.FieldStyle ?? (target as TextObject)?.DefaultTextStyle));
                    }
                }

                string plain = string.Concat(runs.Select(r => r.Text));
                if (target is TextObject textObject)
                {
                    var own = textObject.StyledText;
                    _ownText.GetValue(target, o => () => textObject.StyledText = own);
                    if (runs.Count == 0)
                    {
                        runs.Add(new StyledTextElement(string.Empty, textObject.StyledText.Elements.FirstOrDefault()?.Attributes ?? textObject.DefaultTextStyle));
                    }
                    textObject.StyledText = new StyledText(runs);
                }
                else if (target is BarcodeObject barcodeObject)
                {
                    var own = barcodeObject.BarcodeText;
                    _ownText.GetValue(target, o => () => barcodeObject.BarcodeText = own);
                    barcodeObject.BarcodeText = plain;
                }
                else if (target is ImageObject imageObject)
                {
                    MapImage(imageObject, plain, showMissingLinkedFilepopup);
                }
            }
        }

        private static string FieldValue(DataRow row, string fieldName)
        {
            if (row == null || string.IsNullOrEmpty(fieldName) || !row.Table.Columns.Contains(fieldName) || row.IsNull(fieldName))
            {
                return string.Empty;
            }
            return Convert.ToString(row[fieldName], System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>An image object mapped to a field shows the image file the field names.</summary>
        private static void MapImage(ImageObject imageObject, string path, bool showMissing)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            if (File.Exists(path))
            {
                imageObject.Image = ImageSourceHelper.CreateBitmapImage(new Uri(Path.GetFullPath(path)));
            }
            else if (showMissing)
            {
                System.Windows.MessageBox.Show("The linked image file was not found:\n" + path, "Missing file",
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }
    }
}
