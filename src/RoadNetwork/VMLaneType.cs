/*
 * Holds the editable index, type and speed of one lane type for the property grid. Each setter
 * stores a value and raises a property-changed event only when the value actually changes, so
 * bound editors are not notified about repeated writes, and speed also refuses negative input. The
 * type is kept as a display string that LaneTypesConverter converts for editing.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System.ComponentModel;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    public class VMLaneType : VMBase
    {
        /// <summary>
        /// Starts as the display text of LaneTypes.none rather than an enum value, matching the
        /// string form that the Type property exposes.
        /// </summary>
        private string type = EnumUtil.GetEnumDisplayValue(LaneTypes.none);
        private int index;

        private double speed;

        [LocalizedDescription("XGrid_OpenDriveLaneTypeIndexDescription")]
        [LocalizedDisplayName("XGrid_OpenDriveLaneTypeIndex")]
        [SortOrder(100)]
        [HelpID(528482830)]
        public int Index
        {
            get => index;
            set
            {
                if (index != value)
                {
                    index = value;
                    FirePropertyChangedEvent(nameof(Index));
                }
            }
        }

        [LocalizedDescription("XGrid_OpenDriveLaneTypeTypeDescription")]
        [LocalizedDisplayName("XGrid_OpenDriveLaneTypeType")]
        [SortOrder(90)]
        [TypeConverter(typeof(LaneTypesConverter))]
        [HelpID(528482831)]
        public string Type
        {
            get => type;
            set
            {
                if (type != value)
                {
                    type = value;
                    FirePropertyChangedEvent(nameof(Type));
                }
            }
        }

        [LocalizedDescription("XGrid_OpenDriveLaneTypeSpeedDescription")]
        [LocalizedDisplayName("XGrid_OpenDriveLaneTypeSpeed")]
        [SortOrder(80)]
        [HelpID(528482832)]
        public double Speed
        {
            get => speed;
            set
            {
                // Negative values and repeats are dropped without an event or error: with speed
                // 10, setting -5 leaves 10 and notifies nothing. NaN is dropped too, since it
                // fails the non-negative test.
                if (!speed.Equals(value) && value >= 0)
                {
                    speed = value;
                    FirePropertyChangedEvent(nameof(Speed));
                }
            }
        }

        public override string ToString()
        {
            return "Lane Type";
        }

        public override void Dispose()
        {
        }
    }
}
