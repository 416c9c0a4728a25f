using System;
using System.ComponentModel;
using System.Linq;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// An DisplayNamePropertyDescriptor can be used to append an attribute DisplayName (e.g: [DisplayName]) to an specified PropertyDescriptor object.
    /// </summary>
    public class DisplayNamePropertyDescriptor : PropertyDescriptor
    {
        #region Private Fields
        /// <summary>
        /// This object supplies the label. Its ToString is read on every DisplayName call.
        /// </summary>
        private readonly object value;
        /// <summary>
        /// Every member except DisplayName forwards to this descriptor, so value access, events and
        /// the converter behave exactly as on the wrapped property.
        /// </summary>
        private readonly PropertyDescriptor parent;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of DisplayNamePropertyDescriptor.
        /// </summary>
        public DisplayNamePropertyDescriptor(PropertyDescriptor parent, object value)
            : base(parent)
        {
            // value must be assigned before the attribute line below. That line reads the
            // overridden DisplayName, which calls value.ToString(), so a null value throws here.
            this.parent = parent;
            this.value = value;
            //Add 'DisplayName'-Attribute. 
            AttributeArray = AttributeArray.Concat(new [] {new DisplayNameAttribute(DisplayName)}).ToArray();
        }

        #endregion

        #region Abstract functions

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Type"/> that represents the type of component this property is bound to. When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)"/> methods are invoked, the object specified might be an instance of this type.
        /// </returns>
        public override Type ComponentType
        {
            // The component type stays the parent's, so the grid binds this descriptor to the same
            // objects.
            get { return parent.ComponentType; }
        }

        /// <summary>
        /// Gets the converter for this property.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.TypeConverter"/> that is used to convert the <see cref="T:System.Type"/> of this property.
        /// </returns>
        public override TypeConverter Converter
        {
            // The parent's converter is kept, so nested expansion and text formatting are
            // unchanged under the new label.
            get { return parent.Converter; }
        }

        /// <summary>
        /// Gets the description of the member, as specified in the <see cref="T:System.ComponentModel.DescriptionAttribute"/>.
        /// </summary>
        /// <returns>
        /// The description of the member. If there is no <see cref="T:System.ComponentModel.DescriptionAttribute"/>, the property value is set to the default, which is an empty string ("").
        /// </returns>
        public override string Description
        {
            get { return parent.Description; }
        }

        /// <summary>
        /// Gets the name that can be displayed in a window, such as a Properties window.
        /// </summary>
        /// <returns>
        /// The name to display for the member.
        /// </returns>
        public override string DisplayName
        {
            // This is the only member that differs from the parent. It is evaluated on each call,
            // so a mutable value object can change the label later.
            get { return value.ToString(); }
        }

        /// <summary>
        /// Gets a value indicating whether this property is read-only.
        /// </summary>
        /// <returns>
        /// true if the property is read-only; otherwise, false.
        /// </returns>
        public override bool IsReadOnly
        {
            // A read-only parent stays read-only under the new label.
            get { return parent.IsReadOnly; }
        }

        /// <summary>
        /// Gets the name of the member.
        /// </summary>
        /// <returns>
        /// The name of the member.
        /// </returns>
        public override string Name
        {
            // Name stays the parent's, so lookups and filters by property name still find this
            // property.
            get { return parent.Name; }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Type"/> that represents the type of the property.
        /// </returns>
        public override Type PropertyType
        {
            get { return parent.PropertyType; }
        }

        /// <summary>
        /// Gets a value indicating whether this object supports change notifications.
        /// </summary>
        /// <returns>
        /// true if this object support the <see cref="E:System.ComponentModel.PropertyDescriptor.AddValueChanged(System.Object,System.EventHandler)"/> or <see cref="E:System.ComponentModel.PropertyDescriptor.RemoveValueChanged(System.Object,System.EventHandler)"/> methods; otherwise, false.
        /// </returns>
        public override bool SupportsChangeEvents
        {
            get { return parent.SupportsChangeEvents; }
        }

        /// <summary>
        /// When overridden in a derived class, adds a handler to the value changed event for the component.
        /// </summary>
        /// <param name="component">The component to add the handler for.</param>
        /// <param name="handler">The delegate to add as a listener.</param>
        public override void AddValueChanged(object component, EventHandler handler)
        {
            parent.AddValueChanged(component, handler);
        }

        /// <summary>
        /// When overridden in a derived class, returns whether resetting an object changes its value.
        /// </summary>
        /// <param name="component">The component to test for reset capability.</param>
        /// <returns>
        /// true if resetting the component changes its value; otherwise, false.
        /// </returns>
        public override bool CanResetValue(object component)
        {
            return parent.CanResetValue(component);
        }

        /// <summary>
        /// Gets the child properties of the specified object.
        /// </summary>
        /// <param name="instance">The object to get the child properties for.</param>
        /// <param name="filter">An array of each <see cref="T:System.Attribute"/> to use as a filter.</param>
        /// <returns>
        /// The child properties of the specified object.
        /// </returns>
        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            return parent.GetChildProperties(instance, filter);
        }

        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        /// <returns>
        /// The value of a property for a given component.
        /// </returns>
        /// <param name="component">The component with the property for which to retrieve the value. </param>
        public override object GetValue(object component)
        {
            // Reads and writes go straight to the parent, so relabelling never copies or caches
            // the property value.
            return parent.GetValue(component);
        }

        /// <summary>
        /// When overridden in a derived class, removes a value-changed event handler for a specified component.
        /// </summary>
        /// <param name="component">The component to remove the handler for.</param>
        /// <param name="handler">The delegate to remove as a listener.</param>
        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            parent.RemoveValueChanged(component, handler);
        }

        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be reset to the default value.</param>
        public override void ResetValue(object component)
        {
            parent.ResetValue(component);
        }

        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {
            parent.SetValue(component, value);
        }

        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        /// <returns>
        /// true if the property should be persisted; otherwise, false.
        /// </returns>
        /// <param name="component">The component with the property to be examined for persistence.</param>
        public override bool ShouldSerializeValue(object component)
        {
            // Persistence follows the parent, so relabelling does not change what is serialised.
            return parent.ShouldSerializeValue(component);
        }
        #endregion
    }

}
