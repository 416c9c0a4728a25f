using System;
using System.ComponentModel;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  /// <summary>
  /// Junction lane section whose lanes are all VMJunctionLane wrappers. Several inherited
  /// properties are overridden only to change their attributes.
  /// </summary>
  [TypeConverter(typeof(LaneSectionConverter))]
  [System.Serializable]
  public class VMJunctionLaneSection : VMBasicLaneSection<VMJunctionLane, VMJunctionLane>
  {
    /// <summary>
    /// Initializes a new instance of the VMJunctionlaneSection class.
    /// </summary>
    /// <param name="laneSection">The lane section to bind.</param>
    /// <param name="lineInterpretation">The line interpretation.</param>
    public VMJunctionLaneSection(LaneSection laneSection, VMLineInterpretationTypes lineInterpretation)
      : base(laneSection, lineInterpretation)
    {
      // The center lane goes in first at index 0, the index reserved for it. Side lanes are then
      // placed at their own LaneIndex.
      AddLaneByIndex(0, new VMJunctionLane(laneSection.CenterLane as CenterLane));

      foreach(Lane lane in laneSection.Lanes)
      {
        AddLaneByIndex( ((BasicLane)lane).LaneIndex, new VMJunctionLane(lane));
      }

    }

    /// <summary>
    /// Gets the lane section index.
    /// </summary>
    [Browsable(false)]
    public override int Index
    { 
      // Overridden only so that Browsable(false) hides it from the property grid. The base value
      // is returned unchanged.
      get
      { 
        return base.Index;
      }
    }
    
    /// <summary>
    /// Gets the lane section length.
    /// </summary>
    [Browsable(false)]
    public override double Length
    { 
      get
      { 
        return base.Length;
      }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    [Browsable(false)]
    public override string Name
    {
      get
      { 
        return base.Name;
      }
      set
      { 
        base.Name = value;
      }
    }

    /// <summary>
    /// Gets or sets the reference line offset.
    /// </summary>
    [LocalizedDescription("XGrid_JunctionLaneSectionOffsetReferenceLineDescription")]
    [LocalizedDisplayName("XGrid_JunctionLaneSectionOffsetReferenceLine")]
    [HelpID(528482450)]
    public override double OffsetReferenceLine
    {
      // Overridden to attach the junction-specific description, display name and help ID. Reading
      // and writing still go to the base.
      get
      {
        return base.OffsetReferenceLine;
      }
      set
      {
        base.OffsetReferenceLine = value;
      }
    }

    /// <summary>
    /// Gets the lane section absolute length.
    /// </summary>
    [Browsable(false)]
    public override double S
    {
      get
      {
        return base.S;
      }
    }

    /// <summary>
    /// Creates a new instance of VMJunctionLaneSection.
    /// </summary>
    /// <param name="lineInterpretation">The line interpretation.</param>
    public static VMJunctionLaneSection Create(VMLineInterpretationTypes lineInterpretation)
    {
      // Wraps a new, empty lane section. Lanes come only from what that section already holds or
      // is given later.
      LaneSection laneSection = new LaneSection();
      return new VMJunctionLaneSection(laneSection, lineInterpretation);
    }

    /// <summary>
    /// Adds a lane to the list of lanes of the lane section .
    /// </summary>
    /// <param name="laneIndex">The index of the lane to add. The index needs to be unequal to 0 because 0 is reserved for the center lane.</param>
    /// <param name="lane">The lane to add.</param>
    protected override void AddLane(int laneIndex, BasicLane lane)
    {
      // Lanes added through the base class get the junction lane wrapper too, so every lane in
      // this section is the same type.
      AddLaneByIndex(laneIndex, new VMJunctionLane(lane));
    }
  }
}
