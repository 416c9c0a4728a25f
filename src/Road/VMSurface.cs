using System;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using RoadGeneratorMessages = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Represents the properties of a surface object
  /// </summary>
  [Serializable()]
  public abstract class VMSurface : VMBase
  {
    #region Constructors

    /// <summary>
    /// Constructs a new surface properties object
    /// </summary>
    public VMSurface()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the name of the element
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfaceName")]
    [LocalizedDescription("XGrid_SurfaceNameDescription")]
    [HelpID(528482305)]
    [SortOrder(100)]
    public abstract string Name { get; set; }

    /// <summary>
    /// Gets or sets the length of the map
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfaceLength")]
    [LocalizedDescription("XGrid_SurfaceLengthDescription")]
    [Unit("m")]
    [HelpID(528482304)]
    [StringFormat("{0:0.##}")]
    [SortOrder(60)]
    [ReadOnly(true)]
    public abstract double Length { get; set; }

    /// <summary>
    /// Gets the type of the map
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfaceType")]
    [LocalizedDescription("XGrid_SurfaceTypeDescription")]
    [HelpID(528482307)]
    [SortOrder(90)]
    public abstract torneTec.QuaraRia.RoadGenerator.Data.MapTypes Type { get; }

    /// <summary>
    /// Gets or sets the width of the map
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfaceWidth")]
    [LocalizedDescription("XGrid_SurfaceWidthDescription")]
    [Unit("m")]
    [HelpID(528482308)]
    [StringFormat("{0:0.##}")]
    [SortOrder(50)]
    [ReadOnly(true)]
    public abstract double Width { get; set; }

    /// <summary>
    /// Gets or sets the absolute start position, stored as a point with sector, x- and y- coordinates,
    /// of the map in the road
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfaceStartPoint")]
    [LocalizedDescription("XGrid_SurfaceStartPointDescription")]
    [HelpID(528482306)]
    [SortOrder(70)]
    public abstract VMSurfacePoint StartPoint { get; set; }

    /// <summary>
    /// Returns the corresponding design element
    /// </summary>
    internal abstract torneTec.QuaraRia.RoadGenerator.Data.BaseMap EncapsulatedObject { get; }

    #endregion

    #region Public methods

    /// <summary>
    /// Creates an independet copy of this object
    /// </summary>
    public abstract VMSurface Copy();

    #endregion

    #region Public overridables

    /// <summary>
    /// Returns the correct object subclass
    /// </summary>
    public abstract System.Type GetType();

    #endregion

    #region Hidden Properties
    //Properties must be public in order to be seen at the XGrid
    //but want to that user doesn't see them -> hide them by the attribute Browsable

    /// <summary>
    /// Gets a string indicating the type of the surface
    /// </summary>
    [Browsable(false)]
    public abstract string MapType { get; }

    /// <summary>
    /// Gets the group of the surface
    /// </summary>
    [Browsable(false)]
    public abstract string Group { get; }

    #endregion

  }
}
