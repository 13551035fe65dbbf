/*
 * Shapes a project for a listing. ProjectID and UserID are text here but int on Project, while
 * CategoryID is int here but text on Project, so values need converting both ways. DueDays, the
 * TotalBack figures and the int percentage are plain stored values; nothing here computes them.
 */
using System;
namespace QuasaLia.WAModel.ViewModels
{
    /// <summary>
    /// 实体类:ProjectShowModel
    /// </summary>
    public class ProjectShowModel
    {
        public string ProjectID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string ProjectName { get; set; }
        public string ProjectDescription { get; set; }
        public int CategoryID { get; set; }
        public string Category { get; set; }
        public string Address { get; set; }
        public DateTime DueDate { get; set; }
        public int DueDays { get; set; }
        public decimal TotalBack { get; set; }
        public int TotalBackCount { get; set; }
        public int TotalBackPercentage { get; set; }
        public DateTime CreateTime { get; set; }
        public string CreationCode { get; set; }
        public string ProjectStatus { get; set; }
    }
}
