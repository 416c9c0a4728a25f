namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System.ComponentModel;
  using ScenarioManagement.ScenarioAccess.Data.Road;
  using ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using XGrid;
  using System.Drawing.Design;
  using System;
  using Visualization;
  using Visualization.PropertyGrid;
  using RoadNetwork;

  /// <summary>
  /// Base view model for friction and height table maps; the import factories below pick the
  /// concrete subclass from the type of the map that was read.
  /// </summary>
  [Serializable]
  public abstract class VMRoadTableMap : VMRoadSurface, IVMTableMap
  {
    /// <summary>
    /// Initializes a new instance of the VMRoadTableMap class.
    /// </summary>
    /// <param name="tableMap">The encapsulated RoadMap</param>
    public VMRoadTableMap(TableMap<RoadMapPoint> tableMap) : base(tableMap) { }

    /// <summary>
    /// Both Mandatory values are read from the encapsulated map's start point, so they follow it
    /// rather than holding their own copy.
    /// </summary>
    [Browsable(false)]
    public string MandatoryS { get { return this.EncapsulatedObject.StartPoint.MandatoryS; } }

    [Browsable(false)]
    public string MandatoryD { get { return this.EncapsulatedObject.StartPoint.MandatoryD; } }

    [Browsable(false)]
    public abstract double[,] DoubleMap { get; }

    [Browsable(false)]
    public abstract double[] DoubleVectorD { get; }

    [Browsable(false)]
    public abstract double[] DoubleVectorS { get; }

    [Browsable(false)]
    public abstract ITable Map { get; }

    [Browsable(false)]
    public abstract int TableSize { get; }

    /// <summary>
    /// Gets or sets the table of this road map.
    /// </summary>
    [ExtendedActionButton("XGrid_TableMapEditButton", typeof(Properties.Resources), ActionButtonType.Small)]
    [LocalizedDescription("XGrid_TableMapEditDescription")]
    [LocalizedDisplayName("XGrid_TableMapEdit")]
    [SortOrder(40)]
    [HelpID(528482346)]
    public abstract bool Table { set; get; }

    [Browsable(false)]
    public abstract ITable VectorD { get; }

    [Browsable(false)]
    public abstract ITable VectorS { get; }

    /// <summary>
    /// Convenience overload that discards whether the file defined a start point.
    /// </summary>
    public static VMRoadTableMap ImportMATFile(string filepath)
    {
      bool startPointDefined;
      return VMRoadTableMap.ImportMATFile(filepath, out startPointDefined);
    }

    public abstract void AddDRow(int position);

    public abstract void AddSColumn(int position);

    public abstract void ExportMATFile(string filepath);

    public abstract bool ReadMATFile(string filePath);

    public abstract void RemoveDRow(int position);

    public abstract void RemoveSColumn(int position);

    /// <summary>
    /// Inserts an S column with the given value.
    /// </summary>
    /// <param name="newValue">The value of the new column</param>
    /// <returns>true if the column was inserted</returns>
    public abstract bool InsertSColumn(double newValue);

    /// <summary>
    /// Inserts a D row with the given value.
    /// </summary>
    /// <param name="newValue">The value of the new row</param>
    /// <returns>true if the row was inserted</returns>
    public abstract bool InsertDRow(double newValue);

    /// <summary>
    /// Import an existing collection of heightData (MAT file).
    /// </summary>
    /// <param name="filepath">The file from which the reading operation takes place</param>
    /// <param name="startPointDefined">Indicates whether the start point of the map is defined.</param>
    /// <returns>A collection of serialized table</returns>
    public static VMRoadTableMap ImportMATFile(string filepath, out bool startPointDefined)
    {
      VMRoadTableMap tableMap = null;
      // This FrictionMap only serves as the receiver for the import call; the returned map can be
      // a different type, which is why it is type-tested below.
      ITableMap<RoadMapPoint> map = new FrictionMap<RoadMapPoint>();
      map = map.ImportMATFile(filepath, out startPointDefined);
      // Friction is tested before height; when the imported map is neither, the method returns
      // null.
      var fm = map as FrictionMap<RoadMapPoint>;
      if (fm != null)
      {
        tableMap = new VMRoadFrictionMap(fm);
      }
      else
      {
        var hm = map as HeightMap<RoadMapPoint>;
        if (hm != null)
        {
          tableMap = new VMRoadHeightMap(hm);
        }
      }

      return tableMap;
    }

    public static VMRoadTableMap ImportCRGFile(string filepath)
    {
      VMRoadTableMap tableMap = null;
      // As with the MAT import, a map that is neither friction nor height, or a null result, leads
      // to a null return.
      TableMap<RoadMapPoint> map = TableMap<RoadMapPoint>.ImportCRGFile(filepath);
      if (map is FrictionMap<RoadMapPoint>)
      {
        tableMap = new VMRoadFrictionMap(map as FrictionMap<RoadMapPoint>);
      }
      else if (map is HeightMap<RoadMapPoint>)
      {
        tableMap = new VMRoadHeightMap(map as HeightMap<RoadMapPoint>);
      }

      return tableMap;
    }
  }
}
