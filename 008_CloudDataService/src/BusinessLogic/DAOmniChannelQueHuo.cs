/*
 * Reads orders, online orders and retail bills, and writes headers and detail rows for stock-out,
 * transfer, sales, retail, plan, stock-adjustment and return documents, all through SQL run on a
 * DbFactory. Most documents are written in two steps: a header row is inserted with Insert, then a
 * matching Sub method reads a staging table named by the caller. That method writes one style row
 * per style_id first, then item rows that join back to those style rows by style_id and code.
 * GetOnLineOrderSub builds the staging table that the sales-side Sub methods read. The three
 * GetOutStockOrder*Return queries return rows in the column shape that the AddReturnRetail*
 * methods read. Every table name spliced into SQL first passes CheckTableName, and the class keeps
 * no state between calls.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using System;
using System.Linq;
using System.Text;

namespace Cloud.DataService.BusinessLogic
{
	/// <summary>
	/// 全渠道缺货处理数据访问
	/// </summary>
	public class DAOmniChannelQueHuo
	{

		/// <summary>
		/// 校验拼入SQL的表名只含合法字符
		/// </summary>
		/// <param name="tablename"></param>
		private static void CheckTableName(string tablename)
		{
			// A null name returns without any check. Any other name must use only letters or
			// digits (char.IsLetterOrDigit, so non-Latin letters also pass), '_', '#', '.', '[',
			// ']' or '@'.
			if (tablename == null)
			{
				return;
			}
			foreach (char ch in tablename)
			{
				if (!(char.IsLetterOrDigit(ch) || ch == '_' || ch == '#' || ch == '.' || ch == '[' || ch == ']' || ch == '@'))
				{
					// A name such as "#tmp_1" passes, but one containing a space, quote or
					// semicolon lands here and nothing is executed.
					throw new ArgumentException("invalid table name", "tablename");
				}
			}
		}

		/// <summary>
		/// 获取【统仓统配订单】信息
		/// </summary>
		/// <param name="db"></param>
		/// <param name="order_id"></param>
		/// <returns></returns>
		public DbObject GetOrder(DbFactory db, string order_id)
		{
			// Returns the u_order row plus the merchant_id of the depot named by the order's
			// depot_id, looked up by the order's own id.
			var sql = "select a.*,b.merchant_id from u_order a inner join b_depot b(nolock) on a.depot_id=b.id where a.id=@order_id";
			return db.QueryItem(sql, new { order_id = order_id });
		}

		/// <summary>
		/// 获取【线下出库单】信息
		/// </summary>
		/// <param name="db"></param>
		/// <param name="order_id"></param>
		/// <returns></returns>
		public DbObject GetOutStockOrder(DbFactory db,string order_id)
		{
			// Unlike GetOrder, this matches on order_id rather than the row id, and it adds
			// b_depot.depotid instead of merchant_id.
			var sql = "select a.*,b.depotid from u_orderoutstock a inner join b_depot b(nolock) on a.depot_id=b.id where a.order_id=@order_id";
			return db.QueryItem(sql, new { order_id = order_id });
		}

		/// <summary>
		/// 添加【线下发货单】
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void Add(DbFactory db,object data)
		{
			// Only the header row is written here; its item rows come from AddSub, which takes the
			// header code as a separate argument.
			db.Insert("u_orderoutstock", data);
		}

		/// <summary>
		/// 添加【线下发货单】款色明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		/// <param name="order_id"></param>
		public void AddSub(DbFactory db,string code, string order_id)
		{
			// Copies only order lines whose by_stock_out is 1, with NULL counted as 0, so lines
			// without the flag never reach the stock-out detail. Each copied row gets a new id and
			// the current server time.
			var sql = @"
insert into u_orderoutstocksub(id,code,clothing_id,x_price,discount,s_price,fcalcsums,nums,cr_date)
select dbo.func_newid(),@code,clothing_id,x_price,discount,s_price,fcalcsums,nums,getdate()
from u_ordersub
where code=@order_id and isnull(by_stock_out,0)=1";
			db.Execute(sql, new { code = code, order_id = order_id});
		}

		/// <summary>
		/// 添加【线上单】操作记录
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddOnLineOrderLog(DbBase db,object data)
		{
			// The bound names require data to supply id, code, op_people, op_name, op_date and
			// comment. The cast means db must really be a DbFactory, as in every DbBase method
			// here, or an InvalidCastException is thrown.
			StringBuilder sbSql = new StringBuilder();
			sbSql.AppendLine(@"
INSERT INTO dbo.u_orderlog_online(id,code,op_people,op_name,op_date,comment)
SELECT @id,@code,@op_people,@op_name,@op_date,@comment");
			((DbFactory)db).Execute(sbSql.ToString(), data);
		}

		/// <summary>
		/// 更新【线下出库单】的发货/收货状态
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		/// <param name="where"></param>
		public void EditOnLineOrderRouteStates(DbBase db, object data,object where)
		{
			((DbFactory)db).Update("u_orderoutstock",data, where);
		}

		/// <summary>
		/// 更新【货单】的状态
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		/// <param name="where"></param>
		public void EditOnLineOrderStates(DbBase db, object data,object where)
		{
			((DbFactory)db).Update("u_order_online",data,where);
		}

		/// <summary>
		/// 获取【线上单】信息
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public DbObject GetOnLineOrder(DbBase db, string id)
		{
			// Joins the depot in setdepot_id as b and the depot in depot_id as c, then compares
			// their parentid values to label diff_merchant. If either parentid is NULL, the !=
			// test is not true and the label is the '相同结算方' branch. The LEFT JOIN to u_retail
			// leaves vipuser_id and bill_code NULL when no retail bill carries this order_id.
			StringBuilder sbSql = new StringBuilder();
			sbSql.AppendLine(@"
SELECT a.id,a.order_id,a.code,a.setdepot_id,a.depot_id,b.merchant_id AS setmerchant_id,c.merchant_id,
	   CASE WHEN b.parentid != c.parentid THEN '不同结算方' ELSE '相同结算方' END AS diff_merchant,
       e.vipuser_id,a.comment,CAST(e.code AS VARCHAR(100)) AS bill_code
FROM dbo.u_order_online AS a
INNER JOIN dbo.b_depot AS b ON a.setdepot_id = b.id
INNER JOIN dbo.b_depot AS c ON a.depot_id = c.id
LEFT JOIN dbo.u_retail AS e (NOLOCK) ON a.order_id = e.order_id
WHERE a.id = @id");
			return ((DbFactory)db).QueryItem(sbSql.ToString(), new { id = id });
		}

		/// <summary>
		/// 获取【线上单】款色明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <param name="temp"></param>
		public void GetOnLineOrderSub(DbBase db, string id,string temp)
		{
			// Creates the staging table named by temp with SELECT INTO, so that table must not
			// already exist. Must run before AddMoveSub, AddMSellSub, InsertRetailSub,
			// AddOutIndentSetSub, AddSellSub or AddInventoryTzSub, which read its columns.
			CheckTableName(temp);
			StringBuilder sbSql = new StringBuilder();
			// Builds one row per clothing_id: nums is summed, costs and x_price come from the
			// style record, discount is fixed at 1 and s_price equals x_price. For example, two
			// order lines of the same clothing with 2 and 3 pieces become a single row with nums
			// 5.
			sbSql.AppendLine(@"
SELECT b.clothing_id,c.style_id,SUM(b.nums) AS nums,AVG(d.j_cost) AS j_cost,AVG(d.j_price) AS j_price,
       AVG(d.x_price) AS x_price,AVG(CAST(1 AS NUMERIC(18,6))) AS discount,AVG(d.x_price) AS s_price,
       MAX(a.comment) AS comment
INTO " + temp + @"
FROM dbo.u_order_online AS a
INNER JOIN dbo.u_ordersub_online AS b ON a.id = b.code
INNER JOIN dbo.b_clothing AS c ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d ON c.style_id = d.id
WHERE a.id = @id
GROUP BY b.clothing_id,c.style_id");
			((DbFactory)db).Query(sbSql.ToString(), new { id = id });
		}

		/// <summary>
		/// 添加出库单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddMove(DbBase db, object data)
		{
			((DbFactory)db).Insert("u_move", data);
		}

		/// <summary>
		/// 添加出库单明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="temp"></param>
		/// <param name="move_id"></param>
		/// <param name="p"></param>
		public void AddMoveSub(DbBase db, string temp, string move_id, CloudParamEntity p)
		{
			// Two statements run in order. The first groups the staging rows by style into
			// u_movestyle; the boxid is 'DS' plus a 5-digit row number ordered by style_id (the
			// 12th style gives RIGHT('0000012',5), so 'DS00012'). The second inserts one u_movesub
			// row per staging row and finds style_code by joining to the style rows just written
			// for this code. Running the second statement alone would therefore insert nothing.
			CheckTableName(temp);
			((DbFactory)db).Execute(@"--款式明细
INSERT INTO dbo.u_movestyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.x_price) AS get_x_price,MAX(a.discount) AS get_discount,MAX(a.s_price) AS get_s_price,MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO dbo.u_movesub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_movestyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = move_id });
		}

		/// <summary>
		/// 添加销售单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddMSell(DbBase db, Object data)
		{
			((DbFactory)db).Insert("u_msell", data);
		}

		/// <summary>
		/// 添加销售单明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="msell_id"></param>
		public void AddMSellSub(DbBase db, string temp, string msell_id, CloudParamEntity p)
		{
			// Same two-step pattern and 'DS' boxid as AddMoveSub, writing u_msellstyle and
			// u_msellsub under msell_id. The get_* columns copy x_price, discount and s_price.
			CheckTableName(temp);
			((DbFactory)db).Execute(@"--款式明细
INSERT INTO dbo.u_msellstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,
       MAX(a.s_price) AS s_price,MAX(a.x_price) AS get_x_price,MAX(a.discount) AS get_discount,MAX(a.s_price) AS get_s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_msellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_msellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = msell_id });
		}

		/// <summary>
		/// 添加零售单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data_retail"></param>
		public void AddRetail(DbBase db, object data_retail)
		{
			((DbFactory)db).Insert("u_retail", data_retail);
		}

		/// <summary>
		/// 添加零售单明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="retail_id"></param>
		public void InsertRetailSub(DbBase db, string temp, string retail_id, CloudParamEntity p)
		{
			// Style rows carry no get_* columns. Each item row sets fcalcprice to s_price and sets
			// both fcalcsums and vipcentum to s_price × nums; for example, s_price 80 and nums 3
			// give 240 for each.
			CheckTableName(temp);
			((DbFactory)db).Execute(@"--款式明细
INSERT INTO dbo.u_retailstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums) AS nums,MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_retailsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,fcalcprice,fcalcsums,vipcentum,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,
       a.j_price,a.x_price,a.discount,a.s_price,
       a.s_price AS fcalcprice,a.s_price * a.nums AS fcalcsums,a.s_price * a.nums AS vipcentum,a.comment
FROM " + temp + @" a
INNER JOIN u_retailstyle b ON a.style_id=b.style_id
WHERE b.code = @code;", new { code = retail_id });
		}

		/// <summary>
		/// 插入销售员
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data_emp"></param>
		public void InsertRetailEmp(DbBase db, object data_emp)
		{
			((DbFactory)db).Insert("u_retailemp", data_emp);
		}

		/// <summary>
		/// 添加支付方式
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		/// <param name="cr_name"></param>
		/// <param name="sums"></param>
		public void InsertSkfs(DbBase db, string code, string cr_name, decimal sums)
		{
			// Inserts at most one payment row, taken from view_skfs2 where id is 2001. If the view
			// has no such row, nothing is inserted. The amount is @sums only when that row's
			// by_def is 1; otherwise it is NULL.
			string sql = @"
INSERT INTO u_retailskfs(id,code,skfs_id,sums,cr_name,cr_date,byfcalc)
SELECT dbo.func_id(),@code,id,CASE by_def WHEN 1 THEN @sums ELSE null END,@cr_name,GETDATE(),byfcalc
FROM dbo.view_skfs2 AS a
WHERE a.id = 2001";
			((DbFactory)db).Execute(sql, new { code = code, cr_name = cr_name, sums = sums });
		}

		/// <summary>
		/// 获取【零售单】信息
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public DbObject GetItem(DbFactory db,string id)
		{
			// Returns every column of the u_retail row whose id matches.
			return db.QueryItem("select * from u_retail where id = @id", new { id = id });
		}

		/// <summary>
		/// 获取是否需要补货
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public bool CheckStock(DbFactory db, string id)
		{
			// Totals the bill's quantities per depot and clothing into #temp, dropping any earlier
			// #temp first. It then looks for a line whose total exceeds k_num in b_stock. A
			// clothing with no stock row counts as 0 on hand, so selling 5 against k_num 3 (5 - 3
			// = 2 > 0) or against no row at all yields a row.
			StringBuilder sbSql = new StringBuilder();
			sbSql.AppendLine(@"IF OBJECT_ID('tempdb..#temp') <> 0 DROP TABLE #temp
SELECT a.depot_id,b.clothing_id,SUM(b.nums) AS nums 
INTO #temp
FROM dbo.u_retail AS a
INNER JOIN dbo.u_retailsub AS b ON a.id = b.code
WHERE a.id = @id
GROUP BY a.depot_id,b.clothing_id

SELECT TOP 1 1
FROM #temp AS a
LEFT JOIN b_stock AS b(nolock) ON b.depot_id = a.depot_id AND b.clothing_id = a.clothing_id
WHERE ISNULL(a.nums,0) - ISNULL(b.k_num,0) > 0");
			// The TOP 1 query returns a row only when at least one line is short; that result is
			// handed back through ExistsSql.
			return db.ExistsSql(sbSql.ToString(), new { id = id });
		}

		/// <summary>
		/// 检查会员基本信息是否存在
		/// </summary>
		/// <param name="db"></param>
		/// <param name="vipuser_id"></param>
		/// <returns></returns>
		public bool CheckVipUserInfo(DbBase db, string vipuser_id)
		{
			// Checks only whether a vip_user row with this id exists; no other member fields are
			// read.
			return ((DbFactory)db).ExistsSql(@"select top 1 1 from vip_user where id = @vipuser_id", new { vipuser_id = vipuser_id });
		}

		/// <summary>
		/// 添加积分变动
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddCentum(DbBase db, object data)
		{
			((DbFactory)db).Insert("vip_jfchange", data);
		}

		/// <summary>
		/// 添加积分变动明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddCentumSub(DbBase db, object data)
		{
			((DbFactory)db).Insert("vip_jfchangesub", data);
		}

		/// <summary>
		/// 将积分置零
		/// </summary>
		/// <param name="id"></param>
		public void UpdateVipCentum(DbBase db, string id)
		{
			((DbFactory)db).Update("u_retailsub", new { vipcentum = 0 }, new { id = id });
		}


		/// <summary>
		/// 添加出库计划单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddOutIndentSet(DbBase db, Object data)
		{
			((DbFactory)db).Insert("u_outindentset", data);
		}

		/// <summary>
		/// 添加出库计划单明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		public void AddOutIndentSetSub(DbBase db, string temp, string id, CloudParamEntity p)
		{
			// Same style-then-item pattern, writing u_outindentsetstyle and u_outindentsetsub. The
			// boxid prefix is 'QH' instead of 'DS', and no get_* columns are written.
			CheckTableName(temp);
			((DbFactory)db).Execute(@"
--款式明细
INSERT INTO u_outindentsetstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'QH'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_outindentsetsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_outindentsetstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = id });
		}

		/// <summary>
		/// 获取零售单标签数据
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public DbArray GetTmLabel(DbBase db, string id)
		{
			// Reads the tm_formlist label rows for menuid '2001029' and this code, returning tmid
			// under the alias tmcode. The table is reached through the @@dblabel prefix written
			// into the SQL text handed to SqlBuilderEntity.
			SqlBuilderEntity sbSql = new SqlBuilderEntity((DbFactory)db);
			sbSql.AppendLine(@"
SELECT tmid AS tmcode,clothingid,clothing_id,nums
FROM @@dblabel..tm_formlist AS a
WHERE a.menuid = '2001029' AND a.code = @id");
			return sbSql.Query(new { id = id });
		}

		/// <summary>
		/// 添加销售出库单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddSell(DbBase db, Object data)
		{
			((DbFactory)db).Insert("u_sell", data);
		}

		/// <summary>
		/// 添加销售出库单明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		public void AddSellSub(DbBase db, string temp, string id, CloudParamEntity p)
		{
			// Identical to AddOutIndentSetSub apart from the target tables, u_sellstyle and
			// u_sellsub; boxids also use the 'QH' prefix.
			CheckTableName(temp);
			((DbFactory)db).Execute(@"
--款式明细
INSERT INTO u_sellstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'QH'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_sellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_sellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = id });
		}

		/// <summary>
		/// 添加调整补录单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddInventoryTz(DbBase db, object data)
		{
			((DbFactory)db).Insert("u_inventory", data);
		}

		/// <summary>
		/// 添加出调整补录明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		public void AddInventoryTzSub(DbBase db, string temp, string id, CloudParamEntity p)
		{
			// Writes quantities with their sign flipped, so a style whose staging rows hold 2 and
			// 3 pieces gets a style row of -5 and item rows of -2 and -3. Style rows take the
			// fixed comment '零售缺货扣减', while item rows keep the staging comment. The boxid prefix
			// is 'XS'.
			CheckTableName(temp);
			((DbFactory)db).Execute(@"
--款式明细
INSERT INTO u_inventorystyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'XS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,-1 * SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price),MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       '零售缺货扣减' AS comment
FROM " + temp + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_inventorysub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,-1 * a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + temp + @" a
INNER JOIN u_inventorystyle b ON a.style_id=b.style_id
WHERE b.code=@code;", new { code = id });
		}

		/// <summary>
		/// data must supply menuid, code and tmid. Every matching tm_formlist row is returned, so
		/// an empty result means that label has not been recorded for the document.
		/// </summary>
		public DbArray GetValues(DbBase db, object data, CloudParamEntity p)
		{
			SqlBuilderEntity sbSql = new SqlBuilderEntity((DbFactory)db);
			sbSql.AppendLine(@"select * from @@dblabel..tm_formlist where menuid = @menuid and code = @code and tmid=@tmid");
			return sbSql.Query(data);
		}

		/// <summary>
		/// data must supply id, menuid, code, tmid, clothingid, clothing_id, nums, cr_name and
		/// cr_date. Exactly one row is inserted per call.
		/// </summary>
		public void AddTmList(DbBase db, object data, CloudParamEntity p)
		{
			SqlBuilderEntity sbSql = new SqlBuilderEntity((DbFactory)db);
			sbSql.AppendLine(@"
INSERT INTO @@dblabel..tm_formlist(id,menuid,code,tmid,clothingid,clothing_id,nums,cr_name,cr_date)
SELECT @id,@menuid,@code,@tmid,@clothingid,@clothing_id,@nums,@cr_name,@cr_date");
			sbSql.Execute(data);
		}

		/// <summary>
		/// Removes every tm_formlist row matching code, tmid and menuid together, not just one row.
		/// </summary>
		public void DelTmList(DbBase db, object data, CloudParamEntity p)
		{
			SqlBuilderEntity sbSql = new SqlBuilderEntity((DbFactory)db);
			sbSql.AppendLine("delete from @@dblabel..tm_formlist where code = @code and tmid = @tmid and menuid = @menuid;");
			sbSql.Execute(data);
		}

		#region 线上退货单

		/// <summary>
		/// 添加路由操作记录
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void InsertRouteLog(DbFactory db,object data)
		{
			// Writes one row to s_route_log, with columns taken from data.
			db.Insert("s_route_log", data);
		}

		/// <summary>
		/// 添加【线上退货单】
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddReturnRetail(DbFactory db ,object data)
		{
			// Return headers go into u_retail, the same table AddRetail uses for sales. The return
			// rows are then added by AddReturnRetailStyle, AddReturnRetailSub, AddReturnRetailSkfs
			// and AddReturnRetailEmp.
			db.Insert("u_retail", data);
		}

		/// <summary>
		/// 获取出库单明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public DbArray GetOutStockOrderAllReturn(DbFactory db, string id,string retail_id)
		{
			// Returns the full shipped quantity of stock-out document @id for each clothing.
			// Prices are the lowest found on the original bill @retail_id, and vipcentum is that
			// bill's total for the clothing. nums, vipcentum and fcalcsums come back negated. For
			// example, 2 shipped at fcalcprice 50 with vipcentum 100 gives nums -2, vipcentum -100
			// and fcalcsums -100. A clothing missing from either side is dropped by the inner
			// join.
			return db.Query(@"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
select a.clothing_id,sum(a.nums) as nums
into #data
from u_orderoutstocksub a
where a.code=@id
group by a.clothing_id

IF OBJECT_ID(N'tempdb.dbo.#data1') IS NOT NULL DROP TABLE #data1;
select a.clothing_id,sum(a.nums) as nums,min(a.j_cost) as j_cost,min(a.j_price) as j_price,
min(a.x_price) as x_price,min(a.discount) as discount,
min(a.s_price) as s_price,min(a.fcalcprice) as fcalcprice,sum(a.vipcentum) as vipcentum
into #data1
from u_retailsub a(nolock)
where a.code=@retail_id 
group by a.clothing_id

select a.clothing_id,-1*a.nums as nums,-1*b.vipcentum as vipcentum,
b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.fcalcprice,-1*a.nums*b.fcalcprice as fcalcsums 
from #data a inner join #data1 b on a.clothing_id=b.clothing_id

", new { id = id, retail_id = retail_id });
		}

		/// <summary>
		/// 过滤已发货商品
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public DbArray GetOutStockOrderFilterReturn(DbFactory db, string id, string retail_id)
		{
			// Starts from the stock-out quantities and subtracts what the online orders tied to
			// this document already hold, counting only orders with sure > 0 or states = -2.
			// Clothing left at zero or below is deleted: 5 shipped with 3 already held leaves 2,
			// while 5 held removes the row. Pricing and negation then follow
			// GetOutStockOrderAllReturn.
			return db.Query(@"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
select a.clothing_id,sum(a.nums) as nums
into #data
from u_orderoutstocksub a
where a.code=@id
group by a.clothing_id

--已发货明细
IF OBJECT_ID(N'tempdb.dbo.#data2') IS NOT NULL DROP TABLE #data2;
select b.clothing_id,sum(b.nums) as nums
into #data2
from u_order_online a inner join u_ordersub_online b on a.id=b.code
where a.outstockorder_id=@id and (a.sure>0 or a.states=-2)
group by b.clothing_id

merge into #data aa
using(
select * from  #data2 
) bb on aa.clothing_id=bb.clothing_id
when matched then update set aa.nums=isnull(aa.nums,0)-isnull(bb.nums,0);

delete from #data where nums<=0;

IF OBJECT_ID(N'tempdb.dbo.#data1') IS NOT NULL DROP TABLE #data1;
select a.clothing_id,sum(a.nums) as nums,min(a.j_cost) as j_cost,min(a.j_price) as j_price,
min(a.x_price) as x_price,min(a.discount) as discount,
min(a.s_price) as s_price,min(a.fcalcprice) as fcalcprice,sum(a.vipcentum) as vipcentum
into #data1
from u_retailsub a(nolock)
where a.code=@retail_id 
group by a.clothing_id

select a.clothing_id,-1*a.nums as nums,-1*b.vipcentum as vipcentum,
b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.fcalcprice,-1*a.nums*b.fcalcprice as fcalcsums 
from #data a inner join #data1 b on a.clothing_id=b.clothing_id

", new { id = id, retail_id = retail_id });
		}

		/// <summary>
		/// 获取【线上订单】款色明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public DbArray GetOutStockOrderPartReturn(DbFactory db, string id,string retail_id)
		{
			// Takes the quantities from the lines of the single online order @id rather than from
			// a stock-out document; pricing and negation match the other two return queries.
			return db.Query(@"
IF OBJECT_ID(N'tempdb.dbo.#data') IS NOT NULL DROP TABLE #data;
select b.clothing_id,sum(b.nums) as nums
into #data
from u_order_online a inner join u_ordersub_online b on a.id=b.code
where a.id=@id
group by b.clothing_id

IF OBJECT_ID(N'tempdb.dbo.#data1') IS NOT NULL DROP TABLE #data1;
select a.clothing_id,sum(a.nums) as nums,min(a.j_cost) as j_cost,min(a.j_price) as j_price,
min(a.x_price) as x_price,min(a.discount) as discount,
min(a.s_price) as s_price,min(a.fcalcprice) as fcalcprice,sum(a.vipcentum) as vipcentum
into #data1
from u_retailsub a(nolock)
where a.code=@retail_id 
group by a.clothing_id

select a.clothing_id,-1*a.nums as nums,-1*b.vipcentum as vipcentum,
b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.fcalcprice,-1*a.nums*b.fcalcprice as fcalcsums 
from #data a inner join #data1 b on a.clothing_id=b.clothing_id

", new { id = id, retail_id = retail_id });
		}

		/// <summary>
		/// 添加【线上退货单】款式明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		public void AddReturnRetailStyle(DbFactory db, string tablename,string code)
		{
			// Inserts one u_retailstyle row per style of the clothing in the table, with states 0,
			// a generated boxid and nums summed as int. With the negative quantities from the
			// return queries, these style totals are negative too.
			CheckTableName(tablename);
			db.Execute($@"
insert into u_retailstyle (id,states,code,boxid,style_id,nums)
select dbo.func_newid(),0,@code,dbo.func_newid(),b.style_id,sum(cast(a.nums as int)) as nums
from {tablename} a inner join b_clothing b(nolock) on a.clothing_id=b.id
group by b.style_id

", new { code = code });
		}

		/// <summary>
		/// 添加【线上退货单】色款明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		public void AddReturnRetailSub(DbFactory db,string tablename, string code)
		{
			// Links each item to its style row by style_id, limited to this code, so
			// AddReturnRetailStyle must run first or no rows are inserted. Every row is marked
			// back = 1, and prices, fcalcsums and vipcentum are copied from the table unchanged.
			CheckTableName(tablename);
			db.Execute($@"
insert into u_retailsub (id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,fcalcprice,fcalcsums,back,vipcentum)
select dbo.func_newid(),@code,c.id,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.fcalcprice,a.fcalcsums,1,a.vipcentum
from {tablename} a inner join b_clothing b(nolock) on a.clothing_id=b.id
inner join u_retailstyle c(nolock) on b.style_id=c.style_id
where c.code=@code
", new { code = code });
		}

		/// <summary>
		/// 添加【线上退货单】支付方式明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		public void AddReturnRetailSkfs(DbFactory db, string code, string old_code,string tablename)
		{
			// Totals the table's fcalcsums, then inserts a single payment row with skfs_id '2001'
			// for that total. The insert happens only when the original bill @old_code has at
			// least one payment row, because the TOP 1 reads from it.
			CheckTableName(tablename);
			db.Execute($@"
declare @total_sums decimal(18,2);
select @total_sums=sum(cast(a.fcalcsums as decimal(18,2))) from {tablename} a;

declare @old_sums decimal(18,2);
select @old_sums=sum(sums) from u_retailskfs where code=@old_code;

insert into u_retailskfs (id,code,skfs_id,sums,byfcalc)
--select dbo.func_newid(),@code,a.skfs_id,cast((a.sums*@total_sums/@old_sums) as decimal(18,2)),1
select TOP 1 dbo.func_newid(),@code,'2001',cast(@total_sums as decimal(18,2)),1
from u_retailskfs a 
where a.code = @old_code

declare @max_id bigint;
declare @else_sums decimal(18,2);
select @max_id=max(id) from u_retailskfs a where a.code=@code;
select @else_sums=sum(a.sums) from u_retailskfs a where a.code=@code and a.id!=@max_id;

update a set a.sums=@total_sums-isnull(@else_sums,0) from u_retailskfs a where a.code=@code and a.id=@max_id;

", new { code = code, old_code = old_code });
		}

		/// <summary>
		/// 添加【线上退货单】销售员明细
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		/// <param name="old_code"></param>
		public void AddReturnRetailEmp(DbFactory db, string code, string old_code, string tablename)
		{
			// Splits the return total across the original salespeople in proportion to their
			// shares, rounded to 2 decimals. For example, old shares 60 and 40 with a total of -50
			// give -30.00 and -20.00.
			CheckTableName(tablename);
			db.Execute($@"
declare @total_sums decimal(18,2);
select @total_sums=sum(cast(a.fcalcsums as decimal(18,2))) from {tablename} a;

declare @old_sums decimal(18,2);
select @old_sums=sum(sums) from u_retailemp where code=@old_code;

insert into u_retailemp (id,code,emp_id,sums)
select dbo.func_newid(),@code,a.emp_id,cast((a.sums*@total_sums/@old_sums) as decimal(18,2))
from u_retailemp a 
where a.code=@old_code

declare @max_id bigint;
declare @else_sums decimal(18,2);
select @max_id=max(id) from u_retailemp a where a.code=@code;
select @else_sums=sum(a.sums) from u_retailemp a where a.code=@code and a.id!=@max_id;

update a set a.sums=@total_sums-isnull(@else_sums,0) from u_retailemp a where a.code=@code and a.id=@max_id;

", new { code = code, old_code = old_code });
		}

		public int UpdateOldRetailsubBack(DbFactory db, string old_code,string tablename)
		{
			// Sets back = 1 on every line of the original bill whose clothing_id appears in the
			// table, whatever quantity is being returned, and passes on the value returned by
			// db.Execute.
			CheckTableName(tablename);
			return db.Execute($@"
update a set a.back=1 from u_retailsub a inner join {tablename} b on a.clothing_id=b.clothing_id where a.code=@old_code;
", new { old_code = old_code });
		}

		/// <summary>
		/// 添加库存调整补录单
		/// </summary>
		/// <param name="db"></param>
		/// <param name="data"></param>
		public void AddInventory(DbFactory db, object data)
		{
			// Writes to u_inventory, the same table AddInventoryTz uses; the detail rows come from
			// AddInventoryStySubByOrderId or AddInventoryStySub.
			db.Insert("u_inventory", data);
		}

		/// <summary>
		/// 添加库存调整补录款号明细（根据订单）
		/// </summary>
		/// <param name="db"></param>
		/// <param name="order_id"></param>
		public void AddInventoryStySubByOrderId(DbFactory db, string code, string order_id)
		{
			// Reads only order lines with by_stock_out = 1, and quantities stay positive. Every
			// style row gets the fixed boxid 'L00001', discount 1 and s_price equal to x_price.
			// Item rows take style_code from the style rows just written for @code, so the first
			// insert must come first.
			var sql = @"
insert into u_inventorystyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price)
select dbo.func_newid(),@code,'L00001',b.style_id,SUM(a.nums),c.j_cost,c.j_price,c.x_price,1,c.x_price
from u_ordersub a(nolock) 
left join b_clothing b(nolock) on a.clothing_id=b.id
left join b_style c(nolock) on b.style_id=c.id
where a.code=@order_id and isnull(a.by_stock_out,0)=1
group by b.style_id,c.j_cost,c.j_price,c.x_price,c.x_price

insert into u_inventorysub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price)
select dbo.func_newid(),@code,d.id,a.clothing_id,SUM(a.nums),c.j_cost,c.j_price,c.x_price,1,c.x_price
from u_ordersub a(nolock) 
left join b_clothing b(nolock) on a.clothing_id=b.id
left join b_style c(nolock) on b.style_id=c.id
left join u_inventorystyle d(nolock) on (c.id=d.style_id and d.code=@code)
where a.code=@order_id and isnull(a.by_stock_out,0)=1
group by d.id,a.clothing_id,c.j_cost,c.j_price,c.x_price,c.x_price
";
			// Both inserts run in one Execute call, so the item rows see the style rows written
			// just before them.
			db.Execute(sql, new { code = code, order_id = order_id });
		}

		/// <summary>
		/// 添加库存调整补录款号明细（根据出库单）
		/// </summary>
		/// <param name="db"></param>
		/// <param name="code"></param>
		/// <param name="tablename"></param>
		public void AddInventoryStySub(DbFactory db, string code, string tablename)
		{
			// Same shape as AddInventoryStySubByOrderId but reads the named table with no
			// by_stock_out filter. Style rows sum nums as int, while item rows copy each table
			// row's nums as they are, without grouping.
			CheckTableName(tablename);
			var sql = $@"
insert into u_inventorystyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price)
select dbo.func_newid(),@code,'L00001',b.style_id,SUM(cast(a.nums as int)),c.j_cost,c.j_price,c.x_price,1,c.x_price
from {tablename} a(nolock) 
left join b_clothing b(nolock) on a.clothing_id=b.id
left join b_style c(nolock) on b.style_id=c.id
group by b.style_id,c.j_cost,c.j_price,c.x_price,c.x_price

insert into u_inventorysub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price)
select dbo.func_newid(),@code,d.id,a.clothing_id,a.nums,c.j_cost,c.j_price,c.x_price,1,c.x_price
from {tablename} a(nolock) 
left join b_clothing b(nolock) on a.clothing_id=b.id
left join b_style c(nolock) on b.style_id=c.id
left join u_inventorystyle d(nolock) on (c.id=d.style_id and d.code=@code)
";
			// Both inserts run in one Execute call; only @code is bound, since the source table
			// name is already spliced into the text.
			db.Execute(sql, new { code = code });
		}
		#endregion
	}
}
