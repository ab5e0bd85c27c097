/*
 * Declares numeric ids for menus and system parameters. Every member has its own explicit value,
 * so an int cast gives the id to compare or look up.
 */
namespace Cloud.Public.Entity
{
    /// <summary>
    /// 菜单编号：数据对话框按调用菜单区分的筛选。各菜单的实际编号随菜单注册表而定，此处只保证各项互不相同，
    /// 且 SaleFront 到 SaleCashierNew 为前台销售菜单的区间。
    /// </summary>
    public enum EnumMenuId
    {
        /// <summary>
        /// Start of the front-sale range that ends at SaleCashierNew; any member placed between the
        /// two would also fall inside that range.
        /// </summary>
        SaleFront = 1,
        SaleCashierNew = 2,
        bussinessShift = 3,
        shopRetailList = 4,
        procurementWarehouse = 5,
        DangerousProtocols = 6,
        health001 = 7,
        health005 = 8,
        info001 = 9,
        info002 = 10,
        info005 = 11,
        info006 = 12,
        info007 = 13,
        info008 = 14,
        info009 = 15,
        info012 = 16,
        info013 = 17,
        info015 = 18,
        info017 = 19,
        inof018 = 20,
        orderd001 = 21,
        orderd002 = 22,
        orderd003 = 23,
        orderd005 = 24,
        orderd007 = 25,
        orderd008 = 26,
        orderd009 = 27,
        orderd010 = 28,
        orderd011 = 29,
        orderd012 = 30,
        report015 = 31,
        report017 = 32,
        report018 = 33,
        stock001 = 34,
        stock002 = 35,
        stock003 = 36
    }

    /// <summary>
    /// 系统参数编号：名称为 SystemParamsHelper 参数目录中的字段名，值为参数编号
    /// </summary>
    public enum EnumParam
    {
        /// <summary>
        /// Each name is P followed by its own number: P1005004 casts to 1005004.
        /// </summary>
        P1005004 = 1005004,
        P1007007 = 1007007
    }
}
