/*
 * Rebate-spending audit variant of FormChksureBase, with its own data-access class for the sub-row
 * check and the update. Check is empty and GetformByInventory always returns false.
 */
using Cloud.Domain.DataAccess.formchksure;
using Cloud.Public;
using Cloud.Public.Domain.business;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.form;

namespace Cloud.Domain.BusinessLogic.formchksure
{
    /// <summary>
    /// 款进宝返利消费审核
    /// </summary>
    public class BLFormChksureVipBalanceRecord:FormChksureBase
    {
        public BLFormChksureVipBalanceRecord(FormChksureEntity entity) : base(entity) { }

        public override void Check(DbFactory db)
        {
        }

        public override bool GetformByInventory(DbFactory db, string depot_id)
        {
            return false;
        }

        public override bool GetformBySub(DbFactory db)
        {
            DAFormChksureVipBalanceRecord dao = new DAFormChksureVipBalanceRecord();
            return dao.getformBySub(db,this.id);
        }

        public override DbObject GetItem(DbFactory db)
        {
            // Item rows come from BLFormSubPublic.VipRefBalanceRecord for this id.
            return new BLFormSubPublic().VipRefBalanceRecord(db, this.id);
        }

        public override void Update(DbFactory db)
        {
            DAFormChksureVipBalanceRecord dao = new DAFormChksureVipBalanceRecord();
            // Writes the values from Chksuredata() to this form id.
            dao.update(db, this.Chksuredata(), this.id);
        }
    }
}
