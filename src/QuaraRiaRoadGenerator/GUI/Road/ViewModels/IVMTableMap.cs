namespace torneTec.QuaraRia.RoadGenerator.GUI
{
  /// <summary>
  /// A surface map whose values are held in a table over s (columns) and d (rows):
  /// the road and junction friction and height maps.
  /// </summary>
  public interface IVMTableMap
  {
    void AddDRow(int position);

    void AddSColumn(int position);

    void ExportMATFile(string filepath);

    bool ReadMATFile(string filePath);

    bool InsertSColumn(double newValue);

    bool InsertDRow(double newValue);

    void RemoveDRow(int position);

    void RemoveSColumn(int position);

    int TableSize { get; }
  }
}
