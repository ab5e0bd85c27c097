/*
 * Writes price-change log rows into CloudLog. AddStr renders one escaped value tuple, and
 * AddRecheckedLog appends the joined tuples after VALUES.
 */
using System;

namespace Cloud.Public.DataAccess.rechecked
{
    public class DAReCheckedLog
    {
        public int AddRecheckedLog(DbBase db, string sql)
        {
            // Each AddStr tuple begins with a comma, so the leading comma must be dropped before
            // the text is passed here.
            return ((DbFactory)db).Execute(@"
INSERT INTO
  CloudLog.dbo.bl_rechedcked_modifyprice_log (
  fromname
, from_id
, code
, sku_id
, original_price
, original_discount
, change_price
, change_discount
, userinfo
, comment
)
VALUES 
" + sql + @"
", new { });
        }

        public string AddStr(string id,string fromname, int from_id, string code, long sku_id, decimal original_price, decimal original_discount, decimal change_price, decimal change_discount, string userinfo, string comment)
        {
            return string.Format(@"
     , (
         '{0}'
       , '{1}'
       , '{2}'
       , '{3}'
       , '{4}'
       , '{5}'
       , '{6}'
       , '{7}'
       , '{8}'
       , '{9}'
       )
", Quote(fromname), from_id, Quote(code), sku_id, original_price , original_discount , change_price , change_discount , Quote(userinfo) , Quote(comment) );
        }

        /// <summary>
        /// Doubles single quotes; a null value renders as an empty quoted string.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
