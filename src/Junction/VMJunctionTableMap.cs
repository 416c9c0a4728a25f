/*
 * Wraps a junction table map (a grid of values) for the property grid. It declares the abstract
 * table and vector accessors and the row and column editing operations that concrete friction and
 * height map view models implement. Its static import methods load a CRG or MAT file through the
 * model layer. They then wrap the result in VMJunctionFrictionMap or VMJunctionHeightMap,
 * depending on the runtime type of the loaded map.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
  using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;

  [Serializable]
  public abstract class VMJunctionTableMap : VMJunctionSurface, IVMTableMap
  {
    #region Constructor

    /// <summary>
    /// Only forwards the map to the VMJunctionSurface base; this class keeps no reference of its
    /// own, so subclasses hold the typed model.
    /// </summary>
    public VMJunctionTableMap(TableMap<JunctionMapPoint> tableMap)
      : base(tableMap)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The raw double arrays and the ITable views below are hidden from the property grid with
    /// Browsable(false); each concrete subclass supplies them from its own map.
    /// </summary>
    [Browsable(false)]
    public abstract double[,] DoubleMap { get; }

    [Browsable(false)]
    public abstract double[] DoubleVectorD { get; }

    [Browsable(false)]
    public abstract double[] DoubleVectorS { get; }

    /// <summary>Shows the whole map table in a table view (Not available in XGrid)</summary>
    [Browsable(false)]
    public abstract ITable Map { get; }

    /// <summary>
    /// Button to open the raster map editor
    /// </summary>
    [ExtendedActionButton("XGrid_TableMapEditButton", typeof(Resources), torneTec.Visualization.PropertyGrid.ActionButtonType.EllipsisBold)]
    [LocalizedDescription("XGrid_TableMapEditDescription")]
    [LocalizedDisplayName("XGrid_TableMapEdit")]
    [torneTec.Visualization.PropertyGrid.SortOrder(40)]
    [torneTec.Visualization.HelpID(528482398)]
    public abstract bool Table { get; set; }

    [Browsable(false)]
    public abstract ITable VectorD { get; }

    [Browsable(false)]
    public abstract ITable VectorS { get; }
    #endregion

    #region IVMTableMap Members

    /// <summary>
    /// Row and column edits by position; the Insert variants take a value instead and return a bool
    /// whose meaning each subclass defines.
    /// </summary>
    public abstract void AddDRow(int position);

    public abstract void AddSColumn(int position);

    /// <summary>Export a MAT-file</summary>
    /// <param name="filepath">The complete path and name of the MAT file to export</param>
    public abstract void ExportMATFile(string filepath);

    public abstract bool ReadMATFile(string filePath);

    public abstract bool InsertSColumn(double newValue);

    public abstract bool InsertDRow(double newValue);

    public abstract void RemoveDRow(int position);

    public abstract void RemoveSColumn(int position);

    [Browsable(false)]
    public abstract int TableSize
    {
      get;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Picks the view model from the runtime type of the imported map. A result that is not a
    /// TableMap&lt;JunctionMapPoint&gt; becomes null through the as-cast and falls through both
    /// checks.
    /// </summary>
    public static VMJunctionTableMap ImportCRGFile(string filepath)
    {
      VMJunctionTableMap functionMap = null;

      // decide wheather its importet as friction or height map
      TableMap<JunctionMapPoint> map = TableMap<JunctionMapPoint>.ImportCRGFile(filepath) as TableMap<JunctionMapPoint>;
      // Friction is tested before height, so a map matching both types would be wrapped as a
      // friction map.
      if (map is FrictionMap<JunctionMapPoint>)
      {
        functionMap = new VMJunctionFrictionMap(map as FrictionMap<JunctionMapPoint>);
      }
      else if (map is HeightMap<JunctionMapPoint>)
      {
        functionMap = new VMJunctionHeightMap(map as HeightMap<JunctionMapPoint>);
      }

      // Null when the import produced neither a friction map nor a height map.
      return functionMap;
    }

    public static VMJunctionTableMap ImportMATFile(string filepath)
    {
      bool startpointDefined;
      // Discards the start point flag for callers that only need the map.
      return VMJunctionTableMap.ImportMATFile(filepath, out startpointDefined);
    }

    public static VMJunctionTableMap ImportMATFile(string filepath, out bool startPointDefined)
    {
      VMJunctionTableMap functionMap = null;

      // decide wheather its importet as friction or height map
      ITableMap<JunctionMapPoint> map = new FrictionMap<JunctionMapPoint>();
      map = map.ImportMATFile(filepath, out startPointDefined);
      if (map is FrictionMap<JunctionMapPoint>)
      {
        functionMap = new VMJunctionFrictionMap(map as FrictionMap<JunctionMapPoint>);
      }
      else if (map is HeightMap<JunctionMapPoint>)
      {
        functionMap = new VMJunctionHeightMap(map as HeightMap<JunctionMapPoint>);
      }

      return functionMap;
    }

    /// <summary>
    /// Both values are read from the wrapped map's start point on every access, so they are never
    /// cached here.
    /// </summary>
    [Browsable(false)]
    public string MandatoryS => EncapsulatedObject.StartPoint.MandatoryS;

    [Browsable(false)]
    public string MandatoryD => EncapsulatedObject.StartPoint.MandatoryD;

    #endregion
  }
}
