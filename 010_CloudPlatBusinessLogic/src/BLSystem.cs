/*
 * Runs the platform's system API operations: it checks an account book by its authorization key,
 * logs users in and out, tracks sessions in Redis, and hands clients server, shop, branch, menu
 * and system parameters. Request values come from self.Get. The base database (GetDbBase) holds
 * users, depots and parameters, and the master database (GetDbMaster) holds books, the client
 * version and MIME types. Login creates a random signature and stores two Redis entries that link
 * it to a fixed per-user key, so a new login removes the previous session's signature.
 * CheckUserSign then accepts only signatures still present in Redis. ApplySystemParams merges
 * stored parameter JSON and writes Redis caches keyed by database, user and depot.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic;
using System.Linq;
using Cloud.Plat.DataAccess.DA;
using Cloud.Plat.DataAccess;
using Cloud.Public.DataAccess.system;

namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    /// 系统业务处理
    /// </summary>
    [ApiAttr("系统业务处理")]
    public class BLSystem : BaseBusiness
    {
        #region 帐套校验

        /// <summary>
        /// 帐套校验
        /// </summary>
        [ApiAttr("plat.system.book.check.login", "帐套登陆校验")]
        public CloudDataEntity BookCheck()
        {
            // Tag keeps its default unless the client version check below sets it to -9. On
            // success, Data carries the book row as JSON.
            CloudDataEntity result = new CloudDataEntity();

            string authkey = self.Get("authkey").Value;
            var client_ver = self.Get("client_ver").Value;
            var userid = Self.Get("userid").Value;

            // A blank or whitespace-only key is rejected before either database is opened.
            if (string.IsNullOrWhiteSpace(authkey))
            {
                throw new ResultException("帐套授权码不能为空！");
            }

            // Starts at type 1. A stored utype of 0 also maps to 1, so only types 2 and 3 change
            // the API URL further down.
            var _userType = 1;

            using (var db = Self.GetDbBase())
            {
                // Reads the caller's user type from the base database before the master database
                // is opened for the book lookup.
                var item = db.QueryItem("select utype from plat_user where userid = @userid", new { userid = userid });

                if (item.GetInt32("utype") == 0)
                {
                    _userType = 1;
                }
                else
                {
                    _userType = item.GetInt32("utype");
                }
            }

            using (var masterdb = self.GetDbMaster())
            {
                var daSystem = new DASystem();
                // GetBook returns every book row matching the key. Exactly one row must match:
                // zero rows and several rows each throw a different message.
                var rows = daSystem.GetBook(masterdb, authkey);

                if (rows.Count == 0)
                {
                    throw new ResultException("帐套授权码不正确！");
                }
                if (rows.Count > 1)
                {
                    throw new ResultException("帐套设置出错，请检查配置！");
                }

                var row = rows[0];

                // Only a book with states equal to 1 may log in. Any other value, including 0, is
                // rejected.
                if (!(row.GetInt32("states") == 1))
                {
                    throw new ResultException("帐套已停用，不允许登陆！");
                }

                // A stored client version of "-1" switches the check off. A mismatch does not
                // throw: it sets Tag to -9 and processing goes on, so the client still receives
                // the book data.
                var  clientver = daSystem.getClientVer(masterdb);

                if(clientver != "-1")
                {
                    if(client_ver != clientver)
                    {
                        result.Tag = -9;
                    }
                }

                var dbConnect = "";

                // Type 3 users get api_dpt_url in place of api_url, but only when it is longer
                // than 10 characters. For example, an 8-character value is ignored and the
                // original api_url is kept. The change applies only to the row returned here.
                if(_userType == 3)
                {
                    dbConnect = row.GetString("api_dpt_url");
                    if(!string.IsNullOrWhiteSpace(dbConnect) && dbConnect.Length > 10)
                    {
                        row.Set("api_url", row.GetString("api_dpt_url"));
                    }

                }

                // Type 2 users get api_mch_url in place of api_url, under the same
                // more-than-10-characters rule as the type 3 branch above.
                if(_userType == 2)
                {
                    dbConnect = row.GetString("api_mch_url");
                    if(!string.IsNullOrWhiteSpace(dbConnect) && dbConnect.Length > 10)
                    {
                        row.Set("api_url", row.GetString("api_mch_url"));
                    }
                }

                // Snapshot of the server configuration values, read through ConfigHelper at the
                // time of each successful check.
                DbObject sysconfig = new DbObject();
                sysconfig.Add("DbBase", ConfigHelper.GetValue("DbBase"));
                sysconfig.Add("RedisServerUrl", ConfigHelper.GetValue("RedisServerUrl"));
                sysconfig.Add("FileServerUrl", ConfigHelper.GetValue("FileServerUrl"));
                sysconfig.Add("UpdateUrl", ConfigHelper.GetValue("UpdateUrl"));
                sysconfig.Add("QueryCacheUrl", ConfigHelper.GetValue("QueryCacheUrl"));
                sysconfig.Add("TempDB", ConfigHelper.GetValue("TempDB"));
                sysconfig.Add("PowerDB", ConfigHelper.GetValue("PowerDB"));
                sysconfig.Add("PageSize", ConfigHelper.GetValue("PageSize"));
                sysconfig.Add("ImageWidth", ConfigHelper.GetValue("ImageWidth"));
                sysconfig.Add("ImageHeight", ConfigHelper.GetValue("ImageHeight"));
                sysconfig.Add("RemotingQueryUrl", ConfigHelper.GetValue("RemotingQueryUrl"));
                sysconfig.Add("DataServiceHost", ConfigHelper.GetValue("DataServiceHost"));
                sysconfig.Add("DataServicePort", ConfigHelper.GetValue("DataServicePort"));
                sysconfig.Add("DataServiceUrl", ConfigHelper.GetValue("DataServiceUrl"));
                sysconfig.Add("DataSnapService", ConfigHelper.GetValue("DataSnapService"));

                // The snapshot is serialized and written to the book's remote_config column. Only
                // that column is updated, so any api_url replacement never reaches the database.
                masterdb.Update("plat_book",
                    new { remote_config = JsonHelper.AsJson(sysconfig) },
                    new { id = row.GetString("id") });

                // Returns the possibly URL-adjusted row, so different user types see different
                // api_url values for the same book.
                result.Data = JsonHelper.ModelToJson(row);
            }

            return result;
        }

        #endregion
        #region 帐套初始化

        /// <summary>
        /// 帐套初始化
        /// </summary>
        [ApiAttr("plat.system.book.init.set", "帐套初始化")]
        public void InitBookInfo()
        {
        }

        #endregion

        #region 用户登录/注册

        /// <summary>
        /// 用户登陆
        /// </summary>
        [ApiAttr("plat.system.user.login", "用户登陆")]
        public CloudDataEntity Login()
        {
            // Reads credentials plus the client MAC and GUID. Only the first three values are
            // validated as required.
            string authkey = self.Get("authkey").Value;
            string userid = self.Get("userid").Value;
            string password = self.Get("password").Value;
            string client_mac_address = self.Get("client_mac_address").Value;
            string client_guid = self.Get("client_guid").Value;

            // Each required value is checked with its own message and code 301 before any database
            // work happens.
            self.CheckStringParams("帐套授权码不能为空！", authkey, true, 301);
            self.CheckStringParams("登陆帐号不能为空！", userid, true, 301);
            self.CheckStringParams("登陆密码不能为空！", password, true, 301);

            string cachekey = "";
            string usersign = "";

            DbObject row = null;

            CloudDataEntity result = new CloudDataEntity();

            using (var db = self.GetDbBase())
            {
                var da = new DASystem();
                // GetUserItem matches on both userid and password. An empty id on the returned row
                // means no match, and that case gets a message that does not reveal which of the
                // two was wrong.
                row = da.GetUserItem(db, userid, password);

                if (string.IsNullOrWhiteSpace(row.GetString("id")))
                {
                    throw new ResultException("登陆帐号或密码不正确！");
                }

                // 帐号状态
                if (!(row.GetInt32("states") == 1))
                {
                    // Only states equal to 1 may log in.
                    throw new ResultException("帐号已停用，不允许登陆！");
                }

                //绑定规则:当帐号表设置绑定IP,并且规则表里存在该帐号的绑定记录时,要求客户端传入的MAC地址必须与绑定记录里该账号的MAC地址相同
                if (row.GetBoolean("bybindpc"))
                {
                    // Counts the MAC records bound to this user. With none, the else branch
                    // registers the current MAC automatically. With some, the supplied MAC must
                    // match a record whose states is above 0.
                    var NumRow = db.QueryItem("select count(*) as cnt from plat_user_mac where user_id = @user_id", new { user_id = row.GetString("id") });

                    if (NumRow.GetInt32("cnt") > 0)
                    {
                        // Looks up the exact user and MAC pair. Count is 0 when this machine is
                        // not among the bound ones.
                        var itemMac = db.QueryItem("select * from plat_user_mac where user_id = @user_id and mac_add = @mac_add",
                            new { user_id = row.GetString("id"), mac_add = self.Get("client_mac_address").Value });

                        if (itemMac.Count == 0)
                        {
                            // The rejection is reported through ShowRaiseMessage, with the client
                            // MAC in brackets at the start of the message.
                            self.ShowRaiseMessage("[" + client_mac_address + "] 用户不允许在此电脑登陆！");
                        }

                        if(! (itemMac.GetInt32("states") > 0))
                        {
                            self.ShowRaiseMessage("[" + client_mac_address + "] 用户不允许在此电脑登陆！");
                        }

                        // Stamps last_time on the matched MAC record with the server time.
                        db.Update("plat_user_mac", new { last_time = self.GetDate }, new { id = itemMac.GetString("id") });

                        // Checks once more that an active (states > 0) record exists for this user
                        // and MAC pair.
                        if (!db.ExistsSql("select 1 from plat_user_mac where user_id = @user_id and mac_add = @mac_add and states > 0",
                           new { user_id = row.GetString("id"), mac_add = self.Get("client_mac_address").Value }
                           ))
                        {
                            self.ShowRaiseMessage("[" + client_mac_address + "] 用户不允许在此电脑登陆！");
                        }
                    }
                    else
                    {
                        // 自动建立mac_add
                        db.Insert("plat_user_mac", new
                        {
                            id = self.NewId,
                            states = 1,
                            user_id = row.GetString("id"),
                            mac_add = self.Get("client_mac_address").Value,
                            last_time = self.GetDate,
                            created_user = "系统管理",
                            created_on = self.GetDate
                        });
                    }
                }
                else
                {
                    // When binding is off, any stored last client MAC is cleared on every login.
                    da.updateItem(db, new { last_client_mac_address = "" }, new { id = row.GetString("id") });
                }

                // POS accounts (utype 3) must have a depot. This branch and the merchant checks
                // below throw a plain Exception rather than ResultException.
                if (row.GetInt32("utype") == 3)
                {
                    if (string.IsNullOrWhiteSpace(row.GetString("depot_id")))
                    {
                        throw new Exception("POS帐号没有关联店铺！");       
                    }
                }

                // 线上登陆标记,多线帐号
                usersign = DESHelper.EncryptToMD5(System.Guid.NewGuid().ToString()).ToUpper();
                // usersign is random for each login. cachekey is fixed per user (MD5 of a fixed
                // prefix plus the user id, in upper case), so every login by the same user lands
                // on the same Redis slot.
                cachekey = DESHelper.EncryptToMD5("normerio_" + row.GetString("id")).ToUpper();

                // Branch accounts (utype 2) need a merchant, and that merchant must not be one for
                // which existsMerchantUserParent returns true.
                if (row.GetInt32("utype") == 2)
                {
                    if (string.IsNullOrWhiteSpace(row.GetString("merchant_id")))
                    {
                        throw new Exception("分支机构帐号没有关联结算方！");
                    }

                    if (da.existsMerchantUserParent(db, row.GetString("merchant_id")))
                    {
                        throw new Exception("分支机构帐号不能关联二级结算方！");
                    }
                }

                // 用户其它参数设置
                DbObject dbuserparams = new DbObject();
                // The object sent back holds two entries: usersign, and json_user with the user
                // row.
                dbuserparams.Add("usersign", usersign);


                // Loads the user's extra power grants so they can be added to the user row as
                // flags.
                DbArray dt = db.Query(@"SELECT * FROM plat_user_powerext WHERE USER_ID = @user_id",
                    new { user_id = row.GetString("id") });

                foreach (DbObject obj in dt)
                {
                    // Each grant becomes a boolean key "P" plus the trimmed power_id. For example,
                    // a power_id of "12 " becomes P12 = true.
                    row.Set("P" + obj.GetString("power_id").Trim(), true);
                }

                // Serialized after the flags are added, so json_user includes them.
                dbuserparams.Add("json_user", JsonHelper.ModelToJson(row));

                result.Data = JsonHelper.ModelToJson(dbuserparams);

                // Records the login time and the new signature, marks the user online, and stores
                // the host, client GUID and book id from the request.
                da.editUserLoginTime(db, new
                {
                    lastlogin = DateTime.Now,
                    usersign = usersign,
                    host_name = self.Get("host_name").Value,
                    client_guid = self.Get("client_guid").Value,
                    system_book_id = Self.Get("system_book_id").AsString,
                    byonline = 1
                }, row.GetString("id"));

                // Every successful login adds one history row with the client host, address and
                // MAC.
                db.Insert("plat_user_login", new
                {
                    id = self.NewId,
                    user_id = row.GetString("id"),
                    host_name = self.Get("client_host_name").Value,
                    host_address = self.Get("user_host_addr").Value,
                    mac_address = self.Get("client_mac_address").Value,
                    created_on = DateTime.Now
                });
            }

            // Redis is handled after the database scope ends, so a login rejected above never
            // touches existing sessions.
            using (var redis = new RedisHelper())
            {
                //清理其它登陆用户
                if (redis.ExistsKey(cachekey))
                {
                    // cachekey holds the previous login's signature. Removing that signature key
                    // makes CheckUserSign fail for the older session, which leaves one live
                    // session per user.
                    var key = redis.GetString(cachekey);

                    if (redis.ExistsKey(key))
                    {
                        redis.Remove(key);
                    }
                }

                // 86400 seconds is 24 hours, and both entries below use it.
                var expiry = 86400;

                // Two-way link: the user key points to the signature, and the signature points
                // back to the user key. The signature key is the one checked by CheckUserSign and
                // removed on logout.
                redis.Set<string>(cachekey, usersign, expiry);
                redis.Set<string>(usersign, cachekey, expiry);
            }

            // 单帐套虚拟使用账号的参数处理
            if (row.GetString("userid") == "0000")
            {
                // For the account with userid "0000", the user row is created if it is missing,
                // enabled, and linked to every role whose states is 1.
                using (var dbBase = self.GetDbBase())
                {
                    if(!dbBase.ExistsSql("select id from plat_user where userid = '0000'"))
                    {
                        dbBase.Insert("plat_user", new
                        {
                            id = self.NewId,
                            states = 1,
                            utype = 1,
                            userid = "0000",
                            username = "系统维护",
                            password = "0000",
                            sortid = -1,
                            bysystem = 1
                        });
                    }

                    // Existing role links are deleted before the insert below. Without this step,
                    // each login by this account would add duplicate links.
                    var sql = @"UPDATE plat_user set states = 1 where userid = '0000';
DELETE a FROM plat_userrole a,plat_user b
WHERE a.code=b.id AND b.userid = '0000';";
                    dbBase.Execute(sql);

                    // Adds one link per active role, with ids taken from func_id.
                    var sql2 = @"INSERT INTO dbo.plat_userrole(id,code,role_id)
SELECT dbo.func_id(),a.id,b.id
FROM plat_user a,dbo.plat_role b
WHERE a.userid = '0000' AND b.states = 1;";

                    dbBase.Execute(sql2);
                }
            }

            // The signature is returned in MessageInfo as well as inside Data.
            result.MessageInfo = usersign;

            return result;
        }

        /// <summary>
        /// 帐套登陆设置
        /// </summary>
        [ApiAttr("plat.system.userbook.login", "用户帐套登陆")]
        public void LoginUserBook()
        {
            // The signature key is required. When the client sends the signature returned by
            // Login, the Redis value Login stored under it is replaced by the userinfo object.
            string usersignkey = self.Get("usersignkey").Value;

            self.CheckStringParams("用户签名", usersignkey, true, 301);

            using (var redis = new RedisHelper())
            {
                // 72000 seconds is 20 hours, which also resets the 24-hour expiry that Login set.
                int expiry = 72000;
                var user = self.Get("userinfo");
                redis.SetObject(usersignkey, self.Get("userinfo"), expiry);

                var unrow = self.Get("userinfo").AsDbObject;

                using (var db = self.GetDbBase())
                {
                    // Sets fseason_set for the user id taken from userinfo. Logout clears it
                    // again.
                    db.Update("plat_user", new { fseason_set = true }, new { id = unrow.GetString("id") });
                }
            }

            using (var db = self.GetDbMaster())
            {
                // Writes the client-supplied config_json onto the book row named by book_id in the
                // master database.
                var sql_user = self.Get("config_json").AsString;
                var bookid = self.Get("book_id").AsString;

                db.Update("plat_book",
                    new { config_json = sql_user },
                    new { id = bookid });

            }

        }

        /// <summary>
        /// 退出
        /// </summary>
        [ApiAttr("plat.system.offline.user.set", "用户离线处理")]
        public void OffineUser()
        {
            // Ends a session: the signature is removed from Redis and the user row is marked
            // offline.
            var usersignkey = self.Get("usersignkey").Value;
            var user_id = self.Get("user_id").Value;

            using (var redis = new RedisHelper())
            {
                // Existence is checked first, so an unknown or already expired signature is simply
                // skipped.
                if (redis.ExistsKey(usersignkey))
                {
                    redis.Remove(usersignkey);
                }
            }

            using (var db = self.GetDbBase())
            {
                // Clears the stored usersign and sets byonline 0 and byoffline 1 for the given
                // user id.
                db.Execute("update plat_user set byonline = 0,byoffline=1,usersign = null where id = @user_id", new { user_id = user_id });
            }
        }

        /// <summary>
        /// 获取远程参数
        /// </summary>
        [ApiAttr("plat.system.params.get", "获取服务器参数列表")]
        public CloudDataEntity GetServerParams()
        {
            // Only callers whose signature is still in Redis get the server parameters.
            var result = new CloudDataEntity();

            string usersignkey = self.Get("usersignkey").Value;

            self.CheckStringParams("用户签名", usersignkey, true, 301);

            // 验证是否登陆用户
            CheckUserSign(usersignkey);

            #region get_server_params
            // Flat key-value object with sys_-prefixed keys, mostly copied straight from
            // ConfigHelper. The database names come from the current connection and request
            // parameters instead.
            DbObject dbrows = new DbObject();

            dbrows.Add("sys_config_pagesize", ConfigHelper.GetValue("PageSize"));
            dbrows.Add("sys_config_dataservice_host", ConfigHelper.GetValue("DataServiceHost"));
            dbrows.Add("sys_config_dataservice_port", ConfigHelper.GetValue("DataServicePort"));
            dbrows.Add("sys_config_dataservice_url", ConfigHelper.GetValue("DataServiceUrl"));
            dbrows.Add("sys_config_fileserver_url", ConfigHelper.GetValue("FileServerUrl"));
            dbrows.Add("sys_config_datasnapservice", ConfigHelper.GetValue("DataSnapService"));
            dbrows.Add("sys_config_querycache_url", ConfigHelper.GetValue("QueryCacheUrl"));
            dbrows.Add("sys_config_remotingquery_url", ConfigHelper.GetValue("RemotingQueryUrl"));
            dbrows.Add("sys_app_version", ConfigHelper.GetValue("AppVersion"));
            dbrows.Add("sys_homepage_url", ConfigHelper.GetValue("HomePageUrl"));
            dbrows.Add("sys_webapp_url", ConfigHelper.GetValue("WebAppUrl"));
            dbrows.Add("sys_storedb_name", self.GetDbBase().Database);  // 数据库名称
            dbrows.Add("sys_tempdb_name", self.Params.TempDb_name);     // 临时文件库
            dbrows.Add("sys_powerdb_name", self.Params.PowerDb_name);

            // 全局扫码设置
            dbrows.Add("global_depot_tminput_set", ConfigHelper.GetValue("global_depot_tminput_set"));

            using (var db = self.GetDbMaster())
            {
                var da = new DASystem();

                // The system_value of the master row returned by getValue for 1000 is sent as
                // sys_config_companyname.
                var row = da.getValue(db, 1000);

                // 公司名称
                dbrows.Add("sys_config_companyname", row.GetString("system_value"));

            }

            dbrows.Add("sys_config_image_width", ConfigHelper.GetValue("ImageWidth"));
            dbrows.Add("sys_config_image_height", ConfigHelper.GetValue("ImageHeight"));
            dbrows.Add("sys_config_app_key", ConfigHelper.GetValue("AppKey"));


            // Serialized only after every key has been added, including the image sizes and app
            // key below.
            result.Data = JsonHelper.ModelToJson(dbrows);

            #endregion

            return result;
        }


        /// <summary>
        /// 获取店铺参数列表
        /// </summary>
        [ApiAttr("plat.system.shopparams.get", "获取登陆店铺参数")]
        public CloudDataEntity GetShopParams()
        {
            // Returns the depot item for the required depot_id, serialized with AsJson.
            var result = new CloudDataEntity();

            using (var db = self.GetDbBase())
            {
                var da = new DASystem();
                string depotid = self.Get("depot_id").Value;

                self.CheckStringParams("登陆店铺", depotid, true, 301);

                result.Data = JsonHelper.AsJson(da.getDepotItem(db, depotid));
            }

            return result;
        }

        /// <summary>
        /// 获取分支机构参数列表
        /// </summary>
        [ApiAttr("plat.system.merchant.params.get", "获取登陆分支机构参数")]
        public CloudDataEntity GetMerchantParams()
        {
            // Returns the merchant item for the required merchant_id, serialized with ModelToJson.
            var result = new CloudDataEntity();

            using (var db = self.GetDbBase())
            {
                var da = new DASystem();
                string supplierId = self.Get("merchant_id").Value;

                self.CheckStringParams("结算方编号", supplierId, true, 301);

                result.Data = JsonHelper.ModelToJson(da.getMerchantItem(db, supplierId));
            }

            return result;
        }

        /// <summary>
        /// 检查用户状态
        /// </summary>
        [ApiAttr("plat.server.userstates.check", "用户在线状态检查")]
        public void UserStatesCheck()
        {
            // Throws through CheckUserSign when the signature is no longer in Redis, and otherwise
            // returns nothing.
            CheckUserSign(self.Get("usersignkey").Value);
        }

        /// <summary>
        /// 用户签名须在 Redis 中（已登陆）
        /// </summary>
        private void CheckUserSign(string usersignkey)
        {
            // Checks only that the key exists. How long a session stays valid therefore depends on
            // the expiry set by Login or LoginUserBook.
            using (var redis = new RedisHelper())
            {
                if (!redis.ExistsKey(usersignkey))
                {
                    throw new ResultException("用户校验失败，请重新登陆！");
                }
            }
        }

        /// <summary>
        /// 用户注销
        /// </summary>
        [ApiAttr("plat.system.user.logout", "用户注销")]
        public void Logout()
        {
            // Works on the current request's user id, not on a request field. It stamps lastlogin
            // and clears the online and fseason_set flags.
            using (var db = self.GetDbBase())
            {
                db.Update("plat_user", new
                {
                    lastlogin = self.GetDate,
                    fseason_set = false,
                    byonline = false
                }, new { id = self.Params.User_Id });
            }

            using (var redis = new RedisHelper())
            {
                // Removes both the auth_key entry and the signature entry. The per-user key
                // written by Login stays until it expires, and the next Login finds its signature
                // gone and skips the removal.
                if (redis.ExistsKey(self.Params.auth_key))
                {
                    redis.Remove(self.Params.auth_key);
                }

                string usersign = self.Get("usersignkey").Value;

                if (redis.ExistsKey(usersign))
                {
                    redis.Remove(usersign);
                }
            }

        }

        /// <summary>
        /// 获取服务器时间
        /// </summary>
        [ApiAttr("plat.server.datetime.get", "获取服务器时间")]
        public CloudDataEntity GetDateTime()
        {
            var result = new CloudDataEntity();
            // Server local time as text in a fixed 24-hour format.
            result.Data = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            return result;
        }

        /// <summary>
        /// 设置服务器时间
        /// </summary>
        [ApiAttr("plat.server.datetime.set", "设置服务器时间")]
        public void SetDateTime()
        {
            using (var db = self.GetDbBase())
            {

                // Stamps the current user's lastlogin with self.GetDate. No clock is changed here.
                db.Update("plat_user", new { lastlogin = self.GetDate }, new { id = self.Params.User_Id });
            }
        }

        /// <summary>
        /// 获取菜单单据类型
        /// </summary>
        [ApiAttr("plat.system.menu.formtype.get", "获取系统单据类型")]
        public CloudDataEntity GetMenuFormType()
        {
            var result = new CloudDataEntity();
            var da = new DAMenuRegister();

            // A missing or zero menuid falls back to the menu id of the current request.
            var menuid = self.Get("menuid").ToInt32();

            if (menuid == 0)
            {
                menuid = self.MenuId;
            }
             string appVersion = Cloud.Public.CloudHelper.GetAppConfig("AppVersion");

            var _currMenuList = da.GetMenuList(0, appVersion);


            // Three fixed menu ids map directly to fixed form types. Any other id is looked up in
            // the registered menu list.
            if (menuid == 1081023)
            {
                result.Tag = (int)EnumFormType.returnClothingSaleWiseOrder;
            }
            else if (menuid == 1022004)
            {
                result.Tag = (int)EnumFormType.orderClothingInSale;
            }
            else if (menuid == 1023005)
            {
                result.Tag = (int)EnumFormType.orderClothingAssort;
            }
            else
            {
                // A menu found in the list returns its dtype. An unknown id is sent back unchanged
                // in Tag.
                if (_currMenuList.Count(p => p.itemid == menuid) > 0)
                {
                    // Reloads the list. Single requires exactly one matching entry, so a
                    // duplicated itemid would throw here.
                    var item = da.GetMenuList(0, appVersion).Single(p => p.itemid == menuid);
                    result.Tag = (int)item.dtype;
                }
                else
                {
                    result.Tag = menuid;
                }
            }
            return result;
        }


        /// <summary>
        /// 按角色获取小工具列表
        /// </summary>
        [ApiAttr("plat.system.role.menus.tools.get", "按角色获取小工具列表")]
        public CloudDataEntity GetMenutoolsList()
        {
            // Returns the full tool list minus the tools already recorded for the role given by
            // id.
            var result = new CloudDataEntity();
            var da = new DAMenuToolsRegister();

            using (var db = self.GetDbBase())
            {
                var menutools = da.GetMenuTools();
                var das = new DASystem();
                var dt = das.getRoleMenuTools(db, self.Get("id").Value);

                foreach (var obj in dt)
                {
                    // Find returns null when the tool list has no matching item. Remove then
                    // leaves the list unchanged.
                    menutools.Remove(menutools.Find(p => p.itemid == obj.GetInt32("itemid")));
                }

                result.Data = JsonHelper.ModelToJson(menutools);
            }

            return result;
        }

        /// <summary>
        /// 获取菜单注册表
        /// </summary>
        [ApiAttr("plat.system.menus.get", "获取系统内置菜单")]
        public CloudDataEntity GetMenuList()
        {
            var result = new CloudDataEntity();

            var _MenuList = new List<PlatMenuEntity>();

            // The flag chooses between the two menu register instances below. Without an id the
            // full menu list is returned.
            var _filter_menu_test = self.Params.CheckParameter("filter_menu_test");

            if (self.Params.CheckParameter("filter_menu_test"))
            {
                _MenuList = GetMenuList2(1);
            }
            else
            {
                _MenuList = GetMenuList2(0);
            }




            var das = new DASystem();
            var da = new DAMenuRegister();
            var da2 = new DAMenuRegister();

            using (var db = self.GetDbBase())
            {
                var id = self.Get("id").Value;

                if (string.IsNullOrWhiteSpace(id))
                {
                    if (!_filter_menu_test)
                    {
                        result.Data = JsonHelper.ModelToJson(da.getMenus(self.Params));
                    }
                    else
                    {
                        result.Data = JsonHelper.ModelToJson(da2.getMenus(self.Params));
                    }
                }
                else
                {
                    if (!_filter_menu_test)
                    {
                        var das2 = new DASystem();
                        // The role's saved menu items give the itemids to exclude from the result.
                        var rows = das2.getMenuItemList(db, id);
                        var deleteList = new List<PlatMenuEntity>();
                        var _model00 = new PlatMenuEntity();

                        foreach (var row in rows)
                        {
                            _model00 = new PlatMenuEntity();
                            _model00.itemid = row.GetInt32("itemid");
                            deleteList.Add(_model00);
                        }

                        var list = da.getMenus(self.Params);

                        // Keeps the menus whose itemid is not saved. For example, menus {1,2,3}
                        // with saved {2} give 1 and 3. deleteList is filled before this point, so
                        // the inserts below do not change the result.
                        var differenceList = list.Where(p => deleteList.Count(j => j.itemid == p.itemid) == 0);
                        // When filter_menuitem_set is present, every menu in the full list is
                        // written through addItem, not only the missing ones, with sortid set
                        // equal to itemid.
                        if (self.Params.CheckParameter("filter_menuitem_set"))
                        {
                            foreach (var row in list)
                            {
                                das.addItem(db, new
                                {
                                    id = self.NewId,
                                    states = 1,
                                    itemid = row.itemid,
                                    itemname = row.itemname,
                                    itemguid = row.itemguid,
                                    dtype = row.dtype,
                                    grouplabel = row.grouplabel,
                                    modulename = row.modulename,
                                    classname = row.classname,
                                    version = row.version,
                                    versiontype = row.versiontype,
                                    sortid = row.itemid,
                                    comment = row.comment,
                                    created_user = self.UserName,
                                    created_on = self.GetDate
                                });
                            }
                        }
                        result.Data = JsonHelper.ModelToJson(differenceList);
                    }
                    else
                    {
                        // Same exclusion and optional insert as the branch above, but the menu
                        // list comes from da2.
                        var das3 = new DASystem();
                        var rows = das3.getMenuItemList(db, id);
                        var deleteList = new List<PlatMenuEntity>();
                        var _model00 = new PlatMenuEntity();

                        foreach (var row in rows)
                        {
                            _model00 = new PlatMenuEntity();
                            _model00.itemid = row.GetInt32("itemid");
                            deleteList.Add(_model00);
                        }

                        var list = da2.getMenus(self.Params);

                        var differenceList = list.Where(p => deleteList.Count(j => j.itemid == p.itemid) == 0);
                        if (self.Params.CheckParameter("filter_menuitem_set"))
                        {
                            foreach (var row in list)
                            {
                                das.addItem(db, new
                                {
                                    id = self.NewId,
                                    states = 1,
                                    itemid = row.itemid,
                                    itemname = row.itemname,
                                    itemguid = row.itemguid,
                                    dtype = row.dtype,
                                    grouplabel = row.grouplabel,
                                    modulename = row.modulename,
                                    classname = row.classname,
                                    version = row.version,
                                    versiontype = row.versiontype,
                                    sortid = row.itemid,
                                    comment = row.comment,
                                    created_user = self.UserName,
                                    created_on = self.GetDate
                                });
                            }
                        }
                        result.Data = JsonHelper.ModelToJson(differenceList);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        [ApiAttr("plat.system.params.list.get", "获取系统参数")]
        public CloudDataEntity GetSystemParams()
        {
            CloudDataEntity result = new CloudDataEntity();

            // Data always carries the base system parameters. POS users also get their depot
            // parameters in MessageInfo.
            result.Data = JsonHelper.ModelToJson(SystemParamsHelper.GetParams());

            if (self.UserType == EnumUserType.POS)
            {
                using (var db = self.GetDbBase())
                {
                    // A NULL paramjson becomes '{}'.
                    DbObject dbpos = db.QueryItem("select isnull(paramjson,'{}') as value from b_depot where id=@id", new { id = self.Depot_Id });
                    DbObject dbpos2 = db.QueryItem("SELECT byretailday FROM plat_user WHERE id = @user_id;", new { user_id = self.User_Id });

                    // A user-level byretailday above 0 overrides P1021. P1021 is set on the query
                    // row, so the serialized object holds value (the paramjson text) and P1021
                    // side by side.
                    if (dbpos2.GetInt32("byretailday") > 0)
                    {
                        dbpos.Set("P1021", dbpos2.GetInt32("byretailday"));
                    }

                    result.MessageInfo = JsonHelper.AsJson(dbpos);
                }
            }

            return result;
        }

        /// <summary>
        /// 缓存系统参数
        /// </summary>
        [ApiAttr("plat.system.params.apply.set", "应用系统参数")]
        public void ApplySystemParams()
        {
            // rows starts from the base parameters, and stored parameter JSON is layered on top of
            // it before caching.
            var rows = SystemParamsHelper.GetParams();
            var dbpos = new DbObject();
            var dbuserparams = new DbObject();

            //键名
            var cachekey = "cloudstore.system.params:database." + CloudHelper.BaseDB();
            var cachekey3 = "cloudstore.depot.params:" + CloudHelper.BaseDB() + ".depot." + self.Depot_Id;    //店铺切换时使用

            using (var db = self.GetDbBase())
            {
                // Only rows with a non-empty value and a code below 1099 are read.
                var sql = "SELECT * FROM dbo.s_sysparams where isnull(params_value,'')<>'' and code < 1099;";

                var dt = db.Query(sql);

                foreach (var obj in dt)
                {
                    // Each value is parsed as JSON. Its keys overwrite the same keys already in
                    // rows, so when two rows share a key, the row read later wins.
                    DbObject dbobj = JsonHelper.JsonToDbObject(obj.GetString("params_value"));

                    // Values that do not parse to an object are skipped.
                    if (dbobj == null)
                    {
                        continue;
                    }
                    foreach (var key in dbobj.Keys)
                    {
                        rows.Set(key, dbobj.GetValue(key));
                    }
                }
                //获取用户其它参数
                sql = "SELECT power_id FROM plat_user_powerext WHERE USER_ID = @user_id";
                // The same "P" plus power_id flags that Login adds, here collected into
                // dbuserparams for the user cache.
                var dt2 = db.Query(sql, new { user_id = self.Params.User_Id });

                foreach (var obj in dt2)
                {
                    dbuserparams.Set("P" + obj.GetString("power_id").Trim(), true);
                }

                // Only POS users load their depot's parameters, which are cached under cachekey3
                // below.
                if (self.UserType == EnumUserType.POS)
                {
                    sql = "select isnull(paramjson,'{}') as paramjson from b_depot where id = @depot_id;";
                    //获取当前登陆店铺参数
                    dbpos = db.QueryItem(sql, new { depot_id = self.Depot_Id });
                }
                // On login, the depot stock-control sync runs only while the Redis marker is
                // missing. The marker lasts 31536000 seconds (365 days). Any other call runs the
                // sync every time and refreshes the marker.
                var list = self.Get("filter_login").AsBoolean;

                if (list == true)
                {
                    using (var redis = new RedisHelper())
                    {
                        //第一次登录时检测一遍店铺的独立库存开关
                        if (!redis.ExistsKey("USER_LOGIN_DEPOT_STOCK_CONTROL:" + CloudHelper.BaseDB()))
                        {
                            // 应用选中门店独立库存
                            ApplyDepotParamsStockSet(db);
                            redis.Set<DateTime>("USER_LOGIN_DEPOT_STOCK_CONTROL:" + CloudHelper.BaseDB(), base.GetDate, 31536000);
                        }
                    }
                }
                else//非登入时每次调用参数缓存都重新检测独立库存开关
                {
                    using (var redis = new RedisHelper())
                    {
                        ApplyDepotParamsStockSet(db);
                        redis.Set<DateTime>("USER_LOGIN_DEPOT_STOCK_CONTROL:" + CloudHelper.BaseDB(), base.GetDate, 31536000);
                    }
                }

                // 服装条码自定义规则[字符串处理]
                var ClothingHelper = new ClothingHelper();
                // Rebuilds the clothing barcode rule from the same connection after the parameters
                // are merged.
                ClothingHelper.ApplyRule(db);
            }

            DbObject ext = new DbObject();

            using (var masterdb = self.GetDbMaster())
            {
                // Builds a map from each MIME flag to its extension, read from the master
                // database.
                var _mimerows = masterdb.Query(@"SELECT * FROM view_mime_type");

                foreach (var row in _mimerows)
                {
                    ext.Add(row.GetString("flag"), row.GetString("ext"));
                }
            }

            // Per-database, per-user key for the user's power flags.
            var cachekey2 = "cloudstore.users.params:database." + CloudHelper.BaseDB() + "." + self.UserId;

            //保存参数到REDIS
            using (var redis = new RedisHelper())
            {
                // System parameters are kept for 365 days and user parameters for 172800 seconds
                // (48 hours).
                redis.Set<string>(cachekey, JsonHelper.ModelToJson(rows), 31536000);
                redis.Set<string>(cachekey2, JsonHelper.AsJson(dbuserparams), 172800);

                //保存当前登陆店铺参数到REDIS
                if (self.UserType == EnumUserType.POS)
                {
                    // The depot's raw paramjson text is cached for 365 days under the
                    // depot-specific key.
                    var dbparamstr = dbpos.GetString("paramjson");
                    redis.Set<string>(cachekey3, dbparamstr, 31536000);
                }

                // cachekey2 is reused for the shared upload-type map, which does not depend on the
                // user.
                cachekey2 = "cloudstore.system.params:file.upload.type.system";
                redis.Set<string>(cachekey2, JsonHelper.AsJson(ext), 31536000);
            }
        }

        /// <summary>
        /// 应用条码截取规则
        /// </summary>
        [ApiAttr("plat.system.params.clothtm.set", "应用条码截取规则")]
        public void ApplyClothTmSet()
        {
            using (var db = self.GetDbBase())
            {
                // Applies only the barcode rule, without re-caching parameters.
                var ClothingHelper = new ClothingHelper();
                ClothingHelper.ApplyRule(db);
            }
        }

        /// <summary>
        /// 系统有效性校验
        /// </summary>
        [ApiAttr("plat.system.register.account.verify", "系统有效性校验")]
        public CloudDataEntity VerfiyRegister()
        {
            var result = new CloudDataEntity();
            // A message is raised only when system_tag equals 5555 and today's date is later than
            // system_date. Times of day are ignored, so a date of yesterday triggers it and today
            // does not. Otherwise an empty result is returned.
            var system_tag = Self.Get("system_tag").AsInt32;
            var tempDatetime = Self.Get("system_date").AsDateTime;
            var message = Self.Get("system_info").AsString;

            if (system_tag == 5555)
            {
                var currDatetime = DateTime.Now.Date;
                var regDatetime = tempDatetime.Date;

                if (currDatetime > regDatetime)
                {
                    Self.ShowRaiseMessage(message);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取菜单基础设置
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private List<PlatMenuEntity> GetMenuList2(int n = 0)
        {
            // Returns the registered menu list for the request's app_ver and the configured
            // AppVersion.
            string appVersion = Cloud.Public.CloudHelper.GetAppConfig("AppVersion");

            if (n == 0)
            {
                var das = new DAMenuRegister();
                return das.GetMenuList(Self.Get("app_ver").AsInt32, appVersion);
            }
            else
            {
                var das = new DAMenuRegister();
                return das.GetMenuList(Self.Get("app_ver").AsInt32, appVersion);
            }
        }

        /// <summary>
        /// 应用选中门店独立库存
        /// </summary>
        /// <param name="db"></param>
        private void ApplyDepotParamsStockSet(DbFactory db)
        {
            //查询所有门店信息和门店基本信息并设置门店库存
            DbArray dtAllsDepot = db.Query(@"
SELECT id,CASE WHEN ISNULL(paramjson, '{}') = '""' THEN '{}' 
               WHEN ISNULL(paramjson, '{}') = '' THEN '{}'
          ELSE ISNULL(paramjson, '{}') END AS paramjson, ISNULL(stock_control, 0) AS stock_control
FROM dbo.b_depot w");

            // The query turns empty or '""' paramjson into '{}', so every depot parses to an
            // object before P1017 is read.
            foreach (DbObject dto in dtAllsDepot)
            {
                DbObject dbpatams = JsonHelper.JsonToDbObject(dto.GetString("paramjson"));


                // When P1017 is set, stock_control becomes 0. Otherwise it becomes 1. Every depot
                // is written on each run, with one UPDATE per depot.
                if (dbpatams.GetBoolean("P1017"))
                {
                    db.Execute("update b_depot set stock_control = 0 where id = @id;", new { id = dto.GetString("id") });
                }
                else
                {
                    db.Execute("update b_depot set stock_control = 1 where id = @id;", new { id = dto.GetString("id") });
                }
            }
        }

        #endregion
    }

}
