using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using RoadGeneratorMessages = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Represents the properties of a height map object
  /// </summary>
  [Serializable()]
  public class VMHeightMap : VMTableMap
  {
    #region Fields

    /// <summary>
    /// Encapsulates the model element
    /// </summary>
    private torneTec.QuaraRia.RoadGenerator.Data.HeightMap m_encapsulatedObject;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs a new properties object
    /// </summary>
    /// <param name="heightMap">the corresponding model element</param>
    public VMHeightMap(torneTec.QuaraRia.RoadGenerator.Data.HeightMap heightMap)
    {
      // The map must not be null, because it is dereferenced at once to subscribe. The
      // subscription keeps this wrapper reachable for as long as the map is.
      this.m_encapsulatedObject = heightMap;
      this.m_encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Creates a new HeightMap
    /// </summary>
    public static VMHeightMap Create()
    {
      // The new map starts in whatever state the HeightMap default constructor gives it.
      torneTec.QuaraRia.RoadGenerator.Data.HeightMap heightMap =
        new torneTec.QuaraRia.RoadGenerator.Data.HeightMap();
      return new VMHeightMap(heightMap);
    }

    /// <summary>
    /// Adds a drow to the map
    /// </summary>
    /// <param name="position">the position of the row to add</param>
    public override void AddDRow(int position)
    {
      this.m_encapsulatedObject.AddDRow(position);
    }

    /// <summary>
    /// Adds a scolumn to the map
    /// </summary>
    /// <param name="position">the position of the column to add</param>
    public override void AddSColumn(int position)
    {
      //torneTec.QuaraRia.RoadGenerator.DataType.HeightMap has no
      //AddScolumn() method that can be accessed by the VM
      throw new NotSupportedException("torneTec.QuaraRia.RoadGenerator.DataType.HeightMap has no " + 
                                      "AddScolumn() method that can be accessed by the VM.");
    }

    /// <summary>
    /// Creates an independet copy of this object
    /// </summary>
    public override VMSurface Copy()
    {
      // The copy gets its own model filled by CopyFrom. The new wrapper listens only to that
      // model, so edits to either object raise no events on the other.
      torneTec.QuaraRia.RoadGenerator.Data.HeightMap heightMap =
        new torneTec.QuaraRia.RoadGenerator.Data.HeightMap();
      heightMap.CopyFrom(this.m_encapsulatedObject);
      return new VMHeightMap(heightMap);
    }

    /// <summary>
    /// Filters out the necessary properties
    /// </summary>
    protected override System.ComponentModel.PropertyDescriptor FilterModify(System.ComponentModel.PropertyDescriptor OriginalPropertydescriptor)
    {
      // A null descriptor is passed back unchanged.
      if (OriginalPropertydescriptor == null)
      {
        return OriginalPropertydescriptor;
      }
      // These four properties are regrouped under the height map category and returned directly,
      // so base.FilterModify is never applied to them. Every other descriptor goes to the base
      // filter.
      if ((OriginalPropertydescriptor.Name.Equals("Name"))
        || (OriginalPropertydescriptor.Name.Equals("StartPoint"))
        || (OriginalPropertydescriptor.Name.Equals("Table"))
        || (OriginalPropertydescriptor.Name.Equals("TextureType")))
      {
        torneTec.QuaraRia.RoadGenerator.GUI.XGrid.AddAttributePropertyDescriptor newPropertyDescriptor
          = new torneTec.QuaraRia.RoadGenerator.GUI.XGrid.AddAttributePropertyDescriptor(OriginalPropertydescriptor);
        newPropertyDescriptor.AddAttribute(new torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategoryAttribute("XGrid_HeightMapCategory"));
        return newPropertyDescriptor;
      }
      return base.FilterModify(OriginalPropertydescriptor);
    }      

    /// <summary>
    /// Exports the map to a MAT file with the given path
    /// </summary>
    public override void ExportMATFile(string filepath)
    {
      this.m_encapsulatedObject.ExportMATFile(filepath);
    }

    /// <summary>
    /// Returns the correct object subclass
    /// </summary>
    public override System.Type GetType()
    {
      // This returns the model's type, not the wrapper's. It hides object.GetType, so a call
      // through an object-typed reference still yields VMHeightMap.
      return m_encapsulatedObject.GetType();
    }

    /// <summary>
    /// Reads a MAT file into the current instance
    /// </summary>
    /// <param name="filePath">file to read</param>
    /// <returns>True, if reading the file was successful</returns>
    public override bool ReadMATFile(string filePath)
    {
      return this.m_encapsulatedObject.ReadMATFile(filePath);
    }

    /// <summary>
    /// Removes a drow from the map
    /// </summary>
    /// <param name="position">the position of the row to remove</param>
    public override void RemoveDRow(int position)
    {
      this.m_encapsulatedObject.RemoveDRow(position);
    }

    /// <summary>
    /// Removes a scolumn from the map
    /// </summary>
    /// <param name="position">the position of the column to remove</param>
    public override void RemoveSColumn(int position)
    {
      this.m_encapsulatedObject.RemoveSColumn(position);
    }
    #endregion

    #region VMSurface Members

    /// <summary>
    /// Returns the corresponding design element
    /// </summary>
    internal override torneTec.QuaraRia.RoadGenerator.Data.BaseMap EncapsulatedObject
    {
      get
      {
        return this.m_encapsulatedObject;
      }
    }

    /// <summary>
    /// Gets the group of the height map
    /// </summary>
    public override string Group
    {
      // Group is a fixed literal, while MapType comes from resources. Only Group therefore stays
      // the same across UI languages.
      get { return "Additional Height Profile"; }
    }

    /// <summary>
    /// Gets or sets the length of the height map
    /// </summary>
    [LocalizedCategory("XGrid_HeightMapCategory")]
    public override double Length
    {
      get
      {
        return this.m_encapsulatedObject.Length;
      }
      set
      {
        this.m_encapsulatedObject.Length = value;
      }
    }

    /// <summary>
    /// Gets the type of the map
    /// </summary>
    [LocalizedCategory("XGrid_HeightMapCategory")]
    public override torneTec.QuaraRia.RoadGenerator.Data.MapTypes Type
    {
      get 
      {
        // The type is constant and does not consult the model.
        return torneTec.QuaraRia.RoadGenerator.Data.MapTypes.HeightMap; 
      }
    }

    /// <summary>
    /// Gets or sets the width of the height map
    /// </summary>
    [LocalizedCategory("XGrid_HeightMapCategory")]
    public override double Width
    {
      get
      {
        return this.m_encapsulatedObject.Width;
      }
      set
      {
        this.m_encapsulatedObject.Width = value;
      }
    }

    /// <summary>
    /// Gets or sets the absolute start position of the height map in the road
    /// </summary>
    public override VMSurfacePoint StartPoint
    {
      get
      {
        // Each read wraps the model's point in a new VMSurfacePoint, so reads do not share an
        // instance.
        return new VMSurfacePoint(this.m_encapsulatedObject.StartPoint);
      }
      set
      {
        // A null value throws here, because its EncapsulatedObject is read before assignment.
        this.m_encapsulatedObject.StartPoint = value.EncapsulatedObject;
      }
    }

    #endregion

    #region VMTableMap Members

    /// <summary>
    /// Gets or sets the texture type of the height map
    /// </summary>
    [Browsable(false)]
    public override torneTec.QuaraRia.RoadGenerator.Data.TextureType TextureType
    {
      get
      {
        return this.m_encapsulatedObject.TextureType;
      }
      set
      {
        this.m_encapsulatedObject.TextureType = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating if the table settings can be edited
    /// </summary>
    public override bool Table
    {
      get
      {
        return this.m_encapsulatedObject.Table;
      }
      set
      {
        this.m_encapsulatedObject.Table = value;
      }
    }

    /// <summary>
    /// Gets the information needed to display the table
    /// </summary>
    public override torneTec.QuaraRia.RoadGenerator.Data.Table Map
    {
      get 
      {
        return this.m_encapsulatedObject.Map;
      }
    }

    /// <summary>
    /// Gets the double precision map, stored in a table
    /// </summary>
    public override double[,] DoubleMap
    {
      get 
      {
        return this.m_encapsulatedObject.DoubleMap;
      }
    }

    /// <summary>
    /// Gets the drow vector, stored in a table
    /// </summary>
    public override torneTec.QuaraRia.RoadGenerator.Data.Table VectorD
    {
      get 
      {
        return this.m_encapsulatedObject.VectorD;
      }
    }

    /// <summary>
    /// Gets the scolumn vector, stored in a table
    /// </summary>
    public override torneTec.QuaraRia.RoadGenerator.Data.Table VectorS
    {
      get 
      {
        return this.m_encapsulatedObject.VectorS;
      }
    }

    /// <summary>
    /// Gets the drow vector, stored in a double-array
    /// </summary>
    public override double[] DoubleVectorD
    {
      get 
      {
        return this.m_encapsulatedObject.DoubleVectorD;
      }
    }

    /// <summary>
    /// Gets the scolumn vector, stored in a double-array
    /// </summary>
    public override double[] DoubleVectorS
    {
      get 
      {
        return this.m_encapsulatedObject.DoubleVectorS;
      }
     
    }

    #endregion

    #region VMSurface Members
    
    /// <summary>
    /// Gets or sets the name of the height map
    /// </summary>
    public override string Name
    {
      get
      {
        return m_encapsulatedObject.Name;
      }
      set
      {
        m_encapsulatedObject.Name = value;
      }
    }

    /// <summary>
    /// Gets the MapType of the height map
    /// </summary>
    public override string MapType
    {
      get { return RoadGeneratorMessages.Surface_Type_HeightMap; }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Handle the PropertyChanged event of the encapsulated object
    /// </summary>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only PropertyChanged is raised here. Unlike the line properties, no ObjectChanged follows
      // a model change.
      FirePropertyChangedEvent(e.PropertyName);
    }


    #endregion

    /// <summary>
    ///Returns if GUI wants to show 'PropertyName' values
    /// </summary>
    /// <param name="PropertyName">the name of the property</param>
    /// <param name="EnumType">type of the Enum</param>
    /// <param name="EnumValue">Enum value itself</param>
    /// <returns>true  - display this value</returns>
    public override bool IsValidEnumValue(string PropertyName, Type EnumType, object EnumValue)
    {
      // EnumValue is treated as a TextureType whatever PropertyName or EnumType say. Height maps
      // add LeftAlignedFlat, RightAlignedFlat and Varying to the Auto value accepted by the base,
      // so four texture types are offered in all.
      if ((torneTec.QuaraRia.RoadGenerator.Data.TextureType)EnumValue ==
        torneTec.QuaraRia.RoadGenerator.Data.TextureType.LeftAlignedFlat)
      {
        return true;
      }
      if ((torneTec.QuaraRia.RoadGenerator.Data.TextureType)EnumValue ==
        torneTec.QuaraRia.RoadGenerator.Data.TextureType.RightAlignedFlat)
      {
        return true;
      }
      if ((torneTec.QuaraRia.RoadGenerator.Data.TextureType)EnumValue ==
        torneTec.QuaraRia.RoadGenerator.Data.TextureType.Varying)
      {
        return true;
      }
      // Values not listed above are decided by the base, which accepts only Auto.
      return base.IsValidEnumValue(PropertyName, EnumType, EnumValue);
    }

  }
}
