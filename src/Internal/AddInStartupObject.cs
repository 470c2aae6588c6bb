/*
 * Keeps one process-wide instance of the add-in entry point and collects the host hook objects
 * passed to Initialize, so other code can fetch a hook by type through GetHook. The first
 * Initialize call makes its instance the singleton and returns true. Later calls add their hook to
 * the singleton's list only if it is not already there, and return false. Shutdown clears the
 * static reference, after which GetHook returns null until Initialize runs again.
 */
using ESRI.ArcGIS.Desktop.AddIns;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace SyreRia.Internal
{
    [DebuggerNonUserCode]
    [StartupObject]
    public sealed class AddInStartupObject : AddInEntryPoint
    {
        private static AddInStartupObject _sAddInHostManager;
        private List<object> m_addinHooks = null;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public AddInStartupObject()
        {
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool Initialize(object hook)
        {
            bool createSingleton = _sAddInHostManager == null;
            if (createSingleton)
            {
                _sAddInHostManager = this;
                m_addinHooks = new List<object>();
                m_addinHooks.Add(hook);
            }
            else if (!_sAddInHostManager.m_addinHooks.Contains(hook))
            {
                _sAddInHostManager.m_addinHooks.Add(hook);
            }
            return createSingleton;
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void Shutdown()
        {
            _sAddInHostManager = null;
            m_addinHooks = null;
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal static T GetHook<T>() where T : class
        {
            if (_sAddInHostManager != null)
            {
                foreach (object hook in _sAddInHostManager.m_addinHooks)
                {
                    // Hooks are scanned in the order they were registered, so when several match
                    // T, the earliest one is returned.
                    if (hook is T)
                        return hook as T;
                }
            }
            return default(T);
        }

        public static AddInStartupObject GetThis()
        {
            return _sAddInHostManager;
        }
    }
}
