/*
 * Overwrites per-style discounts on an outbound bill and then refreshes that bill's summary. Each
 * public method asks DADiscountOperation for one discount per style. Depending on get_mode, the
 * lookup uses either the settlement party alone or the store plus the settlement party, and the
 * store lookup falls back to the settlement-party lookup when it returns no rows. Each returned
 * row is written through EditStyleDiscount and then EditSubDiscount for the same bill, and the
 * summary refresh runs once after the loop. Three methods work on u_outindentchk and two on
 * u_outindentsq; they differ only in which lookup and which refresh they call.
 */
using System.Data;
using System.Text;
using Cloud.Public.BusinessLogic.domain;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.outindent;

namespace Cloud.Public.BusinessLogic.outindent
{

    /// <summary>
    /// Holds no state; each call builds its own data-access and refresh objects and works on the
    /// caller's DbBase.
    /// </summary>
    public class BLDiscountOperationPublic
    {
        /// <summary>
        /// Applies the discounts returned by the Min lookups to the styles of the u_outindentchk
        /// bill with this id.
        /// </summary>
        public void MinDiscountOperationPublic(DbBase db, string id, string get_mode) 
        {
            CloudDataEntity dataEntity = new CloudDataEntity();
            string hd_id = id;
            DADiscountOperation tempObject = new DADiscountOperation();
            DbArray table = new DbArray();
            // get_mode is compared with two exact literals (settlement party only, or store plus
            // settlement party). Any other value leaves table as the empty array created above, so
            // no style is edited, but the refresh below still runs.
            if (get_mode == "按结算方取值")
            {
                table = tempObject.GetStyleMinDiscountByMerchant(db, hd_id, "u_outindentchk");
            }
            if (get_mode == "按店铺+结算方取值")
            {
                table = tempObject.GetStyleMinDiscountByDepot(db, hd_id, "u_outindentchk");
                // The store-level lookup is tried first. If it yields 0 rows, the settlement-party
                // rows replace table entirely; the two results are never merged.
                if (table.Count == 0)
                {
                    table = tempObject.GetStyleMinDiscountByMerchant(db, hd_id, "u_outindentchk");
                }
            }
            // A null result from the settlement-party lookup skips both the edits and the refresh.
            if (table != null)
            {
                foreach (DbObject drItem in table)
                {
                    decimal discount = drItem.GetDecimal("discount");
                    string hd_id1 = hd_id;
                    string style_id = drItem.GetString("style_id");
                    // EditStyleDiscount runs before EditSubDiscount for each style, so three
                    // returned styles make six update calls before the single refresh.
                    tempObject.EditStyleDiscount(db, discount, hd_id1, style_id, "u_outindentchk");
                    tempObject.EditSubDiscount(db, discount, hd_id1, style_id, "u_outindentchk");
                }
                // The refresh runs once, after every style has been edited, rather than once per
                // row.
                BLRefreshSummary brs = new BLRefreshSummary();
                brs.RefreshOutindentchk(db, hd_id);
            }
        }
        /// <summary>
        /// Same flow as MinDiscountOperationPublic on u_outindentchk, but it takes its values from
        /// the Last discount lookups.
        /// </summary>
        public void DiscountOperationPublic(DbBase db, string id, string get_mode) 
        {
            CloudDataEntity dataEntity = new CloudDataEntity();
            string hd_id = id;
            DADiscountOperation tempObject = new DADiscountOperation();
            DbArray table = new DbArray();
            if (get_mode == "按结算方取值")
            {
                table = tempObject.GetStyleLastDiscountByMerchant(db, hd_id, "u_outindentchk");
            }
            if (get_mode == "按店铺+结算方取值")
            {
                table = tempObject.GetStyleLastDiscountByDepot(db, hd_id, "u_outindentchk");
                if (table.Count == 0)
                {
                    table = tempObject.GetStyleLastDiscountByMerchant(db, hd_id, "u_outindentchk");
                }
            }
            if (table != null)
            {
                foreach (DbObject drItem in table)
                {
                    decimal discount = drItem.GetDecimal("discount");
                    string hd_id1 = hd_id;
                    string style_id = drItem.GetString("style_id");
                    tempObject.EditStyleDiscount(db, discount, hd_id1, style_id, "u_outindentchk");
                    tempObject.EditSubDiscount(db, discount, hd_id1, style_id, "u_outindentchk");
                }
                BLRefreshSummary brs = new BLRefreshSummary();
                brs.RefreshOutindentchk(db, hd_id);
            }
        }

        /// <summary>
        /// Same flow on u_outindentchk using the LastAllPrice lookups; each returned row is still
        /// read for its discount column, and that value is what gets written.
        /// </summary>
        public void LastAllDiscountOperationPublic(DbBase db, string id, string get_mode)
        {
            CloudDataEntity dataEntity = new CloudDataEntity();
            string hd_id = id;
            DADiscountOperation tempObject = new DADiscountOperation();
            DbArray table = new DbArray();
            if (get_mode == "按结算方取值")
            {
                table = tempObject.GetStyleLastAllPriceByMerchant(db, hd_id, "u_outindentchk");
            }
            if (get_mode == "按店铺+结算方取值")
            {
                table = tempObject.GetStyleLastAllPriceByDepot(db, hd_id, "u_outindentchk");
                if (table.Count == 0)
                {
                    table = tempObject.GetStyleLastAllPriceByMerchant(db, hd_id, "u_outindentchk");
                }
            }
            if (table != null)
            {
                foreach (DbObject drItem in table)
                {
                    decimal discount = drItem.GetDecimal("discount");
                    string hd_id1 = hd_id;
                    string style_id = drItem.GetString("style_id");
                    tempObject.EditStyleDiscount(db, discount, hd_id1, style_id, "u_outindentchk");
                    tempObject.EditSubDiscount(db, discount, hd_id1, style_id, "u_outindentchk");
                }
                BLRefreshSummary brs = new BLRefreshSummary();
                brs.RefreshOutindentchk(db, hd_id);
            }
        }

        /// <summary>
        /// Counterpart of MinDiscountOperationPublic for u_outindentsq bills: it passes
        /// u_outindentsq to every lookup and edit and ends with RefreshOutindentsq.
        /// </summary>
        public void OutIndentSqMinDiscountOperationPublic(DbBase db, string id, string get_mode)
        {
            CloudDataEntity dataEntity = new CloudDataEntity();
            string hd_id = id;
            DADiscountOperation tempObject = new DADiscountOperation();
            DbArray table = new DbArray();
            if (get_mode == "按结算方取值")
            {
                table = tempObject.GetStyleMinDiscountByMerchant(db, hd_id, "u_outindentsq");
            }
            if (get_mode == "按店铺+结算方取值")
            {
                table = tempObject.GetStyleMinDiscountByDepot(db, hd_id, "u_outindentsq");
                if (table.Count == 0)
                {
                    table = tempObject.GetStyleMinDiscountByMerchant(db, hd_id, "u_outindentsq");
                }
            }
            if (table != null)
            {
                foreach (DbObject drItem in table)
                {
                    decimal discount = drItem.GetDecimal("discount");
                    string hd_id1 = hd_id;
                    string style_id = drItem.GetString("style_id");
                    tempObject.EditStyleDiscount(db, discount, hd_id1, style_id, "u_outindentsq");
                    tempObject.EditSubDiscount(db, discount, hd_id1, style_id, "u_outindentsq");
                }
                BLRefreshSummary brs = new BLRefreshSummary();
                brs.RefreshOutindentsq(db, hd_id);
            }
        }

        /// <summary>
        /// Counterpart of DiscountOperationPublic for u_outindentsq bills, using the Last lookups
        /// and RefreshOutindentsq.
        /// </summary>
        public void OutIndentSqLastDiscountOperationPublic(DbBase db, string id, string get_mode)
        {
            CloudDataEntity dataEntity = new CloudDataEntity();
            string hd_id = id;
            DADiscountOperation tempObject = new DADiscountOperation();
            DbArray table = new DbArray();
            if (get_mode == "按结算方取值")
            {
                table = tempObject.GetStyleLastDiscountByMerchant(db, hd_id, "u_outindentsq");
            }
            if (get_mode == "按店铺+结算方取值")
            {
                table = tempObject.GetStyleLastDiscountByDepot(db, hd_id, "u_outindentsq");
                // An empty store-level result is replaced by the settlement-party result here as
                // well.
                if (table.Count == 0)
                {
                    table = tempObject.GetStyleLastDiscountByMerchant(db, hd_id, "u_outindentsq");
                }
            }
            if (table != null)
            {
                foreach (DbObject drItem in table)
                {
                    decimal discount = drItem.GetDecimal("discount");
                    string hd_id1 = hd_id;
                    string style_id = drItem.GetString("style_id");
                    tempObject.EditStyleDiscount(db, discount, hd_id1, style_id, "u_outindentsq");
                    tempObject.EditSubDiscount(db, discount, hd_id1, style_id, "u_outindentsq");
                }
                BLRefreshSummary brs = new BLRefreshSummary();
                brs.RefreshOutindentsq(db, hd_id);
            }
        }
    }
}
