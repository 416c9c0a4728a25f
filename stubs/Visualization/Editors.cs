// Stand-in for torneTec.Visualization.PropertyGrid (the XGrid library, not available): UI type editors.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.Visualization.PropertyGrid;

/// <summary>Drop-down list of the enum values the edited object allows (IRestrictEnumeration; else all values).</summary>
public class RestrictedEnumUITypeEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        var enumType = context?.PropertyDescriptor?.PropertyType ?? value?.GetType();
        var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        if (enumType == null || !enumType.IsEnum || service == null) return value;

        var owners = context.Instance as object[] ?? new[] { context.Instance };
        var allowed = Enum.GetValues(enumType).Cast<object>()
            .Where(v => owners.All(o => o is not IRestrictEnumeration r || r.IsValidEnumValue(context.PropertyDescriptor?.Name, enumType, v)))
            .ToArray();
        var converter = context.PropertyDescriptor?.Converter ?? TypeDescriptor.GetConverter(enumType);
        using var list = new ListBox { BorderStyle = BorderStyle.None, FormattingEnabled = true, IntegralHeight = true };
        list.Format += (s, e) => e.Value = converter.ConvertToString(context, e.ListItem);
        list.Items.AddRange(allowed);
        list.SelectedItem = value;
        list.Height = list.ItemHeight * Math.Min(Math.Max(allowed.Length, 1), 12) + 2;
        list.Click += (s, e) => service.CloseDropDown();
        service.DropDownControl(list);
        return list.SelectedItem ?? value;
    }
}

/// <summary>Modal editor with a multi-line text box.</summary>
public class MultiLineStringUITypeEditor : UITypeEditor
{
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        using var form = new Form { Text = context?.PropertyDescriptor?.DisplayName, Width = 420, Height = 300, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false };
        var text = new TextBox { Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = value as string ?? string.Empty };
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        buttons.Controls.AddRange(new Control[] { cancel, ok });
        form.Controls.AddRange(new Control[] { text, buttons });
        form.CancelButton = cancel;
        var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        var result = service != null ? service.ShowDialog(form) : form.ShowDialog();
        return result == DialogResult.OK ? text.Text : value;
    }
}
