/*
 * Immutable record of one employee's share on a retail bill. Every value is passed to the
 * constructor once, and the private setters keep it fixed afterwards. RetailMain.AddEmp creates it
 * with a fresh id and puts the bill's id into code.
 */
using System;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// 零售单的员工
	/// </summary>
	public class RetailEmploye
	{
		/// <summary>
		/// 流水号
		/// </summary>
		public string id { get; private set; }
		/// <summary>
		/// RetailMain的id
		/// </summary>
		public string code { get; private set; }
		/// <summary>
		/// 结算方式的员工
		/// </summary>
		public string emp_id { get; private set; }
		public string emp_name { get; private set; }
		public decimal sums { get; private set; }
		public string comment { get; private set; }
		public string cr_name { get; private set; }
		public DateTime cr_date { get; private set; }
		public string update_name { get; private set; }
		public DateTime update_date { get; private set; }
		/// <summary>
		/// Stores the arguments exactly as given, with no checks, so null names or a zero sums are
		/// kept.
		/// </summary>
		public RetailEmploye(
			string id,
			string code,
			string emp_id,
			string emp_name,
			decimal sums,
			string comment,
			string cr_name,
			DateTime cr_date,
			string update_name,
			DateTime update_date)
		{
			this.id = id;
			this.code = code;
			this.emp_id = emp_id;
			this.emp_name = emp_name;
			this.sums = sums;
			this.comment = comment;
			this.cr_name = cr_name;
			this.cr_date = cr_date;
			this.update_name = update_name;
			this.update_date = update_date;
		}
	}
}
