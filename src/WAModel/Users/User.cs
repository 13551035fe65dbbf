/*
 * Holds a user account: the login Email and a separate ContactEmail, the Password, profile texts,
 * RegisterTime, several bool flags, a decimal Balance and a text Status. The example leaves every
 * flag false and Status null, and fills UserID from the id that Add returns.
 */
using System;
namespace QuasaLia.WAModel.Users
{
    /// <summary>
    /// 实体类:User
    /// </summary>
    public class User
    {
        public int UserID { get; set; }
        public string Email { get; set; }
        public string ContactEmail { get; set; }
        public string Password { get; set; }
        public string Photo { get; set; }
        public string PersonalIntroduce { get; set; }
        public string HomepageAddress { get; set; }
        public string Address { get; set; }
        public string NickName { get; set; }
        public DateTime RegisterTime { get; set; }
        public string RealName { get; set; }
        public string AlipayAccountNumber { get; set; }
        public string IDNumber { get; set; }
        public bool ADReceiver { get; set; }
        public bool MessageStatus { get; set; }
        public bool CommentStataus { get; set; }
        public bool Authenticated { get; set; }
        public bool QuasaLia { get; set; }
        public string SinaWeiboShow { get; set; }
        public decimal Balance { get; set; }
        public string Status { get; set; }
        public bool HomepageAddressEdited { get; set; }
    }
}
