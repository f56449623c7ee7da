using System;
using System.Linq;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.AssetTracking.Templates
{
    /// <summary>
    /// Object that describes an asset tracking label template
    /// </summary>
    public class AssetTemplate : BaseTemplate
    {
        #region Public Functions

        /// <summary>
        /// Sort index used to sort the templates
        /// </summary>
        public int SortIndex
        {
            get { return AllLabelWidths.Cast<ELabelWidth>().Select(width => (int)width).Min(); }
        }

        /// <summary>
        /// Whether the asset tracking template has header
        /// </summary>
        public bool HasHeader { get; private set; }

        /// <summary>
        /// Whether the asset tracking template has 1D barcode
        /// </summary>
        public bool Has1DBarcode { get; private set; }

        /// <summary>
        /// Whether the asset tracking template has 2D barcode
        /// </summary>
        public bool Has2DBarcode { get; private set; }

        /// <summary>
        /// Whether the asset tracking template has text object
        /// </summary>
        public bool HasText { get; private set; }

        /// <summary>
        /// Whether the asset tracking template has image object
        /// </summary>
        public bool HasImage { get; private set; }

        /// <summary>
        /// Whether the asset tracking template supports die cut printer
        /// </summary>
        public bool SupportsDieCut { get; private set; }

        /// <summary>
        /// Whether the asset tracking template supports continuous printer
        /// </summary>
        public bool SupportsContinuous { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="template"></param>
        /// <param name="currentCassette"></param>
        public AssetTemplate(LabelTemplate template, IDZConsumable currentCassette)
        {
            Initialize(template, currentCassette);
        }

        #endregion

        #region Private Functions

        protected override void ParseTemplate(LabelTemplate template)
        {
            string hasHeader = template.GetProperty("HasHeaders");
            HasHeader = !string.IsNullOrEmpty(hasHeader) && bool.Parse(hasHeader);
            bool has1DBarcode = template.Labels.First().LabelObjects.Cast<LabelObject>().Where(labelObj => labelObj is BarcodeObject && ((labelObj as BarcodeObject).BarcodeType != BarcodeType.QRCode && (labelObj as BarcodeObject).BarcodeType != BarcodeType.DataMatrix)).Count() > 0;
            bool has2DBarcode = template.Labels.First().LabelObjects.Cast<LabelObject>().Where(labelObj => labelObj is BarcodeObject && ((labelObj as BarcodeObject).BarcodeType == BarcodeType.QRCode || (labelObj as BarcodeObject).BarcodeType == BarcodeType.DataMatrix)).Count() > 0;
            bool hasText = template.Labels.First().LabelObjects.Cast<LabelObject>().Where(labelObj => labelObj is TextObject).Count() > 0;
            bool hasImage = template.Labels.First().LabelObjects.Cast<LabelObject>().Where(labelObj => labelObj is ImageObject).Count() > 0;
            Has1DBarcode = has1DBarcode;
            Has2DBarcode = has2DBarcode;
            HasText = hasText;
            HasImage = hasImage;

            int numDieCut = template.Labels.Cast<DieCutLabel>().Where(label => (label.Info as DieCutLabelInfo).CustomPaperInfo != null).Count();
            SupportsContinuous = numDieCut > 0;
            SupportsDieCut = numDieCut < template.Labels.Count;
        }

        #endregion
    }
}
