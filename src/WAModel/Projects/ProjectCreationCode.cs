/*
 * Holds a creation code string with its user, an IsUsed flag, an expiry date, a ProposalID and an
 * editor name.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectCreationCode
    /// </summary>
    public class ProjectCreationCode
    {
        public string CreateCode { get; set; }
        public int UserID { get; set; }
        public bool IsUsed { get; set; }
        public DateTime ExpiredDate { get; set; }
        public int ProposalID { get; set; }
        public string Editor { get; set; }
    }
}
