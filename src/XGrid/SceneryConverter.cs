/*
 * Turns a junction scenery view model into the one-line summary a property grid shows for it,
 * while the inherited expandable behaviour still lists its sub-properties. CanConvertTo and
 * ConvertTo are called by the grid independently. Only ConvertTo builds text, and it switches on
 * the scenery type to pick which measurements follow the type name.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;


namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class SceneryConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMJunctionScenery))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMJunctionScenery)
            {
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                // The culture's list separator plus a space joins the fields, so with a comma
                // separator a bridge of margin 1.5 and height 3 reads "Bridge, 1.5m, 3m".
                string localListSeparator = Culture.TextInfo.ListSeparator + " ";
                string angleDegree = "m";

                // Starts as the type name plus the separator, and the cases append to it; a type
                // without a case returns just this prefix.
                string ret = (Value as VMJunctionScenery).Type.ToString()+localListSeparator;
                switch ((Value as VMJunctionScenery).Type)
                {
                    case SceneryTypes.Adapt:
                        VMJunctionESEmpty Adapt = Value as VMJunctionESEmpty;
                        // Adapt replaces the prefix, so its text is the bare type name with no
                        // trailing separator.
                        ret = (Value as VMJunctionScenery).Type.ToString();
                        break;
                    case SceneryTypes.Batter:
                        VMJunctionESBatter Batter = Value as VMJunctionESBatter;
                        // The format 0.## keeps at most two decimals and drops trailing zeros: a
                        // margin of 2.50 shows as 2.5, and one of 3.0 as 3.
                        ret = ret + string.Format("{0:0.##}", Batter.Margin) + angleDegree;
                        break;
                    case SceneryTypes.Bridge:
                        VMJunctionESBridge Bridge = Value as VMJunctionESBridge;
                        ret = ret + 
                            string.Format("{0:0.##}", Bridge.Margin) + angleDegree + localListSeparator +
                            string.Format("{0:0.##}", Bridge.Height) + angleDegree;
                        break;
                }
                return ret;
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}
