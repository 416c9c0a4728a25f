// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// lane markings: a LineProperty is one or two lines (LineConnector chain), each a solid, dashed or bicolor line.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Where a line element lies (its changes are passed on to the line's view).</summary>
[DataContract]
public class LineElementPosition : Element { }

/// <summary>Base of the line data: a lane's line property and the single lines it is made of.</summary>
[DataContract]
public abstract class BasicLine : PropertyReferenceContainer { }

[DataContract]
public class SolidLine : BasicLine
{
    [DataMember] private double width = 0.12;
    [DataMember] private int lineColorArgb = Color.White.ToArgb();
    [DataMember] private LineTextureTypes lineTexture;
    [DataMember] private double offset;
    [DataMember] private LineElementPosition lineElementPosition = new();

    public virtual SingleLineTypes Type => SingleLineTypes.eSolid;
    public double Width { get => width; set => SetProperty(ref width, value); }
    public int LineColorArgb { get => lineColorArgb; set { if (SetProperty(ref lineColorArgb, value)) OnPropertyChanged(nameof(LineColor)); } }
    public Color LineColor { get => Color.FromArgb(lineColorArgb); set => LineColorArgb = value.ToArgb(); }
    public LineTextureTypes LineTexture { get => lineTexture; set => SetProperty(ref lineTexture, value); }
    public double Offset { get => offset; set => SetProperty(ref offset, value); }
    public LineElementPosition LineElementPosition => lineElementPosition ??= new LineElementPosition();

    public static SolidLine Create(SingleLineTypes type) =>
        type switch { SingleLineTypes.eDash => new DashLine(), SingleLineTypes.eBicolor => new BicolorLine(), _ => new SolidLine() };

    public virtual void CopyFrom(SolidLine source)
    {
        if (source is SolidLine s) { Width = s.Width; LineColorArgb = s.LineColorArgb; LineTexture = s.LineTexture; Offset = s.Offset; }
    }
}

[DataContract]
public class DashLine : SolidLine
{
    [DataMember] private bool cutEndLine;
    [DataMember] private double gapLength = 6, lineLength = 3;

    public override SingleLineTypes Type => SingleLineTypes.eDash;
    public bool CutEndLine { get => cutEndLine; set => SetProperty(ref cutEndLine, value); }
    public double GapLength { get => gapLength; set => SetProperty(ref gapLength, value); }
    public double LineLength { get => lineLength; set => SetProperty(ref lineLength, value); }

    public override void CopyFrom(SolidLine source)
    {
        base.CopyFrom(source);
        if (source is DashLine d) { CutEndLine = d.CutEndLine; GapLength = d.GapLength; LineLength = d.LineLength; }
    }
}

/// <summary>A dashed line whose gaps have their own color.</summary>
[DataContract]
public class BicolorLine : DashLine
{
    [DataMember] private int gapColorArgb = Color.Red.ToArgb();

    public override SingleLineTypes Type => SingleLineTypes.eBicolor;
    public int GapColorArgb { get => gapColorArgb; set { if (SetProperty(ref gapColorArgb, value)) OnPropertyChanged(nameof(GapColor)); } }
    public Color GapColor { get => Color.FromArgb(gapColorArgb); set => GapColorArgb = value.ToArgb(); }

    public override void CopyFrom(SolidLine source)
    {
        base.CopyFrom(source);
        if (source is BicolorLine b) GapColorArgb = b.GapColorArgb;
    }
}

/// <summary>One line of a line property and the spacing to the next one (AdditionalConnector).</summary>
[DataContract]
public class LineConnector : PropertyReferenceContainer
{
    [DataMember] private SolidLine line;
    [DataMember] private LineConnector additionalConnector;
    [DataMember] private double lineDistance = 0.12, margin;
    [DataMember] private int lineDistanceColorArgb = Color.Black.ToArgb();
    [DataMember] private LineDistanceTextureTypes lineDistanceTexture;
    [DataMember] private SolidLine spacingLine = new();

    public LineConnector(SingleLineTypes type) => line = SolidLine.Create(type);

    public SolidLine Line => line;
    public SingleLineTypes LineType
    {
        get => line.Type;
        set
        {
            if (line.Type == value) return;
            var old = line;
            line = SolidLine.Create(value);
            line.CopyFrom(old);
            OnPropertyChanged(nameof(Line));
            OnPropertyChanged();
        }
    }
    public LineConnector AdditionalConnector { get => additionalConnector; internal set => SetProperty(ref additionalConnector, value); }
    public double LineDistance { get => lineDistance; set => SetProperty(ref lineDistance, value); }
    public Color LineDistanceColor { get => Color.FromArgb(lineDistanceColorArgb); set => SetProperty(ref lineDistanceColorArgb, value.ToArgb()); }
    public LineDistanceTextureTypes LineDistanceTexture { get => lineDistanceTexture; set => SetProperty(ref lineDistanceTexture, value); }
    public double Margin { get => margin; set => SetProperty(ref margin, value); }
    public SolidLine SpacingLine => spacingLine ??= new SolidLine();

    public void CopyFrom(LineConnector source)
    {
        LineType = source.LineType;
        line.CopyFrom(source.line);
        LineDistance = source.LineDistance; LineDistanceColor = source.LineDistanceColor;
        LineDistanceTexture = source.LineDistanceTexture; Margin = source.Margin;
        SpacingLine.CopyFrom(source.SpacingLine);
    }
}

/// <summary>The marking of a lane border: none, or one or two lines of a type.</summary>
[DataContract]
public class LineProperty : BasicLine, ILineProperty
{
    [DataMember] private LineTypes lineType;
    [DataMember] private int lineCount = 1;
    [DataMember] private LineConnector lineConnector;

    public LineProperty() : this(LineTypes.Solid) { }
    public LineProperty(LineTypes type) { lineType = type; Rebuild(); }

    public LineTypes LineType
    {
        get => lineType;
        set { if (SetProperty(ref lineType, value)) Changed(nameof(Type)); }
    }
    public LineTypes Type => lineType;
    /// <summary>Number of parallel lines (1 or 2).</summary>
    public int LineCount
    {
        get => lineCount;
        set { if (SetProperty(ref lineCount, Math.Max(1, Math.Min(2, value)))) Changed(null); }
    }
    public LineConnector LineConnector => lineConnector;

    public List<SolidLine> Lines
    {
        get
        {
            var lines = new List<SolidLine>();
            for (var c = lineConnector; c != null; c = c.AdditionalConnector) lines.Add(c.Line);
            return lines;
        }
    }

    /// <summary>Total width of the lines and the spacings between them.</summary>
    public double WidthOfLine
    {
        get
        {
            double w = 0;
            for (var c = lineConnector; c != null; c = c.AdditionalConnector)
                w += c.Line.Width + (c.AdditionalConnector != null ? c.LineDistance : 0);
            return w;
        }
    }

    public void CopyFrom(LineProperty source)
    {
        if (source == null || source == this) return;
        lineType = source.lineType; lineCount = source.lineCount;
        Rebuild();
        for (LineConnector c = lineConnector, s = source.lineConnector; c != null && s != null; c = c.AdditionalConnector, s = s.AdditionalConnector)
            c.CopyFrom(s);
        OnPropertyChanged(nameof(LineType)); OnPropertyChanged(nameof(LineCount)); Changed(nameof(Type));
    }

    private void Changed(string name)
    {
        Rebuild();
        if (name != null) OnPropertyChanged(name);
        OnPropertyChanged(nameof(WidthOfLine));
    }

    private void Rebuild()
    {
        if (lineType == LineTypes.None) { lineConnector = null; return; }
        var single = lineType switch { LineTypes.Dash => SingleLineTypes.eDash, LineTypes.Bicolor => SingleLineTypes.eBicolor, _ => SingleLineTypes.eSolid };
        lineConnector = new LineConnector(single);
        lineConnector.PropertyChanged += (s, e) => OnPropertyChanged(nameof(WidthOfLine));
        if (lineCount > 1) lineConnector.AdditionalConnector = new LineConnector(single);
    }
}

public static class LinePropertyExtensions
{
    /// <summary>Copies a line property into a lane's line (the lanes hold them as ILineProperty).</summary>
    public static void CopyFrom(this ILineProperty target, LineProperty source) => (target as LineProperty)?.CopyFrom(source);
}
