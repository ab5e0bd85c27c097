/*
 * Writes u_order headers and their u_ordersub lines through DbFactory. Each method casts its
 * DbBase argument, so passing any other DbBase subtype throws InvalidCastException.
 */
namespace Cloud.Public.DataAccess.domain
{
    public class DAOrderDomain
    {
        public void add(DbBase db, object data)
        {
            ((DbFactory)db).Insert("u_order", data);
        }

        public void edit(DbBase db, object data, string id)
        {
            ((DbFactory)db).Update("u_order", data, new { id = id });
        }

        public void del(DbBase db, string id)
        {
        }

        /// <summary>
        /// Deletes every sub-line whose code equals the header id.
        /// </summary>
        public void DelSub(DbBase db, string id)
        {
            ((DbFactory)db).Delete("u_ordersub", new { code = id });
        }

        public void addSub(DbBase db, object data)
        {
            ((DbFactory)db).Insert("u_ordersub", data);
        }
    }
}
