/*
 * Writes one tblTracker row per app event. The Flag column is 'project' or 'notification', so both
 * kinds of event share one table.
 */
using IxneNia.CommonUtility;
using IxneNia.Model.Empanel;

namespace IxneNia.Controller.Empanel
{
    /// <summary>
    /// Stores what the app reports of the projects and notifications a user opens.
    /// </summary>
    public class TrackerController
    {
        public void ProjectTracker(mTracker t)
        {
            DBHelper.GetDataSet("INSERT INTO tblTracker (Flag, UserName, JsonData, Identifier, Module, Region) VALUES ('project', @p0, @p1, @p2, @p3, @p4)",
                t.UserName, t.JsonData, t.Identifier, t.Module, t.Region);
        }

        public void NotificationTracker(mTracker t)
        {
            // Module and Region are not written for notifications, and NotificationId is not
            // written for projects.
            DBHelper.GetDataSet("INSERT INTO tblTracker (Flag, UserName, JsonData, Identifier, NotificationId) VALUES ('notification', @p0, @p1, @p2, @p3)",
                t.UserName, t.JsonData, t.Identifier, t.NotificationId);
        }
    }
}
