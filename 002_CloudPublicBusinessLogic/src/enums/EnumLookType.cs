/*
 * Lookup kinds with display Descriptions; the values step by ten from 10 to 40 and then jump to
 * 51, so stored codes must match these exact numbers.
 */
using System.ComponentModel;

namespace Cloud.Public.BusinessLogic.enums
{
   public enum EnumLookType
    {
       [Description("款式资料")]
       LookStyleBase = 10,
       [Description("店铺资料")]
       LookDepotBase = 20,
       [Description("单据类型")]
       LookSellType = 30,
       [Description("财务凭证")]
       LookCertType = 40,
       [Description("营业员资料")]
       LookEmpType = 51
    }

}
