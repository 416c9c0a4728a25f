/*
 * Presents a road end parameter from the scenario data in the property grid as display-only
 * values: the tangent angle, the lateral slope angle Q, and the X, Y and Z coordinates. Each value
 * carries a localized category, display name, unit, format and sort order. None of the properties
 * has a setter. Changes on the wrapped object are re-raised under the same property name so bound
 * views refresh, and RoadEndParameterConverter is attached as the type converter. Dispose detaches
 * the change handler before the base disposal runs.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using RoadEndParameter = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadEndParameter;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>This is a view model class of torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadEndParameter</summary>
    [Serializable,
    TypeConverter(typeof(RoadEndParameterConverter))]
    public class VMRoadEndParameter : VMPropertyReferenceContainer
    {
        #region private

        /// <summary>
        /// Same object handed to the base constructor, kept here typed as RoadEndParameter so the
        /// getters can read its members directly.
        /// </summary>
        private RoadEndParameter encapsulatedObject;

        #endregion

        #region constructor

        /// <summary>Public constructor of the VMRoadEndParameter class</summary>
        /// <param name="roadEndParameter">Encapsulated object class RoadEndParameter</param>
        public VMRoadEndParameter(RoadEndParameter roadEndParameter) : base(roadEndParameter)
        {

            encapsulatedObject = roadEndParameter;

            // Stays attached until Dispose, which removes it before calling the base disposal.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion
        #region properties

        /// <summary>Gets Angle</summary>
        [
        LocalizedCategory("XGrid_RoadEndParameterCategory"),
        LocalizedDescription("XGrid_RoadEndParameterTangentDescription"),
        LocalizedDisplayName("XGrid_RoadEndParameterTangent"),
        SortOrder(7),
        StringFormat("{0:0.##}"),
        Unit("°"),
        HelpID(0x1F800019),
        ]
        public double Angle
        {
            // Unlike Q and Z, this property has no ReadOnly attribute, but because it only has a
            // getter a standard reflected PropertyDescriptor still reports it as read-only.
            get { return encapsulatedObject.Angle; }
        }

        /// <summary>
        /// Hidden from the grid; gives other code direct access to the wrapped parameter rather
        /// than its displayed values.
        /// </summary>
        [Browsable(false)]
        public RoadEndParameter EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        /// <summary>Gets Q</summary>
        [
        LocalizedCategory("XGrid_RoadEndParameterCategory"),
        LocalizedDescription("XGrid_RoadEndParameterLateralSlopeAngleDescription"),
        LocalizedDisplayName("XGrid_RoadEndParameterLateralSlopeAngle"),
        ReadOnly(true),
        SortOrder(6),
        StringFormat("{0:0.##}"),
        Unit("°"),
        HelpID(0x1F80001A),
        ]
        public double Q
        {
            // Shown in degrees with up to two decimals via the StringFormat "{0:0.##}"; for
            // example, 1.456 is displayed as 1.46.
            get { return encapsulatedObject.Q; }
        }

        /// <summary>Gets X</summary>
        [
        LocalizedCategory("XGrid_RoadEndParameterCategory"),
        LocalizedDescription("XGrid_PointXDescription"),
        LocalizedDisplayName("XGrid_PointX"),
        SortOrder(10),
        StringFormat("{0:0.##}"),
        Unit("m"),
        HelpID(0x1F80001B),
        ]
        public double X
        {
            // The sort orders of the five values are Q 6, Angle 7, Z 8, Y 9 and X 10, so X carries
            // the highest value.
            get { return encapsulatedObject.X; }
        }

        /// <summary>Gets Y</summary>
        [
        LocalizedCategory("XGrid_RoadEndParameterCategory"),
        LocalizedDescription("XGrid_PointYDescription"),
        LocalizedDisplayName("XGrid_PointY"),
        SortOrder(9),
        StringFormat("{0:0.##}"),
        Unit("m"),
        HelpID(0x1F80001C),
        ]
        public double Y
        {
            // Has no ReadOnly attribute, like X, yet is getter-only and therefore not editable.
            get { return encapsulatedObject.Y; }
        }

        /// <summary>Gets Z</summary>
        [
        LocalizedCategory("XGrid_RoadEndParameterCategory"),
        LocalizedDescription("XGrid_PointZDescription"),
        LocalizedDisplayName("XGrid_PointZ"),
        ReadOnly(true),
        SortOrder(8),
        StringFormat("{0:0.##}"),
        Unit("m"),
        HelpID(0x1F80001D),
        ]
        public double Z
        {
            // Passes the wrapped Z straight through with no conversion; the unit attribute labels
            // it in metres.
            get { return encapsulatedObject.Z; }
        }

        #endregion
        #region methods

        public override void Dispose()
        {
            // Null check keeps Dispose from dereferencing a missing wrapped object before the base
            // disposal.
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the wrapped object's property name unchanged, which lets the grid match it
            // to the same-named property here.
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion
    }
}
