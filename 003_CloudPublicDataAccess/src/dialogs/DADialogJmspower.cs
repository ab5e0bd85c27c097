/*
 * Backs a two-list picker for merchant permissions over a power table named by the caller. Rows
 * with access=1 appear in the left list while selection is 0 and in the right list once selection
 * is 1. GetLeftData and GetRightData page each side. FastAdd, FastDel, SelectAll, DeleteAll,
 * SelectAdd, SelectDel and UpdateLook move rows between the lists by flipping selection, driven by
 * search parameters, explicit id lists or a raw condition. The remaining queries build lookup
 * lists from b_merchant and b_looksub, each shaped as id, code, lookid, name and showorder. No
 * state is kept between calls: the database handle and the table name come in with each call.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.dialogs
{
    /// <summary>
    /// 加盟商权限数据访问类
    /// </summary>
    public class DADialogJmspower
    {
        /// <summary>
        /// 获取左边的数据
        /// </summary>
        public DbPageTable GetLeftData(DbPower db, DbPageTable ptable, string powertable, CloudParamEntity p, string order_field_name, string order_type_name)
        {
            // The query text is handed to PageQuery for paging. Only rows with access=1 and
            // selection 0 make up the left list.
            StringBuilder s = new StringBuilder();
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid,a.states
FROM {0} a WHERE a.access=1 AND a.selection = 0", powertable);
            // For the two menu ids compared here, rows whose states is -1 are kept out of the
            // list. The same test recurs in FastAdd.
            if (p.Get("system_menu_id").Value == "1081033" || p.Get("system_menu_id").Value == "1081034")
            {
                s.AppendLine("AND a.states <> -1");
            }
            ptable.Sql = s.ToString();
            // PrimaryKey gets the sort field and direction joined by a space, e.g. name_id and
            // desc give "name_id desc".
            ptable.PrimaryKey = order_field_name + " " + order_type_name;
            return db.PageQuery(ptable);
        }

        /// <summary>
        /// 获取右边的数据
        /// </summary>
        public DbPageTable GetRightData(DbPower db, DbPageTable ptable, string powertable, CloudParamEntity p, string order_field_name, string order_type_name)
        {
            StringBuilder s = new StringBuilder();
            // Same query as GetLeftData, but it selects the selection = 1 rows that form the right
            // list.
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid,a.states
FROM {0} a WHERE a.access=1 AND a.selection = 1", powertable);
            if (p.Get("system_menu_id").Value == "1081033" || p.Get("system_menu_id").Value == "1081034")
            {
                s.AppendLine("AND a.states <> -1");
            }
            ptable.Sql = s.ToString();
            ptable.PrimaryKey = order_field_name + " " + order_type_name;
            return db.PageQuery(ptable);
        }

        /// <summary>
        /// 快捷添加符合查找条件的记录
        /// </summary>
        public void FastAdd(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new StringBuilder();
            // Only one search mode runs per call, tried in order: helpid, contains, then
            // positional prefix.
            if (p.CheckParameter("filter_search_helpid"))
            {
                // The MERGE has only a WHEN MATCHED branch, so it never inserts. It sets selection
                // to 1 on still-unselected power rows whose id matches a b_merchant row with the
                // given helpid.
                s.AppendLine(@"MERGE " + powertable + @" AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_merchant t1
	WHERE t1.helpid = @filter_helpid 
    " + (p.Get("system_menu_id").Value == "1081033" || p.Get("system_menu_id").Value == "1081034" ? "AND t1.states <> -1" : "") + @"
) AS b ON a.id = b.id AND a.selection = 0
WHEN MATCHED 
THEN UPDATE SET a.selection = 1;");
                // The flag checked is filter_search_helpid, but the bound value is read from
                // filter_helpid.
                db.Execute(s.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                // Contains match on either name_id or name. The term is bound as a parameter and
                // wrapped in % on the SQL side.
                s.AppendLine("update t1 set t1.selection=1 FROM " + powertable + @" as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%') and t1.selection=0    
" + (p.Get("system_menu_id").Value == "1081033" || p.Get("system_menu_id").Value == "1081034" ? "AND t1.states <> -1" : "") + ";");
                db.Execute(s.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                s.AppendLine("update t1 set t1.selection = 1 FROM " + powertable + @" as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%') AND t1.selection=0    
" + (p.Get("system_menu_id").Value == "1081033" || p.Get("system_menu_id").Value == "1081034" ? "AND t1.states <> -1" : "") + ";");
                // k pads the term with leading _ wildcards so it must begin at position
                // filter_search_index. Term "AB" with index 3 gives k=4 and pattern "__AB%"; index
                // 1 leaves "AB". A k below the term length leaves it unchanged, and a negative k
                // (empty term with index 0) makes PadLeft throw.
                int k = p.Get("filter_search_style").Value.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(s.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(k, '_') });
            }
        }

        /// <summary>
        /// 快速删除
        /// </summary>
        public void FastDel(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new StringBuilder();
            // Mirrors FastAdd but moves matches back to selection 0. Unlike FastAdd, it applies no
            // states filter for any menu.
            if (p.CheckParameter("filter_search_helpid"))
            {
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_merchant t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);
                db.Execute(s.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                s.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=1;", powertable);

                db.Execute(s.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                s.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=1;", powertable);
                // Same positional padding as in FastAdd: "AB" at index 2 becomes "_AB".
                int k = p.Get("filter_search_style").Value.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(s.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(k, '_') });
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        public void SelectAll(DbPower db, string powertable)
        {
            // Moves every row of the table to the right list, including access=0 rows that neither
            // list shows.
            string s = "update " + powertable + " set selection = 1 where selection=0 ";
            db.Execute(s);//更新选中，全选
        }

        /// <summary>
        /// 全清
        /// </summary>
        public void DeleteAll(DbPower db, string powertable)
        {
            // Clears the right list for every row of the table, whatever its access value.
            string s = "update " + powertable + " set selection = 0 where selection=1";
            db.Execute(s);//取消选中，全清
        }
        /// <summary>
        /// 选中添加
        /// </summary>
        public void SelectAdd(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder s = new StringBuilder();
            foreach (DbObject r in arr)
            {
                // Builds one UPDATE per array element, matching the power row id against the
                // element's styleid. A null styleid becomes '', and single quotes are doubled
                // inside the literal.
                s.AppendLine("update a set selection=1 from " + powertable + " as a where id='" + (r.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            // An empty array builds no text, so nothing is sent to the database.
            if (s.ToString() != "")
            {
                db.Execute(s.ToString());//更新选中
            }
        }
        /// <summary>
        /// 获取商户地区项目
        /// </summary>
        public DbArray getMerchantProven(DbBase db)
        {
            // Returns distinct non-empty provinces from b_merchant, numbered alphabetically. id is
            // fixed at -1, code at '1004', and showorder repeats lookid. E.g. provinces A and B
            // get lookid and showorder 1 and 2.
            string s = @"
WITH sub AS 
(
	SELECT -1 as id,'1004' as code,ROW_NUMBER()OVER(ORDER BY st_province) as lookid,
		st_province as name
	FROM dbo.b_merchant(NOLOCK)
	WHERE ISNULL(st_province,'')<>''
	GROUP BY st_province
)
SELECT *,sub.lookid AS showorder 
FROM sub
ORDER BY sub.lookid; 
";
            return db.Query(s);
        }
        /// <summary>
        /// 获取商户地区项目
        /// </summary>
        public DbArray getMerchantCity(DbBase db)
        {
            // Same shape as the province list, over st_city with code '1005'. Null and empty
            // cities are skipped.
            string s = @"
WITH sub AS 
(
	SELECT -1 as id,'1005' as code,ROW_NUMBER()OVER(ORDER BY st_city) as lookid,
		st_city as name
	FROM dbo.b_merchant(NOLOCK)
	WHERE ISNULL(st_city,'')<>''
	GROUP BY st_city
)
SELECT *,sub.lookid AS showorder 
FROM sub
ORDER BY sub.lookid; 
";
            return db.Query(s);
        }
        /// <summary>
        /// 获取商户地区项目
        /// </summary>
        public DbArray getMerchantDistrict(DbBase db)
        {
            // Same shape again, over st_district with code '1006'.
            string s = @"
WITH sub AS 
(
	SELECT -1 as id,'1006' as code,ROW_NUMBER()OVER(ORDER BY st_district) as lookid,
		st_district as name
	FROM dbo.b_merchant(NOLOCK)
	WHERE ISNULL(st_district,'')<>''
	GROUP BY st_district
)
SELECT *,sub.lookid AS showorder 
FROM sub
ORDER BY sub.lookid; 
";
            return db.Query(s);
        }
        /// <summary>
        /// 取消选中
        /// </summary>
        public void SelectDel(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder s = new StringBuilder();
            foreach (DbObject r in arr)
            {
                // Same per-element UPDATE as SelectAdd, setting selection back to 0.
                s.AppendLine("update a set selection=0 from " + powertable + " as a where id='" + (r.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            if (s.ToString() != "")
            {
                db.Execute(s.ToString());//取消选中
            }
        }
        /// <summary>
        /// 更新已选商户
        /// </summary>
        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            // Clears the whole right list first, then reselects power rows whose id exists in
            // b_merchant. s1 is appended verbatim after the join condition, so it must be empty or
            // begin with a connector such as AND, e.g. "and b.states=1".
            string sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,b_merchant b
where a.id=b.id
{1}", powertable, s1);
            db.Execute(sql);
        }
        /// <summary>
        /// 获取区域好库存区域
        /// </summary>
        public DbArray GetLooksubArea(DbBase db)
        {
            // Returns b_looksub items of category '2006', relabelled under code '1001'.
            string s = @"
SELECT id,'1001' AS code,a.lookid,a.name,a.showorder
FROM dbo.b_looksub AS a
WHERE code = '2006'";
            return db.Query(s);
        }
        /// <summary>
        /// 获取父级商户
        /// </summary>
        public DbArray GetParentJms(DbBase db)
        {
            // Returns merchants with s_type 0 and states 1, using merchantid as lookid and
            // numbering showorder by merchantid.
            string s = @"SELECT id,'1003' AS code,merchantid AS lookid,s_name AS name,
	ROW_NUMBER()OVER(ORDER BY merchantid ) AS showorder 
FROM b_merchant WHERE s_type= 0 and states=1";
            return db.Query(s);
        }
    }
}
