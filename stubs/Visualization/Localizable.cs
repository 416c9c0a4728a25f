// Stand-in for torneTec.Visualization.PropertyGrid (the XGrid library, not available): category, description and
// display name read by key from a resource base name in a named assembly, so a WinForms PropertyGrid shows the
// project's own resource texts. A key without text falls back to the key.
using System.ComponentModel;
using torneTec.Common.PropertyGrid;

namespace torneTec.Visualization.PropertyGrid;

public class LocalizableCategoryAttribute : CategoryAttribute
{
    private readonly string baseName, assemblyName;

    public LocalizableCategoryAttribute(string categoryKey, string resourceBaseName, string assemblyName) : this(categoryKey, resourceBaseName, assemblyName, 0) { }

    public LocalizableCategoryAttribute(string categoryKey, string resourceBaseName, string assemblyName, int sortOrder) : base(categoryKey)
    {
        baseName = resourceBaseName;
        this.assemblyName = assemblyName;
    }

    protected override string GetLocalizedString(string value) => ResourceText.Get(value, baseName, assemblyName);
}

public class LocalizableDescriptionAttribute : DescriptionAttribute
{
    private readonly string baseName, assemblyName;

    public LocalizableDescriptionAttribute(string descriptionKey, string resourceBaseName, string assemblyName) : base(descriptionKey)
    {
        baseName = resourceBaseName;
        this.assemblyName = assemblyName;
    }

    public override string Description => ResourceText.Get(DescriptionValue, baseName, assemblyName);
}

public class LocalizableDisplayNameAttribute : DisplayNameAttribute
{
    private readonly string baseName, assemblyName;

    public LocalizableDisplayNameAttribute(string displayNameKey, string resourceBaseName, string assemblyName) : base(displayNameKey)
    {
        baseName = resourceBaseName;
        this.assemblyName = assemblyName;
    }

    public override string DisplayName => ResourceText.Get(DisplayNameValue, baseName, assemblyName);
}
