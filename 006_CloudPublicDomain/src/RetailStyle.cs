/*
 * Style-level summary row of a retail bill, one per style and settlement price. Its fields are
 * fixed at construction except nums, whose internal setter lets RetailMain add later merged
 * quantities to it.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// 零售单款式表
	/// </summary>
    public class RetailStyle
    {
		public string id { get; private set; }
		/// <summary>
		/// RetailMain的id
		/// </summary>
		public string code { get; private set; }
		public string boxid { get; private set; }
		/// <summary>
		/// 款式
		/// </summary>
		public string style_id { get; private set; }
		/// <summary>
		/// 数量
		/// </summary>
		public int nums { get; internal set; }
		public decimal j_cost { get; private set; }
		public decimal j_price { get; private set; }
		public decimal x_price { get; private set; }
		public decimal discount { get; private set; }
		public decimal s_price { get; private set; }
		public string comment { get; private set; }

		/// <summary>
		/// The prices are those of the first detail line that created the row. boxid is supplied by
		/// the caller.
		/// </summary>
		public RetailStyle(
		string id,
		string code,
		string boxid,
		string style_id,
		int nums,
		decimal j_cost,
		decimal j_price,
		decimal x_price,
		decimal discount,
		decimal s_price,
		string comment)
		{
			this.id = id;
			this.code = code;
			this.boxid = boxid;
			this.style_id = style_id;
			this.nums = nums;
			this.j_cost = j_cost;
			this.j_price = j_price;
			this.x_price = x_price;
			this.discount = discount;
			this.s_price = s_price;
			this.comment = comment;
		}
    }
}
