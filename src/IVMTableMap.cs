namespace torneTec.QuaraRia.RoadGenerator.GUI
{
  /// <summary>
  /// A surface map whose values are held in a table over s (columns) and d (rows):
  /// the road and junction friction and height maps.
  /// </summary>
  public interface IVMTableMap
  {
    /// <summary>
    /// Adds a d row at the index, its values interpolated.
    /// </summary>
    void AddDRow(int position);

    /// <summary>
    /// Adds an s column at the index, its values interpolated.
    /// </summary>
    void AddSColumn(int position);

    /// <summary>
    /// Writes the table to a MAT file.
    /// </summary>
    void ExportMATFile(string filepath);

    /// <summary>
    /// Reads the table from a MAT file; false if the file cannot be read.
    /// </summary>
    bool ReadMATFile(string filePath);

    /// <summary>
    /// Inserts an s column at the value; false if it exists.
    /// </summary>
    bool InsertSColumn(double newValue);

    /// <summary>
    /// Inserts a d row at the value; false if it exists.
    /// </summary>
    bool InsertDRow(double newValue);

    /// <summary>
    /// Removes the d row at the index.
    /// </summary>
    void RemoveDRow(int position);

    /// <summary>
    /// Removes the s column at the index.
    /// </summary>
    void RemoveSColumn(int position);

    /// <summary>
    /// Gets the number of values in the table.
    /// </summary>
    int TableSize { get; }
  }
}
