using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Wraps a <see cref="PropertyDescriptor"/> and adds attributes to it (e.g. another category or an appearance),
    /// everything else is passed to the wrapped descriptor.
    /// </summary>
    public class AddAttributePropertyDescriptor : PropertyDescriptor
    {
        #region Private Fields
        /// <summary>
        /// Receives every value call and every type or read-only query.
        /// </summary>
        private readonly PropertyDescriptor parent;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="AddAttributePropertyDescriptor"/>.
        /// </summary>
        /// <param name="parent">The property descriptor to wrap.</param>
        public AddAttributePropertyDescriptor(PropertyDescriptor parent)
            : base(parent)
        {
            // base(parent) copies the parent's name and attributes, so AttributeArray starts from
            // the parent's attributes.
            this.parent = parent;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an attribute to the property. It replaces the attributes of the same kind the property carries
        /// (an added <see cref="CategoryAttribute"/> replaces the category, for example).
        /// </summary>
        /// <param name="attribute">The attribute to add.</param>
        public void AddAttribute(Attribute attribute)
        {
            // Drops any attribute whose type is the new attribute's type or a base of it, or whose
            // TypeId matches. For example, adding a CategoryAttribute removes the old category.
            // Attributes that allow several instances override TypeId, so only the matching one is
            // removed.
            List<Attribute> attributes = AttributeArray.Where(item => !item.GetType().IsInstanceOfType(attribute) && !item.TypeId.Equals(attribute.TypeId)).ToList();
            attributes.Add(attribute);
            // Assigning AttributeArray discards the cached AttributeCollection, so Attributes
            // reflects the new set.
            AttributeArray = attributes.ToArray();
        }

        #endregion

        #region Abstract functions

        /// <inheritdoc/>
        public override Type ComponentType
        {
            get { return parent.ComponentType; }
        }

        /// <inheritdoc/>
        public override bool IsReadOnly
        {
            get { return parent.IsReadOnly; }
        }

        /// <inheritdoc/>
        public override Type PropertyType
        {
            get { return parent.PropertyType; }
        }

        /// <inheritdoc/>
        public override bool CanResetValue(object component)
        {
            return parent.CanResetValue(component);
        }

        /// <inheritdoc/>
        public override object GetValue(object component)
        {
            return parent.GetValue(component);
        }

        /// <inheritdoc/>
        public override void ResetValue(object component)
        {
            parent.ResetValue(component);
        }

        /// <inheritdoc/>
        public override void SetValue(object component, object value)
        {
            parent.SetValue(component, value);
        }

        /// <inheritdoc/>
        public override bool ShouldSerializeValue(object component)
        {
            return parent.ShouldSerializeValue(component);
        }

        #endregion
    }
}
