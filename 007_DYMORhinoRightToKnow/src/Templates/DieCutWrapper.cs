/*
 * Wraps a consumable so it can appear as a selectable entry in a list. Its IsSelected and
 * PreviewLabel setters raise change notifications. ToString gives the entry a display name chosen
 * from the consumable's SKU.
 */
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.RightToKnow.Templates
{
    /// <summary>
    /// Lets a view read a preview label from any item that exposes one, whatever the concrete
    /// wrapper type.
    /// </summary>
    public interface ILabelPreview
    {
        Label PreviewLabel { get; }
    }


    public class DieCutWrapper : BasePropertyNotify, ILabelPreview
    {
        #region Properties

        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        Label _previewLabel;

        public Label PreviewLabel
        {
            get { return _previewLabel; }
            set 
            { 
                _previewLabel = value;
                OnPropertyChanged("PreviewLabel");
            }
        }

        public IDZConsumable Consumable { get; private set; }

        #endregion Properties

        public DieCutWrapper(IDZConsumable consumable)
        {
            Consumable = consumable;
        }

        /// <summary>
        /// Compares the SKU with three fixed strings, and every other SKU falls through to the blue
        /// notice name. The result depends only on Consumable, which the constructor sets and
        /// nothing in this class changes afterward.
        /// </summary>
        public override string ToString()
        {
            if(Consumable.SKU == "1868714")
                return "Caution (Yellow)";
            else if(Consumable.SKU == "1868713")
                return "Warning (Orange)";
            if(Consumable.SKU == "1868716")
                return "Danger (Red)";
            return "Notice (Blue)";    
        }
    }
}
