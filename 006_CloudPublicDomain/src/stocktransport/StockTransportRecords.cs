/*
 * Turns one database row into a stock transaction record. The constructor reads named columns from
 * a DbObject, while formtype and io_type come from the caller rather than from the row. Every
 * property has a public setter, so values can be changed after construction.
 */
using System;

namespace Cloud.Public.Domain.stocktransport
{
	/// <summary>
	/// 库存事务记录
	/// </summary>
	public class StockTransportRecords
	{
		public StyleStockTransactionType formtype { get; set; } // 操作类型编码
		public StyleStockTransactionIO io_type { get; set; } // 库存出库或入库
		public string bill_id { get; set; } // 单据编号
		public string cz_id { get; set; } // 操作ID
		public DateTime sure_date { get; set; } // 单据操作日期
		public int? get_sure { get; set; } // 收款确认
		public DateTime getsure_date { get; set; } // 收款确认日期
		public string setdepot_id { get; set; } // 发出方
		public string depot_id { get; set; } // 接受方
		public string clothing_id { get; set; } // 款式ID
		public int? nums { get; set; } // 调拨数量
		public decimal? j_cost { get; set; } // 成本价
		public decimal? j_price { get; set; } // 吊牌价
		public decimal? x_price { get; set; } // 特价，建议零售价
		public decimal? discount { get; set; } // 折扣
		public decimal? s_price { get; set; } // 实际零售价
		public DateTime cr_date { get; set; }
		public string cr_name { get; set; }

		/// <summary>
		/// cr_date and cr_name are not read from the row and keep their defaults. The other columns
		/// are read by these exact names, such as clothing_id and cz_id.
		/// </summary>
		public StockTransportRecords(
			DbObject obj,
		    StyleStockTransactionType formtype,
			StyleStockTransactionIO io_type
			)
		{
			this.formtype = formtype;
			this.io_type = io_type;
			this.bill_id = obj.GetString("bill_id");
			this.cz_id = obj.GetString("cz_id");
			this.sure_date = obj.GetDateTime("sure_date");
			this.get_sure = obj.GetInt32("get_sure");
			this.getsure_date = obj.GetDateTime("getsure_date");
			this.setdepot_id = obj.GetString("setdepot_id");
			this.depot_id = obj.GetString("depot_id");
			this.clothing_id = obj.GetString("clothing_id");
			this.nums = obj.GetInt32("nums");
			this.j_cost = obj.GetDecimal("j_cost");
			this.j_price = obj.GetDecimal("j_price");
			this.x_price = obj.GetDecimal("x_price");
			this.discount = obj.GetDecimal("discount");
			this.s_price = obj.GetDecimal("s_price");
		}
	}
}
