/*
 * Wraps one selectable trajectory of a route section, or none, for a choice list. DisplayName
 * shows the trajectory's name, or "Default" when no trajectory is wrapped. Renaming the trajectory
 * raises DisplayName, so the list refreshes.
 */
using System.ComponentModel;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    public class VMSectionPath : VMBase
    {
        /// <summary>
        /// A subscription is made only when a trajectory with an inner Trajectory exists, and
        /// Dispose undoes it.
        /// </summary>
        public VMSectionPath(CheckedTrajectory trajectory = null)
        {
            CheckedTrajectory = trajectory;
            if (CheckedTrajectory?.Trajectory != null)
            {
                CheckedTrajectory.Trajectory.PropertyChanged += Trajectory_PropertyChanged;
            }
        }

        private void Trajectory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                FirePropertyChangedEvent("DisplayName");
            }
        }

        public string DisplayName 
        {
            get
            {
                if (CheckedTrajectory == null)
                {
                    return "Default";
                }
                else 
                {
                    // Expects Trajectory to be set whenever CheckedTrajectory is not null.
                    return CheckedTrajectory.Trajectory.Name;
                }
            }
        }

        public CheckedTrajectory CheckedTrajectory { get; private set; }

        public override void Dispose()
        {
            if (CheckedTrajectory?.Trajectory != null)
            {
                CheckedTrajectory.Trajectory.PropertyChanged -= Trajectory_PropertyChanged;
            }

            // Clearing the reference makes a second Dispose do nothing and makes DisplayName
            // return "Default".
            CheckedTrajectory = null;
        }
    }
}
