/*
 * Shapes an activity for display: its ids and date, the acting user's nickname and photo, and the
 * whole ProjectViewModel in place of a project id.
 */
using System;
namespace QuasaLia.WAModel.ViewModels
{
    /// <summary>
    /// 实体类:ActiveViewModel
    /// </summary>
    public class ActiveViewModel
    {
        public int ActiveId { get; set; }
        public int ActiveTypeId { get; set; }
        public int UpdateId { get; set; }
        public int CommentId { get; set; }
        public DateTime OccurDate { get; set; }
        public string ActNickName { get; set; }
        public string ActUserPhoto { get; set; }
        public ProjectViewModel ProjectModel { get; set; }
    }
}
