// Stand-in for torneTec.Visualization.PropertyGrid (the XGrid library, not available): attributes the view models carry.
// Each keeps its constructor values for the grid to read.
using System;

namespace torneTec.Visualization.PropertyGrid
{
    public class SortOrderAttribute : Attribute
    {
        public SortOrderAttribute(int sortOrder) => SortOrder = sortOrder;
        public int SortOrder { get; }
    }

    /// <summary>Format string used to show the value (e.g. "F3").</summary>
    public class StringFormatAttribute : Attribute
    {
        public StringFormatAttribute(string format) => Format = format;
        public string Format { get; }
    }

    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit) => Unit = unit;
        public string Unit { get; }
    }

    /// <summary>Allowed value range of a numeric property.</summary>
    public class RangeCheckAttribute : Attribute
    {
        public RangeCheckAttribute(double minimum, double maximum) { Minimum = minimum; Maximum = maximum; }
        public double Minimum { get; }
        public double Maximum { get; }
    }

    /// <summary>The property is editable only while property <see cref="PropertyName"/> has <see cref="Value"/>.</summary>
    public class DependencyInvokeBindingAttribute : Attribute
    {
        public DependencyInvokeBindingAttribute(string propertyName, object value) { PropertyName = propertyName; Value = value; }
        public string PropertyName { get; }
        public object Value { get; }
    }

    public class ExpandedAttribute : Attribute
    {
        public ExpandedAttribute(bool expanded = true) => Expanded = expanded;
        public bool Expanded { get; }
    }

    public enum ExpandableStyle { NestedCollapsed }

    public class ExpandableStyleAttribute : Attribute
    {
        public ExpandableStyleAttribute(ExpandableStyle style) => Style = style;
        public ExpandableStyle Style { get; }
    }

    public enum ActionButtonType { Default, Normal, Button, Apply, ApplyReset, DescriptionButton, EllipsisBold, OpenEditor, Small }

    /// <summary>The property is shown as a button with text <see cref="Description"/>; setting the property runs the action.</summary>
    public class ActionButtonAttribute : Attribute
    {
        public ActionButtonAttribute(string description, ActionButtonType type = ActionButtonType.Default) { Description = description; Type = type; }
        public string Description { get; set; }
        public ActionButtonType Type { get; }
    }

    public enum ToolTipAccessType { Default, AlwaysUseMethodAccess }

    /// <summary>The tool tip text is read from the owner's property <see cref="PropertyName"/>.</summary>
    public class ToolTipAttribute : Attribute
    {
        public ToolTipAttribute(string propertyName, ToolTipAccessType accessType = ToolTipAccessType.Default) { PropertyName = propertyName; AccessType = accessType; }
        public string PropertyName { get; }
        public ToolTipAccessType AccessType { get; }
    }

    /// <summary>The cell is drawn by an instance of <see cref="CellContentType"/> (a <see cref="GridCellContentBase"/>).</summary>
    public class OwnerDrawCellAttribute : Attribute
    {
        public OwnerDrawCellAttribute(Type cellContentType) => CellContentType = cellContentType;
        public Type CellContentType { get; }
    }

    public class CellHeightAttribute : Attribute
    {
        public CellHeightAttribute(int height) => Height = height;
        public int Height { get; }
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
        public PropertyDisplayNameVisibleAttribute(bool visible) => Visible = visible;
        public bool Visible { get; }
    }

    /// <summary>The collection is shown as a table described by <see cref="DescriptorType"/> (a <see cref="CollectionDescriptor"/>).</summary>
    public class CollectionAttribute : Attribute
    {
        public CollectionAttribute(Type descriptorType) => DescriptorType = descriptorType;
        public Type DescriptorType { get; }
    }
}

namespace torneTec.Visualization.PropertyGrid.Appearance
{
    public enum UIAppearanceTarget { Value }

    /// <summary>Appearance of values that are aliases.</summary>
    public class AliasUIAppearance { }

    /// <summary>Gives a property the appearance <see cref="AppearanceType"/> on <see cref="Target"/>.</summary>
    public class UIAppearanceAttribute : Attribute
    {
        public UIAppearanceAttribute(Type appearanceType, UIAppearanceTarget target) { AppearanceType = appearanceType; Target = target; }
        public Type AppearanceType { get; }
        public UIAppearanceTarget Target { get; }
    }
}
