/*
 * Holds a proposal from a user: its description, a category id and text, reward and related
 * information, and a text status. Goal is text here while Project keeps Goal as a decimal, so a
 * value moved between them must be parsed.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectProposal
    /// </summary>
    public class ProjectProposal
    {
        public int ProposalID { get; set; }
        public string Description { get; set; }
        public int UserID { get; set; }
        public DateTime CreatedTime { get; set; }
        public int CatetoryID { get; set; }
        public string CategoryDesc { get; set; }
        public string Goal { get; set; }
        public string RewardInfo { get; set; }
        public string RelatedInformation { get; set; }
        public string Status { get; set; }
    }
}
