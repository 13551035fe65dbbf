/*
 * Holds a question and its answer for one project, with an integer Sequnce and a LastUpdate time.
 */
using System;
namespace QuasaLia.WAModel.Projects
{
    /// <summary>
    /// 实体类:ProjectFAQ
    /// </summary>
    public class ProjectFAQ
    {
        public int ProjectID { get; set; }
        public int Sequnce { get; set; }
        public string QuestionTitle { get; set; }
        public string Answer { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
