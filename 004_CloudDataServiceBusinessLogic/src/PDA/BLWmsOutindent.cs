/*
 * Receives a sales return scanned on the PDA. SyncOutindent always runs the generic form check on
 * the u_outindent header first. Posting follows only when that check succeeds and the posting flag
 * is set. It then totals returned and boxed quantities per item and stops with a difference
 * message on any mismatch. If the totals match, it calls the return-receipt confirm API. In every
 * other case the form check's result is what the caller gets.
 */
using System;
using System.Linq;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.BusinessLogic.PDA
{
    /// <summary>
    /// 销售退货收货，PDA的业务，处理WMS扫描的各种业务及异常
    /// </summary>
    public class BLWmsOutindent
    {
        DbFactory db = null;
        string id = "";
        string pda_id = "";
        string userid = "";
        string username = "";

        //构造函数，
        public BLWmsOutindent(DbFactory _db,string _id, string _pda_id, string _userid, string _username)
        {
            db = _db;
            id = _id;
            pda_id = _id;            
            userid = _userid;
            username = _username;
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="p1005043"></param>
        /// <returns></returns>
        public CloudDataEntity SyncOutindent(bool p1005043)
        {            
            CloudParamEntity param = new CloudParamEntity();
            param.UserId = userid;
            param.UserName=username;

            //单据信息
            param.Set("id", id);
            param.Set("menuid", "1023005");
            param.Set("states", "2");//开单            
            DbObject sell = db.QueryItem("select * from u_outindent where id = @id", new { id = id });
            sell.Add("date", DateTime.Now);
            // The header plus the current date is the payload for the form check; the posting step
            // later replaces param.Data with its own confirm payload.
            param.Data = JsonHelper.AsJson(sell);
            //调用api，单据检查
            ApiContextHelper api = new ApiContextHelper();
            // This result is returned as-is when the check fails or the flag is off, so its
            // Success decides what the caller reports.
            CloudDataEntity result = api.Invoke("system.form.check.get", param);

            if (result.Success &p1005043)
            {
                SqlBuilderEntity sb = new SqlBuilderEntity(db);
                // Return lines feed sell_num and lines of boxes linked through cz_id feed box_num,
                // summed per clothing_id; e.g. 4 returned against one box of 4 gives equal totals.
                sb.AppendLine(@"WITH sub 
AS
(
	SELECT a.clothing_id,a.nums sell_num,a.s_price*a.nums AS spsums,CAST(0 AS INT) AS box_num
	FROM u_outindentsub a
	WHERE a.code = @id
	UNION ALL 
	SELECT b.clothing_id,0 AS sell_num,0 AS spsums,b.nums AS box_num
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id = b.code AND a.cz_id = @id
	)
SELECT sub.clothing_id,SUM(sub.sell_num) AS sell_num,SUM(sub.spsums) AS spsums,SUM(sub.box_num) AS box_num,CAST(0 AS INT) AS k_num
into @@temptable
FROM sub
GROUP BY sub.clothing_id;
");
                sb.Execute(new { id = id });
                String t_table = sb.TableName;

                //检查异码
                String sql = "select 1 from " + t_table + " where isnull(sell_num,0) <> isnull(box_num,0)";
                // On a mismatch the form check's result is returned with only its message
                // replaced, so its Success value is kept.
                if (db.ExistsSql(sql, null))
                {
                    result.MessageInfo = "数量存在差异，需后台处理";
                    return result;
                }
                #region 登帐处理
                DbObject obj = new DbObject();
                obj.Add("date", DateTime.Now);
                obj.Add("id", id);
                obj.Add("states", 1);
                obj.Add("sure", true);
                param.Data = JsonHelper.AsJson(obj);

                // The confirm API's result replaces the check result entirely.
                result = api.Invoke("business.outindent.get.sure", param);
                if (result.Success)
                {
                    result.MessageInfo = "已自动收货，在后台查看差异！";
                }
                #endregion
            }
            return result;
        }
    }
}
