/*
 * Posts and reverses stock documents such as receipts, issues, sales, transfers, retail sales,
 * virtual shipments and stock counts. Each public method creates a DAFormStockCommon, passes it
 * the caller's db, the document id, self.Params and a direction (In or Out), and the paired "Ref"
 * method passes the opposite direction. Most methods then call SendRabbitMQ, which returns at once
 * and, on a background task with its own database connection, reads the document's depot and
 * distinct clothing ids and publishes change messages. The virtual second-shipment, virtual
 * exchange and stock-count methods post stock without publishing anything.
 */
using System;
using System.Data;
using Cloud.Public.DataAccess.stock;
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using System.Text;
using System.Threading.Tasks;
namespace Cloud.Public.BusinessLogic.stock
{
    /// <summary>
    /// 自动单据处理（进销存）
    /// </summary>
    public class BLFormStockCommon : BaseBusiness, IBaseBusiness
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="p">参数对象</param>
        public BLFormStockCommon(CloudParamEntity p)
        {
            // Stores the parameter object given by the caller.
            Params = p;
        }

        /// <summary>
        /// Leaves Params as this class does not set it, so the posting methods use whatever
        /// self.Params holds at call time.
        /// </summary>
        public BLFormStockCommon()
        {
        }

        /// <summary>
        /// Publishes change messages for one document. Only id and typename are captured; the
        /// database work runs on a separate task and reads through a new connection, not the db the
        /// caller used for posting. The caller gets no result and no exception from this method.
        /// </summary>
        private  void SendRabbitMQ(string id, string typename)
        {
            try
            {
                // System parameter P1001100 switches all publishing on or off; when it is false
                // nothing is read or sent.
                var strrabbit = Public.Entity.SystemParamsHelper.GetParams().GetBoolean("P1001100");
                if (!strrabbit)
                {
                    return;
                }
                // StartNew queues the work and returns at once, so the posting method finishes
                // before any message is sent and the outer try only covers the flag read and the
                // scheduling.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // These defaults stay in place when typename matches no case: depot_id
                        // stays empty, outdata stays an empty DbArray and vipuser_id stays 0.
                        string depot_id = string.Empty;
                        DbArray outdata = new DbArray();
                        long vipuser_id = 0;
                        // The connection from self.GetDbBase() is disposed when the using block
                        // ends, after every message below has been sent.
                        using (var db = self.GetDbBase())
                        {
                            // Each case reads one depot id from the header table and the distinct
                            // clothing ids from its detail table, matching details by code = id. A
                            // typename with no case sends only the general change message, because
                            // outdata stays empty.
                            switch (typename)
                            {
                                case "u_indepot"://入库单
                                    // Example: for a receipt with id "A1", depot_id is the
                                    // header's depot_id and outdata holds one row per distinct
                                    // clothing_id in u_indepotsub whose code is "A1", each under
                                    // the column name id.
                                    depot_id = db.QueryItem("SELECT depot_id FROM u_indepot (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_indepotsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_outdepot"://出库单
                                    depot_id = db.QueryItem("SELECT depot_id as depot_id FROM u_outdepot (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_outdepotsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_quota"://销售单
                                    // Sales, shipments and outgoing transfers read setdepot_id and
                                    // alias it as depot_id, so GetString("depot_id") works the
                                    // same in every case.
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id FROM u_quota (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_quotasub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_sell"://大店发货单
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id  FROM u_sell (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_sellsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_sell_get"://大店收货单
                                    // The receiving case reads depot_id from the same u_sell row
                                    // that the shipping case reads setdepot_id from, so shipment
                                    // and receipt report different depots for one document.
                                    depot_id = db.QueryItem("SELECT depot_id FROM u_sell WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_sellsub WHERE code=@id", new { id });
                                    break;
                                case "u_moveplan"://大店调拨发货
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id FROM u_moveplan WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_moveplansub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_move"://大店调拨收货
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id FROM u_move WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_movesub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_move_get"://调拨大店收货
                                    // Same pairing as u_move: the sending case takes setdepot_id
                                    // and this receiving case takes depot_id from the same header
                                    // row.
                                    depot_id = db.QueryItem("SELECT depot_id FROM u_move WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_movesub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_msell"://小店调拨发货
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id FROM u_msell (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_msellsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_msell_get"://小店调拨收货
                                    depot_id = db.QueryItem("SELECT depot_id FROM u_msell (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_msellsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_outindentset"://销售订货单
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id FROM u_outindentset (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_outindentsetsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_outindent"://大店铺货
                                    depot_id = db.QueryItem("SELECT depot_id FROM u_outindent (NOLOCK) WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_outindentsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "u_retail"://零售单   
                                    // Retail is the only case that also reads vipuser_id from the
                                    // header; the header row supplies both depot_id and
                                    // vipuser_id.
                                    var rdata = db.QueryItem("SELECT id,depot_id,vipuser_id FROM u_retail (NOLOCK) WHERE id=@id", new { id });
                                    depot_id = rdata.GetString("depot_id");
                                    vipuser_id = rdata.GetInt64("vipuser_id");

                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM u_retailsub (NOLOCK) WHERE code=@id", new { id });
                                    break;
                                case "c_hr_first_fh"://虚拟一次发货
                                    // The c_hr_first_fh case is also used for the virtual return
                                    // documents, because those methods pass this type name.
                                    depot_id = db.QueryItem("SELECT setdepot_id as depot_id FROM c_hr_first_fh WHERE id=@id", new { id }).GetString("depot_id");
                                    outdata = db.Query("SELECT DISTINCT clothing_id as id FROM c_hr_first_fhsub WHERE code=@id", new { id });
                                    break;
                            }
                            // A JSON round trip of self.Params gives a separate object, so the Set
                            // calls below change this copy only; each later message builds its own
                            // copy in the same way.
                            var param = Public.JsonHelper.ModelToJson(self.Params).JsonToModel<Public.CloudParamEntity>();
                            param.Set("jindie_billid", id);
                            param.Set("typename", typename);
                            // The general change message goes out for every typename, carrying the
                            // document id and type name in the parameters and the id as its key.
                            Public.BusinessLogic.RabbitMQ.ProducterHelper.SendRabbitMQ(param, Public.BusinessLogic.RabbitMQ.EnumProducterType.F100_JXC_CHANGE, id);
                            //店铺库存共享推送
                            var isshare = db.ExistsSql("SELECT TOP 1 1 FROM B_DEPOT (NOLOCK) WHERE ISNULL(stock_share_flag,0)=1 AND ID=@depot_id", new { depot_id });
                            // Stock-share messages are sent only when the depot's B_DEPOT row has
                            // stock_share_flag = 1; a null flag counts as 0 through ISNULL.
                            if (isshare)
                            {
                                // This message carries the clothing id list but no depot_id,
                                // unlike the stock change message below.
                                var param2 = Public.JsonHelper.ModelToJson(self.Params).JsonToModel<Public.CloudParamEntity>();
                                Public.BusinessLogic.RabbitMQ.ProducterHelper.SendRabbitMQ(param2, Public.BusinessLogic.RabbitMQ.EnumProducterType.F100_STOCKSHARE_CHANGE, "", outdata);
                                // Holds the background task for one second after a stock-share
                                // message, so the stock change message below goes out at least one
                                // second later.
                                System.Threading.Thread.Sleep(1000);
                            }
                            //库存推送创建队列
                            if (outdata.Count > 0)
                            {
                                // Sent only when the document has detail rows; depot_id is set on
                                // this copy so that receivers can tell which depot's stock changed
                                // for the listed clothing ids.
                                var param1 = Public.JsonHelper.ModelToJson(self.Params).JsonToModel<Public.CloudParamEntity>();
                                param1.Set("depot_id", depot_id);
                                Public.BusinessLogic.RabbitMQ.ProducterHelper.SendRabbitMQ(param1, Public.BusinessLogic.RabbitMQ.EnumProducterType.F100_STOCK_CHANGE, "", outdata);
                            }

                            //会员积分零售单推送
                            if (typename == "u_retail")
                            {
                                // Retail documents get a fourth message keyed by the document id,
                                // after the general, stock-share and stock messages.
                                var param3 = Public.JsonHelper.ModelToJson(self.Params).JsonToModel<Public.CloudParamEntity>();
                                Public.BusinessLogic.RabbitMQ.ProducterHelper.SendRabbitMQ(param3, Public.BusinessLogic.RabbitMQ.EnumProducterType.F100_RETAIL_CHANGE, id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure inside the task, from a query or from a send, is logged
                        // under "send_mq_failed" with the document id, and the messages not yet
                        // sent at that point are skipped.
                        LogHelper2.AddSysLog("send_mq_failed", id, ex == null ? "" : ex.ToString());
                    }
                });

            }
            catch (Exception ex)
            {
                // Catches errors from the flag read or task scheduling; these are logged the same
                // way and are not rethrown to the posting caller.
                LogHelper2.AddSysLog("send_mq_failed", id, ex == null ? "" : ex.ToString());
            }
        }

        /// <summary>
        /// 入库单单据生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormIndepot(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Receipts post as In; FormIndepotRef calls the same DA method with Out to undo them.
            daFormStockCommon.FormIndepotIn(db, id, self.Params, StyleStockTransactionIO.In);
            // Publishing happens only after the DA call returns; if that call throws, no message
            // is sent.
            SendRabbitMQ(id, "u_indepot");
        }

        /// <summary>
        /// 入库单反生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormIndepotRef(DbFactory db, string id)
        {
            var daFormStockCommon = new DAFormStockCommon();
            // Reverse of FormIndepot: same DA method and type name, with the direction flipped to
            // Out.
            daFormStockCommon.FormIndepotIn(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_indepot");
        }

        /// <summary>
        /// 出库单单据生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormOutdepot(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Stock issues post as Out, the opposite of receipts.
            daFormStockCommon.FormOutdepotOut(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_outdepot");
        }

        /// <summary>
        /// 出库单反生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormOutdepotRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes an issue by running the same posting with In.
            daFormStockCommon.FormOutdepotOut(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_outdepot");
        }

        /// <summary>
        /// 销售单单据生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FromQuota(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Sales post as Out; the method names here begin with From, while the DA method is
            // FormQuota.
            daFormStockCommon.FormQuota(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_quota");
        }

        /// <summary>
        /// 销售单反生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FromQuotaRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes a sale with In and publishes under the same u_quota type.
            daFormStockCommon.FormQuota(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_quota");
        }

        /// <summary>
        /// 大店发货单单据生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormSell(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Shipments post as Out from the shipping depot, which SendRabbitMQ reads as
            // setdepot_id.
            daFormStockCommon.FormSell(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_sell");
        }

        /// <summary>
        /// 大店发货单反生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormSellRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the shipment with In, using the same u_sell lookup.
            daFormStockCommon.FormSell(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_sell");
        }

        /// <summary>
        /// 大店发货单正生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormSellGet(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Receipts of a shipment post as In through FormSellGet, and the u_sell_get type makes
            // the background task read the receiving depot_id.
            daFormStockCommon.FormSellGet(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_sell_get");
        }

        /// <summary>
        /// 大店发货单反生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormSellGetRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the receipt with Out.
            daFormStockCommon.FormSellGet(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_sell_get");
        }

        /// <summary>
        /// 调拨收货单单据生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormMovePlanGet(DbFactory db, string id)
        {
            var dao = new DAFormStockCommon();
            // System parameter P1001052 chooses the DA overload: when true it is passed as an
            // extra argument, and when false the four-argument overload is called.
            var ischangeAllotAmt = self.SystemParams.GetBoolean("P1001052");
            if (ischangeAllotAmt)
            {
                // Both branches post the transfer plan as Out; only the extra flag differs.
                dao.FormMovePlan(db, id, self.Params, StyleStockTransactionIO.Out, ischangeAllotAmt);
            }
            else
            {
                dao.FormMovePlan(db, id, self.Params, StyleStockTransactionIO.Out);
            }

            // Publishes under u_moveplan, so the background lookup uses u_moveplan for the depot
            // and u_moveplansub for the items.
            SendRabbitMQ(id, "u_moveplan");
        }

        /// <summary>
        /// 调拨收货单反生成
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormMovePlanGetRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // The reverse always calls the four-argument overload with In and does not read
            // P1001052.
            daFormStockCommon.FormMovePlan(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_moveplan");
        }

        /// <summary>
        /// 调拨单正生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMove(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Transfers post as Out, and u_move makes the background task report setdepot_id.
            daFormStockCommon.FormMove(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_move");
        }

        /// <summary>
        /// 调拨单反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the transfer with In, using the same u_move lookup.
            daFormStockCommon.FormMove(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_move");
        }

        /// <summary>
        ///调拨单大店接收
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveGet(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Receiving a transfer posts as In through FormMoveGet; u_move_get reads depot_id from
            // the same u_move header.
            daFormStockCommon.FormMoveGet(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_move_get");
        }

        /// <summary>
        /// 调拨单大店接收反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveGetRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the transfer receipt with Out.
            daFormStockCommon.FormMoveGet(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_move_get");
        }

        /// <summary>
        ///虚拟一次发货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualFirstFH(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // The date argument goes straight to the DA call; the first virtual shipment posts as
            // In.
            daFormStockCommon.FormVirtualFirstFH(db, id, self.Params, date, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "c_hr_first_fh");
        }

        /// <summary>
        /// 虚拟一次发货单反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualFirstFHRef(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the first virtual shipment with Out, using the same date argument.
            daFormStockCommon.FormVirtualFirstFH(db, id, self.Params, date, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "c_hr_first_fh");
        }

        /// <summary>
        /// 虚拟二次发货生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualSecondFH(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // The second virtual shipment posts as In, and neither it nor its reverse publishes a
            // message.
            daFormStockCommon.FormVirtualSecondFH(db, id, self.Params, date, StyleStockTransactionIO.In);
        }

        /// <summary>
        /// 虚拟二次发货反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualSecondFHRef(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the second virtual shipment with Out.
            daFormStockCommon.FormVirtualSecondFH(db, id, self.Params, date, StyleStockTransactionIO.Out);
        }


        /// <summary>
        /// 虚拟退货单生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualReturn(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Virtual returns post as In and publish under c_hr_first_fh, so the background lookup
            // reads c_hr_first_fh and c_hr_first_fhsub for this id.
            daFormStockCommon.FormVirtualReturn(db, id, self.Params, date, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "c_hr_first_fh");
        }

        /// <summary>
        /// 虚拟退货单反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualReturnRef(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            daFormStockCommon.FormVirtualReturn(db, id, self.Params, date, StyleStockTransactionIO.Out);
            // Undoes the virtual return with Out and publishes under the same c_hr_first_fh type.
            SendRabbitMQ(id, "c_hr_first_fh");
        }


        /// <summary>
        /// 虚拟调换货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualChange(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Virtual exchanges post as In and, like the second virtual shipment, publish nothing.
            daFormStockCommon.FormVirtualChange(db, id, self.Params, date, StyleStockTransactionIO.In);
        }

        /// <summary>
        /// 虚拟调换货单反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        public void FormVirtualChangeRef(DbFactory db, string id, DateTime date)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the virtual exchange with Out.
            daFormStockCommon.FormVirtualChange(db, id, self.Params, date, StyleStockTransactionIO.Out);
        }

        /// <summary>
        ///小店调拨出库单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveSell(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Small-store transfers post as Out, and u_msell makes the background task report
            // setdepot_id.
            daFormStockCommon.FormMoveSell(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_msell");
        }

        /// <summary>
        ///小店调拨出库单反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveSellRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the small-store transfer with In.
            daFormStockCommon.FormMoveSell(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_msell");
        }

        /// <summary>
        ///小店调拨收货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveSellGet(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Small-store transfer receipts post as In; u_msell_get reads depot_id from the same
            // u_msell header.
            daFormStockCommon.FormMoveSellGet(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_msell_get");
        }


        /// <summary>
        ///小店调拨收货反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormMoveSellGetRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the small-store transfer receipt with Out.
            daFormStockCommon.FormMoveSellGet(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_msell_get");
        }

        /// <summary>
        ///销售订货单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormOutIndentSet(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Sales orders post as Out, and their depot comes from setdepot_id on u_outindentset.
            daFormStockCommon.FormOutIndentSet(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_outindentset");
        }

        /// <summary>
        ///销售订货单反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormOutIndentSetRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the sales order with In.
            daFormStockCommon.FormOutIndentSet(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_outindentset");
        }

        /// <summary>
        ///大店铺货
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormOutIndent(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Distribution documents post as In, and their depot comes from depot_id on
            // u_outindent.
            daFormStockCommon.FormOutIndent(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_outindent");
        }

        /// <summary>
        ///大店铺货反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormOutIndentRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the distribution document with Out.
            daFormStockCommon.FormOutIndent(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_outindent");
        }

        /// <summary>
        /// 盘点更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormInventory(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Stock-count updates post as In and publish no message, so no stock change
            // notification follows a count.
            daFormStockCommon.FormInventory(db, id, self.Params, StyleStockTransactionIO.In);
        }

        /// <summary>
        /// 盘点更新反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormInventoryRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the count update with Out, also without publishing.
            daFormStockCommon.FormInventory(db, id, self.Params, StyleStockTransactionIO.Out);
        }

        /// <summary>
        /// 盘点调整更新
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormInventorytz(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Count adjustments use FormInventorytz with In and publish nothing.
            daFormStockCommon.FormInventorytz(db, id, self.Params, StyleStockTransactionIO.In);
        }

        /// <summary>
        /// 盘点调整更新反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormInventoryReftz(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes the count adjustment with Out.
            daFormStockCommon.FormInventorytz(db, id, self.Params, StyleStockTransactionIO.Out);
        }


        /// <summary>
        /// 零售单提交
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormRetail(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Retail sales post as Out; the u_retail type adds the retail change message after the
            // stock messages.
            daFormStockCommon.FormRetail(db, id, self.Params, StyleStockTransactionIO.Out);
            SendRabbitMQ(id, "u_retail");
        }

        /// <summary>
        /// 零售单提交反生成
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void FormRetailRef(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Undoes a retail sale with In and publishes all the retail messages again, as for
            // posting.
            daFormStockCommon.FormRetail(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_retail");
        }

        /// <summary>
        /// 销售单单据生成（溢出）
        /// </summary>
        /// <param name="db">数据库对象</param>
        /// <param name="id">单据id</param>
        public void FormQuotaOvSure(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Over-sale confirmation posts as In through FormQuotaOvSure and publishes under
            // u_quota, like ordinary sales.
            daFormStockCommon.FormQuotaOvSure(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_quota");
        }

        /// <summary>
        ///调拨出库计划置为已执行，生成数量为0
        /// </summary> 
        public void FormMovePlanOvSure(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            // Marks the transfer plan as done through FormMovePlanOvSure with In and publishes
            // under u_moveplan.
            daFormStockCommon.FormMovePlanOvSure(db, id, self.Params, StyleStockTransactionIO.In);
            SendRabbitMQ(id, "u_moveplan");
        }
        /// <summary>
        ///小店调拨出库计划置为已执行，生成数量为0
        /// </summary> 
        public void FormMSellPlanOvSure(DbFactory db, string id)
        {
            DAFormStockCommon daFormStockCommon = new DAFormStockCommon();
            daFormStockCommon.FormMSellPlanOvSure(db, id, self.Params, StyleStockTransactionIO.In);
            // Also publishes under u_moveplan, so the background lookup reads u_moveplan and
            // u_moveplansub with this id.
            SendRabbitMQ(id, "u_moveplan");
        }
    }
}
