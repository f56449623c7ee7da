// Stand-in for the maker's cross-platform library (DYMO.CrossPlatform.Common.ServiceLocator): finds the classes marked
// [DYMOExport]/[DYMOServiceExport] (and MEF [Export]) in the program's assemblies and hands out their instances.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
    /// <summary>
    /// The program's service locator. It looks through the program's assemblies: those loaded when it is
    /// first asked, the application's own assemblies its entry assembly references (from the program
    /// folder), every assembly loaded later (e.g. plug-ins a MEF catalog loads), and those handed to
    /// <see cref="RegisterAssembly"/>. An instance given to <see cref="RegisterInstance{T}"/> wins over
    /// exported classes for its contract.
    /// </summary>
    public class ServiceLocator
    {
        private static readonly Lazy<ServiceLocator> _instance = new Lazy<ServiceLocator>(() => new ServiceLocator());

        private readonly object _sync = new object();
        private readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();
        private readonly List<Assembly> _pending = new List<Assembly>();
        private readonly List<ExportEntry> _exports = new List<ExportEntry>();
        private readonly Dictionary<Type, object> _registered = new Dictionary<Type, object>();
        private readonly Dictionary<Type, object> _shared = new Dictionary<Type, object>();
        private readonly HashSet<Type> _creating = new HashSet<Type>();

        public static ServiceLocator Instance
        {
            get { return _instance.Value; }
        }

        protected ServiceLocator()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => AddAssembly(e.LoadedAssembly);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                AddAssembly(assembly);
            AddReferencedAssemblies(Assembly.GetEntryAssembly());
        }

        /// <summary>Adds an assembly whose exported classes the locator hands out.</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            AddAssembly(assembly);
        }

        /// <summary>Makes the locator hand out this instance for contract T.</summary>
        public void RegisterInstance<T>(T instance)
        {
            lock (_sync)
            {
                _registered[typeof(T)] = instance;
            }
        }

        /// <summary>The service for contract T, found when the value is first read.</summary>
        public Lazy<T> CreateServiceFromInterface<T>()
        {
            return new Lazy<T>(() => (T)Resolve(typeof(T), false));
        }

        /// <summary>The implementation of contract T, shared or new as its export says.</summary>
        public T CreateTypeFromInterface<T>()
        {
            return (T)Resolve(typeof(T), false);
        }

        /// <summary>
        /// An instance of T: as its export says when T is exported, otherwise a new instance of the class T.
        /// </summary>
        public T CreateType<T>()
        {
            return (T)Resolve(typeof(T), true);
        }

        /// <summary>All implementations of contract T, each made when its value is first read.</summary>
        public IEnumerable<Lazy<T>> CreateMany<T>()
        {
            return FindExports(typeof(T))
                .Select(entry => new Lazy<T>(() => (T)GetInstance(entry)))
                .ToList();
        }

        /// <summary>Finds the instance for a contract, or throws when nothing provides it.</summary>
        internal object Resolve(Type contract, bool createUnexported)
        {
            lock (_sync)
            {
                object registered;
                if (_registered.TryGetValue(contract, out registered))
                    return registered;
            }

            List<ExportEntry> exports = FindExports(contract);
            ExportEntry entry = exports.FirstOrDefault(e => e.IsDefault) ?? exports.FirstOrDefault();
            if (entry != null)
                return GetInstance(entry);

            if (createUnexported && !contract.IsAbstract && !contract.IsInterface)
                return Create(contract);

            throw new InvalidOperationException(
                string.Format("No class is exported for {0} and no instance of it is registered.", contract.FullName));
        }

        /// <summary>All exports of a contract; DYMO exports come before MEF exports.</summary>
        internal List<ExportEntry> FindExports(Type contract)
        {
            lock (_sync)
            {
                ScanPending();
                return _exports.Where(e => e.Contract == contract).OrderBy(e => e.IsMef).ToList();
            }
        }

        internal object GetInstance(ExportEntry entry)
        {
            if (!entry.IsSingleInstance)
                return Create(entry.Implementation);

            lock (_sync)
            {
                object shared;
                if (!_shared.TryGetValue(entry.Implementation, out shared))
                {
                    shared = Create(entry.Implementation);
                    _shared[entry.Implementation] = shared;
                }
                return shared;
            }
        }

        private object Create(Type type)
        {
            lock (_sync)
            {
                if (!_creating.Add(type))
                    throw new InvalidOperationException(
                        string.Format("Making {0} asks for itself again while it is being made.", type.FullName));
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            finally
            {
                lock (_sync)
                {
                    _creating.Remove(type);
                }
            }
        }

        private void AddAssembly(Assembly assembly)
        {
            if (assembly == null || assembly.IsDynamic)
                return;
            lock (_sync)
            {
                if (!_scanned.Contains(assembly) && !_pending.Contains(assembly))
                    _pending.Add(assembly);
            }
        }

        /// <summary>Loads the application's own assemblies (those in the program folder) the entry assembly reaches.</summary>
        private void AddReferencedAssemblies(Assembly root)
        {
            if (root == null)
                return;
            string folder = AppContext.BaseDirectory;
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { root.GetName().Name };
            var queue = new Queue<Assembly>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                foreach (AssemblyName reference in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(reference.Name) || !File.Exists(Path.Combine(folder, reference.Name + ".dll")))
                        continue;
                    try
                    {
                        Assembly loaded = Assembly.Load(reference);
                        AddAssembly(loaded);
                        queue.Enqueue(loaded);
                    }
                    catch (Exception ex) when (ex is FileNotFoundException || ex is FileLoadException || ex is BadImageFormatException)
                    {
                    }
                }
            }
        }

        private void ScanPending()
        {
            while (_pending.Count > 0)
            {
                Assembly assembly = _pending[0];
                _pending.RemoveAt(0);
                if (_scanned.Add(assembly))
                    _exports.AddRange(ScanAssembly(assembly));
            }
        }

        private static IEnumerable<ExportEntry> ScanAssembly(Assembly assembly)
        {
            // Only an assembly that references this one or MEF can carry the export attributes.
            if (assembly != typeof(ServiceLocator).Assembly && !assembly.GetReferencedAssemblies().Any(reference =>
                    reference.Name == typeof(ServiceLocator).Assembly.GetName().Name ||
                    reference.Name == typeof(ExportAttribute).Assembly.GetName().Name))
                return Enumerable.Empty<ExportEntry>();

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }

            var found = new List<ExportEntry>();
            foreach (Type type in types)
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters)
                    continue;
                try
                {
                    foreach (DYMOExportAttribute export in type.GetCustomAttributes<DYMOExportAttribute>(false))
                        found.Add(new ExportEntry(export.ContractType, type, export.IsSingleInstance, export.IsDefaultInterface, false));

                    foreach (ExportAttribute export in type.GetCustomAttributes<ExportAttribute>(false))
                    {
                        PartCreationPolicyAttribute policy = type.GetCustomAttribute<PartCreationPolicyAttribute>(false);
                        bool shared = policy == null || policy.CreationPolicy != CreationPolicy.NonShared;
                        found.Add(new ExportEntry(export.ContractType ?? type, type, shared, true, true));
                    }
                }
                catch (Exception ex) when (ex is TypeLoadException || ex is FileNotFoundException || ex is FileLoadException)
                {
                    // A class whose attributes need an assembly this machine lacks is not handed out.
                }
            }
            return found;
        }

        /// <summary>One exported class for one contract.</summary>
        internal class ExportEntry
        {
            public ExportEntry(Type contract, Type implementation, bool isSingleInstance, bool isDefault, bool isMef)
            {
                Contract = contract;
                Implementation = implementation;
                IsSingleInstance = isSingleInstance;
                IsDefault = isDefault;
                IsMef = isMef;
            }

            public Type Contract { get; }
            public Type Implementation { get; }
            public bool IsSingleInstance { get; }
            public bool IsDefault { get; }
            public bool IsMef { get; }
        }
    }
}
