using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI;

/// <summary>
/// A surface map whose values are held in a table over s (columns) and d (rows):
/// the road and junction friction and height maps.
/// </summary>
public interface IVMTableMap
{
    /// <summary>
    /// Gets the table values.
    /// </summary>
    double[,] DoubleMap { get; }

    /// <summary>
    /// Gets the d values of the table rows.
    /// </summary>
    double[] DoubleVectorD { get; }

    /// <summary>
    /// Gets the s values of the table columns.
    /// </summary>
    double[] DoubleVectorS { get; }

    /// <summary>
    /// Gets the table values as table.
    /// </summary>
    ITable Map { get; }

    /// <summary>
    /// Gets the d values as table.
    /// </summary>
    ITable VectorD { get; }

    /// <summary>
    /// Gets the s values as table.
    /// </summary>
    ITable VectorS { get; }

    /// <summary>
    /// Gets the size of the table.
    /// </summary>
    int TableSize { get; }

    /// <summary>
    /// Adds a d row at the given position.
    /// </summary>
    /// <param name="position">Index of the new row.</param>
    void AddDRow(int position);

    /// <summary>
    /// Adds an s column at the given position.
    /// </summary>
    /// <param name="position">Index of the new column.</param>
    void AddSColumn(int position);

    /// <summary>
    /// Inserts a d row for the given d value.
    /// </summary>
    /// <param name="newValue">The d value.</param>
    /// <returns>True, if the row was inserted.</returns>
    bool InsertDRow(double newValue);

    /// <summary>
    /// Inserts an s column for the given s value.
    /// </summary>
    /// <param name="newValue">The s value.</param>
    /// <returns>True, if the column was inserted.</returns>
    bool InsertSColumn(double newValue);

    /// <summary>
    /// Removes the d row at the given position.
    /// </summary>
    /// <param name="position">Index of the row.</param>
    void RemoveDRow(int position);

    /// <summary>
    /// Removes the s column at the given position.
    /// </summary>
    /// <param name="position">Index of the column.</param>
    void RemoveSColumn(int position);

    /// <summary>
    /// Exports the table to a MAT file.
    /// </summary>
    /// <param name="filepath">The complete path and name of the MAT file.</param>
    void ExportMATFile(string filepath);

    /// <summary>
    /// Reads the table from a MAT file.
    /// </summary>
    /// <param name="filePath">The complete path and name of the MAT file.</param>
    /// <returns>True, if the file was read.</returns>
    bool ReadMATFile(string filePath);
}
