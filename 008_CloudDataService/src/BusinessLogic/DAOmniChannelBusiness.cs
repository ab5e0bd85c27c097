/*
 * Builds and runs T-SQL for omnichannel fulfilment, where outstock orders in u_orderoutstock are
 * split into online orders in u_order_online. The class lists, inspects and updates these orders,
 * and turns them into move, sale, retail, inventory and plan documents. The two paged list methods
 * pass a filtered SELECT to PageExecTempTable. They then run a second batch against the
 * DbPageTable's MainTempTable, which fills the NULL placeholder columns only for the rows of that
 * page. Document writers work in pairs: a header insert, then a *Sub method that reads a
 * caller-named temp table and inserts style rows before the size rows that join back to them. The
 * routing helpers collect candidate depots with their stock, and the return helpers negate
 * quantities and prorate payment and staff shares.
 */
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using System.Data;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 全渠道业务
    /// </summary>
    public class DAOmniChannelBusiness
    {
        /// <summary>
        /// 线上订单列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="pt"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbPageTable QueryOnLineOrderRoute(DbBase db, DbPageTable pt, CloudParamEntity p)
        {
            #region sql
            // Each CAST(NULL AS ...) gives a placeholder column a definite type and size, so the
            // page rows can hold the values the second batch writes into them later. WHERE 1 = 1
            // lets every later fragment start with AND, whichever branches are taken.
            var sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,
       a.states,
       a.code,
       a.order_id,
       a.cr_date,
       a.cr_name,
       b.depotid AS depotid,
       b.s_name AS depot_name,
       CAST(NULL AS BIGINT) AS vipuser_id,
       CAST(NULL AS INT) AS znums,       
       CAST(NULL AS NUMERIC(18, 6)) AS xpsums,
       CAST(NULL AS NUMERIC(18, 6)) AS spsums,
       CAST(NULL AS NUMERIC(18, 6)) AS fcalcsums,
       CAST(NULL AS VARCHAR(800)) AS vipcode,
       CAST(NULL AS VARCHAR(800)) AS vipname,
       CAST(NULL AS VARCHAR(800)) AS get_mobile,
       CAST(NULL AS VARCHAR(800)) AS get_name,
       CAST(NULL AS VARCHAR(800)) AS get_province,
       CAST(NULL AS VARCHAR(800)) AS get_city,
       CAST(NULL AS VARCHAR(800)) AS get_region,
       CAST(NULL AS VARCHAR(800)) AS get_address,
       CAST(NULL AS VARCHAR(800)) AS exp_name,
       CAST(NULL AS VARCHAR(800)) AS exp_number,
       CAST(NULL AS VARCHAR(800)) AS exp_weight,
       CAST(NULL AS NUMERIC(12, 2)) AS exp_extra,
       c.code AS retail_code
FROM u_orderoutstock AS a
INNER JOIN dbo.b_depot AS b ON a.depot_id = b.id
LEFT JOIN dbo.u_retail AS c ON a.order_id = c.order_id
WHERE 1 = 1");

            //按照用户权限过滤
            if (p.UserType == EnumUserType.admin)
            {
                // For admin users, every filter_states branch also adds a GetGetdpt depot filter.
                // A filter_states value other than 0 to 3 therefore leaves the query with neither
                // a state clause nor a depot clause.
                if (p.CheckParameter("filter_states"))
                {
                    // Value 0 keeps only outstock orders that have no u_order_online row at all
                    // and whose own states is neither -1 nor -2. ISNULL counts a NULL state as 0,
                    // so such rows are kept.
                    if (p.Get("filter_states").Value == "0")//0=未配送
                    {
                        // The first argument to GetGetdpt is 1 when filter_getdpt was sent and 0
                        // otherwise. The returned text is wrapped in EXISTS and correlated through
                        // the column name given as the second argument.
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                        }
                        sql.AppendLine(@"AND NOT EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id) AND ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2");
                    }
                    else if (p.Get("filter_states").Value == "1")//1=配送中
                    {
                        // Value 1 keeps an outstock that has an online order which is neither -1
                        // nor -2 and is either unconfirmed (sure 0) or has out_sure 1. Each inner
                        // WHERE ends with a bare AND, so the EXISTS fragment appended next must
                        // follow at once. Here the depot filter tests the online order's depot_id,
                        // not the outstock's.
                        sql.AppendLine(@"
--包含未发货和已退回
AND (
	--未发货
	EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.sure ,0) = 0
                AND");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        // Closes the first derived table and opens the out_sure test. The two
                        // EXISTS are joined by OR, so one matching online order of either kind is
                        // enough to keep the outstock.
                        sql.AppendLine(@"
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
	--已退回
	OR EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.out_sure ,0) = 1
                AND");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        sql.AppendLine(@"
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
)");
                    }
                    else if (p.Get("filter_states").Value == "2")//2=已完成
                    {
                        // Value 2 keeps an outstock when an online order is confirmed (sure 1) or
                        // at -2, or when the outstock itself is at -2. The final NOT EXISTS then
                        // drops it if any online order is at -1 or still unconfirmed. Example:
                        // online order A with sure 1 and B with sure 0 pass the first test through
                        // A, but B makes the NOT EXISTS false, so the outstock is not listed.
                        sql.AppendLine(@"
--包含已发货和已取消
AND (EXISTS (
        SELECT TOP 1 1 FROM (
             SELECT outstockorder_id 
             FROM dbo.u_order_online AS t1 
             WHERE (ISNULL(t1.sure, 0) = 1 OR ISNULL(t1.states, 0) = -2)
             AND ");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        // The second alternative reads the same outstock row again as t1 from
                        // u_orderoutstock, so the depot filter can test the outstock's own
                        // depot_id when its states is -2.
                        sql.AppendLine(@"
        ) AS t1 WHERE a.id = t1.outstockorder_id
    )  OR (EXISTS (
			SELECT TOP 1 1 FROM (
				 SELECT t1.id AS outstockorder_id 
				 FROM dbo.u_orderoutstock AS t1 
				 WHERE t1.states = -2
				 AND ");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        // An outstock with no online orders passes the closing NOT EXISTS. A -2
                        // outstock that was never routed is therefore listed under value 2.
                        sql.AppendLine(@"
			) AS t1 WHERE a.id = t1.outstockorder_id
          )	
	   )
)
--排除已失败
AND NOT EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE ISNULL(t1.states ,0) = -1 OR ISNULL(t1.sure ,0) = 0
    ) AS t1 WHERE a.id = t1.outstockorder_id
)");
                    }
                    else if (p.Get("filter_states").Value == "3")//3=异常
                    {
                        // Value 3 lists an outstock that is at -1 itself, or that has an online
                        // order at -1, or one with out_sure 1 whose states is not -2. Here the
                        // depot filter is on the outstock's own depot_id.
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                        }
                        sql.AppendLine(@"AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id AND (ISNULL(t1.states, 0) = -1 OR (ISNULL(t1.out_sure, 0) = 1 AND ISNULL(t1.states ,0) != -2))) OR ISNULL(a.states, 0) = -1)");
                    }
                }
                else
                {
                    // With no filter_states, only the GetGetdpt filter on the outstock's depot_id
                    // applies.
                    if (p.CheckParameter("filter_getdpt"))
                    {
                        sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                    }
                    else
                    {
                        sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                    }
                }
            }
            else if (p.UserType == EnumUserType.depot)
            {
                // Depot users see only outstocks whose b_depot row has parentid equal to
                // Parent_Id. The state branches below repeat the admin SQL on top of this limit.
                sql.AppendLine(@" AND b.parentid = @parent_id");
                if (p.CheckParameter("filter_states"))
                {
                    if (p.Get("filter_states").Value == "0")//0=未配送
                    {
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                        }
                        sql.AppendLine(@"AND NOT EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id) AND ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2");
                    }
                    else if (p.Get("filter_states").Value == "1")//1=配送中
                    {
                        sql.AppendLine(@"
--包含未发货和已退回
AND (
	--未发货
	EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.sure ,0) = 0
                AND");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        sql.AppendLine(@"
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
	--已退回
	OR EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.out_sure ,0) = 1
                AND");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        sql.AppendLine(@"
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
)");
                    }
                    else if (p.Get("filter_states").Value == "2")//2=已完成
                    {
                        sql.AppendLine(@"
--包含已发货和已取消
AND (EXISTS (
        SELECT TOP 1 1 FROM (
             SELECT outstockorder_id 
             FROM dbo.u_order_online AS t1 
             WHERE (ISNULL(t1.sure, 0) = 1 OR ISNULL(t1.states, 0) = -2)
             AND ");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        sql.AppendLine(@"
        ) AS t1 WHERE a.id = t1.outstockorder_id
    )  OR (EXISTS (
			SELECT TOP 1 1 FROM (
				 SELECT t1.id AS outstockorder_id 
				 FROM dbo.u_orderoutstock AS t1 
				 WHERE t1.states = -2
				 AND ");
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(1, "t1.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" EXISTS({0})", p.GetGetdpt(0, "t1.depot_id"));
                        }
                        sql.AppendLine(@"
			) AS t1 WHERE a.id = t1.outstockorder_id
          )	
	   )
)
--排除已失败
AND NOT EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE ISNULL(t1.states ,0) = -1 OR ISNULL(t1.sure ,0) = 0
    ) AS t1 WHERE a.id = t1.outstockorder_id
)");
                    }
                    else if (p.Get("filter_states").Value == "3")//3=异常
                    {
                        if (p.CheckParameter("filter_getdpt"))
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                        }
                        else
                        {
                            sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                        }
                        sql.AppendLine(@"AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id AND (ISNULL(t1.states, 0) = -1 OR (ISNULL(t1.out_sure, 0) = 1 AND ISNULL(t1.states ,0) != -2))) OR ISNULL(a.states, 0) = -1)");
                    }
                }
                else
                {
                    if (p.CheckParameter("filter_getdpt"))
                    {
                        sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                    }
                    else
                    {
                        sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                    }
                }
            }
            else if (p.UserType == EnumUserType.employe)
            {
                // Employee users see only outstocks of their own depot (Depot_Id). This clause
                // also removes any outstock that has an online order in which their depot is
                // neither depot_id nor setdepot_id.
                sql.AppendLine(@"AND a.depot_id = @filter_depot AND NOT EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE t1.depot_id != @filter_depot AND t1.setdepot_id != @filter_depot AND a.id = t1.outstockorder_id)");
                // Inside the employee branch, filter_custom1 picks which u_order_online column
                // must hold the user's depot: 0 tests depot_id and 1 tests setdepot_id. Without
                // filter_custom1, the tests vary by state.
                if (p.CheckParameter("filter_states"))
                {
                    if (p.Get("filter_states").Value == "0")//0=未配送
                    {
                        sql.AppendLine(@"AND a.depot_id = @filter_depot");
                        if (p.CheckParameter("filter_custom1"))
                        {
                            sql.AppendLine(@"AND a.depot_id = @filter_depot");
                            // With filter_custom1 0, the not-yet-routed rule of value 0 applies.
                            // With 1, the appended AND 1 = 2 makes the page empty. Any other
                            // filter_custom1 value adds no state clause.
                            if (p.Get("filter_custom1").Value == "0")//配出
                            {
                                sql.AppendLine(@"AND NOT EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id) AND ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2");
                            }
                            if (p.Get("filter_custom1").Value == "1")//配入
                            {
                                sql.AppendLine(@"AND 1 = 2");
                            }
                        }
                        else
                        {
                            sql.AppendLine(@"AND NOT EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id) AND ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2");
                        }
                    }
                    else if (p.Get("filter_states").Value == "1" || p.Get("filter_states").Value == "2")
                    {
                        if (p.CheckParameter("filter_custom1"))
                        {
                            if (p.Get("filter_custom1").Value == "0")//配出
                            {
                                if (p.Get("filter_states").Value == "1")//1=配送中
                                {
                                    sql.AppendLine(@"
--包含未发货和已退回
AND (
	--未发货
	EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.sure ,0) = 0
                AND t1.depot_id = @filter_depot
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
	--已退回
	OR EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.out_sure ,0) = 1
                AND t1.depot_id = @filter_depot
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
)");
                                }
                                if (p.Get("filter_states").Value == "2")//2=已完成
                                {
                                    // Unlike the admin text, the -2 outstock alternative here
                                    // tests a.states directly with no depot condition. a.depot_id
                                    // is already bound to @filter_depot by the opening clause of
                                    // the employee branch.
                                    sql.AppendLine(@"
--包含已发货和已取消
AND (EXISTS (
        SELECT TOP 1 1 FROM (
             SELECT outstockorder_id 
             FROM dbo.u_order_online AS t1 
             WHERE (ISNULL(t1.sure, 0) = 1 OR ISNULL(t1.states, 0) = -2)
             AND t1.depot_id = @filter_depot
        ) AS t1 WHERE a.id = t1.outstockorder_id
    ) OR ISNULL(a.states, 0) = -2
)
--排除已失败、未发货的
AND NOT EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE ISNULL(t1.states ,0) = -1 OR ISNULL(t1.sure ,0) = 0
    ) AS t1 WHERE a.id = t1.outstockorder_id
)");
                                }
                            }
                            // With filter_custom1 1, the same state tests are made against
                            // setdepot_id instead of depot_id.
                            if (p.Get("filter_custom1").Value == "1")//配入
                            {
                                if (p.Get("filter_states").Value == "1")//1=配送中
                                {
                                    sql.AppendLine(@"
--包含未发货和已退回
AND (
	--未发货
	EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.sure ,0) = 0
				AND t1.setdepot_id = @filter_depot
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
	--已退回
	OR EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.out_sure ,0) = 1
				AND t1.setdepot_id = @filter_depot
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
)
");
                                }
                                if (p.Get("filter_states").Value == "2")//2=已完成
                                {
                                    sql.AppendLine(@"
--包含已发货和已取消
AND (EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE (ISNULL(t1.sure, 0) = 1 OR ISNULL(t1.states, 0) = -2)
                  AND t1.setdepot_id = @filter_depot
    ) AS t1 WHERE a.id = t1.outstockorder_id
) OR ISNULL(a.states, 0) = -2)
--排除已失败、已退货
AND NOT EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE ISNULL(t1.states ,0) = -1 OR ISNULL(t1.sure ,0) = 0
    ) AS t1 WHERE a.id = t1.outstockorder_id
)");
                                }
                            }
                        }
                        else
                        {
                            // Without filter_custom1, the online order tests carry no depot
                            // condition of their own. The depot limit comes only from the opening
                            // clause of the employee branch.
                            if (p.Get("filter_states").Value == "1")//1=配送中
                            {
                                sql.AppendLine(@"
--包含未发货和已退回
AND (
	--未发货
	EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.sure ,0) = 0
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
	--已退回
	OR EXISTS (
		SELECT TOP 1 1 FROM (
			 SELECT id,outstockorder_id 
			 FROM dbo.u_order_online AS t1 
			 WHERE ISNULL(t1.states ,0) != -1 
				AND ISNULL(t1.states ,0) != -2
				AND ISNULL(t1.out_sure ,0) = 1
		) AS t1 WHERE a.id = t1.outstockorder_id
	)
)
");
                            }
                            if (p.Get("filter_states").Value == "2")//2=已完成
                            {
                                sql.AppendLine(@"
--包含已发货和已取消
AND (EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE (ISNULL(t1.sure, 0) = 1 OR ISNULL(t1.states, 0) = -2)
    ) AS t1 WHERE a.id = t1.outstockorder_id
) OR ISNULL(a.states, 0) = -2)
--排除已失败、已退货
AND NOT EXISTS (
    SELECT TOP 1 1 FROM (
         SELECT outstockorder_id 
         FROM dbo.u_order_online AS t1 
         WHERE ISNULL(t1.states ,0) = -1 OR ISNULL(t1.sure ,0) = 0
    ) AS t1 WHERE a.id = t1.outstockorder_id
)");
                            }
                        }
                    }
                    else if (p.Get("filter_states").Value == "3")//3=异常
                    {
                        // For value 3 with filter_custom1, 0 looks for -1 or out_sure 1 online
                        // orders whose depot_id is the user's depot. 1 looks at setdepot_id and
                        // also requires at least one online order, so an outstock at -1 that was
                        // never routed is left out.
                        if (p.CheckParameter("filter_custom1"))
                        {
                            sql.AppendLine(@"AND a.depot_id = @filter_depot");
                            if (p.Get("filter_custom1").Value == "0")//配出
                            {
                                sql.AppendLine(@"AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE t1.depot_id = @filter_depot AND a.id = t1.outstockorder_id AND (ISNULL(t1.states, 0) = -1 OR (ISNULL(t1.out_sure, 0) = 1 AND ISNULL(t1.states ,0) != -2))) OR ISNULL(a.states, 0) = -1)");
                            }
                            if (p.Get("filter_custom1").Value == "1")//配入
                            {
                                sql.AppendLine(@"
AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE t1.setdepot_id = @filter_depot AND a.id = t1.outstockorder_id AND (ISNULL(t1.states, 0) = -1 OR (ISNULL(t1.out_sure, 0) = 1 AND ISNULL(t1.states ,0) != -2))) 
OR ISNULL(a.states, 0) = -1)
AND EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id)");
                            }
                        }
                        else
                        {
                            sql.AppendLine(@"AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE a.id = t1.outstockorder_id AND (ISNULL(t1.states, 0) = -1 OR (ISNULL(t1.out_sure, 0) = 1 AND ISNULL(t1.states ,0) != -2))) OR ISNULL(a.states, 0) = -1)");
                        }
                    }
                }
                else
                {
                    // With no filter_states, filter_custom1 picks the u_order_online column that
                    // must equal the user's depot. An outstock also passes when the inner NOT
                    // EXISTS finds no row of it that lacks an online order and belongs to another
                    // depot. This keeps the user's own orders that have no online order yet.
                    if (p.CheckParameter("filter_custom1"))
                    {
                        if (p.Get("filter_custom1").Value == "0")//配出
                        {
                            sql.AppendLine(@"
AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE depot_id = @filter_depot AND a.id = t1.outstockorder_id)
OR 
NOT EXISTS(
   SELECT TOP 1 1 
   FROM u_orderoutstock AS t1
   LEFT JOIN dbo.u_order_online AS t2 ON t1.id = t2.outstockorder_id
   WHERE t2.id IS NULL AND t1.depot_id != @filter_depot AND t1.id = a.id)
)");
                        }
                        if (p.Get("filter_custom1").Value == "1")//配入
                        {
                            sql.AppendLine(@"
AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE setdepot_id = @filter_depot AND a.id = t1.outstockorder_id)
OR 
NOT EXISTS(
   SELECT TOP 1 1 
   FROM u_orderoutstock AS t1
   LEFT JOIN dbo.u_order_online AS t2 ON t1.id = t2.outstockorder_id
   WHERE t2.id IS NULL AND t1.depot_id != @filter_depot AND t1.id = a.id)
)");
                        }
                    }
                    else
                    {
                        // Without filter_custom1, either depot_id or setdepot_id of an online
                        // order may hold the user's depot.
                        sql.AppendLine(@"
AND (EXISTS(SELECT TOP 1 1 FROM dbo.u_order_online AS t1 WHERE (depot_id = @filter_depot OR setdepot_id = @filter_depot) AND a.id = t1.outstockorder_id)
OR 
NOT EXISTS(
   SELECT TOP 1 1 
   FROM u_orderoutstock AS t1
   LEFT JOIN dbo.u_order_online AS t2 ON t1.id = t2.outstockorder_id
   WHERE t2.id IS NULL AND t1.depot_id != @filter_depot AND t1.id = a.id)
)");
                    }
                }
            }

            #endregion

            //日期
            if (p.Get("filter_date").Value == "0")//0=零售日期
            {
                // filter_date is read without CheckParameter. Only value "0" adds the inclusive
                // BETWEEN on cr_date; any other value lists all dates.
                sql.AppendLine(@"AND a.cr_date BETWEEN @filter_begdate AND @filter_enddate");
            }

            //搜索内容
            if (p.CheckParameter("filter_search_text"))
            {
                // Search text that is present but empty adds nothing. Otherwise each field is
                // matched as a substring through LIKE '%'+text+'%', so % or _ in the text act as
                // wildcards. Receiver name and mobile are matched through u_logistics rows whose
                // code equals the outstock's order_id.
                if (p.Get("filter_search_text").Value != "")
                {
                    sql.AppendLine(@"
AND(b.depotid LIKE '%'+@filter_search_text+'%'
    OR b.s_name LIKE '%'+@filter_search_text+'%'
    OR a.order_id LIKE '%'+@filter_search_text+'%'
    OR c.code LIKE '%'+@filter_search_text+'%'
    OR a.id IN (
        SELECT t2.id
        FROM dbo.u_logistics AS t1
        INNER JOIN u_orderoutstock AS t2 ON t1.code = t2.order_id
        WHERE t1.get_name LIKE '%'+@filter_search_text+'%' OR t1.get_mobile LIKE '%'+@filter_search_text+'%')
    OR a.code LIKE '%'+@filter_search_text+'%'
    OR a.comment LIKE '%'+@filter_search_text+'%'
)");
                }
            }

            // The SQL and a key string written as a sort list go into the DbPageTable before
            // paging. The final SELECT later orders by sys_row_number, which is carried in
            // MainTempTable.
            pt.Sql = sql.ToString();
            pt.PrimaryKey = "cr_date desc,code";

            // Every parameter is supplied whether or not the built SQL refers to it. filter_depot
            // serves the employee branch, parent_id the depot branch, and the date and search
            // values come straight from the request parameters.
            db.PageExecTempTable(pt, new
                {
                    filter_depot = p.Depot_Id,
                    filter_begdate = p.Get("filter_begdate").Value,
                    filter_enddate = p.Get("filter_enddate").Value,
                    filter_search_text = p.Get("filter_search_text").Value,
                    parent_id = p.Parent_Id
                });

            // The second batch touches only the rows in MainTempTable, so these lookups run per
            // page. The three state UPDATEs run in this order and each skips rows at -1 or -2, so
            // a later match overwrites an earlier one: 3 beats 1, and 1 beats 2. Example: an
            // outstock with one confirmed online order and one at -1 becomes 2, then 3. An
            // outstock with no online order keeps its stored state.
            StringBuilder sql1 = new StringBuilder();
            // Quantities sum u_orderoutstocksub per outstock id. For example, 2 units at x_price
            // 100 and s_price 80 plus 1 unit at 50 and 50 give znums 3, xpsums 250 and spsums 210.
            // vipuser_id comes from u_order, the VIP code and name from vip_user, and the receiver
            // fields from the u_logistics row whose code is the order_id. The exp_* columns are
            // not filled here and stay NULL.
            sql1.AppendLine(@"
--已完成单据
UPDATE a SET a.states = 2
FROM " + pt.MainTempTable + @" AS a
INNER JOIN (
	SELECT t1.outstockorder_id AS id
	FROM dbo.u_order_online AS t1 
	WHERE ISNULL(t1.sure ,0) = 1 OR ISNULL(states,0) = -2
) AS b ON a.id = b.id
WHERE ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2

--未完成单据
UPDATE a SET a.states = 1
FROM " + pt.MainTempTable + @" AS a
INNER JOIN (
	SELECT t1.outstockorder_id AS id
	FROM dbo.u_order_online AS t1 
	WHERE ISNULL(t1.sure ,0) = 0 AND ISNULL(t1.out_sure ,0) != 1 AND ISNULL(states,0) != -2
) AS b ON a.id = b.id
WHERE ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2

--异常单据
UPDATE a SET a.states = 3
FROM " + pt.MainTempTable + @" AS a
INNER JOIN (
	SELECT t1.outstockorder_id AS id
	FROM dbo.u_order_online AS t1 
	WHERE ISNULL(t1.states ,0) = -1 OR (ISNULL(t1.out_sure ,0) = 1 AND ISNULL(t1.states ,0) != -2)
) AS b ON a.id = b.id
WHERE ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2

--数量
UPDATE a SET a.znums = b.znums,a.xpsums = b.xpsums,a.spsums = b.spsums,a.fcalcsums = b.fcalcsums
FROM " + pt.MainTempTable + @" AS a
INNER JOIN (
    SELECT t1.code,SUM(t1.nums) AS znums,SUM(t1.nums * t1.x_price) AS xpsums,SUM(t1.nums * t1.s_price) AS spsums,SUM(t1.fcalcsums) AS fcalcsums
    FROM u_orderoutstocksub AS t1
    INNER JOIN " + pt.MainTempTable + @" AS t2 ON t1.code = t2.id 
    GROUP BY t1.code
) AS b ON a.id = b.code

--会员id
UPDATE a SET a.vipuser_id = b.vipuser_id
FROM " + pt.MainTempTable + @" AS a
INNER JOIN dbo.u_order AS b ON a.order_id = b.id

--会员卡号、会员名称
UPDATE a SET a.vipcode = b.vipcode,a.vipname = b.name
FROM " + pt.MainTempTable + @" AS a
LEFT JOIN dbo.vip_user AS b ON a.vipuser_id = b.id

--物流信息
UPDATE a SET a.get_mobile = b.get_mobile,a.get_name = b.get_name,a.get_province = b.get_province,
             a.get_city = b.get_city,a.get_region = b.get_region,a.get_address = b.get_address
FROM " + pt.MainTempTable + @" AS a
LEFT JOIN dbo.u_logistics AS b ON a.order_id = b.code

SELECT a.*
FROM " + pt.MainTempTable + @" AS a
ORDER BY a.sys_row_number");
            // pt.Data receives the final SELECT, which returns the page rows in sys_row_number
            // order with all filled columns.
            pt.Data = db.Query(sql1.ToString());
            return pt;
        }

        /// <summary>
        /// 线上订单配送路由销售单列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderRouteSubSell(DbBase db, string id, CloudParamEntity p)
        {
            // Lists the online orders of one outstock in cr_date order, with the code and name of
            // setdepot and depot. Express fields come from the u_logistics row keyed by the online
            // order's own id. old_orderonline_id is the code of the online order referenced by
            // cz_id. Both depot joins are INNER, so an online order pointing at a missing depot is
            // not returned.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,a.code,a.states,a.chk_sure,a.sure,a.out_sure,a.d_type,c.depotid AS setdepotid,c.s_name AS setdepot_name,
	   d.depotid,d.s_name AS depot_name,a.next_sell_code,a.comment,i.exp_name,i.exp_number,i.exp_extra,i.exp_weight,
       k.code AS old_orderonline_id
FROM dbo.u_order_online AS a
INNER JOIN dbo.b_depot AS c ON a.setdepot_id = c.id
INNER JOIN dbo.b_depot AS d ON a.depot_id = d.id
LEFT JOIN u_logistics AS i ON a.id = i.code
LEFT JOIN u_order_online AS k ON a.cz_id = k.id
WHERE a.outstockorder_id = @id
ORDER BY a.cr_date");
            return db.Query(sql.ToString(), new
            {
                id = id,
                filter_depot = p.Depot_Id
            });
        }
        /// <summary>
        /// 线上订单配送路由销售单明细列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderRouteSubSellSub(DbBase db, string id, CloudParamEntity p)
        {
            // Groups the lines of one online order by SKU, and repeated lines of a SKU are summed
            // into nums. Each joined style, color and size value is fixed per clothing_id, so MAX
            // only picks that single value. The ORDER BY uses size showorder before sizeid.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT b.clothing_id,MAX(e.clothingid) AS clothingid,MAX(f.styleid) AS styleid,MAX(f.s_name) AS style_name,MAX(g.colorid) AS colorid,MAX(g.colorname) AS color_name,MAX(h.sizeid) AS sizeid,SUM(b.nums) AS nums
FROM dbo.u_ordersub_online AS b
INNER JOIN dbo.b_clothing AS e ON b.clothing_id = e.id
INNER JOIN dbo.b_style AS f ON f.id = e.style_id
INNER JOIN dbo.b_color AS g ON g.id = e.color_id
INNER JOIN dbo.b_size AS h ON h.id = e.size_id
WHERE b.code = @id
GROUP BY b.clothing_id
ORDER BY MAX(f.styleid),MAX(g.colorid),MAX(h.showorder),MAX(h.sizeid)");
            return db.Query(sql.ToString(), new
            {
                id = id,
                filter_depot = p.Depot_Id
            });
        }

        /// <summary>
        /// 线上订单配送路由详情
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderRouteSub(DbBase db, string id, CloudParamEntity p)
        {
            // Builds a per-SKU summary of one outstock in two temp steps. #temp copies each detail
            // line with its computed totals, then #temp_main groups by SKU, summing quantities and
            // totals and averaging discount and s_price. The IF OBJECT_ID guards drop leftovers
            // from an earlier run in the same session. k_nums starts NULL, and a SUM of only NULLs
            // stays NULL.
            StringBuilder sql = new StringBuilder();
            // sell_nums counts only online orders with sure > 0 and states 2, and stays 0 for SKUs
            // not found in them. Example: an outstock line of 3 units and a qualifying online
            // order of 2 give nums 3 and sell_nums 2.
            sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.depot_id,b.clothing_id,b.nums,b.x_price,b.discount,
       b.s_price,b.x_price * b.nums AS xpsums,b.s_price * b.nums AS spsums,b.fcalcsums,NULL AS k_nums
INTO #temp
FROM dbo.u_orderoutstock AS a 
INNER JOIN dbo.u_orderoutstocksub AS b ON a.id = b.code
WHERE a.id = @id

IF OBJECT_ID('tempdb..#temp_main') <> 0 DROP TABLE #temp_main
SELECT b.id AS clothing_id,
	   MAX(b.clothingid) AS clothingid,
	   MAX(c.styleid) AS styleid,
	   MAX(c.s_name) AS style_name,
	   MAX(d.colorid) AS colorid,
	   MAX(d.colorname) AS color_name,
       MAX(e.sizeid) AS sizeid,
	   MAX(e.showorder) AS showorder,
	   SUM(a.nums) AS nums,
	   0 AS sell_nums,
	   MAX(a.x_price) AS x_price,
	   AVG(a.discount) AS discount,
	   AVG(a.s_price) AS s_price,
	   SUM(a.xpsums) AS xpsums,
	   SUM(a.spsums) AS spsums,
	   SUM(a.fcalcsums) AS fcalcsums,
	   SUM(a.k_nums) AS k_nums
INTO #temp_main
FROM #temp as a
INNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id
INNER JOIN dbo.b_style AS c ON b.style_id = c.id
INNER JOIN dbo.b_color AS d ON b.color_id = d.id
INNER JOIN dbo.b_size AS e ON b.size_id = e.id
GROUP BY b.id

--更新发货数量
UPDATE a SET a.sell_nums = b.sell_nums
FROM #temp_main AS a
INNER JOIN (
	SELECT t2.clothing_id,SUM(t2.nums) AS sell_nums 
	FROM dbo.u_order_online AS t1
	INNER JOIN dbo.u_ordersub_online AS t2 ON t1.id = t2.code
	WHERE t1.sure > 0 AND t1.states = 2 AND t1.outstockorder_id = @id
	GROUP BY t2.clothing_id
) AS b ON a.clothing_id = b.clothing_id

SELECT * 
FROM #temp_main
ORDER BY styleid,colorid,showorder,sizeid");
            return db.Query(sql.ToString(), new
            {
                id = id,
                filter_depot = p.Depot_Id
            });
        }
        /// <summary>
        /// 线上订单按sku配送记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="clothing_id"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderRouteSubSellSubByCode(DbBase db, string id,string clothing_id, CloudParamEntity p)
        {
            // For one outstock and one SKU, returns each online order code with sure > 0 and
            // states 2, its quantity of that SKU and its latest sure_date. Orders without that SKU
            // do not appear.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT t1.code,SUM(t2.nums) AS nums,MAX(sure_date) AS sure_date
FROM dbo.u_order_online AS t1
INNER JOIN dbo.u_ordersub_online AS t2 ON t1.id = t2.code
WHERE t1.sure > 0 AND t1.states = 2 AND t1.outstockorder_id = @id AND t2.clothing_id = @clothing_id
GROUP BY t1.code");
            return db.Query(sql.ToString(), new
            {
                id = id,
                clothing_id = clothing_id,
                filter_depot = p.Depot_Id
            });
        }
        /// <summary>
        /// 线上订单配送路由日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderRouteLog(DbBase db, string id)
        {
            // Returns every route log of one outstock, newest first. The derived tables are
            // filtered by @id before joining, and both joins are LEFT, so a log row still appears
            // with NULL codes when its online order is not found. The u_retail join inside b is
            // INNER, so an outstock without a u_retail row leaves stock_code NULL as well.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,route_date,route_success,route_message,b.code AS stock_code,b.retail_code,c.code AS online_code,c.setdepotid,c.setdepot_name,c.depotid,c.depot_name
FROM s_route_log AS a
LEFT JOIN (
	SELECT t1.id,t1.code,t2.code AS retail_code
	FROM dbo.u_orderoutstock AS t1
	INNER JOIN dbo.u_retail AS t2 ON t1.order_id = t2.order_id
	WHERE t1.id = @id
) AS b ON a.outstockorder_id = b.id
LEFT JOIN (
	SELECT k1.id,k1.code,k2.depotid AS setdepotid,k2.s_name AS setdepot_name,k3.depotid,k3.s_name AS depot_name
	FROM dbo.u_order_online AS k1
	INNER JOIN dbo.b_depot AS k2 ON k1.setdepot_id = k2.id
	INNER JOIN dbo.b_depot AS k3 ON k1.depot_id = k3.id
	WHERE k1.outstockorder_id = @id
) AS c ON a.orderonline_id = c.id
WHERE a.outstockorder_id = @id
ORDER BY route_date DESC");
            return db.Query(sql.ToString(), new { id = id });
        }
        /// <summary>
        /// 线上订单配送路由日志 销售单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderSellRouteLog(DbBase db, string id)
        {
            // Runs the same SQL as QueryOnLineOrderRouteLog, keyed by the outstock id.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,route_date,route_success,route_message,b.code AS stock_code,b.retail_code,c.code AS online_code,c.setdepotid,c.setdepot_name,c.depotid,c.depot_name
FROM s_route_log AS a
LEFT JOIN (
	SELECT t1.id,t1.code,t2.code AS retail_code
	FROM dbo.u_orderoutstock AS t1
	INNER JOIN dbo.u_retail AS t2 ON t1.order_id = t2.order_id
	WHERE t1.id = @id
) AS b ON a.outstockorder_id = b.id
LEFT JOIN (
	SELECT k1.id,k1.code,k2.depotid AS setdepotid,k2.s_name AS setdepot_name,k3.depotid,k3.s_name AS depot_name
	FROM dbo.u_order_online AS k1
	INNER JOIN dbo.b_depot AS k2 ON k1.setdepot_id = k2.id
	INNER JOIN dbo.b_depot AS k3 ON k1.depot_id = k3.id
	WHERE k1.outstockorder_id = @id
) AS c ON a.orderonline_id = c.id
WHERE a.outstockorder_id = @id
ORDER BY route_date DESC");
            return db.Query(sql.ToString(), new { id = id });
        }
        /// <summary>
        /// 线上订单配送路由日志 销售单-配送单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderSellRouteSellLog(DbBase db, string id)
        {
            // Returns the route logs of one online order, newest first. The result columns come
            // from s_route_log only.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,route_date,route_success,route_message
FROM s_route_log AS a
LEFT JOIN (
	SELECT k1.id
	FROM dbo.u_order_online AS k1
	INNER JOIN dbo.b_depot AS k2 ON k1.setdepot_id = k2.id
	INNER JOIN dbo.b_depot AS k3 ON k1.depot_id = k3.id
	WHERE k1.id = @id
) AS c ON a.orderonline_id = c.id
WHERE a.orderonline_id = @id
ORDER BY a.route_date DESC");
            return db.Query(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 线上订单列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="pt"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbPageTable QueryOnLineOrder(DbBase db, DbPageTable pt, CloudParamEntity p)
        {
            // Lists online orders with d_type 0 and states other than -1. A NULL states fails !=
            // -1 in SQL and is also left out. The depot joins are LEFT, so a missing depot keeps
            // the row with NULL code and name.
            var sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,a.order_id,a.cr_date,code,
       b.depotid AS setdepotid,
       b.s_name AS setdepot_name,    
       c.depotid AS depotid,
       c.s_name AS depot_name, 
       CASE WHEN ISNULL(a.d_type, 0) = 0 THEN '缺货订单' ELSE '线上订单' END AS selltype,
       CAST(NULL AS BIGINT) AS vipuser_id,
       CAST(NULL AS INT) AS znums,
       CAST(NULL AS INT) AS d_znums,
       CAST(NULL AS VARCHAR(800)) AS vipcode,
       CAST(NULL AS VARCHAR(800)) AS vipname,
       CAST(NULL AS VARCHAR(800)) AS get_mobile,
       CAST(NULL AS VARCHAR(800)) AS get_name,
       CAST(NULL AS VARCHAR(800)) AS get_province,
       CAST(NULL AS VARCHAR(800)) AS get_city,
       CAST(NULL AS VARCHAR(800)) AS get_region,
       CAST(NULL AS VARCHAR(800)) AS get_address,
       CAST(NULL AS VARCHAR(800)) AS exp_name,
       CAST(NULL AS VARCHAR(800)) AS exp_number,
       CAST(NULL AS VARCHAR(800)) AS exp_weight,
       CAST(NULL AS NUMERIC(18, 2)) AS st_longitude,
       CAST(NULL AS NUMERIC(18, 2)) AS st_latitude,
       CAST(NULL AS NUMERIC(12, 2)) AS exp_extra
FROM dbo.u_order_online AS a
LEFT JOIN dbo.b_depot AS b ON a.setdepot_id = b.id
LEFT JOIN dbo.b_depot AS c ON a.depot_id = c.id
WHERE a.d_type = 0 AND a.states != -1");
            //用户权限过滤
            if (p.UserType == EnumUserType.admin)
            {
                //配出
                if (p.CheckParameter("filter_setdpt"))
                {
                    // Admins get two independent EXISTS filters: GetSetdpt on setdepot_id and
                    // GetGetdpt on depot_id. Each is called with 1 when its own parameter was sent
                    // and 0 otherwise.
                    sql.AppendFormat(" AND EXISTS({0})", p.GetSetdpt(1, "a.setdepot_id"));
                }
                else
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetSetdpt(0, "a.setdepot_id"));
                }
                //配入
                if (p.CheckParameter("filter_getdpt"))
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                }
                else
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                }
            }
            else if (p.UserType == EnumUserType.depot)
            {
                // Depot users are limited to online orders whose setdepot has parentid equal to
                // Parent_Id. An order whose setdepot row is missing has a NULL parentid and drops
                // out here.
                sql.AppendLine(@" AND b.parentid = @parent_id");
                //配出
                if (p.CheckParameter("filter_setdpt"))
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetSetdpt(1, "a.setdepot_id"));
                }
                else
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetSetdpt(0, "a.setdepot_id"));
                }
                //配入
                if (p.CheckParameter("filter_getdpt"))
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(1, "a.depot_id"));
                }
                else
                {
                    sql.AppendFormat(" AND EXISTS({0})", p.GetGetdpt(0, "a.depot_id"));
                }
            }
            else if (p.UserType == EnumUserType.employe)
            {
                // Employees see only online orders whose setdepot_id is their own depot, with no
                // GetSetdpt or GetGetdpt filter.
                sql.AppendLine(@"AND setdepot_id = @filter_depot");
            }
            //单据状态
            if (p.CheckParameter("filter_states"))
            {
                // Value 3 tests out_sure alone and value 4 tests states -2 alone, so one order can
                // match both. Values 0 and 1 both exclude -2 and out_sure 1 orders and are split
                // on chk_sure and sure. Value 2 requires a u_outindentset row whose cz_id points
                // at the online order. Any other value adds no clause.
                if (p.Get("filter_states").Value == "3")//3=出库后退货
                {
                    sql.AppendLine(@"AND ISNULL(a.out_sure,0) = 1");
                }
                else if (p.Get("filter_states").Value == "4")//4=无效
                {
                    sql.AppendLine(@"AND ISNULL(a.states,0) = -2");
                }
                else
                {
                    if (p.Get("filter_states").Value == "0")//0=出库前
                    {
                        sql.AppendLine(@"AND ISNULL(a.states,0) != -2 AND ISNULL(a.out_sure,0) = 0 AND ISNULL(a.chk_sure,0) = 0");
                    }
                    if (p.Get("filter_states").Value == "1")//1=运输中
                    {
                        sql.AppendLine(@"AND ISNULL(a.states,0) != -2 AND ISNULL(a.out_sure,0) = 0 AND ISNULL(a.chk_sure,0) > 0 AND ISNULL(a.sure,0) = 0");
                    }
                    if (p.Get("filter_states").Value == "2")//2=已收货
                    {
                        sql.AppendLine(@"AND EXISTS(SELECT TOP 1 1 FROM dbo.u_outindentset AS t1 WHERE t1.cz_id = a.id)");
                    }
                }
            }

            //日期
            if (p.CheckParameter("filter_date"))
            {
                // filter_date picks the date column for the inclusive BETWEEN: 0 is cr_date, 1
                // chk_date, 2 sure_date and 3 out_date. Rows with NULL in the chosen column are
                // excluded.
                if (p.Get("filter_date").Value == "0")//0=按单据日期
                {
                    sql.AppendLine(@"AND a.cr_date BETWEEN @filter_begdate AND @filter_enddate");
                }
                if (p.Get("filter_date").Value == "1")//1=按发货日期
                {
                    sql.AppendLine(@"AND a.chk_date BETWEEN @filter_begdate AND @filter_enddate");
                }
                if (p.Get("filter_date").Value == "2")//2=按成交日期
                {
                    sql.AppendLine(@"AND a.sure_date BETWEEN @filter_begdate AND @filter_enddate");
                }
                if (p.Get("filter_date").Value == "3")//3=按缺货日期
                {
                    sql.AppendLine(@"AND a.out_date BETWEEN @filter_begdate AND @filter_enddate");
                }
            }

            //搜索内容
            if (p.CheckParameter("filter_search_text"))
            {
                if (p.Get("filter_search_text").Value != "")
                {
                    // Searches both depots by code and name, plus order_id, code and comment.
                    // Receiver name or mobile are matched through u_logistics rows whose code is
                    // the online order's order_id. Empty text adds nothing.
                    sql.AppendLine(@"
AND(b.depotid LIKE '%'+@filter_search_text+'%'
    OR b.s_name LIKE '%'+@filter_search_text+'%'
    OR c.depotid LIKE '%'+@filter_search_text+'%'
    OR c.s_name LIKE '%'+@filter_search_text+'%'
    OR a.order_id LIKE '%'+@filter_search_text+'%'
    OR a.id IN (
        SELECT t2.id
        FROM dbo.u_logistics AS t1
        INNER JOIN u_order_online AS t2 ON t1.code = t2.order_id
        WHERE t1.get_name LIKE '%'+@filter_search_text+'%' OR t1.get_mobile LIKE '%'+@filter_search_text+'%')
    OR a.code LIKE '%'+@filter_search_text+'%'
    OR a.comment LIKE '%'+@filter_search_text+'%'
)");
                }
            }

            pt.Sql = sql.ToString();
            pt.PrimaryKey = "cr_date desc,code";

            db.PageExecTempTable(pt, new
                {
                    filter_depot = p.Depot_Id,
                    filter_begdate = p.Get("filter_begdate").Value,
                    filter_enddate = p.Get("filter_enddate").Value,
                    filter_search_text = p.Get("filter_search_text").Value,
                    parent_id = p.Parent_Id
                });

            // Fills the page rows. znums sums u_ordersub_online quantities and d_znums sums
            // u_tmtake d_nums, both per online order id. Logistics is applied twice: first from
            // the row keyed by order_id, then from the row keyed by the online order's own id.
            // Example: when both rows exist, address fields and coordinates stay from the first,
            // while name, mobile and express fields come from the second.
            StringBuilder sql1 = new StringBuilder();
            // The final SELECT returns every u_order_online column plus the computed ones. It
            // joins back by id with a LEFT JOIN, so the page keeps its rows even if the base row
            // is gone.
            sql1.AppendLine(@"
--数量
UPDATE a SET a.znums = b.znums
FROM " + pt.MainTempTable + @" AS a
INNER JOIN (
    SELECT t1.code,SUM(t1.nums) AS znums
    FROM u_ordersub_online AS t1
    INNER JOIN " + pt.MainTempTable + @" AS t2 ON t1.code = t2.id 
    GROUP BY t1.code
) AS b ON a.id = b.code

--扫描数量
UPDATE a SET a.d_znums = b.d_nums
FROM " + pt.MainTempTable + @" AS a
INNER JOIN (
    SELECT t1.code,SUM(t1.d_nums) AS d_nums
    FROM u_tmtake AS t1
    INNER JOIN " + pt.MainTempTable + @" AS t2 ON t1.code = t2.id 
    GROUP BY t1.code
) AS b ON a.id = b.code

--会员id
UPDATE a SET a.vipuser_id = b.vipuser_id
FROM " + pt.MainTempTable + @" AS a
INNER JOIN dbo.u_order AS b ON a.order_id = b.id

--会员卡号、会员名称
UPDATE a SET a.vipcode = b.vipcode,a.vipname = b.name
FROM " + pt.MainTempTable + @" AS a
LEFT JOIN dbo.vip_user AS b ON a.vipuser_id = b.id

--物流信息(订单物流信息)
UPDATE a SET a.get_mobile = b.get_mobile,a.get_name = b.get_name,a.get_province = b.get_province,
             a.get_city = b.get_city,a.get_region = b.get_region,a.get_address = b.get_address,
             a.exp_name = b.exp_name,a.exp_number = b.exp_number,a.exp_weight = b.exp_weight,
             a.exp_extra = b.exp_extra,a.st_longitude = b.st_longitude,a.st_latitude = b.st_latitude
FROM " + pt.MainTempTable + @" AS a
INNER JOIN dbo.u_logistics AS b ON a.order_id = b.code

--物流信息(发货单物流信息)
UPDATE a SET a.get_mobile = b.get_mobile,a.get_name = b.get_name,
             a.exp_name = b.exp_name,a.exp_number = b.exp_number,a.exp_weight = b.exp_weight,
             a.exp_extra = b.exp_extra
FROM " + pt.MainTempTable + @" AS a
INNER JOIN dbo.u_logistics AS b ON a.id = b.code

SELECT a.*,
       tb.setdepotid,tb.setdepot_name,tb.depotid,tb.depot_name,tb.selltype,tb.znums,tb.d_znums,tb.vipcode,tb.vipname,
       tb.get_mobile,tb.get_name,tb.get_province,tb.get_city,tb.get_region,tb.get_address,
       tb.exp_name,tb.exp_number,tb.exp_weight,tb.exp_extra
FROM " + pt.MainTempTable + @" AS tb
LEFT JOIN dbo.u_order_online AS a ON tb.id = a.id
ORDER BY tb.sys_row_number");
            pt.Data = db.Query(sql1.ToString());
            return pt;
        }

        /// <summary>
        /// 线上订单-按sku配送
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderSub(DbBase db, string id)
        {
            // Lists the lines of one online order with the setdepot's k_num per SKU, read with
            // NOLOCK. SKUs without a b_stock row keep k_nums NULL. Lines are not grouped, so a SKU
            // on two lines appears twice.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.setdepot_id,a.depot_id,b.clothing_id,b.nums,NULL AS k_nums
INTO #temp
FROM dbo.u_order_online AS a 
INNER JOIN dbo.u_ordersub_online AS b ON a.id = b.code
WHERE a.id = @id

--更新库存
UPDATE a SET a.k_nums = b.k_num
FROM #temp a
INNER JOIN dbo.b_stock AS b(nolock) ON a.setdepot_id = b.depot_id AND a.clothing_id = b.clothing_id

SELECT b.clothingid,c.styleid,c.s_name AS style_name,d.colorid,d.colorname AS color_name,e.sizeid,a.nums,a.k_nums
FROM #temp as a
INNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id
INNER JOIN dbo.b_style AS c ON b.style_id = c.id
INNER JOIN dbo.b_color AS d ON b.color_id = d.id
INNER JOIN dbo.b_size AS e ON b.size_id = e.id
ORDER BY c.styleid,d.colorid,e.showorder,e.sizeid");
            return db.Query(sql.ToString(), new
            {
                id = id
            });
        }

        /// <summary>
        /// 线上订单-新增线上订单日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddOnLineOrderLog(DbBase db, object data)
        {
            // The data object must expose id, code, op_people, op_name, op_date and comment, which
            // map one to one onto the u_orderlog_online columns.
            var sql = new StringBuilder();
            sql.AppendLine(@"
INSERT INTO dbo.u_orderlog_online(id,code,op_people,op_name,op_date,comment)
SELECT @id,@code,@op_people,@op_name,@op_date,@comment");
            db.Execute(sql.ToString(), data);
        }

        /// <summary>
        /// 线上订单-收款方式列表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderSkfs(DbBase db, string id)
        {
            // Returns the payment rows of one online order with the lookup code and name from
            // view_skfs2. Rows whose skfs_id is absent from that view are not returned.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,a.code,a.skfs_id,b.lookid AS skfs_code,b.name AS skfs_name,a.sums,a.comment,a.cr_name,a.cr_date,a.byfcalc
FROM dbo.u_orderskfs_online AS a
INNER JOIN view_skfs2 AS b ON a.skfs_id = b.id
WHERE a.code = @id");
            return db.Query(sql.ToString(), new
            {
                id = id
            });
        }

        /// <summary>
        /// 线上订单-线上订单日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray QueryOnLineOrderLog(DbBase db, string id)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,code,a.op_people,a.op_name,a.op_date,a.comment 
FROM u_orderlog_online AS a 
WHERE a.code = @id");
            return db.Query(sql.ToString(), new
            {
                id = id
            });
        }

        /// <summary>
        /// 线上订单-发货通知(已发货)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        public void NoticeOnLineOrder(DbBase db, object data, object where)
        {
            db.Update("u_order_online", data, where);
        }

        /// <summary>
        /// 线上订单-发货确认前状态计算
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject ChkOnLineOrderRoute(DbBase db, string id)
        {
            // Recomputes the state of one outstock like the route list, with two differences. A
            // confirmed online order counts as 2 only when its out_sure is not 1, and only an
            // online order at -1 gives 3. The UPDATEs run in order, later ones overwriting earlier
            // ones, and an outstock already at -1 or -2 keeps that value. #temp is empty when the
            // id does not exist.
            return db.QueryItem(@"
IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT id,ISNULL(states,0) AS states,depot_id
INTO #temp
FROM dbo.u_orderoutstock 
WHERE id = @id

--已完成单据
UPDATE a SET a.states = 2
FROM #temp AS a
INNER JOIN (
	SELECT t1.outstockorder_id AS id
	FROM dbo.u_order_online AS t1 
	WHERE (ISNULL(t1.sure ,0) = 1 AND ISNULL(t1.out_sure ,0) != 1) OR ISNULL(states,0) = -2
) AS b ON a.id = b.id
WHERE ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2

--未完成单据
UPDATE a SET a.states = 1
FROM #temp AS a
INNER JOIN (
	SELECT t1.outstockorder_id AS id
	FROM dbo.u_order_online AS t1 
	WHERE ISNULL(t1.sure ,0) = 0 AND ISNULL(t1.out_sure ,0) != 1 AND ISNULL(states,0) != -2
) AS b ON a.id = b.id
WHERE ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2

--异常单据
UPDATE a SET a.states = 3
FROM #temp AS a
INNER JOIN (
	SELECT t1.outstockorder_id AS id
	FROM dbo.u_order_online AS t1 
	WHERE ISNULL(t1.states ,0) = -1
) AS b ON a.id = b.id
WHERE ISNULL(a.states, 0) != -1 AND ISNULL(a.states, 0) != -2

SELECT TOP 1 * FROM #temp", new { id = id });
        }

        /// <summary>
        /// 线上订单-发货确认前检验
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject ChkOnLineOrder(DbBase db, string id)
        {
            // Reads the whole u_order_online row with the given id.
            return db.QueryItem(@"SELECT * FROM dbo.u_order_online WHERE id = @id", new { id = id });
        }

        /// <summary>
        /// 线上订单-发货单补货配送主体
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray RefOnLineOrder(DbBase db, string id)
        {
            // Puts ordered and scanned quantities side by side for each SKU of one online order.
            // Ordered lines contribute nums with d_nums 0, and u_tmtake rows contribute d_nums
            // with nums 0. The UNION ALL is then grouped by code and SKU.
            StringBuilder sql = new StringBuilder();
            // id is the largest u_tmtake id for the SKU, because MAX ignores the NULL ids of
            // ordered lines; a SKU never scanned gets a new dbo.func_id() value. cy_nums is nums
            // minus d_nums, so 3 ordered and 1 scanned gives 2, and a scanned SKU that was not
            // ordered goes negative. clothingid is rebuilt by concatenating the style, color and
            // size codes, and xuhao numbers the rows in display order.
            sql.AppendLine(@"
WITH sub AS 
(
	SELECT ISNULL(MAX(id),dbo.func_id()) AS id,code,tb.clothing_id,SUM(nums) AS nums,
			SUM(tb.d_nums) AS d_nums,MAX(update_date) AS update_date
	FROM 
	(
		SELECT NULL AS id,a.code,a.clothing_id,a.nums,CAST(0 AS INT) AS d_nums,NULL AS update_date
		FROM dbo.u_ordersub_online a 
		WHERE a.code = @id
		UNION ALL 
		SELECT t1.id ,t1.code,t1.clothing_id,0,t1.d_nums,t1.update_date 
		FROM dbo.u_tmtake t1
		WHERE t1.code = @id
	) tb GROUP BY code,tb.clothing_id
)
SELECT ROW_NUMBER() OVER(ORDER BY cc.styleid,dd.colorid,ee.showorder,ee.sizeid) AS xuhao,
       aa.id,aa.code,aa.clothing_id,aa.nums,aa.d_nums,
       ISNULL(aa.nums,0)-ISNULL(aa.d_nums,0) AS cy_nums,cc.styleid,cc.s_name AS style_name,
       cc.helpid,cc.image_url,dd.colorid,dd.colorname AS color_name,ee.sizeid,
       cc.styleid+dd.colorid+ee.sizeid AS clothingid,
       cc.x_price,sp.s_name as st_supplier_name,aa.update_date
FROM sub AS aa 
LEFT JOIN dbo.b_clothing zz ON zz.id = aa.clothing_id
LEFT JOIN dbo.b_style cc ON zz.style_id=cc.id
LEFT JOIN dbo.b_color dd ON zz.color_id=dd.id
LEFT JOIN dbo.b_size ee ON zz.size_id=ee.id
LEFT JOIN dbo.b_supplier sp ON cc.supplier_id = sp.id
ORDER BY aa.code,cc.styleid,dd.colorid,ee.showorder,ee.sizeid;");
            return db.Query(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 线上订单-更新发货配送单状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        public void EditOnLineOrderRouteStates(DbBase db, object data, object where)
        {
            db.Update("u_orderoutstock", data, where);
        }

        /// <summary>
        /// 线上订单-更新线上订单状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        public void EditOnLineOrderStates(DbBase db, object data, object where)
        {
            db.Update("u_order_online", data, where);
        }

        /// <summary>
        /// 线上订单-编辑快递信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void EditLogistics(DbBase db, object data)
        {
            // Looks up the order_id of online order @id, then upserts the u_logistics row whose
            // code is that online order id. Sender fields come from the depot of the u_order,
            // get_id from the order-level logistics row, and the rest from data. When no u_order
            // matches, the MERGE source is empty and neither branch runs. An existing row has only
            // its get_id, receiver and express fields updated.
            db.Execute(@"
DECLARE @_order_id BIGINT
SELECT @_order_id = a.order_id
FROM u_order_online AS a
WHERE a.id = @id;

MERGE INTO dbo.u_logistics AS aa 
USING 
(
	SELECT dbo.func_id() AS id,
		   @id AS code,
		   CASE WHEN ISNULL(b.f_name,'')!='' THEN b.s_name ELSE b.f_name END AS set_company,
		   b.st_phone AS set_mobile,
		   b.st_lx_name AS set_name,
		   b.st_add AS set_address,
           c.get_id,
		   @get_mobile AS get_mobile,
		   @get_name AS get_name,
		   @get_region AS get_region,
		   @get_address AS get_address,
           @exp_name AS exp_name,
           @exp_number AS exp_number,
           @exp_weight AS exp_weight,
           @exp_extra AS exp_extra
	FROM dbo.u_order AS a
	INNER JOIN dbo.b_depot AS b ON a.depot_id = b.id
	LEFT JOIN dbo.u_logistics AS c ON a.id = c.code
	WHERE a.id = @_order_id
) AS bb ON aa.code = @id
WHEN NOT MATCHED THEN 
INSERT(id,code,set_date,cr_date,set_company,set_mobile,set_name,set_address,get_id,get_name,get_mobile,get_region,get_address,exp_name,exp_number,exp_weight,exp_extra)
VALUES(bb.id,bb.code,GETDATE(),GETDATE(),bb.set_company,bb.set_mobile,bb.set_name,bb.set_address,bb.get_id,bb.get_name,bb.get_mobile,bb.get_region,bb.get_address,bb.exp_name,bb.exp_number,bb.exp_weight,bb.exp_extra)
WHEN MATCHED THEN UPDATE SET aa.get_id = bb.get_id,aa.get_name = bb.get_name,aa.get_mobile = bb.get_mobile,aa.get_region = bb.get_region,aa.get_address = bb.get_address,aa.exp_name = bb.exp_name,aa.exp_number = bb.exp_number,aa.exp_weight = bb.exp_weight,aa.exp_extra = bb.exp_extra;", data);
        }

        /// <summary>
        /// 线上订单-协助人员下拉
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbArray GetEmpInfo(DbBase db, CloudParamEntity p)
        {
            // Returns all employees whose depot_id equals the caller's Depot_Id.
            var sql = new StringBuilder();
            sql.AppendLine(@"SELECT * FROM dbo.b_employe WHERE depot_id = @filter_depot");
            return db.Query(sql.ToString(), new { filter_depot = p.Depot_Id });
        }

        /// <summary>
        /// 线上订单-获取线上订单记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject GetOnLineOrder(DbBase db, string id)
        {
            // Returns one online order with the merchant ids of both depots, vipuser_id from its
            // u_order, and a label that compares the parentid of setdepot and depot. All joins are
            // INNER, so a missing depot or u_order yields no row.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT a.id,a.order_id,a.code,a.setdepot_id,a.depot_id,b.merchant_id AS setmerchant_id,c.merchant_id,
	   CASE WHEN b.parentid != c.parentid THEN '不同结算方' ELSE '相同结算方' END AS diff_merchant,
       d.vipuser_id,a.comment
FROM dbo.u_order_online AS a
INNER JOIN dbo.b_depot AS b ON a.setdepot_id = b.id
INNER JOIN dbo.b_depot AS c ON a.depot_id = c.id
INNER JOIN dbo.u_order AS d ON a.order_id = d.id
WHERE a.id = @id");
            return db.QueryItem(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 线上订单-获取款式信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="temp"></param>
        public void GetOnLineOrderSub(DbBase db, string id, string temp)
        {
            // Creates the temp table named by temp through SELECT INTO, so that table must not
            // exist yet. It holds one row per SKU and style of the online order, with summed nums,
            // costs and list prices from b_style, discount fixed at 1 and s_price equal to
            // x_price. These are the columns that AddMoveSub, AddMSellSub, InsertRetailSub,
            // AddOutIndentSetSub, AddSellSub and AddInventoryTzSub read from their temp argument.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"
SELECT b.clothing_id,c.style_id,SUM(b.nums) AS nums,AVG(d.j_cost) AS j_cost,AVG(d.j_price) AS j_price,
       AVG(d.x_price) AS x_price,AVG(CAST(1 AS NUMERIC(18,6))) AS discount,AVG(d.x_price) AS s_price,
       MAX(a.comment) AS comment
INTO " + temp + @"
FROM dbo.u_order_online AS a
INNER JOIN dbo.u_ordersub_online AS b ON a.id = b.code
INNER JOIN dbo.b_clothing AS c ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d ON c.style_id = d.id
WHERE a.id = @id
GROUP BY b.clothing_id,c.style_id");
            // The result of Query is discarded; the call is made for the SELECT INTO.
            db.Query(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 调拨单-新增主单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddMove(DbBase db, object data)
        {
            db.Insert("u_move", data);
        }

        /// <summary>
        /// 调拨单-新增款式数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="temp"></param>
        /// <param name="move_id"></param>
        /// <param name="p"></param>
        public void AddMoveSub(DbBase db, string temp, string move_id, CloudParamEntity p)
        {
            // Inserts the style rows first, one per style, with nums summed and a boxid of 'DS'
            // plus a five-digit row number in style_id order (DS00001, DS00002, ...). The size
            // rows then take style_code from those rows by joining on style_id and the same code,
            // so the two statements must run in this order. The get_ prices copy x_price, discount
            // and s_price unchanged.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_movestyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.x_price) AS get_x_price,MAX(a.discount) AS get_discount,MAX(a.s_price) AS get_s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO dbo.u_movesub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_movestyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = move_id });
        }

        /// <summary>
        /// 销售单-新增主单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddMSell(DbBase db, object data)
        {
            db.Insert("u_msell", data);
        }

        /// <summary>
        /// 销售单-新增款式数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="temp"></param>
        /// <param name="msell_id"></param>
        /// <param name="p"></param>
        public void AddMSellSub(DbBase db, string temp, string msell_id, CloudParamEntity p)
        {
            // Same two-step pattern as AddMoveSub, writing u_msellstyle and then u_msellsub for
            // the sale code.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_msellstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,
       MAX(a.s_price) AS s_price,MAX(a.x_price) AS get_x_price,MAX(a.discount) AS get_discount,MAX(a.s_price) AS get_s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_msellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_msellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = msell_id });
        }

        /// <summary>
        /// 零售记录-新增主单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data_retail"></param>
        public void AddRetail(DbBase db, object data_retail)
        {
            db.Insert("u_retail", data_retail);
        }

        /// <summary>
        /// 零售记录-新增款式数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="temp"></param>
        /// <param name="retail_id"></param>
        /// <param name="p"></param>
        public void InsertRetailSub(DbBase db, string temp, string retail_id, CloudParamEntity p)
        {
            // Same style-then-size pattern for a retail record. Each size row sets fcalcprice to
            // s_price and both fcalcsums and vipcentum to s_price × nums, so 2 units at 80 give
            // 160 for each.
            db.Execute(@"--款式明细
INSERT INTO dbo.u_retailstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_retailsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,fcalcprice,fcalcsums,vipcentum,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,
       a.j_price,a.x_price,a.discount,a.s_price,
       a.s_price AS fcalcprice,a.s_price * a.nums AS fcalcsums,a.s_price * a.nums AS vipcentum,a.comment
FROM " + temp + @" a
INNER JOIN u_retailstyle b ON a.style_id=b.style_id
WHERE b.code = @code;", new { code = retail_id });
        }

        /// <summary>
        /// 零售记录-新增店员
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data_emp"></param>
        public void InsertRetailEmp(DbBase db, object data_emp)
        {
            db.Insert("u_retailemp", data_emp);
        }

        /// <summary>
        /// 零售记录-新增付款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="cr_name"></param>
        /// <param name="sums"></param>
        public void InsertSkfs(DbBase db, string code, string cr_name, decimal sums)
        {
            // Adds one payment row for the view_skfs2 entry with id 2001. sums gets the passed
            // amount only when that entry's by_def is 1, and is NULL otherwise. If the view has no
            // such id, nothing is inserted.
            string sql = @"
INSERT INTO u_retailskfs(id,code,skfs_id,sums,cr_name,cr_date,byfcalc)
SELECT dbo.func_id(),@code,id,CASE by_def WHEN 1 THEN @sums ELSE null END,@cr_name,GETDATE(),byfcalc
FROM dbo.view_skfs2 AS a
WHERE a.id = 2001";
            db.Execute(sql, new { code = code, cr_name = cr_name, sums = sums });
        }

        /// <summary>
        /// Reads the whole u_retail row with the given id.
        /// </summary>
        public DbObject GetItem(DbFactory db, string id)
        {
            return db.QueryItem("select * from u_retail where id = @id", new { id = id });
        }

        /// <summary>
        /// 检查零售记录明细所有商品库存充足性
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckStock(DbFactory db, string id)
        {
            // Quantities are grouped by depot and SKU before the check. Example: two lines of 2
            // units for one SKU against k_num 3 give 4 - 3 = 1 > 0, so the result is true even
            // though each line alone would fit.
            var sql = new StringBuilder();
            // Returns true when at least one SKU needs more than it has in stock. An SKU with no
            // b_stock row is treated as having zero stock.
            sql.AppendLine(@"IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums 
INTO #temp
FROM dbo.u_retail AS a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
WHERE a.id = @id
GROUP BY a.depot_id,b.clothing_id

SELECT TOP 1 1
FROM #temp AS a
LEFT JOIN b_stock AS b(nolock) ON b.depot_id = a.depot_id AND b.clothing_id = a.clothing_id
WHERE ISNULL(a.nums,0) - ISNULL(b.k_num,0) > 0");
            return db.ExistsSql(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// True when a vip_user row with that id exists.
        /// </summary>
        public bool CheckVipUserInfo(DbBase db, string vipuser_id)
        {
            return db.ExistsSql("select top 1 1 from vip_user where id = @vipuser_id",
                new { vipuser_id = vipuser_id });
        }

        /// <summary>
        /// Inserts data as one vip_jfchange row; AddCentumSub below does the same for
        /// vip_jfchangesub.
        /// </summary>
        public void AddCentum(DbBase db, object data)
        {
            db.Insert("vip_jfchange", data);
        }

        public void AddCentumSub(DbBase db, object data)
        {
            db.Insert("vip_jfchangesub", data);
        }

        /// <summary>
        /// 更新积分扣减
        /// </summary>
        public void UpdateVipCentum(DbBase db, string id)
        {
            // Sets back to 0 on the u_retailsub row with that id.
            db.Update("u_retailsub", new { back = 0 }, new { id = id });
        }

        public void AddOutIndentSet(DbBase db, object data)
        {
            db.Insert("u_outindentset", data);
        }

        /// <summary>
        /// Same style-then-size pattern for the u_outindentset document, with box ids 'QH00001',
        /// 'QH00002' and so on.
        /// </summary>
        public void AddOutIndentSetSub(DbBase db, string temp, string id, CloudParamEntity p)
        {
            db.Execute(@"
--款式明细
INSERT INTO u_outindentsetstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'QH'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_outindentsetsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_outindentsetstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = id });
        }

        public DbArray GetTmLabel(DbBase db, string id)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            sql.AppendLine(@"
SELECT tmid AS tmcode,clothingid,clothing_id,nums
FROM @@dblabel..tm_formlist AS a
WHERE a.menuid = '2001029' AND a.code = @id");
            return sql.Query(new { id = id });
        }

        public void AddSell(DbBase db, object data)
        {
            db.Insert("u_sell", data);
        }

        /// <summary>
        /// Same style-then-size pattern for u_sellstyle and u_sellsub, also with 'QH' box ids.
        /// </summary>
        public void AddSellSub(DbBase db, string temp, string id, CloudParamEntity p)
        {
            db.Execute(@"
--款式明细
INSERT INTO u_sellstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'QH'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_sellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_sellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = id });
        }

        public void AddInventoryTz(DbBase db, object data)
        {
            db.Insert("u_inventory", data);
        }

        /// <summary>
        /// 盘点调整--零售补出
        /// </summary>
        /// <param name="db"></param>
        /// <param name="temp"></param>
        /// <param name="id"></param>
        /// <param name="p"></param>
        public void AddInventoryTzSub(DbBase db, string temp, string id, CloudParamEntity p)
        {
            // Writes the style and size rows of an inventory adjustment with quantities negated,
            // so a temp row of 2 units becomes -2. Style rows take 'XS' box ids and a fixed
            // comment, while size rows keep each temp row's own comment.
            db.Execute(@"
--款式明细
INSERT INTO u_inventorystyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'XS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,-1 * SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price),MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       '零售缺货扣减' AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_inventorysub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,-1 * a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_inventorystyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = id });
        }

        /// <summary>
        /// 线上订单配送单是否扫描完成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ChkOnLineOrderTake(DbBase db, string id)
        {
            StringBuilder sql = new StringBuilder();
            // Returns true while the summed u_tmtake d_nums is below the ordered total. Example: 5
            // ordered and 3 scanned gives true. With no scans at all, 0 < 5 is also true. An order
            // with no lines gives 0 < 0, which is false.
            sql.AppendLine(@"
DECLARE @d_nums INT,@znums INT
SELECT @d_nums = SUM(a.d_nums)
FROM dbo.u_tmtake AS a
WHERE a.code = @id

SELECT @znums = SUM(b.nums)
FROM dbo.u_order_online AS a
INNER JOIN u_ordersub_online AS b ON a.id = b.code 
WHERE a.id = @id

SELECT TOP 1 1
WHERE ISNULL(@d_nums, 0) < ISNULL(@znums, 0)");
            return db.ExistsSql(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 线上订单物流是否填写
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ChkOnLineOrderLogistics(DbBase db, string id)
        {
            StringBuilder sql = new StringBuilder();
            // True only when a u_logistics row keyed by the id has an exp_number that is not blank
            // after trimming spaces.
            sql.AppendLine(@"SELECT TOP 1 1 FROM dbo.u_logistics WHERE code = @id AND ISNULL(LTRIM(RTRIM(exp_number)) ,'') != ''");
            return db.ExistsSql(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 标签是否解绑
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public DbArray GetValues(DbBase db, object data, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            // Returns the label rows matching menuid, code and tmid, all three taken from the data
            // object.
            sql.AppendLine(@"select * from @@dblabel..tm_formlist where menuid = @menuid and code = @code and tmid=@tmid");
            return sql.Query(data);
        }

        public void AddTmList(DbBase db, object data, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            // Inserts one label row; data must carry all nine named values.
            sql.AppendLine(@"
INSERT INTO @@dblabel..tm_formlist(id,menuid,code,tmid,clothingid,clothing_id,nums,cr_name,cr_date)
SELECT @id,@menuid,@code,@tmid,@clothingid,@clothing_id,@nums,@cr_name,@cr_date");
            sql.Execute(data);
        }

        public void DelTmList(DbBase db, object data, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity(db);
            // Deletes every label row matching code, tmid and menuid taken from data.
            sql.AppendLine(@"delete from @@dblabel..tm_formlist where code = @code and tmid = @tmid and menuid = @menuid;");
            sql.Execute(data);
        }

        /// <summary>
        /// 线上订单-同单线上订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray GetOnLineOrderByOrder(DbBase db, string id)
        {
            StringBuilder sql = new StringBuilder();
            // Returns all online orders that share the order_id of the given one, the given one
            // included. An unknown id makes the subquery NULL and the result empty.
            sql.AppendLine(@"SELECT * FROM dbo.u_order_online WHERE order_id = (SELECT TOP 1 order_id FROM dbo.u_order_online WHERE id = @id)");
            return db.Query(sql.ToString(), new { id = id });
        }

        /// <summary>
        /// 线上订单-同单线上订单保存物流信息
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void SaveOnLineOrderLogisticsSub(DbBase db, object data)
        {
            StringBuilder sql = new StringBuilder();
            // Upserts the u_logistics row keyed by @order_id, not by an online order id. Sender
            // fields come from the depot of the order, and receiver fields and coordinates come
            // from data. An existing row has only get_id, receiver fields and coordinates
            // replaced, and express fields are not touched. With no u_order row the source is
            // empty and nothing changes.
            sql.AppendLine(@"
MERGE INTO dbo.u_logistics AS aa 
USING 
(
	SELECT dbo.func_id() AS id,
		   @order_id AS code,
		   CASE WHEN ISNULL(b.f_name,'')!='' THEN b.s_name ELSE b.f_name END AS set_company,
		   b.st_phone AS set_mobile,
		   b.st_lx_name AS set_name,
		   b.st_add AS set_address,
           @get_id AS get_id,
		   @get_mobile AS get_mobile,
		   @get_name AS get_name,
		   @get_region AS get_region,
		   @get_address AS get_address,
		   @st_longitude AS st_longitude,
		   @st_latitude AS st_latitude
	FROM dbo.u_order AS a
	INNER JOIN dbo.b_depot AS b ON a.depot_id = b.id
	WHERE a.id = @order_id
) AS bb ON aa.code = bb.code
WHEN NOT MATCHED THEN 
INSERT(id,code,set_date,cr_date,set_company,set_mobile,set_name,set_address,get_id,get_name,get_mobile,get_region,get_address,st_longitude,st_latitude)
VALUES(bb.id,bb.code,GETDATE(),GETDATE(),bb.set_company,bb.set_mobile,bb.set_name,bb.set_address,bb.get_id,bb.get_name,bb.get_mobile,bb.get_region,bb.get_address,bb.st_longitude,bb.st_latitude)
WHEN MATCHED THEN UPDATE SET aa.get_id = bb.get_id,aa.get_name = bb.get_name,aa.get_mobile = bb.get_mobile,aa.get_region = bb.get_region,aa.get_address = bb.get_address,aa.st_longitude = bb.st_longitude,aa.st_latitude = bb.st_latitude;");
            db.Execute(sql.ToString(), data);
        }
        #region 分享终端自动路由

        #region 公共部分
        #region 判断单据是否有占用记录
        /// <summary>
        /// 判断单据是否有占用记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_code"></param>
        /// <returns></returns>
        public bool ExistsZY(DbFactory db, string bill_code)
        {
            // True when any share record for the bill has itemname 'NEXT订单-占用', whatever its SKU.
            return db.ExistsSql(@"
SELECT TOP 1 1 from b_stock_share_records 
where bill_code=@bill_code AND itemname='NEXT订单-占用'", new { bill_code = bill_code });
        }
        #endregion
        #region 按照单据和sku判断是否有核减记录
        /// <summary>
        /// 按照单据和sku判断是否有核减记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_code"></param>
        /// <param name="clothing_id"></param>
        /// <returns></returns>
        public bool ExistsBillAndClothingIdHJ(DbFactory db, string bill_code, string clothing_id)
        {
            // The same lookup, narrowed to one SKU and the '核减' itemname;
            // ExistsBillAndClothingIdZY below does it for the '占用' itemname.
            return db.ExistsSql(@"
SELECT TOP 1 1 from b_stock_share_records 
where bill_code=@bill_code AND clothing_id=@clothing_id
AND itemname='NEXT订单-核减'
", new { bill_code = bill_code, clothing_id = clothing_id });
        }
        #endregion
        #region 按照单据和sku判断是否有占用记录
        /// <summary>
        /// 按照单据和sku判断是否有占用记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_code"></param>
        /// <param name="clothing_id"></param>
        /// <returns></returns>
        public bool ExistsBillAndClothingIdZY(DbFactory db, string bill_code, string clothing_id)
        {
            return db.ExistsSql(@"
SELECT TOP 1 1 from b_stock_share_records 
where bill_code=@bill_code AND clothing_id=@clothing_id
AND itemname='NEXT订单-占用'
", new { bill_code = bill_code, clothing_id = clothing_id });
        }
        #endregion
        #endregion

        #region 重新路由--获取店铺集合
        /// <summary>
        /// 重新路由--获取店铺集合
        /// </summary>
        /// <param name="db"></param>
        /// <param name="order_id"></param>
        /// <param name="outstockorder_id"></param>
        /// <returns></returns>
        public DbArray GetRejectItems(DbFactory db, string order_id, string outstockorder_id)
        {
            StringBuilder sql = new StringBuilder();
            // Returns each setdepot and SKU pair from online orders of this order and outstock
            // that carry out_sure 1. GROUP BY collapses repeats, so each pair appears once.
            sql.AppendLine(@"
--拒单过的店铺+sku
SELECT a.setdepot_id AS depot_id,b.clothing_id
FROM dbo.u_order_online AS a
INNER JOIN dbo.u_ordersub_online AS b ON a.id = b.code
WHERE a.order_id = @order_id AND a.outstockorder_id = @outstockorder_id AND ISNULL(a.out_sure, 0) = 1
GROUP BY a.setdepot_id,b.clothing_id;");

            return db.Query(sql.ToString(), new { order_id = order_id, outstockorder_id = outstockorder_id });
        }
        #endregion

        #region 零售自动路由

        #region 获取店铺集合
        /// <summary>
        /// 获取店铺集合
        /// </summary>
        /// <param name="db"></param>
        /// <param name="outstockorder_id"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DbArray GetDepots(DbFactory db, string outstockorder_id, string tableName)
        {
            // Reads the outstock's own depot_id so the candidate list can exclude it. Each
            // candidate is returned with two stock totals. p_num is the b_stock p_num summed over
            // the SKUs named in tableName, matched by clothingid. total_p_num sums p_num over
            // every SKU of the same styles. A depot without matching stock keeps 0 for both.
            DbObject @out = db.QueryItem("SELECT depot_id FROM u_orderoutstock WHERE id = @id", new { id = outstockorder_id });

            // Candidates must be flagged for stock sharing and ec_next_set, have ec_next_stock 1
            // or NULL, states 1 and positive coordinates. They must not be the outstock's depot or
            // a depot whose paramjson sets P1133 to 'true'. st_level comes from b_looksub code
            // '2007', and is 0 when absent. Depots with a confirmed inventory of d_type 0 or 1
            // dated today or later are removed, and so are those whose zmlockdate is today or
            // later. Example: a lock date of today gives tomorrow > today and removes the depot,
            // while yesterday gives today > today and keeps it.
            return db.Query(@"
--获取店铺参数，不被路由店铺
IF OBJECT_ID('tempdb..#temp_no_route') <> 0 DROP TABLE #temp_no_route
SELECT id AS depot_id
INTO #temp_no_route
FROM dbo.b_depot AS a
WHERE ISNULL((SELECT StringValue FROM [dbo].[parseJSON](ISNULL(paramjson,'{}')) WHERE Name = 'P1133'), 'false') = 'true'

--获取满足条件的仓店
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;
SELECT ISNULL(b.value_int,0) AS st_level,a.st_longitude,a.st_latitude,
       a.id AS depot_id,a.depotid,a.s_name AS depotname,0 AS p_num,0 AS total_p_num
INTO #data
FROM dbo.b_depot AS a
LEFT JOIN dbo.b_looksub AS b ON (a.st_level = b.name AND b.code = '2007')
WHERE ISNULL(a.stock_share_flag, 0) = 1 
AND ISNULL(a.ec_next_set, 0) = 1
AND ISNULL(a.ec_next_stock, 1) = 1
AND a.states = 1
AND ISNULL(a.st_longitude, -1) > 0
AND ISNULL(a.st_latitude, -1) > 0
AND a.id != @depot_id
AND a.id NOT IN (SELECT t1.depot_id FROM #temp_no_route AS t1)

--排除盘点的店铺
DELETE t1
FROM #data AS t1
INNER JOIN (
	SELECT a.depot_id
	FROM dbo.view_u_inventory AS a
	WHERE chk_sure > 0 AND CAST(ISNULL(set_date, '1900-01-01') AS DATE) >= CAST(GETDATE() AS DATE) AND d_type IN (0, 1)
) AS t2 ON t2.depot_id = t1.depot_id

--排除锁帐
DELETE t1
FROM #data AS t1
INNER JOIN (
	SELECT id AS depot_id
	FROM dbo.b_depot
	WHERE CAST(DATEADD(dd,1,ISNULL(zmlockdate,'1900-01-01')) AS DATE) > CAST(GETDATE() AS DATE)
) AS t2 ON t2.depot_id = t1.depot_id

UPDATE a SET a.p_num = b.p_num
FROM #data AS a
INNER JOIN (
	SELECT a.depot_id,SUM(ISNULL(a.p_num, 0)) AS p_num
	FROM dbo.b_stock AS a
	INNER JOIN (
		SELECT b.id AS clothing_id,b.clothingid
		FROM " + tableName + @" AS a
		INNER JOIN dbo.b_clothing AS b (NOLOCK) ON b.clothingid = a.clothingid
		GROUP BY b.id,b.clothingid
	) AS b ON b.clothing_id = a.clothing_id
	INNER JOIN #data AS c ON c.depot_id = a.depot_id
	GROUP BY a.depot_id
) AS b ON a.depot_id = b.depot_id

UPDATE a SET a.total_p_num = b.total_p_num
FROM #data AS a
INNER JOIN (
	SELECT a.depot_id,SUM(ISNULL(a.p_num, 0)) AS total_p_num
	FROM dbo.b_stock AS a
	INNER JOIN (
		SELECT s2.id AS clothing_id,s2.clothingid
        FROM (
		    SELECT t2.style_id
		    FROM " + tableName + @" AS t1
		    INNER JOIN dbo.b_clothing AS t2 (NOLOCK) ON t1.clothingid = t2.clothingid
		    GROUP BY t2.style_id
        ) AS s1
		INNER JOIN dbo.b_clothing AS s2 (NOLOCK) ON s1.style_id = s2.style_id
		GROUP BY s2.id,s2.clothingid
	) AS b ON b.clothing_id = a.clothing_id
	INNER JOIN #data AS c ON c.depot_id = a.depot_id
	GROUP BY a.depot_id
) AS b ON a.depot_id = b.depot_id

SELECT a.*
FROM #data AS a", new { depot_id = @out.GetString("depot_id") });
        }
        #endregion

        #region 获取集合
        /// <summary>
        /// 获取集合
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tableName"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public DbArray GetStockItems(DbFactory db, string tableName, int flag)
        {
            // Flag 0 returns the distinct depots that can cover every requested SKU, dropping any
            // depot where one SKU needs more than its p_num. Any other flag returns the whole
            // depot × SKU grid with both numbers. Example: needs of 2 for A and 1 for B against
            // p_num 3 and 0 drop the depot.
            string sql_item = "";

            if (flag == 0)
            {
                sql_item = @" 
select distinct a.depot_id from #data1 a
where a.depot_id not in(select aa.depot_id from #data1 aa where isnull(aa.nums,0)>isnull(aa.p_num,0)) ";
            }
            else
            {
                sql_item = @"
select a.depot_id,a.clothing_id,a.nums,a.p_num from #data1 a
";
            }

            // #data1 pairs every candidate depot with every SKU total through ON 1=1 and starts
            // p_num at 0. The MERGE copies p_num from view_b_stock where a row exists, so a depot
            // lacking a SKU keeps 0. The candidate filter here is only the flag, state and
            // coordinate part of GetDepots. tableName is inserted as text and must name a table
            // with clothingid and nums.
            string sql = string.Format(@"
IF OBJECT_ID('tempdb..#data')<>0 DROP TABLE #data;

--获取满足条件的店铺
select 
a.id as depot_id
into #data
from b_depot a
where ISNULL(a.stock_share_flag,0)=1 
and ISNULL(a.ec_next_set, 0)=1
and ISNULL(a.ec_next_stock,1)=1
and a.states=1
and isnull(a.st_longitude,-1)>0
and isnull(a.st_latitude,-1)>0

IF OBJECT_ID('tempdb..#data1')<>0 DROP TABLE #data1;
select a.*,b.clothing_id,b.nums,cast(0 as int) as p_num
into #data1
from #data a inner join 
(
    select bb.id as clothing_id,sum(CAST(aa.nums AS INT)) as nums 
    from {0} aa inner join b_clothing bb(nolock) on aa.clothingid=bb.clothingid
    group by bb.id
)b on 1=1

merge into #data1 aa
using(
    select a.depot_id,a.clothing_id,a.p_num
    from view_b_stock a 
    where exists(select 1 from #data mm where mm.depot_id=a.depot_id)
)bb on aa.depot_id=bb.depot_id and aa.clothing_id=bb.clothing_id
when matched then update set aa.p_num=bb.p_num;

{1}
", tableName, sql_item);

            return db.Query(sql, new { });
        }
        #endregion

        #region 获取分组集合
        /// <summary>
        /// 获取分组集合
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DbArray GetGroupSubs(DbFactory db, string tableName)
        {
            // Totals the rows of tableName per SKU, resolving clothingid to the b_clothing id and
            // casting nums to INT before summing. Rows whose clothingid has no b_clothing match
            // are dropped.
            string sql = string.Format(@"
select b.id as clothing_id,b.clothingid,sum(CAST(a.nums AS INT)) as nums
from {0} a inner join b_clothing b(nolock) on a.clothingid=b.clothingid
group by b.id,b.clothingid
", tableName);

            return db.Query(sql, new { });
        }
        #endregion

        #region 单据明细
        /// <summary>
        /// 单据明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void InsertOnlineSub(DbFactory db, object data)
        {
            db.Insert("u_ordersub_online", data);
        }
        #endregion

        #region 新增线上发货单
        /// <summary>
        /// 新增线上发货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="outstockorder_id"></param>
        /// <param name="setdepot_id"></param>
        public void InsertOnline(DbFactory db, string id, string outstockorder_id, string setdepot_id, string next_sell_code, string username, string orderonline_id)
        {
            // Creates one online order from an outstock. order_id, depot_id and d_type (NULL as 0)
            // are copied from u_orderoutstock. states and chk_sure are set to 1 with chk_date now,
            // code gets a new dbo.func_newid() value, and cz_id stores orderonline_id. When
            // outstockorder_id matches no row, nothing is inserted.
            string sql = @"
insert into u_order_online(id,states,d_type,code,order_id,outstockorder_id,setdepot_id,depot_id,next_sell_code,cr_date,cr_name,chk_sure,chk_date,cz_id)
select @id,1,isnull(a.d_type,0),dbo.func_newid(),a.order_id,@outstockorder_id,@setdepot_id,a.depot_id,@next_sell_code,getdate(),@username,1,getdate(),@orderonline_id
from u_orderoutstock a
where a.id=@outstockorder_id
";
            db.Execute(sql, new
            {
                id = id,
                outstockorder_id = outstockorder_id,
                setdepot_id = setdepot_id,
                next_sell_code = next_sell_code,
                username = username,
                orderonline_id = orderonline_id
            });
        }

        #endregion

        #region 新增路由日志
        /// <summary>
        /// 新增路由日志
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void InsertRouteLog(DbFactory db, object data)
        {
            db.Insert("s_route_log", data);
        }
        #endregion

        #region 更新零售记录状态
        /// <summary>
        /// 更新零售记录状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        public void UpdateOutStockOrder(DbFactory db, object data, object where)
        {
            db.Update("u_orderoutstock", data, where);
        }
        #endregion

        #region 更新线上订单状态
        /// <summary>
        /// 更新线上订单状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        public void UpdateOnlineOorder(DbFactory db, object data, object where)
        {
            db.Update("u_order_online", data, where);
        }
        #endregion
        #endregion

        #region 检查零售记录
        /// <summary>
        /// 检查零售记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbObject ChkOutstockOrder(DbBase db, string id)
        {
            // Reads the whole u_orderoutstock row with the given id.
            return db.QueryItem(@"
SELECT *
FROM dbo.u_orderoutstock WHERE id = @id


", new { id = id });
        }
        #endregion
        #region 退货零售部分

        #region 插入零售退单
        /// <summary>
        /// 插入零售退单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddReturnRetail(DbFactory db, object data)
        {
            db.Insert("u_retail", data);
        }
        #endregion

        #region 获取零售记录退货明细(整单退)
        /// <summary>
        /// 获取零售记录退货明细(整单退)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray GetOutStockOrderAllReturn(DbFactory db, string id, string retail_id)
        {
            // Builds the lines of a full return: every SKU quantity of the outstock, negated. Each
            // line is priced with the lowest of each price across that SKU's lines in the retail
            // record. vipcentum is the SKU's full summed vipcentum negated, not scaled by
            // quantity. fcalcsums is -nums × fcalcprice, so 2 units at 80 give -2 and -160. A SKU
            // missing from either side is dropped by the INNER JOIN.
            string sql = @"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
select a.clothing_id,sum(a.nums) as nums
into #data
from u_orderoutstocksub a
where a.code=@id
group by a.clothing_id

IF OBJECT_ID(N'tempdb.dbo.#data1') IS NOT NULL DROP TABLE #data1;
select a.clothing_id,sum(a.nums) as nums,min(a.j_cost) as j_cost,min(a.j_price) as j_price,
min(a.x_price) as x_price,min(a.discount) as discount,
min(a.s_price) as s_price,min(a.fcalcprice) as fcalcprice,sum(a.vipcentum) as vipcentum
into #data1
from u_retailsub a(nolock)
where a.code=@retail_id 
group by a.clothing_id

select a.clothing_id,-1*a.nums as nums,-1*b.vipcentum as vipcentum,
b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.fcalcprice,-1*a.nums*b.fcalcprice as fcalcsums 
from #data a inner join #data1 b on a.clothing_id=b.clothing_id

";
            return db.Query(sql, new { id = id, retail_id = retail_id });
        }
        #endregion

        #region 获取零售记录筛除不退的剩余额
        /// <summary>
        /// 获取零售记录筛除不退的剩余额
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="retail_id"></param>
        /// <returns></returns>
        public DbArray GetOutStockOrderFilterReturn(DbFactory db, string id, string retail_id)
        {
            // Works like the full return, but first subtracts per SKU what online orders of this
            // outstock hold with sure > 0 or states -2. SKUs left at 0 or below are then deleted.
            // Example: 3 units on the outstock with 1 already covered gives a return line of -2,
            // and fully covered SKUs vanish.
            string sql = @"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
select a.clothing_id,sum(a.nums) as nums
into #data
from u_orderoutstocksub a
where a.code=@id
group by a.clothing_id

--已发货明细
IF OBJECT_ID(N'tempdb.dbo.#data2') IS NOT NULL DROP TABLE #data2;
select b.clothing_id,sum(b.nums) as nums
into #data2
from u_order_online a inner join u_ordersub_online b on a.id=b.code
where a.outstockorder_id=@id and (a.sure>0 or a.states=-2)
group by b.clothing_id

merge into #data aa
using(
select * from  #data2 
) bb on aa.clothing_id=bb.clothing_id
when matched then update set aa.nums=isnull(aa.nums,0)-isnull(bb.nums,0);

delete from #data where nums<=0;

IF OBJECT_ID(N'tempdb.dbo.#data1') IS NOT NULL DROP TABLE #data1;
select a.clothing_id,sum(a.nums) as nums,min(a.j_cost) as j_cost,min(a.j_price) as j_price,
min(a.x_price) as x_price,min(a.discount) as discount,
min(a.s_price) as s_price,min(a.fcalcprice) as fcalcprice,sum(a.vipcentum) as vipcentum
into #data1
from u_retailsub a(nolock)
where a.code=@retail_id 
group by a.clothing_id

select a.clothing_id,-1*a.nums as nums,-1*b.vipcentum as vipcentum,
b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.fcalcprice,-1*a.nums*b.fcalcprice as fcalcsums 
from #data a inner join #data1 b on a.clothing_id=b.clothing_id

";
            return db.Query(sql, new { id = id, retail_id = retail_id });
        }
        #endregion

        #region 获取零售记录退货明细(已发货部分退)
        /// <summary>
        /// 获取零售记录退货明细(已发货部分退)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray GetOutStockOrderPartReturn(DbFactory db, string id, string retail_id)
        {
            // Takes the quantities from the single online order id instead of the outstock, then
            // negates them and prices them from the retail record as the other return queries do.
            string sql = @"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
select b.clothing_id,sum(b.nums) as nums
into #data
from u_order_online a inner join u_ordersub_online b on a.id=b.code
where a.id=@id
group by b.clothing_id

IF OBJECT_ID(N'tempdb.dbo.#data1') IS NOT NULL DROP TABLE #data1;
select a.clothing_id,sum(a.nums) as nums,min(a.j_cost) as j_cost,min(a.j_price) as j_price,
min(a.x_price) as x_price,min(a.discount) as discount,
min(a.s_price) as s_price,min(a.fcalcprice) as fcalcprice,sum(a.vipcentum) as vipcentum
into #data1
from u_retailsub a(nolock)
where a.code=@retail_id 
group by a.clothing_id

select a.clothing_id,-1*a.nums as nums,-1*b.vipcentum as vipcentum,
b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.fcalcprice,-1*a.nums*b.fcalcprice as fcalcsums 
from #data a inner join #data1 b on a.clothing_id=b.clothing_id

";
            return db.Query(sql, new { id = id, retail_id = retail_id });
        }
        #endregion

        #region 插入零售退单商品
        /// <summary>
        /// 插入零售退单商品
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tablename"></param>
        /// <param name="code">退单编号</param>
        public void AddReturnRetailStyle(DbFactory db, string tablename, string code)
        {
            // Adds one style row per style of the return set, with states 0, a new box id per row
            // and nums summed after casting to INT. With negated return quantities these totals
            // are negative. tablename must have clothing_id and nums.
            string sql = string.Format(@"
insert into u_retailstyle (id,states,code,boxid,style_id,nums)
select dbo.func_newid(),0,@code,dbo.func_newid(),b.style_id,sum(cast(a.nums as int)) as nums
from {0} a inner join b_clothing b(nolock) on a.clothing_id=b.id
group by b.style_id

", tablename);
            db.Execute(sql, new { code = code });
        }
        #endregion

        #region 插入零售退单商品明细
        /// <summary>
        /// 插入零售退单商品明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tablename"></param>
        /// <param name="code"></param>
        public void AddReturnRetailSub(DbFactory db, string tablename, string code)
        {
            // Adds the size rows, taking style_code from the style rows already written for this
            // code, so AddReturnRetailStyle must run first. Each row is marked back = 1 and keeps
            // the fcalcsums and vipcentum of the return set.
            string sql = string.Format(@"
insert into u_retailsub (id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,fcalcprice,fcalcsums,back,vipcentum)
select dbo.func_newid(),@code,c.id,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.fcalcprice,a.fcalcsums,1,a.vipcentum
from {0} a inner join b_clothing b(nolock) on a.clothing_id=b.id
inner join u_retailstyle c(nolock) on b.style_id=c.style_id
where c.code=@code
", tablename);

            db.Execute(sql, new { code = code });
        }
        #endregion

        #region 插入零售退单结算方式
        /// <summary>
        /// 插入零售退单结算方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="old_code"></param>
        /// <param name="tablename"></param>
        public void AddReturnRetailSkfs(DbFactory db, string code, string old_code, string tablename)
        {
            // Splits the return total across the original payment methods in proportion to their
            // sums, rounding each share to two decimals. The row with the largest id then gets the
            // total minus the other shares, so the rows add up exactly. Example: a total of -100
            // over payments of 100 and 200 gives -33.33 and -66.67.
            string sql = string.Format(@"
declare @total_sums decimal(18,2);
select @total_sums=sum(cast(a.fcalcsums as decimal(18,2))) from {0} a;

declare @old_sums decimal(18,2);
select @old_sums=sum(sums) from u_retailskfs where code=@old_code;

insert into u_retailskfs (id,code,skfs_id,sums,byfcalc)
select dbo.func_newid(),@code,a.skfs_id,cast((a.sums*@total_sums/@old_sums) as decimal(18,2)),1
from u_retailskfs a 
where a.code=@old_code

declare @max_id bigint;
declare @else_sums decimal(18,2);
select @max_id=max(id) from u_retailskfs a where a.code=@code;
select @else_sums=sum(a.sums) from u_retailskfs a where a.code=@code and a.id!=@max_id;

update a set a.sums=@total_sums-isnull(@else_sums,0) from u_retailskfs a where a.code=@code and a.id=@max_id;

", tablename);
            db.Execute(sql, new { code = code, old_code = old_code });
        }
        #endregion

        #region 插入零售退单店员
        /// <summary>
        /// 插入零售退单店员
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="old_code"></param>
        /// <param name="tablename"></param>
        public void AddReturnRetailEmp(DbFactory db, string code, string old_code, string tablename)
        {
            // Prorates the original staff shares in the same way, and the row with the largest id
            // takes the rounding remainder.
            string sql = string.Format(@"
declare @total_sums decimal(18,2);
select @total_sums=sum(cast(a.fcalcsums as decimal(18,2))) from {0} a;

declare @old_sums decimal(18,2);
select @old_sums=sum(sums) from u_retailemp where code=@old_code;

insert into u_retailemp (id,code,emp_id,sums)
select dbo.func_newid(),@code,a.emp_id,cast((a.sums*@total_sums/@old_sums) as decimal(18,2))
from u_retailemp a 
where a.code=@old_code

declare @max_id bigint;
declare @else_sums decimal(18,2);
select @max_id=max(id) from u_retailemp a where a.code=@code;
select @else_sums=sum(a.sums) from u_retailemp a where a.code=@code and a.id!=@max_id;

update a set a.sums=@total_sums-isnull(@else_sums,0) from u_retailemp a where a.code=@code and a.id=@max_id;

", tablename);
            db.Execute(sql, new { code = code, old_code = old_code });
        }
        #endregion

        #region 更新零售记录退单修改状态
        /// <summary>
        /// 更新零售记录退单修改状态
        /// </summary>
        /// <param name="db"></param>
        /// <param name="old_code"></param>
        /// <param name="tablename"></param>
        public int UpdateOldRetailsubBack(DbFactory db, string old_code,string tablename)
        {
            // Sets back = 1 on every line of the original retail record whose SKU appears in
            // tablename, whatever quantity is returned. Returns the value of DbFactory.Execute.
            return db.Execute(@"
update a set a.back=1 from u_retailsub a inner join " + tablename + @" b on a.clothing_id=b.clothing_id where a.code=@old_code;
", new { old_code = old_code });
        }

        #endregion
        #endregion

        #region 盘点调整零售补出
        /// <summary>
        /// 盘点调整零售补出
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddInventory(DbFactory db, object data)
        {
            db.Insert("u_inventory", data);
        }

        /// <summary>
        /// 盘点调整零售补出款式部分
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="tablename"></param>
        public void AddInventoryStySub(DbFactory db, string code, string tablename)
        {
            // Writes inventory adjustment rows from tablename. Every style row gets the same box
            // id 'L00001', costs and prices from b_style, discount 1 and s_price equal to x_price.
            // Size rows find their style row through style_id and this code. All joins are LEFT,
            // so a SKU missing from b_clothing still produces rows, with NULL style data.
            string sql= string.Format(@"
insert into u_inventorystyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price)
select dbo.func_newid(),@code,'L00001',b.style_id,SUM(cast(a.nums as int)),c.j_cost,c.j_price,c.x_price,1,c.x_price
from {0} a(nolock) 
left join b_clothing b(nolock) on a.clothing_id=b.id
left join b_style c(nolock) on b.style_id=c.id
group by b.style_id,c.j_cost,c.j_price,c.x_price,c.x_price

insert into u_inventorysub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price)
select dbo.func_newid(),@code,d.id,a.clothing_id,a.nums,c.j_cost,c.j_price,c.x_price,1,c.x_price
from {0} a(nolock) 
left join b_clothing b(nolock) on a.clothing_id=b.id
left join b_style c(nolock) on b.style_id=c.id
left join u_inventorystyle d(nolock) on (c.id=d.style_id and d.code=@code)
", tablename);
            db.Execute(sql, new { code = code });
        }
        #endregion

        #region 调拨计划单
        /// <summary>
        /// 调拨计划单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="data"></param>
        public void AddMovePlan(DbFactory db, object data)
        {
            db.Insert("u_moveplan", data);
        }

        /// <summary>
        /// 调拨计划单款式数量
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <param name="clothing_id"></param>
        /// <param name="nums"></param>
        public void AddMovePlanSub(DbFactory db, string code, string clothing_id, int nums)
        {
            // Adds a SKU quantity to a move plan. The first MERGE creates the style row when the
            // plan lacks that style, and the second either inserts the SKU line or adds to its
            // quantity, so calls with 2 and then 3 leave 5. The style row must exist before the
            // second MERGE, which finds style_code through it.
            string sql = string.Format(@"
merge into u_moveplanstyle aa
using(
select a.id as clothing_id,a.style_id from b_clothing a(nolock) where a.id=@clothing_id
)bb on aa.code=@code and aa.style_id=bb.style_id
when not matched then insert(id,boxid,code,style_id)
values(dbo.func_newid(),dbo.func_newid(),@code,bb.style_id);

merge into u_moveplansub aa
using(
    select a.id as clothing_id,a.style_id,b.id as style_code
    from b_clothing a(nolock) inner join u_moveplanstyle b(nolock) on (b.code=@code and a.style_id=b.style_id)
    where a.id=@clothing_id
)bb on aa.code=@code and aa.style_code=bb.style_code and aa.clothing_id=bb.clothing_id
when not matched then insert(id,code,style_code,clothing_id,nums)
values(dbo.func_newid(),@code,bb.style_code,bb.clothing_id,@nums)
when matched then update set aa.nums=isnull(aa.nums,0)+@nums;

");
            db.Execute(sql, new
            {
                code = code,
                clothing_id = clothing_id,
                nums = nums
            });
        }
        #endregion

        #region 集合获取
        /// <summary>
        /// 集合获取
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray QueryOutStockOrderSub(DbFactory db, string code)
        {
            // Summarises outstock lines per clothingid. x_price is the lowest list price, s_price
            // is the quantity-weighted selling price spsums / nums, and discount is s_price /
            // x_price. Example: 2 units at 80 and 1 at 90 with a list price of 100 give spsums
            // 250, s_price 83.333333 and discount 0.833333. NULLIF turns a zero divisor into NULL
            // instead of an error.
            var sql = @"

IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;

select b.clothingid,sum(a.nums) as nums,min(a.x_price) as x_price,
sum(a.x_price*a.nums) as xpsums,CAST(0 AS DECIMAL(18,6)) as s_price,
sum(a.s_price*a.nums) as spsums,CAST(0 AS DECIMAL(18,6)) as discount
into #data
from u_orderoutstocksub a inner join b_clothing b(nolock) on a.clothing_id=b.id
where a.code=@code
group by b.clothingid

update a set a.s_price=a.spsums/NULLIF(a.nums,0) from #data a;
update a set a.discount=a.s_price/NULLIF(a.x_price,0) from #data a;

select * from #data;

";
            return db.Query(sql, new { code = code });
        }
        #endregion
        #endregion
    }
}
