/*
 * Shapes a project for display together with its owner and backing figures. CategoryId and
 * CityCode are int here, unlike the text codes on Project, and ProjectGoal carries the decimal
 * Goal. Percentage is a decimal here but an int in ProjectShowModel. Nothing in this class links
 * its fields, so whatever fills it must keep them consistent.
 */
using System;
namespace QuasaLia.WAModel.ViewModels
{
    /// <summary>
    /// 实体类:ProjectViewModel
    /// </summary>
    public class ProjectViewModel
    {
        public int ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDescription { get; set; }
        public string ProjectPhoto { get; set; }
        public string CreationCode { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public int CityCode { get; set; }
        public string Location { get; set; }
        public int ProjectUserId { get; set; }
        public string ProjectNickName { get; set; }
        public string ProjectUserPhoto { get; set; }
        public decimal ProjectGoal { get; set; }
        public decimal TotalBackAmount { get; set; }
        public decimal Percentage { get; set; }
        public int BackCount { get; set; }
        public int DuaDays { get; set; }
        public DateTime DueDate { get; set; }
        public string ProjectStatus { get; set; }
        public string Editor { get; set; }
    }
}
