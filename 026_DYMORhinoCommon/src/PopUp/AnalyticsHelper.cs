/*
 * Writes print events as query-string style text to the logging service at Info level.
 * TrackPrintEvent first checks that the user agreed to send data, while TrackEvent logs whatever
 * it is given. The logger is taken lazily from the service locator when the first event is logged.
 */
using System;
using System.Globalization;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.HelperClasses;

namespace DYMO.Rhino.Common.PopUp
{
    public class AnalyticsHelper : ISendAnalytics
    {
        private readonly Lazy<IDYMOLogging> _logger = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOLogging>();

        /// <summary>
        /// Sends the event only when the user agreed to data collection.
        /// </summary>
        public void TrackPrintEvent(DYMOPrintAnalytics analytics)
        {
            if (analytics == null || !analytics.SendData)
            {
                return;
            }
            TrackEvent(analytics);
        }

        public void TrackEvent(DYMOPrintAnalytics analytics)
        {
            _logger.Value.Info(FormatEvent(analytics));
        }

        public static string FormatEvent(DYMOPrintAnalytics analytics)
        {
            // The hit type, category and platform are fixed; every other field comes from the
            // analytics object. Invariant culture keeps the numbers in one form on every locale.
            return string.Format(CultureInfo.InvariantCulture,
                "t={0}&ec={1}&ea={2}&platform={3}&cid={4}&labels={5}&paper={6}&printer={7}&text={8}&shapes={9}&images={10}",
                EHitType.@event, EEventCategory.Dymo_ID_Print, analytics.PrintAction, EPlatform.Desktop, analytics.UniqueUserID,
                analytics.NumberOfLabelsPrinted, analytics.PaperName, analytics.PrinterDriverName,
                analytics.NumberTextObjects, analytics.NumberShapeObjects, analytics.NumberImageObjects);
        }
    }
}
