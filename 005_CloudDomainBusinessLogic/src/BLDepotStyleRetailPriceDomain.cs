/*
 * Works out the retail price of one clothing item in one depot by trying three price sources in a
 * fixed order. The constructor checks both ids, reads the item's style and color, and builds a
 * single DepotStyleRetailPrice entity that every later step reads and fills in. GetPrice runs the
 * special price, then the fixed-discount price, then the base price. Each step returns at once
 * when the entity's exists flag is already set, so once one source has filled the entity the later
 * ones are skipped. The four price fields are then copied into a DbObject.
 */
using Cloud.Domain.DataAccess;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.Domain.styleprice;

namespace Cloud.Domain.BusinessLogic
{
    /// <summary>
    /// 商品零售价
    /// </summary>
    public class BLDepotStyleRetailPriceDomain:BaseBusiness
    {
        /// <summary>
        /// Connection factory kept for the object's lifetime; every data-access call in this class
        /// goes through it.
        /// </summary>
        private DbFactory db;
        /// <summary>
        /// 商品零售价
        /// </summary>
        private DepotStyleRetailPrice price;
        /// <param name="depot_id">店铺编号</param>
        /// <param name="clothing_id">货号</param>
        public BLDepotStyleRetailPriceDomain(DbFactory db,string depot_id,string clothing_id)
        {
            this.db = db;
            //校验
            this.self.CheckStringParams("店铺编号", depot_id, true, 301);
            // Both ids are checked before GetRetailPrice runs, so the style lookup only ever
            // receives ids that passed these checks.
            this.self.CheckStringParams("货号",clothing_id,true,301);
            // The entity is built once here and changed in place by GetPrice. After a first
            // GetPrice that reaches the base-price step, exists is true, so a second call skips
            // every lookup and returns the same values.
            this.price = this.GetRetailPrice(depot_id, clothing_id);
        }
        public DbObject GetPrice()
        {
            //计算商品零售价
            this.GetStyleColorTjPrice();
            // The order sets priority: a special price beats a fixed-discount price, and either
            // beats the base price, because whichever sets exists first stops the rest.
            this.GetStyleColorFixPrice();
            this.GetStylePrice();
            //输出
            DbObject result = new DbObject();
            result.Add("j_price", this.price.j_price);
            result.Add("x_price", this.price.x_price);
            result.Add("s_price", this.price.s_price);
            result.Add("discount", this.price.discount);
            return result;
        }
        /// <summary>
        /// 表示店铺的相关参数
        /// </summary>
        /// <param name="depot_id"></param>
        /// <param name="clothing_id"></param>
        /// <returns></returns>
        private DepotStyleRetailPrice GetRetailPrice(string depot_id, string clothing_id)  
        {
            DADepotStyleRetailPriceDomain dao = new DADepotStyleRetailPriceDomain();
            DbObject style=dao.getStyleInfo(db, clothing_id);
            DepotStyleRetailPrice entity=new DepotStyleRetailPrice(depot_id, clothing_id);
            // style_id and color_id are carried on the entity that each later price query
            // receives.
            entity.style_id=style.GetString("style_id");
            entity.color_id=style.GetString("color_id");
            return entity;
        }
        /// <summary>
        /// 获取款色特价
        /// </summary>
        private void GetStyleColorTjPrice()
        {
            if (this.price.exists) return;
            DADepotStyleRetailPriceDomain dao = new DADepotStyleRetailPriceDomain();
            DbObject tj_price_info = dao.getStylecolorTjPrice(db, this.price);
            // A non-empty result counts as found. An empty result leaves the entity untouched, so
            // the next source in GetPrice gets its turn.
            bool exists = tj_price_info.Count > 0;
            if (exists)
            {
                price.exists = exists;
                price.j_price = tj_price_info.GetDecimal("j_price");
                price.x_price = tj_price_info.GetDecimal("x_price");
                price.s_price = tj_price_info.GetDecimal("s_price");
                price.discount = tj_price_info.GetDecimal("discount");
            }
        }
        /// <summary>
        /// 获取固定折扣零售价
        /// </summary>
        private void GetStyleColorFixPrice()
        {
            if (this.price.exists) return;
            DADepotStyleRetailPriceDomain dao = new DADepotStyleRetailPriceDomain();
            DbObject fix_price_info = dao.getStyleColorFixPrice(db, this.price);
            bool exists = fix_price_info.Count > 0;
            if (exists) 
            {
                price.exists = exists;
                price.j_price = fix_price_info.GetDecimal("j_price");
                price.x_price = fix_price_info.GetDecimal("x_price");
                price.s_price = fix_price_info.GetDecimal("s_price");
                price.discount = fix_price_info.GetDecimal("discount");
            }
        }
        /// <summary>
        /// 获取基价
        /// </summary>
        private void GetStylePrice()
        {
            if (this.price.exists) return;

            DADepotStyleRetailPriceDomain dao = new DADepotStyleRetailPriceDomain();
            DbObject style_price_info = dao.getStylePriceInfo(db, this.price);
            // This is the last fallback: exists is set true without checking whether any row came
            // back, so the chain always ends here with whatever values the lookup yields.
            price.exists = true;
            price.j_price = style_price_info.GetDecimal("j_price");
            price.x_price = style_price_info.GetDecimal("x_price");
            price.s_price = style_price_info.GetDecimal("s_price");
            price.discount = style_price_info.GetDecimal("discount");
        }
    }
}
