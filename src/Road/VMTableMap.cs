using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using RoadGeneratorMessages = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Represents the properties of a map object
  /// </summary>
  [Serializable()]
  public abstract class VMTableMap : VMSurface, IRestrictEnumeration
  {
    #region Constructors

    /// <summary>
    /// Constructs a new table map properties object
    /// </summary>
    public VMTableMap()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the texture type of the map
    /// </summary>
    [LocalizedDisplayName("XGrid_TableMapTextureType")]
    [LocalizedDescription("XGrid_TableMapTextureTypeDescription")]
    [HelpID(528482310)]
    [SortOrder(30)]
    [Editor(typeof(RestrictedEnumUITypeEditor), typeof(UITypeEditor))]
    public abstract torneTec.QuaraRia.RoadGenerator.Data.TextureType TextureType { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the table settings can be edited
    /// </summary>
    [LocalizedDisplayName("XGrid_TableMapEdit")]
    [LocalizedDescription("XGrid_TableMapEditDescription")]
    [HelpID(528482309)]
    [SortOrder(40)]
    [ExtendedActionButton("XGrid_TableMapEditButton", typeof(RoadGeneratorMessages), ActionButtonType.OpenEditor)]
    public abstract bool Table { get; set; }

    /// <summary>
    /// Gets the information needed to display the table
    /// </summary>
    [Browsable(false)]
    public abstract torneTec.QuaraRia.RoadGenerator.Data.Table Map { get; }

    /// <summary>
    /// Gets the double precision map, stored in a table
    /// </summary>
    [Browsable(false)]
    public abstract double[,] DoubleMap { get; }

    /// <summary>
    /// Gets the drow vector, stored in a table
    /// </summary>
    [Browsable(false)]
    public abstract torneTec.QuaraRia.RoadGenerator.Data.Table VectorD { get; }

    /// <summary>
    /// Gets the scolumn vector, stored in a table
    /// </summary>
    [Browsable(false)]
    public abstract torneTec.QuaraRia.RoadGenerator.Data.Table VectorS { get; }

    /// <summary>
    /// Gets the drow vector, stored in a double-array
    /// </summary>
    [Browsable(false)]
    public abstract double[] DoubleVectorD { get; }

    /// <summary>
    /// Gets the scolumn vector, stored in a double-array
    /// </summary>
    [Browsable(false)]
    public abstract double[] DoubleVectorS { get; }

    #endregion

    #region Public methods

    /// <summary>
    /// Adds a drow to the map
    /// </summary>
    /// <param name="position">the position of the row to add</param>
    public abstract void AddDRow(int position);

    /// <summary>
    /// Adds a scolumn to the map
    /// </summary>
    /// <param name="position">the position of the column to add</param>
    public abstract void AddSColumn(int position);

    /// <summary>
    /// Exports the map to a MAT file with the given path
    /// </summary>
    public abstract void ExportMATFile(string filepath);

    /// <summary>
    /// Creates a TableMap object from a MAT file
    /// </summary>
    public static VMTableMap ImportMATFile(string filepath)
    {
      VMTableMap retVal = null;
      // Which subclass is created depends on what the data layer returns for the file, not on the
      // caller.
      torneTec.QuaraRia.RoadGenerator.Data.TableMap im =
        torneTec.QuaraRia.RoadGenerator.Data.TableMap.ImportMATFile(filepath);
      // FrictionMap is tested first, so an object that is both a FrictionMap and a HeightMap
      // becomes a VMFrictionMap.
      if (im is torneTec.QuaraRia.RoadGenerator.Data.FrictionMap)
      {
        retVal = new VMFrictionMap(im as torneTec.QuaraRia.RoadGenerator.Data.FrictionMap);
      }
      else if (im is torneTec.QuaraRia.RoadGenerator.Data.HeightMap)
      {
        retVal = new VMHeightMap(im as torneTec.QuaraRia.RoadGenerator.Data.HeightMap);
      }
      // The result is null when the import yields null or a map of any other type, so callers must
      // check before use.
      return retVal;
    }

    /// <summary>
    /// Reads a MAT file into the current instance
    /// </summary>
    /// <param name="filePath">file to read</param>
    /// <returns>True, if reading the file was successful</returns>
    public abstract bool ReadMATFile(string filePath);

    /// <summary>
    /// Removes a drow from the map
    /// </summary>
    /// <param name="position">the position of the row to remove</param>
    public abstract void RemoveDRow(int position);

    /// <summary>
    /// Removes a scolumn from the map
    /// </summary>
    /// <param name="position">the position of the column to remove</param>
    public abstract void RemoveSColumn(int position);

    #endregion

    #region Internal overridables

    /// <summary>
    ///Returns if GUI wants to show 'PropertyName' values
    /// </summary>
    /// <param name="PropertyName">Name of the Property</param>
    /// <param name="EnumType">type of the Enum</param>
    /// <param name="EnumValue">Enum value itself</param>
    /// <returns>true  - display this value</returns>
    public virtual bool IsValidEnumValue(string PropertyName, Type EnumType, object EnumValue)
    {
      // At this level only Auto is offered. EnumValue is cast to TextureType whatever PropertyName
      // or EnumType say, so subclasses extend this list rather than replace it.
      if ((torneTec.QuaraRia.RoadGenerator.Data.TextureType)EnumValue ==
        torneTec.QuaraRia.RoadGenerator.Data.TextureType.Auto)
      {
        return true;
      }
      // Every texture type other than Auto is hidden unless a subclass accepts it first.
      return false;
    }

    #endregion
  }
}
