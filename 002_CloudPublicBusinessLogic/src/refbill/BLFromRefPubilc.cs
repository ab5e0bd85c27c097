/*
 * Creates a new downstream document from an existing source document and records the link between
 * them. Most methods follow the same path: read the source header through DAFromRefPublic, build a
 * new header that copies its parties, dates and sale types, draw a document code from
 * DASystemFormBill.GetID, insert the header, then insert or update a link row found by
 * formrefbill. When the request carries the filter_ref_sub parameter, detail lines are copied and
 * totals and prices are recalculated. The header must be inserted before its lines, because lines
 * point at it through p_id and style rows are read back by header id. All work goes through the
 * DbBase passed in, and each call ends with a LogHelper2 entry.
 */
namespace Cloud.Public.BusinessLogic.refbill {
    using Cloud.Public;
    using Cloud.Public.BusinessLogic.domain;
    using Cloud.Public.BusinessLogic.system;
    using Cloud.Public.DataAccess.refbill;
    using Cloud.Public.DataAccess.system;
    using Cloud.Public.Entity;

    /// <summary>
    /// Holds no fields, so each call depends only on its arguments: the DbBase that runs every
    /// query and insert, the ids of the new and source documents, and the BaseBusiness context that
    /// supplies request parameters, user identity, the current date and new ids.
    /// </summary>
    public class BLFromRefPubilc
    {
        /// <summary>
        /// Builds a quota from an indent: reads the indent, picks the sending depot and exchange
        /// rate, inserts the quota header and its link rows, optionally copies lines, then writes a
        /// logistics row for the quota and refreshes prices. Only quota_id is taken from the caller
        /// as the new id; every other value comes from the indent or from self.
        /// </summary>
        public void QuotaRefIndent(DbBase db, string quota_id, string indent_id, string comment, string comment_kf, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            // GetIndent returns the source row, and its fields are read throughout the method;
            // setdepot_id, depot_id, d_type and id drive the later lookups.
            DbObject indent = da.GetIndent(db, indent_id);
            string setdepotId = indent.GetString("setdepot_id");
            // A request parameter named filter_form_setdpt replaces the indent's own sending
            // depot. The chosen value feeds the header's setdepot_id and, later, both the line
            // filter and the depot lookup for logistics.
            if (self.Params.CheckParameter("filter_form_setdpt"))
            {
                setdepotId = self.Get("filter_form_setdpt").Value;
            }
            int indentType = 0;
            // d_type 0..4 maps to indentType 2..6. Any other d_type leaves indentType at 0.
            if (indent.GetInt32("d_type") == 0)
            {
                indentType = 2;
            }
            if (indent.GetInt32("d_type") == 1)
            {
                indentType = 3;
            }
            if (indent.GetInt32("d_type") == 2)
            {
                indentType = 4;
            }
            if (indent.GetInt32("d_type") == 3)
            {
                indentType = 5;
            }
            if (indent.GetInt32("d_type") == 4)
            {
                indentType = 6;
            }
            // The rate is read for the indent's depot_id. Merchant users use getdjkj_rate and
            // every other user type uses getdjkj_rate2, so the same depot can give a different
            // rate depending on who runs the conversion.
            decimal exchangeRate = 0M;
            if (self.UserType == EnumUserType.Merchant)
            {
                exchangeRate = da.getdjkj_rate(db, new { depot_id = indent.GetString("depot_id") });
            }
            else
            {
                exchangeRate = da.getdjkj_rate2(db, new { depot_id = indent.GetString("depot_id") });
            }
            // setexchange_idrate is filled only when indentType is 2, that is when d_type is 0. For
            // example, d_type 0 with a rate of 0.95 stores 0.95, while d_type 1 stores 0.
            var quota = new {
                id = quota_id,
                bill = 0,
                cz_bill = indent.GetValue("bill"),
                code = bill.GetID(db, EnumFormType.Quota, self.UserId, quota_id),
                cz_id = indent.GetValue("id"),
                cz_code = indent.GetValue("code"),
                refstates = 0,
                setmerchant_id = indent.GetString("setmerchant_id"),
                setdepot_id = setdepotId,
                merchant_id = indent.GetString("merchant_id"),
                depot_id = indent.GetString("depot_id"),
                set_date = indent.GetValue("set_date"),
                get_date = indent.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = comment,
                comment1 = comment_kf,
                selltype = indent.GetValue("selltype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                istally = 1,
                isuse = 1,
                isover = 0,
                sure = 0,
                setexchange_idrate = indentType == 2 ? exchangeRate : 0M
            };
            // The header is inserted before UpdateCzcode and before any line copy, so the later
            // steps that key on quota_id find a row to work with.
            da.AddQuota(db, quota);
            // UpdateCzcode is called with the new quota id and the indent id, unlike the other
            // calls here that take the db argument.
            bill.UpdateCzcode(quota_id, indent.GetString("id"));
            // d_type is compared as its string form. Values outside "0".."4" leave indentFormType
            // at 0, and the link lookup then runs with t_type 0.
            string dtype = indent.GetValue("d_type").ToString();
            int indentFormType = 0;
            switch (dtype)
            {
                case "0":
                    indentFormType = (int)EnumFormType.formIndentDH;
                    break;

                case "1":
                    indentFormType = (int)EnumFormType.formIndentBH;
                    break;

                case "2":
                    indentFormType = (int)EnumFormType.formIndentPH;
                    break;

                case "3":
                    indentFormType = (int)EnumFormType.formIndentDX;
                    break;

                case "4":
                    indentFormType = (int)EnumFormType.formIndentMD;
                    break;
            }
            // addIndentcz receives the pair of indent id (cz_id) and new quota id, taken from the
            // header object so both match what AddQuota stored.
            da.addIndentcz(db, new { quota.cz_id, quota.id });
            // formrefbill is asked for a link row on this indent with f_type formQuota and t_type
            // set to the indent form code worked out above. A new row starts with num 1; an
            // existing row is passed to UptFromRef with only the indent id and f_type.
            DbObject fromRef = da.formrefbill(db, indent.GetString("id"), (int)EnumFormType.formQuota, indentFormType);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = indent.GetValue("id"),
                    f_type = (int)EnumFormType.formQuota,
                    t_type = indentFormType,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, indent.GetString("id"), (int)EnumFormType.formQuota);
            }
            // Line copy uses a temporary table: GetIndentSub fills it with the indent's lines for
            // the chosen sending depot, InsertQuotaSub moves them under the new quota, and
            // RefreshQuota recalculates the header totals. The fill must come before the insert,
            // and the refresh must come after it, or the totals would be computed over no lines.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                da.GetIndentSub(db, indent_id, quota.setdepot_id, getTempTable, self.Params);
                da.InsertQuotaSub(db, getTempTable, quota.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshQuota(db, quota_id);
            }
            // When is_again is "1", the logistics row is built from the exp_data JSON in the
            // request plus the sending depot and an employee lookup. Any other value, including an
            // empty one, takes the else branch, which copies the indent's own logistics row.
            if (self.Get("is_again").Value == "1")
            {
                string userCode = self.UserId;
                // The empty DbObject is a fallback holder; both branches below replace it with the
                // query result before any field is read.
                DbObject employee = new DbObject();
                // indentFormType only ever holds 0 or one of the formIndentDH..formIndentMD codes
                // assigned above.
                if (indentFormType == 1)
                {
                    // When indentFormType is 1, the employee comes from the indent's vip_emp_id.
                    // The CASE returns st_emer_phone when it is not null or empty and st_phone
                    // otherwise, so a blank emergency phone falls back to the normal one.
                    employee = db.QueryItem("\r\nSELECT b.name AS emp_name,CASE\r\n    WHEN ISNULL(b.st_emer_phone, '') != '' THEN b.st_emer_phone\r\n    ELSE b.st_phone END AS st_phone \r\nFROM dbo.u_indent AS a\r\nINNER JOIN dbo.b_employe AS b ON a.vip_emp_id = b.id\r\nWHERE a.id = @id", new object[] { new { id = indent_id } });
                }
                else
                {
                    // In every other case the employee is the current user, matched by
                    // b_employe.code equal to self.UserId, with the same phone fallback as above.
                    employee = db.QueryItem("\r\nSELECT a.name AS emp_name,CASE\r\n    WHEN ISNULL(a.st_emer_phone, '') != '' THEN a.st_emer_phone\r\n    ELSE a.st_phone END AS st_phone\r\nFROM dbo.b_employe AS a\r\nWHERE a.code = @code", new object[] { new { code = userCode } });
                }
                // The sending depot is looked up by quota.setdepot_id, so a filter_form_setdpt
                // override also changes the sender name, region, mobile and address written below.
                DbObject setDepot = db.QueryItem("select * from b_depot where id = @depot_id", new object[] { new { depot_id = quota.setdepot_id } });
                // exp_data is parsed from the request into a DbObject; each field below is read
                // from it by key.
                DbObject expData = JsonHelper.JsonToDbObject(self.Get("exp_data").Value);
                // Blank or whitespace strings are turned into defaults before storing: exp_number
                // becomes an empty string, and the three money fields become 0. For example,
                // exp_rough_extra "  " stores 0, while "12.5" is passed through GetDecimal and
                // stores 12.5.
                db.Insert("u_logistics", new {
                    id = self.NewId,
                    code = quota_id,
                    create_date = self.GetDate,
                    exp_fkfs = expData.GetString("exp_fkfs"),
                    exp_name = expData.GetString("exp_name"),
                    exptype = expData.GetString("exp_type"),
                    exp_number = string.IsNullOrWhiteSpace(expData.GetString("exp_number")) ? "" : expData.GetString("exp_number"),
                    exp_rough_extra = string.IsNullOrWhiteSpace(expData.GetString("exp_rough_extra")) ? 0M : expData.GetDecimal("exp_rough_extra"),
                    valins_pay = string.IsNullOrWhiteSpace(expData.GetString("valins_pay")) ? 0M : expData.GetDecimal("valins_pay"),
                    collection = string.IsNullOrWhiteSpace(expData.GetString("collection")) ? 0M : expData.GetDecimal("collection"),
                    comment = expData.GetString("exp_comment"),
                    set_name = setDepot.GetString("s_name"),
                    set_province = setDepot.GetString("st_province"),
                    set_city = setDepot.GetString("set_city"),
                    set_district = setDepot.GetString("set_district"),
                    set_mobile = setDepot.GetString("set_mobile"),
                    set_address = setDepot.GetString("st_add"),
                    get_company = expData.GetString("get_company"),
                    get_name = expData.GetString("get_name"),
                    get_province = expData.GetString("get_province"),
                    get_city = expData.GetString("get_city"),
                    get_region = expData.GetString("get_region"),
                    get_district = expData.GetString("get_region"),
                    get_phone = expData.GetString("get_phone"),
                    get_address = expData.GetString("get_address"),
                    emp_name = employee.GetString("emp_name"),
                    emp_phone = employee.GetString("st_phone"),
                    update_date = self.GetDate,
                    editor_name = self.UserName
                });
            }
            else
            {
                // Both rows are looked up by the code column: the indent's row by indent_id and
                // the quota's row by quota_id.
                DbObject indentLogistics = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = indent_id } });
                DbObject quotaLogistics = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = quota_id } });
                // A row is inserted only when the quota has no logistics yet, so a repeated
                // conversion with the same quota_id does not add a second one. The new row copies
                // the indent's carrier, charges, sender and receiver fields, with fresh id and
                // dates.
                if (quotaLogistics.Count == 0)
                {
                    db.Insert("u_logistics", new {
                        id = self.NewId,
                        code = quota_id,
                        create_date = self.GetDate,
                        exp_name = indentLogistics.GetValue("exp_name"),
                        exptype = indentLogistics.GetValue("exptype"),
                        exp_rough_extra = indentLogistics.GetValue("exp_rough_extra"),
                        valins_pay = indentLogistics.GetValue("valins_pay"),
                        collection = indentLogistics.GetValue("collection"),
                        set_company = indentLogistics.GetValue("set_company"),
                        set_name = indentLogistics.GetValue("set_name"),
                        set_province = indentLogistics.GetString("set_province"),
                        set_city = indentLogistics.GetString("set_city"),
                        set_district = indentLogistics.GetString("set_district"),
                        set_phone = indentLogistics.GetString("set_phone"),
                        set_mobile = indentLogistics.GetValue("set_mobile"),
                        set_address = indentLogistics.GetString("set_address"),
                        get_company = indentLogistics.GetValue("get_company"),
                        get_name = indentLogistics.GetString("get_name"),
                        get_province = indentLogistics.GetString("get_province"),
                        get_region = indentLogistics.GetString("get_region"),
                        get_city = indentLogistics.GetString("get_city"),
                        get_district = indentLogistics.GetString("get_district"),
                        get_phone = indentLogistics.GetString("get_phone"),
                        get_mobile = indentLogistics.GetValue("get_mobile"),
                        get_address = indentLogistics.GetString("get_address"),
                        exp_nums = indentLogistics.GetValue("exp_nums"),
                        exp_cartons = indentLogistics.GetValue("exp_cartons"),
                        exp_weight = indentLogistics.GetValue("exp_weight"),
                        exp_weight_sure = indentLogistics.GetValue("exp_weight_sure"),
                        exp_extra = indentLogistics.GetValue("exp_extra"),
                        exp_discount = indentLogistics.GetValue("exp_discount"),
                        exp_s_price = indentLogistics.GetValue("exp_s_price"),
                        exp_fkfs = indentLogistics.GetValue("exp_fkfs"),
                        exp_y_price = indentLogistics.GetValue("exp_y_price"),
                        exp_capacity = indentLogistics.GetValue("exp_capacity"),
                        comment = indentLogistics.GetValue("comment"),
                        update_date = self.GetDate,
                        editor_name = self.UserName
                    });
                }
            }
            // Prices are refreshed for the new quota after the header, lines and logistics are in
            // place. The numeric code passed in is handed to RefreshPricePublic unchanged.
            BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
            priceRefresh.RefreshPricePublic(db, quota.id, 0xF9449);
            // The log entry is filed under the indent's id and code, and its text is the quota
            // header serialized to JSON after a fixed prefix.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, indent.GetString("id"), indent.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(quota), "");
        }

        /// <summary>
        /// Builds a sale from a quota: inserts the header, a zeroed pick record and the link row,
        /// optionally copies lines, and copies the quota's logistics row. No price refresh is run
        /// here, unlike the quota, move and outdepot conversions.
        /// </summary>
        public void SellRefQuota(DbBase db, string sell_id, string quota_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            // bypick comes from the request value and is stored on the header as a boolean;
            // getpiccount always starts at 0.
            bool bypick = self.Get("bypick").ToBool();
            DbObject quota = da.GetQuota(db, quota_id);
            // Unlike QuotaRefIndent, comment and comment1 are copied from the source quota rather
            // than taken from the caller.
            var sell = new {
                id = sell_id,
                bill = 0,
                cz_bill = quota.GetValue("bill"),
                code = bill.GetID(db, EnumFormType.Sell, self.UserId, sell_id),
                cz_id = quota.GetValue("id"),
                cz_code = quota.GetValue("code"),
                refstates = 0,
                setmerchant_id = quota.GetString("setmerchant_id"),
                setdepot_id = quota.GetString("setdepot_id"),
                merchant_id = quota.GetString("merchant_id"),
                depot_id = quota.GetString("depot_id"),
                set_date = quota.GetValue("set_date"),
                get_date = quota.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = quota.GetValue("comment"),
                comment1 = quota.GetValue("comment1"),
                selltype = quota.GetValue("selltype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                istally = 1,
                isuse = 1,
                isover = 0,
                sure = 0,
                bypick = bypick,
                getpiccount = 0
            };
            da.AddSell(db, sell);
            bill.UpdateCzcode(sell_id, quota.GetString("id"));
            // Each new sale gets one pick record with pick, getpick and nopick at 0, stamped with
            // the current user name and date.
            da.insertSellPick(db, new { sell.id, pick = 0, getpick = 0, nopick = 0, editor_name = self.UserName, edit_date = self.GetDate });
            // The sale is linked to its quota through the formSell/formQuota pair. On repeat
            // conversions the existing link row is updated rather than duplicated.
            DbObject fromRef = da.formrefbill(db, quota.GetString("id"), (int)EnumFormType.formSell, (int)EnumFormType.formQuota);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = quota.GetValue("id"),
                    f_type = (int)EnumFormType.formSell,
                    t_type = (int)EnumFormType.formQuota,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, quota.GetString("id"), (int)EnumFormType.formSell);
            }
            // Same temp-table flow as the quota conversion: the quota's lines for the sending
            // depot are staged, inserted under the sale id, and then RefreshSell recalculates
            // totals.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                da.GetQuotaSub(db, quota_id, sell.setdepot_id, getTempTable, self.Params);
                da.InsertSellSub(db, getTempTable, sell.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshSell(db, sell_id);
            }
            // The quota's logistics row is copied to the sale only when the sale has none, keyed
            // on code, with the same field list used for indent-to-quota copying.
            DbObject quotaLogistics = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = quota_id } });
            DbObject sellLogistics = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = sell_id } });
            if (sellLogistics.Count == 0)
            {
                db.Insert("u_logistics", new {
                    id = self.NewId,
                    code = sell_id,
                    create_date = self.GetDate,
                    exp_name = quotaLogistics.GetValue("exp_name"),
                    exptype = quotaLogistics.GetValue("exptype"),
                    exp_rough_extra = quotaLogistics.GetValue("exp_rough_extra"),
                    valins_pay = quotaLogistics.GetValue("valins_pay"),
                    collection = quotaLogistics.GetValue("collection"),
                    set_company = quotaLogistics.GetValue("set_company"),
                    set_name = quotaLogistics.GetValue("set_name"),
                    set_province = quotaLogistics.GetString("set_province"),
                    set_city = quotaLogistics.GetString("set_city"),
                    set_district = quotaLogistics.GetString("set_district"),
                    set_phone = quotaLogistics.GetString("set_phone"),
                    set_mobile = quotaLogistics.GetValue("set_mobile"),
                    set_address = quotaLogistics.GetString("set_address"),
                    get_company = quotaLogistics.GetValue("get_company"),
                    get_name = quotaLogistics.GetString("get_name"),
                    get_province = quotaLogistics.GetString("get_province"),
                    get_region = quotaLogistics.GetString("get_region"),
                    get_city = quotaLogistics.GetString("get_city"),
                    get_district = quotaLogistics.GetString("get_district"),
                    get_phone = quotaLogistics.GetString("get_phone"),
                    get_mobile = quotaLogistics.GetValue("get_mobile"),
                    get_address = quotaLogistics.GetString("get_address"),
                    exp_nums = quotaLogistics.GetValue("exp_nums"),
                    exp_cartons = quotaLogistics.GetValue("exp_cartons"),
                    exp_weight = quotaLogistics.GetValue("exp_weight"),
                    exp_weight_sure = quotaLogistics.GetValue("exp_weight_sure"),
                    exp_extra = quotaLogistics.GetValue("exp_extra"),
                    exp_discount = quotaLogistics.GetValue("exp_discount"),
                    exp_s_price = quotaLogistics.GetValue("exp_s_price"),
                    exp_fkfs = quotaLogistics.GetValue("exp_fkfs"),
                    exp_y_price = quotaLogistics.GetValue("exp_y_price"),
                    exp_capacity = quotaLogistics.GetValue("exp_capacity"),
                    comment = quotaLogistics.GetValue("comment"),
                    update_date = self.GetDate,
                    editor_name = self.UserName
                });
            }
            // The log entry is filed under the quota's id and code and records the sale header as
            // JSON.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, quota.GetString("id"), quota.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(sell), "");
        }

        /// <summary>
        /// Builds a move from a move plan after three checks on the plan, then inserts the header
        /// and link, optionally copies lines, refreshes prices and logs.
        /// </summary>
        public void MoveRefMovePlan(DbBase db, string move_id, string moveplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            DbObject movePlan = da.GetMovePlan(db, moveplan_id);
            // Two checks on the plan: sure equal to 0 and a true ov_sure each call
            // ShowRaiseMessage with their own message. They run before any insert.
            if (movePlan.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("通知单未登帐，不允许此操作！");
            }
            if (movePlan.GetBoolean("ov_sure"))
            {
                self.ShowRaiseMessage("通知单已结案，不允许此操作！");
            }
            // The duplicate check runs only when system parameter P1007008 is true; existsMove is
            // then asked whether the plan already has a move.
            if (self.SystemParams.GetBoolean("P1007008") && da.existsMove(db, moveplan_id))
            {
                self.ShowRaiseMessage("【参数控制】通知单不允许重复生成调拨发货单！");
            }
            // istally is 0 on the move while getistally is 1, and movewr_id is given its own new
            // id at creation. Sale types for both sides are copied from the plan.
            var move = new {
                id = move_id,
                bill = 0,
                cz_bill = movePlan.GetValue("bill"),
                code = bill.GetID(db, EnumFormType.Move, self.UserId, move_id),
                cz_id = movePlan.GetValue("id"),
                cz_code = movePlan.GetValue("code"),
                refstates = 0,
                setmerchant_id = movePlan.GetString("setmerchant_id"),
                setdepot_id = movePlan.GetString("setdepot_id"),
                merchant_id = movePlan.GetString("merchant_id"),
                depot_id = movePlan.GetString("depot_id"),
                set_date = movePlan.GetValue("set_date"),
                get_date = movePlan.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = movePlan.GetValue("comment"),
                selltype = movePlan.GetValue("selltype"),
                salestype = movePlan.GetValue("salestype"),
                getselltype = movePlan.GetValue("getselltype"),
                pricetype = 0,
                c_type = 0,
                getc_type = 0,
                istally = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                getistally = 1,
                isover = 0,
                sure = 0,
                movewr_id = self.NewId
            };
            // The header is inserted before UpdateCzcode and before formrefbill.
            da.AddMove(db, move);
            bill.UpdateCzcode(move_id, movePlan.GetString("id"));
            // The link uses the formMove/formMovePlan pair; an existing row for this plan is
            // updated instead of a new one being added.
            DbObject fromRef = da.formrefbill(db, movePlan.GetString("id"), (int)EnumFormType.formMove, (int)EnumFormType.formMovePlan);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = movePlan.GetValue("id"),
                    f_type = (int)EnumFormType.formMove,
                    t_type = (int)EnumFormType.formMovePlan,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, movePlan.GetString("id"), (int)EnumFormType.formMove);
            }
            // Lines come from the plan through GetMovePlanSub into a temp table, then
            // InsertMoveSub places them under the move and RefreshMove recalculates totals.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                da.GetMovePlanSub(db, moveplan_id, move.setdepot_id, getTempTable, self.Params);
                da.InsertMoveSub(db, getTempTable, move.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshMove(db, move_id);
            }
            // The price refresh runs whether or not lines were copied; the numeric code is passed
            // through unchanged.
            BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
            priceRefresh.RefreshPricePublic(db, move.id, 0xF9833);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, movePlan.GetString("id"), movePlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(move), "");
        }

        /// <summary>
        /// Same flow as MoveRefMovePlan but the result is a move-sell document, with its own code
        /// type, duplicate check and link pair.
        /// </summary>
        public void MoveSellRefMovePlan(DbBase db, string msell_id, string moveplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            DbObject movePlan = da.GetMovePlan(db, moveplan_id);
            if (movePlan.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("通知单未登帐，不允许此操作！");
            }
            if (movePlan.GetBoolean("ov_sure"))
            {
                self.ShowRaiseMessage("通知单已结案，不允许此操作！");
            }
            // With P1007008 true, the duplicate test here uses existsMsellczItem rather than
            // existsMove, so a plan can be checked against move-sell documents separately from
            // moves.
            if (self.SystemParams.GetBoolean("P1007008") && da.existsMsellczItem(db, moveplan_id))
            {
                self.ShowRaiseMessage("【参数控制】通知单不允许重复生成调拨发货单！");
            }
            // refstates starts at 1 here, while the other conversions in this class set 0. The
            // plan's getspsums, getxpsums and getjpsums totals are copied onto the header as they
            // stand.
            var sell = new {
                id = msell_id,
                bill = 0,
                cz_bill = movePlan.GetValue("bill"),
                code = bill.GetID(db, EnumFormType.MoveSell, self.UserId, msell_id),
                cz_id = movePlan.GetValue("id"),
                cz_code = movePlan.GetValue("code"),
                refstates = 1,
                setmerchant_id = movePlan.GetString("setmerchant_id"),
                setdepot_id = movePlan.GetString("setdepot_id"),
                merchant_id = movePlan.GetString("merchant_id"),
                depot_id = movePlan.GetString("depot_id"),
                set_date = movePlan.GetValue("set_date"),
                get_date = movePlan.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = movePlan.GetValue("comment"),
                selltype = movePlan.GetValue("selltype"),
                salestype = movePlan.GetValue("salestype"),
                getselltype = movePlan.GetValue("getselltype"),
                pricetype = 0,
                c_type = 0,
                getc_type = 0,
                istally = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                getistally = 1,
                isover = 0,
                sure = 0,
                getspsums = movePlan.GetValue("getspsums"),
                getxpsums = movePlan.GetValue("getxpsums"),
                getjpsums = movePlan.GetValue("getjpsums")
            };
            da.AddMoveSell(db, sell);
            bill.UpdateCzcode(msell_id, movePlan.GetString("id"));
            // The link pair is formMsell/formMsellPlan, even though the source row is read with
            // GetMovePlan.
            DbObject fromRef = da.formrefbill(db, movePlan.GetString("id"), (int)EnumFormType.formMsell, (int)EnumFormType.formMsellPlan);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = movePlan.GetValue("id"),
                    f_type = (int)EnumFormType.formMsell,
                    t_type = (int)EnumFormType.formMsellPlan,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, movePlan.GetString("id"), (int)EnumFormType.formMsell);
            }
            // Lines are staged with the same GetMovePlanSub used for moves and then inserted by
            // InsertMsellSub; RefreshMsell recalculates totals afterwards.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                da.GetMovePlanSub(db, moveplan_id, sell.setdepot_id, getTempTable, self.Params);
                da.InsertMsellSub(db, getTempTable, sell.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshMsell(db, msell_id);
            }
            BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
            priceRefresh.RefreshPricePublic(db, sell.id, 0xF9835);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, movePlan.GetString("id"), movePlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(sell), "");
        }

        /// <summary>
        /// Builds a return approval from a return request. When P1006006 is false, CheckChkBill
        /// runs on the request first; then the request's existence and posting state are checked
        /// before anything is written.
        /// </summary>
        public void OutIndentSqRefOutIndentChk(DbBase db, string outindentchk_id, string outindentsq_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            if (!self.SystemParams.GetBoolean("P1006006"))
            {
                da.CheckChkBill(db, outindentsq_id);
            }
            // Only id and sure are read here, so the checks use the current state of the request
            // row. An empty result calls ShowRaiseMessage for a deleted request, and sure equal to
            // 0 for an unposted one.
            DbObject source = db.QueryItem("select id,sure from u_outindentsq where id = @id", new object[] { new { id = outindentsq_id } });
            if (source.IsEmpty())
            {
                self.ShowRaiseMessage("退货申请单已删除，不允许此操作！");
            }
            if (source.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("退货申请单已反登帐，不允许此操作！");
            }
            // The full request row is read separately by GetOutIndentSQ to build the header;
            // d_type is copied across as is.
            DbObject outIndentSQ = da.GetOutIndentSQ(db, outindentsq_id);
            var chk = new {
                id = outindentchk_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.OutIndentChk, self.UserId, outindentchk_id),
                cz_id = outIndentSQ.GetValue("id"),
                cz_code = outIndentSQ.GetValue("code"),
                d_type = outIndentSQ.GetValue("d_type"),
                setmerchant_id = outIndentSQ.GetString("setmerchant_id"),
                setdepot_id = outIndentSQ.GetString("setdepot_id"),
                merchant_id = outIndentSQ.GetString("merchant_id"),
                depot_id = outIndentSQ.GetString("depot_id"),
                set_date = outIndentSQ.GetValue("set_date"),
                get_date = outIndentSQ.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = outIndentSQ.GetValue("comment"),
                selltype = outIndentSQ.GetValue("selltype"),
                salestype = outIndentSQ.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                istally = 1,
                isuse = 1,
                isover = 0,
                sure = 0
            };
            // In this method UpdateCzcode runs before AddOutIndentChk, the reverse of the order
            // used in the other conversions.
            bill.UpdateCzcode(outindentchk_id, outIndentSQ.GetString("id"));
            da.AddOutIndentChk(db, chk);
            DbObject fromRef = da.formrefbill(db, outIndentSQ.GetString("id"), (int)EnumFormType.formOutindentchk, (int)EnumFormType.formOutindentsq);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = outIndentSQ.GetValue("id"),
                    f_type = (int)EnumFormType.formOutindentchk,
                    t_type = (int)EnumFormType.formOutindentsq,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, outIndentSQ.GetString("id"), (int)EnumFormType.formOutindentchk);
            }
            // Here the price refresh sits inside the line-copy block, so without filter_ref_sub no
            // price refresh is run for the approval.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                da.GetOutIndentSQSub(db, outindentsq_id, chk.setdepot_id, getTempTable, self.Params);
                da.InsertOutIndentChkSub(db, getTempTable, chk.id, self.Params);
                BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                priceRefresh.RefreshPricePublic(db, chk.id, 0xF9C1B);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshOutindentchk(db, outindentchk_id);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, outIndentSQ.GetString("id"), outIndentSQ.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(chk), "");
        }

        /// <summary>
        /// Builds a return setting document from a return approval, with the same guard steps as
        /// the approval conversion: an optional CheckSetBill when P1006015 is false, then existence
        /// and posting checks on the approval.
        /// </summary>
        public void OutIndentChkRefOutIndentSet(DbBase db, string outindentset_id, string outindentchk_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            if (!self.SystemParams.GetBoolean("P1006015"))
            {
                da.CheckSetBill(db, outindentchk_id);
            }
            // An empty row calls ShowRaiseMessage for a deleted approval, and sure equal to 0 for
            // an unposted one.
            DbObject source = db.QueryItem("select id,sure from u_outindentchk where id = @id", new object[] { new { id = outindentchk_id } });
            if (source.IsEmpty())
            {
                self.ShowRaiseMessage("退货审批单已删除，不允许此操作！");
            }
            if (source.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("退货审批单已反登帐，不允许此操作！");
            }
            DbObject outIndentChk = da.GetOutIndentChk(db, outindentchk_id);
            // d_type is passed down from the approval, so a request, its approval and its setting
            // all carry the same value.
            var set = new {
                id = outindentset_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.OutIndentSet, self.UserId, outindentset_id),
                cz_id = outIndentChk.GetValue("id"),
                cz_code = outIndentChk.GetValue("code"),
                d_type = outIndentChk.GetValue("d_type"),
                setmerchant_id = outIndentChk.GetString("setmerchant_id"),
                setdepot_id = outIndentChk.GetString("setdepot_id"),
                merchant_id = outIndentChk.GetString("merchant_id"),
                depot_id = outIndentChk.GetString("depot_id"),
                set_date = outIndentChk.GetValue("set_date"),
                get_date = outIndentChk.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = outIndentChk.GetValue("comment"),
                selltype = outIndentChk.GetValue("selltype"),
                salestype = outIndentChk.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                istally = 1,
                isuse = 1,
                isover = 0,
                sure = 0
            };
            da.AddOutIndentSet(db, set);
            bill.UpdateCzcode(outindentset_id, outIndentChk.GetString("id"));
            DbObject fromRef = da.formrefbill(db, outIndentChk.GetString("id"), (int)EnumFormType.formOutindentset, (int)EnumFormType.formOutindentchk);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = outIndentChk.GetValue("id"),
                    f_type = (int)EnumFormType.formOutindentset,
                    t_type = (int)EnumFormType.formOutindentchk,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, outIndentChk.GetString("id"), (int)EnumFormType.formOutindentset);
            }
            // Lines are staged from the approval, inserted under the new setting id, and totals
            // are refreshed by RefreshOutindentset.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                da.GetOutIndentChkSub(db, outindentchk_id, set.setdepot_id, getTempTable, self.Params);
                da.InsertOutIndentSetSub(db, getTempTable, set.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshOutindentset(db, outindentset_id);
            }
            // Unlike the approval conversion, the price refresh here runs whether or not lines
            // were copied.
            BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
            priceRefresh.RefreshPricePublic(db, set.id, 0xF9C1C);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, outIndentChk.GetString("id"), outIndentChk.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(set), "");
        }

        /// <summary>
        /// Creates production orders from a produce plan and returns the id of the first one
        /// created. With filter_ref_batch_make it creates one order per row of GetPlanByBatch;
        /// otherwise it creates exactly one from GetPlan.
        /// </summary>
        public string MakeRefPlan(DbBase db, string plan_id, BaseBusiness self)
        {
            DAFromRefPublic da = new DAFromRefPublic();
            DASystemFormBill bill = new DASystemFormBill();
            // firstMakeId stays null if batch mode is on and GetPlanByBatch returns no rows, so
            // callers receive null.
            string firstMakeId = null;
            if (self.Params.CheckParameter("filter_ref_batch_make"))
            {
                // Each batch row is treated as its own source: it supplies the link target, code
                // fields, supplier and depot for one new order.
                foreach (DbObject batchPlan in da.GetPlanByBatch(db, plan_id))
                {
                    // A new id is drawn per batch row, and only the first is kept for the return
                    // value. For three batch rows, three orders are created and the caller gets
                    // the id of the first.
                    string id = self.NewId;
                    if (firstMakeId == null)
                    {
                        firstMakeId = id;
                    }
                    // Orders are created with sure set to 1, and no UpdateCzcode call follows the
                    // insert in either branch of this method.
                    var make = new {
                        id = id,
                        bill = 0,
                        code = bill.GetID(db, EnumFormType.Make, self.UserId, id),
                        cz_id = batchPlan.GetValue("id"),
                        cz_code = batchPlan.GetValue("code"),
                        refstates = 0,
                        merchant_id = batchPlan.GetString("merchant_id"),
                        depot_id = batchPlan.GetString("depot_id"),
                        supplier_id = batchPlan.GetString("supplier_id"),
                        set_date = batchPlan.GetValue("set_date"),
                        get_date = batchPlan.GetValue("get_date"),
                        sale_date = self.GetDate,
                        comment = batchPlan.GetValue("comment"),
                        selltype = batchPlan.GetValue("selltype"),
                        salestype = batchPlan.GetValue("salestype"),
                        pricetype = 0,
                        c_type = 0,
                        dj_sdate = self.GetDate,
                        editor = self.UserId,
                        editor_name = self.UserName,
                        isuse = 1,
                        sure = 1
                    };
                    da.AddMake(db, make);
                    // The link row is keyed on the batch row's id with the
                    // formMake/formProducePlan pair, so each batch row gets or updates its own
                    // link.
                    DbObject fromRef = da.formrefbill(db, batchPlan.GetString("id"), (int)EnumFormType.formMake, (int)EnumFormType.formProducePlan);
                    if (fromRef == null)
                    {
                        var form = new {
                            id = self.NewId,
                            bill = 1,
                            form_id = batchPlan.GetValue("id"),
                            f_type = (int)EnumFormType.formMake,
                            t_type = (int)EnumFormType.formProducePlan,
                            num = 1
                        };
                        da.AddFromRef(db, form);
                    }
                    else
                    {
                        da.UptFromRef(db, batchPlan.GetString("id"), (int)EnumFormType.formMake);
                    }
                    if (self.Params.CheckParameter("filter_ref_sub"))
                    {
                        // Lines are fetched by plan_id together with this order's supplier and
                        // depot, so each batch row receives only the lines that match its own
                        // supplier and depot.
                        DbArray lines = da.GetPlanSubByBatch(db, plan_id, make.supplier_id, make.depot_id, self.Params);
                        // styleIds maps each source style_id to a new id. It is filled in a full
                        // first pass so that all lines sharing a style_id get the same new style
                        // id. For lines A and B with style S1 and line C with S2, two new ids are
                        // used, and A and B share one.
                        DbObject styleIds = new DbObject();
                        foreach (DbObject line in lines)
                        {
                            styleIds.Set(line.GetString("style_id"), self.NewId);
                        }
                        // The second pass writes one order line per source line, with a new line
                        // id and the mapped style id; quantities and prices are copied unchanged.
                        foreach (DbObject line in lines)
                        {
                            var sub = new {
                                id = self.NewId,
                                p_id = id,
                                style_id = styleIds.GetValue(line.GetString("style_id")),
                                clothing_id = line.GetValue("clothing_id"),
                                nums = line.GetValue("nums"),
                                j_cost = line.GetValue("j_cost"),
                                j_price = line.GetValue("j_price"),
                                x_price = line.GetValue("x_price"),
                                discount = line.GetValue("discount"),
                                s_price = line.GetValue("s_price"),
                                comment = line.GetValue("comment")
                            };
                            da.AddMakeSub(db, sub);
                        }
                        // Style rows are read back from the lines just written for this order,
                        // then inserted as style records under the same order, so this read must
                        // come after every AddMakeSub.
                        DbArray styles = da.GetMakeStyle(db, id);
                        foreach (DbObject styleRow in styles)
                        {
                            // boxid is the row's boxid left-padded with zeros to five characters
                            // and prefixed with L. For example "42" becomes "L00042"; a value that
                            // already has five or more characters, such as "123456", is only
                            // prefixed, giving "L123456".
                            var style = new {
                                id = styleRow.GetString("id"),
                                p_id = id,
                                boxid = "L" + styleRow.GetString("boxid").PadLeft(5, '0'),
                                style_id = styleRow.GetValue("style_id"),
                                nums = styleRow.GetValue("nums"),
                                j_cost = styleRow.GetValue("j_cost"),
                                j_price = styleRow.GetValue("j_price"),
                                x_price = styleRow.GetValue("x_price"),
                                discount = styleRow.GetValue("discount"),
                                s_price = styleRow.GetValue("s_price"),
                                comment = styleRow.GetValue("comment")
                            };
                            da.AddMakeStyle(db, style);
                        }
                    }
                    // In batch mode the header totals are refreshed for every order, even when no
                    // lines were copied; in the single-plan branch below this step sits inside the
                    // line-copy block.
                    DbObject makeSummany = da.GetMakeSummany(db, id);
                    da.UpdateMakeSummany(db, new { znums = makeSummany.GetValue("znums"), spsums = makeSummany.GetValue("spsums"), jcsums = makeSummany.GetValue("jcsums"), xpsums = makeSummany.GetValue("xpsums"), jpsums = makeSummany.GetValue("jpsums") }, id);
                    BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                    priceRefresh.RefreshPricePublic(db, make.id, 0xF90D3);
                    LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, batchPlan.GetString("id"), batchPlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(make), "");
                }
            }
            else
            {
                // Single mode reserves the new id first so it is both the order id and the return
                // value.
                string makeId = self.NewId;
                firstMakeId = makeId;
                DbObject plan = da.GetPlan(db, plan_id);
                var make = new {
                    id = makeId,
                    bill = 0,
                    code = bill.GetID(db, EnumFormType.Make, self.UserId, makeId),
                    cz_id = plan.GetValue("id"),
                    cz_code = plan.GetValue("code"),
                    refstates = 0,
                    merchant_id = plan.GetString("merchant_id"),
                    depot_id = plan.GetString("depot_id"),
                    supplier_id = plan.GetString("supplier_id"),
                    set_date = plan.GetValue("set_date"),
                    get_date = plan.GetValue("get_date"),
                    sale_date = self.GetDate,
                    comment = plan.GetValue("comment"),
                    selltype = plan.GetValue("selltype"),
                    salestype = plan.GetValue("salestype"),
                    pricetype = 0,
                    c_type = 0,
                    dj_sdate = self.GetDate,
                    editor = self.UserId,
                    editor_name = self.UserName,
                    isuse = 1,
                    sure = 1
                };
                da.AddMake(db, make);
                DbObject fromRef = da.formrefbill(db, plan.GetString("id"), (int)EnumFormType.formMake, (int)EnumFormType.formProducePlan);
                if (fromRef == null)
                {
                    var form2 = new {
                        id = self.NewId,
                        bill = 1,
                        form_id = plan.GetValue("id"),
                        f_type = (int)EnumFormType.formMake,
                        t_type = (int)EnumFormType.formProducePlan,
                        num = 1
                    };
                    da.AddFromRef(db, form2);
                }
                else
                {
                    da.UptFromRef(db, plan.GetString("id"), (int)EnumFormType.formMake);
                }
                if (self.Params.CheckParameter("filter_ref_sub"))
                {
                    // Lines are fetched by plan_id and the order's depot only, without the
                    // supplier filter used in batch mode.
                    DbArray lines = da.GetPlanSub(db, plan_id, make.depot_id, self.Params);
                    DbObject styleIds = new DbObject();
                    foreach (DbObject line in lines)
                    {
                        styleIds.Set(line.GetString("style_id"), self.NewId);
                    }
                    foreach (DbObject line in lines)
                    {
                        var sub2 = new {
                            id = self.NewId,
                            p_id = makeId,
                            style_id = styleIds.GetValue(line.GetString("style_id")),
                            clothing_id = line.GetValue("clothing_id"),
                            nums = line.GetValue("nums"),
                            j_cost = line.GetValue("j_cost"),
                            j_price = line.GetValue("j_price"),
                            x_price = line.GetValue("x_price"),
                            discount = line.GetValue("discount"),
                            s_price = line.GetValue("s_price"),
                            comment = line.GetValue("comment")
                        };
                        da.AddMakeSub(db, sub2);
                    }
                    DbArray styles = da.GetMakeStyle(db, makeId);
                    foreach (DbObject styleRow in styles)
                    {
                        var style2 = new {
                            id = styleRow.GetString("id"),
                            p_id = makeId,
                            boxid = "L" + styleRow.GetString("boxid").PadLeft(5, '0'),
                            style_id = styleRow.GetValue("style_id"),
                            nums = styleRow.GetValue("nums"),
                            j_cost = styleRow.GetValue("j_cost"),
                            j_price = styleRow.GetValue("j_price"),
                            x_price = styleRow.GetValue("x_price"),
                            discount = styleRow.GetValue("discount"),
                            s_price = styleRow.GetValue("s_price"),
                            comment = styleRow.GetValue("comment")
                        };
                        da.AddMakeStyle(db, style2);
                    }
                    // The header totals znums, spsums, jcsums, xpsums and jpsums are read from the
                    // new order's lines and written back onto its header.
                    DbObject totals = da.GetMakeSummany(db, makeId);
                    da.UpdateMakeSummany(db, new { znums = totals.GetValue("znums"), spsums = totals.GetValue("spsums"), jcsums = totals.GetValue("jcsums"), xpsums = totals.GetValue("xpsums"), jpsums = totals.GetValue("jpsums") }, makeId);
                }
                BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                priceRefresh.RefreshPricePublic(db, make.id, 0xF90D3);
                LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, plan.GetString("id"), plan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(make), "");
            }
            // In batch mode this is null when GetPlanByBatch returns no rows; in single mode it is
            // always the id drawn above.
            return firstMakeId;
        }

        /// <summary>
        /// Builds an inbound plan from a production order, copying header fields and, with
        /// filter_ref_sub, the lines, styles, totals and prices.
        /// </summary>
        public void IndentplanRefMake(DbBase db, string indepotplan_id, string make_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            DbObject make = da.GetMake(db, make_id);
            // cz_bill carries the order's bill value, and sure is set to 1 on creation.
            var plan = new {
                id = indepotplan_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.IndepotPlan, self.UserId, indepotplan_id),
                cz_id = make.GetValue("id"),
                cz_code = make.GetValue("code"),
                cz_bill = make.GetValue("bill"),
                refstates = 0,
                merchant_id = make.GetString("merchant_id"),
                depot_id = make.GetString("depot_id"),
                supplier_id = make.GetString("supplier_id"),
                set_date = make.GetValue("set_date"),
                get_date = make.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = make.GetValue("comment"),
                selltype = make.GetValue("selltype"),
                salestype = make.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                sure = 1
            };
            da.AddIndepotPlan(db, plan);
            bill.UpdateCzcode(indepotplan_id, make.GetString("id"));
            DbObject fromRef = da.formrefbill(db, make.GetString("id"), (int)EnumFormType.formIndepotPlan, (int)EnumFormType.formMake);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = make.GetValue("id"),
                    f_type = (int)EnumFormType.formIndepotPlan,
                    t_type = (int)EnumFormType.formMake,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, make.GetString("id"), (int)EnumFormType.formIndepotPlan);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // Lines are fetched by the order id and the new plan's depot; the style-id mapping
                // and the two passes follow the same pattern as MakeRefPlan.
                DbArray lines = da.GetMakeSub(db, make_id, plan.depot_id, self.Params);
                DbObject styleIds = new DbObject();
                foreach (DbObject line in lines)
                {
                    styleIds.Set(line.GetString("style_id"), self.NewId);
                }
                foreach (DbObject line in lines)
                {
                    var sub = new {
                        id = self.NewId,
                        p_id = indepotplan_id,
                        style_id = styleIds.GetValue(line.GetString("style_id")),
                        clothing_id = line.GetValue("clothing_id"),
                        nums = line.GetValue("nums"),
                        j_cost = line.GetValue("j_cost"),
                        j_price = line.GetValue("j_price"),
                        x_price = line.GetValue("x_price"),
                        discount = line.GetValue("discount"),
                        s_price = line.GetValue("s_price"),
                        comment = line.GetValue("comment")
                    };
                    da.AddIndepotPlanSub(db, sub);
                }
                // Style rows are read back for the new plan after all its lines are written, then
                // stored with the L-prefixed, zero-padded boxid.
                DbArray styles = da.GetIndepotplanStyle(db, indepotplan_id);
                foreach (DbObject styleRow in styles)
                {
                    var style = new {
                        id = styleRow.GetString("id"),
                        p_id = indepotplan_id,
                        boxid = "L" + styleRow.GetString("boxid").PadLeft(5, '0'),
                        style_id = styleRow.GetValue("style_id"),
                        nums = styleRow.GetValue("nums"),
                        j_cost = styleRow.GetValue("j_cost"),
                        j_price = styleRow.GetValue("j_price"),
                        x_price = styleRow.GetValue("x_price"),
                        discount = styleRow.GetValue("discount"),
                        s_price = styleRow.GetValue("s_price"),
                        comment = styleRow.GetValue("comment")
                    };
                    da.AddIndepotPlanStyle(db, style);
                }
                // Totals are recalculated from the new plan's lines and the price refresh runs
                // afterwards, both only when lines were copied.
                DbObject totals = da.GetIndepotplanSummany(db, indepotplan_id);
                da.UpdateIndepotplanSummany(db, new { znums = totals.GetValue("znums"), spsums = totals.GetValue("spsums"), jcsums = totals.GetValue("jcsums"), xpsums = totals.GetValue("xpsums"), jpsums = totals.GetValue("jpsums") }, indepotplan_id);
                BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                priceRefresh.RefreshPricePublic(db, plan.id, 0xF90CC);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, make.GetString("id"), make.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(plan), "");
        }

        /// <summary>
        /// Builds an inbound receipt from an inbound plan and stamps it with the code of the
        /// production order behind that plan.
        /// </summary>
        public void IndepotRefIndepotPlan(DbBase db, string indepot_id, string indepotplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            // The order code is found by joining u_make to u_indepotplan on the plan's cz_id. If
            // no order matches, the resulting row has no make_code and qa_notice_id gets whatever
            // GetString returns for a missing field.
            string makeCode = db.QueryItem("\r\nSELECT a.id,a.code AS make_code\r\nFROM u_make AS a\r\nINNER JOIN u_indepotplan AS b ON a.id = b.cz_id\r\nWHERE b.id = @id", new object[] { new { id = indepotplan_id } }).GetString("make_code");
            DbObject indepotPlan = da.GetIndepotPlan(db, indepotplan_id);
            // set_date is today's date formatted as year, month and day with hyphens, dropping the
            // time, while get_date is copied from the plan. No UpdateCzcode call is made for the
            // receipt.
            var indepot = new {
                id = indepot_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.Indepot, self.UserId, indepot_id),
                cz_id = indepotPlan.GetValue("id"),
                cz_code = indepotPlan.GetValue("code"),
                refstates = 0,
                merchant_id = indepotPlan.GetString("merchant_id"),
                depot_id = indepotPlan.GetString("depot_id"),
                supplier_id = indepotPlan.GetString("supplier_id"),
                set_date = self.GetDate.ToString("yyyy-MM-dd"),
                get_date = indepotPlan.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = indepotPlan.GetValue("comment"),
                selltype = indepotPlan.GetValue("selltype"),
                salestype = indepotPlan.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                sure = 1,
                qa_notice_id = makeCode
            };
            da.AddIndepot(db, indepot);
            DbObject fromRef = da.formrefbill(db, indepotPlan.GetString("id"), (int)EnumFormType.formIndepot, (int)EnumFormType.formIndepotPlan);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = indepotPlan.GetValue("id"),
                    f_type = (int)EnumFormType.formIndepot,
                    t_type = (int)EnumFormType.formIndepotPlan,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, indepotPlan.GetString("id"), (int)EnumFormType.formIndepot);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // Lines are fetched by plan id and the receipt's depot, with the same two-pass
                // style mapping used above.
                DbArray lines = da.GetIndepotPlanSub(db, indepotplan_id, indepot.depot_id, self.Params);
                DbObject styleIds = new DbObject();
                foreach (DbObject line in lines)
                {
                    styleIds.Set(line.GetString("style_id"), self.NewId);
                }
                foreach (DbObject line in lines)
                {
                    // The source j_cost is stored as cost_price, and x_price, discount and s_price
                    // are each written twice: once as the working value and once into the cz_
                    // fields, which keep the plan's prices alongside them.
                    var sub = new {
                        id = self.NewId,
                        p_id = indepot_id,
                        style_id = styleIds.GetValue(line.GetString("style_id")),
                        clothing_id = line.GetValue("clothing_id"),
                        nums = line.GetValue("nums"),
                        cost_price = line.GetValue("j_cost"),
                        j_price = line.GetValue("j_price"),
                        x_price = line.GetValue("x_price"),
                        discount = line.GetValue("discount"),
                        s_price = line.GetValue("s_price"),
                        comment = line.GetValue("comment"),
                        cz_x_price = line.GetValue("x_price"),
                        cz_discount = line.GetValue("discount"),
                        cz_s_price = line.GetValue("s_price")
                    };
                    da.AddIndepotSub(db, sub);
                }
                // Style rows are read back by receipt id only after every line has been inserted.
                DbArray styles = da.GetIndepotStyle(db, indepot_id);
                foreach (DbObject styleRow in styles)
                {
                    var style = new {
                        id = styleRow.GetString("id"),
                        p_id = indepot_id,
                        boxid = "L" + styleRow.GetString("boxid").PadLeft(5, '0'),
                        style_id = styleRow.GetValue("style_id"),
                        nums = styleRow.GetValue("nums"),
                        j_cost = styleRow.GetValue("j_cost"),
                        j_price = styleRow.GetValue("j_price"),
                        x_price = styleRow.GetValue("x_price"),
                        discount = styleRow.GetValue("discount"),
                        s_price = styleRow.GetValue("s_price"),
                        comment = styleRow.GetValue("comment")
                    };
                    da.AddIndepotStyle(db, style);
                }
                // Totals and prices are refreshed only inside the line-copy block, so without
                // filter_ref_sub the header keeps whatever totals AddIndepot gave it.
                DbObject totals = da.GetIndepotSummany(db, indepot_id);
                da.UpdateIndepotSummany(db, new { znums = totals.GetValue("znums"), spsums = totals.GetValue("spsums"), jcsums = totals.GetValue("jcsums"), xpsums = totals.GetValue("xpsums"), jpsums = totals.GetValue("jpsums") }, indepot_id);
                BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                priceRefresh.RefreshPricePublic(db, indepot.id, 0xF90CD);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, indepotPlan.GetString("id"), indepotPlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(indepot), "");
        }

        /// <summary>
        /// Builds an outbound issue from an outbound plan, following the same header, link, line,
        /// style, totals and price steps as the inbound receipt, with no UpdateCzcode call.
        /// </summary>
        public void OutdepotRefOutdepotPlan(DbBase db, string outdepot_id, string outdepotplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            DbObject outdepotPlan = da.GetOutdepotPlan(db, outdepotplan_id);
            // Header dates are copied from the plan as they are, unlike the inbound receipt, which
            // sets set_date to today.
            var outdepot = new {
                id = outdepot_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.Outdepot, self.UserId, outdepot_id),
                cz_id = outdepotPlan.GetValue("id"),
                cz_code = outdepotPlan.GetValue("code"),
                refstates = 0,
                merchant_id = outdepotPlan.GetString("merchant_id"),
                depot_id = outdepotPlan.GetString("depot_id"),
                supplier_id = outdepotPlan.GetString("supplier_id"),
                set_date = outdepotPlan.GetValue("set_date"),
                get_date = outdepotPlan.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = outdepotPlan.GetValue("comment"),
                selltype = outdepotPlan.GetValue("selltype"),
                salestype = outdepotPlan.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                sure = 1
            };
            da.AddOutdepot(db, outdepot);
            // The issue is linked to its plan through the formOutdepot/formOutdepotPlan pair. An
            // existing link row is updated instead of a second one being added.
            DbObject fromRef = da.formrefbill(db, outdepotPlan.GetString("id"), (int)EnumFormType.formOutdepot, (int)EnumFormType.formOutdepotPlan);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = outdepotPlan.GetValue("id"),
                    f_type = (int)EnumFormType.formOutdepot,
                    t_type = (int)EnumFormType.formOutdepotPlan,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, outdepotPlan.GetString("id"), (int)EnumFormType.formOutdepot);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // Lines are fetched by plan id and the issue's depot; the first loop builds the
                // style-id map and the second writes lines with both working and cz_ price copies.
                DbArray lines = da.GetOutdepotPlanSub(db, outdepotplan_id, outdepot.depot_id, self.Params);
                DbObject styleIds = new DbObject();
                foreach (DbObject line in lines)
                {
                    styleIds.Set(line.GetString("style_id"), self.NewId);
                }
                foreach (DbObject line in lines)
                {
                    var sub = new {
                        id = self.NewId,
                        p_id = outdepot_id,
                        style_id = styleIds.GetValue(line.GetString("style_id")),
                        clothing_id = line.GetValue("clothing_id"),
                        nums = line.GetValue("nums"),
                        cost_price = line.GetValue("j_cost"),
                        j_price = line.GetValue("j_price"),
                        x_price = line.GetValue("x_price"),
                        discount = line.GetValue("discount"),
                        s_price = line.GetValue("s_price"),
                        comment = line.GetValue("comment"),
                        cz_x_price = line.GetValue("x_price"),
                        cz_discount = line.GetValue("discount"),
                        cz_s_price = line.GetValue("s_price")
                    };
                    da.AddOutdepotSub(db, sub);
                }
                // Style rows are read back for the issue after its lines exist and are inserted
                // with the L-prefixed boxid.
                DbArray styles = da.GetOutdepotStyle(db, outdepot_id);
                foreach (DbObject styleRow in styles)
                {
                    var style = new {
                        id = styleRow.GetString("id"),
                        p_id = outdepot_id,
                        boxid = "L" + styleRow.GetString("boxid").PadLeft(5, '0'),
                        style_id = styleRow.GetValue("style_id"),
                        nums = styleRow.GetValue("nums"),
                        j_cost = styleRow.GetValue("j_cost"),
                        j_price = styleRow.GetValue("j_price"),
                        x_price = styleRow.GetValue("x_price"),
                        discount = styleRow.GetValue("discount"),
                        s_price = styleRow.GetValue("s_price"),
                        comment = styleRow.GetValue("comment")
                    };
                    da.AddOutdepotStyle(db, style);
                }
                // Totals are recalculated from the issue's own lines, and the price refresh
                // follows with its numeric code passed unchanged.
                DbObject totals = da.GetOutdepotSummany(db, outdepot_id);
                da.UpdateOutdepotSummany(db, new { znums = totals.GetValue("znums"), spsums = totals.GetValue("spsums"), jcsums = totals.GetValue("jcsums"), xpsums = totals.GetValue("xpsums"), jpsums = totals.GetValue("jpsums") }, outdepot_id);
                BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                priceRefresh.RefreshPricePublic(db, outdepot.id, 0xF90CF);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, outdepotPlan.GetString("id"), outdepotPlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(outdepot), "");
        }

        /// <summary>
        /// Copies an existing inbound plan into a new inbound plan, including its lines when
        /// filter_ref_sub is set, and logs the result with a text prefix different from the other
        /// methods.
        /// </summary>
        public void IndepotRefIndepotPlanToNewIndepotPlan(DbBase db, string new_indepotplan_id, string indepotplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic da = new DAFromRefPublic();
            // The source plan is read with a direct query selecting only the header columns needed
            // below.
            DbObject sourcePlan = db.QueryItem("\r\nSELECT id, a.cz_id, cz_code, selltype, salestype, code, set_date, get_date, depot_id, merchant_id, supplier_id, comment, refstates\r\nFROM dbo.u_indepotplan AS a\r\nWHERE a.id = @id;", new object[] { new { ID = indepotplan_id } });
            // cz_id and cz_code come from the source plan's own cz fields, so the new plan refers
            // to the same upstream document as the source plan does rather than to the source
            // plan. set_date is today's date without time.
            var plan = new {
                id = new_indepotplan_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.IndepotPlan, self.UserId, new_indepotplan_id),
                cz_id = sourcePlan.GetValue("cz_id"),
                cz_code = sourcePlan.GetValue("cz_code"),
                refstates = 0,
                merchant_id = sourcePlan.GetString("merchant_id"),
                depot_id = sourcePlan.GetString("depot_id"),
                supplier_id = sourcePlan.GetString("supplier_id"),
                set_date = self.GetDate.ToString("yyyy-MM-dd"),
                get_date = sourcePlan.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = sourcePlan.GetValue("comment"),
                selltype = sourcePlan.GetValue("selltype"),
                salestype = sourcePlan.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                sure = 1
            };
            da.AddIndepotPlan(db, plan);
            // The link lookup is keyed on the source plan id with the pair
            // formIndepot/formIndepotPlan. When no link row is found, a new one is written with the
            // f_type and t_type values given below.
            DbObject fromRef = da.formrefbill(db, sourcePlan.GetString("id"), (int)EnumFormType.formIndepot, (int)EnumFormType.formIndepotPlan);
            if (fromRef == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = sourcePlan.GetValue("id"),
                    f_type = (int)EnumFormType.formIndepot,
                    t_type = (int)EnumFormType.formIndepotPlan,
                    num = 1
                };
                da.AddFromRef(db, form);
            }
            else
            {
                da.UptFromRef(db, sourcePlan.GetString("id"), (int)EnumFormType.formIndepot);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // Lines are read from the source plan and written under new_indepotplan_id, with
                // the same style mapping and cz_ price copies as the inbound receipt.
                DbArray lines = da.GetIndepotPlanSub(db, indepotplan_id, plan.depot_id, self.Params);
                DbObject styleIds = new DbObject();
                foreach (DbObject line in lines)
                {
                    styleIds.Set(line.GetString("style_id"), self.NewId);
                }
                foreach (DbObject line in lines)
                {
                    var sub = new {
                        id = self.NewId,
                        p_id = new_indepotplan_id,
                        style_id = styleIds.GetValue(line.GetString("style_id")),
                        clothing_id = line.GetValue("clothing_id"),
                        nums = line.GetValue("nums"),
                        cost_price = line.GetValue("j_cost"),
                        j_price = line.GetValue("j_price"),
                        x_price = line.GetValue("x_price"),
                        discount = line.GetValue("discount"),
                        s_price = line.GetValue("s_price"),
                        comment = line.GetValue("comment"),
                        cz_x_price = line.GetValue("x_price"),
                        cz_discount = line.GetValue("discount"),
                        cz_s_price = line.GetValue("s_price")
                    };
                    da.AddIndepotPlanSub(db, sub);
                }
                // Style rows and totals are read for the new plan id, so they reflect only the
                // lines just copied.
                DbArray styles = da.GetIndepotplanStyle(db, new_indepotplan_id);
                foreach (DbObject styleRow in styles)
                {
                    var style = new {
                        id = styleRow.GetString("id"),
                        p_id = new_indepotplan_id,
                        boxid = "L" + styleRow.GetString("boxid").PadLeft(5, '0'),
                        style_id = styleRow.GetValue("style_id"),
                        nums = styleRow.GetValue("nums"),
                        j_cost = styleRow.GetValue("j_cost"),
                        j_price = styleRow.GetValue("j_price"),
                        x_price = styleRow.GetValue("x_price"),
                        discount = styleRow.GetValue("discount"),
                        s_price = styleRow.GetValue("s_price"),
                        comment = styleRow.GetValue("comment")
                    };
                    da.AddIndepotPlanStyle(db, style);
                }
                DbObject totals = da.GetIndepotplanSummany(db, new_indepotplan_id);
                da.UpdateIndepotplanSummany(db, new { znums = totals.GetValue("znums"), spsums = totals.GetValue("spsums"), jcsums = totals.GetValue("jcsums"), xpsums = totals.GetValue("xpsums"), jpsums = totals.GetValue("jpsums") }, new_indepotplan_id);
                BLStylePriceRefreshPublic priceRefresh = new BLStylePriceRefreshPublic(self.Params);
                priceRefresh.RefreshPricePublic(db, plan.id, 0xF90CC);
            }
            // The entry is filed under the source plan's id and code, and its text is the new
            // plan's header as JSON after the prefix.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, sourcePlan.GetString("id"), sourcePlan.GetString("code"), self.GetDate, "差异-参照生成：" + JsonHelper.ModelToJson(plan), "");
        }
    }
}
