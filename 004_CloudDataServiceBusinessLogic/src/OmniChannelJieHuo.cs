/*
 * Implements the OmniChannelBusiness operations for orders backed by u_borrow records. Request
 * values are read through self, and each operation runs on one DbBase connection. PrepareData
 * makes sure the source order has an outbound stock order and then routes it. Sell turns an online
 * order into one audited stock document, marks the order as shipped and then links each shipped
 * unit to a borrow line. Esc cancels through the base class and closes the borrow header once it
 * has no pending lines. The private Add* helpers share one sequence: insert the header, copy lines
 * from a temp table, refresh the summary, call ChkSure then Sure, and record label codes through
 * UniqueCode.
 */
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.finance;
using Cloud.Public.DataAccess.system;
using Cloud.Public.BusinessLogic.domain;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    public class OmniChannelJieHuo : OmniChannelBusiness
    {
        public OmniChannelJieHuo(BaseBusiness self)
            : base(self)
        {

        }
        /// <summary>
        /// Looks up the source order and its outbound stock order by the "ids" parameter, creates
        /// the outbound order when none exists, and then calls PostRoute. The returned entity is
        /// always empty.
        /// </summary>
        public override CloudDataEntity PrepareData()
        {
            CloudDataEntity ds = new CloudDataEntity();
            DASystemFormBill dasfb = new DASystemFormBill();
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            DbArray list = new DbArray();
            // ids is the source order id. It is used for both lookups and is stored as order_id on
            // any outbound order created here.
            string ids = this.self.Get("ids").Value;
            string order_id = "";
            using (DbBase db = this.self.GetDbBase())
            {
                DbObject obj = da.GetOrder(db, ids);
                DbObject objOutstock = da.GetOutStockOrder(db, ids);
                // An empty source order is reported through ShowRaiseMessage, with the missing id
                // appended to the message.
                if (obj.IsEmpty())
                {
                    this.self.ShowRaiseMessage("原订单不存在："+ids);
                }
                order_id = objOutstock.GetString("id");
                string id = this.self.NewId;
                // A new outbound order is created only when none exists for ids. Calling
                // PrepareData again for the same ids reuses the existing row instead of inserting
                // a second one.
                if (objOutstock.IsEmpty())
                {
                    order_id = id;
                    string code = dasfb.GetCode(db, "u_orderoutstock", this.self.UserId, "TB");
                    // The header and its lines are written in one transaction, and the transaction
                    // is committed before the row is read back.
                    db.BeginTransaction();
                    da.Add(db, new
                    {id=id,code=code,order_id=ids,
                        depot_id= obj.GetString("depot_id"),
                        time=this.self.GetDate,
                        cr_name=obj.GetString("cr_name"),
                        d_states=1
                    });
                    da.AddSub(db,id, ids);
                    db.Commit();
                    // The row is read again so that objOutstock holds the new row's id when
                    // PostRoute is called below.
                    objOutstock = da.GetOutStockOrder(db, ids);
                }
                // PostRoute receives the source order id, the outbound order id and a fixed route
                // label.
                this.PostRoute(db,ids, objOutstock.GetString("id"),"借货");
               
            }
            return ds;
        }
        /// <summary>
        /// Ships the online order named by the "id" parameter. It checks the order, creates one
        /// audited stock document from the order's lines, marks the order shipped and logs the
        /// action in one transaction, then links each shipped unit to a borrow line.
        /// </summary>
        public override CloudDataEntity Sell()
        {
            CloudDataEntity ds = new CloudDataEntity();
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            string id = this.self.Get("id").Value;
            this.self.CheckStringParams("单据编号", id);
            using (DbBase db = this.self.GetDbBase())
            {
                // Both checks run before BeginTransaction, so they are not part of the transaction
                // committed below.
                this.ChkOnLineOrder(db, id);
                this.OverSureMovePlan(db, id);
                db.BeginTransaction();
                DbObject mainMsg = da.GetOnLineOrder(db, id);
                // The temp table name comes from self. GetOnLineOrderSub fills that table with the
                // order's lines, and whichever Add* helper runs next copies its document lines
                // from it.
                string temp = this.self.GetTempTable;
                da.GetOnLineOrderSub(db, id, temp);
                // The label rows are fetched by the id of the loaded order row, and the chosen
                // Add* helper passes them on to UniqueCode.
                DbArray list = da.GetTmLabel(db, mainMsg.GetString("id"));
                #region 发货类型ID 为零售 分享和兑奖店
                string setdepotid = mainMsg.GetString("setdepot_id");
                string deliverydepotid = mainMsg.GetString("depot_id");
                //发货类型 零售 分享店及兑奖店
                if (db.ExistsSql(@"SELECT TOP 1 1 FROM dbo.b_depot AS a WHERE a.id = @depot_id AND a.d_type IN (0,1,80,81,90,91)", new { depot_id = setdepotid }))
                {
                    this.AddSell(db, mainMsg, null, temp, list); //生成零售单，自动审核
                }
                else
                {
                    // Only an exact match on this label chooses AddMove. Any other value,
                    // including an empty string, creates an internal sale through AddMSell.
                    if (mainMsg.GetString("diff_merchant") == "相同结算方")
                    {
                        this.AddMove(db, mainMsg, temp, list);  //生成调拨单
                    }
                    else
                    {
                        this.AddMSell(db, mainMsg, temp, list);  ////生成公司内销单
                    }
                }
                #endregion

                // Updates the u_order_online row for id with the state values, the shipping time
                // and user, and the "out_comment" parameter as edit_comment.
                da.EditOnLineOrderStates(db, new
                {
                    d_states = 2,
                    logistics_state = 1,
                    state = 1,
                    fh_time = this.self.GetDate,
                    fh_id = this.self.UserId,
                    fh_name = this.self.UserName,
                    edit_comment =this.self.Get("out_comment").Value
                }, new
                {
                    id = id
                });
                // The log entry is written before Commit, so it commits together with the document
                // and the status change.
                this.AddLog(db, id, "物流发货");
                db.Commit();
                // This batch runs after Commit, outside the transaction. It finds the u_borrow row
                // through u_orderoutstock and the online order's outstockorder_id. It then expands
                // every line in u_ordersub_online into nums one-unit rows in #a, numbered by #a's
                // identity column. For example, lines (A, 2) and (B, 1) give rows A, A, B numbered
                // 1 to 3. For each unit, it takes one u_borrowsub line with the same clothing_id,
                // states -1, by_stock_out 1 and no online_id, and sets online_id on it. The second
                // A therefore claims a different line from the first A.
                db.Execute(@"
IF OBJECT_ID('tempdb..#a') <> 0 DROP TABLE #a;
IF OBJECT_ID('tempdb..#b') <> 0 DROP TABLE #b;

DECLARE @u_borrow_id BIGINT
SELECT @u_borrow_id = a.id FROM u_borrow a
INNER JOIN u_orderoutstock b ON a.id = b.order_id
INNER JOIN u_order_online c ON c.outstockorder_id = b.id
WHERE c.id = @online_order_id


CREATE TABLE #a
(
	xuhao INT IDENTITY(1, 1),
	clothing_id BIGINT
)
SELECT ROW_NUMBER() OVER(ORDER BY id)xuhao,clothing_id,nums 
INTO #b
FROM u_ordersub_online 
WHERE code = @online_order_id

DECLARE @count INT --总行数,
DECLARE @row INT --当前行,
DECLARE @num INT --需要插入的次数
DECLARE @zero INT --衡量单位
DECLARE @clothing_id BIGINT --插入款号

SELECT @count = COUNT(*) FROM u_ordersub_online WHERE code = @online_order_id
SET @row = 1;
SET @num = 1; 
SET @zero = 1;

WHILE(@row <= @count)
BEGIN
  SELECT @num = nums,@clothing_id = clothing_id 
  FROM #b
  WHERE xuhao = @row;

  WHILE(@zero <= @num)
  BEGIN
	INSERT INTO #a VALUES(@clothing_id)
  SET @zero += 1;
  END 
  SET @row += 1;
  SET @zero = 1;
END

DECLARE @upd_count INT,@upd_row INT,@upd_tmid VARCHAR(50),@sub_id BIGINT,@depot_id BIGINT
SELECT @upd_count = COUNT(*) 
FROM #a
SET @upd_row = 1

WHILE(@upd_row <= @upd_count)
BEGIN
    SELECT TOP 1 @sub_id = a.id 
	FROM u_borrowsub AS a 
	INNER JOIN #a AS b ON a.clothing_id = b.clothing_id 
	WHERE code = @u_borrow_id AND b.xuhao = @upd_row AND states = -1 AND a.by_stock_out = 1 AND ISNULL(online_id, 0) = 0

    UPDATE u_borrowsub SET online_id = @online_order_id
	FROM u_borrowsub 
	WHERE code = @u_borrow_id AND id = @sub_id

	SET @upd_row += 1
END
", new { online_order_id = id });
            }
            return ds;
        }

        /// <summary>
        /// dtype selects the cancel path. With "0", id is read as a u_orderoutstock id. With "1",
        /// id is read as a u_order_online id. Any other value returns the empty entity without
        /// running any SQL.
        /// </summary>
        public override CloudDataEntity Esc()
        {
            CloudDataEntity ds = new CloudDataEntity();
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            string dtype = this.self.Get("dtype").Value;
            string id=this.self.Get("id").Value;
            this.self.CheckStringParams("订单类型", dtype);
            using (DbBase db = this.self.GetDbBase())
            {
                if (dtype == "0")
                {
                    // base.Esc runs first, and its result becomes the return value.
                    ds = base.Esc();
                    da.SetBorrowSubStates(db, id);
                    string order_id = db.QueryItem("SELECT order_id FROM dbo.u_orderoutstock WHERE id = @id", new { id = id }).GetString("order_id");
                    // The borrow header is set to ov_sure = 1 only when none of its u_borrowsub
                    // lines still has states -1.
                    db.Execute(@"
--如果没有未处理明细 则修改单据状态
if not exists(select top 1 1  from u_borrowsub where code=@u_borrow_id and states=-1)
begin
    update u_borrow set ov_sure = 1 where id = @u_borrow_id
end", new { u_borrow_id = order_id });
                }
                else if (dtype == "1") //订单作废
                {
                    ds = base.Esc();
                    // Uses the same unit expansion as in Sell, but each claimed borrow line gets
                    // states -2 instead of an online_id. Because the update moves a line out of
                    // states -1, the next unit of the same clothing_id picks a different line.
                    db.Execute(@"
IF OBJECT_ID('tempdb..#a') <> 0 DROP TABLE #a;
IF OBJECT_ID('tempdb..#b') <> 0 DROP TABLE #b;

DECLARE @u_borrow_id BIGINT
SELECT @u_borrow_id = a.id 
FROM dbo.u_borrow AS a
INNER JOIN dbo.u_orderoutstock AS b ON a.id = b.order_id
INNER JOIN dbo.u_order_online AS c ON c.outstockorder_id = b.id
WHERE c.id = @online_order_id

CREATE TABLE #a
(
	xuhao INT IDENTITY(1, 1),
	clothing_id BIGINT
)
SELECT ROW_NUMBER() OVER(ORDER BY a.id) AS xuhao,a.clothing_id,a.nums 
INTO #b
FROM dbo.u_ordersub_online AS a
WHERE a.code = @online_order_id

DECLARE @count INT --总行数,
DECLARE @row INT --当前行,
DECLARE @num INT --需要插入的次数
DECLARE @zero INT --衡量单位
DECLARE @clothing_id BIGINT --插入款号

SELECT @count = COUNT(1) FROM dbo.u_ordersub_online AS a WHERE a.code = @online_order_id
SET @row = 1;
SET @num = 1; 
SET @zero = 1;

WHILE(@row <= @count)
BEGIN
  SELECT @num = nums,@clothing_id = clothing_id 
  FROM #b
  WHERE xuhao = @row;

  WHILE(@zero <= @num)
  BEGIN
		INSERT INTO #a VALUES(@clothing_id)
  SET @zero += 1;
  END 
  SET @row += 1;
  SET @zero = 1;
END

DECLARE @upd_count INT,@upd_row INT,@upd_tmid VARCHAR(50),@sub_id BIGINT,@depot_id BIGINT
SELECT @upd_count = COUNT(*) 
FROM #a
SET @upd_row = 1

WHILE(@upd_row <= @upd_count)
BEGIN
    SELECT TOP 1 @sub_id = a.id 
	FROM dbo.u_borrowsub AS a 
	INNER JOIN #a AS b ON a.clothing_id = b.clothing_id 
	WHERE a.code = @u_borrow_id AND b.xuhao = @upd_row AND a.states = -1 AND a.by_stock_out = 1 AND ISNULL(a.online_id, 0) = 0

    UPDATE a SET a.states = -2
	FROM dbo.u_borrowsub AS a
	WHERE a.code = @u_borrow_id AND a.id = @sub_id

	SET @upd_row += 1
END", new { online_order_id = id });
                    // The borrow id is read from the online order row here, not from the outbound
                    // order as in the "0" branch.
                    string order_id = db.QueryItem("SELECT order_id FROM dbo.u_order_online WHERE id = @id", new { id = id }).GetString("order_id");
                    db.Execute(@"
--如果没有未处理明细 则修改单据状态
if not exists(select top 1 1  from u_borrowsub where code=@u_borrow_id and states=-1)
begin
    update u_borrow set ov_sure = 1 where id = @u_borrow_id
end", new { u_borrow_id = order_id });
                }
            }
            return ds;
        }

        /// <summary>
        /// Creates a sale document from the order and audits it at once. When obj_dptz is non-null,
        /// merchantid and deliverydepotid come from obj_dptz instead of the order's set merchant
        /// and set depot. Sell always passes null.
        /// </summary>
        private void AddSell(DbBase db, DbObject obj_main, DbObject obj_dptz, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            DASystemFormBill dasfb = new DASystemFormBill();
            string id = this.self.NewId;
            var sell = new
            {
                id = id,
                status = 0,
                code = dasfb.GetID(db, EnumFormType.efeSell, this.self.UserId, id),
                cr_code = obj_main.GetValue("bill_code"),
                xs_code = obj_main.GetValue("code"),
                diff_client_type = "借货缺货",
                sc_count = 0,
                merchantid = obj_main.GetString("setmerchant_id"),
                deliverydepotid = obj_main.GetString("setdepot_id"),
                depot_out_id = obj_main.GetString("depot_id"),
                clientid = obj_main.GetString("merchant_id"),
                sync_time = this.self.GetDate,
                check_time = this.self.GetDate,
                set_date = this.self.GetDate,
                comment = this.self.Get("comment").Value,
                logistics_context = 0,
                p_num = 0,
                display = 0,
                time = this.self.GetDate,
                lasteditby = "0000",
                sorted = "0000"
            };
            if (obj_dptz != null)
            {
                // The reassignment compiles because both anonymous objects have the same property
                // names, types and order, which makes them one anonymous type.
                sell = new
                {
                    id = id,
                    status = 0,
                    code = dasfb.GetID(db, EnumFormType.efeSell, this.self.UserId, id),
                    cr_code = obj_main.GetValue("bill_code"),
                    xs_code = obj_main.GetValue("code"),
                    diff_client_type = "借货缺货",
                    sc_count = 0,
                    merchantid = obj_dptz.GetString("merchant_id"),
                    deliverydepotid = obj_dptz.GetString("depot_id"),
                    depot_out_id = obj_main.GetString("depot_id"),
                    clientid = obj_main.GetString("merchant_id"),
                    sync_time = this.self.GetDate,
                    check_time = this.self.GetDate,
                    set_date = this.self.GetDate,
                    comment = this.self.Get("comment").Value,
                    logistics_context = 0,
                    p_num = 0,
                    display = 0,
                    time = this.self.GetDate,
                    lasteditby = "0000",
                    sorted = "0000"
                };
            }
            // Header first, then lines copied from temp. The summary is refreshed before ChkSure
            // and Sure, which receive the header's set_date and comment.
            da.AddSell(db, sell);//零售单
            da.AddSellSub(db, temp, id, this.self.Params);

            BLRefreshSummary bLRefreshSummary = new BLRefreshSummary();
            bLRefreshSummary.RefreshSell(db, id);

            DSSell ds = new DSSell(this.self.Params);
            ds.ChkSure(db, id, sell.set_date, sell.comment);
            ds.Sure(db, id, sell.set_date, sell.comment);

            ////写入流水码
            UniqueCode(db, "1021002", id, arr_tmcode);
        }

        //增加库存调整单
        private void AddInventoryTz(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            DASystemFormBill dasfb = new DASystemFormBill();
            // Builds a stock adjustment document with symbol taken from the "cz_id" parameter. It
            // is then inserted, given its lines from temp, refreshed and audited with a fixed
            // comment, and its label codes are recorded under menu "1020114".
            string id = this.self.NewId;
            var tz = new
            {
                id = id,
                status = 0,
                code = dasfb.GetID(db, EnumFormType.efeQtOut, this.self.UserId, id),
                xs_code = obj_main.GetString("code"),
                diff_client_type = "借货缺货扣减",
                cr_id = 3,
                sc_count = 0,
                depot_id = obj_main.GetString("depot_id"),
                client_id = obj_main.GetValue("merchant_id"),
                sync_time = this.self.GetDate,
                check_time = this.self.GetDate,
                p_num = 0,
                display = 0,
                comment = this.self.Get("comment").Value,
                time = this.self.GetDate,
                lasteditby = "0000",
                sorted = "0000",
                invotype=0,
                symbol = this.self.Get("cz_id").Value//业务类型

            };
            da.AddInventoryTz(db, tz);
            da.AddInventoryTzSub(db, temp, id, this.self.Params);

            BLRefreshSummary bLRefreshSummary = new BLRefreshSummary();
            bLRefreshSummary.RefreshInventory(db, id);

            DSInventory ds = new DSInventory(this.self.Params);
            ds.Chksure(db, id, this.self.GetDate, "自动审核登账");
            ds.Sure(db, id, this.self.GetDate, "自动审核登账");
            ////写入流水码
            UniqueCode(db, "1020114", id, arr_tmcode);
        }
        /// <summary>
        /// Records or removes the label codes of document id under menuid. A row with nums above
        /// zero adds its code. A row with nums of zero or less removes its code.
        /// </summary>
        private void UniqueCode(DbBase db ,string menuid,string id,DbArray arr_tmcode)
        {
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            foreach (DbObject obj in arr_tmcode)
            {
                var tmCode = new
                {
                    id = this.self.NewId,//流水码ID
                    menuid = menuid,
                    billid = id,//ID
                    tmcode = obj.GetValue("tmcode"),//流水码
                    clothingid = obj.GetValue("clothingid"),//款号id
                    clothing_id = obj.GetValue("clothing_id"),//款号id
                    nums = obj.GetInt32("nums"),//数量
                    createname = this.self.UserName,//创建人
                    createtime = this.self.GetDate
                };
                // A positive quantity must not match any existing entry; a match throws
                // ResultException, which stops this loop and its caller.
                if (tmCode.nums > 0)
                {
                    DbArray listOtherMsg = da.GetValues(db, tmCode, this.self.Params);
                    if (listOtherMsg.Count > 0)
                    {
                        throw new ResultException("款式流水码重复！");
                    }
                    da.AddTmList(db, tmCode,this.self.Params);
                }
                else
                {
                    // A quantity of zero or less must match an existing entry to be deleted; no
                    // match throws ResultException.
                    DbArray od = da.GetValues(db, tmCode, this.self.Params);
                    if (od.Count == 0)
                    {
                        throw new ResultException("单据没有扫描过此流水码或已扫出！");
                    }
                    da.DelTmList(db, tmCode, this.self.Params);
                }
            }
        }

        /// <summary>
        /// 增加日志
        /// </summary>
        private void AddLog(DbBase db, string id, string op_name, string comment = "")
        {
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            // The log row uses the online order id as order_code and the user name as user_code.
            da.AddOnLineOrderLog(db, new
            {
                id = this.self.NewId,
                order_code = id,
                user_code = this.self.UserName,
                op_name = op_name,
                op_time = this.self.GetDate,
                comment = comment
            });
        }

        /// <summary>
        /// 增加调拨单
        /// </summary>
        private void AddMove(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            DASystemFormBill dasfb = new DASystemFormBill();
            string id = this.self.NewId;
            var Move = new
            {
                id = id,
                status = 0,
                code = dasfb.GetID(db, EnumFormType.efeMove, this.self.UserId, id),
                cr_code = obj_main.GetValue("bill_code"),
                xs_code = obj_main.GetValue("code"),
                diff_client_type = "借货缺货调拨",
                comment_out = "借货缺货调拨",
                sc_count = 0,
                out_merchantid = obj_main.GetString("setmerchant_id"),
                out_depotid = obj_main.GetString("setdepot_id"),
                in_depotid = obj_main.GetString("depot_id"),
                clientid = obj_main.GetString("merchant_id"),
                sync_time = this.self.GetDate,
                check_time = this.self.GetDate,
                set_date = this.self.GetDate,
                comment = this.self.Get("comment").Value,
                outlogis = 0,
                inlogis = 0,
                outstock = 0,
                instock = 0,
                eorder = 0,
                time = this.self.GetDate,
                lasteditby = "0000",
                sorted = "0000"
            };
            da.AddMove(db, Move);
            da.AddMoveSub(db, temp, id, this.self.Params);

            BLRefreshSummary bLRefreshSummary = new BLRefreshSummary();
            bLRefreshSummary.RefreshMove(db, id);

            DSMove ds = new DSMove(this.self.Params);
            ds.ChkSure(db, id, Move.set_date, Move.comment);
            ds.Sure(db, id, Move.set_date, Move.comment);
            ////写入流水码
            UniqueCode(db, "2001006", id, arr_tmcode);
        }

        /// <summary>
        /// 增加内销单
        /// </summary>
        private void AddMSell(DbBase db, DbObject obj_main, string temp, DbArray arr_tmcode)
        {
            DAOmniChannelJieHuo da = new DAOmniChannelJieHuo();
            DASystemFormBill dasfb = new DASystemFormBill();
            string id = this.self.NewId;
            var mSell = new
            {
                id = id,
                status = 0,
                code = dasfb.GetID(db, EnumFormType.efeMsell, this.self.UserId, id),
                cr_code = obj_main.GetValue("bill_code"),
                xs_code = obj_main.GetValue("code"),
                diff_client_type = "借货缺货调拨",
                comment_out = "借货缺货调拨",
                sc_count = 0,
                out_merchantid = obj_main.GetString("setmerchant_id"),
                out_depotid = obj_main.GetString("setdepot_id"),
                in_depotid = obj_main.GetString("depot_id"),
                clientid = obj_main.GetString("merchant_id"),
                sync_time = this.self.GetDate,
                check_time = this.self.GetDate,
                set_date = this.self.GetDate,
                comment = this.self.Get("comment").Value,
                outlogis = 0,
                inlogis = 0,
                outstock = 0,
                instock = 0,
                eorder = 0,
                time = this.self.GetDate,
                lasteditby = "0000",
                sorted = "0000"
            };
            da.AddMSell(db, mSell);
            da.AddMSellSub(db, temp, id, this.self.Params);

            BLRefreshSummary bLRefreshSummary = new BLRefreshSummary();
            bLRefreshSummary.RefreshMsell(db, id);

            DSMsell ds = new DSMsell(this.self.Params);
            ds.ChkSure(db, id, mSell.set_date, mSell.comment);
            ds.Sure(db, id, mSell.set_date, mSell.comment);
            ////写入流水码
            UniqueCode(db, "2001008", id, arr_tmcode);
        }
    }
}
