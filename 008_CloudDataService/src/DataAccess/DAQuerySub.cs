/*
 * Lists the detail lines of one document. Each lister reads a different detail table by code and
 * returns clothing_id, nums and s_price with the clothing's clothingid from b_clothing. The join
 * is inner, so a line whose clothing is missing from b_clothing is left out. The methods that take
 * DbBase cast it to DbFactory, which throws InvalidCastException for any other subtype.
 * queryStyleBoxSub builds a grouped print list for one batch box document.
 */
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 
    /// </summary>
    public class DAQuerySub
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray queryPlanSub(DbFactory db,string code)
        {
            // Returns the lines of u_plansub for the document code.
            return db.Query("SELECT a.clothing_id,b.clothingid,a.nums,a.s_price\r\nFROM dbo.u_plansub AS a\r\nINNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id\r\nWHERE a.code = @code", new { code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray queryMakeSub(DbFactory db, string code)
        {
            // Returns the lines of u_makesub for the document code.
            return db.Query("SELECT a.clothing_id,b.clothingid,a.nums,a.s_price\r\nFROM dbo.u_makesub AS a\r\nINNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id\r\nWHERE a.code = @code", new { code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray queryIndepotSub(DbFactory db, string code)
        {
            // Returns the lines of u_indepotsub for the document code.
            return db.Query("SELECT a.clothing_id,b.clothingid,a.nums,a.s_price\r\nFROM dbo.u_indepotsub AS a\r\nINNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id\r\nWHERE a.code = @code", new { code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray querySellSub(DbBase db, object code)
        {
            // code is taken as object and passed on as the query parameter as it stands.
            return ((DbFactory)db).Query("SELECT a.clothing_id,b.clothingid,a.nums,a.s_price\r\nFROM dbo.u_sellsub AS a\r\nINNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id\r\nWHERE a.code = @code", new { code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray queryOutindentsetSub(DbBase db, string code)
        {
            // Returns the lines of u_outindentsetsub for the document code.
            return ((DbFactory)db).Query("SELECT a.clothing_id,b.clothingid,a.nums,a.s_price\r\nFROM dbo.u_outindentsetsub AS a\r\nINNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id\r\nWHERE a.code = @code", new { code });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="db"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DbArray queryInventorySub(DbBase db, string code)
        {
            // Returns the lines of u_inventorysub for the document code.
            return ((DbFactory)db).Query("SELECT a.clothing_id,b.clothingid,a.nums,a.s_price\r\nFROM dbo.u_inventorysub AS a\r\nINNER JOIN dbo.b_clothing AS b ON a.clothing_id = b.id\r\nWHERE a.code = @code", new { code });
        }

        /// <summary>
        /// 批次条码打印明细
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public DbArray queryStyleBoxSub(DbBase db, string id)
        {
            // Groups by salestype, depot and clothing and sums nums. The other columns use MAX to
            // pick one value per group. Left joins keep lines with missing clothing, style, color
            // or supplier, with those columns null. tz_price strips leading zeros from colorid:
            // zeros become spaces, ltrim drops the leading ones, and the rest turn back to zeros.
            // So 007 becomes 7, 100 stays 100, and 000 becomes an empty string.
            return ((DbFactory)db).Query(@"SELECT a.salestype,a.depot_id,b.clothing_id,MAX(c.clothingid) AS clothingid,MAX(d.styleid) AS styleid,MAX(d.s_name) AS style_name,MAX(g.supplierid) AS supplierid,MAX(g.s_name) AS supplier_name,MAX(e.colorid) AS colorid,MAX(e.colorname) AS color_name,MAX(c.sizeid) AS sizeid,MAX(d.x_price) x_price,SUM(b.nums) AS nums,MAX(
    REPLACE(ltrim(replace(e.colorid,'0',' ')),' ','0')) AS tz_price
FROM dbo.u_stylebox a
INNER JOIN u_styleboxsub b ON a.id = b.code
LEFT JOIN dbo.b_clothing c ON b.clothing_id = c.id
LEFT JOIN dbo.b_style d ON c.style_id = d.id
LEFT JOIN dbo.b_color e ON c.color_id = e.id
LEFT JOIN dbo.b_size f ON c.size_id = f.id
LEFT JOIN dbo.b_supplier g ON g.id=d.supplier_id
WHERE a.id = @id
GROUP BY a.salestype, a.depot_id, b.clothing_id", new { id });
        }
    }
}
