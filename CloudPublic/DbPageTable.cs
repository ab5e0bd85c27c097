/*
 * Carries one paged query's input (SQL, sort key, 1-based page, page size) and its output (total
 * row count and the page's rows), and ToJson serializes only the page's rows.
 */
namespace Cloud.Public
{
    /// <summary>
    /// 分页查询：SQL、排序主键、页号（从 1 起）、总行数与当前页数据
    /// </summary>
    public class DbPageTable
    {
        public string Sql { get; set; } = "";
        public string PrimaryKey { get; set; } = "";
        public int PageIndex { get; set; } = 1;
        public int PageSize { get; set; }
        public int RecordCount { get; set; }
        public DbArray Data { get; set; } = new DbArray();
        public string UserId { get; set; } = "";
        /// <summary>
        /// PageExecTempTable 存放当前页的临时表名
        /// </summary>
        public string MainTempTable { get; set; } = "";

        public DbPageTable()
        {
            int size;
            // The PageSize setting is used only when it parses as a positive integer; a missing,
            // non-numeric, zero or negative setting gives 100.
            PageSize = int.TryParse(ConfigHelper.GetValue("PageSize"), out size) && size > 0 ? size : 100;
        }

        public DbPageTable(string userId) : this()
        {
            UserId = userId;
        }

        public string ToJson()
        {
            return JsonHelper.AsJson(Data);
        }
    }
}
