/*
 * Two margin sources: one asks the SKU service for its current SKU on every read, the other keeps
 * the SKU it was constructed with. Both compute the margin through
 * LabelFactoryHelper.GetCurrentMargin.
 */
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Labels.LabelFactories;

namespace DYMO.Rhino.Common.Labels
{
    /// <summary>
    /// The margins of the SKU service's current SKU.
    /// </summary>
    public class ServiceMarginSource : ICurrentMarginSource
    {
        /// <summary>
        /// Lazy, so the service is located only on the first margin read.
        /// </summary>
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();

        public Thickness CurrentMargin => LabelFactoryHelper.GetCurrentMargin(_consumableService.Value.CurrentSKU);
    }

    public class ParameterMarginSource : ICurrentMarginSource
    {
        private readonly IConsumable _sku;

        public ParameterMarginSource(IConsumable sku)
        {
            _sku = sku;
        }

        public Thickness CurrentMargin => LabelFactoryHelper.GetCurrentMargin(_sku);
    }
}
