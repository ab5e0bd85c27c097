/*
 * Authenticates WeChat mini-program users and issues session tokens: one family of endpoints logs
 * in salesperson (employee) records, by account and password or by a bound openid; the other
 * family, tagged "operator", logs in platform user accounts the same two ways. Each login loads a
 * row through DAWeiXinMinCodeLogin, rejects it on missing id, stopped status, a POS account
 * without a store, or a foreign WeChat binding, then builds a JSON payload with a random token,
 * the serialized row and permission flags. The data-layer login-time update runs on the same
 * database handle, and only after it has been disposed is the token written to Redis. Redis holds
 * a two-way pair between a stable per-user key and the current token, so a new login revokes the
 * old token. The check endpoints rerun the same validation without issuing a token, and
 * UpdateLoginStates only forwards an openid to the data layer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cloud.Plat.DataAccess.DA;
using System.Data;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// Business endpoints for WeChat login, each exposed through its ApiAttr code; request values
    /// come from this.self and every database call goes through DAWeiXinMinCodeLogin or direct SQL
    /// on the DbBase handle.
    /// </summary>
    [ApiAttr("微信管理-登陆")]
    public class BLWeiXinMinCodeLogin : BaseBusiness
    {
        #region 微信登陆(账号登陆)
        ///<summary>
        ///<apiAttr Code="plat.system.weixin.user.login" Caption="微信用户登陆" />
        ///</summary>
        [ApiAttr("plat.system.weixin.user.login", "微信用户登陆")]
        public CloudDataEntity Login()
        {
            // Request parameters are read by name; a missing openid is not checked here, so the
            // binding comparison below decides what an empty openid means.
            string userid = this.self.Get("userid").Value;
            string password = this.self.Get("password").Value;
            string openid = this.self.Get("openid").Value;

            // d_type is passed to the employee lookup and also selects the early return for the
            // "新收银" client below.
            string d_type= this.self.Get("d_type").Value;

            // Both credentials must be non-empty or CheckStringParams stops the call with code 301
            // before any database work is done.
            this.self.CheckStringParams("登陆帐号不能为空！", userid, true, 301);
            this.self.CheckStringParams("登陆密码不能为空！", password, true, 301);

            string guid, MD5key;
            CloudDataEntity cloud = new CloudDataEntity();

            // The database handle lives only for validation and payload building; the Redis
            // section runs after it is disposed, so guid and MD5key are declared outside this
            // block to carry the values across.
            using (DbBase dbf = this.self.GetDbBase())
            {
                // GetEmpItem matches the account and password; an unmatched login still returns a
                // row object, which is why the code tests the id field rather than null.
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();

                //验证登陆
                DbObject db = da.GetEmpItem(dbf, userid, password, d_type);

                //获取系统参数
                DbObject param = JsonHelper.JsonToDbObject(da.Getparms(dbf, db.GetString("depot_id")).GetString("paramjson"));

                // The store-level parameters, parsed from the paramjson column of the row Getparms
                // returns for the employee's depot_id, are copied onto the employee row, so they
                // reach the client inside json_user. Note that this lookup runs before the id
                // check, so even an unmatched login performs it with whatever depot_id the empty
                // row yields.
                db.Add("P1118", param.GetString("P1118"));//禁售管理类
                db.Add("P1119", param.GetInt32("P1119"));//禁售显示方式
                db.Add("P1102", param.GetString("P1102"));//警示天数

                db.Add("P1103", param.GetInt32("P1103"));//警示期间显示进货价与进销差价
                db.Add("P1101", param.GetInt32("P1101"));//显示进销差价
                db.Add("P1011", param.GetInt32("P1011"));//进销差价提示天数

                db.Add("P1021", param.GetInt32("P1021"));//商品资料-商品售价变动
                db.Add("P1115", param.GetInt32("P1115"));//建议零售价低于进货价是否拦截 参数 建议零售价低于进货价 1禁止  0校验
                
                // An empty id means no employee matched the account and password.
                if (string.IsNullOrWhiteSpace(db.GetString("id")))
                {
                    throw new ResultException("登陆帐号或密码不正确！");
                }

                // For the "新收银" client an employee without a linked operator account gets a
                // non-exception failure: Tag -99, Success false and a message. No token is created
                // and Redis is not touched because the method returns inside the using block.
                if (d_type == "新收银")
                {
                    if (string.IsNullOrWhiteSpace(db.GetString("system_user_id")))
                    {
                        cloud.Tag = -99;
                        cloud.MessageInfo = "当前微信绑定营业员，未关联操作员！";
                        cloud.Success = false;
                        return cloud;
                    }
                }

                // If the employee row already carries an openid, the request must present that
                // same openid; an unbound row accepts any openid, including an empty one. For
                // example, a row bound to openid A rejects a request with openid B or with no
                // openid at all.
                if (!string.IsNullOrWhiteSpace(db.GetString("weixin_openid")))
                {
                    if (db.GetString("weixin_openid") != openid)
                    {
                        throw new ResultException("账号已被其他微信绑定！");
                    }
                }

                // Only states exactly equal to 1 may log in; 0, 2 or any other value throws.
                if (!(db.GetInt32("states") == 1))
                {
                    throw new ResultException("帐号已停用，不允许登陆！");
                }

                // utype 3 marks a store POS account, which must have a depot_id. These two checks
                // throw a plain Exception rather than ResultException, so callers that handle the
                // two types differently will see them differently.
                if (db.GetInt32("utype") == 3)
                {
                    //如果是分店POS机
                    if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                    {
                        throw new Exception("POS帐号没有关联店铺！");
                    }
                    //取店铺状态
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new Exception("业务账套店铺未启用！");
                    }
                }
                if (string.IsNullOrWhiteSpace(db.GetString("id")))
                {
                    throw new ResultException("用户账号未建立关联的营业员档案，请联系管理员！");
                }
                if (!(db.GetInt32("states") == 1))
                {
                    throw new ResultException("营业员档案已停用，不允许登陆！");
                }

                //判断档案是否已绑定确定是否抛出异常信息
                if (!string.IsNullOrWhiteSpace(db.GetString("weixin_openid")))
                {
                    if (db.GetString("weixin_openid") != openid)
                    {
                        throw new ResultException("档案已被其他微信绑定！");
                    }
                }

                //md5 固定token
                guid = DESHelper.EncryptToMD5("weixin_sales_" + Guid.NewGuid().ToString()).ToUpper();
                // guid is random per login and becomes the session token; MD5key is derived only
                // from the employee id, so it is the same on every login by that employee. The
                // "weixin_sales_" prefix keeps these keys apart from the "weixin_" keys used by
                // the operator endpoints, even when an employee id and a user id have the same
                // value.
                MD5key = DESHelper.EncryptToMD5("weixin_sales_" + db.GetString("id")).ToUpper();


                // Appkey is a 32-character MD5 of the token, a fixed literal and the configured
                // AppKey; because it depends on guid, it changes with every login. It is added to
                // the row before serialization, so it travels inside json_user.
                string Appkey = MD5Helper.Encrypt32(string.Format("{0}vendor.example{1}", guid, ConfigHelper.GetValue("AppKey")));
                db.Add("Appkey", Appkey);


                // dbja is the response payload: usersign is the token and json_user is the whole
                // employee row with the merged parameters and Appkey.
                DbObject dbja = new DbObject();
                dbja.Add("usersign", guid);
                dbja.Add("json_user", JsonHelper.ModelToJson<DbObject>(db));
                //增加查看成本价与售价的权限字段
                DbObject sql_db = dbf.QueryItem("SELECT TOP 1 a.byviewcost,a.byviewprice FROM dbo.plat_user AS a WHERE a.id = @user_id", new { user_id = db.GetString("system_user_id") });
                // The view-cost and view-price permissions are read from plat_user using the
                // employee's system_user_id, i.e. the linked operator account, not the employee
                // id.
                dbja.Add("byviewcost", sql_db.GetBoolean("byviewcost"));
                dbja.Add("byviewprice", sql_db.GetBoolean("byviewprice"));

                //增加是否总仓POS (by_stock_user=1则是总仓POS;0则是门店POS)
                if (dbf.ExistsSql(@"SELECT TOP 1 1
FROM dbo.plat_user AS a
INNER JOIN dbo.b_depot AS b ON a.depot_id = b.id
WHERE a.id = @user_id
AND b.d_type IN (0, 1)", new { user_id = db.GetString("system_user_id") }))
                {
                    // by_stock_user is 1 when the linked operator's depot has d_type 0 or 1 and 0
                    // otherwise, including when no operator or depot row matches.
                    dbja.Add("by_stock_user", 1);
                }
                else
                {
                    dbja.Add("by_stock_user", 0);
                }

                // Tag 1 marks success; the same token is also returned in MessageInfo at the end.
                cloud.Tag = 1;
                cloud.Data = JsonHelper.ModelToJson<DbObject>(dbja);

                // The openid is handed to the data-layer login-time update for this employee id.
                // It runs after the payload is built but before Redis, so if it throws, no token
                // is stored and the caller gets the exception.
                da.editEmpLoginTime(dbf, new { openid = openid }, db.GetString("id"));


            }

            // Redis stores MD5key → guid and guid → MD5key. A later request can map a token back
            // to its user key, and a new login can find and revoke the previous token.
            using (Cloud.Public.RedisHelper redisHelper = new Cloud.Public.RedisHelper())
            {
                // If an earlier session exists, its token key is removed, so only the token issued
                // here stays valid for this employee. The MD5key entry itself is overwritten by
                // the Set below.
                if (redisHelper.ExistsKey(MD5key))
                {
                    string tempkete = redisHelper.GetString(MD5key);

                    if (redisHelper.ExistsKey(tempkete))
                    {
                        redisHelper.Remove(tempkete);
                    }
                }
                // The same interval, 3600000 (60 × 60 × 1000), is passed to both Set calls, so the
                // pair is written with identical lifetimes.
                int interval = 3600000;
                redisHelper.Set(MD5key, guid, interval);
                redisHelper.Set(guid, MD5key, interval);
            }

            // The token is returned in MessageInfo besides being inside Data as usersign.
            cloud.MessageInfo = guid;
            return cloud;
        }
        #endregion

        #region 微信登陆(Openid登陆)
        ///<summary>
        ///<apiAttr Code="plat.system.weixin.openid.login" Caption="微信用户Openid登陆" />
        ///</summary>
        [ApiAttr("plat.system.weixin.openid.login", "微信用户Openid登陆")]
        public CloudDataEntity Login_Open()
        {
            // Openid login for employees: the openid is the only credential, so an empty one is
            // rejected with code 301 and the client is told to use account login.
            string openid = this.self.Get("openid").Value;
            this.self.CheckStringParams("openid为空,请通过账号模式登陆！", openid, true, 301);

            // d_type filters the openid lookup and triggers the same "新收银" early return as in
            // Login.
            string d_type= this.self.Get("d_type").Value;

            string guid, MD5key;
            CloudDataEntity cloud = new CloudDataEntity();

            using (DbBase dbf = this.self.GetDbBase())
            {
                // Apart from the lookup by openid and the error text for an unbound openid, the
                // steps below match Login; changes to one usually need the same change in the
                // other.
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();

                //验证登陆
                DbObject db = da.GetEmpOpenidItem(dbf, openid,d_type);

                //获取系统参数
                DbObject param = JsonHelper.JsonToDbObject(da.Getparms(dbf, db.GetString("depot_id")).GetString("paramjson"));

                // Store parameters are merged onto the employee row exactly as in Login, so both
                // login modes give the client the same json_user shape.
                db.Add("P1118", param.GetString("P1118"));//禁售管理类
                db.Add("P1119", param.GetInt32("P1119"));//禁售显示方式
                db.Add("P1102", param.GetString("P1102"));//警示天数

                db.Add("P1103", param.GetInt32("P1103"));//警示期间显示进货价与进销差价
                db.Add("P1101", param.GetInt32("P1101"));//显示进销差价
                db.Add("P1011", param.GetInt32("P1011"));//进销差价提示天数

                db.Add("P1021", param.GetInt32("P1021"));//商品资料-商品售价变动
                db.Add("P1115", param.GetInt32("P1115"));//建议零售价低于进货价是否拦截 参数 建议零售价低于进货价 1禁止  0校验

                // An empty id here means no employee is bound to this openid.
                if (string.IsNullOrWhiteSpace(db.GetString("id")))
                {
                    throw new ResultException("微信未绑定任何营业员，请用账号登陆！");
                }

                // Same early return as Login: Tag -99 and Success false, with no token and no
                // Redis write.
                if (d_type == "新收银")
                {
                    if (string.IsNullOrWhiteSpace(db.GetString("system_user_id")))
                    {
                        cloud.Tag = -99;
                        cloud.MessageInfo = "当前微信绑定营业员，未关联操作员！";
                        cloud.Success = false;
                        return cloud;
                    }
                }

                // The row was found by openid, yet its stored weixin_openid is still compared with
                // the request; the check throws only when the row carries a different non-empty
                // value.
                if (!string.IsNullOrWhiteSpace(db.GetString("weixin_openid")))
                {
                    if (db.GetString("weixin_openid") != openid)
                    {
                        throw new ResultException("账号已被其他微信绑定！");
                    }
                }

                // States must be exactly 1, as in Login.
                if (!(db.GetInt32("states") == 1))
                {
                    throw new ResultException("帐号已停用，不允许登陆！");
                }

                if (db.GetInt32("utype") == 3)
                {
                    //如果是分店POS机
                    if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                    {
                        throw new Exception("POS帐号没有关联店铺！");
                    }
                    //取店铺状态
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new Exception("业务账套店铺未启用！");
                    }
                }
                if (string.IsNullOrWhiteSpace(db.GetString("id")))
                {
                    throw new ResultException("用户账号未建立关联的营业员档案，请联系管理员！");
                }
                if (!(db.GetInt32("states") == 1))
                {
                    throw new ResultException("营业员档案已停用，不允许登陆！");
                }

                //判断档案是否已绑定确定是否抛出异常信息
                if (!string.IsNullOrWhiteSpace(db.GetString("weixin_openid")))
                {
                    if (db.GetString("weixin_openid") != openid)
                    {
                        throw new ResultException("档案已被其他微信绑定！");
                    }
                }

                //md5 固定uuid
                guid = DESHelper.EncryptToMD5("weixin_sales_" + Guid.NewGuid().ToString()).ToUpper();
                // The "weixin_sales_" prefix matches Login, so an openid login and an account
                // login by the same employee share one MD5key and revoke each other's tokens.
                MD5key = DESHelper.EncryptToMD5("weixin_sales_" + db.GetString("id")).ToUpper();

                // Appkey is built from the new token as in Login and travels inside json_user.
                string Appkey = MD5Helper.Encrypt32(string.Format("{0}vendor.example{1}", guid, ConfigHelper.GetValue("AppKey")));
                db.Add("Appkey", Appkey);

                DbObject dbja = new DbObject();
                dbja.Add("usersign", guid);
                dbja.Add("json_user", JsonHelper.ModelToJson<DbObject>(db));
                //增加查看成本价与售价的权限字段
                DbObject sql_db = dbf.QueryItem("SELECT TOP 1 a.byviewcost,a.byviewprice FROM dbo.plat_user AS a WHERE a.id = @user_id", new { user_id = db.GetString("system_user_id") });
                dbja.Add("byviewcost", sql_db.GetBoolean("byviewcost"));
                dbja.Add("byviewprice", sql_db.GetBoolean("byviewprice"));

                //增加是否总仓POS (by_stock_user=1则是总仓POS;0则是门店POS)
                if (dbf.ExistsSql(@"SELECT TOP 1 1
FROM dbo.plat_user AS a
INNER JOIN dbo.b_depot AS b ON a.depot_id = b.id
WHERE a.id = @user_id
AND b.d_type IN (0, 1)", new { user_id = db.GetString("system_user_id") }))
                {
                    dbja.Add("by_stock_user", 1);
                }
                else
                {
                    dbja.Add("by_stock_user", 0);
                }

                // Success payload, built the same way as in Login.
                cloud.Tag = 1;
                cloud.Data = JsonHelper.ModelToJson<DbObject>(dbja);

                // The login-time update receives the openid and the employee id, as in Login.
                da.editEmpLoginTime(dbf, new { openid = openid }, db.GetString("id"));

            }

            // Same single-session rotation as Login: the previous token is removed and both
            // directions are rewritten with 3600000.
            using (Cloud.Public.RedisHelper redisHelper = new Cloud.Public.RedisHelper())
            {
                if (redisHelper.ExistsKey(MD5key))
                {
                    string tempkete = redisHelper.GetString(MD5key);

                    if (redisHelper.ExistsKey(tempkete))
                    {
                        redisHelper.Remove(tempkete);
                    }
                }
                int interval = 3600000;
                redisHelper.Set(MD5key, guid, interval);
                redisHelper.Set(guid, MD5key, interval);
            }


            cloud.MessageInfo = guid;
            return cloud;
        }
        #endregion

        #region 检查微信是否处于登录状态
        /// <summary>
        /// Status check for employees: it reruns the openid validation and returns a Success flag
        /// without creating a token or touching Redis.
        /// </summary>
        [ApiAttr("plat.system.weixin.user.check", "检查微信用户状态")]
        public CloudDataEntity OutLogin()
        {
            // The openid is not validated for emptiness here; whatever GetEmpOpenidItem returns
            // for it decides the outcome.
            string openid = this.self.Get("openid").Value;
            string d_type= this.self.Get("d_type").Value;

            CloudDataEntity cloud = new CloudDataEntity();

            using (DbBase dbf = this.self.GetDbBase())
            {
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();

                // Success starts true and is returned unchanged when every check passes; every
                // failure path below throws, so the caller receives the exception, not an entity
                // with Success false.
                cloud.Success = true;
                // The same lookup as Login_Open, with the same d_type filter.
                DbObject db = da.GetEmpOpenidItem(dbf, openid, d_type);


                // An empty id means the openid is not bound to any employee.
                if (string.IsNullOrWhiteSpace(db.GetString("id")))
                {
                    cloud.Success = false;
                    throw new ResultException("微信唯一标识不存在,请通过账号模式登陆！！");
                }

                if (!(db.GetInt32("states") == 1))
                {
                    cloud.Success = false;
                    throw new ResultException("帐号已停用，不允许登陆！");
                }

                // A POS account (utype 3) must still have a depot; unlike the login methods, this
                // check does not test states a second time.
                if (db.GetInt32("utype") == 3)
                {
                    //如果是分店POS机
                    if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                    {
                        cloud.Success = false;
                        throw new Exception("POS帐号没有关联店铺！");
                    }
                }

                //再次获取营业员中是否存在绑定
                DbObject item = da.GetEmpOpenidItem(dbf, openid, d_type);
                // The employee is looked up again with the same openid and d_type, and that second
                // row's id and states are checked.
                if (string.IsNullOrWhiteSpace(item.GetString("id")))
                {
                    cloud.Success = false;
                    throw new ResultException("微信唯一标识不存在,请通过账号模式登陆！！");
                }

                // The second row must also have states equal to 1.
                if (!(item.GetInt32("states") == 1))
                {
                    cloud.Success = false;
                    throw new ResultException("营业员档案已停用，不允许登陆！");
                }

            }

            // Reached only when every check passed, so Success is true here.
            return cloud;
        }
        #endregion

        #region 更新微信状态为登出
        /// <summary>
        /// Passes the openid to the data layer's UpdateLoginStates and returns an empty entity; no
        /// check is made on the openid, and no Redis key is removed.
        /// </summary>
        [ApiAttr("plat.system.weixin.login.update", "更新登账状态")]
        public CloudDataEntity UpdateLoginStates()
        {
            // An empty or missing openid is forwarded as it is.
            string openid = this.self.Get("openid").Value;

            CloudDataEntity cloud = new CloudDataEntity();

            using (DbBase dbf = this.self.GetDbBase())
            {
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();
                // All logic for this endpoint lives in the data-layer call; any exception from it
                // reaches the caller.
                da.UpdateLoginStates(dbf, openid);

            }

            // The entity is returned with its default values, since nothing is set on it.
            return cloud;
        }
        #endregion

        #region 统一版本(用户账户登录)
        /// <summary>
        /// Account login for platform user accounts (operators): validation as for employees, plus
        /// a by_weixin permission and extra system parameters and permission flags in the payload.
        /// </summary>
        [ApiAttr("plat.system.weixin.operator.user.login", "微信用户登陆(用户账号)")]
        public CloudDataEntity User_Login()
        {
            // wxwork equal to "wxwork" selects the branch below; any other value, including empty,
            // takes the else branch.
            string wxwork = this.self.Get("wxwork").Value;

            string userid = this.self.Get("userid").Value;
            string password = this.self.Get("password").Value;
            string openid = this.self.Get("openid").Value;

            this.self.CheckStringParams("登陆帐号不能为空！", userid, true, 301);
            this.self.CheckStringParams("登陆密码不能为空！", password, true, 301);

            string guid, MD5key;
            CloudDataEntity cloud = new CloudDataEntity();

            using (DbBase dbf = this.self.GetDbBase())
            {
                // GetOperatorItem matches the account and password; as with employees, a failed
                // match is detected by an empty id.
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();

                //验证登陆
                DbObject db = da.GetOperatorItem(dbf, userid, password);

                // The two branches differ only in the field the openid is stored under in
                // editUserLoginTime: weixin_userid for "wxwork", weixin_openid otherwise.
                if (wxwork == "wxwork")
                {
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("登陆帐号或密码不正确！");
                    }
                    // by_weixin equal to 0 bars the account from the mini-program even with
                    // correct credentials.
                    if (db.GetInt32("by_weixin") == 0)
                    {
                        throw new ResultException("当前帐号没有权限登陆小程序！");
                    }
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("帐号已停用，不允许登陆！");
                    }

                    if (db.GetInt32("utype") == 3)
                    {
                        //如果是分店POS机
                        if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                        {
                            throw new Exception("POS帐号没有关联店铺！");
                        }
                        //取店铺状态
                        if (!(db.GetInt32("states") == 1))
                        {
                            throw new Exception("业务账套店铺未启用！");
                        }
                    }
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("用户账号未建立关联的营业员档案，请联系管理员！");
                    }
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("营业员档案已停用，不允许登陆！");
                    }

                    //md5
                    guid = DESHelper.EncryptToMD5("weixin_" + Guid.NewGuid().ToString()).ToUpper();
                    // The "weixin_" prefix gives operator sessions a key space separate from the
                    // "weixin_sales_" employee sessions.
                    MD5key = DESHelper.EncryptToMD5("weixin_" + db.GetString("id")).ToUpper();

                    DbObject dbja = new DbObject();
                    dbja.Add("usersign", guid);
                    dbja.Add("json_user", JsonHelper.ModelToJson<DbObject>(db));

                    // These system parameters come from SystemParamsHelper, not from the store's
                    // paramjson used in the employee logins. Each value is read through a fresh
                    // GetParams call.
                    dbja.Add("P1001305", SystemParamsHelper.GetParams().GetBoolean("P1001305"));
                    dbja.Add("P1001306", SystemParamsHelper.GetParams().GetString("P1001306"));
                    dbja.Add("P1001307", SystemParamsHelper.GetParams().GetString("P1001307"));
                    dbja.Add("P1001320", SystemParamsHelper.GetParams().GetString("P1001320"));


                    //增加查看成本价与售价的权限字段
                    DbObject sql_db = dbf.QueryItem("SELECT TOP 1 a.byviewcost,a.byviewprice FROM dbo.plat_user AS a WHERE a.id = @user_id", new { user_id = db.GetString("id") });
                    dbja.Add("byviewcost", sql_db.GetBoolean("byviewcost"));
                    dbja.Add("byviewprice", sql_db.GetBoolean("byviewprice"));

                    // P100034 is true when plat_user_powerext has no row with power_id '100034'
                    // for this user, and false when such a row exists. For example, a user with
                    // that row gets false.
                    bool P100034 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100034' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100034 = true;
                    }
                    dbja.Add("P100034", P100034);

                    // P100043 follows the same rule for power_id '100043': absence of the row
                    // gives true.
                    bool P100043 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100043' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100043 = true;
                    }
                    dbja.Add("P100043", P100043);


                    // Unlike the employee logins, Appkey is added to the outer payload here, not
                    // to the user row, so it is not inside json_user.
                    string Appkey = MD5Helper.Encrypt32(string.Format("{0}vendor.example{1}", guid, ConfigHelper.GetValue("AppKey")));
                    dbja.Add("Appkey", Appkey);

                    cloud.Tag = 1;
                    cloud.Data = JsonHelper.ModelToJson<DbObject>(dbja);

                    // In the "wxwork" branch the token and openid go to editUserLoginTime as
                    // usersign and weixin_userid for this user id.
                    da.editUserLoginTime(dbf, new { usersign = guid, weixin_userid = openid }, db.GetString("id"));

                }
                else
                {
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("登陆帐号或密码不正确！");
                    }
                    if (db.GetInt32("by_weixin") == 0)
                    {
                        throw new ResultException("当前帐号没有权限登陆小程序！");
                    }
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("帐号已停用，不允许登陆！");
                    }

                    if (db.GetInt32("utype") == 3)
                    {
                        //如果是分店POS机
                        if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                        {
                            throw new Exception("POS帐号没有关联店铺！");
                        }
                        //取店铺状态
                        if (!(db.GetInt32("states") == 1))
                        {
                            throw new Exception("业务账套店铺未启用！");
                        }
                    }
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("用户账号未建立关联的营业员档案，请联系管理员！");
                    }
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("营业员档案已停用，不允许登陆！");
                    }


                    //md5
                    guid = DESHelper.EncryptToMD5("weixin_" + Guid.NewGuid().ToString()).ToUpper();
                    MD5key = DESHelper.EncryptToMD5("weixin_" + db.GetString("id")).ToUpper();

                    DbObject dbja = new DbObject();
                    dbja.Add("usersign", guid);
                    dbja.Add("json_user", JsonHelper.ModelToJson<DbObject>(db));
                    dbja.Add("P1001305", SystemParamsHelper.GetParams().GetBoolean("P1001305"));
                    dbja.Add("P1001306", SystemParamsHelper.GetParams().GetString("P1001306"));
                    dbja.Add("P1001307", SystemParamsHelper.GetParams().GetString("P1001307"));
                    dbja.Add("P1001320", SystemParamsHelper.GetParams().GetString("P1001320"));


                    //增加查看成本价与售价的权限字段
                    DbObject sql_db = dbf.QueryItem("SELECT TOP 1 a.byviewcost,a.byviewprice FROM dbo.plat_user AS a WHERE a.id = @user_id", new { user_id = db.GetString("id") });
                    dbja.Add("byviewcost", sql_db.GetBoolean("byviewcost"));
                    dbja.Add("byviewprice", sql_db.GetBoolean("byviewprice"));

                    bool P100034 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100034' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100034 = true;
                    }
                    dbja.Add("P100034", P100034);

                    bool P100043 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100043' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100043 = true;
                    }
                    dbja.Add("P100043", P100043);


                    string Appkey = MD5Helper.Encrypt32(string.Format("{0}vendor.example{1}", guid, ConfigHelper.GetValue("AppKey")));
                    dbja.Add("Appkey", Appkey);

                    cloud.Tag = 1;
                    cloud.Data = JsonHelper.ModelToJson<DbObject>(dbja);

                    // Outside "wxwork" the openid is passed as weixin_openid instead.
                    da.editUserLoginTime(dbf, new { usersign = guid, weixin_openid = openid }, db.GetString("id"));

                }

            }

            using (Cloud.Public.RedisHelper redisHelper = new Cloud.Public.RedisHelper())
            {
                if (redisHelper.ExistsKey(MD5key))
                {
                    string tempkete = redisHelper.GetString(MD5key);
                    // This method removes the old MD5key entry before removing the old token; the
                    // Set below writes it again, so the end state in Redis is the same pair.
                    redisHelper.Remove(MD5key);

                    if (redisHelper.ExistsKey(tempkete))
                    {
                        redisHelper.Remove(tempkete);
                    }
                }
                // Both directions get the same 3600000 value, as in the employee logins.
                int interval = 3600000;
                redisHelper.Set(MD5key, guid, interval);
                redisHelper.Set(guid, MD5key, interval);
            }

            cloud.MessageInfo = guid;
            return cloud;
        }
        #endregion

        #region 检查绑定微信状态(用户账户)
        /// <summary>
        /// Openid login for platform user accounts; wxwork selects which openid lookup is used and
        /// which binding field is written.
        /// </summary>
        [ApiAttr("plat.system.weixin.operator.openid.login", "微信用户Openid登陆(用户账号)")]
        public CloudDataEntity User_Login_Open()
        {
            string openid = this.self.Get("openid").Value;
            this.self.CheckStringParams("openid为空,请通过账号模式登陆！", openid, true, 301);

            string guid, MD5key;
            CloudDataEntity cloud = new CloudDataEntity();

            using (DbBase dbf = this.self.GetDbBase())
            {
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();

                //验证登陆
                DbObject db = new DbObject();

                // wxwork is read here and used twice: for the lookup choice and for the validation
                // branch.
                string wxwork = this.self.Get("wxwork").Value;
                // "wxwork" uses GetOperatorOpenidItemQy, and every other value uses
                // GetOperatorOpenidItem.
                if (wxwork == "wxwork")
                {
                    db = da.GetOperatorOpenidItemQy(dbf, openid);
                }
                else
                {
                    db = da.GetOperatorOpenidItem(dbf, openid);
                }

                //判断是否是微信小程序通过企业微信账号登陆
                if (wxwork == "wxwork")
                {
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("微信未绑定任何用户名，请用账号登陆！");
                    }

                    if (db.GetInt32("by_weixin") == 0)
                    {
                        throw new ResultException("当前帐号没有权限登陆小程序！");
                    }

                    // Only the "wxwork" branch compares the stored weixin_userid with the request;
                    // the other branch performs no binding comparison.
                    if (!string.IsNullOrWhiteSpace(db.GetString("weixin_userid")))
                    {
                        if (db.GetString("weixin_userid") != openid)
                        {
                            throw new ResultException("账号已被其他微信绑定！");
                        }
                    }

                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("帐号已停用，不允许登陆！");
                    }

                    if (db.GetInt32("utype") == 3)
                    {
                        //如果是分店POS机
                        if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                        {
                            throw new Exception("POS帐号没有关联店铺！");
                        }
                        //取店铺状态
                        if (!(db.GetInt32("states") == 1))
                        {
                            throw new Exception("业务账套店铺未启用！");
                        }
                    }
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("用户账号未建立关联的营业员档案，请联系管理员！");
                    }
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("账号已停用，不允许登陆！");
                    }

                    //判断档案是否已绑定确定是否抛出异常信息
                    if (!string.IsNullOrWhiteSpace(db.GetString("weixin_userid")))
                    {
                        if (db.GetString("weixin_userid") != openid)
                        {
                            throw new ResultException("账号已被其他微信绑定！");
                        }
                    }

                    //md5 固定uuid
                    guid = DESHelper.EncryptToMD5("weixin_" + Guid.NewGuid().ToString()).ToUpper();
                    // Same "weixin_" key scheme as User_Login, so account and openid logins of one
                    // user revoke each other's tokens.
                    MD5key = DESHelper.EncryptToMD5("weixin_" + db.GetString("id")).ToUpper();

                    DbObject dbja = new DbObject();
                    dbja.Add("usersign", guid);
                    dbja.Add("json_user", JsonHelper.ModelToJson<DbObject>(db));
                    dbja.Add("P1001305", SystemParamsHelper.GetParams().GetBoolean("P1001305"));
                    dbja.Add("P1001306", SystemParamsHelper.GetParams().GetString("P1001306"));
                    dbja.Add("P1001307", SystemParamsHelper.GetParams().GetString("P1001307"));
                    dbja.Add("P1001320", SystemParamsHelper.GetParams().GetString("P1001320"));


                    //增加查看成本价与售价的权限字段
                    DbObject sql_db = dbf.QueryItem("SELECT TOP 1 a.byviewcost,a.byviewprice FROM dbo.plat_user AS a WHERE a.id = @user_id", new { user_id = db.GetString("id") });
                    dbja.Add("byviewcost", sql_db.GetBoolean("byviewcost"));
                    dbja.Add("byviewprice", sql_db.GetBoolean("byviewprice"));

                    bool P100034 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100034' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100034 = true;
                    }
                    dbja.Add("P100034", P100034);

                    bool P100043 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100043' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100043 = true;
                    }
                    dbja.Add("P100043", P100043);

                    string Appkey = MD5Helper.Encrypt32(string.Format("{0}vendor.example{1}", guid, ConfigHelper.GetValue("AppKey")));
                    dbja.Add("Appkey", Appkey);

                    cloud.Tag = 1;
                    cloud.Data = JsonHelper.ModelToJson<DbObject>(dbja);

                    // The token and openid are stored as weixin_userid, as in the "wxwork" branch
                    // of User_Login.
                    da.editUserLoginTime(dbf, new { usersign = guid, weixin_userid = openid }, db.GetString("id"));

                }
                else
                {
                    // The non-wxwork branch repeats the checks except the binding comparison, and
                    // stores the openid as weixin_openid below.
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("微信未绑定任何用户名，请用账号登陆！");
                    }

                    if (db.GetInt32("by_weixin") == 0)
                    {
                        throw new ResultException("当前帐号没有权限登陆小程序！");
                    }

                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("帐号已停用，不允许登陆！");
                    }

                    if (db.GetInt32("utype") == 3)
                    {
                        //如果是分店POS机
                        if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                        {
                            throw new Exception("POS帐号没有关联店铺！");
                        }
                        //取店铺状态
                        if (!(db.GetInt32("states") == 1))
                        {
                            throw new Exception("业务账套店铺未启用！");
                        }
                    }
                    if (string.IsNullOrWhiteSpace(db.GetString("id")))
                    {
                        throw new ResultException("用户账号未建立关联的营业员档案，请联系管理员！");
                    }
                    if (!(db.GetInt32("states") == 1))
                    {
                        throw new ResultException("账号已停用，不允许登陆！");
                    }


                    //md5 固定uuid
                    guid = DESHelper.EncryptToMD5("weixin_" + Guid.NewGuid().ToString()).ToUpper();
                    MD5key = DESHelper.EncryptToMD5("weixin_" + db.GetString("id")).ToUpper();


                    DbObject dbja = new DbObject();
                    dbja.Add("usersign", guid);
                    dbja.Add("json_user", JsonHelper.ModelToJson<DbObject>(db));
                    dbja.Add("P1001305", SystemParamsHelper.GetParams().GetBoolean("P1001305"));
                    dbja.Add("P1001306", SystemParamsHelper.GetParams().GetString("P1001306"));
                    dbja.Add("P1001307", SystemParamsHelper.GetParams().GetString("P1001307"));
                    dbja.Add("P1001320", SystemParamsHelper.GetParams().GetString("P1001320"));


                    //增加查看成本价与售价的权限字段
                    DbObject sql_db = dbf.QueryItem("SELECT TOP 1 a.byviewcost,a.byviewprice FROM dbo.plat_user AS a WHERE a.id = @user_id", new { user_id = db.GetString("id") });
                    dbja.Add("byviewcost", sql_db.GetBoolean("byviewcost"));
                    dbja.Add("byviewprice", sql_db.GetBoolean("byviewprice"));

                    bool P100034 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100034' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100034 = true;
                    }
                    dbja.Add("P100034", P100034);

                    bool P100043 = false;
                    if (!dbf.ExistsSql(@"SELECT * FROM dbo.plat_user_powerext WHERE power_id = '100043' AND [user_id] = @user_id", new { user_id = db.GetString("id") }))
                    {
                        P100043 = true;
                    }
                    dbja.Add("P100043", P100043);


                    string Appkey = MD5Helper.Encrypt32(string.Format("{0}vendor.example{1}", guid, ConfigHelper.GetValue("AppKey")));
                    dbja.Add("Appkey", Appkey);

                    cloud.Tag = 1;
                    cloud.Data = JsonHelper.ModelToJson<DbObject>(dbja);

                    da.editUserLoginTime(dbf, new { usersign = guid, weixin_openid = openid }, db.GetString("id"));

                }
            }

            // Same token rotation as the employee logins: the old token found under MD5key is
            // removed, then both directions are written.
            using (Cloud.Public.RedisHelper redisHelper = new Cloud.Public.RedisHelper())
            {
                if (redisHelper.ExistsKey(MD5key))
                {
                    string tempkete = redisHelper.GetString(MD5key);

                    if (redisHelper.ExistsKey(tempkete))
                    {
                        redisHelper.Remove(tempkete);
                    }
                }
                int interval = 3600000;
                redisHelper.Set(MD5key, guid, interval);
                redisHelper.Set(guid, MD5key, interval);

            }

            cloud.MessageInfo = guid;
            return cloud;
        }
        #endregion

        #region 检查微信是否处于登录状态(统一版本)
        /// <summary>
        /// Status check for platform user accounts: it chooses the lookup by wxwork as
        /// User_Login_Open does, then checks id, states and the POS depot, without issuing a token.
        /// </summary>
        [ApiAttr("plat.system.weixin.operator.user.check", "检查微信用户状态(用户账号)")]
        public CloudDataEntity User_OutLogin()
        {
            string openid = this.self.Get("openid").Value;


            CloudDataEntity cloud = new CloudDataEntity();

            using (DbBase dbf = this.self.GetDbBase())
            {
                DAWeiXinMinCodeLogin da = new DAWeiXinMinCodeLogin();

                cloud.Success = true;
                DbObject db = new DbObject();


                // Any wxwork value other than "wxwork" uses the non-enterprise lookup.
                string wxwork = this.self.Get("wxwork").Value;
                if (wxwork == "wxwork")
                {
                    db = da.GetOperatorOpenidItemQy(dbf, openid);
                }
                else
                {
                    db = da.GetOperatorOpenidItem(dbf, openid);
                }

                // An empty id means the openid is not bound to any user account; as in OutLogin,
                // failures throw rather than return Success false.
                if (string.IsNullOrWhiteSpace(db.GetString("id")))
                {
                    cloud.Success = false;
                    throw new ResultException("微信唯一标识不存在,请通过账号模式登陆！！");
                }

                if (!(db.GetInt32("states") == 1))
                {
                    cloud.Success = false;
                    throw new ResultException("帐号已停用，不允许登陆！");
                }

                // For POS accounts (utype 3) only the depot link is checked; the by_weixin
                // permission is not tested here.
                if (db.GetInt32("utype") == 3)
                {
                    //如果是分店POS机
                    if (string.IsNullOrWhiteSpace(db.GetString("depot_id")))
                    {
                        cloud.Success = false;
                        throw new Exception("POS帐号没有关联店铺！");
                    }
                }
            }


            // Reached only when all checks passed, so Success is true.
            return cloud;
        }
        #endregion
    }
}
