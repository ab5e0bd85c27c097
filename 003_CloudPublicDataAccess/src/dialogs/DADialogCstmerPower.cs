/*
 * Reads and flips a 0/1 selection flag in a power table whose name is passed in as text, joined to
 * h_customer by id. The left and right lists page the rows at 0 and at 1. The add, delete,
 * select-all, clear-all and per-row methods move rows between the two lists by changing the flag,
 * so their effect shows up in the next page query. UpdateLook rebuilds the whole selection in one
 * batch. GetParentJms lists merchants, and getPageData pages customers with their nonzero account
 * balances and depots.
 */
using System.Linq;
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogCstmerPower
    {
        /// <summary>
        /// The inner join drops power rows that have no h_customer row with the same id; shut_py is
        /// returned as name_id.
        /// </summary>
        public DbPageTable GetLeftData(DbFactory db, DbPageTable ptable, string powertable)
        {
            StringBuilder Sql = new StringBuilder();
            Sql.AppendLine(@"SELECT a.id,b.shut_py as name_id,a.name,
    a.helpid,a.states,a.selection,a.access 
FROM " + powertable + @" a,h_customer b
where a.id = b.id and a.selection = 0");

            ptable.Sql = Sql.ToString();
            ptable.PrimaryKey = "name";
            return db.PageQuery(ptable, null);
        }
        /// <summary>
        /// Same query as GetLeftData except for the selection filter, so a row with flag 0 or 1
        /// shows in exactly one of the two lists.
        /// </summary>
        public DbPageTable GetRightData(DbFactory db, DbPageTable ptable, string powertable)
        {
            StringBuilder Sql = new StringBuilder();
            Sql.AppendLine(@"SELECT a.id,b.shut_py as name_id,a.name,
    a.helpid,a.states,a.selection,a.access 
FROM " + powertable + @" a,h_customer b
where a.id = b.id and a.selection = 1");

            ptable.Sql = Sql.ToString();
            ptable.PrimaryKey = "name";
            return db.PageQuery(ptable, null);
        }

        public void FastAdd(DbFactory db, string powertable, CloudParamEntity p)
        {
            StringBuilder Sql = new StringBuilder();
            // Only the first filter present runs, in this order: help id, contains-text, then
            // starts-at-position; if none is present nothing is updated. The help id branch is
            // chosen by filter_search_helpid but binds the value of filter_helpid.
            if (p.CheckParameter("filter_search_helpid"))
            {
                // The MERGE matches rows of the same table whose helpid equals the value and that
                // are still at 0, and sets them to 1.
                Sql.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM {0} t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=0
WHEN MATCHED 
THEN UPDATE SET a.selection=1;", powertable);
                db.Execute(Sql.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                // A row matches when the text appears anywhere in the customer's shut_py or in the
                // power row's name.
                Sql.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1,h_customer t2
where t1.id = t2.id and (t2.shut_py like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=0;", powertable);
                db.Execute(Sql.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                Sql.AppendFormat(@"update t1 set t1.selection=1 from {0} as t1,h_customer t2
where t1.id = t2.id and (t2.shut_py like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=0;", powertable);
                string starname = p.Get("filter_search_style").Value;
                // Underscores are single-character LIKE wildcards, so padding places the text at a
                // position. For text "AB" and filter_search_index 3, tar_length is 2 + 3 - 1 = 4,
                // the value becomes "__AB", and "__AB%" matches names whose third and fourth
                // characters are AB. An index of 1 or less adds no padding, and a total width
                // below zero makes PadLeft throw.
                int tar_length = starname.Length + p.Get("filter_search_index").ToInt32() - 1;
                db.Execute(Sql.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(tar_length, '_') });
            }
        }

        /// <summary>
        /// Mirror of FastAdd with the flag reversed: the same three filters in the same order,
        /// moving rows from 1 back to 0.
        /// </summary>
        public void FastDel(DbBase db, string powertable, CloudParamEntity p)
        {
            StringBuilder Sql = new StringBuilder();
            if (p.CheckParameter("filter_search_helpid"))
            {
                Sql.AppendFormat(@"MERGE {0} AS a
USING
(
	SELECT t1.id 
	FROM {0} t1
	WHERE t1.helpid=@filter_helpid
	) AS b ON a.id=b.id AND a.selection=1
WHEN MATCHED 
THEN UPDATE SET a.selection=0;", powertable);
                ((DbFactory)db).Execute(Sql.ToString(), new { filter_helpid = p.Get("filter_helpid").Value });
            }
            else if (p.CheckParameter("filter_search_like_style"))
            {
                Sql.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1,h_customer t2
where t1.id = t2.id and  (t2.shut_py like '%'+@filter_search_like_style+'%' or t1.name like '%'+@filter_search_like_style+'%')
    and t1.selection=1;", powertable);
                ((DbFactory)db).Execute(Sql.ToString(), new { filter_search_like_style = p.Get("filter_search_like_style").Value });
            }
            else if (p.CheckParameter("filter_search_style"))
            {
                Sql.AppendFormat(@"update t1 set t1.selection=0 from {0} as t1,h_customer t2
where t1.id = t2.id and (t2.shut_py like @filter_search_style+'%' or t1.name like @filter_search_style+'%')
    and t1.selection=1;", powertable);
                string starname = p.Get("filter_search_style").Value;
                int tar_length = starname.Length + p.Get("filter_search_index").ToInt32() - 1;

                ((DbFactory)db).Execute(Sql.ToString(), new { filter_search_style = p.Get("filter_search_style").Value.PadLeft(tar_length, '_') });
            }
        }

        /// <summary>
        /// The where clause limits the write to rows still at 0; DeleteAll below does the reverse
        /// for the whole table.
        /// </summary>
        public void SelectAll(DbFactory db, string powertable)
        {
            string Sql = @"update "+ powertable + @" set selection = 1 where selection=0";
            db.Execute(Sql);
        }
        public void DeleteAll(DbPower db, string powertable)
        {
            string Sql = @"update " + powertable + @" set selection = 0 where selection=1";
            ((DbFactory)db).Execute(Sql);
        }

        /// <summary>
        /// Runs one update per entry, matching id against the entry's styleid. An empty array
        /// changes nothing, and an entry with no matching row updates nothing.
        /// </summary>
        public void SelectAdd(DbPower db, string powertable, DbArray arr)
        {
            string Sql = @"update a set selection=1 from " + powertable + @" as a where id=@styleid;";
            foreach (DbObject dr in arr)
            {
                ((DbFactory)db).Execute(Sql, new { styleid = dr.GetString("styleid") });
            }
        }
        public void SelectDel(DbPower db, string powertable, DbArray arr)
        {
            string Sql = @"update a set selection=0 from " + powertable + @" as a where id=@styleid;";
            foreach (DbObject dr in arr)
            {
                ((DbFactory)db).Execute(Sql, new { styleid = dr.GetString("styleid") });
            }
        }

        /// <summary>
        /// First clears every selection, then sets 1 on rows joined to h_customer. s1 is raw SQL
        /// placed after the join condition, so it must begin with a connective such as AND, and an
        /// empty s1 selects every joined row.
        /// </summary>
        public void UpdateLook(DbBase db, string powertable, string s1)
        {
            string Sql = string.Format(@"update {0} set selection=0 where selection=1;
update a
set a.selection=1
from {0} as a,h_customer b
where a.id=b.id
{1}", powertable, s1);
            ((DbFactory)db).Execute(Sql, null);
        }

        /// <summary>
        /// Lists merchants with s_type 0 under a fixed code value, and numbers showorder from 1 in
        /// merchantid order.
        /// </summary>
        public DbArray GetParentJms(DbBase db)
        {
            string Sql = @"SELECT id,'1003' AS code,merchantid AS lookid,s_name AS name,
	ROW_NUMBER()OVER(ORDER BY merchantid ) AS showorder 
FROM b_merchant WHERE s_type= 0";
            return ((DbFactory)db).Query(Sql, null);
        }

        public DbPageTable getPageData(DbBase db, DbPageTable page, CloudParamEntity p)
        {
            StringBuilder Sql = new StringBuilder();
            // The account join keeps only nonzero balances. A customer with several such accounts
            // therefore yields several rows, and one with none yields a single row with null sums.
            // The depot comes from the account when there is one, else from the customer.
            Sql.AppendLine(@"SELECT a.id,a.code,a.name AS cstmer_name,e.depotid,e.s_name AS depot_name,
	c.code AS employeid,c.name AS employe_name,d.balance AS sums,
	a.shut_py,a.mobtel,c.id as employe_id,ISNULL(d.depot_id,a.depot_id) as depot_id
FROM dbo.h_customer a(NOLOCK)
LEFT JOIN dbo.b_employe(NOLOCK) c ON a.employe_id = c.id
LEFT JOIN dbo.h_customer_account(NOLOCK) d ON a.id = d.customer_id and isnull(d.balance,0) <> 0
LEFT JOIN b_depot(NOLOCK) e ON ISNULL(d.depot_id,a.depot_id) = e.id 
WHERE  1=1 ");
            // A blank or whitespace filter skips the search clause; the parameter is bound either
            // way.
            string sval = p.Get("filter_text").Value;
            if (!string.IsNullOrWhiteSpace(sval))
            {
                Sql.AppendLine(@" and (
        a.name like '%'+@filter_text+'%'
    or  a.mobtel like '%'+@filter_text+'%'
    or  c.code like '%'+@filter_text+'%'
    or  c.name like '%'+@filter_text+'%'
    or  a.shut_py like '%'+@filter_text+'%'
)");
            }

            page.Sql = Sql.ToString();
            page.PrimaryKey = "cstmer_name";
            page = ((DbFactory)db).PageQuery(page, new { filter_text = p.Get("filter_text").Value });

            return page;
        }
    }
}
