/*
 * Single-row price lookups for a depot, style and color. getStyleInfo maps a b_clothing id to its
 * style_id and color_id. Two methods read s_followpricestyc by depot, style and color: d_type 2
 * rows must have a begdate to enddate range that covers the date, and d_type 1 rows have no date
 * test. getStylePriceInfo falls back to the b_style prices.
 */
using Cloud.Public;
using Cloud.Public.Domain;
using Cloud.Public.Domain.styleprice;

namespace Cloud.Domain.DataAccess
{
    public class DADepotStyleRetailPriceDomain
    {
        public DbObject getStyleInfo(DbFactory db, string clothing_id)
        {
            string sql = @"select style_id,color_id from b_clothing(nolock) where id =@clothing_id";
            return db.QueryItem(sql, new { clothing_id = clothing_id });
        }

        public DbObject getStylecolorTjPrice(DbFactory db, DepotStyleRetailPrice item)
        {
            // Casting @date to date drops its time part, so a value late on the enddate day still
            // falls within the range.
            string sql = @"select * from s_followpricestyc(nolock) where d_type = 2 and depot_id=@depot_id and style_id=@style_id 
and color_id=@color_id and cast(@date as date) between begdate and enddate;";
            return db.QueryItem(sql, new { depot_id = item.depot_id, style_id = item.style_id, color_id = item.color_id, date = item.date });
        }

        public DbObject getStyleColorFixPrice(DbFactory db, DepotStyleRetailPrice item)
        {
            string sql = @"select * from s_followpricestyc (nolock)
where depot_id=@depot_id and style_id=@style_id 
    and color_id=@color_id and d_type=1;";
            return db.QueryItem(sql, new { depot_id = item.depot_id, style_id = item.style_id, color_id = item.color_id });
        }

        public DbObject getStylePriceInfo(DbFactory db, DepotStyleRetailPrice price)
        {
            // discount is fixed at 1 and s_price copies x_price, so the row has the same shape as
            // a discounted price result.
            string sql = @"select x_price,j_price,1 as discount,x_price as s_price from b_style(nolock) where id=@style_id";
            return db.QueryItem(sql, new { style_id = price.style_id });
        }
    }
}
