/*
 * Presents a UserSignalList to the property grid as an expandable list of VMUserSignal wrappers.
 * The constructor wraps every existing signal in list order. It then follows the source list's
 * CollectionChanged to add, remove, replace, move or clear wrappers. Count, ListItemType and Item
 * give the grid indexed access to the wrappers. Dispose detaches from the source and disposes
 * every wrapper.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using DevExpress.Mvvm.Native;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.Visualization.PropertyGrid;


  /// <summary>
  /// ExpandableObjectConverter lets the grid expand this property into its items.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
  public class VMUserSignalList : VMBase, IPropertyGridBaseList
  {
    #region fields

    private UserSignalList encapsulatedObject;

    private ObservableCollection<VMUserSignal> vmUserSignals;
    #endregion

    #region constructor

    public VMUserSignalList(UserSignalList userSignals)
    {
      this.encapsulatedObject = userSignals;

      // Creates one wrapper per signal, in the same order as the source list.
      this.vmUserSignals = new ObservableCollection<VMUserSignal>(this.encapsulatedObject.Select(userSignal => new VMUserSignal(userSignal)));

      this.encapsulatedObject.CollectionChanged += this.UserSignals_CollectionChanged;
    }

    private void UserSignals_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Matches by Index, not by reference. It returns the first wrapper whose Index equals the
      // signal's, or null when none does.
      VMUserSignal FindVMUserSignal(UserSignal userSignal)
      {
        return this.vmUserSignals.FirstOrDefault(vmUserSignal => vmUserSignal.Index == userSignal.Index);
      }

      void RemoveOldVMUserSignals()
      {
        var oldItems = e.OldItems;

        if (oldItems.Count > 0)
        {
          foreach (UserSignal oldItem in oldItems)
          {
            var vmUserSignal = FindVMUserSignal(oldItem);
            // A signal with no matching wrapper is skipped without error.
            if (vmUserSignal != null)
            {
              // The wrapper is disposed before removal, so it stops listening to its signal.
              vmUserSignal.Dispose();
              this.vmUserSignals.Remove(vmUserSignal);
            }
          }
        }
      }

      switch (e.Action)
      {
        // Added signals are appended at the end of the wrapper list; NewStartingIndex is not used
        // in this case.
        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
          {
            var newItems = e.NewItems;

            if (newItems.Count > 0)
            {
              foreach (UserSignal newItem in newItems)
              {
                this.vmUserSignals.Add(new VMUserSignal(newItem));
              }
            }
          }

          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
          RemoveOldVMUserSignals();

          break;
        // Old wrappers are removed first, then new ones are inserted from NewStartingIndex on. For
        // example, replacing the item at 2 removes its wrapper and inserts the new one at 2.
        case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
          {
            RemoveOldVMUserSignals();

            var newItems = e.NewItems;

            if (newItems.Count > 0)
            {
              var insertIndex = e.NewStartingIndex;

              foreach (UserSignal newItem in newItems)
              {
                this.vmUserSignals.Insert(insertIndex++, new VMUserSignal(newItem));
              }
            }
          }

          break;
        case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
          // Moves a single wrapper from OldStartingIndex to NewStartingIndex.
          this.vmUserSignals.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;
        // Every wrapper is disposed and dropped; nothing is rebuilt from the source list here.
        case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
          this.vmUserSignals.ForEach(userSignal => userSignal.Dispose());
          this.vmUserSignals.Clear();
          break;
        // Any other action value throws ArgumentOutOfRangeException.
        default:
          throw new ArgumentOutOfRangeException(nameof(e.Action));
      }
    }
    #endregion

    #region methods

    /// <summary>
    /// Detaches from the source before releasing the wrappers, leaving this list empty but still
    /// readable.
    /// </summary>
    public override void Dispose()
    {
      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.CollectionChanged -= this.UserSignals_CollectionChanged;
      }

      if (this.vmUserSignals != null)
      {
        this.vmUserSignals.ForEach(userSignal => userSignal.Dispose());
        this.vmUserSignals.Clear();
      }
    }

    /// <summary>
    /// Indexes the wrapper list directly, so an index outside 0 to Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public object? Item(int index)
    {
      return this.vmUserSignals[index];
    }
    #endregion

    #region properties

    [Browsable(false)]
    public int Count { get => this.vmUserSignals.Count; }

    /// <summary>
    /// Tells the grid that every item is a VMUserSignal.
    /// </summary>
    [Browsable(false)]
    public Type ListItemType { get => typeof(VMUserSignal); }
    #endregion
  }
}
