/*
 * Plain data holder for one print's usage figures: user id, consent, label count, paper, driver,
 * print action and counts of image, shape and text objects.
 */
namespace DYMO.Rhino.Common.HelperClasses
{
    public class DYMOPrintAnalytics
    {
        public string UniqueUserID { get; set; }

        /// <summary>
        /// Whether the user agreed to send usage data.
        /// </summary>
        public bool SendData { get; set; }

        public int NumberOfLabelsPrinted { get; set; }

        public string PaperName { get; set; }

        public string PrinterDriverName { get; set; }

        public EPrintAction PrintAction { get; set; }

        public int NumberImageObjects { get; set; }

        public int NumberShapeObjects { get; set; }

        public int NumberTextObjects { get; set; }
    }
}
