/*
 * Declares a business class that adds nothing to BaseBusiness.
 */
using Cloud.Public;
using Cloud.Public.Entity;
using Cloud.DataService.DataAccess;

namespace Cloud.DataService.BusinessLogic
{
    public class DSFormRef : BaseBusiness
    {
    }
}
