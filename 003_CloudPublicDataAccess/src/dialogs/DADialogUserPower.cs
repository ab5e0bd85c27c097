/*
 * Backs the same two-list picker for user permissions over a power table named by the caller. Rows
 * with access=1 and selection 0 form the left list and selection 1 the right; both are paged in
 * name_id order. Search-driven moves match b_style ids and helpids, or the table's own name_id,
 * name and helpid columns. SelectAll, DeleteAll, SelectAdd, SelectDel and UpdateLook flip
 * selection in bulk, by id, or by a raw condition over plat_user. The lookup methods return
 * departments, size groups, suppliers and b_looksub items shaped as id, code, lookid, name and
 * showorder. Nothing is kept between calls.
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
    /// 用户权限数据访问类
    /// </summary>
    public class DADialogUserPower
    {
        /// <summary>
        /// 获取左边的数据
        /// </summary>
        public DbPageTable GetLeftData(DbPower db, DbPageTable ptable, string powertable)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 0", powertable);
            ptable.Sql = s.ToString();
            // Unlike the merchant picker, the sort is fixed to name_id and no states filter is
            // applied.
            ptable.PrimaryKey = "name_id";
            return db.PageQuery(ptable);
        }

        /// <summary>
        /// 获取右边的数据
        /// </summary>
        public DbPageTable GetRightData(DbPower db, DbPageTable ptable, string powertable)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 1", powertable);
            // Right-list counterpart of GetLeftData, reading selection = 1 rows in the same
            // name_id order.
            ptable.Sql = s.ToString();
            ptable.PrimaryKey = "name_id";
            return db.PageQuery(ptable);
        }

        /// <summary>
        /// 快捷添加符合查找条件的记录
        /// </summary>
        public void FastAdd(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new StringBuilder();
            // An exact styleid match excludes every other search. Otherwise the helpid search and
            // one of the code, contains or positional searches can each run in the same call.
            if (p.CheckParameter("filter_search_styleid"))
            {
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.styleid=@filter_styleid
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);
                db.Execute(s.ToString(), new { filter_styleid = p.Get("filter_styleid").Value });
            }
            else
            {
                if (p.CheckParameter("filter_search_helpid"))
                {
                    if (!p.CheckParameter("filter_search_index"))//模糊查找
                    {
                        // With no position given, the helpid is matched anywhere in
                        // b_style.helpid. The flag checked is filter_search_helpid, while the
                        // value is read from filter_helpid.
                        s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.helpid like '%'+@filter_helpid+'%'
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);
                        db.Execute(s.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
                    }
                    else//左匹配
                    {
                        // Left-anchored helpid match, joined through b_style, using the padding
                        // rule computed just below.
                        s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1,b_style t2
where t2.helpid like @filter_helpid+'%'    
    and t1.id = t2.id
    and t1.selection=0;", powertable);
                        // k = helpid length + filter_search_index - 1, filled with leading _
                        // wildcards. Helpid "X1" at index 2 gives "_X1", matching helpids whose
                        // second and third characters are X1.
                        int k = p.Get("filter_helpid").Value.Length + p.Get("filter_search_index").ToInt32() - 1;
                        db.Execute(s.ToString(), new { filter_helpid = p.Get("filter_helpid").Value.PadLeft(k, '_') });
                    }
                }
                // The builder may still hold the helpid statement. Without clearing it, the next
                // Execute would run that statement a second time.
                s.Clear();
                if (p.CheckParameter("filter_search_code"))
                {
                    // Exact styleid match. Here the flag key filter_search_code also supplies the
                    // bound value.
                    s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.styleid=@filter_search_code
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);
                    db.Execute(s.ToString(), new { filter_search_code = p.Get("filter_search_code").Value });
                }
                else if (p.CheckParameter("filter_search_like_style"))
                {
                    // Contains search on name_id or name only; helpid is not checked here.
                    s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=0;", powertable);
                    db.Execute(s.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
                }
                else if (p.CheckParameter("filter_search_style"))
                {
                    // The positional search also checks helpid, unlike the contains search above.
                    s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like @filter_search_style+'%' 
or t1.name like @filter_search_style+'%'
or t1.helpid like @filter_search_style+'%'
)
    and t1.selection=0;", powertable);
                    // Padding works as in the helpid case: "AB" at index 1 stays "AB", and at
                    // index 4 becomes "___AB".
                    int k = p.Get("filter_search_style").Value.Length + p.Get("filter_search_index").ToInt32() - 1;
                    db.Execute(s.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(k, '_') });
                }
            }
        }

        /// <summary>
        /// 快速删除
        /// </summary>
        public void FastDel(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new StringBuilder();
            // Removal mirrors FastAdd without the styleid-only branch, so the helpid block and one
            // of the later searches may both run.
            if (p.CheckParameter("filter_search_helpid"))
            {
                if (!p.CheckParameter("filter_search_index"))//模糊查找
                {
                    s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.helpid like '%'+@filter_helpid+'%'
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);
                    db.Execute(s.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
                }
                else//左匹配
                {
                    s.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1,b_style t2
where t2.helpid like @filter_helpid+'%'    
    and t1.id = t2.id
    and t1.selection=1;", powertable);
                    // Same positional padding as FastAdd, applied to filter_helpid.
                    int k = p.Get("filter_helpid").Value.Length + p.Get("filter_search_index").ToInt32() - 1;
                    db.Execute(s.ToString(), new { filter_helpid = p.Get("filter_helpid").Value.PadLeft(k, '_') });
                }
            }
            // Drops the helpid statement so it is not executed again with the following search.
            s.Clear();
            if (p.CheckParameter("filter_search_code"))
            {
                // Exact styleid match, resetting only rows currently selected.
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.styleid=@filter_search_code
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);
                db.Execute(s.ToString(), new { filter_search_code = p.Get("filter_search_code").Value });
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
where (t1.name_id like @filter_search_style+'%' 
or t1.name like @filter_search_style+'%'
or t1.helpid like @filter_search_style+'%'
)
    and t1.selection=1;", powertable);
                int k = p.Get("filter_search_style").Value.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(s.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(k, '_') });
            }
        }
        /// <summary>
        /// 获取部门的数据
        /// </summary>
        public DbArray getUserdepart(DbBase db)
        {
            // Returns active departments from plat_userdpt. code is the integer 1001 rather than a
            // string, lookid is the department code, and showorder is renumbered from 1 by the
            // stored showorder, then code.
            return db.Query(@"SELECT id,1001 AS code,code AS lookid,name,ROW_NUMBER()OVER(ORDER BY showorder,code) AS showorder  
FROM dbo.plat_userdpt
WHERE states = 1");
        }
        /// <summary>
        /// 全选
        /// </summary>
        public void SelectAll(DbPower db, string powertable)
        {
            // Selects every row in the table, including access=0 rows that neither list shows.
            string s = "update " + powertable + " set selection = 1 where selection=0";
            db.Execute(s);//更新选中，全选
        }
        /// <summary>
        /// 全清
        /// </summary>
        public void DeleteAll(DbPower db, string powertable)
        {
            string s = "update " + powertable + " set selection = 0 where selection=1";
            db.Execute(s);//取消选中，全清
        }
        /// <summary>
        /// 获取吊牌尺码组
        /// </summary>
        public DbArray getSizeGroup(DbBase db)
        {
            // Returns active size groups under code '9901', numbered by code, then name.
            string s = @"SELECT id,'9901' AS code,code AS lookid,name,ROW_NUMBER()OVER(ORDER BY code,name) AS showorder 
FROM dbo.b_sizegroup
WHERE states = 1;";
            return db.Query(s);
        }
        /// <summary>
        /// 获取供应商
        /// </summary>
        public DbArray getSupplier(DbBase db)
        {
            // Returns active suppliers under code '9902', using supplierid as lookid and numbering
            // by supplierid, then s_name.
            string s = @"SELECT id,'9902' AS code,a.supplierid AS lookid,a.s_name AS name,ROW_NUMBER()OVER(ORDER BY a.supplierid,a.s_name) AS showorder 
FROM dbo.b_supplier a
WHERE states = 1;";
            return db.Query(s);
        }
        /// <summary>
        /// 选中添加
        /// </summary>
        public void SelectAdd(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder s = new StringBuilder();
            foreach (DbObject r in arr)
            {
                // Builds one UPDATE per element, keyed on the element's styleid with quotes
                // doubled; null becomes ''.
                s.AppendLine("update a set selection=1 from " + powertable + " as a where id='" + (r.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            // Skips the database call when the array was empty.
            if (s.ToString() != "")
            {
                db.Execute(s.ToString());//更新选中
            }
        }
        /// <summary>
        /// 取消选中
        /// </summary>
        public void SelectDel(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder s = new StringBuilder();
            foreach (DbObject r in arr)
            {
                s.AppendLine("update a set selection=0 from " + powertable + " as a where id='" + (r.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            if (s.ToString() != "")
            {
                db.Execute(s.ToString());//取消选中
            }
        }
        /// <summary>
        /// 按代码获取辅助资料项目
        /// </summary>
        public DbArray getlooksub(DbBase db, string code)
        {
            // The category code is bound as a parameter. Only states = 1 items are returned,
            // renumbered by their stored showorder, then lookid.
            string s = @"SELECT id,code,lookid,name,ROW_NUMBER()OVER(ORDER BY showorder,lookid) AS showorder  
FROM dbo.b_looksub WHERE code = @code and states = 1;";
            return db.Query(s, new { code = code });
        }
        /// <summary>
        /// 更新已选用户
        /// </summary>
        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            // Works like the merchant version, but the join is to plat_user. s1 goes in verbatim
            // after a.id=b.id and must be empty or start with a connector.
            string sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,plat_user b
where a.id=b.id
{1}", powertable, s1);
            db.Execute(sql);
        }
    }
}
