/*
 * Reads the locator's private _registered dictionary and _sync object through reflection. Register
 * snapshots a contract's current entry under that lock before replacing it, and Dispose undoes the
 * entries in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace Rhino.Tests.Main
{
    /// <summary>
    /// Registers instances in the process-wide service locator and, when disposed, puts back what each contract had
    /// before (or nothing), unless another test has registered its own since.
    /// </summary>
    public sealed class LocatorRegistrations : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly IDictionary Registered = (IDictionary)typeof(ServiceLocator).GetField("_registered", Private).GetValue(ServiceLocator.Instance);
        private static readonly object Sync = typeof(ServiceLocator).GetField("_sync", Private).GetValue(ServiceLocator.Instance);
        private readonly List<(Type contract, bool had, object before, object mine)> _made = new List<(Type, bool, object, object)>();

        public void Register<T>(T instance)
        {
            lock (Sync)
            {
                // "had" is recorded separately because the non-generic IDictionary indexer gives
                // null for a missing key, which would look the same as a null registration.
                _made.Add((typeof(T), Registered.Contains(typeof(T)), Registered[typeof(T)], instance));
            }
            ServiceLocator.Instance.RegisterInstance(instance);
        }

        public void Dispose()
        {
            lock (Sync)
            {
                // Reverse order handles repeated contracts. If A and then B are registered for T,
                // undoing B puts back A, and undoing A (now current again) puts back whatever T
                // had at first.
                for (int i = _made.Count - 1; i >= 0; i--)
                {
                    var (contract, had, before, mine) = _made[i];
                    // If the current entry is no longer this instance, another test has registered
                    // since, so its entry is left alone.
                    if (!ReferenceEquals(Registered[contract], mine)) continue;
                    if (had) Registered[contract] = before;
                    else Registered.Remove(contract);
                }
            }
        }
    }
}
