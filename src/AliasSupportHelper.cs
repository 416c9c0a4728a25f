using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using System.ComponentModel;
using System.Reflection;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    /// <summary>
    /// Resolves localized grid texts for a property and decides whether that property can take an
    /// alias.
    /// </summary>
    public static class AliasSupportHelper
    {
        /// <summary>
        /// Gets the localized Displayed Name of the given parameter.
        /// </summary>
        /// <param name="instance"> Instance where the parameter is a member of.</param>
        /// <param name="propertyName"> Name of the Property, where the Displayed Name is requested.</param>
        /// <returns></returns>
        public static string GetLocalizedDisplayName(object instance, string propertyName)
        {
            // Precondition: instance is not null and has a public property named propertyName,
            // because the lookup result is dereferenced directly.
            var propertyDescriptor = instance.GetType().GetProperty(propertyName);
            var attributes = propertyDescriptor.GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), true);

            //All necessary Attributes for the the AliasSupport are localized or DisplayName described. If there is no such attribute, do the base class of the given attribute.
            if (attributes.Length == 0)
            {
                var baseType = instance.GetType().BaseType;
                // Walks up the base types until an attribute is found or object is reached, so the
                // most derived declaration with the attribute wins.
                while (baseType != typeof(object) && attributes.Length == 0)
                {
                    var baseProperty = baseType.GetProperty(propertyName);
                    // A base type without the property is skipped and the search continues further
                    // up the chain.
                    if (baseProperty != null)
                    {
                        attributes = baseType.GetProperty(propertyName).GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), true);
                    }

                    baseType = baseType.BaseType;
                }
            }

            // With no attribute anywhere in the chain, the result is an empty string, not null.
            if (attributes.Length > 0)
            {
                // If several attributes match, only the first one is used.
                return (attributes[0] as LocalizedDisplayNameAttribute).DisplayName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the localized description of the given parameter.
        /// </summary>
        /// <param name="instance"> Instance where the parameter is a member of.</param>
        /// <param name="propertyName"> Name of the Property, where the Displayed Name is requested.</param>
        /// <returns></returns>
        public static string GetLocalizedDescription(object instance, string propertyName)
        {
            // Same precondition and base type walk as GetLocalizedDisplayName, but for
            // LocalizedDescriptionAttribute.
            var propertyDescriptor = instance.GetType().GetProperty(propertyName);
            var attributes = propertyDescriptor.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), true);
     
            //All necessary Attributes for the the AliasSupport are localized or DisplayName described. If there is no such attribute, do the base class of the given attribute.

            if (attributes.Length == 0)
            {
                var baseType = instance.GetType().BaseType;
                while (baseType != typeof(object) && attributes.Length == 0)
                {
                    var baseProperty = baseType.GetProperty(propertyName);
                    if (baseProperty != null)
                    {
                        attributes = baseType.GetProperty(propertyName).GetCustomAttributes(typeof(LocalizedDescriptionAttribute), true);
                    }

                    baseType = baseType.BaseType;
                }
            }

            if (attributes.Length > 0)
            {
                return (attributes[0] as LocalizedDescriptionAttribute).Description;
            }

            return string.Empty;
        }

        /// <summary>
        /// A null instance or an unknown property name returns false instead of throwing.
        /// </summary>
        public static bool IsAliasSupported(object instance, string propertyName)
        {
            var propertyDescriptor = instance?.GetType().GetProperty(propertyName);

            if (propertyDescriptor == null)
            {
                return false;
            }

            // An explicit AllowAliasSupportAttribute decides on its own and overrides the
            // writability, ReadOnly and type checks below.
            if (propertyDescriptor.GetCustomAttribute(typeof(AllowAliasSupportAttribute)) != null)
            {
                var allowAliasAttribute = propertyDescriptor.GetCustomAttribute<AllowAliasSupportAttribute>();
                if (allowAliasAttribute != null)
                {
                    if (allowAliasAttribute.IsAliasAllowed)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            
            // Without that attribute, only writable properties that are not marked ReadOnly(true)
            // qualify.
            if (!propertyDescriptor.CanWrite)
            {
                return false;
            }

            if (propertyDescriptor.GetCustomAttribute(typeof(ReadOnlyAttribute)) != null)
            {
                var readonlyAttribute = propertyDescriptor.GetCustomAttribute<ReadOnlyAttribute>();
                if (readonlyAttribute.IsReadOnly == true)
                {
                    return false;
                }
            }


            // Only int, double, float, any enum, string and bool are accepted. Other types,
            // including nullable forms such as int?, return false.
            var desiredType = propertyDescriptor.PropertyType;      //the type of the property
            if (desiredType == typeof(int))
            {
                return true;
            }
            else if (desiredType == typeof(double))
            {
                return true;
            }
            else if (desiredType == typeof(float))
            {
                return true;
            }
            else if (propertyDescriptor.PropertyType.IsEnum)       //check if the property type is an enum type.
            { 
                return true;
            }
            else if (desiredType == typeof(string))
            {
                return true;
            }
            else if (desiredType == typeof(bool))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
