/*
 * Records the settlement of a customer's order. OrderSure loads the customer and the order, totals
 * the submitted payment lines, and can match selected balance vouchers staged in a temporary
 * table. It then picks one of four cases (labelled A to D) to derive the payable, received and
 * remainder amounts. AddCustomerBalanceCert writes a ledger row with a running balance, adjusts
 * per-depot customer accounts and stores an order cert row, and AddOrderSkfs rebuilds the order's
 * payment-method rows. OrderSure stores the order's depot and salesperson in instance fields that
 * AddCustomerBalanceCert reads, so OrderSure must run first on the same instance.
 */
using Cloud.Domain.DataAccess;
using Cloud.Public;
using Cloud.Public.DataAccess.system;
using Cloud.Public.Domain;
using Cloud.Public.Entity;
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Data.Common;

namespace Cloud.Domain.BusinessLogic
{
    public class BLCustomerAccountDomain : BaseBusiness
    {
        string userid;

        string username;

        string depot_id;

        string employe_id;

        string customer_depot_id;

        /// <summary>
        /// Set by OrderSure from the loaded order (vip_emp_id and depot_id). AddCustomerBalanceCert
        /// reads them as the ledger row's employee and depot, so they stay null on an instance
        /// where OrderSure has not run.
        /// </summary>
        string order_employe_id;

        string order_depot_id;

        public BLCustomerAccountDomain(CloudParamEntity param)
        {
            // Captures the caller's identity from Params.UserInfo once. userid and username are
            // later stamped on the generated code, the ledger row and the voucher check-off.
            this.Params = param;
            this.userid = this.Params.UserInfo.GetString("userid_auto");
            this.username = this.Params.UserInfo.GetString("username");
            this.depot_id = this.Params.UserInfo.GetString("depot_id");
            this.employe_id = this.Params.UserInfo.GetString("id");
        }

        /// <summary>
        /// 订单核销改价（现金流核销操作）
        /// </summary>
        /// <param name="db"></param>
        /// <param name="info">
        /// 
        /// {
        ///     order_id:订单id,
        ///     customer_id，
        ///     checksubs:核销科目,
        ///     skfs:
        ///         {
        ///             sums:本单现金流应收金额,
        ///         }
        /// }
        /// 
        /// </param>
        public void OrderSure(DbFactory db,DbObject info)
        {
            DACustomerAccountDomain dac = new DACustomerAccountDomain();
            //收款方式 传订单id
            string order_id = info.GetString("order_id");
            string customer_id = info.GetString("customer_id");
            string checksubs = info.GetString("checksubs");
            // A missing or empty checksubs means no vouchers were selected, which sends OrderSure
            // into the plain case D branch below.
            DbArray subarr = string.IsNullOrEmpty(checksubs) ? new DbArray() : JsonHelper.JsonToDbArray(checksubs);
            string skfs1 = info.GetString("skfs");
            DbArray skfs = string.IsNullOrEmpty(skfs1) ? new DbArray() : JsonHelper.JsonToDbArray(skfs1);
            // sums is the submitted payment total and psums is the amount still payable after any
            // voucher offset. tsums = sums - psums is the order's remainder written to the ledger.
            decimal sums = 0, psums = 0, tsums = 0;

            self.CheckStringParams("客户id", customer_id, true, 301);
            DbObject customer = dac.GetCustomer(db, customer_id);
            //不存在该客户
            if (customer.IsEmpty())
            {
                self.ShowRaiseMessage("此客户不存在，不允许此操作！");
            }
            customer_depot_id = customer.GetString("depot_id");


            // These start empty so that the later reads of depot_id and spsums have an object even
            // when no order id was given.
            DbObject order = new DbObject();
            DbObject ordersum = new DbObject();
            string boxid = null;
            if (!string.IsNullOrEmpty(order_id))
            {
                order = dac.GetOrder(db, order_id);
                ordersum = dac.GetOrderSubSummary(db, order_id);
                if (order.IsEmpty())
                {
                    self.ShowRaiseMessage("传输的订单id不存在，不允许此操作！");
                }
                boxid = order.GetString("boxid");
                order_employe_id = order.GetString("vip_emp_id");
                if (string.IsNullOrEmpty(order_employe_id))
                {
                    self.ShowRaiseMessage("传输的订单营业员不存在，不允许此操作！");
                }
            } else {
                self.ShowRaiseMessage("传输的订单id不存在，不允许此操作！");
            }

            order_depot_id = order.GetString("depot_id");
            // bdje is the order's line total taken from the summary query's spsums. Its sign is
            // checked right after the payment loop.
            decimal bdje = ordersum.GetDecimal("spsums");

            // Totals the payment lines, skipping ids 9003, 9004 and 2008 and any line without a
            // sums value. For example, lines {2001:50, 2003:30, 9004:20} give sums = 80.
            foreach (DbObject dbo in skfs)
            {
                string fsid = dbo.GetString("id");
                //不统计
                if (fsid.Equals("9003") || fsid.Equals("9004") || fsid.Equals("2008"))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(dbo.GetString("sums")))
                {
                    continue;
                }
                sums += dbo.GetDecimal("sums");
            }
            // A negative order total may only be settled with no other payments, so any nonzero
            // sums is reported here.
            if (bdje < 0 && sums != 0)
            {
                self.ShowRaiseMessage("当本单金额为负数时，其它收款请另外做单!");
            }
            
            DASystemFormBill df = new DASystemFormBill();
            // The new ledger id and the code from DASystemFormBill.GetCode are shared by the
            // ledger row and by every voucher marked as checked off in this call.
            string certid = self.NewId;
            string certcode = df.GetCode(db, "h_balance_customer", userid, "TB");

            if (subarr.Count > 0)
            {
                string tablename = string.Empty;
                //处理实际抵扣冲掉的额度
                using (DbFactory tempdb = self.GetDbTemp())
                {
                    // The selected voucher list is round-tripped through JSON into a DataTable and
                    // bulk-loaded into a temporary table. The following voucher queries and the
                    // per-depot update find the vouchers through that table name.
                    tablename = GetTMPtable(tempdb, JsonHelper.JsonToModel<DataTable>(JsonHelper.ModelToJson(subarr)));
                }
                DbArray certarr = dac.GetCertArr(db, tablename);

                // Each matched voucher must not already be checked off (ov_sure > 0) and must
                // belong to the same customer as the request.
                foreach (DbObject cert in certarr)
                {
                    string cert_id = cert.GetString("boxid");
                    string depot_id = cert.GetString("depot_id");
                    string customer_id1 = cert.GetString("customer_id");
                    if (cert.GetInt32("ov_sure") > 0)
                    {
                        self.ShowRaiseMessage(string.Format("批次号为{0}的凭证已被核销，不允许重复核销！", cert_id));
                    }
                    if (customer_id1 != customer_id)
                    {
                        self.ShowRaiseMessage(string.Format("批次号为{0}的凭证客户与订单的客户不一致，不允许此操作！", cert_id));
                    }
                }
                DbObject certsum = dac.GetBalanceCertSummary(db, tablename);
                // balance is the combined balance of the selected vouchers. A positive value leads
                // to the offset cases A and B, while zero or negative leads to case C.
                decimal balance = certsum.GetDecimal("balance");
                //抵扣大于0撞冲
                if (balance > 0)
                {
                    // Case A: the vouchers cover at most the order total. For example, bdje=100,
                    // balance=30 and sums=80 give psums=70, tsums=10 and yssums=-10, and the
                    // ledger moves by 10 - 30 = -20.
                    if (bdje >= balance)
                    {
                        
                        decimal pre_skfs_sjdk = balance;
                        psums = bdje - pre_skfs_sjdk;
                        tsums = sums - psums;
                        decimal yssums = -1 * tsums;
                        // Arguments map by position: psums becomes yfsums, sums becomes yssums,
                        // and tsums is passed both as the ledger sums and as yesums.
                        AddCustomerBalanceCert(db, -1 * balance, certid, certcode, boxid, customer_id, "【A单据结余】", tsums, pre_skfs_sjdk, skfs, psums, sums, tsums, order_id, "抵扣金额小于等于单据金额,单据结余.", tablename);
                        dac.SetBalanceCertOverSure(db, tablename, username, certid, certcode);
                        if (!string.IsNullOrEmpty(order_id))
                        {
                            AddOrderSkfs(db, order_id, pre_skfs_sjdk, yssums, skfs);
                        }
                    }
                    else
                    {
                        //实际抵扣大于全部额度
                        decimal pre_skfs_sjdk = bdje;
                        // Case B: the vouchers exceed the order total, so only bdje is offset. For
                        // example, bdje=50, balance=80 and sums=0 give psums=-30 and tsums=30, and
                        // the ledger moves by 30 - 80 = -50.
                        psums = bdje - balance;
                        tsums = sums - psums;
                        if (sums != 0)
                        {
                            // Other payments are reported here because the vouchers already cover
                            // the whole order.
                            self.ShowRaiseMessage("抵扣金额大于本单结算金额，其它收款请另外做单！");
                        }
                        decimal yssums = 0;
                        AddCustomerBalanceCert(db, -1 * balance, certid, certcode, boxid, customer_id, "【B单据结余】", tsums, pre_skfs_sjdk, skfs, psums, sums, tsums, order_id, "抵扣金额大于单据金额,已收(实收)+剩余的抵扣部分.", tablename);
                        dac.SetBalanceCertOverSure(db, tablename, username, certid, certcode);
                        if (!string.IsNullOrEmpty(order_id))
                        {
                            AddOrderSkfs(db, order_id, pre_skfs_sjdk, yssums, skfs);
                        }
                    }
                    
                }
                //还款
                else
                {
                    // Case C also runs when balance is exactly 0. For example, balance=-40,
                    // bdje=100 and sums=150 give psums=140, tsums=10 and yssums=-50, and hkdk=40
                    // makes the ledger move by 50. No offset row is passed to AddOrderSkfs.
                    decimal pre_skfs_sjdk = balance;
                    psums = bdje - pre_skfs_sjdk;
                    tsums = sums - psums;
                    decimal yssums = -1 * (sums - bdje);
                    AddCustomerBalanceCert(db, -1 * balance, certid, certcode, boxid, customer_id, "【C单据结余】", tsums, pre_skfs_sjdk, skfs, psums, sums, tsums, order_id, "还款,单据结余.", tablename);
                    dac.SetBalanceCertOverSure(db, tablename, username, certid, certcode);
                    if (!string.IsNullOrEmpty(order_id))
                    {
                        AddOrderSkfs(db, order_id, 0, yssums, skfs);
                    }
                }
            }
            else
            {
                //无核销的正常单据流程
                psums = bdje;
                // Case D, with no vouchers, treats the full order total as payable. For example,
                // bdje=100 and sums=120 give tsums=20 and yssums=-20. hkdk is 0 and no table name
                // is passed, so the per-depot voucher update is skipped.
                tsums = sums - psums;
                decimal yssums = -1 * tsums;
                AddCustomerBalanceCert(db, 0, certid, certcode, boxid, customer_id, "【D单据结余】", tsums, 0, skfs, psums, sums, tsums, order_id, "正常单据,单据结余.", "");
                if (!string.IsNullOrEmpty(order_id))
                {
                    AddOrderSkfs(db, order_id, 0, yssums, skfs);
                }
            }
            
        }
        


        /// <summary>
        /// 操作核销记账
        /// </summary>
        /// <param name="db"></param>
        /// <param name="hkdk">核销抵扣金额</param>
        /// <param name="cert_id">核销单据id（现金核销返回单据id）</param>
        /// <param name="cert_code">核销周期单据编码</param>
        /// <param name="orderboxid">订单批次号</param>
        /// <param name="customer_id">客户id</param>
        /// <param name="set_text">科目类型【A单据结余】【B单据结余】【C单据结余】【D单据结余】</param>
        /// <param name="sums">流水的金额  应付-实付 代表记账流水</param>
        /// <param name="skfs_sjdk">实际抵扣金额</param>
        /// <param name="skfs">订单收款方式列表</param>
        /// <param name="yfsums">应付款</param>
        /// <param name="yssums">应收款</param>
        /// <param name="yesums">应退款</param>
        /// <param name="order_id">订单号</param>
        /// <param name="comment">核销说明</param>
        /// <param name="certTableName">使用的单据表</param>
        void AddCustomerBalanceCert(DbFactory db,decimal hkdk, string cert_id, string cert_code, string orderboxid, string customer_id, string set_text, decimal sums,
            decimal skfs_sjdk, DbArray skfs, decimal yfsums, decimal yssums,decimal yesums, string order_id, string comment, string certTableName)
        {
            DASystemFormBill df = new DASystemFormBill();
            DACustomerAccountDomain dac = new DACustomerAccountDomain();
            // Splits the payment lines into one amount per recognised id. If an id appears twice
            // the later line wins, unrecognised ids are ignored, and a line without sums counts as
            // 0.
            decimal YE = 0, XJ = 0, XY = 0, WX = 0, YL = 0, JD = 0, CASHFLOW = 0;
            string XJQDH = "";
            foreach (DbObject dbo in skfs)
            {
                string fsid = dbo.GetString("id");
                decimal fssums = string.IsNullOrEmpty(dbo.GetString("sums")) ? 0 : dbo.GetDecimal("sums");
                if (fsid.Equals("9004"))
                {
                    YE = fssums;
                }
                //现金
                else if (fsid.Equals("2001"))
                {
                    XJ = fssums;
                }
                //刷卡
                else if (fsid.Equals("2002"))
                {
                    XY = fssums;
                }
                //微信
                else if (fsid.Equals("2003"))
                {
                    WX = fssums;
                }
                //支付宝
                else if (fsid.Equals("2004"))
                {
                    YL = fssums;
                }
                //礼券代扣
                else if (fsid.Equals("9002"))
                {
                    JD = fssums;
                    XJQDH = dbo.GetString("sub_id");
                }
                else if (fsid.Equals("2007"))
                {
                    CASHFLOW = fssums;
                }
            }
            /********************************************************************************************************************/
            /*                                        累计余额（累计挂账金额）记录流水表                                          */
            /********************************************************************************************************************/
            //获取该客户当前挂账金额总和
            DbObject cmbo = dac.GetCustomerAccountGroup(db, customer_id);
            decimal balance = 0;
            // The customer's ledger moves by the order remainder plus the voucher offset hkdk. The
            // new running total is the current grouped balance plus that movement, and a missing
            // account row counts as 0. For example, with a balance of 200, sums=10 and hkdk=-30,
            // the total becomes 180.
            decimal yequantity = sums + hkdk;
            if (!cmbo.IsEmpty())
            {
                balance = cmbo.GetDecimal("balance");
            }

            decimal yetotal = balance + yequantity;
            
            // The ledger row stores the balance before the change, the movement (quantity) and the
            // result (total). Its depot and employee come from the order fields that OrderSure
            // filled.
            var obj = new
            {
                cert_id = cert_id,
                type = 2,
                cert_code = cert_code,
                boxid = orderboxid,
                stream_id = 0,
                depot_id = order_depot_id,
                customer_id = customer_id,
                employe_id = order_employe_id,
                cert_date = this.self.GetDate,
                set_text = set_text,
                sums = sums,
                ye = YE,
                skfs_sjdk = skfs_sjdk,
                xj = XJ,
                xy = XY,
                wx = WX,
                yl = YL,
                jd = JD,
                xjqdh = XJQDH,
                cashflow = CASHFLOW,
                yfsums = yfsums,
                yssums = yssums,
                yesums = yesums,
                order_id = order_id,
                want_create = this.self.GetDate,
                who_create = username,
                will_create = 1,
                want_update = this.self.GetDate,
                who_update = userid,
                will_update = username,
                will_want = 1,
                want_sure = this.self.GetDate,
                who_sure = userid,
                will_sure = username,
                will_sure_want = 0,
                comment = comment,
                balance = balance,
                quantity = yequantity,
                total = yetotal
            };
            //正常挂账流水表
            dac.AddCustomerBalanceCert(db, obj);
            //正常挂账单据加减
            //个性化DEPOT抵扣流水表

            if (!string.IsNullOrEmpty(certTableName))
            {
                // Each depot's share of the selected voucher balance is subtracted from that
                // depot's customer account, so vouchers from several depots each reduce their own
                // account.
                DbArray certDepotGroup = dac.GetBalanceCertGroupByDepot(db, certTableName);

                foreach (DbObject cert in certDepotGroup)
                {
                    //获取商家
                    string depot = cert.GetString("depot_id");
                    string customerId = cert.GetString("customer_id");
                    decimal depotBalance = cert.GetDecimal("balance");
                    dac.UpdateCustomerAccount(db, depot, customerId, -1 * depotBalance, username);
                }
            }
            // The amount passed here is this order's net flow. The voucher part of the movement
            // was already applied per depot above, so the account ends at yetotal.
            dac.UpdateCustomerAccount(db, obj.depot_id, obj.customer_id, obj.sums, username);

            /********************************************************************************************************************/
            /*                                        更新订单表收款方式表                                                       */
            /********************************************************************************************************************/
            var obje = new
            {
                order_id = order_id,
                ye = YE,
                xy = XY,
                wx = WX,
                yl = YL,
                jd = JD,
                yfsums = yfsums,
                yssums = yssums,
                yesums = yesums,
                fcalc = 0
            };
            // A second row records the order's payment split and its three amounts, with fcalc
            // starting at 0.
            dac.AddOrderCert(db, obje);
        }

        /// <summary>
        /// 添加订单收款方式
        /// </summary>
        /// <param name="db"></param>
        /// <param name="order_id"></param>
        /// <param name="skfs_dk"></param>
        /// <param name="skfs_ye"></param>
        /// <param name="skfs"></param>
        void AddOrderSkfs(DbFactory db,string order_id,decimal skfs_dk,decimal skfs_ye,DbArray skfs)
        {
            // Existing payment rows for the order are deleted first, so repeated calls replace the
            // set rather than append to it.
            DACustomerAccountDomain dac = new DACustomerAccountDomain();
            //删除订单收款方式
            dac.DeleteOrderSkfs(db, order_id);
            // The offset and remainder rows are written only when their amount is nonzero. For
            // example, case B passes a remainder of 0, so no 9003 row is added.
            if (skfs_dk != 0)
            {
                var dicdk = new
                {
                    id = self.NewId,
                    order_id = order_id,
                    fsid = "9004",
                    sums = skfs_dk,
                    remark = "核销抵扣"
                };
                dac.AddOrderSkfs(db, dicdk);
            }
            if (skfs_ye != 0)
            {
                var dicdk = new
                {
                    id = self.NewId,
                    order_id = order_id,
                    fsid = "9003",
                    sums = skfs_ye,
                    remark = "本单结余"
                };
                dac.AddOrderSkfs(db, dicdk);
            }

            foreach (DbObject dbo in skfs)
            {
                string fsid = dbo.GetString("id");
                //抵扣和余额已经添加过订单skfs表 不统计
                if (fsid.Equals("9003") || fsid.Equals("9004"))
                {
                    continue;
                }
                if (string.IsNullOrEmpty(dbo.GetString("sums")))
                {
                    continue;
                }
                // Each remaining line is copied with a fresh id and its sub_id as the remark.
                // Lines with id 2008 are kept here, although OrderSure left them out of sums.
                var dic = new
                {
                    id = self.NewId,
                    order_id = order_id,
                    fsid = fsid,
                    sums = dbo.GetDecimal("sums"),
                    remark = dbo.GetString("sub_id")
                };
                dac.AddOrderSkfs(db, dic);
            }
            //updatefcalcfield
            dac.UpdateFcalcField(db, order_id);
        }

        /// <summary>
        /// 插入数据临时表
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="dt">需要插入的临时表</param>
        /// <returns></returns>
        string GetTMPtable(DbFactory db, DataTable dt)
        {
            DACustomerAccountDomain dac = new DACustomerAccountDomain();
            //获取存储内容
            string str = string.Empty;

            // Every DataTable column becomes a VARCHAR(333) column, with "]" doubled so the name
            // stays valid inside brackets. For example, a column a]b yields "[a]]b]
            // VARCHAR(333),".
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                str += "[" + dt.Columns[i].ColumnName.Replace("]", "]]") + "] VARCHAR(333),";
            }
            //新构建一个临时表
            string tablename = dac.CreateTMP(db, str);
            // The bulk copy opens its own connection from the DbTemp setting rather than through
            // the passed db. It sends all rows of dt in batches of 100.
            using (SqlBulkCopy bcp = new SqlBulkCopy(ConfigHelper.GetValue("DbTemp")))
            {
                bcp.BatchSize = 100;//每次传输的行数  
                bcp.DestinationTableName = tablename;//要插入的表的表名   
                bcp.WriteToServer(dt);//将提供的数据源中的所有行复制到目标表中  
            }
            return tablename;
        }
    }
}
