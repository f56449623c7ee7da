/*
 * Consumable strategy of the Preview type. Nothing happens before a cassette change. Afterwards it
 * only publishes the selection event. It offers the editor every compatible consumable that has
 * paper info, with no layout or exclusion filtering.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Printing;
using DYMO.Rhino.Common.Settings;


namespace DYMO.Rhino.Services.ConsumableServiceStrategies
{
    [DYMOExport(typeof(IConsumableServiceStrategy), false)]
    public class PreviewStrategy : IConsumableServiceStrategy
    {
        private IDYMOEventService EventService => _eventAggregator.Value;

        #region IConsumableServiceStrategy

        /// <summary>
        /// Resolved lazily, so the event service is looked up only on the first PostCassetteChanged
        /// call.
        /// </summary>
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        public EConsumableStrategyType StrategyType => EConsumableStrategyType.Preview;

        public void PreCassetteChanged(IConsumable value)
        {
        }

        public void PostCassetteChanged(IConsumable value, Action marginCallback)
        {
            // The margin callback is ignored here, and no bulk-change begin or end events are
            // raised, unlike StandardStrategy.
            EventService.GetEvent<AppSelectionCassetteChangedEvent>().Publish(value);
        }

        public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer)
        {
            // Only consumables with InternalPaperInfo are kept; the label type argument is not
            // used.
            var t = printer.CompatibleConsumables.Where(sku => sku.InternalPaperInfo != null);
            return new ObservableCollection<IConsumable>(t);
        }

        #endregion
    }
}
