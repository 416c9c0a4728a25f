// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces (road data layer, not available):
// the enumerations of the road data layer, with the values the view support names.
using System;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

[Flags] public enum AdditionalFlags { None = 0, CreateLaneWithoutItemIndex = 1, IsEndSection = 2 }
[Flags] public enum AllowedManeuverType { NotDefined = 0, Undefined = 0, UNDEFINED = 0, Straight = 1, Left = 2, Right = 4, UTurn = 8 }
public enum AreaType { Rural, Urban }
public enum BorderLineTypes { Straight, Spline }
public enum BorderTypes { Straight, Spline }
[Flags] public enum ConnectionPointViolationTypes { None = 0, BorderWidth = 1, Height = 2, HeightSlope = 4, Lane = 8, LateralSlope = 16, NumberOfLanes = 32, TwoJunctionsConnected = 64 }
[Flags] public enum DrivingDirectionTypes { Unspecified = 0, Direct = 1, ROAD = 1, Right = 1, Oncoming = 2, OPPOSITE = 2, Left = 2, Both = 3 }
public enum EnvironmentSectionTypes { Batter, Bridge, Alley, City, Country, Highway, CountryRoad = Country, Settlement = City }
public enum ESSettlementTypes { Village, Town, City }
public enum ESSideSelectionTypes { Both, Left, Right }
public enum ESSideWalkTextureTypes { CONCRETE, BRICK, COBBLESTONE, PAVER, WOOD, DUNE }
public enum ESTextureTypes { Concrete, Granite, Brick }
public enum ForestDensityType { None, Sparse, Medium, Dense }
public enum FrictionMapTextureType { UNDEFINED, WATER, ICE, SNOW }
public enum FrictionMapType { Constant, Table }
public enum GeometryTypes { Guardrail, Hedge, Walkway, LeftBorder, RightBorder }
public enum InterpolationTypes { Linear, Cubic, Smooth }
public enum JunctionConnectionPointSceneryTypes { Adapt, Batter, Bridge }
public enum JunctionSectionTypes { Straight, Spline }
public enum LaneLinkType { SuccessorLaneLink, PredecessorLaneLink, Bidirectional }
public enum LineCurvatureLinkTypes { Normal, Exact }
public enum LineDistanceTextureTypes { NONE, DOTTED }
public enum LineInterpretationTypes { torneTec, ISO, Iso = ISO, Asam }
public enum LineTextureTypes { Standard, Worn, Reflective }
public enum LineTypes { None, Solid, Dash, Bicolor }
public enum RoadConnectionPointPositionTypes { Start, End }
public enum RoadMessages { PossiblyUsedReferenceDeleted }
public enum RoadNetworkElementTypes { Road, Junction }
public enum RoadNetworkTypes { Road, Junction, Urban, Ivx }
public enum RoadSectionTypes { Offset, SmoothOffset }
[Flags] public enum RouteSectionViolationTypes { NoViolation = 0, ConnectionPointInvalid = 1, DrivingDirectionNotValidAtCrossing = 2, InValidJunctionShape = 4, TooLargeChangeOfAngle = 8, TrajectoryChangedToNoTrajectory = 16, TrajectoryCourseOffset = 32, TrajectoryFalseDirection = 64, TrajectoryNotOnConnectionPoint = 128, TrajectoryNotOnRoadOrJunction = 256 }
[Flags] public enum RouteViolationTypes { NoViolation = 0, None = 0, Connection = 1, Empty = 2, InvalidSection = 4, TooFewSections = 8, TrajectoryCourseNotSmooth = 16, TrajectoryCourseOffset = 32, UnexpectedElement = 64 }
public enum SegmentTypes { Undefined, Straight, Circular, Clothoid, Spline }
[Flags] public enum SegmentViolationTypes { None = 0, Length = 1, Curvature = 2, Connection = 4 }
public enum ShapeObjectTypes { Line, Continuous, Repeating, FreeLine, Trajectory, FullWithoutPosts, PostsOnly }
public enum SingleLineTypes { eSolid, eDash, eBicolor }
public enum SplineTypes { ParameterBasedPolynom }
public enum SurfaceConditionTypes { Dry, Wet, Snow, Ice }
public enum TextureMapOrientationTypes { Road, North }
public enum TextureType
{
    UNDEFINED, ROAD_SURFACE, WHITE_BLOCK, MULTIPLE_WHITE_BLOCK, ARROW_STRAIGHT_AHEAD, ARROW_STRAIGHT_AHEAD_LEFT, ARROW_STRAIGHT_AHEAD_RIGHT,
    ARROW_TURN_LEFT_RIGHT, ARROW_U_TURN_DXO, TRAFFIC_SIGN_CONSTRUCTION_SITE, TRAFFIC_SIGN_CROSSROAD, TRAFFIC_SIGN_DITCH_CURVE_LEFT,
    TRAFFIC_SIGN_DITCH_CURVE_RIGHT, TRAFFIC_SIGN_OPPOSING_LANE, TRAFFIC_SIGN_RAILWAY, TRAIT_CROSSING, TRAIT_DOTTED_ADVANCEMENT_INFORMATION,
    TRAIT_DOTTED_ADVANCEMENT_WARNING, TRAIT_MOVING_ZEBRA_CROSSING, TRAIT_MULTIPLE_CONTINUOUS_LANE_MARKING_FOUR,
    TRAIT_MULTIPLE_CONTINUOUS_LANE_MARKING_THREE, TRAIT_ZEBRA_CROSSING
}
public enum TrafficTypes { RightHandTraffic, LeftHandTraffic }
[Flags] public enum TrajectoryViolationTypes { None = 0, DirectionTypeChanged = 1, EndPointNotOnConnectionPoint = 2, EndPointNotOnRoadOrJunction = 4, StartPointNotOnConnectionPoint = 8, StartPointNotOnRoadOrJunction = 16, TooLargeChangeOfAngle = 32 }
public enum V2XLaneAttributeType { None, BusLane, BikeLane, TurnLane }
[Flags] public enum V2XLaneSharingType { Car = 1, Bus = 2, Bicycle = 4, Pedestrian = 8, Tram = 16 }
public enum WallStyle { Concrete, Glass, Wood }
