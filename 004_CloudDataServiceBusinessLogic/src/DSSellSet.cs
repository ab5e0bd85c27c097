/*
 * Creates the pick record for a note on demand. SetPick inserts a row keyed by the note id, with
 * sure, chk_sure and get_sure all 0, only when existsSellPick finds none, so repeated calls leave
 * an existing row and its status as they are.
 */
using System;
using Cloud.Public.Entity;
using Cloud.Public;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    public class DSSellSet : Cloud.Public.Entity.BaseBusiness
    {
        public DSSellSet(Cloud.Public.CloudParamEntity p)
        {
            this.self.Params = p;
        }
        public void SetPick(Cloud.Public.DbFactory db, String id)
        {
            DASellSet da = new DASellSet();
            bool e = da.existsSellPick(db, id);

            if (!e)
            {
                da.AddSellPick(db,
                    new
                    {
                        id = id,
                        sure = 0,
                        chk_sure = 0,
                        get_sure = 0,
                        make_user_id_name = this.self.UserName,
                        make_date_time = this.self.GetDate
                    });
            }
        }
    }
}
