/*
 * Runs each state change on a business form: approve, post, their reversals, close, reopen, and
 * the receipt-side approve and post with their reversals. Every action follows the same order. It
 * sets states, validates the id (and for most actions the date), and loads the header through the
 * subclass's GetItem. It then checks the header's chk_sure, sure, getchk_sure, get_sure and
 * ov_sure flags, and finally calls the subclass's Check and then Update. Any failed guard throws
 * ResultException with a message, so Update is reached only after every guard passes. Chksuredata
 * builds the column values for the four main actions from the shared id, date, comment and user
 * fields.
 */
using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.business
{
    /// <summary>
    /// A subclass supplies GetItem to load the header, GetformBySub to report whether the form has
    /// detail rows, and Check and Update for its own validation and write. It can override
    /// GetformByref to block reversal of posting.
    /// </summary>
    public abstract class FormChksureBase
    {
        /// <summary>
        /// 业务单据编号
        /// </summary>
        public string id { get; set; }
        
        /// <summary>
        /// 单据确认类型
        /// </summary>
        public EnumFormSureType states{ get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime? date { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 操作用户编号
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 登帐用户名
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 单据头信息
        /// </summary>
        public DbObject header { get; set; }

        /// <summary>
        /// 获取单据信息
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public abstract DbObject GetItem(DbFactory db);

        /// <summary>
        /// 根据盘点表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="depot_id">仓店编号</param>
        /// <returns></returns>
        public abstract bool GetformByInventory(DbFactory db, string depot_id);

        /// <summary>
        /// 是否存在明细
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public abstract bool GetformBySub(DbFactory db);

        /// <summary>
        /// 单据保存前数据检测
        /// </summary>
        /// <param name="db"></param>
        public abstract void Check(DbFactory db);

        /// <summary>
        /// 更新单据数据到数据库
        /// </summary>
        /// <param name="db"></param>
        public abstract void Update(DbFactory db);

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="entity"></param>
        public FormChksureBase(FormChksureEntity entity)
        {
            // states is not copied from the entity; each action sets it first. header stays null
            // until an action loads it, so the val_ properties and guards must not run before
            // GetItem.
            this.id = entity.id;
            this.date = entity.date;
            this.comment = entity.comment;
            this.userid = entity.userid;
            this.username = entity.username;
        }

        /// <summary>
        /// 审核收核登帐
        /// </summary>
        /// <param name="db"></param>
        public virtual void GetChksure(DbFactory db)
        {
            // Receipt approval: the guards require chk_sure, sure, getchk_sure, get_sure and
            // ov_sure all to be 0 on the loaded header.
            this.states = EnumFormSureType.收核审核;
            this.CheckBill();
            this.CheckDate();

            // The header is loaded only after the id and date pass, so a bad request fails without
            // a database read. CheckData then rejects a null or empty header before any flag is
            // read.
            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(true);
            this.CheckSure(true);            
            this.CheckGetChksure(true);
            this.CheckGetSure(true);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 反审收核
        /// </summary>
        /// <param name="db"></param>
        public virtual void GetUnchkSure(DbFactory db) 
        {
            // Reversing receipt approval requires getchk_sure to be set, while chk_sure, sure,
            // get_sure and ov_sure must be 0.
            this.states = EnumFormSureType.收核反审;
            this.CheckBill();
            this.CheckDate();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(true);
            this.CheckSure(true);            
            this.CheckGetChksure(false);
            this.CheckGetSure(true);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 登帐收核
        /// </summary>
        /// <param name="db"></param>
        public virtual void GetSure(DbFactory db)
        {
            // Receipt posting uses the same guard set as reversing receipt approval: getchk_sure
            // must be set and get_sure must still be 0.
            this.states = EnumFormSureType.收核登帐;
            this.CheckBill();
            this.CheckDate();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(true);
            this.CheckSure(true);            
            this.CheckGetChksure(false);
            this.CheckGetSure(true);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 反登收核
        /// </summary>
        /// <param name="db"></param>
        public virtual void GetUnsure(DbFactory db)
        {
            // Reversing receipt posting requires both getchk_sure and get_sure to be set, with
            // chk_sure, sure and ov_sure at 0.
            this.states = EnumFormSureType.收核反登;
            this.CheckBill();
            this.CheckDate();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(true);
            this.CheckSure(true);            
            this.CheckGetChksure(false);
            this.CheckGetSure(false);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="db"></param>
        public virtual void Chksure(DbFactory db)
        {
            // Approval requires chk_sure, sure and ov_sure to be 0. The detail-row query runs only
            // after those pass, and a false result stops with the "no detail" error.
            this.states = EnumFormSureType.审核确认;
            this.CheckBill();
            this.CheckDate();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(true);
            this.CheckSure(true);
            this.CheckOvsure(true);
            this.CheckSub(this.GetformBySub(db));

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 登帐
        /// </summary>
        /// <param name="db"></param>
        public virtual void Sure(DbFactory db)
        {
            // Posting requires chk_sure to be set and sure and ov_sure to be 0. CheckSureDate also
            // reads chk_date, so it must run after the header is loaded.
            this.states = EnumFormSureType.登帐确认;
            this.CheckBill();
            this.CheckDate();


            this.header = this.GetItem(db);
            this.CheckData();
            this.CheckSureDate();

            this.CheckChksure(false);
            this.CheckSure(true);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 反审
        /// </summary>
        /// <param name="db"></param>
        public virtual void UnChksure(DbFactory db)
        {
            // No CheckDate here, so date may be null or in the future for this reversal. It needs
            // chk_sure set, sure and both receipt flags at 0, and the form not closed.
            this.states = EnumFormSureType.反审确认;
            this.CheckBill();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(false);
            this.CheckSure(true);
            this.CheckGetChksure(true);
            this.CheckGetSure(true);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 反登
        /// </summary>
        /// <param name="db"></param>
        public virtual void Unsure(DbFactory db)
        {
            // Reversing posting requires chk_sure and sure both set, both receipt flags at 0 and
            // the form not closed. GetformByref must also return false, which the default
            // implementation always does.
            this.states = EnumFormSureType.反登确认;
            this.CheckBill();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(false);
            this.CheckSure(false);
            this.CheckGetChksure(true);
            this.CheckGetSure(true);
            this.CheckOvsure(true);
            this.CheckczBill(this.GetformByref(db));

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 结案
        /// </summary>
        /// <param name="db"></param>
        public virtual void OvSure(DbFactory db)
        {
            // Closing requires the form to be approved and posted and not yet closed. The date is
            // not validated.
            this.states = EnumFormSureType.结案确认;
            this.CheckBill();

            this.header = this.GetItem(db);

            this.CheckData();
            this.CheckChksure(false);
            this.CheckSure(false);
            this.CheckOvsure(true);

            this.Check(db);
            this.Update(db);

        }

        /// <summary>
        /// 反结
        /// </summary>
        /// <param name="db"></param>
        public virtual void OvUnsure(DbFactory db)
        {
            // Reopening requires chk_sure, sure and ov_sure all set.
            this.states = EnumFormSureType.反结确认;

            this.CheckBill();

            this.header = this.GetItem(db);
            
            this.CheckData();
            this.CheckChksure(false);
            this.CheckSure(false);
            this.CheckOvsure(false);

            this.Check(db);
            this.Update(db);
        }

        /// <summary>
        /// 业务领用单据是否被参照
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public virtual bool GetformByref(DbFactory db)
        {
            // The base class reports "not referenced", so CheckczBill never blocks Unsure unless a
            // subclass overrides this.
            return false;
        }

        #region 私有变量语句

        /// <summary>
        /// 审核数据
        /// </summary>
        /// <returns></returns>
        public DbObject Chksuredata()
        {
            // Builds column values for approve, post, reverse approval and reverse posting only;
            // any other state returns an empty object. The states column goes to 1, 2, 0 and 1
            // respectively, so reversing a posting drops the form back to the approved state 1.
            // The reversals clear the flag and record the acting user but leave the earlier date
            // and comment columns untouched.
            DbObject entity = new DbObject();

            if (this.states == EnumFormSureType.审核确认)
            {
                entity.Add("states", 1);
                entity.Add("chk_sure", 1);
                entity.Add("chk_date", this.date);
                entity.Add("chk_comment", this.comment);
                entity.Add("chk_user", this.userid);
                entity.Add("chk_name", this.username);
            }

            if (this.states == EnumFormSureType.登帐确认)
            {
                entity.Add("states", 2);
                entity.Add("sure", 1);
                entity.Add("sure_date", this.date);
                entity.Add("sure_comment", this.comment);
                entity.Add("sure_user", this.userid);
                entity.Add("sure_name", this.username);
            }

            if (this.states == EnumFormSureType.反审确认)
            {
                entity.Add("states", 0);
                entity.Add("chk_sure", 0);
                entity.Add("chk_user", this.userid);
                entity.Add("chk_name", this.username);
            }

            if (this.states == EnumFormSureType.反登确认)
            {
                entity.Add("states", 1);
                entity.Add("sure", 0);
                entity.Add("sure_user", this.userid);
                entity.Add("sure_name", this.username);
            }

            return entity;
        }

        /// <summary>
        /// The five val_ properties read integer flags from the loaded header and assume header is
        /// non-null.
        /// </summary>
        private int val_chksure
        {
            get
            {
                return this.header.GetInt32("chk_sure");
            }
        }

        private int val_sure
        {
            get
            {
                return this.header.GetInt32("sure");
            }
        }

        private int val_getchk_sure
        {
            get
            {
                return this.header.GetInt32("getchk_sure");
            }
        }

        private int val_get_sure
        {
            get
            {
                return this.header.GetInt32("get_sure");
            }            
        }

        private int val_get_ovsure
        {
            get
            {
                // Reads ov_sure, the close flag that CheckOvsure tests.
                return this.header.GetInt32("ov_sure");
            }
        }

        private void CheckBill()
        {
            // Null, empty and whitespace-only ids are all rejected before anything is loaded.
            if (string.IsNullOrWhiteSpace(this.id))
            {
                throw new ResultException("单据编号不能为空，不允许此操作！");
            }
        }

        /// <summary>
        /// Compares calendar days only. Posting on the same day as approval passes; posting dated
        /// the day before approval throws. date.Value is safe here only because Sure runs CheckDate
        /// first.
        /// </summary>
        private void CheckSureDate()
        {
            DateTime chk_date = this.header.GetDateTime("chk_date");
            if (this.date.Value.Date < chk_date.Date)
            {
                throw new ResultException("登帐日期不能小于审核日期，不允许此操作！");
            }
        }

        /// <summary>
        /// The date is required and may not be later than the server's current day. Times are
        /// ignored, so any time today passes.
        /// </summary>
        private void CheckDate()
        {
            if (!this.date.HasValue)
            {
                throw new ResultException("日期不能为空，不允许此操作！");
            }

            if (DateTime.Now.Date < this.date.Value.Date)
            {
                throw new ResultException("审核登帐日期大于服务器日期，不允许此操作！");
            }
        }

        /// <summary>
        /// A null header and a header with no fields both mean the form was not found.
        /// </summary>
        private void CheckData()
        {
            if (this.header == null)
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }

            if (this.header.Count == 0)
            {
                throw new ResultException("单据不存在，不允许此操作！");
            }
        }

        /// <summary>
        /// With b true the flag must be 0 (not yet approved); with b false it must be non-zero.
        /// CheckSure, CheckGetChksure, CheckOvsure and CheckGetSure follow the same pattern for
        /// their own flags.
        /// </summary>
        private void CheckChksure(bool b = true)
        {
            if (b)
            {
                if (this.val_chksure > 0)
                {
                    throw new ResultException("单据已审核，不允许此操作！");
                }
            }
            else
            {
                if (this.val_chksure == 0)
                {
                    throw new ResultException("单据没有审核，不允许此操作！");
                }
            }
        }

        private void CheckSure(bool b = true)
        {
            if (b)
            {
                if (this.val_sure > 0)
                {
                    throw new ResultException("单据已登帐，不允许此操作！");
                }
            }
            else
            {
                if (this.val_sure == 0)
                {
                    throw new ResultException("单据没有登帐，不允许此操作！");
                }
            }
        }

        private void CheckGetChksure(bool b = true)
        {
            if (b)
            {
                if (this.val_getchk_sure > 0)
                {
                    throw new ResultException("单据收货已审核，不允许此操作！");
                }
            }
            else
            {
                if (this.val_getchk_sure == 0)
                {
                    throw new ResultException("单据没有收货审核，不允许此操作！");
                }
            }
        }

        private void CheckOvsure(bool b = true)
        {
            if (b)
            {
                if (this.val_get_ovsure > 0)
                {
                    throw new ResultException("单据已结案，不允许此操作！");
                }
            }
            else
            {
                if (this.val_get_ovsure == 0)
                {
                    throw new ResultException("单据没有结案，不允许此操作！");
                }
            }
        }
       
        private void CheckGetSure(bool b = true)
        {
            if (b)
            {
                if (this.val_get_sure > 0)
                {
                    throw new ResultException("单据收货已登帐，不允许此操作！");
                }
            }
            else
            {
                if (this.val_get_sure == 0)
                {
                    throw new ResultException("单据没有收货登帐，不允许此操作！");
                }
            }
        }

        /// <summary>
        /// Throws when the form is reported as referenced by another form.
        /// </summary>
        private void CheckczBill(bool b)
        {
            if (b)
            {
                throw new ResultException("单据已被参照，不允许此操作！");
            }
        }

        private void CheckInventory(bool b)
        {
            if (b)
            {
                throw new ResultException("登帐日期后存在盘点单，不允许此操作！");
            }
        }

        /// <summary>
        /// Throws when the form has no detail rows.
        /// </summary>
        private void CheckSub(bool b)
        {
            if (!b)
            {
                throw new ResultException("业务单据没有明细，不允许此操作！");
            }
        }
        #endregion
    }
}
