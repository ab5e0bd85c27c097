/*
 * Looks up styles, barcodes and style codes for document entry, and works out the sell price and
 * discount a depot gets for a style. Each endpoint opens its own database handle in a using block
 * and reads request values through self. It hands the queries to DASystemStyleInput or
 * BLStyleSellPriceDomain and returns JSON in CloudDataEntity.Data. GetStyle copies the style into
 * a temporary table and reprices it there before reading it back, so the price updates must run
 * between CreateTempTable and GetStyle2. GetStyleSellPrice starts from the domain price, lets
 * system parameters chosen by the menu id replace the discount and s_price, and rounds last.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.Public.Domain;
using Cloud.Public.DataAccess.system;
using Cloud.Public.Domain.styleprice;
using Cloud.Public.BusinessLogic.domain;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// Each public method is exposed under the name in its ApiAttr. Input problems end in a
    /// ResultException, whose message is the text shown to the user.
    /// </summary>
    [ApiAttr("单据录入公共业务处理")]
    public class BLSystemStyleInput : BaseBusiness
    {
        /// <summary>
        /// Builds the style payload for a document entry row. It checks the style parameter, copies
        /// the style into a temp table, rewrites the temp table prices for the calling menu, and
        /// reads the row back. It then adds the style's color and size tables. It throws
        /// ResultException when the style is blank, when nothing matches, or when the style has no
        /// colors or no sizes.
        /// </summary>
        [ApiAttr("public.system.styleinput.get", "获取款式信息")]
        public CloudDataEntity GetStyle()
        {
            CloudDataEntity result = new CloudDataEntity();
            // The temp table and every update on it are used inside this block, while the db
            // handle is open; the handle is disposed when the block ends.
            using (DbBase db = self.GetDbBase()) { 
                
                // The menu id picks which price parameter, and which source document if any, feeds
                // the temp table. A menu matched by none of the branches below keeps the prices
                // that CreateTempTable wrote.
                int menu_id = self.Get("system_menu_id").ToInt32();//菜单
                
                DbObject dataInfo = new DbObject();
                
                // Id is the current document's id. It is only used by the branches that pass
                // document table names, and by the rebate branch that reads u_retail.
                string Id = self.Params.Get("id").Value;
                // style is read before it is checked; both checks below run before it reaches any
                // query.
                string style = self.Params.Get("style").Value;
                
                // CheckParameter tests the key. The next check rejects a value that is empty or
                // whitespace only. Both paths throw the same message.
                if (!self.Params.CheckParameter("style"))
                {
                    throw new ResultException("请录入款式编码/助记码/条码！");
                }

                if (string.IsNullOrWhiteSpace(self.Params.Get("style").Value))
                {
                    throw new ResultException("请录入款式编码/助记码/条码！");
                }
                //验证是否设置款式颜色和尺码资料
                DASystemStyleInput item = new DASystemStyleInput();
                // A style without color and size data is reported through ShowRaiseMessage rather
                // than with a direct ResultException.
                if (!item.existsStyleColorAndSize(db,style))
                {
                    self.ShowRaiseMessage("没有生成款式颜色与尺码资料！");
                }

                //生成临时表
                string tempStyleTable = item.CreateTempTable(db,self.Params, style);
                // The rounding mode and precision are read once and reused by every BackRoundDigit
                // call in the menu branches.
                String Price_round_type = self.SystemParams.GetString("P1002115");//价格进位方式
                int Price_round_Precision = self.SystemParams.GetInt32("P1002116");//价进位精度
                // Each single-menu branch reads its own system parameter, rewrites the temp table
                // prices with UpdateTempTableXJPrice, then rounds them with BackRoundDigit. The
                // rounding must follow the update; run first, it would round the prices that are
                // about to be replaced and leave the new ones unrounded.
                if (menu_id == 1020106)
                {
                    string W1001 = self.SystemParams.GetString("P1003001");
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "", "", "");
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                // Unlike 1020106, this branch passes the table names u_make and u_makestyle
                // together with the document Id. The branches that pass three empty strings give
                // the update no document to work from.
                if (menu_id == 1020115)
                {
                    string W1001 = self.SystemParams.GetString("P1003011");
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "u_make", "u_makestyle", Id);
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                if (menu_id == 1020107)
                {
                    string W1001 = self.SystemParams.GetString("P1003012");
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "", "", "");
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                if (menu_id == 1020108)
                {
                    string W1001 = self.SystemParams.GetString("P1003013");
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "", "", "");
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                if (menu_id == 1020109)
                {
                    string W1001 = self.SystemParams.GetString("P1003014");
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "", "", "");
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                if (menu_id == 1020110)
                {
                    string W1001 = self.SystemParams.GetString("P1003015");
                    // Same pattern as 1020115, with the u_outdepotplan and u_outdepotplanstyle
                    // table names and the document Id.
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "u_outdepotplan", "u_outdepotplanstyle", Id);
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                if (menu_id == 1020111)
                {
                    string W1001 = self.SystemParams.GetString("P1003016");
                    // Same pattern again, with the u_outdepot and u_outdepotstyle table names and
                    // the document Id.
                    item.UpdateTempTableXJPrice(db, W1001, tempStyleTable, "u_outdepot", "u_outdepotstyle", Id);
                    item.BackRoundDigit(db, tempStyleTable, Price_round_type, Price_round_Precision);
                }
                // These eight menus choose a price column from parameter P1008003 instead of
                // calling UpdateTempTableXJPrice. No BackRoundDigit pass runs for them here.
                if (menu_id == 1020113 ||
                    menu_id == 1020114 ||
                    menu_id == 1020117 ||
                    menu_id == 2001013 ||
                    menu_id == 2001014 ||
                    menu_id == 3001022 ||
                    menu_id == 3001023 ||
                    menu_id == 3001024)
                {
                    // The default is x_price, so an empty or unrecognised P1008003 value keeps the
                    // current-price column. The switch only maps its six known labels to column
                    // names, for example 款式计划成本价 to h_cost.
                    string W1003 = "x_price";
                    string purchase_price_type = self.SystemParams.GetString("P1008003");
                    switch(purchase_price_type)
                    {
                        case "款式现价":
                            W1003 = "x_price";
                            break;
                        case "批发现价":
                            W1003 = "px_price";
                            break;
                        case "款式原价":
                            W1003 = "j_price";
                            break;
                        case "批发原价":
                            W1003 = "pj_price";
                            break;
                        case "款式实际成本价":
                            W1003 = "j_cost";
                            break;
                        case "款式计划成本价":
                            W1003 = "h_cost";
                            break;
                    }
                    // W1003 now holds one of the column names listed in the switch, and is handed
                    // to UpdateTempTableByPriceCustom.
                    item.UpdateTempTableByPriceCustom(db, tempStyleTable, W1003);
                }
                //返点开单款的发货折扣和价格
                if (base.MenuId == 1021008 ||
                    base.MenuId == 1021009 ||
                    base.MenuId == 3001020 ||
                    base.MenuId == 3001021)
                {
                    // The document's depot_id and set_date drive three updates, run in priority
                    // order: follow-price rows with d_type 2, then d_type 1, then the plain
                    // b_style current price. Each update touches only rows still at edit_type 0
                    // and sets them to 1, so the first source that matches wins. Within one
                    // d_type, TOP 1 with s_price DESC picks the highest price whose date range
                    // covers set_date. For x_price 200 and s_price 160 the discount is 160/200 =
                    // 0.8. An x_price of 0 or null gives discount 1.
                    DbObject retailData = ((DbFactory)db).QueryItem("SELECT * FROM u_retail AS a WHERE a.id = @id", new { id = Id });

                    ((DbFactory)db).Execute(@"
UPDATE a SET a.x_price = ISNULL(b.x_price, 0),
             a.discount = CASE WHEN ISNULL(b.x_price, 0) = 0 THEN 1 ELSE ISNULL(b.s_price, 0) / ISNULL(b.x_price, 0) END,
             a.s_price = ISNULL(b.s_price, 0),
             a.edit_type = 1
FROM " + tempStyleTable + @" AS a
INNER JOIN (
    SELECT TOP 1 style_id,x_price,discount,s_price
    FROM s_followpricestyc 
    WHERE depot_id = @depot_id AND style_id = @style_id AND CAST(@date AS DATE) BETWEEN begdate AND enddate AND d_type = 2
    GROUP BY style_id,x_price,discount,s_price
	ORDER BY s_price DESC,discount DESC,x_price DESC
) AS b ON a.style_id = b.style_id
WHERE a.edit_type = 0", new { depot_id = retailData.GetString("depot_id"), style_id = style, date = retailData.GetString("set_date") });

                    ((DbFactory)db).Execute(@"
UPDATE a SET a.x_price = ISNULL(b.x_price, 0),
             a.discount = CASE WHEN ISNULL(b.x_price, 0) = 0 THEN 1 ELSE ISNULL(b.s_price, 0) / ISNULL(b.x_price, 0) END,
             a.s_price = ISNULL(b.s_price, 0),
             a.edit_type = 1
FROM " + tempStyleTable + @" AS a
INNER JOIN (
    SELECT TOP 1 style_id,x_price,discount,s_price
    FROM s_followpricestyc 
    WHERE depot_id = @depot_id AND style_id = @style_id AND CAST(@date AS DATE) BETWEEN begdate AND enddate AND d_type = 1
    GROUP BY style_id,x_price,discount,s_price
	ORDER BY s_price DESC,discount DESC,x_price DESC
) AS b ON a.style_id = b.style_id
WHERE a.edit_type = 0", new { depot_id = retailData.GetString("depot_id"), style_id = style, date = retailData.GetString("set_date") });

                    ((DbFactory)db).Execute(@"
UPDATE a SET a.x_price = ISNULL(b.x_price, 0),
             a.discount = CAST(1 AS NUMERIC(18,6)),
             a.s_price = ISNULL(b.x_price, 0),
             a.edit_type = 1
FROM " + tempStyleTable + @" AS a
INNER JOIN (
    SELECT id AS style_id,x_price,j_price,1 AS discount,x_price AS s_price FROM b_style WHERE id = @style_id
) AS b ON a.style_id = b.style_id
WHERE a.edit_type = 0", new { style_id = style });
                }
                // Reads the staged, repriced style back from the temp table. An empty result means
                // no style matched the entered code, barcode or mnemonic.
                DbObject styleData = item.GetStyle2(db, tempStyleTable);
                if (styleData.Count == 0)
                {
                    throw new ResultException("款式编号不存在！");
                }
                // For this menu the style's comment field is blanked before the row is serialized.
                if (menu_id == 1020106)
                {
                    styleData.Set("comment", "");
                }

                // styleid goes in as a plain value, while style, color and size go in as JSON
                // already produced. The whole object is then serialized again, so the nested
                // values reach the client as JSON inside JSON.
                dataInfo.Add("styleid", styleData.GetString("styleid"));
                dataInfo.Add("style", styleData.AsJson());

                // Colors and sizes are read with the raw style value, not through the temp table.
                // Each must have at least one row, or the request fails after all the temp table
                // work is done.
                DataTable dtColor = item.GetColor(db, style);
                if (dtColor.Rows.Count == 0)
                {
                    throw new ResultException("款式没有设置颜色！");
                }
                DataTable dtSize = item.GetSize(db, style);
                if (dtSize.Rows.Count == 0)
                {
                    throw new ResultException("款式没有设置尺码！");
                }
                dataInfo.Add("color", JsonHelper.ModelToJson(dtColor));
                dataInfo.Add("size", JsonHelper.ModelToJson(dtSize));

                result.Data = JsonHelper.ModelToJson(dataInfo);
            }
            return result;
        }

        /// <summary>
        /// Returns the clothing record for a style id passed under the request key code.
        /// CheckStringParams checks the id before any database handle is opened, so a bad id never
        /// reaches the query.
        /// </summary>
        [ApiAttr("public.system.clothing.info.get", "按款式id获取款号资料")]
        public CloudDataEntity GetClothingInfo()
        {
            CloudDataEntity result = new CloudDataEntity();

            string styleId = this.self.Get("code").Value;
            base.self.CheckStringParams("款式id", styleId, true, 301);

            using (DbBase db = self.GetDbBase())
            {
                DASystemStyleInput item = new DASystemStyleInput();
                result.Data = JsonHelper.ModelToJson(item.getClothingInfo(db, styleId));
            }
            return result;
        }

        /// <summary>
        /// Returns only the color and size lists for a style id passed under the key id. Unlike
        /// GetStyle, it passes empty tables through instead of throwing, and it touches no temp
        /// table and no prices.
        /// </summary>
        [ApiAttr("public.system.stylesub.get", "获取款式颜色尺码列表")]
        public CloudDataEntity GetStyleSub()
        {
            CloudDataEntity result = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                DASystemStyleInput da = new DASystemStyleInput();
                DbObject dataInfo = new DbObject();
                
                string style = self.Get("id").Value;
                base.self.CheckStringParams("款式id", style, true, 301);

                dataInfo.Add("color", JsonHelper.ModelToJson(da.GetColor(db, style)));
                dataInfo.Add("size", JsonHelper.ModelToJson(da.GetSize(db, style)));

                result.Data = JsonHelper.ModelToJson(dataInfo);
            }
            return result;
        }

        /// <summary>
        /// Searches style codes matching the typed text, scoped to the current user's id. A blank
        /// style runs no query at all, so Data and RecordCount keep their defaults.
        /// </summary>
        [ApiAttr("public.system.styleid.get", "获取款式编号")]
        public CloudDataEntity GetStyleCode()
        {
            CloudDataEntity result = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                string style = self.Get("style").Value;
                // filter_inputstyle_type is passed through unchanged here. GetClothing below
                // forces it to 0 for users who are not mobile users.
                Int32 filter_inputstyle_type = base.Self.Get("filter_inputstyle_type").AsInt32;
                if (!string.IsNullOrWhiteSpace(style))
                {
                    DASystemStyleInput da = new DASystemStyleInput();
                    DataTable result_dt = da.GetStyleCode(db, style, self.UserInfo.GetString("id"), filter_inputstyle_type);
                    // RecordCount is the number of matching rows and is set next to the serialized
                    // table.
                    result.RecordCount = result_dt.Rows.Count;
                    result.Data = JsonHelper.ModelToJson(result_dt);
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves a scanned barcode to its clothing data for the current user. The barcode is
        /// required and is checked before the database is opened. Whatever getClothing returns is
        /// serialized, even when nothing matched.
        /// </summary>
        [ApiAttr("public.system.clothing.get", "条码扫描")]
        public CloudDataEntity GetClothing()
        {
            CloudDataEntity result = new CloudDataEntity();

            string clothing = base.self.Get("clothing").Value;
            base.self.CheckStringParams("条码", clothing, true, 301);

            Int32 filter_inputstyle_type = base.Self.Get("filter_inputstyle_type").AsInt32;

            using (DbBase db = self.GetDbBase())
            {
                DASystemStyleInput da = new DASystemStyleInput();

                // Only mobile users keep the filter value they sent. Every other user type is
                // forced to 0 before the lookup, so for them the request value has no effect.
                if (self.UserType != EnumUserType.Mobile)
                {
                    filter_inputstyle_type = 0;
                }

                // The lookup takes the barcode, the current user's id and the possibly reset
                // filter.
                DbObject result_info =
                    da.getClothing(db, clothing, self.UserInfo.GetString("id"), filter_inputstyle_type);
                
                result.Data = JsonHelper.ModelToJson(result_info);
            }
            return result;
        }

        /// <summary>
        /// Returns the details for a barcode. Unlike GetClothing, it throws when nothing is found
        /// and puts the barcode in the message between -…- markers.
        /// </summary>
        [ApiAttr("public.system.clothinfo.get", "返回条码信息")]
        public CloudDataEntity GetClothInfo()
        {
            CloudDataEntity result = new CloudDataEntity();

            string cloth = base.self.Get("cloth").Value;
            base.self.CheckStringParams("条码", cloth, true, 301);

            using (DbBase db = self.GetDbBase())
            {
                DASystemStyleInput da = new DASystemStyleInput();
                DbObject result_info = da.getClothInfo((DbFactory)db, cloth);
                if (result_info.Count == 0)
                {
                    throw new ResultException("条码[-" + cloth + "-]不存在！");
                }

                // The serialized data comes from a new getClothInfo call on the same barcode, not
                // from result_info.
                result.Data = JsonHelper.ModelToJson(da.getClothInfo((DbFactory)db, cloth));
            }
            return result;
        }

        /// <summary>
        /// Barcode scan for store cashier entry. The depot and the barcode must both be present;
        /// the lookup then runs with the barcode and the current user's id.
        /// </summary>
        [ApiAttr("public.system.retailcloth.get", "店铺款式收银条码扫描")]
        public CloudDataEntity RetailGetCloth()
        {
            CloudDataEntity result = new CloudDataEntity();

            string clothing = self.Get("clothing").Value;
            string depot_id = self.Get("depot_id").Value;
            base.self.CheckStringParams("店铺编号", depot_id, true, 301);
            base.self.CheckStringParams("条码", clothing, true, 301);
            
            using (DbBase db = self.GetDbBase())
            {
                DASystemStyleInput da = new DASystemStyleInput();
                DbObject result_info =
                    da.getClothingRetail(db, clothing, self.UserInfo.GetString("id"));

                result.Data = JsonHelper.ModelToJson(result_info);
            }
            return result;
        }

        /// <summary>
        /// Computes the sell price and discount that a depot gets for one style.
        /// BLStyleSellPriceDomain supplies the base row with x_price, discount and s_price. If no
        /// price exists, Tag is -1 and Data is left empty. Otherwise rule blocks chosen by the menu
        /// id may replace discount and s_price, or, for the shipping menus, fill get_discount and
        /// get_s_price. The final discount and s_price are rounded by the system rounding
        /// parameters, and the discount is rebuilt from the rounded price.
        /// </summary>
        [ApiAttr("public.system.stylesell.price.get", "按店铺获取款式发货价格")]
        public CloudDataEntity GetStyleSellPrice()
        {
            CloudDataEntity result = new CloudDataEntity();

            using (DbBase db = self.GetDbBase())
            {
                // menu_id selects which of the override blocks below runs. The retail,
                // current-price and shipping menu lists share no ids, so at most one block
                // applies.
                int menu_id = self.Get("system_menu_id").ToInt32();
                string depot_id = self.Get("depot_id").Value;
                string style_id = self.Get("style_id").Value;
                int d_type = self.Get("d_type").ToInt32();

                BLStyleSellPriceDomain styleprice = new BLStyleSellPriceDomain(db, depot_id, style_id, d_type, self.Params);
                // price_type is set on the domain's sellprice before GetPrice runs. It has to stay
                // ahead of that call to take part in the lookup.
                styleprice.sellprice.price_type = self.Get("price_type").AsInt32;
                DepotStyleSellPrice d_price = styleprice.GetPrice();
                // d_price.x_price is the base for every discount and price the blocks below
                // compute.
                if (d_price.exists)
                {
                    DbObject result_data = styleprice.GetData();

                    #region 店铺零售现价模式
                    // Retail-price mode menus. The discount type comes from P1006005, or from
                    // P1006003 for the six menus in the inner check, and the rule comes from
                    // P1006008. If no mode or rule label matches, the domain values stay as they
                    // are.
                    if (menu_id == 1023001 ||
                        menu_id == 1023002 ||
                        menu_id == 2001011 ||
                        menu_id == 3001003 ||
                        menu_id == 3001012 ||
                        menu_id == 3001013 ||
                        menu_id == 1023004 ||
                        menu_id == 2001012 ||
                        menu_id == 3001004 ||
                        menu_id == 3001015)
                    {
                        DASystemStyleInput daSys = new DASystemStyleInput();
                        String retail_discount_type = self.SystemParams.GetString("P1006005");
                        // These six menus replace the discount type with P1006003. The other four
                        // menus in the list keep P1006005.
                        if (menu_id == 1023001 || menu_id == 1023002 || menu_id == 2001011 ||
                            menu_id == 3001003 || menu_id == 3001012 || menu_id == 3001013)
                        {
                            retail_discount_type = self.SystemParams.GetString("P1006003");
                        }
                        String discount_rule = self.SystemParams.GetString("P1006008");
                        #region 计算款式的最低发货折扣
                        // Discount-based mode: the discount found is copied, and s_price is
                        // x_price times it. For example, x_price 200 with discount 0.85 gives
                        // s_price 170. If the final lookup returns no row, the domain values stay.
                        if (retail_discount_type == "取最低发货折扣")
                        {
                            // 按结算方取值 looks only at the settlement party, through the ByMerchant
                            // query.
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetStyleMinDiscountByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    result_data.Set("discount", sdataByMerchant.GetDecimal("discount"));
                                    result_data.Set("s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                }
                            }
                            // 按店铺+结算方取值 tries the depot-level query first. Only an empty depot
                            // result falls back to the merchant query.
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetStyleMinDiscountByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetStyleMinDiscountByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    result_data.Set("discount", sdataByDepot.GetDecimal("discount"));
                                    result_data.Set("s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                }
                            }
                        }
                        #endregion
                        #region 计算款式的最后发货折扣
                        // Same flow as the lowest-discount mode, but it uses the last shipped
                        // discount. The depot-then-merchant fallback works the same way.
                        if (retail_discount_type == "取最后发货折扣")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetStyleLastDiscountByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    result_data.Set("discount", sdataByMerchant.GetDecimal("discount"));
                                    result_data.Set("s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetStyleLastDiscountByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetStyleLastDiscountByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    result_data.Set("discount", sdataByDepot.GetDecimal("discount"));
                                    result_data.Set("s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                }
                            }
                        }
                        #endregion

                        #region 计算款式的最小发货价
                        // Price-based mode: the s_price found is copied, and discount is s_price /
                        // x_price rounded to 6 places. x_price 200 with s_price 150 gives 0.75. An
                        // x_price of 0 gives discount 1 instead of a division by zero.
                        if (retail_discount_type == "取最小发货价")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetStyleMinPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByMerchant.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetStyleMinPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetStyleMinPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByDepot.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                        }
                        #endregion
                        #region 计算款式的最小发货价(含跨区)
                        // The 含跨区 variant calls the MinAll queries. It otherwise matches the
                        // minimum-price mode, including the zero-x_price guard.
                        if (retail_discount_type == "取最小发货价(含跨区)")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetStyleMinAllPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByMerchant.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetStyleMinAllPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetStyleMinAllPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByDepot.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                        }
                        #endregion

                        #region 计算款式的最后发货价
                        // Last-price mode: copies the last s_price found and derives the discount
                        // from x_price the same way as the minimum-price mode.
                        if (retail_discount_type == "取最后发货价")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetStyleLastPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByMerchant.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetStyleLastPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetStyleLastPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByDepot.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                        }
                        #endregion
                        #region 计算款式的最后发货价(含跨区)
                        // The 含跨区 variant of the last-price mode, using the LastAll queries.
                        if (retail_discount_type == "取最后发货价(含跨区)")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetStyleLastAllPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByMerchant.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetStyleLastAllPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetStyleLastAllPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    result_data.Set("s_price", sdataByDepot.GetDecimal("s_price"));
                                    result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                }
                            }
                        }
                        #endregion

                        #region 计算款式的折扣
                        // Style-discount mode runs no lookup. The discount is 1 and s_price equals
                        // x_price, so 200 stays 200.
                        if (retail_discount_type == "取款式折扣")
                        {
                            result_data.Set("discount", 1);
                            result_data.Set("s_price", d_price.x_price);
                        }
                        #endregion
                        #region 计算款式的订货折扣
                        // 订货折扣, 补货折扣 and 铺货折扣 each read one field from GetBrandMerchantDis without
                        // checking Count first: p_dh_dis, p_bh_dis or p_ph_dis in turn. s_price is
                        // x_price times that field.
                        if (retail_discount_type == "订货折扣")
                        {
                            DbObject merchant = daSys.GetBrandMerchantDis(db, depot_id, style_id);
                            result_data.Set("discount", merchant.GetDecimal("p_dh_dis"));
                            result_data.Set("s_price", d_price.x_price * merchant.GetDecimal("p_dh_dis"));
                        }
                        #endregion
                        #region 计算款式的补货折扣
                        // Replenishment mode, using the p_bh_dis field.
                        if (retail_discount_type == "补货折扣")
                        {
                            DbObject merchant = daSys.GetBrandMerchantDis(db, depot_id, style_id);
                            result_data.Set("discount", merchant.GetDecimal("p_bh_dis"));
                            result_data.Set("s_price", d_price.x_price * merchant.GetDecimal("p_bh_dis"));
                        }
                        #endregion
                        #region 计算款式的铺货折扣
                        // Distribution mode, using the p_ph_dis field.
                        if (retail_discount_type == "铺货折扣")
                        {
                            DbObject merchant = daSys.GetBrandMerchantDis(db, depot_id, style_id);
                            result_data.Set("discount", merchant.GetDecimal("p_ph_dis"));
                            result_data.Set("s_price", d_price.x_price * merchant.GetDecimal("p_ph_dis"));
                        }
                        #endregion
                    }
                    #endregion
                    // For these menus, when boolean parameter P1007009 is true, the price goes
                    // back to the style's current price with discount 1. When it is false, the
                    // domain values stay.
                    if (menu_id == 1022001 || menu_id == 3001017 || menu_id == 1022003 ||
                        menu_id == 2001006 || menu_id == 3001018)
                    {
                        bool bo_price = self.SystemParams.GetBoolean("P1007009");
                        if (bo_price)
                        {
                            result_data.Set("discount", 1);
                            result_data.Set("s_price", d_price.x_price);
                        }
                    }
                    #region 发货日计算发货折扣和发货价
                    // Shipping menus. flag chooses where the results go. When it is true they
                    // overwrite discount and s_price. When it is false they go to get_discount and
                    // get_s_price, and the domain discount and s_price stay as they are, still
                    // subject to the rounding below.
                    if (menu_id == 1022002 || menu_id == 3001038 || menu_id == 1022005 ||
                        menu_id == 2001008 || menu_id == 3001036 || menu_id == 3001039)
                    {
                        #region 计算款式的最低发货折扣或补货折扣并分别存入发货折扣和补货折扣字段
                        //单据ID
                        string Id = self.Get("id").Value;
                        // The Id read just above is the current document's id. In this block it is
                        // only used to set flag.
                        DASystemStyleInput daSys = new DASystemStyleInput();
                        // The default discount type is P1007017. The two menus in the check below
                        // switch to P1007016.
                        String discount_type = self.SystemParams.GetString("P1007017");
                        Boolean flag = false;//门店补货开关
                        // flag is true when a u_msell row with this id has setdepot_id equal to
                        // the requested depot.
                        flag = ((DbFactory)db).ExistsSql("SELECT TOP 1 1 FROM u_msell AS a WHERE a.id = @id AND setdepot_id = @depot_id", new { id = Id, depot_id = depot_id });
                        // For these two menus, the u_moveplan check replaces the u_msell result,
                        // and the discount type is reread from P1007016.
                        if (menu_id == 1022002 || menu_id == 3001038)
                        {
                            flag = ((DbFactory)db).ExistsSql("SELECT TOP 1 1 FROM u_moveplan AS a WHERE a.id = @id AND setdepot_id = @depot_id", new { id = Id, depot_id = depot_id });
                            discount_type = self.SystemParams.GetString("P1007016");
                        }
                        // The rule labels match the retail block: merchant only, or depot first
                        // with a merchant fallback when the depot result is empty.
                        String discount_rule = self.SystemParams.GetString("P1007018");
                        #region 计算款式的最小发货折扣
                        // Lowest-discount mode. With flag false, a discount of 0.9 and x_price
                        // 100, get_discount is 0.9 and get_s_price is 90, while discount and
                        // s_price keep the domain values.
                        if (discount_type == "取最低发货折扣")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetMSellStyleMinDiscountByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetMSellStyleMinDiscountByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetMSellStyleMinDiscountByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                }
                            }
                        }
                        #endregion
                        #region 计算款式的最后发货折扣
                        // Last-discount mode: the same flag split and fallback, using the last
                        // shipped discount.
                        if (discount_type == "取最后发货折扣")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetMSellStyleLastDiscountByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetMSellStyleLastDiscountByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetMSellStyleLastDiscountByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 计算款式的最小发货价
                        // Unlike the retail block, the minimum-price modes here read the discount
                        // column from the lookup and multiply x_price by it. They do not copy
                        // s_price and divide.
                        if (discount_type == "取最小发货价")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetMSellStyleMinPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetMSellStyleMinPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetMSellStyleMinPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                }
                            }
                        }
                        #endregion
                        #region 计算款式的最小发货价(含发货)
                        // The 含发货 variant of the minimum-price mode, using the MinAll queries with
                        // the same discount-times-price arithmetic.
                        if (discount_type == "取最小发货价(含发货)")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetMSellStyleMinAllPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByMerchant.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByMerchant.GetDecimal("discount"));
                                    }
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetMSellStyleMinAllPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetMSellStyleMinAllPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                    else
                                    {
                                        result_data.Set("get_discount", sdataByDepot.GetDecimal("discount"));
                                        result_data.Set("get_s_price", d_price.x_price * sdataByDepot.GetDecimal("discount"));
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 计算款式的最后发货价
                        // The last-price modes copy s_price and derive the discount as s_price /
                        // x_price rounded to 6 places. An x_price of 0 gives 1. The target fields
                        // still follow flag.
                        if (discount_type == "取最后发货价")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetMSellStyleLastPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("s_price", sdataByMerchant.GetDecimal("s_price"));
                                        result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                    else
                                    {
                                        result_data.Set("get_s_price", sdataByMerchant.GetDecimal("s_price"));
                                        result_data.Set("get_discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetMSellStyleLastPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetMSellStyleLastPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("s_price", sdataByDepot.GetDecimal("s_price"));
                                        result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                    else
                                    {
                                        result_data.Set("get_s_price", sdataByDepot.GetDecimal("s_price"));
                                        result_data.Set("get_discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                }
                            }
                        }
                        #endregion
                        #region 计算款式的最后发货价(含发货)
                        // The 含发货 variant of the last-price mode, using the LastAll queries.
                        if (discount_type == "取最后发货价(含发货)")
                        {
                            if (discount_rule == "按结算方取值")
                            {
                                DbObject sdataByMerchant = daSys.GetMSellStyleLastAllPriceByMerchant(db, depot_id, style_id);
                                if (sdataByMerchant.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("s_price", sdataByMerchant.GetDecimal("s_price"));
                                        result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                    else
                                    {
                                        result_data.Set("get_s_price", sdataByMerchant.GetDecimal("s_price"));
                                        result_data.Set("get_discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByMerchant.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                }
                            }
                            if (discount_rule == "按店铺+结算方取值")
                            {
                                DbObject sdataByDepot = daSys.GetMSellStyleLastAllPriceByDepot(db, depot_id, style_id);
                                if (sdataByDepot.Count == 0)
                                {
                                    sdataByDepot = daSys.GetMSellStyleLastAllPriceByMerchant(db, depot_id, style_id);
                                }
                                if (sdataByDepot.Count != 0)
                                {
                                    if (flag)
                                    {
                                        result_data.Set("s_price", sdataByDepot.GetDecimal("s_price"));
                                        result_data.Set("discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                    else
                                    {
                                        result_data.Set("get_s_price", sdataByDepot.GetDecimal("s_price"));
                                        result_data.Set("get_discount", Decimal.Round(d_price.x_price == 0 ? 1 : sdataByDepot.GetDecimal("s_price") / d_price.x_price, 6));
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 计算款式的折扣
                        // Style-discount mode: discount 1 and the current price, written to the
                        // field pair that flag selects.
                        if (discount_type == "取款式折扣")
                        {
                            if (flag)
                            {
                                result_data.Set("discount", 1);
                                result_data.Set("s_price", d_price.x_price);
                            }
                            else
                            {
                                result_data.Set("get_discount", 1);
                                result_data.Set("get_s_price", d_price.x_price);
                            }
                        }
                        #endregion
                        #region 计算款式的订货折扣
                        // The three merchant discount modes read p_dh_dis, p_bh_dis or p_ph_dis
                        // from GetBrandMerchantDis and multiply x_price by it, again into the pair
                        // chosen by flag.
                        if (discount_type == "订货折扣")
                        {
                            DbObject merchant = daSys.GetBrandMerchantDis(db, depot_id, style_id);
                            if (flag)
                            {
                                result_data.Set("discount", merchant.GetDecimal("p_dh_dis"));
                                result_data.Set("s_price", d_price.x_price * merchant.GetDecimal("p_dh_dis"));
                            }
                            else
                            {
                                result_data.Set("get_discount", merchant.GetDecimal("p_dh_dis"));
                                result_data.Set("get_s_price", d_price.x_price * merchant.GetDecimal("p_dh_dis"));
                            }
                        }
                        #endregion
                        #region 计算款式的补货折扣
                        if (discount_type == "补货折扣")
                        {
                            DbObject merchant = daSys.GetBrandMerchantDis(db, depot_id, style_id);
                            if (flag)
                            {
                                result_data.Set("discount", merchant.GetDecimal("p_bh_dis"));
                                result_data.Set("s_price", d_price.x_price * merchant.GetDecimal("p_bh_dis"));
                            }
                            else
                            {
                                result_data.Set("get_discount", merchant.GetDecimal("p_bh_dis"));
                                result_data.Set("get_s_price", d_price.x_price * merchant.GetDecimal("p_bh_dis"));
                            }
                       }
                        #endregion
                        #region 计算款式的铺货折扣
                        if (discount_type == "铺货折扣")
                        {
                            DbObject merchant = daSys.GetBrandMerchantDis(db, depot_id, style_id);
                            if (flag)
                            {
                                result_data.Set("discount", merchant.GetDecimal("p_ph_dis"));
                                result_data.Set("s_price", d_price.x_price * merchant.GetDecimal("p_ph_dis"));
                            }
                            else
                            {
                                result_data.Set("get_discount", merchant.GetDecimal("p_ph_dis"));
                                result_data.Set("get_s_price", d_price.x_price * merchant.GetDecimal("p_ph_dis"));
                            }
                        }
                        #endregion
                        #endregion
                    }
                    #endregion
                    // Rounding applies to whatever discount and s_price the blocks above left
                    // behind, including untouched domain values. It never touches get_discount or
                    // get_s_price.
                    String Price_round_type = self.SystemParams.GetString("P1002115");//价格进位方式
                    int Price_round_Precision = self.SystemParams.GetInt32("P1002116");//价格进位精度
                    // Precision outside 0–6 falls back to 6. This keeps the decimals argument of
                    // Math.Round in range and keeps the power of ten small.
                    if (Price_round_Precision < 0 || Price_round_Precision > 6)
                    {
                        Price_round_Precision = 6;
                    }
                    Decimal x_price = result_data.GetDecimal("x_price");
                    Decimal discount = result_data.GetDecimal("discount");
                    decimal s_price = result_data.GetDecimal("s_price");
                    // Each mode rounds s_price to the precision and then rebuilds the discount
                    // from the rounded price. Example with precision 2, x_price 199 and s_price
                    // 132.335: 四舍五入 gives 132.34 and a discount of 0.665025, 只入不舍 gives 132.34,
                    // and 只舍不入 gives 132.33. An unknown mode skips this step.
                    if (Price_round_type == "四舍五入")
                    {
                        //和前端js一致，先用舍入的方式取小数，再用舍入模式来取值
                        discount = x_price == 0 ? 1 : Math.Round(s_price, Price_round_Precision, MidpointRounding.AwayFromZero) / x_price;
                        s_price = Math.Round(s_price, Price_round_Precision, MidpointRounding.AwayFromZero);
                    }
                    else if (Price_round_type == "只入不舍")
                    {
                        // factor is 10^precision. s_price is scaled, rounded up and scaled back:
                        // with precision 1, 12.31 gives ceiling(123.1) = 124, which becomes 12.4.
                        decimal factor = (decimal)Math.Pow(10, Price_round_Precision);
                        discount = x_price == 0 ? 1 : Math.Ceiling(s_price * factor) / factor / x_price;
                        s_price = Math.Ceiling(s_price * factor) / factor;
                    }
                    else if (Price_round_type == "只舍不入")
                    {
                        // Same scaling, rounding down: with precision 1, 12.39 gives floor(123.9)
                        // = 123, which becomes 12.3.
                        decimal factor = (decimal)Math.Pow(10, Price_round_Precision);
                        discount = x_price == 0 ? 1 : Math.Floor(s_price * factor) / factor / x_price;
                        s_price = Math.Floor(s_price * factor) / factor;
                    }
                    // The final 6-place round runs for every mode, so discount and s_price never
                    // carry more than 6 decimals, even when no rounding mode matched.
                    result_data.Set("discount", Math.Round(discount, 6));
                    result_data.Set("s_price", Math.Round(s_price, 6));

                    // Tag 1 means a price exists and Data holds the priced row. Tag -1 in the else
                    // branch means no price, and Data is not set.
                    result.Tag = 1;
                    result.Data = JsonHelper.ModelToJson(result_data);
                }
                else
                {
                    result.Tag = -1;
                }
            }

            return result;
        }

        /// <summary>
        /// Reprices every style line posted with a document, using one domain lookup per detail
        /// row. Unlike GetStyleSellPrice, it applies no menu rules and no rounding. Styles with no
        /// price are left out, so the result can have fewer rows than the input.
        /// </summary>
        [ApiAttr("public.system.stylesell.price.refresh", "刷新单据的款式发货价格")]
        public CloudDataEntity RefreshStyleSellPrice()
        {
            CloudDataEntity result = new CloudDataEntity();
            using (DbBase db = self.GetDbBase())
            {
                List<DepotStyleSellPrice> d_price = new List<DepotStyleSellPrice>();

                string depot_id = self.Get("depot_id").Value;
                int d_type = self.Get("d_type").ToInt32();
                //计算出所有的款式并获取其发货价格，折扣列表
                DbArray DetailData = self.GetDbArray;
                DbArray result_data = new DbArray();
                // Each detail row gets its own domain object and price query. A style_id that
                // appears twice yields two output rows.
                foreach (DbObject detail in DetailData)
                {
                    BLStyleSellPriceDomain styleprice = new BLStyleSellPriceDomain(db, depot_id, detail.GetString("style_id"), d_type, self.Params);
                    DepotStyleSellPrice style_item = styleprice.GetPrice();
                    if (style_item.exists)
                    {
                        DbObject styledata = styleprice.GetData();
                        // style_id from the input row is added to each output row, which links it
                        // back to the input line.
                        styledata.Add("style_id", detail.GetString("style_id"));
                        result_data.Add(styledata);
                    }
                }
                result.Data = JsonHelper.ModelToJson(result_data);
            }
            return result;
        }
    }
}
