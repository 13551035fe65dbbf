/*
 * Holds one FAQ entry: its id, category, title and answer text, plus an integer OrderNumber.
 */
using System;
namespace QuasaLia.WAModel.Common
{
    /// <summary>
    /// 实体类:FAQ
    /// </summary>
    public class FAQ
    {
        public int FAQID { get; set; }
        public string FAQCategory { get; set; }
        public string FAQTitle { get; set; }
        public string FAQAnswer { get; set; }
        public int OrderNumber { get; set; }
    }
}
