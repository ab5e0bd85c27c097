/*
 * Runs discount and balance requests for outindent, sell, quota and order documents. Each entry
 * point reads its input through self and opens a DbBase. Where it writes, it wraps the work in one
 * transaction that is committed only after every earlier step has returned. The two outindent
 * endpoints pass the id and a system parameter to BLDiscountOperationPublic. The two balance
 * endpoints only read through DADiscountOperation and report block or pass in Tag. The order
 * endpoints copy order lines into a temporary table and group them by birthday eligibility, then
 * either rewrite each line's rounded VIP prices or only build a prompt for the caller.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.outindent;
using Cloud.Public.DataAccess.pos;
using Cloud.Public.BusinessLogic.pos;
using Cloud.Public.BusinessLogic.domain;

namespace Cloud.Public.BusinessLogic.outindent
{
    /// <summary>
    /// Each public method is one API entry point registered through ApiAttr and returns a
    /// CloudDataEntity whose Tag, Data and MessageInfo carry the outcome back to the caller.
    /// </summary>
    [ApiAttr("折扣操作")]
    public class BLDiscountOperation : BaseBusiness
    {
        /// <summary>
        /// 最小折扣
        /// </summary>
        [ApiAttr("business.system.outindent.mindiscount", "获取退货单最小审批折扣")]
        public CloudDataEntity GetOutIndentMinDiscount()
        {
            // Nothing is ever set on this result, so returning an empty entity without an
            // exception is the only success signal.
            var result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                db.BeginTransaction();
                // The system parameter P1006008 is read into a local named P1002030 and is passed
                // through unchanged as the third argument.
                string P1002030 = self.SystemParams.GetString("P1006008");
                string id = self.Get("id").Value;
                // The id is checked before the discount operation runs, so a rejected id never
                // reaches MinDiscountOperationPublic. The true flag and code 301 are passed on as
                // they stand.
                self.CheckStringParams("单据id", id, true,301);
                var bll = new outindent.BLDiscountOperationPublic();
                bll.MinDiscountOperationPublic(db, id, P1002030);
                // Commit is reached only when every call above returned normally. An exception
                // skips it and leaves the open transaction to the disposal of db.
                db.Commit();
            }
            return result;
        }

        /// <summary>
        /// 获取退货单最后审批折扣
        /// </summary>
        /// <returns></returns>
        [ApiAttr("business.system.outindent.lastdiscount", "获取退货单最后审批折扣")]
        public CloudDataEntity GetOutIndentLastDiscount()
        {
            var result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                db.BeginTransaction();
                string P1002030 = self.SystemParams.GetString("P1006008");
                string id = self.Get("id").Value;
                self.CheckStringParams("单据id", id, true,301);
                // Any flag value other than exactly the string "2" takes the
                // DiscountOperationPublic path. Only "2" runs LastAllDiscountOperationPublic.
                if (self.Get("flag").Value != "2")
                {
                    var bll = new outindent.BLDiscountOperationPublic();
                    bll.DiscountOperationPublic(db, id, P1002030);
                }
                else
                {
                    var bll = new outindent.BLDiscountOperationPublic();
                    bll.LastAllDiscountOperationPublic(db, id, P1002030);
                }
                db.Commit();
            }
            return result;
        }

        #region 发货单，配货单余额控制
        [ApiAttr("business.system.sell.balancecontrol", "发货单-发货余额控制")]
        public CloudDataEntity GetSellBalanceControl()
        {
            // Tag 0 with Data means the first difference row is negative, and that row set is
            // returned as JSON. Tag 1 means the check passes. With no merchant control row, the
            // result is returned with Tag left as constructed.
            var result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                var mid = self.Get("id").Value;
                var objDA = new DADiscountOperation();
                // Only the first merchant row is consulted, and a negative s_type turns the
                // control off, which gives Tag 1.
                var dt = objDA.GetSellMerchantBalanceControl(db, mid);
                if (dt != null && dt.Count > 0)
                {
                    if (dt[0].GetInt32("s_type") >= 0)
                    {
                        var dif = objDA.GetSellDif(db, mid);
                        if (dif != null && dif.Count > 0)
                        {
                            // Example: cyje -500 gives Tag 0 plus the difference rows, while cyje
                            // 0 or 120 gives Tag 1.
                            if (dif[0].GetDecimal("cyje") < 0)
                            {
                                result.Tag = 0;
                                result.Data = JsonHelper.ModelToJson(dif);
                                return result;
                            }

                            result.Tag = 1;
                            return result;
                        }
                        // Having no difference rows at all is treated the same as a non-negative
                        // difference.
                        result.Tag = 1;
                        return result;
                    }
                    else
                    {
                        result.Tag = 1;
                        return result;
                    }
                }
            }
            return result;
        }

        [ApiAttr("business.system.quota.balancecontrol", "配货单-发货余额控制")]
        public CloudDataEntity GetQuotaBalanceControl()
        {
            // Uses the same decision flow as GetSellBalanceControl, but the control row and the
            // difference come from the quota queries.
            var result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                var mid = self.Get("id").Value;

                var objDA = new DADiscountOperation();
                var dt = objDA.GetQuotaMerchantBalanceControl(db, mid);
                if (dt != null && dt.Count > 0)
                {
                    if (dt[0].GetInt32("s_type") >= 0)
                    {
                        var dif = objDA.GetQuotaDif(db, mid);
                        if (dif != null && dif.Count > 0)
                        {
                            if (dif[0].GetDecimal("cyje") < 0)
                            {
                                result.Tag = 0;
                                result.Data = JsonHelper.ModelToJson(dif);
                                return result;
                            }
                            result.Tag = 1;
                            return result;
                        }
                        result.Tag = 1;
                        return result;
                    }
                    else
                    {
                        result.Tag = 1;
                        return result;
                    }
                }
            }
            return result;
        }
        #endregion

        #region 根据BA480  获取款式VIP折扣
        /// <summary>
        /// 获取款式VIP折扣
        /// </summary>
        /// <returns></returns>
        [ApiAttr("business.system.order.vipdiscount", "订单-获取款式VIP折扣")]
        public CloudDataEntity GetOrderVipDiscount()
        {
            // Works in stages. It computes the birthday discount, builds a temp copy of the order
            // lines and applies the VIP-day or per-line VIP discount there. It then collects
            // per-line target values into newArr by birthday eligibility, rounds them and writes
            // each one back by line id. Lines left out of newArr are never written by the final
            // loop.
            CloudDataEntity result = new CloudDataEntity();
            using (var db = self.GetDbBase())
            {
                var mid = self.Get("id").Value;
                var objDA = new DADiscountOperation();
                // All the work that follows runs in this one transaction, which is committed only
                // at the end after the footer refresh. This includes the temp-table edits, the
                // flag updates and the line writes.
                db.BeginTransaction();
                var vipBirthdayDA = new DAVipBirthday();
                var vipCodeInfo = vipBirthdayDA.GetVipCodeByOrder(db, mid);
                var BLVipBirthday = new BLVipBirthday();
                // vipDisCount is the birthday multiplier used below. For example, 0.8 turns a 200
                // list price into 160.
                var vipDisCount = BLVipBirthday.GetBirthdayDiscount(db, mid, vipCodeInfo);

                if (self.SystemParams.GetBoolean("P1009016"))  //是否生日享受让利产品
                {
                    if (self.Get("by_novip_birthdis").AsBoolean)
                    {
                        // -99 is a sentinel, not a rate. It marks that the caller opted out, so
                        // the branch below keeps each line's own VIP values.
                        vipDisCount = -99;
                        objDA.UpdateBirthDisParam(db, mid, self.Params);
                    }
                }

                string tempName = self.GetTempTable;
                // Every later line query reads from tempName, so TempOrderSub must run before the
                // VIP-day or per-line edits and before GetOrderSub.
                objDA.TempOrderSub(db, mid, tempName);
                DbObject vipDayDis = objDA.GetVipDayDiscount(db, mid);
                // A VIP-day discount row for the order takes precedence. Per-line VIP discounts
                // are applied only when no such row exists.
                if (vipDayDis.Count > 0)
                {
                    objDA.EditOrderSubByVipDay(db, tempName, vipDayDis.GetDecimal("discount"));
                }
                else
                {
                    DbArray subArray = objDA.GetOrderSub(db, tempName);
                    foreach (DbObject sub in subArray)
                    {
                        objDA.EditOrderSubByVip(db, tempName, sub.GetString("id"), sub.GetString("viptype_id"), sub.GetString("brand_id"), sub.GetDecimal("centum"), sub.GetDecimal("vipdiscount"));
                    }
                }
               
                // Lines are read again after the edits so that arr carries the VIP-adjusted
                // discount and price rather than the original ones.
                DbArray arr = objDA.GetOrderSub(db, tempName);

                DbArray newArr = new DbArray();
                DbObject newObj = new DbObject();
                // isfold decides how the birthday discount meets the existing VIP discount. When
                // it is true the birthday rate is multiplied onto it; otherwise the birthday rate
                // replaces it.
                DbObject isfold = objDA.GetIsFold(db, mid);
                if (vipDisCount == -99)
                {
                    // Multiplying by Decimal.One leaves each value as it is, so opted-out lines
                    // are written back with their current VIP discount and price.
                    foreach (DbObject item in arr)
                    {
                        newObj = new DbObject();
                        newObj.Add("id", item.GetString("id"));
                        newObj.Add("x_price", item.GetDecimal("x_price"));
                        //获取辅助折扣
                        newObj.Add("vipdiscount", item.GetDecimal("vipdiscount") * Decimal.One);
                        newObj.Add("vip_base_discount", item.GetDecimal("vip_base_discount") * Decimal.One);
                        newObj.Add("vips_price", item.GetDecimal("vips_price") * Decimal.One);
                        newObj.Add("nums", item.GetInt32("nums"));
                        newArr.Add(newObj);
                    }

                    objDA.UpdateIsBirthDay(db, mid);
                }
                else
                {


                    // arr_number holds style rows typed 可优惠, 部分可优惠 or 无优惠. When it is empty and no
                    // brand is missing, every line is treated as eligible below.
                    var arr_number = vipBirthdayDA.GetBirthdayByNumBer(db, tempName, vipCodeInfo.GetString("vipuser_id"));

                    // tmpname1 names a temp table of brands that the permission checks below join
                    // against on brand_id.
                    string tmpname1 = objDA.InsertBirthdayBrand(db, vipCodeInfo.GetString("vipuser_id"));

                    var isnobrand = false;
                    if (self.SystemParams.GetBoolean("P1009066"))
                    {
                        // isnobrand becomes true when at least one temp line's brand is absent
                        // from tmpname1. With P1009066 off it stays false and brand permission is
                        // ignored in both branches.
                        isnobrand = db.ExistsSql(@"SELECT TOP 1 1 FROM " + tempName + " AS a WHERE NOT EXISTS (SELECT TOP 1 1 FROM " + tmpname1 + " AS k1 WHERE k1.brand_id = a.brand_id)");
                    }
                    //判断是否达到规则1生日当日、生日所在周、生日所在月，都中规则1的，取最小折扣
                    if (arr_number.Count == 0 && !isnobrand)
                    {
                        if (isfold.GetBoolean("isfold"))//单据不折 
                        {
                            // Stacking example: vipdiscount 0.9, vips_price 180 and vipDisCount
                            // 0.8 give 0.72 and 144, while vip_base_discount is kept.
                            foreach (DbObject item in arr)
                            {
                                newObj = new DbObject();
                                newObj.Add("id", item.GetString("id"));
                                newObj.Add("x_price", item.GetDecimal("x_price"));
                                //获取辅助折扣
                                newObj.Add("vipdiscount", item.GetDecimal("vipdiscount") * vipDisCount);
                                newObj.Add("vip_base_discount", item.GetDecimal("vip_base_discount") * Decimal.One);
                                newObj.Add("vips_price", item.GetDecimal("vips_price") * vipDisCount);
                                newObj.Add("nums", item.GetInt32("nums"));
                                newArr.Add(newObj);
                            }

                        }
                        else
                        {
                            // p1030 on the VIP's type picks the combining rule, and a null setting
                            // reads as 默认. Any value other than 取最小折扣值 makes the birthday rate
                            // replace the line's discount.
                            var styleTypeResult = db.QueryItem(@"SELECT ISNULL(p1030, '默认') AS p1030
FROM dbo.vip_user AS a
INNER JOIN dbo.vip_cardvip AS b ON a.vipcard_id = b.id
INNER JOIN dbo.vip_type AS c ON b.viptype_id = c.id
WHERE a.id = @vipuser_id", new { vipuser_id = vipCodeInfo.GetString("vipuser_id") });
                            var styleType = styleTypeResult.GetString("p1030");
                            foreach (DbObject item in arr)
                            {
                                newObj = new DbObject();
                                newObj.Add("id", item.GetString("id"));
                                newObj.Add("x_price", item.GetDecimal("x_price"));
                                // Example with x_price 200 and vipDisCount 0.8: a vipdiscount of
                                // 0.9 becomes 0.8 with price 160. A vipdiscount of 0.7 keeps 0.7
                                // and its own vips_price. Equal values also keep the line's own.
                                if (styleType == "取最小折扣值")
                                {

                                    var styleDisCount = item.GetDecimal("vipdiscount");
                                    if (styleDisCount > vipDisCount)
                                    {
                                        //获取辅助折扣
                                        newObj.Add("vipdiscount", vipDisCount);
                                        newObj.Add("vips_price", item.GetDecimal("x_price") * vipDisCount);
                                    }
                                    else
                                    {
                                        //获取辅助折扣
                                        newObj.Add("vipdiscount", item.GetDecimal("vipdiscount") * Decimal.One);
                                        newObj.Add("vips_price", item.GetDecimal("vips_price") * Decimal.One);
                                    }
                                }
                                else
                                {
                                    //获取辅助折扣
                                    newObj.Add("vipdiscount", vipDisCount);
                                    newObj.Add("vips_price", item.GetDecimal("x_price") * vipDisCount);
                                }

                                newObj.Add("vip_base_discount", item.GetDecimal("vip_base_discount") * Decimal.One);
                                newObj.Add("nums", item.GetInt32("nums"));
                                newArr.Add(newObj);
                            }
                        }
                        // This branch flags the order through UpdateBirthDisParamByYes, whereas
                        // the opt-out branch uses UpdateIsBirthDay.
                        objDA.UpdateBirthDisParamByYes(db, mid, self.Params);//更新按单据配置字段

                    }
                    else
                    {
                        // arr_dis and arr_dis_no hold order lines matched on style_id. arr_dispart
                        // holds the arr_number rows themselves, which are expanded to lines later
                        // through GetPartRetailInfo. With P1009066 off, a line whose style has no
                        // arr_number row is in neither line group.
                        var arr_dis = arr.Where(x => arr_number.Where(j => j.GetString("type") == "可优惠").Any(e => e.GetString("style_id") == x.GetString("style_id"))).ToList();
                        var arr_dispart = arr_number.Where(j => j.GetString("type") == "部分可优惠").ToList();
                        var arr_dis_no = arr.Where(x => arr_number.Where(j => j.GetString("type") == "无优惠").Any(e => e.GetString("style_id") == x.GetString("style_id"))).ToList();

                        //是否生日享受让利产品有品牌权限，有权限可以优惠，没权限不能优惠
                        if (self.SystemParams.GetBoolean("P1009066")) //是否生日享受让利产品
                        {
                            // Returns one row per styleid, tagging whether its lines match a brand
                            // in tmpname1. MAX reduces a style with mixed lines to a single tag.
                            var arrnoBrand1 = db.Query(@"
SELECT a.styleid,MAX(CASE WHEN ISNULL(b.brand_id, '') = '' THEN '没权限' ELSE '有权限' END) AS dtype
FROM " + tempName + @" AS a 
LEFT JOIN " + tmpname1 + @" AS b ON a.brand_id = b.brand_id
GROUP BY a.styleid");

                            var new_arr_nobrand = arrnoBrand1.Where(x => x.GetString("dtype") == "有权限").Select(a => a.GetString("styleid")).ToArray();
                            var old_arr_nobrand = arrnoBrand1.Where(x => x.GetString("dtype") == "没权限").Select(a => a.GetString("styleid")).ToArray();
                            // arr_number can be empty here only because isnobrand was true. In
                            // that case the lines are split by brand permission alone.
                            if (arr_number.Count == 0)
                            {
                                arr_dis = arr.Where(x => !old_arr_nobrand.Contains(x.GetString("styleid"))).ToList();
                                arr_dis_no = arr.Where(x => old_arr_nobrand.Contains(x.GetString("styleid"))).ToList();
                            }
                            else
                            {
                                // Styles without permission are dropped from the full and partial
                                // groups. arr_dis_no is then rebuilt from every line whose styleid
                                // is outside arr_dis and outside the partial group, so stripped
                                // styles fall into the no-discount group.
                                arr_dis = arr_dis.Except(arr_dis.Where(x => old_arr_nobrand.Contains(x.GetString("styleid"))).ToArray()).ToList();
                                arr_dispart = arr_dispart.Except(arr_dispart.Where(x => old_arr_nobrand.Contains(x.GetString("styleid"))).ToArray()).ToList();
                                arr_dis_no = arr.Where(x => !arr_dis.Select(a => a.GetString("styleid")).ToArray().Contains(x.GetString("styleid"))).ToList();
                                arr_dis_no = arr_dis_no.Except(arr_dis_no.Where(x => arr_dispart.Select(a => a.GetString("styleid")).ToArray().Contains(x.GetString("styleid"))).ToArray()).ToList();
                            }
                        }


                        // Fully eligible lines in this branch take the birthday rate with no p1030
                        // minimum check, stacked or replacing according to isfold.
                        if (arr_dis.Count > 0)
                        {
                            if (isfold.GetBoolean("isfold"))//单据不折 
                            {
                                foreach (DbObject item in arr_dis)
                                {
                                    newObj = new DbObject();
                                    newObj.Add("id", item.GetString("id"));
                                    newObj.Add("x_price", item.GetDecimal("x_price"));
                                    //获取辅助折扣
                                    newObj.Add("vipdiscount", item.GetDecimal("vipdiscount") * vipDisCount);
                                    newObj.Add("vip_base_discount", item.GetDecimal("vip_base_discount") * Decimal.One);
                                    newObj.Add("vips_price", item.GetDecimal("vips_price") * vipDisCount);
                                    newObj.Add("nums", item.GetInt32("nums"));
                                    newArr.Add(newObj);
                                }
                            }
                            else
                            {
                                foreach (DbObject item in arr_dis)
                                {
                                    newObj = new DbObject();
                                    newObj.Add("id", item.GetString("id"));
                                    newObj.Add("x_price", item.GetDecimal("x_price"));
                                    //获取辅助折扣
                                    newObj.Add("vipdiscount", vipDisCount);
                                    newObj.Add("vip_base_discount", item.GetDecimal("vip_base_discount") * Decimal.One);
                                    newObj.Add("vips_price", item.GetDecimal("x_price") * vipDisCount);
                                    newObj.Add("nums", item.GetInt32("nums"));
                                    newArr.Add(newObj);
                                }
                            }
                        }
                        // GetPartRetailInfo numbers a style's units in xuhao, and only the first
                        // valid_nums units get the birthday rate. Example: valid_nums 2 with units
                        // 1, 2 and 3 discounts units 1 and 2, while unit 3 keeps its VIP values.
                        foreach (var item in arr_dispart)
                        {
                            var arr_part = vipBirthdayDA.GetPartRetailInfo(db, tempName, item.GetString("style_id"));
                            foreach (var _retail in arr_part)
                            {
                                newObj = new DbObject();
                                if (_retail.GetInt32("xuhao") <= item.GetInt32("valid_nums"))
                                {
                                    if (isfold.GetBoolean("isfold"))//单据不折 
                                    {
                                        newObj.Add("id", _retail.GetString("id"));
                                        newObj.Add("x_price", _retail.GetDecimal("x_price"));
                                        //获取辅助折扣
                                        newObj.Add("vipdiscount", _retail.GetDecimal("vipdiscount") * vipDisCount);
                                        newObj.Add("vip_base_discount", _retail.GetDecimal("vip_base_discount") * Decimal.One);
                                        newObj.Add("vips_price", _retail.GetDecimal("vips_price") * vipDisCount);
                                        newObj.Add("nums", _retail.GetInt32("nums"));
                                    }
                                    else
                                    {
                                        newObj.Add("id", _retail.GetString("id"));
                                        newObj.Add("x_price", _retail.GetDecimal("x_price"));
                                        //获取辅助折扣
                                        newObj.Add("vipdiscount", vipDisCount);
                                        newObj.Add("vip_base_discount", _retail.GetDecimal("vip_base_discount") * Decimal.One);
                                        newObj.Add("vips_price", _retail.GetDecimal("x_price") * vipDisCount);

                                        newObj.Add("nums", _retail.GetInt32("nums"));
                                    }
                                }
                                else
                                {
                                    newObj.Add("id", _retail.GetString("id"));
                                    newObj.Add("x_price", _retail.GetDecimal("x_price"));
                                    //获取辅助折扣
                                    newObj.Add("vipdiscount", _retail.GetDecimal("vipdiscount") * Decimal.One);
                                    newObj.Add("vip_base_discount", _retail.GetDecimal("vip_base_discount") * Decimal.One);
                                    newObj.Add("vips_price", _retail.GetDecimal("vips_price") * Decimal.One);
                                    newObj.Add("nums", _retail.GetInt32("nums"));
                                }
                                newArr.Add(newObj);
                            }
                        }
                        // Lines outside the birthday rule keep their discount and price but are
                        // still added, so the final loop rewrites them with rounding applied.
                        if (arr_dis_no.Count > 0)
                        {
                            foreach (var item in arr_dis_no)
                            {
                                newObj = new DbObject();
                                newObj.Add("id", item.GetString("id"));
                                newObj.Add("x_price", item.GetDecimal("x_price"));
                                //获取辅助折扣
                                newObj.Add("vipdiscount", item.GetDecimal("vipdiscount") * Decimal.One);
                                newObj.Add("vip_base_discount", item.GetDecimal("vip_base_discount") * Decimal.One);
                                newObj.Add("vips_price", item.GetDecimal("vips_price") * Decimal.One);
                                newObj.Add("nums", item.GetInt32("nums"));
                                newArr.Add(newObj);
                            }
                        }

                        // arr_dis_nos holds lines whose style has no 无优惠 row. When it is empty,
                        // meaning every line is excluded, the order takes UpdateIsBirthDay as in
                        // the opt-out case.
                        var arr_dis_nos = arr.Where(x => !arr_number.Where(j => j.GetString("type") == "无优惠").Any(e => e.GetString("style_id") == x.GetString("style_id"))).ToList();//款式在散码中不存在

                        if (arr_dis_nos.Count == 0)//判断20160223
                        {
                            objDA.UpdateIsBirthDay(db, mid);
                        }
                        else
                        {
                            objDA.UpdateBirthDisParamByYes(db, mid, self.Params);//更新按单据配置字段
                        }


                    }
                }

                // Rounding settings come from the current depot's paramjson, where P1102 names the
                // rounding mode and P1103 the number of decimal places.
                var depotDr = objDA.SelDepot(db, base.self.Depot_Id);
                var P1102Json = JsonHelper.ModelToJson(depotDr.GetString("paramjson"));
                var P1102Str = JsonHelper.JsonToDbObject(depotDr.GetString("paramjson")).GetString("P1102");
                var P1103Int = JsonHelper.JsonToDbObject(depotDr.GetString("paramjson")).GetInt32("P1103");

                // YSint is 10 to the power P1103, for example 100 for two decimals. A P1103 above
                // 9 exceeds Int32, and Convert.ToInt32 then throws.
                var YSint = Convert.ToInt32(Math.Pow(10, P1103Int));
                foreach (DbObject item in newArr)
                {
                    var x_price = item.GetDecimal("x_price");

                    // Zero-price lines are skipped because every mode divides by x_price, so they
                    // get no write-back.
                    if (x_price == 0)
                    {
                        continue;
                    }
                    // discount and o_price start equal to vipdiscount and vips_price, and each
                    // mode derives both pairs the same way, so the two columns end up equal.
                    var discount = item.GetDecimal("vipdiscount");
                    var o_price = item.GetDecimal("vips_price");

                    var vipdiscount = item.GetDecimal("vipdiscount");
                    var vip_base_discount = item.GetDecimal("vip_base_discount");
                    var vips_price = item.GetDecimal("vips_price");
                    var nums = item.GetInt32("nums");
                    switch (P1102Str)
                    {
                        // Example with P1103 1 and x_price 199: vips_price 143.96 rounds to 144.0,
                        // with discount 144/199. 只入不舍 also gives 144.0 from Ceiling(1439.6)/10,
                        // while 只舍不入 gives 143.9 from Floor. Any other mode writes the values
                        // unrounded.
                        case "四舍五入":

                            // The discount is recomputed from the rounded price divided by
                            // x_price, so the stored discount matches the stored price.
                            discount = Math.Round(o_price, P1103Int, MidpointRounding.AwayFromZero) / x_price;
                            o_price = Math.Round(o_price, P1103Int, MidpointRounding.AwayFromZero);

                            vipdiscount = Math.Round(vips_price, P1103Int, MidpointRounding.AwayFromZero) / x_price;
                            vips_price = Math.Round(vips_price, P1103Int, MidpointRounding.AwayFromZero);
                            break;

                        case "只入不舍":

                            discount = Math.Ceiling(o_price * YSint) / YSint / x_price;
                            o_price = Math.Ceiling(o_price * YSint) / YSint;

                            vipdiscount = Math.Ceiling(vips_price * YSint) / YSint / x_price;
                            vips_price = Math.Ceiling(vips_price * YSint) / YSint;
                            break;

                        case "只舍不入":

                            discount = Math.Floor(o_price * YSint) / YSint / x_price;
                            o_price = Math.Floor(o_price * YSint) / YSint;

                            vipdiscount = Math.Floor(vips_price * YSint) / YSint / x_price;
                            vips_price = Math.Floor(vips_price * YSint) / YSint;

                            break;

                        default:
                            break;
                    }

                    // Writes by line id. vipdis_vipprice repeats the rounded vips_price and
                    // vipdis_vipamount is that price times nums, for example 144.0 × 2 = 288.0.
                    objDA.EditOrderSubVipDiscount(db, new { discount = discount, vip_base_discount = vip_base_discount, o_price = o_price, vipdiscount = vipdiscount, vips_price = vips_price, vipdis_vipprice = vips_price, vipdis_vipamount = vips_price * nums }, new { id = item.GetString("id") });


                }

                BLRefreshSummary b = new BLRefreshSummary();
                // The footer is refreshed after all line writes and before the commit, inside the
                // same transaction.
                b.RefreshOrderFooter(db, mid);

                db.Commit();
                // newArr still holds the pre-rounding values, because the rounded figures were
                // only passed to EditOrderSubVipDiscount.
                result.Data = JsonHelper.ModelToJson(newArr);
            }

            return result;
        }
        #endregion

        #region 订单检查是否vip优惠

        [ApiAttr("business.system.order.vipdiscount.check", "检查会员折扣")]
        public CloudDataEntity ChkeckOrderVipDiscount()
        {
            // Only decides whether a birthday discount can be offered and builds the prompt text.
            // It opens no transaction and makes no line write-back, and Tag 1 means an offer was
            // found.
            var para = self.GetDbObject;
            decimal discount = 0;
            CloudDataEntity result = new CloudDataEntity();
            using (var db = self.GetDbBase())
            {
                var objDA = new DADiscountOperation();
                var vipuser_id = para.GetString("vipuser_id");
                DAVipBirthday vipBirthdayDA = new DAVipBirthday();

                // An empty request returns Tag 0 before any query, even though vipuser_id has
                // already been read from it.
                if (para.Count == 0)
                {
                    result.Tag = 0;
                    return result;
                }
                // When this birthday check fails, the result is returned with Tag and MessageInfo
                // as constructed.
                var ismyBirthday = vipBirthdayDA.CheckBirthdayByNumBer2(db, vipuser_id);
                if (ismyBirthday)
                {
                    var tempName = self.GetTempTable;
                    objDA.TempOrderSub(db, para.GetString("id"), tempName);
                    DbArray arr_number = vipBirthdayDA.GetBirthdayByNumBer(db, tempName, vipuser_id);
                    string tmpname1 = objDA.InsertBirthdayBrand(db, vipuser_id);

                    var isnobrand = false;
                    if (self.SystemParams.GetBoolean("P1009066"))
                    {
                        isnobrand = db.ExistsSql(@"SELECT TOP 1 1 FROM " + tempName + " AS a WHERE NOT EXISTS (SELECT TOP 1 1 FROM " + tmpname1 + " AS k1 WHERE k1.brand_id = a.brand_id)");
                    }

                    //判断是否达到规则1生日当日、生日所在周、生日所在月，都中规则1的
                    if (arr_number.Count == 0 && !isnobrand)
                    {

                        // Day, week and month are tried in that order, and the later ones run only
                        // while Tag is 0. The first period with a discount above 0 sets the
                        // message, while a period with discount 0 sets Tag 0 and lets the next one
                        // try.
                        if (vipBirthdayDA.ChkeckBirthdayByDay(db, vipuser_id))
                        {
                            var vipBirthDay = vipBirthdayDA.GetBirthdayByDay(db, vipuser_id);
                            discount = vipBirthDay.GetDecimal("discount");
                            if (discount > 0)
                            {
                                result.MessageInfo = "满足会员生日日优惠折扣【" + discount + "】，是否执行？";
                                result.Tag = 1;
                            }
                            else
                            {
                                result.Tag = 0;
                            }
                        }
                        if (result.Tag == 0)
                        {
                            if (vipBirthdayDA.ChkeckBirthdayByWeek(db, vipuser_id))
                            {
                                var vipBirthWeek = vipBirthdayDA.GetBirthdayByWeek(db, vipuser_id);
                                discount = vipBirthWeek.GetDecimal("discount");
                                if (discount > 0)
                                {
                                    result.MessageInfo = "满足会员生日周优惠折扣【" + discount + "】，是否执行？";
                                    result.Tag = 1;
                                }
                                else
                                {
                                    result.Tag = 0;
                                }
                            }
                        }

                        if (result.Tag == 0)
                        {
                            if (vipBirthdayDA.ChkeckBirthdayByMonth(db, vipuser_id))
                            {
                                var vipBirthMonth = vipBirthdayDA.GetBirthdayByMonth(db, vipuser_id);
                                discount = vipBirthMonth.GetDecimal("discount");
                                if (discount > 0)
                                {
                                    result.MessageInfo = "满足会员生日月优惠折扣【" + discount + "】，是否执行？";
                                    result.Tag = 1;
                                }
                                else
                                {
                                    result.Tag = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The groups here are lists of text for the prompt: style ids for the full
                        // and no-discount groups, and each row's tips text for the partial group.
                        var arr_dis = arr_number.Where(j => j.GetString("type") == "可优惠").Select(a => a.GetString("styleid")).ToArray();
                        var arr_dispart = arr_number.Where(j => j.GetString("type") == "部分可优惠").Select(a => a.GetString("tips")).ToArray();
                        var arr_dis_no = arr_number.Where(j => j.GetString("type") == "无优惠").Select(a => a.GetString("styleid")).ToArray();
                        var old_arr_nobrand = new string[0];

                        //是否生日享受让利产品有品牌权限，有权限可以优惠，没权限不能优惠
                        if (self.SystemParams.GetBoolean("P1009066"))
                        {
                            var arrnoBrand1 = db.Query(@"
SELECT a.styleid,MAX(CASE WHEN ISNULL(b.brand_id, '') = '' THEN '没权限' ELSE '有权限' END) AS dtype
FROM " + tempName + @" AS a 
LEFT JOIN " + tmpname1 + @" AS b ON a.brand_id = b.brand_id
GROUP BY a.styleid");

                            var new_arr_nobrand = arrnoBrand1.Where(x => x.GetString("dtype") == "有权限").Select(a => a.GetString("styleid")).ToArray();
                            old_arr_nobrand = arrnoBrand1.Where(x => x.GetString("dtype") == "没权限").Select(a => a.GetString("styleid")).ToArray();
                            // With no style limits, the offerable list becomes every style with
                            // permission. Otherwise styles without permission are dropped from the
                            // offerable lists and reported separately below.
                            if (arr_number.Count == 0)
                            {
                                arr_dis = new_arr_nobrand;
                            }
                            else
                            {
                                arr_dis = arr_dis.Except(old_arr_nobrand).ToArray();
                                arr_dispart = arr_dispart.Except(old_arr_nobrand).ToArray();
                            }
                        }


                        // Having nothing fully or partly offerable gives Tag 0 with no message.
                        if (arr_dispart.Count() <= 0 && arr_dis.Count() <= 0)
                        {
                            result.Tag = 0;
                        }
                        else
                        {
                            StringBuilder strbd = new StringBuilder();
                            // Uses the same day, week and month order as above, but the lines go
                            // into strbd so that the style lists can follow. If no period gives a
                            // discount above 0, the lists are still returned without Tag being set
                            // to 1 here.
                            if (vipBirthdayDA.ChkeckBirthdayByDay(db, vipuser_id))
                            {
                                var vipBirthDay = vipBirthdayDA.GetBirthdayByDay(db, vipuser_id);
                                discount = vipBirthDay.GetDecimal("discount");
                                if (discount > 0)
                                {
                                    strbd.AppendLine("满足会员生日月优惠折扣【" + discount + "】，是否执行？");

                                    result.Tag = 1;
                                }
                                else
                                {
                                    result.Tag = 0;
                                }
                            }
                            if (result.Tag == 0)
                            {
                                if (vipBirthdayDA.ChkeckBirthdayByWeek(db, vipuser_id))
                                {
                                    var vipBirthWeek = vipBirthdayDA.GetBirthdayByWeek(db, vipuser_id);
                                    discount = vipBirthWeek.GetDecimal("discount");
                                    if (discount > 0)
                                    {
                                        strbd.AppendLine("满足会员生日月优惠折扣【" + discount + "】，是否执行？");

                                        result.Tag = 1;
                                    }
                                    else
                                    {
                                        result.Tag = 0;
                                    }
                                }
                            }
                            if (result.Tag == 0)
                            {
                                if (vipBirthdayDA.ChkeckBirthdayByMonth(db, vipuser_id))
                                {
                                    var vipBirthMonth = vipBirthdayDA.GetBirthdayByMonth(db, vipuser_id);
                                    discount = vipBirthMonth.GetDecimal("discount");
                                    if (discount > 0)
                                    {
                                        strbd.AppendLine("满足会员生日月优惠折扣【" + discount + "】，是否执行？");

                                        result.Tag = 1;
                                    }
                                    else
                                    {
                                        result.Tag = 0;
                                    }
                                }
                            }

                            if (arr_dis.Count() > 0)
                            {
                                strbd.AppendLine("可优惠：【" + string.Join("】【", arr_dis) + "】");
                            }
                            if (arr_dispart.Count() > 0)
                            {
                                strbd.AppendLine("部分优惠：【" + string.Join("】【", arr_dispart) + "】");
                            }

                            // The divider is added only when there is something not offerable,
                            // separating it from the offerable lists.
                            if (arr_dis_no.Count() > 0 || old_arr_nobrand.Count() > 0)
                            {
                                strbd.AppendLine("-------------------------------------------");
                            }

                            if (arr_dis_no.Count() > 0)
                            {
                                strbd.AppendLine("超出优惠件数：【" + string.Join("】【", arr_dis_no) + "】，不可执行优惠！");
                            }
                            if (old_arr_nobrand.Count() > 0)
                            {
                                strbd.AppendLine("无品牌权限：【" + string.Join("】【", old_arr_nobrand) + "】，不可执行优惠！");
                            }
                            result.MessageInfo = strbd.ToString();
                        }


                    }
                }

                return result;
            }


        }
        #endregion
    }
}
