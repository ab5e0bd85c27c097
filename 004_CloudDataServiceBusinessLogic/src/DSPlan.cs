/*
 * Writes rows to the u_plan table on the caller's DbFactory. Add inserts the given DbObject, and
 * Edit updates the rows selected by the where object.
 */
using System;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    public class DSPlan : BaseBusiness
    {
        public DSPlan(CloudParamEntity p)
        {
            this.self.Params = p;
        }

        public void Add(DbFactory db, DbObject data)
        {
            db.Insert("u_plan", data);
        }

        public void Edit(DbFactory db, Object data, Object where)
        {
            db.Update("u_plan", data, where);
        }

    }
}
