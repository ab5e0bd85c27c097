/*
 * Runs the life cycle of a transfer document (调拨单): audit, posting, receipt, and the reversal of
 * each. Each step loads the header through DAMove.getItem and checks the chk_sure, sure,
 * getchk_sure and get_sure flags, so audit comes before posting and posting before receipt. It
 * then checks for stock counts and account locks at the sending depot (setdepot_id) or receiving
 * depot (depot_id). The state change itself goes to BLFormSureDomain with an EnumFormSureType
 * value, and a LogHelper2 entry follows. Two raw T-SQL methods tie the transfer to the borrow
 * document behind an online order: one marks borrow lines as settled, the other copies barcodes
 * onto them.
 */
using System;
using System.Data;
using Cloud.Public;
using Cloud.Public.DataAccess;
using Cloud.Public.Entity;
using Cloud.ALiYun.Entity;
using Cloud.DataService.DataAccess;
using Cloud.Domain.BusinessLogic;
using Cloud.Public.BusinessLogic;
using Cloud.Public.BusinessLogic.tools;
using Cloud.Domain.BusinessLogic.business;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 调拨单
    /// </summary>
    public class DSMove : BaseBusiness
    {    
        /// <summary>
        /// Keeps the request parameters on the instance; the lifecycle methods read settings, user
        /// and menu through this.self.
        /// </summary>
        public  DSMove(CloudParamEntity p)
        {
            this.Params = p;
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside the quoted T-SQL literal it is
        /// concatenated into: O'Neil becomes O''Neil. Null stays null, and C# concatenation then
        /// inserts nothing, giving an empty literal ''.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 由作战令款色号回写电商平台单据状态
        /// <summary>
        /// Finds the u_borrow document whose online order code equals the cz_id of transfer id. It
        /// then ticks off one pending borrow line per transferred unit and returns the ticked line
        /// ids with the borrow id and its depot.
        /// </summary>
        public DataTable Getborrow_return(DbBase db, string id,string online_id)
        {
            SqlBuilderEntity sb = new SqlBuilderEntity((DbFactory)db);
            // #a expands each u_movesub row into nums rows, so a row with nums=3 adds three
            // entries and nums of 0 or less adds none. Each entry claims the first matching borrow
            // line still at states=-1 with by_stock_out=1 and flips it to 1, so the next entry
            // cannot pick it again. @sub_id is reset to null after each pass; a SELECT that finds
            // no row leaves the variable unchanged, so without the reset the last id would be
            // recorded again. When no line stays at -1, the borrow header gets ov_sure=1.
            sb.AppendLine(@"
declare @u_borrow_id bigint
select @u_borrow_id=a.id from u_borrow a
inner join u_orderoutstock b on a.id=b.order_id
inner join u_order_online c on c.outstockorder_id =b.id
WHERE c.code = (SELECT TOP 1 t1.cz_id from dbo.u_move AS t1 WHERE t1.id = '" + SqlValue(id)+@"')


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
select  ROW_NUMBER()over(order by clothing_id)xuhao,clothing_id,nums into #b from u_movesub where code='"+SqlValue(id)+@"'

declare @count int--总行数,
declare @row int --当前行,
declare @num int --需要插入的次数
declare @zero int --衡量单位
declare @clothing_id bigint --插入款号
select @count=count(*) from u_movesub where code='" + SqlValue(id)+@"'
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
    select top 1 @upd_tmid=tmid ,@sub_id=a.id from u_borrowsub a inner join #a b on a.clothing_id=b.clothing_id where code=@u_borrow_id and b.xuhao=@upd_row and states=-1 and a.by_stock_out=1 
    insert into #sale_sub select @sub_id where @sub_id is not null
    update u_borrowsub set states=1 from u_borrowsub where code=@u_borrow_id  and  id=@sub_id 
    set @sub_id=null
	set @upd_row+=1
end

alter table #sale_sub add code bigint
alter table #sale_sub add depot_id bigint

update #sale_sub set code=@u_borrow_id
update u_borrowsub set online_id='"+SqlValue(online_id)+@"' where id in (select id from #sale_sub)

select @depot_id=depot_id from u_borrow where id=@u_borrow_id

update #sale_sub set depot_id=@depot_id

--如果没有未处理明细 则修改单据状态
if not exists(select top 1 1  from u_borrowsub where code=@u_borrow_id and states=-1)
begin
update u_borrow set ov_sure=1 where id=@u_borrow_id
end

select * from #sale_sub
");
            // All values are already written into the SQL text, so the parameter object is empty;
            // the result has the columns id, code and depot_id.
            return sb.QueryTable(new { });
        }
        #endregion

        #region 更新调拨条码
        /// <summary>
        /// 更新调拨条码
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray UpdateTmid(DbBase db, string id,string online_id)
        {
            // Finds the borrow through u_move.bill, not cz_id, then collects each distinct (tmid,
            // clothing_id) pair from tm_formlist for this id across u_movesub, u_sellsub and
            // u_msellsub. The @@dblabel prefix is passed to SqlBuilderEntity as written.
            SqlBuilderEntity sb = new SqlBuilderEntity((DbFactory)db);
            // A barcode that already sits on a borrow line with this online_id is skipped.
            // Otherwise the first line with the same clothing_id and online_id whose tmid is not
            // one of this document's barcodes takes the new tmid. @sub_id is nulled first so that,
            // when no line qualifies, the update matches id=null and changes nothing.
            sb.AppendLine(@"
if OBJECT_ID('tempdb..#main')<>0 drop table #main;
declare @tmid varchar(100),@count int,@row int,@clothing_id bigint,@sub_id bigint,@u_borrow_id bigint

select @u_borrow_id=a.id from u_borrow a
inner join u_orderoutstock b on a.id=b.order_id
inner join u_order_online c on c.outstockorder_id =b.id
where c.code=(select bill from u_move where id='" + SqlValue(id) + @"')

select ROW_NUMBER()over(order by tmid)xuhao,tmid,clothing_id into #main from (
select  b.tmid,b.clothing_id from u_movesub a  inner join @@dblabel.dbo.tm_formlist b
on a.code=b.code where a.code='" + SqlValue(id)+@"' group by  b.tmid,b.clothing_id
union all  
select    b.tmid,b.clothing_id  from u_sellsub a  inner join @@dblabel.dbo.tm_formlist b
on a.code=b.code where a.code='" + SqlValue(id)+@"' group by  b.tmid,b.clothing_id
union all
select    b.tmid,b.clothing_id  from u_msellsub a  inner join @@dblabel.dbo.tm_formlist b
on a.code=b.code where a.code='" + SqlValue(id)+@"' group by  b.tmid,b.clothing_id
)a 

select @count=count(*) from #main
set @row=1;
while(@row<=@count)
begin 
  select @tmid=tmid,@clothing_id=clothing_id from #main where xuhao=@row
  if not exists(select *from u_borrowsub where code=@u_borrow_id and tmid=@tmid and online_id='"+SqlValue(online_id)+@"')
  begin
  set @sub_id=null
  select top 1 @sub_id=id from u_borrowsub where code=@u_borrow_id and clothing_id=@clothing_id and online_id='"+SqlValue(online_id)+@"' and tmid not in(select tmid from @@dblabel.dbo.tm_formlist where code='"+SqlValue(id)+@"')
  update u_borrowsub set tmid=@tmid where  id=@sub_id 
  end
  set @row+=1
end
");
            // Runs the batch through Query, not QueryTable, and returns its result as a DbArray.
            return sb.Query(new { });
        }
        #endregion

        #region 调拨单审核
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <param name="comment"></param>
        public void ChkSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAMove da = new DAMove();

            // The header snapshot read here is used for every check and is the one serialized into
            // the log, so the log shows the state before the audit.
            DbObject data = da.getItem(db, id);

            if (data.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Values above zero count as set; a document that is audited or posted cannot be
            // audited again.
            if (data.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (data.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // A header with no detail rows is rejected before any depot check runs.
            if (da.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }

            // With P1022002 on, both the document type and the inbound type must be non-blank;
            // each missing one raises the same message.
            if (this.self.SystemParams.GetBoolean("P1022002"))
            {
                if (String.IsNullOrWhiteSpace(data.GetString("selltype")))
                {
                    this.self.ShowRaiseMessage("【参数控制】无单据类型与调入类型不允许审核！");
                }
                if (String.IsNullOrWhiteSpace(data.GetString("getselltype")))
                {
                    this.self.ShowRaiseMessage("【参数控制】无单据类型与调入类型不允许审核！");
                }
            }
      
            DSFormPublic DSFP = new DSFormPublic();

            // Audit moves stock out of the sending depot, so the check uses setdepot_id against
            // the chosen audit date.
            if (DSFP.CheckInventory(db, data.GetString("setdepot_id"), date))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            // Compares whole days: a lock date one day after the audit date rejects, and a lock
            // date on the same day passes.
            if (DSFP.GetdepotLockDate(db, data.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            // Runs only after every check has passed, so a rejected audit leaves the detail rows
            // as they were.
            da.DeleteMoveSubByNumsInZero(db, id);

            BLFormSureDomain bl = new BLFormSureDomain(this.self.Params, db);
            // The sure value of EnumFormSureType selects the audit step inside ChkSureMove.
            bl.ChkSureMove(EnumFormSureType.sure, id, date, comment);

            #region 记录所有日志
            // The log entry records the audit date passed in, not the current time.
            LogHelper2.Add(
            this.self.UserName,
            this.self.MenuId,
            EnumLogType2.ChkSureShip,
            id,
            data.GetString("code"),
            date,
            JsonHelper.ModelToJson<DbObject>(data),
            "");
            #endregion
        }
        #endregion

        #region 调拨单登账
        /// <summary>
        /// 登账
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <param name="comment"></param>
        public void Sure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAMove da = new DAMove();

            DbObject data = da.getItem(db, id);

            if (data.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Posting requires an earlier audit; chk_sure equal to zero means none was done.
            if (data.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (data.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            // Compares dates only: audited on day 10, posting on day 10 passes and posting on day
            // 9 fails.
            if (data.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
            // ShowRaiseMessage reports that the document is closed; this check runs after the flag
            // checks and before the depot checks.
            if (data.GetBoolean("ov_sure"))
            {
                this.self.ShowRaiseMessage("单据已结案，不允许此操作！");
            }

            DSFormPublic DSFP = new DSFormPublic();


            #region 登账日期之前不能有盘点审核
            if (DSFP.CheckInventory(db, data.GetString("setdepot_id"), date))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (DSFP.GetdepotLockDate(db, data.GetString("setdepot_id")) > date.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            #endregion

            BLFormSureDomain bl = new BLFormSureDomain(this.self.Params, db);
            // gSure selects the posting step; the movement plan update below runs only after
            // ChkSureMove returns.
            bl.ChkSureMove(EnumFormSureType.gSure, id, date, comment);


            #region 调拨计划引用
            // P1007010 decides whether a posted transfer can close the movement plan that its
            // cz_id refers to.
            if (self.SystemParams.GetBoolean("P1007010"))
            {
                if (da.checkMovePlan(db, data.GetString("cz_id")))//判断是否调拨计划中项下某个调拨通知结案
                {
                    //检查如果所有计划项下都已有调拨通知结案则修改调拨计划结案状态为TRUE
                    DSMovePlan BLMovePlan = new DSMovePlan(self.Params);
                    BLMovePlan.OvSureMove(db, data.GetString("cz_id"));
                }
            }
            #endregion

            #region 记录所有日志
            // Logged with EnumLogType2.Sure and the posting date passed in.
            LogHelper2.Add(
            this.self.UserName,
            this.self.MenuId,
            EnumLogType2.Sure,
            id,
            data.GetString("code"),
            date,
            JsonHelper.ModelToJson<DbObject>(data),
            "");
            #endregion
        }
        #endregion

        #region 调拨单反审核
        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UnChksure(DbFactory db, string id)
        {
            DAMove da = new DAMove();
            // Reversal uses the stored audit date and comment instead of caller input, so the undo
            // is keyed to the original audit.
            DbObject data = da.getItem(db, id);

            if (data.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Only an audited document that is not yet posted can be un-audited; a posted one must
            // be un-posted first.
            if (data.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (data.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            if (data.GetBoolean("ov_sure"))
            {
                this.self.ShowRaiseMessage("单据已结案，不允许此操作！");
            }
      
            DateTime chkDate = data.GetDateTime("chk_date");

            DSFormPublic DSFP = new DSFormPublic();

            #region 审核日期之前不能有盘点审核
            // The stock-count check is run against the original audit date, not today, and is the
            // only depot check here.
            if (DSFP.CheckInventory(db, data.GetString("setdepot_id"), chkDate))
            {
                throw new ResultException("审核日期之后发货地有盘点单审核，不允许此操作！");
            }
            #endregion

            BLFormSureDomain bl = new BLFormSureDomain(this.self.Params, db);
            // unChkSure reverses the audit with the audit date and chk_comment saved on the
            // header.
            bl.ChkSureMove(EnumFormSureType.unChkSure, id, chkDate, data.GetString("chk_comment"));

            #region 记录所有日志
            // Logged as UnChksureShip with the original audit date.
            LogHelper2.Add(
                this.self.UserName,
                this.self.MenuId,
                EnumLogType2.UnChksureShip,
                id,
                data.GetString("code"),
                chkDate,
                JsonHelper.ModelToJson<DbObject>(data),
                "");
            #endregion


        }
        #endregion

        #region 调拨单反登账
        /// <summary>
        /// 反登账
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(DbFactory db, string id)
        {
            DAMove da = new DAMove();
            // Un-posting needs an audited, posted document whose receiving side has neither been
            // audited (getchk_sure) nor posted (get_sure).
            DbObject data = da.getItem(db, id);

            if (data.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (data.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (data.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            if (data.GetInt32("getchk_sure") > 0)
            {
                throw new ResultException("收货已审核，不允许此操作！");
            }
            if (data.GetInt32("get_sure") > 0)
            {
                throw new ResultException("收货已登帐，不允许此操作！");
            }
            if (data.GetBoolean("ov_sure"))
            {
                this.self.ShowRaiseMessage("单据已结案，不允许此操作！");
            }
            // cz_id is compared with the empty string; when it is set, a closed referenced
            // transfer notice blocks the reversal.
            if (data.GetString("cz_id") != "")
            {
                if (da.checkMovePlanOv(db, data.GetString("cz_id")))
                {
                    throw new ResultException("参照的调拨通知已结案，不允许反登账！");
                }
            }

            DSFormPublic DSFP = new DSFormPublic();
            // Both depot checks below use the stored posting date, and the reversal step reuses
            // it.
            DateTime sureDate = data.GetDateTime("sure_date");

            #region 登账日期之前不能有盘点审核及发货地锁账
            if (DSFP.CheckInventory(db, data.GetString("setdepot_id"), sureDate))
            {
                throw new ResultException("登帐日期之后发货地有盘点单审核，不允许此操作！");
            }
            if (DSFP.GetdepotLockDate(db, data.GetString("setdepot_id")) > sureDate.Date)
            {
                throw new ResultException("发货地已锁帐，不允许此操作！");
            }
            #endregion

         

            #region 货号收货校验
            BLFormCheckCommon blCheck = new BLFormCheckCommon(self.Params);
            // Runs the article check against the sending depot over u_movesub before any external
            // call.
            blCheck.CheckHasFHStyle(db, id, data.GetString("setdepot_id"), "u_movesub");
            #endregion

            #region wms业务取消
            // With P1051001 on, the warehouse system must cancel its order first; the cancel
            // request carries the id, the QmSendReport order type and moveormsell "0".
            if (self.SystemParams.GetBoolean("P1051001"))
            {
                PostHelper postObj = new PostHelper();
                postObj.AddItem("id", id);
                postObj.AddItem("orderType", EnumQmOrderType.QmSendReport.ToString());
                postObj.AddItem("moveormsell", "0");

                CloudDataEntity cde = postObj.Invoke(self, "szylbswms.order.cancel", false);
                if (!cde.Success)
                {
                    // The exception is thrown before ChkSureMove, so the posting stays in place
                    // when the warehouse cancel fails.
                    throw new ResultException("WMS单据取消失败:" + cde.MessageInfo);
                }
            }
            #endregion

            BLFormSureDomain bl = new BLFormSureDomain(this.self.Params, db);
            // unSure reverses the posting with the stored posting date and sure_comment.
            bl.ChkSureMove(EnumFormSureType.unSure, id, sureDate, data.GetString("sure_comment"));

            #region 记录所有日志
            // This entry uses EnumLogType2.UnChksureShip, the same type as the un-audit log, with
            // the posting date.
            LogHelper2.Add(
            this.self.UserName,
            this.self.MenuId,
            EnumLogType2.UnChksureShip,
            id,
            data.GetString("code"),
            sureDate,
            JsonHelper.ModelToJson<DbObject>(data),
            "");
            #endregion
        }
        #endregion

        #region 调拨单收货
        /// <summary>
        /// Receipt books the goods into the receiving depot (depot_id). It requires an audited,
        /// posted and not yet received document dated no earlier than posting.
        /// </summary>
        public void GetSure(DbFactory db, string id, DateTime date, string comment  = "")
        {
            DAMove da = new DAMove();

            DbObject Data = da.getItem(db, id);

            if (Data.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (Data.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }

            if (Data.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }

            // Whole-day comparison: posted on day 10, a receipt on day 10 passes and one on day 9
            // fails.
            if (Data.GetDateTime("sure_date").Date > date.Date)
            {
                throw new ResultException("收货日期不能小于发货日期，不允许此操作！");
            }

            if (Data.GetInt32("get_sure") > 0)
            {
                throw new ResultException("业务单据已收货，不允许此操作！");
            }
            DSFormPublic DSFP = new DSFormPublic();

            #region 登账日期之前不能有盘点审核
            // Receipt checks the receiving depot, where posting checked the sending depot
            // (setdepot_id).
            if (DSFP.CheckInventory(db, Data.GetString("depot_id"), date))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            if (DSFP.GetdepotLockDate(db, Data.GetString("depot_id")) > date.Date)
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            #endregion

            #region 收货日期不允许大于今天
            // Compares full date and time with DateTime.Now, so a receipt date later today is also
            // rejected.
            if (date > DateTime.Now)
            {
                throw new ResultException("收货日期不允许大于今天，不允许此操作！");
            }
            #endregion

            #region 熬制新库存校验
            BLFormCheckCommon blFormCheckCommon = new BLFormCheckCommon(self.Params);
            // Runs CheckFirstKFStockNa for the receiving depot over u_movesub before the receipt
            // step.
            blFormCheckCommon.CheckFirstKFStockNa(db, id, Data.GetString("depot_id"), "u_movesub");
            #endregion

            #region 收货校验，费用不能分摊和不能存在负数货品
            BLFormSureDomain bl = new BLFormSureDomain(this.self.Params, db);
            // getNeedSure selects the receipt step; the header's stored comment is passed on.
            bl.ChkSureMoveGet(EnumFormSureType.getNeedSure, id, date, Data.GetString("comment"));

           

            #endregion

            #region 记录所有日志
            LogHelper2.Add(
            this.self.UserName,
            this.self.MenuId,
            EnumLogType2.GetSure,
            id,
            Data.GetString("code"),
            date,
            JsonHelper.ModelToJson<DbObject>(Data),
            "");
            #endregion
        }
        /// <summary>
        /// Reverses a receipt; the document must be audited, posted and received.
        /// </summary>
        public void GetUnSure(DbFactory db, string id, DateTime date, string comment = "")
        {
            DAMove da = new DAMove();

            DbObject data = da.getItem(db, id);

            #region 收货反登账校验
            if (data.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (data.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (data.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            if (data.GetInt32("get_sure") == 0)
            {
                throw new ResultException("单据未收货，不允许此操作！");
            }
            // Once existsOutindetnsetcy finds a difference-handling document for this id, the
            // receipt can no longer be undone.
            if (da.existsOutindetnsetcy(db, id))
            {
                throw new ResultException("已生成差异处理单据，不允许此操作！");
            }
            DSFormPublic DSFP = new DSFormPublic();
            // Both depot checks use the stored receipt date getsure_date at the receiving depot.
            if (DSFP.CheckInventory(db, data.GetString("depot_id"), data.GetDateTime("getsure_date")))
            {
                throw new ResultException("登帐日期之后收货地有盘点单审核，不允许此操作！");
            }
            // Here the lock date is compared with the full getsure_date including its time, not
            // with its date part.
            if (DSFP.GetdepotLockDate(db, data.GetString("depot_id")) > data.GetDateTime("getsure_date"))
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            #endregion

            #region 收货校验，可配逻辑
            // Depot-level settings decide the stock rule: with P1017 off, a true result from
            // ChecKpStock blocks the reversal.
            DbObject dbParam = da.GetDptParams(db, data.GetString("depot_id"));
            if (!dbParam.GetBoolean("P1017"))
            {
                if (da.ChecKpStock(db, id))
                {
                    throw new ResultException("可配库存不足，不允许重新收货");
                }
            }
            #endregion

            #region 货号收货校验
            BLFormCheckCommon blCheck = new BLFormCheckCommon(self.Params);
            // Same article check as un-posting, but against the receiving depot.
            blCheck.CheckHasFHStyle(db, id, data.GetString("depot_id"), "u_movesub");
            #endregion

            BLFormSureDomain bl = new BLFormSureDomain(this.self.Params, db);
            // unGet reverses the receipt with the date passed in and the header's stored comment.
            bl.ChkSureMoveGet(EnumFormSureType.unGet, id, date, data.GetString("comment"));

            #region 记录所有日志
            // Logged as UnGetSure with the date passed in rather than the stored receipt date.
            LogHelper2.Add(
            this.self.UserName,
            this.self.MenuId,
            EnumLogType2.UnGetSure,
            id,
            data.GetString("code"),
            date,
            JsonHelper.ModelToJson<DbObject>(data),
            "");
            #endregion

        }
        #endregion



    }
}
