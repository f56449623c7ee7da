/*
 * Contract for handling consumables in one mode. A strategy reports its type, reacts before and
 * after a cassette change, and filters a printer's compatible consumables for an editor.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Interfaces;


namespace DYMO.Rhino.Services.ConsumableServiceStrategies
{
    public interface IConsumableServiceStrategy
    {
        EConsumableStrategyType StrategyType { get; }
        void PreCassetteChanged(IConsumable value);
        void PostCassetteChanged(IConsumable value, Action marginCallback);

        ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer);
    }
}
