/*
 * Records that an email starred a project, and when; the example adds one of these and counts them
 * by email.
 */
using System;
namespace QuasaLia.WAModel.Management
{
    /// <summary>
    /// 实体类:Subscribe
    /// </summary>
    public class Subscribe
    {
        public int ProjectID { get; set; }
        public string Email { get; set; }
        public DateTime CreatedTime { get; set; }
    }
}
