/*
 * Data permission kinds; the only member is Brand, with value 10.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    public enum EnumDataAuthType
    {
         [Description("数据权限")]
        Brand = 10
    }
}
