/*
 * Passes a DataTable and database handle straight to a fresh DADepotBusinessDomain: Add hands it
 * to update and Del to delete, with no checks or changes made here.
 */
using Cloud.Public.DataAccess.domain;
using Cloud.Public.Entity;
using System.Data;

namespace Cloud.Public.BusinessLogic.domain
{
    public class BLDepotBusinessDomain
    {
        #region 保存
        public void Add(DbFactory db,DataTable data)
        {
            DADepotBusinessDomain da = new DADepotBusinessDomain();
            da.update(db, data);
        }
        #endregion

        #region 删除
        public void Del(DbFactory db,DataTable data)
        {
            DADepotBusinessDomain da = new DADepotBusinessDomain();
            da.delete(db, data);
        }
        #endregion
    }
}
