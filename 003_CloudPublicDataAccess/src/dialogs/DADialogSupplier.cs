/*
 * Returns active suppliers, ordered by supplierid, for which the SQL text from p.GetSupplier(0,
 * "a.id") finds a row with power.selcreate = 1, so that text must define something named power.
 */
using System.Data;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogSupplier
    {
        public DataTable GetSingle(DbBase db, CloudParamEntity p)
        {
            string _sql = string.Format(@"SELECT a.id,a.states,a.supplierid,a.s_name,
	a.helpid,a.st_area,a.st_lx_name,a.st_phone,a.comment
FROM dbo.b_supplier a
WHERE a.states = 1 and exists({0} and power.selcreate = 1)
ORDER BY A.supplierid",p.GetSupplier(0,"a.id"));

            return db.QueryTable(_sql);
        }
    }
}
