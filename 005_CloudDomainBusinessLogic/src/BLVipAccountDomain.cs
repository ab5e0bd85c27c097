/*
 * Posts member point and stored-value changes when retail sales, point-adjustment forms and
 * stored-value forms are confirmed or reversed. Each entry point reads the form's rows through
 * DAVipAccountDomain, loads the member's account into a VipAccount with GetVipAccount, applies Add
 * or Del to it, then saves it with UpdateAccount followed by UpdateRecords, which writes the
 * ledger entries that Add or Del queued. After posting, a euslcentum message is sent through
 * ProducterHelper so that member totals are recalculated elsewhere. RetailSure also recomputes
 * per-line points, books any promotion rebate as a stored-value form and confirms it immediately,
 * stamps first and last purchase data, and sends SMS notices for balance and point changes through
 * SendSmsPublic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Domain.DataAccess;
using Cloud.Public.Entity;
using Cloud.Public.Domain.vip;
using Cloud.Public.DataAccess.system;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Public.BusinessLogic.RabbitMQ;
using Cloud.ALiYun.Entity.ManDao;
using Cloud.ALiYun.Entity.Alidayu;
using Cloud.ALiYun.Entity.Tencentyu;


namespace Cloud.Domain.BusinessLogic
{
    /// <summary>
    /// 会员相关服务
    /// 积分或储值生效时,	会员计算
    /// </summary>
    public class BLVipAccountDomain : BaseBusiness
    {
        /// <summary>
        /// Keeps the caller's parameters in base.Params; RetailSure builds a second instance this
        /// way, from base.self.Params, when it confirms a rebate form.
        /// </summary>
        public BLVipAccountDomain(CloudParamEntity param)
        {
            base.Params = param;
        }

        /// <summary>
        /// Assigns nothing to base.Params, unlike the constructor above.
        /// </summary>
        public BLVipAccountDomain()
        {
        }

        /// <summary>
        /// 零售审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void RetailSure(DbFactory db, String id)
        {
            //追加VIP不计积分分析
            //1.判断是否为会员销售
            DAVipAccountDomain da = new DAVipAccountDomain();
            // First read of the retail header; its nocentum value is copied into youzan_nocentum
            // before the depot rule can change nocentum.
            DbObject retail = da.GetVipCodeByRetail(db, id);
            // Only a retail already flagged nocentum gets youzan_nocentum = 1; a flag set by the
            // depot rule below is not copied.
            if (retail.GetBoolean("nocentum"))
            {
                db.Execute("UPDATE a SET a.youzan_nocentum = 1 "
                         + "FROM dbo.u_retail AS a WHERE a.id = @id"
                         , new { id = id });
            }
            //判断是否为虚拟门店
            DbObject depot = da.GetDepot(db, retail.GetString("depot_id"));
            // Parses the depot's paramjson and reads its P1128 flag; when it is set, the retail is
            // marked nocentum so no points are computed for it.
            bool P1128 = JsonHelper.JsonToDbObject(depot.GetString("paramjson")).GetBoolean("P1128");
            if (P1128)
            {
                db.Execute("UPDATE a SET a.nocentum = 1 "
                         + "FROM dbo.u_retail AS a WHERE a.id = @id"
                         , new { id = id });
            }

            // Re-reads the header because the update above may have changed nocentum; the earlier
            // object would still hold the old value and points would be calculated anyway.
            retail = da.GetVipCodeByRetail(db, id);
            // A sale without a member ends here, so nothing is posted, messaged or sent by SMS.
            if (String.IsNullOrWhiteSpace(retail.GetString("vipuser_id"))) return;

            #region 计算积分
            // Per-line points are only recalculated when the retail is not flagged nocentum;
            // account posting below still runs either way.
            if (!retail.GetBoolean("nocentum"))
            {
                //计算每个商品的积分
                if (retail.GetString("d_type") == "1")
                {
                    //积分兑换
                    DbArray vipcentum_retail = da.GetRetailSubStyleVipCentumByZb(db, id, retail.GetString("vipuser_id"));
                    // Branch for d_type "1": each returned line gets its bdjf written back, then
                    // the report procedure runs, but only when at least one line came back.
                    if (vipcentum_retail != null && vipcentum_retail.Count > 0)
                    {
                        foreach (DbObject item in vipcentum_retail)
                        {
                            // Writes the computed bdjf onto the retail line with the matching id.
                            da.EditRetailSubStyleVipCentum(db, new { bdjf = item.GetDecimal("bdjf") }
                            , new { id = item.GetString("id") });
                        }
                        // Runs after all bdjf values are written so the procedure reads the
                        // updated lines.
                        db.Execute("exec proc_run_retailcentum @retail_id", new { retail_id = id });
                    }
                }
                else if (retail.GetString("back") == "1")
                {
                    //退货
                    int back = 0;
                    // Return sales pass 0 as the back argument, while the normal-sale branch below
                    // passes 1 to the same query.
                    DbArray subs = da.GetRetailSubByOut(db, id, retail.GetString("vipuser_id"), back);
                    if (subs != null && subs.Count > 0)
                    {
                        foreach (DbObject item in subs)
                        {
                            // Return lines update both bdjf and dk_centum, unlike the d_type "1"
                            // branch, which writes bdjf only.
                            da.EditRetailSubStyleVipCentum(db, new { bdjf = item.GetDecimal("bdjf"), dk_centum = item.GetDecimal("dk_centum") }
                            , new { id = item.GetString("id") });
                        }
                    }
                }
                else
                {
                    //非退货
                    //积分退货返还
                    int back = 1;
                    // First pass of a normal sale: lines from the back = 1 query get bdjf and
                    // dk_centum written, before the ordinary point calculation runs.
                    DbArray vipcentum_retail = da.GetRetailSubByOut(db, id, retail.GetString("vipuser_id"), back);
                    if (vipcentum_retail != null && vipcentum_retail.Count > 0)
                    {
                        foreach (DbObject item in vipcentum_retail)
                        {
                            da.EditRetailSubStyleVipCentum(db, new { bdjf = item.GetDecimal("bdjf"), dk_centum = item.GetDecimal("dk_centum") }
                               , new { id = item.GetString("id") });
                        }
                    }

                    //计算积分
                    DbArray vipcentum_retail1 = da.GetRetailSubStyleVipCentum(db, id, retail.GetString("vipuser_id"));
                    // Second pass: points for the sale's lines; the report procedure only runs
                    // when this query returns rows.
                    if (vipcentum_retail1 != null && vipcentum_retail1.Count > 0)
                    {
                        foreach (DbObject item in vipcentum_retail1)
                        {
                            // Same write as the d_type "1" branch: only bdjf is updated per line
                            // id.
                            da.EditRetailSubStyleVipCentum(db, new { bdjf = item.GetDecimal("bdjf") }
                            , new { id = item.GetString("id") });
                        }
                        //调用存储过程统计积分报表
                        db.Execute("exec proc_run_retailcentum @retail_id", new { retail_id = id });
                    }
                }
            }
            #endregion

            //取得会员积分结果数据
            DbObject vipcentum_for_accountcentum = da.GetRetailVipCentum(db, id);
            // Balance figures for the same retail; RetailSure reads vip_balance and vip_waysums
            // from it without a null check, while the SMS block below does check it for null.
            DbObject vipcentum_for_vipbalance = da.GetRetailVipBalance(db, id);
            String depot_id = retail.GetString("depot_id");


            //增加 余额积分产生变更记录
            if (vipcentum_for_accountcentum != null //存在积分账户
                && vipcentum_for_accountcentum.Count > 0
                && !string.IsNullOrEmpty(vipcentum_for_accountcentum.GetString("vipuser_id")))
            {
                VipAccount item = null;
                // Loads the member's stored account, or zero figures with exists = false when the
                // member has no account row yet.
                item = GetVipAccount(db, vipcentum_for_accountcentum.GetString("vipuser_id"));//查询原余额账户及积分账户

                // With no balance movement the sale is posted as a plain Retail form with zero
                // balance parts; otherwise it is a RetailVipbalance form. Example: vip_balance 0
                // and vip_waysums 20 selects RetailVipbalance with 0 and 20.
                if (vipcentum_for_vipbalance.GetDecimal("vip_balance") == 0
                    && vipcentum_for_vipbalance.GetDecimal("vip_waysums") == 0)
                {
                    item.Add(id, VipAccountFormType.Retail, vipcentum_for_accountcentum.GetDateTime("sure_date")
                        , vipcentum_for_accountcentum.GetDecimal("spsums"), vipcentum_for_accountcentum.GetDecimal("fcalcsums"), vipcentum_for_accountcentum.GetDecimal("vipcentum")
                        , 0, 0);//会员余额积分报表
                }
                else
                {
                    item.Add(id, VipAccountFormType.RetailVipbalance, vipcentum_for_accountcentum.GetDateTime("sure_date")
                                , vipcentum_for_accountcentum.GetDecimal("spsums"), vipcentum_for_accountcentum.GetDecimal("fcalcsums"), vipcentum_for_accountcentum.GetDecimal("vipcentum")
                                , vipcentum_for_vipbalance.GetDecimal("vip_balance"), vipcentum_for_vipbalance.GetDecimal("vip_waysums"));//会员余额积分报表
                }
                // Must come before UpdateRecords; both read the same VipAccount, whose totals and
                // queued records were changed by Add.
                UpdateAccount(db, item);//更新账户
                // Writes every ledger entry that Add queued on item.account_records.
                UpdateRecords(db, item);//更新账户流水（总账）

                //促销买单返利
                bool istype7 = false;
                string bill_id = id;
                // d_type 7 marks a whole-order return: the rebate is looked up on the sale named
                // in cz_id and every amount is negated.
                if (retail.GetInt32("d_type") == 7)
                {
                    istype7 = true;
                    bill_id = retail.GetString("cz_id");
                }
                DbObject pro_vipbalance = da.GetSalesProGiftWaysums(db, bill_id);
                // A null result means no promotion rebate applies, so no stored-value form is
                // created.
                if (pro_vipbalance != null)
                {
                    // Sign flip for returns. Example: a rebate of balance 50 and waysums 10
                    // becomes -50 and -10 when d_type is 7.
                    decimal balance = pro_vipbalance.GetDecimal("balance") * (istype7 ? -1 : 1);
                    decimal waysums = pro_vipbalance.GetDecimal("waysums") * (istype7 ? -1 : 1);
                    string id_bill = base.self.NewId;
                    // Gets the form number for the new stored-value form, keyed to the freshly
                    // generated id.
                    var bill_id_type = new DASystemFormBill().GetID(db, EnumFormType.VipBalanceRecord, base.self.UserId, id_bill);
                    // Builds the header of the stored-value form; d_type, comment, formula and
                    // summary each switch between rebate and return-of-rebate wording.
                    var obj = new { id = id_bill, fixnumber = 0, number = bill_id_type, d_type = (istype7 ? enum_vip_balance_d_type.sales_pro_gift_back : enum_vip_balance_d_type.sales_pro_gift)
                                            , set_date = base.self.GetDate, make_date = base.self.GetDate, make_name = base.self.UserName, sys_lock = 0, remote_flag = 0
                                            , comment = (istype7 ? "整单退货-促销买单返利返回" : "促销买单返利"), formula = (istype7 ? "整单退货-促销买单返利返回" : "促销买单返利")
                                            , depot_id = retail.GetString("depot_id"), balance = balance, waysums = waysums
                                            , summary = "会员:" + pro_vipbalance.GetString("vipcode") + (istype7 ? "整单退货-反充值" : "充值")
                    };
                    // Detail row for the same form; code = obj.id ties it to the header, and it
                    // credits the member found on the account row.
                    var sub = new
                    {
                        id = base.self.NewId
                                            , code = obj.id
                                            , vipuser_id = vipcentum_for_accountcentum.GetString("vipuser_id")
                                            , balance = balance
                                            , waysums = waysums
                                            , cr_date = base.self.GetDate
                                            , cr_name = base.self.UserName
                    };
                    // The header is inserted before its detail row, and both are inserted before
                    // the confirmation steps that read them.
                    da.InsertVipBalanceBill(db, obj);
                    da.InsertVipBalanceBillsub(db, sub);
                    //储值审核
                    //2.审核储值变动单
                    var param = new DbObject();
                    // Confirmation parameters: the new form id, today's date and an
                    // automatic-posting comment.
                    param.Add("id", obj.id);
                    param.Add("date", base.self.GetDate);
                    param.Add("comment", (istype7 ? "整单退货-销售促销买单返利返回自动审核登账" : "销售促销买单返利自动审核登账"));
                    var sure_entity = new FormChksureEntity(param);
                    sure_entity.userid = base.self.UserId;
                    sure_entity.username = base.self.UserName;
                    // Confirms the rebate form with the current user: Chksure first, then Sure.
                    var bl = new Cloud.Domain.BusinessLogic.formchksure.BLFormChksureVipBalanceRecord(sure_entity);
                    bl.Chksure(db);
                    // The Sure call must follow Chksure on the same object.
                    bl.Sure(db);

                    //余额储值审核（生成报表）
                    BLVipAccountDomain blvip = new BLVipAccountDomain(base.self.Params);
                    // Posts the rebate to the member's account. GetVipAccount re-reads the account
                    // there, so it sees the retail posting that was just saved, and a czchange_id
                    // message is sent for the form.
                    blvip.VipBalanceRecordSure(db, obj.id);
                }

                //同步会员规则--解析厂商规则
                //生成首次购物时间、金额
                var vipuser = db.QueryItem("SELECT fbuyid FROM dbo.vip_user WHERE id = @id", new { id = item.vipuser_id });
                // Only a member with no first purchase recorded gets one, so later sales never
                // overwrite it.
                if (string.IsNullOrWhiteSpace(vipuser.GetString("fbuyid")))
                {
                    db.Execute(@"
UPDATE k1 SET k1.fbuyid = k2.id,k1.fbuydate = k2.sure_date,k1.fbuysums = k2.spsums 
FROM dbo.vip_user AS k1
INNER JOIN (
	SELECT a.vipuser_id,MAX(a.id) AS id,MAX(a.sure_date) AS sure_date,SUM(b.nums * b.s_price) AS spsums
	FROM dbo.u_retail AS a
	INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
	WHERE a.id = @id
	GROUP BY a.vipuser_id
) AS k2 ON k1.id = k2.vipuser_id
WHERE k1.id = @vipuser_id", new { id = id, vipuser_id = item.vipuser_id });
                }

                //消费时，生成最后消费时间
                if (db.ExistsSql("SELECT TOP 1 1 FROM dbo.u_retailsub AS a WHERE a.code = @id AND a.nums > 0", new { id = id }))
                {
                    // Runs only when some line has positive nums, so a retail made up only of
                    // returns leaves last_buy_date unchanged.
                    da.updateLastBuyDate(db,
                                new { last_buy_date = retail.GetValue("set_date") },
                                new { vipuser_id = item.vipuser_id });
                }

                // System parameter P1009055 turns on the check below, which only applies when this
                // retail's spsums is negative.
                bool P1009055 = base.self.SystemParams.GetBoolean("P1009055");//限制会员余额、积分不允许为负
                if (vipcentum_for_accountcentum.GetDecimal("spsums") < 0)
                {
                    //如果积分为负判断积分余额
                    if (P1009055)
                    {
                        // Reads the account after posting; the message is raised only when the
                        // resulting centum is below zero.
                        DbObject vipaccount = da.getAccount(db, vipcentum_for_accountcentum.GetString("vipuser_id"));//账户余额积分
                        if (vipaccount.GetDecimal("centum") < 0)
                        {
                            // Raised through base.self after the account and ledger have already
                            // been written above.
                            base.self.ShowRaiseMessage("积分余额为负数，不允许当前操作！");
                        }
                    }
                }

                //获取会员绑定券
                DbArray tickets = da.GetRetailTicket(db, id);
                // The JSON round trip yields a separate CloudParamEntity, so the Set calls below
                // do not change base.self.Params.
                CloudParamEntity param_retailcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
                CloudParamEntity param_euslcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
                //零售零售，对于会员积分计算，请不要修改如下参数赋值
                param_retailcentum.Set("jfchange_id", "");
                param_retailcentum.Set("czchange_id", "");
                param_retailcentum.Set("depot_id", retail.GetString("depot_id"));
                // vipcentum_offset is this retail's point change; vipcentum is the account total
                // after posting.
                param_retailcentum.Set("vipcentum_offset", vipcentum_for_accountcentum.GetString("vipcentum"));
                param_retailcentum.Set("vipcentum", item.centum.ToString());
                // Balance change of this retail as balance plus waysums. Example: 30 and 5 give
                // "35".
                param_retailcentum.Set("vipbalance_offset", (vipcentum_for_vipbalance.GetDecimal("vip_balance")
                            + vipcentum_for_vipbalance.GetDecimal("vip_waysums")).ToString());
                // Account balance plus waysums after posting, sent as text like the other values.
                param_retailcentum.Set("vipbalance", (item.balance + item.waysums).ToString());
                // Each ticket used is sent as -1. Example: two tickets give "-2".
                param_retailcentum.Set("ticket_nums", (-1 * tickets.Count).ToString());
                // One recalculation message, keyed by the member id.
                ProducterHelper.SendRabbitMQ(param_retailcentum, EnumProducterType.euslcentum, vipcentum_for_accountcentum.GetString("vipuser_id"));
                //会员使用的券变动
                if (tickets != null && tickets.Count > 0)
                {
                    foreach (DbObject item_ticket in tickets)
                    {
                        // One message per ticket used, keyed by ticket_id, each carrying its own
                        // fresh copy of the parameters.
                        ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params))
                            , EnumProducterType.eusltickets, item_ticket.GetString("ticket_id"));//零售销售优惠券变动消息发送
                    }
                }

                #region 会员储值变动信息（余额计算通知）
                // Stored-value SMS notice; it is skipped when the retail has no balance row.
                if (vipcentum_for_vipbalance != null)
                {
                    // Send time for the notice, taken from the local clock rather than
                    // base.self.GetDate.
                    DateTime dt_date = System.DateTime.Now;

                    // Member details: name, card code, phone and account totals after posting.
                    DbObject dboItem = da.GetVipItem(db, retail.GetString("vipuser_id"));

                    decimal vip_balance = vipcentum_for_vipbalance.GetDecimal("vip_balance");

                    decimal vip_waysums = vipcentum_for_vipbalance.GetDecimal("vip_waysums");

                    // Total stored-value change for the notice: balance plus waysums.
                    decimal zhyecb = vip_balance + vip_waysums;

                    // A retail with no balance movement sends no stored-value SMS.
                    if (vip_balance == 0 && vip_waysums == 0) { }
                    else
                    {

                        // The change and remaining amounts pass through double before being turned
                        // back into decimal.
                        double DzhyecbNov = Convert.ToDouble(zhyecb);

                        // Remaining stored value is account_balance plus account_way from the
                        // member record.
                        double totaly = Convert.ToDouble(dboItem.GetDecimal("account_balance") + dboItem.GetDecimal("account_way"));

                        decimal sums = Convert.ToDecimal(DzhyecbNov);        //变动储值金额
                        decimal lastsums = Convert.ToDecimal(totaly);    //剩余储值
                        VipSendMSMHelp vsmh = new VipSendMSMHelp();//创建调用类

                        // Template types come from VipSendMSMHelp; entries named "储值变动" are
                        // preferred.
                        DbArray arrRes = vsmh.GetSmsParamType();//获取短信模板类型
                        DbArray arrsum = Cloud.Public.JsonHelper.JsonToDbArray(Cloud.Public.JsonHelper.ModelToJson(arrRes.Where(x => x.GetString("d_type_name") == "储值变动").ToArray()));
                        // Falls back to "充值使用" entries when no "储值变动" type exists.
                        if (arrsum.Count() == 0) { arrsum = Cloud.Public.JsonHelper.JsonToDbArray(Cloud.Public.JsonHelper.ModelToJson(arrRes.Where(x => x.GetString("d_type_name") == "充值使用").ToArray())); }
                        // Uses the d_type of the first matching entry.
                        string d_type = arrsum[0].GetString("d_type");//获取模板类型

                        // Platform settings for that template type; their id selects the list of
                        // parameters the template expects.
                        DbObject dboplat = vsmh.GetSmsPlatParam(db, d_type);//获取厂商的参数表信息
                        DbArray arrplat = vsmh.GetSmsPlatParamSub(db, dboplat.GetString("id"));//获取厂商的参数表子表信息

                        DbObject obj_platParams = new DbObject();
                        //创建对象给SendSmsPublic使用
                        //请把需要的参数添加进去
                        //e.g:会员名字、卡号、手机号、变动时间、变动积分

                        #region 获取要转换的模板参数（把对应的值赋进去）
                        string Mobtel = dboItem.GetString("mobtel");
                        // With P1012004 set, a non-blank sms_phone on vip_user replaces the
                        // member's mobile number as the SMS target.
                        if (base.Self.SystemParams.GetBoolean("P1012004"))
                        {
                            var dbovip = db.QueryItem("SELECT sms_phone FROM dbo.vip_user WHERE id = @vipuser_id", new { vipuser_id = retail.GetString("vipuser_id") });

                            if (!string.IsNullOrWhiteSpace(dbovip.GetString("sms_phone")))
                            {
                                Mobtel = dbovip.GetString("sms_phone");
                            }
                        }
                        // cardid and lastcode both hold the last four characters of the number.
                        // Example: "0123456789" gives "6789"; numbers of four characters or fewer
                        // are kept whole.
                        string name = dboItem.GetString("name"); string vipcode = dboItem.GetString("vipcode"); string cardid = (Mobtel.Length > 4 ? Mobtel.Substring(Mobtel.Length - 4, 4) : Mobtel); string lastcode = (Mobtel.Length > 4 ? Mobtel.Substring(Mobtel.Length - 4, 4) : Mobtel);
                        // Only parameters named in the platform list are added, in that list's
                        // order; this set is what SendSmsPublic serialises as template data.
                        if (arrplat.Count > 0)
                        {
                            foreach (var item1 in arrplat)
                            {
                                if (item1.GetString("param_name") == "name") { obj_platParams.Add("name", name); } //固定参数名name:姓名
                                if (item1.GetString("param_name") == "vipcode") { obj_platParams.Add("vipcode", vipcode); } //固定参数名vipcode:会员卡号      
                                if (item1.GetString("param_name") == "mobtel") { obj_platParams.Add("mobtel", cardid); } //固定参数名mobtel:手机号后四      
                                if (item1.GetString("param_name") == "lastcode") { obj_platParams.Add("lastcode", lastcode); } //固定参数名lastcode:手机号后四      
                                if (item1.GetString("param_name") == "date") { obj_platParams.Add("date", dt_date); } //固定参数名date:日期
                                if (item1.GetString("param_name") == "sums") { obj_platParams.Add("sums", sums); }//固定参数名sums:变动储值量（对应百分通的储值变动）
                                if (item1.GetString("param_name") == "lastsums") { obj_platParams.Add("lastsums", lastsums); }//固定参数名lastsums:剩余储值量（对应百分通的剩余积分）
                            }
                        }
                        //通用参数配置
                        DbObject obj_param = new DbObject();
                        // General values passed to every template whether or not they are listed;
                        // mobtel keeps the full number while code holds the last four.
                        obj_param.Add("name", name); obj_param.Add("vipcode", vipcode); obj_param.Add("mobtel", Mobtel); obj_param.Add("code", cardid); obj_param.Add("lastcode", lastcode); obj_param.Add("date", dt_date); obj_param.Add("sums", sums); obj_param.Add("lastsums", lastsums);//以上统一传参，具体参数使用请参照下面固定参数说明
                        obj_param.Add("TemplateParam_Type", d_type);//把模板类型也添加到参数
                        // Default text, kept unless the platform content has only known
                        // placeholders. In SendSmsPublic, dboplat becomes obj_param, these general
                        // values become obj_plat, and the listed ones become obj_paramsub.
                        string Fmt_Message = "尊敬的$Vipname$Usex,您的储值卡$Vipcode于$Nowtime发生储值变动$Sums元,余额$LastSums元.";//通用默认模板，当没有匹配到时就使用默认模板
                        #endregion

                        //调用公共方法发送短信。参数说明（下面Fmt_Message是默认模板，当没有匹配到模板时使用）
                        //db：连接对象;Fmt_Message:默认短信模板;obj_param:通用参数;obj_plat:特定参数;obj_paramsub：需要传递的参数集合（模板类型对应的参数列表）
                        //备注：dboplat/arrplat的数据来源于参数配置模块的储值变动分支，通过Fmt_Message对应的模板类型获取，假设匹配到我们A模板类型，那么对应的参数配置信息已经读取进去了;
                        //备注：obj_plat为写死的参数集合，请把需要的参数字段加进去，模板替换时会通过obj_paramsub进行替换;如果直接使用默认的，可以把模板改成”尊敬的$Vipname$Usex,您的储值卡$Vipcode于$Nowtime发生储值变动$Sums元,余额$LastSums元.“或者直接修改default.config中的模板参数default即可;

                        SendSmsPublic(db, Fmt_Message, dboplat, obj_param, obj_platParams);//注明：如果是使用上面发短信需要的字段使用dboplat

                    }
                }
                #endregion
                #region 发送积分变动消息

                // Point SMS notice, based on the point change found for this retail.
                DbObject dboItemCentum = da.GetUseCentum(db, id);//查询促销抵用内积分生成积分变动量

                // A null result means no point notice is sent.
                if (dboItemCentum != null)
                {
                    //添加积分变动

                    SendSmsHelper smh = new SendSmsHelper(db);
                    // Send time for the point notice, from the local clock.
                    DateTime dt_date = System.DateTime.Now;


                    // Member details re-read for the point notice, including account_centum after
                    // posting.
                    DbObject dboItem = da.GetVipItem(db, retail.GetString("vipuser_id"));
                    decimal vipcentum = dboItemCentum.GetDecimal("vipcentum");

                    // A zero point change sends no SMS.
                    if (vipcentum == 0) { }
                    else
                    {

                        double vipcentumNow = Convert.ToDouble(vipcentum);
                        // Remaining points come from account_centum; the change and remainder also
                        // pass through double.
                        double totaly = Convert.ToDouble(dboItem.GetDecimal("account_centum"));

                        decimal sums = Convert.ToDecimal(vipcentumNow);
                        decimal lastsums = Convert.ToDecimal(totaly);    //剩余积分值

                        VipSendMSMHelp vsmh = new VipSendMSMHelp();//创建调用类

                        DbArray arrRes = vsmh.GetSmsParamType();//获取短信模板类型
                        // Only "积分变动" entries are looked for here, with no fallback type.
                        DbArray arrsum = Cloud.Public.JsonHelper.JsonToDbArray(Cloud.Public.JsonHelper.ModelToJson(arrRes.Where(x => x.GetString("d_type_name") == "积分变动").ToArray()));
                        // Takes the d_type of the first matching entry.
                        string d_type = arrsum[0].GetString("d_type");//获取模板类型

                        // Platform settings and their expected parameter list for the point
                        // template.
                        DbObject dboplat = vsmh.GetSmsPlatParam(db, d_type);//获取厂商的参数表信息
                        DbArray arrplat = vsmh.GetSmsPlatParamSub(db, dboplat.GetString("id"));//获取厂商的参数表子表信息

                        DbObject obj_platParams = new DbObject();

                        #region 获取要转换的模板参数（把对应的值赋进去）
                        // Same phone override rule as the stored-value notice: sms_phone replaces
                        // mobtel when P1012004 is set and it is not blank.
                        string Mobtel = dboItem.GetString("mobtel");
                        if (base.Self.SystemParams.GetBoolean("P1012004"))
                        {
                            var dbovip = db.QueryItem("SELECT sms_phone FROM dbo.vip_user WHERE id = @vipuser_id", new { vipuser_id = retail.GetString("vipuser_id") });

                            if (!string.IsNullOrWhiteSpace(dbovip.GetString("sms_phone")))
                            {
                                Mobtel = dbovip.GetString("sms_phone");
                            }
                        }

                        // Last four characters of the number, or the whole number when it is four
                        // characters or shorter.
                        string name = dboItem.GetString("name"); string vipcode = dboItem.GetString("vipcode"); string cardid = (Mobtel.Length > 4 ? Mobtel.Substring(Mobtel.Length - 4, 4) : Mobtel); string lastcode = (Mobtel.Length > 4 ? Mobtel.Substring(Mobtel.Length - 4, 4) : Mobtel);
                        // Builds the template data from the listed parameter names only; sums and
                        // lastsums here are points, not money.
                        if (arrplat.Count > 0)
                        {
                            foreach (var item2 in arrplat)
                            {
                                if (item2.GetString("param_name") == "name") { obj_platParams.Add("name", name); } //固定参数名name:姓名
                                if (item2.GetString("param_name") == "vipcode") { obj_platParams.Add("vipcode", vipcode); } //固定参数名code:会员卡号      
                                if (item2.GetString("param_name") == "mobtel") { obj_platParams.Add("mobtel", cardid); } //固定参数名mobtel:手机号后四      
                                if (item2.GetString("param_name") == "lastcode") { obj_platParams.Add("lastcode", lastcode); } //固定参数名lastcode:手机号后四      
                                if (item2.GetString("param_name") == "date") { obj_platParams.Add("date", dt_date); } //固定参数名date:日期
                                if (item2.GetString("param_name") == "sums") { obj_platParams.Add("sums", sums); }//固定参数名sums:变动积分量（对应百分通的积分变动）
                                if (item2.GetString("param_name") == "lastsums") { obj_platParams.Add("lastsums", lastsums); }//固定参数名lastsums:剩余积分（对应百分通的剩余积分）
                            }
                        }
                        //通用参数配置
                        DbObject obj_param = new DbObject();
                        // General values, identical in shape to the stored-value notice so
                        // SendSmsPublic handles both the same way.
                        obj_param.Add("name", name); obj_param.Add("vipcode", vipcode); obj_param.Add("mobtel", Mobtel); obj_param.Add("code", cardid); obj_param.Add("lastcode", lastcode); obj_param.Add("date", dt_date); obj_param.Add("sums", sums); obj_param.Add("lastsums", lastsums);//以上统一传参，具体参数使用请参照下面固定参数说明
                        obj_param.Add("TemplateParam_Type", d_type);//把模板类型也添加到参数
                        // Default point text, used when the platform content is blank or has an
                        // unknown placeholder.
                        string Fmt_Message = "尊敬的$Vipname$Usex,于$Nowtime发生积分变动$Sums,剩余$LastSums.";//通用默认模板，当没有匹配到时就使用默认模板
                        #endregion

                        //调用公共方法发送短信。参数说明（下面Fmt_Message是默认模板，当没有匹配到模板时使用）
                        //db：连接对象;Fmt_Message:默认短信模板;obj_param:通用参数;obj_plat:特定参数;obj_paramsub：需要传递的参数集合（模板类型对应的参数列表）
                        //备注：dboplat/arrplat的数据来源于参数配置模块的积分变动分支，通过Fmt_Message对应的模板类型获取，假设匹配到我们A模板类型，那么对应的参数配置信息已经读取进去了;
                        //备注：obj_plat为写死的参数集合，请把需要的参数字段加进去，模板替换时会通过obj_paramsub进行替换;如果直接使用默认的，可以把模板改成”尊敬的$Vipname$Usex,您的积分卡$Vipcode于$Nowtime发生积分变动$Sums,剩余$LastSums.“或者直接修改default.config中的模板参数default即可;

                        SendSmsPublic(db, Fmt_Message, dboplat, obj_param, obj_platParams);//注明：如果是使用上面发短信需要的字段使用dboplat



                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 零售取消
        /// </summary>
        /// <param name="db">数据操作</param>
        /// <param name="id">零售单据id</param>
        public void RetailUnSure(DbFactory db, String id)
        {
            // Reverses a confirmed retail using the same point and balance rows that RetailSure
            // posted.
            DAVipAccountDomain da = new DAVipAccountDomain();
            DbObject vipcentum_for_accountcentum = da.GetRetailVipCentum(db, id);
            DbObject vipcentum_for_vipbalance = da.GetRetailVipBalance(db, id);
            // Nothing is reversed or sent unless the retail has a point row carrying a member id.
            if (vipcentum_for_accountcentum != null //存在积分账户
                && vipcentum_for_accountcentum.Count > 0
                && !string.IsNullOrEmpty(vipcentum_for_accountcentum.GetString("vipuser_id")))
            {
                // Loads the account as it stands now, so Del subtracts from current totals.
                VipAccount item = GetVipAccount(db, vipcentum_for_accountcentum.GetString("vipuser_id"));//查询原积分账户
                // The form type is chosen by whether a balance row exists, not by whether its
                // amounts are zero as in RetailSure; both Del calls use today's date.
                if (vipcentum_for_vipbalance != null)
                {
                    //反审为-积分//追加反审，余额积分
                    item.Del(id, VipAccountFormType.RetailVipbalance, base.self.GetDate
                        , vipcentum_for_accountcentum.GetDecimal("spsums"), vipcentum_for_accountcentum.GetDecimal("fcalcsums"), vipcentum_for_accountcentum.GetDecimal("vipcentum")
                        , vipcentum_for_vipbalance.GetDecimal("vip_balance"), vipcentum_for_vipbalance.GetDecimal("vip_waysums"));//会员余额积分报表
                }
                else
                {
                    //反审为-积分
                    item.Del(id, VipAccountFormType.Retail, base.self.GetDate
                        , vipcentum_for_accountcentum.GetDecimal("spsums"), vipcentum_for_accountcentum.GetDecimal("fcalcsums"), vipcentum_for_accountcentum.GetDecimal("vipcentum")
                        , 0, 0);//会员余额积分报表
                }

                // Saves the reduced totals, then writes the ledger entries that Del queued.
                UpdateAccount(db, item);//更新账户
                UpdateRecords(db, item);//更新账户流水（总账）

                //取消审核通知
                DbObject retail = da.GetVipCodeByRetail(db, id);
                // Separate parameter copy, filled the same way as in RetailSure except that no
                // ticket count is set.
                CloudParamEntity param_retailcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
                //零售零售，对于会员积分计算，请不要修改如下参数赋值
                param_retailcentum.Set("jfchange_id", "");
                param_retailcentum.Set("czchange_id", "");
                param_retailcentum.Set("depot_id", retail.GetString("depot_id"));
                // Offsets are the reversed retail's figures; vipcentum and vipbalance are the
                // account totals after the reversal.
                param_retailcentum.Set("vipcentum_offset", vipcentum_for_accountcentum.GetString("vipcentum"));
                param_retailcentum.Set("vipcentum", item.centum.ToString());
                param_retailcentum.Set("vipbalance_offset", (vipcentum_for_vipbalance.GetDecimal("vip_balance")
                            + vipcentum_for_vipbalance.GetDecimal("vip_waysums")).ToString());
                param_retailcentum.Set("vipbalance", (item.balance + item.waysums).ToString());
                // Recalculation message keyed by the member id.
                ProducterHelper.SendRabbitMQ(param_retailcentum, EnumProducterType.euslcentum, vipcentum_for_accountcentum.GetString("vipuser_id"));
            }
        }

        /// <summary>
        /// 积分变动单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void JFChangeSure(DbFactory db, String id)
        {
            // Confirms a point-adjustment form: points are computed in the database, then the
            // detail rows are re-read to build the message.
            DAVipAccountDomain da = new DAVipAccountDomain();
            //审核单据明细
            da.CalcVipJfchangeCentum(db, id);//积分变动单积分计算
            //重新获取会员积分数据
            DbArray vipcentum_for_jfchange = da.GetJFChangeSubVipCentum(db, id);
            // No VipAccount posting happens here; members are named only through the message, with
            // jfchange_id marking the form.
            CloudParamEntity param_euslcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
            param_euslcentum.Set("jfchange_id", id);
            // Passes the detail rows and the name of their vipuser_id column, with an empty single
            // key.
            ProducterHelper.SendRabbitMQ(param_euslcentum
                , EnumProducterType.euslcentum
                , "", vipcentum_for_jfchange, "vipuser_id");
        }

        /// <summary>
        /// 消费积分变动单反审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void JFChangeUnSure(DbFactory db, String id)
        {
            // Reverses a point-adjustment form by subtracting each detail's centum from its
            // member's account.
            DAVipAccountDomain da = new DAVipAccountDomain();
            //重新获取会员积分数据
            DbArray vipcentum_for_jfchange = da.GetJFChangeSubVipCentum(db, id);
            if (vipcentum_for_jfchange != null && vipcentum_for_jfchange.Count > 0)
            {
                foreach (DbObject item in vipcentum_for_jfchange)
                {
                    // Rows without a member id are skipped; the rest are posted one member at a
                    // time.
                    if (!string.IsNullOrEmpty(item.GetString("vipuser_id")))
                    {
                        // Del changes only points; the spend and balance arguments are all zero,
                        // and the row's sure_date is used.
                        VipAccount vipitem = GetVipAccount(db, item.GetString("vipuser_id"));
                        //反审结果为：-积分
                        vipitem.Del(id, VipAccountFormType.JFChange, item.GetDateTime("sure_date")
                            , 0, 0, item.GetDecimal("centum"), 0, 0);
                        // Each member is saved and its ledger written before the next detail row
                        // is loaded.
                        UpdateAccount(db, vipitem);//更新账户
                        UpdateRecords(db, vipitem);//更新账户流水（总账）
                    }
                }
            }
            // The message is sent even when no detail rows came back.
            CloudParamEntity param_euslcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
            param_euslcentum.Set("jfchange_id", id);
            //调用消息中间件重算会员会员
            ProducterHelper.SendRabbitMQ(param_euslcentum
                , EnumProducterType.euslcentum
                , "", vipcentum_for_jfchange, "vipuser_id");
        }

        /// <summary>
        /// 消费充值单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void VipBalanceRecordSure(DbFactory db, String id)
        {
            // Posts a stored-value form: each detail adds its balance and waysums to the member's
            // account.
            DAVipAccountDomain da = new DAVipAccountDomain();
            //审核单据明细
            DbArray vipitems_baserecord = da.VipBalanceRecordSub(db, id);
            if (vipitems_baserecord != null && vipitems_baserecord.Count > 0)
            {
                foreach (DbObject item in vipitems_baserecord)
                {
                    // Each row reloads the account, so two rows for one member add up instead of
                    // overwriting each other.
                    VipAccount vipitem = GetVipAccount(db, item.GetString("vipuser_id"));
                    //储值消费结果为：充值金额
                    vipitem.Add(id, VipAccountFormType.VipBalance, item.GetDateTime("sure_date")
                        , 0, 0, 0, item.GetDecimal("balance"), item.GetDecimal("waysums"));
                    // Account first, then ledger entries, per row.
                    UpdateAccount(db, vipitem);//更新账户
                    UpdateRecords(db, vipitem);//更新账户流水（总账）
                }
            }

            // czchange_id marks the form for the recalculation message keyed by each row's
            // vipuser_id.
            CloudParamEntity param_euslcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
            param_euslcentum.Set("czchange_id", id);
            ProducterHelper.SendRabbitMQ(param_euslcentum
                , EnumProducterType.euslcentum
                , "", vipitems_baserecord, "vipuser_id");//消息中间件
        }

        /// <summary>
        /// 储值卡售卡卡号转换审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void VipRefBalanceRecordSure(DbFactory db, String id)
        {
            // Same flow as VipBalanceRecordSure, but posts the rows as a VipRef form type.
            DAVipAccountDomain da = new DAVipAccountDomain();
            //审核单据明细
            DbArray vipitems_baserecord = da.VipBalanceRecordSub(db, id);
            if (vipitems_baserecord != null && vipitems_baserecord.Count > 0)
            {
                foreach (DbObject item in vipitems_baserecord)
                {
                    // Each row reloads the member's account before adding balance and waysums.
                    VipAccount vipitem = GetVipAccount(db, item.GetString("vipuser_id"));
                    //储值消费结果为：售卡卡号转换
                    vipitem.Add(id, VipAccountFormType.VipRef, item.GetDateTime("sure_date")
                        , 0, 0, 0, item.GetDecimal("balance"), item.GetDecimal("waysums"));
                    // Account first, then ledger entries, per row.
                    UpdateAccount(db, vipitem);//更新账户
                    UpdateRecords(db, vipitem);//更新账户流水（总账）
                }
            }

            // Uses czchange_id like the stored-value confirmation, keyed by each row's vipuser_id.
            CloudParamEntity param_euslcentum = JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson(base.self.Params));
            param_euslcentum.Set("czchange_id", id);
            ProducterHelper.SendRabbitMQ(param_euslcentum
                , EnumProducterType.euslcentum
                , "", vipitems_baserecord, "vipuser_id");//消息中间件
        }
        #region 会员余额积分重算、账户、账户流水等操作
        //根据vipuser_id获取积分账户
        private VipAccount GetVipAccount(DbFactory db, String vipuser_id)
        {
            // Reads the stored account row for the member.
            DAVipAccountDomain da = new DAVipAccountDomain();
            DbObject vipaccount = da.getAccount(db, vipuser_id);
            // An empty result means no account row; the totals then come from the empty object and
            // exists stays false.
            bool exists = vipaccount.Count > 0;
            VipAccount item = new VipAccount(vipuser_id
                , vipaccount.GetDecimal("spsums"), vipaccount.GetDecimal("sssums"), vipaccount.GetDecimal("centum")
                , vipaccount.GetDecimal("balance"), vipaccount.GetDecimal("waysums"));
            // UpdateAccount reads this flag to choose between update and insert.
            item.exists = exists;
            return item;
        }

        //更新会员余额积分账户
        private void UpdateAccount(DbFactory db, VipAccount item)
        {
            // Saves the VipAccount totals, stamping the current user and date.
            DAVipAccountDomain da = new DAVipAccountDomain();
            // An existing row is updated by vipuser_id; otherwise a new row is inserted, which the
            // next GetVipAccount will find.
            if (item.exists)
            {//存在，更新
                da.updateAccount(db, new
                    {
                        spsums = item.spsums
                        , sssums = item.sssums
                        , centum = item.centum
                        , balance = item.balance
                        , waysums = item.waysums
                        , cr_name = base.self.UserName
                        , cr_date = base.self.GetDate
                    }
                    , new { vipuser_id = item.vipuser_id });
            }
            else
            {
                // The insert carries the member id itself because no row exists to match against.
                da.insertAccount(db, new
                    {
                        vipuser_id = item.vipuser_id
                        , spsums = item.spsums
                        , sssums = item.sssums
                        , centum = item.centum
                        , balance = item.balance
                        , waysums = item.waysums
                        , cr_name = base.self.UserName
                        , cr_date = base.self.GetDate
                    });
            }
        }

        //更新会员余额积分账户流水（总账）
        private void UpdateRecords(DbFactory db, VipAccount item)
        {
            // Writes each ledger entry queued on the VipAccount by Add or Del.
            DAVipAccountDomain da = new DAVipAccountDomain();
            foreach (VipAccountRecords vipaccountrecords in item.account_records)
            {
                // Every record is stamped with the current user and date just before insertion.
                vipaccountrecords.cr_name = base.self.UserName;
                vipaccountrecords.cr_date = base.self.GetDate;
                da.insertRecord(db, vipaccountrecords);
            }
        }
        #endregion

        #region 发短信操作
        /// <summary>
        /// 发送短信公共方法(启用哪些参数添加到Obj_params哪些，最后把没用到的参数全部写中Obj_paramsub)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="Fmt_Message"></param>
        /// <param name="obj_param"></param>
        /// <param name="obj_plat"></param>
        /// <param name="obj_paramsub"></param>
        private void SendSmsPublic(DbFactory db, String Fmt_Message, DbObject obj_param, DbObject obj_plat, DbObject obj_paramsub)
        {
            // Template data sent to the providers is the JSON of obj_paramsub, meaning only the
            // parameters the platform list asked for.
            string param = JsonHelper.ModelToJson(obj_paramsub);//转化json传给第三方
            #region 检验内容模板参数类型是否都匹配
            // At the call sites obj_param is the platform settings row, so content is the
            // platform's own template text.
            string content = obj_param.GetString("content");
            if (!String.IsNullOrWhiteSpace(content))
            {
                bool k = true;
                // Collects each name written as ${name} in the content, in order of appearance.
                List<string> list = GetAllSubstring(content, "${", "}");//获取模板中的参数内容
                foreach (string item in list)
                {
                    // Each known name is replaced with the value from obj_plat; an unknown name
                    // stops the loop and leaves the default text. Example: "Dear ${name}, balance
                    // ${lastsums}" becomes the member's name and remaining amount.
                    if (item == "name") { content = content.Replace("${name}", obj_plat.GetString("name")); }
                    else if (item == "vipcode") { content = content.Replace("${vipcode}", obj_plat.GetString("vipcode")); }
                    else if (item == "mobtel") { content = content.Replace("${mobtel}", obj_plat.GetString("mobtel")); }
                    else if (item == "lastcode") { content = content.Replace("${lastcode}", obj_plat.GetString("lastcode")); }
                    else if (item == "date") { content = content.Replace("${date}", obj_plat.GetDateTime("date").ToString("yyyy-MM-dd HH:mm:ss")); }
                    else if (item == "sums") { content = content.Replace("${sums}", obj_plat.GetString("sums").ToString()); }
                    else if (item == "lastsums") { content = content.Replace("${lastsums}", obj_plat.GetString("lastsums").ToString()); }
                    else
                    {
                        k = false;
                        break;
                    }

                }
                // The platform text replaces the default only when every placeholder was known;
                // blank content always keeps the default.
                if (k == true)
                {
                    Fmt_Message = content;
                }
            }
            #endregion

            // Loads the helper that keeps the outgoing message, sending it the phone, text,
            // amounts and template data.
            SendSmsHelper smh = new SendSmsHelper(db);
            smh.Self = self;
            smh.TelPhone = obj_plat.GetString("mobtel");

            smh.Fmt_Message = Fmt_Message;
            smh.SmsEntity.Vipcode = obj_plat.GetString("vipcode");
            smh.SmsEntity.Sums = obj_plat.GetDecimal("sums");
            smh.SmsEntity.LastSums = obj_plat.GetDecimal("lastsums");
            smh.TemplateParam = param;

            // TemplateParam_Type comes from the general values, where the callers stored the
            // template type.
            smh.TemplateParam_Type = obj_plat.GetString("TemplateParam_Type");
            string k1 = "";
            // The SendSms configuration value selects the provider; any other value sends nothing
            // and leaves k1 empty.
            string sendt = ConfigHelper.GetValue("SendSms");
            // The "mandao" branch sends the platform content text and returns MessageInfo as the
            // result.
            if (sendt == "mandao")
            {
                ManDaoSmsSend mdsend = new ManDaoSmsSend(base.self.Params);
                ManDaoEntity mde = new ManDaoEntity();
                mde.mobile = obj_plat.GetString("mobtel");
                mde.content = content;
                var res_md = mdsend.SendSms(db, mde);
                k1 = res_md.MessageInfo;
            }
            else if (sendt == "aliyun")
            {
                // The "aliyun" branch sends only when at least one template parameter was listed,
                // using credentials, sign name and template code from the platform row.
                if (obj_paramsub.Count > 0)
                {
                    SendSmsPlat smp = new SendSmsPlat();
                    k1 = smp.GetSmsPlat(obj_plat.GetString("mobtel"),
                        obj_param.GetString("accesskeyid"), obj_param.GetString("accesskeysecret"), obj_param.GetString("signname"),
                        obj_param.GetString("templatecode"), param);
                }
            }
            else if (sendt == "txyun")//腾讯云发送短信
            {
                // The "txyun" branch also needs listed parameters; their values are sent as a list
                // in dictionary order.
                if (obj_paramsub.Count > 0)
                {
                    TencentSMSSend smp = new TencentSMSSend();
                    List<string> li = new List<string>();
                    foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)obj_paramsub)
                    {
                        li.Add(pair.Value.ToString());
                    }
                    // The send result is read from the response's msg field.
                    k1 = smp.Send(obj_plat.GetString("mobtel"), li, "", obj_param.GetString("templatecode")).GetString("msg");
                }
            }
            // Only "OK" counts as sent; an empty k1 from a skipped or unknown provider is recorded
            // through Add.
            if (k1 == "OK")
            {
                smh.Add_Sure(base.self.Params, obj_plat.GetDateTime("date"), k1);
            }
            else
            {
                smh.Add(base.self.Params, obj_plat.GetDateTime("date"), k1);
            }
        }

        /// <summary>
        /// 获取字符串开始编辑、结束编辑之间的内容（常用于截取模板参数）
        /// </summary>
        /// <param name="content"></param>
        /// <param name="startStr"></param>
        /// <param name="endStr"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<string> GetAllSubstring(string content, string startStr, string endStr)
        {
            // Returns every text between startStr and the next endStr after it, scanning each
            // position of content.
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            int length = content.Length;
            int startStrLenth = startStr.Length;
            int endStrLength = endStr.Length;
            for (int i = 0; i < length; i++)
            {
                // First cheap test: compare one character against the first character of startStr.
                string s0 = startStr.Substring(0, 1);
                if (content[i] + "" == s0)
                {
                    int endtemp = i + startStrLenth - 1;
                    // Guards the Substring below so a startStr that would run past the end is not
                    // read.
                    if (endtemp < length)
                    {
                        s0 = content.Substring(i, startStrLenth);
                        if (s0.Equals(startStr))
                        {
                            // The search for endStr starts at the last character of startStr, so
                            // the captured text begins right after it.
                            for (int j = endtemp; j < length; j++)
                            {
                                string s1 = "";
                                for (int n = 0; n < endStrLength; n++)
                                {
                                    // Builds s1 by repeating content[j] endStrLength times, which
                                    // matches a one-character endStr such as "}".
                                    s1 += content[j] + "";
                                }
                                // Identical start and end markers never produce an entry.
                                if (s1 == endStr && endStr != startStr)
                                {
                                    // Example: "A${name}B" with "${" and "}" gives endtemp 2 and j
                                    // 7, so num is 5 and Substring(3, 4) is "name".
                                    int num = j - endtemp;
                                    string s2 = content.Substring(endtemp + 1, num - 1);
                                    list.Add(s2);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // A start marker with no closing marker adds nothing; an empty list leaves
            // SendSmsPublic with content unchanged.
            return list;
        }
        #endregion
    }
}
