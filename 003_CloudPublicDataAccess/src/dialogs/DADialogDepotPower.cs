/*
 * Builds and runs the SQL for a left/right selection dialog over a per-user permission table. Rows
 * with access = 1 appear on the left while selection = 0 and on the right while selection = 1, and
 * every edit method only flips that selection flag. The two ByTotal readers derive the table name
 * from the platform parameters and join it to b_depot, while GetLeftData and GetRightData take the
 * table name from the caller. The paged readers format their sort through OrderClause, which
 * throws before any query runs if the field or direction is malformed. The last three methods
 * return lookup rows that share an id, code, lookid, name and showorder shape.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Text.RegularExpressions;
using Cloud.Public.Entity;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.dialogs
{
    /// <summary>
    /// 店铺权限上做数据处理类
    /// </summary>
    public class DADialogDepotPower
    {
        #region 基础数据查询事件
        #region 获取数据集事件 - EventGetLeftData
        /// <summary>
        /// 获取数据集事件 - WinShowInParter
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="ptable">分页参数对象</param>
        /// <param name="order_field_name">排序字段名</param>
        /// <param name="order_type_name">排序类型名</param>
        /// <param name="p">系统平台对象(pack_plat.dll)</param>
        /// <returns>分页对象</returns>
        public DbPageTable GetLeftDataByTotal(DbBase db, DbPageTable ptable, string order_field_name, string order_type_name, CloudParamEntity p)
        {
            // The source table is named from the power database plus the user id: PowerDb_name
            // "pw" and UserId "7" give pw.dbo.power_dpt7. The inner join keeps only rows whose id
            // exists in b_depot with d_type 0 or 1.
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            builder.Sql.AppendLine(@"
SELECT a.id,a.name_id,a.name,a.helpid
FROM " + p.PowerDb_name + @".dbo.power_dpt" + p.UserId + @" AS a
INNER JOIN b_depot AS b ON a.id = b.id
WHERE a.access = 1 AND a.selection = 0 AND b.d_type IN (0, 1)");
            ptable.Sql = builder.Sql.ToString();
            // OrderClause turns ("a.name_id", "desc") into "a.name_id desc", which is handed to
            // PageQuery inside ptable as PrimaryKey. Sql and PrimaryKey are overwritten on the
            // caller's object.
            ptable.PrimaryKey = OrderClause(order_field_name, order_type_name);

            DbPageTable ptableResult = db.PageQuery(ptable);

            return ptableResult;
        }
        #endregion
        #region 获取数据集事件 - EventGetRightData
        /// <summary>
        /// 获取数据集事件 - WinShowInParter
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="ptable">分页参数对象</param>
        /// <param name="order_field_name">排序字段名</param>
        /// <param name="order_type_name">排序类型名</param>
        /// <param name="p">系统平台对象(pack_plat.dll)</param>
        /// <returns>分页对象</returns>
        public DbPageTable GetRightDataByTotal(DbBase db, DbPageTable ptable, string order_field_name, string order_type_name, CloudParamEntity p)
        {
            SqlBuilderEntity builder = new SqlBuilderEntity(db);
            // This is the same as the left query except for selection = 1, so a row with selection
            // 0 or 1 lands in exactly one of the two lists.
            builder.Sql.AppendLine(@"
SELECT a.id,a.name_id,a.name,a.helpid
FROM " + p.PowerDb_name + @".dbo.power_dpt" + p.UserId + @" AS a
INNER JOIN b_depot AS b ON a.id = b.id
WHERE a.access = 1 AND a.selection = 1 AND b.d_type IN (0, 1)");
            ptable.Sql = builder.Sql.ToString();
            ptable.PrimaryKey = OrderClause(order_field_name, order_type_name);

            DbPageTable ptableResult = db.PageQuery(ptable);

            return ptableResult;
        }
        #endregion


        /// <summary>
        /// 获取数据集事件 - WinShowInParter
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="ptable">分页参数对象</param>        
        /// <param name="powertable">店铺权限表</param>
        /// <param name="order_field_name">排序字段名</param>
        /// <param name="order_type_name">排序类型名</param>        
        /// <returns>分页对象</returns>
        public DbPageTable GetLeftData(DbPower db, DbPageTable ptable, string powertable,
            string order_field_name, string order_type_name)
        {
            // Here the caller names the table and there is no b_depot join or d_type filter, so
            // every accessible unselected row is listed.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 0", powertable);

            ptable.Sql = sb.ToString();
            ptable.PrimaryKey = OrderClause(order_field_name, order_type_name);

            DbPageTable ptableResult = db.PageQuery(ptable);

            return ptableResult;

        }
        /// <summary>
        /// 获取右侧数据集合
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="ptable">分页参数对象</param>
        /// <param name="powertable">店铺权限临时表</param>
        /// <param name="order_field_name">排序字段名</param>
        /// <param name="order_type_name">排序类型名</param>
        /// <returns>分页对象</returns>
        public DbPageTable GetRightData(DbPower db, DbPageTable ptable, string powertable,
            string order_field_name, string order_type_name)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 1", powertable);

            ptable.Sql = sb.ToString();
            ptable.PrimaryKey = OrderClause(order_field_name, order_type_name);

            DbPageTable ptableResult = db.PageQuery(ptable);

            return ptableResult;
        }

        /// <summary>
        /// 加入权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        /// <param name="p">系统平台对象(pack_plat.dll)</param>
        public void FastAdd(DbBase db, string powertable, CloudParamEntity p)
        {
            // At most one filter is applied per call, tested in this order: helpid, then
            // contains-text, then padded prefix. When none of the three parameters is present,
            // nothing is executed.
            StringBuilder sb = new StringBuilder();
            if (p.CheckParameter("filter_search_helpid"))
            {
                //助记码匹配
                //cloudsp:clouderp_setappauth.add1
                sb.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_depot t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);

                // The MERGE matches b_depot ids whose helpid equals the filter against unselected
                // rows and flips them to selected. It has no insert branch, so ids missing from
                // the power table are ignored.
                db.Execute(sb.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                //文本匹配
                //cloudsp:clouderp_setappauth.add2
                sb.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=0;", powertable);

                // The value gets % on both sides, so "12" selects every unselected row whose
                // name_id or name contains 12.
                db.Execute(sb.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                //样式匹配
                //cloudsp:clouderp_setappauth.add3
                sb.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=0;", powertable);
                string search_style = p.Get("filter_search_style").Value;
                //当前搜索文本的长度+下划线字段长度-1
                int filter_search_style = (search_style.Length + p.Get("filter_search_index").ToInt32() - 1);

                // The width is the text length + filter_search_index - 1, and LIKE treats each _
                // as one arbitrary character. For example, "AB" with index 3 gives width 4 and
                // "__AB", so LIKE '__AB%' needs AB at positions 3 and 4. Index 1 leaves a plain
                // prefix match, a smaller width leaves the text unchanged, and a negative width
                // makes PadLeft throw.
                db.Execute(sb.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(filter_search_style, '_') });
            }
        }
        /// <summary>
        /// 删除权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        /// <param name="p">系统平台对象(pack_plat.dll)</param>
        public void FastDel(DbBase db, string powertable, CloudParamEntity p)
        {
            // This is the inverse of FastAdd, with the same parameter precedence and matching.
            // Each statement only touches selected rows and sets them back to 0.
            StringBuilder sb = new StringBuilder();
            if (p.CheckParameter("filter_search_helpid"))
            {
                //助记码匹配
                //cloudsp:clouderp_setappauth.add1
                sb.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_depot t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);

                db.Execute(sb.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                //文本匹配
                //cloudsp:clouderp_setappauth.add2
                sb.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=1;", powertable);

                db.Execute(sb.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                //样式匹配
                //cloudsp:clouderp_setappauth.add3
                sb.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=1;", powertable);
                string search_style = p.Get("filter_search_style").Value;
                //当前搜索文本的长度+下划线字段长度-1
                int filter_search_style = (search_style.Length + p.Get("filter_search_index").ToInt32() - 1);

                db.Execute(sb.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(filter_search_style, '_') });
            }
        }

        /// <summary>
        /// 加入全部权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        public void SelectAll(DbPower db, string powertable)
        {
            // One statement moves every unselected row to the right list. It has no access filter,
            // so rows that the readers hide are marked as well.
            string sql = "update " + powertable + " set selection = 1 where selection=0";
            db.Execute(sql);
        }
        /// <summary>
        /// 删除全部权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        public void DeleteAll(DbPower db, string powertable)
        {
            string sql = "update " + powertable + " set selection = 0 where selection=1";
            db.Execute(sql);
        }

        /// <summary>
        /// 店铺权限方案加入存储
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        /// <param name="arr">数据集合</param>
        public void SelectAdd(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder sql = new StringBuilder();
            // Each item adds its own UPDATE keyed on its styleid. A null styleid is read as an
            // empty id, and single quotes are doubled so the value stays inside the literal. Two
            // items give two statements, sent in one Execute call.
            foreach (DbObject dbo in arr)
            {
                sql.AppendLine("update a set selection=1 from "
                    + powertable + " as a where id='" + (dbo.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }

            // An empty arr leaves the builder empty, so no database call is made.
            if (sql.ToString() != "")
            {
                db.Execute(sql.ToString());
            }
        }
        /// <summary>
        /// 店铺权限方案删除
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        /// <param name="arr">数据集合</param>
        public void SelectDel(DbPower db, string powertable, DbArray arr)
        {
            // This uses the same batching as SelectAdd, resetting selection to 0 for each listed
            // styleid.
            StringBuilder sql = new StringBuilder();
            foreach (DbObject dbo in arr)
            {
                sql.AppendLine("update a set selection=0 from "
                    + powertable + " as a where id='" + (dbo.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }

            if (sql.ToString() != "")
            {
                db.Execute(sql.ToString());
            }
        }

        /// <summary>
        /// 查看权限方案
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="powertable">店铺权限临时表</param>
        /// <param name="s1">权限条件</param>
        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            // The order matters: all selected rows are cleared first, then rows that join to
            // b_depot and pass s1 are selected, so afterwards only s1 decides the right list. s1
            // is spliced in after the join condition, so it must be empty or start with AND; an
            // empty s1 selects every row with a b_depot match.
            string sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,b_depot b
where a.id=b.id
{1}", powertable, s1);
            db.Execute(sql);
        }


        //获取左侧父级机构数据
        public DbArray GetParentJms(DbBase db)
        {
            // Returns every merchant whose states is not 0, tagged with the constant code '1003'.
            // showorder is not read from the table but numbered 1, 2, 3 in merchantid order.
            string sql =
                @"SELECT id,'1003' AS code,merchantid AS lookid,s_name AS name,
	ROW_NUMBER()OVER(ORDER BY merchantid ) AS showorder 
FROM b_merchant
where states <> 0";
            return db.Query(sql);
        }

        public DbArray GetParentJms2(DbBase db)
        {
            // Same shape as GetParentJms, but tagged '1004' and limited to m_type 10, 20, 30 or
            // 80, with showorder numbered within that subset.
            string sql =
                @"SELECT id,'1004' AS code,merchantid AS lookid,s_name AS name,
	ROW_NUMBER()OVER(ORDER BY merchantid ) AS showorder 
FROM b_merchant
where states <> 0 and m_type in(10,20,30,80)";
            return db.Query(sql);
        }

        public DbArray getLookSub(DbBase db, string code)
        {
            // Returns the b_looksub rows for one code whose states is 1; a NULL states counts as
            // 0, so it is excluded. The code is echoed back as a column, and showorder is
            // renumbered from 1 by the stored showorder, then lookid.
            string sql =
                @"SELECT id,@code AS code,lookid,name,
	ROW_NUMBER()OVER(ORDER BY showorder,lookid ) AS showorder 
FROM b_looksub where code = @code AND ISNULL(states,0)=1 ";
            return db.Query(sql, new { code });
        }
        #endregion

        /// <summary>
        /// Accepts a field that is one identifier or table.identifier, made of letters, digits and
        /// underscores and not starting with a digit. The direction must be blank, asc or desc in
        /// any case after trimming; anything else throws ArgumentException. The untrimmed direction
        /// is returned, so ("name", null) gives "name " and ("name;x", "asc") throws.
        /// </summary>
        private static string OrderClause(string field, string direction)
        {
            string dir = (direction ?? "").Trim();
            if (!Regex.IsMatch(field ?? "", @"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$")
                || !(dir.Length == 0 || dir.Equals("asc", StringComparison.OrdinalIgnoreCase) || dir.Equals("desc", StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException("order");
            }
            return field + " " + direction;
        }



    }
}
