/*
 * Editor model that keeps the cable-wrap label in step with the editor state by listening to the
 * aggregated EditorStatePropertyChangedEvent. A change to the cable type or diameter rebuilds the
 * layout without automapping and announces CurrentLabel. Other core property changes redo the auto
 * layout. Cassette changes reach the base handler only for continuous cassettes, and the
 * cable-type list is built once, on first use.
 */
using System.Collections.Generic;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.WPFCommon.HelperClasses;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using CableTypeHelper = DYMO.WPFCommon.HelperClasses.CableTypeHelper;
using CableTypeWrapper = DYMO.WPFCommon.HelperClasses.CableTypeWrapper;

namespace DYMO.Rhino.CableWrap.Models
{
    public class CableWrapEditorModel : AutoLayoutEditorModel<CableWrapEditorState>
    {
        private List<CableTypeWrapper> _cableTypes;

        public CableWrapEditorModel()
        {
        }

        protected override void InitialCreateLabel()
        {
            LabelService.CreateLabel();
        }

        #region Events

        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            // The event is kept in a property so UnSubscribeToEvents can remove the same handler.
            // That means SubscribeToEvents must have run first.
            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleEditorStatePropertyChanged);
        }

        protected override void UnSubscribeToEvents()
        {
            base.UnSubscribeToEvents();
            EditorStatePropertyChangedEvent.Unsubscribe(HandleEditorStatePropertyChanged);
        }

        private void HandleEditorStatePropertyChanged(EditorStateChanges changes)
        {
            if (changes.ChangedProperties.Count > 0)
            {
                // The return in the cable case ends the whole loop. For changes ["FontSize",
                // "CableType"], UpdateAutoLayoutLabel runs once, then UpdateLabelLayoutNoAutoMap
                // runs, and any later names are skipped.
                foreach (string property in changes.ChangedProperties)
                {
                    // Property names that are not core properties are ignored.
                    if (EditorState.IsCoreProperty(property))
                    {
                        switch (property)
                        { 
                            case "CableType":
                            case "CableDiameter":
                                UpdateLabelLayoutNoAutoMap();
                                OnPropertyChanged("CurrentLabel");
                                return;
                            default:
                                UpdateAutoLayoutLabel();
                                break;
                        }
                    }
                }
            }
        }
        #endregion

        protected override void HandleCassetteChanged(IConsumable cassette)
        {
            // A null cassette or one without a continuous layout is ignored entirely, and the base
            // handler never sees it.
            if (cassette == null || !cassette.LabelLayoutType.IsContinuous())
                return;
            base.HandleCassetteChanged(cassette);
            // Labels should be recreated along with DataModel
            OnPropertyChanged("CurrentLabel");
        }

        public List<CableTypeWrapper> CableTypes
        {
            get
            {
                // The list is created on the first read and cached, so every later read returns
                // the same list instance.
                if (_cableTypes == null)
                {
                    _cableTypes = CableTypeHelper.CreateCableTypeList();
                }
                return _cableTypes;
            }
        }
    }
}
