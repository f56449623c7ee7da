/*
 * Shared editor model for both SelfLam editors. It maps the current SKU's label ID to a cable size
 * and a cable name, and keeps them current as the editor state or cassette changes. A lookup table
 * is filled on first use. UpdateCabelType reads from that table into CableSize and CableName, and
 * both setters raise property-changed notifications. The constructor and both handlers call
 * UpdateCabelType with the current SKU, so every SKU in use must have an entry in the table.
 */
namespace DYMO.Rhino.SelfLam.Models
{
    using DYMO.Common;
    using DYMO.DLS.Runtime;
    using DYMO.Rhino.Common.EditorBaseClasses;
    using DYMO.Rhino.Common.Events;
    using DYMO.Rhino.Common.Interfaces;
    using DYMO.Rhino.Common.Labels;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System;

    public class BaseSelfLamEditorModel<T> : ObjectLayoutEditorModel<T> where T : ObjectLayoutEditorState, new()
    {
        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }
        protected ConsumableChangedEvent ConsumableValueChangedEvent { get; set; }

        /// <summary>
        /// Keyed by SKU label ID. The value holds (typical diameter, diameter range) as its Key and
        /// the wire-gauge text as its Value.
        /// </summary>
        Dictionary<string, KeyValuePair<KeyValuePair<string, string>, string>> _selfLamCableDiameters;
        private string _cableSize;
        private string _cableName;

        public BaseSelfLamEditorModel() : base()
        {
            _selfLamCableDiameters = new Dictionary<string, KeyValuePair<KeyValuePair<string, string>, string>>();
            this._cableSize = String.Empty;
            this._cableName = String.Empty;
            // The table is still empty here, so UpdateCabelType fills it before the lookup.
            UpdateCabelType(this.ConsumableService.CurrentSKU.LabelID, this.ConsumableService.RelatedDZSKU.LabelImageSource);
        }

        /// <summary>
        /// Runs on any editor state change. It refreshes the cable values from the current SKU and
        /// raises the cable and image notifications, whichever property changed.
        /// </summary>
        protected virtual void HandleStatePropertyChanged(EditorStateChanges changes)
        {
            setSelfLamCableDictionary();
            UpdateCabelType(ConsumableService.CurrentSKU.LabelID, ConsumableService.RelatedDZSKU.LabelImageSource);
            OnPropertyChanged("CableSize");
            OnPropertyChanged("CableName");
            OnPropertyChanged("LabelImageSource");
        }

        /// <summary>
        /// A null cassette, or one whose layout type shares nothing with this label type's layout,
        /// is ignored. Die-cut SKUs are handled here, and all other SKUs go to the base handler.
        /// </summary>
        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            if (cassette != null)
            {
                if (!cassette.LabelLayoutType.ValueInCommon(this.LabelType.LabelLayout))
                {
                    return;
                }

                var paperInfo = (LabelService.CurrentLabel.Info as DieCutLabelInfo);

                if (ConsumableService.CurrentSKU.IsDieCut)
                {
                    if (paperInfo.CustomPaperInfo != null)
                    {
                        // The label is reinitialized only when the paper info carries custom paper
                        // data; the label and its layout are then updated.
                        this.InitializeLabel();
                    }

                    this.LabelService.UpdateLabel();

                    this.UpdateLabelLayout();

                    // The label length follows the height of the SKU's dimensions.
                    this.EditorState.LabelLength = this.ConsumableService.CurrentSKU.Dimensions.Height;
                    var _dkCassette = (this.ConsumableService.RelatedDZSKU as IDZConsumable);
                    // The cable values change only when the related SKU is an IDZConsumable; they
                    // are looked up by the changed cassette's label ID.
                    if (_dkCassette != null)
                        UpdateCabelType(cassette.LabelID, (this.ConsumableService.RelatedDZSKU as IDZConsumable).LabelImageSource);
                    OnPropertyChanged("CableSize");
                    OnPropertyChanged("CableName");
                    OnPropertyChanged("LabelImageSource");
                }
                else
                {
                    base.HandleCassetteChanged(cassette);
                }
            }
        }

        public string CableSize { 
            get { return _cableSize; }
            set { 
                _cableSize = value;
                OnPropertyChanged("CableSize");
            }
        }

        public string CableName
        {
            get { return _cableName; }
            set { _cableName = value; OnPropertyChanged("CableName"); }
        }

        /// <summary>
        /// Fills the table once, with nine entries. The Count guard keeps a second call from
        /// calling Add with a key that already exists, which would throw. Entries with the same
        /// second size share a value, so 21x40mm, 38_1x40mm and 50_8x40mm all map to the same
        /// diameter and gauge text.
        /// </summary>
        public void setSelfLamCableDictionary()
        {
            if (_selfLamCableDiameters.Count == 0) {
                _selfLamCableDiameters.Add("SelfLam21x21mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("3.264", "2.87-3.86"), "AWG 9 – 7"));
                _selfLamCableDiameters.Add("SelfLam21x40mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("6.06", "4.78-7.96"), "AWG 4 – 1, Cat 5/6, Coax"));
                _selfLamCableDiameters.Add("SelfLam21x101_6mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("9.266", "7.97-24.20"), "AWG 1 – 4/0"));

                _selfLamCableDiameters.Add("SelfLam38_1x21mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("3.264", "2.87-3.86"), "AWG 9 – 7"));
                _selfLamCableDiameters.Add("SelfLam38_1x40mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("6.06", "4.78-7.96"), "AWG 4 – 1, Cat 5/6, Coax"));
                _selfLamCableDiameters.Add("SelfLam38_1x101_6mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("9.266", "7.97-24.20"), "AWG 1 – 4/0"));

                _selfLamCableDiameters.Add("SelfLam50_8x21mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("3.264", "2.87-3.86"), "AWG 9 – 7"));
                _selfLamCableDiameters.Add("SelfLam50_8x40mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("6.06", "4.78-7.96"), "AWG 4 – 1, Cat 5/6, Coax"));
                _selfLamCableDiameters.Add("SelfLam50_8x101_6mm", new KeyValuePair<KeyValuePair<string, string>, string>(new KeyValuePair<string, string>("9.266", "7.97-24.20"), "AWG 1 – 4/0"));
            }
        }

        /// <summary>
        /// Example: skuName "SelfLam21x40mm" sets CableName to "AWG 4 – 1, Cat 5/6, Coax" and
        /// CableSize to "6.06|4.78-7.96". A label ID not in the table makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public void UpdateCabelType(string skuName, ImageSource imgSource)
        {
            if (_selfLamCableDiameters != null && _selfLamCableDiameters.Count == 0)
            {
                setSelfLamCableDictionary();
            }
            CableName = _selfLamCableDiameters[skuName].Value;
            CableSize = _selfLamCableDiameters[skuName].Key.Key + "|" + _selfLamCableDiameters[skuName].Key.Value;
        }
    }
}
