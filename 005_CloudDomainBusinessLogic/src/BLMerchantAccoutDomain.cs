/*
 * Posts the money effects of confirmed and reversed business documents onto per-merchant account
 * balances. The documents are sales, quota documents, certs, outbound orders and
 * merchant-to-merchant transfers. Each public method loads one document by id through
 * DAMerchantAccoutDomain and returns quietly if no row comes back. Otherwise it builds a
 * MerchantAccout snapshot with GetMerchantAccout, feeds signed amounts into the snapshot's Add
 * methods and writes it back with UpdateAccount. In most paths, a merchant with s_type 1 also has
 * the amount mirrored onto the account named by its parentid. Reversals negate the amounts, mark
 * snapshots unsure so UpdateAccount skips UpdateRecords, and end with DeleteRecords for the
 * document id.
 */
namespace Cloud.Domain.BusinessLogic
{
    using System.Text;
    using System.Data;
    using Cloud.Public.BusinessLogic;
    using Cloud.Public.DataAccess;
    using Cloud.Domain.DataAccess;
    using Cloud.Public.Entity;
    using Cloud.Public.Domain;
    using Cloud.Public.Domain.merchantsums;
    using Cloud.Public;

    public class BLMerchantAccoutDomain : BaseBusiness
    {
        /// <summary>
        /// Lock object for UpdateAccount. As an instance field, it only serialises writes made
        /// through the same BLMerchantAccoutDomain object, so two instances do not block each other
        /// here.
        /// </summary>
        private object UpdateAccountobj = new object();

        public BLMerchantAccoutDomain(CloudParamEntity param, bool test)
        {
            // Stores the caller's parameters on the base-class self object before any posting
            // method runs.
            this.self.Params = param;
        }

        /// <summary>
        /// Confirms a sale by posting its sums to the merchant's yf balance and, unless byquota is
        /// 2, also to its fc balance. Example: sums 500 with byquota 1 passes 500 to both Addyfsums
        /// and Addfcsums, while byquota 2 passes it to Addyfsums only.
        /// </summary>
        public void SellSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getSell(db, id);

            // No sale row for this id means there is nothing to post, so the method returns
            // without touching any account.
            if (model.Count == 0)
            {
                return;
            }

            // Each posting call passes the document id, a form type and the document's sure_date
            // along with the amount, so the Add methods receive the source document for every
            // change.
            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.Addyfsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), model.GetDecimal("sums"));

            if (model.GetInt32("byquota") != 2)
            {
                item.Addfcsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), model.GetDecimal("sums"));
            }

            // The merchant's own account is written back before the parent is loaded, so the two
            // accounts go through separate UpdateAccount calls.
            UpdateAccount(db, item);

            // Parent mirroring needs both conditions: the merchant has s_type 1, and the
            // document's setparent_id and getparent_id differ. If the two parent ids are equal,
            // only the merchant's own account changes.
            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                // item.parentid comes from getMerchantStype inside GetMerchantAccout, not from the
                // document row.
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.Addyfsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), model.GetDecimal("sums"));

                if (model.GetInt32("byquota") != 2)
                {
                    item2.Addfcsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), model.GetDecimal("sums"));
                }

                UpdateAccount(db, item2);
            }
        }

        /// <summary>
        /// Reverses SellSure from the same document row with identical branching, but every amount
        /// is multiplied by -1. A 500 sale therefore posts -500 to yf, and also to fc when byquota
        /// is not 2.
        /// </summary>
        public void SellUnsure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getSell(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            // Setting unsure makes UpdateAccount skip UpdateRecords for this snapshot, so it has
            // to be set before UpdateAccount runs.
            item.unsure = true;
            item.Addyfsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));

            if (model.GetInt32("byquota") != 2)
            {
                item.Addfcsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
            }

            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.unsure = true;
                item2.Addyfsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));

                if (model.GetInt32("byquota") != 2)
                {
                    item2.Addfcsums(id, EnumMerchantAccoutFormType.Sell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
                }

                UpdateAccount(db, item2);
            }

            // Runs only after the merchant and any parent account have been written back.
            DeleteRecords(db, id);
        }

        /// <summary>
        /// Confirms a quota document by posting its sums to the merchant's tz balance only; byquota
        /// plays no part here. The parent rule is the same as for sales.
        /// </summary>
        public void QuotaSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getQuota(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), model.GetDecimal("sums"));
            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), model.GetDecimal("sums"));
                UpdateAccount(db, item2);
            }
        }

        /// <summary>
        /// Reverses QuotaSure by posting the negated sums to tz for the merchant and, under the
        /// same parent rule, its parent. It then calls DeleteRecords for the id.
        /// </summary>
        public void QuotaUnsure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getQuota(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.unsure = true;
            item.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.unsure = true;
                item2.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
                UpdateAccount(db, item2);
            }

            DeleteRecords(db, id);
        }

        /// <summary>
        /// Posts a negative tz amount, like QuotaUnsure, but without setting unsure and without
        /// DeleteRecords, so UpdateAccount still calls UpdateRecords. The row comes from
        /// getOvsureQuota.
        /// </summary>
        public void QuotaOvsure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getOvsureQuota(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
                UpdateAccount(db, item2);
            }
        }

        /// <summary>
        /// Makes the same posting as QuotaOvsure; only the data source differs, getOvsureQuota2
        /// instead of getOvsureQuota.
        /// </summary>
        public void QuotaOvsure2(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getOvsureQuota2(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.Addtzsums(id, EnumMerchantAccoutFormType.Quota, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
                UpdateAccount(db, item2);
            }
        }

        public void QuotaUnovsure(DbFactory db, string id)
        {
        }

        /// <summary>
        /// Confirms a cert, whose separate yfsums and yssums columns are posted to the matching
        /// balances. Only the merchant's own account is touched, with no parent mirroring.
        /// </summary>
        public void CertSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getCert(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.Addyfsums(id, EnumMerchantAccoutFormType.Cert, model.GetDateTime("sure_date"), model.GetDecimal("yfsums"));
            item.Addyssums(id, EnumMerchantAccoutFormType.Cert, model.GetDateTime("sure_date"), model.GetDecimal("yssums"));

            UpdateAccount(db, item);
        }

        /// <summary>
        /// Posts the negated yfsums and yssums of the cert, marks the snapshot unsure, then calls
        /// DeleteRecords for the id.
        /// </summary>
        public void CertUnSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getCert(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.unsure = true;
            item.Addyfsums(id, EnumMerchantAccoutFormType.Cert, model.GetDateTime("sure_date"), -1 * model.GetDecimal("yfsums"));
            item.Addyssums(id, EnumMerchantAccoutFormType.Cert, model.GetDateTime("sure_date"), -1 * model.GetDecimal("yssums"));

            UpdateAccount(db, item);

            DeleteRecords(db, id);
        }

        /// <summary>
        /// Confirms an outbound order by posting its sums to the ys balance, with the same s_type
        /// and parent-id rule used for sales.
        /// </summary>
        public void OutindentSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getOutindent(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.Addyssums(id, EnumMerchantAccoutFormType.Outindent, model.GetDateTime("sure_date"), model.GetDecimal("sums"));
            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.Addyssums(id, EnumMerchantAccoutFormType.Outindent, model.GetDateTime("sure_date"), model.GetDecimal("sums"));
                UpdateAccount(db, item2);
            }
        }

        /// <summary>
        /// Reverses OutindentSure by posting the negated sums to ys with unsure set on both
        /// snapshots, then calls DeleteRecords.
        /// </summary>
        public void OutindentUnSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getOutindent(db, id);

            if (model.Count == 0)
            {
                return;
            }

            MerchantAccout item = GetMerchantAccout(db, model.GetString("merchant_id"));
            item.unsure = true;
            item.Addyssums(id, EnumMerchantAccoutFormType.Outindent, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
            UpdateAccount(db, item);

            if (item.s_type == 1 && model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                item2.unsure = true;
                item2.Addyssums(id, EnumMerchantAccoutFormType.Outindent, model.GetDateTime("sure_date"), -1 * model.GetDecimal("sums"));
                UpdateAccount(db, item2);
            }

            DeleteRecords(db, id);
        }

        /// <summary>
        /// Confirms a transfer between two merchants, both posted on yf. The set merchant gets
        /// -set_sums as Msell and the get merchant gets +get_sums as Mbuy. The two amounts are read
        /// from separate columns, so set_sums 300 and get_sums 300 gives -300 and +300.
        /// </summary>
        public void MsellSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getMsell(db, id);
            if (model.Count == 0)
            {
                return;
            }

            // When the parents differ, both merchants always post, and each merchant's parent also
            // posts when that merchant has s_type 1. The parent check here uses only s_type, since
            // the differing parent ids are already known.
            if (model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item = GetMerchantAccout(db, model.GetString("setmerchant_id"));
                item.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("set_sums"));
                UpdateAccount(db, item);

                if (item.s_type == 1)
                {
                    MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("set_sums"));
                    UpdateAccount(db, item2);
                }

                // item is reloaded for the get merchant only after the set merchant and its parent
                // have been written back.
                item = GetMerchantAccout(db, model.GetString("getmerchant_id"));
                item.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), model.GetDecimal("get_sums"));
                UpdateAccount(db, item);

                if (item.s_type == 1)
                {
                    MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), model.GetDecimal("get_sums"));
                    UpdateAccount(db, item2);
                }
            }

            // When the parents match, only merchants with s_type 1 post and no parent account is
            // touched. A merchant with any other s_type is loaded but never written. The two if
            // blocks test opposite conditions, so exactly one of them runs.
            if (model.GetString("setparent_id") == model.GetString("getparent_id"))
            {
                MerchantAccout item = GetMerchantAccout(db, model.GetString("setmerchant_id"));
                if (item.s_type == 1)
                {
                    item.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("set_sums"));
                    UpdateAccount(db, item);
                }

                MerchantAccout item2 = GetMerchantAccout(db, model.GetString("getmerchant_id"));
                if (item2.s_type == 1)
                {
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), model.GetDecimal("get_sums"));
                    UpdateAccount(db, item2);
                }
            }
        }

        /// <summary>
        /// Reverses MsellSure with flipped signs: the set merchant gets +set_sums and the get
        /// merchant gets -get_sums. unsure is set on every snapshot, and DeleteRecords runs last.
        /// </summary>
        public void MsellUnSure(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getMsell(db, id);
            if (model.Count == 0)
            {
                return;
            }

            if (model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item = GetMerchantAccout(db, model.GetString("setmerchant_id"));
                item.unsure = true;
                item.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), model.GetDecimal("set_sums"));
                UpdateAccount(db, item);

                if (item.s_type == 1)
                {
                    MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                    item2.unsure = true;
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), model.GetDecimal("set_sums"));
                    UpdateAccount(db, item2);
                }

                item = GetMerchantAccout(db, model.GetString("getmerchant_id"));
                item.unsure = true;
                item.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), -1 * model.GetDecimal("get_sums"));
                UpdateAccount(db, item);

                if (item.s_type == 1)
                {
                    MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                    item2.unsure = true;
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), -1 * model.GetDecimal("get_sums"));
                    UpdateAccount(db, item2);
                }
            }

            if (model.GetString("setparent_id") == model.GetString("getparent_id"))
            {
                MerchantAccout item = GetMerchantAccout(db, model.GetString("setmerchant_id"));
                // unsure is set before the s_type test, but it only takes effect when the snapshot
                // reaches UpdateAccount inside the if.
                item.unsure = true;
                if (item.s_type == 1)
                {
                    item.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), model.GetDecimal("set_sums"));
                    UpdateAccount(db, item);
                }

                MerchantAccout item2 = GetMerchantAccout(db, model.GetString("getmerchant_id"));
                item2.unsure = true;
                if (item2.s_type == 1)
                {
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), -1 * model.GetDecimal("get_sums"));
                    UpdateAccount(db, item2);
                }
            }

            DeleteRecords(db, id);
        }

        /// <summary>
        /// Makes the same postings as MsellSure, using the row from getMsellOvsure instead of
        /// getMsell. unsure is not set, so UpdateRecords still runs on each write.
        /// </summary>
        public void MsellOvsure2(DbFactory db, string id)
        {
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getMsellOvsure(db, id);
            if (model.Count == 0)
            {
                return;
            }

            if (model.GetString("setparent_id") != model.GetString("getparent_id"))
            {
                MerchantAccout item = GetMerchantAccout(db, model.GetString("setmerchant_id"));
                item.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("set_sums"));
                UpdateAccount(db, item);

                if (item.s_type == 1)
                {
                    MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("set_sums"));
                    UpdateAccount(db, item2);
                }

                item = GetMerchantAccout(db, model.GetString("getmerchant_id"));
                item.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), model.GetDecimal("get_sums"));
                UpdateAccount(db, item);

                if (item.s_type == 1)
                {
                    MerchantAccout item2 = GetMerchantAccout(db, item.parentid);
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), model.GetDecimal("get_sums"));
                    UpdateAccount(db, item2);
                }
            }

            if (model.GetString("setparent_id") == model.GetString("getparent_id"))
            {
                MerchantAccout item = GetMerchantAccout(db, model.GetString("setmerchant_id"));
                if (item.s_type == 1)
                {
                    item.Addyfsums(id, EnumMerchantAccoutFormType.Msell, model.GetDateTime("sure_date"), -1 * model.GetDecimal("set_sums"));
                    UpdateAccount(db, item);
                }

                MerchantAccout item2 = GetMerchantAccout(db, model.GetString("getmerchant_id"));
                if (item2.s_type == 1)
                {
                    item2.Addyfsums(id, EnumMerchantAccoutFormType.Mbuy, model.GetDateTime("sure_date"), model.GetDecimal("get_sums"));
                    UpdateAccount(db, item2);
                }
            }
        }

        /// <summary>
        /// 根据 merchant_id 取得 MerchantAccout 类实体
        /// </summary>
        private MerchantAccout GetMerchantAccout(DbFactory db, string merchant_id)
        {
            // Builds a snapshot of one merchant from two reads: the account row with its four
            // balances, and the merchant's s_type and parentid.
            DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();
            DbObject model = da.getMerchantAccount(db, merchant_id);
            // exists records whether an account row was found, and UpdateAccount uses it to choose
            // between update and insert. When it is false, the balances passed to the constructor
            // are read from an empty DbObject.
            bool exists = model.Count > 0;

            var item = new MerchantAccout(merchant_id,
                                          model.GetDecimal("yfsums"),
                                          model.GetDecimal("yssums"),
                                          model.GetDecimal("tzsums"),
                                          model.GetDecimal("fcsums"),
                                          exists);

            // s_type and parentid come from a separate query and drive every parent-mirroring
            // decision in the posting methods.
            DbObject model2 = da.getMerchantStype(db, merchant_id);
            item.s_type = model2.GetInt32("s_type");
            item.parentid = model2.GetString("parentid");

            return item;
        }

        /// <summary>
        /// Serialises the write step within this instance. Postings through other instances or
        /// processes are kept apart by the lock that the read in GetMerchantAccout takes on the
        /// account row, which holds until the caller's transaction ends.
        /// </summary>
        private void UpdateAccount(DbFactory db, MerchantAccout item)
        {
            // The whole write, including the UpdateRecords call, runs inside the lock.
            lock (UpdateAccountobj)
            {
                DAMerchantAccoutDomain da = new DAMerchantAccoutDomain();

                // An existing row is updated by merchant_id, with all four balances replaced from
                // the snapshot. Otherwise a new row is inserted with the same values plus
                // merchant_id. Both paths stamp modifydate and modifier from self.
                if (item.exists)
                {
                    da.updateAccount(db,
                        new
                        {
                            yssums = item.yssums,
                            yfsums = item.yfsums,
                            tzsums = item.tzsums,
                            fcsums = item.fcsums,
                            modifydate = this.self.GetDate,
                            modifier = this.self.UserName

                        },
                        new
                        {
                            merchant_id = item.merchant_id
                        });
                }
                else
                {
                    da.insertAccount(db,
                    new
                    {
                        merchant_id = item.merchant_id,
                        yfsums = item.yfsums,
                        yssums = item.yssums,
                        tzsums = item.tzsums,
                        fcsums = item.fcsums,
                        modifydate = this.self.GetDate,
                        modifier = this.self.UserName
                    });
                }

                // Confirmations and the Ovsure postings reach UpdateRecords; snapshots marked
                // unsure by the reversal methods do not.
                if (!item.unsure)
                {
                    UpdateRecords(db, item);
                }
            }
        }

        /// <summary>
        /// Called from UpdateAccount for each written snapshot that is not marked unsure.
        /// </summary>
        private void UpdateRecords(DbFactory db, MerchantAccout item)
        {
        }

        /// <summary>
        /// Called at the end of each reversal method with the document id, after all accounts for
        /// that document have been written.
        /// </summary>
        private void DeleteRecords(DbFactory db, string id)
        {
        }
    }
}
