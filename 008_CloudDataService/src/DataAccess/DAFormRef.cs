using Cloud.Public;
using Cloud.Public.Entity;

namespace Cloud.DataService.DataAccess
{
    /// <summary>
    /// 单据引用
    /// </summary>
    public class DAFormRef
    {
    }
}
