using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;

namespace DYMO.Rhino.Common.Labels.LabelFactories
{
    /// <summary>
    /// The editor state service's current state (when it is a T) and the SKU service's tape cassette of the current SKU
    /// (the current one, or for a sheet the cassette of its label ID).
    /// </summary>
    public class ServiceFactorySource<T> : ILabelFactorySource<T> where T : EditorState
    {
        private readonly Lazy<IEditorStateService> _editorStateService = ServiceLocator.Instance.CreateServiceFromInterface<IEditorStateService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        public T EditorState => _editorStateService.Value.CurrentEditorState as T;

        public IConsumable CurrentDZSKU => _consumableService.Value.RelatedDZSKU;
    }

    public class ParameterFactorySource<T> : ILabelFactorySource<T> where T : EditorState
    {
        public ParameterFactorySource(T editorState, IConsumable sku)
        {
            EditorState = editorState;
            CurrentDZSKU = sku;
        }

        public T EditorState { get; }

        public IConsumable CurrentDZSKU { get; }
    }
}
