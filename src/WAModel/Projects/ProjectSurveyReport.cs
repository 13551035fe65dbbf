/*
 * Holds one report row with its own id, the reward and project it belongs to, its text content and
 * a decimal amount.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectSurveyReport
    /// </summary>
    public class ProjectSurveyReport
    {
        public int ReportID { get; set; }
        public int RewardID { get; set; }
        public int ProjectID { get; set; }
        public string ReportContent { get; set; }
        public decimal Amount { get; set; }
    }
}
