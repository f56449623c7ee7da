/*
 * Turns raw printer status items into localized PrinterStatusInfo entries and keeps
 * PrinterService.IsPrintButtonEnabled in step with them. GetPrinterStatusCollection walks the
 * status list once, adding entries to the caller's collection per status kind. Then, if no
 * cassette presence item was seen, it compares the inserted cassette with the current label type
 * and selected SKU itself. checkCassetteCompatibility is the shared test behind that step and
 * behind CheckCassetteMismatch, which tells whether a communicating printer holds a compatible but
 * different cartridge. UpdateInsertedCassetteStatus builds a separate collection for a newly
 * chosen cassette.
 */
using DYMO.Common;
using DYMO.DLS.Runtime;
using DYMO.Printer.Communication.Base.Enums;
using DYMO.Printer.Communication.Base.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceLocator = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator;

namespace DYMO.Rhino.Common.Printing
{
    public class PrinterStatusHelper
    {
        /// <summary>
        /// The three services are resolved from the ServiceLocator only on first use through the
        /// private properties below.
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService =
            ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        private readonly Lazy<IPrinterService> _printerService =
            ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

        private readonly Lazy<ILabelTypeService> _labelTypeService =
            ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();

        private ISKUService ConsumableService => _consumableService.Value;

        private IPrinterService PrinterService => _printerService.Value;

        private ILabelTypeService LabelTypeService => _labelTypeService.Value;

        /// <summary>
        /// Upadate status source
        /// </summary>
        /// <param name="pStatusSource">PrinterStatus Collection</param>
        /// <param name="onlyCassetteCheck">Only cassette status check</param>
        /// <param name="availableSku">Available SKU</param>
        /// <param name="lstPrintStatus">Printer Status item</param>
        /// <param name="insertedCassette">Inserted cartridge</param>
        /// <returns>PrinterStatus Collection</returns>
        public PrinterStatusCollection GetPrinterStatusCollection(PrinterStatusCollection pStatusSource,
            bool onlyCassetteCheck, IConsumable availableSku, List<PrinterStatusItem> lstPrintStatus,
            IConsumable insertedCassette)
        {
            // Entries are appended to the collection passed in, and that same instance is
            // returned; nothing already in it is removed. The flag is set by any presence item,
            // whatever its value, and its only use is to skip the comparison after the loop.
            bool isCassetteError = false; // cassette error is minor status, need to be careful not to override cassette missing/mismatch status with presence status

            // lstPrintStatus must not be null. Each matching item overwrites IsPrintButtonEnabled,
            // so the last one decides: an open drawer followed by a missing cutter leaves the
            // button enabled, while the reverse order leaves it disabled.
            foreach (var statusItem in lstPrintStatus)
            {
                // When onlyCassetteCheck is true, entries for the drawer, cutter, paused or
                // printing labels, missing, unreadable or unsuitable cartridges, overheating and
                // print-job state are left out. End of label, label jam, memory errors, low
                // battery and mismatches are still reported.
                switch (statusItem.StatusItem)
                {
                    #region Cassette Door Status

                    case EPrintStatusItem.CassetteDoorStatus:
                        // Any drawer state other than closed is treated as open and blocks
                        // printing.
                        if ((ECassetteDoorStatus) statusItem.EnumValue != ECassetteDoorStatus.DrawerClosed)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.LidStatusTitle,
                                    PrintOptionsLoc.LidStatusDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }
                        break;

                    #endregion

                    #region Cutter Status

                    case EPrintStatusItem.CutterStatus:
                        // A missing or jammed cutter is reported but leaves printing enabled.
                        if ((ECutterStatus) statusItem.EnumValue == ECutterStatus.Missing)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.NoCutterFoundTtile,
                                    PrintOptionsLoc.NoCutterFoundDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = true;
                            }
                        }

                        if ((ECutterStatus) statusItem.EnumValue == ECutterStatus.Jam)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CutterJamTitle,
                                    PrintOptionsLoc.CutterJamDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = true;
                            }
                        }

                        break;

                    #endregion

                    #region Label Status

                    case EPrintStatusItem.LabelStatus:
                        // Paused or printing labels produce an entry yet keep the button enabled.
                        if ((ELabelStatus) statusItem.EnumValue == ELabelStatus.Paused
                            || (ELabelStatus) statusItem.EnumValue == ELabelStatus.Printing)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(
                                    PrintOptionsLoc.LabelStatusTitle, PrintOptionsLoc.LabelStatusDESC, null, false,
                                    false));
                                PrinterService.IsPrintButtonEnabled = true;
                            }
                        }

                        // End of label and label jam are reported even in cassette-only mode and
                        // disable printing; only the end-of-label entry passes true as the fourth
                        // constructor argument, as the low-battery entry also does.
                        if ((ELabelStatus) statusItem.EnumValue == ELabelStatus.EndOfLabel)
                        {
                            pStatusSource.Add(new PrinterStatusInfo(
                                PrintOptionsLoc.EndTapTitle, PrintOptionsLoc.EndTapDESC, null, true, false));
                            PrinterService.IsPrintButtonEnabled = false;
                        }

                        if ((ELabelStatus) statusItem.EnumValue == ELabelStatus.Jam)
                        {
                            pStatusSource.Add(new PrinterStatusInfo(
                                PrintOptionsLoc.LabelJamTitle, PrintOptionsLoc.LabelJamDESC, null, false, false));
                            PrinterService.IsPrintButtonEnabled = false;
                        }

                        break;

                    #endregion

                    #region

                    case EPrintStatusItem.CartridgeMemoryStatus:

                        // Any memory status other than a successful label ID action blocks
                        // printing; the title lookup keeps a single not-readable entry even when
                        // several items, or the presence branch, report it.
                        if ((ECassetteMemoryStatus) statusItem.EnumValue !=
                            ECassetteMemoryStatus.LabelIDsActionSuccess)
                        {
                            // atleast one cartridge error so skip.
                            if (pStatusSource.FirstOrDefault(o => o.StatusTitle == PrintOptionsLoc.CartridgeNotReadableTitle) == null)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeNotReadableTitle,
                                    PrintOptionsLoc.CartridgeNotReadableDesc, null, false, false));
                            }
                            PrinterService.IsPrintButtonEnabled = false;
                        }

                        break;

                    #endregion

                    #region Cassette Presence Status

                    case EPrintStatusItem.CassettePresenceStatus:
                    {
                        isCassetteError = true;
                        // A missing-cartridge entry has availableSku attached.
                        if ((ECassettePresence) statusItem.EnumValue == ECassettePresence.NotPresent)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeMissingTitle,
                                    PrintOptionsLoc.CartridgeMissingDESC,
                                    availableSku, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }

                        // Both unreadable states share the not-readable entry with the
                        // memory-status case and are deduplicated by title the same way.
                        if ((ECassettePresence) statusItem.EnumValue == ECassettePresence.MemoryNotReadByHost ||
                            (ECassettePresence) statusItem.EnumValue == ECassettePresence.UnreadableCartridge)
                        {
                            if (!onlyCassetteCheck)
                            {
                                if (pStatusSource.FirstOrDefault(o => o.StatusTitle == PrintOptionsLoc.CartridgeNotReadableTitle) == null)
                                {
                                    pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeNotReadableTitle,
                                        PrintOptionsLoc.CartridgeNotReadableDesc, null, false, false));
                                }

                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }

                        // Computed for every presence item; a null cassette gives false.
                        bool isCompatible = checkCassetteCompatibility(insertedCassette);

                        // For a live or cleaning cartridge, incompatible means not suitable and
                        // disables printing, but in cassette-only mode nothing is added.
                        // Compatible but not Equal to the current SKU means not matching and keeps
                        // printing enabled. For example, a compatible cassette Equal to
                        // ConsumableService.CurrentSKU adds no entry here.
                        if ((ECassettePresence) statusItem.EnumValue == ECassettePresence.LiveCartridge ||
                            (ECassettePresence) statusItem.EnumValue == ECassettePresence.CleaningCartridge)
                        {
                            if (!isCompatible && !onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeNotSuitableTitle,
                                    PrintOptionsLoc.CartridgeNotSuitableDESC, availableSku, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                            else if (isCompatible)
                            {
                                if (insertedCassette == null || !insertedCassette.Equals(ConsumableService.CurrentSKU))
                                {
                                    pStatusSource.Add(new PrinterStatusInfo(
                                        PrintOptionsLoc.CartridgeNotMatchTitle, PrintOptionsLoc.CartridgeNotMatchDESC,
                                        availableSku, false, false));
                                    PrinterService.IsPrintButtonEnabled = true;
                                }
                            }
                        }

                        break;
                    }

                    #endregion

                    #region Print Head Temperature Status

                    case EPrintStatusItem.PrintHeadTemperatureStatus:
                        // Only TooHot is reported; other temperature values add nothing.
                        if ((EPrintHeadTemperature) statusItem.EnumValue == EPrintHeadTemperature.TooHot)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.PrinterOverheatedTitle,
                                    PrintOptionsLoc.PrinterOverheatedDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }

                        break;

                    #endregion

                    #region PrintJob Status

                    case EPrintStatusItem.PrintJobStatus:
                        // Paused, idle and error job states each add their own entry and disable
                        // printing.
                        if ((EPrintStatus) statusItem.EnumValue == EPrintStatus.Paused)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.PrintPausedTitle,
                                    PrintOptionsLoc.PrintPausedDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }

                        if ((EPrintStatus) statusItem.EnumValue == EPrintStatus.Idle)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.PrintCancelledTitle,
                                    PrintOptionsLoc.PrintCancelledDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }

                        if ((EPrintStatus) statusItem.EnumValue == EPrintStatus.Error)
                        {
                            if (!onlyCassetteCheck)
                            {
                                pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.PrintErrorTitle,
                                    PrintOptionsLoc.PrintErrorDESC, null, false, false));
                                PrinterService.IsPrintButtonEnabled = false;
                            }
                        }

                        break;

                    #endregion

                    #region Power Status

                    case EPrintStatusItem.PowerStatus:
                        if ((EPowerStatus) statusItem.EnumValue == EPowerStatus.LowBattery)
                        {
                            // The low-battery message puts both localized texts, joined by a
                            // period and a space, into the description rather than the title, and
                            // it applies in every mode.
                            pStatusSource.Add(new PrinterStatusInfo("",
                                PrintOptionsLoc.BatteryLevelNoPrintTitle + ". " + PrintOptionsLoc.BatteryLevelNoPrintDESC,
                                null, true, false));
                            PrinterService.IsPrintButtonEnabled = false;
                        }

                        break;

                    #endregion

                    #region Busy Status

                    case EPrintStatusItem.BusyStatus:
                        // A busy printer only disables printing; no entry is added.
                        if ((EBusyStatus) statusItem.EnumValue == EBusyStatus.Busy)
                        {
                            PrinterService.IsPrintButtonEnabled = false;
                        }

                        break;

                        #endregion
                }
            }

            // Runs only when the printer is connected, no presence item was seen and a cassette is
            // known, and it is not gated by onlyCassetteCheck. It repeats the presence branch's
            // test: incompatible gives a not-suitable entry with printing disabled, and compatible
            // but not Equal to the current SKU gives a not-matching entry with printing enabled.
            if (PrinterService.CurrentPrinter.IsConnected && !isCassetteError && null != pStatusSource &&
                insertedCassette != null)
            {
                if (checkCassetteCompatibility(insertedCassette))
                {
                    if (!insertedCassette.Equals(ConsumableService.CurrentSKU))
                    {
                        pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeNotMatchTitle,
                            PrintOptionsLoc.CartridgeNotMatchDESC, availableSku, false, false));
                        PrinterService.IsPrintButtonEnabled = true;
                    }
                }
                else
                {
                    pStatusSource.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeNotSuitableTitle,
                        PrintOptionsLoc.CartridgeNotSuitableDESC, availableSku, false, false));
                    PrinterService.IsPrintButtonEnabled = false;
                }
            }

            return pStatusSource;
        }

        /// <summary>
        /// Returns true only for a communicating printer with a communication library whose
        /// inserted cassette passes checkCassetteCompatibility and is not Equal to the current SKU.
        /// It reports a compatible mismatch, not plain compatibility.
        /// </summary>
        private bool VerifyCassetteCompatibility(bool isCommEnabledPrinter,
            IPrinterCommunication commEnabledPrinter)
        {
            if (!isCommEnabledPrinter || commEnabledPrinter.CommunicationLibrary == null)
            {
                return false;
            }

            IDZConsumable insertedCassette = commEnabledPrinter.CommunicationLibrary.InsertedCassette;

            if (!checkCassetteCompatibility(insertedCassette))
            {
                return false;
            }

            return insertedCassette == null || !insertedCassette.Equals(ConsumableService.CurrentSKU);
        }

        /// <summary>
        /// True when a communicating printer holds a compatible cartridge that differs from the
        /// selected SKU and no memory status item reports a failed label ID action.
        /// Non-communicating printers return false before lstPrintStatus is read; otherwise the
        /// list must not be null.
        /// </summary>
        public bool CheckCassetteMismatch(
            List<PrinterStatusItem> lstPrintStatus, bool isCommEnabledPrinter,
            IPrinterCommunication commEnabledPrinter)
        {
            if (!isCommEnabledPrinter)
            {
                return false;
            }

            bool result = VerifyCassetteCompatibility(true, commEnabledPrinter);

            // A memory error overrides the mismatch result, so this method returns false for it
            // even when the cartridge is a compatible mismatch.
            if (lstPrintStatus.Any(psItem =>
                psItem.StatusItem == EPrintStatusItem.CartridgeMemoryStatus &&
                (ECassetteMemoryStatus) psItem.EnumValue !=
                ECassetteMemoryStatus.LabelIDsActionSuccess))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Check compatibility of cassette
        /// </summary>
        /// <param name="dz">IConsumable</param>
        /// <returns>Status of dz</returns>
        public bool checkCassetteCompatibility(IConsumable dz)
        {
            if (dz == null)
            {
                return false;
            }

            // All four tests must pass, checked in order and stopping at the first failure. The
            // cassette's layout type must share a value with the current label type's layout, and
            // the printer must accept its SKU. Its LabelID must not be in the label type's
            // excluded SKUs, and the printer's driver name must not be in the excluded printers.
            return LabelTypeService.CurrentLabelType.LabelLayout.ValueInCommon(dz.LabelLayoutType) &&
                   PrinterService.CurrentPrinter.CompatibleConsumables.IsSKUCompatible(dz.SKU) &&
                   !LabelTypeService.CurrentLabelType.ExcludedSKUs.Contains(dz.LabelID) &&
                   !LabelTypeService.CurrentLabelType.ExcludedPrinters.Contains(
                       PrinterService.CurrentPrinter.DriverName);
        }

        /// <summary>
        /// Update 'Not inserted' object if Insterted cassette not same as selected one
        /// </summary>
        /// <param name="newCassette">Selected IDZConsumable</param>
        /// <returns>Cartridge Status Collection</returns>
        public PrinterStatusCollection UpdateInsertedCassetteStatus(DZConsumable newCassette)
        {
            // Makes a new collection on each call. It stays empty for a null cassette or one Equal
            // to the current SKU; otherwise it holds one missing-cartridge entry carrying the
            // current SKU rather than the new cassette.
            PrinterStatusCollection status = new PrinterStatusCollection();

            if (newCassette != null &&
                !newCassette.Equals(ConsumableService.CurrentSKU))
            {
                status.Add(new PrinterStatusInfo(PrintOptionsLoc.CartridgeMissingTitle,
                    PrintOptionsLoc.CartridgeMissingDESC, ConsumableService.CurrentSKU, false, false));
            }

            return status;
        }
    }
}
