/*
 * Handles PDA picking for an order id. getSellType decides which kind of order the id belongs to,
 * and each public method branches on that code. SellPickRef stamps the picker on the order.
 * DelSellPick resets the order unless boxes already hold quantities. SyncSellPick marks the order
 * and its pick rows, then, if the matching flag is set, runs a check method that returns the
 * string "true" or a message. When the check passes it posts the order, either through DSSell or
 * through two API approval calls. Every method returns a result entity; messages explain why
 * posting was skipped.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.BusinessLogic.PDA
{
    /// <summary>
    /// 销售捡货，PDA的业务，处理WMS扫描的各种业务及异常
    /// </summary>
    public class BLWmsSellPick
    {
        DbFactory db = null;
        string id = "";
        string pda_id = "";
        string userid = "";
        string username = "";

        //构造函数，
        public BLWmsSellPick(DbFactory _db,string _id, string _pda_id, string _userid, string _username)
        {
            db = _db;
            id = _id;
            pda_id = _id;
            
            userid = _userid;
            username = _username;
        }
        /// <summary>
        /// 销售捡货参照
        /// </summary>
        /// <returns></returns>
        public CloudDataEntity SellPickRef()
        {
            CloudDataEntity data = new CloudDataEntity();

            // Only orders resolved to 1021003 are touched; for every other code the method returns
            // an empty result without writing.
            int type = getSellType();
            if (type == 1021003)
            {
                // Only the creator column changes here, so states is left as it was.
                db.Update("u_sell", new { creator = username }, new { id = id });
            }
            if (type == 1)
            {
            }
            return data;
        }

        /// <summary>
        /// 捡货删除
        /// </summary>
        /// <returns></returns>
        public CloudDataEntity DelSellPick()
        {
            CloudDataEntity data = new CloudDataEntity();

            int type = getSellType();
            if (type == 1021003)
            {
                //装箱有数量从装箱开始
                if (db.ExistsSql("select 1 from u_tmbox a,u_tmboxsub b where a.id = b.code and b.nums > 0 and a.cz_id = @id", new { id = id }))
                {
                    // A box linked to this order with any positive quantity means packing has
                    // begun, so the order is not reset and an empty result comes back.
                    return data;
                }
                // Resetting states to 0 lets the order be picked again.
                db.Update("u_sell", new { states = 0, creator = username }, new { id = id });
            }
            if (type == 1)
            {
            }
            return data;
        }

        /// <summary>
        /// 同步数据---捡货确认
        /// </summary>
        /// <param name="p1005041">是否确认捡货，登帐</param>
        /// <param name="p1005042"> 一般销售的捡货确认</param>
        /// <returns></returns>
        public CloudDataEntity SyncSellPick(bool p1005041,bool p1005042)
        {
            // The three type blocks are separate ifs, but getSellType returns one code, so at most
            // one block runs per call.
            CloudDataEntity result = new CloudDataEntity();

            int type = getSellType();

            if (type == 1021003)
            {
                // The order and its pick rows are marked before the posting flag is checked, so
                // they are updated even when posting is off.
                db.Update("u_sell", new { states = 9, creator = username }, new { id = id });
                db.Update("u_sellpick", new { states = 2 }, new { parentid = id });
                if (p1005041)
                {
                    // CheckSellpick returns the literal "true" on success and a user-facing
                    // message otherwise.
                    String check = CheckSellpick();
                    if (check == "true")
                    {
                        CloudParamEntity param = new CloudParamEntity();
                        param.UserId = userid;
                        // The operator name for posting is read from plat_user by user id, not
                        // taken from the name passed to the constructor.
                        DbObject userData = db.QueryItem("select userid,username from plat_user where userid = @userid", new { userid = userid });
                        param.UserName = userData.GetString("username");

                        // The auto-post message is set before posting and replaced by the posting
                        // error message if posting fails.
                        result.MessageInfo = "系统自动登帐";
                        DSSell sell = new DSSell(param);
                        CloudDataEntity sellRet = sell.SellChkAndSure(db, id, DateTime.Now, "系统自动登帐");
                        if (!sellRet.Success)
                        {
                            result.MessageInfo = sellRet.MessageInfo;
                        }
                    }
                    else
                    {
                        result.MessageInfo = check;
                    }
                }
            }
            // This branch marks u_selljh instead of u_sell and approves through the API rather
            // than DSSell.
            if (type == 1021012)
            {
                db.Update("u_selljh", new { states = 9, creator = username }, new { id = id });
                db.Update("u_sellpick", new { states = 2 }, new { parentid = id });

                if (p1005041)
                {
                    // CheckSelljhpick checks the u_selljh tables and always compares against the
                    // stock column k_num.
                    String check = CheckSelljhpick();
                    if (check == "true")
                    {
                        //审核单据
                        CloudParamEntity param = new CloudParamEntity();
                        param.UserId = userid;
                        DbObject userData = db.QueryItem("select userid,username from plat_user where userid = @userid", new { userid = userid });
                        param.UserName = userData.GetString("username");
                        param.Set("id", id);
                        param.Set("menuid", "1021012");
                        param.Set("states", "1");
                        DbObject sell = db.QueryItem("select * from u_selljh where id = @id", new { id = id });
                        sell.Add("date", DateTime.Now);
                        param.Data = JsonHelper.AsJson(sell);
                        //调用api，单据检查
                        ApiContextHelper api = new ApiContextHelper();
                        // The same generic form check used for return receipts, here against the
                        // u_selljh header with states "1".
                        CloudDataEntity chk = api.Invoke("system.form.check.get", param);
                        if (!chk.Success)
                        {
                            result.MessageInfo = "检查失败，请在后台审核！";
                        }
                        else
                        {
                            // A non-zero Tag is treated like a failed check, even when Success is
                            // true.
                            if (chk.Tag != 0)
                            {
                                result.MessageInfo = "检查失败，请在后台审核！";
                            }else
                            {
                                // The date, sure and states values are added to the parameters on
                                // top of the header payload already in param.Data.
                                param.Set("date", DateTime.Now.ToString());
                                param.Set("sure", "true");
                                param.Set("states", "1");
                                // The approval call is made twice, first with states "1", then
                                // with states "2"; the second runs only if the first succeeds.
                                CloudDataEntity chk1 = api.Invoke("business.quota.selljh.chksure.set", param);
                                if (!chk1.Success)
                                {
                                    result.MessageInfo = "审核失败，请在后台操作！";
                                }else
                                {
                                    param.Set("states", "2");
                                    CloudDataEntity chk2 = api.Invoke("business.quota.selljh.chksure.set", param);
                                    if (!chk2.Success)
                                    {
                                        result.MessageInfo = "审核失败，请在后台操作！";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result.MessageInfo = check;
                    }
                }
            }
            // Plain picking is gated by the second flag and uses CheckSellpickNew, which skips the
            // box quantity comparison.
            if (type == 1)
            {
                db.Update("u_sell", new { states = 9, creator = username }, new { id = id });
                db.Update("u_sellpick", new { states = 2 }, new { parentid = id });

                if (p1005042)
                {
                    String check = CheckSellpickNew();
                    if (check == "true")
                    {
                        CloudParamEntity param = new CloudParamEntity();
                        param.UserId = userid;
                        DbObject userData = db.QueryItem("select userid,username from plat_user where userid = @userid", new { userid = userid });
                        param.UserName = userData.GetString("username");

                        result.MessageInfo = "系统自动登帐";
                        DSSell sell = new DSSell(param);
                        CloudDataEntity sellRet = sell.SellChkAndSure(db, id, DateTime.Now, "系统自动登帐");
                        if (!sellRet.Success)
                        {
                            result.MessageInfo = sellRet.MessageInfo;
                        }
                    }
                    else
                    {
                        result.MessageInfo = check;
                    }
                }
            }            
            return result;
        }

        /// <summary>
        /// 判断单据的类型
        /// </summary>
        private int getSellType()
        {
            // Defaults to 1 when the id matches neither query, so an unknown id falls into the
            // plain picking branch.
            int type = 1; //一般销售捡货单

            String sql = "select id from u_sell where id = @id and bypick = 1";
            // A u_sell row with bypick = 1 wins even if a u_selljh row also has this id; the
            // second query runs only when type is still 1.
            if (db.ExistsSql(sql, new { id = id }))
            {
                type = 1021003; //传统销售单
            }
            if (type == 1)
            {
                //判断是否加盟商发起的捡货
                sql = "select id from u_selljh where id = @id";
                if (db.ExistsSql(sql, new { id = id }))
                {
                    type = 1021012; //传统销售拣货单
                }
            }
            return type;
        }
        /// <summary>
        /// 传统销售单
        /// </summary>
        /// <returns></returns>
        private String CheckSelljhpick()
        {
            // Checks run in order: merchant type, picked against boxed quantities, then stock at
            // the shipping depot. The first failing check returns its message.
            String result = "true";
            //检查加盟商是否是连锁加盟商
            String sql = @"SELECT c.id
FROM u_selljh a ,b_depot b ,dbo.b_merchant c
WHERE a.depot_id = b.id AND b.parentid = c.id and c.m_type in(30,50)
	AND a.id = @id;";
            // Orders whose depot's parent merchant has m_type 30 or 50 are left for back-office
            // handling.
            if (db.ExistsSql(sql, new { id = id }))
            {
                result = "加盟商店铺，需后台处理";
                return result;
            }

            //检查确认捡货数量是否相等
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            // Per clothing_id, sell_num sums the order lines and box_num sums the boxes linked by
            // cz_id; k_num starts at 0 and is filled from stock below.
            sb.AppendLine(@"WITH sub 
AS
(
	SELECT a.clothing_id,a.nums sell_num,a.s_price*a.nums AS spsums,CAST(0 AS INT) AS box_num
	FROM u_selljhsub a
	WHERE a.code = @id
	UNION ALL 
	SELECT b.clothing_id,0 AS sell_num,0 AS spsums,b.nums AS box_num
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id = b.code AND a.cz_id = @id
	)
SELECT sub.clothing_id,SUM(sub.sell_num) AS sell_num,SUM(sub.spsums) AS spsums,SUM(sub.box_num) AS box_num,CAST(0 AS INT) AS k_num
into @@temptable
FROM sub
GROUP BY sub.clothing_id;
");
            sb.Execute(new { id = id });
            String t_table = sb.TableName;
            // Any item whose sums differ, e.g. 6 on the order and 5 in boxes, fails the check.
            sql = "select 1 from " + t_table + " where isnull(sell_num,0) <> isnull(box_num,0)";
            if (db.ExistsSql(sql, null))
            {
                result = "拣货数量有差异，需后台处理";
                return result;
            }
            //检查库存是否够
            DbObject sell = db.QueryItem("select * from u_selljh a where a.id = @id", new { id = id });
            String k_num = "k_num";
            sql = "update a set a.k_num = b." + k_num + " from " + t_table + " a,b_stock b\r\n"
+ "where a.clothing_id = b.clothing_id and b.depot_id = @depot_id";
            // Stock is joined on the order's setdepot_id; items without a b_stock row keep k_num
            // 0.
            db.Execute(sql, new { depot_id = sell.GetString("setdepot_id") });
            // An item with 3 in stock and 5 to ship fails, and so does an item with no stock row;
            // the message is set but the method still reaches the final return.
            if (db.ExistsSql("select 1 from " + t_table + " where isnull(k_num,0) < isnull(sell_num,0)"))
            {
                result = "发货地库存不足，需后台处理";
            }

            return result;
        }
        /// <summary>
        /// 捡货检查
        /// </summary>
        /// <returns></returns>
        private String CheckSellpick()
        {
            // Same sequence as CheckSelljhpick, but it reads u_sell and u_sellsub and chooses the
            // stock column per order.
            String result = "true";
            //检查加盟商是否是连锁加盟商
            String sql = @"SELECT c.id
FROM u_sell a ,b_depot b ,dbo.b_merchant c
WHERE a.depot_id = b.id AND b.parentid = c.id and c.m_type in(30,50)
	AND a.id = @id;";
            if (db.ExistsSql(sql, new { id = id }))
            {
                result = "加盟商店铺，需后台处理";
                return result;
            }

            //检查确认捡货数量是否相等
            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            sb.AppendLine(@"WITH sub 
AS
(
	SELECT a.clothing_id,a.nums sell_num,a.s_price*a.nums AS spsums,CAST(0 AS INT) AS box_num
	FROM u_sellsub a
	WHERE a.code = @id
	UNION ALL 
	SELECT b.clothing_id,0 AS sell_num,0 AS spsums,b.nums AS box_num
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id = b.code AND a.cz_id = @id
	)
SELECT sub.clothing_id,SUM(sub.sell_num) AS sell_num,SUM(sub.spsums) AS spsums,SUM(sub.box_num) AS box_num,CAST(0 AS INT) AS k_num
into @@temptable
FROM sub
GROUP BY sub.clothing_id;
");
            sb.Execute(new { id = id });
            String t_table = sb.TableName;
            sql = "select 1 from " + t_table + " where isnull(sell_num,0) <> isnull(box_num,0)";
            if (db.ExistsSql(sql, null))
            {
                result = "拣货数量有差异，需后台处理";
                return result;
            }
            //检查库存是否够
            DbObject sell = db.QueryItem("select * from u_sell a where a.id = @id", new { id = id });
            String k_num = "k_num";
            // If the order's cz_id is not a u_quota id, stock is compared against b_stock.p_num
            // instead of k_num; the value still lands in the temp table's k_num column.
            if(!db.ExistsSql("select 1 from u_quota t1 where t1.id = @cz_id", new { cz_id = sell.GetString("cz_id") }))
            {
                k_num = "p_num";
            }
            // The column name is spliced into the SQL text because SQL parameters cannot name a
            // column; it can only be "k_num" or "p_num" here.
            sql = "update a set a.k_num = b."+k_num+" from " + t_table + " a,b_stock b\r\n"
+ "where a.clothing_id = b.clothing_id and b.depot_id = @depot_id";
            db.Execute(sql, new { depot_id = sell.GetString("setdepot_id") });
            // With p_num chosen, an item with p_num 2 and sell_num 4 makes the check fail.
            if(db.ExistsSql("select 1 from "+t_table +" where isnull(k_num,0) < isnull(sell_num,0)"))
            {
                result = "发货地库存不足，需后台处理";
            }
            
            return result;
        }

        /// <summary>
        /// 捡货检查
        /// </summary>
        /// <returns></returns>
        private String CheckSellpickNew()
        {
            // Same as CheckSellpick except that it never compares picked and boxed quantities; the
            // temp table is built only to carry sell_num for the stock comparison.
            String result = "true";
            //检查加盟商是否是连锁加盟商
            String sql = @"SELECT c.id
FROM u_sell a ,b_depot b ,dbo.b_merchant c
WHERE a.depot_id = b.id AND b.parentid = c.id and c.m_type in(30,50)
	AND a.id = @id;";
            if (db.ExistsSql(sql, new { id = id }))
            {
                result = "加盟商店铺，需后台处理";
                return result;
            }

            SqlBuilderEntity sb = new SqlBuilderEntity(db);
            sb.AppendLine(@"WITH sub 
AS
(
	SELECT a.clothing_id,a.nums sell_num,a.s_price*a.nums AS spsums,CAST(0 AS INT) AS box_num
	FROM u_sellsub a
	WHERE a.code = @id
	UNION ALL 
	SELECT b.clothing_id,0 AS sell_num,0 AS spsums,b.nums AS box_num
	FROM dbo.u_tmbox a,dbo.u_tmboxsub b
	WHERE a.id = b.code AND a.cz_id = @id
	)
SELECT sub.clothing_id,SUM(sub.sell_num) AS sell_num,SUM(sub.spsums) AS spsums,SUM(sub.box_num) AS box_num,CAST(0 AS INT) AS k_num
into @@temptable
FROM sub
GROUP BY sub.clothing_id;
");
            sb.Execute(new { id = id });
            // box_num is computed but never read in this method.
            String t_table = sb.TableName;
            //检查库存是否够
            DbObject sell = db.QueryItem("select * from u_sell a where a.id = @id", new { id = id });
            // The k_num or p_num choice follows the same u_quota test as CheckSellpick.
            String k_num = "k_num";
            if (!db.ExistsSql("select 1 from u_quota t1 where t1.id = @cz_id", new { cz_id = sell.GetString("cz_id") }))
            {
                k_num = "p_num";
            }
            sql = "update a set a.k_num = b." + k_num + " from " + t_table + " a,b_stock b\r\n"
+ "where a.clothing_id = b.clothing_id and b.depot_id = @depot_id";
            db.Execute(sql, new { depot_id = sell.GetString("setdepot_id") });
            if (db.ExistsSql("select 1 from " + t_table + " where isnull(k_num,0) < isnull(sell_num,0)"))
            {
                result = "发货地库存不足，需后台处理";
            }

            return result;
        }
    }
}
