/*
 * Moves a transfer document (header in u_msell, lines in u_msellsub) through check, post and
 * receive, and back through their reversals, and writes the result back to borrow documents
 * (u_borrow, u_borrowsub) through two SQL scripts. Each state method loads the header with
 * DAMsell.getItem and validates the chk_sure, sure and get_sure flags. It then tests the depot for
 * a later stock-take and a lock date, hands an EnumFormSureType value to BLFormSureDomain, and
 * logs the header as it was first loaded through LogHelper2. The flags fix the order: ChkSure,
 * then Sure, then GetSure. Undoing runs GetUnSure before UnSure, and UnSure before UnChksure,
 * because each of those refuses while the later stage is still set.
 */
using System;
using System.Linq;
using System.Text;
using Cloud.Public;
using System.Data;
using Cloud.Public.Entity ;
using Cloud.Public.DataAccess;
using Cloud.DataService.DataAccess;
using Cloud.Public.BusinessLogic;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Domain.BusinessLogic.business;
using Cloud.Domain.BusinessLogic ;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 配货单业务逻辑
    /// </summary>
    public  class DSMsell : BaseBusiness
    {
        /// <summary>
        /// 配货单构造函数
        /// </summary>
        /// <param name="p"></param>
        public DSMsell(CloudParamEntity p)
        {
            Params = p;
        }

        /// <summary>
        /// Checks a saved document. The header must exist with chk_sure and sure both at 0 and must
        /// have at least one line. date is the check date passed to the domain call and used for
        /// the sending depot's stock-take and lock tests.
        /// </summary>
        public void ChkSure(DbFactory db, string id, DateTime date,string comment = "")
        {
            var cn = new DAMsell();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            if (item.GetInt32("chk_sure") > 0) { throw new ResultException("单据已审核，不允许此操作！"); }
            if (item.GetInt32("sure") > 0) { throw new ResultException("单据已登帐，不允许此操作！"); }
            if (cn.getSubCount(db, id) == 0) { throw new ResultException("没有单据明细，不允许此操作！"); }
            // When system parameter P1022004 is on, both selltype and getselltype must be
            // non-blank, and a blank one is reported through ShowRaiseMessage.
            if (self.SystemParams.GetBoolean("P1022004"))
            {
                if (string.IsNullOrWhiteSpace(item.GetString("selltype"))) self.ShowRaiseMessage("【参数控制】无单据类型与调入类型不允许审核！");
                if (string.IsNullOrWhiteSpace(item.GetString("getselltype"))) self.ShowRaiseMessage("【参数控制】无单据类型与调入类型不允许审核！");
            }                        

            DSFormPublic dp = new DSFormPublic();
            // Both depot tests use setdepot_id, the sending side. The lock date is compared with
            // date.Date, so a lock date at midnight of that same day still passes.
            if (dp.CheckInventory(db, item.GetString("setdepot_id"), date)) { throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }
            //判断明细的收货方价格不为空
            if (cn.CheckItemSubPriceIsNull(db, id)) { throw new ResultException("未取到收货方价格，请联系公司处理！"); }
            #region[C1控制]
            // P1304 is read from the depot parameters of both ends, setdepot_id and depot_id, and
            // either one being set is reported.
            DbObject inDepotParams = SystemParamsHelper.GetRdsDepotParams(db, item.GetString("setdepot_id"));
            DbObject outDepotParams = SystemParamsHelper.GetRdsDepotParams(db, item.GetString("depot_id"));
            if (inDepotParams.GetBoolean("P1304")) { self.ShowRaiseMessage("[店铺参数] 控制发货地不允许做跨区调拨业务！"); }
            if (outDepotParams.GetBoolean("P1304")) { self.ShowRaiseMessage("[店铺参数] 控制收货地不允许做跨区调拨业务！"); }
            #endregion
            // The line cleanup runs only after every validation above has passed, so a rejected
            // check never alters the lines.
            cn.DeleteMSellSubByNumsInZero(db, id);

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureMoveSell(EnumFormSureType.ChkSellMoveVirtual, id, date, comment);

            // The logged JSON is the header as read at the start, so it shows the state before
            // this check.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.ChkSure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 取借调出归还单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Getborrow_return(DbBase db, string id,string online_id)
        {
            //更新u_borrowsub表中的online_id
            SqlBuilderEntity builder = new SqlBuilderEntity((DbFactory)db);
            // Finds the borrow header through u_orderoutstock and the u_order_online row whose
            // code equals this document's cz_id. Each u_msellsub line (code = id) is expanded into
            // nums rows in #a: lines (A, 2) and (B, 1) give rows 1 A, 2 A, 3 B, and a nums of 0
            // adds nothing. For each #a row, the first open borrow line of that clothing (states
            // -1, by_stock_out 1) is taken and its id is kept in #sale_sub. Every borrow line with
            // that tmid is then set to states 1, so the next unit of the same clothing picks
            // another line. A row with no open match keeps nothing.
            builder.AppendLine(@"
declare @u_borrow_id bigint
select @u_borrow_id=a.id from u_borrow a
inner join u_orderoutstock b on a.id=b.order_id
inner join u_order_online c on c.outstockorder_id =b.id
WHERE c.code = (SELECT TOP 1 t1.cz_id from dbo.u_msell AS t1 WHERE t1.id = '" + SqlQuote(id) + @"')

if object_id('tempdb..#a')<>0 drop table #a
if object_id('tempdb..#b')<>0 drop table #b

create table #a
(
 xuhao int identity(1,1),
 clothing_id bigint
)
create table #sale_sub
(
 id bigint
)
select  ROW_NUMBER()over(order by clothing_id)xuhao,clothing_id,nums into #b from u_msellsub where code='" + SqlQuote(id) + @"'

declare @count int--总行数,
declare @row int --当前行,
declare @num int --需要插入的次数
declare @zero int --衡量单位
declare @clothing_id bigint --插入款号
select @count=count(*) from u_msellsub where code='" + SqlQuote(id) + @"'
set @row=1 set @num=1 set @zero=1
while(@row<=@count)
begin
  select @num=nums,@clothing_id=clothing_id from #b where xuhao=@row
  while(@zero<=@num)
  begin
  insert into #a values(@clothing_id)
  set @zero+=1;
  end 
  set @row+=1;
  set @zero=1;
end

declare @upd_count int,@upd_row int,@upd_tmid varchar(50),@sub_id bigint,@depot_id bigint
select @upd_count=count(*) from #a
set @upd_row=1
while(@upd_row<=@upd_count)
begin
    set @upd_tmid=null set @sub_id=null
    select top 1 @upd_tmid=tmid ,@sub_id=a.id from u_borrowsub a inner join #a b on a.clothing_id=b.clothing_id where code=@u_borrow_id and b.xuhao=@upd_row and states=-1 and a.by_stock_out=1 
    if @sub_id is not null insert into #sale_sub values(@sub_id)
    update u_borrowsub set states=1 from u_borrowsub where code=@u_borrow_id  and  tmid=@upd_tmid 
	set @upd_row+=1
end

alter table #sale_sub add code bigint
alter table #sale_sub add depot_id bigint

update #sale_sub set code=@u_borrow_id
update u_borrowsub set online_id='" + SqlQuote(online_id) + @"' where id in (select id from #sale_sub)

select @depot_id=depot_id from u_borrow where id=@u_borrow_id

update #sale_sub set depot_id=@depot_id

--如果没有未处理明细 则修改单据状态
if not exists(select top 1 1  from u_borrowsub where code=@u_borrow_id and states=-1)
begin
update u_borrow set ov_sure=1 where id=@u_borrow_id
end

select * from #sale_sub
");
            // The returned rows are the matched borrow line ids, with code and depot_id taken from
            // the borrow header. Those lines now carry online_id, and the header gets ov_sure 1
            // once none of its lines is left at states -1.
            return builder.QueryTable(new { });
        }

        //调出单回写借调单明细
        public DbArray UpdateTmid(DbBase db,string id,string online_id)
        {
            // Only borrow lines whose online_id equals the argument are touched, so lines must
            // already be stamped, as Getborrow_return does.
            SqlBuilderEntity builder = new SqlBuilderEntity((DbFactory)db);
            // Here the borrow header is found through u_msell.bill, not cz_id. #main gathers
            // tmid/clothing pairs from tm_formlist for this id, grouped within each line table
            // (u_movesub, u_sellsub, u_msellsub) that has rows under it. Each tmid not yet on a
            // matching borrow line is given to one borrow line of the same clothing whose tmid is
            // not in this id's list. For example, listed T2 for clothing A, with a line of A
            // holding T9, makes that line T2.
            builder.AppendLine(@"
if OBJECT_ID('tempdb..#main')<>0 drop table #main;
declare @tmid varchar(100),@count int,@row int,@clothing_id bigint,@sub_id bigint,@u_borrow_id bigint

select @u_borrow_id=a.id from u_borrow a
inner join u_orderoutstock b on a.id=b.order_id
inner join u_order_online c on c.outstockorder_id =b.id
where c.code=(select bill from u_msell where id='" + SqlQuote(id) + @"')

select ROW_NUMBER()over(order by tmid)xuhao,tmid,clothing_id into #main from (
select  b.tmid,b.clothing_id from u_movesub a  inner join @@dblabel.dbo.tm_formlist b
on a.code=b.code where a.code='" + SqlQuote(id) + @"' group by  b.tmid,b.clothing_id
union all  
select    b.tmid,b.clothing_id  from u_sellsub a  inner join @@dblabel.dbo.tm_formlist b
on a.code=b.code where a.code='" + SqlQuote(id) + @"' group by  b.tmid,b.clothing_id
union all
select    b.tmid,b.clothing_id  from u_msellsub a  inner join @@dblabel.dbo.tm_formlist b
on a.code=b.code where a.code='" + SqlQuote(id) + @"' group by  b.tmid,b.clothing_id
)a 

select @count=count(*) from #main
set @row=1;
while(@row<=@count)
begin 
  select @tmid=tmid,@clothing_id=clothing_id from #main where xuhao=@row
  if not exists(select *from u_borrowsub where code=@u_borrow_id and tmid=@tmid and online_id='" + SqlQuote(online_id) + @"')
  begin
  set @sub_id=null
  select top 1 @sub_id=id from u_borrowsub where code=@u_borrow_id and clothing_id=@clothing_id and online_id='" + SqlQuote(online_id) + @"' and tmid not in(select tmid from @@dblabel.dbo.tm_formlist where code='" + SqlQuote(id) + @"')
  update u_borrowsub set tmid=@tmid where  id=@sub_id 
  end
  set @row+=1
end
");
            return builder.Query(new { });
        }

        /// <summary>
        /// 新版本的审核动作
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        /// <param name="date">审核日期</param>
        /// <param name="comment">审核说明</param>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            var cn = new DAMsell();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            // Posting requires a checked document that is not yet posted.
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") > 0) { throw new ResultException("单据已登帐，不允许此操作！"); }
            // Dates are compared by day only, so checking and posting on the same day passes at
            // any time.
            if (item.GetDateTime("chk_date").Date > date.Date) { throw new ResultException("登帐日期不能小于审核日期，不允许此操作！"); }                                    
            if (item.GetString("cz_id") != "")
            {
                // A non-empty cz_id refers to a notice, and posting is refused once
                // checkMovePlanOv reports that notice as closed.
                if (cn.checkMovePlanOv(db, item.GetString("cz_id"))) { throw new ResultException("通知单已结案，不允许此操作！"); }
            }
            // A closed document is reported through ShowRaiseMessage here rather than thrown as
            // ResultException.
            if (item.GetBoolean("ov_sure")) { 
                self.ShowRaiseMessage("单据已结案，不允许此操作！"); 
            }

            DSFormPublic dp = new DSFormPublic();
            if (dp.CheckInventory(db, item.GetString("setdepot_id"), date)) { throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            // The domain posting runs before the P1007011 step, so if it throws, the move plan is
            // not touched.
            f.ChkSureMoveSell(EnumFormSureType.SureSellMoveVirtual, id, date, comment);
            //解除关联关系
            if (self.SystemParams.GetBoolean("P1007011"))
            {
                //是否已转换成移仓
                if (cn.checkMovePlan(db, item.GetString("cz_id")))
                {
                    // With P1007011 on and checkMovePlan true for cz_id, DSMovePlan.OvSureMsell is
                    // called on that cz_id after posting.
                    DSMovePlan b = new DSMovePlan(self.Params);
                    b.OvSureMsell(db, item.GetString("cz_id"));
                }
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.Sure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        public void UnChksure(DbFactory db, string id)
        {
            var cn = new DAMsell();
            DbObject item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            // Undoing a check needs chk_sure set and sure at 0, so a posted document must first go
            // through UnSure.
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") > 0) { throw new ResultException("单据已登帐，不允许此操作！"); }
            if (item.GetBoolean("ov_sure"))
                self.ShowRaiseMessage("单据已结案，不允许此操作！");

            // The reversal uses the stored chk_date instead of a caller value, for both the
            // stock-take test and the domain call.
            DateTime date = item.GetDateTime("chk_date");
            DSFormPublic dp = new DSFormPublic();
            if (dp.CheckInventory(db, item.GetString("setdepot_id"), date)) { throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！"); }

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureMoveSell(EnumFormSureType.UnChkSellMoveVirtual, id, date, "");

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.UnSureChk, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 登帐取消
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        public void UnSure(DbFactory db, string id)
        {
            var cn = new DAMsell();
            DbObject item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") == 0) { throw new ResultException("单据没有登帐，不允许此操作！"); }
            // The receiving side must be undone first through GetUnSure, because these flags block
            // unposting.
            if (item.GetInt32("getchk_sure") > 0) { throw new ResultException("收货已审核，不允许此操作！"); }
            if (item.GetInt32("get_sure") > 0) { throw new ResultException("收货已登帐，不允许此操作！"); }
            if (item.GetBoolean("ov_sure"))
                self.ShowRaiseMessage("单据已结案，不允许此操作！");
            if (item.GetString("cz_id") != "")
            {
                // The same closed-notice rule as in Sure also blocks unposting.
                if (cn.checkMovePlanOv(db, item.GetString("cz_id"))) { throw new ResultException("参照的通知单已结案，不允许反登账！"); }
            }

            DSFormPublic dp = new DSFormPublic();
            // The stored sure_date drives both depot tests and the reversal date passed to the
            // domain.
            DateTime date = item.GetDateTime("sure_date");
            if (dp.CheckInventory(db, item.GetString("setdepot_id"), date)) { throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("setdepot_id")) > date.Date) { throw new ResultException("发货地已锁帐，不允许此操作！"); }
            BLFormCheckCommon chk = new BLFormCheckCommon(self.Params);
            // This check runs before the WMS call, so if it throws, nothing has been sent.
            chk.CheckHasFHStyle(db, id, item.GetString("setdepot_id"), "u_msellsub");

            #region 调用WMS
            // With P1051001 on, the WMS cancel is sent before the ledger reversal. A failed reply
            // throws with its MessageInfo, and the domain reversal below is not reached.
            if (self.SystemParams.GetBoolean("P1051001"))
            {
                PostHelper h = new PostHelper();
                h.AddItem("id", id);
                h.AddItem("orderType", EnumQmOrderType.Move_Transfer_Virtual.ToString());
                h.AddItem("moveormsell", "1");
                Cloud.Public.CloudDataEntity ce = h.Invoke(self, "szylbswms.order.cancel", false);
                if (!ce.Success) { throw new ResultException("WMS单据取消失败:" + ce.MessageInfo); }
            }
            #endregion

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureMoveSell(EnumFormSureType.UnSureSellMoveVirtual, id, date, "");

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.CancelSure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 收货登帐
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        /// <param name="date">登帐日期</param>
        public void GetSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            var cn = new DAMsell();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            // Receiving needs a checked and posted document that is not yet received.
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") == 0) { throw new ResultException("单据没有登帐，不允许此操作！"); }
            // The receive date may not fall on an earlier day than sure_date, and the same day
            // passes.
            if (item.GetDateTime("sure_date").Date > date.Date) { throw new ResultException("收货日期不能小于发货日期，不允许此操作！"); }
            if (item.GetInt32("get_sure") > 0) { throw new ResultException("业务单据已收货，不允许此操作！"); }

            DSFormPublic dp = new DSFormPublic();
            // The receiving checks switch to depot_id, the receiving depot.
            if (dp.CheckInventory(db, item.GetString("depot_id"), date)) { throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("depot_id")) > date.Date) { throw new ResultException("收货地已锁帐，不允许此操作！"); }
            // This compares the full current time, so a time later today than now is refused while
            // an earlier time today passes.
            if (date > DateTime.Now) { throw new ResultException("收货日期不允许大于今天，不允许此操作！"); }

            BLFormCheckCommon chk = new BLFormCheckCommon(self.Params);
            chk.CheckFirstKFStockNa(db, id, item.GetString("depot_id"), "u_msellsub");

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            // Receiving goes through ChkSureMoveSellGet, not the ChkSureMoveSell call used by the
            // sending-side methods.
            f.ChkSureMoveSellGet(EnumFormSureType.SureGetMoveSell, id, date, comment);

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.SureGet, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 取消收货
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="id">单据号</param>
        /// <param name="date">登帐日期</param>
        public void GetUnSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            var cn = new DAMsell();
            DbObject item;
            item = cn.getItem(db, id);
            if (item.IsEmpty() == true) { throw new ResultException("单据不存在，不允许此操作！"); }
            if (item.GetInt32("chk_sure") == 0) { throw new ResultException("单据没有审核，不允许此操作！"); }
            if (item.GetInt32("sure") == 0) { throw new ResultException("单据没有登帐，不允许此操作！"); }
            if (item.GetInt32("get_sure") == 0) { throw new ResultException("单据未收货，不允许此操作！"); }
            // Once difference documents exist for this id, the receipt cannot be undone.
            if (cn.existsMsellsetcy(db, id)) { throw new ResultException("已生成差异处理单据，不允许此操作！"); }

            DSFormPublic dp = new DSFormPublic();
            // These tests use the stored getsure_date, and the lock date is compared with its full
            // timestamp, not its day. The passed date is used only in the domain call below.
            if (dp.CheckInventory(db, item.GetString("depot_id"), item.GetDateTime("getsure_date"))) { throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！"); }
            if (dp.GetdepotLockDate(db, item.GetString("depot_id")) > item.GetDateTime("getsure_date")) { throw new ResultException("收货地已锁帐，不允许此操作！"); }

            DbObject depotParams = cn.GetDptParams(db, item.GetString("depot_id"));
            // When the receiving depot's P1017 is off, a true result from ChecKpStock stops the
            // undo.
            if (!depotParams.GetBoolean("P1017"))
            {
                if (cn.ChecKpStock(db, id)) { throw new ResultException("可配库存不足，不允许重新收货"); }
            }

            BLFormCheckCommon chk = new BLFormCheckCommon(self.Params);
            chk.CheckHasFHStyle(db, id, item.GetString("depot_id"), "u_msellsub");

            BLFormSureDomain f = new BLFormSureDomain(self.Params, db);
            f.ChkSureMoveSellGet(EnumFormSureType.CancelSureGetMoveSell, id, date, comment);

            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.GetCancelSure, id, item.GetString("code"), date, JsonHelper.ModelToJson<DbObject>(item), "");
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlQuote(string value)
        {
            // Null becomes empty and each single quote is doubled, so O'B becomes O''B. Every id
            // and online_id spliced into the scripts above passes through here.
            return (value ?? "").Replace("'", "''");
        }
    }
}
