/*
 * Holds one activity row: which user acted on which project, of which type, the ids of a related
 * update and comment, and when it happened.
 */
using System;
namespace QuasaLia.WAModel.Users
{
    /// <summary>
    /// 实体类:Active
    /// </summary>
    public class Active
    {
        public int ActiveId { get; set; }
        public int ProjectId { get; set; }
        public int UserId { get; set; }
        public int ActiveTypeId { get; set; }
        public int UpdateId { get; set; }
        public int CommentId { get; set; }
        public DateTime OccurDate { get; set; }
    }
}
