/*
 * Sell price record of one style at one depot, created with its two keys and filled in later
 * through public setters.
 */
using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.styleprice
{
	/// <summary>
	/// 门店服装零售价格
	/// </summary>
    public class DepotStyleSellPrice : BaseBusiness
    {
		public string depot_id { get; set; } // 店铺编号
		public string style_id { get; set; }
		public DateTime date { get; set; } // 建立时间
		public decimal j_price { get; set; } // 吊牌价
		public decimal x_price { get; set; } // 标准价
		public decimal px_price { get; set; } // 特价
		public decimal k_price { get; set; } // 专柜价
		public decimal discount { get; set; } // 折扣
		public decimal s_price { get; set; } // 零售价
		public bool exists { get; set; } // 记录是否存在
		public int price_type { get; set; }
		public int d_type { get; set; }

		/// <param name="depot_id">店铺编号</param>
		/// <param name="style_id">服装款式ID</param>
		public DepotStyleSellPrice(string depot_id, string style_id)
		{
			// The keys are assigned before they are checked. After the checks, exists starts
			// false, date is the local construction time, d_type and price_type are 0, and the
			// prices stay zero.
			this.depot_id = depot_id;
			this.style_id = style_id;
			base.CheckStringParams("店铺编号", depot_id, true, 301);
			base.CheckStringParams("款式编号", style_id, true, 301);
			this.exists = false;
			this.date = DateTime.Now;
			this.d_type = 0;
			this.price_type = 0;
		}
    }
}
