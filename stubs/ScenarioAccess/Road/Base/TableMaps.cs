// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// table maps (values over s columns and d rows), friction and height maps, and their MAT / CRG files.
// MAT files are written and read in a small text format of this stand-in (not MATLAB's binary format):
//   % RoadGenerator table map
//   type FrictionMap|HeightMap
//   start <x> <y>            (optional)
//   s <s0> <s1> ...
//   d <d0> <d1> ...
//   v <value(d0,s0)> <value(d0,s1)> ...     (one line per d row)
// CRG files are read in the plain OpenCRG text layout: a $KD_DEFINITION block naming the columns
// ("D:reference line u,m" then one "D:long section at v = <d>,m" per d row; a "friction" in the names gives a friction map),
// then "$$$$" and one data line per s: "<u> <value at d0> <value at d1> ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A map whose values are given in a table: columns at s values, rows at d values.</summary>
[DataContract]
public abstract class TableMap<T> : Map<T>, ITableMap<T> where T : MapPoint, new()
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    [DataMember] private double[] s = { 0, 10 };
    [DataMember] private double[] d = { -2, 2 };
    [DataMember] private double[] values = new double[4];   // row-major: [row (d), column (s)]

    /// <summary>Raised when the user asks to edit the table (the grid's Table button).</summary>
    [field: NonSerialized] internal event MapHandler<T>.EditTableMapRequest EditRequested;

    public double[] DoubleVectorS => (double[])s.Clone();
    public double[] DoubleVectorD => (double[])d.Clone();

    public double[,] DoubleMap
    {
        get
        {
            var m = new double[d.Length, s.Length];
            for (int r = 0; r < d.Length; r++)
                for (int c = 0; c < s.Length; c++) m[r, c] = values[r * s.Length + c];
            return m;
        }
    }

    /// <summary>Number of values in the table.</summary>
    public int TableSize => values.Length;

    public ITable Map => new TableView(this, 0);
    public ITable VectorD => new TableView(this, 1);
    public ITable VectorS => new TableView(this, 2);

    /// <summary>True while the map holds a table; setting it asks the owner to open the table editor.</summary>
    public bool Table
    {
        get => s.Length > 0 && d.Length > 0;
        set => EditRequested?.Invoke(this);
    }

    public double GetValue(int row, int column) => values[row * s.Length + column];

    public void SetValue(int row, int column, double value)
    {
        values[row * s.Length + column] = value;
        OnTableChanged();
    }

    /// <summary>Replaces the whole table (s.Length columns, d.Length rows).</summary>
    public void SetTable(double[] sValues, double[] dValues, double[,] table)
    {
        if (table.GetLength(0) != dValues.Length || table.GetLength(1) != sValues.Length)
            throw new ArgumentException("The table does not match the s and d values.");
        s = (double[])sValues.Clone();
        d = (double[])dValues.Clone();
        values = new double[d.Length * s.Length];
        for (int r = 0; r < d.Length; r++)
            for (int c = 0; c < s.Length; c++) values[r * s.Length + c] = table[r, c];
        OnTableChanged();
    }

    /// <summary>Adds a d row at the index: its d lies between its neighbours (or one step beyond), its values are interpolated (or copy the edge row).</summary>
    public void AddDRow(int position)
    {
        position = Math.Max(0, Math.Min(position, d.Length));
        InsertRow(position, NewKey(d, position));
    }

    /// <summary>Adds an s column at the index (see AddDRow).</summary>
    public void AddSColumn(int position)
    {
        position = Math.Max(0, Math.Min(position, s.Length));
        InsertColumn(position, NewKey(s, position));
    }

    /// <summary>Inserts a row at d (in order), values interpolated; false if the d exists.</summary>
    public bool InsertDRow(double newValue)
    {
        if (d.Any(x => Math.Abs(x - newValue) < 1e-9)) return false;
        InsertRow(d.Count(x => x < newValue), newValue);
        return true;
    }

    /// <summary>Inserts a column at s (in order), values interpolated; false if the s exists.</summary>
    public bool InsertSColumn(double newValue)
    {
        if (s.Any(x => Math.Abs(x - newValue) < 1e-9)) return false;
        InsertColumn(s.Count(x => x < newValue), newValue);
        return true;
    }

    public void RemoveDRow(int position)
    {
        if (position < 0 || position >= d.Length || d.Length <= 1) return;
        var list = values.ToList();
        list.RemoveRange(position * s.Length, s.Length);
        values = list.ToArray();
        d = d.Where((_, i) => i != position).ToArray();
        OnTableChanged();
    }

    public void RemoveSColumn(int position)
    {
        if (position < 0 || position >= s.Length || s.Length <= 1) return;
        values = values.Where((_, i) => i % s.Length != position).ToArray();
        s = s.Where((_, i) => i != position).ToArray();
        OnTableChanged();
    }

    private static double NewKey(double[] keys, int position)
    {
        if (keys.Length == 0) return 0;
        if (position == 0) return keys.Length > 1 ? keys[0] - (keys[1] - keys[0]) : keys[0] - 1;
        if (position >= keys.Length) return keys.Length > 1 ? keys[keys.Length - 1] + (keys[keys.Length - 1] - keys[keys.Length - 2]) : keys[0] + 1;
        return (keys[position - 1] + keys[position]) / 2;
    }

    private static double Interpolate(double[] keys, Func<int, double> valueAt, int position, double key)
    {
        if (keys.Length == 0) return 0;
        if (position <= 0) return valueAt(0);
        if (position >= keys.Length) return valueAt(keys.Length - 1);
        double k0 = keys[position - 1], k1 = keys[position];
        double t = k1 == k0 ? 0 : (key - k0) / (k1 - k0);
        return valueAt(position - 1) + t * (valueAt(position) - valueAt(position - 1));
    }

    private void InsertRow(int position, double key)
    {
        int cols = s.Length;
        var row = new double[cols];
        for (int c = 0; c < cols; c++) row[c] = Interpolate(d, r => values[r * cols + c], position, key);
        var list = values.ToList();
        list.InsertRange(position * cols, row);
        values = list.ToArray();
        var keys = d.ToList(); keys.Insert(position, key); d = keys.ToArray();
        OnTableChanged();
    }

    private void InsertColumn(int position, double key)
    {
        int cols = s.Length, rows = d.Length;
        var result = new double[rows * (cols + 1)];
        for (int r = 0; r < rows; r++)
        {
            double v = Interpolate(s, c => values[r * cols + c], position, key);
            for (int c = 0, n = 0; c <= cols; c++)
                result[r * (cols + 1) + c] = c == position ? v : values[r * cols + n++];
        }
        values = result;
        var keys = s.ToList(); keys.Insert(position, key); s = keys.ToArray();
        OnTableChanged();
    }

    protected void OnTableChanged()
    {
        foreach (var name in new[] { nameof(Map), nameof(VectorD), nameof(VectorS), nameof(DoubleMap), nameof(DoubleVectorD), nameof(DoubleVectorS), nameof(TableSize), nameof(Table) })
            OnPropertyChanged(name);
    }

    #region MAT files

    /// <summary>Writes the table to a MAT file (text format, see the file head).</summary>
    public void ExportMATFile(string filepath)
    {
        var sb = new StringBuilder();
        sb.AppendLine("% RoadGenerator table map");
        sb.AppendLine("type " + Type);
        sb.AppendLine(string.Format(Inv, "start {0} {1}", StartPoint.X, StartPoint.Y));
        sb.AppendLine("s " + Join(s));
        sb.AppendLine("d " + Join(d));
        for (int r = 0; r < d.Length; r++) sb.AppendLine("v " + Join(values.Skip(r * s.Length).Take(s.Length)));
        File.WriteAllText(filepath, sb.ToString());
    }

    /// <summary>Reads the table (and start point, if given) of a MAT file into this map; false if the file cannot be read.</summary>
    public bool ReadMATFile(string filePath) => ReadMAT(filePath, this, out _, out _);

    /// <summary>Reads a MAT file into a new friction or height map, as the file says.</summary>
    public ITableMap<T> ImportMATFile(string filePath, out bool startPointDefined)
    {
        startPointDefined = false;
        if (!TryReadLines(filePath, out var lines)) return null;
        var typeLine = lines.FirstOrDefault(l => l.StartsWith("type ", StringComparison.OrdinalIgnoreCase));
        TableMap<T> map = typeLine != null && typeLine.IndexOf("Height", StringComparison.OrdinalIgnoreCase) >= 0
            ? new HeightMap<T>() : new FrictionMap<T>();
        if (map is FrictionMap<T> fm) fm.FrictionMapTableType = FrictionMapType.Table;
        return ReadMAT(filePath, map, out _, out startPointDefined) ? map : null;
    }

    private static bool ReadMAT(string path, TableMap<T> map, out string type, out bool startDefined)
    {
        type = null; startDefined = false;
        if (!TryReadLines(path, out var lines)) return false;
        double[] sv = null, dv = null; var rows = new List<double[]>(); double[] start = null;
        try
        {
            foreach (var line in lines)
            {
                var parts = line.Split(new[] { ' ', '\t', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("%")) continue;
                var nums = parts.Skip(1).Select(p => double.Parse(p, Inv)).ToArray;
                switch (parts[0].ToLowerInvariant())
                {
                    case "type": type = parts.Length > 1 ? parts[1] : null; break;
                    case "start": start = nums(); break;
                    case "s": sv = nums(); break;
                    case "d": dv = nums(); break;
                    case "v": rows.Add(nums()); break;
                }
            }
        }
        catch (FormatException) { return false; }
        if (sv == null || dv == null || sv.Length == 0 || rows.Count != dv.Length || rows.Any(r => r.Length != sv.Length)) return false;
        var table = new double[dv.Length, sv.Length];
        for (int r = 0; r < dv.Length; r++)
            for (int c = 0; c < sv.Length; c++) table[r, c] = rows[r][c];
        map.SetTable(sv, dv, table);
        if (start != null && start.Length >= 2)
        {
            startDefined = true;
            map.StartPoint.X = start[0];
            map.StartPoint.Y = start[1];
        }
        return true;
    }

    #endregion

    #region CRG files

    /// <summary>Reads an OpenCRG text file (see the file head) into a new height map, or friction map if its channels name friction; null if it cannot be read.</summary>
    public static TableMap<T> ImportCRGFile(string filepath)
    {
        if (!TryReadLines(filepath, out var lines)) return null;
        var dv = new List<double>(); bool friction = false, inData = false, inKd = false;
        var sv = new List<double>(); var cols = new List<double[]>();
        try
        {
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("*")) continue;
                if (line.StartsWith("$$$$")) { inData = true; continue; }
                if (inData)
                {
                    var nums = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, Inv)).ToArray();
                    if (nums.Length != dv.Count + 1) return null;
                    sv.Add(nums[0]);
                    cols.Add(nums.Skip(1).ToArray());
                    continue;
                }
                if (line.StartsWith("$")) { inKd = line.StartsWith("$KD_DEFINITION", StringComparison.OrdinalIgnoreCase); continue; }
                if (inKd && line.StartsWith("D:", StringComparison.OrdinalIgnoreCase))
                {
                    if (line.IndexOf("friction", StringComparison.OrdinalIgnoreCase) >= 0) friction = true;
                    int eq = line.IndexOf('=');
                    if (eq < 0) continue;                       // the reference line column
                    var number = line.Substring(eq + 1).Split(',')[0].Trim();
                    dv.Add(double.Parse(number, Inv));
                }
            }
        }
        catch (FormatException) { return null; }
        if (dv.Count == 0 || sv.Count == 0) return null;
        var table = new double[dv.Count, sv.Count];
        for (int c = 0; c < sv.Count; c++)
            for (int r = 0; r < dv.Count; r++) table[r, c] = cols[c][r];
        TableMap<T> map = friction ? new FrictionMap<T> { FrictionMapTableType = FrictionMapType.Table } : new HeightMap<T>();
        map.SetTable(sv.ToArray(), dv.ToArray(), table);
        map.Length = sv[sv.Count - 1] - sv[0];
        map.Width = dv.Max() - dv.Min();
        map.Name = Path.GetFileNameWithoutExtension(filepath);
        return map;
    }

    #endregion

    private static bool TryReadLines(string path, out string[] lines)
    {
        lines = null;
        if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
        try { lines = File.ReadAllLines(path); return true; }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    }

    private static string Join(IEnumerable<double> v) => string.Join(" ", v.Select(x => x.ToString("R", Inv)));

    /// <summary>Table view on the values (kind 0), the d column (1) or the s row (2); writes go back into the map.</summary>
    private sealed class TableView : ITable
    {
        private readonly TableMap<T> map; private readonly int kind;
        public TableView(TableMap<T> map, int kind) { this.map = map; this.kind = kind; }
        public double this[int row, int column]
        {
            get => kind switch { 0 => map.GetValue(row, column), 1 => map.d[row], _ => map.s[column] };
            set
            {
                if (kind == 0) { map.SetValue(row, column, value); return; }
                if (kind == 1) map.d[row] = value; else map.s[column] = value;
                map.OnTableChanged();
            }
        }
    }
}

[DataContract]
public class FrictionMap<T> : TableMap<T> where T : MapPoint, new()
{
    [DataMember] private double friction = 1.0;
    [DataMember] private FrictionMapType frictionMapTableType;
    [DataMember] private FrictionMapTextureType frictionMapTextureType;

    public override MapTypes Type => MapTypes.FrictionMap;
    /// <summary>The constant friction (used while the type is Constant).</summary>
    public double Friction { get => friction; set => SetProperty(ref friction, value); }
    public FrictionMapType FrictionMapTableType { get => frictionMapTableType; set => SetProperty(ref frictionMapTableType, value); }
    public FrictionMapTextureType FrictionMapTextureType { get => frictionMapTextureType; set => SetProperty(ref frictionMapTextureType, value); }
}

[DataContract]
public class HeightMap<T> : TableMap<T> where T : MapPoint, new()
{
    public override MapTypes Type => MapTypes.HeightMap;
}
