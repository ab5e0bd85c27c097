/*
 * Maintains a per-user selection table of styles for a two-pane picker: rows with access=1 split
 * into an unselected list (selection 0) and a selected list (selection 1), and every write here
 * only changes the selection value of existing rows, never inserting or deleting. The table name
 * comes in as powertable, except in switchGet, which builds it from the user id and the power
 * database name. FastAdd and FastDel pick one filter branch by the first flag present in p,
 * SelectAdd and SelectDel act on explicit id lists, and the get methods return id, code, lookid,
 * name and showorder rows for filter lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogStylePower
    {
        #region 查询

        /// <summary>
        /// Returns one page of the left pane: permitted rows still at selection 0. A row moves to
        /// GetRightData once any write sets it to 1.
        /// </summary>
        public DbPageTable GetLeftData(DbPower db, DbPageTable ptable, string powertable, string order_field_name, string order_field_type)
        {
            StringBuilder _sql = new StringBuilder();
            _sql.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 0", powertable);

            ptable.Sql = _sql.ToString();
            // PrimaryKey receives the field and direction joined by a space, e.g. "name_id" and
            // "asc" give "name_id asc", and is then handed to db.PageQuery with the SQL.
            ptable.PrimaryKey = order_field_name + " " + order_field_type;

            return db.PageQuery(ptable);
        }

        /// <summary>
        /// 获取关系列数据
        /// </summary>
        public DbPageTable GetRightData(DbPower db, DbPageTable ptable,
            string powertable, string order_field_name, string order_type_name)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 1", powertable);

            ptable.Sql = s.ToString();
            ptable.PrimaryKey = order_field_name + " " + order_type_name;

            return db.PageQuery(ptable);
        }
        #endregion

        #region 添加关系
        /// <summary>
        /// Sets matching unselected rows to 1. The flags are tested in a fixed order and only the
        /// first one present is applied, so with both filter_search_styleid and filter_search_code
        /// set only the style id branch runs.
        /// </summary>
        public void FastAdd(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new System.Text.StringBuilder(); 

            // This branch is chosen by filter_search_styleid, but the compared value is read from
            // filter_styleid. The MERGE has only a WHEN MATCHED clause, so b_style ids missing
            // from powertable are ignored, not inserted.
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

                db.Execute(s.ToString(),
                    new { filter_styleid = p.Get("filter_styleid").Value });
            }
            else if (p.CheckParameter("filter_search_helpid"))
            {
                // Without a position index the help id may occur anywhere in b_style.helpid,
                // through the %value% pattern.
                if (!p.CheckParameter("filter_search_index"))
                {
                    s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.helpid like '%'+@filter_helpid+'%'
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);

                    db.Execute(s.ToString(),
                        new { filter_helpid = p.Get("filter_helpid").Value });

                }
                else
                {
                    // With an index, the value must begin at that 1-based position: it is
                    // left-padded with '_', LIKE's any-single-character wildcard, and then
                    // followed by %.
                    s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1,b_style t2
where t2.helpid like @filter_helpid+'%'    
    and t1.id = t2.id
    and t1.selection=0;", powertable);
                    string _tmp = p.Get("filter_helpid").Value;
                    // Example: filter_helpid "AB" with filter_search_index 3 gives 2 + 3 - 1 = 4,
                    // so the pattern is "__AB%" and matches helpid values with AB at characters 3
                    // and 4. Index 1 leaves the value unpadded (plain prefix); a smaller width is
                    // returned unchanged by PadLeft, and a negative one makes it throw.
                    int max_char_length = _tmp.Length + p.Get("filter_search_index").ToInt32() - 1;
                    db.Execute(s.ToString(),
                    new { filter_helpid = p.Get("filter_helpid").Value.PadLeft(max_char_length, '_') });
                }
            }
            else if (p.CheckParameter("filter_search_code"))
            {
                s.Clear();
                // Matches a style whose styleid or helpid equals the code exactly.
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE (t1.styleid=@filter_search_code or t1.helpid = @filter_search_code)
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);

                db.Execute(s.ToString(),
                    new { filter_search_code = p.Get("filter_search_code").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                // Substring match on the power table's own name_id or name columns, with no join
                // to b_style.
                s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=0;", powertable);
                db.Execute(s.ToString(),               
                new { filter_search_like_style = p.Get("filter_search_like_style").Value }
                );
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                // Positional prefix match on name_id or name, using filter_search_index for the
                // position and padded as in the indexed help id branch.
                s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=0;", powertable);
                string _tmp = p.Get("filter_search_style").Value;
                int max_char_length = _tmp.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(s.ToString(),
                new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(max_char_length, '_') });
            }
        }
        #endregion

        /// <summary>
        /// Same as GetRightData, but also keeps only rows whose states is 0 or null.
        /// </summary>
        public DbPageTable GetRightData2(DbPower db, DbPageTable ptable,
            string powertable, string order_field_name, string order_type_name)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 1 AND isnull(a.states,0) = 0", powertable);

            ptable.Sql = s.ToString();
            ptable.PrimaryKey = order_field_name + " " + order_type_name;

            return db.PageQuery(ptable);
        }

        /// <summary>
        /// Same as GetLeftData, but also keeps only rows whose states is 0 or null.
        /// </summary>
        public DbPageTable GetLeftData2(DbPower db, DbPageTable ptable, string powertable, string order_field_name, string order_type_name)
        {
            StringBuilder _sql = new StringBuilder();
            _sql.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 0 AND isnull(a.states,0) = 0", powertable);

            ptable.Sql = _sql.ToString();
            ptable.PrimaryKey = order_field_name + " " + order_type_name;

            return db.PageQuery(ptable);
        }

        #region 删除关系
        /// <summary>
        /// Mirrors FastAdd but sets matched selected rows back to 0. It has no style id branch, and
        /// its code branch compares only b_style.styleid, not helpid.
        /// </summary>
        public void FastDel(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new System.Text.StringBuilder();
            if (p.CheckParameter("filter_search_helpid"))
            {
                if (!p.CheckParameter("filter_search_index"))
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

                    db.Execute(s.ToString(),
                        new { filter_helpid = p.Get("filter_helpid").Value });
                }
                else
                {
                    s.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1,b_style t2
where t2.helpid like @filter_helpid+'%'    
    and t1.id = t2.id
    and t1.selection=1;", powertable);

                    string _tmp = p.Get("filter_helpid").Value;
                    int max_char_length = _tmp.Length + p.Get("filter_search_index").ToInt32() - 1;
                    db.Execute(s.ToString(),
                    new { filter_helpid = p.Get("filter_helpid").Value.PadLeft(max_char_length, '_') });

                }
            }
            else if (p.CheckParameter("filter_search_code"))
            {
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_style t1
	WHERE t1.styleid=@filter_search_code
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);

                db.Execute(s.ToString(),
                    new { filter_search_code = p.Get("filter_search_code").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                s.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=1;", powertable);
                db.Execute(s.ToString(),
                new { filter_search_like_style = p.Get("filter_search_like_style").Value }
                );
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                s.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=1;", powertable);
                string _tmp = p.Get("filter_search_style").Value;
                int max_char_length = _tmp.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(s.ToString(),
                new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(max_char_length, '_') });
            }
        }
        #endregion

        /// <summary>
        /// 获取日期
        /// </summary>
        public DbArray getstyledhDate(DbBase db, string code, CloudParamEntity p)
        {
            // Lists each distinct non-null st_dh_date in b_style, newest first. Convert style 126
            // yields ISO text and char(10) keeps its yyyy-mm-dd part. Every row carries the
            // constant id 9904 and code '9904', and showorder (1 for the latest date) is reused as
            // lookid.
            return db.Query(@"SELECT aa.*,aa.showorder AS lookid
FROM 
(
	SELECT 9904 as id,'9904' as code ,convert(char(10),st_dh_date,126) as name, ROW_NUMBER()OVER(ORDER BY st_dh_date DESC) AS showorder
	FROM b_style
	WHERE st_dh_date IS NOT NULL
	GROUP BY st_dh_date 
) aa ORDER BY aa.showorder ");
        }

        public void SelectAll(DbPower db, string powertable)
        {
            // Selects every row of the table, whatever its access value.
            string s = "update " + powertable + " set selection = 1 where selection=0";
            db.Execute(s);
        }

        public void DeleteAll(DbPower db, string powertable)
        {
            // Clears every selection in the table.
            string s = "update " + powertable + " set selection = 0 where selection=1";
            db.Execute(s);
        }

        public DbArray getSizeGroup(DbBase db)
        {
            // Returns active size groups as lookup rows with the constant code '9901' and the
            // group's own code as lookid; showorder numbers them by code, then name.
            string _sql = @"SELECT id,'9901' AS code,code AS lookid,name,ROW_NUMBER()OVER(ORDER BY code,name) AS showorder 
FROM dbo.b_sizegroup
WHERE states = 1;";
            return db.Query(_sql);
        }

        public DbArray getSupplier(DbBase db, CloudParamEntity p)
        {
            // The exists clause wraps the SQL text returned by p.GetSupplier(0, "a.id"), so only
            // suppliers that text matches for a.id are listed, with the constant code '9902'.
            string _sql = string.Format(@"SELECT id,'9902' AS code,a.supplierid AS lookid,a.s_name AS name,ROW_NUMBER()OVER(ORDER BY a.supplierid,a.s_name) AS showorder 
FROM dbo.b_supplier a 
WHERE states = 1 and exists({0});"
, p.GetSupplier(0, "a.id"));
            return db.Query(_sql);
        }

        public void SelectAdd(DbPower db,string powertable, DbArray arr)
        {
            System.Text.StringBuilder _sql = new System.Text.StringBuilder();

            // Builds one UPDATE per item and sends them all in a single Execute; each item's
            // styleid value is compared with the table's id.
            foreach (DbObject _d in (List<DbObject>)arr)
            {
                // A null styleid becomes an empty string, and single quotes are doubled so the
                // value stays inside its string literal.
                _sql.AppendLine("update a set selection=1 from " + powertable + " as a where id='" + (_d.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            // An empty array builds no statements, so nothing is executed.
            if (_sql.ToString() != "")
            {
                db.Execute(_sql.ToString());
            }
        }

        public void SelectDel(DbPower db,string powertable, DbArray arr)
        {
            System.Text.StringBuilder _sql = new System.Text.StringBuilder();

            foreach (DbObject _d in (List<DbObject>)arr)
            {
                // Same as SelectAdd, but sets selection to 0.
                _sql.AppendLine("update a set selection=0 from " + powertable + " as a where id='" + (_d.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            if (_sql.ToString() != "")
            {
                db.Execute(_sql.ToString());
            }
        }

        public DbArray getlooksub(DbBase db, string code)
        {
            // Active entries for one code, with showorder renumbered 1, 2, 3… by the stored
            // showorder and then lookid.
            string _sql = @"SELECT id,code,lookid,name,ROW_NUMBER()OVER(ORDER BY showorder,lookid) AS showorder  
FROM dbo.b_looksub WHERE code = @code and states = 1;";
            return db.Query(_sql, new { code = code });
        }

        public DbArray getlookbrandsub(DbBase db, string code, CloudParamEntity p)
        {
            // Same shape as getlooksub, limited to entries whose id is linked to the current user
            // in plat_user_brand.
            string _sql = @"SELECT a.id,a.code,a.lookid,a.name,ROW_NUMBER()OVER(ORDER BY showorder,lookid) AS showorder  
FROM dbo.b_looksub a (NOLOCK),dbo.plat_user_brand p1 (NOLOCK)
	WHERE a.code = @code and a.states = 1
		AND a.id = p1.brand_id
		AND p1.user_id = @user_id;";
            return db.Query(_sql, new { code = code, user_id = p.User_Id });

        }

        /// <summary>
        /// 获得档案状态
        /// </summary>
        public DbArray getlookstats(DbBase db,  string code, CloudParamEntity p)
        {
            // Two fixed rows with code '9903' and lookid 1 and 2, not read from any table; each id
            // comes from dbo.func_id().
            string _sql = @"
select dbo.func_id()as id,'9903' as code ,1 as lookid , '启用' as name ,
1 AS showorder 
union all 
select dbo.func_id()as id,'9903' as code ,2 as lookid , '未启用' as name ,
2 AS showorder ";



            return db.Query(_sql, new { code = code });

        }

        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            // Clearing every selection first makes the final set exactly the rows matched. s1 is
            // appended as raw SQL after the join condition, so it must be empty or continue the
            // where clause, for example starting with "and".
            string _sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,b_style b
where a.id=b.id
{1}", powertable, s1);
            db.Execute(_sql);
        }

        /// <summary>
        /// 切换当前数据
        /// </summary>
        public void switchGet(DbPower db,CloudParamEntity p)
        {
            // Builds the current user's table name from p.UserId and qualifies it with the power
            // database name from CloudHelper.PowerDB().
            string power_tablename = "power_sty" + p.UserId;
            string full_tablename = CloudHelper.PowerDB() + ".dbo." + power_tablename;

            // Inverts each row: 1 becomes 0, and 0 or null becomes 1.
            string _sql = @"update a
set selection = case selection when 1 then 0 else 1 end
from " + full_tablename + " a";

            db.Execute(_sql);
        }

    }
}
