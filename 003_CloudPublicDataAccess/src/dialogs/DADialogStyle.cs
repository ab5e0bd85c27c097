/*
 * Lists the active colours and sizes that a given style is not linked to yet, each row carrying a
 * selection bit that starts at 0; colours are ordered by colorid, sizes by showorder then sizeid.
 */
using System.Data;

namespace Cloud.Public.DataAccess.dialogs
{
    public class DADialogStyle
    {
        /// <summary>
        /// 查询颜色档案
        /// </summary>
        public DataTable QueryColorNot(DbBase db, string style_id)
        {
            // Colours already linked to the style through b_stylesubc are left out; sizes are
            // checked against b_stylesubs in the same way.
            string _sql = @"SELECT CAST(0 AS BIT) AS selection,a.id,a.colorid,a.colorname,a.showorder,a.comment 
FROM dbo.b_color a
WHERE a.id NOT IN(SELECT color_id FROM dbo.b_stylesubc WHERE style_id=@style_id)
    and a.states=1
ORDER BY a.colorid;";
            return db.QueryTable(_sql, new { style_id = style_id });
        }

        /// <summary>
        /// 查询尺寸档案
        /// </summary>
        public DataTable QuerySizeN(DbBase db, string style_id)
        {
            string _sql = @"SELECT CAST(0 AS BIT) AS selection,a.id,a.sizeid,a.sizename,a.showorder,a.comment 
FROM dbo.b_size a
WHERE a.id NOT IN(SELECT size_id FROM dbo.b_stylesubs WHERE style_id=@style_id)
    and a.states=1
ORDER BY a.showorder,a.sizeid;";
            return db.QueryTable(_sql, new { style_id = style_id });
        }

    }
}
