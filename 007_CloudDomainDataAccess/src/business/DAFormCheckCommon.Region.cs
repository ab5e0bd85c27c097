/*
 * Supplies database checks used when validating bills: merchant account lookups via stored
 * procedures, and queries that test whether a bill's depots and styles belong to regional
 * distribution setups. Each method takes an open database object, binds the bill or merchant id as
 * the single query parameter, and runs one statement. The int methods reduce a COUNT(*) to a
 * status code or a count, and the DbArray methods return the matching rows for the caller to
 * inspect. The methods share no state, so they can be called in any order.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using Cloud.Public;

namespace Cloud.Domain.DataAccess.business
{
    public partial class DAFormCheckCommon
    {
        /// <summary>
        /// 获取供应商数量帐和金额帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="merchant_id"></param>
        /// <returns></returns>
        public DbObject getMerchantQuotaAcc(DbFactory db, string merchant_id)
        {
            // The stored procedure does the work here; its result row is returned as is for the
            // caller to read the quantity and amount accounts.
            return db.QueryItem("EXEC [proc_check_merchant_quota_acc] @merchant_id",
                new object[] {
                    new QueryParam<string>(merchant_id)
                }
                );
        }

        /// <summary>
        /// 获取客户数量帐和金额帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="merchant_id"></param>
        /// <returns></returns>
        public DbObject getMerchantSellAcc(DbFactory db, string merchant_id)
        {
            // This mirrors the supplier lookup but calls the customer sales procedure, and also
            // returns a single row.
            return  db.QueryItem("EXEC [proc_check_merchant_sell_acc] @merchant_id",
                    new object[] {
                        new QueryParam<string>(merchant_id)
                    }
                    );
        }

        /// <summary>
        /// 检查叫货单据的出仓调拨区域配送
        /// </summary>
        /// <returns>0:通过,-2:检查出仓调拨区域配送模块的主数据维护不完善</returns>
        public int chkIsRegiondpt(DbBase db, string billId)
        {
            #region SQL
            // The bill passes only if its issuing depot is a sub-depot of a region whose depot is
            // the bill's receiving depot, and an active region (states=1) for that depot lists the
            // bill's d_type. Commas are wrapped around both sides so that whole items match:
            // d_type 3 against d_types "1,3,5" finds ",3," in ",1,3,5,", while 3 against "13"
            // finds nothing.
            string sql = @"SELECT COUNT(*) AS c_count
FROM u_indent main WHERE main.id = @code
AND exists (select 1 from u_fh_regiondptsub a left join u_fh_regiondpt b on a.code=b.id where b.depot_id=main.setdepot_id and a.depot_id=main.depot_id) 
AND EXISTS(SELECT 1 FROM u_fh_regiondpt aa WHERE aa.states=1 and main.setdepot_id=aa.depot_id and CHARINDEX(','+ cast(main.d_type as varchar(10)) +','  ,  ','+aa.d_types+',')>0)
";

            #endregion
            // The cast requires the caller to pass a DbFactory, or an InvalidCastException is
            // thrown.
            DbObject dbobj = ((DbFactory)db).QueryItem(sql,
                new object[] { 
                    new QueryParam<string>(billId)
                }
                );
            // COUNT(*) is 0 or 1 for a single id, so any match maps to 0 and no match maps to -2.
            if (dbobj.GetInt32("c_count") > 0)
                return 0;
            else
                return -2;
        }

        /// <summary>
        /// 检查叫货单据的仓库是否属于区域配送仓及发货仓
        /// </summary>
        /// <returns>符合条件的单据数量</returns>
        public int chkGetdptIsRegiondpt(DbFactory db, string billId)
        {
            #region SQL
            // Both conditions must hold: the bill's depot is a regional depot and its receiving
            // depot is a shipping depot.
            string sql = @"SELECT COUNT(*) AS c_count
FROM u_indent main WHERE main.id = @code
AND exists (select 1 from u_fh_regiondpt a where a.depot_id=main.depot_id)
AND exists (select 1 from u_fh_fhdpt a where a.depot_id=main.setdepot_id)
";

            #endregion
            DbObject dbobj = db.QueryItem(sql,
                new object[] { 
                    new QueryParam<string>(billId)
                }
                );
            // The raw count is returned, not a status code, so callers compare it to zero
            // themselves.
            return dbobj.GetInt32("c_count");
        }

        /// <summary>
        /// 检查调拨计划是否有补铺区域的码数单。
        /// </summary>
        /// <returns></returns>
        public DbArray chkMoveplanHasFHStyle(DbFactory db, string billId)
        {
            #region SQL
            // Only lines with a nonzero quantity count, and only when the plan's receiving depot
            // is a shipping depot. A row comes back for each such line, so a style can appear more
            // than once.
            string sql = @"
SELECT c.styleid
FROM u_moveplan a left join u_moveplansub b on a.id=b.code
left join b_clothing c on b.clothing_id=c.id
WHERE a.id = @code
and isnull(b.nums,0)!=0
and c.style_id in(select aa.style_id from u_fh_fhstyle aa)
AND exists (select 1 from u_fh_fhdpt aa where a.setdepot_id=aa.depot_id)
";

            #endregion
            DbArray dbobj = db.Query(sql,
                new object[] { 
                    new QueryParam<string>(billId)
                }
                );
            return dbobj;
        }

        //检查所属补铺区域对应款是否有未维护的补铺。
        public DbArray chkHasNoXPFStyle(DbFactory db, string billId,string tablename)
        {
            // The name is spliced into the SQL, so it must start with a letter or underscore and
            // contain only letters, digits, underscores and dots. A null or empty name skips this
            // check.
            if (!string.IsNullOrEmpty(tablename) && !Regex.IsMatch(tablename, @"^[A-Za-z_][A-Za-z0-9_.]*$"))
                throw new ArgumentException("Invalid table name.", "tablename");

            #region SQL
            // The detail table name is the header name plus "sub", so "u_indent" reads lines from
            // "u_indentsub". The inner joins keep only lines whose style is listed in
            // b_style_noxpf for the receiving depot, sorted by style, color and size order.
            string sql = string.Format(@"
SELECT d.styleid,d.s_name as stylename,d.helpid,c.clothingid,e.colorid,e.colorname,f.sizeid,f.sizename,b.nums
FROM {0} a left join {0}sub b on a.id=b.code
inner join b_clothing c on b.clothing_id=c.id
inner join b_style_noxpf xpf on (a.setdepot_id=xpf.depot_id and c.style_id=xpf.style_id)
inner join b_style d on c.style_id=d.id
inner join b_color e on c.color_id=e.id
inner join b_size f on c.size_id=f.id
WHERE a.id = @code
and isnull(b.nums,0)!=0
ORDER BY d.styleid,e.colorid,f.showorder
",tablename);

            #endregion
            DbArray dbobj = db.Query(sql,
                new object[] { 
                    new QueryParam<string>(billId)
                }
                );
            return dbobj;
        }


        /// <summary>
        /// 检查发货区域的发货仓库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        public DbArray chkMovedptIsRegiondpt(DbFactory db, string billId)
        {
            #region SQL
            // The same id is checked against three bill tables, and UNION ALL returns one row for
            // each table where either depot is a regional depot. Transfers with d_type 10, 11 or
            // 12 are excluded, and an empty array means no match.
            string sql = @"
SELECT 
main.id
FROM u_moveplan main WHERE main.id = @code
AND
( exists (select 1 from u_fh_regiondpt a where a.depot_id=main.depot_id)
    OR 
  exists (select 1 from u_fh_regiondpt a where a.depot_id=main.setdepot_id)  
)

UNION ALL

SELECT 
main.id
FROM u_move main WHERE main.id = @code
AND
( exists (select 1 from u_fh_regiondpt a where a.depot_id=main.depot_id)
    OR 
  exists (select 1 from u_fh_regiondpt a where a.depot_id=main.setdepot_id)  
)
AND main.d_type not in(10,11,12)

UNION ALL

SELECT 
main.id
FROM u_msell main WHERE main.id = @code
AND
( exists (select 1 from u_fh_regiondpt a where a.depot_id=main.depot_id)
    OR 
  exists (select 1 from u_fh_regiondpt a where a.depot_id=main.setdepot_id)  
)
";

            #endregion
            DbArray dbobj = db.Query(sql,
                new object[] { 
                    new QueryParam<string>(billId)
                }
                );
            return dbobj;
        }
    }
}
