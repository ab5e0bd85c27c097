/*
 * Wraps a payment gateway SDK client (HDPayModel from F100HDPaySDK) for retail barcode payments,
 * payment status queries, refunds, refund queries, order closing, and profit-sharing account
 * operations. Most methods follow the same path: check the required param keys, build the SDK
 * client from system parameters through CheckDptModel, send one request, read resultCode and
 * tradeStatus, then write a log row through DARetailHxPay.AddLog in a finally block. Every method
 * returns a CloudDataEntity whose Success is set to log_msg.status > 0. Payment and refund poll
 * their query methods with growing waits. Those query methods fill the caller's pay_obj with
 * response fields and upsert it into lzj_hd_micropay or lzj_hd_refund.
 */
using System;
using System.Collections.Generic;
using System.Text;

using F100HDPaySDK; // 环迅支付
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// 零售环迅支付--单笔交易类
    /// </summary>
    public class BLRetailHxPay : BaseBusiness
    {
        /// <summary>
        /// 扫码支付
        /// 入参param参数：<para />
        /// zhx_sjid  = 订单随机id[零售订单id][必须]<para />
        /// code  = 订单code[必须]<para />
        /// depot_id = 门店id[必须]<para />
        /// pay_sums = 交易金额，单位：分[必须]<para />
        /// pay_number = 付款码[必须]<para />
        /// </summary>
        public CloudDataEntity UnitedtradeMicroPay(DbBase db, DbLog logdb, DbObject param)
        {
            // One data-access helper serves the whole call: the store mapping lookup (DptInfo),
            // both log writes, and the ExistsTable/UpdateTable/InsertTable upsert of the result
            // row.
            DARetailHxPay dar = new DARetailHxPay();

            // log_msg.status starts at 0 and is the only success signal in this method. The
            // finally block turns status > 0 into Success, so 0 (no decision) and -1 (explicit
            // failure) both return Success false. The difference between them matters only for the
            // retry check in the finally block.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("环迅支付被扫", 0);
            // The result starts out as a failure. The path that finds no store mapping returns it
            // with only MessageInfo set, and never reaches the try/finally.
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("随机支付订单id", param.GetString("zhx_sjid"));
            // All five keys go through self.CheckStringParams before any value is used; pay_sums
            // is checked as a string here and only parsed as a decimal below.
            self.CheckStringParams("订单code", param.GetString("code"));
            self.CheckStringParams("门店id", param.GetString("depot_id"));
            self.CheckStringParams("交易金额，单位：分", param.GetString("pay_sums"));
            self.CheckStringParams("付款码", param.GetString("pay_number"));
            string zhx_sjid = param.GetString("zhx_sjid"); //订单随机id[零售订单id]
            string code = param.GetString("code"); //订单code
            string depot_id = param.GetString("depot_id"); //门店id
            // The input is scaled by 100 before being sent as transAmount, so the value is taken
            // in the larger currency unit: 12.34 becomes "1234". Convert.ToInt32(decimal) rounds
            // ties to even, so 12.345 gives 1234.5, which becomes 1234. A value above int.MaxValue
            // / 100 throws OverflowException here. That happens outside the try, so it reaches the
            // caller and no log row is written.
            string pay_sums = Convert.ToInt32(param.GetDecimal("pay_sums") * 100).ToString(); //交易金额，单位：分
            string pay_number = param.GetString("pay_number"); //付款码【微信支付宝数字串】

            // These fields tie every log row written in this call to the sale: ApiID is the random
            // order id, ApiCode is the order code, moveormsell is the scanned barcode, and
            // PlanType is the scaled amount string.
            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = code;
            log_msg.moveormsell = pay_number;
            log_msg.PlanType = pay_sums;

            #endregion

            // tradeStatus is declared outside the try so the finally block can read it. A negative
            // status while tradeStatus still holds "1" is the only combination that starts the
            // second polling loop there.
            string tradeStatus = ""; //交易状态

            //检查【店铺交易参数表 lzj_appid_mchtno】中是否存在该店铺映射关系
            DbObject dpt_obj = dar.DptInfo(db, depot_id, 0);
            // When the store has no mapping row (null or Count 0), no request is sent and no log
            // row is written; only the message at the end of the method is returned.
            if (dpt_obj != null && dpt_obj.Count > 0)
            {
                // CheckDptModel is called before the try here, unlike the other methods. Anything
                // it raises goes straight to the caller and skips the final AddLog.
                HDPayModel hDPayModel = CheckDptModel(self);

                //实例化请求类对象
                UnitedtradeMicroPayRequest unitedtradeMicroPayRequest =
                    new UnitedtradeMicroPayRequest()
                    {
                        mchtNo = dpt_obj.GetString("mchtNo"), //商户号
                        storeNo = dpt_obj.GetString("storeNo"), //门店号
                        barCode = pay_number, //待核销的支付条码
                        outOrderNo = zhx_sjid, //商户系统订单号
                        transAmount = pay_sums, //交易金额
                        callbackUrl = "", //回调通知地址
                        confirmCode = new Random().Next(1000, 10000).ToString(), //确认码
                        ledgerModel = dpt_obj.GetInt32("fz") == 1 ? "5" : "1", //分账类型
                    };

                // pay_obj copies the request fields and later becomes a row in lzj_hd_micropay. It
                // includes the confirmCode from Random.Next(1000, 10000), which is always four
                // digits (1000 to 9999), and the ledgerModel picked by whether the store row's fz
                // equals 1. The same object is handed to UnitedtradeQueryStatus, which adds the
                // R-prefixed response fields to it and upserts it.
                DbObject pay_obj = new DbObject();
                pay_obj.Set("mchtNo", unitedtradeMicroPayRequest.mchtNo);
                pay_obj.Set("storeNo", unitedtradeMicroPayRequest.storeNo);
                pay_obj.Set("barCode", unitedtradeMicroPayRequest.barCode);
                pay_obj.Set("outOrderNo", unitedtradeMicroPayRequest.outOrderNo);
                pay_obj.Set("transAmount", unitedtradeMicroPayRequest.transAmount);
                pay_obj.Set("callbackUrl", unitedtradeMicroPayRequest.callbackUrl);
                pay_obj.Set("confirmCode", unitedtradeMicroPayRequest.confirmCode);
                pay_obj.Set("ledgerModel", unitedtradeMicroPayRequest.ledgerModel);

                // Every outcome inside the try, including exceptions from the SDK, the polling
                // calls or the table writes, ends in the finally block. That block may retry, then
                // writes the final log row and fills ret_data.
                try
                {
                    //向第三方接口发起请求获取响应
                    UnitedtradeMicroPayResponse unitedtradeMicroPayResponse = hDPayModel.UnitedtradeMicroPay(unitedtradeMicroPayRequest);

                    // A null response leaves status at 0 and tradeStatus at "", so the call
                    // returns Success false and the finally retry does not start.
                    if (unitedtradeMicroPayResponse != null)
                    {
                        // The raw posted values and an in-progress text are logged at once. The
                        // polling below can sleep for minutes, so a row exists before the outcome
                        // is known; the finally block adds a second row with the final result.
                        log_msg.ApiParam = unitedtradeMicroPayResponse.postValues;
                        log_msg.ApiResult = "正在支付中...";

                        //记录支付单接口日志
                        dar.AddLog(logdb, log_msg);

                        // An empty or null resultCode counts as an invalid response: status -1,
                        // and no further decision is made.
                        if (!String.IsNullOrEmpty(unitedtradeMicroPayResponse.resultCode))
                        {
                            log_msg.ResultCode = unitedtradeMicroPayResponse.resultCode;
                            // The optional response strings are turned into "" so the failure
                            // messages below never concatenate null.
                            tradeStatus = String.IsNullOrEmpty(unitedtradeMicroPayResponse.tradeStatus) ? "" : unitedtradeMicroPayResponse.tradeStatus;
                            string errorCode = String.IsNullOrEmpty(unitedtradeMicroPayResponse.errorCode) ? "" : unitedtradeMicroPayResponse.errorCode;
                            string errorDesc = String.IsNullOrEmpty(unitedtradeMicroPayResponse.errorDesc) ? "" : unitedtradeMicroPayResponse.errorDesc;

                            // resultCode "1" means the request was accepted and tradeStatus holds
                            // the payment state. Any other resultCode is treated as a rejected
                            // scan, with errorCode and errorDesc in the message.
                            if (unitedtradeMicroPayResponse.resultCode == "1")
                            {
                                // tradeStatus "1" is treated as pending: the loop polls
                                // UnitedtradeQueryStatus until it reports "2" (completed), reports
                                // some other status, or the passes run out.
                                if (tradeStatus == "1")
                                {
                                    // i counts down from 10 and is decremented inside the body, so
                                    // there are at most 11 passes. Waits before each query are 2
                                    // s, 5 s, 10 s and 15 s, then 20 s for the passes with i from
                                    // 6 to 1, and none when i is 0. The total is 2+5+10+15+6×20 =
                                    // 152 seconds of blocking Thread.Sleep, plus the time of each
                                    // query.
                                    for (int i = 10; i >= 0; )
                                    {
                                        // (10 - i) is the zero-based pass index: 0 on the first
                                        // pass, 3 on the fourth. Every pass from the fifth on
                                        // falls to the 20-second branch.
                                        if ((10 - i) == 0)
                                        {
                                            System.Threading.Thread.Sleep(2000);
                                        }
                                        else if ((10 - i) == 1)
                                        {
                                            System.Threading.Thread.Sleep(5000);
                                        }
                                        else if ((10 - i) == 2)
                                        {
                                            System.Threading.Thread.Sleep(10000);
                                        }
                                        else if ((10 - i) == 3)
                                        {
                                            System.Threading.Thread.Sleep(15000);
                                        }
                                        else
                                        {
                                            // On the eleventh pass i is 0, so there is no wait and
                                            // the last query follows the previous one directly.
                                            if (i > 0) //如果尚未满10次还没结束就等待
                                                System.Threading.Thread.Sleep(20000);
                                        }

                                        // The decrement happens here rather than in the for
                                        // header, so the continue below still counts the pass.
                                        i--;
                                        // After the eleventh pass i is -1: the timeout is recorded
                                        // with status -1 and tradeStatus still "1", which is the
                                        // combination that later starts the finally retry. If
                                        // ShowRaiseMessage returns, the query below still runs
                                        // once, and the loop condition then ends the loop.
                                        if (i < 0)
                                        {
                                            log_msg.status = -1;
                                            self.ShowRaiseMessage("支付超时，请重新支付！");
                                        }

                                        // dpt_obj is passed so the query does not look the store
                                        // up again. pay_obj is passed so that a completed payment
                                        // is written with the request fields plus the response
                                        // fields. Each query writes its own log row.
                                        CloudDataEntity cde = this.UnitedtradeQueryStatus(db, logdb, param, dpt_obj, pay_obj);
                                        // When the query's Success is false (null or empty
                                        // response, or an exception inside it), nothing is decided
                                        // on this pass and the loop goes on to the next wait.
                                        if (cde.Success)
                                        {
                                            // Data "2": the query has already upserted the
                                            // lzj_hd_micropay row, so the loop only needs to stop.
                                            if (cde.Data == "2")
                                            {
                                                break;
                                            }
                                            else if (cde.Data == "1")
                                            {
                                                // Data "1" means still pending. continue returns to
                                                // the i >= 0 check; i was already decremented at the
                                                // decrement step above.
                                                continue;
                                            }
                                            else
                                            {
                                                // Any other status is a final failure. It is copied
                                                // into tradeStatus, which keeps the finally retry
                                                // from starting because that needs "1". The query's
                                                // message becomes the result text.
                                                log_msg.status = -1;
                                                tradeStatus = cde.Data;
                                                log_msg.ApiResult = cde.MessageInfo;
                                                self.ShowRaiseMessage(cde.MessageInfo);
                                            }
                                        }
                                    }

                                    // Reached when the loop breaks on "2" or when i >= 0 fails.
                                    // The result text becomes the payment response's outOrderNo.
                                    log_msg.status = 1;
                                    log_msg.ApiResult = unitedtradeMicroPayResponse.outOrderNo;
                                }
                                else if (tradeStatus == "2")
                                {
                                    // tradeStatus "2" on the first response means the payment
                                    // completed without polling. Each response field is copied
                                    // into pay_obj with an R prefix, and null or empty values are
                                    // stored as "".
                                    pay_obj.Set("RorderNo", String.IsNullOrEmpty(unitedtradeMicroPayResponse.orderNo) ? "" : unitedtradeMicroPayResponse.orderNo); //交易订单号
                                    pay_obj.Set("RtradeTime", String.IsNullOrEmpty(unitedtradeMicroPayResponse.tradeTime) ? "" : unitedtradeMicroPayResponse.tradeTime); //交易时间
                                    pay_obj.Set("RtransAmount", String.IsNullOrEmpty(unitedtradeMicroPayResponse.transAmount) ? "" : unitedtradeMicroPayResponse.transAmount); //交易金额
                                    pay_obj.Set("RconfirmCode", String.IsNullOrEmpty(unitedtradeMicroPayResponse.confirmCode) ? "" : unitedtradeMicroPayResponse.confirmCode); //确认码
                                    pay_obj.Set("RpaymentType", String.IsNullOrEmpty(unitedtradeMicroPayResponse.paymentType) ? "" : unitedtradeMicroPayResponse.paymentType); //付款类型
                                    pay_obj.Set("RneedPasswd", String.IsNullOrEmpty(unitedtradeMicroPayResponse.needPasswd) ? "" : unitedtradeMicroPayResponse.needPasswd); //是否需要密码确认
                                    pay_obj.Set("RchannelOrderNo", String.IsNullOrEmpty(unitedtradeMicroPayResponse.channelOrderNo) ? "" : unitedtradeMicroPayResponse.channelOrderNo); //渠道订单号
                                    pay_obj.Set("RpayChannelOrderNo", String.IsNullOrEmpty(unitedtradeMicroPayResponse.payChannelOrderNo) ? "" : unitedtradeMicroPayResponse.payChannelOrderNo); //支付渠道订单号
                                    pay_obj.Set("RsubAppId", String.IsNullOrEmpty(unitedtradeMicroPayResponse.subAppId) ? "" : unitedtradeMicroPayResponse.subAppId); //subAppId
                                    pay_obj.Set("RsubOpenId", String.IsNullOrEmpty(unitedtradeMicroPayResponse.subOpenId) ? "" : unitedtradeMicroPayResponse.subOpenId); //subOpenId
                                    pay_obj.Set("RuserPayAmount", String.IsNullOrEmpty(unitedtradeMicroPayResponse.userPayAmount) ? "" : unitedtradeMicroPayResponse.userPayAmount); //用户支付金额
                                    pay_obj.Set("RplatformAmount", String.IsNullOrEmpty(unitedtradeMicroPayResponse.platformAmount) ? "" : unitedtradeMicroPayResponse.platformAmount); //平台优惠金额
                                    pay_obj.Set("RshopCounponAmount", String.IsNullOrEmpty(unitedtradeMicroPayResponse.shopCounponAmount) ? "" : unitedtradeMicroPayResponse.shopCounponAmount); //商户优惠金额
                                    pay_obj.Set("RoutOrderNo", String.IsNullOrEmpty(unitedtradeMicroPayResponse.outOrderNo) ? "" : unitedtradeMicroPayResponse.outOrderNo); //商户订单号
                                    pay_obj.Set("RtradeStatus", String.IsNullOrEmpty(unitedtradeMicroPayResponse.tradeStatus) ? "" : unitedtradeMicroPayResponse.tradeStatus); //交易状态

                                    // 记录表lzj_hd_micropay是否存在订单记录，存在则更新，不存在则增加
                                    if (dar.ExistsTable(db, "lzj_hd_micropay", new
                                    {
                                        code = code,
                                        RchannelOrderNo = pay_number

                                    }))
                                    {
                                        // An existing row matched on code plus RchannelOrderNo
                                        // equal to the scanned pay_number is updated with all of
                                        // pay_obj and a fresh edit_date.
                                        pay_obj.Set("edit_date", self.GetDate);
                                        dar.UpdateTable(db, "lzj_hd_micropay", pay_obj, new
                                        {
                                            code = code,
                                            RchannelOrderNo = pay_number
                                        });
                                    }
                                    else
                                    {
                                        // With no matching row, a new id from self.NewId and the
                                        // order code are added, and pay_obj is inserted as a new
                                        // row.
                                        pay_obj.Set("id", self.NewId);
                                        pay_obj.Set("code", code);
                                        dar.InsertTable(db, "lzj_hd_micropay", pay_obj);
                                    }

                                    // The direct-success path reports the same result as the
                                    // polled path: status 1 and the response's outOrderNo.
                                    log_msg.status = 1;
                                    log_msg.ApiResult = unitedtradeMicroPayResponse.outOrderNo;
                                }
                                else
                                {
                                    // Any tradeStatus other than "1" or "2" is a failure. "7" gets
                                    // a fixed text asking for a rescan; any other status passes
                                    // errorDesc through.
                                    log_msg.status = -1;
                                    if (tradeStatus == "7")
                                    {
                                        log_msg.ApiResult = "支付失败,tradeStatus交易状态:" + tradeStatus + ",错误码" + errorCode + ",描述: 订单已取消支付，请重新扫码!";
                                    }
                                    else
                                    {
                                        log_msg.ApiResult = "支付失败,tradeStatus交易状态:" + tradeStatus + ",错误码" + errorCode + ",描述: " + errorDesc;
                                    }
                                }
                            }
                            else
                            {
                                // A resultCode other than "1" fails with status -1. tradeStatus
                                // was already taken from the response, so a "1" here would still
                                // start the finally retry.
                                log_msg.status = -1;
                                log_msg.ApiResult = "支付被扫失败,错误码" + errorCode + ",描述:" + errorDesc;
                            }
                        }
                        else
                        {
                            log_msg.status = -1;
                            log_msg.ApiResult = "response明细无效!";
                        }
                    }
                    else
                    {
                        // Unlike the neighbouring branches, status stays 0 here. The result is
                        // still Success false, and the retry cannot start because tradeStatus is
                        // still "".
                        log_msg.ApiResult = "response返回为空!";
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything thrown in the try, including from the nested query calls.
                    // tradeStatus keeps whatever value it had when the exception happened.
                    log_msg.status = -1;
                    log_msg.ApiResult = "支付出错：" + ex.Message;
                }
                finally
                {
                    // The second loop runs only after a failure that left the payment pending.
                    // Example: the timeout branch leaves status -1 and tradeStatus "1". A failure
                    // reported by a query sets tradeStatus to its own status, so that case is
                    // excluded.
                    if (log_msg.status < 0 && tradeStatus == "1")
                    {
                        // Same 152-second wait schedule as above. Each regular pass queries once
                        // and, if the payment is still not completed, asks the gateway to close
                        // the order.
                        for (int i = 10; i >= 0; )
                        {
                            if ((10 - i) == 0)
                            {
                                System.Threading.Thread.Sleep(2000);
                            }
                            else if ((10 - i) == 1)
                            {
                                System.Threading.Thread.Sleep(5000);
                            }
                            else if ((10 - i) == 2)
                            {
                                System.Threading.Thread.Sleep(10000);
                            }
                            else if ((10 - i) == 3)
                            {
                                System.Threading.Thread.Sleep(15000);
                            }
                            else
                            {
                                if (i > 0) //如果尚未满10次还没结束就等待
                                    System.Threading.Thread.Sleep(20000);
                            }

                            i--;
                            // On the last pass (i now -1) there is one final query and then the
                            // loop ends whatever it returns; no close is attempted on this pass.
                            if (i < 0)
                            {
                                CloudDataEntity qs_cde = this.UnitedtradeQueryStatus(db, logdb, param, dpt_obj, pay_obj);
                                if (qs_cde.Success)
                                {
                                    // A completed payment at the last check turns the result into
                                    // a success, with the query's message as the result text.
                                    if (qs_cde.Data == "2")
                                    {
                                        //成功退出
                                        log_msg.status = 1;
                                        log_msg.ApiResult = qs_cde.MessageInfo;
                                        break;
                                    }
                                }
                                // Ends the loop after the final query whether or not it completed
                                // the payment.
                                break;
                            }

                            // Regular pass: a completed payment found here overrides the earlier
                            // failure. The query has already written the table row.
                            CloudDataEntity new_qs_cde = this.UnitedtradeQueryStatus(db, logdb, param, dpt_obj, pay_obj);
                            if (new_qs_cde.Success)
                            {
                                if (new_qs_cde.Data == "2")
                                {
                                    log_msg.status = 1;
                                    log_msg.ApiResult = new_qs_cde.MessageInfo;
                                    break;
                                }
                            }

                            // If the payment is still not paid, the gateway order is closed.
                            // UnitedtradeClose reports success only for "closed" (5), which stops
                            // the retry; "close failed" (7) lets the next pass query again.
                            CloudDataEntity temp_cde = this.UnitedtradeClose(db, logdb, param);
                            // UnitedtradeClose receives the original param, so it closes the order
                            // by zhx_sjid and looks the store up again from depot_id.
                            if (temp_cde.Success)
                            {
                                break;
                            }
                        }
                    }
                    //记录支付单接口日志
                    dar.AddLog(logdb, log_msg);

                    // Success depends only on the final status, so a payment completed during the
                    // retry loop is still reported as a success.
                    ret_data.Success = log_msg.status > 0;
                    ret_data.MessageInfo = log_msg.ApiResult.ToString();
                }
            }
            else
            {
                // No store mapping: returned without a log row and without contacting the gateway.
                ret_data.MessageInfo = "店铺映射关系不存在，请检查[1010074-环迅支付店铺参数]设置！";
            }

            return ret_data;
        }

        /// <summary>
        /// 交易状态查询
        /// 入参param参数：<para />
        /// zhx_sjid  = 订单随机id[零售订单id][必须]<para />
        /// code  = 订单code[必须]<para />
        /// depot_id = 门店id[必须]<para />
        /// </summary>
        public CloudDataEntity UnitedtradeQueryStatus(DbBase db, DbLog logdb, DbObject param, DbObject dpt_obj, DbObject pay_obj)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // The query has its own log type, so every polling pass adds its own row next to the
            // payment's rows.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("环迅支付查询", 0);
            // Data carries the trade status back to the polling loops. It starts at "" so that a
            // missing mapping, a null response or an exception before the status is read all give
            // "".
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
                Data = ""
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("随机支付订单id", param.GetString("zhx_sjid"));
            // Only zhx_sjid and code are checked. depot_id matters only when the caller passes no
            // store row.
            self.CheckStringParams("订单code", param.GetString("code"));
            string zhx_sjid = param.GetString("zhx_sjid"); //订单随机id[零售订单id]
            string code = param.GetString("code"); //订单code
            string depot_id = param.GetString("depot_id"); //门店id
            string tradeStatus = ""; //交易状态

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = code;
            #endregion

            // Callers that pass a store row skip this lookup. A null or empty dpt_obj makes the
            // method look the store up itself from depot_id.
            if (dpt_obj == null || dpt_obj.Count <= 0)
            {
                dpt_obj = dar.DptInfo(db, depot_id, 0);
            }

            if (dpt_obj != null && dpt_obj.Count > 0)
            {
                try
                {
                    // Here CheckDptModel is inside the try, so a configuration failure is logged
                    // and returned as Success false instead of reaching the caller.
                    HDPayModel hDPayModel = CheckDptModel(self);

                    //实例化请求类对象
                    UnitedtradeQueryStatusRequest unitedtradeQueryStatusRequest =
                        new UnitedtradeQueryStatusRequest()
                        { 
                            mchtNo = dpt_obj.GetString("mchtNo"), //商户号
                            outOrderNo = zhx_sjid //商户系统订单号
                        };

                    //向第三方接口发起请求获取响应
                    UnitedtradeQueryStatusResponse unitedtradeQueryStatusResponse = hDPayModel.UnitedtradeQueryStatus(unitedtradeQueryStatusRequest);

                    // A null response leaves status 0 and Data "", which the polling loops treat
                    // as "no answer yet".
                    if (unitedtradeQueryStatusResponse != null)
                    {
                        log_msg.ApiParam = unitedtradeQueryStatusResponse.postValues;

                        if (!String.IsNullOrEmpty(unitedtradeQueryStatusResponse.resultCode))
                        {
                            // Status becomes 1 as soon as any resultCode arrives, so Success means
                            // "the gateway answered" and the payment state is in Data. Example:
                            // resultCode "0" with no tradeStatus gives Success true and Data "",
                            // which the payment loop treats as a final failure.
                            log_msg.status = 1;
                            log_msg.ResultCode = unitedtradeQueryStatusResponse.resultCode;
                            tradeStatus = String.IsNullOrEmpty(unitedtradeQueryStatusResponse.tradeStatus) ? "" : unitedtradeQueryStatusResponse.tradeStatus;
                            string errorCode = String.IsNullOrEmpty(unitedtradeQueryStatusResponse.errorCode) ? "" : unitedtradeQueryStatusResponse.errorCode;
                            string errorDesc = String.IsNullOrEmpty(unitedtradeQueryStatusResponse.errorDesc) ? "" : unitedtradeQueryStatusResponse.errorDesc;

                            if (unitedtradeQueryStatusResponse.resultCode == "1")
                            {
                                // Only a completed trade ("2") writes pay_obj to lzj_hd_micropay.
                                // This relies on the caller's pay_obj already holding the request
                                // fields; a null pay_obj throws NullReferenceException, which the
                                // catch below turns into a failure.
                                if (tradeStatus == "2")
                                {
                                    // The payment channel order number, or the placeholder "无"
                                    // when it is empty, is both stored as RpayChannelOrderNo and
                                    // used as the RchannelOrderNo key in the upsert below.
                                    string RchannelOrderNo = String.IsNullOrEmpty(unitedtradeQueryStatusResponse.payChannelOrderNo) ? "无" : unitedtradeQueryStatusResponse.payChannelOrderNo;
                                    pay_obj.Set("RorderNo", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.orderNo) ? "" : unitedtradeQueryStatusResponse.orderNo); //交易订单号
                                    pay_obj.Set("RtransAmount", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.transAmount) ? "" : unitedtradeQueryStatusResponse.transAmount); //交易金额
                                    pay_obj.Set("RtradeTime", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.tradeTime) ? "" : unitedtradeQueryStatusResponse.tradeTime); //交易时间
                                    pay_obj.Set("RsubAppId", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.subAppId) ? "" : unitedtradeQueryStatusResponse.subAppId); //subAppId
                                    pay_obj.Set("RsubOpenId", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.subOpenId) ? "" : unitedtradeQueryStatusResponse.subOpenId); //subOpenId
                                    pay_obj.Set("RchannelOrderNo", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.channelOrderNo) ? "" : unitedtradeQueryStatusResponse.channelOrderNo); //渠道订单号
                                    pay_obj.Set("RconfirmCode", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.confirmCode) ? "" : unitedtradeQueryStatusResponse.confirmCode); //确认码
                                    pay_obj.Set("RpayChannelOrderNo", RchannelOrderNo); //支付渠道订单号
                                    pay_obj.Set("RpaymentType", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.paymentType) ? "" : unitedtradeQueryStatusResponse.paymentType); //付款类型
                                    pay_obj.Set("RuserPayAmount", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.userPayAmount) ? "" : unitedtradeQueryStatusResponse.userPayAmount); //用户支付金额
                                    pay_obj.Set("RplatformAmount", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.platformAmount) ? "" : unitedtradeQueryStatusResponse.platformAmount); //平台优惠金额
                                    pay_obj.Set("RshopCounponAmount", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.shopCounponAmount) ? "" : unitedtradeQueryStatusResponse.shopCounponAmount); //商户优惠金额
                                    pay_obj.Set("RoutOrderNo", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.outOrderNo) ? "" : unitedtradeQueryStatusResponse.outOrderNo); //商户订单号
                                    pay_obj.Set("RtradeStatus", String.IsNullOrEmpty(unitedtradeQueryStatusResponse.tradeStatus) ? "" : unitedtradeQueryStatusResponse.tradeStatus); //交易状态

                                    // 记录表lzj_hd_micropay是否存在订单记录，存在则更新，不存在则增加
                                    if (dar.ExistsTable(db, "lzj_hd_micropay", new
                                    {
                                        code = code,
                                        RchannelOrderNo = RchannelOrderNo

                                    }))
                                    {
                                        // An existing row matched on code plus that channel number
                                        // gets every pay_obj field and a new edit_date.
                                        pay_obj.Set("edit_date", self.GetDate);
                                        dar.UpdateTable(db, "lzj_hd_micropay", pay_obj, new
                                        {
                                            code = code,
                                            RchannelOrderNo = RchannelOrderNo
                                        });
                                    }
                                    else
                                    {
                                        // On insert, pay_obj receives an id and the code. pay_obj
                                        // is the caller's object, so those keys stay on it for
                                        // later passes.
                                        pay_obj.Set("id", self.NewId);
                                        pay_obj.Set("code", code);
                                        dar.InsertTable(db, "lzj_hd_micropay", pay_obj);
                                    }

                                    // For a completed trade the result text is the gateway's
                                    // outOrderNo.
                                    log_msg.ApiResult = unitedtradeQueryStatusResponse.outOrderNo;
                                }
                                else
                                {
                                    // Non-completed states only build a message. Status stays 1,
                                    // so the caller still sees Success true and must decide from
                                    // Data.
                                    if (tradeStatus == "7")
                                    {
                                        log_msg.ApiResult = "支付查询失败,tradeStatus交易状态:" + tradeStatus + ",错误码" + errorCode + ",描述: 订单已取消支付，请重新扫码!";
                                    }
                                    else
                                    {
                                        log_msg.ApiResult = "支付查询失败,tradeStatus交易状态:" + tradeStatus + ",错误码" + errorCode + ",描述: " + errorDesc;
                                    }
                                }
                            }
                            else
                            {
                                // A rejected query also keeps status 1. Data holds whatever
                                // tradeStatus the response carried, often "".
                                log_msg.ApiResult = "支付查询失败,错误码" + errorCode + ",描述:" + errorDesc;
                            }
                        }
                        else
                        {
                            log_msg.ApiResult = "支付查询失败,response明细无效!";
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "支付查询失败,response返回为空!";
                    }
                }
                catch (Exception ex)
                {
                    // An exception after tradeStatus was read still returns that status in Data,
                    // together with Success false. Example: if the upsert throws after a "2", the
                    // result is Success false with Data "2".
                    log_msg.status = -1;
                    log_msg.ApiResult = "支付查询出错：" + ex.Message;
                }
                finally
                {
                    //记录支付单接口日志
                    dar.AddLog(logdb, log_msg);

                    ret_data.Success = log_msg.status > 0;
                    ret_data.MessageInfo = log_msg.ApiResult.ToString();
                    // Data is set in finally so every path inside the try returns the last
                    // tradeStatus read.
                    ret_data.Data = tradeStatus;
                }
            }
            else
            {
                // Same mapping message as the payment method. Data stays "", which the polling
                // loops read as a final failure only when Success is true, and here it is false.
                ret_data.MessageInfo = "店铺映射关系不存在，请检查[1010074-环迅支付店铺参数]设置！";
            }

            return ret_data;
        }

        /// <summary>
        /// 交易退款
        /// 入参param参数：<para />
        /// zhx_retid  = 退货订单id[零售订单id][必须]<para />
        /// zhx_ret_sjid  = 退货订单随机支付id[协议必须]<para />
        /// code = 原支付订单code[协议必须]<para />
        /// zhx_old_sjid  = 原始销售单随机支付订单id[协议必须]<para />
        /// depot_id = 门店id[必须]<para />
        /// pay_sums  = 退款金额，单位：分[必须]<para />
        /// </summary>
        public CloudDataEntity UnitedtradeRefund(DbBase db, DbLog logdb, DbObject param)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // The refund has its own log type; the polling passes add rows of the refund-query
            // type.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("环迅支付退款", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("退货订单id", param.GetString("zhx_retid"));
            // All six keys are checked up front, including code, although the request itself is
            // built from the other ids.
            self.CheckStringParams("退货订单随机支付id", param.GetString("zhx_ret_sjid"));
            self.CheckStringParams("原支付订单code", param.GetString("code"));
            self.CheckStringParams("原始销售单随机支付订单id", param.GetString("zhx_old_sjid"));
            self.CheckStringParams("门店id", param.GetString("depot_id"));
            self.CheckStringParams("退款金额，单位：分", param.GetString("pay_sums"));
            string zhx_ret_sjid = param.GetString("zhx_ret_sjid"); //退货订单随机id[零售订单id]
            string zhx_retid = param.GetString("zhx_retid"); //退货订单id[零售订单id]
            string zhx_old_sjid = param.GetString("zhx_old_sjid"); //原始销售单随机支付订单id
            string depot_id = param.GetString("depot_id"); //门店id
            // Unlike the payment amount, the refund amount is forwarded unchanged as a string:
            // "1234" is sent as "1234", with no scaling.
            string pay_sums = param.GetString("pay_sums"); //交易金额，单位：分

            // Log fields for the refund: ApiID is the refund's random id, ApiCode is the refund
            // order id, moveormsell is the original sale's random id, PlanType is the amount.
            log_msg.ApiID = zhx_ret_sjid;
            log_msg.ApiCode = zhx_retid;
            log_msg.moveormsell = zhx_old_sjid;
            log_msg.PlanType = pay_sums;

            #endregion

            // As in the payment method, tradeStatus must be visible to the finally block, where
            // "1" together with a negative status starts the retry loop.
            string tradeStatus = ""; //交易状态

            //检查【店铺交易参数表 lzj_appid_mchtno】中是否存在该店铺映射关系
            DbObject dpt_obj = dar.DptInfo(db, depot_id, 0);
            // No mapping row means no request and no log row; the mapping message is returned.
            if (dpt_obj != null && dpt_obj.Count > 0)
            {
                //实例化请求类对象
                UnitedtradeRefundRequest unitedtradeRefundRequest =
                    new UnitedtradeRefundRequest()
                    {
                        mchtNo = dpt_obj.GetString("mchtNo"), //商户号
                        storeNo = dpt_obj.GetString("storeNo"), //门店号
                        outRefundNo = zhx_ret_sjid, //商户系统退款订单号
                        outOrderNo = zhx_old_sjid, //商户系统订单号
                        refundAmount = pay_sums, //交易金额
                        refundReason = String.IsNullOrEmpty(param.GetString("refundReason")) ? "" : param.GetString("refundReason"), //退货原因
                    };

                // The original trade date is optional and set on the request only when the caller
                // supplies a non-empty value.
                if (!String.IsNullOrEmpty(param.GetString("oriTradeDate")))
                {
                    unitedtradeRefundRequest.oriTradeDate = param.GetString("oriTradeDate"); //请求退款时间
                }

                // pay_obj copies the request fields so they end up in the lzj_hd_refund row,
                // written either here or by UnitedtradeRefundQuery, which receives the same
                // object.
                DbObject pay_obj = new DbObject();
                pay_obj.Set("mchtNo", unitedtradeRefundRequest.mchtNo);
                pay_obj.Set("storeNo", unitedtradeRefundRequest.storeNo);
                pay_obj.Set("outRefundNo", unitedtradeRefundRequest.outRefundNo);
                pay_obj.Set("outOrderNo", unitedtradeRefundRequest.outOrderNo);
                pay_obj.Set("refundAmount", unitedtradeRefundRequest.refundAmount);
                pay_obj.Set("refundReason", unitedtradeRefundRequest.refundReason);
                // oriTradeDate is stored as "" when absent, so the row always gets the column.
                pay_obj.Set("oriTradeDate", String.IsNullOrEmpty(unitedtradeRefundRequest.oriTradeDate) ? "" : unitedtradeRefundRequest.oriTradeDate);

                try
                {
                    // CheckDptModel is inside the try here, so configuration errors are logged and
                    // returned instead of reaching the caller.
                    HDPayModel hDPayModel = CheckDptModel(self);

                    //向第三方接口发起请求获取响应
                    UnitedtradeRefundResponse unitedtradeRefundResponse = hDPayModel.UnitedtradeRefund(unitedtradeRefundRequest);

                    // A null response leaves status 0 and tradeStatus "", so no retry happens.
                    if (unitedtradeRefundResponse != null)
                    {
                        // An interim "refund in progress" row is logged before polling can block;
                        // the finally block logs the final outcome as a second row.
                        log_msg.ApiParam = unitedtradeRefundResponse.postValues;
                        log_msg.ApiResult = "正在退款中...";

                        //记录支付单接口日志
                        dar.AddLog(logdb, log_msg);

                        // An empty resultCode is an invalid response; status stays 0, unlike the
                        // payment method's -1 for the same case.
                        if (!String.IsNullOrEmpty(unitedtradeRefundResponse.resultCode))
                        {
                            log_msg.ResultCode = unitedtradeRefundResponse.resultCode;
                            tradeStatus = String.IsNullOrEmpty(unitedtradeRefundResponse.tradeStatus) ? "" : unitedtradeRefundResponse.tradeStatus;
                            string errorCode = String.IsNullOrEmpty(unitedtradeRefundResponse.errorCode) ? "" : unitedtradeRefundResponse.errorCode;
                            string errorDesc = String.IsNullOrEmpty(unitedtradeRefundResponse.errorDesc) ? "" : unitedtradeRefundResponse.errorDesc;

                            // resultCode "1" means accepted, with tradeStatus carrying the refund
                            // state; other codes fall to the error message with status 0.
                            if (unitedtradeRefundResponse.resultCode == "1")
                            {
                                // Pending refund: the same 11-pass, 152-second schedule as the
                                // payment loop, polling UnitedtradeRefundQuery.
                                if (tradeStatus == "1")
                                {
                                    for (int i = 10; i >= 0; )
                                    {
                                        if ((10 - i) == 0)
                                        {
                                            //第一次等待2秒后
                                            System.Threading.Thread.Sleep(2000);
                                        }
                                        else if ((10 - i) == 1)
                                        {
                                             //第二次等待5秒
                                            System.Threading.Thread.Sleep(5000);
                                        }
                                        else if ((10 - i) == 2)
                                        {
                                            //第三次等待10秒
                                            System.Threading.Thread.Sleep(10000);
                                        }
                                        else if ((10 - i) == 3)
                                        {
                                            //第四次等待15秒
                                            System.Threading.Thread.Sleep(15000);
                                        }
                                        else
                                        {
                                            // No wait on the eleventh pass (i is 0), so the last
                                            // refund query follows right away.
                                            if (i > 0) //如果尚未满10次还没结束就等待
                                                System.Threading.Thread.Sleep(20000);
                                        }

                                        i--;
                                        // Passes exhausted: status -1 with tradeStatus still "1",
                                        // which is what starts the finally retry.
                                        if (i < 0)
                                        {
                                            log_msg.status = -1;
                                            self.ShowRaiseMessage("退款超时，请重新发起退款！");
                                        }

                                        // The refund query upserts lzj_hd_refund itself when it
                                        // sees "2"; dpt_obj and pay_obj are passed so it needs no
                                        // lookup and writes the full row.
                                        CloudDataEntity cde = this.UnitedtradeRefundQuery(db, logdb, param, dpt_obj, pay_obj);
                                        if (cde.Success)
                                        {
                                            // Data "2" completes the refund; "1" keeps polling;
                                            // when Success is false the pass is skipped and the
                                            // loop waits again.
                                            if (cde.Data == "2")
                                            {
                                                break;
                                            }
                                            else if (cde.Data == "1")
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                // A final non-pending status from the query replaces
                                                // tradeStatus, which keeps the finally retry from
                                                // running.
                                                log_msg.status = -1;
                                                tradeStatus = cde.Data;
                                                log_msg.ApiResult = cde.MessageInfo;
                                                self.ShowRaiseMessage(cde.MessageInfo);
                                            }
                                        }
                                    }

                                    // Reached when the loop breaks on "2" or runs out. The result
                                    // text becomes the response's outOrderNo.
                                    log_msg.status = 1;
                                    log_msg.ApiResult = unitedtradeRefundResponse.outOrderNo;
                                }
                                else if (tradeStatus == "2")
                                {
                                    // Refund completed on the first response: the refund response
                                    // fields are copied into pay_obj with an R prefix, with empty
                                    // values stored as "".
                                    pay_obj.Set("RrefundAmount", String.IsNullOrEmpty(unitedtradeRefundResponse.refundAmount) ? "" : unitedtradeRefundResponse.refundAmount); //退款金额
                                    pay_obj.Set("RtradeTime", String.IsNullOrEmpty(unitedtradeRefundResponse.tradeTime) ? "" : unitedtradeRefundResponse.tradeTime); //交易时间
                                    pay_obj.Set("RrefundOrderNo", String.IsNullOrEmpty(unitedtradeRefundResponse.refundOrderNo) ? "" : unitedtradeRefundResponse.refundOrderNo); //退款订单号
                                    pay_obj.Set("RoutOrderNo", String.IsNullOrEmpty(unitedtradeRefundResponse.outOrderNo) ? "" : unitedtradeRefundResponse.outOrderNo); //商户订单号
                                    pay_obj.Set("RorderNo", String.IsNullOrEmpty(unitedtradeRefundResponse.orderNo) ? "" : unitedtradeRefundResponse.orderNo); //交易订单号
                                    pay_obj.Set("RtradeStatus", String.IsNullOrEmpty(unitedtradeRefundResponse.tradeStatus) ? "" : unitedtradeRefundResponse.tradeStatus); //交易状态
                                                                        
                                    // 记录表lzj_hd_refund是否存在订单记录，存在则更新，不存在则增加
                                    if (dar.ExistsTable(db, "lzj_hd_refund", new
                                    {
                                        code = zhx_retid,
                                        RoutOrderNo = zhx_old_sjid

                                    }))
                                    {
                                        // Existing rows are matched on code = refund order id and
                                        // RoutOrderNo = the original sale's random id.
                                        pay_obj.Set("edit_date", self.GetDate);
                                        dar.UpdateTable(db, "lzj_hd_refund", pay_obj, new
                                        {
                                            code = zhx_retid,
                                            RoutOrderNo = zhx_old_sjid
                                        });
                                    }
                                    else
                                    {
                                        // A new row gets an id and the refund order id as code.
                                        pay_obj.Set("id", self.NewId);
                                        pay_obj.Set("code", zhx_retid);
                                        dar.InsertTable(db, "lzj_hd_refund", pay_obj);
                                    }

                                    log_msg.status = 1;
                                    log_msg.ApiResult = unitedtradeRefundResponse.outOrderNo;
                                }
                                else
                                {
                                    // A refund in any other state is reported with status left at
                                    // 0: Success false, and the finally retry does not start
                                    // because it needs a negative status.
                                    log_msg.ApiResult = "退款失败,tradeStatus交易状态:" + tradeStatus + ",错误码" + errorCode + ",描述:" + errorDesc;
                                }
                            }
                            else
                            {
                                // A rejected refund request keeps status 0 as well, although
                                // tradeStatus holds whatever the response carried.
                                log_msg.ApiResult = "退款失败,错误码" + errorCode + ",描述:" + errorDesc;
                            }
                        }
                        else
                        {
                            log_msg.ApiResult = "response明细无效!";
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response返回为空!";
                    }
                }
                catch (Exception ex)
                {
                    // Any exception inside the try, including from the nested refund queries or
                    // table writes, is recorded as a failure with tradeStatus left as it was.
                    log_msg.status = -1;
                    log_msg.ApiResult = "退款出错：" + ex.Message;
                }
                finally
                {
                    // Retry only when the refund failed while still pending. Example: the timeout
                    // branch leaves status -1 and tradeStatus "1".
                    if (log_msg.status < 0 && tradeStatus == "1")
                    {
                        for (int i = 10; i >= 0; )
                        {
                            if ((10 - i) == 0)
                            {
                                //第一次等待2秒后
                                System.Threading.Thread.Sleep(2000);
                            }
                            else if ((10 - i) == 1)
                            {
                                 //第二次等待5秒
                                System.Threading.Thread.Sleep(5000);
                            }
                            else if ((10 - i) == 2)
                            {
                                //第三次等待10秒
                                System.Threading.Thread.Sleep(10000);
                            }
                            else if ((10 - i) == 3)
                            {
                                //第四次等待15秒
                                System.Threading.Thread.Sleep(15000);
                            }
                            else
                            {
                                if (i > 0) //如果尚未满10次还没结束就等待
                                    System.Threading.Thread.Sleep(20000);
                            }

                            i--;
                            // On the last pass there is one final refund query; a completed refund
                            // turns the result into a success, and the loop ends either way.
                            if (i < 0)
                            {
                                CloudDataEntity qr_cde = this.UnitedtradeRefundQuery(db, logdb, param, dpt_obj, pay_obj);
                                if (qr_cde.Success)
                                {
                                    if (qr_cde.Data == "2")
                                    {
                                        log_msg.status = 1;
                                        log_msg.ApiResult = qr_cde.MessageInfo;
                                    }
                                }
                                // This break ends the loop whether or not the final query found
                                // the refund completed.
                                break;
                            }

                            // On regular passes a completed refund found here overrides the
                            // earlier failure; the query has already written lzj_hd_refund.
                            CloudDataEntity new_qr_cde = this.UnitedtradeRefundQuery(db, logdb, param, dpt_obj, pay_obj);
                            if (new_qr_cde.Success)
                            {
                                if (new_qr_cde.Data == "2")
                                {
                                    log_msg.status = 1;
                                    log_msg.ApiResult = new_qr_cde.MessageInfo;
                                    break;
                                }
                            }

                            // UnitedtradeClose reads zhx_sjid, code and depot_id, so a separate
                            // object maps the refund's random id into zhx_sjid. The close
                            // therefore targets the refund's own order number, not the original
                            // sale's.
                            DbObject temp_obj = new DbObject();
                            temp_obj.Set("zhx_sjid", zhx_ret_sjid);
                            temp_obj.Set("code", zhx_retid);
                            temp_obj.Set("depot_id", depot_id);

                            // A close that reports success ends the loop; otherwise the next pass
                            // waits and queries the refund again.
                            CloudDataEntity temp_cde = this.UnitedtradeClose(db, logdb, temp_obj);
                            if (temp_cde.Success)
                            {
                                break;
                            }
                        }
                    }

                    //记录支付单接口日志
                    dar.AddLog(logdb, log_msg);

                    // Success follows the final status after any retry, and the last result text
                    // becomes MessageInfo.
                    ret_data.Success = log_msg.status > 0;
                    ret_data.MessageInfo = log_msg.ApiResult.ToString();
                }
            }
            else
            {
                // Same mapping message as the other store-bound methods.
                ret_data.MessageInfo = "店铺映射关系不存在，请检查[1010074-环迅支付店铺参数]设置！";
            }

            return ret_data;
        }

        /// <summary>
        /// 退款查询
        /// 入参param参数：<para />
        /// zhx_retid  = 退货订单id[零售订单id][必须]<para />
        /// zhx_ret_sjid  = 退货订单随机支付id[协议必须]<para />
        /// code = 原支付订单code[协议必须]<para />
        /// zhx_old_sjid  = 原始销售单随机支付订单id[协议必须]<para />
        /// depot_id = 门店id[必须]<para />
        /// </summary>
        public CloudDataEntity UnitedtradeRefundQuery(DbBase db, DbLog logdb, DbObject param, DbObject dpt_obj, DbObject pay_obj)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // Refund queries have their own log type, separate from the refund request's rows.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("环迅退款查询", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
                Data = ""
            };
			
			#region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("退货订单id", param.GetString("zhx_retid"));
            self.CheckStringParams("退货订单随机支付id", param.GetString("zhx_ret_sjid"));
            self.CheckStringParams("原支付订单code", param.GetString("code"));
            self.CheckStringParams("原始销售单随机支付订单id", param.GetString("zhx_old_sjid"));
            // Both zhx_sjid and code are read from zhx_retid, so the log ApiID and ApiCode and the
            // upsert's code all hold the refund order id. zhx_ret_sjid is the value sent as
            // outRefundNo.
            string zhx_sjid = param.GetString("zhx_retid"); //订单随机id[零售订单id]
            string zhx_sjid2 = param.GetString("zhx_ret_sjid"); //订单随机id[零售订单id]
            string code = param.GetString("zhx_retid"); //订单code
            string zhx_old_sjid = param.GetString("zhx_old_sjid"); //原始销售单随机支付订单id
            string depot_id = param.GetString("depot_id"); //门店id
            string tradeStatus = ""; //交易状态

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = code;
            #endregion

            // A store row passed by the caller is reused; otherwise the store is looked up from
            // depot_id, which this method never checks.
            if (dpt_obj == null || dpt_obj.Count <= 0)
            {
                dpt_obj = dar.DptInfo(db, depot_id, 0);
            }

            if (dpt_obj != null && dpt_obj.Count > 0)
            {
                try
                {
                    // Configuration errors from CheckDptModel are logged here through the catch.
                    HDPayModel hDPayModel = CheckDptModel(self);

                    //实例化请求类对象
                    UnitedtradeRefundQueryRequest unitedtradeRefundQueryRequest =
                        new UnitedtradeRefundQueryRequest()
                        { 
                            mchtNo = dpt_obj.GetString("mchtNo"), //商户号
                            storeNo = dpt_obj.GetString("storeNo"), //门店号
                            outRefundNo = zhx_sjid2, //商户系统订单号
                        };

                    //向第三方接口发起请求获取响应
                    UnitedtradeRefundQueryResponse unitedtradeRefundQueryResponse = hDPayModel.UnitedtradeRefundQuery(unitedtradeRefundQueryRequest);

                    // A null response leaves status 0 and Data "", which the refund loops treat as
                    // no answer.
                    if (unitedtradeRefundQueryResponse != null)
                    {
                        log_msg.ApiParam = unitedtradeRefundQueryResponse.postValues;

                        if (!String.IsNullOrEmpty(unitedtradeRefundQueryResponse.resultCode))
                        {
                            // As in the payment query, status 1 only means that a resultCode
                            // arrived. Callers read the refund state from Data.
                            log_msg.status = 1;
                            log_msg.ResultCode = unitedtradeRefundQueryResponse.resultCode;
                            tradeStatus = String.IsNullOrEmpty(unitedtradeRefundQueryResponse.tradeStatus) ? "" : unitedtradeRefundQueryResponse.tradeStatus;
                            string errorCode = String.IsNullOrEmpty(unitedtradeRefundQueryResponse.errorCode) ? "" : unitedtradeRefundQueryResponse.errorCode;
                            string errorDesc = String.IsNullOrEmpty(unitedtradeRefundQueryResponse.errorDesc) ? "" : unitedtradeRefundQueryResponse.errorDesc;

                            if (unitedtradeRefundQueryResponse.resultCode == "1")
                            {
                                // Only "2" writes to lzj_hd_refund. pay_obj must be the caller's
                                // object; a null one throws, and the catch records it as a
                                // failure.
                                if (tradeStatus == "2")
                                {
                                    // The response's outOrderNo is both stored and used as the
                                    // RoutOrderNo key, together with code = refund order id.
                                    string RoutOrderNo = String.IsNullOrEmpty(unitedtradeRefundQueryResponse.outOrderNo) ? "" : unitedtradeRefundQueryResponse.outOrderNo;
                                    pay_obj.Set("RrefundAmount", String.IsNullOrEmpty(unitedtradeRefundQueryResponse.refundAmount) ? "" : unitedtradeRefundQueryResponse.refundAmount); //退款金额
                                    pay_obj.Set("RtradeTime", String.IsNullOrEmpty(unitedtradeRefundQueryResponse.tradeTime) ? "" : unitedtradeRefundQueryResponse.tradeTime); //交易时间
                                    pay_obj.Set("RrefundOrderNo", String.IsNullOrEmpty(unitedtradeRefundQueryResponse.refundOrderNo) ? "" : unitedtradeRefundQueryResponse.refundOrderNo); //退款订单号
                                    pay_obj.Set("RoutOrderNo", RoutOrderNo); //商户订单号
                                    pay_obj.Set("RorderNo", String.IsNullOrEmpty(unitedtradeRefundQueryResponse.orderNo) ? "" : unitedtradeRefundQueryResponse.orderNo); //交易订单号
                                    pay_obj.Set("RtradeStatus", String.IsNullOrEmpty(unitedtradeRefundQueryResponse.tradeStatus) ? "" : unitedtradeRefundQueryResponse.tradeStatus); //交易状态

                                    // 记录表lzj_hd_refund是否存在订单记录，存在则更新，不存在则增加
                                    if (dar.ExistsTable(db, "lzj_hd_refund", new
                                    {
                                        code = code,
                                        RoutOrderNo = RoutOrderNo

                                    }))
                                    {
                                        // An existing row is overwritten with every pay_obj field
                                        // and gets a new edit_date.
                                        pay_obj.Set("edit_date", self.GetDate);
                                        dar.UpdateTable(db, "lzj_hd_refund", pay_obj, new
                                        {
                                            code = code,
                                            RoutOrderNo = RoutOrderNo
                                        });
                                    }
                                    else
                                    {
                                        // The id and code are added to the caller's pay_obj and
                                        // stay on it after this call.
                                        pay_obj.Set("id", self.NewId);
                                        pay_obj.Set("code", code);
                                        dar.InsertTable(db, "lzj_hd_refund", pay_obj);
                                    }

                                    log_msg.ApiResult = unitedtradeRefundQueryResponse.outOrderNo;
                                }
                                else
                                {
                                    // Other refund states keep status 1 and return only a message;
                                    // Data carries the state.
                                    log_msg.ApiResult = "退款查询失败,tradeStatus交易状态:" + tradeStatus + ",错误码" + errorCode + ",描述: " + errorDesc;
                                }
                            }
                            else
                            {
                                log_msg.ApiResult = "退款查询失败,错误码" + errorCode + ",描述:" + errorDesc;
                            }
                        }
                        else
                        {
                            log_msg.ApiResult = "response明细无效!";
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response返回为空!";
                    }
                }
                catch (Exception ex)
                {
                    // An exception after tradeStatus was read returns that status in Data with
                    // Success false.
                    log_msg.status = -1;
                    log_msg.ApiResult = "退款查询出错：" + ex.Message;
                }
                finally
                {
                    //记录支付单接口日志
                    dar.AddLog(logdb, log_msg);

                    ret_data.Success = log_msg.status > 0;
                    ret_data.MessageInfo = log_msg.ApiResult.ToString();
                    // Data is filled in finally so every path returns the last tradeStatus read,
                    // or "".
                    ret_data.Data = tradeStatus;
                }
            }
            else
            {
                ret_data.MessageInfo = "店铺映射关系不存在，请检查[1010074-环迅支付店铺参数]设置！";
            }

            return ret_data;
        }

        /// <summary>
        /// 交易关闭订单
        /// 入参param参数：<para />
        /// zhx_sjid  = 订单随机id[零售订单id][必须]<para />
        /// code  = 订单code[必须]<para />
        /// depot_id = 门店id[必须]<para />
        /// </summary>
        public CloudDataEntity UnitedtradeClose(DbBase db, DbLog logdb, DbObject param)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // Each close writes its own log row. In the retry loops that means one row per pass
            // that gets as far as a close.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("环迅支付关闭订单", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("随机支付订单id", param.GetString("zhx_sjid"));
            // Only zhx_sjid is checked; code is used just for the log, and depot_id feeds the
            // store lookup below.
            string zhx_sjid = param.GetString("zhx_sjid"); //订单随机id[零售订单id]
            string code = param.GetString("code"); //订单code
            string depot_id = param.GetString("depot_id"); //门店id

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = code;
            #endregion

            //检查【店铺交易参数表 lzj_appid_mchtno】中是否存在该店铺映射关系
            DbObject dpt_obj = dar.DptInfo(db, depot_id, 0);
            // Unlike the query methods, close always looks the store up from depot_id, so callers
            // must put depot_id into param.
            if (dpt_obj != null && dpt_obj.Count > 0)
            {
                try
                {
                    // Inside the try, so a configuration failure is logged and returned as Success
                    // false.
                    HDPayModel hDPayModel = CheckDptModel(self);

                    //实例化请求类对象
                    UnitedtradeCloseRequest unitedtradeCloseRequest =
                        new UnitedtradeCloseRequest()
                        { 
                            mchtNo = dpt_obj.GetString("mchtNo"), //商户号
                            storeNo = dpt_obj.GetString("storeNo"), //门店号
                            outOrderNo = zhx_sjid //商户系统订单号
                        };

                    DbObject pay_obj = new DbObject();
                    pay_obj.Set("mchtNo", unitedtradeCloseRequest.mchtNo);
                    pay_obj.Set("storeNo", unitedtradeCloseRequest.storeNo);
                    pay_obj.Set("outOrderNo", unitedtradeCloseRequest.outOrderNo);

                    //向第三方接口发起请求获取响应
                    UnitedtradeCloseResponse unitedtradeCloseResponse = hDPayModel.UnitedtradeClose(unitedtradeCloseRequest);

                    if (unitedtradeCloseResponse != null)
                    {
                        log_msg.ApiParam = unitedtradeCloseResponse.postValues;

                        if (!String.IsNullOrEmpty(unitedtradeCloseResponse.resultCode))
                        {
                            log_msg.ResultCode = unitedtradeCloseResponse.resultCode;
                            string tradeStatus = String.IsNullOrEmpty(unitedtradeCloseResponse.tradeStatus) ? "" : unitedtradeCloseResponse.tradeStatus;
                            string errorCode = String.IsNullOrEmpty(unitedtradeCloseResponse.errorCode) ? "" : unitedtradeCloseResponse.errorCode;
                            string errorDesc = String.IsNullOrEmpty(unitedtradeCloseResponse.errorDesc) ? "" : unitedtradeCloseResponse.errorDesc;

                            // Only tradeStatus "5" sets status 1, so Success is true only for a
                            // completed close. Every other answer returns Success false, which
                            // makes the retry loops query again.
                            if (unitedtradeCloseResponse.resultCode == "1")
                            {
                                // "1" (result not yet known) leaves status 0: no success, and in
                                // the retry loops the next pass continues.
                                if (tradeStatus == "1")
                                {
                                    log_msg.ApiResult = "处理中结果未知";
                                }
                                else if (tradeStatus == "5")
                                {
                                    log_msg.status = 1;
                                    log_msg.ApiResult = "关闭完成";
                                }
                                else if (tradeStatus == "7")
                                {
                                    // A failed close ("7") explicitly keeps status 0, so it is not
                                    // treated as an exception-style failure.
                                    log_msg.status = 0;
                                    log_msg.ApiResult = "关闭失败";
                                }
                                else
                                {
                                    log_msg.ApiResult = "关闭订单,tradeStatus状态:" + tradeStatus + ",错误码" + errorCode + ",描述: " + errorDesc;
                                }
                            }
                            else
                            {
                                // A rejected close request also leaves status 0, with the
                                // gateway's error code and description in the result text.
                                log_msg.ApiResult = "关闭订单失败,错误码" + errorCode + ",描述:" + errorDesc;
                            }
                        }
                        else
                        {
                            log_msg.ApiResult = "response明细无效!";
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response返回为空!";
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged with status -1; callers see Success false, the same as
                    // for any other unsuccessful close.
                    log_msg.status = -1;
                    log_msg.ApiResult = "关闭订单出错：" + ex.Message;
                }
                finally
                {
                    //记录支付单接口日志
                    dar.AddLog(logdb, log_msg);

                    // Success is true only after the "5" branch.
                    ret_data.Success = log_msg.status > 0;
                    ret_data.MessageInfo = log_msg.ApiResult.ToString();
                }
            }
            else
            {
                ret_data.MessageInfo = "店铺映射关系不存在，请检查[1010074-环迅支付店铺参数]设置！";
            }

            return ret_data;
        }

        /// <summary>
        /// 开通该商户的分账功能
        /// 入参param参数：<para />
        /// mchtNo  = 商户号[必须]<para />
        /// depot_id  = 门店id[必须]<para />
        /// storeNo  = 门店号[必须]<para />
        /// </summary>
        public CloudDataEntity FZMchtReg(DbBase db, DbLog logdb, DbObject param)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // Merchant registration has its own log type; every call writes exactly one row in the
            // finally block.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("开通分账功能", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("mchtNo慧掌柜商户号", param.GetString("mchtNo"));
            // Only mchtNo and storeNo are checked; they are the only values the request carries.
            self.CheckStringParams("storeNo慧掌柜门店号", param.GetString("storeNo"));
            // acctNo is read without a check and only goes into the log as ApiID.
            string acctNo = param.GetString("acctNo"); //账户号【接收方即签约方时，acctNo等于mchtNo】
            string mchtNo = param.GetString("mchtNo"); //商户号
            string depot_id = param.GetString("depot_id"); //门店id
            string storeNo = param.GetString("storeNo"); //门店号

            log_msg.ApiID = acctNo;
            log_msg.ApiCode = mchtNo;
            log_msg.moveormsell = storeNo;
            #endregion

            // There is no store mapping lookup here: merchant and store numbers come straight from
            // the caller's param.
            try
            {
                // Inside the try, so a configuration failure is logged and returned as Success
                // false.
                HDPayModel hDPayModel = CheckDptModel(self);

                //实例化请求类对象
                FZMchtRegRequest fZMchtRegRequest =
                    new FZMchtRegRequest()
                    { 
                        mchtNo = mchtNo, //商户号
                        storeNo = storeNo, //门店号
                    };

                //向第三方接口发起请求获取响应
                FZMchtRegResponse fZMchtRegResponse = hDPayModel.FZMchtReg(fZMchtRegRequest);

                if (fZMchtRegResponse != null)
                {
                    log_msg.ApiParam = fZMchtRegResponse.postValues;

                    if (!String.IsNullOrEmpty(fZMchtRegResponse.resultCode))
                    {
                        log_msg.ResultCode = fZMchtRegResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZMchtRegResponse.errorCode) ? "" : fZMchtRegResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZMchtRegResponse.errorDesc) ? "" : fZMchtRegResponse.errorDesc;

                        // Unlike the query methods, Success here requires resultCode "1"; any
                        // other code returns Success false with the gateway's error text.
                        if (fZMchtRegResponse.resultCode == "1")
                        {
                            log_msg.status = 1;
                            log_msg.ApiResult = "开通分账功能成功";
                        }
                        else
                        {
                            log_msg.ApiResult = "开通分账功能,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                // An exception from the SDK call is recorded with status -1 and its message.
                log_msg.status = -1;
                log_msg.ApiResult = "开通分账功能出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        /// 分账接收方签约
        /// 入参param参数：<para />
        /// acctNo  = 账户号[必须]<para />
        /// mchtNo  = 慧掌柜商户号[必须]<para />
        /// depot_id  = 门店id[必须]<para />
        /// storeNo  = 慧掌柜门店号[必须]<para />
        /// </summary>
        public CloudDataEntity FZAcctBindMcht(DbBase db, DbLog logdb, DbObject param)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // Recipient binding has its own log type, with acctNo, mchtNo and storeNo in the log
            // fields.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("分账接收方签约", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("acctNo账户号", param.GetString("acctNo"));
            // acctNo, mchtNo and storeNo are all checked here, and all three are sent in the
            // request.
            self.CheckStringParams("mchtNo慧掌柜商户号", param.GetString("mchtNo"));
            self.CheckStringParams("storeNo慧掌柜门店号", param.GetString("storeNo"));
            string acctNo = param.GetString("acctNo"); //账户号【接收方即签约方时，acctNo等于mchtNo】
            string mchtNo = param.GetString("mchtNo"); //商户号
            string depot_id = param.GetString("depot_id"); //门店id
            string storeNo = param.GetString("storeNo"); //门店号

            log_msg.ApiID = acctNo;
            log_msg.ApiCode = mchtNo;
            log_msg.moveormsell = storeNo;
            #endregion

            try
            {
                // No store lookup: the binding uses only the caller's numbers and the
                // system-parameter credentials.
                HDPayModel hDPayModel = CheckDptModel(self);

                //实例化请求类对象
                FZAcctBindMchtRequest fZAcctBindMchtRequest =
                    new FZAcctBindMchtRequest()
                    { 
                        acctNo = acctNo, //账户号
                        mchtNo = mchtNo, //商户号
                        storeNo = storeNo, //门店号
                    };

                //向第三方接口发起请求获取响应
                FZAcctBindMchtResponse fZAcctBindMchtResponse = hDPayModel.FZAcctBindMcht(fZAcctBindMchtRequest);

                if (fZAcctBindMchtResponse != null)
                {
                    log_msg.ApiParam = fZAcctBindMchtResponse.postValues;

                    if (!String.IsNullOrEmpty(fZAcctBindMchtResponse.resultCode))
                    {
                        log_msg.ResultCode = fZAcctBindMchtResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZAcctBindMchtResponse.errorCode) ? "" : fZAcctBindMchtResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZAcctBindMchtResponse.errorDesc) ? "" : fZAcctBindMchtResponse.errorDesc;

                        // Success requires resultCode "1"; other codes return the gateway's error
                        // code and description.
                        if (fZAcctBindMchtResponse.resultCode == "1")
                        {
                            log_msg.status = 1;
                            log_msg.ApiResult = "签约成功";
                        }
                        else
                        {
                            log_msg.ApiResult = "分账接收方签约,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                log_msg.status = -1;
                // Exceptions are logged and returned as Success false.
                log_msg.ApiResult = "分账接收方签约出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        /// 分账交易详情查询
        /// 入参param参数：<para />
        /// mchtNo  = 慧掌柜商户号[必须]<para />
        /// retailid = 临时生成id[必须]<para />
        /// retailcode  = 临时生成code[必须]<para />
        /// orderNo  = 好哒平台订单号[G开头][必须]<para />
        /// </summary>
        public CloudDataEntity FZTradeClearGet(DbBase db, DbLog logdb, DbObject param, DbObject dpt_obj, DbObject pay_obj)
        {
            DARetailHxPay dar = new DARetailHxPay();

            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("分账交易详情查询", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
                Data = "",
            };

			#region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("mchtNo慧掌柜商户号", param.GetString("mchtNo"));
            // Only mchtNo and orderNo are checked. retailid and retailcode are only copied into
            // the log fields.
            self.CheckStringParams("orderNo好哒平台订单号，G开头", param.GetString("orderNo"));
            string mchtNo = param.GetString("mchtNo"); //慧掌柜商户号
            string orderNo = param.GetString("orderNo"); //好哒平台订单号，G开头
            string zhx_sjid = param.GetString("retailid"); //临时生成id
            string code = param.GetString("retailcode"); //临时生成code

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = code;
            #endregion

            try
            {
                // No store mapping is consulted; credentials come from the system parameters.
                HDPayModel hDPayModel = CheckDptModel(self);

                //实例化请求类对象
                FZTradeClearGetRequest fZTradeClearGetRequest = 
                    new FZTradeClearGetRequest()
                    { 
                        mchtNo = mchtNo, //商户号
                        orderNo = orderNo, //订单号
                    };

                //向第三方接口发起请求获取响应
                FZTradeClearGetResponse fZTradeClearGetResponse = hDPayModel.FZTradeClearGet(fZTradeClearGetRequest);

                if (fZTradeClearGetResponse != null)
                {
                    log_msg.ApiParam = fZTradeClearGetResponse.postValues;

                    if (!String.IsNullOrEmpty(fZTradeClearGetResponse.resultCode))
                    {
                        // Status 1 on any resultCode, so Success means only that the gateway
                        // answered; the details come back in Data.
                        log_msg.status = 1;
                        log_msg.ResultCode = fZTradeClearGetResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZTradeClearGetResponse.errorCode) ? "" : fZTradeClearGetResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZTradeClearGetResponse.errorDesc) ? "" : fZTradeClearGetResponse.errorDesc;

                        if (fZTradeClearGetResponse.resultCode == "1")
                        {
                            // data is converted with ToString. A null value or one that is empty
                            // after Trim gives a "data is empty" message and leaves Data as "".
                            if (fZTradeClearGetResponse.data != null)
                            {
                                if (fZTradeClearGetResponse.data.ToString().Trim() != "")
                                {
                                    // The untrimmed text is returned in Data and also logged as
                                    // the result.
                                    ret_data.Data = fZTradeClearGetResponse.data.ToString();

                                    log_msg.ApiResult = fZTradeClearGetResponse.data.ToString();
                                }
                                else
                                {
                                    log_msg.ApiResult = "分账交易详情查询失败,data返回为空";
                                }
                            }
                            else
                            {
                                log_msg.ApiResult = "分账交易详情查询失败,data返回为空";
                            }
                        }
                        else
                        {
                            // A rejected query still returns Success true here, with Data "" and
                            // the error text in MessageInfo, so callers should check Data.
                            log_msg.ApiResult = "分账交易详情查询,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                // Exceptions are recorded with status -1 and returned as Success false.
                log_msg.status = -1;
                log_msg.ApiResult = "分账交易详情查询出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        /// 订单分账申请
        /// 入参param参数：<para />
        /// mchtNo  = 慧掌柜商户号[必须]<para />
        /// retailid  = 临时生成id[必须]<para />
        /// retailcode  = 临时生成code[必须]<para />
        /// applyNo  = 申请批次号[必须]<para />
        /// orderNo  = 好哒平台订单号[G开头][必须]<para />
        /// detail  = 分账明细[acctNo分账接收方账户==============acctType 接收方账户类型==============amount 分账金额][必须]<para />
        /// </summary>
        public CloudDataEntity FZOrderApply(DbBase db, DbLog logdb, DbObject param)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // The split application has its own log type; moveormsell holds applyNo.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("订单分账申请", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

			#region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("applyNo申请批次号（每次请求必须不一样）", param.GetString("applyNo"));
            // applyNo, mchtNo, orderNo and detail are checked; retailid and retailcode are only
            // copied into the log.
            self.CheckStringParams("mchtNo慧掌柜商户号", param.GetString("mchtNo"));
            self.CheckStringParams("orderNo好哒平台订单号，G开头", param.GetString("orderNo"));
            self.CheckStringParams("detail分账明细", param.GetString("detail"));
            // applyNo is sent unchanged as the application batch number.
            string applyNo = param.GetString("applyNo"); //申请批次号（每次请求必须不一样）
            string mchtNo = param.GetString("mchtNo"); //慧掌柜商户号
            string zhx_sjid = param.GetString("retailid"); //订单随机id[零售临时生成订单id]
            string zhx_sjid2 = param.GetString("retailcode"); //订单随机code[零售临时生成订单code]
            string orderNo = param.GetString("orderNo"); //好哒平台订单号，G开头

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = zhx_sjid2;
            log_msg.moveormsell = applyNo;
            #endregion

            try
            {
                // The SDK client is built inside the try, so configuration failures are logged.
                HDPayModel hDPayModel = CheckDptModel(self);

                // detail is a JSON array string parsed inside the try, so malformed JSON is caught
                // and logged as a failure.
                DbArray detail = JsonHelper.JsonToDbArray(param.GetString("detail")); //分账明细

                List<FZOrderApply_Detail> apply_details = new List<FZOrderApply_Detail>();
                // The foreach casts each element to DbObject; an element of another type throws
                // InvalidCastException, which the catch records. An empty array sends an empty
                // detail list.
                foreach (DbObject api_obj in detail)
                {
                    // acctType is read as an int and amount as a double, so the amount keeps
                    // whatever unit the caller used.
                    FZOrderApply_Detail apply_detail = new FZOrderApply_Detail()
                    { 
                        acctNo = api_obj.GetString("acctNo"), //分账接收方账户
                        acctType = api_obj.GetInt32("acctType"), //接收方账户类型
                        amount = api_obj.GetDouble("amount"), //分账金额
                    };
                    apply_details.Add(apply_detail);
                }

                //实例化请求类对象
                FZOrderApplyRequest fZOrderApplyRequest =
                    new FZOrderApplyRequest()
                    { 
                        applyNo = applyNo, //申请批次号
                        mchtNo = mchtNo, //商户号
                        orderNo = orderNo, //订单号
                        detail = apply_details //分账明细
                    };

                //向第三方接口发起请求获取响应
                FZOrderApplyResponse fZOrderApplyResponse = hDPayModel.FZOrderApply(fZOrderApplyRequest);

                if (fZOrderApplyResponse != null)
                {
                    log_msg.ApiParam = fZOrderApplyResponse.postValues;

                    if (!String.IsNullOrEmpty(fZOrderApplyResponse.resultCode))
                    {
                        log_msg.ResultCode = fZOrderApplyResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZOrderApplyResponse.errorCode) ? "" : fZOrderApplyResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZOrderApplyResponse.errorDesc) ? "" : fZOrderApplyResponse.errorDesc;

                        // Success requires resultCode "1".
                        if (fZOrderApplyResponse.resultCode == "1")
                        {
                            log_msg.status = 1;
                            log_msg.ApiResult = "订单分账申请成功";
                        }
                        else
                        {
                            log_msg.ApiResult = "订单分账申请,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including JSON and cast errors from building the detail list, become
                // status -1.
                log_msg.status = -1;
                log_msg.ApiResult = "订单分账申请出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        /// 分账查询
        /// 入参param参数：<para />
        /// mchtNo  = 慧掌柜商户号[必须]<para />
        /// retailid  = 临时生成id[必须]<para />
        /// retailcode  = 临时生成code[必须]<para />
        /// applyNo  = 申请批次号[必须]<para />
        /// </summary>
        public CloudDataEntity FZApplyQuery(DbBase db, DbLog logdb, DbObject param, DbObject dpt_obj, DbObject pay_obj)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // The split result query has its own log type with applyNo as moveormsell.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("分账结果查询", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
                Data = "",
            };

			#region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("applyNo申请批次号（每次请求必须不一样）", param.GetString("applyNo"));
            // applyNo and mchtNo are the only values checked and the only ones sent.
            self.CheckStringParams("mchtNo慧掌柜商户号", param.GetString("mchtNo"));
            string applyNo = param.GetString("applyNo"); //申请批次号（每次请求必须不一样）
            string mchtNo = param.GetString("mchtNo"); //慧掌柜商户号
            string zhx_sjid = param.GetString("retailid"); //订单随机id[零售临时生成订单id]
            string zhx_sjid2 = param.GetString("retailcode"); //订单随机code[零售临时生成订单code]

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = zhx_sjid2;
            log_msg.moveormsell = applyNo;
            #endregion

            try
            {
                // Client construction is inside the try, so configuration errors are logged.
                HDPayModel hDPayModel = CheckDptModel(self);

                FZApplyQueryRequest fZApplyQueryRequest =
                    new FZApplyQueryRequest()
                    { 
                        mchtNo = mchtNo, //商户号
                        applyNo = applyNo, //申请批次号
                    };

                //向第三方接口发起请求获取响应
                FZApplyQueryResponse fZApplyQueryResponse = hDPayModel.FZApplyQuery(fZApplyQueryRequest);

                if (fZApplyQueryResponse != null)
                {
                    log_msg.ApiParam = fZApplyQueryResponse.postValues;

                    if (!String.IsNullOrEmpty(fZApplyQueryResponse.resultCode))
                    {
                        // As in the other queries, any resultCode sets status 1; the result itself
                        // is carried in Data.
                        log_msg.status = 1;
                        log_msg.ResultCode = fZApplyQueryResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZApplyQueryResponse.errorCode) ? "" : fZApplyQueryResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZApplyQueryResponse.errorDesc) ? "" : fZApplyQueryResponse.errorDesc;

                        if (fZApplyQueryResponse.resultCode == "1")
                        {
                            // When data is null or blank, ApiResult stays "", so the call returns
                            // Success true with an empty MessageInfo and Data "".
                            if (fZApplyQueryResponse.data != null)
                            {
                                if (fZApplyQueryResponse.data.ToString().Trim() != "")
                                {
                                    ret_data.Data = fZApplyQueryResponse.data.ToString();

                                    log_msg.ApiResult = fZApplyQueryResponse.data.ToString();
                                }
                            }
                        }
                        else
                        {
                            // A rejected query keeps Success true with Data "" and the error text
                            // in MessageInfo.
                            log_msg.ApiResult = "分账结果查询,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                // Exceptions give status -1 and Success false.
                log_msg.status = -1;
                log_msg.ApiResult = "分账结果查询出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        ///分账接收方提现申请
        /// 入参param参数：<para />
        /// applyNo  = 申请批次号[零售临时生成订单id][必须]<para />
        /// acctNo  = 分账接收方账户[必须]<para />
        /// acctType  = 分账接收方账户类型[必须]<para />
        /// amount  = 提现金额,单位为分[必须]<para />
        /// </summary>
        public CloudDataEntity FZAcctWithdrawalApply(DbBase db, DbLog logdb, DbObject param)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // The withdrawal request has its own log type with applyNo as moveormsell.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("分账接收方提现申请", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
            };

            #region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("applyNo申请批次号（每次请求必须不一样）", param.GetString("applyNo"));
            self.CheckStringParams("acctNo分账接收方帐号", param.GetString("acctNo"));
            // amount is checked as a string and forwarded unchanged; it is not scaled. acctType is
            // not checked and is read with GetInt32 when the request is built.
            self.CheckStringParams("amount提现金额", param.GetString("amount"));
            string applyNo = param.GetString("applyNo"); //申请批次号（每次请求必须不一样）
            // retailid and retailcode are optional here and used only to fill the log fields.
            string zhx_sjid = param.GetString("retailid"); //订单随机id[零售临时生成订单id]
            string zhx_sjid2 = param.GetString("retailcode"); //订单随机code[零售临时生成订单code]

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = zhx_sjid2;
            log_msg.moveormsell = applyNo;
            #endregion

            try
            {
                // Inside the try, so configuration and SDK errors are logged.
                HDPayModel hDPayModel = CheckDptModel(self);

                //实例化请求类对象
                FZAcctWithdrawalApplyRequest fZAcctWithdrawalApplyRequest =
                    new FZAcctWithdrawalApplyRequest()
                    { 
                        applyNo = applyNo, //申请批次号（每次请求必须不一样）
                        acctNo = param.GetString("acctNo"), //分账接收方账户
                        acctType = param.GetInt32("acctType"), //分账接收方账户类型
                        amount = param.GetString("amount"), //提现金额
                    };

                //向第三方接口发起请求获取响应
                FZAcctWithdrawalApplyResponse fZAcctWithdrawalApplyResponse = hDPayModel.FZAcctWithdrawalApply(fZAcctWithdrawalApplyRequest);

                if (fZAcctWithdrawalApplyResponse != null)
                {
                    log_msg.ApiParam = fZAcctWithdrawalApplyResponse.postValues;

                    if (!String.IsNullOrEmpty(fZAcctWithdrawalApplyResponse.resultCode))
                    {
                        log_msg.ResultCode = fZAcctWithdrawalApplyResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZAcctWithdrawalApplyResponse.errorCode) ? "" : fZAcctWithdrawalApplyResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZAcctWithdrawalApplyResponse.errorDesc) ? "" : fZAcctWithdrawalApplyResponse.errorDesc;

                        // Success requires resultCode "1"; otherwise the error code and
                        // description are returned.
                        if (fZAcctWithdrawalApplyResponse.resultCode == "1")
                        {
                            log_msg.status = 1;
                            log_msg.ApiResult = "提现申请成功";
                        }
                        else
                        {
                            log_msg.ApiResult = "提现申请失败,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                // An exception during the request is recorded with status -1.
                log_msg.status = -1;
                log_msg.ApiResult = "提现申请出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        /// 分账接收方提现结果查询
        /// 入参param参数：<para />
        /// applyNo  = 申请批次号[零售临时生成订单id][必须]<para />
        /// acctNo  = 分账接收方账户号[必须]<para />
        /// </summary>
        public CloudDataEntity FZAcctWithdrawalQuery(DbBase db, DbLog logdb, DbObject param, DbObject dpt_obj, DbObject pay_obj)
        {
            DARetailHxPay dar = new DARetailHxPay();

            // The withdrawal result query has its own log type.
            QmAPI_LogMsg log_msg = new QmAPI_LogMsg("分账接收方提现结果查询", 0);
            CloudDataEntity ret_data = new CloudDataEntity()
            {
                Success = false,
                Value = log_msg.typename,
                MessageInfo = "",
                Data = "",
            };

			#region 输入参数与部分数据接收
            log_msg.ApiResult = "";
            //基础参数校验
            self.CheckStringParams("applyNo申请批次号（每次请求必须不一样）", param.GetString("applyNo"));
            // applyNo and acctNo are checked; they are the two values sent.
            self.CheckStringParams("acctNo分账接收方帐号", param.GetString("acctNo"));
            string applyNo = param.GetString("applyNo"); //申请批次号（每次请求必须不一样）
            string acctNo = param.GetString("acctNo"); //分账接收方账户号
            string zhx_sjid = param.GetString("retailid"); //订单随机id[零售临时生成订单id]
            string zhx_sjid2 = param.GetString("retailcode"); //订单随机code[零售临时生成订单code]

            log_msg.ApiID = zhx_sjid;
            log_msg.ApiCode = zhx_sjid2;
            log_msg.moveormsell = applyNo;
            #endregion

            try
            {
                // Built inside the try, so configuration failures are logged and returned.
                HDPayModel hDPayModel = CheckDptModel(self);

                //实例化请求类对象
                FZAcctWithdrawalQueryRequest fZAcctWithdrawalQueryRequest =
                    new FZAcctWithdrawalQueryRequest()
                    { 
                        acctNo = acctNo, //账户号
                        applyNo = applyNo, //申请批次号
                    };

                //向第三方接口发起请求获取响应
                FZAcctWithdrawalQueryResponse fZAcctWithdrawalQueryResponse = hDPayModel.FZAcctWithdrawalQuery(fZAcctWithdrawalQueryRequest);

                if (fZAcctWithdrawalQueryResponse != null)
                {
                    log_msg.ApiParam = fZAcctWithdrawalQueryResponse.postValues;

                    if (!String.IsNullOrEmpty(fZAcctWithdrawalQueryResponse.resultCode))
                    {
                        // Any resultCode sets status 1; the withdrawal result itself comes back in
                        // Data.
                        log_msg.status = 1;
                        log_msg.ResultCode = fZAcctWithdrawalQueryResponse.resultCode;
                        string errorCode = String.IsNullOrEmpty(fZAcctWithdrawalQueryResponse.errorCode) ? "" : fZAcctWithdrawalQueryResponse.errorCode;
                        string errorDesc = String.IsNullOrEmpty(fZAcctWithdrawalQueryResponse.errorDesc) ? "" : fZAcctWithdrawalQueryResponse.errorDesc;

                        if (fZAcctWithdrawalQueryResponse.resultCode == "1")
                        {
                            // Null or blank data leaves ApiResult "" and Data "", with Success
                            // still true.
                            if (fZAcctWithdrawalQueryResponse.data != null)
                            {
                                if (fZAcctWithdrawalQueryResponse.data.ToString().Trim() != "")
                                {
                                    ret_data.Data = fZAcctWithdrawalQueryResponse.data.ToString();

                                    log_msg.ApiResult = fZAcctWithdrawalQueryResponse.data.ToString();
                                }
                                    
                            }
                        }
                        else
                        {
                            // A rejected query keeps Success true and returns the error text with
                            // Data "".
                            log_msg.ApiResult = "提现结果查询,错误码" + errorCode + ",描述:" + errorDesc;
                        }
                    }
                    else
                    {
                        log_msg.ApiResult = "response明细无效!";
                    }
                }
                else
                {
                    log_msg.ApiResult = "response返回为空!";
                }
            }
            catch (Exception ex)
            {
                // Exceptions give status -1 and Success false.
                log_msg.status = -1;
                log_msg.ApiResult = "提现结果查询出错：" + ex.Message;
            }
            finally
            {
                //记录支付单接口日志
                dar.AddLog(logdb, log_msg);

                ret_data.Success = log_msg.status > 0;
                ret_data.MessageInfo = log_msg.ApiResult.ToString();
            }

            return ret_data;
        }

        /// <summary>
        /// 检测商户支付配置返回实体
        /// </summary>
        /// <param name="myself"></param>
        /// <returns></returns>
        private HDPayModel CheckDptModel(BaseBusiness myself)
        {
            // hmodel stays null unless the whole try block completes; callers use the returned
            // value directly as their SDK client.
            HDPayModel hmodel = null;
            try
            {
                // The gateway address, AppID and secret come from three system parameters. A null
                // or empty value is normalized to "" so the checks below only need IsNullOrEmpty.
                string m_base_api_url = String.IsNullOrEmpty(myself.SystemParams.GetString("P1084102")) ? "" : myself.SystemParams.GetString("P1084102"); //环迅支付接口地址
                string m_app_id = String.IsNullOrEmpty(myself.SystemParams.GetString("P1084103")) ? "" : myself.SystemParams.GetString("P1084103"); //环迅支付接口AppID
                string m_secret = String.IsNullOrEmpty(myself.SystemParams.GetString("P1084104")) ? "" : myself.SystemParams.GetString("P1084104"); //环迅支付接口Secret

                // Each missing setting is reported through self.ShowRaiseMessage with the name of
                // the parameter to fill in.
                if (String.IsNullOrEmpty(m_base_api_url))
                {
                    self.ShowRaiseMessage("请检查【系统参数】【1084102 环迅支付接口地址】是否设置");
                }

                if (String.IsNullOrEmpty(m_app_id))
                {
                    self.ShowRaiseMessage("请检查【系统参数】【P1084103 环迅支付接口AppID】是否设置");
                }

                if (String.IsNullOrEmpty(m_secret))
                {
                    self.ShowRaiseMessage("请检查【系统参数】【P1084104 环迅支付接口Secret】是否设置");
                }

                // A new client is built on every call, so every public method in this class pays
                // for its own construction.
                hmodel = new HDPayModel(m_base_api_url, m_app_id, m_secret);
            }
            catch (Exception hex)
            {
                // This catch also receives anything raised by the ShowRaiseMessage calls above,
                // and reports it again with a configuration-error prefix.
                self.ShowRaiseMessage("配置文件加载出错:" + hex.Message);
            }
            // If construction did not complete, null is returned. The callers' SDK call then
            // throws NullReferenceException, which their own catch records as a failure.
            return hmodel;
        }
    }
}
