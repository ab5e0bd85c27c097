/*
 * Carries out member-side operations: upgrading a member's level, checking a card number, issuing
 * an electronic coupon to a member and posting point changes. Every point change follows the same
 * three steps on one DbFactory: a header row under a new br_code, then one sub row per member
 * under that br_code, then BLVipAccountDomain.JFChangeSure to apply it. Upgrades and coupon issues
 * end by publishing a sync message keyed on vipuser_id. Point deductions also send an SMS, built
 * from the member's account, an optional custom template and a provider chosen by the SendSms
 * config value, and the result is logged through SendSmsHelper.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cloud.Public.Entity;
using Cloud.Public.DataAccess;
using Cloud.Public.DataAccess.system;
using Cloud.DataService.DataAccess;
using Cloud.Public;
using Cloud.Domain.BusinessLogic;
using Cloud.Public.BusinessLogic.RabbitMQ;
using Cloud.Public.BusinessLogic.enums;
using Cloud.Public.BusinessLogic.tools;

namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 会员 逻辑类
    /// </summary>
    public class DSVipUser : BaseBusiness
    {
        public DSVipUser(CloudParamEntity p)
        {
            // Stores the request parameters on base.self; the sync messages sent by Upgrade and
            // SetTicket are later built from the JSON of base.self.Params.
            base.self.Params = p;
        }
        /// <summary>
        /// 会员升级
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id">会员id</param>
        /// <param name="viptype_id">会员类型id</param>
        public void Upgrade(DbFactory db, string vipuser_id, string viptype_id)
        {
            DAVipUser dao = new DAVipUser();
            // The member row is read before any change, so its viptype_id can be compared with the
            // requested level and later written to the log as the level before the upgrade.
            DbObject obj_vipuser = dao.getVipuser(db,vipuser_id);
            if (obj_vipuser.GetString("viptype_id") == viptype_id)
            {
                // The member is already at the requested level, so nothing is written and no sync
                // message is sent.
                return;
            }
            DbObject obj_viptype = dao.getVipType(db,viptype_id);
            // The new card record gets its own id, and the member is repointed to that id below.
            // user_id is a separate fresh id, and the member's current vipcard_id is also stored
            // on the new row.
            var cardvip = new
                {
                    id =  base.self.NewId,
                    card_type = 1,
                    user_id =  base.self.NewId,
                    user_type =  2,
                    viptype_id = viptype_id,
                    vipuser_id = vipuser_id,
                    fk_date =  base.self.GetDate,
                    fk_name =  base.self.UserName,
                    cr_date =  base.self.GetDate,
                    vipcard_id = obj_vipuser.GetString("vipcard_id"),
                    comment = "会员升级"
                };

            dao.addCardVip(db, cardvip);

            // Repoints the member to the new card id and level, with set_date and last_change_date
            // set to the same timestamp. The insert that follows logs the change; old_viptype_id
            // comes from the row read at the start, so it still holds the previous level, and the
            // log id comes from the database function func_id. The sync message then goes out with
            // a CloudParamEntity rebuilt from the JSON of the current Params, keyed on vipuser_id.
            dao.editVipUser(db, new { vipcard_id=cardvip.id,viptype_id = viptype_id, set_name =  self.UserName, set_date =  base.self.GetDate,last_change_date=base.self.GetDate }, new { id = vipuser_id });
            //新加一条会员级别变更日志记录
            db.Execute(@"
INSERT INTO vip_type_change_log(id,vipuser_id,old_viptype_id,new_viptype_id,cr_date,cr_name,comment)
SELECT dbo.func_id(),@vipuser_id,@viptype_id,@toviptype_id,@sure_date,@sure_name,'会员升级'",
new { vipuser_id = vipuser_id, viptype_id = obj_vipuser.GetString("viptype_id"), toviptype_id = viptype_id, sure_date = base.self.GetDate, sure_name = base.self.UserName });

            //会员信息同步
            ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson<CloudParamEntity>(base.self.Params))
                    , EnumProducterType.default_target_class_id, vipuser_id, null, "id");
            
        }
        /// <summary>
        /// 验证VIP卡号是否在会员编码或储蓄卡卡号存在
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipcode">VIP卡号(会员编码或储蓄卡卡号)</param>
        public void CheckVipCode(DbFactory db,string vipcode)
        {
            DAVipUser dao = new DAVipUser();
            DbObject obj = dao.getVipCode(db, vipcode);
            // An empty lookup result means the number matched neither kind of code; the not-found
            // message is raised through ShowRaiseMessage, and a match returns without any output.
            if (obj.IsEmpty())
            {
                base.self.ShowRaiseMessage("VIP卡号不存在！");
                return;
            }
        }
         /// <summary>
        /// 会员优惠券领取 根据门店电子券发送
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id">会员id</param>
        /// <param name="ticket_id">优惠券id</param>
        public DbObject SetTicket(DbFactory db, string vipuser_id, string ticket_id)
        {
            DAVipUser dao = new DAVipUser();
            // The ticket header is fetched before the argument checks. Each of the three checks
            // below returns null instead of throwing, so null is the only sign that no coupon was
            // issued.
            DbObject obj = dao.getTicket(db, ticket_id);
            if (string.IsNullOrWhiteSpace(ticket_id))
            {
                return null;
            }
            // A ticket header that was not found is recognized by its blank id field.
            if (string.IsNullOrWhiteSpace(obj.GetString("id")))
            {
                return null;
            }
            if (string.IsNullOrEmpty(vipuser_id))
            {
                return null;
            }
            // The box and code are generated, not supplied: the box is the prefix XJ followed by a
            // new id, and the code is another new id, so every call issues a fresh pair without
            // looking at existing ticket numbers.
            string ticket_box = "XJ" + base.self.NewId;
            string ticket_code = base.self.NewId;
            // The row is inserted already in the 销售至会员 state with the member, date and current
            // user filled in. It copies type, usage, value and validity from the header, and
            // barcode_times starts at 0.
            dao.insertTicketSub(db, new
            {
                id =  self.NewId,
                states = EnumTicketStates.销售至会员,
                ticket_id = ticket_id,
                ticket_box = ticket_box,
                ticket_code = ticket_code,
                ticktype_id = obj.GetValue("ticktype_id"),
                usetype = obj.GetValue("usetype"),
                ticket_value = obj.GetValue("ticket_value"),
                beg_date = obj.GetValue("s_begdate"),
                end_date = obj.GetValue("s_enddate"),
                barcode_times = 0,
                vipuser_id = vipuser_id,
                set_date =  base.self.GetDate,
                set_id = base.self.UserName
            });

            // After the insert, a sync message keyed on vipuser_id is published. The generated box
            // and code are then returned to the caller together with the member id, value and
            // validity dates.
            ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson<CloudParamEntity>(base.self.Params))
                    , EnumProducterType.default_target_class_id, vipuser_id, null, "id");
            DbObject rtn = new DbObject();
            rtn.Add("vipuser_id", vipuser_id);
            rtn.Add("ticket_box", ticket_box);
            rtn.Add("ticket_code", ticket_code);
            rtn.Add("ticket_value", obj.GetValue("ticket_value"));
            rtn.Add("beg_date", obj.GetValue("s_begdate"));
            rtn.Add("end_date", obj.GetValue("s_enddate"));
            return rtn;
        }


        /// <summary>
        /// Follows the same steps and null returns as SetTicket, but reads the header through the
        /// getTicket overload that takes fold. The value comes from that header's value column
        /// instead of ticket_value, both in the inserted row and in the returned object.
        /// </summary>
        public DbObject SetTicketbyfold(DbFactory db, string vipuser_id, string ticket_id,int fold)
        {
            DAVipUser dao = new DAVipUser();
            DbObject obj = dao.getTicket(db, ticket_id, fold);
            if (string.IsNullOrWhiteSpace(ticket_id))
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(obj.GetString("id")))
            {
                return null;
            }
            if (string.IsNullOrEmpty(vipuser_id))
            {
                return null;
            }
            // Same scheme as SetTicket: an XJ-prefixed box plus a separate new id as the ticket
            // code.
            string ticket_box = "XJ" + base.self.NewId;
            string ticket_code = base.self.NewId;
            dao.insertTicketSub(db, new
            {
                id =  self.NewId,
                states = EnumTicketStates.销售至会员,
                ticket_id = ticket_id,
                ticket_box = ticket_box,
                ticket_code = ticket_code,
                ticktype_id = obj.GetValue("ticktype_id"),
                usetype = obj.GetValue("usetype"),
                ticket_value = obj.GetValue("value"),
                beg_date = obj.GetValue("s_begdate"),
                end_date = obj.GetValue("s_enddate"),
                barcode_times = 0,
                vipuser_id = vipuser_id,
                set_date =  base.self.GetDate,
                set_id = base.self.UserName
            });

            ProducterHelper.SendRabbitMQ(JsonHelper.JsonToModel<CloudParamEntity>(JsonHelper.ModelToJson<CloudParamEntity>(base.self.Params))
                    , EnumProducterType.default_target_class_id, vipuser_id, null, "id");
            DbObject rtn = new DbObject();
            rtn.Add("vipuser_id", vipuser_id);
            rtn.Add("ticket_box", ticket_box);
            rtn.Add("ticket_code", ticket_code);
            rtn.Add("ticket_value", obj.GetValue("value"));
            rtn.Add("beg_date", obj.GetValue("s_begdate"));
            rtn.Add("end_date", obj.GetValue("s_enddate"));
            return rtn;
        }

        /// <summary>
        /// 增加会员积分数
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id">会员id</param>
        /// <param name="centum">增加的会员积分数</param>
        /// <param name="set_text">业务描述(例如：catalog_id:103)</param>
        public void SetCentum(DbFactory db, string vipuser_id, decimal centum, string set_text,string selltype="",string cz_id="")
        {
            #region 变量定义
            // Zero points produce no document at all. Any other amount, positive or negative, goes
            // through the full header, sub row and confirm sequence.
            if (centum == Decimal.Zero)
            {
                return;
            }
            // br_code is both the header id and the link carried by the sub row, and it is the
            // only value later handed to JFChangeSure.
            string br_code = CloudHelper.NewId();
            DAVipUser dao = new DAVipUser();
            DASystemFormBill daFormBill = new DASystemFormBill();
            #endregion
            #region 增加会员交易主表
            {
                // The header is written already confirmed: sure_states is 2 and both check states
                // are 1, all stamped with the current user. Its document number comes from
                // DASystemFormBill.GetID for the 会员积分变更 form type, tied to br_code. d_type and
                // cz_id are empty strings when the caller passes none.
                dao.addJfChange(db, new
                {
                    id = br_code,
                    sure_states = 2,
                    code = daFormBill.GetID(db, EnumFormType.会员积分变更, base.self.UserId, br_code),
                    cr_date = base.self.GetDate,
                    set_text = set_text,
                    fk_date = base.self.GetDate,
                    fk_name = base.self.UserName,
                    fkr_check_states = 1,
                    fkr_check_date = base.self.GetDate,
                    fkr_check_id = base.self.UserId,
                    fkr_check_name = base.self.UserName,
                    mdr_check_states = 1,
                    mdr_check_date = base.self.GetDate,
                    mdr_check_id = base.self.UserId,
                    mdr_check_name = base.self.UserName,
                    sure_date = base.self.GetDate,
                    sure_name = base.self.UserName,
                    d_type=selltype,
                    cz_id = cz_id
                });
            }
            #endregion

            #region 增加会员交易子表
            {
                // One sub row for the single member, carrying centum exactly as passed in.
                dao.addJfChangeSub(db, new
                {
                    id =  base.self.NewId,
                    br_code = br_code,
                    vipuser_id = vipuser_id,
                    centum = centum,
                    cr_date = base.self.GetDate,
                    cr_name = base.self.UserName
                });
            }
            #endregion

            #region 进行变更
            {
                // This runs only after the header and sub row are written, because br_code is the
                // only thing passed to it.
                BLVipAccountDomain blm = new BLVipAccountDomain(base.self.Params);
                blm.JFChangeSure(db, br_code);
            }
            #endregion
        }
        /// <summary>
        /// 赠送积分批量发送
        /// </summary>
        /// <param name="db"></param>
        /// <param name="arr_return">循环实体</param>
        public void SetCentumBatch(DbFactory db, DbArray arr_return, string set_text, string selltype = "", string cz_id = "")
        {

            // Unlike SetCentum there is no zero check, so a header is written and confirmed even
            // when arr_return is empty or an item's centum is 0.
            string br_code = CloudHelper.NewId();
            DAVipUser dao = new DAVipUser();
            DASystemFormBill daFormBill = new DASystemFormBill();

            {
                dao.addJfChange(db, new
                {
                    id = br_code,
                    sure_states = 2,
                    code = daFormBill.GetID(db, EnumFormType.会员积分变更, base.self.UserId, br_code),
                    cr_date = base.self.GetDate,
                    set_text = set_text,
                    fk_date = base.self.GetDate,
                    fk_name = base.self.UserName,
                    fkr_check_states = 1,
                    fkr_check_date = base.self.GetDate,
                    fkr_check_id = base.self.UserId,
                    fkr_check_name = base.self.UserName,
                    mdr_check_states = 1,
                    mdr_check_date = base.self.GetDate,
                    mdr_check_id = base.self.UserId,
                    mdr_check_name = base.self.UserName,
                    sure_date = base.self.GetDate,
                    sure_name = base.self.UserName,
                    d_type = selltype,
                    cz_id = cz_id
                });
            }
            // Each item supplies vipuser_id, centum and ticket_code. Every sub row shares the one
            // br_code, so a single confirm applies the whole batch. The comment is 券号： followed by
            // the ticket code; for example, ticket code A1 gives 券号：A1.
            foreach (DbObject item in arr_return)
            {
                string vipuser_id = item.GetString("vipuser_id");
                decimal centum = item.GetDecimal("centum");
                string ticket_code = "券号：" + item.GetString("ticket_code");
                dao.addJfChangeSub(db, new
                {
                    id =  base.self.NewId,
                    br_code = br_code,
                    vipuser_id = vipuser_id,
                    centum = centum,
                    cr_date = base.self.GetDate,
                    cr_name = base.self.UserName,
                    comment = ticket_code
                });
            }
            BLVipAccountDomain blm = new BLVipAccountDomain(base.self.Params);
            blm.JFChangeSure(db, br_code);
        }
        /// <summary>
        /// 赠送积分批量发送
        /// </summary>
        /// <param name="vipuser_ids">会员accountid</param>
        /// <param name="centums">赠送积分</param>
        /// <param name="set_text">业务描述(例如：catalog_id:103)</param>
        /// <param name="ticket_codes">平台券号</param>
        public void SetCentumBatch(DbFactory db,string[] vipuser_ids,decimal[] centums,string set_text,string[] ticket_codes, string selltype = "", string cz_id = "")
        {
            

            // There is no zero check here either, so empty arrays still produce a confirmed header
            // with no sub rows.
            string br_code = CloudHelper.NewId();
            DAVipUser dao = new DAVipUser();
            DASystemFormBill daFormBill = new DASystemFormBill();

            {
                dao.addJfChange(db, new
                {
                    id = br_code,
                    sure_states = 2,
                    code = daFormBill.GetID(db, EnumFormType.会员积分变更, base.self.UserId, br_code),
                    cr_date = base.self.GetDate,
                    set_text = set_text,
                    fk_date = base.self.GetDate,
                    fk_name = base.self.UserName,
                    fkr_check_states = 1,
                    fkr_check_date = base.self.GetDate,
                    fkr_check_id = base.self.UserId,
                    fkr_check_name = base.self.UserName,
                    mdr_check_states = 1,
                    mdr_check_date = base.self.GetDate,
                    mdr_check_id = base.self.UserId,
                    mdr_check_name = base.self.UserName,
                    sure_date = base.self.GetDate,
                    sure_name = base.self.UserName,
                    d_type = selltype,
                    cz_id = cz_id
                });
            }
            // The three arrays are parallel: index i of vipuser_ids, centums and ticket_codes
            // describes one sub row. The loop runs to vipuser_ids.Length, so the other two arrays
            // must be at least that long, otherwise indexing throws after the header has already
            // been written.
            for (int i = 0; i < vipuser_ids.Length; i++)
            {
                string vipuser_id = vipuser_ids[i];
                decimal centum = centums[i];
                string ticket_code = "券号：" + ticket_codes[i];
                dao.addJfChangeSub(db, new
                {
                    id =  base.self.NewId,
                    br_code = br_code,
                    vipuser_id = vipuser_id,
                    centum = centum,
                    cr_date = base.self.GetDate,
                    cr_name = base.self.UserName,
                    comment = ticket_code
                });
            }
            // One confirm for the whole batch, after all sub rows share br_code.
            BLVipAccountDomain blm = new BLVipAccountDomain(base.self.Params);
            blm.JFChangeSure(db, br_code);
        }

        /// <summary>
        /// 换购商品
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <param name="centum"></param>
        /// <param name="set_text"></param>
        /// <param name="selltype"></param>
        public void SetCentumExGoods(DbFactory db, string vipuser_id, decimal centum, string set_text, string selltype = "", string cz_id = "")
        {
            #region 变量定义
            // Same zero check, header, sub row and confirm sequence as SetCentum; the only
            // difference is that the header also sets open_type to 会员积分变更 from
            // enum_vip_jfchange_d_type.
            if (centum == Decimal.Zero)
            {
                return;
            }
            string br_code = CloudHelper.NewId();
            DAVipUser dao = new DAVipUser();
            DASystemFormBill daFormBill = new DASystemFormBill();
            #endregion
            #region 增加会员交易主表
            {
                dao.addJfChange(db, new
                {
                    id = br_code,
                    sure_states = 2,
                    code = daFormBill.GetID(db, EnumFormType.会员积分变更, base.self.UserId, br_code),
                    cr_date = base.self.GetDate,
                    set_text = set_text,
                    fk_date = base.self.GetDate,
                    fk_name = base.self.UserName,
                    fkr_check_states = 1,
                    fkr_check_date = base.self.GetDate,
                    fkr_check_id = base.self.UserId,
                    fkr_check_name = base.self.UserName,
                    mdr_check_states = 1,
                    mdr_check_date = base.self.GetDate,
                    mdr_check_id = base.self.UserId,
                    mdr_check_name = base.self.UserName,
                    sure_date = base.self.GetDate,
                    sure_name = base.self.UserName,
                    d_type = selltype,
                    open_type = enum_vip_jfchange_d_type.会员积分变更,
                    cz_id = cz_id
                });
            }
            #endregion
            #region 增加会员交易子表
            {
                dao.addJfChangeSub(db, new
                {
                    id =  base.self.NewId,
                    br_code = br_code,
                    vipuser_id = vipuser_id,
                    centum = centum,
                    cr_date = base.self.GetDate,
                    cr_name = base.self.UserName
                });
            }
            #endregion

            #region 进行变更
            {
                BLVipAccountDomain blm = new BLVipAccountDomain(base.self.Params);
                blm.JFChangeSure(db, br_code);
            }
            #endregion
        }
        /// <summary>
        /// 积分抵扣
        /// </summary>
        /// <param name="db"></param>
        /// <param name="vipuser_id"></param>
        /// <param name="centum"></param>
        /// <param name="set_text"></param>
        /// <param name="selltype"></param>
        public void SetCentum_Dk(DbFactory db, string vipuser_id, decimal centum, string set_text, string selltype = "", string cz_id = "",string code="")
        {
            #region 变量定义
            // A zero amount returns before anything is written, so there is no document and no
            // SMS.
            if (centum == Decimal.Zero)
            {
                return;
            }
            string br_code = CloudHelper.NewId();
            DAVipUser dao = new DAVipUser();
            DASystemFormBill daFormBill = new DASystemFormBill();
            #endregion
            #region 增加会员交易主表
            {
                // Besides the usual fields, the header stores code as sale_code and a comment of
                // the form 销售单[code]积分抵扣. For example, code S001 gives 销售单[S001]积分抵扣, and an empty
                // code leaves the brackets empty.
                dao.addJfChange(db, new
                {
                    id = br_code,
                    sure_states = 2,
                    code = daFormBill.GetID(db, EnumFormType.会员积分变更, base.self.UserId, br_code),
                    cr_date = base.self.GetDate,
                    set_text = set_text,
                    fk_date = base.self.GetDate,
                    fk_name = base.self.UserName,
                    fkr_check_states = 1,
                    fkr_check_date = base.self.GetDate,
                    fkr_check_id = base.self.UserId,
                    fkr_check_name = base.self.UserName,
                    mdr_check_states = 1,
                    mdr_check_date = base.self.GetDate,
                    mdr_check_id = base.self.UserId,
                    mdr_check_name = base.self.UserName,
                    sure_date = base.self.GetDate,
                    sure_name = base.self.UserName,
                    d_type = selltype,
                    comment = "销售单[" + code + "]积分抵扣",
                    cz_id = cz_id,
                    sale_code=code
                });
            }
            #endregion
            #region 增加会员交易子表
            {
                dao.addJfChangeSub(db, new
                {
                    id =  base.self.NewId,
                    br_code = br_code,
                    vipuser_id = vipuser_id,
                    centum = centum,
                    cr_date = base.self.GetDate,
                    cr_name = base.self.UserName
                });
            }
            #endregion
            #region 进行变更
            {
                // Unlike the other point methods, this one follows the confirm with an SMS to the
                // member.
                BLVipAccountDomain blm = new BLVipAccountDomain(base.self.Params);
                blm.JFChangeSure(db, br_code);
                // The account is read again after the confirm, and its account_centum is used as
                // the remaining balance in the message. SendSms also reads name, vipcode, mobtel
                // and sms_phone from this object.
                DbObject vipaccount = dao.GetVipItem(db, vipuser_id);
                vipaccount.Add("lastsums", vipaccount.GetDecimal("account_centum"));
                // SendSms looks for the SMS parameter type whose d_type_name equals this text, and
                // also inserts the text into the default message wording.
                vipaccount.Add("type_name", "积分抵扣");
                // The message shows the deducted amount as a negative number: centum 50 gives
                // vip_sums -50.
                vipaccount.Add("vip_sums", (-1) * centum);
                SendSms(db, vipaccount);
            }
            #endregion
        }

        /// <summary>
        /// 会员改变后发送短信
        /// </summary>
        /// <param name="db"></param>
        /// <param name="obj"></param>
        private void SendSms(DbFactory db, DbObject obj)
        {
            //当前时间
            DateTime dt_now = System.DateTime.Now;
            // obj_paramsub collects only the values named by the platform's parameter rows, while
            // obj_plat_para always receives all of them. Both are declared outside the try so the
            // catch block can still log whatever they held before a failure.
            DbObject obj_paramsub = new DbObject();
            DbObject obj_plat_para = new DbObject();
            string fmt_message = "";
            //发送短信
            try
            {
                VipSendMSMHelp sendsmshelp = new VipSendMSMHelp();
                DbArray arr = sendsmshelp.GetSmsParamType();
                // Keeps the SMS parameter types whose d_type_name equals the caller's type_name
                // and takes d_type from the first match. The JSON round-trip turns the filtered
                // array back into a DbArray.
                string param_type = JsonHelper.JsonToDbArray(JsonHelper.ModelToJson<DbObject[]>(arr.Where(x => x.GetString("d_type_name") == obj.GetString("type_name")).ToArray()))[0].GetString("d_type");
                // The platform settings for that type supply the custom content, access keys, sign
                // name and template code used in SendSmsPublic, and their id selects the parameter
                // rows read next.
                DbObject send_data = sendsmshelp.GetSmsPlatParam(db, param_type);
                DbArray send_pararm_type = sendsmshelp.GetSmsPlatParamSub(db, send_data.GetString("id"));
                string TelPhone = obj.GetString("mobtel");
                // When system parameter P1012004 is on and sms_phone is not blank, the message
                // goes to sms_phone instead of mobtel.
                if ((bool)Self.SystemParams.GetBoolean("P1012004"))
                {
                    if (!string.IsNullOrWhiteSpace(obj.GetString("sms_phone")))
                    {
                        TelPhone = obj.GetString("sms_phone");
                    }
                }
                string vipuser_name = obj.GetString("name");//会员姓名
                string ladingcode = obj.GetString("vipcode");//会员卡号
                // Takes the last four characters of the phone: 13800001234 gives 1234, and a
                // number of four characters or fewer is used whole.
                string last_vipaccount_code = TelPhone.Length > 4 ? TelPhone.Substring(TelPhone.Length - 4, 4) : TelPhone;//手机尾数
                decimal sums = obj.GetDecimal("vip_sums");//积分
                decimal lastsums = obj.GetDecimal("lastsums");//剩余积分
                if (send_pararm_type.Count > 0)
                {
                    // Only names listed in the platform's parameter rows go into obj_paramsub,
                    // added in the order of those rows, and unknown names are ignored. code and
                    // lastcode both hold the last four characters of the phone.
                    foreach (DbObject item in send_pararm_type)
                    {
                        if (item.GetString("param_name") == "name")
                        {
                            obj_paramsub.Add("name", vipuser_name);
                        }
                        if (item.GetString("param_name") == "vipcode")
                        {
                            obj_paramsub.Add("vipcode", ladingcode);
                        }
                        if (item.GetString("param_name") == "mobtel")
                        {
                            obj_paramsub.Add("mobtel", TelPhone);
                        }
                        if (item.GetString("param_name") == "code")
                        {
                            obj_paramsub.Add("code", last_vipaccount_code);
                        }
                        if (item.GetString("param_name") == "lastcode")
                        {
                            obj_paramsub.Add("lastcode", last_vipaccount_code);
                        }
                        if (item.GetString("param_name") == "date")
                        {
                            obj_paramsub.Add("date", dt_now);
                        }
                        if (item.GetString("param_name") == "sums")
                        {
                            obj_paramsub.Add("sums", sums);
                        }
                        if (item.GetString("param_name") == "lastsums")
                        {
                            obj_paramsub.Add("lastsums", lastsums);
                        }
                    }
                }
                obj_plat_para.Add("name", vipuser_name);
                obj_plat_para.Add("vipcode", ladingcode);
                obj_plat_para.Add("mobtel", TelPhone);
                obj_plat_para.Add("code", last_vipaccount_code);
                obj_plat_para.Add("lastcode", last_vipaccount_code);
                obj_plat_para.Add("date", dt_now);
                obj_plat_para.Add("sums", sums);
                obj_plat_para.Add("lastsums", lastsums);
                // TemplateParam_Type carries the chosen d_type through to the log entry.
                obj_plat_para.Add("TemplateParam_Type", param_type);
                // Default wording, used when the platform has no custom content or its content has
                // an unrecognized placeholder; type_name is inserted into the text.
                fmt_message = "尊敬的$Vipname$Usex,您的现金卡$Vipcode于$Nowtime成功" + obj.GetString("type_name") + "$Sums元,剩余$LastSums积分.";
                SendSmsPublic(db, fmt_message, send_data, obj_plat_para, obj_paramsub);
            }
            catch (Exception e)
            {
                // Any exception during lookup, building or sending ends up here and is not
                // rethrown. It is logged through SendSmsHelper.Add with the exception message,
                // using whatever obj_plat_para and obj_paramsub held at that point.
                SendSmsHelper sms = new SendSmsHelper(db);
                sms.Self = self;
                sms.TelPhone = obj_plat_para.GetString("mobtel");
                sms.Fmt_Message = fmt_message;
                sms.SmsEntity.Vipcode = obj_plat_para.GetString("vipcode");
                sms.SmsEntity.Sums = obj_plat_para.GetDecimal("sums");
                sms.SmsEntity.LastSums = obj_plat_para.GetDecimal("lastsums");
                sms.TemplateParam = JsonHelper.ModelToJson<DbObject>(obj_paramsub);
                sms.TemplateParam_Type = obj_plat_para.GetString("TemplateParam_Type");
                sms.Add(self.Params, obj_plat_para.GetDateTime("date"), e.Message);
            }
        }
        /// <summary>
        /// 发送短信方法 get
        /// </summary>
        /// <param name="db"></param>
        /// <param name="Fmt_Message">发送版本主要内容</param>
        /// <param name="obj_param">短信系统参数表</param>
        /// <param name="obj_plat">实体，里面包括了基础需要的字段</param>
        /// <param name="obj_paramsub">实体里面验证参数</param>
        private void SendSmsPublic(DbFactory db, string Fmt_Message, DbObject obj_param, DbObject obj_plat, DbObject obj_paramsub)
        {
            //门店验证子参数为json
            string TemplateParam = JsonHelper.ModelToJson<DbObject>(obj_paramsub);
            //会员自定义短信发不为空执行下面的方法
            string content = obj_param.GetString("content");
            // Non-blank custom content from the platform settings replaces the default text only
            // if every ${...} placeholder in it is one of name, vipcode, mobtel, lastcode, date,
            // sums or lastsums.
            if (!string.IsNullOrWhiteSpace(content))
            {
                //变量是否验证成功
                Boolean is_trme = true;
                // For example, content 您好${name}，余额${lastsums} yields the list name, lastsums, and
                // each entry is replaced with the matching obj_plat value; date is formatted as
                // yyyy-MM-dd HH:mm:ss.
                List<string> list = GetAllSubstring(content, "${", "}");
                foreach (string item in list)
                {
                    if (item == "name")
                        content = content.Replace("${name}", obj_plat.GetString("name"));
                    else if (item == "vipcode")
                        content = content.Replace("${vipcode}", obj_plat.GetString("vipcode"));
                    else if (item == "mobtel")
                        content = content.Replace("${mobtel}", obj_plat.GetString("mobtel"));
                    else if (item == "lastcode")
                        content = content.Replace("${lastcode}", obj_plat.GetString("lastcode"));
                    else if (item == "date")
                        content = content.Replace("${date}", obj_plat.GetDateTime("date").ToString("yyyy-MM-dd HH:mm:ss"));
                    else if (item == "sums")
                        content = content.Replace("${sums}", obj_plat.GetString("sums").ToString());
                    else if (item == "lastsums")
                        content = content.Replace("${lastsums}", obj_plat.GetString("lastsums").ToString());
                    else
                    {
                        // A single unrecognized placeholder, such as ${code}, stops the loop and
                        // discards the partly substituted content, so the default Fmt_Message is
                        // sent instead.
                        is_trme = false;
                        break;
                    }
                }
                if ((bool)is_trme)
                {
                    Fmt_Message = content;
                }
            }
            // The helper is filled in before sending so the same object can record the result
            // afterwards.
            SendSmsHelper sms = new SendSmsHelper(db);
            sms.Self = self;
            sms.TelPhone = obj_plat.GetString("mobtel");
            sms.Fmt_Message = Fmt_Message;
            sms.SmsEntity.Vipcode = obj_plat.GetString("vipcode");
            sms.SmsEntity.Sums = obj_plat.GetDecimal("sums");
            sms.SmsEntity.LastSums = obj_plat.GetDecimal("lastsums");
            sms.TemplateParam = TemplateParam;
            sms.TemplateParam_Type = obj_plat.GetString("TemplateParam_Type");
            string send_sms_get = "";
            // The SendSms config value picks the provider branch. Any value other than mandao,
            // aliyun or txyun sends nothing and leaves the result empty, which is then logged
            // through Add.
            string SendSmsFlag = ConfigHelper.GetValue("SendSms");
            if (SendSmsFlag == "mandao")
            {
                // This branch sends plain text and is the only one that does not depend on
                // obj_paramsub.
                Cloud.ALiYun.Entity.ManDao.ManDaoSmsSend SendSmsClass = new Cloud.ALiYun.Entity.ManDao.ManDaoSmsSend(self.Params);
                Cloud.ALiYun.Entity.ManDao.ManDaoEntity sms_manDao = new ALiYun.Entity.ManDao.ManDaoEntity();
                sms_manDao.mobile = obj_plat.GetString("mobtel");
                // This provider is sent the resolved message text, which falls back to the
                // default wording when the custom content is empty or unresolved.
                sms_manDao.content = Fmt_Message;
                CloudDataEntity SmsResult = SendSmsClass.SendSms(db, sms_manDao);
                send_sms_get = SmsResult.MessageInfo;
            }
            else if (SendSmsFlag == "aliyun")
            {
                // This branch sends by template code with the parameters as JSON. It is skipped
                // when no parameter rows matched, which leaves the result empty.
                if (obj_paramsub.Count > 0)
                {
                    Cloud.ALiYun.Entity.Alidayu.SendSmsPlat sms_plat = new ALiYun.Entity.Alidayu.SendSmsPlat();
                    send_sms_get = sms_plat.GetSmsPlat(obj_plat.GetString("mobtel"), obj_param.GetString("accesskeyid"), obj_param.GetString("accesskeysecret"), obj_param.GetString("signname"), obj_param.GetString("templatecode"), TemplateParam);
                }
            }
            else if (SendSmsFlag == "txyun")
            {
                if (obj_paramsub.Count > 0)
                {
                    Cloud.ALiYun.Entity.Tencentyu.TencentSMSSend sms_plat = new ALiYun.Entity.Tencentyu.TencentSMSSend();
                    List<string> list = new List<string>();
                    // Values go out as a positional list in the order SendSms added them, which is
                    // the order of the platform's parameter rows.
                    foreach (KeyValuePair<string, object> kvp in obj_paramsub)
                    {
                        list.Add(kvp.Value.ToString());
                    }
                    send_sms_get = sms_plat.Send(obj_plat.GetString("mobtel"), list, "", obj_param.GetString("templatecode")).GetString("msg");
                }
            }
            // Only the exact result OK is recorded through Add_Sure; anything else, including an
            // empty result, goes through Add together with the result text.
            if (send_sms_get == "OK")
            {
                sms.Add_Sure(self.Params, obj_plat.GetDateTime("date"), send_sms_get);
            }
            else
            {
                sms.Add(self.Params, obj_plat.GetDateTime("date"), send_sms_get);
            }
        }
        /// <summary>
        /// 短信扩展方法
        /// </summary>
        /// <param name="content"></param>
        /// <param name="startStr"></param>
        /// <param name="endStr"></param>
        /// <returns></returns>
        public static List<string> GetAllSubstring(string content, string startStr, string endStr)
        {
            List<string> list = new List<string>();
            int contentLength = content.Length, startStrLength = startStr.Length, endStrLength = endStr.Length;
            string firstchar = startStr.Substring(0, 1);
            // Scans for each occurrence of startStr and collects the text between it and the next
            // endStr. Traced with ${ and }: in Hi ${name}! the $ is at index 3, sindex is 4, the
            // first } is found at j = 9, length is 5, and Substring(5, 4) gives name.
            for (int i = 0; i < contentLength; i++)
            {
                //以防开头字符第一个字母匹配上跳过
                if (content[i].ToString() == firstchar)
                {
                    // sindex is the index of the start marker's last character; checking it
                    // against contentLength keeps the Substring below in range.
                    int sindex = i + startStrLength - 1;
                    if (sindex < contentLength)
                    {
                        string myStartStr = content.Substring(i, startStrLength);
                        if (myStartStr.Equals(startStr))
                        {
                            // An occurrence with no closing marker after it adds nothing to the
                            // list.
                            for (int j = sindex; j < contentLength; j++)
                            {
                                string s = "";
                                for (int k = 0; k < endStrLength; k++)
                                {
                                    s += content[j].ToString();
                                }
                                if (s == endStr && endStr != startStr)
                                {
                                    int length = j - sindex;
                                    string m = content.Substring(sindex + 1, length - 1);
                                    // Each occurrence produces its own entry, so a placeholder
                                    // used twice appears twice in the list.
                                    list.Add(m);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }
    }
}
