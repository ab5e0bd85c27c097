/*
 * Looks up a style's selling price for a depot from several sources. Each method fills the passed
 * DepotStyleSellPrice in place and returns the same object. Each method also sets exists to tell
 * the caller whether its source supplied a price. The sources are dated price-change rows, fixed
 * follow prices, the style's own sell-price row, the merchant's brand discount, a sales-type
 * discount, and the style's tag price.
 */
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public.Domain.styleprice;
using System.Data;

namespace Cloud.Public.DataAccess.domain
{
    public class DAStyleSellPriceDomain
    {
        /// <summary>
        /// 获取调价单的价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sellprice"></param>
        /// <returns></returns>
        public DepotStyleSellPrice getPricechangestyTj(DbFactory db, DepotStyleSellPrice sellprice)
        {
            // Only d_type 2 rows whose begdate to enddate range contains sellprice.date count.
            // With no ORDER BY, if several rows match, the query does not decide which one is
            // read.
            string str = @"SELECT j_price,x_price,discount,s_price 
FROM s_followpricesty 
WHERE d_type=2 AND depot_id=@depot_id AND style_id=@style_id and @date between begdate and enddate;";
            DbObject item = db.QueryItem(str, new { sellprice.depot_id, sellprice.style_id, sellprice.date });
             // When no row matched, the price fields keep whatever values the object already had.
             if (item.Count == 0)
            {
                sellprice.exists = false;
            }
             else
             {
                 sellprice.exists = true;
                 sellprice.discount = item.GetDecimal("discount");
                 sellprice.x_price = item.GetDecimal("x_price");
                 sellprice.j_price = item.GetDecimal("j_price");
                 sellprice.s_price = item.GetDecimal("s_price");
             }
             return sellprice;
        }

        /// <summary>
        /// 获取跟价表里面的单品价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sellprice"></param>
        /// <returns></returns>
        public DepotStyleSellPrice getFollowFixPrice(DbFactory db, DepotStyleSellPrice sellprice)
        {
            // Fixed follow price: d_type 1 rows, with no date range check.
            string str = @"SELECT j_price,x_price,discount,s_price 
FROM s_followpricesty 
WHERE d_type=1 AND depot_id=@depot_id AND style_id=@style_id;";
            DbObject item = db.QueryItem(str, new { sellprice.depot_id, sellprice.style_id });
            if (item.Count == 0)
            {
                sellprice.exists = false;
            }
            else
            {
                sellprice.exists = true;
                sellprice.discount = item.GetDecimal("discount");
                sellprice.x_price = item.GetDecimal("x_price");
                sellprice.j_price = item.GetDecimal("j_price");
                sellprice.s_price = item.GetDecimal("s_price");
            }
            return sellprice;
        }

        /// <summary>
        /// 获取款式资料里面的折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sellprice"></param>
        /// <returns></returns>
        public DepotStyleSellPrice getStyleSellFollowFixPrice(DbFactory db, DepotStyleSellPrice sellprice)
        {
            string str = @"SELECT j_price,x_price,discount,s_price 
FROM b_style_sellprice 
WHERE style_id=@style_id;";
            // The query filters by style_id only, so the result does not vary by depot.
            DbObject item = db.QueryItem(str, new { sellprice.depot_id, sellprice.style_id });
            if (item.Count == 0)
            {
                sellprice.exists = false;
            }
            else
            {
                sellprice.exists = true;
                sellprice.discount = item.GetDecimal("discount");
                sellprice.x_price = item.GetDecimal("x_price");
                sellprice.j_price = item.GetDecimal("j_price");
                sellprice.s_price = item.GetDecimal("s_price");
            }
            return sellprice;
        }
        /// <summary>
        /// 获取门店系统品牌折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sellprice"></param>
        /// <returns></returns>
        public DepotStyleSellPrice getStyleBrandDiscount(DbFactory db, DepotStyleSellPrice sellprice,string price_custom,CloudParamEntity param )
        {
            // price_custom names the b_style column used as x_price, so the caller picks the price
            // column. The discount row is reached through the depot's merchant_id and the style's
            // brand_id.
            string str = @"SELECT b." + price_custom + @" AS x_price,b.pj_price AS j_price,
	a.p_dh_dis,a.p_bh_dis,a.p_ph_dis,a.p_dx_dis,a.p_md_dis
FROM dbo.b_merchantdis a,b_style b,b_depot c
WHERE a.code=c.merchant_id AND a.brand_id=b.brand_id
	AND c.id=@depot_id
	AND b.id=@style_id";
            DbObject item = db.QueryItem(str, new { sellprice.depot_id, sellprice.style_id });
            if (item.Count == 0)
            {
                sellprice.exists = false;
            }
            else
            {
                sellprice.exists = true;
                sellprice.x_price = item.GetDecimal("x_price");
                sellprice.j_price = item.GetDecimal("j_price");
                // d_type 0 to 4 picks one of the five discount columns; any other d_type leaves
                // discount as it was on entry.
                switch (sellprice.d_type)
                {
                    case 0:
                        sellprice.discount = item.GetDecimal("p_dh_dis");
                        break;
                    case 1:
                        sellprice.discount = item.GetDecimal("p_bh_dis");
                        break;
                    case 2:
                        sellprice.discount = item.GetDecimal("p_ph_dis");
                        break;
                    case 3:
                        sellprice.discount = item.GetDecimal("p_dx_dis");
                        break;
                    case 4:
                        sellprice.discount = item.GetDecimal("p_md_dis");
                        break;
                }
                // For menu 1022002, system parameter P1007013 overrides the d_type choice when it
                // holds one of the three texts below; any other value keeps the choice made above.
                if (param.MenuId == 1022002)
                {
                    string p1007013 = param.SystemParams.GetString("P1007013");
                    switch (p1007013)
                    {
                        case "订货折扣":
                            sellprice.discount = item.GetDecimal("p_dh_dis");
                            break;
                        case "补货折扣":
                            sellprice.discount = item.GetDecimal("p_bh_dis");
                            break;
                        case "铺货折扣":
                            sellprice.discount = item.GetDecimal("p_ph_dis");
                            break;
                    }

                }
                // A zero discount marks the source as not found, yet s_price is still computed and
                // becomes 0. Example: x_price 200 with discount 0.8 gives s_price 160.
                if (sellprice.discount == 0)
                {
                    sellprice.exists = false;
                }
                sellprice.s_price = sellprice.x_price * sellprice.discount;
            }
            return sellprice;
        }

        /// <summary>
        /// 获取按款式与商家价格类型公司比例折扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sellprice"></param>
        /// <returns></returns>
        public DepotStyleSellPrice getStyleSalesTypeMerchantDiscount(DbFactory db, DepotStyleSellPrice sellprice, string price_custom)
        {
            // The batch holds two SELECTs filtered by today's server date, not by sellprice.date.
            // The price_type 1 rows derive the discount as h_cost times the stored factor over the
            // list price, or use 1 when that price is zero or null. The price_type 0 rows return
            // the stored discount as is. Example: list price 200, h_cost 80 and factor 1.5 give 80
            // * 1.5 / 200 = 0.6 and s_price 120.
            string str = @"
SELECT b." + price_custom + @" AS x_price,b.pj_price AS j_price,
	   CASE WHEN ISNULL(b." + price_custom + @", 0) = 0 THEN 1 ELSE ISNULL(b.h_cost,0) * ISNULL(a.discount, 1) / b." + price_custom + @" END AS discount
FROM dbo.s_followpricedis AS a
INNER JOIN b_style AS b ON a.sales_name = b.st_selltype
INNER JOIN b_depot AS c ON a.merchant_id = c.merchant_id
WHERE a.d_type = 2 AND ISNULL(b.st_selltype,'')<>''
AND CAST(GETDATE() AS DATE) BETWEEN a.begdate AND a.enddate
AND c.id = @depot_id
AND b.id = @style_id
AND ISNULL(a.price_type, 0) = 1;

SELECT b." + price_custom + @" AS x_price,b.pj_price AS j_price,a.discount
FROM dbo.s_followpricedis AS a
INNER JOIN b_style AS b ON a.sales_name = b.st_selltype
INNER JOIN b_depot AS c ON a.merchant_id = c.merchant_id
WHERE a.d_type = 2 AND ISNULL(b.st_selltype,'')<>''
AND CAST(GETDATE() AS DATE) BETWEEN a.begdate AND a.enddate
AND c.id = @depot_id
AND b.id = @style_id
AND ISNULL(a.price_type, 0) = 0;";
            DbObject item = db.QueryItem(str, new { sellprice.depot_id, sellprice.style_id });
            if (item.Count == 0)
            {
                sellprice.exists = false;
            }
            else
            {
                sellprice.exists = true;
                sellprice.x_price = item.GetDecimal("x_price");
                sellprice.j_price = item.GetDecimal("j_price");
                sellprice.discount = item.GetDecimal("discount");
                // As in the brand lookup, a zero discount clears exists while s_price is still
                // set.
                if (sellprice.discount == 0)
                {
                    sellprice.exists = false;
                }
                sellprice.s_price = sellprice.x_price * sellprice.discount;
            }
            return sellprice;
        }

        /// <summary>
        /// 获取默认的吊牌价的价格
        /// </summary>
        /// <param name="db"></param>
        /// <param name="sellprice"></param>
        /// <returns></returns>
        public DepotStyleSellPrice getDefaultStylePrice(DbFactory db, DepotStyleSellPrice sellprice, string price_custom)
        {
            string str = @"SELECT a.j_price,a.x_price,a.px_price,a.k_price
FROM dbo.b_style a
WHERE a.id = @style_id";
            // exists is set true whether or not the style row is found. discount is 1, so s_price
            // equals the tag price x_price.
            DbObject item = db.QueryItem(str, new { sellprice.style_id });
            sellprice.exists = true;
            sellprice.discount = 1;
            sellprice.x_price = item.GetDecimal("x_price");
            sellprice.j_price = item.GetDecimal("j_price");
            sellprice.s_price = item.GetDecimal("x_price");
            sellprice.px_price = item.GetDecimal("px_price");
            sellprice.k_price = item.GetDecimal("k_price");
            return sellprice;
        }
    }
}
