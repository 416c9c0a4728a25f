using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.ComponentModel.Design;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
  /// <summary>
  /// Encapsulates a <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ILaneSection"/>-element
  /// while simplifing his interface.
  /// </summary>
  [Serializable]
  [TypeConverterAttribute(typeof(LaneSectionConverter))]
  public abstract class VMBasicLaneSection<TCenterLane, TLane> : VMAppendableItem
    where TCenterLane : VMBasicLane
    where TLane : VMBasicLane
  {
    #region Fields

    /// <summary>
    /// Encapsulated object
    /// </summary>
    private LaneSection encapsulatedObject;

    /// <summary>
    /// A collection of all lanes
    /// </summary>
    private Dictionary<int, VMBasicLane> lanes;

    /// <summary>
    /// Callection of all lanes in a list
    /// </summary>
    private VMLaneList<TCenterLane, TLane> laneList;

    /// <summary>
    /// Shows how to interpret the position of the lane lines
    /// </summary>
    private VMLineInterpretationTypes lineInterpretation;

    #endregion // Fields


    #region Constructor

    /// <summary>
    /// Basic constructor for encapsulation of <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ILaneSection"/>.
    /// </summary>
    /// <param name="laneSection">ILaneSection to encapsulate.</param>
    public VMBasicLaneSection(LaneSection laneSection, VMLineInterpretationTypes lineInterpretation) : base(laneSection)
    {
      encapsulatedObject = laneSection;
      // Both handlers are removed again in Dispose.
      encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
      encapsulatedObject.Lanes.CollectionChanged += Lanes_CollectionChanged;
      // Lanes are keyed by lane index. Index 0 is the center lane, positive indices are the left
      // lanes counting outward, and negative indices are the right lanes.
      lanes = new Dictionary<int, VMBasicLane>();

      this.lineInterpretation = lineInterpretation;

      laneList = new VMLaneList<TCenterLane, TLane>(this); // must be the last statement
    }

    #endregion // Constructor


    #region Properties

    /// <summary>
    /// Gets a list of all lanes in the lane section from left (highest lane index) to
    /// right (lowest lane index).
    /// </summary>
    [Browsable(false)]
    public List<VMBasicLane> AllLanesLeftToRight
    {
      get
      {
        List<VMBasicLane> all = new List<VMBasicLane>();
        foreach(TLane lane in LeftLanesFromOutside)
        {
          VMBasicLane vmlane = (VMBasicLane)lane;
          all.Add(vmlane);
        }
        // Null is added when there is no lane 0.
        all.Add((VMBasicLane)CenterLane);

        List<TLane> right = RightLanesFromOutside;
        // RightLanesFromOutside yields -2, -1, and reversing gives -1, -2. For indices 2, 1, 0,
        // -1, -2 the whole result is therefore 2, 1, 0, -1, -2.
        right.Reverse();
        foreach (TLane lane in right)
        {
          VMBasicLane vmlane = (VMBasicLane)lane;
          all.Add(vmlane);
        }

        return all;
      }
    }

    /// <summary>
    /// Gets a list of all lanes in the lane section from right (lowest lane index) to
    /// left (highest lane index).
    /// </summary>
    [Browsable(false)]
    public List<VMBasicLane> AllLanesRightToLeft
    {
      get
      {
        // AllLanesLeftToRight builds a new list on each call, so reversing it in place touches
        // nothing shared.
        List<VMBasicLane> all = AllLanesLeftToRight;
        all.Reverse();
        return all;
      }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ILaneSection"/>.
    /// </summary>
    [SortOrder(30)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [LocalizedDescription("XGrid_LaneSectionLeftBorderWidthDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionLeftBorderWidth")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482758)]
    public double LeftBorderWidth
    {
      get { return encapsulatedObject.LeftBorderWidth; }
      set { encapsulatedObject.LeftBorderWidth = value; }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ILaneSection"/>.
    /// </summary>
    [SortOrder(28)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [LocalizedDescription("XGrid_LaneSectionRightBorderWidthDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionRightBorderWidth")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482759)]
    public double RightBorderWidth
    {
      get { return encapsulatedObject.RightBorderWidth; }
      set { encapsulatedObject.RightBorderWidth = value; }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ILaneSection"/>.
    /// </summary>
    [SortOrder(15)]
    [LocalizedDescription("XGrid_LaneSectionCenterLaneDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionCenterLane")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482760)]
    public TCenterLane CenterLane
    {
      get
      {
        // Null when lane 0 is missing or is not a TCenterLane.
        return GetLaneByIndex(0) as TCenterLane;
      }
      set
      {
        encapsulatedObject.CenterLane = (ICenterLane)(value.EncapsulatedObject as CenterLane);
        // The local dictionary is updated here directly, alongside the data object.
        AddLaneByIndex(0, value);
      }
    }

    /// <summary>
    /// Gets the dictionary containing all lanes ordered by lane index in the left hand side coordinate system.
    /// </summary>
    [Browsable(false)]
    protected Dictionary<int, VMBasicLane> Dictionary
    {
      get { return lanes; }
    }

    /// <summary>
    /// Shows the distance from the reference line to the left border by adding
    /// the widths of the left lanes, the distance between reference line and center lane
    /// and the left border width.
    /// </summary>
    [Browsable(false)]
    public double DistanceRefLineToLeftBorder
    {
      get
      {
        // In ASAM interpretation: center width 0.2, two left lanes of 3.5, offset 0.5 and border
        // 0.25 give 0.1 + 7.0 + 0.5 + 0.25 = 7.85. ISO interpretation also adds the center lane's
        // left line width and each left lane's outer line width.
        double distance = 0.0;
        // distance between reference line and center lane, half of the center lane width
        distance += CenterLane.Width / 2; 
        // width of the center lane line in ISO interpretation
        if ((CenterLane is VMCenterLane) == true)
        {
          distance += (LineInterpretationType == VMLineInterpretationTypes.ISO) ? (CenterLane as VMCenterLane).LeftLine.WidthOfLine : 0.0;
        }
        // for each left lane
        foreach (TLane lane in this.LeftLanesFromOutside)
        {
          distance += lane.Width;
          if ((lane is VMLane) == true)
          {
            distance += (LineInterpretationType == VMLineInterpretationTypes.ISO) ? (lane as VMLane).OuterLine.WidthOfLine : 0.0;
          }
        }

        distance += OffsetReferenceLine;
        distance += LeftBorderWidth;
        return distance;
      }
    }

    /// <summary>
    /// Shows the distance from the reference line to the right border by adding
    /// the widths of the right lanes, the distance between reference line and center lane
    /// and the right border width.
    /// </summary>
    [Browsable(false)]
    public double DistanceRefLineToRightBorder
    {
      get
      {
        double distance = 0.0;
        // distance between reference line and center lane, half of the center lane width
        distance += CenterLane.Width / 2; 
        // width of the center lane line in ISO interpretation
        if ((CenterLane is VMCenterLane) == true)
        {
          distance += (LineInterpretationType == VMLineInterpretationTypes.ISO) ? (CenterLane as VMCenterLane).RightLine.WidthOfLine : 0.0;
        }
        // for each right lane
        foreach (TLane lane in this.RightLanesFromOutside)
        {
          distance += lane.Width;
          if ((lane is VMLane) == true)
          {
            distance += (LineInterpretationType == VMLineInterpretationTypes.ISO) ? (lane as VMLane).OuterLine.WidthOfLine : 0.0;
          }
        }

        // The offset enters with opposite signs on the two sides, so the sum of both distances
        // does not depend on it. With the numbers above and one right lane of 3.5, the right side
        // gives 0.1 + 3.5 - 0.5 + 0.25 = 3.35.
        distance -= OffsetReferenceLine;
        distance += RightBorderWidth;
        return distance;
      }
    }

    /// <summary>
    /// Gets the encapsulated object.
    /// </summary>
    internal LaneSection EncapsulatedObject
    {
      get { return encapsulatedObject; }
    }

    /// <summary>
    /// Shows the index of the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IAppendableItem"/>.
    /// </summary>
    [SortOrder(80)]
    [LocalizedDescription("XGrid_LaneSectionIndexDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionIndex")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482761)]
    public override int Index
    {
      get { return encapsulatedObject.Index; }
    }

    /// <summary>
    /// Lane list of this lane section.
    /// </summary>
    [Expanded(true)]
    [SortOrder(10)]
    [LocalizedDescription("XGrid_LaneSectionLaneListDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionLaneList")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482762)]
    public VMLaneList<TCenterLane, TLane> LaneList
    {
      get { return laneList; }
    }

    /// <summary>
    /// Gets a list of all lanes in the lane section from left (highest lane index) to
    /// right (lowest lane index).
    /// </summary>
    [Browsable(false)]
    public List<TLane> Lanes
    {
      get
      {
        // Left lanes outside-in, then right lanes inside-out; for 2, 1, 0, -1, -2 this gives 2, 1,
        // -1, -2. The center lane is not included.
        List<TLane> all = LeftLanesFromOutside;
        all.AddRange(RightLanesFromInside);
        return all;
      }
    }

    /// <summary>
    /// Gets a list of all lanes on the left hand side from inner to outside.
    /// </summary>
    [Browsable(false)]
    public List<TLane> LeftLanesFromInside
    {
      get
      {
        List<TLane> left = LeftLanesFromOutside;
        left.Reverse();
        return left;
      }
    }

    /// <summary>
    /// Gets a list of all lanes on the left hand side from outside to inside.
    /// </summary>
    [Browsable(false)]
    public List<TLane> LeftLanesFromOutside
    {
      get
      {
        List<TLane> left = new List<TLane>();

        foreach (VMBasicLane lane in lanes.Values)
        {
          if (lane.LaneIndex > 0)
            left.Add(lane as TLane);
        }
        // Sorted by descending index (3, 2, 1), so the outermost left lane comes first.
        left.Sort(delegate(TLane item1, TLane item2)
        { return item2.LaneIndex.CompareTo(item1.LaneIndex); });

        return left;
      }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IAppendableItem"/>.
    /// </summary>
    [RangeCheck(-1000000.0, 1000000.0)]
    [SortOrder(60)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [LocalizedDescription("XGrid_AppenableItemLengthDescription")]
    [LocalizedDisplayName("XGrid_AppenableItemLength")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482763)]
    public override double Length
    {
      get
      {
        return encapsulatedObject.Length;
      }
      set
      {
        encapsulatedObject.Length = value;
      }
    }

    /// <summary>
    /// Gets or sets the line interpretation type.
    /// </summary>
    [Browsable(false)]
    public VMLineInterpretationTypes LineInterpretationType
    {
      get { return lineInterpretation; }
      set 
      {
        lineInterpretation = value;

        // Width depends on the interpretation, so it is announced too.
        FirePropertyChangedEvent("LineInterpretationType");
        FirePropertyChangedEvent("Width");
      }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IAppendableItem"/>.
    /// </summary>
    [SortOrder(100)]
    [LocalizedDescription("XGrid_LaneSectionNameDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionName")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482764)]
    public override string Name
    {
      get { return encapsulatedObject.Name; }
      set { encapsulatedObject.Name = value; }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IAppendableItem"/>.
    /// </summary>
    [SortOrder(50)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [LocalizedDescription("XGrid_LaneSectionOffsetReferenceLineDescription")]
    [LocalizedDisplayName("XGrid_LaneSectionOffsetReferenceLine")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482765)]
    public virtual double OffsetReferenceLine
    {
      get
      {
        return encapsulatedObject.OffsetReferenceLine;
      }
      set
      {
        encapsulatedObject.OffsetReferenceLine = value;
      }
    }

    /// <summary>
    /// Gets a list of all lanes on the right hand side from inner to outside.
    /// </summary>
    [Browsable(false)]
    public List<TLane> RightLanesFromInside
    {
      get
      {
        List<TLane> right = new List<TLane>();

        foreach (VMBasicLane lane in lanes.Values)
        {
          if (lane.LaneIndex < 0)
            right.Add(lane as TLane);
        }
        // Sorted by descending index on negatives (-1, -2, -3), so the innermost right lane comes
        // first.
        right.Sort(delegate(TLane item1, TLane item2) 
        { return item2.LaneIndex.CompareTo(item1.LaneIndex); });

        return right;
      }
    }

    /// <summary>
    /// Gets a list of all lanes on the right hand side from outside to inside.
    /// </summary>
    [Browsable(false)]
    public List<TLane> RightLanesFromOutside
    {
      get
      {
        List<TLane> right = RightLanesFromInside;
        right.Reverse();
        return right;
      }
    }

    /// <summary>
    /// See <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IAppendableItem"/>.
    /// </summary>
    [SortOrder(70)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [LocalizedDescription("XGrid_AppenableItemStartDescription")]
    [LocalizedDisplayName("XGrid_AppenableItemStart")]
    [LocalizedCategory("XGrid_LaneSectionCategory")]
    [HelpID(528482766)]
    public override double S
    {
      get
      {
        return encapsulatedObject.S;
      }
    }

    /// <summary>
    /// Gets the total width of all lanes.
    /// </summary>
    [Browsable(false)]
    public double Width
    {
      // ISO maps to Iso, and every other value maps to Asam.
      get { return EncapsulatedObject.Width((lineInterpretation == VMLineInterpretationTypes.ISO) 
        ? LineInterpretationTypes.Iso 
        : LineInterpretationTypes.Asam); }
    }

    #endregion // Properties


    #region Methods

    /// <summary>
    /// Adds a view model lane for the given data lane.
    /// </summary>
    /// <param name="laneIndex">Lane index</param>
    /// <param name="lane">Data lane to encapsulate</param>
    protected abstract void AddLane(int laneIndex, BasicLane lane);

    /// <summary>
    /// Adds a lane by index.
    /// </summary>
    /// <param name="laneIndex">Lane index</param>
    /// <param name="lane">New lane</param>
    /// <returns>true if adding is ok, otherwise false</returns>
    protected bool AddLaneByIndex(int laneIndex, VMBasicLane lane)
    {
      bool ret = true;
      // An existing entry for the index is replaced. Any exception from Add or from the
      // property-changed handlers returns false instead of propagating.
      if(lanes.ContainsKey(laneIndex))
      {
        lanes.Remove(laneIndex);
      }
      try
      {
        lanes.Add(laneIndex, lane);
        FireLanePropertyChangedEvent(laneIndex);
      }
      catch(Exception)
      {
        ret = false;
      }
      return ret;
    }

    /// <summary>
    /// Appends an empty lane at the specified side of the road.
    /// </summary>
    /// <param name="index">Index of the new lane</param>
    /// <returns>True if the lane was appended.</returns>
    private bool AppendLane(int index)
    {
      // Only the data collection is changed here. The view-model lane reaches the dictionary
      // through Lanes_CollectionChanged.
      bool ret = EncapsulatedObject.Lanes.Insert(index, new Data.Road.Lane());
      return ret;
    }

    /// <summary>
    /// Appends an empty lane at the specified side of the road.
    /// </summary>
    /// <returns>True if enter lane was appended.</returns>
    public bool AppendLaneToLeft()
    {
      // With lanes 2, 1, 0, -1 the new left lane gets index 3; with no left lane it gets 1.
      int index = GetOuterLaneLeft() + 1;
      // At most 100 side lanes are allowed, since Lanes excludes the center lane. Beyond that
      // nothing is inserted and false is returned.
      return ((Lanes.Count < 100) ? AppendLane(index) : false);
    }

    /// <summary>
    /// Appends an empty lane at the specified side of the road.
    /// </summary>
    /// <returns>True if enter lane was appended.</returns>
    public bool AppendLaneToRight()
    {
      // With lanes 1, 0, -1, -2 the new right lane gets index -3; with no right lane it gets -1.
      int index = GetOuterLaneRight() - 1;
      return ((Lanes.Count < 100) ? AppendLane(index) : false);
    }

    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Width is re-announced for every data property change, whether or not that change affects
      // the width.
      FirePropertyChangedEvent(e.PropertyName);
      FirePropertyChangedEvent("Width");
    }

    /// <summary>
    /// Fires a lane property changed event with the propper lane name.
    /// </summary>
    /// <param name="laneIndex">Lane index which value changed</param>
    protected void FireLanePropertyChangedEvent(int laneIndex)
    {
      // Event names: 0 gives "Lane0", 3 gives "LaneLeft3", and -2 gives "LaneRight2".
      if (laneIndex == 0)
      {
        FirePropertyChangedEvent("Lane" + laneIndex.ToString());
      }
      else
      {
        if (laneIndex < 0)
        {
          FirePropertyChangedEvent("LaneRight" +
            Math.Abs(laneIndex).ToString());
        }
        else
        {
          FirePropertyChangedEvent("LaneLeft" +
            laneIndex.ToString());
        }
      }
    }

    /// <summary>
    /// Gets the lane by lane index.
    /// </summary>
    /// <param name="laneIndex">Lane index</param>
    /// <returns>Requested lane; null if lane not exists</returns>
    public VMBasicLane GetLaneByIndex(int laneIndex)
    {
      VMBasicLane ret = null;
      // TryGetValue leaves ret null for a missing index.
      lanes.TryGetValue(laneIndex, out ret);
      return ret;
    }

    /// <summary>
    /// Determines the lane index of the leftmost lane
    /// </summary>
    /// <returns>The found lane index or zero, if there is no other lane.</returns>
    private int GetOuterLaneLeft()
    {
      // Starts at 0, so the result is 0 when only the center lane or right lanes exist.
      int outer = 0;
 
      foreach (int laneIndex in lanes.Keys)
      {
        outer = Math.Max(outer, laneIndex);
      }
      return outer;
    }
    
    /// <summary>
    /// Determines the index of the rightmost lane.
    /// </summary>
    /// <returns>The found index or zero, if there is no not-center lane.</returns>
    private int GetOuterLaneRight()
    {
      // Starts at 0, so the result is 0 when only the center lane or left lanes exist.
      int outer = 0;

      foreach (int laneIndex in lanes.Keys)
      {
        outer = Math.Min(outer, laneIndex);
      }
      return outer;
    }

    /// <summary>
    /// Inserts a lane at the given index. If lane exists it will be overwritten.
    /// If laneIndex equals zero, VMCenterLane must be of instance VMBasicLane. If necessary this method 
    /// casts lane to fulfill the CenterLane criteria.
    /// </summary>
    /// <param name="laneIndex">Index of the lane</param>
    /// <param name="lane">The lane which is to be added</param>
    /// <returns>True if the cast lane could be inserted.</returns>
    public bool InsertLane(int laneIndex, VMBasicLane lane)
    {
      if (laneIndex == 0)
      {
        // The center lane is set through the data object's property. The result counts only if the
        // data object now holds that same lane, and the view model is then added directly.
        EncapsulatedObject.CenterLane = (ICenterLane)((lane as TCenterLane).EncapsulatedObject as CenterLane);
        if (EncapsulatedObject.CenterLane.Equals((lane as TCenterLane).EncapsulatedObject as CenterLane) == true)
        {
          AddLane(0, EncapsulatedObject.CenterLane as CenterLane);
          return true;
        }
        else
        {
          return false;
        }
      }
      else
      {
       
        // Side lanes go through the data collection, by replace or insert, and the dictionary
        // follows through Lanes_CollectionChanged. Replace returns the old lane, so null means
        // nothing was replaced.
        if (EncapsulatedObject.Lanes.ContainsKey(laneIndex) == true)
        {
          return EncapsulatedObject.Lanes.Replace(laneIndex, (lane as TLane).EncapsulatedObject as Data.Road.Lane) != null;
        }
        else
        {
          return EncapsulatedObject.Lanes.Insert(laneIndex, (lane as TLane).EncapsulatedObject as Data.Road.Lane);
        }
      }
    }

    /// <summary>
    /// Called by collection of lanes if the collection changed.
    /// </summary>
    /// <param name="sender"><see cref="NotifyCollectionChangedAction"/> sender.</param>
    /// <param name="e">Occured event.</param>
    private void Lanes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only the first entry of NewItems and OldItems is used, so each event is expected to carry
      // a single lane.
      NotifyCollectionChangedAction action = e.Action;
      switch(action)
      {
        case NotifyCollectionChangedAction.Add:
        {
          // a new item was added to the collection
            Data.Road.Lane newItem = e.NewItems[0] as Data.Road.Lane;

            // store the item also in the local dictionary
            AddLane(newItem.LaneIndex, newItem);

            FireLanePropertyChangedEvent(newItem.LaneIndex);
            FirePropertyChangedEvent("Width");
            break;
        }
        case NotifyCollectionChangedAction.Remove:
        {
          // item was deleted from the collection
          Data.Road.Lane removedItem = e.OldItems[0] as Data.Road.Lane;

            // remove the item also from the local dictionary
            lanes.Remove(removedItem.LaneIndex);

            FireLanePropertyChangedEvent(removedItem.LaneIndex);
            FirePropertyChangedEvent("Width");
            break;
        }
        case NotifyCollectionChangedAction.Replace:
        {
          Data.Road.Lane oldItem = e.OldItems[0] as Data.Road.Lane;
          lanes.Remove(oldItem.LaneIndex);

          Data.Road.Lane newItem = e.NewItems[0] as Data.Road.Lane;
          AddLane(newItem.LaneIndex, newItem);

          // The event name uses the removed lane's index.
          FireLanePropertyChangedEvent(oldItem.LaneIndex);
          FirePropertyChangedEvent("Width");
          break;
        }
        case NotifyCollectionChangedAction.Reset:
        {
          // all lanes were deleted from collection

            // all lanes on the left and right were deleted, we store always a center lane
            VMBasicLane centerLane = (VMBasicLane)(this.CenterLane);
            // The center lane was read above, before the dictionary is emptied, because CenterLane
            // looks it up there.
            lanes.Clear();

            // restore the center lane
            lanes.Add(0, centerLane);

            FireLanePropertyChangedEvent(0);
            FirePropertyChangedEvent("Width");
            break;
        }
      }
    }

    /// <summary>
    /// Removes a single lane.
    /// </summary>
    /// <param name="laneIndex">Index of the lane to be removed.</param>
    /// <returns>True if lane was successfully removed.</returns>
    public bool RemoveLane(int laneIndex)
    {
      // The data collection returns the removed lane or null. The dictionary follows through
      // Lanes_CollectionChanged.
      return (EncapsulatedObject.Lanes.Remove(laneIndex) != null);
    }


    /// <summary>
    /// If driving lanes are available all outer left lanes will be removed.
    /// </summary>
    public void RemoveOuterLeftLane()
    {
      int index = GetOuterLaneLeft();
      // Removes exactly one lane, the one with the highest index. Index 0 is excluded, so the
      // center lane is never removed.
      if (index > 0)
        RemoveLane(index);
    }

    /// <summary>
    /// If driving lanes are available all outer right lanes will be removed.
    /// </summary>
    public void RemoveOuterRightLane()
    {
      int index = GetOuterLaneRight();

      // Removes exactly one lane, the one with the lowest index. Index 0 is excluded, so the
      // center lane is never removed.
      if (index < 0)
        RemoveLane(index);
    }
    #endregion // Methods

    #region IClone

    /// <summary>
    /// Copies all data from the given item.
    /// </summary>
    /// <param name="item">Item to copy from.</param>
    public void CopyFrom(VMBasicLaneSection<TCenterLane, TLane> item)
    {
      // Only the encapsulated data object is copied here.
      encapsulatedObject.CopyFrom(item.encapsulatedObject);

    }

    #endregion  // IClone

    #region IDispose
    /// <summary>
    /// Explicitly release memory.
    /// </summary>
    public override void Dispose()
    {
      // Handlers are removed before the lanes and the lane list are disposed, and the base is
      // disposed last.
      if (encapsulatedObject != null)
      {
        encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
        encapsulatedObject.Lanes.CollectionChanged -= Lanes_CollectionChanged;
      }

      foreach (KeyValuePair<int, VMBasicLane> item in lanes)
      {
        item.Value.Dispose();
      }

      laneList.Dispose();

      base.Dispose();
    }
    #endregion // IDispose

  }
}
