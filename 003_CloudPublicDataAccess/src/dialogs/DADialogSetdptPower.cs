/*
 * Backs a left/right permission dialog over a caller-named table. The readers page unselected
 * (left) or selected (right) rows with access = 1, and every edit method only toggles the
 * selection flag. For user type 2 on three menu ids, the readers add an EXISTS filter against
 * b_depot in the base database. FastAdd and FastDel pick one of three match modes from the
 * parameters, the Select methods act on all rows or on listed ids, and UpdateLook rebuilds the
 * selection from a condition. OrderClause validates the sort before any paged query runs.
 */
using Cloud.Public.Entity;
using System.Linq;
using System.Text;
using System.Data;
using System;
using System.Text.RegularExpressions;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogSetdptPower
    {
        #region 实例方法
        #region 查询用方法
        #region 获取数据集事件 - GetLeftData
        public DbPageTable GetLeftData(DbPower db, DbPageTable ptable, string powertable,
            string order_field_name, string order_type_name, int menuid, string merchant_id, CloudParamEntity p)
        {
            #region 读取默认店铺权限方案
            StringBuilder p_sql = new StringBuilder();
            // Takes unselected rows only; the EXISTS clause below is appended as an extra AND line
            // when it applies.
            p_sql.AppendLine(@"SELECT a.id,a.name_id,a.name,a.helpid FROM " + powertable + " a WHERE a.access=1 AND a.selection = 0");

            // Outside user type 2 and the three menu ids, no depot restriction is added.
            if (p.UserType == (EnumUserType)2)
            {
                //如果是营运中心
                switch (menuid)
                {
                    // Keeps rows whose b_depot record has parentid equal to merchant_id. The
                    // unqualified merchant_id and parentid resolve to t1, the innermost table, so
                    // depots whose merchant_id equals parentid are dropped. Single quotes in
                    // merchant_id are doubled, and null becomes empty.
                    case 3001038: //往来部合作参数设置表
                    case 3001039: //往来部合作参数设置表(启东)
                    case 3001040: //往来部合作参数设置表(西藏)
                        //如果是总公司可以设置所有下级的参数
                        p_sql.AppendLine(@"AND EXISTS(SELECT TOP 1 1 FROM " + p.BaseDb_name + @".dbo.b_depot AS t1 WHERE t1.parentid = '" + (merchant_id ?? "").Replace("'", "''") + @"' AND t1.id = a.id AND merchant_id != parentid)");
                        break;
                }
            }
            #endregion


            ptable.Sql = p_sql.ToString();
            // Throws ArgumentException before querying if the sort field or direction is
            // malformed. Otherwise ptable carries this Sql and sort string into PageQuery.
            ptable.PrimaryKey = OrderClause(order_field_name, order_type_name);

            DbPageTable ptableResult = db.PageQuery(ptable);

            return ptableResult;

        }
        #endregion
        #region 获取数据集事件 - GetRightData
        /// <summary>
        /// 获取右侧数据集合
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="ptable">分页参数对象</param>
        /// <param name="order_field_name">排序字段名</param>
        /// <param name="menuid">当前打开窗体的功能编号</param>
        /// <param name="merchant_id">当前用户所在机构</param>
        /// <returns>分页对象</returns>
        public DbPageTable GetRightData(DbPower db, DbPageTable ptable, string powertable,
            string order_field_name, string order_field_type, int menuid, string merchant_id, CloudParamEntity p)
        {
            #region 读取店铺权限方案
            StringBuilder p_sql = new StringBuilder();
            // Takes selected rows only, so no row with selection 0 or 1 appears in both lists.
            p_sql.AppendLine(@"SELECT a.id,a.name_id,a.name,a.helpid FROM " + powertable + " a WHERE a.access=1 AND a.selection = 1");

            // Applies the same child-depot restriction as the left list, so both sides cover the
            // same depots.
            if (p.UserType == (EnumUserType)2)
            {
                //如果是营运中心
                switch (menuid)
                {
                    case 3001038: //往来部合作参数设置表
                    case 3001039: //往来部合作参数设置表(启东)
                    case 3001040: //往来部合作参数设置表(西藏)
                        //如果是总公司可以设置所有下级的参数
                        p_sql.AppendLine(@"AND EXISTS(SELECT TOP 1 1 FROM " + p.BaseDb_name + @".dbo.b_depot AS t1 WHERE t1.parentid = '" + (merchant_id ?? "").Replace("'", "''") + @"' AND t1.id = a.id AND merchant_id != parentid)");
                        break;
                }
            }
            #endregion


            ptable.Sql = p_sql.ToString();
            ptable.PrimaryKey = OrderClause(order_field_name, order_field_type);

            DbPageTable ptableResult = db.PageQuery(ptable);

            return ptableResult;
        }
        #endregion
        #endregion

        #region 处理用方法
        #region 加入权限 - FastAdd
        /// <summary>
        /// 加入权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        public void FastAdd(DbBase db, string powertable
            , CloudParamEntity p)
        {
            #region 变量声明
            StringBuilder sql = new StringBuilder();
            #endregion

            #region 操作过程
            // helpid wins over contains-text, which wins over padded prefix; when none is present,
            // nothing runs.
            if (p.CheckParameter("filter_search_helpid"))
            {
                //助记码匹配
                //cloudsp:clouderp_setappauth.add1
                sql.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_depot t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);

                // Only unselected rows whose id has this exact helpid in b_depot are selected; the
                // MERGE never inserts.
                db.Execute(sql.ToString(), new
                {
                    filter_helpid = p.Get("filter_helpid").Value
                });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                //文本匹配
                //cloudsp:clouderp_setappauth.add2
                sql.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=0;", powertable);

                // Selects unselected rows whose name_id or name contains the text anywhere.
                db.Execute(sql.ToString(), new
                {
                    filter_search_like_style = p.Get("filter_search_like_style").Value,
                });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                //样式匹配
                //cloudsp:clouderp_setappauth.add3
                sql.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=0;", powertable);
                string search_style = p.Get("filter_search_style").Value;
                //当前搜索文本的长度+下划线字段长度-1
                int filter_search_style = (search_style.Length + p.Get("filter_search_index").ToInt32() - 1);

                // The prefix is left-padded with _ wildcards to length + filter_search_index - 1.
                // "AB" with index 3 becomes "__AB", which matches values with AB at positions 3
                // and 4. Index 1 gives a plain prefix match, and a negative width throws.
                db.Execute(sql.ToString(), new
                {
                    filter_search_style = p.Get("filter_search_style").Value.PadLeft(filter_search_style, '_')
                });
            }
            #endregion
        }
        #endregion
        #region 删除权限 - FastDel
        /// <summary>
        /// 删除权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        public void FastDel(DbBase db, string powertable
            , CloudParamEntity p)
        {
            #region 变量声明
            // Inverse of FastAdd: it uses the same parameter order and patterns, but only selected
            // rows are matched and reset to 0.
            StringBuilder sql = new StringBuilder();
            #endregion

            #region 操作过程
            if (p.CheckParameter("filter_search_helpid"))
            {
                //助记码匹配
                //cloudsp:clouderp_setappauth.add1
                sql.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_depot t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);

                db.Execute(sql.ToString(), new
                {
                    filter_helpid = p.Get("filter_helpid").Value
                });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                //文本匹配
                //cloudsp:clouderp_setappauth.add2
                sql.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=1;", powertable);

                db.Execute(sql.ToString(), new
                {
                    filter_search_like_style = p.Get("filter_search_like_style").Value,
                });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                //样式匹配
                //cloudsp:clouderp_setappauth.add3
                sql.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=1;", powertable);
                string search_style = p.Get("filter_search_style").Value;
                //当前搜索文本的长度+下划线字段长度-1
                int filter_search_style = (search_style.Length + p.Get("filter_search_index").ToInt32() - 1);

                // Uses the same padding rule as FastAdd: "7" with index 3 gives "__7".
                db.Execute(sql.ToString(), new
                {
                    filter_search_style = p.Get("filter_search_style").Value.PadLeft(filter_search_style, '_')
                });
            }
            #endregion
        }
        #endregion

        #region 加入全部权限 - SelectAll
        /// <summary>
        /// 加入全部权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        public void SelectAll(DbPower db, string powertable)
        {
            // Selects every unselected row regardless of access, including rows that the readers
            // never list.
            string sql = "update " + powertable + " set selection = 1 where selection=0";
            db.Execute(sql);
        }
        #endregion
        #region 删除全部权限 - DeleteAll
        /// <summary>
        /// 删除全部权限
        /// </summary>
        /// <param name="db">数据库工具</param>
        public void DeleteAll(DbPower db, string powertable)
        {
            // Unselects every row, returning all of them to the left list.
            string sql = "update " + powertable + " set selection = 0 where selection=1";
            db.Execute(sql);
        }
        #endregion
        #region 店铺权限方案加入存储 - SelectAdd
        /// <summary>
        /// 店铺权限方案加入存储
        /// </summary>
        /// <param name="db">数据库工具</param>
        public void SelectAdd(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder sql = new StringBuilder();
            // Builds one UPDATE per item keyed on styleid, reading null as empty and doubling
            // single quotes, and sends them together in one call.
            foreach (DbObject dbo in arr)
            {
                sql.AppendLine("update a set selection=1 from "
                    + powertable + " as a where id='" + (dbo.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }

            // Skips the call entirely when arr had no items.
            if (sql.ToString() != "")
            {
                db.Execute(sql.ToString());
            }
        }
        #endregion
        #region 店铺权限方案删除 - SelectDel
        /// <summary>
        /// 店铺权限方案删除
        /// </summary>
        /// <param name="db">数据库工具</param>
        public void SelectDel(DbPower db, string powertable, DbArray arr)
        {
            StringBuilder sql = new StringBuilder();
            foreach (DbObject dbo in arr)
            {
                // Same batch as SelectAdd, with selection set back to 0.
                sql.AppendLine("update a set selection=0 from "
                    + powertable + " as a where id='" + (dbo.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }

            if (sql.ToString() != "")
            {
                db.Execute(sql.ToString());
            }
        }
        #endregion

        #region 查看权限方案 - UpdateLook
        /// <summary>
        /// 查看权限方案
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <param name="s1">权限条件</param>
        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            // Clears all selections first, so that only rows joined to b_depot and passing s1 end
            // up selected. s1 is appended unchanged after the join condition and must be empty or
            // start with AND.
            string sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,b_depot b
where a.id=b.id
{1}", powertable, s1);
            db.Execute(sql);
        }
        #endregion        
        #region 获取品牌检索数据 - GetParentJms
        /// <summary>
        /// 获取左侧父级机构数据
        /// </summary>
        /// <param name="db">数据库工具</param>
        /// <returns>数据集合</returns>
        public DbArray GetParentJms(DbBase db)
        {
            // Returns merchants with states not 0, coded '1003', with showorder numbered 1, 2, 3
            // by merchantid.
            string sql =
                @"SELECT id,'1003' AS code,merchantid AS lookid,s_name AS name,
	ROW_NUMBER()OVER(ORDER BY merchantid ) AS showorder 
FROM b_merchant
where states <> 0";
            return db.Query(sql);
        }

        /// <summary>
        /// 获取品牌检索数据(非营运中心)
        /// </summary>
        public DbArray GetParentJms2(DbBase db)
        {
            // Coded '1004' and limited to m_type 10, 20, 30 or 50, with showorder numbered within
            // that set.
            string sql =
                @"SELECT id,'1004' AS code,merchantid AS lookid,s_name AS name,
	ROW_NUMBER()OVER(ORDER BY merchantid ) AS showorder 
FROM b_merchant
where states <> 0 and m_type in(10,20,30,50)";
            return db.Query(sql);
        }
        #endregion

        /// <summary>
        /// Allows column or alias.column, made of letters, digits and underscores with no leading
        /// digit, plus a direction of blank, asc or desc in any case after trimming. Other input
        /// throws ArgumentException. The result joins the field and the original direction with a
        /// space, so ("id", "asc") gives "id asc".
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
        #endregion
        #endregion
    }
}
