/*
 * Holds one comment on an update: the commenter's id and nickname stored together, whether that
 * user owns the project, and the text and time.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:UpdateComments
    /// </summary>
    public class UpdateComments
    {
        public int CommentID { get; set; }
        public int UpdateID { get; set; }
        public int UserID { get; set; }
        public string UserNickName { get; set; }
        public bool IsProjectOwner { get; set; }
        public string CommentContent { get; set; }
        public DateTime CreatedTime { get; set; }
    }
}
