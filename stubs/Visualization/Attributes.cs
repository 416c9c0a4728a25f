// Stand-in for torneTec.Visualization.PropertyGrid (the XGrid library, not available): attributes the view models carry.
// The XGrid stand-in (a plain PropertyGrid) reads none of them, so they keep no values, but for TableCellDefaultWidth's
// width (read by CollectionDescriptor) and ActionButton's Description (set by ExtendedActionButtonAttribute).
using System;

namespace torneTec.Visualization.PropertyGrid
{
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int sortOrder) { }
    }

    /// <summary>Format string used to show the value (e.g. "F3").</summary>
    public class StringFormatAttribute : Attribute
    {
        public StringFormatAttribute(string format) { }
    }

    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit) { }
    }

    /// <summary>Allowed value range of a numeric property.</summary>
    public class RangeCheckAttribute : Attribute
    {
        public RangeCheckAttribute(double minimum, double maximum) { }
    }

    /// <summary>The property is editable only while property propertyName has value.</summary>
    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, object value) { }
    }

    public class ExpandedAttribute : Attribute
    {
        public ExpandedAttribute(bool expanded = true) { }
    }

    public enum ExpandableStyle { NestedCollapsed }

    public class ExpandableStyleAttribute : Attribute
    {
        public ExpandableStyleAttribute(ExpandableStyle style) { }
    }

    public enum ActionButtonType { Default, Normal, Button, Apply, ApplyReset, DescriptionButton, EllipsisBold, OpenEditor, Small }

    /// <summary>The property is shown as a button with text <see cref="Description"/>; setting the property runs the action.</summary>
    public class ActionButtonAttribute : Attribute
    {
        public ActionButtonAttribute(string description, ActionButtonType type = ActionButtonType.Default) { }
        public string Description { get; set; }
    }

    public enum ToolTipAccessType { Default, AlwaysUseMethodAccess }

    /// <summary>The tool tip text is read from the owner's property propertyName.</summary>
    public class ToolTipAttribute : Attribute
    {
        public ToolTipAttribute(string propertyName, ToolTipAccessType accessType = ToolTipAccessType.Default) { }
    }

    /// <summary>The cell is drawn by an instance of cellContentType (a <see cref="GridCellContentBase"/>).</summary>
    public class OwnerDrawCellAttribute : Attribute
    {
        public OwnerDrawCellAttribute(Type cellContentType) { }
    }

    public class CellHeightAttribute : Attribute
    {
        public CellHeightAttribute(int height) { }
    }

    public class TableCellDefaultWidthAttribute : Attribute
    {
        public TableCellDefaultWidthAttribute(int width) => Width = width;
        public int Width { get; }
    }

    public class AlphaChannelSupportedAttribute : Attribute { }

    /// <summary>The property is shown but cannot be used.</summary>
    public class DeactivatedAttribute : Attribute { }

    public class PropertyDisplayNameVisibleAttribute : Attribute
    {
        public PropertyDisplayNameVisibleAttribute(bool visible) { }
    }

    /// <summary>The collection is shown as a table described by descriptorType (a <see cref="CollectionDescriptor"/>).</summary>
    public class CollectionAttribute : Attribute
    {
        public CollectionAttribute(Type descriptorType) { }
    }
}

namespace torneTec.Visualization.PropertyGrid.Appearance
{
    public enum UIAppearanceTarget { Value }

    /// <summary>Appearance of values that are aliases.</summary>
    public class AliasUIAppearance { }

    /// <summary>Gives a property the appearance appearanceType on target.</summary>
    public class UIAppearanceAttribute : Attribute
    {
        public UIAppearanceAttribute(Type appearanceType, UIAppearanceTarget target) { }
    }
}
