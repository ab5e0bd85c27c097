/*
 * Enums for user type, parameter data type, reply status and error code. EnumUserType gives
 * several names to one number, e.g. Client, Merchant, BranchUser and Partner are all 2, so code
 * should compare by value. Only the first name of each group from 0 to 6 carries a Description,
 * which lets EnumHelper list each of those values once.
 */
using System.ComponentModel;

namespace Cloud.Public
{
    /// <summary>
    /// 用户类型（plat_user.utype）；同一取值的别名为各模块沿用的叫法
    /// </summary>
    public enum EnumUserType
    {
        [Description("超级管理员")]
        sa = 0,
        [Description("总部用户")]
        Plat = 1,
        Lord = 1,
        admin = 1,
        [Description("分支用户")]
        Client = 2,
        Merchant = 2,
        加盟商 = 2,
        BranchUser = 2,
        Partner = 2,
        [Description("终端用户")]
        Objects = 3,
        POS = 3,
        depot = 3,
        [Description("营业员")]
        营业员 = 4,
        employe = 4,
        Mobile = 4,
        [Description("会员用户")]
        Customer = 5,
        VipUser = 5,
        [Description("公共用户")]
        Public = 6,
        供应商 = 7,
        企业用户 = 8,
        eBrand = 企业用户,
        门店用户 = 9,
        Agent = 10
    }

    /// <summary>
    /// 参数数据类型
    /// </summary>
    public enum CloudDataType
    {
        String,
    }

    /// <summary>
    /// 应答状态
    /// </summary>
    public enum CloudDataStatus
    {
        None,
    }

    /// <summary>
    /// 错误代码
    /// </summary>
    public enum ErrorCode
    {
        LACK_LOGIN_PARAMS = 301,
    }
}
