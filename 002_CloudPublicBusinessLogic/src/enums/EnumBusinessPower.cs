/*
 * Business permission actions, numbered 1 to 11 with no gaps, each with a Description holding its
 * display text.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    public enum EnumBusinessPower
    {
        [Description("查询")]
        Query = 1,  

        [Description("新增")]
        Add = 2,

        [Description("删除")]
        Del = 3,

        [Description("编辑")]
        Edit = 4,

        /// <summary>
        /// These four review and posting actions are 5 to 8 here but 1 to 4 in EnumFormStatesType,
        /// so map between the two by name.
        /// </summary>
        [Description("审核")]
        Chksure = 5,

        [Description("登帐")]
        Sure = 6,

        [Description("反审核")]
        Unchk = 7,

        [Description("反登帐")]
        Unsure = 8,

        [Description("打印")]
        Print = 9,

        [Description("导出")]
        Export = 10,

        [Description("参数设置")]
        ParamSet = 11,
    }

}
