/*
 * Updates plat_usermenu rows by id, either with any given columns or, through editstates, with
 * only the states column.
 */
using Cloud.Public;

namespace Cloud.Plat.DataAccess.DA
{
    public class DAUserMenu
    {
        public void edit(DbFactory db, object data, string id)
        {
            db.Update("plat_usermenu", data, new { id = id });
        }



        public void editstates(DbFactory db, int states, string id)
        {
            db.Update("plat_usermenu", new { states = states }, new { id = id });
        }
    }
}
