/*
 * Builds document serial numbers. GetID reads tablename and tbheader from the request through
 * self, validates tablename, opens a database and passes both values with self.UserId to
 * GetTempCode. GetTempCode builds a prefix for each user and day, then appends a six-digit number
 * read from DASystemFormBill.getList.
 */
using Cloud.Public.DataAccess.system;
using System;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 系统-单据处理
    /// </summary>
    [ApiAttr("系统单据业务处理")]
    public class BLSystemFormBill : Cloud.Public.Entity.BaseBusiness
    {

        /// <summary>
        /// 取单据ID
        /// </summary>
        /// <returns></returns>
        [ApiAttr("public.system.billid.get", "获取业务单据流水号")]
        public Cloud.Public.CloudDataEntity GetID()
        {
            Cloud.Public.CloudDataEntity je_result = new Cloud.Public.CloudDataEntity();
            string tablename = self.Get("tablename").Value;
            // Validation runs before any database is opened, and tbheader gets no such check.
            self.CheckStringParams("表名", tablename, true, 301);
            using (Cloud.Public.DbBase db = self.GetDbBase())
            {
                je_result.Data = GetTempCode(db, self.Get("tbheader").Value, tablename, self.UserId);
            }
            return je_result;
        }

        public string GetTempCode(Cloud.Public.DbFactory db, string tbheader,string tablename,  string userid)
        {
            DASystemFormBill das = new DASystemFormBill();

            // The prefix is tbheader, userid, a dash, today's local date as yyyyMMdd and a
            // trailing dash, so each user and day gets its own prefix.
            string z_invoicecode = tbheader + userid + "-" + System.DateTime.Now.ToString("yyyyMMdd") + "-";
            Cloud.Public.DbObject list = das.getList(db, z_invoicecode, tablename);

            // max_code is zero-padded to at least six digits, so 42 becomes 000042, while longer
            // values are kept whole and not cut.
            return z_invoicecode + list.GetInt32("max_code").ToString().PadLeft(6, '0');
        }


    }
}
