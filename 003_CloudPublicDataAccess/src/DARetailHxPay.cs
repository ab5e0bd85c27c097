/*
 * Records API call logs and reads a depot's payment settings, alongside thin wrappers that hand
 * table names, SQL and parameter objects straight to DbFactory. AddLog caps each text field before
 * storing it and writes its row in a finally block, so an insert is attempted even when preparing
 * the fields throws. DptInfo looks a depot up either by id or by depot code.
 */
using System;
using System.Data.SqlClient;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess
{
    public class DARetailHxPay
    {
        public void AddLog(DbLog db, Entity.QmAPI_LogMsg log)
        {
            // Created outside the try so that the catch and finally blocks can still fill it and
            // insert it.
            DbObject item = new DbObject();
            try
            {

                string typename = "未知typename";
                if (!string.IsNullOrEmpty(log.typename))
                {
                    // Values over 50 characters are cut to 49: a 60-character name keeps 49, and
                    // one of exactly 50 is kept whole. Empty or NULL values fall back to the
                    // '未知typename' placeholder.
                    typename = log.typename.Length > 50 ? log.typename.Substring(0, 49) : log.typename;
                }

                string pfaID = "未知ApiID";
                if (!string.IsNullOrEmpty(log.ApiID))
                {
                    // The same kind of cut applies here and to the next four fields, at 99: a
                    // value longer than 99 keeps its first 98 characters.
                    pfaID = log.ApiID.Length > 99 ? log.ApiID.Substring(0, 98) : log.ApiID;
                }

                string ApiCode = "";
                if (!string.IsNullOrEmpty(log.ApiCode))
                {
                    ApiCode = log.ApiCode.Length > 99 ? log.ApiCode.Substring(0, 98) : log.ApiCode;
                }

                string ResultCode = "";
                if (!string.IsNullOrEmpty(log.ResultCode))
                {
                    ResultCode = log.ResultCode.Length > 99 ? log.ResultCode.Substring(0, 98) : log.ResultCode;
                }

                string PlanType = "";
                if (!string.IsNullOrEmpty(log.PlanType))
                {
                    PlanType = log.PlanType.Length > 99 ? log.PlanType.Substring(0, 98) : log.PlanType;
                }

                string moveormsell = "";
                if (!string.IsNullOrEmpty(log.moveormsell))
                {
                    moveormsell = log.moveormsell.Length > 99 ? log.moveormsell.Substring(0, 98) : log.moveormsell;
                }

                string resubmit = "";
                if (!string.IsNullOrEmpty(log.resubmit))
                {
                    // A resubmit value over 10 characters keeps its first 9.
                    resubmit = log.resubmit.Length > 10 ? log.resubmit.Substring(0, 9) : log.resubmit;
                }

                // ApiParam and ApiResult are stored as their ToString text with no length cap.
                // They fall back to placeholders when NULL or when the text is empty.
                string pfaapiParam = "未知ApiParam";
                if (log.ApiParam != null)
                {
                    if (!string.IsNullOrEmpty(log.ApiParam.ToString()))
                    {
                        pfaapiParam = log.ApiParam.ToString();
                    }
                }
                string pfaKResult = "未知ApiResult";
                if (log.ApiResult != null)
                {
                    if (!string.IsNullOrEmpty(log.ApiResult.ToString()))
                    {
                        pfaKResult = log.ApiResult.ToString();
                    }
                }

                // Fields are set only after every value is prepared. An exception above therefore
                // leaves the object holding nothing but the ApiResult error text.
                item.Set("typename", typename);
                item.Set("status", log.status);
                item.Set("ApiID", pfaID);
                item.Set("ApiCode", ApiCode);
                item.Set("ApiParam", pfaapiParam);
                item.Set("ApiResult", pfaKResult);
                item.Set("ResultCode", ResultCode);
                item.Set("PlanType", PlanType);
                item.Set("moveormsell", moveormsell);
                item.Set("resubmit", resubmit);


            }
            catch (Exception ex)
            {
                // Replaces ApiResult with the error message, so the log row is kept instead of
                // lost.
                item.Set("ApiResult", "日志记录错误:" + ex.Message);
            }
            finally
            {
                // Runs whether or not an exception occurred; a failure inside Insert itself is not
                // caught here and propagates.
                db.Insert("API_LogMsg_douyin", item);
            }

        }


        public DbObject DptInfo(DbFactory db, string id, int type = 0)
        {
            // Uses an inner join, so depots without a b_depot_hxzf row return nothing; a NULL fz
            // comes back as 0.
            string sql = @"
            SELECT A.id,
                   A.depotid,
                   A.s_name,
                   b.appId,
                   b.appSecret,
                   b.mchtNo,
                   b.storeNo,
                   b.acctNo,
                   isnull(b.fz,0) as fz         
            FROM view_b_depot A
                INNER JOIN dbo.b_depot_hxzf b ON A.id = b.depot_id
            WHERE 1=1
            ";
            // type 0 matches the id column; any other value matches the depotid code. The same @id
            // parameter is used in both cases.
            if (type == 0)
            { //根据门店编码
                sql += " and a.id=@id ";
            }
            else
            {
                sql += " and a.depotid=@id ";
            }
            DbObject dt = db.QueryItem(sql, new { id });
            return dt;

        }
        /// <summary>
        /// This method and the ones below pass their arguments straight to the matching DbFactory
        /// call and return its result.
        /// </summary>
        public bool ExistsTable(DbFactory db, string table, object where)
        {

            return db.Exists(table, where);
        }
        public bool ExistsSql(DbFactory db, string sql, object where)
        {
            return db.ExistsSql(sql, where);
        }
        public int InsertTable(DbFactory db, string table, object data)
        {

            return db.Insert(table, data);
        }
        public int UpdateTable(DbFactory db, string table, object args, object where)
        {
            return db.Update(table, args, where);
        }
        public int DelTable(DbFactory db, string table, object where)
        {
            return db.Delete(table, where);
        }
        public int ExecuteSql(DbFactory db, string sql, object where)
        {
            return db.Execute(sql, where);
        }
    }
}
