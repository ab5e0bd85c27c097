/*
 * Order-fair indent form variant of FormChksureBase that supplies the form-specific lookups and
 * the update, while the base class drives the audit steps. Check does nothing and
 * GetformByInventory always reports false, so inventory never blocks this form. Chksure, Sure,
 * UnChksure and Unsure first run the base behaviour.
 */
using Cloud.Domain.DataAccess.formchksure;
using Cloud.Public;
using Cloud.Public.Domain.business;
using Cloud.Public.Entity;
using Cloud.Public.BusinessLogic.form;

namespace Cloud.Domain.BusinessLogic.formchksure
{
    /// <summary>
    /// 款进宝订货会订单
    /// </summary>
    public class BLFormChksureIndent:FormChksureBase
    {
        public BLFormChksureIndent(FormChksureEntity entity) : base(entity) { }
        public override bool GetformByref(DbFactory db)
        {
            DAFormChksureIndent dao = new DAFormChksureIndent();
            // Returns whether the form with this id can be found by its reference, as reported by
            // the data-access layer.
            return dao.getFormByref(db,this.id);
        }
        public override DbObject GetItem(DbFactory db)
        {
            // Item rows come from the shared BLFormSubPublic helper's Indent query for this id.
            return new BLFormSubPublic().Indent(db, this.id);
        }
        public override bool GetformByInventory(DbFactory db, string depot_id)
        {
            return false;
        }
        public override bool GetformBySub(DbFactory db)
        {
            DAFormChksureIndent dao = new DAFormChksureIndent();
            // True when sub rows exist for this form id.
            return dao.existsformSub(db, this.id);
        }
        public override void Check(DbFactory db)
        {
            
        }
        public override void Update(DbFactory db)
        {
            DAFormChksureIndent dao = new DAFormChksureIndent();
            // Writes the values from Chksuredata() to the form with this id.
            dao.update(db, this.Chksuredata(), this.id);
        }

        public override void Chksure(DbFactory db)
        {
            base.Chksure(db);
        }
        public override void Sure(DbFactory db)
        {
            base.Sure(db);
            
            CloudParamEntity entity = new CloudParamEntity();
            entity.UserId = this.userid;
            entity.UserName = this.username;
        }
        public override void UnChksure(DbFactory db)
        {
            base.UnChksure(db);
        }
        public override void Unsure(DbFactory db)
        {
            base.Unsure(db);

            CloudParamEntity entity = new CloudParamEntity();
            entity.UserId = this.userid;
            entity.UserName = this.username;
        }

    }
}
