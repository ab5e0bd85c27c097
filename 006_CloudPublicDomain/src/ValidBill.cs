/*
 * Single-line check bill that moves a quantity of one style, colour and size from a sending depot
 * to a receiving depot, along with its prices. The constructor passes every argument through the
 * base class checks before any field is set. All properties are read-only afterwards, so an
 * instance holds only values that went through those checks.
 */
using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// 校验单
	/// </summary>
    public class ValidBill:BaseBusiness
    {
		/// <summary>
		/// 流水号
		/// </summary>
		public string id { get; private set; }
		/// <summary>
		/// 发货仓店铺id
		/// </summary>
		public string setdpt_id { get; private set; }
		/// <summary>
		/// 收货仓店铺id
		/// </summary>
		public string getdpt_id { get; private set; }
		/// <summary>
		/// 单据日期
		/// </summary>
		public DateTime sure_date { get; private set; }
		/// <summary>
		/// 服装款式id
		/// </summary>
		public string style_id { get; private set; }
		/// <summary>
		/// 颜色
		/// </summary>
		public string color_id { get; private set; }
		/// <summary>
		/// 尺码
		/// </summary>
		public string size_id { get; private set; }
		/// <summary>
		/// 调拨数量
		/// </summary>
		public int nums { get; private set; }
		public decimal j_price { get; private set; }
		public decimal x_price { get; private set; }
		public decimal s_price { get; private set; }
		public decimal j_cost { get; private set; }
		public decimal discount { get; private set; }
		public ValidBill(
			string id,
			string setdpt_id,
			string getdpt_id,
			DateTime sure_date,
			string style_id,
			string color_id,
			string size_id,
			int nums,
			decimal j_price,
			decimal x_price,
			decimal s_price,
			decimal j_cost,
			decimal discount)
		{
			// All thirteen arguments are checked with the flag true and the code 301. This differs
			// from RetailMain, where optional values get the flag false.
			base.CheckStringParams("id", id, true, 301);
			base.CheckStringParams("发出方id", setdpt_id, true, 301);
			base.CheckStringParams("收入方id", getdpt_id, true, 301);
			base.CheckDateTimeParams("单据日期", sure_date, true, 301);
			base.CheckStringParams("款式id", style_id, true, 301);
			base.CheckStringParams("颜色id", color_id, true, 301);
			base.CheckStringParams("尺码id", size_id, true, 301);
			base.CheckIntParams("数量", nums, true, 301);
			base.CheckDecimalParams("原价", j_price, true, 301);
			base.CheckDecimalParams("现价", x_price, true, 301);
			base.CheckDecimalParams("结算价", s_price, true, 301);
			base.CheckDecimalParams("成本", j_cost, true, 301);
			base.CheckDecimalParams("折扣", discount, true, 301);

			// Fields are assigned only after every check has been called, in the same order as the
			// parameters.
			this.id = id;
			this.setdpt_id = setdpt_id;
			this.getdpt_id = getdpt_id;
			this.sure_date = sure_date;
			this.style_id = style_id;
			this.color_id = color_id;
			this.size_id = size_id;
			this.nums = nums;
			this.j_price = j_price;
			this.x_price = x_price;
			this.s_price = s_price;
			this.j_cost = j_cost;
			this.discount = discount;
		}
    }
}
