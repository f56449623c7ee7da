/*
 * Builds a bindable list with one PrintingQualityWrapper per EPrintQualityOption value; each
 * wrapper exposes its option and the option's localized description for display.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.Rhino.Common.Enums;
using DYMO.Common;

namespace DYMO.Rhino.Common.HelperClasses
{
    public static class PrintingQualityHelper
    {
        public static ObservableCollection<PrintingQualityWrapper> CreatePrintingQualityList()
        {
            var list = new ObservableCollection<PrintingQualityWrapper>();
            foreach (var option in Enum.GetValues(typeof(EPrintQualityOption)))
            {
                list.Add(new PrintingQualityWrapper((EPrintQualityOption)option));
            }

            return list;
        }
    }

    public class PrintingQualityWrapper
    {
        /// <summary>
        /// Set only in the constructor, so a wrapper always stands for one fixed option.
        /// </summary>
        public EPrintQualityOption Quality_Type { get; private set; }

        public PrintingQualityWrapper(EPrintQualityOption type)
        {
            Quality_Type = type;
        }

        public string Localized_Quality_Type
        {
            get 
            {
                return Tools.GetLocalizedDescription(Quality_Type);
            }
        }

        /// <summary>
        /// Matches Localized_Quality_Type, so a control that falls back to ToString still shows
        /// localized text.
        /// </summary>
        public override string ToString()
        {
            return Tools.GetLocalizedDescription(Quality_Type);
        }
    }
}
