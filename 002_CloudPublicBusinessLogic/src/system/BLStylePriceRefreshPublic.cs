/*
 * Recomputes the unit prices of one bill's styles and detail rows, picking the tables, lookup
 * queries and pricing rules from the menu id given to RefreshPricePublic. The bill id and the name
 * of a freshly built temporary price table are stored in instance fields. The private wrappers
 * read those fields and pass them to DAStylePriceRefresh. Prices are first set in the temporary
 * table from a reference bill, settlement history, price sheets or merchant discounts, as system
 * settings dictate. They are then rounded and written to the style table, the detail table and the
 * bill header totals. Because state lives in fields, one instance should run one refresh at a
 * time.
 */
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess.system;
using System.IO.Compression;
using Cloud.Public;

namespace Cloud.Public.BusinessLogic.system
{
    /// <summary>
    /// Each wrapper in this class creates its own DAStylePriceRefresh and hands it the id and
    /// temp_table fields. The wrappers therefore only make sense after RefreshPricePublic has set
    /// id and the current branch has assigned temp_table. Parameters given to the constructor are
    /// kept in the inherited Params. The difference-bill branches read the type, tmbox_id, sell_id,
    /// tmtake_id and thsh_id entries from it.
    /// </summary>
    public class BLStylePriceRefreshPublic : BaseBusiness
    {
        /// <summary>
        /// Bill id being repriced. RefreshPricePublic sets it before anything else, and every
        /// wrapper that needs a bill reads it from here rather than from a parameter. The
        /// difference return branch replaces it with the sell_id parameter, and that value stays in
        /// the field after the call returns.
        /// </summary>
        string id;
        /// <summary>
        /// Menu id of the latest RefreshPricePublic call, stored next to id.
        /// </summary>
        int menuid;
        /// <summary>
        /// Name of the temporary price table the current pass works on. Every Edit*, Back*Price and
        /// Back*SubPrice wrapper reads this field instead of a parameter. Reassigning it, as the
        /// cross-price, reference and difference branches do, redirects all later wrapper calls to
        /// the new table. The previous table is no longer referenced by this object.
        /// </summary>
        string temp_table;

        /// <summary>
        /// Only stores the caller's parameters in the inherited Params; no database work happens
        /// until RefreshPricePublic is called.
        /// </summary>
        public BLStylePriceRefreshPublic(CloudParamEntity param)
        {
            Params = param;
        }


        /// <summary>
        /// Applies the current-price settings to the temporary table for the transfer-bill
        /// branches. The temp_table parameter shadows the field of the same name, and callers pass
        /// the field. The wrapper adds the id field and the P1002052 flag. byref and the reference
        /// table names cztable_main and cztable_style go through unchanged, so the data layer can
        /// see whether the bill came from a reference bill.
        /// </summary>
        private void UpdateTempTableXJPrice(DbBase db, string x_price, string add_x_price, string temp_table, string table_main, string table_style, string cztable_main, string cztable_style, int byref)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // This is the same setting CreateTempTable reads to choose its table-building query.
            // Reading it here too tells the update which way the table was built, as long as the
            // setting does not change between the two calls.
            bool iscustom = self.SystemParams.GetBoolean("P1002052");
            da.UpdateTempTableXJPrice(db, id, x_price, add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref, iscustom);
        }
        //根据id单据，获取依据单据表头
        private DbObject GetBillByref(DbBase db, string table_main)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Returns the header row of bill id from table_main. Callers read its byref column to
            // decide whether prices are copied from the reference bill. The return-refund branch
            // is the one caller that allows no row to come back, and it then leaves byref at 0.
            DbObject res = da.GetBillByRef(db, id, table_main);
            return res;
        }
        //根据id单据，创建临时表
        private string CreateTempTable(DbBase db, string merchant_id, string depot_id, string table_main, string table_style)
        {
            // Builds the temporary price table from the bill's rows. merchant_id and depot_id are
            // passed as names such as "merchant_id" or "setmerchant_id", not values. Branches
            // switch between the set* pair and the plain pair to price the same bill from either
            // side, as the cross-price passes do.
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            bool iscustom = self.SystemParams.GetBoolean("P1002052");
            // When P1002052 is on, the table is built by CreateTempTableByPriceCustom2 instead of
            // the default query, and the method returns its table name. The same flag is passed to
            // UpdateTempTableXJPrice, so both steps follow the same mode.
            if (iscustom)
            {
                return da.CreateTempTableByPriceCustom2(db, id, merchant_id, depot_id, table_main, table_style);
                
            }
            return da.CreateTempTable(db, id, merchant_id, depot_id, table_main, table_style);
        }
        //根据id单据，创建临时表，通过存储过程判断取哪个价格
        private string CreateTempTableByXprice(DbBase db, string merchant_id, string depot_id, string table_main, string table_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Called only by the retail branch, which then overwrites the prices from follow-price
            // rows. Like the other builders it reads the id field, so id must already be set.
            return da.CreateTempTableByXprice(db, id, merchant_id, depot_id, table_main, table_style);
        }
        //根据id单据，创建临时表，通过价格取价规则，查出现价或零售价取价
        private string CreateTempTableByPriceCustom(DbBase db, string merchant_id, string depot_id, string table_main, string table_style,string price_custom)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Called only by the inventory-adjustment branch. price_custom is a style price column
            // name such as x_price, px_price, j_price, pj_price, j_cost or h_cost, chosen in that
            // branch from a setting label.
            return da.CreateTempTableByPriceCustom(db, id, merchant_id, depot_id, table_main, table_style, price_custom);
        }
        //修改临时表，根据依据单据更改价格
        private void EditTempTableRefPrice(DbBase db, string cztable_main, string cztable_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Overwrites temporary-table prices with those of the reference bill, whose header and
            // style tables are cztable_main and cztable_style. Branches call it when byref is 1,
            // instead of the four-step chain.
            da.EditTempTableRefPrice(db, temp_table, cztable_main, cztable_style);
        }
        //修改临时表，根据单据实体上是否存在改价表更改价格
        private void EditTempTableModifyPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // First step of the standard chain. The chain runs modify-price table, price sheet,
            // operated-style prices, then merchant discount. Callers guard each step with its own
            // CheckTempTable call on the current temporary table.
            da.EditTempTableModifyPrice(db, temp_table);
        }
        //修改临时表，根据定价单更改价格
        private void EditTempTableSetPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Second chain step: applies the price sheet to the temporary table, after the
            // modify-price step.
            da.EditTempTableSetPrice(db, temp_table);
        }
        //修改临时表，计算经营款式的价格
        private void EditTempTableStyleSellSetPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Third chain step: computes prices for operated styles in the temporary table.
            da.EditTempTableStyleSellSetPrice(db, temp_table);
        }
        //修改临时表，通过商家单据更改价格
        private void EditTempTableByMerchant(DbBase db, string column_name)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Fourth and last chain step. column_name is the merchant discount column each branch
            // picks before the call: p_dh_dis, p_bh_dis, p_ph_dis, p_dx_dis or p_md_dis.
            da.EditTempTableByMerchant(db, temp_table, column_name);
        }
        //修改临时表，根据款式实体更改价格
        private void EditTempTableArchivesPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            da.EditTempTableArchivesPrice(db, temp_table);
        }
        //更新临时表，价格小数位舍值方式
        private void BackRound(DbBase db)
        {
            // Reads the rounding mode from P1002115 and the digit count from P1002116 on every
            // call, then rounds the prices in temp_table. Callers run it before BackPrice and
            // BackSubPrice, so the values copied out of the temporary table are the rounded ones.
            // The difference branches make the same call directly against their screened table.
            string round_type = self.SystemParams.GetString("P1002115");
            int round_digit = self.SystemParams.GetInt32("P1002116");
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            da.BackRoundDigit(db, temp_table, round_type, round_digit);
        }
        //更新款式单价ui
        private void BackPrice(DbBase db, string table_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Copies prices from the temporary table into table_style. BackSummany takes no
            // temporary table and works from the bill tables, so it has to come after this call
            // and BackSubPrice.
            da.BackPrice(db, temp_table, table_style);
        }
        //修改临时表，根据依据单据(交叉价格)更改价格
        private void EditTempTableCrossRefPrice(DbBase db, string cztable_main, string cztable_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Cross-price counterpart of EditTempTableRefPrice. It is used only in the final
            // reference-bill block of the u_msell branch, on the table built with the plain
            // merchant_id and depot_id names.
            da.EditTempTableCrossRefPrice(db, temp_table, cztable_main, cztable_style);
        }
        //修改临时表，根据单据实体上是否存在改价表更改价格(交叉价格)
        private void EditTempTableCrossModifyPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // The cross versions of the chain steps that follow mirror the plain ones. They are
            // called only in the second, cross pass of the two u_moveplan and u_msell branches
            // that have one.
            da.EditTempTableCrossModifyPrice(db, temp_table);
        }
        //修改临时表，根据定价单更改价格(交叉价格)
        private void EditTempTableCrossSetPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Cross version of the price-sheet step.
            da.EditTempTableCrossSetPrice(db, temp_table);
        }
        //修改临时表，计算经营款式的价格(交叉价格)
        private void EditTempTableCrossStyleSellSetPrice(DbBase db)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Cross version of the operated-style price step.
            da.EditTempTableCrossStyleSellSetPrice(db, temp_table);
        }
        //修改临时表，通过商家单据更改价格(交叉价格)
        private void EditTempTableCrossByMerchant(DbBase db, string column_name)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Cross version of the merchant discount step, given the same discount_name as the
            // first pass of that branch.
            da.EditTempTableCrossByMerchant(db, temp_table, column_name);
        }
        //更新款式单价ui(交叉价格)
        private void BackCrossPrice(DbBase db, string table_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Writes cross prices from the temporary table into table_style. It is followed by
            // BackCrossSubPrice and BackCrossSummany, in that order, just like the plain
            // write-back.
            da.BackCrossPrice(db, temp_table, table_style);
        }
        //更新单据单价、金额
        private void BackSummany(DbBase db, string table_main, string table_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Recalculates the header totals for bill id in table_main from table_style. It takes
            // no temporary table, so it relies on what BackPrice and BackSubPrice have already
            // written.
            da.BackSummany(db, table_main, table_style, id);
        }
        //更新单据单价、金额(交叉价格)
        private void BackCrossSummany(DbBase db, string table_main, string table_style)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Cross version of the header total update, run after the cross style and detail
            // write-backs.
            da.BackCrossSummany(db, table_main, table_style, id);
        }
        //更新单据明细单价、金额
        private void BackSubPrice(DbBase db, string table_sub)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Copies unit prices from the temporary table to the detail rows of bill id in
            // table_sub and updates their amounts.
            da.BackSubPrice(db, temp_table, table_sub, id);
        }
        //更新单据明细单价、金额
        private void BackSubPrice_special(DbBase db, string table_sub)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            da.BackSubPrice_special(db, temp_table, table_sub, id);
        }
        private void BackSubPriceByRetail(DbBase db, string table_sub)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Detail write-back that the retail branch uses in place of BackSubPrice.
            da.BackSubPriceByRetail(db, temp_table, table_sub, id);
        }
        //更新单据明细单价、金额(交叉价格)
        public void BackCrossSubPrice(DbBase db, string table_sub)
        {
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Cross-price detail write-back. It is public, but like the private wrappers it reads
            // temp_table and id, so it only works after a refresh has set both fields.
            da.BackCrossSubPrice(db, temp_table, table_sub, id);
        }


        /// <summary>
        /// 公共函数，用于批量刷新款式单价
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="menuid"></param>
        public void RefreshPricePublic(DbBase db, string id, int menuid)
        {
            // This data-access object serves the direct da calls in this method, such as
            // CheckTempTable and the settlement lookups. The wrappers create their own instances.
            DAStylePriceRefresh da = new DAStylePriceRefresh();
            // Must come before any wrapper or temp-table call below, because they all read the
            // field. The menu id is kept alongside it.
            this.id = id;
            this.menuid = menuid;
            // Each branch overwrites the names it needs. The cztable_* names stay empty for
            // branches without a reference bill, and discount_name stays empty in the inventory
            // and retail branches, which run no merchant discount step.
            string merchant_id = "";
            string depot_id = "";
            string table_main = "";
            string table_style = "";
            string table_sub = "";
            string cztable_main = "";
            string cztable_style = "";
            string discount_name = "";
            // 0 means prices are not copied from a reference bill. Branches that have one
            // overwrite it from the header's byref column, and some settings force it back to 0.
            int byref = 0;
            //调拨预定
            if (menuid == 1020106)
            {
                // Transfer-booking bills (u_plan) have no reference bill, so the price update
                // below gets empty reference table names and byref 0. The setting P1003001 is
                // passed in the add_x_price position, with an empty string as x_price.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_plan";
                table_style = "u_planstyle";
                table_sub = "u_plansub";
                discount_name = "p_bh_dis";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003001");
                //更新价格
                UpdateTempTableXJPrice(db, "", x_price, temp_table, table_main, table_style, cztable_main, cztable_style, 0);
                // This is the write-back order most branches share: round the temporary table,
                // copy to the style table, copy to the detail rows, then total the header from the
                // updated rows.
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //调拨申请
            else if (menuid == 1020115)
            {
                // u_make bills reference u_plan. The header's byref is passed with u_plan and
                // u_planstyle to UpdateTempTableXJPrice, together with the pair of current-price
                // settings P1003002 and P1003011.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_make";
                table_style = "u_makestyle";
                table_sub = "u_makesub";
                discount_name = "p_bh_dis";
                cztable_main = "u_plan";
                cztable_style = "u_planstyle";
                DbObject o = GetBillByref(db, table_main);
                // Reads byref from the header. A missing header row would leave o null before this
                // read, because only the return-refund branch checks for one.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003002");
                // Passed as add_x_price. Each transfer branch from u_make onward reads its own
                // pair of settings: P1003004/P1003012, P1003005/P1003013, P1003006/P1003014,
                // P1003007/P1003015 and P1003008/P1003016.
                string add_x_price = self.SystemParams.GetString("P1003011");
                //更新价格
                UpdateTempTableXJPrice(db, x_price,add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref);
                // The write-back is the same as in the booking branch. Only the price update
                // before it differs, in its settings and reference tables.
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //调拨申请审核
            else if (menuid == 1020107)
            {
                // u_plansked bills reference u_make, with settings P1003004 and P1003012. Apart
                // from the table names and settings, the steps match the u_make branch.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_plansked";
                table_style = "u_planskedstyle";
                table_sub = "u_planskedsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_make";
                cztable_style = "u_makestyle";
                DbObject o = GetBillByref(db, table_main);
                // byref comes from the u_plansked header and is passed on with the u_make
                // reference names.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003004");
                string add_x_price = self.SystemParams.GetString("P1003012");
                //更新价格
                UpdateTempTableXJPrice(db, x_price, add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref);
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //调拨订单
            else if (menuid == 1020108)
            {
                // u_indepotplan also references u_make, not u_plansked, so any reference prices
                // the data layer uses come from the application bill. Its settings are P1003005
                // and P1003013.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_indepotplan";
                table_style = "u_indepotplanstyle";
                table_sub = "u_indepotplansub";
                discount_name = "p_bh_dis";
                cztable_main = "u_make";
                cztable_style = "u_makestyle";
                DbObject o = GetBillByref(db, table_main);
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003005");
                string add_x_price = self.SystemParams.GetString("P1003013");
                //更新价格
                UpdateTempTableXJPrice(db, x_price, add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref);
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //调拨订单审核
            else if (menuid == 1020109)
            {
                // u_indepot references u_indepotplan, which gives the chain u_make → u_indepotplan
                // → u_indepot. Its settings are P1003006 and P1003014.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_indepot";
                table_style = "u_indepotstyle";
                table_sub = "u_indepotsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_indepotplan";
                cztable_style = "u_indepotplanstyle";
                DbObject o = GetBillByref(db, table_main);
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003006");
                string add_x_price = self.SystemParams.GetString("P1003014");
                //更新价格
                UpdateTempTableXJPrice(db, x_price, add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref);
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //调拨出库申请
            else if (menuid == 1020110)
            {
                // u_outdepotplan references u_make, with settings P1003007 and P1003015. The
                // outbound side is a chain that parallels the inbound one.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_outdepotplan";
                table_style = "u_outdepotplanstyle";
                table_sub = "u_outdepotplansub";
                discount_name = "p_bh_dis";
                cztable_main = "u_make";
                cztable_style = "u_makestyle";
                DbObject o = GetBillByref(db, table_main);
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003007");
                string add_x_price = self.SystemParams.GetString("P1003015");
                //更新价格
                UpdateTempTableXJPrice(db, x_price, add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref);
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //调拨出库申请审核
            else if (menuid == 1020111)
            {
                // u_outdepot references u_outdepotplan, with settings P1003008 and P1003016. The
                // transfer branches from u_make onward differ only in table names, reference
                // tables and setting codes.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_outdepot";
                table_style = "u_outdepotstyle";
                table_sub = "u_outdepotsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_outdepotplan";
                cztable_style = "u_outdepotplanstyle";
                DbObject o = GetBillByref(db, table_main);
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                //取现价及舍值
                string x_price = self.SystemParams.GetString("P1003008");
                string add_x_price = self.SystemParams.GetString("P1003016");
                //更新价格
                UpdateTempTableXJPrice(db, x_price, add_x_price, temp_table, table_main, table_style, cztable_main, cztable_style, byref);
                BackRound(db);
                BackPrice(db, table_style);
                BackSubPrice(db, table_sub);
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //商家申请|商家发货|退货申请|铺货申请|拒发订单|申请调整|调整申请|商家退货
            else if (menuid == 1020101 || menuid == 1020102 || menuid == 1020103 || menuid == 1020104 || menuid == 1020105 || menuid == 2001004 || menuid == 2001005 || menuid == 3001001 || menuid==3001002 || menuid == 3001005 || menuid == 3001006 || menuid == 3001007)
            {
                // Twelve merchant menus share the u_indent tables. They have no reference bill, so
                // prices come only from the four-step chain, with the discount column chosen by
                // menu id.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_indent";
                table_style = "u_indentstyle";
                // In the tests below, each of the twelve menu ids maps to exactly one of p_dh_dis,
                // p_bh_dis, p_ph_dis, p_dx_dis or p_md_dis, so discount_name is never left empty
                // here. For example, 3001006 fails the first test and matches the second, giving
                // p_bh_dis.
                table_sub = "u_indentsub";
                if (menuid == 1020101 || menuid == 2001004 || menuid == 3001001 || menuid == 3001005)
                    discount_name = "p_dh_dis";
                else if (menuid == 1020102 || menuid == 2001005 || menuid == 3001002 || menuid == 3001006)
                    discount_name = "p_bh_dis";
                else if (menuid == 1020103 || menuid == 3001007)
                    discount_name = "p_ph_dis";
                else if (menuid == 1020104)
                    discount_name = "p_dx_dis";
                else if (menuid == 1020105)
                    discount_name = "p_md_dis";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // Each chain step is guarded by a fresh CheckTempTable call. Because the check is
                // repeated before every step, an earlier step that changes its answer keeps the
                // remaining steps from running.
                if (da.CheckTempTable(db,temp_table))
                //修改临时表，根据单据实体上是否存在改价表更改价格
                EditTempTableModifyPrice(db);
            // The price-sheet step runs on whatever the modify-price step left in the table, so
            // the order of these calls matters when both touch the same rows.
            if (da.CheckTempTable(db, temp_table))
                //修改临时表，根据定价单更改价格
                EditTempTableSetPrice(db);
            // The operated-style step comes third, after both the modify-price and price-sheet
            // steps have had their chance.
            if (da.CheckTempTable(db, temp_table))
                //修改临时表，计算经营款式的价格
                EditTempTableStyleSellSetPrice(db);
            // The merchant discount step comes last, using the column chosen by menu id above. The
            // rounding and write-back that follow run whether or not any step ran.
            if (da.CheckTempTable(db, temp_table))
                //修改临时表，通过商家单据更改价格
                EditTempTableByMerchant(db, discount_name);
            //更新临时表，价格小数位舍值方式
            BackRound(db);
            //更新款式价格ui
            BackPrice(db, table_style);
            //更新明细表相应的价格
            BackSubPrice(db, table_sub);
            //更新单据总价
            BackSummany(db, table_main, table_style);
            #endregion
            }
            //退货退款|退货退款审核
            else if (menuid == 1021001 || menuid == 3001008)
            {
                // Return-refund bills (u_quota) reference u_indent. Two settings decide the path.
                // P1005005 takes the discount column from the linked merchant order and disables
                // the reference path. P1005021 chooses which data-layer call copies the reference
                // prices.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_quota";
                table_style = "u_quotastyle";
                table_sub = "u_quotasub";
                discount_name = "p_bh_dis";
                cztable_main = "u_indent";
                cztable_style = "u_indentstyle";
                DbObject o = GetBillByref(db, table_main);
                // A missing header row is tolerated here. byref keeps its default 0 and the
                // four-step chain below runs.
                if (o != null)
                {
                    byref = o.GetInt32("byref");
                }
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // When P1005005 is on, the discount column follows the linked order's type and
                // byref is forced to 0 afterwards. The reference-price path is therefore only
                // reachable with this setting off.
                bool nbyref = self.SystemParams.GetBoolean("P1005005");
                //是否以商家订单原价入驻 1是
                bool tcustom = self.SystemParams.GetBoolean("P1005021");
                if (nbyref)
                {
                    //取商家订单的订货类型
                    DbObject o1 = da.GetQuotaBillIndentType(db, id);
                    // If no order type comes back, discount_name keeps p_bh_dis, but byref is
                    // still reset to 0 below.
                    if (o1 != null)
                    {
                        int type = o1.GetInt32("d_type");
                        // The d_type values 0–4 select the order, replenishment, distribution,
                        // consignment and buyout discount columns, and any other value keeps
                        // p_bh_dis. Example: d_type 3 gives p_dx_dis for the chain's merchant
                        // discount step.
                        switch (type)
                        {
                            //订货
                            case 0: discount_name = "p_dh_dis"; break;
                            //补货
                            case 1: discount_name = "p_bh_dis"; break;
                            //铺货
                            case 2: discount_name = "p_ph_dis"; break;
                            //代销
                            case 3: discount_name = "p_dx_dis"; break;
                            //买断
                            case 4: discount_name = "p_md_dis"; break;
                            // An unknown d_type leaves discount_name as set before the lookup.
                            default: break;
                        }
                    }
                    // The reset sits inside the P1005005 block but outside the found-type test, so
                    // it happens whether or not a type was found.
                    byref = 0;
                }
                // flag true means the reference path uses EditTempTableRefPrice. P1005021 turns it
                // false, so the data layer's EditTempTablePriceByCustom1 copies the reference
                // prices instead.
                bool flag = true;
                //以商家订单原价，表示 1-合作方商家退货单 
                if (tcustom)
                {
                    flag = false;
                }
                //以商家订单原价0 ,表示 1-合作方商家退货单 
                if (byref == 1)
                {
                    //以商家订单原价入驻，不进数据库自取值
                    if (flag)
                    {
                        // Worked case: P1005005 off, header byref 1, P1005021 off. flag stays
                        // true, so u_indent prices are copied by EditTempTableRefPrice and the
                        // chain is skipped.
                        EditTempTableRefPrice(db, cztable_main, cztable_style);
                    }
                    else
                    {
                        // Worked case: P1005005 off, header byref 1, P1005021 on. flag is false,
                        // so EditTempTablePriceByCustom1 sets prices from u_indent and
                        // u_indentstyle and the chain is skipped.
                        da.EditTempTablePriceByCustom1(db, temp_table, cztable_main, cztable_style);
                    }
                }
                else
                {
                    // The chain path is taken whenever byref is not 1. That includes every call
                    // where P1005005 forced byref to 0, and a missing header row.
                    if (da.CheckTempTable( db, temp_table))
                        //修改临时表，根据单据实体上是否存在改价表更改价格
                        EditTempTableModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据定价单更改价格
                        EditTempTableSetPrice(db);
                     if (da.CheckTempTable(db, temp_table))
                        //修改临时表，计算经营款式的价格
                        EditTempTableStyleSellSetPrice(db);
                     if (da.CheckTempTable(db, temp_table))
                        //修改临时表，通过商家单据更改价格
                        EditTempTableByMerchant(db, discount_name);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //退货退款申请|退货退款申请审核|退货退款申请调整|退货退款申请调整审核
            else if (menuid == 1021002 || menuid == 3001009)
            {
                // u_sell bills reference u_quota. byref 1 copies the reference prices; otherwise
                // the chain runs with p_bh_dis. No setting overrides byref here.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_sell";
                table_style = "u_sellstyle";
                table_sub = "u_sellsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_quota";
                cztable_style = "u_quotastyle";
                DbObject o = GetBillByref(db, table_main);
                // This branch reads byref without the null test used for u_quota.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // The reference copy and the chain are alternatives: exactly one of them fills the
                // temporary table before the shared write-back.
                if (byref == 1)
                {
                    EditTempTableRefPrice(db, cztable_main, cztable_style);
                }
                else
                { 
                    // Same guarded four-step order as in the merchant branch.
                    if (da.CheckTempTable(db, temp_table))  
                        //修改临时表，根据单据实体上是否存在改价表更改价格
                        EditTempTableModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据定价单更改价格
                        EditTempTableSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，计算经营款式的价格
                        EditTempTableStyleSellSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，通过商家单据更改价格
                        EditTempTableByMerchant(db, discount_name);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            else if (menuid == 1022001 || menuid == 3001017)
            {
                // Move-plan bills are priced from the set side (setmerchant_id, setdepot_id). This
                // menu has no reference bill and no cross pass, unlike menus 1022002 and 3001038,
                // which use the same u_moveplan tables.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_moveplan";
                table_style = "u_moveplanstyle";
                table_sub = "u_moveplansub";
                discount_name = "p_bh_dis";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // The chain always runs for these menus; there is no settlement-rule lookup in
                // front of it.
                if (da.CheckTempTable(db, temp_table))
                    //修改临时表，根据单据实体上是否存在改价表更改价格
                    EditTempTableModifyPrice(db);
                if (da.CheckTempTable(db, temp_table))
                    //修改临时表，根据定价单更改价格
                    EditTempTableSetPrice(db);
                if (da.CheckTempTable(db, temp_table))
                    //修改临时表，计算经营款式的价格
                    EditTempTableStyleSellSetPrice(db);
                if (da.CheckTempTable(db, temp_table))
                    //修改临时表，通过商家单据更改价格
                    EditTempTableByMerchant(db, discount_name);
                // After the chain, P1007009 optionally applies the data layer's
                // EditTempTablePriceByOneDiscount. That happens before rounding, so the rounded
                // values include its changes.
                bool one_discount = self.SystemParams.GetBoolean("P1007009");
                if (one_discount)
                {
                    da.EditTempTablePriceByOneDiscount(db, temp_table);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            else if (menuid == 1022002 || menuid == 3001038)
            {
                // This u_moveplan menu prices the bill twice. The first pass uses the set-side
                // names and the discount and s_price lookup columns, then the normal write-back.
                // The second builds a new table from the plain merchant_id and depot_id names and
                // writes through the cross wrappers.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_moveplan";
                table_style = "u_moveplanstyle";
                table_sub = "u_moveplansub";
                discount_name = "p_bh_dis";
                // P1007013 holds a discount label. The three recognised labels map to p_dh_dis,
                // p_bh_dis and p_ph_dis; any other text keeps p_bh_dis. The chosen column is used
                // only if a chain fallback runs in either pass.
                string dis_type = self.SystemParams.GetString("P1007013");
                switch (dis_type)
                {
                    case "订货折扣": discount_name = "p_dh_dis"; break;
                    case "补货折扣": discount_name = "p_bh_dis"; break;
                    case "铺货折扣": discount_name = "p_ph_dis"; break;
                    default: break;
                }
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // flag marks that the chain must fill prices. It is set when a settlement lookup
                // finds nothing or when the rule asks for system pricing. sql holds the last
                // lookup query built.
                bool flag = false;
                string sql = "";
                //结算类价格，取价规则
                string m1 = self.SystemParams.GetString("P1007016");
                //结算方法
                string m2 = self.SystemParams.GetString("P1007018");
                // These are the columns the settlement lookup queries use in the first pass. The
                // cross pass repeats the lookups with get_discount and get_s_price.
                string discount_column = "discount";
                string price_column = "s_price";
                // m1 (P1007016) names the pricing rule and m2 (P1007018) the lookup scope. For
                // history-based rules, the data layer builds a query, CheckTempTableByOutIndent
                // tests it, and the update is applied only when the test passes; a failed test
                // sets flag.
                switch (m1)
                {
                    case "取最低发货折扣":
                        // Scope by settlement party only: a single query is tried. If its check
                        // fails, flag is set and the chain fills the prices after the switch.
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        // Scope by shop plus settlement party: the shop-level query is tried
                        // first, then the settlement-party query; flag is set only when both fail.
                        // If m2 matches neither text, no query runs, flag stays false, and the
                        // table is written back with only rounding applied.
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                // Fallback query at settlement-party level, the same one the
                                // single-scope case uses.
                                sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        // Leaving the case with flag false means a lookup already wrote discounts
                        // into the temporary table.
                        break;
                    // Same two-scope pattern with the last-shipment discount queries. Discount
                    // rules apply through UpdateDiscountOperationPublic.
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // The price rules from here on pass price_column to the query builders and
                    // apply through UpdatePriceOperationPublic instead of the discount update.
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // The '(含发货)' variants call the GetMSellStyle*All* query builders, with the
                    // same fallback and flag handling.
                    case "取最小发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Last-shipment price, with the same two scopes and fallback.
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Last-shipment price using the GetMSellStyleLastAll* builders.
                    case "取最后发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Style discount: no lookup and no chain, so the temporary table keeps the
                    // prices it was built with.
                    case "取款式折扣":
                        flag = false;
                        break;
                    // System discount: the lookup is skipped and the table goes straight through
                    // the four-step chain.
                    case "取系统折扣":
                        flag = true;
                        break;
                    // These labels match the ones in P1007013, but here they are the pricing rule
                    // itself. The named discount column is applied directly and the chain is
                    // skipped.
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    // An unrecognised rule leaves flag false, so neither lookup nor chain changes
                    // the table.
                    default:
                        break;
                }
                // Chain fallback for the set-side pass, guarded step by step like the other
                // branches.
                if (flag)
                {
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据单据实体上是否存在改价表更改价格
                        EditTempTableModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据定价单更改价格
                        EditTempTableSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，计算经营款式的价格
                        EditTempTableStyleSellSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，通过商家单据更改价格
                        EditTempTableByMerchant(db, discount_name);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);

                //交叉价格
                merchant_id = "merchant_id";
                // Cross pass. With the plain merchant_id and depot_id names, a new temporary table
                // is built and temp_table is replaced. From here on, every wrapper and direct
                // update works on the second table.
                depot_id = "depot_id";
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                // flag and sql are reset and both settings are read again, so the cross pass
                // decides its path on its own. The first pass's result does not carry over.
                flag = false;
                sql = "";
                m1 = self.SystemParams.GetString("P1007016");
                m2 = self.SystemParams.GetString("P1007018");
                // The cross pass looks up get_discount and get_s_price instead of discount and
                // s_price, with the same query builders.
                discount_column = "get_discount";
                price_column = "get_s_price";
                // The rule handling is the same as in the first pass, but every update now targets
                // the cross table.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            // The shop-level query is tried first here as well, with the
                            // settlement-party query as the fallback.
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Price rules again pass the cross price column and apply through
                    // UpdatePriceOperationPublic.
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Style discount leaves the cross table as built.
                    case "取款式折扣":
                        flag = false;
                        break;
                    case "取系统折扣":
                        flag = true;
                        break;
                    // The fixed discount labels write into the cross table, which this pass then
                    // writes back with the cross wrappers.
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    default:
                        break;
                }
                // The fallback uses the cross versions of the chain steps, still with the
                // discount_name picked from P1007013.
                if (flag)
                {
                    if (da.CheckTempTable(db, temp_table))
                        EditTempTableCrossModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        EditTempTableCrossSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        EditTempTableCrossStyleSellSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        EditTempTableCrossByMerchant(db, discount_name);
                }
                // The shared BackRound rounds the cross table, then the cross write-backs run in
                // the usual style, detail, header order.
                BackRound(db);
                BackCrossPrice(db, table_style);
                BackCrossSubPrice(db, table_sub);
                BackCrossSummany(db, table_main, table_style);
                #endregion
            }
            else if (menuid == 1022003 || menuid == 2001006 || menuid == 3001018)
            {
                // u_move bills, under three menu ids, reference u_moveplan. byref 1 copies the
                // reference prices; otherwise the chain runs. In either case P1007009 can then
                // apply the one-discount update before rounding.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_move";
                table_style = "u_movestyle";
                table_sub = "u_movesub";
                discount_name = "p_bh_dis";
                cztable_main = "u_moveplan";
                cztable_style = "u_moveplanstyle";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                DbObject o = GetBillByref(db, table_main);
                // Here the header is read after the temporary table is built, and only byref is
                // used from it.
                byref = o.GetInt32("byref");
                #region 临时表单价修改(完整性部分)
                // The reference copy replaces the whole chain, but the one-discount setting below
                // still applies afterwards.
                if (byref == 1)
                {
                    EditTempTableRefPrice(db, cztable_main, cztable_style);
                }
                else
                {
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据单据实体上是否存在改价表更改价格
                        EditTempTableModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据定价单更改价格
                        EditTempTableSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，计算经营款式的价格
                        EditTempTableStyleSellSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，通过商家单据更改价格
                        EditTempTableByMerchant(db, discount_name);
                }
                // The same P1007009 setting as the u_moveplan branch, applied after whichever
                // pricing path ran.
                bool one_discount = self.SystemParams.GetBoolean("P1007009");
                if (one_discount)
                {
                    da.EditTempTablePriceByOneDiscount(db, temp_table);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            else if (menuid == 1022005 || menuid == 2001008 || menuid == 3001036 || menuid == 3001039)
            {
                // u_msell branch. byref comes from the header, and P1007004 can force it to 0. A
                // set-side pass and a cross pass are driven by rule P1007017. When the cross pass
                // ends with flag set and byref 1, both passes are redone from the u_moveplan
                // reference bill.
                table_main = "u_msell";
                table_style = "u_msellstyle";
                table_sub = "u_msellsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_moveplan";
                cztable_style = "u_moveplanstyle";
                DbObject o = GetBillByref(db, table_main);
                byref = o.GetInt32("byref");
                // When P1007004 is on, the reference bill is ignored for this bill type.
                if (self.SystemParams.GetBoolean("P1007004"))
                {
                    byref = 0;
                }
                // The party names are assigned after the header read. CreateTempTable below is the
                // first call that uses them.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // flag means a lookup failed or the rule asked for chain or reference pricing;
                // byref then decides which.
                bool flag = false;
                string sql = "";
                //结算类价格，取价规则
                string m1 = self.SystemParams.GetString("P1007017");
                //结算方法
                string m2 = self.SystemParams.GetString("P1007018");
                string discount_column = "discount";
                string price_column = "s_price";
                // The lookup cases match those of the u_moveplan branch. This switch adds
                // '取上级单据折扣', and its system discount also clears byref.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Reference-bill discount sets flag but leaves byref alone. With byref 1,
                    // pricing is deferred to the reference block at the end; with byref 0, the
                    // chain runs.
                    case "取上级单据折扣":
                        flag = true;
                        break;
                    case "取款式折扣":
                        flag = false;
                        break;
                    // System discount also clears byref, so the chain runs even for a bill that
                    // came from a reference bill, and the final reference block is skipped.
                    case "取系统折扣":
                        flag = true;
                        byref = 0;
                        break;
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    default:
                        break;
                }
                // Write-back here depends on both flag and byref. With flag set and byref 1, this
                // pass writes nothing, and the reference block at the end prices the bill.
                if (flag)
                {
                    // Chain and write-back happen only for bills not priced from the reference
                    // bill.
                    if (byref != 1)
                    {
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据单据实体上是否存在改价表更改价格
                            EditTempTableModifyPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据定价单更改价格
                            EditTempTableSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，计算经营款式的价格
                            EditTempTableStyleSellSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，通过商家单据更改价格
                            EditTempTableByMerchant(db, discount_name);
                        BackRound(db);
                        BackPrice(db, table_style);
                        BackSubPrice(db, table_sub);
                        BackSummany(db, table_main, table_style);
                    }
                }
                else
                {
                    // No fallback is needed. Lookups, fixed discounts or the style-discount rule
                    // already left the table ready, so only the write-back runs.
                    BackRound(db);
                    BackPrice(db, table_style);
                    BackSubPrice(db, table_sub);
                    BackSummany(db, table_main, table_style);
                }

                //交叉价格
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                // The cross pass uses a new temporary table built from the plain names. Rule
                // P1007017 and scope P1007018 are read again, and the get_ lookup columns are
                // used.
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                flag = false;
                sql = "";
                m1 = self.SystemParams.GetString("P1007017");
                m2 = self.SystemParams.GetString("P1007018");
                discount_column = "get_discount";
                price_column = "get_s_price";
                // The same cases as the set-side switch, including the byref change for system
                // discount, so byref can be cleared here as well.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastDiscountByDepot(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastDiscountByMerchant(db, id, table_main, table_style, merchant_id, depot_id, discount_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleMinAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleMinAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含发货)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetMSellStyleLastAllPriceByDepot(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetMSellStyleLastAllPriceByMerchant(db, id, table_main, table_style, merchant_id, depot_id, price_column);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Reference-bill discount again sets flag without touching byref.
                    case "取上级单据折扣":
                        flag = true;
                        break;
                    case "取款式折扣":
                        flag = false;
                        break;
                    // Clearing byref here also keeps the final reference block from running.
                    case "取系统折扣":
                        flag = true;
                        byref = 0;
                        break;
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    default:
                        break;
                }
                // Same byref gate as the set-side pass, applied with the cross chain steps and
                // cross write-backs.
                if (flag)
                {
                    if (byref != 1)
                    {
                        if (da.CheckTempTable(db, temp_table))
                            EditTempTableCrossModifyPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            EditTempTableCrossSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            EditTempTableCrossStyleSellSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            EditTempTableCrossByMerchant(db, discount_name);
                        BackRound(db);
                        BackCrossPrice(db, table_style);
                        BackCrossSubPrice(db, table_sub);
                        BackCrossSummany(db, table_main, table_style);
                    }
                }
                else
                {
                    // With no fallback, the cross table is rounded and written back as the switch
                    // left it.
                    BackRound(db);
                    BackCrossPrice(db, table_style);
                    BackCrossSubPrice(db, table_sub);
                    BackCrossSummany(db, table_main, table_style);
                }
                //按依据单据取价
                if (flag && byref == 1)
                {
                    // Worked case: rule '取上级单据折扣', P1007004 off, header byref 1. Both passes set
                    // flag but write nothing, so this block rebuilds a set-side table, copies the
                    // u_moveplan prices into it and writes them back. It then does the same on a
                    // plain-side table with the cross wrappers. The flag tested is the one the
                    // cross pass left.
                    merchant_id = "setmerchant_id";
                    depot_id = "setdepot_id";
                    temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                    // The prices come from the reference u_moveplan and u_moveplanstyle tables
                    // into the newly built set-side table.
                    EditTempTableRefPrice(db, cztable_main, cztable_style);
                    BackRound(db);
                    BackPrice(db, table_style);
                    BackSubPrice(db, table_sub);
                    BackSummany(db, table_main, table_style);
                    // The names are switched again before rebuilding, so temp_table points at the
                    // plain-side table for the cross reference copy and the cross write-back.
                    merchant_id = "merchant_id";
                    depot_id = "depot_id";
                    temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                    EditTempTableCrossRefPrice(db, cztable_main, cztable_style);
                    BackRound(db);
                    BackCrossPrice(db, table_style);
                    BackCrossSubPrice(db, table_sub);
                    BackCrossSummany(db, table_main, table_style);
                }
                #endregion
            }
            //库存调整单
            else if (menuid == 1020113 || menuid == 1020114 || menuid == 1020117 || menuid == 2001013 || menuid == 2001014 || menuid == 3001022 || menuid == 3001023 || menuid == 3001024)
            {
                // Inventory-adjustment bills, under eight menu ids, take one style price column
                // chosen by P1008003. No edit step runs: the table is only rounded and written
                // back.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_inventory";
                table_style = "u_inventorystyle";
                table_sub = "u_inventorysub";
                //根据条码集生成临时表
                string price_custom = "x_price";
                //取价格站
                string k14 = self.SystemParams.GetString("P1008003");
                // Maps the setting's label to a column name, for example '款式实际成本价' to j_cost or
                // '批发原价' to pj_price. Any other text keeps x_price.
                switch (k14)
                {
                    case "款式现价": price_custom = "x_price"; break;
                    case "批发现价": price_custom = "px_price"; break;
                    case "款式原价": price_custom = "j_price"; break;
                    case "批发原价": price_custom = "pj_price"; break;
                    case "款式实际成本价": price_custom = "j_cost"; break;
                    case "款式计划成本价": price_custom = "h_cost"; break;
                    default: break;
                }
                // Uses the chosen column in place of CreateTempTable's default query.
                temp_table = CreateTempTableByPriceCustom(db, merchant_id, depot_id, table_main, table_style, price_custom);
                #region 临时表单价修改(完整性部分)
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //零售记录|零售调价
            else if (menuid == 1021008 || menuid == 1021009 || menuid == 3001020 || menuid == 3001021)
            {
                // Retail bills build their table with CreateTempTableByXprice and then overwrite
                // prices from the s_followpricestyc rows for the bill's depot and set date. This
                // branch runs no rounding step and writes details back with BackSubPriceByRetail.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_retail";
                table_style = "u_retailstyle";
                table_sub = "u_retailsub";
                //根据条码集生成临时表
                temp_table = CreateTempTableByXprice(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // Loads the retail header for its depot_id and set_date. The update below takes
                // d_type 2 rows whose begdate–enddate window contains the set date. It sets
                // x_price and s_price, sets discount to s_price / x_price (1 when x_price is 0 or
                // null), and marks matched rows edit_type 1. Example: x_price 200 and s_price 150
                // give discount 0.75.
                DbObject o = db.QueryItem("SELECT * FROM u_retail AS a WHERE a.id = @id", new { id = id });
                //取最新现价方案按设置日期适用范围的价格
                db.Execute(@"
UPDATE a SET a.x_price = ISNULL(b.x_price, 0),
             a.discount = CASE WHEN ISNULL(b.x_price, 0) = 0 THEN 1 ELSE ISNULL(b.s_price, 0) / ISNULL(b.x_price, 0) END,
             a.s_price = ISNULL(b.s_price, 0),
             a.edit_type = 1
FROM " + temp_table + @" AS a
INNER JOIN (
    SELECT a.style_id,a.x_price,a.discount,a.s_price
    FROM s_followpricestyc AS a
    INNER JOIN " + temp_table + @" AS b ON a.style_id = b.style_id
    WHERE a.depot_id = @depot_id AND CAST(@date AS DATE) BETWEEN begdate AND enddate AND d_type = 2
    GROUP BY a.style_id,a.x_price,a.discount,a.s_price
) AS b ON a.style_id = b.style_id
WHERE a.edit_type = 0", new { depot_id = o.GetString("depot_id"), date = o.GetString("set_date") });
                // Repeats with d_type 1 rows, but still only touches rows whose edit_type is 0. A
                // style already matched by a d_type 2 row keeps that price, and d_type 1 only
                // fills styles the first update missed. Styles matched by neither keep the prices
                // the table was built with.
                db.Execute(@"
UPDATE a SET a.x_price = ISNULL(b.x_price, 0),
             a.discount = CASE WHEN ISNULL(b.x_price, 0) = 0 THEN 1 ELSE ISNULL(b.s_price, 0) / ISNULL(b.x_price, 0) END,
             a.s_price = ISNULL(b.s_price, 0),
             a.edit_type = 1
FROM " + temp_table + @" AS a
INNER JOIN (
    SELECT a.style_id,a.x_price,a.discount,a.s_price
    FROM s_followpricestyc AS a
    INNER JOIN " + temp_table + @" AS b ON a.style_id = b.style_id
    WHERE a.depot_id = @depot_id AND CAST(@date AS DATE) BETWEEN begdate AND enddate AND d_type = 1
    GROUP BY a.style_id,a.x_price,a.discount,a.s_price
) AS b ON a.style_id = b.style_id
WHERE a.edit_type = 0", new { depot_id = o.GetString("depot_id"), date = o.GetString("set_date") });

                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPriceByRetail(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //商品出库申请|商品出库申请审核|出库申请|质检出库
            if (menuid == 1023001 || menuid == 1023002 || menuid == 2001011 || menuid == 3001003 || menuid == 3001012 || menuid == 3001013)
            {
                // A new if chain begins here instead of continuing the else-if chain above, so
                // this test is evaluated even after an earlier branch has run. The menu ids of the
                // two chains do not overlap, so one call still runs at most one branch.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_outindentsq";
                table_style = "u_outindentsqstyle";
                table_sub = "u_outindentsqsub";
                discount_name = "p_bh_dis";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // u_outindentsq bills have no reference bill. Rule P1006003 and scope P1006008
                // choose a settlement lookup, and flag triggers the chain fallback.
                bool flag = false;
                string sql = "";
                //结算类价格，取价规则
                string m1 = self.SystemParams.GetString("P1006003");
                //结算方法
                string m2 = self.SystemParams.GetString("P1006008");
                // Unlike the u_moveplan and u_msell branches, these lookups use the GetStyle*
                // builders, which take no party or column names. The wider variants are the
                // '(含跨区)' rules, not '(含发货)'.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            // The shop-level query is tried first, and the settlement-party query
                            // is the fallback before flag is set.
                            sql = da.GetStyleMinDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // The '(含跨区)' rules call the GetStyle*All* builders, with the same fallback
                    // handling.
                    case "取最小发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Style discount leaves the table as built and runs no chain.
                    case "取款式折扣":
                        flag = false;
                        break;
                    // System discount sends the table straight to the chain. This branch has no
                    // byref to clear.
                    case "取系统折扣":
                        flag = true;
                        break;
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    // Unrecognised rules leave flag false and the table unedited before
                    // write-back.
                    default:
                        break;
                }
                // The chain runs here only when the rule or a failed lookup asked for it.
                if (flag)
                {
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据单据实体上是否存在改价表更改价格
                        EditTempTableModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据定价单更改价格
                        EditTempTableSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，计算经营款式的价格
                        EditTempTableStyleSellSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，通过商家单据更改价格
                        EditTempTableByMerchant(db, discount_name);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //商品出库申请调整|出库申请调整|出库申请调整审核
            else if (menuid == 1023003 || menuid == 3001014)
            {
                // u_outindentchk bills reference u_outindentsq and use rule P1006004. Reference
                // prices are copied only when the rule leaves flag set and byref is 1.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_outindentchk";
                table_style = "u_outindentchkstyle";
                table_sub = "u_outindentchksub";
                cztable_main = "u_outindentsq";
                cztable_style = "u_outindentsqstyle";
                discount_name = "p_bh_dis";
                DbObject o = GetBillByref(db, table_main);
                // byref is read before the rule switch, which can clear it for system discount.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                bool flag = false;
                string sql = "";
                //结算类价格，取价规则
                string m1 = self.SystemParams.GetString("P1006004");
                //结算方法
                string m2 = self.SystemParams.GetString("P1006008");
                // The same cases as the u_outindentsq branch, plus '取上级单据折扣', and system discount
                // also clears byref.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Reference-bill discount sets flag with byref unchanged, so a bill with byref
                    // 1 copies the u_outindentsq prices.
                    case "取上级单据折扣":
                        flag = true;
                        break;
                    case "取款式折扣":
                        flag = false;
                        break;
                    // System discount forces the chain even for a bill that came from a reference
                    // bill.
                    case "取系统折扣":
                        flag = true;
                        byref = 0;
                        break;
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    default:
                        break;
                }
                // Worked case: rule '取最小发货价', scope '按结算方取值', and the lookup finds nothing, so
                // flag is true. With byref 1 the reference prices are copied; with byref 0 the
                // chain runs. When the lookup succeeds, neither runs.
                if (flag)
                {
                    // The reference copy replaces the chain within the fallback.
                    if (byref == 1)
                    {
                        EditTempTableRefPrice(db, cztable_main, cztable_style);
                    }
                    else
                    {
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据单据实体上是否存在改价表更改价格
                            EditTempTableModifyPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据定价单更改价格
                            EditTempTableSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，计算经营款式的价格
                            EditTempTableStyleSellSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，通过商家单据更改价格
                            EditTempTableByMerchant(db, discount_name);
                    }
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //发出商品成本数调整单|库存调整单审核
            else if (menuid == 1023004 || menuid == 2001012 || menuid == 3001004 || menuid == 3001015)
            {
                // u_outindentset bills reference u_outindentchk and use rule P1006005, with the
                // same structure as the branch above.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_outindentset";
                table_style = "u_outindentsetstyle";
                table_sub = "u_outindentsetsub";
                cztable_main = "u_outindentchk";
                cztable_style = "u_outindentchkstyle";
                discount_name = "p_bh_dis";
                DbObject o = GetBillByref(db, table_main);
                // byref here comes from the u_outindentset header.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                bool flag = false;
                string sql = "";
                //结算类价格，取价规则
                string m1 = self.SystemParams.GetString("P1006005");
                //结算方法
                string m2 = self.SystemParams.GetString("P1006008");
                // The case handling matches the u_outindentchk branch, including the byref reset
                // for system discount.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    // Reference-bill discount defers to the byref test in the fallback below.
                    case "取上级单据折扣":
                        flag = true;
                        break;
                    case "取款式折扣":
                        flag = false;
                        break;
                    // Clears byref so the chain, not the reference copy, runs.
                    case "取系统折扣":
                        flag = true;
                        byref = 0;
                        break;
                    case "订货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_dh_dis");
                        flag = false;
                        break;
                    case "补货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_bh_dis");
                        flag = false;
                        break;
                    case "铺货折扣":
                        da.EditTempTableByMerchantDis(db, temp_table, "p_ph_dis");
                        flag = false;
                        break;
                    default:
                        break;
                }
                // Fallback: the reference copy from u_outindentchk when byref is 1, otherwise the
                // guarded chain.
                if (flag)
                {
                    if (byref == 1)
                    {
                        EditTempTableRefPrice(db, cztable_main, cztable_style);
                    }
                    else
                    {
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据单据实体上是否存在改价表更改价格
                            EditTempTableModifyPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，根据定价单更改价格
                            EditTempTableSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，计算经营款式的价格
                            EditTempTableStyleSellSetPrice(db);
                        if (da.CheckTempTable(db, temp_table))
                            //修改临时表，通过商家单据更改价格
                            EditTempTableByMerchant(db, discount_name);
                    }
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //发出商品|出库单审核
            else if (menuid == 1023005 || menuid == 3001016)
            {
                // u_outindent bills reference u_outindentset and have no settlement rule. byref
                // alone chooses between reference prices and the chain.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_outindent";
                table_style = "u_outindentstyle";
                table_sub = "u_outindentsub";
                cztable_main = "u_outindentset";
                cztable_style = "u_outindentsetstyle";
                discount_name = "p_bh_dis";
                DbObject o = GetBillByref(db, table_main);
                // Read from the u_outindent header before the temporary table is built.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                #region 临时表单价修改(完整性部分)
                // With byref 1, the u_outindentset prices are copied and the chain is skipped.
                if (byref == 1)
                {
                    EditTempTableRefPrice(db, cztable_main, cztable_style);
                }
                else
                {
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据单据实体上是否存在改价表更改价格
                        EditTempTableModifyPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，根据定价单更改价格
                        EditTempTableSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，计算经营款式的价格
                        EditTempTableStyleSellSetPrice(db);
                    if (da.CheckTempTable(db, temp_table))
                        //修改临时表，通过商家单据更改价格
                        EditTempTableByMerchant(db, discount_name);
                }
                //更新临时表，价格小数位舍值方式
                BackRound(db);
                //更新款式价格ui
                BackPrice(db, table_style);
                //更新明细表相应的价格
                BackSubPrice(db, table_sub);
                //更新单据总价
                BackSummany(db, table_main, table_style);
                #endregion
            }
            //体验店发出商品
            else if (base.Params.Get("type").Value == "差异" && menuid == 1000001)
            {
                // Difference bill for menu 1000001, reached only when the type parameter equals
                // '差异'; the type parameter is read for every call that reaches this test. It
                // prices u_outindentset with rule P1006005, on a temporary table narrowed by the
                // tmbox_id parameter.
                merchant_id = "setmerchant_id";
                depot_id = "setdepot_id";
                table_main = "u_outindentset";
                table_style = "u_outindentsetstyle";
                table_sub = "u_outindentsetsub";
                cztable_main = "u_outindentchk";
                cztable_style = "u_outindentchkstyle";
                discount_name = "p_bh_dis";
                DbObject o = GetBillByref(db, table_main);
                // byref from the u_outindentset header decides the fallback path below, as in the
                // non-difference branch.
                byref = o.GetInt32("byref");
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                //根据差异筛选生成临时表
                string temp_table1 = da.ScreenTempTableByTmBox(db, temp_table, base.Params.Get("tmbox_id").Value);
                // Pointing the field at the screened table makes every wrapper below, and the
                // lookup updates, act on it.
                temp_table = temp_table1;
                #region 临时表单价修改(完整性部分)
                bool flag = false;
                string sql = "";
                //结算类价格，取价规则
                string m1 = self.SystemParams.GetString("P1006005");
                //结算方法
                string m2 = self.SystemParams.GetString("P1006008");
                // This switch has no system-discount or fixed merchant-discount cases. Those
                // labels fall to default, which leaves flag false and the table unedited before
                // write-back.
                switch (m1)
                {
                    case "取最低发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货折扣":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastDiscountByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdateDiscountOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastDiscountByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdateDiscountOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最小发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleMinAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleMinAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取最后发货价(含跨区)":
                        if (m2 == "按结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else flag = true;
                        }
                        if (m2 == "按店铺+结算方取值")
                        {
                            sql = da.GetStyleLastAllPriceByDepot(db, id, table_main, table_style);
                            if (da.CheckTempTableByOutIndent(db, sql))
                                da.UpdatePriceOperationPublic(db, temp_table, sql);
                            else
                            {
                                sql = da.GetStyleLastAllPriceByMerchant(db, id, table_main, table_style);
                                if (da.CheckTempTableByOutIndent(db, sql))
                                    da.UpdatePriceOperationPublic(db, temp_table, sql);
                                else flag = true;
                            }
                        }
                        break;
                    case "取上级单据折扣":
                        flag = true;
                        break;
                    case "取款式折扣":
                        flag = false;
                        break;
                    // Any other rule, including system or merchant discounts, leaves flag false.
                    default:
                        break;
                }
                // Reference copy or chain, gated exactly as in the u_outindentset branch.
                if (flag)
                {
                    if (byref == 1)
                    {
                        EditTempTableRefPrice(db, cztable_main, cztable_style);
                    }
                    else
                    {
                        // The checks look at temp_table1, and the edit wrappers act on temp_table,
                        // which was pointed at temp_table1 in this branch.
                        if (da.CheckTempTable(db, temp_table1))
                            //修改临时表，根据单据实体上是否存在改价表更改价格
                            EditTempTableModifyPrice(db);
                        if (da.CheckTempTable(db, temp_table1))
                            //修改临时表，根据定价单更改价格
                            EditTempTableSetPrice(db);
                        if (da.CheckTempTable(db, temp_table1))
                            //修改临时表，计算经营款式的价格
                            EditTempTableStyleSellSetPrice(db);
                        if (da.CheckTempTable(db, temp_table1))
                            //修改临时表，通过商家单据更改价格
                            EditTempTableByMerchant(db, discount_name);
                    }
                }
                //更新临时表，价格小数位舍值方式
                string s1 = self.SystemParams.GetString("P1002115");
                // Rounding and write-back call the data layer directly with temp_table1 and the
                // same settings BackRound reads. Since temp_table equals temp_table1 here, this
                // matches the wrapper path.
                int n1 = self.SystemParams.GetInt32("P1002116");
                da.BackRoundDigit(db, temp_table1, s1, n1);
                //更新款式价格ui
                da.BackPrice(db, temp_table1, table_style);
                //更新明细表相应的价格
                da.BackSubPrice(db, temp_table1, table_sub, id);
                //更新单据总价
                da.BackSummany(db, table_main, table_style, id);
                #endregion
            }
            //差异退货单
            else if (base.Params.Get("type").Value == "差异" && menuid == 1000002)
            {
                // Difference return bill for menu 1000002. It prices u_sell, but for the bill
                // named by the sell_id parameter rather than the id passed in.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_sell";
                table_style = "u_sellstyle";
                table_sub = "u_sellsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_quota";
                cztable_style = "u_quotastyle";
                // Overwrites the id field before the temporary table is built, so CreateTempTable
                // and every wrapper use sell_id.
                this.id = base.Params.Get("sell_id").Value;
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                //根据差异筛选生成临时表
                string temp_table1 = da.ScreenTempTableByTmtake(db, temp_table, base.Params.Get("tmtake_id").Value);
                // After screening by the tmtake_id parameter, this branch does no reference-bill
                // or settlement lookup; it runs the guarded four-step chain on the screened table.
                temp_table=temp_table1;
                #region 临时表单价修改(完整性部分)
                //修改临时表，根据单据实体上是否存在改价表更改价格
                if (da.CheckTempTable(db, temp_table1))
                    EditTempTableModifyPrice(db);
                //修改临时表，根据定价单更改价格
                if (da.CheckTempTable(db, temp_table1))
                    EditTempTableSetPrice(db);
                //修改临时表，计算经营款式的价格
                if (da.CheckTempTable(db, temp_table1))
                    EditTempTableStyleSellSetPrice(db);
                //修改临时表，通过商家单据更改价格
                if (da.CheckTempTable(db, temp_table1))
                    EditTempTableByMerchant(db, discount_name);
                //更新临时表，价格小数位舍值方式
                string s1 = self.SystemParams.GetString("P1002115");
                // Uses the same rounding settings as BackRound, applied directly to the screened
                // table.
                int n1 = self.SystemParams.GetInt32("P1002116");
                // Rounding and write-back use temp_table1 and this.id, which is the sell_id bill.
                da.BackRoundDigit(db, temp_table1, s1, n1);
                //更新款式价格ui
                da.BackPrice(db, temp_table1, table_style);
                //更新明细表相应的价格
                da.BackSubPrice(db, temp_table1, table_sub, this.id);
                //更新单据总价
                da.BackSummany(db, table_main, table_style, this.id);
                #endregion
            }
            //差异发出商品成本数调整
            else if (base.Params.Get("type").Value == "差异" && menuid == 1000003)
            {
                // Difference branch for menu 1000003. It prices u_sell for the id passed in, on a
                // table screened by the thsh_id parameter through ScreenTempTableByTmboxOutindent.
                merchant_id = "merchant_id";
                depot_id = "depot_id";
                table_main = "u_sell";
                table_style = "u_sellstyle";
                table_sub = "u_sellsub";
                discount_name = "p_bh_dis";
                cztable_main = "u_quota";
                cztable_style = "u_quotastyle";
                //根据条码集生成临时表
                temp_table = CreateTempTable(db, merchant_id, depot_id, table_main, table_style);
                //根据差异筛选生成临时表
                string temp_table1 = da.ScreenTempTableByTmboxOutindent(db, temp_table, base.Params.Get("thsh_id").Value);
                // Once reassigned, temp_table is both the table the guards check and the one the
                // wrappers edit.
                temp_table = temp_table1;
                #region 临时表单价修改(完整性部分)
                //修改临时表，根据单据实体上是否存在改价表更改价格
                if (da.CheckTempTable(db, temp_table))
                    EditTempTableModifyPrice(db);
                //修改临时表，根据定价单更改价格
                if (da.CheckTempTable(db, temp_table))
                    EditTempTableSetPrice(db);
                //修改临时表，计算经营款式的价格
                if (da.CheckTempTable(db, temp_table))
                    EditTempTableStyleSellSetPrice(db);
                //修改临时表，通过商家单据更改价格
                if (da.CheckTempTable(db, temp_table))
                    EditTempTableByMerchant(db, discount_name);
                //更新临时表，价格小数位舍值方式
                string s1 = self.SystemParams.GetString("P1002115");
                // Same rounding settings as BackRound.
                int n1 = self.SystemParams.GetInt32("P1002116");
                // Direct rounding and write-back through the reassigned temp_table and the
                // original id, in the usual style, detail, header order.
                da.BackRoundDigit(db, temp_table, s1, n1);
                //更新款式价格ui
                da.BackPrice(db, temp_table, table_style);
                //更新明细表相应的价格
                da.BackSubPrice(db, temp_table, table_sub, id);
                //更新单据总价
                da.BackSummany(db, table_main, table_style, id);
                #endregion
            }
        }
    }
}
