/*
 * Reads and writes an integer state on one row of a named table, found by id, using wms_states or,
 * when the flag is set, wms_states_get. Both queries are built as text, with the table name
 * bracket-quoted per dotted part and the id's single quotes doubled.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

using Cloud.Public;

namespace Cloud.DataService.DataAccess.wms
{
    /// <summary>
    /// WMS相关接口
    /// </summary>
    public class DAWms
    {
        /// <summary>
        /// 获取对象状态 即给WMS
        /// </summary>
        public DbObject getwms(DbBase db, string table, string id,bool isUSellGet=false)
        {
            if (isUSellGet == true)
            {
                // Both branches alias the result as wms_states, so callers read one column name,
                // and a null state comes back as 0.
                return db.Single("select isnull(wms_states_get,0) as wms_states from " + QuoteTableName(table) + " where id='" + EscapeLiteral(id) + "'", new DbEmpty());
            }
            else { 
                return db.Single("select isnull(wms_states,0) as wms_states from " + QuoteTableName(table) + " where id='" + EscapeLiteral(id) + "'",new DbEmpty());
            }
        }

        /// <summary>
        /// 更新对象副本表状态
        /// </summary>
        public void updatewms(DbBase db, string table, string id, int wms_states, int byref,bool isUSellGet=false)
        {
             if (isUSellGet == true)
             {
                 // The state is an int, so it is concatenated unquoted, and update_date is stamped
                 // in the same statement.
                 db.Execute("update " + QuoteTableName(table) + " set update_date=GETDATE(),wms_states_get=" + wms_states + " where id='" + EscapeLiteral(id) + "'", new DbEmpty());
             }
             else {
                 db.Execute("update " + QuoteTableName(table) + " set update_date=GETDATE(),wms_states=" + wms_states + " where id='" + EscapeLiteral(id) + "'", new DbEmpty());
             }
        }

        private static string QuoteTableName(string table)
        {
            var builder = new SqlCommandBuilder();
            // For example, "dbo.[orders]" splits into "dbo" and "[orders]", loses its brackets and
            // becomes "[dbo].[orders]".
            return string.Join(".", table.Split('.')
                .Select(part => builder.QuoteIdentifier(part.Trim().TrimStart('[').TrimEnd(']'))));
        }

        private static string EscapeLiteral(string value)
        {
            // A null id becomes an empty literal, and "a'b" becomes "a''b".
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
