/*
 * Holds one project row: its owner's UserID, name and descriptions, category and city as text
 * codes, a text Status, a decimal Goal with DueDate, and CreateTime. The example never sets
 * ProjectID before saving; it reads the project back by the id that Add returns.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:Project
    /// </summary>
    public class Project
    {
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public string ProjectName { get; set; }
        public string Description { get; set; }
        public string ProjectPhoto { get; set; }
        public string CategoryID { get; set; }
        public string CategoryDesc { get; set; }
        public string CityCode { get; set; }
        /// <summary>
        /// Status is free text, not the ProjectStatus enum; the example stores "RUNNING", which
        /// that enum does not contain.
        /// </summary>
        public string Status { get; set; }
        public decimal Goal { get; set; }
        public DateTime DueDate { get; set; }
        public string VideoCode { get; set; }
        public string DetailDesc { get; set; }
        public string BackEmail { get; set; }
        public string CancelEmail { get; set; }
        public string ADContent { get; set; }
        public string ADPhoto { get; set; }
        public string Editor { get; set; }
        public string CreationCode { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
