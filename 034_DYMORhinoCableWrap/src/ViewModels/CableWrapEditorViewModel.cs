/*
 * View model for the cable-wrap editor, exported under "CableWrapEditor" for continuous layouts.
 * It exposes the editor state's cable type and diameter, the fixed diameter range and the model's
 * cable-type list for binding. It also turns other notifications into its own: the model's
 * CurrentLabel change is raised as PrintableArea, and editor-state changes to CableDiameter or
 * CableType are raised again under the same names. Initialize sets up the model and merges the
 * editor view's XAML resources into the application. The type and diameter setters also manage the
 * editor state's skipComparison flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.WPFCommon.CustomCanvas;
using DYMO.Rhino.Common;
using DYMO.Rhino.CableWrap.Models;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.MetadataHelpers;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;
using CableTypeWrapper = DYMO.WPFCommon.HelperClasses.CableTypeWrapper;

namespace DYMO.Rhino.CableWrap.ViewModels
{
    [LabelEditorExportAttribute("CableWrapEditor", ELabelLayoutType.Continuous)]
    public class CableWrapEditorViewModel : AutoLayoutEditorViewModel<CableWrapEditorState, CableWrapEditorModel>, ILabelEditor
    {
        public CableWrapEditorViewModel()
        {
        }

        #region overrides

        public override void Initialize()
        {
            base.Initialize();
            InitializeModel();

            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("/DYMO.Rhino.CableWrap;component/Views/CableWrapEditorView.xaml", UriKind.Relative);
            // Merging into Application.Current.Resources makes the view's resource entries visible
            // application-wide.
            Application.Current.Resources.MergedDictionaries.Add(dict);
        }

        #endregion

        #region EventAggregator

        protected EditorStatePropertyChangedEvent EditorStatePropertyChangedEvent { get; set; }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _model.PropertyChanged += new PropertyChangedEventHandler(_model_PropertyChanged);

            EditorStatePropertyChangedEvent = EventAggregator.GetEvent<EditorStatePropertyChangedEvent>();
            EditorStatePropertyChangedEvent.Subscribe(HandleEditorStatePropertyChanged);
        }

        protected override void UnsubscribeToEvents()
        {
            base.UnsubscribeToEvents();
            // Each NullReferenceException is swallowed, so unsubscribing still completes when the
            // model or the event was never set.
            try
            {
                // Removing a new delegate instance works because delegates compare equal when
                // their target and method match.
                _model.PropertyChanged -= new PropertyChangedEventHandler(_model_PropertyChanged);
            }
            catch (NullReferenceException) { }

            try
            {
                EditorStatePropertyChangedEvent.Unsubscribe(HandleEditorStatePropertyChanged);
            }
            catch (NullReferenceException) { }
        }

        void _model_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "CurrentLabel")
            {
                OnPropertyChanged("PrintableArea");
            }
        }

        private void HandleEditorStatePropertyChanged(EditorStateChanges changes)
        {
            if (changes.ChangedProperties.Count > 0)
            {
                foreach (string property in changes.ChangedProperties)
                {
                    // Only these two names are forwarded. Other editor-state changes produce no
                    // notification from this view model.
                    if (property.Equals("CableDiameter") || property.Equals("CableType"))
                        OnPropertyChanged(property);
                }
            }
        }
        #endregion

        #region CableDia

        public double CableDiameter
        {
            get
            {
                return EditorState.CableDiameter;
            }

            set
            {
                // The value is written with whatever skipComparison holds at that moment. The flag
                // is then cleared, so later diameter sets compare again. PrintableArea is raised
                // because the label's size depends on the diameter.
                EditorState.CableDiameter = value;
                EditorState.skipComparison = false;
                OnPropertyChanged("CableDiameter");
                OnPropertyChanged("PrintableArea");
            }
        }

        public bool CanChangeDiameter
        {
            get
            {
                // The diameter is editable only when the cable type is Custom.
                return CableType.Equals(ECableSize.Custom);
            }
        }

        #endregion

        #region CableType

        public ECableSize CableType
        {
            get
            {
                return EditorState.CableType;
            }

            set
            {
                // Only a direct switch between x24AWG and x16AWG raises the flag. For example,
                // 24AWG to 16AWG sets it, while 24AWG to Custom leaves it unchanged. It stays
                // raised until the CableDiameter setter clears it.
                if ((value == ECableSize.x24AWG && CableType == ECableSize.x16AWG)
                    || value == ECableSize.x16AWG && CableType == ECableSize.x24AWG)
                {
                    EditorState.skipComparison = true;
                }
                EditorState.CableType = value;

                OnPropertyChanged("CableType");
                OnPropertyChanged("CanChangeDiameter");
            }
        }

        public List<CableTypeWrapper> CableTypes
        {
            get
            {
                return _model.CableTypes;
            }
        }

        #endregion

        #region MinManDiameter

        /// <summary>
        /// Both bounds are in twips, the same unit as CableDiameter.
        /// </summary>
        public double MinimumCableDiameter
        {
            get
            {
                return CableWrapEditorState.MIN_CABLE_DIAMETER;
            }
        }

        public double MaximumCableDiameter
        {
            get
            {
                return CableWrapEditorState.MAX_CABLE_DIAMETER;
            }
        }

        #endregion
    }
}
