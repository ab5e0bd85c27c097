/*
 * Label kinds, style and member, numbered 1 and 2, each with a display Description.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    public enum EnumLabelType
    {
        [Description("款式标签")]
        LabelStyle = 1,
        [Description("会员标签")]
        LabelVip = 2
    }

}
