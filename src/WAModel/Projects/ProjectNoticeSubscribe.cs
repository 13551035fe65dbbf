/*
 * Links a user id to a project id, with the creation time; Subscribe keys the same link by email
 * instead.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectNoticeSubscribe
    /// </summary>
    public class ProjectNoticeSubscribe
    {
        public int ProjectID { get; set; }
        public int UserID { get; set; }
        public DateTime CreatedTime { get; set; }
    }
}
