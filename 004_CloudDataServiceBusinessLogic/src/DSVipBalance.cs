/*
 * Confirms one stored-value balance record in a single call. It runs the form's check and confirm
 * steps, then the account-side step in BLVipAccountDomain, all on the same DbFactory.
 */
using System;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.DataService.DataAccess;
using Cloud.Domain.BusinessLogic.formchksure;
using Cloud.Domain.BusinessLogic;
using Cloud.ALiYun.Entity;
using Cloud.Public.BusinessLogic;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 储值余额
    /// </summary>
    public class DSVipBalance : BaseBusiness
    {
        public DSVipBalance(CloudParamEntity p)
        {
            this.self.Params = p;
        }

        public void ChkAndSure(DbFactory db, string id, DateTime date, string comment = null)
        {
            DbObject o = new DbObject();
            o.Add("id", id);
            o.Add("date", date);
            // A null comment, which is the default, is still added to the DbObject under its key.
            o.Add("comment", comment);
            FormChksureEntity entity = new FormChksureEntity(o);
            // The user id and name come from the current session params, not from the DbObject.
            entity.userid = this.self.UserId;
            entity.username = this.self.UserName;

            BLFormChksureVipBalanceRecord check = new BLFormChksureVipBalanceRecord(entity);
            check.Chksure(db);
            check.Sure(db);

            // The account step gets the same params and record id that the form steps used.
            BLVipAccountDomain bl = new BLVipAccountDomain(this.self.Params);
            bl.VipBalanceRecordSure(db,id);
        }

    }
}
