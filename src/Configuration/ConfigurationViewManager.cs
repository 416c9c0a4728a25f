/*
 * Keeps editable view-model lists of signal and object mappings in step with the mapping lists of
 * an OpenDriveConfig, and chooses what XGrid shows as selected. Edits made through SignalMappings
 * or ObjectMappings are written into the config under undo recordings. Any change to the config's
 * own lists rebuilds the matching view-model list from scratch. Each direction unhooks the
 * opposite handler while it works, so a change is not echoed back in a loop. Selecting signal
 * mappings clears the object selection and the other way round, and a reset selection puts the
 * file header back in XGrid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using torneTec.QuaraRia.RoadGenerator.ImportConfigurationData;
using torneTec.QuaraRia.BaseLibraries.CommonUtils;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Configuration
{
  public class ConfigurationViewManager
  {
    /// <summary>
    /// Config whose mapping lists are mirrored; set by LoadOpenDriveConfig and cleared by Dispose.
    /// </summary>
    private OpenDriveConfig config;

    /// <summary>
    /// View model of the config header, shown in XGrid at load and whenever a selection is reset.
    /// </summary>
    private VMFileHeader header;

    /// <summary>
    /// The config is loaded before the view-model handlers are attached; otherwise every row added
    /// by the initial reload would be inserted into the config a second time.
    /// </summary>
    public ConfigurationViewManager(OpenDriveConfig config)
    {
      SignalMappings = new ObservableCollection<VMSignalMapping>();
      ObjectMappings = new ObservableCollection<VMObjectMapping>();

      SelectedSignalMappings = new ObservableCollection<VMSignalMapping>();
      SelectedObjectMappings = new ObservableCollection<VMObjectMapping>();

      LoadOpenDriveConfig(config);

      SignalMappings.CollectionChanged += SignalMappingViewModelChanged;
      ObjectMappings.CollectionChanged += ObjectMappingViewModelChanged;
      SelectedSignalMappings.CollectionChanged += SelectedSignalMappings_CollectionChanged;
      SelectedObjectMappings.CollectionChanged += SelectedObjectMappings_CollectionChanged;
    }

    /// <summary>
    /// Mirrors Add and Remove on ObjectMappings into the config; other actions leave the config
    /// untouched. The config handler is detached while this runs, so these inserts do not trigger
    /// ObjectMappingsChanged and rebuild the list that is being edited.
    /// </summary>
    private void ObjectMappingViewModelChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      config.Mapping.ObjectMappings.CollectionChanged -= ObjectMappingsChanged;

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
      {
        // Each new item goes one slot after the previous one, so two items added at index 3 land
        // at 3 and 4 in the config list.
        int insertPos = e.NewStartingIndex;

        foreach (VMObjectMapping vmObjMap in e.NewItems)
        {
          using (UndoRedoStackManager.Instance.StartRecording("Insert Objectmapping"))
          {
            // A row that has no model yet gets a fresh mapping with empty From and To, which is
            // bound to the row before it is inserted.
            if (vmObjMap.ObjectMapping == null)
            {
              ObjectMapping mapping = new ObjectMapping();

              mapping.From = new ObjectFrom();
              mapping.To = new ToType();

              vmObjMap.SetObjectMapping(mapping);

              config.Mapping.ObjectMappings.Insert(insertPos, mapping);
            }
            else
            {
              config.Mapping.ObjectMappings.Insert(insertPos, vmObjMap.ObjectMapping);
            }
            insertPos++;
          }
        }
      }

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
      {
        foreach (VMObjectMapping vmObjMap in e.OldItems)
        {
          using (UndoRedoStackManager.Instance.StartRecording("Remove Objectmapping"))
          {
            // Removal is by reference to the wrapped mapping, with one undo recording per removed
            // item.
            config.Mapping.ObjectMappings.Remove(vmObjMap.ObjectMapping);
          }
        }
      }

      config.Mapping.ObjectMappings.CollectionChanged += ObjectMappingsChanged;
    }

    /// <summary>
    /// Same pattern as ObjectMappingViewModelChanged, applied to signal mappings and the config's
    /// signal list.
    /// </summary>
    private void SignalMappingViewModelChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      config.Mapping.SignalMappings.CollectionChanged -= SignalMappingsChanged;

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
      {
        int insertPos = e.NewStartingIndex;

        foreach (VMSignalMapping vmSigMap in e.NewItems)
        {
          using (UndoRedoStackManager.Instance.StartRecording("Insert Signalmapping"))
          {
            if (vmSigMap.SignalMapping == null)
            {
              SignalMapping mapping = new SignalMapping();

              mapping.From = new SignalFrom();
              mapping.To = new ToType();

              vmSigMap.SetSignalMapping(mapping);
              config.Mapping.SignalMappings.Insert(insertPos, mapping);
            }
            else
            {
              config.Mapping.SignalMappings.Insert(insertPos, vmSigMap.SignalMapping);
            }
            insertPos++;
          }
        }
      }

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
      {
        foreach (VMSignalMapping vmSigMap in e.OldItems)
        {
          using (UndoRedoStackManager.Instance.StartRecording("Remove Signalmapping"))
          {
            config.Mapping.SignalMappings.Remove(vmSigMap.SignalMapping);
          }
        }

      }
      config.Mapping.SignalMappings.CollectionChanged += SignalMappingsChanged;
    }

    public ObservableCollection<VMSignalMapping> SignalMappings { get; private set; }

    public ObservableCollection<VMObjectMapping> ObjectMappings { get; private set; }

    public ObservableCollection<VMSignalMapping> SelectedSignalMappings { get; private set; }

    public ObservableCollection<VMObjectMapping> SelectedObjectMappings { get; private set; }

    private void LoadOpenDriveConfig(OpenDriveConfig configuration)
    {

      config = configuration;
      // The config handler is attached first so later config changes refresh the view-model list.
      // No view-model handler exists yet during construction, so the reload does not write back.
      config.Mapping.SignalMappings.CollectionChanged += SignalMappingsChanged;
      ReloadSignalMappings();

      config.Mapping.ObjectMappings.CollectionChanged += ObjectMappingsChanged;
      ReloadObjectMappings();

      header = new VMFileHeader(config.Header);
      // Until something is selected, XGrid shows the file header.
      ServiceProviderAdapter.XGrid.SelectedObjects = new[] { header };
    }

    /// <summary>
    /// Any config change, whatever its action, rebuilds the whole list. The view-model handler is
    /// detached meanwhile, so the rebuild's Clear and Add calls are not written back into the
    /// config.
    /// </summary>
    private void ObjectMappingsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      ObjectMappings.CollectionChanged -= ObjectMappingViewModelChanged;
      ReloadObjectMappings();
      ObjectMappings.CollectionChanged += ObjectMappingViewModelChanged;
    }

    private void SignalMappingsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {

      SignalMappings.CollectionChanged -= SignalMappingViewModelChanged;
      ReloadSignalMappings();
      SignalMappings.CollectionChanged += SignalMappingViewModelChanged;

    }

    private void SelectedSignalMappings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
      {
        // Clearing the object selection raises its Reset, which shows the header in XGrid. The
        // next line then replaces that with the signal selection, so the order of these two lines
        // matters. Remove actions change nothing in XGrid.
        SelectedObjectMappings.Clear();
        ServiceProviderAdapter.XGrid.SelectedObjects = SelectedSignalMappings.ToArray();
      }

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
      {
        ServiceProviderAdapter.XGrid.SelectedObjects = new[] { header };
      }
    }

    /// <summary>
    /// Mirror of SelectedSignalMappings_CollectionChanged with the roles of signal and object
    /// selections swapped.
    /// </summary>
    private void SelectedObjectMappings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
      {
        SelectedSignalMappings.Clear();
        ServiceProviderAdapter.XGrid.SelectedObjects = SelectedObjectMappings.ToArray();
      }

      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
      {
        ServiceProviderAdapter.XGrid.SelectedObjects = new[] { header };
      }
    }

    /// <summary>
    /// Builds one new wrapper per config signal mapping, in config order, so the view-model indexes
    /// match the config indexes.
    /// </summary>
    private void ReloadSignalMappings()
    {
      SignalMappings.Clear();
      foreach (var mapping in config.Mapping.SignalMappings)
      {
        SignalMappings.Add(new VMSignalMapping(mapping));
      }
    }

    /// <summary>
    /// Mappings that have a target get no row, so ObjectMappings can be shorter than the config
    /// list. For example, if only the second of three config mappings has a target, two rows
    /// result.
    /// </summary>
    private void ReloadObjectMappings()
    {
      ObjectMappings.Clear();
      foreach (var mapping in config.Mapping.ObjectMappings)
      {
        //show only mappings without objects as "To". 
        if (mapping.To.Target == null)
        {
          ObjectMappings.Add(new VMObjectMapping(mapping));
        }
      }
    }

    public void DeleteSelectedSignalmappings()
    {
      // The loop runs over a copy, so it never enumerates a collection that changes during the
      // removals. Each Remove also deletes the config mapping through
      // SignalMappingViewModelChanged.
      var SelectedSignalMap = new ObservableCollection<VMSignalMapping>(SelectedSignalMappings);

      foreach (VMSignalMapping selected in SelectedSignalMap)
      {
        SignalMappings.Remove(selected);
      }
    }

    public void DeleteSelectedObjectMappings()
    {
      // Same as DeleteSelectedSignalmappings for object mappings; each Remove reaches the config
      // through ObjectMappingViewModelChanged.
      var SelectedObjectMap = new ObservableCollection<VMObjectMapping>(SelectedObjectMappings);

      foreach (VMObjectMapping selected in SelectedObjectMap)
      {
        ObjectMappings.Remove(selected);
      }
    }

    /// <summary>
    /// Detaches the view-model handlers before disposing the rows, then drops every reference and
    /// removes the config handlers last. A second call does nothing, because every step checks for
    /// null first.
    /// </summary>
    public void Dispose()
    {
      if (SignalMappings != null)
      {
        SignalMappings.CollectionChanged -= SignalMappingViewModelChanged;
      }
      if (ObjectMappings != null)
      {
        ObjectMappings.CollectionChanged -= ObjectMappingViewModelChanged;
      }
      if (SelectedSignalMappings != null)
      {
        SelectedSignalMappings.CollectionChanged -= SelectedSignalMappings_CollectionChanged;
      }
      if (SelectedObjectMappings != null)
      {
        SelectedObjectMappings.CollectionChanged -= SelectedObjectMappings_CollectionChanged;
      }

      if (SignalMappings != null)
      {
        foreach (VMSignalMapping sigMap in SignalMappings)
        {
          sigMap.Dispose();
        }
      }
      if (ObjectMappings != null)
      {
        foreach (VMObjectMapping objMap in ObjectMappings)
        {
          objMap.Dispose();
        }
      }

      SignalMappings = null;
      ObjectMappings = null;
      SelectedSignalMappings = null;
      SelectedObjectMappings = null;
      header = null;
      if (config != null)
      {
        config.Mapping.SignalMappings.CollectionChanged -= SignalMappingsChanged;
        config.Mapping.ObjectMappings.CollectionChanged -= ObjectMappingsChanged;
      }
      config = null;
    }
  }
}
