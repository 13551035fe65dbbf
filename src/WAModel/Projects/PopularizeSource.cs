/*
 * Holds one source record of a project, keyed by ProjectID: its name, identity text, start date
 * and remark.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:PopularizeSource
    /// </summary>
    public class PopularizeSource
    {
        public int ProjectID { get; set; }
        public string SourceName { get; set; }
        public string SourceIdentity { get; set; }
        public DateTime SourceStartDate { get; set; }
        public string SourceRemark { get; set; }
    }
}
