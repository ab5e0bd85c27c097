/*
 * Reads replenishment orders and writes the stock documents built from them, with each method
 * running one statement through the caller's DbFactory connection. An order lookup feeds the
 * ship-notice header (Add) and its lines (AddSub), which are copied from u_indentsub. For online
 * orders, GetOnLineOrderSub sums the order lines into a table whose name the caller supplies.
 * AddMoveSub, AddMSellSub and AddSellSub then read that table, so it must be created first and
 * still exist when they run. Label rows in tm_formlist are looked up, added and removed by menuid,
 * code and tmid.
 */
using System;
using System.Text;

//全渠道业务层引用
using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.BusinessLogic
{
    //-- >描述：全渠道 -> 补货订单
    public class DAOmniChannelBuHuo
    {
        //临时表名转为带方括号的标识符
        private static string QuoteName(string name)
        {
            // Puts the name in square brackets and doubles any closing bracket, so it is read as
            // one identifier when spliced into SQL; for example "t]1" becomes "[t]]1]". A null
            // name returns null.
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取订单信息
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="order_id">订单编码</param>
        public DbObject GetOrder(DbFactory db, string order_id)
        {
            // The inner join supplies merchant_id from the order's depot, so an order whose
            // depot_id has no b_depot row is not returned.
            string sql = "select a.*,b.merchant_id from u_indent a inner join b_depot b(nolock) on a.depot_id=b.id where a.id=@order_id";
            return db.QueryItem(sql, new { order_id = order_id });
        }
        /// <summary>
        /// 获取订单通知发货单信息
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="order_id">订单编码</param>
        public DbObject GetOutStockOrder(DbFactory db, string order_id)
        {
            // Finds the notice by the order it was raised for (order_id), not by its own id.
            string sql = "select a.*,b.depotid from u_orderoutstock a inner join b_depot b(nolock) on a.depot_id=b.id where a.order_id=@order_id";
            return db.QueryItem(sql, new { order_id = order_id });
        }
        /// <summary>
        /// 写订单通知发货单-主表
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="data">请求数据</param>
        public void Add(DbFactory db, object data)
        {
            //写入订单通知发货单
            db.Insert("u_orderoutstock", data);
        }
        /// <summary>
        /// 写订单通知发货单-明细
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="code">通知发货单编码</param>
        /// <param name="order_id">订单编码</param>
        public void AddSub(DbFactory db, string code, string order_id)
        {
            // Copies every line of the order, gives each a new id from dbo.func_newid() and
            // computes fcalcsums as s_price*nums, e.g. 50 * 3 = 150. An order with no lines
            // inserts nothing and raises no error.
            string sql = @"
insert into u_orderoutstocksub(id,code,clothing_id,x_price,discount,s_price,fcalcsums,nums,cr_date)
select dbo.func_newid(),@code,clothing_id,x_price,discount,s_price,s_price*nums,nums,getdate()
from u_indentsub
where code=@order_id";
            db.Execute(sql, new { code = code, order_id = order_id });
        }

        //添加订单日志
        public void AddOnLineOrderLog(DbBase db, object data)
        {
            StringBuilder sql = new StringBuilder();
            // Parameters bind by name, so data must expose id, code, op_people, op_name, op_date
            // and comment.
            sql.AppendLine(@"
INSERT INTO dbo.u_orderlog_online(id,code,op_people,op_name,op_date,comment)
SELECT @id,@code,@op_people,@op_name,@op_date,@comment");
            ((DbFactory)db).Execute(sql.ToString(), data);
        }

        //修改网单状态
        public void EditOnLineOrderStates(DbBase db, object data, object where)
        {
            ((DbFactory)db).Update("u_order_online", data, where);
        }

        //获取网单单据
        public DbObject GetOnLineOrder(DbBase db, string id)
        {
            StringBuilder sql = new StringBuilder();
            // The label compares parentid of the settlement depot and the stock depot: the first
            // label if they differ, otherwise the second, including when either parentid is null.
            // The LEFT JOIN keeps the online order when no u_indent row matches, leaving bill_code
            // null.
            sql.AppendLine(@"
SELECT a.id,a.order_id,a.code,a.setdepot_id,a.depot_id,b.merchant_id AS setmerchant_id,c.merchant_id,
	   CASE WHEN b.parentid != c.parentid THEN '不同结算方' ELSE '相同结算方' END AS diff_merchant,
       a.comment,CAST(g.code AS VARCHAR(100)) AS bill_code
FROM dbo.u_order_online AS a
INNER JOIN dbo.b_depot AS b ON a.setdepot_id = b.id
INNER JOIN dbo.b_depot AS c ON a.depot_id = c.id
LEFT JOIN dbo.u_indent AS g (NOLOCK) ON a.order_id = g.id
WHERE a.id = @id");
            return ((DbFactory)db).QueryItem(sql.ToString(), new { id = id });
        }

        //导出临时表
        public void GetOnLineOrderSub(DbBase db, string id, string temp)
        {
            StringBuilder sql = new StringBuilder();
            // SELECT INTO creates the named table, so it must not already exist. One row per
            // clothing_id: two lines of one item with nums 2 and 3 give nums 5. Prices come from
            // b_style, discount is always 1 and s_price equals x_price.
            sql.AppendLine(@"
SELECT b.clothing_id,c.style_id,SUM(b.nums) AS nums,AVG(d.j_cost) AS j_cost,AVG(d.j_price) AS j_price,
       AVG(d.x_price) AS x_price,AVG(CAST(1 AS NUMERIC(18,6))) AS discount,AVG(d.x_price) AS s_price,
       MAX(a.comment) AS comment
INTO " + QuoteName(temp) + @"
FROM dbo.u_order_online AS a
INNER JOIN dbo.u_ordersub_online AS b ON a.id = b.code
INNER JOIN dbo.b_clothing AS c ON b.clothing_id = c.id
INNER JOIN dbo.b_style AS d ON c.style_id = d.id
WHERE a.id = @id
GROUP BY b.clothing_id,c.style_id");
            ((DbFactory)db).Query(sql.ToString(), new { id = id });
        }

        //写调拨出记录
        public void AddMove(DbBase db, object data)
        {
            ((DbFactory)db).Insert("u_move", data);
        }

        /// <summary>
        /// Style rows are grouped by style_id and numbered in style_id order, so the third style
        /// gets boxid 'DS00003'. Size rows then find their style row by style_id under this
        /// move_id, so the style insert must run first in the batch.
        /// </summary>
        public void AddMoveSub(DbBase db, string temp, string move_id, CloudParamEntity p)
        {
            ((DbFactory)db).Execute(@"--款式明细
INSERT INTO dbo.u_movestyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.x_price) AS get_x_price,MAX(a.discount) AS get_discount,MAX(a.s_price) AS get_s_price,MAX(a.comment) AS comment
FROM " + QuoteName(temp) + @" a
GROUP BY style_id;

--数量明细
INSERT INTO dbo.u_movesub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + QuoteName(temp) + @" a
INNER JOIN u_movestyle b ON a.style_id=b.style_id
WHERE b.code=@code;",
new { code = move_id });
        }

        //写调拨进记录
        public void AddMSell(DbBase db, object data)
        {
            ((DbFactory)db).Insert("u_msell", data);
        }

        /// <summary>
        /// Same two steps as AddMoveSub, writing u_msellstyle then u_msellsub under msell_id;
        /// numbering restarts at 'DS00001' for each call.
        /// </summary>
        public void AddMSellSub(DbBase db, string temp, string msell_id, CloudParamEntity p)
        {
            ((DbFactory)db).Execute(@"--款式明细
INSERT INTO dbo.u_msellstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'DS'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,
       MAX(a.s_price) AS s_price,MAX(a.x_price) AS get_x_price,MAX(a.discount) AS get_discount,MAX(a.s_price) AS get_s_price,
       MAX(a.comment) AS comment
FROM " + QuoteName(temp) + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_msellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,get_x_price,get_discount,get_s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + QuoteName(temp) + @" a
INNER JOIN u_msellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;",
new { code = msell_id });
        }

        //标签信息
        public DbArray GetTmLabel(DbBase db, string id)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity((DbFactory)db);
            // Returns label rows for one code under a fixed menuid, with tmid renamed to tmcode.
            sql.AppendLine(@"
SELECT tmid AS tmcode,clothingid,clothing_id,nums
FROM @@dblabel..tm_formlist AS a
WHERE a.menuid = '2001029' AND a.code = @id");
            return sql.Query(new { id = id });
        }

        //补货销售单
        public void AddSell(DbBase db, object data)
        {
            ((DbFactory)db).Insert("u_sell", data);
        }

        /// <summary>
        /// Same two steps for the sale lines, with 'QH' boxids such as 'QH00001' and no get_ price
        /// columns.
        /// </summary>
        public void AddSellSub(DbBase db, string temp, string id, CloudParamEntity p)
        {
            ((DbFactory)db).Execute(@"
--款式明细
INSERT INTO u_sellstyle(id,code,boxid,style_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid() AS id,@code AS code,'QH'+RIGHT('00000'+ CAST(ROW_NUMBER()OVER(ORDER BY a.style_id) AS VARCHAR(50)),5) AS boxid,
       style_id,SUM(a.nums),MAX(a.j_cost) AS j_cost,MAX(a.j_price) AS j_price,MAX(a.x_price) AS x_price,MAX(a.discount) AS discount,MAX(a.s_price) AS s_price,
       MAX(a.comment) AS comment
FROM " + QuoteName(temp) + @" a
GROUP BY style_id;

--数量明细
INSERT INTO u_sellsub(id,code,style_code,clothing_id,nums,j_cost,j_price,x_price,discount,s_price,comment)
SELECT dbo.func_newid(),@code AS code,b.id AS style_code,a.clothing_id,a.nums,a.j_cost,a.j_price,a.x_price,a.discount,a.s_price,a.comment
FROM " + QuoteName(temp) + @" a
INNER JOIN u_sellstyle b ON a.style_id=b.style_id
WHERE b.code=@code;",
new { code = id });
        }

        //存在
        public DbArray GetValues(DbBase db, object data, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity((DbFactory)db);
            // Returns the rows matching all three keys in data; an empty result means the label is
            // not recorded.
            sql.AppendLine("select * from @@dblabel..tm_formlist where menuid = @menuid and code = @code and tmid=@tmid");
            return sql.Query(data);
        }
        public void AddTmList(DbBase db, object data, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity((DbFactory)db);
            // Inserts one row from data's nine values, including its own id; no duplicate check is
            // made here.
            sql.AppendLine(@"
INSERT INTO @@dblabel..tm_formlist(id,menuid,code,tmid,clothingid,clothing_id,nums,cr_name,cr_date)
SELECT @id,@menuid,@code,@tmid,@clothingid,@clothing_id,@nums,@cr_name,@cr_date");
            sql.Execute(data);
        }
        public void DelTmList(DbBase db, object data, CloudParamEntity p)
        {
            SqlBuilderEntity sql = new SqlBuilderEntity((DbFactory)db);
            // Deletes every row matching the three keys, so all duplicates of a label go at once.
            sql.AppendLine("delete from @@dblabel..tm_formlist where code = @code and tmid = @tmid and menuid = @menuid;");
            sql.Execute(data);
        }
    }
}
