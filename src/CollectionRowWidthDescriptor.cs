/*
 * Sets fixed column widths for collection rows in the property grid: known column names get set
 * pixel widths, and any other name falls back to the base descriptor.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    public class CollectionRowWidthDescriptor : CollectionDescriptor
    {
        public CollectionRowWidthDescriptor(object instance) : base(instance)
        {
        }
        public override int GetColumnWidth(string propertyName)
        {
            switch(propertyName)
            {
                // Code and Value share one width through case fall-through.
                case "Code":
                case "Value":
                    return 127;

                case "Type":
                    return 125;
            }

            return base.GetColumnWidth(propertyName);
        }

    }
}
