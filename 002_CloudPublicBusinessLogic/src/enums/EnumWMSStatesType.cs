using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    /// <summary>
    /// The values run in sequence from 0 to 2: not referenced, referenced, and reference complete.
    /// The default value 0 therefore means not referenced.
    /// </summary>
    public enum EnumWMSStatesType
    {
        /// <summary>
        /// 否
        /// </summary>
        [Description("未被参照")]
        no_ref=0,
        /// <summary>
        /// 是
        /// </summary>
        [Description("已被参照")]
        exist_ref=1,

         /// <summary>
        /// 参照完成
        /// </summary>
        [Description("参照完成")]
        finish_ref = 2,
    }
}
