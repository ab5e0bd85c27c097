/*
 * Writes operation and system log rows to the log database. Each write opens its own DbLog, built
 * from a blank CloudParamEntity so it does not depend on the caller's parameters, and disposes it
 * after the single insert.
 */
using System;
using Cloud.Public;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 业务操作日志（log_form）与系统日志（log_api_invoke_system），写入日志库
    /// </summary>
    public static class LogHelper2
    {
        /// <summary>
        /// 单据操作日志
        /// </summary>
        public static void Add(string username, int menuid, EnumLogType2 logtype, string id, string code, DateTime date, string data, string comment = "")
        {
            using (DbLog db = new DbLog(new CloudParamEntity()))
            {
                // logtype is stored as its integer value, and bill_id and bill_code take the id
                // and code arguments. cr_date is the time of writing, while log_date is the given
                // date.
                db.Insert("log_form", new
                {
                    id = CloudHelper.NewId(),
                    username = username,
                    menuid = menuid,
                    log_type = (int)logtype,
                    bill_id = id,
                    bill_code = code,
                    log_date = date,
                    log_data = data,
                    comment = comment,
                    cr_date = DateTime.Now,
                });
            }
        }

        /// <summary>
        /// 单据操作日志，日期为当前时间
        /// </summary>
        public static void Add(string username, int menuid, EnumLogType2 logtype, string id, string code, string data, string comment)
        {
            Add(username, menuid, logtype, id, code, DateTime.Now, data, comment);
        }

        /// <summary>
        /// 系统日志：标题、关联编号、内容
        /// </summary>
        public static void AddSysLog(string title, string id, string message, int flag = 0)
        {
            // title fills both api_code and log_title, and id goes into log_remark.
            AddSysLogByMQ(new DbObject
            {
                { "api_code", title },
                { "log_datetime", DateTime.Now },
                { "log_title", title },
                { "log_message", message },
                { "log_remark", id },
                { "result_flag", flag },
            });
        }

        /// <summary>
        /// 队列投递日志：各键为 log_api_invoke_system 的列
        /// </summary>
        public static void AddSysLogByMQ(DbObject data)
        {
            using (DbLog db = new DbLog(new CloudParamEntity()))
            {
                // Inserts the DbObject directly as one row in the calling thread, so its keys must
                // be column names.
                db.Insert("log_api_invoke_system", data);
            }
        }
    }
}
