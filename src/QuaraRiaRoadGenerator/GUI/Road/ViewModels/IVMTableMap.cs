namespace torneTec.QuaraRia.RoadGenerator.GUI
{
  /// <summary>
  /// A surface map whose values are held in a table over s (columns) and d (rows):
  /// the road and junction friction and height maps.
  /// </summary>
  public interface IVMTableMap
  {
  }
}
