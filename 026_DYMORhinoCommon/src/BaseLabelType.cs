/*
 * Provides the shared base for label types whose editor state is of type T. The constructor fixes
 * defaults for layout, toolbox and data options, and subclasses override validation, label
 * splitting and template hooks. Label creation, updating and printable-area queries are handed to
 * an assigned LabelFactory. The services come from the service locator only when first read, so
 * construction resolves none of them. EditorState reads the shared current editor state as a T,
 * while StateConverter copies any editor state into a fresh T.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Common.Resources.Localization;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.Controls.FilterControl;
using DYMO.WPFCommon.DataSerialization;
using DYMO.WPFCommon.MVVM;
using DYMO.WPFCommon.Settings;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Common;
using Label = DYMO.DLS.Runtime.Label;

namespace DYMO.Rhino.Common
{
    public abstract class BaseLabelType<T> : ILabelType where T : EditorBaseClasses.EditorState, new()
    {
        /// <summary>
        /// Each Lazy resolves its service only on the first .Value read, made through the private
        /// and protected accessors below.
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService =
            ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        private readonly Lazy<IEditorStateService> _editorStateService =
            ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();

        private readonly Lazy<ITemplateService> _templateService =
            ServiceLocator.Instance.CreateServiceFromInterface<ITemplateService>();

        private List<string> _excludedSkus;
        private List<string> _excludedPrinters;
        
        public BaseLabelType()
        {
            TemplateType = ETemplateType.None;
            ToolBoxItemList = ToolBoxItems.Image | ToolBoxItems.Barcode | ToolBoxItems.Text | ToolBoxItems.Date;
            IsAutoLayout = false;
            SupportsAutomapping = false;
            SupportsMultiLabel = false;
            DefaultDataSerializationDirection = ESerializationDirection.Horizontal;
            SupportsDataGrid = true;
            DataRecallType = DataRecallLauout.DYMO;
            // Starts empty so readers never see null; subclasses fill in toolbox positions.
            ToolBoxPosition = new List<double>();
            TemplateExtension = "";
        }

        private IEditorStateService EditorStateService => _editorStateService.Value; 
        protected ISKUService ConsumableService => _consumableService.Value;


        protected ITemplateService TemplateService => _templateService.Value;
        
        /// <summary>
        /// Builds a new T and copies the source's properties onto it, turning a state of any
        /// EditorState type into this label type's own state; source must not be null.
        /// </summary>
        public EditorBaseClasses.EditorState StateConverter(EditorBaseClasses.EditorState source)
        {
            var destination = new T();
            source.CopyPropertiesToOther(destination);
            return destination;
        }

        /// <summary>
        /// Direct cast: if the current editor state is not a T, reading this throws
        /// InvalidCastException.
        /// </summary>
        protected T EditorState => (T)EditorStateService.CurrentEditorState;

        protected IConsumable CurrentSKU => ConsumableService.CurrentSKU;

        public string MetadataName { get; set; }
        public string DisplayName { get; set; }
        public ELabelLayoutType LabelLayout { get; set; }
        public string Editor { get; set; }
        public string FileExtension { get; protected set; }
        public bool IsAutoLayout { get; protected set; }
        public bool SupportsAutomapping { get; protected set; }

        public virtual int DefaultNumberOfColumns => 1;
        public virtual string DefaultColumnName => Loc.DefaultColumnName;

        public virtual ETemplateType TemplateType { get; protected set; }
        public string TemplateExtension { get; protected set; }
        public virtual ToolBoxItems ToolBoxItemList { get; protected set; }
        public List<double> ToolBoxPosition { get; protected set; }
        public bool SupportsDataGrid { get; protected set; }

        public DataRecallLauout DataRecallType { get; protected set; }
        public ImageSource EditorIcon { get; protected set; }
        public bool SupportsMultiLabel { get; protected set; }

        /// <summary>
        /// Created on first read and then reused, so callers can add to the list and never get
        /// null.
        /// </summary>
        public List<string> ExcludedSKUs => _excludedSkus ?? (_excludedSkus = new List<string>());
        
        public ELabelTypeGroup GroupType { get; protected set; }

        /// <summary>
        /// Integer value of GroupType, so a subclass that never sets GroupType reports 0, the
        /// enum's default value.
        /// </summary>
        public int GroupID => (int) GroupType;
        
        public virtual string ErrorMessage => null;
        
        public List<string> ExcludedPrinters => _excludedPrinters ?? (_excludedPrinters = new List<string>());

        /// <summary>
        /// The default accepts any table; label types override this to reject data.
        /// </summary>
        public virtual DataValidationResult ValidateDataTable(DataTable dataTable, EditorBaseClasses.EditorState editorState)
        {
            return DataValidationResult.Default;
        }

        public virtual DataValidationResult ValidateJobDataTable(DataTable table, EditorBaseClasses.EditorState editorState)
        {
            return DataValidationResult.Default;
        }

        public ESerializationDirection DefaultDataSerializationDirection { get; protected set; }
        public ILabelFactory LabelFactory { get; set; }

        /// <summary>
        /// Create, Update and PrintableArea all go to LabelFactory, which must be assigned first or
        /// they throw NullReferenceException.
        /// </summary>
        public virtual Label Create()
        {
            return LabelFactory.Create();
        }

        public virtual void Update(Label label)
        {
            LabelFactory.Update(label);
        }

        public Rect PrintableArea => LabelFactory.PrintableArea;

        /// <summary>
        /// Callers can iterate the result the same way whether an override yields one label or
        /// several.
        /// </summary>
        public virtual List<Label> AllLabels(Label label)
        {
            // Base implementation: just return the label
            return new List<Label> { label };
        }

        public IFilterData PatchPanelTemplateAdapter { get; protected set; }
        public virtual ITemplateAdapter TemplateAdapter { get; set; }

        public virtual UserControl leftControl { get; set; }
        public virtual UserControl rightControl { get; set; }
    }
}
