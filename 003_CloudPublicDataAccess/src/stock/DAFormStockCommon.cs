/*
 * Posts inventory movements for business documents by turning each document's lines into
 * per-depot, per-clothing quantity rows and applying them to the stock tables. Most public FormXxx
 * methods take a query from a GetFormXxxSql method, which groups the lines by depot_id and
 * clothing_id and binds @id. They pass an anonymous object whose property names pick the stock
 * columns to move, then call a private writer: StockIn and StockOut append signed rows to
 * b_stock_ins, while the StockVirtual* writers MERGE directly into b_stock or c_hr_b_stock. Some
 * stock-out paths first call StockOutCheckKpKc, which throws before anything is written if p_num
 * would drop below zero. Every writer then hands the same query to AddStockChangeRecord, which
 * logs to c_stock_offset on a background task when system parameter P1005012 is on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cloud.Public.Entity;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.stock
{
    /// <summary>
    /// 单据库存统一处理
    /// 所有使用库存的单据都要进行参数控制处理：单据登帐后库存小于0单据不允许进行此操作
    /// </summary>
    public class DAFormStockCommon
    {
        /// <summary>
        /// 仓库进货单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormIndepotInSql()
        {
            // Every writer in this class reads only the depot_id, clothing_id and nums columns of
            // a query like this, so any replacement query must keep those three names and the @id
            // parameter.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.depot_id,t2.clothing_id,SUM(nums) AS nums,'RK' as k_type
FROM u_indepot t1,u_indepotsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 仓库进货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="io_type"></param>
        public void FormIndepotIn(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // Only the anonymous object's property names matter: StockIn turns each name into a
            // b_stock_ins column that receives b.nums, so the zero values are ignored. With k_num,
            // p_num and kf_num listed, a line total of 12 adds 12 to each of the three columns. No
            // in-transit direction is passed here.
            var new_sql = GetFormIndepotInSql();
            if (io_type == StyleStockTransactionIO.IN) StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            // StockOut writes the same three columns negated, so posting IN and then OUT for the
            // same receipt nets to zero for every depot and clothing pair.
            if (io_type == StyleStockTransactionIO.OUT) StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
        }

        /// <summary>
        /// 仓库出货单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormOutdepotOutSql()
        {
            // Sums t2.nums per depot and clothing for the outbound document @id; rows whose total
            // is zero are later dropped by the writers' nums <> 0 filter.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.depot_id,t2.clothing_id,SUM(t2.nums) AS nums,'TC' as k_type
FROM u_outdepot t1,u_outdepotsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        //仓库出货单
        public void FormOutdepotOut(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // Both directions use the same column set as the inbound receipt: IN adds nums to
            // k_num, p_num and kf_num, and OUT subtracts it.
            var new_sql = GetFormOutdepotOutSql();
            if (io_type == StyleStockTransactionIO.IN) StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            if (io_type == StyleStockTransactionIO.OUT) StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
        }

        /// <summary>
        /// 日计划单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormQuotaSql()
        {
            // The quota posts against its setdepot_id, which is aliased to depot_id so the shared
            // writers and the negative-stock check can join on it unchanged.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.setdepot_id as depot_id,t2.clothing_id,SUM(nums) AS nums,'QH' as k_type
FROM dbo.u_quota t1,dbo.u_quotasub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 日计划单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="io_type"></param>
        public void FormQuota(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // Two source queries are built: new_sql credits or debits the set depot, and
            // new_sql_virtual, grouped by vregion_id with no k_type, feeds the c_hr_b_stock
            // writers.
            var new_sql = GetFormQuotaSql();
            var new_sql_virtual = @"SELECT 
max(t1.sure_date) as sure_date,t1.vregion_id as depot_id,t2.clothing_id,SUM(nums) AS nums
FROM dbo.u_quota t1,dbo.u_quotasub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.vregion_id,t2.clothing_id";
            if (io_type == StyleStockTransactionIO.IN)
            {
                // A non-empty result means P1005012 is on and the quota row has positive id,
                // vfh_id and vregion_id; only then does kf_num move in the virtual region instead
                // of at the set depot.
                var vquota_id = GetVirtualQuotaId(db, p, id);
                if (!string.IsNullOrEmpty(vquota_id))
                {
                    //如果存在第二发货虚拟方案则两条SQL底层都通过（不要问我为什么！）
                    StockIn(db, new_sql, new { p_num = 0 }, new { id = id, username = p.UserName });
                    // This adds nums to kf_num in c_hr_b_stock for the quota's vregion_id.
                    // Meanwhile StockIn has added to p_num at the set depot only, so b_stock
                    // kf_num there stays untouched.
                    StockVirtualSecondFHSetRef(db, new_sql_virtual, new { kf_num = 0 }, new { id = id, username = p.UserName });
                }
                else
                {
                    // Without a virtual scheme, p_num and kf_num both rise by nums at the set
                    // depot, e.g. a quota of 8 adds 8 to each.
                    StockIn(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
                }
            }
            if (io_type == StyleStockTransactionIO.OUT)
            {
                // The virtual lookup is repeated here because only one of the IN and OUT branches
                // runs per call.
                var vquota_id = GetVirtualQuotaId(db, p, id);
                if (!string.IsNullOrEmpty(vquota_id))
                {
                    //如果存在第二发货虚拟方案则两条SQL底层都通过（不要问我为什么！）
                    StockOut(db, new_sql, new { p_num = 0 }, new { id = id, username = p.UserName });
                    // This subtracts nums from kf_num in c_hr_b_stock for vregion_id, mirroring
                    // the SetRef call on the IN side.
                    StockVirtualSecondFHSet(db, new_sql_virtual, new { kf_num = 0 }, new { id = id, username = p.UserName });
                }
                else
                {
                    // The quota header is read only to get setdepot_id, which selects the depot
                    // parameters used by the negative-stock check.
                    var q1 = db.QueryItem("select * from u_quota where id = @id", new { id = id });
                    // The check runs before StockOut, so if any clothing's p_num minus the quota
                    // quantity is below zero the ResultException leaves stock unchanged. Example:
                    // p_num 5 and quota 8 gives -3, which throws.
                    StockOutCheckKpKc(db, id, q1.GetString("setdepot_id"), new_sql);
                    StockOut(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
                }
            }
        }

        /// <summary>
        /// 销货单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormSellSql()
        {
            // depot_id here is the sending setdepot_id and ztdepot_id is the receiving depot_id;
            // the in-transit (zt_num) rows written through ztio_type go to ztdepot_id.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.setdepot_id as depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'PF' as k_type   
FROM u_sell t1,u_sellsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t1.depot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 仓库销货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="io_type"></param>
        public void FormSell(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // data is declared outside both branches because the IN branch below reuses whichever
            // column set the branch chose.
            var new_sql = GetFormSellSql();
            Object data = null;
            // If the sell's cz_id points at a u_quota row, only k_num moves. Otherwise k_num,
            // p_num and kf_num all move. This query runs for both directions, since the IN branch
            // also needs the choice.
            if (!db.ExistsSql("select a.id from u_sell a,u_quota b where a.id = @id and a.cz_id = b.id", new { id = id }))
            {
                data = new { k_num = 0, p_num = 0, kf_num = 0 };
                // OUT subtracts nums from the chosen columns at the sending depot, and because
                // ztio_type is IN it adds nums to zt_num at the receiving depot. Example: 5 units
                // gives k_num -5 at the sender and zt_num +5 at the receiver.
                if (io_type == StyleStockTransactionIO.OUT)
                    StockOut(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
            }
            else
            {
                data = new { k_num = 0 };
                if (io_type == StyleStockTransactionIO.OUT)
                    StockOut(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
            }
            // IN reverses the OUT posting: StockIn adds nums back at the sending depot, and
            // ztio_type OUT subtracts nums from zt_num at the receiving depot.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
        }

        /// <summary>
        /// 仓库退货单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormSellGetSql()
        {
            // This uses getsure_date instead of sure_date and groups by depot_id alone. Because
            // ztdepot_id is the same depot, the stock row and the in-transit row land on one
            // depot.
            var sql = @"SELECT max(t1.getsure_date) as sure_date,t1.depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'PF' as k_type
FROM u_sell t1,u_sellsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 仓库退货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="io_type"></param>
        public void FormSellGet(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormSellGetSql();
            // IN adds nums to k_num, p_num and kf_num and removes the same amount from zt_num at
            // that depot. This moves goods from in transit into stock, e.g. 5 units gives stock +5
            // and zt_num -5.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            // OUT undoes that receipt, taking nums off stock and putting it back on zt_num.
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
        }

        /// <summary>
        /// 方案单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormMovePlanSql()
        {
            // Prices, cz_id and sure_date are carried as MAX per group, and the plan id joins the
            // grouping. The writers and the negative-stock check still use only depot_id,
            // clothing_id and nums.
            var sql = @"SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,t2.clothing_id,SUM(nums) AS nums,MAX(t2.j_price) AS j_price,MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,
	MAX(t2.s_price) AS s_price,MAX(t2.j_cost) AS j_cost,'TV' as k_type
FROM u_moveplan t1,u_moveplansub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 仓库方案单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="io_type"></param>
        public void FormMovePlan(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMovePlanSql();
            // A plan only reserves stock, so IN raises p_num and kf_num by nums and leaves k_num
            // alone.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            if (io_type == StyleStockTransactionIO.OUT)
            {
                // The plan header supplies the depot whose parameters decide whether the
                // negative-stock check applies.
                var q1 = db.QueryItem("select setdepot_id from u_moveplan where id = @id", new { id = id });
                // This throws before any write if any clothing's p_num would go below zero after
                // subtracting the plan quantity.
                StockOutCheckKpKc(db, id, q1.GetString("setdepot_id"), new_sql);
                StockOut(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            }
        }

        /// <summary>
        /// 仓库方案单（如果原来直接推荐调拨的单据则不走库存）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="io_type"></param>
        public void FormMovePlan(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type, bool chk_p_num)
        {
            var new_sql = GetFormMovePlanSql();
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            if (io_type == StyleStockTransactionIO.OUT)
            {
                // selltype and salestype are read so that plans of these two kinds can skip the
                // p_num check.
                var q1 = db.QueryItem("select setdepot_id,selltype,salestype from u_moveplan where id = @id", new { id = id });
                // The check is skipped when either selltype is "Next占用" or salestype is "Next待发".
                // The stock-out below runs in every case.
                if (q1.GetString("selltype") != "Next占用" && q1.GetString("salestype") != "Next待发")
                {
                    StockOutCheckKpKc(db, id, q1.GetString("setdepot_id"), new_sql);
                }
                StockOut(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            }
        }

        /// <summary>
        /// 仓库调拨单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormMoveSql()
        {
            // Like the sell query, depot_id is the sending setdepot_id and ztdepot_id is the
            // receiving depot_id, which receives the in-transit rows.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.setdepot_id as depot_id,t1.depot_id AS ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'MV' as k_type
FROM u_move t1,u_movesub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t1.depot_id,t2.clothing_id";
            return sql;
        }

        //仓库调拨单
        public void FormMove(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMoveSql();
            Object data = null;
            // A transfer whose cz_id references a u_moveplan row moves only k_num. Otherwise
            // k_num, p_num and kf_num all move. The chosen set is reused by the IN branch below.
            if (!db.ExistsSql("select a.id from u_move a,u_moveplan b where a.cz_id = b.id and a.id = @id", new { id = id }))
            {
                data = new { k_num = 0, p_num = 0, kf_num = 0 };
                if (io_type == StyleStockTransactionIO.OUT)
                    StockOut(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
            }
            else
            {
                data = new { k_num = 0 };
                if (io_type == StyleStockTransactionIO.OUT)
                    StockOut(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
            }
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
        }


        /// <summary>
        /// 仓库调入单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormMoveGetSql()
        {
            // The receiving side of a transfer, dated by getsure_date and keyed to the receiving
            // depot for both stock and in-transit rows.
            var sql = @"SELECT max(t1.getsure_date) as sure_date,t1.depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'MV' as k_type
FROM u_move t1,u_movesub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        //仓库调入单
        public void FormMoveGet(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMoveGetSql();
            // IN moves quantity from zt_num into k_num, p_num and kf_num at the receiving depot.
            // OUT moves it back.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
        }

        /// <summary>
        /// 虚拟一级发货方案单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="date">此处为方案单发布日期</param>
        /// <param name="io_type"></param>
        public void FormVirtualFirstFH(DbFactory db, string id, CloudParamEntity p, DateTime date, StyleStockTransactionIO io_type)
        {
            // The date is substituted into {0} as a quoted literal, so sure_date is a string
            // rather than a column value. The query groups by the header's setdepot_id, which
            // loses kf_num.
            var new_sql = @"SELECT 
'{0}' as sure_date,
t1.setdepot_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_first_fh t1,c_hr_first_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t2.clothing_id";
            // string.Format uses DateTime's default string form for the current culture. The SQL
            // contains no other braces, so Format only replaces {0}.
            new_sql = string.Format(new_sql, date);

            // This query groups by the line-level regiondpt_id, so one plan can credit several
            // regions, each with its own total.
            var new_sql1 = @"SELECT 
'{0}' as sure_date,
t2.regiondpt_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_first_fh t1,c_hr_first_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t2.regiondpt_id,t2.clothing_id";
            new_sql1 = string.Format(new_sql1, date);

            if (io_type == StyleStockTransactionIO.IN)
            {
                // IN subtracts nums from kf_num in b_stock at the set depot. The next call adds
                // nums to kf_num in c_hr_b_stock per region. Example: 20 units for region R gives
                // depot kf_num -20 and region kf_num +20.
                StockVirtualFirstFHSet(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
                StockVirtualFirstFHGet(db, new_sql1, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT); //区域掌握为正数
            }
            if (io_type == StyleStockTransactionIO.OUT)
            {
                // OUT is the exact reverse: SetRef adds nums back to the depot's b_stock kf_num,
                // and GetRef takes it out of each region's c_hr_b_stock kf_num.
                StockVirtualFirstFHSetRef(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
                StockVirtualFirstFHGetRef(db, new_sql1, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);  //区域掌握为负数
            }
        }

        /// <summary>
        /// 虚拟二级发货方案单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="p"></param>
        /// <param name="date"></param>
        /// <param name="io_type"></param>
        public void FormVirtualSecondFH(DbFactory db, string id, CloudParamEntity p, DateTime date, StyleStockTransactionIO io_type)
        {
            // The second-level plan groups by the header's regiondpt_id, so all of its lines act
            // on a single region row per clothing.
            var new_sql = @"SELECT 
'{0}' as sure_date,
t1.regiondpt_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_second_fh t1,c_hr_second_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.regiondpt_id,t2.clothing_id";
            new_sql = string.Format(new_sql, date);
            if (io_type == StyleStockTransactionIO.IN)
            {
                // IN subtracts nums from kf_num in c_hr_b_stock for that region. OUT, below, adds
                // it back.
                StockVirtualSecondFHSet(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            }
            if (io_type == StyleStockTransactionIO.OUT)
            {
                StockVirtualSecondFHSetRef(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            }
        }

        /// <summary>
        /// 虚拟货补发
        /// </summary>
        public void FormVirtualReturn(DbFactory db, string id, CloudParamEntity p, DateTime date, StyleStockTransactionIO io_type)
        {
            // The return reverses the first-level flow: new_sql gives per-region quantities to
            // take from c_hr_b_stock, and new_sql1 gives set-depot quantities to put back into
            // b_stock.
            var new_sql = @"SELECT 
'{0}' as sure_date,
t2.regiondpt_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_first_fh t1,c_hr_first_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t2.regiondpt_id,t2.clothing_id";
            new_sql = string.Format(new_sql, date);

            var new_sql1 = @"SELECT 
'{0}' as sure_date,
t1.setdepot_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_first_fh t1,c_hr_first_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t2.clothing_id";
            new_sql1 = string.Format(new_sql1, date);

            if (io_type == StyleStockTransactionIO.IN)
            {
                // IN takes nums off each region's c_hr_b_stock kf_num. It then adds the set-depot
                // total to b_stock kf_num, where ReturnGet caps the result at p_num.
                StockVirtualReturnSet(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
                StockVirtualReturnGet(db, new_sql1, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);  //区域掌握为正数
            }
            if (io_type == StyleStockTransactionIO.OUT)
            {
                // OUT adds nums back to the regions and subtracts the set-depot total from b_stock
                // kf_num, with ReturnGetRef applying the same p_num cap.
                StockVirtualReturnSetRef(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
                StockVirtualReturnGetRef(db, new_sql1, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT); //区域掌握为负数
            }
        }

        /// <summary>
        /// 虚拟调补差
        /// </summary>
        public void FormVirtualChange(DbFactory db, string id, CloudParamEntity p, DateTime date, StyleStockTransactionIO io_type)
        {
            // Both sides of this adjustment act on c_hr_b_stock: new_sql is keyed by the header
            // setdepot_id and new_sql1 by each line's regiondpt_id.
            var new_sql = @"SELECT 
'{0}' as sure_date,
t1.setdepot_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_first_fh t1,c_hr_first_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t2.clothing_id";
            new_sql = string.Format(new_sql, date);

            var new_sql1 = @"SELECT 
'{0}' as sure_date,
t2.regiondpt_id as depot_id,
t2.clothing_id,SUM(nums) AS nums
FROM c_hr_first_fh t1,c_hr_first_fhsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t2.regiondpt_id,t2.clothing_id";
            new_sql1 = string.Format(new_sql1, date);

            if (io_type == StyleStockTransactionIO.IN)
            {
                // IN subtracts nums from kf_num at the setdepot_id row of c_hr_b_stock and adds it
                // at each regiondpt_id row. For a single region the total across the two is
                // unchanged.
                StockVirtualChangeSet(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
                StockVirtualChangeGet(db, new_sql1, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            }
            if (io_type == StyleStockTransactionIO.OUT)
            {
                // OUT reverses the IN posting: it adds at the set-depot row and subtracts at the
                // region rows.
                StockVirtualChangeSetRef(db, new_sql, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
                StockVirtualChangeGetRef(db, new_sql1, new { kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            }
        }

        /// <summary>
        /// 仓库调转单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormMoveSellSql()
        {
            // Like the sell and transfer queries, depot_id is the sending depot and ztdepot_id the
            // receiving one, for which the in-transit rows are written.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.setdepot_id as depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'TD' as k_type
FROM u_msell t1,u_msellsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t1.depot_id,t2.clothing_id";
            return sql;
        }

        //仓库调转单
        public void FormMoveSell(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMoveSellSql();
            Object data = null;
            // A document whose cz_id references a u_moveplan row moves only k_num. Otherwise
            // k_num, p_num and kf_num all move, and the IN branch reuses the same choice.
            if (!db.ExistsSql("select a.id from u_msell a,u_moveplan b where a.id = @id and a.cz_id = b.id", new { id = id }))
            {
                data = new { k_num = 0, p_num = 0, kf_num = 0 };
                if (io_type == StyleStockTransactionIO.OUT)
                    StockOut(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
            }
            else
            {
                data = new { k_num = 0 };
                if (io_type == StyleStockTransactionIO.OUT)
                    StockOut(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
            }
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, data, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
        }

        /// <summary>
        /// 仓库调转入单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormMoveSellGetSql()
        {
            // This is the receiving counterpart, dated by getsure_date, and both depot_id and
            // ztdepot_id are the receiving depot.
            var sql = @"SELECT max(t1.getsure_date) as sure_date,t1.depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'TD' as k_type
FROM u_msell t1,u_msellsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        //仓库调转入单
        public void FormMoveSellGet(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMoveSellGetSql();
            // IN shifts quantity from zt_num into k_num, p_num and kf_num at the receiving depot.
            // OUT shifts it back.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
        }

        /// <summary>
        /// 调度准备出库单所有的表体款式数据
        /// </summary>
        public string GetFormOutIndentSetSql()
        {
            // depot_id is the sending setdepot_id and ztdepot_id the destination depot_id.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.setdepot_id as depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'TF' as k_type
FROM u_outindentset t1,u_outindentsetsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.setdepot_id,t1.depot_id,t2.clothing_id";
            return sql;
        }

        //调度准备出库单
        public void FormOutIndentSet(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormOutIndentSetSql();
            // Unlike the sell and transfer methods, no cz_id test is made here, so k_num, p_num
            // and kf_num always move together with the opposite zt_num entry at ztdepot_id.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
        }

        /// <summary>
        /// 调度出库单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormOutIndentSql()
        {
            // Both depot_id and ztdepot_id are the header's depot_id, so stock and in-transit
            // changes fall on the same depot.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'TS' as k_type
FROM u_outindent t1,u_outindentsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        //调度出库单
        public void FormOutIndent(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormOutIndentSql();
            // IN adds nums to stock and subtracts it from zt_num at that depot. OUT does the
            // reverse.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.OUT);
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName }, StyleStockTransactionIO.IN);
        }

        /// <summary>
        /// 零售单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormRetailSql()
        {
            // This keys by the shop's depot_id. ztdepot_id is selected, but FormRetail passes no
            // ztio_type.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,SUM(nums) AS nums,'PS' as k_type
FROM dbo.u_retail t1,dbo.u_retailsub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        //零售单
        public void FormRetail(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormRetailSql();
            // IN adds and OUT subtracts nums on k_num, p_num and kf_num alike, e.g. selling 2
            // units posted OUT lowers each by 2.
            if (io_type == StyleStockTransactionIO.IN) StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            if (io_type == StyleStockTransactionIO.OUT) StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
        }

        /// <summary>
        /// 盘点单所有的表体款式数据
        /// </summary>
        /// <returns></returns>
        public string GetFormInventorySql()
        {
            // When d_type is NULL, ISNULL makes it 0, which takes dnums. Types 3 and 5 take nums,
            // and any other type, such as 4, falls to ELSE and takes dnums.
            var sql = @"SELECT max(t1.sure_date) as sure_date,t1.depot_id,t1.depot_id as ztdepot_id,t2.clothing_id,
	--0-2盘点单 3库存调整单 5款式库存调整
	SUM(CASE ISNULL(d_type,0) 
		WHEN 0 THEN t2.dnums
		WHEN 1 THEN t2.dnums 
		WHEN 2 THEN t2.dnums 
		WHEN 3 THEN t2.nums
		WHEN 5 THEN t2.nums
	ELSE 
		t2.dnums
	END) AS nums,'PD' as k_type
FROM dbo.u_inventory t1,dbo.u_inventorysub t2
WHERE t1.id=t2.code AND t1.id=@id
GROUP BY t1.depot_id,t2.clothing_id";
            return sql;
        }

        //盘点单
        public void FormInventory(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormInventorySql();
            // A plain inventory posting touches only k_num, so p_num and kf_num keep their values.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0 }, new { id = id, username = p.UserName });
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0 }, new { id = id, username = p.UserName });
        }

        //盘点单
        public void FormInventorytz(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormInventorySql();
            // This variant uses the same query but moves k_num, p_num and kf_num together.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
            if (io_type == StyleStockTransactionIO.OUT)
                StockOut(db, new_sql, new { k_num = 0, p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
        }

        /// <summary>
        /// Returns the b_stock rows that match all four keys on depot, style, colour and size. The
        /// read uses NOLOCK, so it does not wait on concurrent writers and can see uncommitted
        /// changes.
        /// </summary>
        public DbArray GetStock(DbFactory db, string depot_id, string style_id, string color_id, string size_id)
        {
            var sql = @"select depot_id,style_id,color_id,size_id,k_num,p_num,kf_num,kx_num,zt_num from b_stock (nolock)
where depot_id=@depot_id and style_id=@style_id and color_id=@color_id and size_id=@size_id";
            return db.Query(sql, new { depot_id = depot_id, style_id = style_id, color_id = color_id, size_id = size_id });
        }

        public string GetFormSellOrQuotaSql()
        {
            // For the quota referenced by sell @id, this yields per-clothing quota quantity minus
            // that sell's quantity. It drops zero differences. Example: quota 10 and sell 6 gives
            // 4. A quota line absent from the sell gets NULL from the LEFT JOIN and keeps its full
            // quantity, while sell lines absent from the quota do not appear.
            var sql = @"SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,
    t2.clothing_id,SUM(ISNULL(t2.nums,0)-ISNULL(t3.nums,0)) AS nums,MAX(t2.j_price) AS j_price,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price,MAX(t2.j_cost) AS j_cost
FROM dbo.u_quota t1
INNER JOIN dbo.u_quotasub t2 ON t1.id=t2.code
LEFT JOIN (SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,t2.clothing_id,SUM(nums) AS nums,MAX(t2.j_price) AS j_price,MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price,MAX(t2.j_cost) AS j_cost
FROM dbo.u_sell t1
INNER JOIN dbo.u_sellsub t2 ON t1.id=t2.code
WHERE t1.id=@id
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id) t3 ON t3.clothing_id = t2.clothing_id
WHERE EXISTS(SELECT cz_id FROM u_sell t4 WHERE id=@id AND t4.cz_id=t1.id) 
AND ISNULL(t2.nums,0)-ISNULL(t3.nums,0)!=0
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id";
            return sql;
        }

        public string GetFormQuotaOvsureSql()
        {
            // nums is ph_nums minus fh_nums from view_stock_formquota for documents whose cz_id is
            // @id, e.g. 10 minus 7 gives 3. NULLs count as 0.
            var sql = @"SELECT a.depot_id,a.clothing_id,SUM(ISNULL(a.ph_nums,0)-ISNULL(a.fh_nums,0)) AS nums 
FROM dbo.view_stock_formquota a
WHERE a.cz_id = @id
GROUP BY a.depot_id,a.clothing_id";
            return sql;
        }

        /// <summary>
        /// 销货单参照日计划单
        /// </summary>
        public void FormSellOrQuota(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            // Only the IN direction is handled; any other io_type does nothing.
            var new_sql = GetFormSellOrQuotaSql();
            if (io_type == StyleStockTransactionIO.IN)
            {
                // The virtual lookup goes through the sell's cz_id to its quota, with the same
                // P1005012 and positive id, vfh_id and vregion_id conditions as GetVirtualQuotaId.
                var vquota_id = GetVirtualQuotaIdBySellId(db, p, id);
                if (!string.IsNullOrEmpty(vquota_id))
                {
                    //如果存在第二发货虚拟方案则登帐并重算第二发货掌握的可分数（不要问我为什么！）
                    var pd_sql = "exec proc_calc_stock_second_kfnum_bill @bill_id";
                    // The stored procedure is given the quota id returned above, not the sell id,
                    // and it runs before p_num is posted.
                    db.Execute(pd_sql, new { bill_id = vquota_id });
                    // With a virtual scheme only p_num rises by the quota-minus-sell remainder,
                    // because kf_num has been handled by the procedure call.
                    StockIn(db, new_sql, new { p_num = 0 }, new { id = id, username = p.UserName });
                }
                else
                {
                    // Without a virtual scheme the remainder is added to both p_num and kf_num at
                    // the quota's set depot.
                    StockIn(db, new_sql, new { p_num = 0, kf_num = 0 }, new { id = id, username = p.UserName });
                }
            }
        }

        /// <summary>
        /// 根据日计划单确认状态下对应虚拟方案单Id（日计划单.VFH_ID）
        /// </summary>
        private string GetVirtualQuotaId(DbFactory db, CloudParamEntity p, string id)
        {
            // When P1005012 is off this returns an empty string at once, so callers fall back to
            // the non-virtual path without querying the database.
            if (!p.SystemParams.GetBoolean("P1005012")) return "";
            var qta = db.Single(@"select id,vfh_id,vregion_id from u_quota where id=@id", new { id = id });
            // A missing quota row yields zeros, which fail the check below and produce an empty
            // string.
            var quota_id = qta == null ? 0 : qta.GetInt64("id");
            var vfh_id = qta == null ? 0 : qta.GetInt64("vfh_id");
            var vregion_id = qta == null ? 0 : qta.GetInt64("vregion_id");
            // The returned value is the quota's own id as text, not vfh_id. Callers test only
            // whether it is empty, except FormSellOrQuota, which passes it to a stored procedure.
            if (quota_id > 0 && vfh_id > 0 && vregion_id > 0)
            {
                return quota_id.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 根据销售出库单对应日计划单，根据日计划单确认状态下对应虚拟方案单Id（日计划单.VFH_ID）
        /// </summary>
        private string GetVirtualQuotaIdBySellId(DbFactory db, CloudParamEntity p, string id)
        {
            if (!p.SystemParams.GetBoolean("P1005012")) return "";
            // The quota is found through the sell's cz_id. If the sell has no cz_id or it matches
            // no quota, Single yields no row and the method returns an empty string.
            var qta = db.Single(@"select a.id,a.vfh_id,a.vregion_id from u_quota a where a.id=(select b.cz_id from u_sell b where b.id=@id)", new { id = id });
            var quota_id = qta == null ? 0 : qta.GetInt64("id");
            var vfh_id = qta == null ? 0 : qta.GetInt64("vfh_id");
            var vregion_id = qta == null ? 0 : qta.GetInt64("vregion_id");
            if (quota_id > 0 && vfh_id > 0 && vregion_id > 0)
            {
                return quota_id.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 日计划单参照日计划单调整处理
        /// </summary>
        public void FormQuotaOvSure(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            //处理待发原来日计划单信息
            var t1_sql = "exec proc_calc_stock_pnum_bill @bill_id";
            // p_num recalculation runs for this quota regardless of P1005012. The parameter only
            // governs the kf_num work that follows.
            db.Execute(t1_sql, new { bill_id = id });

            if (!p.SystemParams.GetBoolean("P1005012")) return;
            // GetVirtualQuotaId checks P1005012 again and then requires a positive vfh_id and
            // vregion_id on the quota.
            var vquota_id = GetVirtualQuotaId(db, p, id);
            if (!string.IsNullOrEmpty(vquota_id))
            {
                //如果存在第二发货虚拟方案则登帐并重算第二发货掌握的可分数（不要问我为什么！）
                var pd_sql = "exec proc_calc_stock_second_kfnum_bill @bill_id";
                // The second-level kf_num recalculation runs on the caller's connection and
                // finishes before the background work starts.
                db.Execute(pd_sql, new { bill_id = id });

                //重算一级可分为负的款式（较慢，并通过线程运行）
                Task.Factory.StartNew(() =>
                {
                    // Work runs on fresh "DbBase" connections inside a fire-and-forget task, so
                    // the caller's db is never used off-thread. The method returns before the task
                    // ends, and any exception is discarded by the empty catch.
                    try
                    {
                        //找到门店
                        var quota_dpt1 = new DbObject();
                        var data1 = new DbArray();
                        using (DbAny db1 = new DbAny("DbBase"))
                        {
                            // The quota's setdepot_id fixes the depot whose negative kf_num styles
                            // are recalculated for every style found below.
                            quota_dpt1 = db1.QueryItem("select a.setdepot_id as depot_id from u_quota a where a.id=@id", new { id = id });
                            //取款式( 必须存在款式、根据方案中的款式取款式 ）
                            var pd_sql1 = @"
--一级可分为负数的需要自动重算回收
SELECT DISTINCT B.style_id
FROM B_STOCK A LEFT JOIN B_CLOTHING B ON A.clothing_id=B.ID
WHERE ISNULL(A.KF_NUM,0)<0
AND EXISTS(SELECT 1 FROM U_FH_FHSTYLE AA WHERE AA.style_id=B.style_id)
AND EXISTS(SELECT 1 FROM U_QUOTA AA WHERE AA.setdepot_id=A.depot_id AND AA.ID=@bill_id)
AND EXISTS(
	SELECT 1 FROM U_QUOTA AA INNER JOIN U_QUOTASUB BB ON AA.ID=BB.CODE
	WHERE AA.ID=@bill_id AND BB.clothing_id=A.clothing_id
)
";
                            // The query picks distinct styles at the quota's set depot that have
                            // some clothing with kf_num below zero. The style must be listed in
                            // U_FH_FHSTYLE and the clothing must appear on this quota's lines.
                            data1 = db1.Query(pd_sql1, new { bill_id = id });
                        }
                        // Each style gets its own short-lived connection, so one slow procedure
                        // call does not hold a connection across the whole loop.
                        foreach (var row1 in data1)
                        {
                            using (DbAny db2 = new DbAny("DbBase"))
                            {
                                // P1005111 selects which of the two per-style kf_num procedures to
                                // run. Both receive the same depot and style.
                                if (p.SystemParams.GetBoolean("P1005111"))
                                {
                                    db2.Execute("exec proc_calc_stock_kfnum_style_jhf @depot_id,@style_id", new { depot_id = quota_dpt1.GetString("depot_id"), style_id = row1.GetString("style_id") });
                                }
                                else
                                {
                                    db2.Execute("exec proc_calc_stock_kfnum_style_hr @depot_id,@style_id", new { depot_id = quota_dpt1.GetString("depot_id"), style_id = row1.GetString("style_id") });
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                });
            }
            else
            {
                //如果不存在第二发货虚拟方案则一级可分重算即可
                var pd_sql = "exec proc_calc_stock_first_kfnum_bill @bill_id,1";
                // Without a virtual scheme one first-level kf_num recalculation for the bill
                // suffices. The second argument is passed as 1 here, whereas FormMovePlanOvSure
                // passes 0.
                db.Execute(pd_sql, new { bill_id = id });
            }
        }

        public string GetFormMoveOrPlanSql()
        {
            // This mirrors GetFormSellOrQuotaSql for plans: per clothing it gives plan quantity
            // minus transfer @id quantity, for the plan referenced by the transfer's cz_id. It
            // skips zero results, e.g. plan 12 and transfer 12 gives no row.
            var sql = @"SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,
    t2.clothing_id,SUM(ISNULL(t2.nums,0)-ISNULL(t3.nums,0)) AS nums,MAX(t2.j_price) AS j_price,
    MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price,
    MAX(t2.j_cost) AS j_cost
FROM dbo.u_moveplan t1
INNER JOIN dbo.u_moveplansub t2 ON t1.id=t2.code
LEFT JOIN (SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,t2.clothing_id,SUM(nums) AS nums,MAX(t2.j_price) AS j_price,MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price,MAX(t2.j_cost) AS j_cost
FROM dbo.u_move t1
INNER JOIN dbo.u_movesub t2 ON t1.id=t2.code
WHERE t1.id=@id
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id) t3 ON t3.clothing_id = t2.clothing_id
WHERE EXISTS(SELECT cz_id FROM u_move t4 WHERE t4.id=@id AND t4.cz_id=t1.id) 
AND ISNULL(t2.nums,0)-ISNULL(t3.nums,0)!=0
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 调拨单参照方案单
        /// </summary>
        public void FormMoveOrPlan(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMoveOrPlanSql();
            // Only IN is handled, and it adds the plan remainder to p_num at the plan's set depot.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { p_num = 0 }, new { id = id, username = p.UserName });
        }

        public string GetFormMSellOrPlanSql()
        {
            // This has the same shape as the transfer version but reads u_msell, so the remainder
            // is plan quantity minus this document's quantity per clothing.
            var sql = @"SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,t2.clothing_id,SUM(ISNULL(t2.nums,0)-ISNULL(t3.nums,0)) AS nums,MAX(t2.j_price) AS j_price,MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price,MAX(t2.j_cost) AS j_cost
FROM dbo.u_moveplan t1
INNER JOIN dbo.u_moveplansub t2 ON t1.id=t2.code
LEFT JOIN (SELECT t1.id,max(t1.sure_date) AS sure_date,MAX(t1.cz_id) AS cz_id,t1.setdepot_id as depot_id,t2.clothing_id,SUM(nums) AS nums,MAX(t2.j_price) AS j_price,MAX(t2.x_price) AS x_price,MAX(t2.discount) AS discount,MAX(t2.s_price) AS s_price,MAX(t2.j_cost) AS j_cost
FROM dbo.u_msell t1
INNER JOIN dbo.u_msellsub t2 ON t1.id=t2.code
WHERE t1.id=@id
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id) t3 ON t3.clothing_id = t2.clothing_id
WHERE EXISTS(SELECT cz_id FROM u_msell t4 WHERE t4.id=@id AND t4.cz_id=t1.id) 
AND ISNULL(t2.nums,0)-ISNULL(t3.nums,0)!=0
GROUP BY t1.id,t1.setdepot_id,t2.clothing_id";
            return sql;
        }

        /// <summary>
        /// 调转单参照方案单
        /// </summary>
        public void FormMSellOrPlan(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            var new_sql = GetFormMSellOrPlanSql();
            // Only IN is handled, and it adds the remainder to p_num alone.
            if (io_type == StyleStockTransactionIO.IN)
                StockIn(db, new_sql, new { p_num = 0 }, new { id = id, username = p.UserName });
        }

        public string GetMovePlanOvSureSql()
        {
            // The SQL matches GetFormQuotaOvsureSql: ph_nums minus fh_nums from
            // view_stock_formquota, grouped by depot and clothing, for rows with cz_id @id.
            var sql = @"SELECT a.depot_id,a.clothing_id,SUM(ISNULL(a.ph_nums,0)-ISNULL(a.fh_nums,0)) AS nums 
FROM dbo.view_stock_formquota a
WHERE a.cz_id = @id
GROUP BY a.depot_id,a.clothing_id";
            return sql;
        }

        /// <summary>
        /// 仓库方案单参照方案单调整处理
        /// </summary>
        public void FormMovePlanOvSure(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            //处理待发原来日计划单信息
            var p1_sql = @"exec proc_calc_stock_pnum_bill @bill_id;";
            // p_num recalculation for the bill runs first and does not depend on any parameter.
            db.Execute(p1_sql, new { bill_id = id });

            if (!p.SystemParams.GetBoolean("P1005012")) return;
            // When P1005012 is on, first-level kf_num is recalculated with 0 as the second
            // argument, while FormQuotaOvSure's non-virtual path passes 1.
            var pd_sql = @"exec proc_calc_stock_first_kfnum_bill @bill_id,0;";
            db.Execute(pd_sql, new { bill_id = id });

        }

        public string GetFormMSellPlanOvSureSql()
        {
            // The same view and formula as the quota and plan versions: nums is ph_nums minus
            // fh_nums per depot and clothing for cz_id @id.
            var sql = @"SELECT a.depot_id,a.clothing_id,SUM(ISNULL(a.ph_nums,0)-ISNULL(a.fh_nums,0)) AS nums 
FROM dbo.view_stock_formquota a
WHERE a.cz_id = @id
GROUP BY a.depot_id,a.clothing_id";
            return sql;
        }

        /// <summary>
        /// 仓库调转单参照方案单调整处理
        /// </summary>
        public void FormMSellPlanOvSure(DbFactory db, string id, CloudParamEntity p, StyleStockTransactionIO io_type)
        {
            //处理待发原来日计划单信息
            var t1_sql = @"exec proc_calc_stock_pnum_bill @bill_id;";
            // Unlike the other adjustment methods, this one runs only the p_num recalculation,
            // with no parameter test and no kf_num step.
            db.Execute(t1_sql, new { bill_id = id });
        }

        private static System.Object StockInobj = new System.Object();//锁定操作对象
        /// <summary>
        /// 入库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sql"></param>
        /// <param name="data"></param>
        /// <param name="where"></param>
        /// <param name="ztio_type">对应的方向（如果数据有相关字段对应，则会另外记录一条）</param>
        private void StockIn(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            // The dictionary's keys serve as column names, so the caller's property names, such as
            // k_num, p_num and kf_num, decide which b_stock_ins columns are filled.
            var p = db.ConvertToDictionary(data);
            var sb = new System.Text.StringBuilder();
            // {0} nests the caller's query as derived table b, {1} lists the columns, and {2}
            // repeats b.nums once per column. Example: keys k_num and kf_num give insert columns
            // "k_num,kf_num" and values "b.nums,b.nums". Lines whose nums is zero or NULL are
            // skipped.
            sb.AppendFormat(@"insert into b_stock_ins(depot_id,clothing_id,update_date,{1})
select depot_id,clothing_id,getdate(),{2}
from
(
    {0}
) as b
where isnull(b.nums,0) <> 0
",
                sql,
                string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray()),
                string.Join(",", p.Keys.ToList().ConvertAll(j => "b.nums").ToArray())
                );
            // The where object supplies @id to the nested query. Its username property is used by
            // the change record.
            db.Execute(sb.ToString(), where);

            //记录明细
            AddStockChangeRecord(sql, data, where, "0", "1");

            // The in-transit row goes to ztdepot_id, so the nested query must select that column
            // whenever a direction is given. Every caller that passes ztio_type here supplies such
            // a query. IN writes +nums to zt_num, and OUT writes -nums.
            if (ztio_type == StyleStockTransactionIO.IN)
            {
                var sb1 = new System.Text.StringBuilder();
                sb1.AppendFormat(@"insert into b_stock_ins(depot_id,clothing_id,update_date,zt_num)
select b.ztdepot_id,b.clothing_id,getdate(),b.nums
from 
(
{0}
) as b
where isnull(b.nums,0) <> 0
", sql);
                db.Execute(sb1.ToString(), where);
            }
            if (ztio_type == StyleStockTransactionIO.OUT)
            {
                var sb1 = new System.Text.StringBuilder();
                sb1.AppendFormat(@"insert into b_stock_ins(depot_id,clothing_id,update_date,zt_num)
select b.ztdepot_id,b.clothing_id,getdate(),-1*b.nums
from 
(
{0}
) as b
where isnull(b.nums,0) <> 0", sql);
                db.Execute(sb1.ToString(), where);
            }
        }

        /// <summary>
        /// The depot's parameters are read by depot_id. When P1017 is set for that depot the method
        /// returns without querying, so negative p_num is allowed there.
        /// </summary>
        private void StockOutCheckKpKc(DbFactory db, string bill_id, string depot_id, string data_table_sql)
        {
            var depot = Public.Entity.SystemParamsHelper.GetDepotParams(depot_id);
            if (depot.GetBoolean("P1017"))
            {
                return;//专卖参数启用，不需要进行负库存检查
            }
            // The bill query is concatenated in as derived table b and joined to b_stock on depot
            // and clothing. A clothing with no b_stock row at that depot cannot match and is
            // therefore never flagged. TOP 1 stops at the first offending pair.
            var sql = @"select top 1 a.depot_id,a.clothing_id,a.p_num,a.k_num 
from b_stock(nolock) as a,
(
    " + data_table_sql + @"
    ) as b 
where a.depot_id = b.depot_id AND a.clothing_id = b.clothing_id
    AND ISNULL(a.p_num,0) - ISNULL(b.nums,0) < 0";
            // @id is bound to bill_id, so data_table_sql must use @id as its only parameter. Any
            // returned row means p_num minus nums is below zero, e.g. p_num 3 and nums 4.
            var array = db.Query(sql, new { id = bill_id });
            if (array.Count > 0)
            {
                throw new ResultException("【参数控制】单据登帐后库存小于零，不允许此操作！");
            }
        }

        /// <summary>
        /// This is the same check as StockOutCheckKpKc but compares k_num instead of p_num. It also
        /// honours the depot's P1017 setting and throws the same ResultException.
        /// </summary>
        private void StockOutCheckMqKc(DbFactory db, string bill_id, string depot_id, string data_table_sql)
        {
            var depot = Public.Entity.SystemParamsHelper.GetDepotParams(depot_id);
            if (depot.GetBoolean("P1017"))
            {
                return;//专卖参数启用，不需要进行负库存检查
            }
            var sql = @"select top 1 a.depot_id,a.clothing_id,a.p_num,a.k_num 
from b_stock(nolock) as a,
(
    " + data_table_sql + @"
    ) as b 
where a.depot_id = b.depot_id AND a.clothing_id = b.clothing_id
    AND ISNULL(a.k_num,0) - ISNULL(b.nums,0) < 0";
            var array = db.Query(sql, new { id = bill_id });
            if (array.Count > 0)
            {
                throw new ResultException("【参数控制】单据登帐后库存小于零，不允许此操作！");
            }
        }

        //记录stock库存变动记录,为留验
        //d_type 0:b_stock 1:c_hr_b_stock
        private void AddStockChangeRecord(string sql, object data, object where, string d_type, string io_type)
        {
            // The global system parameters, not the caller's CloudParamEntity, decide whether
            // anything is recorded.
            var z1 = Public.Entity.SystemParamsHelper.GetParams();
            if (!z1.GetBoolean("P1005012")) return;
            // Recording runs on a background task with its own "DbBase" connection. The writers do
            // not wait for it, and any failure is swallowed, so a recording error never reaches
            // the posting that triggered it.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    using (DbAny db = new DbAny("DbBase"))
                    {
                        // The keys are the same column names the writer used, so each logged
                        // column receives the movement in the same slot.
                        var p = db.ConvertToDictionary(data);
                        var sb = new System.Text.StringBuilder();
                        var sql_ins = "";
                        // d_type "0" snapshots K_NUM, P_NUM and KF_NUM from B_STOCK and requires
                        // the depot to be listed in u_fh_fhdpt. d_type "1" snapshots only KF_NUM
                        // from C_HR_B_STOCK. Both require the clothing's style to be in
                        // u_fh_fhstyle.
                        if (d_type.Equals("0"))
                        {
                            sql_ins = @"insert into c_stock_offset(d_type,billid,depot_id,clothing_id,{1},cr_name,cr_date,STOCK_K_NUM,STOCK_P_NUM,STOCK_KF_NUM)
select {3},@id,b.depot_id,b.clothing_id,{2},@username,getdate(),c.K_NUM,c.P_NUM,C.KF_NUM
from 
(
    {0}
) as b left join B_STOCK C(NOLOCK) ON B.depot_id=C.DEPOT_ID AND b.clothing_id=C.CLOTHING_ID
LEFT JOIN B_CLOTHING D(NOLOCK) ON B.CLOTHING_ID=D.ID
where isnull(b.nums,0) <> 0
and exists(select 1 from u_fh_fhstyle AA WHERE AA.STYLE_ID=D.STYLE_ID)
and exists(select 1 from u_fh_fhdpt aa where aa.depot_id=b.depot_id)
";
                        }
                        else if (d_type.Equals("1"))
                        {
                            sql_ins = @"insert into c_stock_offset(d_type,billid,depot_id,clothing_id,{1},cr_name,cr_date,STOCK_KF_NUM)
select {3},@id,b.depot_id,b.clothing_id,{2},@username,getdate(),C.KF_NUM
from 
(
    {0}
) as b left join C_HR_B_STOCK C(NOLOCK) ON B.depot_id=C.DEPOT_ID AND b.clothing_id=C.CLOTHING_ID
LEFT JOIN B_CLOTHING D(NOLOCK) ON B.CLOTHING_ID=D.ID
where isnull(b.nums,0) <> 0
and exists(select 1 from u_fh_fhstyle AA WHERE AA.STYLE_ID=D.STYLE_ID)
";
                        }
                        // {2} prefixes io_type to each value, so "-1" gives "-1*b.nums" and "1"
                        // gives "1*b.nums". {3} writes d_type as a bare number into the d_type
                        // column. Example: keys p_num and kf_num with io_type "-1" log both as the
                        // negated line total.
                        sb.AppendFormat(sql_ins,
                            sql,
                            string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray()),
                            string.Join(",", p.Keys.ToList().ConvertAll(j => io_type + "*b.nums").ToArray()), d_type
                            );
                        // @id and @username come from the where object. Every caller builds that
                        // object with both id and username, and the stock snapshot is read when
                        // this statement runs.
                        db.Execute(sb.ToString(), where);
                    }
                }
                catch { }
            });
        }

        private static System.Object StockOutobj = new System.Object();//锁定操作对象
        /// <summary>
        /// The static lock serializes StockOut calls within this process. It does not coordinate
        /// with the other writers' locks, with StockIn, or with other processes.
        /// </summary>
        private void StockOut(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockOutobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This builds the same template as StockIn, except every chosen column receives
                // -1*b.nums. A line of 7 therefore writes -7 to each listed column. Zero and NULL
                // totals are skipped.
                sb.AppendFormat(@"insert into b_stock_ins(depot_id,clothing_id,update_date,{1})
select b.depot_id,b.clothing_id,getdate(),{2}
from 
(
    {0}
) as b
where isnull(b.nums,0) <> 0
",
                    sql,
                    string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray()),
                    string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
                    );
                db.Execute(sb.ToString(), where);
                // The change record is logged with io_type "-1" so its values carry the same
                // negative sign as the stock rows just written.
                AddStockChangeRecord(sql, data, where, "0", "-1");
                // The in-transit direction is independent of the stock sign: IN adds nums to
                // zt_num at ztdepot_id and OUT subtracts it, so a transfer out can debit the
                // sender while crediting the receiver in transit.
                if (ztio_type == StyleStockTransactionIO.IN)
                {
                    var sb1 = new System.Text.StringBuilder();
                    sb1.AppendFormat(@"insert into b_stock_ins(depot_id,clothing_id,update_date,zt_num)
select b.ztdepot_id,b.clothing_id,getdate(),b.nums
from 
(
    {0}
    ) as b where isnull(b.nums,0) <> 0", sql);
                    db.Execute(sb1.ToString(), where);
                }
                if (ztio_type == StyleStockTransactionIO.OUT)
                {
                    var sb1 = new System.Text.StringBuilder();
                    sb1.AppendFormat(@"insert into b_stock_ins(depot_id,clothing_id,update_date,zt_num)
select b.ztdepot_id,b.clothing_id,getdate(),-1 * b.nums
from 
(
    {0}
    ) as b where isnull(b.nums,0) <> 0", sql);
                    db.Execute(sb1.ToString(), where);
                }
            }
        }

        private static System.Object StockVirtualFirstFHSetobj = new System.Object();//锁定操作对象
        /// <summary>
        /// Applies the movement directly to b_stock instead of appending to b_stock_ins, and
        /// serializes in-process calls with its own static lock.
        /// </summary>
        private void StockVirtualFirstFHSet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualFirstFHSetobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This is an upsert keyed by depot_id and clothing_id. A new row gets -nums in
                // each chosen column, and an existing row gets col = ISNULL(col,0) -
                // ISNULL(nums,0). Example: kf_num 30 minus a plan of 20 leaves 10. Unlike StockIn,
                // there is no nums <> 0 filter, so zero totals still create or touch rows.
                sb.AppendFormat(@"MERGE b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
    , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                // The record is logged against the b_stock snapshot (d_type "0") with the negative
                // sign.
                AddStockChangeRecord(sql, data, where, "0", "-1"); //记录明细
            }
        }

        private static System.Object StockVirtualFirstFHSetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualFirstFHSetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualFirstFHSetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This reverses StockVirtualFirstFHSet on b_stock: new rows get +nums and existing
                // rows add ISNULL(nums,0). Example: 10 plus 20 returns kf_num to 30.
                sb.AppendFormat(@"MERGE b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
   , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "0", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualFirstFHGetobj = new System.Object();//锁定操作对象
        private void StockVirtualFirstFHGet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualFirstFHGetobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This upserts into c_hr_b_stock, which holds the per-region kf_num, adding nums.
                // A region with no row yet starts at exactly the plan quantity.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
    , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualFirstFHGetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualFirstFHGetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualFirstFHGetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This subtracts nums from the region's c_hr_b_stock row. A region that had no row
                // is created with -nums.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
    , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "-1"); //记录明细
            }
        }

        private static System.Object StockVirtualSecondFHSetobj = new System.Object();//锁定操作对象
        private void StockVirtualSecondFHSet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualSecondFHSetobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This takes nums off c_hr_b_stock for the region keyed in the query. Example:
                // region kf_num 15 and a second-level plan of 6 leaves 9.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
    , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualSecondFHSetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualSecondFHSetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualSecondFHSetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This adds nums back to the region's c_hr_b_stock row and is used to undo the Set
                // variant or to restore virtual kf_num on a quota posting.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
   , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "-1"); //记录明细
            }
        }

        private static System.Object StockVirtualReturnSetobj = new System.Object();//锁定操作对象
        private void StockVirtualReturnSet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualReturnSetobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This subtracts nums from the region's c_hr_b_stock kf_num when goods are
                // returned to the set depot.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
   , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "-1"); //记录明细
            }
        }

        private static System.Object StockVirtualReturnSetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualReturnSetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualReturnSetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This adds nums back to the region's c_hr_b_stock kf_num, reversing
                // StockVirtualReturnSet.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
  , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualReturnGetobj = new System.Object();//锁定操作对象
        private void StockVirtualReturnGet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualReturnGetobj)
            {
                // A new b_stock row is inserted with a literal 0 rather than nums, so the {2}
                // argument has no effect in this template.
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // 可分数加上回补数后超过库存数时，取库存数
                sb.AppendFormat(@"MERGE b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,0,getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
   , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=CASE WHEN ISNULL(A.P_NUM,0)<ISNULL(A.KF_NUM,0)+ISNULL(b.nums,0) THEN A.P_NUM ELSE ISNULL(a." + j + ",0)+ISNULL(b.nums,0) END ").ToArray())
    );
                // The CASE reads A.KF_NUM whatever key is passed, so it matches only when the key
                // is kf_num. Example: p_num 10, kf_num 7, nums 5 gives 12 > 10, so the result is
                // 10; with kf_num 3 it gives 8.
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "0", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualReturnGetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualReturnGetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualReturnGetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // A new row starts at -nums. For an existing row the same cap applies after
                // subtraction: p_num 10, kf_num 7, nums 5 gives 2, while kf_num 12 and nums 1
                // gives 11 > 10, which is capped to 10.
                sb.AppendFormat(@"MERGE b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
   , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=CASE WHEN ISNULL(A.P_NUM,0)<ISNULL(A.KF_NUM,0)-ISNULL(b.nums,0) THEN A.P_NUM ELSE ISNULL(a." + j + ",0)-ISNULL(b.nums,0) END ").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "0", "-1"); //记录明细
            }
        }

        private static System.Object StockVirtualChangeSetobj = new System.Object();//锁定操作对象
        private void StockVirtualChangeSet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualChangeSetobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This subtracts nums from c_hr_b_stock kf_num at the set-depot key of an
                // adjustment. A missing row is created with -nums.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
     , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "-1"); //记录明细
            }
        }

        private static System.Object StockVirtualChangeSetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualChangeSetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualChangeSetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This adds nums back at the set-depot key of c_hr_b_stock, undoing
                // StockVirtualChangeSet.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
    , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualChangeGetobj = new System.Object();//锁定操作对象
        private void StockVirtualChangeGet(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualChangeGetobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This adds nums to c_hr_b_stock kf_num for each region of the adjustment. A
                // region with no row starts at nums.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_date,cr_name)
    VALUES(b.depot_id,b.clothing_id,{2},getdate(),@username)
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
    , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)+ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "1"); //记录明细
            }
        }

        private static System.Object StockVirtualChangeGetRefobj = new System.Object();//锁定操作对象
        private void StockVirtualChangeGetRef(DbFactory db, string sql, Object data, Object where, StyleStockTransactionIO ztio_type = default(StyleStockTransactionIO))
        {
            lock (StockVirtualChangeGetRefobj)
            {
                var p = db.ConvertToDictionary(data);
                var sb = new System.Text.StringBuilder();
                // This subtracts nums from each region's c_hr_b_stock kf_num, undoing
                // StockVirtualChangeGet. A missing row is created with -nums.
                sb.AppendFormat(@"MERGE c_hr_b_stock AS a
USING
(
{0}
) AS b ON a.depot_id=b.depot_id AND a.clothing_id=b.clothing_id
WHEN NOT MATCHED THEN INSERT(depot_id,clothing_id,{1},cr_name,cr_date)
    VALUES(b.depot_id,b.clothing_id,{2},@username,getdate())
WHEN MATCHED THEN UPDATE SET {3},update_date=getdate(),update_name=@username;"
     , sql
    , string.Join(",", p.Keys.ToList().ConvertAll(j => j).ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "-1*b.nums").ToArray())
    , string.Join(",", p.Keys.ToList().ConvertAll(j => "a." + j + "=ISNULL(a." + j + ",0)-ISNULL(b.nums,0)").ToArray())
    );
                db.Execute(sb.ToString(), where);
                AddStockChangeRecord(sql, data, where, "1", "-1"); //记录明细
            }
        }
    }
}
