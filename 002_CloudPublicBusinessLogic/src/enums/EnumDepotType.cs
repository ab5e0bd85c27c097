using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    /// <summary>
    /// Members 0 to 11 are the company's own depot kinds. Members 80 to 82 are alliance depots and
    /// 90 to 93 are agency depots. The tens digit of the code matches the EnumMerhantType codes
    /// MerchantAlliance = 50 and MerchantAgency = 30 only loosely, so no arithmetic mapping between
    /// the two enums holds. The quoted codes in the doc comments are not the enum values. The same
    /// code, 1008 or 1014, appears on two members, so those codes cannot map back to a single
    /// member.
    /// </summary>
    public enum EnumDepotType
    {
        /// <summary>
        /// 公司总仓("1000"),
        /// </summary>
        [Description("公司总仓")]
        DepotControlStock = 0,
        /// <summary>
        /// 公司仓库("1001"),
        /// </summary>
        [Description("公司仓库")]
        DepotControlHouses = 1,
        /// <summary>
        /// 分公司自营店("1002"),
        /// </summary>
        [Description("分公司自营店")]
        DepotBranchStore = 2, 
        /// <summary>
        /// 加盟店("1008"),
        /// </summary>
        [Description("加盟店")]
        DepotControlJoinStore = 3, 
        /// <summary>
        /// 商场专柜("1003"),
        /// </summary>
        [Description("商场专柜")]
        DepotControlCounters = 4,
        /// <summary>
        /// 形象专卖店("1004") ,
        /// </summary>
        [Description("形象专卖店")]
        DepotControlImageStore = 5,
        /// <summary>
        /// 总公司直营店("1005"),
        /// </summary>
        [Description("总公司直营店")]
        DepotControlStore = 6,
        /// <summary>
        /// 其他("1006"),
        /// </summary>
        [Description("其他")]
        DepotControlOther = 7,
        /// <summary>
        /// 加盟商("1007"),
        /// </summary>
        [Description("加盟商")]
        DepotControlAlliance = 8,
        /// <summary>
        /// 代理商("1014"),
        /// </summary>
        [Description("代理商")]
        DepotControlAgency = 9,
         /// <summary>
        /// 分公司仓库("1014"),
        /// </summary>
        [Description("分公司仓库")]
        DepotControlFiliale = 10,

        /// <summary>
        /// 直营店1008("1008"),
        /// </summary>
        [Description("直营店")]
        DepotControlManagedStores = 11,

/// <summary>
        /// 加盟商总仓
        /// </summary>
        [Description("加盟商总仓")]
        DepotAllianceStock = 80,
        /// <summary>
        /// 加盟商仓库
        /// </summary>
        [Description("加盟商仓库")]
        DepotAllianceHouses = 81,
        /// <summary>
        /// 加盟商店铺
        /// </summary>
        [Description("加盟商店铺")]
        DepotAllianceStore = 82,
        /// <summary>
        /// 代理商总仓
        /// </summary>
        [Description("代理商总仓")]
        DepotAgencyStock = 90,
        /// <summary>
        /// 代理商仓库
        /// </summary>
        [Description("代理商仓库")]
        DepotAgencyHouses = 91,
        /// <summary>
        /// 代理商店铺
        /// </summary>
        [Description("代理商店铺")]
        DepotAgencyStore = 92,
        /// <summary>
        /// 代理商加盟店
        /// </summary>
        [Description("代理商加盟店")]
        DepotAgencyJoinStore = 93,
    }
}
