/*
 * Recalculates merchant account data after sell, outindent, msell and certmch documents are
 * confirmed or unconfirmed. Each sell, outindent and msell handler loads the document by id and
 * joins its two depots to get each one's merchant_id and parentid. It then builds a
 * MerchantAccount for the chosen ids, calling UpdateMerchantAccount with a parentid and
 * UpdateMerchantAccount2 with a merchant_id. Confirm and unconfirm handlers for these three
 * document types run identical code, so the result depends only on the rows already in the tables.
 * All work uses the caller's DbFactory, and several handlers have empty bodies.
 */
#region
using Cloud.Public;
using Cloud.Public.Domain.merchantsums;
using Cloud.Domain.DataAccess;

#endregion

namespace Cloud.Domain.BusinessLogic
{
    public class BLMerchantAccount
    {
        /// <summary>
        /// 重算商家账戶數據
        /// </summary>
        public void CalcMerchantAccount(DbFactory db, string merchant_id)
        {
            // Delegates the whole recalculation to a stored procedure, passing merchant_id as its
            // single parameter; no other method in this class calls it.
            db.Execute("exec proc_calc_merchant_account_records_obj @merchant_id;", new { merchant_id });
        }

        /// <summary>
        /// Empty body: calling this, or any handler with an empty body below, leaves the database
        /// unchanged.
        /// </summary>
        public void SureQuota(DbFactory db, string id)
        {
        }

        public void UnSureQuota(DbFactory db, string id)
        {
        }

        public void SureSell(DbFactory db, string id)
        {
            // Joins u_sell to b_depot twice: b is the setdepot and c is the depot, and b's columns
            // get set-prefixed aliases so they don't clash with c's merchant_id and parentid.
            // These are inner joins, so if either depot row is missing no row comes back and the
            // block below is skipped.
            DbObject obj =
                db.QueryItem(@"SELECT a.id,a.setdepot_id,b.merchant_id AS setmerchant_id,b.parentid AS set_parentid,
	a.depot_id,c.merchant_id,c.parentid
FROM u_sell a,dbo.b_depot b,dbo.b_depot c
WHERE a.id = @id 
	AND a.setdepot_id = b.id
	AND a.depot_id = c.id", new { id });
            if (!obj.IsEmpty())
            {
                // Sell reads the unprefixed columns, which come from the depot (c) side despite
                // the _set variable names. setmerchant_id and set_parentid are selected but not
                // read here.
                MerchantAccount baseDepot_set = new MerchantAccount(db, obj.GetString("parentid"));
                baseDepot_set.UpdateMerchantAccount();

                MerchantAccount merchant_set = new MerchantAccount(db, obj.GetString("merchant_id"));
                merchant_set.UpdateMerchantAccount2();
            }
        }

        /// <summary>
        /// Same query and the same two refreshes as SureSell, so confirming or unconfirming a sell
        /// refreshes exactly the same accounts.
        /// </summary>
        public void UnSureSell(DbFactory db, string id)
        {
            DbObject obj =
                db.QueryItem(@"SELECT a.id,a.setdepot_id,b.merchant_id AS setmerchant_id,b.parentid AS set_parentid,
	a.depot_id,c.merchant_id,c.parentid
FROM u_sell a,dbo.b_depot b,dbo.b_depot c
WHERE a.id = @id 
	AND a.setdepot_id = b.id
	AND a.depot_id = c.id", new { id });
            if (!obj.IsEmpty())
            {
                MerchantAccount baseDepot_set = new MerchantAccount(db, obj.GetString("parentid"));
                baseDepot_set.UpdateMerchantAccount();

                MerchantAccount merchant_set = new MerchantAccount(db, obj.GetString("merchant_id"));
                merchant_set.UpdateMerchantAccount2();
            }
        }

        public void SureOutindentchk(DbFactory db, string id)
        {
        }

        public void UnSureOutindentchk(DbFactory db, string id)
        {
        }

        public void SureOutindent(DbFactory db, string id)
        {
            DbObject obj =
                db.QueryItem(@"SELECT a.id,a.setdepot_id,b.merchant_id AS setmerchant_id,b.parentid AS set_parentid,
	a.depot_id,c.merchant_id,c.parentid
FROM u_outindent a,dbo.b_depot b,dbo.b_depot c
WHERE a.id = @id 
	AND a.setdepot_id = b.id
	AND a.depot_id = c.id", new { id });
            if (!obj.IsEmpty())
            {
                // Unlike sell, outindent reads the set_-prefixed columns, so only the setdepot
                // side's parent and merchant are refreshed.
                MerchantAccount baseDepot_set = new MerchantAccount(db, obj.GetString("set_parentid"));
                baseDepot_set.UpdateMerchantAccount();

                MerchantAccount merchant_set = new MerchantAccount(db, obj.GetString("setmerchant_id"));
                merchant_set.UpdateMerchantAccount2();
            }
        }

        public void UnSureOutindent(DbFactory db, string id)
        {
            // Mirrors SureOutindent step for step.
            DbObject obj =
                db.QueryItem(@"SELECT a.id,a.setdepot_id,b.merchant_id AS setmerchant_id,b.parentid AS set_parentid,
	a.depot_id,c.merchant_id,c.parentid
FROM u_outindent a,dbo.b_depot b,dbo.b_depot c
WHERE a.id = @id 
	AND a.setdepot_id = b.id
	AND a.depot_id = c.id", new { id });
            if (!obj.IsEmpty())
            {
                MerchantAccount baseDepot_set = new MerchantAccount(db, obj.GetString("set_parentid"));
                baseDepot_set.UpdateMerchantAccount();

                MerchantAccount merchant_set = new MerchantAccount(db, obj.GetString("setmerchant_id"));
                merchant_set.UpdateMerchantAccount2();
            }
        }

        public void OvSureQuota(DbFactory db, string id)
        {
        }

        public void OvSureOutIndentSq(DbFactory db, string id)
        {
        }

        public void OvSureOutindentchk(DbFactory db, string id)
        {
        }

        public void SureMsell(DbFactory db, string id)
        {
            DbObject obj =
                db.QueryItem(@"SELECT a.id,a.setdepot_id,b.merchant_id AS setmerchant_id,b.parentid AS set_parentid,
	a.depot_id,c.merchant_id,c.parentid
FROM u_msell a,dbo.b_depot b,dbo.b_depot c
WHERE a.id = @id 
	AND a.setdepot_id = b.id
	AND a.depot_id = c.id", new { id });
            if (!obj.IsEmpty())
            {
                // Msell refreshes both sides, setdepot first and then depot, four recalculations
                // in all. If both depots share a merchant_id, that merchant's
                // UpdateMerchantAccount2 runs twice.
                MerchantAccount baseDepot_set = new MerchantAccount(db, obj.GetString("set_parentid"));
                baseDepot_set.UpdateMerchantAccount();

                MerchantAccount merchant_set = new MerchantAccount(db, obj.GetString("setmerchant_id"));
                merchant_set.UpdateMerchantAccount2();

                MerchantAccount baseDepot = new MerchantAccount(db, obj.GetString("parentid"));
                baseDepot.UpdateMerchantAccount();

                MerchantAccount merchant = new MerchantAccount(db, obj.GetString("merchant_id"));
                merchant.UpdateMerchantAccount2();
            }
        }

        /// <summary>
        /// Identical to SureMsell, refreshing the same four accounts in the same order.
        /// </summary>
        public void UnSureMsell(DbFactory db, string id)
        {
            DbObject obj =
                db.QueryItem(@"SELECT a.id,a.setdepot_id,b.merchant_id AS setmerchant_id,b.parentid AS set_parentid,
	a.depot_id,c.merchant_id,c.parentid
FROM u_msell a,dbo.b_depot b,dbo.b_depot c
WHERE a.id = @id 
	AND a.setdepot_id = b.id
	AND a.depot_id = c.id", new { id });
            if (!obj.IsEmpty())
            {
                MerchantAccount baseDepot_set = new MerchantAccount(db, obj.GetString("set_parentid"));
                baseDepot_set.UpdateMerchantAccount();

                MerchantAccount merchant_set = new MerchantAccount(db, obj.GetString("setmerchant_id"));
                merchant_set.UpdateMerchantAccount2();

                MerchantAccount baseDepot = new MerchantAccount(db, obj.GetString("parentid"));
                baseDepot.UpdateMerchantAccount();

                MerchantAccount merchant = new MerchantAccount(db, obj.GetString("merchant_id"));
                merchant.UpdateMerchantAccount2();
            }
        }

        public void SureCertmch(DbFactory db, string id)
        {
            DAMerchantAccount daMerchantAccount = new DAMerchantAccount();
            // DeleteRecords runs before the merchant lookup and refresh, so the recalculation
            // below sees the data after that removal.
            daMerchantAccount.DeleteRecords(db, id, 9);
            DbObject mch = daMerchantAccount.GetCertmchMerchant(db, id);
            if (!mch.IsEmpty())
            {
                // The certmch merchant_id is used for both updates, unlike the other handlers,
                // which pass a parentid to UpdateMerchantAccount.
                MerchantAccount baseDepot = new MerchantAccount(db, mch.GetString("merchant_id"));
                baseDepot.UpdateMerchantAccount();
                baseDepot.UpdateMerchantAccount2();
            }
        }

        public void UnSureCertmch(DbFactory db, string id)
        {
            DAMerchantAccount daMerchantAccount = new DAMerchantAccount();
            DbObject mch = daMerchantAccount.GetCertmchMerchant(db, id);
            if (!mch.IsEmpty())
            {
                MerchantAccount baseDepot = new MerchantAccount(db, mch.GetString("merchant_id"));
                baseDepot.UpdateMerchantAccount();
                baseDepot.UpdateMerchantAccount2();
            }
            // The order is reversed from SureCertmch: the refresh runs first and sees the data
            // before unsureCertmch changes it. unsureCertmch runs even when no merchant is found.
            daMerchantAccount.unsureCertmch(db, id);
        }

        public void SureCertTh(DbFactory db, string id)
        {
        }

        public void SureOutindentSet(DbFactory db, string id)
        {
        }

        public void UnSureOutindentSet(DbFactory db, string id)
        {
        }
    }
}
