/*
 * One detail line of a retail bill at colour and size level, built only from the values passed to
 * its constructor and read-only afterwards. RetailMain.AddSub gives it a new id and uses the bill
 * id as code. Its style_code is the id of the RetailStyle row it was merged into, which links
 * detail lines back to their style summary.
 */
using Cloud.Public.Entity;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// 零售单明细表
	/// </summary>
    public class RetailSub
    {
		public string id { get; private set; }
		/// <summary>
		/// RetailMain的id
		/// </summary>
		public string code { get; private set; }
		/// <summary>
		/// 款式的唯一编码RetailStyle的id
		/// </summary>
		public string style_code { get; private set; }
		public string style_id { get; private set; }
		public string color_id { get; private set; }
		public string size_id { get; private set; }
		/// <summary>
		/// 数量
		/// </summary>
		public int nums { get; private set; }
		public decimal j_cost { get; private set; }
		public decimal j_price { get; private set; }
		public decimal x_price { get; private set; }
		public decimal sh_price { get; private set; }
		public decimal discount { get; private set; }
		public decimal s_price { get; private set; }
		public string comment { get; private set; }

		/// <summary>
		/// Unlike RetailStyle, this row keeps sh_price and its own quantity, and its nums never
		/// changes after construction.
		/// </summary>
		public RetailSub(
		string id,
		string code,
		string style_code,
		string style_id,
		string color_id,
		string size_id,
		int nums,
		decimal j_cost,
		decimal j_price,
		decimal x_price,
		decimal sh_price,
		decimal discount,
		decimal s_price,
		string comment
		)
		{
			this.id = id;
			this.code = code;
			this.style_code = style_code;
			this.style_id = style_id;
			this.color_id = color_id;
			this.size_id = size_id;
			this.nums = nums;
			this.j_cost = j_cost;
			this.j_price = j_price;
			this.x_price = x_price;
			this.sh_price = sh_price;
			this.discount = discount;
			this.s_price = s_price;
			this.comment = comment;
		}
    }
}
