/*
 * Reads and edits properties of the current label, such as orientation, outline and length, and
 * reports what the current consumable and printer allow. Each member reads the current label, SKU
 * or printer from a lazily resolved service at the moment it is called, so nothing is cached
 * between calls.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces.Services;
using System;

namespace DYMO.Rhino.Common.HelperClasses
{
    public class LabelHelper
    {
        #region Services

        private readonly Lazy<ILabelService> _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>();
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IPrinterService> _printerService = ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>();

        #endregion

        #region Services

        private ISKUService ConsumableService
        {
            get { return _consumableService.Value; }
        }

        private ILabelService LabelService
        {
            get { return _labelService.Value; }
        }

        private IPrinterService PrinterService
        {
            get { return _printerService.Value; }
        }

        #endregion

        #region Properties

        private IConsumable CurrentSku
        {
            get
            {
                return ConsumableService.CurrentSKU;
            }
        }

        private DieCutPaperInfo DieCutPaperInfo
        {
            // This cast succeeds only for a die-cut label; LabelLength reads it only in its
            // DieCutLabel case.
            get { return ((DieCutLabel)LabelService.CurrentLabel).LabelInfo.CustomPaperInfo; }
        }

        public DYMO.Common.PaperOrientation Orientation
        {
            get
            {
                // With no current label, the SKU's default orientation is returned.
                var paperOrientation = CurrentSku.DefaultOrientation;

                if (LabelService.CurrentLabel != null)
                {
                    paperOrientation = LabelService.CurrentLabel.PaperOrientation;
                }
                
                return paperOrientation;
            }

            set
            {
                // Without a current label, or with an unchanged value, the setter does nothing, so
                // the label is not written with an equal value.
                if (LabelService.CurrentLabel != null && value != LabelService.CurrentLabel.PaperOrientation)
                {                    
                    LabelService.CurrentLabel.PaperOrientation = value;
                }
            }
        }

        public bool OutlineLabel
        {
            get
            {
                // Unlike Orientation, both accessors assume a current label exists.
                return LabelService.CurrentLabel.IsOutlined;
            }

            set
            {
                LabelService.CurrentLabel.IsOutlined = value;
            }
        }

        public double LabelLength
        {
            get
            {
                // A die-cut label reports its paper height, a continuous label its set length, and
                // any other label, or none, reports 0.
                switch (LabelService.CurrentLabel)
                {
                    case DieCutLabel _:
                        return DieCutPaperInfo.Size.Height;
                    case ContinuousLabel continuousLabel:
                        return continuousLabel.ContinuousLabelLength;
                    default:
                        return 0;
                }
            }
        }

        public bool CanChangeLength
        {
            get
            {
                return !CurrentSku.IsDieCut;
            }
        }

        public bool CanHaveSymmetericLabel
        {
            get
            {
                // Symmetric labels need a non-die-cut SKU and a current printer whose driver name
                // is not "RHINO 6000"; the auto-layout variant below checks only the driver name.
                return !CurrentSku.IsDieCut && PrinterService.CurrentPrinter.DriverName != "RHINO 6000";
            }
        }

        public bool CanHaveSymmetericLabelOnAutoLayout
        {
            get
            {
                return PrinterService.CurrentPrinter.DriverName != "RHINO 6000";
            }
        }
        #endregion
    }
}
