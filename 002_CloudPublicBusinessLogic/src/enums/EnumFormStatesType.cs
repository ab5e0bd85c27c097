using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    /// <summary>
    /// States are numbered 1 to 8. Values 1 to 4 are the main actions and 5 to 8 repeat them for
    /// the receiving side, so each receiving value equals its main counterpart plus 4, for example
    /// form_sure 2 becomes form_get_sure 6.
    /// </summary>
    public enum EnumFormStatesType
    {
        /// <summary>
        /// 审核
        /// </summary>
        [Description("审核")]
        form_chksure=1,
        /// <summary>
        /// 登帐
        /// </summary>
        [Description("登帐")]
        form_sure=2,
        /// <summary>
        /// 反审核
        /// </summary>
        [Description("反审核")]
        form_unchk=3,
        /// <summary>
        /// 反登帐
        /// </summary>
        [Description("反登帐")]
        form_unsure=4,
        /// <summary>
        /// 收货-审核
        /// </summary>
        [Description("收货-审核")]
        form_get_chksure=5,
        /// <summary>
        /// 收货-登帐
        /// </summary>
        [Description("收货-登帐")]
        form_get_sure=6,
        /// <summary>
        /// 收货-反审核
        /// </summary>
        [Description("收货-反审核")]
        form_get_unchk=7,
        /// <summary>
        /// 收货-反登帐
        /// </summary>
        [Description("收货-反登帐")]
        form_get_unsure=8
    }
}
