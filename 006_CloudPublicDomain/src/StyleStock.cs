/*
 * Holds the stock levels of one depot, style, colour and size and logs each change. StockIn and
 * StockOut adjust the counters and append a StyleStockTransactionRecord carrying the balance after
 * the change. The records list therefore reads as a running ledger in call order.
 */
using System;
using System.Collections.Generic;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain
{
	/// <summary>
	/// One stock movement with its own new id. kc_nums is the k_num value right after the movement,
	/// not before it.
	/// </summary>
	public class StyleStockTransactionRecord : BaseBusiness
	{
		public string id { get; private set; }
		public DateTime sure_date { get; private set; }
		public StyleStockTransactionType formtype { get; private set; }
		public string bill_id { get; private set; }
		public StyleStockTransactionIO io_type { get; private set; }
		public string depot_id { get; private set; }
		public string style_id { get; private set; }
		public string color_id { get; private set; }
		public string size_id { get; private set; }
		public int nums { get; private set; }
		public decimal x_price { get; private set; }
		public decimal discount { get; private set; }
		public decimal s_price { get; private set; }
		/// <summary>
		/// 结存总数
		/// </summary>
		public int kc_nums { get; private set; }
		/// <summary>
		/// Values are copied without checks. nums is stored as passed, and direction is carried by
		/// io_type rather than by the sign.
		/// </summary>
		public StyleStockTransactionRecord(
			DateTime sure_date,
			StyleStockTransactionType formtype,
			string bill_id,
			StyleStockTransactionIO io_type,
			string depot_id,
			string style_id,
			string color_id,
			string size_id,
			int nums,
			decimal x_price,
			decimal discount,
			decimal s_price,
			int kc_nums
		)
		{
			// The id is taken once, so every read of it gives the same record.
			this.id = base.self.NewId;
			this.sure_date = sure_date;
			this.formtype = formtype;
			this.bill_id = bill_id;
			this.io_type = io_type;
			this.depot_id = depot_id;
			this.style_id = style_id;
			this.color_id = color_id;
			this.size_id = size_id;
			this.nums = nums;
			this.x_price = x_price;
			this.discount = discount;
			this.s_price = s_price;
			this.kc_nums = kc_nums;
		}
	}
	/// <summary>
	/// 库存表领域对象
	/// </summary>
    public class StyleStock : BaseBusiness
    {
		public string id { get; private set; }
		public string depot_id { get; private set; } // 仓店ID
		public string style_id { get; private set; } // 服装ID
		public string color_id { get; private set; } // 颜色ID
		public string size_id { get; private set; } // 尺码ID
		public int k_num { get; private set; }
		public int p_num { get; private set; }
		public int kf_num { get; private set; } // 订单占用的数量
		public int kx_num { get; private set; }
		public int zt_num { get; private set; }
		public bool exists { get; private set; } // 是否存在
		
		/// <summary>
		/// Ledger of the movements made on this instance; it is empty after construction.
		/// </summary>
		public IList<StyleStockTransactionRecord> StockTranRecords { get; private set; }

		public StyleStock(
		string id,
		string depot_id,
		string style_id,
		string color_id,
		string size_id,
		int k_num,
		int p_num,
		int kf_num,
		int kx_num,
		int zt_num,
		bool exists)
		{
			// The five key strings are checked before anything is assigned. The counters and
			// exists are not checked.
			base.CheckStringParams("id", id, true, 301);
			base.CheckStringParams("仓店id", depot_id, true, 301);
			base.CheckStringParams("款式id", style_id, true, 301);
			base.CheckStringParams("颜色id", color_id, true, 301);
			base.CheckStringParams("尺码id", size_id, true, 301);
			this.StockTranRecords = new List<StyleStockTransactionRecord>();


			this.id = id;
			this.depot_id = depot_id;
			this.style_id = style_id;
			this.color_id = color_id;
			this.size_id = size_id;
			this.k_num = k_num;
			this.p_num = p_num;
			this.kf_num = kf_num;
			this.kx_num = kx_num;
			this.zt_num = zt_num;
			this.exists = exists;

		}
		/// <summary>
		/// Raises both k_num and p_num by nums and logs the new k_num as kc_nums. For example,
		/// k_num 10 and p_num 4 with nums 3 become 13 and 7, and the log shows kc_nums 13. A
		/// negative nums lowers both counters, with no check.
		/// </summary>
		public void StockIn(
			DateTime sure_date, 
			string bill_id, 
			int nums, 
			decimal x_price, 
			decimal discout, 
			decimal s_price,
			StyleStockTransactionType formtype)
		{
			this.k_num += nums;
			this.p_num += nums;
			// The record is built after the counters change, so it captures the new k_num.
			this.StockTranRecords.Add(new StyleStockTransactionRecord(
				sure_date, 
				formtype, 
				bill_id, 
				StyleStockTransactionIO.In, 
				depot_id, 
				style_id, 
				color_id, 
				size_id, 
				nums, 
				x_price, 
				discout, 
				s_price, 
				k_num
				));
		}
		/// <summary>
		/// Lowers only k_num and leaves the other counters as they are. There is no lower bound:
		/// k_num 3 after a StockOut of 5 becomes -2, and -2 is logged as kc_nums.
		/// </summary>
		public void StockOut(
			DateTime sure_date,
			string bill_id,
			int nums,
			decimal x_price,
			decimal discout,
			decimal s_price,
			StyleStockTransactionType formtype)
		{
			this.k_num -= nums;
			this.StockTranRecords.Add(new StyleStockTransactionRecord(
				sure_date,
				formtype,
				bill_id,
				StyleStockTransactionIO.Out,
				depot_id,
				style_id,
				color_id,
				size_id,
				nums,
				x_price,
				discout,
				s_price,
				k_num
				));
		}
    }
}
