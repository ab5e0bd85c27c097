namespace Cloud.Public.BusinessLogic.refbill {
    using Cloud.Public;
    using Cloud.Public.BusinessLogic.domain;
    using Cloud.Public.BusinessLogic.system;
    using Cloud.Public.DataAccess.refbill;
    using Cloud.Public.DataAccess.system;
    using Cloud.Public.Entity;

    public class BLFromRefPubilc
    {
        public void QuotaRefIndent(DbBase db, string quota_id, string indent_id, string comment, string comment_kf, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            DbObject indent = public2.GetIndent(db, indent_id);
            // The receiving depot defaults to the order's setdepot_id. A filter_form_setdpt
            // request parameter overrides it, and that value is used for the header, the sub-line
            // filter and the sender address below.
            string str = indent.GetString("setdepot_id");
            if (self.Params.CheckParameter("filter_form_setdpt"))
            {
                str = self.Get("filter_form_setdpt").Value;
            }
            int num2 = 0;
            // d_type 0..4 maps to num2 2..6. Any other d_type leaves num2 at 0.
            if (indent.GetInt32("d_type") == 0)
            {
                num2 = 2;
            }
            if (indent.GetInt32("d_type") == 1)
            {
                num2 = 3;
            }
            if (indent.GetInt32("d_type") == 2)
            {
                num2 = 4;
            }
            if (indent.GetInt32("d_type") == 3)
            {
                num2 = 5;
            }
            if (indent.GetInt32("d_type") == 4)
            {
                num2 = 6;
            }
            // The exchange rate source depends on the caller. Merchant users read getdjkj_rate,
            // everyone else reads getdjkj_rate2, both keyed on the order's depot_id.
            decimal num3 = 0M;
            if (self.UserType == EnumUserType.Merchant)
            {
                num3 = public2.getdjkj_rate(db, new { depot_id = indent.GetString("depot_id") });
            }
            else
            {
                num3 = public2.getdjkj_rate2(db, new { depot_id = indent.GetString("depot_id") });
            }
            // setexchange_idrate is filled only when num2 is 2, that is when d_type is 0. For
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
                setdepot_id = str,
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
                setexchange_idrate = num2 == 2 ? num3 : 0M
            };
            // The header must exist before UpdateCzcode and addIndentcz reference the quota id.
            public2.AddQuota(db, quota);
            bill.UpdateCzcode(quota_id, indent.GetString("id"));
            // d_type is compared as its string form. Values outside "0".."4" leave num4 at 0, and
            // the link lookup then runs with t_type 0.
            string str2 = indent.GetValue("d_type").ToString();
            int num4 = 0;
            switch (str2)
            {
                case "0":
                    num4 = (int)EnumFormType.formIndentDH;
                    break;

                case "1":
                    num4 = (int)EnumFormType.formIndentBH;
                    break;

                case "2":
                    num4 = (int)EnumFormType.formIndentPH;
                    break;

                case "3":
                    num4 = (int)EnumFormType.formIndentDX;
                    break;

                case "4":
                    num4 = (int)EnumFormType.formIndentMD;
                    break;
            }
            // This records the order-to-quota pair, separately from the generic from-ref link
            // written next.
            public2.addIndentcz(db, new { quota.cz_id, quota.id });
            // formrefbill returns null when no link row exists yet for this source and type pair.
            // Only then is a new row with num 1 added; otherwise the existing row is updated.
            DbObject obj4 = public2.formrefbill(db, indent.GetString("id"), (int)EnumFormType.formQuota, num4);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = indent.GetValue("id"),
                    f_type = (int)EnumFormType.formQuota,
                    t_type = num4,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, indent.GetString("id"), (int)EnumFormType.formQuota);
            }
            // Line copy goes through a temp table. The order lines filtered by depot and
            // parameters are staged first, then inserted under the quota id, and then the quota
            // summary is rebuilt from them.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                public2.GetIndentSub(db, indent_id, quota.setdepot_id, getTempTable, self.Params);
                public2.InsertQuotaSub(db, getTempTable, quota.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshQuota(db, quota_id);
            }
            // When is_again is "1", logistics come from the request's exp_data JSON and the sender
            // depot. Otherwise they are copied from the order's own logistics row.
            if (self.Get("is_again").Value == "1")
            {
                string str3 = self.UserId;
                DbObject obj5 = new DbObject();
                // num4 only ever holds 0 or one of the formIndentDH..formIndentMD codes assigned above.
                if (num4 == 1)
                {
                    obj5 = db.QueryItem("\r\nSELECT b.name AS emp_name,CASE\r\n    WHEN ISNULL(b.st_emer_phone, '') != '' THEN b.st_emer_phone\r\n    ELSE b.st_phone END AS st_phone \r\nFROM dbo.u_indent AS a\r\nINNER JOIN dbo.b_employe AS b ON a.vip_emp_id = b.id\r\nWHERE a.id = @id", new object[] { new { id = indent_id } });
                }
                else
                {
                    // The employee is matched by code, using the current user id as that code.
                    obj5 = db.QueryItem("\r\nSELECT a.name AS emp_name,CASE\r\n    WHEN ISNULL(a.st_emer_phone, '') != '' THEN a.st_emer_phone\r\n    ELSE a.st_phone END AS st_phone\r\nFROM dbo.b_employe AS a\r\nWHERE a.code = @code", new object[] { new { code = str3 } });
                }
                // The sender fields come from the depot chosen as setdepot_id, including a
                // filter_form_setdpt override.
                DbObject obj6 = db.QueryItem("select * from b_depot where id = @depot_id", new object[] { new { depot_id = quota.setdepot_id } });
                // exp_data must be valid JSON for the record to be built. Blank numeric fields
                // fall back to 0 instead of failing the decimal parse, and a blank exp_number
                // becomes an empty string.
                DbObject obj7 = JsonHelper.JsonToDbObject(self.Get("exp_data").Value);
                db.Insert("u_logistics", new {
                    id = self.NewId,
                    code = quota_id,
                    create_date = self.GetDate,
                    exp_fkfs = obj7.GetString("exp_fkfs"),
                    exp_name = obj7.GetString("exp_name"),
                    exptype = obj7.GetString("exp_type"),
                    exp_number = string.IsNullOrWhiteSpace(obj7.GetString("exp_number")) ? "" : obj7.GetString("exp_number"),
                    exp_rough_extra = string.IsNullOrWhiteSpace(obj7.GetString("exp_rough_extra")) ? 0M : obj7.GetDecimal("exp_rough_extra"),
                    valins_pay = string.IsNullOrWhiteSpace(obj7.GetString("valins_pay")) ? 0M : obj7.GetDecimal("valins_pay"),
                    collection = string.IsNullOrWhiteSpace(obj7.GetString("collection")) ? 0M : obj7.GetDecimal("collection"),
                    comment = obj7.GetString("exp_comment"),
                    set_name = obj6.GetString("s_name"),
                    set_province = obj6.GetString("st_province"),
                    set_city = obj6.GetString("set_city"),
                    set_district = obj6.GetString("set_district"),
                    set_mobile = obj6.GetString("set_mobile"),
                    set_address = obj6.GetString("st_add"),
                    get_company = obj7.GetString("get_company"),
                    get_name = obj7.GetString("get_name"),
                    get_province = obj7.GetString("get_province"),
                    get_city = obj7.GetString("get_city"),
                    get_region = obj7.GetString("get_region"),
                    get_district = obj7.GetString("get_region"),
                    get_phone = obj7.GetString("get_phone"),
                    get_address = obj7.GetString("get_address"),
                    emp_name = obj5.GetString("emp_name"),
                    emp_phone = obj5.GetString("st_phone"),
                    update_date = self.GetDate,
                    editor_name = self.UserName
                });
            }
            else
            {
                // The order's logistics row is looked up by the order id in code, and the quota's
                // by the quota id.
                DbObject obj8 = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = indent_id } });
                DbObject obj9 = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = quota_id } });
                // A quota that already has a logistics row is left untouched, so running the
                // conversion again never adds a second row.
                if (obj9.Count == 0)
                {
                    db.Insert("u_logistics", new {
                        id = self.NewId,
                        code = quota_id,
                        create_date = self.GetDate,
                        exp_name = obj8.GetValue("exp_name"),
                        exptype = obj8.GetValue("exptype"),
                        exp_rough_extra = obj8.GetValue("exp_rough_extra"),
                        valins_pay = obj8.GetValue("valins_pay"),
                        collection = obj8.GetValue("collection"),
                        set_company = obj8.GetValue("set_company"),
                        set_name = obj8.GetValue("set_name"),
                        set_province = obj8.GetString("set_province"),
                        set_city = obj8.GetString("set_city"),
                        set_district = obj8.GetString("set_district"),
                        set_phone = obj8.GetString("set_phone"),
                        set_mobile = obj8.GetValue("set_mobile"),
                        set_address = obj8.GetString("set_address"),
                        get_company = obj8.GetValue("get_company"),
                        get_name = obj8.GetString("get_name"),
                        get_province = obj8.GetString("get_province"),
                        get_region = obj8.GetString("get_region"),
                        get_city = obj8.GetString("get_city"),
                        get_district = obj8.GetString("get_district"),
                        get_phone = obj8.GetString("get_phone"),
                        get_mobile = obj8.GetValue("get_mobile"),
                        get_address = obj8.GetString("get_address"),
                        exp_nums = obj8.GetValue("exp_nums"),
                        exp_cartons = obj8.GetValue("exp_cartons"),
                        exp_weight = obj8.GetValue("exp_weight"),
                        exp_weight_sure = obj8.GetValue("exp_weight_sure"),
                        exp_extra = obj8.GetValue("exp_extra"),
                        exp_discount = obj8.GetValue("exp_discount"),
                        exp_s_price = obj8.GetValue("exp_s_price"),
                        exp_fkfs = obj8.GetValue("exp_fkfs"),
                        exp_y_price = obj8.GetValue("exp_y_price"),
                        exp_capacity = obj8.GetValue("exp_capacity"),
                        comment = obj8.GetValue("comment"),
                        update_date = self.GetDate,
                        editor_name = self.UserName
                    });
                }
            }
            // Prices are refreshed after lines and logistics are in place, so the refresh sees the
            // final lines.
            BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
            @public.RefreshPricePublic(db, quota.id, 0xF9449);
            // The log is keyed on the source order id and code, and carries the full quota header
            // as JSON.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, indent.GetString("id"), indent.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(quota), "");
        }

        /// <summary>
        /// This creates a sale from a quota, copying the header, adding an empty pick record,
        /// linking both documents, and optionally copying lines and logistics.
        /// </summary>
        public void SellRefQuota(DbBase db, string sell_id, string quota_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            // bypick is taken from the request and stored on the sale. getpiccount always starts
            // at 0.
            bool flag = self.Get("bypick").ToBool();
            DbObject quota = public2.GetQuota(db, quota_id);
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
                bypick = flag,
                getpiccount = 0
            };
            public2.AddSell(db, sell);
            bill.UpdateCzcode(sell_id, quota.GetString("id"));
            // The pick counters all start at zero for the new sale.
            public2.insertSellPick(db, new { sell.id, pick = 0, getpick = 0, nopick = 0, editor_name = self.UserName, edit_date = self.GetDate });
            // The sale is linked to its quota through the formSell/formQuota pair. On repeat conversions
            // the existing link row is updated rather than duplicated.
            DbObject obj4 = public2.formrefbill(db, quota.GetString("id"), (int)EnumFormType.formSell, (int)EnumFormType.formQuota);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = quota.GetValue("id"),
                    f_type = (int)EnumFormType.formSell,
                    t_type = (int)EnumFormType.formQuota,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, quota.GetString("id"), (int)EnumFormType.formSell);
            }
            // Without filter_ref_sub the sale keeps only its header, and its summary is not
            // rebuilt.
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                public2.GetQuotaSub(db, quota_id, sell.setdepot_id, getTempTable, self.Params);
                public2.InsertSellSub(db, getTempTable, sell.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshSell(db, sell_id);
            }
            // Logistics are copied from the quota only when the sale has no row yet. If the quota
            // itself has none, the copied fields come from an empty result.
            DbObject obj5 = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = quota_id } });
            DbObject obj6 = db.QueryItem("SELECT * FROM u_logistics where code = @id", new object[] { new { id = sell_id } });
            if (obj6.Count == 0)
            {
                db.Insert("u_logistics", new {
                    id = self.NewId,
                    code = sell_id,
                    create_date = self.GetDate,
                    exp_name = obj5.GetValue("exp_name"),
                    exptype = obj5.GetValue("exptype"),
                    exp_rough_extra = obj5.GetValue("exp_rough_extra"),
                    valins_pay = obj5.GetValue("valins_pay"),
                    collection = obj5.GetValue("collection"),
                    set_company = obj5.GetValue("set_company"),
                    set_name = obj5.GetValue("set_name"),
                    set_province = obj5.GetString("set_province"),
                    set_city = obj5.GetString("set_city"),
                    set_district = obj5.GetString("set_district"),
                    set_phone = obj5.GetString("set_phone"),
                    set_mobile = obj5.GetValue("set_mobile"),
                    set_address = obj5.GetString("set_address"),
                    get_company = obj5.GetValue("get_company"),
                    get_name = obj5.GetString("get_name"),
                    get_province = obj5.GetString("get_province"),
                    get_region = obj5.GetString("get_region"),
                    get_city = obj5.GetString("get_city"),
                    get_district = obj5.GetString("get_district"),
                    get_phone = obj5.GetString("get_phone"),
                    get_mobile = obj5.GetValue("get_mobile"),
                    get_address = obj5.GetString("get_address"),
                    exp_nums = obj5.GetValue("exp_nums"),
                    exp_cartons = obj5.GetValue("exp_cartons"),
                    exp_weight = obj5.GetValue("exp_weight"),
                    exp_weight_sure = obj5.GetValue("exp_weight_sure"),
                    exp_extra = obj5.GetValue("exp_extra"),
                    exp_discount = obj5.GetValue("exp_discount"),
                    exp_s_price = obj5.GetValue("exp_s_price"),
                    exp_fkfs = obj5.GetValue("exp_fkfs"),
                    exp_y_price = obj5.GetValue("exp_y_price"),
                    exp_capacity = obj5.GetValue("exp_capacity"),
                    comment = obj5.GetValue("comment"),
                    update_date = self.GetDate,
                    editor_name = self.UserName
                });
            }
            // Unlike the other conversions, no price refresh is run for the sale.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, quota.GetString("id"), quota.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(sell), "");
        }

        /// <summary>
        /// This creates a transfer from a transfer plan. The plan must be posted, must not be
        /// closed, and, when P1007008 is set, must not already have a transfer.
        /// </summary>
        public void MoveRefMovePlan(DbBase db, string move_id, string moveplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            DbObject movePlan = public2.GetMovePlan(db, moveplan_id);
            // Each check raises a message through ShowRaiseMessage. Nothing below assumes the
            // operation continues after a failed check.
            if (movePlan.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("通知单未登帐，不允许此操作！");
            }
            if (movePlan.GetBoolean("ov_sure"))
            {
                self.ShowRaiseMessage("通知单已结案，不允许此操作！");
            }
            if (self.SystemParams.GetBoolean("P1007008") && public2.existsMove(db, moveplan_id))
            {
                self.ShowRaiseMessage("【参数控制】通知单不允许重复生成调拨发货单！");
            }
            // istally is 0 on the sending side and getistally is 1 on the receiving side.
            // movewr_id receives a fresh id for each transfer.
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
            public2.AddMove(db, move);
            bill.UpdateCzcode(move_id, movePlan.GetString("id"));
            DbObject obj4 = public2.formrefbill(db, movePlan.GetString("id"), (int)EnumFormType.formMove, (int)EnumFormType.formMovePlan);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = movePlan.GetValue("id"),
                    f_type = (int)EnumFormType.formMove,
                    t_type = (int)EnumFormType.formMovePlan,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, movePlan.GetString("id"), (int)EnumFormType.formMove);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                public2.GetMovePlanSub(db, moveplan_id, move.setdepot_id, getTempTable, self.Params);
                public2.InsertMoveSub(db, getTempTable, move.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshMove(db, move_id);
            }
            // The price refresh runs whether or not lines were copied.
            BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
            @public.RefreshPricePublic(db, move.id, 0xF9833);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, movePlan.GetString("id"), movePlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(move), "");
        }

        /// <summary>
        /// This creates a transfer dispatch from a transfer plan, with the same posted, not-closed
        /// and no-duplicate checks as MoveRefMovePlan. Here the duplicate test is
        /// existsMsellczItem.
        /// </summary>
        public void MoveSellRefMovePlan(DbBase db, string msell_id, string moveplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            DbObject movePlan = public2.GetMovePlan(db, moveplan_id);
            if (movePlan.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("通知单未登帐，不允许此操作！");
            }
            if (movePlan.GetBoolean("ov_sure"))
            {
                self.ShowRaiseMessage("通知单已结案，不允许此操作！");
            }
            if (self.SystemParams.GetBoolean("P1007008") && public2.existsMsellczItem(db, moveplan_id))
            {
                self.ShowRaiseMessage("【参数控制】通知单不允许重复生成调拨发货单！");
            }
            // Unlike the other targets, refstates starts at 1. The receiving-side sums getspsums,
            // getxpsums and getjpsums are carried over from the plan.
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
            public2.AddMoveSell(db, sell);
            bill.UpdateCzcode(msell_id, movePlan.GetString("id"));
            DbObject obj4 = public2.formrefbill(db, movePlan.GetString("id"), (int)EnumFormType.formMsell, (int)EnumFormType.formMsellPlan);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = movePlan.GetValue("id"),
                    f_type = (int)EnumFormType.formMsell,
                    t_type = (int)EnumFormType.formMsellPlan,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, movePlan.GetString("id"), (int)EnumFormType.formMsell);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                public2.GetMovePlanSub(db, moveplan_id, sell.setdepot_id, getTempTable, self.Params);
                public2.InsertMsellSub(db, getTempTable, sell.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshMsell(db, msell_id);
            }
            BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
            @public.RefreshPricePublic(db, sell.id, 0xF9835);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, movePlan.GetString("id"), movePlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(sell), "");
        }

        /// <summary>
        /// This creates a return approval from a return request. The request must still exist and
        /// still be posted.
        /// </summary>
        public void OutIndentSqRefOutIndentChk(DbBase db, string outindentchk_id, string outindentsq_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            // The CheckChkBill pre-check is skipped when system parameter P1006006 is on.
            if (!self.SystemParams.GetBoolean("P1006006"))
            {
                public2.CheckChkBill(db, outindentsq_id);
            }
            DbObject obj2 = db.QueryItem("select id,sure from u_outindentsq where id = @id", new object[] { new { id = outindentsq_id } });
            // An empty result means the request was deleted between selection and conversion.
            if (obj2.IsEmpty())
            {
                self.ShowRaiseMessage("退货申请单已删除，不允许此操作！");
            }
            if (obj2.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("退货申请单已反登帐，不允许此操作！");
            }
            DbObject outIndentSQ = public2.GetOutIndentSQ(db, outindentsq_id);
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
            // Here UpdateCzcode runs before the header insert, the reverse of the other
            // conversions.
            bill.UpdateCzcode(outindentchk_id, outIndentSQ.GetString("id"));
            public2.AddOutIndentChk(db, chk);
            DbObject obj4 = public2.formrefbill(db, outIndentSQ.GetString("id"), (int)EnumFormType.formOutindentchk, (int)EnumFormType.formOutindentsq);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = outIndentSQ.GetValue("id"),
                    f_type = (int)EnumFormType.formOutindentchk,
                    t_type = (int)EnumFormType.formOutindentsq,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, outIndentSQ.GetString("id"), (int)EnumFormType.formOutindentchk);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                public2.GetOutIndentSQSub(db, outindentsq_id, chk.setdepot_id, getTempTable, self.Params);
                public2.InsertOutIndentChkSub(db, getTempTable, chk.id, self.Params);
                // For approvals, prices are refreshed before the summary rebuild, and only when
                // lines were copied.
                BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
                @public.RefreshPricePublic(db, chk.id, 0xF9C1B);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshOutindentchk(db, outindentchk_id);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, outIndentSQ.GetString("id"), outIndentSQ.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(chk), "");
        }

        /// <summary>
        /// This creates a return settlement from a return approval. The approval must exist and be
        /// posted, and CheckSetBill is skipped when P1006015 is on.
        /// </summary>
        public void OutIndentChkRefOutIndentSet(DbBase db, string outindentset_id, string outindentchk_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            if (!self.SystemParams.GetBoolean("P1006015"))
            {
                public2.CheckSetBill(db, outindentchk_id);
            }
            DbObject obj2 = db.QueryItem("select id,sure from u_outindentchk where id = @id", new object[] { new { id = outindentchk_id } });
            if (obj2.IsEmpty())
            {
                self.ShowRaiseMessage("退货审批单已删除，不允许此操作！");
            }
            if (obj2.GetInt32("sure") == 0)
            {
                self.ShowRaiseMessage("退货审批单已反登帐，不允许此操作！");
            }
            DbObject outIndentChk = public2.GetOutIndentChk(db, outindentchk_id);
            // d_type is copied from the approval so the settlement keeps the same return kind.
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
            public2.AddOutIndentSet(db, set);
            bill.UpdateCzcode(outindentset_id, outIndentChk.GetString("id"));
            DbObject obj4 = public2.formrefbill(db, outIndentChk.GetString("id"), (int)EnumFormType.formOutindentset, (int)EnumFormType.formOutindentchk);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = outIndentChk.GetValue("id"),
                    f_type = (int)EnumFormType.formOutindentset,
                    t_type = (int)EnumFormType.formOutindentchk,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, outIndentChk.GetString("id"), (int)EnumFormType.formOutindentset);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                string getTempTable = self.GetTempTable;
                public2.GetOutIndentChkSub(db, outindentchk_id, set.setdepot_id, getTempTable, self.Params);
                public2.InsertOutIndentSetSub(db, getTempTable, set.id, self.Params);
                BLRefreshSummary summary = new BLRefreshSummary();
                summary.RefreshOutindentset(db, outindentset_id);
            }
            // Here the refresh runs after the optional line copy, whether or not lines were
            // copied.
            BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
            @public.RefreshPricePublic(db, set.id, 0xF9C1C);
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, outIndentChk.GetString("id"), outIndentChk.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(set), "");
        }

        /// <summary>
        /// This generates production documents from a purchase plan and returns the id of the first
        /// one made. With batch mode it makes one document per GetPlanByBatch row; otherwise it
        /// makes exactly one.
        /// </summary>
        public string MakeRefPlan(DbBase db, string plan_id, BaseBusiness self)
        {
            DAFromRefPublic public2 = new DAFromRefPublic();
            DASystemFormBill bill = new DASystemFormBill();
            // str stays null if batch mode is on and GetPlanByBatch returns no rows, so callers
            // receive null.
            string str = null;
            if (self.Params.CheckParameter("filter_ref_batch_make"))
            {
                foreach (DbObject obj2 in public2.GetPlanByBatch(db, plan_id))
                {
                    string id = self.NewId;
                    // Only the first generated id is kept for the return value. Later documents in
                    // the batch are created but not returned.
                    if (str == null)
                    {
                        str = id;
                    }
                    // Generated production documents start posted (sure 1) and are not passed to
                    // UpdateCzcode.
                    var make = new {
                        id = id,
                        bill = 0,
                        code = bill.GetID(db, EnumFormType.Make, self.UserId, id),
                        cz_id = obj2.GetValue("id"),
                        cz_code = obj2.GetValue("code"),
                        refstates = 0,
                        merchant_id = obj2.GetString("merchant_id"),
                        depot_id = obj2.GetString("depot_id"),
                        supplier_id = obj2.GetString("supplier_id"),
                        set_date = obj2.GetValue("set_date"),
                        get_date = obj2.GetValue("get_date"),
                        sale_date = self.GetDate,
                        comment = obj2.GetValue("comment"),
                        selltype = obj2.GetValue("selltype"),
                        salestype = obj2.GetValue("salestype"),
                        pricetype = 0,
                        c_type = 0,
                        dj_sdate = self.GetDate,
                        editor = self.UserId,
                        editor_name = self.UserName,
                        isuse = 1,
                        sure = 1
                    };
                    public2.AddMake(db, make);
                    DbObject obj3 = public2.formrefbill(db, obj2.GetString("id"), (int)EnumFormType.formMake, (int)EnumFormType.formProducePlan);
                    if (obj3 == null)
                    {
                        var form = new {
                            id = self.NewId,
                            bill = 1,
                            form_id = obj2.GetValue("id"),
                            f_type = (int)EnumFormType.formMake,
                            t_type = (int)EnumFormType.formProducePlan,
                            num = 1
                        };
                        public2.AddFromRef(db, form);
                    }
                    else
                    {
                        public2.UptFromRef(db, obj2.GetString("id"), (int)EnumFormType.formMake);
                    }
                    if (self.Params.CheckParameter("filter_ref_sub"))
                    {
                        // In batch mode lines are filtered by this document's supplier_id and
                        // depot_id, so each document gets only its own supplier's lines.
                        DbArray array = public2.GetPlanSubByBatch(db, plan_id, make.supplier_id, make.depot_id, self.Params);
                        DbObject obj4 = new DbObject();
                        foreach (DbObject obj5 in array)
                        {
                            obj4.Set(obj5.GetString("style_id"), self.NewId);
                        }
                        foreach (DbObject obj6 in array)
                        {
                            var sub = new {
                                id = self.NewId,
                                p_id = id,
                                style_id = obj4.GetValue(obj6.GetString("style_id")),
                                clothing_id = obj6.GetValue("clothing_id"),
                                nums = obj6.GetValue("nums"),
                                j_cost = obj6.GetValue("j_cost"),
                                j_price = obj6.GetValue("j_price"),
                                x_price = obj6.GetValue("x_price"),
                                discount = obj6.GetValue("discount"),
                                s_price = obj6.GetValue("s_price"),
                                comment = obj6.GetValue("comment")
                            };
                            public2.AddMakeSub(db, sub);
                        }
                        // Style boxes are read from the sub lines just inserted for this document
                        // id.
                        DbArray array2 = public2.GetMakeStyle(db, id);
                        foreach (DbObject obj7 in array2)
                        {
                            var style = new {
                                id = obj7.GetString("id"),
                                p_id = id,
                                boxid = "L" + obj7.GetString("boxid").PadLeft(5, '0'),
                                style_id = obj7.GetValue("style_id"),
                                nums = obj7.GetValue("nums"),
                                j_cost = obj7.GetValue("j_cost"),
                                j_price = obj7.GetValue("j_price"),
                                x_price = obj7.GetValue("x_price"),
                                discount = obj7.GetValue("discount"),
                                s_price = obj7.GetValue("s_price"),
                                comment = obj7.GetValue("comment")
                            };
                            public2.AddMakeStyle(db, style);
                        }
                    }
                    // In batch mode the summary is updated even when no lines were copied.
                    DbObject makeSummany = public2.GetMakeSummany(db, id);
                    public2.UpdateMakeSummany(db, new { znums = makeSummany.GetValue("znums"), spsums = makeSummany.GetValue("spsums"), jcsums = makeSummany.GetValue("jcsums"), xpsums = makeSummany.GetValue("xpsums"), jpsums = makeSummany.GetValue("jpsums") }, id);
                    BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
                    @public.RefreshPricePublic(db, make.id, 0xF90D3);
                    LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, obj2.GetString("id"), obj2.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(make), "");
                }
            }
            else
            {
                string str4 = self.NewId;
                str = str4;
                DbObject plan = public2.GetPlan(db, plan_id);
                var make2 = new {
                    id = str4,
                    bill = 0,
                    code = bill.GetID(db, EnumFormType.Make, self.UserId, str4),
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
                public2.AddMake(db, make2);
                DbObject obj9 = public2.formrefbill(db, plan.GetString("id"), (int)EnumFormType.formMake, (int)EnumFormType.formProducePlan);
                if (obj9 == null)
                {
                    var form2 = new {
                        id = self.NewId,
                        bill = 1,
                        form_id = plan.GetValue("id"),
                        f_type = (int)EnumFormType.formMake,
                        t_type = (int)EnumFormType.formProducePlan,
                        num = 1
                    };
                    public2.AddFromRef(db, form2);
                }
                else
                {
                    public2.UptFromRef(db, plan.GetString("id"), (int)EnumFormType.formMake);
                }
                if (self.Params.CheckParameter("filter_ref_sub"))
                {
                    // In single mode lines are filtered by depot only, with no supplier filter.
                    DbArray array3 = public2.GetPlanSub(db, plan_id, make2.depot_id, self.Params);
                    DbObject obj10 = new DbObject();
                    foreach (DbObject obj11 in array3)
                    {
                        obj10.Set(obj11.GetString("style_id"), self.NewId);
                    }
                    foreach (DbObject obj12 in array3)
                    {
                        var sub2 = new {
                            id = self.NewId,
                            p_id = str4,
                            style_id = obj10.GetValue(obj12.GetString("style_id")),
                            clothing_id = obj12.GetValue("clothing_id"),
                            nums = obj12.GetValue("nums"),
                            j_cost = obj12.GetValue("j_cost"),
                            j_price = obj12.GetValue("j_price"),
                            x_price = obj12.GetValue("x_price"),
                            discount = obj12.GetValue("discount"),
                            s_price = obj12.GetValue("s_price"),
                            comment = obj12.GetValue("comment")
                        };
                        public2.AddMakeSub(db, sub2);
                    }
                    DbArray array4 = public2.GetMakeStyle(db, str4);
                    foreach (DbObject obj13 in array4)
                    {
                        var style2 = new {
                            id = obj13.GetString("id"),
                            p_id = str4,
                            boxid = "L" + obj13.GetString("boxid").PadLeft(5, '0'),
                            style_id = obj13.GetValue("style_id"),
                            nums = obj13.GetValue("nums"),
                            j_cost = obj13.GetValue("j_cost"),
                            j_price = obj13.GetValue("j_price"),
                            x_price = obj13.GetValue("x_price"),
                            discount = obj13.GetValue("discount"),
                            s_price = obj13.GetValue("s_price"),
                            comment = obj13.GetValue("comment")
                        };
                        public2.AddMakeStyle(db, style2);
                    }
                    // In single mode the summary is only updated when lines were copied.
                    DbObject obj15 = public2.GetMakeSummany(db, str4);
                    public2.UpdateMakeSummany(db, new { znums = obj15.GetValue("znums"), spsums = obj15.GetValue("spsums"), jcsums = obj15.GetValue("jcsums"), xpsums = obj15.GetValue("xpsums"), jpsums = obj15.GetValue("jpsums") }, str4);
                }
                BLStylePriceRefreshPublic public4 = new BLStylePriceRefreshPublic(self.Params);
                public4.RefreshPricePublic(db, make2.id, 0xF90D3);
                LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, plan.GetString("id"), plan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(make2), "");
            }
            return str;
        }

        /// <summary>
        /// This creates a goods-receipt plan from a production document and copies its lines, style
        /// boxes and totals when filter_ref_sub is set.
        /// </summary>
        public void IndentplanRefMake(DbBase db, string indepotplan_id, string make_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            DbObject make = public2.GetMake(db, make_id);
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
            public2.AddIndepotPlan(db, plan);
            bill.UpdateCzcode(indepotplan_id, make.GetString("id"));
            DbObject obj4 = public2.formrefbill(db, make.GetString("id"), (int)EnumFormType.formIndepotPlan, (int)EnumFormType.formMake);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = make.GetValue("id"),
                    f_type = (int)EnumFormType.formIndepotPlan,
                    t_type = (int)EnumFormType.formMake,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, make.GetString("id"), (int)EnumFormType.formIndepotPlan);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // The lines come from the production document, restricted to the plan's depot.
                DbArray array = public2.GetMakeSub(db, make_id, plan.depot_id, self.Params);
                DbObject obj5 = new DbObject();
                foreach (DbObject obj6 in array)
                {
                    obj5.Set(obj6.GetString("style_id"), self.NewId);
                }
                foreach (DbObject obj7 in array)
                {
                    var sub = new {
                        id = self.NewId,
                        p_id = indepotplan_id,
                        style_id = obj5.GetValue(obj7.GetString("style_id")),
                        clothing_id = obj7.GetValue("clothing_id"),
                        nums = obj7.GetValue("nums"),
                        j_cost = obj7.GetValue("j_cost"),
                        j_price = obj7.GetValue("j_price"),
                        x_price = obj7.GetValue("x_price"),
                        discount = obj7.GetValue("discount"),
                        s_price = obj7.GetValue("s_price"),
                        comment = obj7.GetValue("comment")
                    };
                    public2.AddIndepotPlanSub(db, sub);
                }
                DbArray array2 = public2.GetIndepotplanStyle(db, indepotplan_id);
                foreach (DbObject obj8 in array2)
                {
                    var style = new {
                        id = obj8.GetString("id"),
                        p_id = indepotplan_id,
                        boxid = "L" + obj8.GetString("boxid").PadLeft(5, '0'),
                        style_id = obj8.GetValue("style_id"),
                        nums = obj8.GetValue("nums"),
                        j_cost = obj8.GetValue("j_cost"),
                        j_price = obj8.GetValue("j_price"),
                        x_price = obj8.GetValue("x_price"),
                        discount = obj8.GetValue("discount"),
                        s_price = obj8.GetValue("s_price"),
                        comment = obj8.GetValue("comment")
                    };
                    public2.AddIndepotPlanStyle(db, style);
                }
                DbObject obj10 = public2.GetIndepotplanSummany(db, indepotplan_id);
                public2.UpdateIndepotplanSummany(db, new { znums = obj10.GetValue("znums"), spsums = obj10.GetValue("spsums"), jcsums = obj10.GetValue("jcsums"), xpsums = obj10.GetValue("xpsums"), jpsums = obj10.GetValue("jpsums") }, indepotplan_id);
                BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
                @public.RefreshPricePublic(db, plan.id, 0xF90CC);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, make.GetString("id"), make.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(plan), "");
        }

        public void IndepotRefIndepotPlan(DbBase db, string indepot_id, string indepotplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            // This looks up the code of the make document that the plan was generated from,
            // through the plan's cz_id. If no row matches, GetString on the empty result supplies
            // qa_notice_id.
            string str = db.QueryItem("\r\nSELECT a.id,a.code AS make_code\r\nFROM u_make AS a\r\nINNER JOIN u_indepotplan AS b ON a.id = b.cz_id\r\nWHERE b.id = @id", new object[] { new { id = indepotplan_id } }).GetString("make_code");
            DbObject indepotPlan = public2.GetIndepotPlan(db, indepotplan_id);
            // Unlike the plan, set_date here is today's date formatted as "yyyy-MM-dd". The
            // receipt is dated when it is generated, not when the plan was dated.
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
                qa_notice_id = str
            };
            // The new receipt is not passed to UpdateCzcode. Its source is recorded only through
            // cz_id/cz_code and the from-ref link row.
            public2.AddIndepot(db, indepot);
            DbObject obj4 = public2.formrefbill(db, indepotPlan.GetString("id"), (int)EnumFormType.formIndepot, (int)EnumFormType.formIndepotPlan);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = indepotPlan.GetValue("id"),
                    f_type = (int)EnumFormType.formIndepot,
                    t_type = (int)EnumFormType.formIndepotPlan,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, indepotPlan.GetString("id"), (int)EnumFormType.formIndepot);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // Lines are filtered by the receipt's own depot_id and the request parameters.
                // Lines outside that depot are not copied.
                DbArray array = public2.GetIndepotPlanSub(db, indepotplan_id, indepot.depot_id, self.Params);
                // One new style-box id is made per distinct style_id, shared by every line of that
                // style.
                DbObject obj5 = new DbObject();
                foreach (DbObject obj6 in array)
                {
                    obj5.Set(obj6.GetString("style_id"), self.NewId);
                }
                foreach (DbObject obj7 in array)
                {
                    // cost_price comes from the plan's j_cost. The cz_x_price, cz_discount and
                    // cz_s_price fields freeze the referenced prices next to the editable ones.
                    var sub = new {
                        id = self.NewId,
                        p_id = indepot_id,
                        style_id = obj5.GetValue(obj7.GetString("style_id")),
                        clothing_id = obj7.GetValue("clothing_id"),
                        nums = obj7.GetValue("nums"),
                        cost_price = obj7.GetValue("j_cost"),
                        j_price = obj7.GetValue("j_price"),
                        x_price = obj7.GetValue("x_price"),
                        discount = obj7.GetValue("discount"),
                        s_price = obj7.GetValue("s_price"),
                        comment = obj7.GetValue("comment"),
                        cz_x_price = obj7.GetValue("x_price"),
                        cz_discount = obj7.GetValue("discount"),
                        cz_s_price = obj7.GetValue("s_price")
                    };
                    public2.AddIndepotSub(db, sub);
                }
                // Style boxes are built from the sub lines just inserted, so this must follow the
                // sub loop.
                DbArray array2 = public2.GetIndepotStyle(db, indepot_id);
                foreach (DbObject obj8 in array2)
                {
                    var style = new {
                        id = obj8.GetString("id"),
                        p_id = indepot_id,
                        boxid = "L" + obj8.GetString("boxid").PadLeft(5, '0'),
                        style_id = obj8.GetValue("style_id"),
                        nums = obj8.GetValue("nums"),
                        j_cost = obj8.GetValue("j_cost"),
                        j_price = obj8.GetValue("j_price"),
                        x_price = obj8.GetValue("x_price"),
                        discount = obj8.GetValue("discount"),
                        s_price = obj8.GetValue("s_price"),
                        comment = obj8.GetValue("comment")
                    };
                    public2.AddIndepotStyle(db, style);
                }
                // Header totals are recomputed from the inserted lines. The five sums are copied
                // one to one.
                DbObject obj10 = public2.GetIndepotSummany(db, indepot_id);
                public2.UpdateIndepotSummany(db, new { znums = obj10.GetValue("znums"), spsums = obj10.GetValue("spsums"), jcsums = obj10.GetValue("jcsums"), xpsums = obj10.GetValue("xpsums"), jpsums = obj10.GetValue("jpsums") }, indepot_id);
                // The price refresh only runs when lines were copied. Without filter_ref_sub the
                // receipt has no lines to reprice.
                BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
                @public.RefreshPricePublic(db, indepot.id, 0xF90CD);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, indepotPlan.GetString("id"), indepotPlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(indepot), "");
        }

        /// <summary>
        /// This creates a goods issue from an issue plan. It copies lines with frozen cz_* prices,
        /// style boxes and totals when filter_ref_sub is set.
        /// </summary>
        public void OutdepotRefOutdepotPlan(DbBase db, string outdepot_id, string outdepotplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            DbObject outdepotPlan = public2.GetOutdepotPlan(db, outdepotplan_id);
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
            public2.AddOutdepot(db, outdepot);
            // The issue is linked to its plan through the formOutdepot/formOutdepotPlan pair. An existing link row
            // is updated instead of a second one being added.
            DbObject obj4 = public2.formrefbill(db, outdepotPlan.GetString("id"), (int)EnumFormType.formOutdepot, (int)EnumFormType.formOutdepotPlan);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = outdepotPlan.GetValue("id"),
                    f_type = (int)EnumFormType.formOutdepot,
                    t_type = (int)EnumFormType.formOutdepotPlan,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                public2.UptFromRef(db, outdepotPlan.GetString("id"), (int)EnumFormType.formOutdepot);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                DbArray array = public2.GetOutdepotPlanSub(db, outdepotplan_id, outdepot.depot_id, self.Params);
                DbObject obj5 = new DbObject();
                foreach (DbObject obj6 in array)
                {
                    obj5.Set(obj6.GetString("style_id"), self.NewId);
                }
                foreach (DbObject obj7 in array)
                {
                    var sub = new {
                        id = self.NewId,
                        p_id = outdepot_id,
                        style_id = obj5.GetValue(obj7.GetString("style_id")),
                        clothing_id = obj7.GetValue("clothing_id"),
                        nums = obj7.GetValue("nums"),
                        cost_price = obj7.GetValue("j_cost"),
                        j_price = obj7.GetValue("j_price"),
                        x_price = obj7.GetValue("x_price"),
                        discount = obj7.GetValue("discount"),
                        s_price = obj7.GetValue("s_price"),
                        comment = obj7.GetValue("comment"),
                        cz_x_price = obj7.GetValue("x_price"),
                        cz_discount = obj7.GetValue("discount"),
                        cz_s_price = obj7.GetValue("s_price")
                    };
                    public2.AddOutdepotSub(db, sub);
                }
                DbArray array2 = public2.GetOutdepotStyle(db, outdepot_id);
                foreach (DbObject obj8 in array2)
                {
                    var style = new {
                        id = obj8.GetString("id"),
                        p_id = outdepot_id,
                        boxid = "L" + obj8.GetString("boxid").PadLeft(5, '0'),
                        style_id = obj8.GetValue("style_id"),
                        nums = obj8.GetValue("nums"),
                        j_cost = obj8.GetValue("j_cost"),
                        j_price = obj8.GetValue("j_price"),
                        x_price = obj8.GetValue("x_price"),
                        discount = obj8.GetValue("discount"),
                        s_price = obj8.GetValue("s_price"),
                        comment = obj8.GetValue("comment")
                    };
                    public2.AddOutdepotStyle(db, style);
                }
                DbObject obj10 = public2.GetOutdepotSummany(db, outdepot_id);
                public2.UpdateOutdepotSummany(db, new { znums = obj10.GetValue("znums"), spsums = obj10.GetValue("spsums"), jcsums = obj10.GetValue("jcsums"), xpsums = obj10.GetValue("xpsums"), jpsums = obj10.GetValue("jpsums") }, outdepot_id);
                BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
                @public.RefreshPricePublic(db, outdepot.id, 0xF90CF);
            }
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, outdepotPlan.GetString("id"), outdepotPlan.GetString("code"), self.GetDate, "参照生成：" + JsonHelper.ModelToJson(outdepot), "");
        }

        /// <summary>
        /// This makes a new receipt plan from an existing receipt plan. The new plan points to the
        /// same upstream document as its source.
        /// </summary>
        public void IndepotRefIndepotPlanToNewIndepotPlan(DbBase db, string new_indepotplan_id, string indepotplan_id, BaseBusiness self)
        {
            DASystemFormBill bill = new DASystemFormBill();
            DAFromRefPublic public2 = new DAFromRefPublic();
            // The row read here is the source plan itself. The new plan copies its cz_id and
            // cz_code rather than its id and code, so both plans point back to the same upstream
            // document.
            DbObject obj2 = db.QueryItem("\r\nSELECT id, a.cz_id, cz_code, selltype, salestype, code, set_date, get_date, depot_id, merchant_id, supplier_id, comment, refstates\r\nFROM dbo.u_indepotplan AS a\r\nWHERE a.id = @id;", new object[] { new { ID = indepotplan_id } });
            // set_date is always today's date as a "yyyy-MM-dd" string, never the source plan's
            // date. get_date, comment and the sale types are carried over unchanged.
            var plan = new {
                id = new_indepotplan_id,
                bill = 0,
                code = bill.GetID(db, EnumFormType.IndepotPlan, self.UserId, new_indepotplan_id),
                cz_id = obj2.GetValue("cz_id"),
                cz_code = obj2.GetValue("cz_code"),
                refstates = 0,
                merchant_id = obj2.GetString("merchant_id"),
                depot_id = obj2.GetString("depot_id"),
                supplier_id = obj2.GetString("supplier_id"),
                set_date = self.GetDate.ToString("yyyy-MM-dd"),
                get_date = obj2.GetValue("get_date"),
                sale_date = self.GetDate,
                comment = obj2.GetValue("comment"),
                selltype = obj2.GetValue("selltype"),
                salestype = obj2.GetValue("salestype"),
                pricetype = 0,
                c_type = 0,
                dj_sdate = self.GetDate,
                editor = self.UserId,
                editor_name = self.UserName,
                isuse = 1,
                sure = 1
            };
            public2.AddIndepotPlan(db, plan);
            // The link lookup is keyed on the source plan id with the pair formIndepot/formIndepotPlan. When no
            // link row is found, a new one is written with the f_type and t_type values given
            // below.
            DbObject obj4 = public2.formrefbill(db, obj2.GetString("id"), (int)EnumFormType.formIndepot, (int)EnumFormType.formIndepotPlan);
            if (obj4 == null)
            {
                var form = new {
                    id = self.NewId,
                    bill = 1,
                    form_id = obj2.GetValue("id"),
                    f_type = (int)EnumFormType.formIndepot,
                    t_type = (int)EnumFormType.formIndepotPlan,
                    num = 1
                };
                public2.AddFromRef(db, form);
            }
            else
            {
                // An existing link row for this source and f_type is updated in place instead of a
                // second row being added.
                public2.UptFromRef(db, obj2.GetString("id"), (int)EnumFormType.formIndepot);
            }
            if (self.Params.CheckParameter("filter_ref_sub"))
            {
                // Sub-line copy runs only when the caller sent filter_ref_sub. Otherwise the new
                // plan keeps only its header, and no summary or price refresh happens.
                DbArray array = public2.GetIndepotPlanSub(db, indepotplan_id, plan.depot_id, self.Params);
                // This maps each distinct style_id to one fresh id, so all size/colour lines of a
                // style share a single style-box id. If the same style appears twice, the later
                // Set overwrites the key, so only one id survives per style.
                DbObject obj5 = new DbObject();
                foreach (DbObject obj6 in array)
                {
                    obj5.Set(obj6.GetString("style_id"), self.NewId);
                }
                foreach (DbObject obj7 in array)
                {
                    // cost_price takes the source j_cost. The cz_* fields keep the source prices
                    // so later edits can be compared with what was copied.
                    var sub = new {
                        id = self.NewId,
                        p_id = new_indepotplan_id,
                        style_id = obj5.GetValue(obj7.GetString("style_id")),
                        clothing_id = obj7.GetValue("clothing_id"),
                        nums = obj7.GetValue("nums"),
                        cost_price = obj7.GetValue("j_cost"),
                        j_price = obj7.GetValue("j_price"),
                        x_price = obj7.GetValue("x_price"),
                        discount = obj7.GetValue("discount"),
                        s_price = obj7.GetValue("s_price"),
                        comment = obj7.GetValue("comment"),
                        cz_x_price = obj7.GetValue("x_price"),
                        cz_discount = obj7.GetValue("discount"),
                        cz_s_price = obj7.GetValue("s_price")
                    };
                    public2.AddIndepotPlanSub(db, sub);
                }
                // The style boxes are read back from what the inserts above produced for the new
                // plan id. The order therefore matters: subs must be written before this read.
                DbArray array2 = public2.GetIndepotplanStyle(db, new_indepotplan_id);
                foreach (DbObject obj8 in array2)
                {
                    var style = new {
                        id = obj8.GetString("id"),
                        p_id = new_indepotplan_id,
                        boxid = "L" + obj8.GetString("boxid").PadLeft(5, '0'),
                        style_id = obj8.GetValue("style_id"),
                        nums = obj8.GetValue("nums"),
                        j_cost = obj8.GetValue("j_cost"),
                        j_price = obj8.GetValue("j_price"),
                        x_price = obj8.GetValue("x_price"),
                        discount = obj8.GetValue("discount"),
                        s_price = obj8.GetValue("s_price"),
                        comment = obj8.GetValue("comment")
                    };
                    public2.AddIndepotPlanStyle(db, style);
                }
                // Totals are read after the style rows exist and then written onto the plan
                // header. Running this before the inserts would store zeros or stale totals.
                DbObject obj10 = public2.GetIndepotplanSummany(db, new_indepotplan_id);
                public2.UpdateIndepotplanSummany(db, new { znums = obj10.GetValue("znums"), spsums = obj10.GetValue("spsums"), jcsums = obj10.GetValue("jcsums"), xpsums = obj10.GetValue("xpsums"), jpsums = obj10.GetValue("jpsums") }, new_indepotplan_id);
                BLStylePriceRefreshPublic @public = new BLStylePriceRefreshPublic(self.Params);
                @public.RefreshPricePublic(db, plan.id, 0xF90CC);
            }
            // The log text starts with a different prefix from the other conversions, so this path
            // can be told apart in the log.
            LogHelper2.Add(self.UserName, self.MenuId, EnumLogType2.参照生成, obj2.GetString("id"), obj2.GetString("code"), self.GetDate, "差异-参照生成：" + JsonHelper.ModelToJson(plan), "");
        }
    }
}
