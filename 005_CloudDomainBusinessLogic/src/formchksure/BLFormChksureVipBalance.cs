/*
 * Rebate-slip variant of FormChksureBase: it supplies the sub-row check, item loading and update,
 * and relies on the base class for the audit steps. Check does nothing and GetformByInventory
 * always returns false.
 */
using Cloud.Domain.DataAccess.formchksure;
using Cloud.Public;
using Cloud.Public.Domain.business;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.form;

namespace Cloud.Domain.BusinessLogic.formchksure
{
    /// <summary>
    /// 款进宝返利单审核
    /// </summary>
    public class BLFormChksureVipBalance:FormChksureBase
    {
        public BLFormChksureVipBalance(FormChksureEntity entity) : base(entity) { }

        public override void Check(DbFactory db)
        {
        }
        public override bool GetformByInventory(DbFactory db, string depot_id)
        {
            return false;
        }
        public override bool GetformBySub(DbFactory db)
        {
            DAFormChksureVipBalance dao = new DAFormChksureVipBalance();
            // True when the data-access layer finds sub rows for this form id.
            return dao.getformBySub(db,this.id);
        }
        public override DbObject GetItem(DbFactory db)
        {
            return new BLFormSubPublic().VipBalance(db, this.id);
        }
        public override void Update(DbFactory db)
        {
            DAFormChksureVipBalance dao = new DAFormChksureVipBalance();
            // Writes the values from Chksuredata() to this form id.
            dao.update(db, this.Chksuredata(), this.id);
        }
    }
}
