/*
 * Applies a spending-threshold discount to an order. It totals the value of the qualifying lines,
 * works out a capped saving, and spreads the reduced total back over those lines in proportion to
 * their value. ExecSales drives the steps in order: AssembleStyleList builds the price-sorted
 * MainList, GetOrderSalesSums and GetYHSums give the total and saving, GetExecSalesList rewrites
 * each MainList line, and GetOrderSubList carries those new totals onto order lines with the same
 * clothing_id. Line objects are changed in place through Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cloud.Public.Domain.productsales
{
	/// <summary>
	///  X元起减Y元活动处理
	/// </summary> 
	public class SalesActivityXYuanMinusYYuanDomain : ISalesDomain
	{
		/// <summary>
		/// 活动单号
		/// </summary>
		public string Salessub_id { get; private set; }
		/// <summary>
		/// 订单号
		/// </summary>
		public string Order_id { get; private set; }
        /// <summary>
        /// 初始商品金额
        /// </summary>
		public decimal InitPrice { get; private set; } = 0;
        /// <summary>
        /// 初始减少金额
        /// </summary>
		public decimal Price { get; private set; } = 0;
		/// <summary>
		/// 递增商品金额
		/// </summary>
		public decimal Increasing_price { get; private set; } = 0;
		/// <summary>
		/// 递增减少金额
		/// </summary>
		public decimal Decline_price { get; private set; } = 0;
		/// <summary>
		/// 最大减少金额
		/// </summary>
		public decimal Max_salesprice { get; private set; }
		/// <summary>
		/// 是否参与组合
		/// </summary>
		public bool Combination { get; private set; } = false;
		/// <summary>
		/// 是否时间段判断
		/// </summary>
		public bool Bydateset { get; private set; }
		/// <summary>
		/// 是否有效时间段判断
		/// </summary>
		public bool Bytimeset { get; private set; }
		/// <summary>
		/// 方案开始日期
		/// </summary>
		public DateTime Programme_begdate { get; private set; }
		/// <summary>
		/// 方案结束日期
		/// </summary>
		public DateTime Programme_enddate { get; private set; }
		/// <summary>
		/// 活动开始日期
		/// </summary>
		public DateTime Activity_begdate { get; private set; }
		/// <summary>
		/// 活动结束日期
		/// </summary>
		public DateTime Activity_enddate { get; private set; }
		/// <summary>
		/// 活动开始时间
		/// </summary>
		public string Activity_begtime { get; private set; }
		/// <summary>
		/// 活动结束时间
		/// </summary>
		public string Activity_endtime { get; private set; }
		/// <summary>
		/// 所有会员是否
		/// </summary>
		public bool Byallvipuser { get; private set; }
		/// <summary>
		/// 主商品
		/// </summary>
		public bool Byallstyle { get; private set; }
		/// <summary>
		/// 副商品判断
		/// </summary>
		public bool Byallassistyle { get; private set; }

		/// <summary>
		/// 销售方案主查询商品明细
		/// </summary>
		public DbArray MainStyleList { get; private set; }
		/// <summary>
		/// 销售方案副查询商品明细
		/// </summary>
		public DbArray AssiStyleList { get; private set; }
		/// <summary>
		/// 订单单查询商品明细
		/// </summary>
		public DbArray OrderSubList { get; private set; }
		/// <summary>
		/// 主商品排序备用数据集
		/// </summary>
		private DbArray MainList;
		/// <summary>
		/// 副商品排序备用数据集
		/// </summary>
		private DbArray AssiList;
		/// <summary>
		/// 销售排序方式
		/// </summary>
		public int Sales_order { get; private set; }
		/// <summary>
		/// 执行路由
		/// </summary>
		private int ExecRoute;

		/// <summary>
		/// Stores each setting as given, without checks. MainList and AssiList stay unset until
		/// ExecSales calls AssembleStyleList.
		/// </summary>
		public SalesActivityXYuanMinusYYuanDomain(string salessub_id, string order_id, decimal init_price, decimal price, decimal increasing_price, decimal decline_price, decimal max_salesprice,
			bool combination, bool bydateset, bool bytimeset, DateTime programme_begdate, DateTime programme_enddate, DateTime activity_begdate, DateTime activity_enddate,
			string activity_begtime, string activity_endtime, bool byallvipuser, bool byallstyle, bool byallassistyle,
			DbArray mainStyleList, DbArray assiStyleList, DbArray orderSubList, int sales_order)
		{
			Salessub_id = salessub_id;
			Order_id = order_id;
			InitPrice = init_price;
			Price = price;
			Increasing_price = increasing_price;
			Decline_price = decline_price;
			Max_salesprice = max_salesprice;
			Combination = combination;
			Bydateset = bydateset;
			Bytimeset = bytimeset;
			Programme_begdate = programme_begdate;
			Programme_enddate = programme_enddate;
			Activity_begdate = activity_begdate;
			Activity_enddate = activity_enddate;
			Activity_begtime = activity_begtime;
			Activity_endtime = activity_endtime;
			Byallvipuser = byallvipuser;
			Byallstyle = byallstyle;
			Byallassistyle = byallassistyle;
			MainStyleList = mainStyleList;
			AssiStyleList = assiStyleList;
			OrderSubList = orderSubList;
			Sales_order = sales_order;
		}
		/// <summary>
		/// 主处理
		/// </summary>
		/// <returns></returns>
		/// <summary>
		/// The discounted lines are the result of ExecSales.
		/// </summary>
		public override DbObject GetDiscountProduct()
		{
		    return ExecSales();
		}

		/// <summary>
		/// AssembleStyleList must run first, because every later step reads MainList. Worked run:
		/// qualifying lines totalling 230, with InitPrice 100, Price 10, Increasing_price 50 and
		/// Decline_price 5, save 20 and leave cxsums 210 to spread over the lines.
		/// </summary>
		public override DbObject ExecSales()
		{
			// When no saving applies, callers get null rather than a result object, so they must
			// check for it before reading keys.
			DbObject result = new DbObject();
			this.AssembleStyleList();
            //获取订单商品总额
			decimal sums = GetOrderSalesSums(MainList);
            //获取优惠金额
			decimal yhsums = GetYHSums(sums);
            //如果优惠金额为0,则不继续执行
            if (yhsums == 0) return null;
            //实际销售金额
			decimal cxsums = sums - yhsums;
            //获取实际促销商品小计列表
			DbArray exlist = GetExecSalesList(MainList, cxsums, sums);
            //获取实际提交购物车关联促销方案的列表
			OrderSubList = GetOrderSubList(exlist, OrderSubList);
			result.Add("order_id", Order_id);
			result.Add("salessub_id", Salessub_id); //活动促销
			// cxsums is the discounted total of the qualifying lines, not of the whole order.
			// exlist holds the rewritten MainList lines, and list holds the order lines updated
			// from them.
			result.Add("cxsums", cxsums);
			result.Add("givenums", 0);
			result.Add("yhsums", yhsums);
			result.Add("ticket_id", 0);
			result.Add("centum", 0);
			result.Add("exlist", exlist);
			result.Add("list", OrderSubList);
			return result;
		}
        /// <summary>
        /// 计算订单所有商品金额
        /// </summary>
        /// <param name="mainList">销售方案商品条件列表</param>
        /// <returns></returns>
		private decimal GetOrderSalesSums(DbArray mainList)
		{
			// Example: 2 × 50 plus 3 × 40 plus 1 × 10 gives 230. An empty list gives 0.
			decimal sums = 0;
			foreach (DbObject item in mainList)
			{
				sums += item.GetDecimal("nums") * item.GetDecimal("s_price");
			}
			return sums;
		}
        /// <summary>
        /// 获取所省的金额
        /// </summary>
        /// <param name="sums">订单促销商品总价</param>
        /// <returns></returns>
		private decimal GetYHSums(decimal sums)
		{
			// Cases are checked in order: below InitPrice there is no saving; up to InitPrice +
			// Increasing_price the base Price applies; above that, when both settings are
			// positive, one Decline_price is added per whole step; otherwise the base Price
			// applies. Example: 230 is past 150, so the saving is 10 + floor(130 / 50) × 5 = 20.
			// An Increasing_price of 0 never reaches the division.
			decimal yhsums = 0;
			if (sums < InitPrice)
			{
                //实际金额没有达到初始金额，则不优惠
				yhsums = 0;
			}
			else if (sums <= (InitPrice + Increasing_price))
			{
                //实际金额大于初始金额，但小于递增金额，则按默认优惠金额优惠
				yhsums = Price;
			}
			else if (InitPrice > 0 && Increasing_price > 0)
			{
                //按实际高出的金额/递增金额*递减的价格
				yhsums = Price + (Math.Floor(((sums) - InitPrice) / Increasing_price) * (Decline_price));
			}
			else
			{
                //如果参数出错，则按默认优惠
				yhsums = Price;
			}
			// A Max_salesprice of 0 means no cap. It becomes decimal.MaxValue and is stored back
			// into the property, so later reads see decimal.MaxValue.
			Max_salesprice = Max_salesprice == 0 ? decimal.MaxValue : Max_salesprice;
			// Example: a cap of 15 cuts the saving of 20 to 15.
			return yhsums >= Max_salesprice ? Max_salesprice : yhsums;
		}
		/// <summary>
		/// 实际促销商品小计列表
		/// </summary>
		/// <param name="mainlist">session活动参与商品明细列表</param>
		private DbArray GetExecSalesList(DbArray mainlist, decimal cxsums, decimal sums)
		{
			// Each line's share of cxsums is its own value divided by the undiscounted total.
			// Example: a 2 × 50 line in a 230 order with cxsums 210 gets 100 / 230 × 210 ≈ 91.30.
			// sums must be non-zero whenever the list has lines.
			foreach (DbObject item in mainlist)
			{
				item.Set("sums", item.GetDecimal("s_price") * item.GetDecimal("nums") / sums * cxsums);
				// This reads the new sums but the old s_price, so it must stay before the s_price
				// update. The result equals cxsums / sums for every line, about 0.913 here.
				item.Set("exc_ratio", item.GetDecimal("sums") / (item.GetDecimal("s_price") * item.GetDecimal("nums")));
				// New unit price, e.g. 91.30 / 2 ≈ 45.65. nums must be non-zero.
				item.Set("s_price", item.GetDecimal("sums") / item.GetDecimal("nums"));
				item.Set("exc_sums", item.GetDecimal("sums"));
				item.Set("exc_price", item.GetDecimal("s_price"));
			}
			// The list passed in is returned with its lines updated, and ExecSales uses it as
			// exlist.
			return mainlist;
		}
		/// <summary>
		/// 获取实际提交购物车关联促销方案的列表
		/// </summary>
		/// <param name="execSalesList">实际促销商品小计列表</param>
		/// <param name="orderSubList">购物商品列表</param>
		/// <returns></returns>
		private DbArray GetOrderSubList(DbArray execSalesList, DbArray orderSubList)
		{
			// Every order line is checked against every promotion line. Order lines with no
			// matching clothing_id keep their values.
			foreach (DbObject item in orderSubList)
			{
				foreach (DbObject exitem in execSalesList)
				{
					if (item.GetString("clothing_id") == exitem.GetString("clothing_id"))
					{
						// The line's s_price times its leftover nums (nums not covered by the
						// promotion line), plus the promotion line's sums, gives the new total. It
						// is divided by the old sums to get the ratio. The old sums must be
						// non-zero.
						item.Set("ratio", (item.GetDecimal("s_price") * (item.GetDecimal("nums") - exitem.GetDecimal("nums")) + exitem.GetDecimal("sums")) / (item.GetDecimal("sums")));
						// This uses the old s_price, so it must run before the next line. Example:
						// an order line of 3 at 50 matched by a promotion line of 2 with sums
						// 91.30 becomes 50 × 1 + 91.30 = 141.30; with old sums 150, its ratio is
						// about 0.942.
						item.Set("sums", (item.GetDecimal("s_price") * (item.GetDecimal("nums") - exitem.GetDecimal("nums")) + exitem.GetDecimal("sums")));
						// The new total is spread over the line's whole nums, 141.30 / 3 = 47.10
						// here, so nums must be non-zero. If two promotion lines share a
						// clothing_id, the second match starts from the values the first one
						// wrote.
						item.Set("s_price", item.GetDecimal("sums") / item.GetInt32("nums"));
						item.Set("exc_ratio", item.GetDecimal("ratio"));
						item.Set("spsums", item.GetDecimal("sums"));
						item.Set("exc_sums", item.GetDecimal("sums"));
						item.Set("exc_price", item.GetDecimal("s_price"));
					}
				}
			}
			return orderSubList;
		}
		/// <summary>
		/// 组合商品排序
		/// </summary>
		private void AssembleStyleList()
		{

			DbArray modelmainlist = new DbArray();
			DbArray modelassilist = new DbArray();

			// Byallstyle false builds the main source from new DbObjects, one per order line. True
			// uses MainStyleList as configured.
			if (!Byallstyle)
			{
				foreach (DbObject item in OrderSubList)
				{
					modelmainlist.Add(new DbObject(item));
				}
			}
			else
			{
				modelmainlist = MainStyleList;
			}
			// The Assi source is chosen the same way, through Byallassistyle and AssiStyleList.
			if (!Byallassistyle)
			{
				foreach (DbObject item in OrderSubList)
				{
					modelassilist.Add(new DbObject(item));
				}
			}
			else
			{
				modelassilist = AssiStyleList;
			}
			// Both lists are ordered by s_price: ascending when Sales_order is below 2, descending
			// otherwise. Stable LINQ ordering keeps equal prices in source order.
			string _filter = "s_price";

			// The lists are rebuilt on every call, so repeated ExecSales runs do not pile up
			// entries.
			MainList = new DbArray();
			AssiList = new DbArray();
			this.MainList.AddRange(Sales_order < 2 ? modelmainlist.OrderBy(i => i.GetDecimal(_filter)) : modelmainlist.OrderByDescending(i => i.GetDecimal(_filter)));
			this.AssiList.AddRange(Sales_order < 2 ? modelassilist.OrderBy(i => i.GetDecimal(_filter)) : modelassilist.OrderByDescending(i => i.GetDecimal(_filter)));
		}
		/// <summary>
		/// Bubble sort of a new DbArray built from list, by the decimal value of field. 1 means
		/// ascending, 2 descending, and any other value leaves the order as built. Example: 5, 3, 4
		/// with sort 2 becomes 5, 4, 3.
		/// </summary>
		private DbArray Sort(DbArray list, string field, int sort)
		{
			DbArray _list = new DbArray(list);
			DbObject dbget = new DbObject();
			if (sort == 1)
			{
				for (int i = 0; i < _list.Count() - 1; i++)
				{
					// Pass i has already settled i values at the end, so those are not compared
					// again.
					for (int l = 0; l < _list.Count() - 1 - i; l++)
					{
						if (_list[l].GetDecimal(field) > _list[l + 1].GetDecimal(field))
						{
							dbget = _list[l + 1];
							_list[l + 1] = _list[l];
							_list[l] = dbget;
						}
					}
				}
			}
			else if (sort == 2)
			{
				for (int i = 0; i < _list.Count(); i++)
				{
					for (int l = 0; l < _list.Count() - 1 - i; l++)
					{
						// Equal values are never swapped, keeping ties stable.
						if (_list[l].GetDecimal(field) < _list[l + 1].GetDecimal(field))
						{
							dbget = _list[l + 1];
							_list[l + 1] = _list[l];
							_list[l] = dbget;
						}
					}
				}
			}
			return _list;
		}
	}
}
