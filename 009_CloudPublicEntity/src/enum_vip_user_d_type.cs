/*
 * Defines member-type codes 0 to 2, each with a Description label, where 0 is the store-member
 * default.
 */
namespace Cloud.Public.Entity
{
    /// <summary>
    /// 会员类型
    /// </summary>
    public enum enum_vip_user_d_type
    {
        [System.ComponentModel.Description("会员类型-店铺会员-默认")]
        d_type_default = 0,
        [System.ComponentModel.Description("会员类型-批发客户")]
        d_type_customer = 1,
        [System.ComponentModel.Description("会员类型-有赞客户")]
        d_type_youzan = 2,
    }
}
