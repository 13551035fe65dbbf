/*
 * Shapes a project update for display, with its project and author details. ProjectId stays
 * nullable as on ProjectUpdate, but UpdateTime is not, so a missing time must be replaced when
 * filling it. The comment rows are held as a DataTable, with CommentCount kept beside it.
 */
using System;
using System.Data;
namespace QuasaLia.WAModel.ViewModels
{
    /// <summary>
    /// 实体类:UpdateViewModel
    /// </summary>
    public class UpdateViewModel
    {
        public int UpdateID { get; set; }
        public int? ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string CategoryDesc { get; set; }
        public string Location { get; set; }
        public int ProjectOwnerId { get; set; }
        public string ProjectImage { get; set; }
        public string UpdateUserName { get; set; }
        public string UserPhoto { get; set; }
        public string UpdateTitle { get; set; }
        public string UpdateContent { get; set; }
        public DateTime UpdateTime { get; set; }
        public bool ShowContentBrief { get; set; }
        public bool OnlyBacker { get; set; }
        public int Sequence { get; set; }
        public DataTable Comments { get; set; }
        public int CommentCount { get; set; }
    }
}
