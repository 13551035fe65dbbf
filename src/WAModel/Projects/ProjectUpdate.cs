/*
 * Holds one update posted on a project. ProjectID and UpdateTime are nullable, so an update can
 * lack either; OnlyBacker is a flag, and Sequnce is an integer.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectUpdate
    /// </summary>
    public class ProjectUpdate
    {
        public int UpdateID { get; set; }
        public int? ProjectID { get; set; }
        public string UpdateTitle { get; set; }
        public string UpdateContent { get; set; }
        public DateTime? UpdateTime { get; set; }
        public bool OnlyBacker { get; set; }
        public int Sequnce { get; set; }
    }
}
