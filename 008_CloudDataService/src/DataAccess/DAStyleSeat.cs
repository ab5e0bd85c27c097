/*
 * Checks whether a style already has a seat in b_seatstylesub and adds seat rows; addItem's cast
 * throws unless db is a DbFactory.
 */
using Cloud.Public;

namespace Cloud.DataService.DataAccess
{
    public class DAStyleSeat
    {
        public bool exists(DbFactory db, string code, string seat_id)
        {
            string p = "select * from b_seatstylesub where code = @code and seat_id = @seat_id;";
            return db.ExistsSql(p, new object[] { new { code, seat_id } });
        }

        public void addItem(DbBase db, object data)
        {
            ((DbFactory)db).Insert("b_seatstylesub", data);
        }
    }
}
