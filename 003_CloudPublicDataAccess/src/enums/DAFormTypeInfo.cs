/*
 * Holds the prefix and table name that DAFormType.GetFormInfo returns.
 */
namespace Cloud.Public.DataAccess.enums
{
    public class DAFormTypeInfo
    {
        public string header { get; set; }

        public string tbname { get; set; }
    }
}
