// Stand-in for DevExpress.Xpf.Core (DevExpress WPF, not available): the selection collection type the view managers expose.
using System.Collections.ObjectModel;

namespace DevExpress.Xpf.Core;

/// <summary>An observable collection (the view managers use it for their selections).</summary>
public class ObservableCollectionCore<T> : ObservableCollection<T>
{
}
