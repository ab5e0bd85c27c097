/*
 * Immutable payment-method line of a retail bill, set once through the constructor and read-only
 * afterwards. RetailMain.AddSkfs creates it with a new id, puts the bill id in code and the chosen
 * method in skfs_id.
 */
using System;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// 零售单的结算方式
	/// </summary>
    public class RetailSkfs
    {
		public string id { get; private set; }
		/// <summary>
		/// RetailMain的id
		/// </summary>
		public string code { get; private set; }
		/// <summary>
		/// 结算方式
		/// </summary>
		public string skfs_id { get; private set; }
		public decimal sums { get; private set; }
		public string st_cur { get; private set; }
		public string st_number { get; private set; }
		public string st_order { get; private set; }
		public string conmment { get; private set; }
		public string cr_name { get; private set; }
		public DateTime cr_date { get; private set; }
		public string update_name { get; private set; }
		public DateTime update_date { get; private set; }
		/// <summary>
		/// Copies each argument unchanged and validates nothing, so null identifiers or a negative
		/// sums are stored as given.
		/// </summary>
		public RetailSkfs(
			string id,
			string code,
			string skfs_id,
			decimal sums,
			string st_cur,
			string st_number,
			string st_order,
			string conmment,
			string cr_name,
			DateTime cr_date,
			string update_name,
			DateTime update_date)
		{
			this.id = id;
			this.code = code;
			this.skfs_id = skfs_id;
			this.sums = sums;
			this.st_cur = st_cur;
			this.st_number = st_number;
			this.st_order = st_order;
			this.conmment = conmment;
			this.cr_name = cr_name;
			this.cr_date = cr_date;
			this.update_name = update_name;
			this.update_date = update_date;
		}
    }
}
