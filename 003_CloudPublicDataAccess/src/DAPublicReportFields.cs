/*
 * Creates and refreshes the report base tables that hold style, depot, merchant, color and size
 * attributes. Each is built by a SELECT ... INTO whose target table name comes from the caller and
 * is spliced into the SQL text. The style methods restrict rows to the ids in a temp table #sty,
 * stage them in #temp, fill sort-key columns from lookup rows in b_looksub, and then copy #temp
 * into the target. UpdateMainShowOrder rewrites a sort-key column on an existing table, and
 * QueryData runs query text against a report connection.
 */
using System.Linq;
using System.Text;
using Cloud.Public.Domain;
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess
{
    public class DAPublicReportFields
    {
        #region 款式常用汇总字段

        /// <summary>
        /// Builds a single batch through SqlBuilderEntity. AddPowerStyle(p) is called before the
        /// style SQL is appended, and that SQL inner joins #sty, so only style ids present in that
        /// temp table reach the target.
        /// </summary>
        public void Insertbase_style(DbFactory db, string base_style, CloudParamEntity p, bool passwordkey)
        {
            Entity.SqlBuilderEntity sql = new Entity.SqlBuilderEntity(db);
            // The flag becomes 1 or 0 and is passed to func_getpwd_value for both the supplier
            // code and the supplier name columns.
            int passwordtype = passwordkey ? 1 : 0;
            sql.AddPowerStyle(p);
			// Blank or NULL year, season, major-class and minor-class values become 'Z其他'. Their
			// order columns start at 'Z9999' for blanks and 'Z999' otherwise. Each UPDATE then
			// replaces an order with the b_looksub showorder for codes 1000 to 1004, zero-padded
			// to ten characters: showorder 3 gives '0000000003', and NULL gives '0000000Z99'.
			// Under ordinary string comparison these sort before 'Z999', which sorts before
			// 'Z9999', so listed values come first and blanks come last. Brand matches on id and
			// also sets brand_name; the other four match on the text value.
			sql.Sql.AppendLine(
                string.Format(
@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT  a.id, a.styleid, a.s_name AS style_name, a.helpid AS style_help, a.st_brand, 
        CASE WHEN ISNULL(a.st_year,'') = '' THEN 'Z其他' ELSE a.st_year END AS st_year,
        CASE WHEN ISNULL(a.st_month,'') = '' THEN 'Z其他' ELSE a.st_month END AS st_month,
        CASE WHEN ISNULL(a.st_dl,'') = '' THEN 'Z其他' ELSE a.st_dl END AS st_dl,
        CASE WHEN ISNULL(a.st_xl,'') = '' THEN 'Z其他' ELSE a.st_xl END AS st_xl,
        a.st_cloth,
        a.st_xz, a.st_type, a.st_sex, a.st_pitch, a.st_patern, a.st_bd, a.st_selltype, a.st_form, a.st_stylist, a.st_price, a.j_price, a.x_price, a.j_cost,
        a.h_cost, a.unit, a.comment AS style_comment,
        CASE WHEN ISNULL(a.image_url, '') = '' THEN 'no_image_url.jpg' ELSE a.image_url END AS style_image_url,
        a.rptsizegrp_id AS sys_rptsizegrp_id, a.st_material AS st_material, --面料
        a.style_label AS style_style_label, --款式说明
        a.st_template AS style_st_template, --版型
        a.st_element AS style_st_element, --领型
        a.st_colour AS style_st_colour, --元素
        a.st_clothlen AS style_st_clothlen, --衣长
        a.st_outside AS style_st_outside, --袖长
        a.st_thickness AS style_st_thickness, --厚度
        a.st_dh_month AS style_st_dh_month, --订货季度
        a.st_dh_type AS style_st_dh_type, --订货类型
        a.st_dh_date AS style_st_dh_date, --上货日期
        a.st_attribute AS style_st_attribute, --款式属性
        a.st_color_system AS style_st_color_system, --款式色系
        a.st_color_block AS style_st_color_block, --款式色块
        a.st_buyer AS style_st_buyer, --买手
        a.st_wl AS style_st_wl, --是否是营运物料
        a.st_ages AS style_st_ages, --年龄段
        a.st_mbtype AS style_st_mbtype, --目标类别
        a.st_sell_label AS style_st_sell_label, --卖点说明
        a.st_produces AS style_st_produces, --产地
        dbo.func_getpwd_value(supp.supplierid,{0}) AS supplierid, --款式供应商编号
        dbo.func_getpwd_value(supp.s_name,{1}) AS supplier_s_name, --款式供应商名称
        a.brand_id,
        CONVERT(VARCHAR(50), 'Z其他') AS brand_name,
        CONVERT(VARCHAR(50), 'Z999') AS brand_name_order,
        CONVERT(VARCHAR(50), CASE WHEN ISNULL(a.st_year,'') = '' THEN 'Z9999' ELSE 'Z999' END) AS st_year_order,
        CONVERT(VARCHAR(50), CASE WHEN ISNULL(a.st_month,'') = '' THEN 'Z9999' ELSE 'Z999' END) AS st_month_order,
        CONVERT(VARCHAR(50), CASE WHEN ISNULL(a.st_dl,'') = '' THEN 'Z9999' ELSE 'Z999' END) AS st_dl_order,
        CONVERT(VARCHAR(50), CASE WHEN ISNULL(a.st_xl,'') = '' THEN 'Z9999' ELSE 'Z999' END) AS st_xl_order
INTO #temp
FROM dbo.b_style AS a (NOLOCK)
LEFT JOIN dbo.b_supplier AS supp (NOLOCK) ON a.supplier_id = supp.id
INNER JOIN #sty AS t1 ON a.id = t1.id;      

--更新品牌
UPDATE a SET a.brand_name = CASE WHEN ISNULL(b.name,'') = '' THEN 'Z其他' ELSE b.name END, a.brand_name_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.brand_id = b.id AND b.code = '1000'

--更新款式年份
UPDATE a SET a.st_year_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_year = b.name AND b.code = '1001'

--更新款式季节
UPDATE a SET a.st_month_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_month = b.name AND b.code = '1002'

--更新款式大类
UPDATE a SET a.st_dl_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_dl = b.name AND b.code = '1003'

--更新款式小类
UPDATE a SET a.st_xl_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_xl = b.name AND b.code = '1004'

SELECT *
INTO {2}
FROM #temp", passwordtype, passwordtype, base_style));               
            // The DROP, the SELECT INTO #temp, the five updates and the final copy run as one
            // batch, so #temp is visible to every statement. The table named by base_style is
            // created by the final SELECT INTO.
            sql.Execute();
        }

        /// <summary>
        /// passwordkey defaults to 0 and is formatted straight into both func_getpwd_value calls.
        /// </summary>
        public void UpdateBaseStyle(DbFactory db, string base_style, CloudParamEntity p,int passwordkey=0)
        {
            Entity.SqlBuilderEntity sql = new Entity.SqlBuilderEntity(db);
            sql.AddPowerStyle(p);
            // Starts from view_report_basestyle rather than b_style, so blank handling and the
            // initial order values come from that view. Only the five order columns and the two
            // supplier columns are rewritten here; brand_name is left as the view gives it. The
            // target name is concatenated after string.Format runs, so any braces in it are not
            // treated as format items.
            sql.Sql.AppendLine(string.Format(
@"
IF OBJECT_ID('tempdb..#temp')<>0 DROP TABLE #temp
SELECT a.* 
INTO #temp
FROM view_report_basestyle AS a 
INNER JOIN #sty AS t1 ON a.id = t1.id;

--更新供应商
update #temp set supplierid = dbo.func_getpwd_value(supplierid,{0}),
    supplier_s_name = dbo.func_getpwd_value(supplier_s_name,{1});

--更新品牌
UPDATE a SET a.brand_name_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.brand_id = b.id AND b.code = '1000'

--更新款式年份
UPDATE a SET a.st_year_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_year = b.name AND b.code = '1001'

--更新款式季节
UPDATE a SET a.st_month_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_month = b.name AND b.code = '1002'

--更新款式大类
UPDATE a SET a.st_dl_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_dl = b.name AND b.code = '1003'

--更新款式小类
UPDATE a SET a.st_xl_order = RIGHT(REPLICATE('0',10)+CAST(ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') AS VARCHAR(10)),10)
FROM #temp AS a
INNER JOIN dbo.b_looksub AS b (NOLOCK) ON a.st_xl = b.name AND b.code = '1004'

SELECT * 
INTO ",passwordkey,passwordkey)+ base_style + @"
FROM #temp");
            // An empty anonymous object is passed as the parameter set, since the batch binds no
            // parameters.
            sql.Execute(new { });
        }
        #endregion
        #region 仓库常用汇总字段
        public void Insertbase_depot(DbFactory db, string tableName, CloudParamEntity p)
        {
           // Each depot is joined to two merchants: parentid picks the first-level merchant and
           // merchant_id the second-level one. Both joins are inner, so a depot missing either
           // link is left out. The second-level province column is aliased
           // otwomer_merchant_st_province.
           string sql= @"SELECT 
                            dep.id as id,
                            dep.depotid as depot_depotid,
                            dep.helpid as depot_helpid,
                            dep.s_name as depot_s_name,
                            dep.st_area as depot_st_area,
                            dep.st_province as depot_st_province,
                            dep.st_city as depot_st_city ,
                            dep.st_district as depot_st_district,
                            dep.d_type as depot_m_type,
                            onemer.id as onemer_merchant_id,
                            onemer.merchantid as onemer_merchantid,
                            onemer.helpid as onemer_merchant_helpid,
                            onemer.s_name as onemer_merchant_s_name,
                            onemer.st_area as onemer_merchant_st_area,
                            onemer.st_province as onemer_merchant_st_province,
                            onemer.st_city as onemer_merchant_st_city ,
                            onemer.st_district as onemer_merchant_st_district,
                            onemer.m_type as onemer_merchant_m_type,
                            twomer.id as twomer_merchant_id,
                            twomer.merchantid as twomer_merchantid,
                            twomer.helpid as twomer_merchant_helpid,
                            twomer.s_name as twomer_merchant_s_name,
                            twomer.st_area as twomer_merchant_st_area,
                            twomer.st_province as otwomer_merchant_st_province,
                            twomer.st_city as twomer_merchant_st_city ,
                            twomer.st_district as twomer_merchant_st_district,
                            twomer.m_type as twomer_merchant_m_type                                    
                                    
                           INTO      " + tableName + @"
                            from dbo.b_depot dep 
                            inner join dbo.b_merchant onemer on dep.parentid = onemer.id
                            inner join dbo.b_merchant twomer on dep.merchant_id=twomer.id;";
            // The table name was concatenated into the text, and the statement runs with no
            // parameters.
            db.Execute(sql);
        }
        #endregion

        #region 往来单位常用汇总字段
        /// <summary>
        /// 一级往来单位常用汇总字段
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tablename"></param>
        /// <param name="p"></param>
        public void Insertbase_merc_one(DbFactory db, string tablename, CloudParamEntity p)
        {
            // Uses the same depot-to-merchant join as Insertbase_depot, plus an m_type text
            // column. Codes 10, 20, 30, 50 and 51 map to fixed labels, and any other code, NULL
            // included, maps to the '未知类型' label.
            string sql = 
                @"SELECT 
                            dep.id as id,
                            dep.depotid as depot_depotid,
                            dep.helpid as depot_helpid,
                            dep.s_name as depot_s_name,
                            dep.st_area as depot_st_area,
                            dep.st_province as depot_st_province,
                            dep.st_city as depot_st_city ,
                            dep.st_district as depot_st_district,
                            dep.d_type as depot_m_type,
                            onemer.id as onemer_merchant_id,
                            onemer.merchantid as onemer_merchantid,
                            onemer.helpid as onemer_merchant_helpid,
                            onemer.s_name as onemer_merchant_s_name,
                            onemer.st_area as onemer_merchant_st_area,
                            onemer.st_province as onemer_merchant_st_province,
                            onemer.st_city as onemer_merchant_st_city ,
                            onemer.st_district as onemer_merchant_st_district,
                            onemer.m_type as onemer_merchant_m_type,
                            CASE WHEN onemer.m_type=10 THEN '总公司' WHEN onemer.m_type=20 THEN '分公司' WHEN onemer.m_type=30 THEN '代理商' WHEN onemer.m_type=50 THEN '加盟商' WHEN onemer.m_type=51 THEN '二级结算方' ELSE '未知类型' END AS m_type,
                            twomer.id as twomer_merchant_id,
                            twomer.merchantid as twomer_merchantid,
                            twomer.helpid as twomer_merchant_helpid,
                            twomer.s_name as twomer_merchant_s_name,
                            twomer.st_area as twomer_merchant_st_area,
                            twomer.st_province as otwomer_merchant_st_province,
                            twomer.st_city as twomer_merchant_st_city ,
                            twomer.st_district as twomer_merchant_st_district,
                            twomer.m_type as twomer_merchant_m_type                                                                        
                            INTO " + tablename + @"
                            from dbo.b_depot dep 
                            inner join dbo.b_merchant onemer on dep.parentid = onemer.id
                            inner join dbo.b_merchant twomer on dep.merchant_id=twomer.id;";
            db.Execute(sql);
        }


        public void Insertbase_merc_two(DbFactory db, string base_style, CloudParamEntity p)
        {
               // Lists every merchant with no filter, exposing the merchant's own id as the id
               // column.
               string sql= @"SELECT 
                           
                            twomer.id as id,
                            twomer.merchantid as twomer_merchantid,
                            twomer.helpid as twomer_merchant_helpid,
                            twomer.s_name as twomer_merchant_s_name,
                            twomer.st_area as twomer_merchant_st_area,
                            twomer.st_province as otwomer_merchant_st_province,
                            twomer.st_city as twomer_merchant_st_city ,
                            twomer.st_district as twomer_merchant_st_district,
                            twomer.m_type as twomer_merchant_m_type                               
                                    
                           INTO {0}
                           FROM   dbo.b_merchant twomer ;";

               // The target table name fills {0} through string.Format.
               db.Execute(string.Format(sql, base_style));
        }





        #endregion

        #region 颜色常用汇总字段
        public void Insertbase_color(DbFactory db, string base_color, CloudParamEntity @params)
        {
            // Copies every color row into the caller-named table with its id, code, name,
            // showorder and comment.
            string sql = "SELECT id,colorid,colorname,showorder,comment into {0} FROM dbo.b_color";
            db.Execute(string.Format(sql, base_color));
        }
        #endregion

        #region 尺码常用汇总字段
        public void Insertbase_size(DbFactory db, string base_size, CloudParamEntity @params)
        {
            // Works the same way as Insertbase_color, but for sizes.
            string sql = "SELECT id,sizeid,sizename,showorder,comment  into {0} FROM dbo.b_size";
            db.Execute(string.Format(sql, base_size));
        }
        #endregion



        #region update_showorder_maintable
        /// <summary>
        /// 更新主表排序
        /// </summary>
        /// <param name="db"></param>
        /// <param name="table"></param>
        /// <param name="order_column_name"></param>
        /// <param name="column_name"></param>
        /// <param name="code"></param>
        /// <param name="column"></param>
        /// <param name="where"></param>
        /// <param name="p"></param>
        public void UpdateMainShowOrder(DbFactory db, string table, string order_column_name, string column_name, int code, string column, string where, CloudParamEntity p)
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            // The first UPDATE sets the order column to 'Z9999' for rows whose value column is
            // NULL or empty. The second UPDATE then runs over every row of the table, through a
            // LEFT JOIN on view_report_baselooksub by name. It writes column plus a suffix,
            // zero-padded to ten characters: column 'A' with showorder 5 gives '00000000A5', and a
            // NULL value becomes 'Z其他', takes 'Z999' and gives '00000AZ999'. CAST to VARCHAR(10)
            // cuts anything longer than ten characters.
            sql.AppendLine(@"
UPDATE a SET a." + order_column_name + @" = 'Z9999'
FROM " + table + @" AS a
WHERE ISNULL(a." + column_name + @", '') = ''

UPDATE a SET a." + order_column_name + @" = RIGHT(REPLICATE('0',10)+
             CAST('" + column + @"' + 
                  CASE WHEN ISNULL(a." + column_name + @", 'Z其他') = 'Z其他' 
                       THEN 'Z999' ELSE ISNULL(CONVERT(VARCHAR(50), b.showorder), 'Z99') 
                  END AS VARCHAR(10)
                 ),10)
FROM " + table + @" AS a
LEFT JOIN view_report_baselooksub AS b ON a." + column_name + @" = b.name");

            // An int's text is never empty, so this condition holds on every call and the code
            // filter is always added.
            if (!string.IsNullOrEmpty(code.ToString()))
            {
                // The clause follows the LEFT JOIN directly, so it becomes part of the ON
                // condition. Lookup rows with other codes do not match, but no rows of the target
                // table are removed.
                sql.AppendLine(@"AND b.code = @code");
            }

            if (where != "")
            {
                // where is appended verbatim after the join, so it must be a complete clause such
                // as a WHERE condition; an empty string adds nothing.
                sql.AppendLine(where);
            }
            // Only @code is bound as a parameter; the table and column names were built into the
            // text.
            db.Execute(sql.ToString(), new { code });
        }
        #endregion
        public DbArray QueryData(DbReport db, string temp_sql)
        {
            // Runs the given text with an empty parameter object and returns the rows as a
            // DbArray.
            DbArray arry = db.Query(temp_sql, new { });
            return arry;
        }
    }
}
