/*
 * Lets an action-button attribute take its description from a resource class instead of showing
 * the literal key.
 */
using System;
using System.Reflection;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    class ExtendedActionButtonAttribute : ActionButtonAttribute
    {
        public ExtendedActionButtonAttribute(string DescriptionKey, Type ResourceType = null, ActionButtonType type = ActionButtonType.Default) : base(DescriptionKey, type)
        {
            if (ResourceType != null)
            {
                // Reads the static property named by the key; if no such property exists, pInfo is
                // null and the next line throws.
                PropertyInfo pInfo = ResourceType.GetProperty(DescriptionKey);
                Description = (string) pInfo.GetValue(pInfo.DeclaringType, null);
            }
        }
    }
}
