/*
 * Holds a message between the users whose ids are From and To. It carries a title, content, text
 * status and category, its creator and creation time, and related project and proposal ids.
 */
using System;
namespace QuasaLia.WAModel.Users
{
    /// <summary>
    /// 实体类:Message
    /// </summary>
    public class Message
    {
        public int MessageID { get; set; }
        public int From { get; set; }
        public int To { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string Status { get; set; }
        public DateTime CreatedTime { get; set; }
        public string CreatedBy { get; set; }
        public string MsgCategory { get; set; }
        public int ProjectId { get; set; }
        public int ProposalId { get; set; }
    }
}
