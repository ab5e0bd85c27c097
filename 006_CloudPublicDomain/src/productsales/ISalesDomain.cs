/*
 * Abstract base for product sales rules. Subclasses supply GetDiscountProduct and ExecSales and
 * can use Sort to order a DbArray by one field.
 */
using System.Linq;
using System.Text;

namespace Cloud.Public.Domain.productsales
{
	/// <summary>
	/// 产品销售(指定织物，不指定款式的折扣)
	/// </summary>
	public abstract class ISalesDomain
    {
		/// <summary>
		/// 根据羽绒重量获得折扣大于0的产品
		/// 时间是带有时分秒的情况
		/// </summary>
		public abstract DbObject GetDiscountProduct();

		public abstract DbObject ExecSales();
		/// <summary>
		/// AscOrDesc true sorts ascending and false sorts descending. Values are compared as the
		/// strings returned by GetString.
		/// </summary>
		protected DbArray Sort(DbArray dbarray, string filter, bool AscOrDesc)
		{
			return AscOrDesc
				? new DbArray(dbarray.OrderBy(r => r.GetString(filter)))
				: new DbArray(dbarray.OrderByDescending(r => r.GetString(filter)));
		}
    }
}
