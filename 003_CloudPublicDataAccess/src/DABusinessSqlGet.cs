/*
 * Builds read-only SQL text for stock, warehouse-document, account and merchant-ledger reports; no
 * method touches a database, and each one just returns the string it assembles. Document queries
 * share one shape: header table a joined to its detail table b on a.id = b.code, then to
 * b_clothing c for style, color and size, keeping only headers whose sure flag is above zero.
 * Apart from getStockRecordsSql, every query uses SELECT ... INTO with the literal token
 * @@temptable as its target, so the text names no concrete table of its own.
 */
using System.Text;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess
{
    public class DABusinessSqlGet
    {
        //获取库存分析列表视图
        public string getStockRecordsSql(){
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();   
            
            // The comma joins put their link conditions in WHERE, so they act as inner joins:
            // records lacking a form type or a clothing row drop out. byjxc = 1 narrows the rows
            // further. Unlike the other queries there is no INTO target, so this text returns rows
            // directly.
            sql.AppendLine(@"SELECT a.*,b.formname,c.style_id,c.color_id,c.size_id
FROM dbo.b_stock_records a,dbo.view_formtype b,dbo.b_clothing c (NOLOCK)
WHERE a.formtype=b.formtype
	AND a.clothing_id=c.id AND a.byjxc=1");
            return sql.ToString();
        }

        public string getStockRecords(){
      //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendLine(@"SELECT a.*,b.formname,c.style_id,c.color_id,c.size_id
INTO @@temptable
FROM dbo.b_stock_records a,dbo.view_formtype b,dbo.b_clothing c (NOLOCK)
WHERE a.formtype=b.formtype
	AND a.clothing_id=c.id");
        
     
            return sql.ToString();
        }

        //获取入库
        public string GetIndepot()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
   
            // Rows come out one per detail line, with the header columns repeated on each. The
            // detail comment is renamed commentsub so it does not clash with the header's
            // a.comment.
            sql.AppendLine(@"SELECT a.[id],a.[code],a.supplier_id,[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_indepot a (NOLOCK)
INNER JOIN dbo.u_indepotsub b (NOLOCK) ON a.id=b.code 
INNER JOIN dbo.b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.sure > 0");
            return sql.ToString();
        }
        //出库
        public string GetOutdepot()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Mirrors GetIndepot column for column, but reads u_outdepot and its detail table;
            // here b_clothing is referenced without the dbo schema prefix.
            sql.AppendLine(@"SELECT a.[id],a.[code],a.supplier_id,[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_outdepot a (NOLOCK)
INNER JOIN dbo.u_outdepotsub b (NOLOCK) ON a.id=b.code 
INNER JOIN b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.sure > 0");
            return sql.ToString();
        }
        //订货单
        public string GetIndent()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Order headers carry setdepot_id in place of supplier_id; otherwise the columns and
            // the sure > 0 filter match the other document queries.
            sql.AppendLine(@"SELECT a.[id],a.[code],[setdepot_id],[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_indent a (NOLOCK)
INNER JOIN dbo.u_indentsub b (NOLOCK) ON a.id=b.code 
INNER JOIN dbo.b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.sure > 0");
            return sql.ToString();
        }
        //销售单
        public string GetSell()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Sales headers add setmerchant_id and merchant_id alongside the two depot columns.
            sql.AppendLine(@"SELECT a.[id],a.[code],setmerchant_id,[setdepot_id],merchant_id,[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_sell a (NOLOCK)
INNER JOIN dbo.u_sellsub b (NOLOCK) ON a.id=b.code 
INNER JOIN dbo.b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.sure > 0");
            return sql.ToString();
        }
        //库存
        public string GetStock()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // AppendFormat is given no arguments, so the text passes through unchanged only while
            // it holds no braces; adding a literal brace here would raise a format error. WHERE 1
            // = 1 is always true and keeps every stock row, so further conditions can follow as
            // AND clauses.
            sql.AppendFormat(@"SELECT depot_id,style_id,color_id,size_id,k_num,p_num,kf_num,kx_num,zt_num 
INTO @@temptable
FROM dbo.b_stock a (NOLOCK)
INNER JOIN b_clothing b (NOLOCK) on a.clothing_id = b.id
WHERE 1 = 1");
            return sql.ToString();
        }
        //应付单
        public string GetCertSupplier()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            
            // Supplier payable headers join u_certsub, the same detail table GetCertMerchant uses.
            // Each line gives a subject code, subject name, summary and the yfsums and yssums
            // amounts; no clothing join is involved.
            sql.AppendLine(@"SELECT a.id,a.code,a.supplier_id,a.set_fktype,a.set_date,a.[comment],a.account_name,[a].[cr_date],[a].[cr_name],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[sure_comment],[selltype],b.st_km_code,b.st_km_name,b.st_zy,b.yfsums,b.yssums,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_certsup a (NOLOCK)
INNER JOIN dbo.u_certsub b (NOLOCK) ON a.id=b.code
WHERE a.sure > 0
");

            return sql.ToString();
        }
        //应收单
        public string GetCertMerchant()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Has the same shape as GetCertSupplier, but reads u_certmch and returns merchant_id
            // in place of supplier_id.
            sql.AppendLine(@"SELECT a.id,a.code,a.merchant_id,a.set_fktype,a.set_date,a.[comment],a.account_name,[a].[cr_date],[a].[cr_name],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[sure_comment],[selltype],b.st_km_code,b.st_km_name,b.st_zy,b.yfsums,b.yssums,b.comment AS commentsub 
INTO @@temptable
FROM dbo.u_certmch a (NOLOCK)
INNER JOIN dbo.u_certsub b (NOLOCK) ON a.id=b.code
WHERE a.sure > 0");
            return sql.ToString();
        }
        //销售预定订货单
        public string GetMSellSet()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Reads the same u_msell tables as GetMSell; the two differ only in the header filter,
            // which here is sure > 0.
            sql.AppendLine(@"SELECT a.[id],a.[code],a.setmerchant_id,[setdepot_id],a.merchant_id,[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_msell a (NOLOCK)
INNER JOIN dbo.u_msellsub b (NOLOCK) ON a.id=b.code 
INNER JOIN dbo.b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.sure > 0");
            return sql.ToString();
        }
        //销售预定单已通过
        public string GetMSell()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Filters on getchk_sure > 0 rather than sure, so it selects a different subset of the
            // same u_msell rows than GetMSellSet does.
            sql.AppendLine(@"SELECT a.[id],a.[code],[setmerchant_id],[setdepot_id],[merchant_id],[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_msell a (NOLOCK)
INNER JOIN dbo.u_msellsub b (NOLOCK) ON a.id=b.code 
INNER JOIN dbo.b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.getchk_sure > 0");
            return sql.ToString();
        }
        //销售预定订货单(已通过)
        public string GetOutindentset()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // Returns the same sales-style column set as GetSell, read from u_outindentset and its
            // detail table.
            sql.AppendLine(@"SELECT a.[id],a.[code],setmerchant_id,setdepot_id,a.merchant_id,[depot_id],[set_date],[get_date],a.[comment],[chk_date],[chk_name],[chk_comment],[sure_date],[sure_name],[a].[cr_date],[a].[cr_name],[sure_comment],[selltype],b.clothing_id,c.style_id,c.color_id,c.size_id,b.nums,b.j_cost,b.j_price,b.x_price,b.discount,b.s_price,b.comment AS commentsub
INTO @@temptable
FROM dbo.u_outindentset a (NOLOCK)
INNER JOIN dbo.u_outindentsetsub b (NOLOCK) ON a.id=b.code 
INNER JOIN dbo.b_clothing c (NOLOCK) on b.clothing_id=c.id
WHERE a.sure > 0");
            return sql.ToString();
        }

        //往来单位往来帐明细
        public string GetMerchantAccountReords()
        {
            //sql   
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // Copies every column of the merchant account records; WHERE 1=1 keeps all rows and
            // lets AND conditions be appended.
            sql.AppendLine(@"SELECT *
INTO @@temptable
FROM dbo.s_merchant_account_records a (NOLOCK)
where 1=1");
         
            return sql.ToString();;
        }
    }
}
