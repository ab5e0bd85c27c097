/*
 * Runs form checks for bills. The two stock checks read the depot's parameters and pass at once
 * when the depot's P1017 flag is set. Otherwise they pack the detail rows with a positive quantity
 * into a user-defined table type and hand it to the data-access layer, which makes the actual
 * comparison. CheckBillStates maps the current menu number to a bill table and asks the
 * data-access layer for that bill. The remaining public methods pass their arguments to
 * DAFormCheckPublic and return its result, creating a fresh data-access object on each call and
 * using the caller's DbFactory.
 */
using Cloud.Public.DataAccess.form;
using Cloud.Public.Entity;

namespace Cloud.Public.BusinessLogic.form
{
    /**
	 * 表单合法性验证公共类
	 */
    public class BLFormCheckPublic : BaseBusiness
    {
        /// <summary>
        /// Keeps the caller's parameter entity on the inherited self object; the rest of the class
        /// reads state through self, such as the menu number in CheckBillStates.
        /// </summary>
        public BLFormCheckPublic(CloudParamEntity param)
        {
            self.Params = param;
        }

        /**
	     * 检查调出是否超过库存
	     * @param db
	     * @param depot_id //仓库
	     * @param data //配比明细
	     * @return //通过否
	     */
        public bool Check_kc_p_num(DbFactory db, string depot_id, DbArray data)
        {
            DbObject dataDepot = getDepotParams(db, depot_id);
            // Depot parameters are read first; when P1017 is true the method returns true and no
            // detail row or stock figure is examined.
            if (dataDepot.GetBoolean("P1017"))
            {
                return true;
            }
            else
            {
                // Builds an in-memory table in the clothing-nums type layout so the whole detail
                // set reaches the data-access check in a single call.
                UserDefinedTableType dType = new UserDefinedTableType();
                dType.create_type_clothing_nums();

                foreach (DbObject drItem in data)
                {
                    // Only rows with nums above zero are copied: for rows with nums 5, 0 and -2,
                    // only the first is added, so zero and negative lines are never sent to the
                    // check.
                    if (drItem.GetInt32("nums") > 0)
                    {
                        dType.Add2(drItem);
                    }
                }

                DAFormCheckPublic tObject = new DAFormCheckPublic();
                // The data-access result decides the outcome. An empty detail list, or one with no
                // positive nums, still reaches this call with an empty table.
                return tObject.check_depot_kc_p_num(db, depot_id, dType);
            }
        }


        /**
	     * 检查调出是否超过库存
	     * @param db
	     * @param depot_id //仓库
	     * @param data //配比明细
	     * @return //通过否
	     */
        public bool Check_kc_k_num(DbFactory db, string depot_id, DbArray data)
        {
            // Same flow as Check_kc_p_num, including the P1017 bypass and the nums > 0 filter;
            // only the final query, check_depot_kc_k_num, differs.
            DbObject dataDepot = getDepotParams(db, depot_id);
            if (dataDepot.GetBoolean("P1017"))
            {
                return true;
            }
            else
            {
                UserDefinedTableType dType = new UserDefinedTableType();
                dType.create_type_clothing_nums();

                foreach (DbObject drItem in data)
                {
                    if (drItem.GetInt32("nums") > 0)
                    {
                        dType.Add2(drItem);
                    }
                }

                DAFormCheckPublic tObject = new DAFormCheckPublic();
                return tObject.check_depot_kc_k_num(db, depot_id, dType);
            }
        }

        /// <summary>
        /// Passes the bill id to the data-access layer and returns the string it builds; no
        /// checking happens here.
        /// </summary>
        public string SellPickAddCySub(DbFactory db, string id)
        {
            DAFormCheckPublic tObject = new DAFormCheckPublic();
            return tObject.getSellPickAddCySubTempTable(db, id);
        }

        /// <summary>
        /// Returns the data-access answer for the given depot and date unchanged.
        /// </summary>
        public bool GetDepotdateInventory(DbFactory db, string depot_id, System.DateTime date)
        {
            DAFormCheckPublic tObject = new DAFormCheckPublic();
            return tObject.getDepotdateInventory(db, depot_id, date);
        }


        /// <summary>
        /// Chooses a bill table from the menu number, then fetches that bill by id. The tests are
        /// independent ifs rather than else-ifs, but no menu number appears in more than one test,
        /// so their order does not change the result. Several menus share a table; for example,
        /// 1021002 and 1021003 both give u_sell.
        /// </summary>
        public void CheckBillStates(DbFactory db, string id)
        {
            int menuId = self.MenuId;      //菜单号
            DAFormCheckPublic tObject = new DAFormCheckPublic();
            string tableName = "";
            //生产计划单
            if (menuId == 1020106)
            {
                tableName = "u_plan";
            }
            //生产通知单
            if (menuId == 1020115)
            {
                tableName = "u_make";
            }
            //生产进度单
            if (menuId == 1020107)
            {
                tableName = "u_plansked";
            }
            //入库计划单
            if (menuId == 1020108)
            {
                tableName = "u_indepotplan";
            }
            //入库单
            if (menuId == 1020109)
            {
                tableName = "u_indepot";
            }
            //出库计划单
            if (menuId == 1020110)
            {
                tableName = "u_outdepotplan";
            }
            //出库单
            if (menuId == 1020111)
            {
                tableName = "u_outdepot";
            }

            // Every menu number in this group resolves to u_indent.
            if (menuId == 1020101
                || menuId == 1020102
                || menuId == 1020103
                || menuId == 1020104
                || menuId == 1020105
                || menuId == 2001004
                || menuId == 2001005
                || menuId == 3001001
                || menuId == 3001002
                || menuId == 3001005
                || menuId == 3001006)
            {
                tableName = "u_indent";
            }
            //采购配额单
            if (menuId == 1021001)
            {
                tableName = "u_quota";
            }
            //采购入库单
            if (menuId == 1021002)
            {
                tableName = "u_sell";
            }
            //采购退货单
            if (menuId == 1021003)
            {
                tableName = "u_sell";
            }
            //采购验货单
            if (menuId == 1021012)
            {
                tableName = "u_selljh";
            }
            //调拨计划单
            if (menuId == 1022001)
            {
                tableName = "u_moveplan";
            }
            //调拨出库单
            if (menuId == 1022003)
            {
                tableName = "u_move";
            }
            //调拨进货单
            if (menuId == 1022002)
            {
                tableName = "u_moveplan";
            }
            //销售出库单
            if (menuId == 1022005)
            {
                tableName = "u_msell";
            }
            //要货申请单
            if (menuId == 1023001 || menuId == 1023002)
            {
                tableName = "u_outindentsq";
            }
            //要货核定单
            if (menuId == 1023003)
            {
                tableName = "u_outindentchk";
            }
            //出货方案单
            if (menuId == 1023004)
            {
                tableName = "u_outindentset";
            }
            //配货出库单
            if (menuId == 1023005)
            {
                tableName = "u_outindent";
            }
            //直营送货单
            if (menuId == 1081023)
            {
                tableName = "u_certmch";
            }

            // Every menu number in this group resolves to u_inventory.
            if (menuId == 1020113
                || menuId == 1020114
                || menuId == 1020117
                || menuId == 2001013
                || menuId == 2001014
                || menuId == 3001024
                || menuId == 3001022
                || menuId == 3001023)
            {
                tableName = "u_inventory";
            }
            //经销配货单
            if (menuId == 2001011)
            {
                tableName = "u_outindentsq";
            }

            //经销出货方案
            if (menuId == 2001012)
            {
                tableName = "u_outindentset";
            }

            //经销调拨出库单
            if (menuId == 2001006)
            {
                tableName = "u_move";
            }
            //经销零售销售单
            if (menuId == 2001008)
            {
                tableName = "u_msell";
            }
            //经销采购配额单
            if (menuId == 3001008)
            {
                tableName = "u_quota";
            }
            //经销采购入库单
            if (menuId == 3001009)
            {
                tableName = "u_sell";
            }
            //经销采购退货单
            if (menuId == 3001010)
            {
                tableName = "u_sell";
            }
            //经销调拨计划单
            if (menuId == 3001017 || menuId == 3001038)
            {
                tableName = "u_moveplan";
            }
            //经销调拨出库单
            if (menuId == 3001018)
            {
                tableName = "u_move";
            }
            //经销零售销售单
            if (menuId == 3001036 || menuId == 3001039)
            {
                tableName = "u_msell";
            }
            //经销要货申请单
            if (menuId == 3001003 || menuId == 3001012 || menuId == 3001013)
            {
                tableName = "u_outindentsq";
            }
            //经销要货核定单
            if (menuId == 3001014)
            {
                tableName = "u_outindentchk";
            }
            //经销出货方案
            if (menuId == 3001004 || menuId == 3001015)
            {
                tableName = "u_outindentset";
            }

            // A menu number that matches none of the tests leaves tableName empty, and then no
            // bill lookup is made.
            if (tableName != "")
            {
                tObject.GetBillInfo(db, tableName, id);
            }
        }

        /// <summary>
        /// Shared by both stock checks to read the depot's settings row, which holds the P1017 flag
        /// they test.
        /// </summary>
        private DbObject getDepotParams(DbFactory db, string depot_id)
        {
            DAFormCheckPublic tObject = new DAFormCheckPublic();
            return tObject.getDepotParams(db, depot_id);
        }

    }
}
