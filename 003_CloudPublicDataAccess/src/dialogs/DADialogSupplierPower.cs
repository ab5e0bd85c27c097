/*
 * Applies the style picker's selection-table pattern to suppliers: permitted rows at selection 0
 * form the left list and rows at 1 the right list, and every write only changes selection on
 * existing rows of the table named by powertable. Filter-based writes take supplier ids from
 * b_supplier or match the table's own name columns, and the first flag present in p decides the
 * branch. The lookup helpers return id, code, lookid, name and showorder rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogSupplierPower
    {
        #region 查询

        /// <summary>
        /// Returns one page of permitted suppliers not yet selected; GetRightData returns those at
        /// selection 1.
        /// </summary>
        public DbPageTable GetLeftData(DbPower db, DbPageTable ptable,
            string powertable, string order_field_name, string order_type_name)
        {
            StringBuilder s = new StringBuilder();
            s.AppendFormat(@"SELECT a.id,a.name_id,a.name,a.helpid
FROM {0} a WHERE a.access=1 AND a.selection = 0", powertable);

            ptable.Sql = s.ToString();
            // The ordering is passed as field and direction joined by a space, e.g. "name_id
            // desc".
            ptable.PrimaryKey = order_field_name + " " + order_type_name;

            return db.PageQuery(ptable);
        }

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
        /// The flags are tested in the order help id, substring text, positional text, and only the
        /// first one present is applied.
        /// </summary>
        public void FastAdd(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new System.Text.StringBuilder(); 

            // Unlike the style picker, the help id must equal b_supplier.helpid exactly. The
            // branch is chosen by filter_search_helpid, but its value is read from filter_helpid.
            if (p.CheckParameter("filter_search_helpid"))
            {
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_supplier t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);

                db.Execute(s.ToString(),
                    new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                // Substring match on the power table's own name_id or name columns.
                s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=0;", powertable);
                db.Execute(s.ToString(),               
                new { filter_search_like_style = p.Get("filter_search_like_style").Value }
                );
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                s.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1
where (t1.name_id like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=0;", powertable);
                string _tmp = p.Get("filter_search_style").Value;
                // Positional prefix: "AB" with filter_search_index 3 gives a width of 4 and the
                // pattern "__AB%", where each '_' matches any one character; index 1 means a plain
                // prefix match.
                int max_char_length = _tmp.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(s.ToString(),
                new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(max_char_length, '_') });
            }
        }
        #endregion

        #region 删除关系
        /// <summary>
        /// Reverses FastAdd, returning matched selected rows to 0 through the same three branches
        /// in the same order.
        /// </summary>
        public void FastDel(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder s = new System.Text.StringBuilder();
            if (p.CheckParameter("filter_search_helpid"))
            {
                s.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM dbo.b_supplier t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);

                db.Execute(s.ToString(),
                    new { filter_helpid = p.Get("filter_helpid").Value });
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

        public void SelectAll(DbPower db, string powertable)
        {
            // Selects every row, and DeleteAll below clears every row, whatever their access
            // value.
            string s = "update " + powertable + " set selection = 1 where selection=0";
            db.Execute(s);
        }

        public void DeleteAll(DbPower db, string powertable)
        {
            string s = "update " + powertable + " set selection = 0 where selection=1";
            db.Execute(s);
        }

        public void SelectAdd(DbPower db, string powertable, DbArray arr)
        {
            System.Text.StringBuilder _sql = new System.Text.StringBuilder();

            // Builds one statement per item and runs them in a single Execute. The id is read from
            // each item's "styleid" value, nulls become empty strings and quotes are doubled; an
            // empty array runs nothing.
            foreach (DbObject _d in (List<DbObject>)arr)
            {
                _sql.AppendLine("update a set selection=1 from " + powertable + " as a where id='" + (_d.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            if (_sql.ToString() != "")
            {
                db.Execute(_sql.ToString());
            }
        }

        public void SelectDel(DbPower db, string powertable, DbArray arr)
        {
            System.Text.StringBuilder _sql = new System.Text.StringBuilder();

            foreach (DbObject _d in (List<DbObject>)arr)
            {
                _sql.AppendLine("update a set selection=0 from " + powertable + " as a where id='" + (_d.GetString("styleid") ?? "").Replace("'", "''") + "';");
            }
            if (_sql.ToString() != "")
            {
                db.Execute(_sql.ToString());
            }
        }

        public DbArray getlooksub(DbBase db, string code)
        {
            // Has no states filter, so inactive entries are included. code echoes the parameter,
            // and showorder is renumbered by the stored showorder, then lookid.
            string _sql = @"SELECT id,@code AS code,lookid,name,
	ROW_NUMBER()OVER(ORDER BY showorder,lookid ) AS showorder 
FROM b_looksub where code = @code";

            return db.Query(_sql, new { code = code });
        }

        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            // Clears all selections, then selects rows joined to b_supplier that pass the raw s1
            // fragment, which must be empty or begin with a connective such as "and".
            string _sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,b_supplier b
where a.id=b.id
{1}", powertable, s1);
            db.Execute(_sql);
        }
    }
}
