/*
 * Retail price of one clothing item at one depot. It starts as a record that does not yet exist,
 * and its values are filled in through public setters.
 */
using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.styleprice
{
	/// <summary>
	/// 门店服装零售价格
	/// </summary>
    public class DepotStyleRetailPrice : BaseBusiness
    {
		public string depot_id { get; set; } // 店铺编号
		public string clothing_id { get; set; } // 款式ID
		public string style_id { get; set; }
		public string color_id { get; set; }
		public DateTime date { get; set; } // 建立时间
		public decimal j_price { get; set; } // 吊牌价
		public decimal x_price { get; set; } // 标准价
		public decimal discount { get; set; } // 折扣
		public decimal s_price { get; set; } // 零售价
		public bool exists { get; set; } // 记录是否存在

		/// <summary>
		/// Only the two keys are set. exists starts false, date is the local time of construction,
		/// and every price stays zero until assigned. No argument is checked.
		/// </summary>
		public DepotStyleRetailPrice(string depot_id, string clothing_id)
		{
			this.depot_id = depot_id;
			this.clothing_id = clothing_id;
			this.exists = false;
			this.date = DateTime.Now;
		}
    }
}
