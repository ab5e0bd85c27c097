/*
 * Holds confirmation arguments for a document, read from a DbObject. The constructor does not set
 * userid or username, which stay null until assigned.
 */
using System;
using Cloud.Public;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 单据确认参数：单据编号、确认日期、备注与操作人
    /// </summary>
    public class FormChksureEntity
    {
        public string id { get; set; }
        public DateTime? date { get; set; }
        public string comment { get; set; }
        public string userid { get; set; }
        public string username { get; set; }

        /// <summary>
        /// 由 id、date、comment 三个键建立；没有日期时为 null
        /// </summary>
        public FormChksureEntity(DbObject data)
        {
            id = data.GetString("id");
            // A direct cast, so a non-string comment value throws InvalidCastException, while null
            // stays null.
            comment = (string)data.GetValue("comment");
            if (!data.IsNullOrEmpty("date"))
            {
                date = data.GetDateTime("date");
            }
        }
    }
}
