/*
 * Holds one lazily created instance that owns a single ServiceProvider. Each static property looks
 * up a service by the GUID of an interface type and converts the result with "as" to the
 * property's type. A missing service gives null, and so does a registered object that does not
 * implement the target type.
 */
using System;
using torneTec.Common.ServiceProvider;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    [Serializable]
    public class ServiceProviderAdapter
    {
        private static ServiceProviderAdapter m_instance;
        private ServiceProvider m_serviceProvider;

        /// <summary>
        /// Private, so GetInstance is the only way to obtain an adapter and its provider.
        /// </summary>
        private ServiceProviderAdapter()
        {
            m_serviceProvider = new ServiceProvider();
        }

        /// <summary>
        /// The first call creates the instance, and every later call returns that same instance and
        /// its provider.
        /// </summary>
        public static ServiceProviderAdapter GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new ServiceProviderAdapter();
            }
            return m_instance;
        }

        /// <summary>
        /// The provider field is set only in the constructor, so the null check passes once the
        /// instance exists, and the result depends on the lookup and the cast.
        /// </summary>
        public static torneTec.Common.Configuration.IEnvironmentAccessor EnvironmentAccessor
        {
            get
            {
                if (GetInstance().ServiceProvider != null)
                {
                    return GetInstance().ServiceProvider.GetService(typeof(torneTec.Common.Configuration.IEnvironmentAccessor).GUID) as torneTec.Common.Configuration.IEnvironmentAccessor;
                }
                return null;
            }
        }

        public static torneTec.Common.HelpAccess.IHelpManager HelpManager
        {
            get
            {
                return GetInstance().ServiceProvider.GetService(typeof(torneTec.Common.HelpAccess.IHelpManager).GUID) as torneTec.Common.HelpAccess.IHelpManager;
            }
        }

        public static torneTec.Common.Keyboard.IKeyboardManager KeyboardManager
        {
            get
            {
                if (GetInstance().ServiceProvider != null)
                {
                    return GetInstance().ServiceProvider.GetService(typeof(torneTec.Common.Keyboard.IKeyboardManager).GUID) as torneTec.Common.Keyboard.IKeyboardManager;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up the service registered under the IProfile GUID but returns it only if it also
        /// implements IProfile2; otherwise the result is null.
        /// </summary>
        public static torneTec.Common.Serialization.IProfile2 Profile
        {
            get
            {
                return GetInstance().ServiceProvider.GetService(typeof(torneTec.Common.Serialization.IProfile).GUID) as torneTec.Common.Serialization.IProfile2;
            }
        }
        /// <summary>
        /// Looks up the service by the IXGrid GUID and casts it to IXGrid2, the same pattern
        /// Profile uses.
        /// </summary>
        public static torneTec.Visualization.PropertyGrid.IXGrid2 XGrid
        {
            get
            {
                if (GetInstance().ServiceProvider != null)
                {
                    return GetInstance().ServiceProvider.GetService(typeof(torneTec.Visualization.PropertyGrid.IXGrid).GUID) as torneTec.Visualization.PropertyGrid.IXGrid2;
                }
                return null;
            }
        }

        public torneTec.Common.ServiceProvider.ServiceProvider ServiceProvider { get { return m_serviceProvider; } }

        /// <summary>
        /// Looks up the service by the IXFApplication GUID and returns it as _Application, or null
        /// when the cast fails.
        /// </summary>
        public static torneTec.XDeskFrameLib2._Application _Application
        {
            get
            {
                return GetInstance().ServiceProvider.GetService(typeof(torneTec.XDeskFrameLib2.IXFApplication).GUID) as torneTec.XDeskFrameLib2._Application;
            }
        }
    }
}
