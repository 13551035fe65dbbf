/*
 * Holds one named link of a user, with its own UrlId and the owning UserID.
 */
using System;
namespace QuasaLia.WAModel.Users
{
    /// <summary>
    /// 实体类:UserWebURL
    /// </summary>
    public class UserWebURL
    {
        public int UrlId { get; set; }
        public int UserID { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
    }
}
