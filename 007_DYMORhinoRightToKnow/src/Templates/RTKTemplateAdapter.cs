/*
 * Turns a template pack into a WPF collection view of RTKTemplates tied to the current cassette,
 * optionally hiding those that are incompatible with it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Templates;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.RightToKnow.Templates
{
    public class RTKTemplateAdapter : BasePropertyNotify, ITemplateAdapter
    {
        private readonly bool _checkCompatibility = true;

        /// <summary>
        /// This constructor leaves Templates null; only the other constructor builds a view.
        /// </summary>
        public RTKTemplateAdapter()
        {
        }

        /// <summary>
        /// templatePack must not be null, because its Templates are enumerated straight away.
        /// </summary>
        public RTKTemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette, bool checkCompatibility = true)
            : this()
        {
            _checkCompatibility = checkCompatibility;
            var templates = new List<RTKTemplate>();
            foreach (LabelTemplate labelTemplate in templatePack.Templates)
            {
                templates.Add(new RTKTemplate(labelTemplate, currentCassette));
            }
            Templates = CollectionViewSource.GetDefaultView(templates);
            Templates.Filter = Filter;
        }

        public ICollectionView Templates { get; private set; }

        /// <summary>
        /// Builds a separate, unfiltered view and leaves this adapter's Templates untouched.
        /// </summary>
        public ICollectionView getITemplateAdapter(ITemplatePack templatePack, IDZConsumable currentCassette)
        {
            var templates = new List<ITemplate>();
            foreach (LabelTemplate labelTemplate in templatePack.Templates)
            {
                templates.Add(new RTKTemplate(labelTemplate, currentCassette));
            }
            return CollectionViewSource.GetDefaultView(templates);
        }

        private bool Filter(object obj)
        {
            var template = obj as RTKTemplate;
            // Items that are not RTKTemplates are always hidden. With checking off, every
            // RTKTemplate shows; otherwise only those compatible with the current cassette show.
            return template != null && (!_checkCompatibility || template.IsCompatibleWithCurrentCassette());
        }
    }
}
