/*
 * Reads and writes an integer status on one row of a caller-named table, matched by id. A flag
 * switches the column from wms_states to wms_states_get.
 */
using System;
using Cloud.Public.Domain;

namespace Cloud.Public.DataAccess.wms
{
    public class DAWms
    {
        public DbObject getwms(DbBase db, String table, String id, Boolean isUSellGet = false)
        {
            if (isUSellGet)
            {
                // isnull makes a null column read as 0; the table name goes in as given, and only
                // id passes through EscapeSql.
                return db.Single(@"select isnull(wms_states_get,0) as wms_states from " + table + "" + @" where id='" + EscapeSql(id) + "'", new { });
            }
            else
            {
                return db.Single(@"select isnull(wms_states,0) as wms_states from " + table + "" + @" where id='" + EscapeSql(id) + "'", new { });
            }
        }

        public void updatewms(DbBase db, String table, String id, int wms_states, int byref,bool isUSellGet=false)
        {
            if (isUSellGet)
            {
                // The status is an int, so it goes in unquoted, and update_date gets the server
                // clock in the same statement.
                db.Execute(@"update " + table + " set update_date=GETDATE(),wms_states_get=" + wms_states + " where id='" +
                           EscapeSql(id) + @"'", new { });
            }
            else
            {
                db.Execute(@"update " + table + " set update_date=GETDATE(),wms_states=" + wms_states + " where id='" +
                           EscapeSql(id) + @"'", new { });
            }
        }

        /// <summary>
        /// Doubling each quote keeps the id inside its literal, so a'b becomes a''b; null stays
        /// null.
        /// </summary>
        private static String EscapeSql(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
