// Stand-in for torneTec.QuaraRia.ChartControl (the 2D diagram control, not available): a group of selected shapes that can be moved.
using System;
using System.Windows;

namespace torneTec.QuaraRia.ChartControl;

/// <summary>Axis-aligned bounds of a diagram shape.</summary>
public readonly struct DiagramBounds
{
    public DiagramBounds(double x, double y, double width, double height)
    {
        X = x;
        Y = y;
        Width = width;
        Height = height;
    }

    public double X { get; }
    public double Y { get; }
    public double Width { get; }
    public double Height { get; }
    public Point Center => new(X + Width / 2, Y + Height / 2);
}

/// <summary>Raised after a shape group has been moved.</summary>
public class DiagramShapeMovedEventArgs : EventArgs { }

/// <summary>The group of shapes selected together in the diagram.</summary>
public class DiagramShapeGroup
{
    public DiagramShapeGroup(double x, double y, double width, double height)
    {
        Bounds = new DiagramBounds(x, y, width, height);
    }

    public DiagramBounds Bounds { get; private set; }

    public event EventHandler<DiagramShapeMovedEventArgs> Moved;

    /// <summary>Moves the group by the given offsets and raises <see cref="Moved"/>.</summary>
    public void Move(double offsetX, double offsetY)
    {
        Bounds = new DiagramBounds(Bounds.X + offsetX, Bounds.Y + offsetY, Bounds.Width, Bounds.Height);
        Moved?.Invoke(this, new DiagramShapeMovedEventArgs());
    }
}
