/*
 * Copies filtered bill or stock rows into a caller-named table, so later statistics can run
 * against that table instead of the live data. Each method builds a SELECT ... INTO statement for
 * its source, then adds one EXISTS clause for each filter that CheckParameter reports on the
 * CloudParamEntity. Each method then adds a date range picked by filter_date and runs the result
 * with the filter values as named parameters. The caller owns the target table name. Because the
 * statement uses SELECT INTO, it creates that table itself.
 */
using System.Text;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess
{
    /// <summary>
    /// 一般业务单据统计
    /// </summary>
    public class DABusinessDataGet
    {
        /// <summary>
        /// 取要货单数据
        /// </summary>
        public void GetIndent(DbBase db, string temp, CloudParamEntity p)
        {
            // Order bills: header rows from u_indent are joined to their u_indentsub lines on
            // b.code = a.id. The header comment is copied a second time as commentsub.
            StringBuilder sql = new StringBuilder();
            // The target table name is placed straight into the SQL text, because a table name
            // cannot be passed as a parameter. The d_type filter is always applied, so
            // filter_d_type must be present in p.
            sql.AppendLine(@"SELECT a.[id],a.[code],[setmerchant_id],[setdepot_id],[depot_id],[merchant_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[cr_date],[cr_name],[sure_comment],[selltype],b.style_id,b.color_id,b.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,a.comment AS commentsub into " + temp + @" FROM [dbo].[u_indent] a INNER JOIN [dbo].[u_indentsub] b ON a.id=b.code WHERE a.d_type in (@filter_d_type)");
            // Each GetStyle/GetGetdpt/GetSetdpt call returns a subquery, and its second argument
            // names the outer column that the subquery checks. For example, the style check runs
            // against b.style_id.
            if (p.CheckParameter("filter_style")) sql.AppendFormat(" and exists({0})", p.GetStyle(1, "b.style_id"));
            if (p.CheckParameter("filter_getdpt")) sql.AppendFormat(" and exists({0})", p.GetGetdpt(1, "a.depot_id"));
            if (p.CheckParameter("filter_setdpt")) sql.AppendFormat(" and exists({0})", p.GetSetdpt(1, "a.setdepot_id"));
            if (p.CheckParameter("filter_setdpt")) sql.AppendFormat(" and exists({0})", p.GetSetdpt(1, "a.setdepot_id"));
            if (p.CheckParameter("filter_setdpt")) sql.AppendFormat(" and exists({0})", p.GetSetdpt(1, "a.setdepot_id"));
            if (p.CheckParameter("filter_setdpt")) sql.AppendFormat(" and exists({0})", p.GetSetdpt(1, "a.setdepot_id"));
            // filter_date selects which date column the range applies to: "0" means creation date,
            // "1" means check date and "2" means confirm date. Any other value adds no date
            // condition at all.
            if (p.CheckParameter("filter_date"))
            {
                if (p.Get("filter_date").Value=="0") sql.AppendLine(" and a.cr_date between @filter_begdate and @filter_enddate");
                if (p.Get("filter_date").Value=="1") sql.AppendLine(" and a.chk_date between @filter_begdate and @filter_enddate");
                if (p.Get("filter_date").Value=="2") sql.AppendLine(" and a.sure_date between @filter_begdate and @filter_enddate");
            }

            // All filter values are passed as parameters, whether or not a clause uses them.
            // ToInt32 converts the style and depot filters, while the dates are passed as raw
            // strings.
            db.Execute(sql.ToString(), new {
                temp=temp,
                filter_d_type = p.Get("filter_d_type").ToInt32(),
                filter_style = p.Get("filter_style").ToInt32(),
                filter_getdpt = p.Get("filter_getdpt").ToInt32(),
                filter_setdpt = p.Get("filter_setdpt").ToInt32(),
                filter_begdate=p.Get("filter_begdate").Value,
                filter_enddate=p.Get("filter_enddate").Value
            });
            
        }

        /// <summary>
        /// 取销售单数据
        /// </summary>
        public void GetSell(DbBase db, string temp, CloudParamEntity p)
        {
            // Sales bills use the same column list and filter steps as GetIndent, but they read
            // u_sell and u_sellsub and have no d_type restriction.
            StringBuilder sql = new StringBuilder();
            // WHERE 1=1 lets every optional clause start with " and " without checking whether it
            // comes first.
            sql.AppendLine(@"SELECT a.[id],a.[code],[setmerchant_id],[setdepot_id],[depot_id],[merchant_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[cr_date],[cr_name],[sure_comment],[selltype],b.style_id,b.color_id,b.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,a.comment AS commentsub into " + temp + @" FROM [dbo].[u_sell] a INNER JOIN [dbo].[u_sellsub] b ON a.id=b.code WHERE 1=1");
            if (p.CheckParameter("filter_style")) sql.AppendFormat(" and exists({0})", p.GetStyle(1, "b.style_id"));
            if (p.CheckParameter("filter_getdpt")) sql.AppendFormat(" and exists({0})", p.GetGetdpt(1, "a.depot_id"));
            if (p.CheckParameter("filter_setdpt")) sql.AppendFormat(" and exists({0})", p.GetSetdpt(1, "a.setdepot_id"));
            if (p.CheckParameter("filter_date"))
            {
                if (p.Get("filter_date").Value == "0") sql.AppendLine(" and a.cr_date between @filter_begdate and @filter_enddate");
                if (p.Get("filter_date").Value == "1") sql.AppendLine(" and a.chk_date between @filter_begdate and @filter_enddate");
                if (p.Get("filter_date").Value == "2") sql.AppendLine(" and a.sure_date between @filter_begdate and @filter_enddate");
            }

            // No filter_d_type is passed here, because this query never uses one.
            db.Execute(sql.ToString(), new
            {
                filter_style = p.Get("filter_style").ToInt32(),
                filter_getdpt = p.Get("filter_getdpt").ToInt32(),
                filter_setdpt = p.Get("filter_setdpt").ToInt32(),
                filter_begdate=p.Get("filter_begdate").Value,
                filter_enddate=p.Get("filter_enddate").Value,temp=temp
            });
            
        }

        /// <summary>
        /// 取库存数据
        /// </summary>
        public void GetStock(DbBase db, string temp, string temp2, CloudParamEntity p)
        {
            // Stock rows are read from b_stock with nolock, copying the per-depot quantity columns
            // for each style, color and size into temp.
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(@"SELECT depot_id,style_id,color_id,size_id,k_num,p_num,kf_num,kx_num,zt_num into {0} FROM dbo.b_stock a(nolock) WHERE 1=1", temp);
            if (p.CheckParameter("filter_style")) sql.AppendFormat(" and exists({0})", p.GetStyle(1, "a.style_id"));
            // When filter_dbstyle is set, temp2 must already exist and hold a styleid column. Only
            // stock whose style_id appears in temp2 is kept.
            if (p.CheckParameter("filter_dbstyle")) sql.AppendFormat(" and exists(SELECT styleid FROM {0} b WHERE a.style_id=b.styleid)", temp2);
            // Uses the same filter_date codes as the bill methods, but code "0" tests a.crdate
            // instead of a.cr_date.
            if (p.CheckParameter("filter_date"))
            {
                if (p.Get("filter_date").Value == "0") sql.AppendLine(" and a.crdate between @filter_begdate and @filter_enddate");
                if (p.Get("filter_date").Value == "1") sql.AppendLine(" and a.chk_date between @filter_begdate and @filter_enddate");
                if (p.Get("filter_date").Value == "2") sql.AppendLine(" and a.sure_date between @filter_begdate and @filter_enddate");
            }

            // Passes the same parameter set as GetSell, whichever clauses were actually added to
            // the statement.
            db.Execute(sql.ToString(), new
            {
                filter_style = p.Get("filter_style").ToInt32(),
                filter_getdpt = p.Get("filter_getdpt").ToInt32(),
                filter_setdpt = p.Get("filter_setdpt").ToInt32(),
                filter_begdate = p.Get("filter_begdate").Value,
                filter_enddate = p.Get("filter_enddate").Value,
                temp=temp
            });
        }

    }
}
