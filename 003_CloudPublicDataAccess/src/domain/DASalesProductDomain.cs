/*
 * Reads retail orders and sales-promotion setup from SQL Server and writes promotion results back,
 * one SQL batch per method. Every method takes the caller's DbBase, builds the statement text
 * (fixed, or assembled with StringBuilder when flags or an optional VIP type add clauses) and
 * passes an anonymous object whose property names match the @ placeholders. Reads cover the order
 * header and lines, programmes (u_salespro) with their activities (u_salespro_act), depot and
 * VIP-type links, and each activity's main, assist and give style lists. Writes go to u_ordersub,
 * u_order and the u_ordersales* tables. The class holds no fields, so no state is shared between
 * calls and the code imposes no call order.
 */
using System;
using System.Linq;
using System.Text;

namespace Cloud.Public.DataAccess.domain
{
    /// <summary>
    /// Works only through the DbBase handed to each method, so one instance can be used with
    /// whichever DbBase the caller supplies; nothing is cached between calls.
    /// </summary>
    public class DASalesProductDomain
    {
        #region 订单信息

        /// <summary>
        /// 获取订单主表信息
        /// </summary>
        /// <param name="order_id">订单编号</param>
        public DbObject GetOrderInfos(DbBase db, string order_id)
        {
            // Returns the order header plus the VIP type of its VIP user. The derived table vt
            // links vip_user to vip_cardvip to vip_type, and the LEFT JOIN keeps the order even
            // when it has no VIP user or the user's card has no type; vip_typeid and vip_name are
            // then NULL. Only the row whose [order].id equals order_id qualifies.
            string sql = @"SELECT   [order].id ,
                                    [order].states ,
                                    [order].code ,
                                    [order].bill ,
                                    [order].selltype ,
                                    [order].d_type ,
                                    [order].depot_id ,   --店铺编号
                                    [order].vipuser_id , --用户VIP编号
                                    vt.vip_typeid ,      --用户VIP类型编号
                                    vt.vip_name
                        FROM     u_order AS [order]
                                    LEFT JOIN (   SELECT vt.id AS vip_typeid ,
                                                        vt.name AS vip_name ,
                                                        vu.id AS vip_userid
                                                FROM   vip_user AS vu
                                                        INNER JOIN vip_cardvip AS vc ON vc.id = vu.vipcard_id
                                                        INNER JOIN vip_type AS vt ON vt.id = vc.viptype_id ) AS vt ON vt.vip_userid = [order].vipuser_id
                        WHERE    [order].id = @order_id
                        ORDER BY id ASC;";
            // order_id travels in the anonymous object and is referenced as @order_id, the pattern
            // every method here follows; renaming the property means renaming the placeholder too,
            // or the parameter no longer binds.
            return db.Single(sql, new { order_id = order_id });
        }

        /// <summary>
        /// 获取订单子表信息
        /// </summary>
        /// <param name="order_id">订单编号</param>
        public DbArray GetOrderSubList(DbBase db, string order_id)
        {
            // Lines are found through ordersub.code, which is compared with the same order_id
            // value that GetOrderInfos compares with u_order.id. Every line of the order comes
            // back whatever its states value, sorted by style_id so lines of one style arrive next
            // to each other.
            StringBuilder sql = new StringBuilder(@"SELECT   ordersub.id ,
                                                             ordersub.states ,
                                                             ordersub.code ,
                                                             ordersub.clothing_id ,
                                                             ordersub.style_id ,
                                                             ordersub.color_id ,
                                                             ordersub.nums ,
                                                             ordersub.j_cost ,
                                                             ordersub.j_price ,
                                                             ordersub.x_price ,
                                                             ordersub.discount ,
                                                             ordersub.s_price ,
                                                             ordersub.fcalcprice ,
                                                             ordersub.fssums ,
                                                             ordersub.fcalcsums ,
                                                             ordersub.back ,
                                                             ordersub.vipcentum ,
                                                             ordersub.vipdiscount ,
                                                             ordersub.vips_price ,
                                                             ordersub.salex_price ,
                                                             ordersub.salediscount ,
                                                             ordersub.sales_price ,
                                                             ordersub.comment ,
                                                             ordersub.cr_name ,
                                                             ordersub.cr_date
                                                    FROM     u_ordersub AS ordersub
                                                    WHERE    ordersub.code = @order_id
                                                    ORDER BY ordersub.style_id ASC;");
            // The StringBuilder holds one fixed literal, so ToString yields exactly that text;
            // nothing is appended.
            return db.Query(sql.ToString(), new { order_id = order_id });
        }

        /// <summary>
        /// 根据订单编号获取用户VIP类型
        /// </summary>
        public DbArray GetUserVipTypeByOrderId(DbBase db, string order_id)
        {
            // Walks order to vip_user to vip_cardvip with INNER JOINs, so an order without a VIP
            // user, or whose user has no card row, yields no row at all rather than a NULL type.
            // Only viptype_id is returned.
            StringBuilder sql = new StringBuilder(@"SELECT   vip_card.viptype_id
                                                    FROM     u_order AS [order]
                                                             INNER JOIN vip_user AS vip_user ON vip_user.id = [order].vipuser_id
                                                             INNER JOIN vip_cardvip AS vip_card ON vip_card.id = vip_user.vipcard_id
                                                    WHERE    [order].id = @order_id
                                                    ORDER BY [order].id ASC;");
            // No rows means the order id is unknown or the order lacks a VIP user with a card; the
            // type itself is read from vip_cardvip, not vip_type.
            return db.Query(sql.ToString(), new { order_id = order_id });
        }

        #endregion

        #region 促销活动

        /// <summary>
        /// 根据门店编号和结果促销活动编号查找活动信息表
        /// </summary>
        /// <param name="activity_id">促销活动</param>
        public DbArray GetSalesActivityList(DbBase db, string activity_id, string depot_id)
        {
            // Finds an activity row for one depot: the programme must have states = 2, the
            // activity id must equal activity_id, and the programme must be linked to depot_id
            // through u_salespro_depot. Programme and activity dates come back under separate
            // aliases (programme_* and activity_*) because both tables use the same column names.
            // No date or time condition is applied; the window columns are only returned. A
            // programme linked to the same depot more than once returns the row once per link.
            StringBuilder sql = new StringBuilder(@"SELECT   sales.states ,
                                                             sales.code ,
                                                             sales.selltype ,
                                                             sales.sales_name ,
                                                             sales.sales_type ,
                                                             sales.begdate AS programme_begdate ,
                                                             sales.enddate AS programme_enddate ,
                                                             sales_act.id ,
                                                             sales_act.boxid ,
                                                             sales_act.act_id ,
                                                             sales_act.act_name ,
                                                             sales_act.act_params ,
                                                             sales_act.byparam ,
                                                             sales_act.byallstyle ,
                                                             sales_act.byallassistyle ,
                                                             sales_act.byallgivestyle ,
                                                             sales_act.byallvipuser ,
                                                             sales_act.bydateset ,
                                                             sales_act.bytimeset ,
                                                             sales_act.byvip_discount ,
                                                             sales_act.byvip_centum ,
                                                             sales_act.begdate AS activity_begdate ,
                                                             sales_act.enddate AS activity_enddate ,
                                                             sales_act.begintime AS activity_begtime ,
                                                             sales_act.endtime AS activity_endtime
                                                    FROM     u_salespro AS sales
                                                             INNER JOIN u_salespro_act AS sales_act ON sales.id = sales_act.code
                                                             INNER JOIN u_salespro_depot AS sales_depot ON sales_depot.code = sales.id
                                                    WHERE    sales.states = 2
                                                             AND sales_act.id = @activity_id
                                                             AND sales_depot.depot_id = @depot_id
                                                    ORDER BY sales_act.id DESC;");
            // Both values are bound by name; an activity_id or depot_id with no matching row
            // simply yields an empty result.
            return db.Query(sql.ToString(), new { activity_id = activity_id, depot_id = depot_id });
        }

        /// <summary>
        /// 获取促销的方案信息
        /// </summary>
        /// <param name="depot_id">门店编号</param>
        /// <param name="viptype_id">用户VIP类型编号</param>
        public DbArray GetSalesProgrammeList(DbBase db, string depot_id, string viptype_id)
        {
            // The statement is assembled in pieces because the VIP-type column, join and filter
            // are added only when viptype_id has text; the three checks below must stay in step,
            // or the SQL refers to the sales_viptype alias without joining it.
            StringBuilder sql = new StringBuilder();
            // This fragment ends with a comma: the next piece is either the optional viptype_id
            // column or sales_depot.depot_id, so the select list stays valid in both cases.
            sql.Append(@"SELECT   sales.id AS sales_id ,
                                                             sales.states ,
                                                             sales.runstate ,
                                                             sales.code ,
                                                             sales.selltype ,
                                                             sales.sales_name ,
                                                             sales.sales_type ,
                                                             sales.sales_run_type ,
                                                             sales.begdate AS programme_begdate ,
                                                             sales.enddate AS programme_enddate ,
                                                             sales.comment ,
                                                             sales_act.id ,
                                                             sales_act.boxid ,
                                                             sales_act.act_id ,
                                                             sales_act.act_name ,
                                                             sales_act.act_params ,
                                                             sales_act.byparam ,
                                                             sales_act.bygive ,
                                                             sales_act.byassist ,
                                                             sales_act.byticket ,
                                                             sales_act.bychangeprice ,
                                                             sales_act.byallstyle ,
                                                             sales_act.byallassistyle ,
                                                             sales_act.byallgivestyle ,
                                                             sales_act.byallvipuser ,
                                                             sales_act.bydateset ,
                                                             sales_act.bytimeset ,
                                                             sales_act.byvip_discount ,
                                                             sales_act.byvip_centum ,
                                                             sales_act.begdate AS activity_begdate ,
                                                             sales_act.enddate AS activity_enddate ,
                                                             sales_act.begintime AS activity_begtime ,
                                                             sales_act.endtime AS activity_endtime ,");
            // A whitespace-only viptype_id counts as absent, the same as null or empty.
            if (!string.IsNullOrWhiteSpace(viptype_id))
            {
                // Append adds no line break, so each fragment depends on its own leading spaces to
                // stay separated from the token before it.
                sql.Append(@"                                  sales_viptype.viptype_id ,");
            }
            // NOWDATE and NOWTIME repeat the server's current date-time and its hh:mi:ss text
            // (CONVERT style 08) in every row, so each row carries the database clock's reading
            // alongside the activity windows.
            sql.Append(@"                                    sales_depot.depot_id,
                                                             GETDATE() AS NOWDATE,
                                                             CONVERT(VARCHAR(100), GETDATE(), 08) AS NOWTIME
                                                    FROM     u_salespro AS sales
                                                             INNER JOIN u_salespro_act AS sales_act ON sales_act.code = sales.id
                                                             INNER JOIN dbo.u_salespro_depot AS sales_depot ON sales_depot.code = sales.id");
            // With a VIP type, the INNER JOIN to u_salespro_viptype drops every activity that has
            // no VIP-type rows; without one, activities are returned regardless of VIP
            // restrictions.
            if (!string.IsNullOrWhiteSpace(viptype_id))
            {
                // An activity linked to several VIP types joins once per type row; the condition
                // appended below keeps only the row for the requested type.
                sql.Append(@"                                  INNER JOIN dbo.u_salespro_viptype AS sales_viptype ON sales_viptype.salesact_id = sales_act.id");
            }
            // The "--" inside the string comments out only the rest of its physical line; the
            // verbatim string's line break ends it, so the depot condition on the next line still
            // applies. A fragment appended onto that same line would be swallowed by the comment.
            sql.Append(@"                           WHERE    --sales.sure > 0 AND 
                                                             sales_depot.depot_id = @depot_id");
            // Must mirror the two earlier checks, since @viptype_id is compared through the
            // sales_viptype alias joined above.
            if (!string.IsNullOrWhiteSpace(viptype_id))
            {
                // Example: viptype_id "3" keeps only activities with a u_salespro_viptype row for
                // type 3; rows of the same activity for other types are discarded here.
                sql.Append(@"                                  AND sales_viptype.viptype_id = @viptype_id");
            }
            // Sorted by boxid ascending. Apart from the depot and the optional VIP type there is
            // no status or date condition, so every activity of every programme linked to the
            // depot comes back.
            sql.Append(@"                           ORDER BY sales_act.boxid ASC;");
            // viptype_id is always sent, even when the SQL text contains no @viptype_id
            // placeholder to reference it.
            return db.Query(sql.ToString(), new { depot_id = depot_id, viptype_id = viptype_id });
        }

        /// <summary>
        /// 获取是否属于组合款
        /// </summary>
        public DbObject GetIsCombinationStyle(DbBase db, string salessub_id)
        {
            // Returns only act_params for the activity whose id equals salessub_id; nothing in the
            // SQL inspects its content.
            StringBuilder sql = new StringBuilder(@"SELECT act_params
                                                    FROM   u_salespro_act
                                                    WHERE  id = @salessub_id;");
            // An unknown salessub_id matches no row.
            return db.Single(sql.ToString(), new { salessub_id = salessub_id });
        }

        /// <summary>
        /// 获取主款式列表
        /// </summary>
        public DbArray GetMainStyleList(DbBase db, string salessub_id, string order_id, bool bydateset, bool bytimeset)
        {
            // Returns the order lines that count as main styles for activity salessub_id. The
            // batch first counts the activity's include list (u_salespro_style into @sOs) and
            // exclude list (u_salespro_stylex into @sOx). A non-empty include list wins: only
            // lines whose style_id and clothing_id both appear in it are returned. Otherwise a
            // non-empty exclude list returns all the other lines. With both lists empty neither
            // SELECT runs and the batch produces no result set. This literal is left open; later
            // Appends add the date filters and close each branch.
            StringBuilder sql = new StringBuilder(@"
                                DECLARE @sOs INT , --是否有主款数据
                                        @sOx INT;  --是否有主款-排除款数据

                                SELECT @sOs = COUNT(1)
                                FROM   u_salespro_style
                                WHERE  salesact_id = @salessub_id;

                                SELECT @sOx = COUNT(1)
                                FROM   u_salespro_stylex
                                WHERE  salesact_id = @salessub_id;

                                IF ( @sOs > 0 )
                                    BEGIN
                                        --促销主款式列表	取主款式
                                        SELECT ordersub.id ,
                                               ordersub.states ,
                                               ordersub.code ,
                                               ordersub.clothing_id ,
                                               ordersub.style_id ,
                                               ordersub.color_id ,
                                               ordersub.nums ,
                                               ordersub.j_cost ,
                                               ordersub.j_price ,
                                               ordersub.x_price ,
                                               ordersub.discount ,
                                               ordersub.s_price ,
                                               ordersub.fcalcprice ,
                                               ordersub.fssums ,
                                               ordersub.fcalcsums ,
                                               ordersub.back ,
                                               ordersub.vipcentum ,
                                               ordersub.vipdiscount ,
                                               ordersub.vips_price ,
                                               ordersub.salex_price ,
                                               ordersub.salediscount ,
                                               ordersub.sales_price ,
                                               ordersub.comment ,
                                               ordersub.cr_name ,
                                               ordersub.cr_date
                                        FROM   u_ordersub AS ordersub ,
                                               u_salespro AS sales ,
                                               u_salespro_act AS sales_act ,
                                               u_salespro_style AS sales_style
                                        WHERE  sales_style.salesact_id = sales_act.id
                                               AND sales_act.code = sales.id
                                               AND ordersub.style_id = sales_style.style_id
                                               AND ordersub.clothing_id = sales_style.clothing_id");
            // Date filters follow the activity's flags. Neither flag set: the programme's begdate
            // and enddate must enclose the current server time. bydateset: the activity's own
            // begdate and enddate are used instead. bytimeset: the activity's begintime and
            // endtime must enclose the current time of day. With both flags true the activity date
            // and time checks both apply and the programme window is not checked at all.
            if (!(bydateset || bytimeset))
            {
                // Both bounds are inclusive and are compared with the full current date-time from
                // GETDATE().
                sql.Append(@"                  AND sales.begdate <= GETDATE()
                                               AND sales.enddate >= GETDATE()");
            }
            // Activity-level dates replace the programme dates whenever bydateset is true, whether
            // or not bytimeset is also set.
            if (bydateset)
            {
                // Same inclusive bounds as the programme check, read from sales_act instead of
                // sales.
                sql.Append(@"                  AND sales_act.begdate <= GETDATE()
                                               AND sales_act.enddate >= GETDATE()");
            }
            // Time-of-day window, added independently of whichever date check applies.
            if (bytimeset)
            {
                // CONVERT style 08 renders the current time as hh:mi:ss text. Example: at 14:05:10
                // an activity with begintime 09:00:00 and endtime 18:00:00 passes; at 18:30:00 it
                // fails the endtime bound. Both bounds must hold at once, so begintime has to be
                // no later than endtime for any moment to pass.
                sql.Append(@"                  AND sales_act.begintime <= CONVERT(VARCHAR(100), GETDATE(), 08)
                                               AND sales_act.endtime >= CONVERT(VARCHAR(100), GETDATE(), 08)");
            }
            // Closes the include branch by restricting it to this activity and this order, ends
            // its BEGIN block and opens the exclude branch, whose NOT EXISTS subquery is left open
            // for the date filters that follow.
            sql.Append(@"                      AND sales_act.id = @salessub_id
                                               AND ordersub.code = @order_id;
            END;
            ELSE IF (@sOx > 0)
                     BEGIN
                         --促销主款式列表  取排除款式
                         SELECT ordersub.id,
                                ordersub.states,
                                ordersub.code,
                                ordersub.clothing_id,
                                ordersub.style_id,
                                ordersub.color_id,
                                ordersub.nums,
                                ordersub.j_cost,
                                ordersub.j_price,
                                ordersub.x_price,
                                ordersub.discount,
                                ordersub.s_price,
                                ordersub.fcalcprice,
                                ordersub.fssums,
                                ordersub.fcalcsums,
                                ordersub.back,
                                ordersub.vipcentum,
                                ordersub.vipdiscount,
                                ordersub.vips_price,
                                ordersub.salex_price,
                                ordersub.salediscount,
                                ordersub.sales_price,
                                ordersub.comment,
                                ordersub.cr_name,
                                ordersub.cr_date
                         FROM   u_ordersub AS ordersub
                         WHERE  NOT EXISTS(SELECT 1
                                               FROM   u_salespro_stylex AS sales_style,
                                                      u_salespro_act AS sales_act,
                                                      u_salespro AS sales
                                               WHERE  sales_style.salesact_id = sales_act.id
                                                      AND sales.id = sales_act.code
                                                      AND sales_style.style_id = ordersub.style_id
                                                      AND sales_style.clothing_id = ordersub.clothing_id");
            // The same three flag cases as the include branch, but here they sit inside NOT
            // EXISTS: an exclude entry removes a line only while its date or time window is
            // current. Outside the window no entry matches, so every line of the order is
            // returned.
            if (!(bydateset || bytimeset))
            {
                // Programme window for the exclude list, used when neither flag is set.
                sql.Append(@"                         AND sales.begdate <= GETDATE()
                                                      AND sales.enddate >= GETDATE()");
            }
            // Activity date window for the exclude list when bydateset is true.
            if (bydateset)
            {
                // Inclusive bounds, as in the include branch.
                sql.Append(@"                         AND sales_act.begdate <= GETDATE()
                                                      AND sales_act.enddate >= GETDATE()");
            }
            // Time-of-day window for the exclude list when bytimeset is true.
            if (bytimeset)
            {
                // The same hh:mi:ss comparison as in the include branch.
                sql.Append(@"                         AND sales_act.begintime <= CONVERT(VARCHAR(100), GETDATE(), 08)
                                                      AND sales_act.endtime >= CONVERT(VARCHAR(100), GETDATE(), 08)");
            }
            // The closing parenthesis ends NOT EXISTS; the order filter then sits outside it, so
            // the subquery looks only at this activity's exclude list while the outer query limits
            // lines to this order. A line passes as long as no current exclude entry for the
            // activity names both its style_id and clothing_id.
            sql.Append(@"                             AND sales_act.id = @salessub_id)
                                AND ordersub.code = @order_id;
            END; ");
            // Both parameters are used in the count queries and in both branches; the two bool
            // flags shape the SQL text only and are not sent to the server.
            return db.Query(sql.ToString(), new { salessub_id = salessub_id, order_id = order_id });
        }

        /// <summary>
        /// 获取辅款式列表
        /// </summary>
        /// <param name="salessub_id">子活动编号</param>
        /// <param name="order_id">订单编号</param>
        public DbArray GetAssiStyleList(DbBase db, string salessub_id, string order_id, bool bydateset, bool bytimeset)
        {
            // Same structure as GetMainStyleList, applied to assist styles: u_salespro_assistyle
            // (@sOs) is the include list and u_salespro_assistylex (@sOx) the exclude list. A
            // non-empty include list wins; with both empty no SELECT runs and no result set is
            // produced. The returned columns are the same as GetOrderSubList's.
            StringBuilder sql = new StringBuilder(@"
                                DECLARE @sOs INT , --是否有辅款数据
                                        @sOx INT;  --是否有辅款-排除款数据

                                SELECT @sOs = COUNT(1)
                                FROM   u_salespro_assistyle
                                WHERE  salesact_id = @salessub_id;

                                SELECT @sOx = COUNT(1)
                                FROM   u_salespro_assistylex
                                WHERE  salesact_id = @salessub_id;

                                IF ( @sOs > 0 )
                                    BEGIN
                                        --促销辅款式列表 取辅款数据
                                        SELECT ordersub.id ,
                                               ordersub.states ,
                                               ordersub.code ,
                                               ordersub.clothing_id ,
                                               ordersub.style_id ,
                                               ordersub.color_id ,
                                               ordersub.nums ,
                                               ordersub.j_cost ,
                                               ordersub.j_price ,
                                               ordersub.x_price ,
                                               ordersub.discount ,
                                               ordersub.s_price ,
                                               ordersub.fcalcprice ,
                                               ordersub.fssums ,
                                               ordersub.fcalcsums ,
                                               ordersub.back ,
                                               ordersub.vipcentum ,
                                               ordersub.vipdiscount ,
                                               ordersub.vips_price ,
                                               ordersub.salex_price ,
                                               ordersub.salediscount ,
                                               ordersub.sales_price ,
                                               ordersub.comment ,
                                               ordersub.cr_name ,
                                               ordersub.cr_date
                                        FROM   u_ordersub AS ordersub ,
                                               u_salespro AS sales ,
                                               u_salespro_act AS sales_act ,
                                               u_salespro_assistyle AS sales_style
                                        WHERE  sales_style.salesact_id = sales_act.id
                                               AND sales_act.code = sales.id
                                               AND ordersub.style_id = sales_style.style_id
                                               AND ordersub.clothing_id = sales_style.clothing_id");
            // Neither flag: programme window; bydateset: activity dates; bytimeset: activity time
            // of day, exactly as for main styles.
            if (!(bydateset || bytimeset))
            {
                // Programme begdate and enddate must enclose the current server date-time.
                sql.Append(@"                  AND sales.begdate <= GETDATE()
                                               AND sales.enddate >= GETDATE()");
            }
            // Activity dates replace the programme window when bydateset is true.
            if (bydateset)
            {
                // Inclusive activity date bounds.
                sql.Append(@"                  AND sales_act.begdate <= GETDATE()
                                               AND sales_act.enddate >= GETDATE()");
            }
            // Time-of-day check from the activity, added on top of any date check.
            if (bytimeset)
            {
                // hh:mi:ss comparison; begintime must not be later than endtime for any time of
                // day to pass.
                sql.Append(@"                  AND sales_act.begintime <= CONVERT(VARCHAR(100), GETDATE(), 08)
                                               AND sales_act.endtime >= CONVERT(VARCHAR(100), GETDATE(), 08)");
            }
            // Ends the include branch for this activity and order, then opens the exclude branch
            // with an unclosed NOT EXISTS that the next Appends complete.
            sql.Append(@"                      AND sales_act.id = @salessub_id
                                               AND ordersub.code = @order_id;
            END;
            ELSE IF (@sOx > 0)
                     BEGIN
                         --促销辅款式列表  排除款数据
                         SELECT ordersub.id,
                                ordersub.states,
                                ordersub.code,
                                ordersub.clothing_id,
                                ordersub.style_id,
                                ordersub.color_id,
                                ordersub.nums,
                                ordersub.j_cost,
                                ordersub.j_price,
                                ordersub.x_price,
                                ordersub.discount,
                                ordersub.s_price,
                                ordersub.fcalcprice,
                                ordersub.fssums,
                                ordersub.fcalcsums,
                                ordersub.back,
                                ordersub.vipcentum,
                                ordersub.vipdiscount,
                                ordersub.vips_price,
                                ordersub.salex_price,
                                ordersub.salediscount,
                                ordersub.sales_price,
                                ordersub.comment,
                                ordersub.cr_name,
                                ordersub.cr_date
                         FROM   u_ordersub AS ordersub
                         WHERE  NOT EXISTS(SELECT 1
                                               FROM   u_salespro_assistylex AS sales_style,
                                                      u_salespro_act AS sales_act,
                                                      u_salespro AS sales
                                               WHERE  sales_style.salesact_id = sales_act.id
                                                      AND sales.id = sales_act.code
                                                      AND sales_style.style_id = ordersub.style_id
                                                      AND sales_style.clothing_id = ordersub.clothing_id");
            // Inside NOT EXISTS, so an assist exclude entry removes lines only while its window is
            // current; otherwise all lines of the order come back.
            if (!(bydateset || bytimeset))
            {
                // Programme window inside the exclusion subquery.
                sql.Append(@"                         AND sales.begdate <= GETDATE()
                                                      AND sales.enddate >= GETDATE()");
            }
            // Activity date window inside the exclusion subquery.
            if (bydateset)
            {
                // Inclusive bounds on the sales_act dates.
                sql.Append(@"                         AND sales_act.begdate <= GETDATE()
                                                      AND sales_act.enddate >= GETDATE()");
            }
            // Activity time window inside the exclusion subquery.
            if (bytimeset)
            {
                // Current time as hh:mi:ss checked against begintime and endtime.
                sql.Append(@"                         AND sales_act.begintime <= CONVERT(VARCHAR(100), GETDATE(), 08)
                                                      AND sales_act.endtime >= CONVERT(VARCHAR(100), GETDATE(), 08)");
            }
            // Closes NOT EXISTS and the exclude branch; the trailing END matches the BEGIN opened
            // in the previous Append, so these fragments have to be changed together.
            sql.Append(@"                             AND sales_act.id = @salessub_id)
                                AND ordersub.code = @order_id;
            END; ");

            // The flags affect only the SQL text; salessub_id and order_id are the only values
            // sent.
            return db.Query(sql.ToString(), new { salessub_id = salessub_id, order_id = order_id });
        }

        /// <summary>
        /// 获取赠款式列表
        /// </summary>
        /// <param name="salessub_id">子活动编号</param>
        public DbArray GetSalesGiveStyleList(DbBase db, string salessub_id)
        {
            // Lists the give styles of one activity with their s_price. The INNER JOINs add no
            // columns; they keep only rows whose activity exists and whose code points to an
            // existing programme. No depot restriction applies. Returns color_id but not
            // clothing_id, unlike GetSalesGiveStyleListByActivity_id.
            StringBuilder sql = new StringBuilder(@"SELECT sales_give.id ,
                                                           sales_give.code ,
                                                           sales_give.salesact_id ,
                                                           sales_give.style_id ,
                                                           sales_give.color_id ,
                                                           sales_give.s_price
                                                    FROM   u_salespro_givestyle AS sales_give
                                                           INNER JOIN u_salespro_act AS sales_act ON sales_act.id = sales_give.salesact_id
                                                           --INNER JOIN u_salespro_depot AS sales_depot ON sales_depot.code = sales_give.code
                                                           INNER JOIN u_salespro AS sales ON sales.id = sales_give.code
                                                    WHERE  sales_act.id = @salessub_id
                                                    ORDER BY sales_act.id ASC;");
            // There is no date, status or VIP condition, so the activity's give list is returned
            // whether or not the activity is currently running.
            return db.Query(sql.ToString(), new { salessub_id = salessub_id });
        }

        /// <summary>
        /// 获取方案和活动的时段
        /// </summary>
        public DbObject GetSalesDateTimeOption(DbBase db, string salessub_id)
        {
            // Returns the date and time settings of one activity and its programme in a single
            // row. The programme begin date is aliased sales_bigdate, spelled that way, which is
            // the key callers must read. bydateset and bytimeset are the same flags that
            // GetMainStyleList and GetAssiStyleList take as parameters.
            StringBuilder sql = new StringBuilder(@"SELECT sales.begdate AS sales_bigdate ,
                                                           sales.enddate AS sales_enddate ,
                                                           sales_act.bydateset ,
                                                           sales_act.bytimeset ,
                                                           sales_act.begdate ,
                                                           sales_act.enddate ,
                                                           sales_act.begintime ,
                                                           sales_act.endtime
                                                    FROM   u_salespro_act AS sales_act
                                                           INNER JOIN u_salespro AS sales ON sales.id = sales_act.code
                                                    WHERE  sales_act.id = @salessub_id");
            // The INNER JOIN means an activity whose programme row is missing returns nothing.
            return db.Single(sql.ToString(), new { salessub_id = salessub_id });
        }

        /// <summary>
        /// 更新单据子表折扣
        /// </summary>
        public int UpdateOrderDisccount(DbBase db, object values, object where)
        {
            // Table fixed to u_ordersub; the column values and the WHERE conditions are objects
            // built by the caller and handed to DbBase.Update unchanged. EditOrderSub makes the
            // identical call.
            return db.Update("u_ordersub", values, where);
        }

        /// <summary>
        /// 添加单据方案
        /// </summary>
        public int AddOrderSalesPro(DbBase db, object values)
        {
            // Inserts one record into u_ordersalespro with columns taken from values;
            // AddOrderSalespro in the OLD region makes the same call.
            return db.Insert("u_ordersalespro", values);
        }

        #endregion

        #region OLD

        /// <summary>
        /// 获取新订单主表数据
        /// </summary>
        public DbObject GetOrderInfo(DbBase db, string order_id)
        {
            // Full order header with every stored total and the check and sure fields, plus the
            // VIP type (same derived table as GetOrderInfos) and the depot's paramjson. Both joins
            // are LEFT, so a missing VIP link or depot leaves those columns NULL while the header
            // still comes back.
            string sql = @"SELECT
                              [order].id
                            , [order].states
                            , [order].code
                            , [order].bill
                            , [order].selltype
                            , [order].d_type
                            , [order].depot_id
                            , [order].vipuser_id
                            , [order].set_date
                            , [order].znums
                            , [order].spsums
                            , [order].xpsums
                            , [order].jcsums
                            , [order].jpsums
                            , [order].ssums
                            , [order].fcalcsums
                            , [order].cxsums
                            , [order].xjprice
                            , [order].zlsums
                            , [order].xssums
                            , [order].yhsums
                            , [order].crdate
                            , [order].retail_class
                            , [order].retail_weather
                            , [order].retail_temperature
                            , [order].retail_receipt
                            , [order].retail_card
                            , [order].comment
                            , [order].chk_sure
                            , [order].chk_date
                            , [order].chk_user
                            , [order].chk_name
                            , [order].chk_comment
                            , [order].sure
                            , [order].sure_date
                            , [order].sure_user
                            , [order].sure_name
                            , [order].sure_comment
                            , [order].cr_date
                            , [order].cr_name
                            , [order].cr_user
                            , [order].update_name
                            , [order].update_date
                            , [order].byref
                            , cz_id
                            , vt.vip_typeid --用户VIP类型编号
                            , vt.vip_name
                            , depot.paramjson
                            FROM u_order AS [order]
                            LEFT JOIN
                            (
                                SELECT vt.id AS vip_typeid,
                                       vt.name AS vip_name,
                                       vu.id AS vip_userid
                                FROM vip_user AS vu
                                    INNER JOIN vip_cardvip AS vc
                                        ON vc.id = vu.vipcard_id
                                    INNER JOIN vip_type AS vt
                                        ON vt.id = vc.viptype_id
                            ) AS vt
                                ON vt.vip_userid = [order].vipuser_id
                            LEFT JOIN b_depot depot ON depot.id = [order].depot_id
                            WHERE [order].id = @order_id
                            ORDER BY [order].id DESC;";
            // Bound through @order_id like the rest of the class.
            return db.Single(sql, new { order_id = order_id });
        }

        /// <summary>
        /// 获取订单子表表数据
        /// </summary>
        public DbArray GetOrdersubList(DbBase db, string order_id)
        {
            // Aggregates the order's lines per clothing, style and color combination, counting
            // only lines whose states is 0 or -2. sums is SUM(s_price * nums), nums is SUM(nums),
            // and x_price and s_price are plain row averages. Example: lines at s_price 100 for 1
            // unit and 80 for 3 units give sums 340, nums 4 and s_price 90, the average over the
            // two rows rather than the four units. Sorted by the averaged x_price, highest first.
            string sql = @" SELECT code,
                                   clothing_id,
                                   style_id,
                                   color_id, 
                                   AVG(x_price) AS x_price,
                                   SUM(s_price * nums) AS sums,
                                   SUM(nums) AS nums,
                                   --SUM(s_price * nums) / SUM(nums) AS s_price
                                   AVG(s_price) AS s_price
                            FROM u_ordersub
                            WHERE states IN ( 0, -2 )
                                  AND code = @order_id
                            GROUP BY code,
                                     clothing_id,
                                     style_id,
                                     color_id
                            ORDER BY x_price DESC;";
            // No rows come back when no line of the order has states 0 or -2.
            return db.Query(sql, new { order_id = order_id });
        }

        /// <summary>
        /// 获取订单商品明细数据
        /// </summary>
        public DbArray GetOrdersubListAMT(DbBase db, string order_id)
        {
            // Per-line version of the same selection: the full line columns plus emp_id, limited
            // to states 0 and -2 and sorted by x_price descending; lines with equal x_price come
            // back in no guaranteed order.
            string sql = @" SELECT id,
                                   states,
                                   code,
                                   clothing_id,
                                   style_id,
                                   color_id,
                                   nums,
                                   j_cost,
                                   j_price,
                                   x_price,
                                   discount,
                                   s_price,
                                   fcalcprice,
                                   fssums,
                                   fcalcsums,
                                   back,
                                   vipcentum,
                                   vipdiscount,
                                   vips_price,
                                   salex_price,
                                   salediscount,
                                   sales_price,
                                   comment,
                                   cr_name,
                                   cr_date,
                                   emp_id
                            FROM u_ordersub
                            WHERE code = @order_id
                                  AND states IN ( 0, -2 )
                                  ORDER BY x_price DESC;";
            // The property name matches @order_id in the SQL.
            return db.Query(sql, new { order_id = order_id });
        }

        /// <summary>
        /// 按方案编号获取当前时段内有效的子活动数据
        /// </summary>
        public DbArray GetSalesActivityListByProgramme(DbBase db, string programme_id, string viptype_id)
        {
            // Returns the currently valid activities of programme programme_id, with programme
            // columns prefixed sales_ and activity columns salesact_. Date window: bydateset = 1
            // uses the activity's dates, 0 the programme's, and any other value, NULL included,
            // fixed far-past and far-future literals that always pass; today is compared as style
            // 102 text. Time window: bytimeset = 1 compares begintime and endtime as hh:mi:ss text
            // with the current time; otherwise the full-day bounds admit any time. Example:
            // bytimeset = 1 with 09:00:00 to 18:00:00 fails at 20:15:00.
            StringBuilder sql = new StringBuilder(@" SELECT sales.id AS sales_id,
                                                               sales.states AS sales_states,
                                                               sales.runstate AS sales_runstate,
                                                               sales.code AS sales_code,
                                                               sales.selltype AS sales_selltype,
                                                               sales.sales_name AS sales_sales_name,
                                                               sales.sales_type AS sales_sales_type,
                                                               sales.sales_run_type AS sales_sales_run_type,
                                                               sales.begdate AS sales_begdate,
                                                               sales.enddate AS sales_enddate,
                                                               sales.comment AS sales_comment,
                                                               sales.chk_sure AS sales_chk_sure,
                                                               sales.chk_user AS sales_chk_user,
                                                               sales.chk_name AS sales_chk_name,
                                                               sales.chk_date AS sales_chk_date,
                                                               sales.chk_comment AS sales_chk_comment,
                                                               sales.sure AS sales_sure,
                                                               sales.sure_user AS sales_sure_user,
                                                               sales.sure_name AS sales_sure_name,
                                                               sales.sure_date AS sales_sure_date,
                                                               sales.sure_comment AS sales_sure_comment,
                                                               sales.cr_name AS sales_cr_name,
                                                               sales.cr_date AS sales_cr_date,
                                                               sales.update_name AS sales_update_name,
                                                               sales.update_date AS sales_update_date,
                                                               sales.byref AS sales_byref,
                                                               sales.cz_id AS sales_cz_id,
                                                               salesact.id AS salesact_id,
                                                               salesact.code AS salesact_code,
                                                               salesact.boxid AS salesact_boxid,
                                                               salesact.act_id AS salesact_act_id,
                                                               salesact.act_name AS salesact_act_name,
                                                               salesact.act_params AS salesact_act_params,
                                                               salesact.byparam AS salesact_byparam,
                                                               salesact.bygive AS salesact_bygive,
                                                               salesact.byassist AS salesact_byassist,
                                                               salesact.byticket AS salesact_byticket,
                                                               salesact.bychangeprice AS salesact_bychangeprice,
                                                               salesact.byallstyle AS salesact_byallstyle,
                                                               salesact.byallassistyle AS salesact_byallassistyle,
                                                               salesact.byallgivestyle AS salesact_byallgivestyle,
                                                               salesact.byallvipuser AS salesact_byallvipuser,
                                                               salesact.bydateset AS salesact_bydateset,
                                                               salesact.bytimeset AS salesact_bytimeset,
                                                               salesact.byvip_discount AS salesact_byvip_discount,
                                                               salesact.byvip_centum AS salesact_byvip_centum,
                                                               salesact.begdate AS salesact_begdate,
                                                               salesact.enddate AS salesact_enddate,
                                                               salesact.begintime AS salesact_begintime,
                                                               salesact.endtime AS salesact_endtime,
                                                               salesact.cr_name AS salesact_cr_name,
                                                               salesact.cr_date AS salesact_cr_date,
                                                               salesact.update_name AS salesact_update_name,
                                                               salesact.update_date AS salesact_update_date
                                                        FROM u_salespro AS sales,
                                                             u_salespro_act AS salesact
                                                            LEFT JOIN u_salespro_viptype AS sales_viptype
                                                                ON sales_viptype.salesact_id = salesact.id
                                                        WHERE sales.id = salesact.code
                                                              AND CASE
                                                                      WHEN salesact.bydateset = 1 THEN
                                                                          salesact.begdate
                                                                      WHEN salesact.bydateset = 0 THEN
                                                                          sales.begdate
                                                                      ELSE
                                                                          '1900-01-01'
                                                                  END <= CONVERT(CHAR(36), GETDATE(), 102)
                                                              AND CASE
                                                                      WHEN salesact.bydateset = 1 THEN
                                                                          salesact.enddate
                                                                      WHEN salesact.bydateset = 0 THEN
                                                                          sales.enddate
                                                                      ELSE
                                                                          '2222-02-02'
                                                                  END >= CONVERT(CHAR(36), GETDATE(), 102)
                                                              AND CASE
                                                                      WHEN salesact.bytimeset = 1 THEN
                                                                          CONVERT(CHAR(36), salesact.begintime, 08)
                                                                      ELSE
                                                                          '00:00:00'
                                                                  END <= CONVERT(CHAR(36), GETDATE(), 08)
                                                              AND CASE
                                                                      WHEN salesact.bytimeset = 1 THEN
                                                                          CONVERT(CHAR(36), salesact.endtime, 08)
                                                                      ELSE
                                                                          '23:59:59'
                                                                  END >= CONVERT(CHAR(36), GETDATE(), 08)
                                                              AND sales.id = @programme_id");
            // VIP rule through the LEFT JOIN: with a viptype_id, an activity qualifies if it has
            // no VIP-type rows (NULL from the join) or a row equal to the given type; without one,
            // only activities with no VIP-type rows qualify.
            if (!string.IsNullOrWhiteSpace(viptype_id))
            {
                // Example: an activity limited to types A and B joins as two rows; for viptype_id
                // A the A row survives and the B row is dropped, so the activity appears once.
                sql.Append(@"                                  AND (sales_viptype.viptype_id IS NULL
                                                                  OR sales_viptype.viptype_id = @viptype_id
                                                                  )");
            }
            else
            {
                // Activities restricted to any VIP type are excluded entirely when no type is
                // supplied.
                sql.Append(@"                                  AND sales_viptype.viptype_id IS NULL");
            }
            // The GROUP BY lists every selected column, so it collapses duplicate rows left by the
            // VIP join and returns each activity at most once; a column added to the select list
            // must also be added here, because SQL Server rejects non-grouped columns. Sorted by
            // boxid.
            sql.Append(@"                                GROUP BY sales.id,
                                                                 sales.states,
                                                                 sales.runstate,
                                                                 sales.code,
                                                                 sales.selltype,
                                                                 sales.sales_name,
                                                                 sales.sales_type,
                                                                 sales.sales_run_type,
                                                                 sales.begdate,
                                                                 sales.enddate,
                                                                 sales.comment,
                                                                 sales.chk_sure,
                                                                 sales.chk_user,
                                                                 sales.chk_name,
                                                                 sales.chk_date,
                                                                 sales.chk_comment,
                                                                 sales.sure,
                                                                 sales.sure_user,
                                                                 sales.sure_name,
                                                                 sales.sure_date,
                                                                 sales.sure_comment,
                                                                 sales.cr_name,
                                                                 sales.cr_date,
                                                                 sales.update_name,
                                                                 sales.update_date,
                                                                 sales.byref,
                                                                 sales.cz_id,
                                                                 salesact.id,
                                                                 salesact.code,
                                                                 salesact.boxid,
                                                                 salesact.act_id,
                                                                 salesact.act_name,
                                                                 salesact.act_params,
                                                                 salesact.byparam,
                                                                 salesact.bygive,
                                                                 salesact.byassist,
                                                                 salesact.byticket,
                                                                 salesact.bychangeprice,
                                                                 salesact.byallstyle,
                                                                 salesact.byallassistyle,
                                                                 salesact.byallgivestyle,
                                                                 salesact.byallvipuser,
                                                                 salesact.bydateset,
                                                                 salesact.bytimeset,
                                                                 salesact.byvip_discount,
                                                                 salesact.byvip_centum,
                                                                 salesact.begdate,
                                                                 salesact.enddate,
                                                                 salesact.begintime,
                                                                 salesact.endtime,
                                                                 salesact.cr_name,
                                                                 salesact.cr_date,
                                                                 salesact.update_name,
                                                                 salesact.update_date
                                                        ORDER BY salesact.boxid ASC;");
            // viptype_id is sent even when the else branch left no @viptype_id in the text.
            return db.Query(sql.ToString(), new { programme_id = programme_id, viptype_id = viptype_id });
        }

        /// <summary>
        /// 按子活动编号获取当前时段内有效的子活动数据
        /// </summary>
        public DbArray GetSalesActivityListByActivity(DbBase db, string activity_id, string viptype_id)
        {
            // Same statement as GetSalesActivityListByProgramme, with identical date, time and VIP
            // rules, but selected by activity id instead of programme id. An empty result means
            // the activity is unknown, outside its window now, or restricted to other VIP types.
            StringBuilder sql = new StringBuilder(@" SELECT sales.id AS sales_id,
                                                               sales.states AS sales_states,
                                                               sales.runstate AS sales_runstate,
                                                               sales.code AS sales_code,
                                                               sales.selltype AS sales_selltype,
                                                               sales.sales_name AS sales_sales_name,
                                                               sales.sales_type AS sales_sales_type,
                                                               sales.sales_run_type AS sales_sales_run_type,
                                                               sales.begdate AS sales_begdate,
                                                               sales.enddate AS sales_enddate,
                                                               sales.comment AS sales_comment,
                                                               sales.chk_sure AS sales_chk_sure,
                                                               sales.chk_user AS sales_chk_user,
                                                               sales.chk_name AS sales_chk_name,
                                                               sales.chk_date AS sales_chk_date,
                                                               sales.chk_comment AS sales_chk_comment,
                                                               sales.sure AS sales_sure,
                                                               sales.sure_user AS sales_sure_user,
                                                               sales.sure_name AS sales_sure_name,
                                                               sales.sure_date AS sales_sure_date,
                                                               sales.sure_comment AS sales_sure_comment,
                                                               sales.cr_name AS sales_cr_name,
                                                               sales.cr_date AS sales_cr_date,
                                                               sales.update_name AS sales_update_name,
                                                               sales.update_date AS sales_update_date,
                                                               sales.byref AS sales_byref,
                                                               sales.cz_id AS sales_cz_id,
                                                               salesact.id AS salesact_id,
                                                               salesact.code AS salesact_code,
                                                               salesact.boxid AS salesact_boxid,
                                                               salesact.act_id AS salesact_act_id,
                                                               salesact.act_name AS salesact_act_name,
                                                               salesact.act_params AS salesact_act_params,
                                                               salesact.byparam AS salesact_byparam,
                                                               salesact.bygive AS salesact_bygive,
                                                               salesact.byassist AS salesact_byassist,
                                                               salesact.byticket AS salesact_byticket,
                                                               salesact.bychangeprice AS salesact_bychangeprice,
                                                               salesact.byallstyle AS salesact_byallstyle,
                                                               salesact.byallassistyle AS salesact_byallassistyle,
                                                               salesact.byallgivestyle AS salesact_byallgivestyle,
                                                               salesact.byallvipuser AS salesact_byallvipuser,
                                                               salesact.bydateset AS salesact_bydateset,
                                                               salesact.bytimeset AS salesact_bytimeset,
                                                               salesact.byvip_discount AS salesact_byvip_discount,
                                                               salesact.byvip_centum AS salesact_byvip_centum,
                                                               salesact.begdate AS salesact_begdate,
                                                               salesact.enddate AS salesact_enddate,
                                                               salesact.begintime AS salesact_begintime,
                                                               salesact.endtime AS salesact_endtime,
                                                               salesact.cr_name AS salesact_cr_name,
                                                               salesact.cr_date AS salesact_cr_date,
                                                               salesact.update_name AS salesact_update_name,
                                                               salesact.update_date AS salesact_update_date
                                                        FROM u_salespro AS sales,
                                                             u_salespro_act AS salesact
                                                            LEFT JOIN u_salespro_viptype AS sales_viptype
                                                                ON sales_viptype.salesact_id = salesact.id
                                                        WHERE sales.id = salesact.code
                                                              AND CASE
                                                                      WHEN salesact.bydateset = 1 THEN
                                                                          salesact.begdate
                                                                      WHEN salesact.bydateset = 0 THEN
                                                                          sales.begdate
                                                                      ELSE
                                                                          '1900-01-01'
                                                                  END <= CONVERT(CHAR(36), GETDATE(), 102)
                                                              AND CASE
                                                                      WHEN salesact.bydateset = 1 THEN
                                                                          salesact.enddate
                                                                      WHEN salesact.bydateset = 0 THEN
                                                                          sales.enddate
                                                                      ELSE
                                                                          '2222-02-02'
                                                                  END >= CONVERT(CHAR(36), GETDATE(), 102)
                                                              AND CASE
                                                                      WHEN salesact.bytimeset = 1 THEN
                                                                          CONVERT(CHAR(36), salesact.begintime, 08)
                                                                      ELSE
                                                                          '00:00:00'
                                                                  END <= CONVERT(CHAR(36), GETDATE(), 08)
                                                              AND CASE
                                                                      WHEN salesact.bytimeset = 1 THEN
                                                                          CONVERT(CHAR(36), salesact.endtime, 08)
                                                                      ELSE
                                                                          '23:59:59'
                                                                  END >= CONVERT(CHAR(36), GETDATE(), 08)
                                                              AND salesact.id = @activity_id");
            // With a type: an unrestricted activity or a matching type row passes; the NULL test
            // relies on the LEFT JOIN producing NULL when no type row exists.
            if (!string.IsNullOrWhiteSpace(viptype_id))
            {
                // An activity restricted only to other types yields no row for this viptype_id.
                sql.Append(@"                                  AND (sales_viptype.viptype_id IS NULL
                                                                  OR sales_viptype.viptype_id = @viptype_id
                                                                  )");
            }
            else
            {
                // No VIP type supplied: only activities without u_salespro_viptype rows pass.
                sql.Append(@"                                  AND sales_viptype.viptype_id IS NULL");
            }
            // Full-column GROUP BY, kept in step with the select list, collapses the VIP-join
            // duplicates; ordered by boxid.
            sql.Append(@"                                GROUP BY sales.id,
                                                                 sales.states,
                                                                 sales.runstate,
                                                                 sales.code,
                                                                 sales.selltype,
                                                                 sales.sales_name,
                                                                 sales.sales_type,
                                                                 sales.sales_run_type,
                                                                 sales.begdate,
                                                                 sales.enddate,
                                                                 sales.comment,
                                                                 sales.chk_sure,
                                                                 sales.chk_user,
                                                                 sales.chk_name,
                                                                 sales.chk_date,
                                                                 sales.chk_comment,
                                                                 sales.sure,
                                                                 sales.sure_user,
                                                                 sales.sure_name,
                                                                 sales.sure_date,
                                                                 sales.sure_comment,
                                                                 sales.cr_name,
                                                                 sales.cr_date,
                                                                 sales.update_name,
                                                                 sales.update_date,
                                                                 sales.byref,
                                                                 sales.cz_id,
                                                                 salesact.id,
                                                                 salesact.code,
                                                                 salesact.boxid,
                                                                 salesact.act_id,
                                                                 salesact.act_name,
                                                                 salesact.act_params,
                                                                 salesact.byparam,
                                                                 salesact.bygive,
                                                                 salesact.byassist,
                                                                 salesact.byticket,
                                                                 salesact.bychangeprice,
                                                                 salesact.byallstyle,
                                                                 salesact.byallassistyle,
                                                                 salesact.byallgivestyle,
                                                                 salesact.byallvipuser,
                                                                 salesact.bydateset,
                                                                 salesact.bytimeset,
                                                                 salesact.byvip_discount,
                                                                 salesact.byvip_centum,
                                                                 salesact.begdate,
                                                                 salesact.enddate,
                                                                 salesact.begintime,
                                                                 salesact.endtime,
                                                                 salesact.cr_name,
                                                                 salesact.cr_date,
                                                                 salesact.update_name,
                                                                 salesact.update_date
                                                        ORDER BY salesact.boxid ASC;");
            // Both parameters go to the server; @viptype_id is referenced only when a type was
            // supplied.
            return db.Query(sql.ToString(), new { activity_id = activity_id, viptype_id = viptype_id });
        }

        /// <summary>
        /// 按子活动编号获取订单中主款的汇总列表
        /// </summary>
        public DbArray GetSalesMainStyleList(DbBase db, string activity_id, string order_id)
        {
            // Main-style totals per clothing_id for one order and activity. @m counts include rows
            // (u_salespro_style), @a exclude rows (u_salespro_stylex); include wins when present.
            // Matching is on clothing_id only, unlike GetMainStyleList, which also matches
            // style_id, and no date or time window is checked. Only lines with states 0 or -2
            // count. Per clothing, nums is summed and x_price and s_price take the maximum.
            // Example: lines of 2 at 100 and 1 at 90 give nums 3, s_price 100. With both lists
            // empty no SELECT runs.
            string sql = @"DECLARE  @m INT,
                                    @a INT;
                            SELECT @m = COUNT(1)
                            FROM u_salespro_style AS style
                            WHERE style.salesact_id = @activity_id;
                            SELECT @a = COUNT(1)
                            FROM u_salespro_stylex AS style
                            WHERE style.salesact_id = @activity_id;
                            IF (@m > 0)
                            BEGIN
                                SELECT ordersub.clothing_id,
                                       SUM(ordersub.nums) AS nums,
                                       MAX(ordersub.x_price) AS x_price,
                                       MAX(ordersub.s_price) AS s_price
                                FROM u_ordersub AS ordersub,
                                     u_salespro_style AS salesstyle,
                                     u_salespro_act AS salesact
                                WHERE ordersub.clothing_id = salesstyle.clothing_id
                                      AND salesstyle.salesact_id = salesact.id
                                      AND salesact.id = @activity_id
                                      AND ordersub.code = @order_id
                                      AND ordersub.states IN ( 0, -2 )
                                GROUP BY ordersub.clothing_id
                                ORDER BY ordersub.clothing_id ASC;
                            END;
                            ELSE IF (@a > 0)
                            BEGIN
                                SELECT ordersub.clothing_id,
                                       SUM(ordersub.nums) AS nums,
                                       MAX(ordersub.x_price) AS x_price,
                                       MAX(ordersub.s_price) AS s_price
                                FROM u_ordersub AS ordersub
                                WHERE NOT EXISTS
                                (
                                    SELECT 1
                                    FROM u_salespro_stylex AS salesstyle
                                    WHERE salesstyle.clothing_id = ordersub.clothing_id
                                          AND salesstyle.salesact_id = @activity_id
                                )
                                      AND ordersub.code = @order_id
                                      AND ordersub.states IN ( 0, -2 )
                                GROUP BY ordersub.clothing_id
                                ORDER BY ordersub.clothing_id ASC;
                            END;";
            // A clothing_id absent from the result had no counted line matching the lists.
            return db.Query(sql, new { activity_id = activity_id, order_id = order_id });
        }

        /// <summary>
        /// 获取包含的主款列表
        /// </summary>
        public DbArray GetSalesMainStyleM(DbBase db, string activity_id, string order_id)
        {
            // Order lines matching the activity's include list by clothing_id, in any state,
            // oldest cr_date first. An empty include list matches nothing. A line is returned once
            // per matching u_salespro_style row for this activity.
            string sql = @"SELECT  ordersub.id,
                                   ordersub.states,
                                   ordersub.code,
                                   ordersub.clothing_id,
                                   ordersub.style_id,
                                   ordersub.color_id,
                                   ordersub.nums,
                                   ordersub.j_cost,
                                   ordersub.j_price,
                                   ordersub.x_price,
                                   ordersub.discount,
                                   ordersub.s_price,
                                   ordersub.fcalcprice,
                                   ordersub.fssums,
                                   ordersub.fcalcsums,
                                   ordersub.back,
                                   ordersub.vipcentum,
                                   ordersub.vipdiscount,
                                   ordersub.vips_price,
                                   ordersub.salex_price,
                                   ordersub.salediscount,
                                   ordersub.sales_price,
                                   ordersub.comment,
                                   ordersub.cr_name,
                                   ordersub.cr_date
                            FROM u_ordersub AS ordersub,
                                 u_salespro_style AS salesstyle,
                                 u_salespro_act AS salesact
                            WHERE ordersub.clothing_id = salesstyle.clothing_id
                                  AND salesstyle.salesact_id = salesact.id
                                  AND salesact.id = @activity_id
                                  AND ordersub.code = @order_id
                            ORDER BY ordersub.cr_date ASC;";
            // Unlike GetSalesMainStyleList, states is not filtered here.
            return db.Query(sql, new { activity_id = activity_id, order_id = order_id });
        }

        /// <summary>
        /// 获取排除的主款列表
        /// </summary>
        public DbArray GetSalesMainStyleX(DbBase db, string activity_id, string order_id)
        {
            // Complement of the exclude list: every line of the order whose clothing_id has no
            // u_salespro_stylex row for this activity. An activity without exclude rows therefore
            // returns all the order's lines, in any state, oldest cr_date first.
            string sql = @"SELECT  ordersub.id,
                                   ordersub.states,
                                   ordersub.code,
                                   ordersub.clothing_id,
                                   ordersub.style_id,
                                   ordersub.color_id,
                                   ordersub.nums,
                                   ordersub.j_cost,
                                   ordersub.j_price,
                                   ordersub.x_price,
                                   ordersub.discount,
                                   ordersub.s_price,
                                   ordersub.fcalcprice,
                                   ordersub.fssums,
                                   ordersub.fcalcsums,
                                   ordersub.back,
                                   ordersub.vipcentum,
                                   ordersub.vipdiscount,
                                   ordersub.vips_price,
                                   ordersub.salex_price,
                                   ordersub.salediscount,
                                   ordersub.sales_price,
                                   ordersub.comment,
                                   ordersub.cr_name,
                                   ordersub.cr_date
                            FROM u_ordersub AS ordersub
                            WHERE NOT EXISTS
                            (
                                SELECT 1
                                FROM u_salespro_stylex AS salesstyle
                                WHERE salesstyle.clothing_id = ordersub.clothing_id
                                      AND salesstyle.salesact_id = @activity_id
                            )
                                  AND ordersub.code = @order_id
                            ORDER BY ordersub.cr_date ASC;";
            // No states filter applies, unlike GetSalesMainStyleList.
            return db.Query(sql, new { activity_id = activity_id, order_id = order_id });
        }

        /// <summary>
        /// 按子活动编号获取订单中辅款的汇总列表
        /// </summary>
        public DbArray GetSalesAssiStyleList(DbBase db, string activity_id, string order_id)
        {
            // Assist-style counterpart of GetSalesMainStyleList: the include list
            // u_salespro_assistyle (@m) wins over the exclude list u_salespro_assistylex (@a),
            // matching on clothing_id, counting states 0 or -2, grouped per clothing with summed
            // nums and maximum s_price. No x_price column is returned. Example: lines of 1 at 60
            // and 2 at 50 for one clothing give nums 3, s_price 60.
            string sql = @"DECLARE  @m INT,
                                    @a INT;
                            SELECT @m = COUNT(1)
                            FROM u_salespro_assistyle AS style
                            WHERE style.salesact_id = @activity_id;
                            SELECT @a = COUNT(1)
                            FROM u_salespro_assistylex AS style
                            WHERE style.salesact_id = @activity_id;
                            IF (@m > 0)
                            BEGIN
                                SELECT ordersub.clothing_id,
                                       SUM(ordersub.nums) AS nums,
                                       MAX(ordersub.s_price) AS s_price
                                FROM u_ordersub AS ordersub,
                                     u_salespro_assistyle AS salesstyle,
                                     u_salespro_act AS salesact
                                WHERE ordersub.clothing_id = salesstyle.clothing_id
                                      AND salesstyle.salesact_id = salesact.id
                                      AND salesact.id = @activity_id
                                      AND ordersub.code = @order_id
                                      AND ordersub.states IN ( 0, -2 )
                                GROUP BY ordersub.clothing_id
                                ORDER BY ordersub.clothing_id ASC;
                            END;
                            ELSE IF (@a > 0)
                            BEGIN
                                SELECT ordersub.clothing_id,
                                       SUM(ordersub.nums) AS nums,
                                       MAX(ordersub.s_price) AS s_price
                                FROM u_ordersub AS ordersub
                                WHERE NOT EXISTS
                                (
                                    SELECT 1
                                    FROM u_salespro_assistylex AS salesstyle
                                    WHERE salesstyle.clothing_id = ordersub.clothing_id
                                          AND salesstyle.salesact_id = @activity_id
                                )
                                      AND ordersub.code = @order_id
                                      AND ordersub.states IN ( 0, -2 )
                                GROUP BY ordersub.clothing_id
                                ORDER BY ordersub.clothing_id ASC;
                            END;";
            // With both lists empty no SELECT runs and no result set is produced.
            return db.Query(sql, new { activity_id = activity_id, order_id = order_id });
        }

        /// <summary>
        /// 获取包含的辅款列表
        /// </summary>
        public DbArray GetSalesAssiStyleM(DbBase db, string activity_id, string order_id)
        {
            // Assist include-list lines matched by clothing_id, in every state, oldest first; one
            // row per matching u_salespro_assistyle entry.
            string sql = @"SELECT  ordersub.id,
                                   ordersub.states,
                                   ordersub.code,
                                   ordersub.clothing_id,
                                   ordersub.style_id,
                                   ordersub.color_id,
                                   ordersub.nums,
                                   ordersub.j_cost,
                                   ordersub.j_price,
                                   ordersub.x_price,
                                   ordersub.discount,
                                   ordersub.s_price,
                                   ordersub.fcalcprice,
                                   ordersub.fssums,
                                   ordersub.fcalcsums,
                                   ordersub.back,
                                   ordersub.vipcentum,
                                   ordersub.vipdiscount,
                                   ordersub.vips_price,
                                   ordersub.salex_price,
                                   ordersub.salediscount,
                                   ordersub.sales_price,
                                   ordersub.comment,
                                   ordersub.cr_name,
                                   ordersub.cr_date
                            FROM u_ordersub AS ordersub,
                                 u_salespro_assistyle AS salesstyle,
                                 u_salespro_act AS salesact
                            WHERE ordersub.clothing_id = salesstyle.clothing_id
                                  AND salesstyle.salesact_id = salesact.id
                                  AND salesact.id = @activity_id
                                  AND ordersub.code = @order_id
                            ORDER BY ordersub.cr_date ASC;";
            // An empty assist include list yields no rows.
            return db.Query(sql, new { activity_id = activity_id, order_id = order_id });
        }

        /// <summary>
        /// 获取排除的辅款列表
        /// </summary>
        public DbArray GetSalesAssiStyleX(DbBase db, string activity_id, string order_id)
        {
            // All order lines except those whose clothing_id is on the activity's assist exclude
            // list; with no exclude rows every line comes back.
            string sql = @"SELECT  ordersub.id,
                                   ordersub.states,
                                   ordersub.code,
                                   ordersub.clothing_id,
                                   ordersub.style_id,
                                   ordersub.color_id,
                                   ordersub.nums,
                                   ordersub.j_cost,
                                   ordersub.j_price,
                                   ordersub.x_price,
                                   ordersub.discount,
                                   ordersub.s_price,
                                   ordersub.fcalcprice,
                                   ordersub.fssums,
                                   ordersub.fcalcsums,
                                   ordersub.back,
                                   ordersub.vipcentum,
                                   ordersub.vipdiscount,
                                   ordersub.vips_price,
                                   ordersub.salex_price,
                                   ordersub.salediscount,
                                   ordersub.sales_price,
                                   ordersub.comment,
                                   ordersub.cr_name,
                                   ordersub.cr_date
                            FROM u_ordersub AS ordersub
                            WHERE NOT EXISTS
                            (
                                SELECT 1
                                FROM u_salespro_assistylex AS salesstyle
                                WHERE salesstyle.clothing_id = ordersub.clothing_id
                                      AND salesstyle.salesact_id = @activity_id
                            )
                                  AND ordersub.code = @order_id
                            ORDER BY ordersub.cr_date ASC;";
            // No states filter, as in GetSalesAssiStyleM.
            return db.Query(sql, new { activity_id = activity_id, order_id = order_id });
        }

        /// <summary>
        /// 获取赠款数据列表
        /// </summary>
        public DbArray GetSalesGiveStyleListByActivity_id(DbBase db, string activity_id)
        {
            // Reads the give list straight from u_salespro_givestyle by salesact_id, without the
            // activity and programme existence joins of GetSalesGiveStyleList; returns clothing_id
            // instead of color_id, sorted by row id.
            string sql = @"SELECT  salesstyle.id,
                                   salesstyle.code,
                                   salesstyle.salesact_id,
                                   salesstyle.clothing_id,
                                   salesstyle.style_id,
                                   salesstyle.s_price
                            FROM u_salespro_givestyle AS salesstyle
                            WHERE salesstyle.salesact_id = @activity_id
                            ORDER BY salesstyle.id ASC;";
            // An activity with no give rows returns none.
            return db.Query(sql, new { activity_id = activity_id });
        }

        /// <summary>
        /// 添加订单方案
        /// </summary>
        public int AddOrderSalespro(DbBase db, object values)
        {
            // Same insert as AddOrderSalesPro; values supplies the columns.
            return db.Insert("u_ordersalespro", values);
        }

        /// <summary>
        /// 添加订单子活动数据
        /// </summary>
        public int AddOrderSalesact(DbBase db, object values)
        {
            // Inserts one record into u_ordersalesact; column names and values come from the
            // values object.
            return db.Insert("u_ordersalesact", values);
        }

        /// <summary>
        /// 添加订单子活动明细表
        /// </summary>
        public int AddOrderSalesactsub(DbBase db, object values)
        {
            // Inserts into u_ordersalesactsub, the table name passed to DbBase.Insert.
            return db.Insert("u_ordersalesactsub", values);
        }

        /// <summary>
        /// 修改订单商品明细
        /// </summary>
        public int EditOrderSub(DbBase db, object values, object where)
        {
            // Identical to UpdateOrderDisccount: u_ordersub with caller-built values and where
            // objects.
            return db.Update("u_ordersub", values, where);
        }

        /// <summary>
        /// 修改订单
        /// </summary>
        public int EditOrder(DbBase db, object values, object where)
        {
            // Updates u_order; which rows change depends entirely on the where object supplied.
            return db.Update("u_order", values, where);
        }

        #endregion
    }
}
