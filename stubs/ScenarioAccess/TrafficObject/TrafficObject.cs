// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject (the traffic-object library, not available):
// traffic objects and the service that holds them, with a few objects of its own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject
{
    /// <summary>A traffic object (vehicle, sign, tree, ...) that road objects refer to by Guid.</summary>
    public class TrafficObject : IItem
    {
        private Image image;

        public TrafficObject(Guid guid, string name, string path, bool dynamic = false, double orientation = 0)
        {
            Guid = guid;
            Name = name;
            Path = path;
            Dynamic = dynamic;
            Orientation = orientation;
        }

        public Guid Guid { get; }
        public string Name { get; }

        /// <summary>Path of the object's file, relative to the project.</summary>
        public string Path { get; }

        /// <summary>Orientation of the model in degrees.</summary>
        public double Orientation { get; }

        /// <summary>True for objects that move (vehicles, pedestrians).</summary>
        public bool Dynamic { get; }

        /// <summary>The object's picture: a tile with the object's initial.</summary>
        public Image Image => image ??= DrawTile();

        private Image DrawTile()
        {
            var bitmap = new Bitmap(64, 64);
            using Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Dynamic ? Color.SteelBlue : Color.SeaGreen);
            using var font = new Font(FontFamily.GenericSansSerif, 28, FontStyle.Bold, GraphicsUnit.Pixel);
            using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(string.IsNullOrEmpty(Name) ? "?" : Name.Substring(0, 1).ToUpperInvariant(), font, Brushes.White, new RectangleF(0, 0, 64, 64), format);
            return bitmap;
        }

        public override string ToString() => Name;
    }

    /// <summary>Holds the traffic objects of the project; starts with a few of its own.</summary>
    public class TrafficObjectService : ITrafficObjectService
    {
        public IList<IItem> Items { get; } = new List<IItem>
        {
            new TrafficObject(new Guid("5b0c4a0e-3f41-4d55-9a2e-000000000001"), "Car", @"Vehicles\Car.tob", true),
            new TrafficObject(new Guid("5b0c4a0e-3f41-4d55-9a2e-000000000002"), "Pedestrian", @"Persons\Pedestrian.tob", true),
            new TrafficObject(new Guid("5b0c4a0e-3f41-4d55-9a2e-000000000003"), "Traffic light", @"Signals\TrafficLight.tob"),
            new TrafficObject(new Guid("5b0c4a0e-3f41-4d55-9a2e-000000000004"), "Stop sign", @"Signs\Stop.tob", false, 180),
            new TrafficObject(new Guid("5b0c4a0e-3f41-4d55-9a2e-000000000005"), "Tree", @"Vegetation\Tree.tob"),
        };

        public IItem GetItem(Guid guid) => Items.FirstOrDefault(i => i.Guid == guid);

        /// <summary>The item with <paramref name="guid"/>, else the one stored at <paramref name="path"/>.</summary>
        public IItem GetItem(Guid guid, string path) =>
            GetItem(guid) ?? Items.FirstOrDefault(i => string.Equals(i.Path, path, StringComparison.OrdinalIgnoreCase));
    }

    public class TrafficObjectServiceHolder : ITrafficObjectServiceHolder
    {
        public ITrafficObjectService Instance { get; } = new TrafficObjectService();
    }
}

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces
{
    /// <summary>An entry of the traffic-object service.</summary>
    public interface IItem
    {
        Guid Guid { get; }
        string Name { get; }
        string Path { get; }
    }

    public interface ITrafficObjectService
    {
        IList<IItem> Items { get; }
        IItem GetItem(Guid guid);
        IItem GetItem(Guid guid, string path);
    }

    public interface ITrafficObjectServiceHolder
    {
        ITrafficObjectService Instance { get; }
    }
}
