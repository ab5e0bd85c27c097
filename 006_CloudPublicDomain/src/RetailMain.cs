/*
 * Builds a retail bill in memory. The constructor checks and stores the header, then AddSub,
 * AddSkfs and AddEmp append detail, payment and employee rows, each carrying a new id and the bill
 * id. AddSub goes through AddStyle, which keeps running quantity and amount totals on the header
 * and merges detail lines into one style row per style and settlement price. Header totals reflect
 * only lines added through AddSub, since nothing else updates the private running sums. The
 * constructor must run first because it creates the four lists the add methods write to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// 零售单主表
	/// 金额部分为“实际金额”
	/// </summary>
    public class RetailMain : BaseBusiness
    {
		/// <summary>
		/// 单据编号
		/// </summary>
		public string id { get; private set; }
		public string states { get; private set; }
		public string code { get; private set; }
		public string bill { get; private set; }
		public string selltype { get; private set; }
		public string d_type { get; private set; }
		public string depot_id { get; private set; }
		public string merchant_id { get; private set; }
		public string vip_id { get; private set; }
		public DateTime set_date { get; private set; }
		public int znums { get; private set; }
		public decimal spsums { get; private set; }
		public decimal xpsums { get; private set; }
		public decimal jcsums { get; private set; }
		public decimal jpsums { get; private set; }
		public DateTime crdate { get; private set; }
		public string chk_sure { get; private set; }
		public string chk_date { get; private set; }
		public string chk_user { get; private set; }
		public string chk_name { get; private set; }
		public string chk_comment { get; private set; }
		public string sure { get; private set; }
		public DateTime sure_date { get; private set; }
		public string sure_user { get; private set; }
		public string sure_name { get; private set; }
		public string sure_comment { get; private set; }
		public DateTime cr_date { get; private set; }
		public string cr_user { get; private set; }
		public string cr_name { get; private set; }
		public DateTime update_name { get; private set; }
		public DateTime update_date { get; private set; }
		public string retail_class { get; private set; }
		public string retail_weather { get; private set; }
		public string retail_temperature { get; private set; }
		public string retail_receipt { get; private set; }
		public string retail_card { get; private set; }
		public string comment { get; private set; }
		public decimal yssums { get; private set; }
		public decimal xjsums { get; private set; }
		public decimal shsums { get; private set; }
		public decimal odsums { get; private set; }

		/// <summary>
		/// Child collections are created empty in the constructor and filled through the Add
		/// methods. Callers receive the list objects themselves through IList.
		/// </summary>
		public IList<RetailSub> RetailSub { get; private set; }
		public IList<RetailStyle> RetailStyle { get; private set; }
		public IList<RetailSkfs> RetailSkfs { get; private set; }
		public IList<RetailEmploye> RetailEmploye { get; private set; }

		/// <summary>
		/// Running totals behind znums, spsums, xpsums, jcsums and jpsums. They start at zero, so a
		/// bill with no AddSub call reports every total as zero.
		/// </summary>
		private int cal_znums = 0;
		private decimal cal_spsums = 0;
		private decimal cal_xpsums = 0;
		private decimal cal_jcsums = 0;
		private decimal cal_jpsums = 0;

		public RetailMain(
			string id,
			string depot_id,
			string merchant_id,
			string vip_id,
			DateTime set_date,
			DateTime crdate, 
			decimal yssums,
			decimal xjsums,
			decimal shsums,
			decimal odsums
			)
		{
			// Every argument is checked before any field or list is set, and the code 301 is
			// passed to each check. Only vip_id, crdate and the four amounts get the flag false.
			base.CheckStringParams("id", id, true, 301);
			base.CheckStringParams("仓店id", depot_id, true, 301);
			base.CheckStringParams("机构id", merchant_id, true, 301);
			base.CheckStringParams("vipid", vip_id, false, 301);
			base.CheckDateTimeParams("销售日期", set_date, true, 301);
			base.CheckDateTimeParams("制单日期", crdate, false, 301);
			base.CheckDecimalParams("应收金额", yssums, false, 301);
			base.CheckDecimalParams("现金金额", xjsums, false, 301);
			base.CheckDecimalParams("实收金额", shsums, false, 301);
			base.CheckDecimalParams("找零", odsums, false, 301);

			// The lists must exist before any Add call, since AddSub, AddSkfs and AddEmp add to
			// them directly.
			this.RetailSub = new List<RetailSub>();
			this.RetailStyle = new List<RetailStyle>();
			this.RetailSkfs = new List<RetailSkfs>();
			this.RetailEmploye = new List<RetailEmploye>();

			this.id = id;
			this.depot_id = depot_id;
			this.merchant_id = merchant_id;
			this.vip_id = vip_id;
			this.set_date = set_date;
			// The cal_ fields are still zero at this point, so the header totals start at zero and
			// grow only through AddStyle.
			this.znums = cal_znums;
			this.spsums = cal_spsums;
			this.xpsums = cal_xpsums;
			this.jcsums = cal_jcsums;
			this.jpsums = cal_jpsums;
			this.crdate = crdate;
			this.yssums = yssums;
			this.xjsums = xjsums;
			this.shsums = shsums;
			this.odsums = odsums;
		}
		/// <summary>
		/// 新增明细
		/// </summary>
		public void AddSub(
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
			// AddStyle runs before the detail row is built, so its returned style row id can be
			// stored as the detail row's style_code; it also updates the header totals. sh_price
			// goes only to the detail row and never to the style row.
			var subid = base.self.NewId;
			var mainid = this.id;
			var styleid = AddStyle(
				mainid,
				style_id,
				nums,
				j_cost,
				j_price,
				x_price,
				discount,
				s_price,
				comment
				);
			var item = new RetailSub(
				subid,
				mainid,
				styleid,
				style_id,
				color_id,
				size_id,
				nums,
				j_cost,
				j_price,
				x_price,
				sh_price,
				discount,
				s_price,
				comment
				);
			RetailSub.Add(item);
		}

		// 同一个款式同一个价格归并为一行
		// 这样SKU可能会有多行
		// 款式统一汇总，价格取自动态price_type的价格
		/// <summary>
		/// 新增式样
		/// </summary>
		private string AddStyle(
			string code,
			string style_id,
			int nums,
			decimal j_cost,
			decimal j_price,
			decimal x_price,
			decimal discount,
			decimal s_price,
			string comment)
		{
			// Each line adds quantity times unit price. For example, nums 2 at s_price 80 and
			// x_price 100 adds 2 to znums, 160 to spsums and 200 to xpsums. A negative nums lowers
			// the totals the same way.
			cal_znums += nums;
			cal_spsums += s_price * nums;
			cal_xpsums += x_price * nums;
			cal_jcsums += j_cost * nums;
			cal_jpsums += j_price * nums;
			this.znums = cal_znums;
			this.spsums = cal_spsums;
			this.xpsums = cal_xpsums;
			this.jcsums = cal_jcsums;
			this.jpsums = cal_jpsums;

			// A style row is reused only when both style_id and s_price match exactly. The same
			// style sold at two prices gives two style rows, while different colours or sizes at
			// one price share a row.
			if (RetailStyle.Count(j => j.style_id == style_id && j.s_price == s_price) > 0)
			{
				var styles = RetailStyle.Where(j => j.style_id == style_id && j.s_price == s_price);
				foreach (var item in styles)
				{
					// Adds this line's nums to the first matching row and returns its id; that row's
					// prices stay as first created.
					item.nums += nums;
					return item.id;
				}
				// never run here
				return id;
			}
			else
			{
				var id = base.self.NewId;
				// boxid numbers the new style row by how many detail lines existed before this one
				// was added. The first AddSub gives L00000, and a new style arriving on the fourth
				// line gives L00003. Merged lines create no style row, so their numbers are
				// skipped.
				var boxid = "L" + RetailSub.Count.ToString().PadLeft(5, '0');
				var item = new RetailStyle(
					id,
					code,
					boxid,
					style_id,
					nums,
					j_cost,
					j_price,
					x_price,
					discount,
					s_price,
					comment);
				RetailStyle.Add(item);
				return id;
			}

		}
		public void AddSkfs(
			string skfs_id,
			decimal sums,
			string st_cur,
			string st_number,
			string st_order,
			string conmment,
			string cr_name,
			DateTime cr_date,
			string update_name,
			DateTime update_date
			)
		{
			// The payment row gets a new id and the bill id as its code. Its sums and other values
			// are stored as given and are not compared with yssums or shsums.
			var id = base.self.NewId;
			var mainid = this.id;
			var item = new RetailSkfs(
				id,
				mainid,
				skfs_id,
				sums,
				st_cur,
				st_number,
				st_order,
				conmment,
				cr_name,
				cr_date,
				update_name,
				update_date);
			RetailSkfs.Add(item);
		}
		public void AddEmp(
			string emp_id,
			string emp_name,
			decimal sums,
			string comment,
			string cr_name,
			DateTime cr_date,
			string update_name,
			DateTime update_date)
		{
			// The employee share is stored as given, with the bill id as code. Nothing ties the
			// sums of the shares to the bill totals.
			var id = base.self.NewId;
			var mainid = this.id;
			var item = new RetailEmploye(id, mainid, emp_id, emp_name, sums, comment, cr_name, cr_date, update_name, update_date);
			RetailEmploye.Add(item);
		}
    }
}
