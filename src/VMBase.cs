/*
 * Base for view models shown in the property grid: it raises property and object change events,
 * acts as its own type descriptor and builds per-property context menus. The property list comes
 * from reflection over the object, passed through the overridable FilterModify, which can wrap or
 * drop each entry. ModifyContextMenuItems likewise lets subclasses fill a menu that
 * GetContextMenuItems hands to the grid. Dispose is left to each subclass.
 */
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    [Serializable]
    public abstract class VMBase : INotifyPropertyChanged, INotifyObjectChanged, ICustomTypeDescriptor, ISupportsCustomContextMenu, IDisposable
    {
        /// <summary>
        /// Not serialized, so runtime subscribers are not written out with the view model.
        /// </summary>
        [field: NonSerialized]
        public event ObjectChangedEventHandler ObjectChanged;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods

        /// <summary>
        /// Modifies the PropertyDescriptor (for example add Attribute, filtering property e.t.c)
        /// </summary>
        /// <param name="originalPropertydescriptor"> The PropertyDescriptor to be modified</param>
        /// <returns>The modified PropertyDescriptor, if null the property would not be shown in the property grid.</returns>
        protected virtual PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            return originalPropertydescriptor;
        }

        /// <summary>
        /// Raised with empty args; subscribers learn only that something on this object changed.
        /// </summary>
        protected void FireObjectChangedEvent()
        {
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void FirePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Empty by default, so a subclass that adds nothing yields no menu at all.
        /// </summary>
        protected virtual void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
        }

        #endregion

        #region ICustomTypeDescriptor Member
        /// <summary>
        /// The true argument makes TypeDescriptor ignore this object's own ICustomTypeDescriptor,
        /// so these calls read default metadata instead of calling back into these methods.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Builds a fresh collection on every call: each default descriptor goes through
        /// FilterModify, a null result drops the property, and any other result is added in the
        /// same order.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            var originalPropertyDescriptors = TypeDescriptor.GetProperties(this, true);
            PropertyDescriptorCollection newPropertydescriptor = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor property in originalPropertyDescriptors)
            {
                var pd = FilterModify(property);
                if (pd != null)
                {
                    newPropertydescriptor.Add(pd);
                }
            }
            return newPropertydescriptor;
        }

        /// <summary>
        /// The attribute filter is ignored; callers get the same filtered list as the parameterless
        /// overload.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        /// <summary>
        /// Every descriptor, wrapped or not, is owned by this view model itself.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;

        }
        #endregion

        #region ISupportsCustomContextMenu Member
        public ICustomContextMenuItems GetContextMenuItems(string propertyName)
        {
            var generatedContextMenuItems = new CustomContextMenuItems();
            ModifyContextMenuItems(generatedContextMenuItems, propertyName);

            // An empty item set is reported as null rather than as an empty menu.
            if (generatedContextMenuItems.Count <= 0)
            {
                return null;
            }

            return generatedContextMenuItems;
        }
        #endregion

        #region IDisposable Member
        public abstract void Dispose();
        #endregion
    }
}
