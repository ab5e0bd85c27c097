/*
 * Business types; the only member is Skedplat, with value 1.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
    public enum EnumBusinessType
    {
        [Description("生产计划")]
        Skedplat=1  
    }
}
