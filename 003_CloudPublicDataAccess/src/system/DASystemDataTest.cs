/*
 * Returns every column of every row in b_stock_records in one unfiltered query; the db passed in
 * must be a DbFactory or the cast throws InvalidCastException.
 */
using System.Linq;
using Cloud.Public.DataAccess;
using Cloud.Public.Domain;
using Cloud.Public.Entity.enums;



using Cloud.Public.DataAccess.enums;

namespace Cloud.Public.DataAccess.system
{
    public class DASystemDataTest
    {
        public DbArray GetBigData(DbBase db)
        {
            return ((DbFactory)db).Query(@"select * from b_stock_records");
        }
    }
}
