/*
 * Defines a sortable collection view of templates plus settable filter flags for header,
 * no-header, 1D and 2D barcodes, text and image.
 */
using System.ComponentModel;
using DYMO.Common;
using DYMO.Rhino.Common.Templates;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public interface IAssetTemplateData
    {
        ICollectionView Templates { get; }

        void UpdateSort(ListSortDirection? direction);

        bool HasHeader { get; set; }
        bool HasNoHeader { get; set; }
        bool Has1DBarcode { get; set; }
        bool Has2DBarcode { get; set; }
        bool HasText { get; set; }
        bool HasImage { get; set; }
    }
}
