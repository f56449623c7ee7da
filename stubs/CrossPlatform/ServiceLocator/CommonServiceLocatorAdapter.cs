// Stand-in for the maker's cross-platform library: points CommonServiceLocator's ServiceLocator.Current
// (Microsoft.Practices.ServiceLocation) at the program's service locator.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
    /// <summary>
    /// Serves Microsoft.Practices.ServiceLocation.ServiceLocator.Current from the program's locator. The start
    /// sets it with <c>Microsoft.Practices.ServiceLocation.ServiceLocator.SetLocatorProvider(() => adapter)</c>.
    /// </summary>
    public class CommonServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly ServiceLocator _locator;

        public CommonServiceLocatorAdapter(ServiceLocator locator)
        {
            _locator = locator;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            if (key != null)
                throw new InvalidOperationException(string.Format("No export is named '{0}'.", key));
            return _locator.Resolve(serviceType, true);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _locator.FindExports(serviceType).Select(_locator.GetInstance).ToList();
        }
    }
}
