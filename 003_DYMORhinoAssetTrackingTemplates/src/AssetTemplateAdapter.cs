/*
 * Wraps a template pack as a filterable, sortable collection view of AssetTemplate items. Each
 * filter flag setter notifies bindings and then refreshes the view, which reruns Filter on every
 * item. Filter drops templates that don't suit the current cassette when checking is on, then
 * applies the header choice and the content flags. The parameterless constructor leaves Templates
 * null, which Refresh tolerates, while UpdateSort requires Templates to have been set by the pack
 * constructor.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.AssetTracking.Templates
{
    public class AssetTemplateAdapter : BasePropertyNotify, ITemplateAdapter, IAssetTemplateData
    {
        /// <summary>
        /// The pack constructor overwrites this value with its argument; only the parameterless
        /// constructor keeps true.
        /// </summary>
        private readonly bool _checkCompatibility = true;
        private IDZConsumable _currentCassette;
        private bool _hasHeader;
        private bool _hasNoHeader;
        private bool _has1DBarcode;
        private bool _has2DBarcode;
        private bool _hasText;
        private bool _hasImage;

        public AssetTemplateAdapter()
        {
        }

        public AssetTemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette, bool checkCompatibility = true)
            : this()
        {
            _currentCassette = currentCassette;
            _checkCompatibility = checkCompatibility;
            Templates = getITemplateAdapter(templatePack, currentCassette);
            // Setting Filter makes the view apply it to all items right away.
            Templates.Filter = Filter;
        }

        public ICollectionView Templates { get; private set; }

        public bool HasHeader
        {
            get { return _hasHeader; }
            set { _hasHeader = value; OnPropertyChanged("HasHeader"); Refresh(); }
        }

        public bool HasNoHeader
        {
            get { return _hasNoHeader; }
            set { _hasNoHeader = value; OnPropertyChanged("HasNoHeader"); Refresh(); }
        }

        public bool Has1DBarcode
        {
            get { return _has1DBarcode; }
            set { _has1DBarcode = value; OnPropertyChanged("Has1DBarcode"); Refresh(); }
        }

        public bool Has2DBarcode
        {
            get { return _has2DBarcode; }
            set { _has2DBarcode = value; OnPropertyChanged("Has2DBarcode"); Refresh(); }
        }

        public bool HasText
        {
            get { return _hasText; }
            set { _hasText = value; OnPropertyChanged("HasText"); Refresh(); }
        }

        public bool HasImage
        {
            get { return _hasImage; }
            set { _hasImage = value; OnPropertyChanged("HasImage"); Refresh(); }
        }

        public void UpdateSort(ListSortDirection? direction)
        {
            (Templates as ListCollectionView).SortDescriptions.Clear();
            // A null direction clears the sorting and leaves the list order as it is; any other
            // value sorts on SortIndex in that direction.
            if (direction != null)
            {
                (Templates as ListCollectionView).SortDescriptions.Add(new SortDescription("SortIndex", direction.Value));
            }
            Templates.Refresh();
        }

        public ICollectionView getITemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette)
        {
            var templates = new List<AssetTemplate>();
            foreach (LabelTemplate labelTemplate in templatePack.Templates)
            {
                templates.Add(new AssetTemplate(labelTemplate, currentCassette));
            }
            // The default view of a List is a ListCollectionView, which is what UpdateSort casts
            // Templates to.
            return CollectionViewSource.GetDefaultView(templates);
        }

        private bool Filter(object obj)
        {
            var template = obj as AssetTemplate;
            if (template == null)
            {
                return false;
            }
            if (_checkCompatibility && !template.IsCompatibleWithCurrentCassette())
            {
                return false;
            }
            // The header test applies only when exactly one of HasHeader and HasNoHeader is set;
            // when both are on or both are off, every template passes. Example: HasHeader false
            // and HasNoHeader true gives false != true, so templates with a header are dropped.
            if (HasHeader != HasNoHeader && template.HasHeader != HasHeader)
            {
                return false;
            }
            // A set content flag demands that feature, and an unset flag never excludes anything;
            // with Has1DBarcode and HasText on, a template needs both a 1D barcode and text.
            return (!Has1DBarcode || template.Has1DBarcode)
                && (!Has2DBarcode || template.Has2DBarcode)
                && (!HasText || template.HasText)
                && (!HasImage || template.HasImage);
        }

        private void Refresh()
        {
            // Templates is null until the pack constructor has run, so flag setters on an adapter
            // built without a pack only notify.
            if (Templates != null)
            {
                Templates.Refresh();
            }
        }
    }
}
