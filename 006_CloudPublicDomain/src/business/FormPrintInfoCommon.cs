/*
 * Keeps one print record per form code in s_print_info. The first print of a code inserts a row
 * with count 1. Later prints overwrite the printer name and time and add one to the stored count.
 * The name and time are fixed when the object is built, so every Update on one instance writes
 * that same time.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.business
{
    /// <summary>
    /// 单据打印
    /// </summary>
    public class FormPrintInfoCommon
    {
        public long id;
        public string code;
        public string prn_name;
        public DateTime prn_date;
        public int prn_count;
        private DbFactory db;

        /// <summary>
        /// 单据打印
        /// </summary>
        /// <param name="db"></param>
        /// <param name="username"></param>
        public FormPrintInfoCommon(DbFactory db, string username)
        {
            this.db = db;
            this.prn_name = username;
            // Captured once here, not on each Update call.
            this.prn_date = DateTime.Now;
        }

        /// <summary>
        /// 写入打印记录
        /// </summary>
        /// <param name="code"></param>
        public void Update(string code)
        {
            this.code = code;

            string hql = "select * from s_print_info where code = @code";
            DbObject info = db.QueryItem(hql , new
            {
                code = code
            });

            // A code with no stored row is treated as printed for the first time.
            if (info.IsNullOrEmpty("id"))
            {
                db.Insert("s_print_info", new
                {
                    id = CloudHelper.NewId(),
                    code = code,
                    prn_name = this.prn_name,
                    prn_date = this.prn_date,
                    prn_count = 1
                });
            }
            else
            {
                // Read-then-write increment: a stored count of 3 becomes 4.
                db.Update("s_print_info", new
                {
                    prn_name = this.prn_name,
                    prn_date = this.prn_date,
                    prn_count = info.GetInt32("prn_count") + 1
                }, new { id = info.GetString("id") });
            }
        }

    }
}
