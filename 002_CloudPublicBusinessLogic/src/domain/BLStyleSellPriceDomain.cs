/*
 * Works out a depot's selling price for one style by running a fixed chain of lookups over one
 * DepotStyleSellPrice. GetPrice first picks the price column to use, from the menu id and system
 * parameters. It then calls the step methods in order: temporary adjustment, fix price, the
 * follow-fix price when price_type is 0, merchant discount, brand discount, and finally the style
 * default. Each step runs only while sellprice.exists is false. It replaces sellprice with the
 * object that data access returns, so the first step to leave exists true ends the chain. GetData
 * then exposes six of the resulting price fields as SQL parameters.
 */
using Cloud.Public.DataAccess.domain;
using Cloud.Public.Domain.styleprice;
using System.Text;

namespace Cloud.Public.BusinessLogic.domain
{
    /// <summary>
    /// 款号销售价格计算逻辑
    /// </summary>
    public class BLStyleSellPriceDomain
    {
        /// <summary>
        /// The database factory from the constructor, passed to every data-access lookup in the
        /// chain.
        /// </summary>
        private DbFactory db;
       
        /// <summary>
        /// Supplies the MenuId and SystemParams that GetPrice uses to choose the price column;
        /// other steps also receive it.
        /// </summary>
        private CloudParamEntity param;
        /// <summary>
        /// Replaced by each step that runs, so callers must read it after GetPrice rather than keep
        /// an earlier reference.
        /// </summary>
        public DepotStyleSellPrice sellprice { get; set; }
        /// <summary>
        /// 创建款号销售价(构造函数)
        /// </summary>
        /// <param name="depot_id">仓库编号</param>
        /// <param name="style_id">款号编号</param>
        /// <param name="d_type"></param>
        /// <param name="p">系统参数</param>
        public BLStyleSellPriceDomain(DbFactory _db,string depot_id, string style_id, int d_type, CloudParamEntity p)
        {
            db = _db;
            // Starts from a DepotStyleSellPrice holding only the depot and style; d_type is set on
            // it next and decides in GetPrice whether the chain is skipped.
            sellprice = new DepotStyleSellPrice(depot_id, style_id);
            sellprice.d_type = d_type;
            this.param = p;
        }
        /// <summary>
        /// 获得DbObject格式的销售价，用在Sql中作params
        /// </summary>
        /// <returns></returns>
        public DbObject GetData()
        {
            // This local DbObject hides the db field of the same name inside this method.
            DbObject db = new DbObject();
            db.Add("x_price", this.sellprice.x_price);
            db.Add("j_price", this.sellprice.j_price);
            db.Add("s_price", this.sellprice.s_price);
            db.Add("px_price", this.sellprice.px_price);
            db.Add("k_price", this.sellprice.k_price);
            db.Add("discount", this.sellprice.discount);
            return db;
        }

        /// <summary>
        /// 获得款号计算结果
        /// </summary>
        /// <returns></returns>
        public DepotStyleSellPrice GetPrice()
        {
            // Column used when none of the branches below changes it.
            string price_custom = "px_price";

            int menu = param.MenuId;
            // For these menu ids, system parameter P1008003 decides the column.
            if (menu == 1020113 || menu == 1020114 || menu == 1020117 ||
                    menu == 2001013 || menu == 2001014 ||
                    menu == 3001022 || menu == 3001023 || menu == 3001024)
            {
                string retailStylePriceTemplate = param.SystemParams.GetString("P1008003");
                // Maps the parameter's text to a column; for example "批发原价" selects pj_price. A
                // value not listed keeps px_price.
                switch (retailStylePriceTemplate)
                {
                    case "款式现价": price_custom = "x_price"; break;
                    case "批发现价": price_custom = "px_price"; break;
                    case "款式原价": price_custom = "j_price"; break;
                    case "批发原价": price_custom = "pj_price"; break;
                    case "款式实际成本价": price_custom = "j_cost"; break;
                    case "款式计划成本价": price_custom = "h_cost"; break;
                }
            }
            else if (menu == 1021008 || menu == 1021009 || menu == 3001020 ||
                     menu == 3001021)
            {
                // These menu ids always price from x_price, whatever the system parameters say.
                price_custom = "x_price";
            }
            else
            {
                // On every other menu, P1002052 set to true switches to x_price; otherwise
                // px_price stays.
                bool is_wxxj = param.SystemParams.GetBoolean("P1002052");
                if (is_wxxj == true)
                {
                    price_custom = "x_price";
                }
            }


            // With d_type 9, only the style's default price is looked up and all discount and
            // adjustment steps are skipped.
            if (sellprice.d_type == 9)
            {
                GetDefaultStylePrice(price_custom);
                return sellprice;
            }
            //临时调价生效
            GetPricechangestyTj();
            //跟随Fix价格
            GetFollowFixPrice();
            // Tested after GetFollowFixPrice has run, so it uses the price_type value left by that
            // call and the one before it.
            if (sellprice.price_type == 0)
                GetStyleSellFollowFixPrice();
            //业务员的定价策略
            GetStyleSalesTypeMerchantDiscount(price_custom);

            //品牌折扣
            GetStyleBrandDiscount(price_custom);

            //款号销售价格
            GetDefaultStylePrice(price_custom);
            // Returns the field's current object; if every step left exists false, it carries
            // whatever the last data-access call returned.
            return sellprice;
        }
        /// <summary>
        /// 获取临时调价
        /// </summary>
        private void GetPricechangestyTj()
        {
            //日常折价, 临时调价生效
            if (this.sellprice.exists == false)
            {
                DAStyleSellPriceDomain dap = new DAStyleSellPriceDomain();
                // Each step assigns the returned object to the field, so the later steps and the
                // caller see only that object.
                this.sellprice = dap.getPricechangestyTj(db, this.sellprice);
            }
        }
        /// <summary>
        /// 加载FIX Price
        /// </summary>
        private void GetFollowFixPrice()
        {
            if (this.sellprice.exists == false)
            {
                DAStyleSellPriceDomain dap = new DAStyleSellPriceDomain();
                // Runs only if the temporary adjustment left exists false.
                this.sellprice = dap.getFollowFixPrice(db, this.sellprice);
            }
        }
        /// <summary>
        /// 获得跟随Fix的款号销售价格
        /// </summary>
        private void GetStyleSellFollowFixPrice()
        {
            if (this.sellprice.exists == false)
            {
                DAStyleSellPriceDomain dap = new DAStyleSellPriceDomain();
                // Reached only when price_type is 0 and the earlier steps found no price.
                this.sellprice = dap.getStyleSellFollowFixPrice(db, this.sellprice);
            }
        }
        /// <summary>
        /// 获得品牌的价格
        /// </summary>
        /// <param name="price_custom">价格字段</param>
        private void GetStyleBrandDiscount(string price_custom)
        {
            if (this.sellprice.exists == false)
            {
                DAStyleSellPriceDomain dap = new DAStyleSellPriceDomain();
                // The only step that also receives the system parameters, along with the chosen
                // price column.
                this.sellprice = dap.getStyleBrandDiscount(db, this.sellprice, price_custom, param);
            }
        }
        /// <summary>
        /// 获得业务员的价格
        /// </summary>
        /// <param name="price_custom">价格字段</param>
        private void GetStyleSalesTypeMerchantDiscount(string price_custom)
        {
            if (this.sellprice.exists == false)
            {
                DAStyleSellPriceDomain dap = new DAStyleSellPriceDomain();
                // Runs before the brand step; if it sets exists, no brand discount is looked up.
                this.sellprice = dap.getStyleSalesTypeMerchantDiscount(db, this.sellprice, price_custom);
            }
        }
        /// <summary>
        /// 获得款号默认的价格
        /// </summary>
        /// <param name="price_custom">价格字段</param>
        private void GetDefaultStylePrice(string price_custom)
        {
            if (this.sellprice.exists == false)
            {
                DAStyleSellPriceDomain dap = new DAStyleSellPriceDomain();
                // The final fallback, and the only step used when d_type is 9.
                this.sellprice = dap.getDefaultStylePrice(db, this.sellprice, price_custom);
            }
        }
    }
}
