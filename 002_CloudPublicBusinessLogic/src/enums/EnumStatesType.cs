using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    /// <summary>
    /// -1 means disabled and sits below the draft value 0. Ordered comparisons such as "&gt;=
    /// form_white" therefore leave out disabled records. The draft value 0 is also
    /// default(EnumStatesType), so an unset field reads as a draft.
    /// </summary>
    public enum EnumStatesType
    {
        /// <summary>
        /// 未审核
        /// </summary>
        [Description("草稿")]
        form_white = 0,
        /// <summary>
        /// 停用
        /// </summary>
        [Description("已停用")]
        form_yellow = -1,
        /// <summary>
        /// 启用
        /// </summary>
        [Description("已启用")]
        form_blue = 1,
        /// <summary>
        /// 已审核
        /// </summary>
        [Description("已审核")]
        form_green = 2,
        /// <summary>
        /// 已登账
        /// </summary>
        [Description("已登帐")]
        form_darkgray = 3
    }
}
