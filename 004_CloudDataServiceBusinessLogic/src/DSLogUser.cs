/*
 * Records user actions on a document in the shared log. Each method passes LogHelper2.Add the
 * current user name and menu id, a fixed log type, the document id and code, and the operation
 * date. The constructor must run first, because the user and menu come from the params it stores.
 * Every method passes the last two arguments as empty strings.
 */
using System;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 公共日志记录
    /// </summary>
    public class DSLogUser : BaseBusiness
    {
        public DSLogUser(CloudParamEntity param)
        {
            // Sets Params on the instance itself, while DSPlan and DSVipBalance assign
            // this.self.Params. The log calls then read UserName and MenuId through self.
            this.Params = param;
        }

        public void LogAdd(string id, string code, DateTime op_date)
        {
            // Each call writes one entry. For a combined action, LogChkAndSure or LogUnChkAndSure
            // writes a single entry under its own log type instead of two.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.add, id, code, op_date, "", "");
        }

        public void LogEdit(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.edit, id, code, op_date, "", "");
        }

        public void LogDel(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.del, id, code, op_date, "", "");
        }

        public void LogChksure(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.chksure, id, code, op_date, "", "");
        }

        public void LogSure(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.sure, id, code, op_date, "", "");
        }

        public void LogUnChkSure(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.unchksure, id, code, op_date, "", "");
        }

        public void LogUnSure(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.unsure, id, code, op_date, "", "");
        }


        public void LogPrint(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.print, id, code, op_date, "", "");
        }

        public void LogChkAndSure(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.chkandsure, id, code, op_date, "", "");
        }

        public void LogUnChkAndSure(string id, string code, DateTime op_date)
        {
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.unchkandsure, id, code, op_date, "", "");
        }

    }
}
