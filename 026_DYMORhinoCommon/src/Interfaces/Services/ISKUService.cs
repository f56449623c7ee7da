using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Printers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ELabelLayoutType = DYMO.Common.ELabelLayoutType;
using IDZConsumable = DYMO.DLS.Runtime.IDZConsumable;

namespace DYMO.Rhino.Common.Interfaces.Services
{
    public interface ISKUService : IDYMOService
    {
        /// <summary>
        /// Collection of all consumables that should be available for
        /// the current editor, in the order that they should be presented
        /// to the user.
        /// </summary>
        ObservableCollection<IConsumable> AvailableSKUs { get; }
        /// <summary>
        /// Collection of all consumables based on the current design editor
        /// and printers IConsumableTable content
        /// </summary>
        ConsumableList<IConsumable> AllSKUs { get; }

        /// <summary>
        /// Collection of recently used consumables, usually shown to the user
        /// separated from the normal sku list
        /// </summary>
        ObservableCollection<IConsumable> RecentSKUs { get; }
        /// <summary>
        /// Last DZ SKU that was selcted for the current editor.
        /// </summary>
        IDZConsumable RelatedDZSKU { get; set; }
        /// <summary>
        /// Currently selected consumable, could be a cassette or just
        /// an SKU if in tape mode.
        /// </summary>
        IConsumable CurrentSKU { get; set; }

        /// <summary>
        /// Gets the cassette currently in the printer, can be null
        /// if unknown or none is present.
        /// CurrentStrategy needed to do something with this.   One strategy may
        /// send this to the printer immediately, for example, and the other may
        /// just ignore it.
        /// </summary>
        IDZConsumable CassetteInPrinter { get; }
        /// <summary>
        /// Gets the current margin settings, from current consumable
        /// or currently cassette in printer, depending on strategy
        /// </summary>
        Thickness CurrentMargin { get; }

        /// <summary>
        /// Sets the current strategy for sku service, will reload skus
        /// in new mode factory if different than the current strategy.
        /// May require specific printer settings, check to make sure.
        /// </summary>
        /// <param name="strategyType"></param>
        void SetCurrentStrategy(EConsumableStrategyType strategyType);

        #region GetAvaiableSKUs implementation

        /// <summary>
        /// Retrieves SKUs to use in the editor UI for selection, based on preferences, types,
        /// and the printer model.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer);
        /// <summary>
        /// Retrieves SKUs to use in the editor UI for selection, based on preferences, types,
        /// and the printer model.   Can force the current strategy to be used, if "perform now"
        /// is a need, returns same as the default impl.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="printer"></param>
        /// <param name="useCurrentStrategy">If true, forces the current strategy still to be used in the sku factory</param>
        /// <returns></returns>
        ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer, bool useCurrentStrategy);


        /// <summary>
        /// Retrieves SKUs in the provided layout to use in the editor UI for selection, based on preferences, types,
        /// and the printer model.   Comparison based on the provided layout rather than current layout preferences.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, ELabelLayoutType layoutType, IGenericPrinter<IConsumable> printer);

        #region Supported Cassette Lists
        List<T> GetLinkedComsumableListWithCurrentCassette<T>() where T : IConsumable;
        IConsumableList<T>GetComsumableListbyDriverName<T>(string drivername) where T : IConsumable;
        #endregion

        #endregion

        /// <summary>
        /// Signals the UI that something has changed in the SKU list and
        /// it should reload the relevant aspects.   Optional.
        /// </summary>
        void Ininitialize();
    }
}
