/*
 * Maps a document type to a two-letter prefix, stored in header, and the table holding that type,
 * stored in tbname. GetFormInfo compares the value against independent if statements and fills one
 * fresh DAFormTypeInfo. A value with no branch comes back with both properties null. Several types
 * share a table with different prefixes, and several prefixes repeat across tables, so neither
 * field alone identifies the type.
 */
namespace Cloud.Public.DataAccess.enums
{
    using Cloud.Public.Entity;

    public class DAFormType
    {
        public DAFormTypeInfo GetFormInfo(EnumFormType info)
        {
            // A new object per call, left with null header and tbname unless a branch below
            // assigns them.
            DAFormTypeInfo result = new DAFormTypeInfo();
            // The checks are separate ifs, not else-if, so every comparison runs on each call; if
            // two members compared equal, the later branch would overwrite the earlier one.
            if (info == EnumFormType.进货定金可卖量)
            {
                result.header = "EF";
                result.tbname = "ec_orderset";
            }
            if (info == EnumFormType.商品入库单)
            {
                result.header = "RK";
                result.tbname = "u_indepot";
            }
            if (info == EnumFormType.商品出库单)
            {
                result.header = "TC";
                result.tbname = "u_outdepot";
            }
            if (info == EnumFormType.商品入库指令)
            {
                result.header = "RZ";
                result.tbname = "u_indepotplan";
            }
            if (info == EnumFormType.商品出库指令)
            {
                // TZ is also returned for u_moveplan and u_certth further down, so the prefix
                // alone does not pick this table.
                result.header = "TZ";
                result.tbname = "u_outdepotplan";
            }
            if (info == EnumFormType.商品进货计划单)
            {
                result.header = "JH";
                result.tbname = "u_plan";
            }
            if (info == EnumFormType.生产制单)
            {
                result.header = "ZD";
                result.tbname = "u_make";
            }
            if (info == EnumFormType.车次配好单)
            {
                result.header = "CC";
                result.tbname = "u_plansked";
            }
            if (info == EnumFormType.导入尺寸表)
            {
                result.header = "CJ";
                result.tbname = "b_style_desgin";
            }
            if (info == EnumFormType.上传VIP数据)
            {
                result.header = "VJ";
                result.tbname = "vip_ticket";
            }
            if (info == EnumFormType.销售订货单)
            {
                // u_indent serves five order types that differ only in prefix: DH here, then BH,
                // PC, PX and PE.
                result.header = "DH";
                result.tbname = "u_indent";
            }
            if (info == EnumFormType.批发订货单)
            {
                result.header = "BH";
                result.tbname = "u_indent";
            }
            if (info == EnumFormType.采购订货单)
            {
                // PC is also the prefix of a u_inventory branch below.
                result.header = "PC";
                result.tbname = "u_indent";
            }
            if (info == EnumFormType.普销订货单)
            {
                result.header = "PX";
                result.tbname = "u_indent";
            }
            if (info == EnumFormType.特殊店铺订货单)
            {
                result.header = "PE";
                result.tbname = "u_indent";
            }
            if (info == EnumFormType.商品移库单)
            {
                result.header = "MV";
                result.tbname = "u_move";
            }
            if (info == EnumFormType.商品移库计划单)
            {
                // u_moveplan is returned with TV here and with TZ in a later branch.
                result.header = "TV";
                result.tbname = "u_moveplan";
            }
            if (info == EnumFormType.生产中心进货单)
            {
                result.header = "TD";
                result.tbname = "u_msell";
            }
            if (info == EnumFormType.移库计划单)
            {
                // The table matches the TV branch above, but the prefix matches the u_outdepotplan
                // and u_certth branches.
                result.header = "TZ";
                result.tbname = "u_moveplan";
            }
            if (info == EnumFormType.通发店铺出库申请)
            {
                result.header = "SQ";
                result.tbname = "u_outindentsq";
            }
            if (info == EnumFormType.直发店铺出库审批)
            {
                result.header = "SP";
                result.tbname = "u_outindentchk";
            }
            if (info == EnumFormType.货源出库调拨)
            {
                result.header = "TF";
                result.tbname = "u_outindentset";
            }
            if (info == EnumFormType.商品出库通知)
            {
                result.header = "TS";
                result.tbname = "u_outindent";
            }
            if (info == EnumFormType.订货单)
            {
                result.header = "PH";
                result.tbname = "u_quota";
            }
            if (info == EnumFormType.批发单)
            {
                result.header = "PF";
                result.tbname = "u_sell";
            }
            if (info == EnumFormType.送货通知单)
            {
                // TB recurs for u_smart_ref_quota, u_smart_sty_quota and u_mall_settlement.
                result.header = "TB";
                result.tbname = "u_tmbox";
            }
            if (info == EnumFormType.销售调价指令单)
            {
                // This branch and the next return identical values, so the result cannot tell the
                // two price-change types apart.
                result.header = "TJ";
                result.tbname = "u_pricechangestytj";
            }
            if (info == EnumFormType.进货调价指令单)
            {
                result.header = "TJ";
                result.tbname = "u_pricechangestytj";
            }
            if (info == EnumFormType.零售单)
            {
                // u_retail is also returned with LS further down.
                result.header = "PS";
                result.tbname = "u_retail";
            }
            if (info == EnumFormType.VIP上传修改单)
            {
                result.header = "VP";
                result.tbname = "vip_user";
            }
            if (info == EnumFormType.促销活动申请单)
            {
                result.header = "CX";
                result.tbname = "u_salespro";
            }
            if (info == EnumFormType.店铺盘点单)
            {
                // u_inventory comes back with PD here and with PC in the next branch.
                result.header = "PD";
                result.tbname = "u_inventory";
            }
            if (info == EnumFormType.数量盘点单)
            {
                // Same prefix as the u_indent branch with PC above.
                result.header = "PC";
                result.tbname = "u_inventory";
            }
            if (info == EnumFormType.盘点调整单)
            {
                result.header = "PT";
                result.tbname = "u_inventorytz";
            }
            if (info == EnumFormType.供应商验货单)
            {
                result.header = "SG";
                result.tbname = "u_certsup";
            }
            if (info == EnumFormType.生成零售单)
            {
                result.header = "LS";
                result.tbname = "u_retail";
            }
            if (info == EnumFormType.生产中心验货单)
            {
                result.header = "TG";
                result.tbname = "u_certdpt";
            }
            if (info == EnumFormType.店铺验货入库单)
            {
                result.header = "MG";
                result.tbname = "u_certmch";
            }
            if (info == EnumFormType.商品定价修改单)
            {
                result.header = "DJ";
                result.tbname = "u_pricefollow";
            }
            if (info == EnumFormType.批发价修改单)
            {
                result.header = "FJ";
                result.tbname = "u_sellpricefollow";
            }
            if (info == EnumFormType.零售价修改单)
            {
                // RJ recurs below for u_depotknot.
                result.header = "RJ";
                result.tbname = "u_retailpricefollow";
            }
            if (info == EnumFormType.VIP积分调整)
            {
                result.header = "JF";
                result.tbname = "vip_jfchange";
            }
            if (info == EnumFormType.会员余额录入)
            {
                result.header = "VL";
                result.tbname = "u_vipbalancepro";
            }
            if (info == EnumFormType.会员余额退款)
            {
                // vip_balance is returned with ST here and with SR in the next branch.
                result.header = "ST";
                result.tbname = "vip_balance";
            }
            if (info == EnumFormType.会员余额充值)
            {
                result.header = "SR";
                result.tbname = "vip_balance";
            }
            if (info == EnumFormType.通发商品转发)
            {
                // Same prefix as the u_retailpricefollow branch, with a different table.
                result.header = "RJ";
                result.tbname = "u_depotknot";
            }
            if (info == EnumFormType.选款结单)
            {
                result.header = "FH";
                result.tbname = "u_selljh";
            }
            if (info == EnumFormType.供应商退货通知单)
            {
                // Third use of TZ, after u_outdepotplan and u_moveplan.
                result.header = "TZ";
                result.tbname = "u_certth";
            }
            if (info == EnumFormType.货源订单)
            {
                // u_fh_quota is returned for four types, with prefixes FQ, HS, SS and FT.
                result.header = "FQ";
                result.tbname = "u_fh_quota";
            }
            if (info == EnumFormType.货源编号)
            {
                result.header = "HS";
                result.tbname = "u_fh_quota";
            }
            if (info == EnumFormType.提交商家)
            {
                result.header = "SS";
                result.tbname = "u_fh_quota";
            }
            if (info == EnumFormType.批发端提货)
            {
                result.header = "FT";
                result.tbname = "u_fh_quota";
            }
            if (info == EnumFormType.入库修改单)
            {
                result.header = "CE";
                result.tbname = "u_certedit";
            }
            if (info == EnumFormType.智能移库单)
            {
                result.header = "SM";
                result.tbname = "u_smart_move";
            }
            if (info == EnumFormType.商家载台表)
            {
                // TB again, shared with u_tmbox, u_smart_sty_quota and u_mall_settlement.
                result.header = "TB";
                result.tbname = "u_smart_ref_quota";
            }
            if (info == EnumFormType.物流载台表)
            {
                result.header = "TB";
                result.tbname = "u_smart_sty_quota";
            }
            if (info == EnumFormType.目标设置)
            {
                result.header = "MS";
                result.tbname = "u_targetset";
            }
            if (info == EnumFormType.商城单据结算)
            {
                result.header = "TB";
                result.tbname = "u_mall_settlement";
            }
            if (info == EnumFormType.预售订货单)
            {
                // Last branch; any enum member not listed above falls through and gets both fields
                // null.
                result.header = "AR";
                result.tbname = "u_presell";
            }
            // Each call returns its own instance, so a caller can change it without affecting
            // other callers.
            return result;
        }
    }
}
