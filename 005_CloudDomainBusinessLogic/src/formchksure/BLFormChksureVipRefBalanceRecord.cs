/*
 * Internal FormChksureBase variant for rebate-spending earnings forms, with its own data-access
 * class for the sub-row check and the update. Check is empty and GetformByInventory always returns
 * false.
 */
using Cloud.Domain.DataAccess.formchksure;
using Cloud.Public;
using Cloud.Public.Domain.business;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.form;

namespace Cloud.Domain.BusinessLogic.formchksure
{
    /// <summary>
    /// 返利消费收益审核
    /// </summary>
    internal class BLFormChksureVipRefBalanceRecord:FormChksureBase
    {
        public BLFormChksureVipRefBalanceRecord(FormChksureEntity entity) : base(entity) { }
        public override void Check(DbFactory db)
        {
        }

        public override bool GetformByInventory(DbFactory db, string depot_id)
        {
            return false;
        }

        public override bool GetformBySub(DbFactory db)
        {
            DAFormChksureVipRefBalanceRecord dao = new DAFormChksureVipRefBalanceRecord();
            return dao.getformBySub(db,this.id);
        }

        public override DbObject GetItem(DbFactory db)
        {
            // Item rows come from BLFormSubPublic.VipBalanceRecord for this id.
            return new BLFormSubPublic().VipBalanceRecord(db, this.id);
        }

        public override void Update(DbFactory db)
        {
            DAFormChksureVipRefBalanceRecord dao = new DAFormChksureVipRefBalanceRecord();
            // Writes the values from Chksuredata() to this form id.
            dao.update(db, this.Chksuredata(), this.id);
        }
    }
}
