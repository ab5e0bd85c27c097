/*
 * Builds and runs a report query. The caller sets Sql, optionally extends it with StrucMetaPower
 * and AddWhere, then Execute inserts a fresh temporary table name into the text and runs it on the
 * DbFactory. Each step appends to the same _sql string, so call order decides clause order.
 * TableName is null until Execute has run.
 */
using System;
using System.Text;

namespace Cloud.Public.Domain.report
{
	public class ReportMetaDataDomain : IDisposable
	{
		private DbFactory _db;
		public string Sql
		{
			get { return _sql; }
			set { _sql = value; }
		}
		private string _sql;
		/// <summary>
		/// 表的返回值
		/// </summary>
		public string TableName { get { return _tablename; } }
		private string _tablename;
		private CloudParamEntity _param;
		public ReportMetaDataDomain(DbFactory db)
		{
			this._db = db;
		}
		/// <summary>
		/// 结构化权限
		/// </summary>
		/// <param name="p">参数对象</param>
		public void StrucMetaPower(CloudParamEntity p)
		{
			_param = p;

			// Each filter parameter that is present adds one exists clause. filter_date adds a
			// date range only for the values 0 (on sure_date) and 1 (on getsure_date); any other
			// value adds nothing.
			var sb = new StringBuilder(_sql);

			if (p.CheckParameter("filter_style"))
			{
				sb.AppendFormat(" and exists({0})", p.GetStyle(1, "b.style_id"));
			}
			if (p.CheckParameter("filter_getdpt"))
			{
				sb.AppendFormat(" and exists({0})", p.GetGetdpt(1, "a.depot_id"));
			}
			if (p.CheckParameter("filter_setdpt"))
			{
				sb.AppendFormat(" and exists({0})", p.GetSetdpt(1, "a.setdepot_id"));
			}
			if (p.CheckParameter("filter_depot"))
			{
				sb.AppendFormat(" and exists({0})", p.GetDepot(1, "a.depot_id"));
			}
			if (p.CheckParameter("filter_supplier"))
			{
				sb.AppendFormat(" and exists({0})", p.GetSupplier(1, "a.supplier_id"));
			}
			if (p.CheckParameter("filter_merchant"))
			{
				sb.AppendFormat(" and exists({0})", p.GetMerchant(1, "a.merchant_id"));
			}
			if (p.CheckParameter("filter_date"))
			{
				if (p.Get("filter_date").Value == "0")
				{
					sb.AppendLine(" and a.sure>0 and a.sure_date between @filter_begdate and @filter_enddate");
				}
				if (p.Get("filter_date").Value == "1")
				{
					sb.AppendLine(" and a.get_sure>0 and a.getsure_date between @filter_begdate and @filter_enddate");
				}
			}
			_sql = sb.ToString();
		}
		/// <summary>
		/// The text goes directly after the current SQL with no separator, so it needs its own
		/// leading space or keyword.
		/// </summary>
		public void AddWhere(string wheresql)
		{
			var sb = new StringBuilder(_sql);
			sb.AppendLine(wheresql);
			_sql = sb.ToString();
		}

		public void Execute(object where)
		{
			// Lowercasing first makes the @@temptable placeholder match in any letter case. Each
			// call takes a new table name.
			_tablename = CloudHelper.TempTable();
			_sql = _sql.ToLower().Replace("@@temptable", _tablename);
			_db.Execute(_sql, where);
		}
		/// <summary>
		/// Releases nothing, and the DbFactory passed in stays open.
		/// </summary>
		public void Dispose() { }
	}
}
