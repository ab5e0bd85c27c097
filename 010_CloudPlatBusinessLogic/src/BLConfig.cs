/*
 * Declares an ApiAttr-tagged business class for config handling that exposes no methods.
 */
using Cloud.Public;
using Cloud.Plat.DataAccess;
using Cloud.Public.Entity;
using Cloud.Plat.DataAccess.DA;


namespace Cloud.Plat.BusinessLogic
{
    [ApiAttr("系统config配置业处理")]
    public class BLConfig : BaseBusiness
    {
       
    }
}
