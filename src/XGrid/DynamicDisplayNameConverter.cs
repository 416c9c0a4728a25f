using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{

    /// <summary>
    /// Der DynamicDisplayNameConverter hängt an ein <see cref="PropertyDescriptor"/>s Objektes (welches einen 'readonly' anzeigt) einen anzuzeigenden Text an.
    /// </summary>
    public class DynamicDisplayNameConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Gets the properties. (<see cref="T:System.ComponentModel.TypeConverter"/>)
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to get the properties for.</param>
        /// <param name="attributes">An array of <see cref="T:System.Attribute"></see> objects that describe the properties.</param>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.PropertyDescriptorCollection"></see> with the properties that are exposed for this data type, or null if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Hole die PropertyDescriptors
            var pc = base.GetProperties(context, value, attributes);
            // Properties are matched by name. Unlisted ones pass through unchanged.
            var props = new List<PropertyDescriptor>(pc.Count);

            foreach (PropertyDescriptor baseProperty in pc)
            {
                string property = baseProperty.Name;

                switch (property)
                {
                    // The label becomes "Offset 'Owner'". For example, Label_Offset "Offset" and
                    // owner "Road 1" give "Offset 'Road 1'".
                    case "LeftSceneryOffset":
                        {
                            string displayValue = Resources.Label_Offset + " '";

                            VMJunctionConnectionPoint innerObject = null;
                            // Only a VMJunctionBorder yields a connection point. For any other
                            // value, both offset properties are left out.
                            if (value is VMJunctionBorder) { innerObject = (value as VMJunctionBorder).VmJunctionConnectionPoint; }

                            VMJunctionConnectionPoint vmJcp = innerObject;

                            if (vmJcp != null && vmJcp.EncapsulatedObject != null && vmJcp.EncapsulatedObject is JunctionConnectionPoint)
                            {
                                JunctionConnectionPoint jcp = vmJcp.EncapsulatedObject as JunctionConnectionPoint;
                                // The owner is found through the model's Next connection. If any
                                // link in the chain is null, the property is not added and
                                // disappears from the grid.
                                if (jcp.Next != null && jcp.Next.CounterPart != null && jcp.Next.CounterPart.Owner != null)
                                {
                                    displayValue += jcp.Next.CounterPart.Owner.Name + "'";
                                    props.Add(new DisplayNamePropertyDescriptor(baseProperty, displayValue));
                                }
                            }
                        } break;

                    case "RightSceneryOffset":
                        {
                            string displayValue = Resources.Label_Offset + " '";

                            VMJunctionConnectionPoint innerObject = null;
                            if (value is VMJunctionBorder) { innerObject = (value as VMJunctionBorder).VmJunctionConnectionPoint; }

                            VMJunctionConnectionPoint vmJcp = innerObject;

                            // The right side reads CounterPart on the view model directly, not
                            // through Next as the left side does. A missing link also removes the
                            // property.
                            if (vmJcp != null && vmJcp.CounterPart != null && vmJcp.CounterPart.Owner != null)
                            {
                                displayValue += vmJcp.CounterPart.Owner.Name + "'";
                                props.Add(new DisplayNamePropertyDescriptor(baseProperty, displayValue));
                            }
                        } break;

                    default:
                        props.Add(baseProperty);
                        break;
                }
            }

            // The collection is read-only. Its order follows the base properties, minus any
            // offsets that were dropped.
            return new PropertyDescriptorCollection(props.ToArray(), true);
        }
    }

}
