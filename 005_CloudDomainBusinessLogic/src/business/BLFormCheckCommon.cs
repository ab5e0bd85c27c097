/*
 * Runs the pre-approval checks for business bills: transfers and transfer notices, sales, sales
 * notices and pick lists, quotas, in-stock and out-stock bills, and return bills. Most public Get*
 * methods load the bill header and a temp table of its detail rows through DAFormCheckCommon, wrap
 * both in a FormCheckCommon, and run a chain of private checks on that one object. The checks
 * share state through the object's exists, tag, temptable and data fields; most return at once
 * when exists is already true, so the caller usually sees the tag of the first failing check. Hard
 * violations throw ResultException or Exception instead of setting a tag. System parameters from
 * self.SystemParams, SystemParamsHelper and cached per-depot parameters switch single checks on or
 * off, and some checks write to the bill itself, such as dj_rate on u_sell or u_quota and the
 * virtual-distribution columns on u_quota.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.Domain.business;
using Cloud.Public.Domain.merchantsums;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Domain.DataAccess.business;

namespace Cloud.Domain.BusinessLogic.business
{
    /// <summary>
    /// 业务相关检查
    /// </summary>
    public class BLFormCheckCommon : BaseBusiness
    {
        /// <summary>
        /// Keeps the caller's parameter entity in Params. GetIndepotPlan reads P1003027 from it and
        /// the account checks read UserType from it, so the object must be built with the
        /// parameters of the current request.
        /// </summary>
        public BLFormCheckCommon(CloudParamEntity param)
        {
            Params = param;
        }

        /// <summary>
        /// 调拨单审核前检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetMoveset(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            // The header row is read first. Its d_type, cz_id, byref, amounts and depot ids drive
            // every branch that follows.
            DbObject obj = da.getMoveset(db, id);
            // Builds the detail temp table for this transfer and returns its name. GetDomain
            // stores that name in the result object that each later check receives.
            string temptable = da.setMoveset(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            // Negative detail lines are refused only for an original bill, meaning d_type 0 with
            // no cz_id source bill, and only while P1002026 is on. A transfer built from another
            // bill (cz_id not 0) skips the test even when a line is below zero.
            if (obj.GetInt32("d_type") == 0)
            {
                if (obj.GetInt64("cz_id") == 0)
                {
                    if (base.self.SystemParams.GetBoolean("P1002026"))
                    {
                        if (da.checkMovesubZero(db, id))
                        {
                            throw new ResultException("系统控制，新增单据明细不允许小于零！");
                        }
                    }
                }
            }

            //检查分货
            checkFH(da, db, id);

            // The rt fields are filled only after the negative-line and distribution checks, so a
            // bill that fails those throws before any stock or account work starts. Transfers take
            // the sending side (setdepot_id, setmerchant_id) as the depot and merchant under
            // check.
            rt.byref = obj.GetBoolean("byref");
            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("setmerchant_id");
            // getMerchantType reads rt.merchant_id, so it has to follow the merchant assignment
            // just before it.
            rt.m_type = getMerchantType(db, rt);

            // Capacity is checked on the receiving depot (depot_id). This bill's znums and xpsums
            // are added to what that depot already holds, and an overflow raises a message rather
            // than setting a tag.
            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("xpsums"));

            /* 检查分类商品是否跟箱码冲突 */
            CheckBoxnum(db, rt);

            // A bill built from a reference bill is compared with that reference (tag 2) instead
            // of going through the plain stock check. Both paths then run the available-stock
            // check, which does nothing once an earlier check has set exists.
            if (obj.GetBoolean("byref"))
            {
                CheckRefnum(db, rt);
                CheckkStock(db, rt);
            }
            else
            {
                // Passing true lets CheckpStock also run the divisible-stock test when P1005012 is
                // on.
                CheckpStock(db, rt, true);
                CheckkStock(db, rt);
            }

            return rt;
        }

        /// <summary>
        /// 发货单审核前检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="bill_id"></param>
        /// <returns></returns>
        public FormCheckCommon GetIndent(DbBase db, string bill_id)
        {
            // Unlike the other Get* methods, this one reports only through rt.tag. It does not
            // call GetDomain, and exists and the temp table stay as the new object has them, so
            // callers must read the tag.
            DAFormCheckCommon da = new DAFormCheckCommon();
            FormCheckCommon rt = new FormCheckCommon();

            //检查发货单是否允许负数审核
            //检查发货明细数量是否小于0
            if (base.self.SystemParams.GetBoolean("P1002001"))
            {
                // With P1002001 on, the result of the negative-quantity test on the delivery lines
                // becomes the tag.
                rt.tag = da.chkIndentsubNumsLessthanZero(db, bill_id);
            }

            // The distribution branch runs only under P1001000 and only when the DA finds
            // distributed styles on the bill (n > 0).
            if (SystemParamsHelper.GetParams().GetBoolean("P1001000"))
            {
                //检查是否分货款式
                int n = da.chkIndentStyleInFHStyle((DbFactory)db, bill_id);
                if (n > 0)
                {
                    //检查收货地是否是区域仓
                    if (SystemParamsHelper.GetParams().GetBoolean("P1001006"))
                    {
                        // With P1001006 on, a regional receiving depot sets the tag to 0. This
                        // also drops any value the negative-quantity test stored. Otherwise the
                        // tag comes from whether the sending depot is regional.
                        int m = da.chkGetdptIsRegiondpt((DbFactory)db, bill_id);
                        if (m > 0)
                        {
                            rt.tag = 0;
                        }
                        else
                        {
                            //检查发货地是否是区域仓
                            rt.tag = da.chkIsRegiondpt(db, bill_id);
                        }
                    }
                    else
                    {
                        // Without P1001006 the receiving depot is not looked at, and the tag comes
                        // straight from the sending-depot test.
                        rt.tag = da.chkIsRegiondpt(db, bill_id);
                    }
                }
            }

            return rt;
        }

        /// <summary>
        /// 出库用途单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetIndepotUnSure(DbBase db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            // The DbBase argument is cast to DbFactory for these DA calls. A DbBase that is not a
            // DbFactory makes the cast throw InvalidCastException.
            DbObject obj = da.getIndepot((DbFactory)db, id);
            string temptable = da.setIndepotpick((DbFactory)db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            rt.byref = obj.GetBoolean("byref");
            // This bill checks stock on its own depot_id, not a sending-depot column. It runs the
            // plain stock check with the divisible-stock option, then the available-stock check.
            rt.depot_id = obj.GetString("depot_id");

            CheckpStock(db, rt, true);
            CheckkStock(db, rt);

            return rt;
        }

        /// <summary>
        /// 入库通知单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetIndepotPlan(DbBase db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            DbObject obj = da.getIndepotPlan(db, id);
            string temptable = da.setIndepotPlan(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            // Only depot_id and byref are copied from the header. The box-code check and,
            // optionally, the plan difference check are the only tests.
            rt.depot_id = obj.GetString("depot_id");
            rt.byref = obj.GetBoolean("byref");

            /* 检查分类商品是否跟箱码冲突 */
            CheckBoxnum(db, rt);

            /* 检查入库通知单对比款式数量
             * [明细必须小于]    小于制单数量，但允许录入，需要提示
             * [明细必须小于或等于]    大于制单数量，不允许录入，小于可以
             * [明细不控制]   小于制单数量，可以审核
             * P1003027*/

            string chkIndenplannoepotsetsubgtsums = base.Params.Get("P1003027").Value;
            //明细必须小于或等于通知数量方可审核
            if (chkIndenplannoepotsetsubgtsums == "明细必须小于或等于通知数量方可审核")
            {
                // The comparison is an exact string match on the option text stored in P1003027.
                // Any other option, including the ones that only prompt or do not control, skips
                // the quantity comparison, and the bill returns with whatever CheckBoxnum left in
                // rt.
                CheckRefIndepotPlanSub(db, rt);
            }

            return rt;
        }

        /// <summary>
        /// Column layout for the difference grid returned with tag 22 on a plan-based in-stock
        /// bill. SKU identity columns come first, then the plan, this-bill and difference
        /// quantities; the three quantity columns carry "SUM" where the others carry an empty
        /// string. Sequence number 8 is not used here, while the in-stock version puts an in_nums
        /// column there.
        /// </summary>
        private List<CloudFieldEntity> getIndepotPlanRefDataFields()
        {
            List<CloudFieldEntity> fields = new List<CloudFieldEntity>();
            fields.AddRange(new CloudFieldEntity[]{
                new CloudFieldEntity(1,"clothingid","款号",100,"","",true,false,0),
                new CloudFieldEntity(2,"styleid","款式编码",80,"","",true,false,0),
                new CloudFieldEntity(3,"style_name","款式名称",90,"","",true,false,0),
                new CloudFieldEntity(4,"colorid","颜色",70,"","",true,false,0),
                new CloudFieldEntity(5,"color_name","颜色名称",90,"","",true,false,0),
                new CloudFieldEntity(6,"sizeid","尺码",70,"","",true,false,0),
                new CloudFieldEntity(7,"plan_nums","制单数量",70,"","SUM",true,false,0),
                new CloudFieldEntity(9,"bd_nums","本单数量",70,"","SUM",true,false,0),
                new CloudFieldEntity(10,"cy_nums","差异数量",70,"","SUM",true,false,0)
            });
            return fields;
        }

        /// <summary>
        /// Runs only for a reference-based bill that no earlier check has failed. The DA fills a
        /// temp table of plan and this-bill quantities per SKU, and any row with cy_nums below zero
        /// fails the bill with tag 22, the table name and the grid columns.
        /// </summary>
        private void CheckRefIndepotPlanSub(DbFactory db, FormCheckCommon rt)
        {
            if (rt.byref)
            {
                if (!rt.exists)
                {
                    DAFormCheckCommon da = new DAFormCheckCommon();

                    //入库通知单明细数更新到临时表
                    string tablename = da.InsertIndepotPlanRefSub(db, rt.id);
                    //是否存在差异数量
                    DbObject o = db.QueryItem("select count(*) as n from " + tablename + " where isnull(cy_nums,0) < 0");
                    // Example: cy_nums of -2, 0 and 3 on three SKUs gives n = 1, so the bill
                    // fails. The delete then drops the 0 row and keeps both the -2 and the 3 rows
                    // for display. Positive differences alone never fail the bill.
                    if (o.GetInt32("n") > 0)
                    {
                        rt.exists = true;
                        rt.tag = 22;
                        rt.temptable = tablename;
                        //删除无差异数据
                        db.Execute("delete from " + tablename + " where isnull(cy_nums,0) = 0;");

                        // The grid columns are attached only on failure, so a passing bill keeps
                        // datafieldslist as GetDomain left it.
                        rt.datafieldslist = getIndepotPlanRefDataFields();
                    }
                }
            }
        }

        #region 调拨单里的收发货地不限制区域仓,启用分货控制后，添加限制
        //检查分货
        private void checkFH(DAFormCheckCommon da,DbFactory db, string id)
        {
            //启用分货控制
            if (SystemParamsHelper.GetParams().GetBoolean("P1001000"))
            {
                //调拨单收发货地不允许设置成区域仓
                var data = da.chkMovedptIsRegiondpt(db, id);
                // While distribution control P1001000 is on, any row the DA returns, meaning a
                // sending or receiving depot that is a regional depot, stops the check with a
                // ResultException.
                if (data.Count > 0)
                {
                    throw new ResultException("启用了分货控制，调拨单和调拨通知单里的收发货地不允许是区域仓！");
                }
            }
        } 
        #endregion

        #region 虚拟分货
        /// <summary>
        /// Under virtual distribution P1005012, a transfer notice whose sending depot is a
        /// distribution depot may not hold distributed styles.
        /// </summary>
        private void checkVFH(DAFormCheckCommon da, DbFactory db, string id) 
        {
            //启用虚拟分货控制
            if (SystemParamsHelper.GetParams().GetBoolean("P1005012"))
            {
                //发货地是分货仓时调拨通知单不允许包含分货款式
                var data = da.chkMoveplanHasFHStyle(db, id);
                // The exception names only the first style from the DA rows, however many there
                // are.
                if (data.Count > 0)
                {
                    throw new ResultException(string.Format("启用了虚拟分货控制，发货地是分货仓且包含分货款式 不允许做调拨通知单,分货款：{0}",data[0].GetString("styleid")));
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Returns an empty array when P1005025 is off, so the caller's Count test fails and no tag
        /// is set. With the parameter on, the rows come from the DA for the given bill table.
        /// </summary>
        private DbArray CheckNoXPFStyle(DAFormCheckCommon da,DbFactory db,string id,string tablename) {
            DbArray dt = new DbArray();
            if (SystemParamsHelper.GetParams().GetBoolean("P1005025")) {
                dt = da.chkHasNoXPFStyle(db, id, tablename);
            }
            return dt;
        }
        #endregion

        #region 调拨通知单审核前检查
        /// <summary>
        /// 调拨通知单审核前检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetMovePlan(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            //单据明细不允许负数审核
            if (base.self.SystemParams.GetBoolean("P1002003"))
            {
                // Under P1002003, negative lines are refused for every transfer notice. There is
                // no d_type or source-bill exemption as on the transfer bill.
                if (da.checkMovePlansubZero(db, id))
                {
                    throw new ResultException("系统控制，单据明细不允许小于零！");
                }
            }


            //检查分货
            checkFH(da, db, id);
            //检查虚拟分货
            checkVFH(da, db, id);

            // The summary is refreshed before the header is read, so the amounts and counts read
            // next come after that refresh. The negative-line and distribution checks run before
            // it and see the bill as stored.
            BLRefreshSummary br = new BLRefreshSummary();
            br.RefreshMoveplan(db, id);

            DbObject obj = da.getMoveplan(db, id);

            string temptable = da.setMoveplan(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            rt.byref = obj.GetBoolean("byref");
            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("setmerchant_id");
            rt.m_type = getMerchantType(db, rt);

            // Capacity is tested on the receiving depot with the header's znums and xpsums, as on
            // the transfer bill.
            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("xpsums"));

            // Transfer notices run the plain stock check with the divisible-stock option whether
            // or not byref is set, followed by the available-stock check. No reference or box-code
            // check runs here.
            CheckpStock(db, rt, true);
            CheckkStock(db, rt);
            return rt;
        } 
        #endregion
        #region 销售入库单审核前检查
        /// <summary>
        /// 销售入库单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetMsellset(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            // RefreshMsell runs before any header read, so the amounts read next reflect that
            // refresh.
            BLRefreshSummary br = new BLRefreshSummary();
            br.RefreshMsell(db, id);

            DbObject obj = da.getMsellset(db, id);
            // The amount under check comes from this separate query's getspsums, not from the
            // header. The capacity test below uses the header's getxpsums column.
            DbObject getspsums = da.getMsellsetGetspsums(db, id);

            string temptable = da.setMsellset(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            // Same original-bill rule as transfers: only d_type 0 with no cz_id, switched by
            // P1002027.
            if (obj.GetInt32("d_type") == 0)
            {
                if (obj.GetInt64("cz_id") == 0)
                {
                    if (base.self.SystemParams.GetBoolean("P1002027"))
                    {
                        if (da.checkMsellsubZero(db, id))
                        {
                            throw new ResultException("系统控制，新增单据明细不允许小于零！");
                        }
                    }
                }
            }

            //检查分货
            checkFH(da, db, id);

            rt.byref = obj.GetBoolean("byref");
            rt.spsums = getspsums.GetDecimal("getspsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.parentid = obj.GetString("parentid");
            // Sales in-stock bills take merchant_id as the merchant, not setmerchant_id, while the
            // depot is still the sending setdepot_id. parentid is kept so a Lord user's account
            // test can switch to the parent merchant.
            rt.merchant_id = obj.GetString("merchant_id");
            rt.m_type = getMerchantType(db, rt);

            // Capacity uses the receiving depot_id with getxpsums as the amount.
            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("getxpsums"));

            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);

            if (obj.GetBoolean("byref"))
            {
                CheckRefnum(db, rt);
                CheckkStock(db, rt);
            }
            else
            {
                CheckpStock(db, rt, true);
                CheckkStock(db, rt);
            }

            // With P1007003 on, the account test runs after the stock checks, and a shortfall is
            // thrown here as a plain Exception. Among the checks called in this method only
            // CheckAccountMsellset sets tag 4; the others use 1, 2, 3 and 5.
            if (base.self.SystemParams.GetBoolean("P1007003"))
            {
                CheckAccountMsellset(db, rt);
                if (rt.tag == 4)
                {
                    throw new Exception("收货地结算方目前可用余额不足（请点击本页面编辑收货明细 查看收货方结算金额）！");
                }
            }

            return rt;
        } 
        #endregion
        #region 销售通知单审核
        /// <summary>
        /// 销售通知单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetMsellPlan(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            //单据明细不允许负数审核
            if (base.self.SystemParams.GetBoolean("P1002004"))
            {
                // Under P1002004 every negative line is refused, with no original-bill exemption.
                if (da.checkMsellPlansubZero(db, id))
                {
                    throw new ResultException("系统控制，单据明细不允许小于零！");
                }
            }

            BLRefreshSummary br = new BLRefreshSummary();
            // The notice refreshes through the same RefreshMsell call used by the sales in-stock
            // bill before its header is read.
            br.RefreshMsell(db, id);

            DbObject obj = da.getMsellPlan(db, id);
            //获取金额
            DbObject getspsums = da.getMsellPlanGetspsums(db, id);
            string temptable = da.setMsellPlan(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            //检查分货
            checkFH(da, db, id);
            //检查虚拟分货
            checkVFH(da, db, id);

            // djsums is zeroed, so CheckAccountMsellplan's early exit depends on spsums alone. A
            // notice whose getspsums is 0 or less skips the account test.
            rt.id = id;
            rt.djsums = decimal.Zero;
            rt.spsums = getspsums.GetDecimal("getspsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.parentid = obj.GetString("parentid");
            rt.merchant_id = obj.GetString("merchant_id");
            rt.m_type = getMerchantType(db, rt);

            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("getxpsums"));

            // Uses the default checkKF = true, so the divisible-stock test runs under P1005012.
            CheckpStock(db, rt);
            CheckkStock(db, rt);
            if (base.self.SystemParams.GetBoolean("P1007003"))
            {
                // Here an account shortfall is not thrown. rt comes back with exists true, tag 4
                // and the account figures in rt.data for the caller to show.
                CheckAccountMsellplan(db, rt);
            }
            return rt;
        } 
        #endregion

        #region 出库通知单审核前检查
        /// <summary>
        /// 出库通知单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetOutindentset(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            //单据明细不允许负数审核
            if (base.self.SystemParams.GetBoolean("P1002036"))
            {
                // Under P1002036 any negative line stops the notice before the header is read.
                if (da.checkOutindentSetsubZero(db, id))
                {
                    throw new ResultException("系统控制，单据明细不允许小于零！");
                }
            }

            DbObject obj = da.getOutindentset(db, id);

            string temptable = da.setOutindentset(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            // The sending side is the depot and merchant under check, as on transfers.
            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("setmerchant_id");
            rt.byref = obj.GetBoolean("byref");

            rt.m_type = getMerchantType(db, rt);

            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);
            // CheckRefnum is called whatever byref is, but it returns at once for a bill without a
            // reference. The stock checks then follow for both kinds.
            CheckRefnum(db, rt);
            CheckpStock(db, rt, true);
            CheckkStock(db, rt);

            return rt;
        } 
        #endregion
        #region 销售退货单检查
        /// <summary>
        /// 销售退货单检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetOutindentchk(DbFactory db, string id, DateTime date)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();


            //单据明细不允许负数审核
            if (base.self.SystemParams.GetBoolean("P1002035"))
            {
                if (da.checkOutindentChksubZero(db, id))
                {
                    throw new ResultException("系统控制，单据明细不允许小于零！");
                }
            }

            DbObject obj = da.getOutindentchk(db, id);

            string temptable = da.setOutindentchk(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            //退货发货不允许使用相同的发货单
            string Outindent009 = base.self.SystemParams.GetString("P1006022");
            // P1006022 holds a control-mode text. An empty value or the no-control text skips the
            // check, and any other value is passed to the DA as the mode for finding a delivery
            // bill already used by another return.
            if (!string.IsNullOrEmpty(Outindent009) && Outindent009 != "不控制")
            {
                if (da.CheckOutIndentChkIndentBh(db, id, obj.GetString("setdepot_id"), Outindent009))
                {
                    // A hit ends all later checks. The bill returns with exists true, tag 10006
                    // and a JSON payload naming the bill, its sending depot and the parameter that
                    // fired. Outindent "1" marks this return-check flow, while GetOutindentsq
                    // sends "2".
                    rt.exists = true;
                    rt.tag = 10006;
                    DbObject setDepot = db.QueryItem("SELECT TOP 1 * FROM b_depot WHERE id = @setdepot_id", new { setdepot_id = obj.GetString("setdepot_id") });
                    DbObject temp = new DbObject();
                    temp.Set("id", id);
                    temp.Set("code", obj.GetString("code"));
                    temp.Set("setdepot_id", setDepot.GetString("id"));
                    temp.Set("setdepot_name", setDepot.GetString("s_name"));
                    temp.Set("Outindent", "1");
                    temp.Set("system_param", "P1006022");
                    rt.data = JsonHelper.ModelToJson<DbObject>(temp);
                    return rt;
                }
            }


            //收货仓司必须录入索引数据(普通销售退货单)
            string Outindent007 = base.self.SystemParams.GetString("P1006019");
            // Same pattern for P1006019, the rule that the sending depot must carry index data on
            // a plain sales return. A hit also returns tag 10006, and system_param P1006019 tells
            // the caller which of the two rules fired.
            if (!string.IsNullOrEmpty(Outindent007) && Outindent007 != "不控制")
            {
                if (da.CheckOutIndentChkSell(db, id, obj.GetString("setdepot_id"), Outindent007))
                {
                    rt.exists = true;
                    rt.tag = 10006;
                    DbObject setDepot = db.QueryItem("SELECT TOP 1 * FROM b_depot WHERE id = @setdepot_id", new { setdepot_id = obj.GetString("setdepot_id") });
                    DbObject temp = new DbObject();
                    temp.Set("id", id);
                    temp.Set("code", obj.GetString("code"));
                    temp.Set("setdepot_id", setDepot.GetString("id"));
                    temp.Set("setdepot_name", setDepot.GetString("s_name"));
                    temp.Set("Outindent", "1");
                    temp.Set("system_param", "P1006019");
                    rt.data = JsonHelper.ModelToJson<DbObject>(temp);
                    return rt;
                }
            }

            // Returns check the sending side: setdepot_id and setmerchant_id.
            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("setmerchant_id");
            rt.byref = obj.GetBoolean("byref");
            rt.m_type = getMerchantType(db, rt);

            //检查参照单款式数量是否一致
            CheckRefnum(db, rt);

            // A reference mismatch (tag 2) returns here, before any return-amount control runs.
            if (rt.exists)
            {
                return rt;
            }

            //可退货上限审核
            if (base.self.SystemParams.GetBoolean("P1006009"))
            {
                //获取客户及仓店信息
                DbObject chkdatas = da.GetDptAndMchInfo(db, id);
                // A null result from GetDptAndMchInfo skips the seasonal-amount control.
                if (chkdatas != null)
                {
                    // The seasonal-amount control needs all four conditions: back control on for
                    // the merchant, the control type equal to the seasonal option text, chk_type
                    // not 1, and d_type above 79.
                    if (chkdatas.GetInt32("by_back_control") == 1 && chkdatas.GetString("back_control_type").Equals("按季节控制可退金额") &&
                        chkdatas.GetInt32("chk_type") != 1 && chkdatas.GetInt32("d_type") > 79)
                    {
                        DbObject ctrData = da.CheckOutindentControlSetting(db, id);
                        // calc_name is the configured bill-type mapping. Without it the delivery,
                        // return and sales type names passed to the DA are missing, so the check
                        // throws.
                        string settingCode = ctrData.GetString("calc_name");

                        string code = chkdatas.GetString("code");
                        string merchantname = chkdatas.GetString("merchantname");
                        string depotname = chkdatas.GetString("depotname");
                        string merchantid = chkdatas.GetString("merchant_id");
                        string sqtypename = ctrData.GetString("fh_typename");
                        string chktypename = ctrData.GetString("th_typename");
                        string selltypename = ctrData.GetString("salestype");
                        if (string.IsNullOrEmpty(settingCode))
                        {
                            throw new Exception("按季节控制可退金额:需要设置单据类型对照关系！");
                        }
                        //获取数据
                        DbObject total = da.CheckOCSums(db, id, merchantid, sqtypename, chktypename, selltypename);//总额度
                        // total holds the overall, per-type, used and bill amounts, and items
                        // holds the per-style rows the DA reports.
                        DbArray items = da.CheckOCNums(db, id, merchantid, sqtypename, chktypename, selltypename);//详细

                        DbObject temp = new DbObject();
                        temp.Set("code", code);
                        temp.Set("merchantname", merchantname);
                        temp.Set("depotname", depotname);
                        temp.Set("fh_typename", sqtypename);
                        temp.Set("th_typename", chktypename);
                        temp.Set("salestype", selltypename);
                        temp.Set("total_sums", total.GetDecimal("total_sums"));
                        temp.Set("type_sums", total.GetDecimal("type_sums"));
                        temp.Set("q_sums", total.GetDecimal("q_sums"));
                        temp.Set("bill_sums", total.GetDecimal("bill_sums"));
                        // Fails when the DA returned any detail rows or when the bill amount
                        // exceeds the amount allowed for its type. Example: type_sums 1000 and
                        // bill_sums 1200 give tag 10003 even with no rows; type_sums 1500,
                        // bill_sums 1200 and no rows pass on to the next control.
                        if (items.Count > 0 || total.GetDecimal("type_sums") < total.GetDecimal("bill_sums"))
                        {
                            rt.exists = true;
                            rt.tag = 10003;//需要审核并且显示不通过原因
                            // items is serialized to JSON and stored as a string inside the outer
                            // JSON object, so the consumer decodes rt.data twice to read the rows.
                            temp.Set("items", JsonHelper.ModelToJson<DbArray>(items));
                            rt.data = JsonHelper.ModelToJson<DbObject>(temp);
                            return rt;
                        }
                    }
                }
            }
            //检查客户换货退货可退
            if (base.self.SystemParams.GetBoolean("P1006018"))
            {
                // P1006018 allowance control: reads the return's merchant, names and sell type. An
                // empty result skips the whole control.
                DbObject chkdatas = da.GetChkInfo(db, id);
                if (!chkdatas.IsEmpty())
                {
                    string merchantid = chkdatas.GetString("merchant_id");
                    //排除的例外的[无退货类型]
                    DbArray noreturnselltype = da.QueryNoReturnSellType(db, merchantid);
                    string selltype = chkdatas.GetString("selltype");
                    // True when this bill's sell type is on the merchant's exception list returned
                    // by the DA.
                    bool isNoReturnSelltype = noreturnselltype.Exists(p => p.GetString("selltype") == selltype);
                    bool chkHasNoType = false;
                    //是否存在无退货类型的款式
                    DbArray xpfstyle = da.QueryNoReturnStylec(db, id, merchantid, "u_outindentchksub");
                    // Any style on u_outindentchksub that the DA flags for this merchant sets
                    // chkHasNoType.
                    if (xpfstyle.Count > 0)
                    {
                        chkHasNoType = true;
                    }
                    // return_typename is the return type set for the merchant in its price plan.
                    // The guard that follows needs it to be non-empty.
                    DbObject mdata = da.GetMchReturnType(db, merchantid);//获取客户在价格方案里设置的退货类型
                    string returntypename = mdata.GetString("return_typename");
                    // The allowance check runs when the merchant has a return type set and the
                    // bill holds styles excluded from returns or its selltype is not on the
                    // exception list. Without a return type the checks below still run.
                    if ((chkHasNoType || !isNoReturnSelltype) && !string.IsNullOrEmpty(returntypename))
                    {
                        string merchantname = chkdatas.GetString("merchantname");
                        string depotname = chkdatas.GetString("depotname");
                        DbArray itemdata = new DbArray();
                        //没有设置无退货类型 或者 排除的例外的[无退货类型]
                        if (string.IsNullOrEmpty(returntypename))
                        {
                            // Not reached: the condition above asks for a return type.
                            return rt;
                        }
                        // Both dates are formatted to yyyy-MM-dd and parsed back, so only the day
                        // counts. A bill dated yesterday throws, and one dated later today passes.
                        if (Convert.ToDateTime(date.ToString("yyyy-MM-dd")) < Convert.ToDateTime(base.self.GetDate.ToString("yyyy-MM-dd")))
                        {
                            throw new ResultException("系统控制，不允许小于今天！");
                        }
                        // Temp table name from the session. The DA fills it for this bill, and the
                        // usage query joins it on st_year and st_month to limit which clothing
                        // counts.
                        string table = self.GetTempTable;
                        //生成当前单据相关的临时数据
                        da.BTCheckOCSumsByRateToTempData(db, id, merchantid, date.ToString("yyyy-MM-dd"), "u_outindentchksub", table);

                        // credit stays 0 when the merchant has no dated allowance windows, and
                        // that 0 is passed on to the per-style check.
                        decimal credit = 0;

                        //登账日期为退货日期，日期维度
                        DbArray chkdate = db.Query(@"
SELECT dbo.func_id() AS id,begdate,enddate,sums,CAST(0 AS INT) AS is_calc
FROM 
(
	SELECT CONVERT(VARCHAR(10), DATEADD(DAY, -1 * aa.return_days, aa.return_end_date), 126) AS begdate,
		   CONVERT(VARCHAR(10), aa.return_end_date, 126) AS enddate,
		   aa.next_th_spsums AS sums
	FROM dbo.c_bt_mchaccount_result AS aa
	WHERE aa.merchant_id = @merchant_id
	UNION ALL
	SELECT CONVERT(VARCHAR(10), aa.sure_date, 126) AS begdate,
		   CONVERT(VARCHAR(10), DATEADD(DAY, bb.change_days, CONVERT(VARCHAR(10), aa.sure_date, 126)), 126) AS enddate,
		   bb.change_sums AS sums
	FROM dbo.c_bt_mchaccount_change AS aa
	INNER JOIN dbo.c_bt_mchaccount_changesub AS bb ON aa.id = bb.code
	WHERE bb.merchant_id = @merchant_id
    AND ISNULL(aa.sure, 0) > 0 
) AS tt
WHERE ISNULL(sums, 0) != 0
ORDER BY enddate,begdate", new { merchant_id = merchantid, bill_date = date.ToString("yyyy-MM-dd") });
                        // chkdate lists the merchant's allowance windows, ordered by end date then
                        // start date. Account results give return_days before return_end_date up
                        // to that date, worth next_th_spsums; approved adjustment lines run from
                        // sure_date to change_days later, worth change_sums. Zero-value windows
                        // are dropped, and each row starts with is_calc 0.
                        if (chkdate.Count > 0)
                        {
                            #region 有日期额度
                            //所有不参与退货金额计算的退货类型
                            //1.先按单个客户设置，若没有再按总设置
                            //2.公共的发生业务类型为退货类型的[不参与...]退货类型，以客户为维度插入临时表
                            DbArray nodatatype = db.Query(@"
--不参与计算的退货类型(按客户设置)
IF OBJECT_ID('tempdb..#data_ntype')<>0 DROP TABLE #data_ntype;
SELECT a.merchant_id,a.selltype
INTO #data_ntype
FROM dbo.c_bt_noreturn_type AS a
WHERE a.merchant_id = @merchant_id AND a.business_type = '退货类型'

MERGE INTO #data_ntype AS aa
USING
(
    --不参与计算的退货类型(按总设置)
    SELECT @merchant_id AS merchant_id,a.selltype
    FROM dbo.c_bt_noreturn_type AS a
    WHERE a.merchant_id IS NULL AND a.business_type = '退货类型'
) AS bb ON aa.merchant_id = bb.merchant_id AND aa.selltype = bb.selltype
WHEN NOT MATCHED THEN INSERT(merchant_id,selltype)
VALUES(bb.merchant_id,bb.selltype);

IF OBJECT_ID('tempdb..#temp_cloth')<>0 DROP TABLE #temp_cloth;
SELECT bb.id AS clothing_id
INTO #temp_cloth
FROM dbo.b_clothing AS bb (NOLOCK)
INNER JOIN dbo.b_style AS cc (NOLOCK) ON bb.style_id = cc.id
INNER JOIN " + table + @" AS dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)

IF OBJECT_ID('tempdb..#temp_th')<>0 DROP TABLE #temp_th;
CREATE TABLE #temp_th
(
    sure_date VARCHAR(10),
    spsums DECIMAL(18, 6)
)

--3.审批占用(model_type = 1、2 审批单未结案)
INSERT INTO #temp_th(sure_date,spsums)
SELECT CONVERT(VARCHAR(10), aa.sure_date,126) AS sure_date,SUM(ss.nums * ss.s_price) AS spsums
FROM dbo.u_outindentchk aa (nolock)
INNER JOIN dbo.u_outindentsq sq(nolock) ON aa.cz_id = sq.id
INNER JOIN dbo.u_outindentchksub ss (nolock) ON aa.id = ss.code
INNER JOIN #temp_cloth AS cloth ON ss.clothing_id = cloth.clothing_id
WHERE aa.setmerchant_id = @merchant_id AND aa.sure > 0 AND ISNULL(aa.ov_sure,0) = 0
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = aa.selltype)
AND aa.sure_date >= CONVERT(VARCHAR(10), @begdate, 126) + ' 00:00:00'
GROUP BY CONVERT(VARCHAR(10), aa.sure_date,126)

--本月已退货发货(model_type = 1、2 审批单已结案 已退货发货)
INSERT INTO #temp_th(sure_date,spsums)
SELECT CONVERT(VARCHAR(10), aa.sure_date,126) AS sure_date,SUM(ss.nums*ss.s_price) AS spsums
FROM u_outindentset AS aa (nolock)
INNER JOIN u_outindentchk AS chk(nolock) ON aa.cz_id = chk.id
INNER JOIN u_outindentsq AS sq (nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsetsub ss (nolock) ON aa.id = ss.code
INNER JOIN #temp_cloth AS cloth ON ss.clothing_id = cloth.clothing_id
WHERE aa.setmerchant_id = @merchant_id AND aa.sure > 0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND aa.sure_date >= CONVERT(VARCHAR(10), @begdate, 126) + ' 00:00:00'
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
GROUP BY CONVERT(VARCHAR(10), aa.sure_date,126)

SELECT CONVERT(VARCHAR(10), tt.sure_date,126) AS sure_date,SUM(tt.spsums) AS spsums,CAST(0 AS INT) AS is_calc
FROM #temp_th AS tt
GROUP BY CONVERT(VARCHAR(10), tt.sure_date,126)", new { merchant_id = merchantid, begdate = chkdate.Min(x => x.GetDateTime("begdate")) });
                            #region 按日期额度
                            // nodatatype, despite its name, holds daily used amounts since the
                            // earliest window start. These are approved unclosed return approvals
                            // plus shipped returns whose approval is closed, summed as nums ×
                            // s_price per sure_date, limited to the temp table's seasons, and
                            // leaving out sell types excluded for the merchant or globally.
                            // overdatesums carries an overrun between windows, and todaycandano
                            // holds the negative window covering the bill date.
                            DateTime begstartdate = new DateTime();
                            DateTime endstartdate = new DateTime();
                            decimal overdatesums = 0;//超出时间范围的值
                            decimal todaycandano = 0;//逐日抵扣
                            string flag_id = "";
                            // Walks the windows in end-date order and charges daily usage to them.
                            // Windows left excluded from credit are marked is_calc 1. A daily row
                            // is charged at most once, because it is marked is_calc 1 when taken.
                            foreach (var item in chkdate)
                            {
                                // A negative window never counts as credit. It is excluded, and if
                                // it covers the bill date its absolute value is later taken off
                                // the credit; with several such windows, the last one wins.
                                if (item.GetDecimal("sums") < 0)
                                {
                                    item.Set("is_calc", 1);
                                    if (Convert.ToDateTime(date.ToString("yyyy-MM-dd")) >= Convert.ToDateTime(item.GetDateTime("begdate").ToString("yyyy-MM-dd")) &&
                                        Convert.ToDateTime(date.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.GetDateTime("enddate").ToString("yyyy-MM-dd")))
                                    {
                                        todaycandano = -1 * item.GetDecimal("sums");
                                    }
                                }
                                else
                                {
                                    // While unused daily usage remains, usage dated inside this
                                    // window is charged to it, together with any overrun carried
                                    // from earlier windows.
                                    if (nodatatype.ToArray().Where(x => x.GetInt32("is_calc") == 0).ToList().Count() > 0)
                                    {
                                        decimal sels = 0;
                                        foreach (var item1 in nodatatype)
                                        {
                                            //时间范围内 且 没有计算过
                                            if (item1.GetDateTime("sure_date") >= item.GetDateTime("begdate") && item1.GetDateTime("sure_date") <= item.GetDateTime("enddate") && item1.GetInt32("is_calc") == 0)
                                            {
                                                sels += item1.GetDecimal("spsums");
                                                item1.Set("is_calc", 1);
                                            }
                                        }
                                        // Example: window A worth 500 holding 600 of usage gives
                                        // havelast -100, so A is excluded and -100 is carried.
                                        // Next, window B worth 300 holding 100 of usage gives 300
                                        // - 100 - 100 = 100, so B stays included at 100 and the
                                        // carry resets to 0.
                                        decimal havelast = item.GetDecimal("sums") - sels + overdatesums;//余额
                                        if (item.GetDecimal("sums") > 0)
                                        {
                                            if (havelast < 0)
                                            {
                                                begstartdate = item.GetDateTime("begdate");
                                                endstartdate = item.GetDateTime("enddate");
                                                overdatesums = havelast;
                                                item.Set("is_calc", 1);
                                            }
                                            else
                                            {
                                                overdatesums = 0;
                                                // flag_id remembers the latest window that stayed
                                                // non-negative.
                                                flag_id = item.GetString("id");
                                                item.Set("is_calc", 0);
                                            }
                                            item.Set("sums", havelast);
                                        }
                                    }
                                    else
                                    {
                                        // Once all usage is charged, a remaining overrun is taken
                                        // from later positive windows. Example: sums 100 with
                                        // carry -30 gives sums 70 and carry 0. Sums 100 with carry
                                        // -150 gives sums -50 and carry -50, and that window keeps
                                        // is_calc 0.
                                        if (overdatesums < 0)
                                        {
                                            //还有后续可占用
                                            if (item.GetDecimal("sums") > 0)
                                            {
                                                item.Set("sums", item.GetDecimal("sums") + overdatesums);//抵扣
                                                if (item.GetDecimal("sums") + overdatesums < 0)
                                                {
                                                    overdatesums = item.GetDecimal("sums");
                                                }
                                                else
                                                {
                                                    overdatesums = 0;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without a carry, the window recorded in flag_id is
                                            // marked included again. FindIndex gives -1 while
                                            // flag_id is still empty, and then nothing changes.
                                            var i = chkdate.FindIndex(x => x.GetString("id") == flag_id);
                                            if (i > -1)
                                            {
                                                chkdate[i].Set("is_calc", 0);
                                            }
                                        }
                                    }
                                }
                            }
                            // Credit is the sum of included windows that end on or after the bill
                            // date; windows ending earlier are ignored. Continuing the example
                            // with a bill dated inside B: credit = 100, and A is skipped as
                            // excluded.
                            foreach (var item in chkdate)
                            {
                                decimal credit1 = item.GetDecimal("sums");
                                //逐日结余
                                if (Convert.ToDateTime(date.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.GetDateTime("enddate").ToString("yyyy-MM-dd")) && item.GetInt32("is_calc") == 0)
                                {
                                    credit += credit1;
                                }
                            }
                            // Takes off the negative window that covers the bill date, if there is
                            // one.
                            credit = credit - todaycandano;
                            #endregion
                            #endregion
                        }
                        // The DA checks each style of the bill against the computed credit and
                        // returns rows with a states value. Any negative states fails the bill.
                        DbArray items = da.BTCheckOCSumsByRateNew(db, id, merchantid, date.ToString("yyyy-MM-dd"), "u_outindentchksub", credit, table);
                        DbObject datasym = new DbObject();
                        //退货金额占比的款情况
                        if (items.Count > 0 && items.Where(p => p.GetInt32("states") < 0).Count() > 0)
                        {
                            //审核阻止不再审批
                            if (self.Params.UserType == EnumUserType.Merchant)
                            {
                                // Merchant users are stopped with an exception. Other user types
                                // get exists true, tag 10005 and the rows in rt.data instead.
                                throw new ResultException("系统控制，可退金额不足或者可退数量超出！");
                            }
                            rt.exists = true;
                            rt.tag = 10005;
                            datasym.Set("items", JsonHelper.ModelToJson<DbArray>(items));
                            rt.data = JsonHelper.ModelToJson<DbObject>(datasym);
                            return rt;
                        }
                    }
                }
            }

            //检查申请单退货控制
            //新模式：不是退货类型
            if (base.self.SystemParams.GetBoolean("P1006020"))
            {
                DbObject chkdatas = da.GetChkInfo(db, id);
                if (!chkdatas.IsEmpty())
                {
                    string merchantid = chkdatas.GetString("merchant_id");
                    string merchantname = chkdatas.GetString("merchantname");
                    string depotname = chkdatas.GetString("depotname");
                    string selltype = chkdatas.GetString("selltype");
                    DbArray items = new DbArray();
                    // P1006020 runs a per-style return-ratio check with the bill's sell type.
                    // Unlike the other return checks, it passes the date with the time of day.
                    items = da.BBCheckOCSumsByRate(db, id, merchantid, date.ToString("yyyy-MM-dd HH:mm:ss"), "u_outindentchksub", selltype);
                    DbObject datasym = new DbObject();
                    //退货金额占比的款情况
                    if (items.Count > 0 && items.Where(p => p.GetInt32("states") < 0).Count() > 0)
                    {
                        // Negative states from this check give tag 10007 with the rows, and the
                        // method returns before P1006014.
                        rt.exists = true;
                        rt.tag = 10007;
                        datasym.Set("items", JsonHelper.ModelToJson<DbArray>(items));
                        rt.data = JsonHelper.ModelToJson<DbObject>(datasym);
                        return rt;
                    }
                }
            }

            #region 换季退货及跨季退货 检查退货金额
            //退货金额校验: 当前退货款式除以销售退货类型累计的总退货款式金额，与审批单的退货金额进行做校验，若超出了审批单，那么不会转入在途出库统计里。累计是从审批之后开始计算的。
            //更新逻辑：1.换货退货——校验ack款式退货累计总金额+常规退货,需审批；在途只去掉常规退货。2.跨季退货——校验跨季退货；在途去掉常规和当季退货
            if (base.self.SystemParams.GetBoolean("P1006014"))
            {
                DbObject chkdatas = da.GetChkInfo(db, id);
                if (!chkdatas.IsEmpty())
                {
                    string selltype = chkdatas.GetString("selltype");
                    // P1006014 applies only to the two sell types for in-season exchange returns
                    // and cross-season returns; other sell types pass.
                    if (selltype.Equals("换货退货") || selltype.Equals("跨季退货"))
                    {
                        string merchantname = chkdatas.GetString("merchantname");
                        string depotname = chkdatas.GetString("depotname");
                        string merchantid = chkdatas.GetString("merchant_id");
                        DbArray items = da.CheckOCSumsAYJY(db, id, merchantid, selltype, date.ToString("yyyy-MM-dd"));
                        DbObject datasym = new DbObject();
                        //退货金额占比的款情况
                        if (items.Count > 0 && items.Where(p => p.GetInt32("states") < 0).Count() > 0)
                        {
                            // Tag 10004 carries a flag and explanatory text chosen from the sell
                            // type, along with the rows.
                            rt.exists = true;
                            rt.tag = 10004;
                            datasym.Set("flag", selltype.Equals("换货退货") ? "当季" : "跨季");
                            datasym.Set("flag_text", selltype.Equals("换货退货") ? "退货审批单内 单据类型【换货退货】表示当季退货。" : "退货审批单内 单据类型【跨季退货】表示跨季退货。");
                            datasym.Set("items", JsonHelper.ModelToJson<DbArray>(items));
                            rt.data = JsonHelper.ModelToJson<DbObject>(datasym);
                            return rt;
                        }
                    }
                }
            }
            #endregion

            // Reaching here means none of the enabled return controls failed. exists is still the
            // false value CheckRefnum left, since a true value returned earlier.
            return rt;
        } 
        #endregion
        #region 配货单审核前检查
        /// <summary>
        /// 配货单审核前检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetQuota(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            //检查配货单是否允许负数审核
            //检查配货明细数量是否小于0
            if (base.self.SystemParams.GetBoolean("P1002002"))
            {
                // Under P1002002 any negative quota line throws before the summary refresh.
                if (da.chkQuotasubNumsLessthanZero(db, id))
                {
                    throw new ResultException("系统控制，单据明细不允许小于零！");
                }
            }


            BLRefreshSummary br = new BLRefreshSummary();
            // The summary is refreshed before the header is read, so spsums and the counts read
            // next reflect it.
            br.RefreshQuota(db, id);

            DbObject obj = da.getQuota(db, id);
            // setQuota receives the header's cz_id together with the bill id when it builds the
            // detail temp table.
            string temptable = da.setQuota(db, id, obj.GetString("cz_id"));

            FormCheckCommon rt = GetDomain(obj, temptable);

            rt.id = id;
            rt.spsums = obj.GetDecimal("spsums");
            rt.djsums = decimal.Zero;
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("merchant_id");
            rt.byref = obj.GetBoolean("byref");
            rt.m_type = getMerchantType(db, rt);
            rt.parentid = obj.GetString("parentid");
            // Quotas keep both merchant_id, used for the account test, and setmerchant_id. When
            // the two match, the account checks return without testing.
            rt.setmerchant_id = obj.GetString("setmerchant_id");

            //检查虚拟分货款和普通款
            DbArray noxpfydt = CheckNoXPFStyle(da, db, id, "u_quota");
            // With P1005025 on, rows from the virtual-versus-plain style check stop the quota with
            // tag 1005025, and the rows are wrapped as JSON with the table name. exists is not
            // set, so callers must test the tag.
            if (noxpfydt.Count > 0) {
                rt.tag = 1005025;
                DbObject noxpfobj = new DbObject();
                noxpfobj.Set("id", id);
                noxpfobj.Set("tablename", "u_quota");
                noxpfobj.Set("data", JsonHelper.ModelToJson<DbArray>(noxpfydt));
                rt.data = JsonHelper.ModelToJson<DbObject>(noxpfobj);
                return rt;
            }

            //检查参照单款式数量是否一致
            if (obj.GetBoolean("byref"))
            {
                CheckRefnum(db, rt);
            }

            // A reference mismatch (tag 2) returns here. With P1005027 on, the tag becomes 1005027
            // and the payload carries id, menuid and code; otherwise tag 2 is returned as it is.
            if (rt.exists)
            {
                if (SystemParams.GetBoolean("P1005027"))
                {
                    rt.tag = 1005027;
                    DbObject do2 = new DbObject();
                    do2.Set("id", id);
                    // menuid comes from the session and goes through ToInt32 before being stored
                    // as text.
                    do2.Set("menuid", self.Get("menuid").ToInt32().ToString());
                    do2.Set("code", obj.GetString("code"));
                    rt.data = JsonHelper.ModelToJson<DbObject>(do2);
                    return rt;
                }
                else
                {
                    return rt;
                }
            }

            //检查库存
            CheckpStock(db, rt, false);

            // The stock check just before ran without the divisible-stock option. A shortage (tag
            // 1) returns before the capacity, lower-limit and account checks.
            if (rt.exists)
            {
                return rt;
            }

            //检查库存上限
            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("xpsums"));

            // P1005001 adds the lower-limit check. rt.id is set again, though it already holds id.
            if (SystemParams.GetBoolean("P1005001"))
            {
                rt.id = id;
                //检查库存下限
                CheckQuotaStocknot(db, rt);
            }

            // A lower-limit failure (tag 8) returns before the store deduction and account checks.
            if (rt.exists)
            {
                return rt;
            }

            //检查典店扣减
            if (obj.GetInt32("d_type") == 2) {
                // Store deduction applies only to d_type 2 bills with a positive js_djkj_scale,
                // shipped from a depot of m_type 10 or 20 to one of m_type 30 or 50. Example:
                // spsums 10000 and scale 5 give djsums 500, spsums 9500 and check_djkj true, which
                // CheckAccountQuota then caps by the deduction balance.
                if (obj.GetDecimal("js_djkj_scale") > 0) {
                    DbObject setdpt = da.getDepotItem(db, obj.GetString("setdepot_id"));
                    if (setdpt.GetInt32("m_type") == 10 || setdpt.GetInt32("m_type") == 20) {
                        DbObject dpt = da.getDepotItem(db, obj.GetString("depot_id"));
                        if (dpt.GetInt32("m_type") == 30 || dpt.GetInt32("m_type") == 50) {
                            rt.djkj_rate = obj.GetDecimal("js_djkj_scale");
                            rt.djsums = rt.spsums * obj.GetDecimal("js_djkj_scale") / 100;
                            rt.spsums = rt.spsums - rt.djsums;
                            //计算的时候使用
                            rt.check_djkj = true;
                        } 
                    }
                }
            } 

            //配货账户可用量校验
            if (base.self.SystemParams.GetBoolean("P1005007"))
            {
                // With P1005007 on, the account check runs only when the header spsums is
                // positive; this is the header value before any store deduction. With P1005007
                // off, the check always runs.
                if (obj.GetDecimal("spsums") > decimal.Zero)
                {
                    CheckAccountQuota(db, rt);
                }
            }
            else
            {
                CheckAccountQuota(db, rt);
            }

            //检查虚拟分货
            if (SystemParamsHelper.GetParams().GetBoolean("P1005012")) {
                //虚拟分货款
                if (obj.GetInt64("vfh_id") > 1 && obj.GetInt64("vregion_id") > 0) {
                    // Bills with vfh_id above 1 and a positive vregion_id are virtual-distribution
                    // quotas. Any rows from the quantity comparison against the distribution stop
                    // them with tag 60024041 and the rows as JSON.
                    DbArray fhnums = da.CheckQuotaNumsWithFHNums(db, id, obj.GetString("vregion_id"), obj.GetString("vfh_id"));
                    if (fhnums.Count > 0) {
                        rt.tag = 60024041;
                        DbObject regionResult = new DbObject();
                        regionResult.Set("id", id);
                        regionResult.Set("data", JsonHelper.ModelToJson<DbArray>(fhnums));
                        rt.data = JsonHelper.ModelToJson<DbObject>(regionResult);
                        return rt;
                    }
                    // P1005013 is passed to the DA as "1" or "0". Rows returned give tag 60024042
                    // with the rows as JSON.
                    DbArray regionKF = da.CheckRegionSJKFStock(db, id, obj.GetString("vregion_id"), SystemParams.GetBoolean("P1005013") ? "1" : "0");
                    if (regionKF.Count > 0) {
                        rt.tag = 60024042; //此处直接读取上级区域仓库存  此时不管是上级【总部还是一级区域仓】 都超过了可分数量
                        DbObject regionResult = new DbObject();
                        regionResult.Set("id", id);
                        regionResult.Set("data", JsonHelper.ModelToJson<DbArray>(regionKF));
                        rt.data = JsonHelper.ModelToJson<DbObject>(regionResult);
                        return rt;
                    }
                } else
                {
                    // With P1005111 on, a plain quota holding virtual styles must come from a
                    // source bill and fit within the virtual region's divisible stock.
                    if (SystemParamsHelper.GetParams().GetBoolean("P1005111"))

                    {
                        DbArray quotaStyleInVirtualStyle = da.chkQuotaStyleInVirtualFHStyle(db, id);
                        DbObject isFHdpt = da.CheckIsFHdpt(db, id);
                        DbObject VRegionObj = da.GetVRegionId(db, id);
                        // All three conditions are needed: virtual styles on the bill, a
                        // distribution sending depot, and a virtual region for the bill.
                        if (quotaStyleInVirtualStyle.Count > 0 && !isFHdpt.IsEmpty() && !VRegionObj.IsEmpty())
                        {
                            // A bill without a positive cz_id throws, naming the first virtual
                            // style.
                            if (!(obj.GetInt64("cz_id") > 0))
                            {
                                throw new ResultException(string.Format("单据中包含虚拟分货款式【{0}{1}】，则此配货单必须是参照需求单", quotaStyleInVirtualStyle[0].GetString("styleid"), quotaStyleInVirtualStyle[0].GetString("stylename")));
                            }

                            //检查虚拟区域仓库存
                            DbArray regionkfstock = da.CheckRegionKFStock(db, id, VRegionObj.GetString("vregion_id"));
                            if (regionkfstock.Count > 0)
                            {
                                rt.tag = 1005012;
                                foreach (var item in regionkfstock)
                                {
                                    item.Set("regioncode", VRegionObj.GetString("vregion_code"));
                                    item.Set("regionname", VRegionObj.GetString("vregion_name"));
                                    // cynums shows the gap per row. Example: kf_num 10 and nums 14
                                    // give -4.
                                    item.Set("cynums", item.GetInt32("kf_num") - item.GetInt32("nums"));
                                }
                                DbObject regionResult = new DbObject();
                                regionResult.Set("tablename", "u_quota");
                                regionResult.Set("vregion_id", VRegionObj.GetString("vregion_id"));
                                regionResult.Set("id", id);
                                regionResult.Set("data", JsonHelper.ModelToJson<DbArray>(regionkfstock));
                                rt.data = JsonHelper.ModelToJson<DbObject>(regionResult);
                                return rt;
                            }
                            // When the region's stock suffices, the quota itself is rewritten with
                            // vfh_id 1 and the region id. vfh_id 1 does not pass the above-1 test,
                            // so a later check of the same bill takes this branch again.
                            db.Execute(@"UPDATE A SET A.VFH_ID=1,A.VREGION_ID=@vregion_id FROM U_QUOTA A WHERE A.ID=@id;", new { id = id, vregion_id = VRegionObj.GetString("vregion_id") });
                        }
                        else if (quotaStyleInVirtualStyle.Count > 0 && !isFHdpt.IsEmpty() && VRegionObj.IsEmpty())
                        {
                            // A distribution sending depot with virtual styles but no virtual
                            // region throws.
                            throw new ResultException(string.Format("发货地是分货仓，单据内包含有虚拟分货款式，收货地不属于虚拟区域，请检查！"));
                        }
                    }
                    else {
                        //检查是否有虚拟分货款(需求单里有，普通配货单里不能有)
                        DbArray StyleInVirtualStyle = da.chkQuotaStyleInVirtualFHStyle(db, id);
                        // Without P1005111, any virtual style in a plain quota throws, naming the
                        // first one.
                        if (StyleInVirtualStyle.Count > 0)
                        {
                            throw new ResultException(string.Format("单据中包含虚拟分货款式【{0}{1}】，请走虚拟分货流程", StyleInVirtualStyle[0].GetString("styleid"), StyleInVirtualStyle[0].GetString("stylename")));
                        }
                    }

                }
            }

            return rt;
        }
        /// <summary>
        /// 配货单审核时判断是否存在非下限商品 即可用量小于0的情况
        /// </summary>
        /// <param name="item"></param>
        private void CheckQuotaStocknot(DbFactory db, FormCheckCommon item)
        {
            if (!item.exists)
            {
                DAFormCheckCommon da = new DAFormCheckCommon();
                // The DA receives the item and sets item.exists itself; the result is read from
                // the item right after the call. On failure, tag 8 and the DA's temp table name
                // are stored.
                string tablename = da.checkQuotaStocknot(db, item);//库存下限 配货
                if (item.exists)
                {
                    item.tag = 8;
                    item.temptable = tablename;
                }
            }
        }
        #endregion

        #region 销售单审核
        /// <summary>
        /// 销售单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetSell(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            DbObject obj = da.getSellpick(db, id);
            string temptable = da.setSellpick(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("merchant_id");
            rt.byref = obj.GetBoolean("byref");
            rt.m_type = getMerchantType(db, rt);
            rt.parentid = obj.GetString("parentid");
            rt.setmerchant_id = obj.GetString("setmerchant_id");

            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);

            // With a reference bill, the reference and available-stock checks run. Without one,
            // the plain stock check runs and the available-stock check does not.
            if (obj.GetBoolean("byref"))
            {
                CheckRefnum(db, rt);
                CheckkStock(db, rt);
                // In both branches CheckAccount runs only for a positive spsums while P1005007 is
                // on, and always while it is off.
                if (base.self.SystemParams.GetBoolean("P1005007"))
                {
                    if (rt.spsums > decimal.Zero)
                    {
                        CheckAccount(db, rt);
                    }
                }
                else
                {
                    CheckAccount(db, rt);
                }
            }
            else
            {
                CheckpStock(db, rt, true);
                if (base.self.SystemParams.GetBoolean("P1005007"))
                {
                    if (rt.spsums > decimal.Zero)
                    {
                        CheckAccount(db, rt);
                    }
                }
                else
                {
                    CheckAccount(db, rt);
                }
            }

            return rt;
        } 
        #endregion
        #region 出库单审核
        /// <summary>
        /// 出库单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public FormCheckCommon GetOutindentsq(DbFactory db, string id, DateTime date)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            //检查负数审核
            if (base.self.SystemParams.GetBoolean("P1002005"))
            {
                // Under P1002005 any negative line throws before the header is read.
                if (da.checkOutindentSqsubZero(db, id))
                {
                    throw new ResultException("系统控制，单据明细不允许小于零！");
                }
            }

            DbObject obj = da.getOutindentsq(db, id);
            string temptable = da.setOutindentsq(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            //退货发货不允许使用相同的发货单
            string Outindent008 = base.self.SystemParams.GetString("P1006023");
            if (!string.IsNullOrEmpty(Outindent008) && Outindent008 != "不控制")
            {
                // Same duplicate-delivery rule as the return-check flow, read from P1006023 and
                // reported with Outindent "2".
                if (da.CheckOutIndentSQIndentBh(db, id, obj.GetString("setdepot_id"), Outindent008))
                {
                    rt.exists = true;
                    rt.tag = 10006;
                    DbObject setDepot = db.QueryItem("SELECT TOP 1 * FROM b_depot WHERE id = @setdepot_id", new { setdepot_id = obj.GetString("setdepot_id") });
                    DbObject temp = new DbObject();
                    temp.Set("id", id);
                    temp.Set("code", obj.GetString("code"));
                    temp.Set("setdepot_id", setDepot.GetString("id"));
                    temp.Set("setdepot_name", setDepot.GetString("s_name"));
                    temp.Set("Outindent", "2");
                    temp.Set("system_param", "P1006023");
                    rt.data = JsonHelper.ModelToJson<DbObject>(temp);
                    return rt;
                }
            }


            //收货仓司必须录入索引数据(普通销售退货单)
            string Outindent007 = base.self.SystemParams.GetString("P1006021");
            if (!string.IsNullOrEmpty(Outindent007) && Outindent007 != "不控制")
            {
                // Same sending-depot index rule, read from P1006021, returning tag 10006 with
                // system_param P1006021.
                if (da.CheckOutIndentSQSell(db, id, obj.GetString("setdepot_id"), Outindent007))
                {
                    rt.exists = true;
                    rt.tag = 10006;
                    DbObject setDepot = db.QueryItem("SELECT TOP 1 * FROM b_depot WHERE id = @setdepot_id", new { setdepot_id = obj.GetString("setdepot_id") });
                    DbObject temp = new DbObject();
                    temp.Set("id", id);
                    temp.Set("code", obj.GetString("code"));
                    temp.Set("setdepot_id", setDepot.GetString("id"));
                    temp.Set("setdepot_name", setDepot.GetString("s_name"));
                    temp.Set("Outindent", "2");
                    temp.Set("system_param", "P1006021");
                    rt.data = JsonHelper.ModelToJson<DbObject>(temp);
                    return rt;
                }
            }


            /* 检查分类商品是否跟箱码冲突 */
            CheckBoxnum(db, rt);

            //检查客户换货退货
            if (base.self.SystemParams.GetBoolean("P1006018"))
            {
                // Reads the return application's merchant, names and sell type through GetSqInfo.
                // An empty result skips the allowance control.
                DbObject chkdatas = da.GetSqInfo(db, id);
                if (!chkdatas.IsEmpty())
                {
                    string merchantid = chkdatas.GetString("merchant_id");
                    //排除的例外的[无退货类型]
                    DbArray noreturnselltype = da.QueryNoReturnSellType(db, merchantid);
                    string selltype = chkdatas.GetString("selltype");
                    bool isNoReturnSelltype = noreturnselltype.Exists(p => p.GetString("selltype") == selltype);
                    bool chkHasNoType = false;
                    //是否存在无退货类型的款式
                    DbArray xpfstyle = da.QueryNoReturnStylec(db, id, merchantid, "u_outindentsqsub");
                    if (xpfstyle.Count > 0)
                    {
                        chkHasNoType = true;
                    }
                    DbObject mdata = da.GetMchReturnType(db, merchantid);//获取客户在价格方案里设置的退货类型
                    string returntypename = mdata.GetString("return_typename");
                    // The allowance test runs for any bill holding excluded styles, or for a bill
                    // whose sell type is not on the exception list when the merchant has a return
                    // type. An excluded-style bill whose merchant has no return type returns at
                    // the next test with no failure.
                    if (chkHasNoType || (!isNoReturnSelltype && !string.IsNullOrEmpty(returntypename)))
                    {
                        string merchantname = chkdatas.GetString("merchantname");
                        string depotname = chkdatas.GetString("depotname");
                        DbArray itemdata = new DbArray();
                        //没有设置无退货类型 或者 排除的例外的[无退货类型]
                        if (string.IsNullOrEmpty(returntypename))
                        {
                            return rt;
                        }
                        // Only the day counts: a bill dated before today throws.
                        if (Convert.ToDateTime(date.ToString("yyyy-MM-dd")) < Convert.ToDateTime(base.self.GetDate.ToString("yyyy-MM-dd")))
                        {
                            throw new ResultException("系统控制，不允许小于今天！");
                        }
                        // The temp table is filled from u_outindentsqsub rather than the
                        // check-bill lines.
                        string table = self.GetTempTable;
                        //生成当前单据相关的临时数据
                        da.BTCheckOCSumsByRateToTempData(db, id, merchantid, date.ToString("yyyy-MM-dd"), "u_outindentsqsub", table);

                        decimal credit = 0;

                        //登账日期为退货日期，日期维度
                        DbArray chkdate = db.Query(@"
SELECT dbo.func_id() AS id,begdate,enddate,sums,CAST(0 AS INT) AS is_calc
FROM 
(
	SELECT CONVERT(VARCHAR(10), DATEADD(DAY, -1 * aa.return_days, aa.return_end_date), 126) AS begdate,
		   CONVERT(VARCHAR(10), aa.return_end_date, 126) AS enddate,
		   aa.next_th_spsums AS sums
	FROM dbo.c_bt_mchaccount_result AS aa
	WHERE aa.merchant_id = @merchant_id
	UNION ALL
	SELECT CONVERT(VARCHAR(10), aa.sure_date, 126) AS begdate,
		   CONVERT(VARCHAR(10), DATEADD(DAY, bb.change_days, CONVERT(VARCHAR(10), aa.sure_date, 126)), 126) AS enddate,
		   bb.change_sums AS sums
	FROM dbo.c_bt_mchaccount_change AS aa
	INNER JOIN dbo.c_bt_mchaccount_changesub AS bb ON aa.id = bb.code
	WHERE bb.merchant_id = @merchant_id
    AND ISNULL(aa.sure, 0) > 0 
) AS tt
WHERE ISNULL(sums, 0) != 0
ORDER BY enddate,begdate", new { merchant_id = merchantid, bill_date = date.ToString("yyyy-MM-dd") });
                        // The window list and daily usage are built exactly as in GetOutindentchk.
                        // With no windows, credit stays 0.
                        if (chkdate.Count > 0)
                        {
                            #region 有日期额度
                            //所有不参与退货金额计算的退货类型
                            //1.先按单个客户设置，若没有再按总设置
                            //2.公共的发生业务类型为退货类型的[不参与...]退货类型，以客户为维度插入临时表
                            DbArray nodatatype = db.Query(@"
--不参与计算的退货类型(按客户设置)
IF OBJECT_ID('tempdb..#data_ntype')<>0 DROP TABLE #data_ntype;
SELECT a.merchant_id,a.selltype
INTO #data_ntype
FROM dbo.c_bt_noreturn_type AS a
WHERE a.merchant_id = @merchant_id AND a.business_type = '退货类型'

MERGE INTO #data_ntype AS aa
USING
(
    --不参与计算的退货类型(按总设置)
    SELECT @merchant_id AS merchant_id,a.selltype
    FROM dbo.c_bt_noreturn_type AS a
    WHERE a.merchant_id IS NULL AND a.business_type = '退货类型'
) AS bb ON aa.merchant_id = bb.merchant_id AND aa.selltype = bb.selltype
WHEN NOT MATCHED THEN INSERT(merchant_id,selltype)
VALUES(bb.merchant_id,bb.selltype);

IF OBJECT_ID('tempdb..#temp_cloth')<>0 DROP TABLE #temp_cloth;
SELECT bb.id AS clothing_id
INTO #temp_cloth
FROM dbo.b_clothing AS bb (NOLOCK)
INNER JOIN dbo.b_style AS cc (NOLOCK) ON bb.style_id = cc.id
INNER JOIN " + table + @" AS dd ON (dd.st_year = cc.st_year AND dd.st_month = cc.st_month)

IF OBJECT_ID('tempdb..#temp_th')<>0 DROP TABLE #temp_th;
CREATE TABLE #temp_th
(
    sure_date VARCHAR(10),
    spsums DECIMAL(18, 6)
)

--3.审批占用(model_type = 1、2 审批单未结案)
INSERT INTO #temp_th(sure_date,spsums)
SELECT CONVERT(VARCHAR(10), aa.sure_date,126) AS sure_date,SUM(ss.nums * ss.s_price) AS spsums
FROM dbo.u_outindentchk aa (nolock)
INNER JOIN dbo.u_outindentsq sq(nolock) ON aa.cz_id = sq.id
INNER JOIN dbo.u_outindentchksub ss (nolock) ON aa.id = ss.code
INNER JOIN #temp_cloth AS cloth ON ss.clothing_id = cloth.clothing_id
WHERE aa.setmerchant_id = @merchant_id AND aa.sure > 0 AND ISNULL(aa.ov_sure,0) = 0
AND sq.d_type = 0
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = aa.selltype)
AND aa.sure_date >= CONVERT(VARCHAR(10), @begdate, 126) + ' 00:00:00'
GROUP BY CONVERT(VARCHAR(10), aa.sure_date,126)

--本月已退货发货(model_type = 1、2 审批单已结案 已退货发货)
INSERT INTO #temp_th(sure_date,spsums)
SELECT CONVERT(VARCHAR(10), aa.sure_date,126) AS sure_date,SUM(ss.nums*ss.s_price) AS spsums
FROM u_outindentset AS aa (nolock)
INNER JOIN u_outindentchk AS chk(nolock) ON aa.cz_id = chk.id
INNER JOIN u_outindentsq AS sq (nolock) ON chk.cz_id = sq.id
INNER JOIN u_outindentsetsub ss (nolock) ON aa.id = ss.code
INNER JOIN #temp_cloth AS cloth ON ss.clothing_id = cloth.clothing_id
WHERE aa.setmerchant_id = @merchant_id AND aa.sure > 0 AND ISNULL(chk.ov_sure,0) = 1
AND sq.d_type = 0
AND aa.sure_date >= CONVERT(VARCHAR(10), @begdate, 126) + ' 00:00:00'
AND NOT EXISTS(SELECT 1 FROM #data_ntype mm WHERE mm.merchant_id = aa.setmerchant_id AND mm.selltype = chk.selltype)
GROUP BY CONVERT(VARCHAR(10), aa.sure_date,126)

SELECT CONVERT(VARCHAR(10), tt.sure_date,126) AS sure_date,SUM(tt.spsums) AS spsums,CAST(0 AS INT) AS is_calc
FROM #temp_th AS tt
GROUP BY CONVERT(VARCHAR(10), tt.sure_date,126)", new { merchant_id = merchantid, begdate = chkdate.Min(x => x.GetDateTime("begdate")) });
                            #region 按日期额度
                            DateTime begstartdate = new DateTime();
                            DateTime endstartdate = new DateTime();
                            decimal overdatesums = 0;//超出时间范围的值
                            decimal todaycandano = 0;//逐日抵扣
                            string flag_id = "";
                            // Same charging of daily usage into windows, in end-date order, with
                            // the overrun carried forward and negative windows excluded.
                            foreach (var item in chkdate)
                            {
                                if (item.GetDecimal("sums") < 0)
                                {
                                    item.Set("is_calc", 1);
                                    if (Convert.ToDateTime(date.ToString("yyyy-MM-dd")) >= Convert.ToDateTime(item.GetDateTime("begdate").ToString("yyyy-MM-dd")) &&
                                        Convert.ToDateTime(date.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.GetDateTime("enddate").ToString("yyyy-MM-dd")))
                                    {
                                        todaycandano = -1 * item.GetDecimal("sums");
                                    }
                                }
                                else
                                {
                                    if (nodatatype.ToArray().Where(x => x.GetInt32("is_calc") == 0).ToList().Count() > 0)
                                    {
                                        decimal sels = 0;
                                        foreach (var item1 in nodatatype)
                                        {
                                            //时间范围内 且 没有计算过
                                            if (item1.GetDateTime("sure_date") >= item.GetDateTime("begdate") && item1.GetDateTime("sure_date") <= item.GetDateTime("enddate") && item1.GetInt32("is_calc") == 0)
                                            {
                                                sels += item1.GetDecimal("spsums");
                                                item1.Set("is_calc", 1);
                                            }
                                        }
                                        decimal havelast = item.GetDecimal("sums") - sels + overdatesums;//余额
                                        if (item.GetDecimal("sums") > 0)
                                        {
                                            if (havelast < 0)
                                            {
                                                begstartdate = item.GetDateTime("begdate");
                                                endstartdate = item.GetDateTime("enddate");
                                                overdatesums = havelast;
                                                item.Set("is_calc", 1);
                                            }
                                            else
                                            {
                                                overdatesums = 0;
                                                flag_id = item.GetString("id");
                                                item.Set("is_calc", 0);
                                            }
                                            item.Set("sums", havelast);
                                        }
                                    }
                                    else
                                    {
                                        if (overdatesums < 0)
                                        {
                                            //还有后续可占用
                                            if (item.GetDecimal("sums") > 0)
                                            {
                                                item.Set("sums", item.GetDecimal("sums") + overdatesums);//抵扣
                                                if (item.GetDecimal("sums") + overdatesums < 0)
                                                {
                                                    overdatesums = item.GetDecimal("sums");
                                                }
                                                else
                                                {
                                                    overdatesums = 0;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            var i = chkdate.FindIndex(x => x.GetString("id") == flag_id);
                                            if (i > -1)
                                            {
                                                chkdate[i].Set("is_calc", 0);
                                            }
                                        }
                                    }
                                }
                            }
                            // Sums the included windows ending on or after the bill date.
                            foreach (var item in chkdate)
                            {
                                decimal credit1 = item.GetDecimal("sums");
                                //逐日结余
                                if (Convert.ToDateTime(date.ToString("yyyy-MM-dd")) <= Convert.ToDateTime(item.GetDateTime("enddate").ToString("yyyy-MM-dd")) && item.GetInt32("is_calc") == 0)
                                {
                                    credit += credit1;
                                }
                            }
                            // Takes off the negative window covering the bill date, if any.
                            credit = credit - todaycandano;
                            #endregion
                            #endregion
                        }
                        // Per-style check on u_outindentsqsub against the computed credit; any
                        // negative states fails the bill.
                        DbArray items = da.BTCheckOCSumsByRateNew(db, id, merchantid, date.ToString("yyyy-MM-dd"), "u_outindentsqsub", credit, table);
                        DbObject datasym = new DbObject();
                        //退货金额占比的款情况
                        if (items.Count > 0 && items.Where(p => p.GetInt32("states") < 0).Count() > 0)
                        {
                            //审核阻止不再审批
                            if (self.Params.UserType == EnumUserType.Merchant)
                            {
                                // Merchant users get an exception. Others get tag 10005 with the
                                // rows.
                                throw new ResultException("系统控制，可退金额不足或者可退数量超出！");
                            }
                            rt.exists = true;
                            rt.tag = 10005;
                            datasym.Set("items", JsonHelper.ModelToJson<DbArray>(items));
                            rt.data = JsonHelper.ModelToJson<DbObject>(datasym);
                            return rt;
                        }
                    }
                }
            }
            // CheckBoxnum may have set exists and tag 3 earlier; nothing in this method reads
            // exists after it, so rt returns with that result.
            return rt;
        }
        #endregion

        #region 销售拣货单审核
        /// <summary>
        /// 销售拣货单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetSelljh(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            BLRefreshSummary br = new BLRefreshSummary();
            // RefreshSellJh runs before the header read.
            br.RefreshSellJh(db, id);

            DbObject obj = da.getSelljh(db, id);
            string temptable = da.setSelljh(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("merchant_id");
            rt.m_type = getMerchantType(db, rt);
            rt.parentid = obj.GetString("parentid");
            rt.setmerchant_id = obj.GetString("setmerchant_id");

            // Capacity is tested on the receiving depot_id with the header's znums and xpsums.
            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("xpsums"));

            // A positive scale forces d_type to 2 on the header in memory only. The deduction test
            // that follows therefore depends on the scale and the two depot types, not on the
            // stored d_type.
            if (obj.GetDecimal("js_djkj_scale") > decimal.Zero) {
                obj.Set("d_type", 2);
            }
            if (obj.GetInt32("d_type") == 2) {
                if (obj.GetDecimal("js_djkj_scale") > decimal.Zero) {
                    DbObject setdpt = da.getDepotItem(db, obj.GetString("setdepot_id"));
                    if (setdpt.GetInt32("m_type") == 10 || setdpt.GetInt32("m_type") == 20) {
                        DbObject dpt = da.getDepotItem(db, obj.GetString("depot_id"));
                        if (dpt.GetInt32("m_type") == 30 || dpt.GetInt32("m_type") == 50) {
                            rt.djkj_rate = obj.GetDecimal("js_djkj_scale");
                            rt.djsums = rt.spsums * obj.GetDecimal("js_djkj_scale") / 100;
                            //扣减直接算作全开发货
                            rt.spsums = rt.spsums - rt.djsums;
                            //审核的时候使用
                            rt.check_djkj = true;
                        }
                    }
                }
            }

            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);

            // Only the available-stock check runs here; there is no plain stock or reference
            // check.
            CheckkStock(db, rt);
            //检查账户可用量判断
            if (base.self.SystemParams.GetBoolean("P1005007"))
            {
                // Gated on the header spsums, which is the amount before any store deduction.
                if (obj.GetDecimal("spsums") > decimal.Zero)
                {
                    CheckAccountMq(db, rt);
                }
            }
            else
            {
                CheckAccountMq(db, rt);
            }
            return rt;
        } 
        /// <summary>
        /// 销售拣货单审核(部署库存未共享使用)
        /// </summary>
        /// <returns></returns>
        public FormCheckCommon GetSelljh_Custom(DbFactory db, string id,string setdepot_id,string setmerchant_id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            BLRefreshSummary br = new BLRefreshSummary();
            br.RefreshSellJh(db, id);

            DbObject obj = da.getSelljh(db, id);
            string temptable = da.setSelljh(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            rt.spsums = obj.GetDecimal("spsums");
            // The depot and sending merchant under check come from the arguments, not from header
            // columns. The deduction test also reads the argument depot's m_type.
            rt.depot_id = setdepot_id;//代替原来的字段
            rt.merchant_id = obj.GetString("merchant_id");
            rt.m_type = getMerchantType(db, rt);
            rt.parentid = obj.GetString("parentid");
            rt.setmerchant_id = setmerchant_id;//代替原来的字段

            // Unlike GetSelljh, no stock check runs here; only the capacity, box-code and account
            // checks.
            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("xpsums"));

            if (obj.GetDecimal("js_djkj_scale") > decimal.Zero) {
                obj.Set("d_type", 2);
            }
            if (obj.GetInt32("d_type") == 2) {
                if (obj.GetDecimal("js_djkj_scale") > decimal.Zero) {
                    DbObject setdpt = da.getDepotItem(db, setdepot_id);
                    if (setdpt.GetInt32("m_type") == 10 || setdpt.GetInt32("m_type") == 20) {
                        DbObject dpt = da.getDepotItem(db, obj.GetString("depot_id"));
                        if (dpt.GetInt32("m_type") == 30 || dpt.GetInt32("m_type") == 50) {
                            rt.djkj_rate = obj.GetDecimal("js_djkj_scale");
                            rt.djsums = rt.spsums * obj.GetDecimal("js_djkj_scale") / 100;
                            //扣减直接算作全开发货
                            rt.spsums = rt.spsums - rt.djsums;
                            //审核的时候使用
                            rt.check_djkj = true;
                        }
                    }
                }
            }

            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);

            //检查账户可用量判断
            if (base.self.SystemParams.GetBoolean("P1005007"))
            {
                if (obj.GetDecimal("spsums") > decimal.Zero)
                {
                    CheckAccountMq(db, rt);
                }
            }
            else
            {
                CheckAccountMq(db, rt);
            }
            return rt;
        }
        /// <summary>
        /// 检查仓店库存共享 部署库存未共享
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        public bool CheckkStock_Custom(DbFactory db, string depot_id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            //获取订单仓库下所有部署仓店
            DbObject prams = GetdptParams(db, depot_id);
            // Returns the P1017 flag from the depot parameters cached by GetdptParams.
            if (prams.GetBoolean("P1017"))
            {
                return true;
            }
            else
            {
                return false;
            }
        } 
        #endregion
        #region 销售提货单审核
        /// <summary>
        /// 销售提货单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetSellPick(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            BLRefreshSummary br = new BLRefreshSummary();
            // RefreshSell runs before the header is read.
            br.RefreshSell(db, id);


            DbObject obj = da.getSellpick(db, id);
            string temptable = da.setSellpick(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            //检查负数审核
            if (obj.GetInt32("d_type") == 0)
            {
                // Same original-bill rule as the other bills: only d_type 0 with no cz_id, under
                // P1002028.
                if (obj.GetInt64("cz_id") == 0)
                {
                    if (base.self.SystemParams.GetBoolean("P1002028"))
                    {
                        if (da.checkSellsubZero(db, id))
                        {
                            throw new ResultException("系统控制，新增单据明细不允许小于零！");
                        }
                    }
                }
            }

            rt.spsums = obj.GetDecimal("spsums");
            rt.depot_id = obj.GetString("setdepot_id");
            rt.merchant_id = obj.GetString("merchant_id");
            rt.m_type = getMerchantType(db, rt);
            rt.parentid = obj.GetString("parentid");
            rt.setmerchant_id = obj.GetString("setmerchant_id");


            CheckGetdepotMaxStock(db, obj.GetString("depot_id"), obj.GetInt32("znums"), obj.GetDecimal("xpsums"));


            // Unlike the pick list, d_type must already be 2 here for the store deduction to
            // apply.
            if (obj.GetInt32("d_type") == 2) {
                if (obj.GetDecimal("js_djkj_scale") > decimal.Zero) {
                    DbObject setdpt = da.getDepotItem(db, obj.GetString("setdepot_id"));
                    if (setdpt.GetInt32("m_type") == 10 || setdpt.GetInt32("m_type") == 20) {
                        DbObject dpt = da.getDepotItem(db, obj.GetString("depot_id"));
                        if (dpt.GetInt32("m_type") == 30 || dpt.GetInt32("m_type") == 50) {
                            rt.djkj_rate = obj.GetDecimal("js_djkj_scale");
                            rt.djsums = rt.spsums * obj.GetDecimal("js_djkj_scale") / 100;
                            //扣减直接算作全开发货
                            rt.spsums = rt.spsums - rt.djsums;
                            //审核的时候使用
                            rt.check_djkj = true;
                        }
                    }
                }
            }


            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);

            // byref is set only now, after CheckBoxnum has run.
            rt.byref = obj.GetBoolean("byref");
            // The reference path runs the reference and available-stock checks; the other path
            // runs the plain and available-stock checks. Both then run CheckAccountMq, gated by
            // P1005007 on the header spsums.
            if (obj.GetBoolean("byref"))
            {
                CheckRefnum(db, rt);
                CheckkStock(db, rt);
                if (base.self.SystemParams.GetBoolean("P1005007"))
                {
                    if (obj.GetDecimal("spsums") > decimal.Zero)
                    {
                        CheckAccountMq(db, rt);
                    }
                }
                else
                {
                    CheckAccountMq(db, rt);
                }
            }
            else
            {
                CheckpStock(db, rt, true);
                CheckkStock(db, rt);

                if (base.self.SystemParams.GetBoolean("P1005007"))
                {
                    if (obj.GetDecimal("spsums") > decimal.Zero)
                    {
                        CheckAccountMq(db, rt);
                    }
                }
                else
                {
                    CheckAccountMq(db, rt);
                }
            }

            return rt;
        } 
        #endregion
        #region 入库通知单审核
        /// <summary>
        /// 入库通知单审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetIndepot(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            DbObject obj = da.getIndepot(db, id);
            string temptable = da.setIndepotpick(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            // Only byref is copied from the header; depot_id is passed straight to the
            // divisible-stock test.
            rt.byref = obj.GetBoolean("byref");

            /* 检查分类商品是否跟箱码冲突 */
            CheckBoxnum(db, rt);

            //入库通知单明细核对，要求小于防的明细存在情况，单据可审核，暂时用可用量处理，后续需要更改数据处理

            CheckRefIndepotSub(db, rt);

            //入库库分明细判断单据的街明细
            CheckFirstKFStockNa(db, id, obj.GetString("depot_id"), "u_indepotsub");
            // The divisible-stock test on u_indepotsub throws by itself, so it can still stop a
            // bill that reached it with a failing tag from the box or difference checks.
            return rt;
        }

        /// <summary>
        /// Same flow as the plan version, built by InsertIndepotRefSub, and its grid adds an
        /// in_nums column.
        /// </summary>
        private void CheckRefIndepotSub(DbFactory db, FormCheckCommon rt)
        {
            if (rt.byref)
            {
                if (!rt.exists)
                {
                    DAFormCheckCommon da = new DAFormCheckCommon();

                    //入库通知单明细数更新到临时表
                    string tablename = da.InsertIndepotRefSub(db, rt.id);
                    //是否存在差异数量
                    DbObject o = db.QueryItem("select count(*) as n from " + tablename + " where isnull(cy_nums,0) < 0");
                    if (o.GetInt32("n") > 0)
                    {
                        rt.exists = true;
                        rt.tag = 22;
                        rt.temptable = tablename;
                        //删除无差异数据
                        db.Execute("delete from " + tablename + " where isnull(cy_nums,0) = 0;");

                        rt.datafieldslist = getIndepotRefDataFields();
                    }
                }
            }
        }

        /// <summary>
        /// Grid columns for tag 22 on an in-stock bill, adding in_nums at sequence 8.
        /// </summary>
        private List<CloudFieldEntity> getIndepotRefDataFields()
        {
            List<CloudFieldEntity> fields = new List<CloudFieldEntity>();
            fields.AddRange(new CloudFieldEntity[]{
                new CloudFieldEntity(1,"clothingid","款号",100,"","",true,false,0),
                new CloudFieldEntity(2,"styleid","款式编码",80,"","",true,false,0),
                new CloudFieldEntity(3,"style_name","款式名称",90,"","",true,false,0),
                new CloudFieldEntity(4,"colorid","颜色",70,"","",true,false,0),
                new CloudFieldEntity(5,"color_name","颜色名称",90,"","",true,false,0),
                new CloudFieldEntity(6,"sizeid","尺码",70,"","",true,false,0),
                new CloudFieldEntity(7,"plan_nums","通知数量",70,"","SUM",true,false,0),
                new CloudFieldEntity(8,"in_nums","已入库数量",70,"","SUM",true,false,0),
                new CloudFieldEntity(9,"bd_nums","本单数量",70,"","SUM",true,false,0),
                new CloudFieldEntity(10,"cy_nums","差异数量",70,"","SUM",true,false,0)
            });
            return fields;
        }
        #endregion
        #region 出库审核
        /// <summary>
        /// 出库审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormCheckCommon GetOutdepot(DbFactory db, string id)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            DbObject obj = da.getOutdepot(db, id);
            string temptable = da.setOutdepotpick(db, id);

            FormCheckCommon rt = GetDomain(obj, temptable);

            // The outgoing bill checks stock on its own depot_id.
            rt.depot_id = obj.GetString("depot_id");

            //检查分类商品是否跟箱码冲突
            CheckBoxnum(db, rt);

            CheckpStock(db, rt, true);
            CheckkStock(db, rt);

            return rt;
        } 
        #endregion

        #region 帐目锁帐日期
        /// <summary>
        /// 帐目锁帐日期
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <param name="chkdate"></param>
        public void CheckLockzmDate(DbFactory db, string depot_id, DateTime chkdate)
        {
            //直接返回
            if (base.self.Params != null && base.self.Params.Get("states").ToInt32() == 3) {
                // A session whose Params states value is 3 skips the lock-date check entirely.
                return;
            }
            DAFormCheckCommon da = new DAFormCheckCommon();
            DbObject obj = da.checkLockzmDate(db, depot_id, chkdate);
            // Any field returned by the DA means the date falls under a lock. The message names
            // the depot and its lock date.
            if (obj.Count > 0)
            {
                throw new ResultException(string.Format("店铺【{0}】已锁帐，锁帐日期【{1}】，不允许此操作！", obj.GetString("depot_name"), obj.GetString("zmlockdate")));
            }
        } 
        #endregion

        /// <summary>
        /// 仓口状态可使用性
        /// </summary>
        public void CheckDepotNoUse(DbFactory db, string depot_id)
        {
            // A blank depot id is not checked.
            if (string.IsNullOrWhiteSpace(depot_id))
            {
                return;
            }
            // Checks in order: no depot row, states -1, then any states other than 1. Each case is
            // raised through self.ShowRaiseMessage.
            DbObject obj = db.QueryItem("select id,states from b_depot(nolock) where id = @depot_id", new { depot_id = depot_id });
            if (obj.IsEmpty())
            {
                self.ShowRaiseMessage("仓店资料不存在，不允许此操作！");
            }
            if (obj.GetInt32("states") == -1)
            {
                self.ShowRaiseMessage("仓店资料已停用，不允许此操作！");
            }
            if (obj.GetInt32("states") != 1)
            {
                self.ShowRaiseMessage("仓店资料没有启用，不允许此操作！");
            }
        }

        /// <summary>
        /// 盘点日期
        /// </summary>
        public void CheckInventoryDate(DbFactory db, string depot_id, DateTime chkdate)
        {
        }

        /// <summary>
        /// 检查销售退货申请单上线问题
        /// </summary>
        public void CheckOutindentSetControl(DbFactory db, string id, string depot_id)
        {
            // Only a return bill entered without a reference is controlled. If the merchant owning
            // the depot has by_back_control 1 and a parent merchant found by the inner join, the
            // return must go through an application, and this throws.
            if (db.ExistsSql("SELECT TOP 1 1 FROM dbo.u_outindentset WHERE ISNULL(byref,0)=0 AND id=@id"
               , new { id = id }))
            {
                if (db.ExistsSql(@"SELECT a.by_back_control
FROM dbo.b_merchant a
INNER JOIN b_merchant b ON b.id=a.parentid
INNER JOIN dbo.b_depot c ON c.merchant_id=a.id
WHERE c.id=@depot_id AND ISNULL(a.by_back_control,0) = 1;"
                    , new { depot_id = depot_id }))
                {
                    throw new ResultException("已启用退货控制，请通过退货申请单进行退货！");
                }
            }
        }

        /// <summary>
        /// 检查是否低于客户资金预警线
        /// </summary>
        public FormCheckCommon CheckMerchantCert(DbFactory db, string id, int d_type)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            DbObject obj = da.getMerchantCert(db, id);
            string merchant_id = obj.GetString("merchant_id");
            decimal bcye = obj.GetDecimal("bcye");
            DbObject qm = da.getMerchantqmdj(db, merchant_id);//期末冻结余额
            decimal qmdj = qm.GetDecimal("qmdj");
            FormCheckCommon rt = new FormCheckCommon();
            // d_type 1 is a top-up. A negative bcye gives tag 1; a positive bcye gives -1 when
            // qmdj is less than it; bcye 0 leaves the tag as the new object has it. Example: bcye
            // 800 and qmdj 500 give tag -1.
            if (d_type == 1)
            {//充值
                if (bcye < 0)
                {//预收款
                    rt.tag = 1;
                }
                else if (bcye > 0)
                {//普通充值
                    if (qmdj < bcye)  //通过（金额小于 期末冻结余额）
                    {
                        rt.tag = -1;
                    }
                }
                // data carries the frozen closing balance as text in both branches.
                rt.data = qmdj.ToString();
            }
            else
            {//调账
                // Otherwise it is an adjustment. A positive bcye gives tag 1; a zero or negative
                // one gives -1 when qmdj is less than its absolute value. Example: bcye -300 and
                // qmdj 200 give -1.
                if (bcye > 0)
                {//加款
                    rt.tag = 1;
                }
                else
                {//减款
                    if (qmdj < (-1 * bcye))  //通过（金额小于 期末冻结余额）
                    {
                        rt.tag = -1;
                    }
                }
                rt.data = qmdj.ToString();
            }

            return rt;
        }

        /// <summary>
        /// 检查是否低于客户资金预警线（客户账户资金）
        /// </summary>
        public FormCheckCommon CheckMerchantCertAccount(DbFactory db, string id, int d_type)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            DbObject obj = da.getMerchantCert(db, id);
            string merchant_id = obj.GetString("merchant_id");
            decimal bcye = obj.GetDecimal("bcye");
            DbObject qm = da.getMerchantqmAccount(db, merchant_id);//期末余额
            decimal qmye = qm.GetDecimal("qmsums");
            FormCheckCommon rt = new FormCheckCommon();
            // Top-up: a negative bcye gives 1, and a positive bcye gives -1 when qmye is greater
            // than -bcye. Example: bcye 100 and qmye -50 give -50 > -100, so -1.
            if (d_type == 1)
            {//充值
                if (bcye < 0)
                {//预收款
                    rt.tag = 1;
                }
                else if (bcye > 0)
                {//普通充值
                    if (qmye > -1 * bcye)  //通过（金额小于 期末冻结余额）
                    {
                        rt.tag = -1;
                    }
                }
                rt.data = qmye.ToString();
            }
            else
            {//调账
                // Adjustment: -1 whenever qmye exceeds bcye, whatever bcye's sign. Example: qmye
                // 500 and bcye 200 give -1; qmye 100 and bcye 200 leave the tag unchanged.
                if (qmye > bcye)  //通过（金额小于 期末冻结余额）
                {
                    rt.tag = -1;
                }
                rt.data = qmye.ToString();

            }
            return rt;
        }

        /// <summary>
        /// 单据入库是否影响负库存
        /// </summary>
        public bool checkkStockrk(DbFactory db,string id,string depot_id)
        {
            //检查是否是部署存储的
            if (base.self.SystemParams.GetBoolean("P1002114"))
            {
                // Returns false when P1002114 is off, and when it is on but the depot has P1017.
                // Only the remaining case queries the lines.
                DbObject prams = SystemParamsHelper.GetRdsDepotParams(db, depot_id);
                if (prams.GetBoolean("P1017")) {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // True when any inventory line of the bill has nums below zero; a null nums counts as
            // 0.
            string sql = @"
select id from 
u_inventorysub t1
where t1.code = @id and isnull(t1.nums,0) < 0";

            return db.ExistsSql(sql
              , new { id = id });
        }

        public bool checktzStockrk(DbFactory db, string id, string depot_id)
        {
            //检查是否是部署存储的
            if (base.self.SystemParams.GetBoolean("P1002114"))
            {
                DbObject prams = SystemParamsHelper.GetRdsDepotParams(db, depot_id);
                if (prams.GetBoolean("P1017")) {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Nets the bill's quantities per clothing and adds the depot's current k_num, with a
            // missing stock row counting as 0. The result is true when any total goes below zero.
            // Example: k_num 3 and net nums -5 give -2, so true.
            string sql = string.Format(@"
SELECT TOP 1 1 
FROM (
    SELECT a.clothing_id,SUM(a.nums) AS nums
	FROM u_inventorysub a  
	WHERE a.code=@id 
    GROUP BY a.clothing_id
) A
LEFT JOIN dbo.b_stock b ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
WHERE (ISNULL(b.k_num,0)+ISNULL(a.nums,0))<0;");

            return db.ExistsSql(sql
                , new { id = id, depot_id = depot_id });
        }

        //创建domain
        private FormCheckCommon GetDomain(DbObject obj,string temptable)
        {
            // Most Get* methods build their result here. Tags set by the private checks: 1 plain
            // stock, 2 reference quantity, 3 box code, 4 account, 5 available stock, 8 lower
            // limit, 22 in-stock difference grid. The Get* methods add their own larger codes.
            FormCheckCommon rt = new FormCheckCommon(obj, temptable);
            return rt;
        }

        //检查收货地最大库存
        private void CheckGetdepotMaxStock(DbFactory db, string depot_id, int nums,decimal sums)
        {
            // A blank depot id skips the capacity check.
            if (string.IsNullOrWhiteSpace(depot_id))
            {
                return;
            }
            DAFormCheckCommon da = new DAFormCheckCommon();
            //检查下是否是部署数据源
            DbObject prams0 = SystemParamsHelper.GetRdsDepotParams(db, depot_id);
            // The limits apply only when the depot's RDS parameters have P1018 on. The limits come
            // from getDepotParams, and the current stock comes from getDepotKcNums.
            if (prams0.GetBoolean("P1018"))
            {
                DbObject prams1 = da.getDepotParams(db, depot_id);
                DbObject depot = da.getDepotKcNums(db, depot_id);
                // A limit of 0 or less means no limit. Example: p_max_kc_num 100, k_num 80 and a
                // bill of 30 give 110 > 100, so the message is raised.
                if (prams1.GetInt32("p_max_kc_num") > 0)
                {
                    if (nums+depot.GetInt32("k_num") > prams1.GetInt32("p_max_kc_num"))
                    {
                        base.self.ShowRaiseMessage("【店铺参数】收货地超出最大库存数量控制！");
                    }
                }
                // The amount limit works the same way, adding the bill's sums to the depot's
                // k_xpsums.
                if (prams1.GetDecimal("p_max_kc_sum") > 0)
                {
                    if ((sums+depot.GetInt32("k_xpsums")) > prams1.GetInt32("p_max_kc_sum"))
                    {
                        base.self.ShowRaiseMessage("【店铺参数】收货地超出最大库存金额控制！");
                    }
                }
            }
        }

        private int getMerchantType(DbFactory db, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            return da.getMerchantType(db, item.merchant_id);
        }

        private void CheckpStock(DbFactory db, FormCheckCommon item,bool checkKF=true)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            //检查下是否是部署数据源
            DbObject prams0 = GetdptParams(db, item.depot_id);
            // For a depot with P1017, the plain stock test is skipped, and the divisible-stock and
            // shared-stock tests run even when exists is already true. Both throw on failure.
            if (prams0.GetBoolean("P1017"))
            {
                CheckFirstKFStock(db, checkKF, item);
                CheckStockShare(db, item);
            }
            else if (!item.exists)
            {
                // Otherwise the plain test runs only when nothing has failed yet. A shortage sets
                // tag 1 and skips the two further tests.
                item.exists = da.checkpStock(db, item, item.depot_id);
                if (item.exists)
                {
                    item.tag = 1;
                }
                else
                {
                    CheckFirstKFStock(db, checkKF, item);
                    //对应 P1001108

                    CheckStockShare(db, item);
                }
            }
        }
        #region 如果是分货店，必须在可分库存里面扣除
        private void CheckFirstKFStock(DbFactory db, bool checkKF, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            // Needs both the caller's checkKF flag and P1005012. The exception names only the
            // first short row.
            if (checkKF && SystemParamsHelper.GetParams().GetBoolean("P1005012"))
            {
                var err = da.CheckFirstKFStock(db, item, item.depot_id);
                if (err.Count > 0)
                {
                    throw new ResultException(string.Format("仓店{0} {1} 的可分库存不足,商品条码为：{2}",err[0].GetString("depotid"),err[0].GetString("depotname"), err[0].GetString("clothingid")));
                }
            }
        }
        #endregion

        #region 如果是分货店必须在可分库存里面扣除
        /// <summary>
        /// Public form for bills checked by code and table name instead of a FormCheckCommon.
        /// </summary>
        public void CheckFirstKFStockNa(DbFactory db, string code, string depot_id,string tablename)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            if ( SystemParamsHelper.GetParams().GetBoolean("P1005012"))
            {
                var err = da.CheckFirstKFStockNa(db, code, depot_id, tablename);
                if (err.Count > 0)
                {
                    throw new ResultException(string.Format("仓店{0} {1} 的可分库存不足,商品条码为：{2}", err[0].GetString("depotid"), err[0].GetString("depotname"), err[0].GetString("clothingid")));
                }
            }
        } 
        #endregion

        #region 影响分货可分库存控制
        /// <summary>
        /// Under P1005012, blocks a reverse posting that would touch a distributed style's
        /// divisible stock at the depot, naming the first style found.
        /// </summary>
        public void CheckHasFHStyle(DbFactory db, string code, string depot_id, string tablename)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            if (SystemParamsHelper.GetParams().GetBoolean("P1005012"))
            {
                var err = da.CheckHasFHStyle(db, code, depot_id, tablename);
                if (err.Count > 0)
                {
                    throw new ResultException(string.Format("影响分货仓店{0} {1} 的可分库存,不允许反登账。款式编号为：{2}", err[0].GetString("depotid"), err[0].GetString("depotname"), err[0].GetString("styleid")));
                }
            }
        } 
        #endregion
        #region 库存共享
        private void CheckStockShare(DbFactory db, FormCheckCommon item) {
            DAFormCheckCommon da = new DAFormCheckCommon();
            if (base.self.SystemParams.GetBoolean("P1001108")) {
                var err = da.checkStockShare(db, item, item.depot_id);
                // This sets exists only on a shortage. Any shortage throws, and the message lists
                // every SKU that is short.
                item.exists = err.IsEmpty() ? item.exists : true;
                if (!err.IsEmpty()) {
                    StringBuilder sb = new StringBuilder();
                    // string.Format with no arguments leaves the prefix unchanged. Each short SKU
                    // is then appended on its own line, and the whole text is thrown as a plain
                    // Exception.
                    sb.Append(string.Format("共享库存不足,SKU编号：", new object[] { }));
                    foreach (var i in err) {
                        sb.AppendLine(string.Format("{0}",i.GetString("clothingid")));
                    }
                    throw new Exception(sb.ToString());
                }
            }
        } 
        #endregion
        private void CheckkStock(DbFactory db, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            //检查下是否是部署数据源
            DbObject prams0 = GetdptParams(db, item.depot_id);
            // A P1017 depot skips the test. Otherwise it runs only when nothing has failed yet and
            // sets tag 5 on a shortage.
            if (prams0.GetBoolean("P1017")) {
            }
            else if (!item.exists)
            {
                item.exists = da.checkkStock(db, item, item.depot_id);
                if (item.exists)
                {
                    item.tag = 5;
                }
            }
        }

        //检查仓店库存共享 '部署仓店
        private void CheckkStock_Custom(DbFactory db, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();
            //检查下是否是部署数据源
            DbObject prams0 = GetdptParams(db, item.depot_id);
            if (prams0.GetBoolean("P1017"))
            {
            }
            else if (!item.exists)
            {
                // This variant passes the bill id to the DA instead of the depot id, and reports
                // with the same tag 5.
                item.exists = da.CheckkStock_Custom(db, item, item.id);
                if (item.exists)
                {
                    item.tag = 5;
                }
            }
        }

        //检查款式数量是否合法
        private void CheckRefnum(DbFactory db, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            // Runs only for a reference-based bill that has not failed yet; a mismatch sets tag 2.
            if (!item.exists && item.byref)
            {
                item.exists = da.checkRefnum(db, item);
                if (item.exists)
                {
                    item.tag = 2;
                }
            }
        }

        //检查帐户可用量
        private void CheckAccountMq(DbFactory db, FormCheckCommon item)
        {
            // A sale within one merchant is not account-checked. This return also skips the log
            // call.
            if(item.setmerchant_id == item.merchant_id)
            {
                return;
            }
            DAFormCheckCommon da = new DAFormCheckCommon();
            // dj_rate on the u_sell row is reset to 0 before testing, and only an available
            // deduction balance writes a new rate, so other bills keep 0.
            db.Update("u_sell", new { dj_rate = 0d }, new { id = item.id });
            // Only merchants of m_type 30, 50 or 51 are tested, and only when nothing has failed
            // yet.
            if (!item.exists && (item.m_type == 30 || item.m_type == 50 || item.m_type == 51))
            {
                if (base.Params.UserType == EnumUserType.Lord)
                {
                    // A Lord user is checked against the parent merchant's account.
                    item.merchant_id = item.parentid;
                }
                //获取账户频域
                DbObject obj = da.getMerchantSellAcc(db, item.merchant_id);
                item.p_fhsums = obj.GetDecimal("p_fhsums");
                if (item.check_djkj) {
                    // The negated dj_mqye is the balance the store deduction may draw on; a
                    // positive value allows the deduction.
                    decimal dj_mqye = obj.GetDecimal("dj_mqye") * -1;
                    if (dj_mqye > 0) {
                        decimal djsum = item.djsums;
                        // The deduction is capped by that balance, and the rest goes back into
                        // spsums. Example: spsums 9500, djsums 500 and balance 300 give djsums 300
                        // and spsums 9700.
                        if (dj_mqye < djsum) {
                            djsum = dj_mqye;
                            item.spsums = item.spsums + item.djsums - djsum;
                        }
                        item.djsums = djsum;
                        //页面参考字段
                        obj.Add("form_djcysums", dj_mqye - item.djsums);
                        obj.Add("form_djsums", item.djsums);
                        // The rate is the deduction's share of the full amount. Continuing the
                        // example: 300 / (9700 + 300) × 100 = 3, shown as "3.00%" and stored on
                        // u_sell.
                        decimal rate = (djsum / (item.spsums + item.djsums)) * 100;
                        obj.Add("djkj_rate", rate.ToString("F2") + "%");
                        db.Update("u_sell", new { dj_rate = rate }, new { id = item.id });
                    } else {
                        // With no deduction balance, the whole deduction is folded back into
                        // spsums.
                        item.spsums += item.djsums;
                        item.djsums = 0;
                    }
                }
                // Available = negated xj_mqye + p_xysums + p_fhsums. Example: xj_mqye -2000,
                // p_xysums 1000 and p_fhsums 500 give 3500; spsums 3700 then fails with tag 4, and
                // the account figures go into result and data.
                decimal xj_a = obj.GetDecimal("xj_mqye") * -1 + obj.GetDecimal("p_xysums") + obj.GetDecimal("p_fhsums");
                //页面参考字段
                obj.Add("by_sell_acc_check", true);
                obj.Add("form_spsums", item.spsums + item.djsums);
                obj.Add("spsums", item.spsums);
                obj.Add("form_cysums", xj_a - item.spsums);

                if (item.spsums > xj_a)
                {
                    item.exists = true;
                }

                if (item.exists)
                {
                    item.tag = 4;
                    item.result = obj;
                    item.data = JsonHelper.ModelToJson<DbObject>(item.result);
                }
            }
            AddMerchantAccountCheckLog(db, item);
        }

        //检查帐户可用量
        private void CheckAccount(DbFactory db, FormCheckCommon item)
        {
            if (item.setmerchant_id == item.merchant_id)
            {
                return;
            }
            DAFormCheckCommon da = new DAFormCheckCommon();
            // Only merchants of m_type 30, 50 or 51 are tested, and only when nothing has failed
            // yet.
            if (!item.exists && (item.m_type == 30 || item.m_type == 50 || item.m_type == 51))
            {
                //放大两倍金额，通过累计的金额计算
                if (base.Params.UserType == EnumUserType.Lord)
                {
                    // A Lord user is checked against the parent merchant, and either the
                    // available-amount or the deduction-amount test fails the bill.
                    item.merchant_id = item.parentid;

                    bool exitse = da.checkkySums(db, item);

                    bool exitsedj = da.checkdjSums(db, item);

                    item.exists = exitse || exitsedj;
                    // This serializes item.result into data; this method itself does not set
                    // result.
                    item.data = JsonHelper.ModelToJson<DbObject>(item.result);
                }

                // An sa user is checked with the available-amount test only. Other user types keep
                // exists false and get no tag.
                if (base.Params.UserType == EnumUserType.sa)
                {
                    item.exists = da.checkkySums(db, item);
                }

                if (item.exists)
                {
                    item.tag = 4;
                }
            }
            AddMerchantAccountCheckLog(db, item);
        }

        //检查帐户可用量
        private void CheckAccountMsellset(DbFactory db, FormCheckCommon item)
        {
            if (item.setmerchant_id == item.merchant_id)
            {
                return;
            }
            // Nothing is charged when spsums and djsums are both zero or less, so the test is
            // skipped.
            if ((item.spsums <= 0) && (item.djsums <= 0))
            {
                //只是迁移库存 且没有存在典扣的
                return;
            }
            if (!item.exists && (item.m_type == 30 || item.m_type == 50 || item.m_type == 51))
            {
                if (base.Params.UserType == EnumUserType.Lord)
                {
                    item.merchant_id = item.parentid;
                }
                DAFormCheckCommon da = new DAFormCheckCommon();
                // Reads the balances through class_get_merchant_account instead of the DA.
                class_get_merchant_account cmobj = new class_get_merchant_account(db);
                cmobj.Query(item.merchant_id);

                // Available = negated xj_mqye + p_xysums, plus p_pfsums under P1007012. Example:
                // xj_mqye -1000 and p_xysums 500 give 1500; spsums 2000 gives a = 500 > 0, so tag
                // 4.
                decimal xys = -1 * cmobj.xj_mqye + cmobj.p_xysums;
                if (base.self.SystemParams.GetBoolean("P1007012")) {
                    xys += cmobj.p_pfsums;
                }
                decimal a = item.spsums - xys;
                if (a > 0) {
                    item.exists = true;
                    item.tag = 4;
                }
            }
            AddMerchantAccountCheckLog(db, item);
        }

        //检查帐户可用量
        private void CheckAccountQuota(DbFactory db, FormCheckCommon item)
        {
            if (item.setmerchant_id == item.merchant_id)
            {
                return;
            }
            if ((item.spsums <= 0) && (item.djsums <= 0))
            {
                //只是迁移库存 且没有存在典扣的
                return;
            }
            DAFormCheckCommon da = new DAFormCheckCommon();
            // dj_rate on the u_quota row is reset to 0 before testing, even for merchants this
            // check then skips.
            db.Update("u_quota", new { dj_rate = 0d }, new { id = item.id });
            if (!item.exists && (item.m_type == 30 || item.m_type == 50 || item.m_type == 51))
            {
                if (base.Params.UserType == EnumUserType.Lord)
                {
                    item.merchant_id = item.parentid;
                }
                //获取账户频域
                DbObject obj = da.getMerchantQuotaAcc(db, item.merchant_id);
                item.p_fhsums = obj.GetDecimal("p_fhsums");
                item.p_pfsums = obj.GetDecimal("p_pfsums");
                if (item.check_djkj) {
                    // A positive dj_kyye caps the deduction as in CheckAccountMq, and the rest
                    // moves back into spsums. The resulting rate is stored on u_quota.
                    if (obj.GetDecimal("dj_kyye") > 0) {
                        decimal djsum = item.djsums;
                        if (obj.GetDecimal("dj_kyye") < djsum) {
                            djsum = obj.GetDecimal("dj_kyye");
                            item.spsums = item.spsums + item.djsums - djsum;
                        }
                        item.djsums = djsum;
                        //页面参考字段
                        obj.Add("form_djcysums", obj.GetDecimal("dj_kyye") - item.djsums);
                        obj.Add("form_djsums", item.djsums);
                        decimal rate = (djsum / (item.spsums + item.djsums)) * 100;
                        obj.Add("djkj_rate", rate.ToString("F2") + "%");
                        db.Update("u_quota", new { dj_rate = rate }, new { id = item.id });
                    } else {
                        //此时直接计算入开发货
                        item.spsums += item.djsums;
                        item.djsums = 0;
                    }
                }
                //页面参考字段
                obj.Add("form_spsums", item.spsums + item.djsums);
                obj.Add("spsums", item.spsums);
                // form_cysums is the gap between xj_kyye and spsums; any spsums above xj_kyye
                // fails the quota with tag 4.
                obj.Add("form_cysums", obj.GetDecimal("xj_kyye") - item.spsums);

                if (item.spsums > obj.GetDecimal("xj_kyye"))
                {
                    item.exists = true;
                }

                if (item.exists)
                {
                    item.tag = 4;
                    item.result = obj;
                    item.data = JsonHelper.ModelToJson<DbObject>(item.result);
                }
            }
            AddMerchantAccountCheckLog(db, item);
        }
        //检查客户账户可用量（发货包含提货）
        private void CheckAccountMsellplan(DbFactory db, FormCheckCommon item) {
            if (item.setmerchant_id == item.merchant_id) {
                return;
            }
            if ((item.spsums <= 0) && (item.djsums <= 0)) {
                //只是迁移库存 且没有存在典扣的
                return;
            }
            DAFormCheckCommon da = new DAFormCheckCommon();
            if (!item.exists && (item.m_type == 30 || item.m_type == 50 || item.m_type == 51)) {
                if (base.Params.UserType == EnumUserType.Lord) {
                    item.merchant_id = item.parentid;
                }
                //获取账户频域
                DbObject obj = da.getMerchantQuotaAcc(db, item.merchant_id);
                item.p_fhsums = obj.GetDecimal("p_fhsums");
                item.p_pfsums = obj.GetDecimal("p_pfsums");
                //未带参数时  减去了
                if (!base.self.SystemParams.GetBoolean("P1007012")) {
                    decimal xj = obj.GetDecimal("xj_kyye") - item.p_pfsums;
                    obj.Set("xj_kyye", xj);
                    //所有可以认为没有发货
                    item.p_fhsums = 0;
                }
                // Any deduction is folded back into spsums, so notices are tested on the full
                // amount.
                item.spsums += item.djsums;
                item.djsums = 0;

                //页面参考字段
                obj.Add("form_spsums", item.spsums);
                obj.Add("spsums", item.spsums);
                obj.Add("form_cysums", obj.GetDecimal("xj_kyye") - item.spsums);

                if (item.spsums > obj.GetDecimal("xj_kyye")) {
                    item.exists = true;
                }

                if (item.exists) {
                    item.tag = 4;
                    item.result = obj;
                    item.data = JsonHelper.ModelToJson<DbObject>(item.result);
                }
            }
            AddMerchantAccountCheckLog(db, item);
        }
        
        //检查条码是否跟箱码冲突
        private void CheckBoxnum(DbFactory db, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            // Sets exists from the box tests without looking at its earlier value, so it has to
            // run before checks whose failure it would overwrite; the callers here call it before
            // their stock and reference checks. A conflict needs both existsBox and existsBoxnums
            // to be true, and it gives tag 3.
            item.exists = da.existsBox(db, item);
            if (item.exists)
            {
                item.exists = da.existsBoxnums(db, item);

                if (item.exists)
                {
                    item.tag = 3;
                }
            }
        }

        private void CheckIndentbh(DbFactory db, FormCheckCommon item)
        {
            DAFormCheckCommon da = new DAFormCheckCommon();

            if (!item.exists)
            {
                // Runs only when nothing has failed yet, and a positive DA result gives tag 6.
                item.exists = da.checkIndentbh(db, item);

                if (item.exists)
                {
                    item.tag = 6;
                }
            }
        }

        //通过部署数据库库存控制
        private DbObject GetdptParams(DbFactory db, string depot_id) {
            // Cache key built from the session's database name and the depot id, so each database
            // keeps its own depot entries.
            string redis_key = "cloudstore.depot.params:" + base.self.DbNameBase() + ".depot." + depot_id;
            using (RedisHelper redis = new RedisHelper()) {
                // A cached value is returned as it is, so changes to a depot's parameters are not
                // seen until the key expires or is removed.
                if (redis.ExistsKey(redis_key)) {
                    DbObject redis_value = JsonHelper.JsonToDbObject(redis.GetString(redis_key));
                    return redis_value;
                }

                DAFormCheckCommon da = new DAFormCheckCommon();
                DbObject data = da.getdptParams(db, depot_id);
                // A null result is replaced by an empty object, and that empty object is cached
                // too.
                if (data == null) {
                    data = new DbObject();
                }

                // Expiry is 180 × 24 × 60 × 60 = 15,552,000 seconds, which is 180 days.
                redis.Set<string>(redis_key, JsonHelper.AsJson<DbObject>(data), 180 * 24 * 60 * 60);

                return data;
            }
        }

        private void AddMerchantAccountCheckLog(DbFactory db, FormCheckCommon item)
        {

        }
    }
}
