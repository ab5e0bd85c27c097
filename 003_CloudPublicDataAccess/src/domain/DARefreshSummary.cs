/*
 * Keeps document header rows and their per-style rows in step with their line items. Every call
 * works only through the DbFactory passed in, because the class has no fields. Methods that take a
 * data object pass it to DbFactory.Update along with a table name and an anonymous object carrying
 * id. The other methods send a fixed SQL script to DbFactory.Execute. Most of these reset one
 * document's style-table nums, copy per-style sums of the sub table into it, then write quantity
 * and amount totals onto the header row whose id equals the document code. One method only sums a
 * header, and the ticket method stores a count of sub rows.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.domain
{
    /// <summary>
    /// 更新汇总表
    /// </summary>
    public class DARefreshSummary
    {
        /// <summary>
        /// 更新其他收入
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshInventory(DbFactory db, string id, object data)
        {
            // Writes data to u_inventory through DbFactory.Update with an anonymous object whose
            // single property is named id. Unlike refreshInventory2 it computes nothing, so
            // whatever values data holds are what get passed on.
            db.Update("u_inventory", data, (new { id }));
        }

        /// <summary>
        /// 更新卡券
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshTicket2(DbFactory db, string id)
        {
            // Sets the ticket's znums to the number of vip_ticketsub rows whose code equals the
            // ticket id. COUNT(*) yields 0 rather than NULL when no rows match, so a ticket with
            // no sub rows gets znums 0, and three matching rows give znums 3. If no vip_ticket row
            // has that id, the statement changes nothing.
            string sql = "UPDATE a\r\nSET a.znums = (SELECT COUNT(*) FROM dbo.vip_ticketsub t1 WHERE t1.code = @id)\r\nFROM dbo.vip_ticket a\r\nWHERE a.id = @id;";
            // The anonymous property is named id because the script uses @id in both the subquery
            // and the WHERE clause. The other scripts in this class use @code instead.
            db.Execute(sql, new { id });
        }

        /// <summary>
        /// 更新生产订货会
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshPlan(DbFactory db, string id, object data)
        {
            // Passes data for u_plan straight to DbFactory.Update; recomputed totals come from
            // refreshPlan2, not from this method.
            db.Update("u_plan", data, (new { id }));
        }

        /// <summary>
        /// 更新其他收入
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshInventory2(DbFactory db, string id)
        {
            // Three statements run in one batch. First, every u_inventorystyle row of the document
            // is set to nums 0, because the following MERGE has only a WHEN MATCHED branch and
            // never touches a style missing from u_inventorysub; without the reset that style
            // would keep its old count. The second MERGE groups lines by style_code, so each style
            // row matches at most one source row, as MERGE requires. The third sums all lines onto
            // the u_inventory row whose id is the code: lines (nums 2, j_cost 10) and (nums 3,
            // j_cost 20) give znums 5 and jcsums 80.
            string sql = "UPDATE dbo.u_inventorystyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_inventorystyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_inventorysub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_inventory AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_inventorysub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            // The anonymous property is named code to match the @code placeholders. The id
            // argument is the document code that the sub and style tables filter on and that the
            // header row carries as its id.
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新生产计划单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshPlan2(DbFactory db, string id)
        {
            // Same three-step script as refreshInventory2, applied to u_plansub, u_planstyle and
            // u_plan. Style rows are neither inserted nor deleted here. A style_code present in
            // u_plansub without a matching u_planstyle row for this code counts only toward the
            // header totals.
            string sql = "UPDATE dbo.u_planstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_planstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_plansub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_plan AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_plansub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新订货加工单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMake2(DbFactory db, string id)
        {
            // Runs the reset, per-style and header steps over u_makesub, u_makestyle and u_make.
            // The header source is an aggregate without GROUP BY, so it always yields exactly one
            // row. When the document has no lines, every SUM is NULL and the header totals become
            // NULL rather than 0, while the style rows stay at the 0 written by the reset.
            string sql = "UPDATE dbo.u_makestyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_makestyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_makesub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_make AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_makesub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新批发计划
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshSellJh(DbFactory db, string id)
        {
            // Only the header is recomputed here: u_selljh gets znums and the four amount sums
            // from u_selljhsub, and no style table is reset or merged. Each amount is the sum of
            // nums times that line's price column; for example, nums 4 at x_price 25 plus nums 1
            // at x_price 50 gives xpsums 150.
            string sql = "MERGE INTO dbo.u_selljh AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_selljhsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE \r\nSET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新独立采购付款计划
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndepotplan2(DbFactory db, string id)
        {
            // Recomputes u_indepotplanstyle and u_indepotplan from u_indepotplansub in the same
            // order as the other style-and-header scripts. The unqualified nums inside the header
            // SUMs resolves to a.nums, since u_indepotplansub is the only table in that FROM.
            string sql = "UPDATE dbo.u_indepotplanstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_indepotplanstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_indepotplansub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_indepotplan AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_indepotplansub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新独立采购
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndepot2(DbFactory db, string id)
        {
            // Style and header totals for u_indepot, both read from u_indepotsub. The header step
            // does not rely on the style step's result, since it sums the sub lines directly. The
            // reset must still precede the per-style MERGE so that styles without lines end at 0.
            string sql = "UPDATE dbo.u_indepotstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_indepotstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_indepotsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_indepot AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_indepotsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新出库通知单表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutdepotplan2(DbFactory db, string id)
        {
            // Applies the reset, per-style MERGE and header MERGE to the u_outdepotplan tables. If
            // no u_outdepotplan row has an id equal to the code, the header MERGE matches nothing
            // and, having no WHEN NOT MATCHED branch, inserts nothing.
            string sql = "UPDATE dbo.u_outdepotplanstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_outdepotplanstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_outdepotplansub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_outdepotplan AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_outdepotplansub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新进销存订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndent2(DbFactory db, string id)
        {
            // Recomputes u_indentstyle nums and the u_indent totals from u_indentsub. jcsums,
            // jpsums, xpsums and spsums multiply each line's quantity by j_cost, j_price, x_price
            // and s_price respectively before summing, so a line with nums 0 adds nothing to any
            // total.
            string sql = "UPDATE dbo.u_indentstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_indentstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_indentsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_indent AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_indentsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新出库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutdepot2(DbFactory db, string id)
        {
            // Same per-style and header recomputation for the u_outdepot tables. The per-style
            // match needs both aa.id = style_code and aa.code = @code, so style rows of other
            // documents that share a style id are not touched.
            string sql = "UPDATE dbo.u_outdepotstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_outdepotstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_outdepotsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_outdepot AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_outdepotsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新基础资料调拨单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshQuota2(DbFactory db, string id)
        {
            // Refreshes u_quotastyle and u_quota from u_quotasub using the shared reset, group and
            // total steps.
            string sql = "UPDATE dbo.u_quotastyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_quotastyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_quotasub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_quota AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_quotasub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutindentset2(DbFactory db, string id)
        {
            // Refreshes the u_outindentset style and header tables from u_outindentsetsub.
            // refreshOutindent2 and RefreshOutindentsq2 run the same statements against the
            // u_outindent and u_outindentsq tables.
            string sql = "UPDATE dbo.u_outindentsetstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_outindentsetstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_outindentsetsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_outindentset AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_outindentsetsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新调拨计划
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMoveplan2(DbFactory db, string id)
        {
            // Besides the usual totals, the u_moveplan header also receives getxpsums and
            // getspsums, plus getjpsums. getxpsums and getspsums are sums of nums times
            // get_x_price and get_s_price on each u_moveplansub line. The per-style step is
            // unchanged. For example, a line with nums 2 and get_s_price 30 adds 60 to getspsums.
            string sql = "UPDATE dbo.u_moveplanstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_moveplanstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_moveplansub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_moveplan AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums,sum(nums*a.j_price) as getjpsums,\r\n        SUM(nums*a.get_x_price) AS getxpsums,SUM(a.nums*a.get_s_price) AS getspsums\r\n\tFROM dbo.u_moveplansub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums,\r\n    aa.getxpsums=bb.getxpsums,aa.getspsums=bb.getspsums,\r\n    aa.getjpsums=bb.getjpsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新调拨单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMoveset2(DbFactory db, string id)
        {
            // Reads u_movesub and writes u_movestyle and u_move, the header table that refreshMove
            // also updates from caller data.
            string sql = "UPDATE dbo.u_movestyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_movestyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_movesub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_move AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_movesub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新配货销售值
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMsell2(DbFactory db, string id)
        {
            // Like refreshMoveplan2, this writes getxpsums, getspsums and getjpsums to the u_msell
            // header alongside the standard totals. All sums cover only the u_msellsub lines of
            // this code.
            string sql = "UPDATE dbo.u_msellstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_msellstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_msellsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_msell AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,\r\n        SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums,\r\n        sum(nums*a.j_price) as getjpsums,\r\n        sum(nums*a.get_x_price) as getxpsums,\r\n        sum(nums*a.get_s_price) as getspsums\r\n\tFROM dbo.u_msellsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums,\r\n    aa.getxpsums=bb.getxpsums,aa.getjpsums=bb.getjpsums,\r\n    aa.getspsums=bb.getspsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新配货方案
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshPlansked2(DbFactory db, string id)
        {
            // Recomputes u_planskedstyle and u_plansked, the latter being the table
            // refreshPlansked writes from caller data.
            string sql = "UPDATE dbo.u_planskedstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_planskedstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_planskedsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_plansked AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_planskedsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutindent2(DbFactory db, string id)
        {
            // Reset, per-style and header steps for u_outindentsub, u_outindentstyle and
            // u_outindent.
            string sql = "UPDATE dbo.u_outindentstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_outindentstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_outindentsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_outindent AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_outindentsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新加工发料单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMake(DbFactory db, string id, object data)
        {
            // Writes caller-supplied data to u_make; refreshMake2 is the method that derives
            // u_make totals from u_makesub.
            db.Update("u_make", data, (new { id }));
        }

        /// <summary>
        /// 更新配货方案
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshPlansked(DbFactory db, string id, object data)
        {
            // Passes data for u_plansked to DbFactory.Update, together with an anonymous object
            // carrying id.
            db.Update("u_plansked", data, (new { id }));
        }

        /// <summary>
        /// 更新独立采购付款计划
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndepotplan(DbFactory db, string id, object data)
        {
            // Writes data to u_indepotplan; its computed counterpart is refreshIndepotplan2.
            db.Update("u_indepotplan", data, (new { id }));
        }

        /// <summary>
        /// 更新零售开单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshRetail2(DbFactory db, string id)
        {
            // Unlike the other scripts, this one inserts and deletes style rows. Lines are grouped
            // by style_code and their b_clothing style_id, taking the largest j_cost, j_price,
            // x_price, discount and s_price per group. Unmatched groups are inserted with states 0
            // and boxid ABS(CHECKSUM(NEWID()) % 90000) + 100000, which lies between 100000 and
            // 189999 (a checksum of -12345 gives 112345); matched rows get only nums. Style rows
            // whose id no longer appears as a style_code are then deleted. fcalc_discount is
            // SUM(fcalcsums) / SUM(x_price*nums), for example 160 / 200 = 0.8, or 0 when that
            // denominator is 0.
            string sql = @"
UPDATE dbo.u_retailstyle SET nums = 0 WHERE code=@code;

--MERGE INTO u_retailstyle AS aa
--USING
--(
	--SELECT a.style_code,SUM(a.nums) AS nums
	--FROM dbo.u_retailsub a
	--WHERE a.code = @code
	--GROUP BY a.style_code
	--) AS bb ON aa.id = bb.style_code AND aa.code = @code
--WHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;

MERGE INTO u_retailstyle AS aa
USING
(
	SELECT a.style_code,bb.style_id,SUM(a.nums) AS nums,max(a.j_cost) as j_cost,max(a.j_price) as j_price,max(a.x_price) as x_price,max(a.discount) as discount,max(a.s_price) as s_price
	FROM dbo.u_retailsub a left join b_clothing bb on a.clothing_id=bb.id
	WHERE a.code = @code
	GROUP BY a.style_code,bb.style_id
	) AS bb ON aa.id = bb.style_code and aa.style_id = bb.style_id AND aa.code = @code
WHEN NOT MATCHED THEN INSERT(id,states,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price)
values(bb.style_code,0,@code,ABS(CHECKSUM(NEWID())%90000)+100000,bb.style_id,bb.nums,bb.j_cost,bb.j_price,bb.x_price,bb.discount,bb.s_price)
WHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;

--删除不存在的款式记录
DELETE A FROM u_retailstyle a
WHERE a.code = @code AND NOT EXISTS(SELECT 1 FROM u_retailsub t1
    where t1.code = @code and a.id = t1.style_code);

MERGE INTO dbo.u_retail AS aa
USING
(
	SELECT SUM(a.nums) AS znums,
           SUM(nums * a.j_cost) AS jcsums,
		   SUM(nums * a.j_price) AS jpsums,
           SUM(nums * a.x_price) AS xpsums,
		   SUM(nums * a.s_price) AS spsums,
           SUM(fcalcsums) AS fcalcsums,
           CAST(CASE WHEN SUM(ISNULL(a.x_price * a.nums, 0)) = 0 THEN 0 ELSE SUM(fcalcsums) / SUM(ISNULL(a.x_price * a.nums, 0)) END AS NUMERIC(18, 6)) AS fcalc_discount
	FROM dbo.u_retailsub AS a
    WHERE a.code = @code
) AS bb ON aa.id = @code
WHEN MATCHED THEN UPDATE SET 
    aa.znums = bb.znums,
	aa.jcsums = bb.jcsums,
    aa.jpsums = bb.jpsums,
    aa.fcalcsums = bb.fcalcsums,
	aa.xpsums = bb.xpsums,
    aa.spsums = bb.spsums,
    aa.fcalc_discount = bb.fcalc_discount;";
            // The property is named code for the @code placeholders. With no u_retailsub lines for
            // the code, the DELETE removes every style row of the document. The header sums,
            // fcalc_discount included, then become NULL, because the zero guard catches only a sum
            // of 0, not an empty set.
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新独立采购
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndepot(DbFactory db, string id, object data)
        {
            // Writes data to u_indepot without touching u_indepotsub or u_indepotstyle.
            db.Update("u_indepot", data, (new { id }));
        }

        /// <summary>
        /// 更新出库通知单表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutdepotplan(DbFactory db, string id, object data)
        {
            // Writes data to u_outdepotplan; nothing here checks data or id before the call.
            db.Update("u_outdepotplan", data, (new { id }));
        }

        /// <summary>
        /// 更新出库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutdepot(DbFactory db, string id, object data)
        {
            // The id argument plays the role that @code plays in refreshOutdepot2, whose header
            // MERGE matches u_outdepot rows on aa.id.
            db.Update("u_outdepot", data, (new { id }));
        }

        /// <summary>
        /// 更新进销存订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndent(DbFactory db, string id, object data)
        {
            // Writes data to u_indent through DbFactory.Update.
            db.Update("u_indent", data, (new { id }));
        }

        /// <summary>
        /// 更新基础资料调拨单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshQuota(DbFactory db, string id, object data)
        {
            // Writes data to u_quota.
            db.Update("u_quota", data, (new { id }));
        }

        /// <summary>
        /// 更新批发开单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshSell(DbFactory db, string id, object data)
        {
            // Writes data to u_sell; no script in this class recomputes u_sell from lines.
            db.Update("u_sell", data, (new { id }));
        }

        /// <summary>
        /// 更新调拨计划
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMoveplan(DbFactory db, string id, object data)
        {
            // Writes data to u_moveplan; refreshMoveplan2 is where the get-prefixed sums are
            // computed from lines.
            db.Update("u_moveplan", data, (new { id }));
        }

        /// <summary>
        /// 更新调拨单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMove(DbFactory db, string id, object data)
        {
            // Writes data to u_move.
            db.Update("u_move", data, (new { id }));
        }

        /// <summary>
        /// 更新配货销售值
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshMsell(DbFactory db, string id, object data)
        {
            // Writes data to u_msell.
            db.Update("u_msell", data, (new { id }));
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutindentsq(DbFactory db, string id, object data)
        {
            // Writes data to u_outindentsq; RefreshOutindentsq2 recomputes the same header from
            // lines.
            db.Update("u_outindentsq", data, (new { id }));
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutindentchk(DbFactory db, string id, object data)
        {
            // u_outindentchk is written only here, from caller data; no script in this class
            // recomputes it.
            db.Update("u_outindentchk", data, (new { id }));
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutindentset(DbFactory db, string id, object data)
        {
            // Writes data to u_outindentset.
            db.Update("u_outindentset", data, (new { id }));
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshOutindent(DbFactory db, string id, object data)
        {
            // Writes data to u_outindent.
            db.Update("u_outindent", data, (new { id }));
        }

        /// <summary>
        /// 更新零售开单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshRetail(DbFactory db, string id, object data)
        {
            // Writes data to u_retail; values such as fcalc_discount that refreshRetail2 derives
            // are not derived here.
            db.Update("u_retail", data, (new { id }));
        }

        /// <summary>
        /// 更新会员账户
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshVipBalance(DbFactory db, string id, object data)
        {
            // Passes data for vip_balance to DbFactory.Update; this table has no scripted
            // recompute in this class.
            db.Update("vip_balance", data, (new { id }));
        }

        /// <summary>
        /// 更新在线订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="data"></param>
        public void refreshOrderFooter(DbFactory db, string id, object data)
        {
            // Writes data to u_order; no method here recomputes u_order from line rows.
            db.Update("u_order", data, (new { id }));
        }

        /// <summary>
        /// 更新出库要货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void RefreshOutindentsq2(DbFactory db, string id)
        {
            // Recomputes u_outindentsqstyle and u_outindentsq from u_outindentsqsub. It is the
            // computed counterpart of refreshOutindentsq, which writes the same header from caller
            // data.
            string sql = "UPDATE u_outindentsqstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_outindentsqstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_outindentsqsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_outindentsq AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_outindentsqsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql, new { code = id });
        }

        /// <summary>
        /// 更新在线订单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="data"></param>
        public void refreshOrderPC(DbFactory db, string id, object data)
        {
            // u_orderpc is written only from caller data, like u_order in refreshOrderFooter.
            db.Update("u_orderpc", data, (new { id }));
        }
        /// <summary>
        /// 刷新要货申请
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void refreshIndentSq(DbFactory db,string id)
        {
            // Recomputes u_indentsqstyle and u_indentsq from u_indentsqsub with the same three
            // statements. Nothing here catches an exception from DbFactory.Execute, so a failure
            // reaches the caller.
            string sql = "UPDATE dbo.u_indentsqstyle SET nums = 0 WHERE code=@code;\r\nMERGE INTO u_indentsqstyle AS aa\r\nUSING\r\n(\r\n\tSELECT a.style_code,SUM(a.nums) AS nums\r\n\tFROM dbo.u_indentsqsub a\r\n\tWHERE a.code = @code\r\n\tGROUP BY a.style_code\r\n\t) AS bb ON aa.id = bb.style_code AND aa.code = @code\r\nWHEN MATCHED THEN UPDATE SET aa.nums=bb.nums;\r\n\r\nMERGE INTO dbo.u_indentsq AS aa\r\nUSING\r\n(\r\n\tSELECT SUM(a.nums) AS znums,SUM(nums*a.j_cost) AS jcsums,\r\n\t\tSUM(nums*a.j_price) AS jpsums,SUM(nums*a.x_price) AS xpsums,\r\n\t\tSUM(nums*a.s_price) AS spsums\r\n\tFROM dbo.u_indentsqsub a\r\n    WHERE a.code=@code\r\n\t) AS bb ON aa.id = @code\r\nWHEN MATCHED THEN UPDATE SET aa.znums=bb.znums,\r\n\taa.jcsums=bb.jcsums,aa.jpsums=bb.jpsums,\r\n\taa.xpsums=bb.xpsums,aa.spsums=bb.spsums;";
            db.Execute(sql,new { code=id});
        }
    }
}
