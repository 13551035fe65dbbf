/*
 * Holds one project's survey period, from StartDate to Deadline, keyed by ProjectID.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectSurvey
    /// </summary>
    public class ProjectSurvey
    {
        public int ProjectID { get; set; }
        public DateTime Deadline { get; set; }
        public DateTime StartDate { get; set; }
    }
}
