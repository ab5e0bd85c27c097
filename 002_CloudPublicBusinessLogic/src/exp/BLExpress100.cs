/*
 * Wraps the Express100 SDK operations (tracking, photo printing, e-waybill printing, reprinting
 * and cancelling). Each operation turns a loosely keyed DbObject request into SDK parameter
 * objects, and turns the SDK response back into a DbObject or a JSON string. Apart from
 * CheckModel, each method follows one pattern: create an API_LogMsg, read carrier account fields
 * through DAExpress100, get an SDK client from CheckModel, call the SDK, then copy the request
 * body, reply and status onto the log entry. A finally block writes that entry through
 * DAExpress100.AddLog whether the call succeeded or threw. The V2 methods LableOrder and
 * LableOrderClean read carrier settings by exp_id instead of by depot and carrier code.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

using Cloud.Public.DataAccess.exp;
using F100Express100SDK;

namespace Cloud.Public.BusinessLogic.exp
{
    /// <summary>
    /// Holds no fields. Every method creates its own DAExpress100 and opens its own DbBase, so
    /// calls share no state through the instance.
    /// </summary>
    public class BLExpress100
    {

        /// <summary>
        /// 检查公共配置参数
        /// </summary>
        /// <returns>返回接口参数model</returns>
        public Express100Model CheckModel(Cloud.Public.Entity.BaseBusiness myself, string depot_id)
        {
            // Builds the SDK client for one depot. The checks run in order: the P1026001 switch,
            // then the P1026002 URL, then P1026003, then the depot's credential row. The first
            // failure throws, and the later checks are skipped.
            DAExpress100 dao = new DAExpress100();
            // Every exception raised inside is caught and rethrown with 公共参数加载出错 prepended,
            // including the ResultExceptions thrown below. A disabled switch therefore reaches the
            // caller as 公共参数加载出错请检查【系统参数】【P1026001….
            try
            {
                // The connection serves only the getExpApiParams lookup and is disposed before the
                // method returns. The returned model holds copied string values, not the
                // connection.
                using (DbBase db = myself.GetDbBase())
                {
                    if (!myself.SystemParams.GetBoolean("P1026001"))
                    {
                        throw new ResultException("请检查【系统参数】【P1026001 是否启用快递100接口】是否开启！");
                    }
                    if (string.IsNullOrEmpty(myself.SystemParams.GetString("P1026002")))
                    {
                        throw new ResultException("请检查【系统参数】【P1026002 快递100接口地址】是否设置！");
                    }
                    if (string.IsNullOrEmpty(myself.SystemParams.GetString("P1026003")))
                    {
                        throw new ResultException("请检查【系统参数】【P1026003 快递100接口日志表名】是否设置！");
                    }
                    // A null row and a row with no columns are treated alike. Either one means the
                    // depot has no API credentials, and the method throws.
                    DbObject result = dao.getExpApiParams(db, depot_id);
                    if (result == null || result.Count <= 0)
                    {
                        throw new ResultException("获取当前帐号key,secret等配置参数失败！");
                    }
                    // apiurl comes from the global P1026002 parameter, while key, customer,
                    // secret, userid and siid come from the depot row. Depots therefore share one
                    // endpoint but can use different accounts.
                    Express100Model model = new Express100Model
                    {
                        apiurl = myself.SystemParams.GetString("P1026002"),
                        key = result.GetString("api_key"),
                        customer = result.GetString("api_customer"),
                        secret = result.GetString("api_secret"),
                        userid = result.GetString("api_userid"),
                        siid = result.GetString("api_siid"),
                    };
                    return model;
                }
            }
            catch (Exception ex)
            {
                // The prefix is joined to the original message with no separator. The operation
                // methods wrap this again with 接口处理出错:, so a log entry can read 接口处理出错:公共参数加载出错…
                // with both prefixes.
                throw new ResultException("公共参数加载出错" + ex.Message);
            }
        }

        /// <summary>
        /// 查询物流轨迹
        /// </summary>
        /// <param name="myself"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string QueryTrack(BaseBusiness myself, DbObject obj)
        {
            // Returns the whole SDK response serialized to JSON. If the call returns but carries
            // no track entries, it returns an empty string, raises no exception, and leaves the
            // log status at the value the constructor gave it.
            DAExpress100 dao = new DAExpress100();
            string result = "";
            // The log entry is created before the try so that the finally block can always write
            // it, even when building the request or CheckModel throws.
            API_LogMsg apiLogMsg = new API_LogMsg("快递查询", 0, obj.GetString("num"));
            try
            {
                // sell_id is stored as the log's ApiID. The tracking number passed to the
                // constructor is recorded separately.
                apiLogMsg.ApiID = obj.GetString("sell_id");
                QueryTrackParam param = new QueryTrackParam();
                param.com = obj.GetString("com");
                param.num = obj.GetString("num");
                // phone is copied only when it is non-empty. Otherwise the SDK parameter keeps its
                // default.
                if (!string.IsNullOrEmpty(obj.GetString("phone")))
                {
                    param.phone = obj.GetString("phone");
                }
                F100Express100SDK.QueryTrackRequest request = new F100Express100SDK.QueryTrackRequest();
                request.param = param;
                // CheckModel runs on every query, so the depot credentials are read from the
                // database again each time this method is called.
                F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                F100Express100SDK.QueryTrackResponse response = model.QueryTrack(request);
                // postValues and message are copied before data is inspected. The outgoing body
                // and the reply are therefore logged even when data turns out to be empty.
                apiLogMsg.ApiParam = response.postValues;
                apiLogMsg.ApiResult = response.message;

                // Success needs data to be non-null and to hold at least one entry. A response
                // with an empty track list falls through and returns the initial empty string.
                if (response.data != null && response.data.Count > 0)
                {
                    apiLogMsg.status = 1;
                    result = Cloud.Public.JsonHelper.ModelToJson(response);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including CheckModel's own ResultException, becomes one new
                // ResultException whose text is also stored as the log result. The original
                // exception is not attached as an inner exception.
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                // This runs after the catch has set status -1 and before its exception leaves the
                // method, so failed calls are logged as well. An exception thrown by AddLog would
                // replace the one from the catch.
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// 拍照打印
        /// </summary>
        /// <param name="myself"></param>
        /// <param name="obj"></param>
        public DbObject PrintImg(BaseBusiness myself, DbObject obj)
        {
            // Photo printing. Carrier account settings come from getExpParams by depot and the
            // request's kuaidicom. The carrier code actually sent is the configured inner_code,
            // not the request value.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            API_LogMsg apiLogMsg = new API_LogMsg("快递图片打印", 0, obj.GetString("code"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                // This connection is used only for the getExpParams lookup. CheckModel opens its
                // own connection later.
                using (DbBase db = myself.GetDbBase())
                {
                    DbObject results = dao.getExpParams(db, obj.GetString("depot_id"), obj.GetString("kuaidicom"));
                    // The account row is checked before CheckModel runs. A missing carrier account
                    // is therefore reported ahead of any system-parameter or credential error.
                    if (results == null || results.Count <= 0)
                    {
                        throw new ResultException("获取当前帐号partnerId,partnerKey等配置参数失败！");
                    }
                    // Receiver and sender fields pass through from the request unchanged, and
                    // tempid is the configured template_code. count and weight stay strings at
                    // this point.
                    PrintImgParam param = new PrintImgParam
                    {
                        kuaidicom = results.GetString("inner_code"),
                        recManName = obj.GetString("recManName"),
                        recManMobile = obj.GetString("recManMobile"),
                        recManPrintAddr = obj.GetString("recManPrintAddr"),
                        sendManName = obj.GetString("sendManName"),
                        sendManMobile = obj.GetString("sendManMobile"),
                        sendManPrintAddr = obj.GetString("sendManPrintAddr"),
                        tempid = results.GetString("template_code"),
                        cargo = obj.GetString("cargo"),
                        count = obj.GetString("count"),
                        weight = obj.GetString("weight")
                    };
                    // count is parsed only when it is non-blank. For example, "3" sets needChild
                    // to "1", while "1" or "" leaves it unset. A non-numeric value such as "2x"
                    // makes Convert.ToInt32 throw, which the catch turns into a ResultException
                    // and a -1 log entry.
                    if (!string.IsNullOrWhiteSpace(param.count) && Convert.ToInt32(param.count) > 1)
                    {
                        param.needChild = "1";
                    }
                    // Each partner credential is copied only when its config column is non-empty.
                    // A blank column leaves the SDK property unset instead of sending an empty
                    // string.
                    if (!string.IsNullOrEmpty(results.GetString("partnerId")))
                    {
                        param.partnerId = results.GetString("partnerId");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerKey")))
                    {
                        param.partnerKey = results.GetString("partnerKey");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerSecret")))
                    {
                        param.partnerSecret = results.GetString("partnerSecret");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerName")))
                    {
                        param.partnerName = results.GetString("partnerName");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("net")))
                    {
                        param.net = results.GetString("net");
                    }
                    // The configured tem_bearer_code is sent as the SDK parameter's code field.
                    if (!string.IsNullOrEmpty(results.GetString("tem_bearer_code")))
                    {
                        param.code = results.GetString("tem_bearer_code");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("checkMan")))
                    {
                        param.checkMan = results.GetString("checkMan");
                    }
                    // The request carries the parameter as its ToString() text, not as the object
                    // itself.
                    PrintImgRequest request = new PrintImgRequest() { param = param.ToString() };
                    F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                    PrintImgResponse response = model.PrintImg(request);
                    apiLogMsg.ApiParam = response.postValues;
                    apiLogMsg.ApiResult = response.message;

                    // Success needs both a true result flag and non-null data. Anything else
                    // throws with returnCode and message, and the catch wraps that again, giving
                    // 接口处理出错:错误码：…,错误描述：….
                    if (response.data != null && response.result == true)
                    {
                        apiLogMsg.status = 1;
                        // data is serialized to JSON and parsed back so that the caller gets a
                        // DbObject it can read by key.
                        result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response.data));
                    }
                    else
                    {
                        throw new ResultException("错误码："+ response.returnCode + ",错误描述：" + response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// 重打电子面单
        /// </summary>
        /// <param name="obj"></param>
        public DbObject PrintOld(BaseBusiness myself, DbObject obj)
        {
            // Reprinting needs only the taskId of an earlier print. No carrier account lookup is
            // made; depot credentials come from CheckModel alone.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            // The log entry carries the taskId, so a reprint's log can be matched to the print
            // that produced that task.
            API_LogMsg apiLogMsg = new API_LogMsg("重打电子面单", 0, obj.GetString("taskId"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                using (DbBase db = myself.GetDbBase())
                {
                    PrintOldParam param = new PrintOldParam
                    {
                        taskId = obj.GetString("taskId")
                    };
                    // As in the other print calls, the parameter travels as its ToString() text.
                    PrintOldRequest request = new PrintOldRequest() { param = param.ToString() };
                    F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                    PrintOldResponse response = model.PrintOld(request);
                    apiLogMsg.ApiParam = response.postValues;
                    apiLogMsg.ApiResult = response.message;

                    // Uses the same success rule as PrintImg: result must be true and data must be
                    // present, otherwise the method throws with returnCode and message.
                    if (response.data != null && response.result == true)
                    {
                        apiLogMsg.status = 1;
                        result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response.data));
                    } else
                    {
                        throw new ResultException("错误码：" + response.returnCode + ",错误描述：" + response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// 取消打印
        /// </summary>
        /// <param name="obj"></param>
        public DbObject PrintClean(BaseBusiness myself, DbObject obj)
        {
            // Cancels a printed waybill. Unlike the print methods, the kuaidicom sent to the SDK
            // is the request's own value, not the configured inner_code.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            API_LogMsg apiLogMsg = new API_LogMsg("取消打印", 0, obj.GetString("kuaidinum"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                using (DbBase db = myself.GetDbBase())
                {
                    // The empty DbObject is always replaced by one of the two lookups below.
                    DbObject results = new DbObject();
                    // A non-blank exptype selects the four-argument getExpParams overload and
                    // passes exptype as an extra lookup argument. Otherwise only depot and carrier
                    // are passed.
                    if (!string.IsNullOrWhiteSpace(obj.GetString("exptype")))
                    {
                        results = dao.getExpParams(db, obj.GetString("depot_id"), obj.GetString("kuaidicom"), obj.GetString("exptype"));
                    } else
                    {
                        results = dao.getExpParams(db, obj.GetString("depot_id"), obj.GetString("kuaidicom"));
                    }
                    if (results == null || results.Count <= 0)
                    {
                        throw new ResultException("获取当前帐号partnerId,partnerKey等配置参数失败！");
                    }
                    PrintCleanParam param = new PrintCleanParam
                    {
                        kuaidicom = obj.GetString("kuaidicom"),
                        kuaidinum = obj.GetString("kuaidinum"),
                        reason = obj.GetString("reason"),
                    };
                    // A missing key or a blank orderId leaves the parameter's orderId unset.
                    if(obj.ContainsKey("orderId") && !string.IsNullOrWhiteSpace(obj.GetString("orderId")))
                    {
                        //传订单号用于禁用该单号
                        param.orderId = obj.GetString("orderId");
                    }
                    // Partner fields are copied with the same non-empty rule as in printing.
                    // checkMan is not part of the cancel parameter.
                    if (!string.IsNullOrEmpty(results.GetString("partnerId")))
                    {
                        param.partnerId = results.GetString("partnerId");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerKey")))
                    {
                        param.partnerKey = results.GetString("partnerKey");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerSecret")))
                    {
                        param.partnerSecret = results.GetString("partnerSecret");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerName")))
                    {
                        param.partnerName = results.GetString("partnerName");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("net")))
                    {
                        param.net = results.GetString("net");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("tem_bearer_code")))
                    {
                        param.code = results.GetString("tem_bearer_code");
                    }
                    PrintCleanRequest request = new PrintCleanRequest() { param = param.ToString() };
                    F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                    PrintCleanResponse response = model.PrintClean(request);
                    apiLogMsg.ApiParam = response.postValues;
                    apiLogMsg.ApiResult = response.message;

                    // Only result is checked, because a cancel reply is not required to carry
                    // data. The whole response object, not response.data, is converted into the
                    // returned DbObject.
                    if (response.result == true)
                    {
                        apiLogMsg.status = 1;
                        result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response));
                    }
                    else
                    {
                        throw new ResultException("错误码：" + response.returnCode + ",错误描述：" + response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// 电子面单打印
        /// </summary>
        /// <param name="obj"></param>
        public DbObject PrintEOrder(BaseBusiness myself, DbObject obj)
        {
            // E-waybill printing. CheckModel runs before any database lookup because model.siid is
            // needed as the fallback device code when the parameters are built.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            API_LogMsg apiLogMsg = new API_LogMsg("电子面单打印", 0, obj.GetString("code"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                // Since this comes first, system-parameter and depot credential errors surface
                // before a missing carrier account is reported.
                F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                using (DbBase db = myself.GetDbBase())
                {
                    DbObject results = new DbObject();
                    // The same exptype rule as PrintClean picks the lookup overload.
                    if (!string.IsNullOrWhiteSpace(obj.GetString("exptype")))
                    {
                        results = dao.getExpParams(db, obj.GetString("depot_id"), obj.GetString("kuaidicom"), obj.GetString("exptype"));
                    }
                    else
                    {
                        results = dao.getExpParams(db, obj.GetString("depot_id"), obj.GetString("kuaidicom"));
                    }
                    if (results == null || results.Count <= 0)
                    {
                        throw new ResultException("获取当前帐号partnerId,partnerKey等配置参数失败！");
                    }
                    // Receiver and sender are nested ManInfo objects here. payType and expType
                    // come from the request, while kuaidicom and tempid come from config. siid
                    // uses the request's api_siid unless it is blank after trimming, so "  " falls
                    // back to the depot's model.siid.
                    PrintEOrderParam param = new PrintEOrderParam
                    {
                        kuaidicom = results.GetString("inner_code"),
                        recMan = new ManInfo
                        {
                            name = obj.GetString("recManName"),
                            mobile = obj.GetString("recManMobile"),
                            printAddr = obj.GetString("recManPrintAddr")
                        },
                        sendMan = new ManInfo
                        {
                            name = obj.GetString("sendManName"),
                            mobile = obj.GetString("sendManMobile"),
                            printAddr = obj.GetString("sendManPrintAddr")
                        },
                        remark = obj.GetString("remark"),
                        tempid = results.GetString("template_code"),
                        cargo = obj.GetString("cargo"),
                        count = obj.GetString("count"),
                        weight = obj.GetString("weight"),
                        payType = obj.GetString("payType"),
                        expType = obj.GetString("exptype"),
                        siid = obj.GetString("api_siid").Trim()==""? model.siid : obj.GetString("api_siid"),
                        valinsPay = obj.GetString("valinsPay"),
                        collection = obj.GetString("collection"),
                    };
                    // Both collection account fields are optional. An empty config column leaves
                    // the matching parameter unset.
                    if (!string.IsNullOrEmpty(results.GetString("colAcctNumber")))
                    {
                        //保价费月结账号
                        param.colAcctNumber = results.GetString("colAcctNumber");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("colAcctName")))
                    {
                        //代收货款月结账号
                        param.colAcctName = results.GetString("colAcctName");
                    }
                    // Same count rule as PrintImg: a numeric string above 1 sets needChild to "1",
                    // and a non-numeric string fails into the catch.
                    if (!string.IsNullOrWhiteSpace(param.count) && Convert.ToInt32(param.count) > 1)
                    {
                        param.needChild = "1";
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerId")))
                    {
                        param.partnerId = results.GetString("partnerId");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerKey")))
                    {
                        param.partnerKey = results.GetString("partnerKey");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerSecret")))
                    {
                        param.partnerSecret = results.GetString("partnerSecret");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerName")))
                    {
                        param.partnerName = results.GetString("partnerName");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("net")))
                    {
                        param.net = results.GetString("net");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("tem_bearer_code")))
                    {
                        param.code = results.GetString("tem_bearer_code");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("checkMan")))
                    {
                        param.checkMan = results.GetString("checkMan");
                    }
                    // Reuses the model obtained at the start, so no second CheckModel call is
                    // made.
                    PrintEOrderRequest request = new PrintEOrderRequest() { param = param.ToString() };
                    PrintEOrderResponse response = model.PrintEOrder(request);
                    apiLogMsg.ApiParam = response.postValues;
                    apiLogMsg.ApiResult = response.message;

                    // Success needs a true result and non-null data. Otherwise the method throws
                    // with returnCode and message.
                    if (response.data != null && response.result == true)
                    {
                        apiLogMsg.status = 1;
                        result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response.data));
                    }
                    else
                    {
                        throw new ResultException("错误码：" + response.returnCode + ",错误描述：" + response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// V2电子面单打印
        /// </summary>
        /// <param name="obj"></param>
        public DbObject LableOrder(BaseBusiness myself, DbObject obj)
        {
            // V2 label ordering. Carrier settings come from getV2ExpParams by the request's
            // exp_id. Unlike PrintEOrder, payType and expType are taken from that configured
            // scheme rather than from the request.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            // response is declared outside the try so that the catch can still log the request
            // body when a step after the SDK call fails.
            LableOrderResponse response = null;
            API_LogMsg apiLogMsg = new API_LogMsg("V2电子面单打印", 0, obj.GetString("code"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                // CheckModel runs first because model.siid is the fallback when the request's
                // api_siid is blank.
                F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                using (DbBase db = myself.GetDbBase())
                {
                    DbObject results = new DbObject();
                    results = dao.getV2ExpParams(db, new { exp_id = obj.GetString("exp_id") });
                    // A missing scheme is reported through ShowRaiseMessage instead of by throwing
                    // ResultException directly.
                    if (results == null || results.Count <= 0)
                    {
                        myself.ShowRaiseMessage("获取当前所选快递方案失败！");
                    }
                    // printType defaults to "NON", which later turns on the pickup times. weight
                    // is sent only for inner_code jd, jingdongkuaiyun or jtexpress and is 0 for
                    // every other carrier, so a shunfeng order with weight 2.5 sends 0. count,
                    // valinsPay and collection are read as numbers here.
                    LableOrderParam param = new LableOrderParam
                    {
                        printType = string.IsNullOrEmpty(obj.GetString("printType")) ? "NON" : obj.GetString("printType"),
                        kuaidicom = results.GetString("inner_code"),
                        recMan = new ManInfo
                        {
                            name = obj.GetString("recManName"),
                            mobile = obj.GetString("recManMobile"),
                            printAddr = obj.GetString("recManPrintAddr")
                        },
                        sendMan = new ManInfo
                        {
                            name = obj.GetString("sendManName"),
                            mobile = obj.GetString("sendManMobile")
                        },
                        remark = obj.GetString("remark"),
                        tempId = results.GetString("template_code"),
                        cargo = obj.GetString("cargo"),
                        count = obj.GetInt32("count"),
                        weight = (results.GetString("inner_code") == "jd" || results.GetString("inner_code") =="jingdongkuaiyun" || results.GetString("inner_code") == "jtexpress") ? obj.GetDouble("weight") : 0,
                        payType = results.GetString("payType"),
                        expType = results.GetString("exptype"),
                        siid = obj.GetString("api_siid").Trim() == "" ? model.siid : obj.GetString("api_siid"),
                        valinsPay = obj.GetDouble("valinsPay"),
                        collection = obj.GetDouble("collection"),
                    };

                    //是否需要获取地址
                    if (!string.IsNullOrEmpty(obj.GetString("get_province")))
                    {
                        // Province, city and district are set only when present, so a missing part
                        // leaves that ManInfo property unset. get_* fields fill the receiver and
                        // set_* fields fill the sender.
                        param.recMan.province = obj.GetString("get_province");
                    }
                    if (!string.IsNullOrEmpty(obj.GetString("get_city")))
                    {
                        param.recMan.city = obj.GetString("get_city");
                    }
                    if (!string.IsNullOrEmpty(obj.GetString("get_district")))
                    {
                        param.recMan.district = obj.GetString("get_district");
                    }

                    if (!string.IsNullOrEmpty(obj.GetString("set_province")))
                    {
                        param.sendMan.province = obj.GetString("set_province");
                    }
                    if (!string.IsNullOrEmpty(obj.GetString("set_city")))
                    {
                        param.sendMan.city = obj.GetString("set_city");
                    }
                    if (!string.IsNullOrEmpty(obj.GetString("set_district")))
                    {
                        param.sendMan.district = obj.GetString("set_district");
                    }

                    // The comparison uses param.kuaidicom, which is the configured inner_code, not
                    // the request's carrier code.
                    if (param.kuaidicom == "shunfeng")
                    {
                        param.scanSupport = "1";
                    }

                    if (!string.IsNullOrEmpty(obj.GetString("oaid")))
                    {
                        //物流公司预约取件单id（下单后单号未生成。用此参数）
                        param.oaid = obj.GetString("oaid");
                    }

                    if (!string.IsNullOrEmpty(obj.GetString("platform_code")))
                    {
                        //电商订单号
                        param.thirdOrderId = obj.GetString("platform_code");
                    }

                    // siid has already fallen back to model.siid, so this check fires only when
                    // neither the request nor the depot row supplies a device code.
                    if (param.printType == "CLOUD") {
                        if (string.IsNullOrEmpty(param.siid)) {
                            myself.ShowRaiseMessage("当前选择使用快递100云打印机打印，请检查设置【店铺连接快递100API】设备码siid！");
                        }
                    }

                    if (!string.IsNullOrEmpty(results.GetString("colAcctNumber")))
                    {
                        //保价费月结账号
                        param.colAcctNumber = results.GetString("colAcctNumber");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("colAcctName")))
                    {
                        //代收货款月结账号
                        param.colAcctName = results.GetString("colAcctName");
                    }
                    // count is already an int here, so the check cannot fail on parsing. For
                    // example, 2 sets needChild to "1".
                    if (param.count > 1)
                    {
                        param.needChild = "1";
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerId")))
                    {
                        param.partnerId = results.GetString("partnerId");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerKey")))
                    {
                        param.partnerKey = results.GetString("partnerKey");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerSecret")))
                    {
                        param.partnerSecret = results.GetString("partnerSecret");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerName")))
                    {
                        param.partnerName = results.GetString("partnerName");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("net")))
                    {
                        param.net = results.GetString("net");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("tem_bearer_code")))
                    {
                        param.code = results.GetString("tem_bearer_code");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("checkMan")))
                    {
                        param.checkMan = results.GetString("checkMan");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("tbNet")))
                    {
                        param.tbNet = results.GetString("tbNet");
                        //天猫包裹需用该模式
                    }
                    // param.net was copied from config just above, so this block must stay after
                    // the partner fields. For douyin, the receiver's printAddr fills both addr and
                    // detailAddrEnc. On both branches the sender addr is the request's
                    // sendManPrintAddr.
                    if (param.net == "douyin")
                    {
                        //抖音不支持省市区连在一起分开传输
                        param.recMan.addr = param.recMan.printAddr;
                        param.recMan.detailAddrEnc = param.recMan.printAddr;
                        param.sendMan.addr = obj.GetString("sendManPrintAddr");
                    }else
                    {
                        //发货省市区地址（必传，可将省市区连在一起，构成一个完整的地址，也可将省市分开传输。）
                        param.sendMan.addr = obj.GetString("sendManPrintAddr");
                    }

                    // For wechatChannels, the receiver's printAddr is copied into addr, but
                    // detailAddrEnc is not set.
                    if (param.net == "wechatChannels")
                    {
                        param.recMan.addr = param.recMan.printAddr;
                    }

                    //如果需要上门揽件，传取货时间
                    if (param.printType == "NON") {
                        // The two scheme values act differently. A positive startGotTime only
                        // switches on sending the current time, and its size is ignored.
                        // endGotTime is a number of hours added to the current time.
                        int startGotTime = 0;
                        int endGotTime = 0;
                        if (!string.IsNullOrEmpty(results.GetString("startGotTime")))
                        {
                            startGotTime = results.GetInt32("startGotTime");
                        }
                        if (!string.IsNullOrEmpty(results.GetString("endGotTime")))
                        {
                            endGotTime = results.GetInt32("endGotTime");
                        }

                        // The current time is read once, so the start and end values are derived
                        // from the same instant.
                        DateTime now = System.DateTime.Now;
                        // Ticks are 100-nanosecond units, so dividing the difference by 10000
                        // gives the whole milliseconds elapsed since this reference time.
                        DateTime UTC = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1, 8, 0, 0, 0), TimeZoneInfo.Local);
                        long Sec = (now.Ticks - UTC.Ticks) / 10000;            //精确到毫秒
                        string Second = Sec.ToString();
                        if (startGotTime > 0)
                        {
                            param.startGotTime = Second;
                        }
                        // For example, endGotTime 2 moves now forward two hours, so the end value
                        // is 7,200,000 ms larger than the start value. shunfeng never receives
                        // endGotTime, although it can still receive startGotTime.
                        if (endGotTime > 0)
                        {
                            now = now.AddHours(endGotTime);
                            Sec = (now.Ticks - UTC.Ticks) / 10000;            //精确到毫秒
                            Second = Sec.ToString();
                            if (param.kuaidicom != "shunfeng")
                            {
                                param.endGotTime = Second;
                            }
                        }
                    }

                    LableOrderRequest request = new LableOrderRequest() { param = param.ToString() };

                    // A null response is tolerated here. Nothing is logged from it, and the method
                    // returns null without raising an error.
                    response = model.LableOrder(request);
                    if (response != null)
                    {
                        // The log fields are overwritten only with non-empty values, so empty
                        // strings from the SDK do not replace what is already there.
                        if (!string.IsNullOrEmpty(response.postValues))
                        {
                            //请求报文
                            apiLogMsg.ApiParam = response.postValues;
                        }
                    
                        if (!string.IsNullOrEmpty(response.message))
                        {
                            //返回值
                            apiLogMsg.ApiResult = response.message;
                        }
                        // Success is judged by the success flag, not result. A successful reply
                        // with null data returns null and leaves the log status unchanged.
                        if (response.success == true)
                        {
                            if (response.data != null)
                            {
                                apiLogMsg.status = 1;
                                result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response.data));

                                // The returned data may omit the carrier code or leave it empty.
                                // In either case the configured inner_code is filled in, so
                                // callers can read kuaidicom from the result.
                                if (!result.ContainsKey("kuaidicom")) 
                                {
                                    result.Set("kuaidicom", param.kuaidicom);
                                }
                                else 
                                {
                                    if (string.IsNullOrEmpty(result.GetValue("kuaidicom").ToString())) 
                                    {
                                        result.Set("kuaidicom", param.kuaidicom);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Errors here report the V2 code field, not returnCode, and go through
                            // ShowRaiseMessage instead of being thrown as ResultException.
                            myself.ShowRaiseMessage("错误码：" + response.code + ",错误描述：" + response.message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ShowRaiseMessage instead of rethrowing. If the SDK
                // had already returned, its request body is still copied into the log.
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                if (response != null)
                {
                    if (!string.IsNullOrEmpty(response.postValues))
                    {
                        //请求报文
                        apiLogMsg.ApiParam = response.postValues;
                    }
                }
                myself.ShowRaiseMessage(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                // Writes the log on every path, including after the ShowRaiseMessage calls in the
                // catch.
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// V2重打电子面单
        /// </summary>
        /// <param name="obj"></param>
        public DbObject RepeatLableOrder(BaseBusiness myself, DbObject obj)
        {
            // V2 reprinting. It reuses PrintOldParam with just the taskId but sends it as a
            // RepeatLableOrderRequest.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            API_LogMsg apiLogMsg = new API_LogMsg("V2重打电子面单", 0, obj.GetString("taskId"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                using (DbBase db = myself.GetDbBase())
                {
                    PrintOldParam param = new PrintOldParam
                    {
                        taskId = obj.GetString("taskId")
                    };
                    RepeatLableOrderRequest request = new RepeatLableOrderRequest() { param = param.ToString() };
                    F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                    RepeatLableOrderResponse response = model.RepeatLableOrder(request);
                    apiLogMsg.ApiParam = response.postValues;
                    apiLogMsg.ApiResult = response.message;

                    // This reads the V2 response shape: success decides the outcome, and code, not
                    // returnCode, appears in the error text.
                    if (response.data != null && response.success == true)
                    {
                        apiLogMsg.status = 1;
                        result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response.data));
                    }
                    else
                    {
                        throw new ResultException("错误码：" + response.code + ",错误描述：" + response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

        /// <summary>
        /// V2面单取消打印
        /// </summary>
        /// <param name="obj"></param>
        public DbObject LableOrderClean(BaseBusiness myself, DbObject obj)
        {
            // V2 cancelling. Account fields come from the V2 scheme by exp_id, but the SDK call is
            // the same PrintClean used by the older cancel, with the same success check on result
            // only.
            DAExpress100 dao = new DAExpress100();
            DbObject result = null;
            API_LogMsg apiLogMsg = new API_LogMsg("V2取消打印", 0, obj.GetString("kuaidinum"));
            try
            {
                apiLogMsg.ApiID = obj.GetString("sell_id");
                using (DbBase db = myself.GetDbBase())
                {
                    DbObject results = new DbObject();
                    results = dao.getV2ExpParams(db, new { exp_id = obj.GetString("exp_id") });
                    if (results == null || results.Count <= 0)
                    {
                        // As in LableOrder, a missing scheme is reported through ShowRaiseMessage
                        // rather than by throwing ResultException.
                        myself.ShowRaiseMessage("获取当前所选快递方案失败！");
                    }
                    // kuaidicom and kuaidinum come from the request. The scheme supplies only the
                    // partner credentials, the net and tem_bearer_code.
                    PrintCleanParam param = new PrintCleanParam
                    {
                        kuaidicom = obj.GetString("kuaidicom"),
                        kuaidinum = obj.GetString("kuaidinum"),
                        reason = obj.GetString("reason"),
                    };
                    if (obj.ContainsKey("orderId") && !string.IsNullOrWhiteSpace(obj.GetString("orderId")))
                    {
                        //注意：orderId需要传订单号快递100会直接将单号作废，如果不传则会保留
                        param.orderId = obj.GetString("orderId");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerId")))
                    {
                        param.partnerId = results.GetString("partnerId");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerKey")))
                    {
                        param.partnerKey = results.GetString("partnerKey");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerSecret")))
                    {
                        param.partnerSecret = results.GetString("partnerSecret");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("partnerName")))
                    {
                        param.partnerName = results.GetString("partnerName");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("net")))
                    {
                        param.net = results.GetString("net");
                    }
                    if (!string.IsNullOrEmpty(results.GetString("tem_bearer_code")))
                    {
                        param.code = results.GetString("tem_bearer_code");
                    }
                    PrintCleanRequest request = new PrintCleanRequest() { param = param.ToString() };
                    F100Express100SDK.Express100Model model = this.CheckModel(myself, obj.GetString("depot_id"));
                    PrintCleanResponse response = model.PrintClean(request);
                    apiLogMsg.ApiParam = response.postValues;
                    apiLogMsg.ApiResult = response.message;

                    // Only result is checked, and the whole response is converted, matching
                    // PrintClean.
                    if (response.result == true)
                    {
                        apiLogMsg.status = 1;
                        result = Cloud.Public.JsonHelper.JsonToDbObject(JsonHelper.ModelToJson(response));
                    }
                    else
                    {
                        // The error text uses returnCode because this is the older cancel response
                        // type, even though it is called from a V2 method.
                        throw new ResultException("错误码：" + response.returnCode + ",错误描述：" + response.message);
                    }
                }
            }
            catch (Exception ex)
            {
                apiLogMsg.status = -1;
                apiLogMsg.ApiResult = "接口处理出错:" + ex.Message;
                throw new ResultException(apiLogMsg.ApiResult.ToString());
            }
            finally
            {
                // The log is written on success and on failure, with status 1 or -1 set just
                // before.
                dao.AddLog(myself, apiLogMsg);
            }
            return result;
        }

    }
}
