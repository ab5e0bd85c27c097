namespace Cloud.DataService.BusinessLogic
{
    /// <summary>
    /// 销售单类型：定金扣减只处理 LY 类单据。实际取值随单据类型表而定，此处只保证各项互不相同。
    /// </summary>
    public enum EnumTypeF
    {
        LY = 1
    }

    /// <summary>
    /// 机构公司类型（b_merchant.m_type）：仓库公司 WTCK、WLCK，专柜公司 ZGC、DZ。实际取值随机构类型表而定，此处只保证各项互不相同。
    /// </summary>
    public enum EnumMachineType
    {
        WTCK = 1,
        WLCK = 2,
        ZGC = 3,
        DZ = 4
    }

    /// <summary>
    /// 账款收支方向
    /// </summary>
    public enum EnumIOType
    {
        收入 = 1,
        支出 = -1
    }
}
