/*
 * Drives a receipt bill whose detail lines are kept in u_indepotsub: copying a header into a new
 * bill, importing item lines, and moving the bill through audit, posting and their reversals. Each
 * state change reloads the header through DAIndepot and runs guard checks that throw
 * ResultException. It then hands the change to BLFormSureDomain.ChkSureIndepot with the matching
 * operation type and logs the header as JSON through LogHelper2. The flags chk_sure and sure fix
 * the order: audit needs both clear, posting needs chk_sure set, cancelling the audit needs sure
 * clear, and cancelling the posting needs both set.
 */
using System;
using System.Text;
using Cloud.Public;
using Cloud.DataService.DataAccess;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.system;
using Cloud.Domain.BusinessLogic;
using Cloud.Domain.BusinessLogic.business;
namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 进销存采购单 业务类
    /// </summary>
    public class DSIndepot : BaseBusiness
    {
        /// <summary>
        /// 传入系统参数
        /// </summary>
        public DSIndepot(CloudParamEntity p)
        {
            this.self.Params = p;
        }
        /// <summary>
        /// 新增采购单
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        public string AddForIndepot(DbFactory db, string old_id)
        {
            // A fresh id is generated for the copy, and the same id is passed to the form-bill
            // numbering below.
            string id = CloudHelper.NewId();
            DAIndepot da = new DAIndepot();
            DbObject obj = da.getItem(db,  old_id);
            
            DASystemFormBill da_formbill = new DASystemFormBill();
            // Copies the descriptive fields of the source header, including its code, but resets
            // chk_sure and sure to 0 and stamps make_date, sure_date and the operator from the
            // current session, so the copy starts unaudited and unposted. btypeid comes from
            // DASystemFormBill for the purchase-order form type, the current user and the new id.
            da.addItem(db, new
            {
                id = id,
                states = obj.GetValue("states"),
                btypeid = da_formbill.GetID(db, EnumFormType.采购单, this.self.UserId, id),
                formid = 9,
                code = obj.GetString("code"),
                d_type = obj.GetValue("d_type"),
                merchant_id = obj.GetValue("merchant_id"),
                depot_id = obj.GetValue("depot_id"),
                supplier_id = obj.GetValue("supplier_id"),
                set_date = obj.GetValue("set_date"),
                get_date = obj.GetValue("get_date"),
                make_date = this.self.GetDate,
                comment = obj.GetValue("comment"),
                chk_sure = 0,
                sure = 0,
                sure_date = this.self.GetDate,
                operator_id = this.self.UserId,
                operator_name = this.self.UserName,
                selltype = obj.GetValue("selltype"),
                salestype = obj.GetValue("salestype"),
            });
            // Returns the new bill's id, not the copied code.
            return id;
        }
        /// <summary>
        /// 采购单导入
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void AddSubForCloth(DbFactory db, DbObject obj, string code)
        {
            // Lines with no item, a blank bill code or a zero quantity are skipped without error;
            // negative quantities are accepted.
            if (obj.IsNullOrEmpty("clothing_id")) { return; }
            if (string.IsNullOrWhiteSpace(code)) { return; }
            if (obj.GetInt32("nums") == 0) { return; }
            DAIndepot da = new DAIndepot();
            // The style code for the line is looked up from the bill code, item and quantity, then
            // stored with the inserted line.
            string style_code = da.getSubClothStyleCode(db, new { code, clothing_id = obj.GetValue("clothing_id"), nums = obj.GetInt32("nums") });
            da.addSubCloth(db, new
            {
                code,
                style_code,
                clothing_id = obj.GetValue("clothing_id"),
                nums = obj.GetInt32("nums"),
            });
        }
        /// <summary>
        /// 采购单导入
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void AddSubForArray(DbFactory db, DbArray arr, string code)
        {
            // Each element goes through the same skip rules, so an entry with a missing item or
            // zero quantity is dropped while the others still import.
            foreach (DbObject obj in arr)
            {
                AddSubForCloth(db, obj, code);
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="db"></param>
        public void Chksure(DbFactory db, string id, DateTime date, string comment = null)
        {
            DAIndepot da = new DAIndepot();
            // The header is loaded once; every later check and the final log entry use this copy,
            // taken before the audit changes anything.
            DbObject obj = da.getItem(db, id);

            //不管是否启用批次分拣模块 入库均需要判断
            if (checkkStockrk(db, id, obj.GetString("depot_id")))
            {
                // The negative-stock test runs whatever the batch-sorting setting is, and blocks
                // the audit when any item would fall below zero in the receiving depot.
                throw new ResultException("目前库存不足！");
            }
            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Audit is allowed only from the fresh state, with chk_sure and sure both 0.
            if (obj.GetInt32("chk_sure") > 0)
            {
                throw new ResultException("单据已审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") > 0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            //P1003019	商品入库单在创建时是否必须参照采购单
            if (this.SystemParams.GetBoolean("P1003019"))
            {
                // With parameter P1003019 on, a bill whose cz_id is not a positive number has no
                // reference and cannot be audited; with it off, cz_id is not checked.
                if (!(obj.GetInt64("cz_id") > 0))
                {
                    throw new ResultException("【参数控制】商品入库单无参照不允许审核！");
                }

            }
            DSFormPublic dsFormPublic = new DSFormPublic();
            // Per its message, a true result means a stock-count bill was audited at this depot
            // after the given audit date.
            if (dsFormPublic.CheckInventory(db, obj.GetString("depot_id"), date))
            {
                throw new ResultException("审核日期之后有盘点单审核，不允许此操作！");
            }
            // The comparison is by calendar day: a lock date of day 11 blocks an audit dated day
            // 10, while a lock date of day 10 does not.
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("depot_id")) > date.Date )
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            
            // A bill with no detail rows is rejected before the cleanup and the domain step.
            if (da.getSubCount(db, id) == 0)
            {
                throw new ResultException("没有单据明细，不允许此操作！");
            }
            
            // The DAIndepot detail cleanup runs after the line count was checked and before the
            // domain audit step.
            da.DeleteInDepotSubByNumsInZero(db, id);
            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            // The domain layer performs the actual state change for the audit type, using the
            // caller's date and comment.
            bll.ChkSureIndepot(EnumFormSureType.审核, id, date, comment);

            // The log stores the header as it was loaded, before the audit, serialised to JSON.
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.审核, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");
        }

        /// <summary>
        /// 登帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Sure(DbFactory db, string id, DateTime date,string comment)
        {
            DAIndepot da = new DAIndepot();
            DbObject obj = da.getItem(db, id);

            //不管是否启用批次分拣模块 入库均需要判断
            if (checkkStockrk(db, id,obj.GetString("depot_id")))
            {
                // The negative-stock test is repeated at posting, against the b_stock quantities
                // as they are at that moment.
                throw new ResultException("目前库存不足！");
            }
            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            // Posting requires an audited, unposted bill.
            if (obj.GetInt32("chk_sure")==0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure")>0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }

            // The posting day may equal the audit day but not precede it: for a bill audited on
            // day 10, posting on day 9 throws and posting on day 10 passes. Times of day are
            // ignored.
            if (obj.GetDateTime("chk_date").Date > date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
            DSFormPublic dsFormPublic = new DSFormPublic();
            if (dsFormPublic.CheckInventory(db, obj.GetString("depot_id"),date))
            {
                throw new ResultException("登帐日期之后有盘点单审核，不允许此操作！");
            }
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("depot_id")) > date.Date )
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            // This is the same domain call as the audit, with the posting operation type.
            bll.ChkSureIndepot(EnumFormSureType.登帐, id,date,comment);
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.登账, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");
        }

        /// <summary>
        /// 反审核
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void UnChksure(DbFactory db, string id)
        {
            DAIndepot da = new DAIndepot();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure")>0)
            {
                throw new ResultException("单据已登帐，不允许此操作！");
            }
            
            // The date comes from the stored chk_date, not from the caller, so the stock-count
            // check covers the period since the original audit.
            DateTime date = obj.GetDateTime("chk_date");
            DSFormPublic dsFormPublic = new DSFormPublic();
            if (dsFormPublic.CheckInventory(db, obj.GetString("depot_id"), date))
            {
                throw new ResultException("审核日期之后有盘点单审核，不允许此操作！");
            }
            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            // Passes the stored audit date and an empty comment to the cancel-audit step.
            bll.ChkSureIndepot(EnumFormSureType.取消审核, id, date, "");

            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.反审, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");
            
        }
        /// <summary>
        /// 取消登帐
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        public void Unsure(DbFactory db, string id)
        {
            DAIndepot da = new DAIndepot();
            DbObject obj = da.getItem(db, id);

            if (obj.IsEmpty())
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
            if (obj.GetInt32("chk_sure") == 0)
            {
                throw new ResultException("单据没有审核，不允许此操作！");
            }
            if (obj.GetInt32("sure") == 0)
            {
                throw new ResultException("单据没有登帐，不允许此操作！");
            }
            // The reversal checks run against the stored sure_date, so a stock count or a depot
            // lock after the original posting day blocks it.
            DateTime date = obj.GetDateTime("sure_date"); 
          
            DSFormPublic dsFormPublic = new DSFormPublic();
            if (dsFormPublic.CheckInventory(db, obj.GetString("depot_id"), date))
            {
                throw new ResultException("登帐日期之后有盘点单审核，不允许此操作！");
            }
            if (dsFormPublic.GetdepotLockDate(db, obj.GetString("depot_id")) > date.Date)
            {
                throw new ResultException("收货地已锁帐，不允许此操作！");
            }
            BLFormCheckCommon blFormCheck = new BLFormCheckCommon(this.self.Params);
            // Runs the shared BLFormCheckCommon check for this bill, its depot and the
            // u_indepotsub detail table, after the date checks and before any state change.
            blFormCheck.CheckHasFHStyle(db, id, obj.GetString("depot_id"), "u_indepotsub");
            
            BLFormSureDomain bll = new BLFormSureDomain(this.self.Params, db);
            bll.ChkSureIndepot(EnumFormSureType.取消登帐, id, date, "");
            LogHelper2.Add(this.self.UserName, this.self.MenuId, EnumLogType2.反登账, id, obj.GetString("code"), date, JsonHelper.ModelToJson(obj), "");
        }

        /// <summary>
        /// 新增方案单据
        /// </summary>
        /// <param name="db">数据库操作对象</param>
        /// <param name="style_data">单据实体</param>
        /// <returns></returns>
        public string AddIndepotStyle(DbFactory db, DbObject style_data)
        {
            DAIndepot da = new DAIndepot();
            string id = style_data.GetString("code");

            return "";
        }
        
        public Cloud.Public.DbObject GetIndepotItem(Cloud.Public.DbFactory db, string id)
        {
            DAIndepot dao = new DAIndepot();

            // Returns the header as DAIndepot gives it, without the state checks the other methods
            // apply.
            Cloud.Public.DbObject item = dao.getItem(db, id);


            return item;
        }

        /// <summary>
        /// 负库存检查
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        private bool checkkStockrk(DbFactory db,string id, string depot_id)
        {
            // Depot-level parameters decide the test: when P1017 (negative stock allowed) is true,
            // the method reports no shortage without querying stock.
            DbObject depot = getdptParams(db, depot_id);
            bool allowed = depot.GetBoolean("P1017");
            //如果允许负库存产生
            if (allowed)
            {
                return false;
            }

            // Sums this bill's detail quantities per item and joins the depot's b_stock row,
            // counting a missing row as 0. A hit needs the net quantity to be negative and stock
            // plus that quantity to be below zero. For example, stock 3 with net -5 gives -2 and
            // matches; net +5 never matches; no stock row with net -1 matches.
            string sql = string.Format(@"SELECT TOP 1 1 
FROM (SELECT a.clothing_id,SUM(a.nums) AS nums
	FROM u_indepotsub a  
	WHERE a.code=@id 
    GROUP BY a.clothing_id) A
LEFT JOIN dbo.b_stock b ON b.depot_id = @depot_id AND a.clothing_id=b.clothing_id
WHERE (ISNULL(b.k_num,0)+ISNULL(a.nums,0))<0 and isnull(a.nums,0)<0;");

            // True means at least one item would go negative, which the callers turn into an
            // insufficient-stock error.
            return db.ExistsSql(sql, new { id, depot_id = depot_id });
        }
        /// <summary>
        /// 取得当前仓库的参数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id"></param>
        /// <returns></returns>
        private DbObject getdptParams(DbFactory db, string depot_id)
        {
           // Reads the depot's paramjson text and parses it into a DbObject, so that parameters
           // such as P1017 can be read by key.
           DbObject dbjson= db.QueryItem("SELECT paramjson FROM dbo.b_depot WHERE id = @depot_id", new { depot_id = depot_id });
           return JsonHelper.JsonToDbObject(dbjson.GetString("paramjson"));
        }

    }
}
