// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the sceneries (environment sections) along a road: batter, bridge, empty, and the predefined highway,
// country road, settlement and alley kinds with their items (railings, posts, lamps, trees, floor, ...).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>An item of a scenery section.</summary>
[DataContract]
public class ESBaseItem : PropertyReferenceContainer, IESBaseItem
{
    [DataMember] private ESSideSelectionTypes sideSelectionType;
    [DataMember] private bool enabled;
    [DataMember] private double width, height;

    public ESSideSelectionTypes SideSelectionType { get => sideSelectionType; set => SetProperty(ref sideSelectionType, value); }
    public bool Enabled { get => enabled; set => SetProperty(ref enabled, value); }
    public double Width { get => width; set => SetProperty(ref width, value); }
    public double Height { get => height; set => SetProperty(ref height, value); }
}

/// <summary>Objects repeated along the road (reflector posts, guard rail, noise barrier, lamps, trees, buildings).</summary>
[DataContract]
public class ESObjectRow : ESBaseItem
{
    [DataMember] private double distanceToRoad = 1, initialOffset, interval = 50, startTerminal, endTerminal;
    [DataMember] private WallStyle style;

    public double DistanceToRoad { get => distanceToRoad; set => SetProperty(ref distanceToRoad, value); }
    public double InitialOffset { get => initialOffset; set => SetProperty(ref initialOffset, value); }
    public double Interval { get => interval; set => SetProperty(ref interval, value); }
    public double StartTerminal { get => startTerminal; set => SetProperty(ref startTerminal, value); }
    public double EndTerminal { get => endTerminal; set => SetProperty(ref endTerminal, value); }
    public WallStyle Style { get => style; set => SetProperty(ref style, value); }

    /// <summary>Turns the row into a repeating shape on the road.</summary>
    public void GenerateShapes(ref IRoad road, ESPredefined section) => GenerateShape(ref road, section, ShapeObjectTypes.Repeating);

    /// <summary>Adds a shape of the given kind to the road for this row of the section, on each selected side.</summary>
    public void GenerateShape(ref IRoad road, ESPredefined section, ShapeObjectTypes type)
    {
        if (road is not RoadNetworkElement element || section == null) return;
        foreach (int side in Sides())
        {
            var shape = element.CreateShape();
            shape?.ChangeShapeObjectType(type);
            if (shape is RoadShape rs) { rs.S = section.S + initialOffset; rs.D = side * distanceToRoad; }
        }
    }

    private IEnumerable<int> Sides() => SideSelectionType switch
    {
        ESSideSelectionTypes.Left => new[] { 1 },
        ESSideSelectionTypes.Right => new[] { -1 },
        _ => new[] { 1, -1 },
    };
}

/// <summary>An area beside the road (floor, embankment, bridge, curbstone, sidewalk, forest, settlement).</summary>
[DataContract]
public class ESArea : ESBaseItem
{
    [DataMember] private double margin, gapWidth;
    [DataMember] private ESTextureTypes texture;
    [DataMember] private ESSideWalkTextureTypes sidewalkTexture;
    [DataMember] private ForestDensityType forestDensityType;
    [DataMember] private AreaType areaType;

    public double Margin { get => margin; set => SetProperty(ref margin, value); }
    public double GapWidth { get => gapWidth; set => SetProperty(ref gapWidth, value); }
    public ESTextureTypes Texture { get => texture; set => SetProperty(ref texture, value); }
    public ESSideWalkTextureTypes SidewalkTexture { get => sidewalkTexture; set => SetProperty(ref sidewalkTexture, value); }
    public ForestDensityType ForestDensityType { get => forestDensityType; set => SetProperty(ref forestDensityType, value); }
    public AreaType AreaType { get => areaType; set => SetProperty(ref areaType, value); }
}

/// <summary>A scenery section of a road (its S and Index come from the handler).</summary>
[DataContract]
public abstract class EnvironmentSection : AppendableItem
{
    [DataMember] private ESSideSelectionTypes sideSelection;
    [DataMember] private double speedLimit = 100;
    [DataMember] private List<ESBaseItem> items = new();
    private ReadOnlyCollection<ESBaseItem> readOnlyItems;
    private AdditionalFlags internalFlags;

    protected EnvironmentSection() => Length = 100;

    public abstract new EnvironmentSectionTypes Type { get; }
    public ESSideSelectionTypes SideSelection { get => sideSelection; set => SetProperty(ref sideSelection, value); }
    public double SpeedLimit { get => speedLimit; set => SetProperty(ref speedLimit, value); }
    public AdditionalFlags InternalFlags { get => internalFlags; internal set => SetProperty(ref internalFlags, value); }
    public ReadOnlyCollection<ESBaseItem> ReadOnlyESItems => readOnlyItems ??= new ReadOnlyCollection<ESBaseItem>(items);

    protected T Add<T>(T item) where T : ESBaseItem { items.Add(item); return item; }
    protected T Item<T>(int index) where T : ESBaseItem => (T)items[index];
}

/// <summary>A sloped batter beside the road.</summary>
[DataContract]
public class ESBatter : EnvironmentSection
{
    [DataMember] private double margin = 1;
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.Batter;
    public double Margin { get => margin; set => SetProperty(ref margin, value); }
}

/// <summary>A bridge: deck height and margin, with a railing on each side.</summary>
[DataContract]
public class ESBridge : EnvironmentSection
{
    [DataMember] private double height = 5, margin = 1;
    public ESBridge() { Add(new ESObjectRow { Enabled = true, Height = 1 }); }
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.Bridge;
    public double Height { get => height; set => SetProperty(ref height, value); }
    public double Margin { get => margin; set => SetProperty(ref margin, value); }
}

/// <summary>No scenery (at junction borders).</summary>
[DataContract]
public class ESEmpty : EnvironmentSection
{
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.Batter;
}

/// <summary>A predefined scenery; its kind decides which items are enabled.</summary>
[DataContract]
public abstract class ESPredefined : EnvironmentSection
{
    protected ESPredefined()
    {
        Add(new ESArea { Width = 20 });                                                     // 0 scenery floor
        Add(new ESArea { Width = 2 });                                                      // 1 embankment
        Add(new ESArea { Height = 5, Margin = 1 });                                         // 2 bridge
        Add(new ESArea { Width = 0.3, Height = 0.15 });                                     // 3 curbstone
        Add(new ESArea { Width = 2, GapWidth = 0.5 });                                      // 4 sidewalk
        Add(new ESArea { ForestDensityType = ForestDensityType.Medium });                   // 5 forest
        Add(new ESArea { AreaType = AreaType.Rural });                                      // 6 settlement
        Add(new ESObjectRow { DistanceToRoad = 0.5, Interval = 50, Height = 1 });           // 7 reflector posts
        Add(new ESObjectRow { DistanceToRoad = 1, Interval = 4, Height = 0.75 });           // 8 guard rail
        Add(new ESObjectRow { DistanceToRoad = 3, Interval = 5, Height = 4 });              // 9 noise barrier
        Add(new ESObjectRow { DistanceToRoad = 1.5, Interval = 30, Height = 8 });           // 10 street lamps
        Add(new ESObjectRow { DistanceToRoad = 3, Interval = 15, Height = 10 });            // 11 tree line
        Add(new ESObjectRow { DistanceToRoad = 8, Interval = 20, Height = 9 });             // 12 building line
    }

    public ESArea ScenerySectionFloor => Item<ESArea>(0);
    public ESArea Embankment => Item<ESArea>(1);
    public ESArea Bridge => Item<ESArea>(2);
    public ESArea Curbstone => Item<ESArea>(3);
    public ESArea SideWalk => Item<ESArea>(4);
    public ESArea Forest => Item<ESArea>(5);
    public ESArea Settlement => Item<ESArea>(6);
    public ESObjectRow ReflectorPost => Item<ESObjectRow>(7);
    public ESObjectRow GuardRail => Item<ESObjectRow>(8);
    public ESObjectRow NoiseBarrier => Item<ESObjectRow>(9);
    public ESObjectRow StreetLamp => Item<ESObjectRow>(10);
    public ESObjectRow TreeLine => Item<ESObjectRow>(11);
    public ESObjectRow BuildingLine => Item<ESObjectRow>(12);
    public bool ForestEnabled { get => Forest.Enabled; set { if (Forest.Enabled == value) return; Forest.Enabled = value; OnPropertyChanged(); } }
}

[DataContract]
public class ESPredefinedHighway : ESPredefined
{
    public ESPredefinedHighway() { ReflectorPost.Enabled = GuardRail.Enabled = true; SpeedLimit = 130; }
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.Highway;
}

[DataContract]
public class ESPredefinedCountryRoad : ESPredefined
{
    public ESPredefinedCountryRoad() { ReflectorPost.Enabled = Forest.Enabled = true; }
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.Country;
}

[DataContract]
public class ESPredefinedSettlement : ESPredefined
{
    [DataMember] private ESSettlementTypes settlementType;
    public ESPredefinedSettlement()
    {
        StreetLamp.Enabled = SideWalk.Enabled = Curbstone.Enabled = BuildingLine.Enabled = Settlement.Enabled = true;
        Settlement.AreaType = AreaType.Urban;
        SpeedLimit = 50;
    }
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.City;
    public ESSettlementTypes SettlementType { get => settlementType; set => SetProperty(ref settlementType, value); }
}

[DataContract]
public class ESPredefinedAlley : ESPredefined
{
    public ESPredefinedAlley() { TreeLine.Enabled = ReflectorPost.Enabled = true; SpeedLimit = 70; }
    public override EnvironmentSectionTypes Type => EnvironmentSectionTypes.Alley;
}

/// <summary>The scenery sections of a road, in order.</summary>
[DataContract]
public class EnvironmentSectionHandler : AppendableItemHandler<EnvironmentSection>
{
    public EnvironmentSectionHandler(object owner) : base(owner) { }

    public static EnvironmentSection Create(EnvironmentSectionTypes type) => type switch
    {
        EnvironmentSectionTypes.Batter => new ESBatter(),
        EnvironmentSectionTypes.Alley => new ESPredefinedAlley(),
        EnvironmentSectionTypes.Country => new ESPredefinedCountryRoad(),
        EnvironmentSectionTypes.City => new ESPredefinedSettlement(),
        EnvironmentSectionTypes.Highway => new ESPredefinedHighway(),
        _ => new ESBridge(),
    };

    /// <summary>Replaces the section at index by one of the given type with the same length, name and side.</summary>
    public void ChangeType(int index, EnvironmentSectionTypes type)
    {
        if (index < 0 || index >= Count || (this[index].Type == type && this[index] is not ESEmpty)) return;
        var old = this[index];
        var section = Create(type);
        section.Name = old.Name; section.Length = old.Length; section.SideSelection = old.SideSelection; section.SpeedLimit = old.SpeedLimit;
        Remove(index);
        Insert(index, section);
    }
}
