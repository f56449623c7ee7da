// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Common.ServiceLocator): export attributes the locator reads.
using System;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
    /// <summary>
    /// Marks a class the service locator hands out for <see cref="ContractType"/>. With isSingleInstance
    /// every request gets one shared instance, otherwise a new one. A non-default export is only handed
    /// out among all implementations (CreateMany), or when no default one exists.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DYMOExportAttribute : Attribute
    {
        public DYMOExportAttribute(Type contractType, bool isSingleInstance = true, bool isDefaultInterface = true)
        {
            ContractType = contractType;
            IsSingleInstance = isSingleInstance;
            IsDefaultInterface = isDefaultInterface;
        }

        public Type ContractType { get; }

        public bool IsSingleInstance { get; }

        public bool IsDefaultInterface { get; }
    }

    /// <summary>Marks a service: one shared instance, the default implementation of its contract.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DYMOServiceExportAttribute : DYMOExportAttribute
    {
        public DYMOServiceExportAttribute(Type contractType)
            : base(contractType, true, true)
        {
        }
    }
}
