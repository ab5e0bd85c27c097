using System;

namespace Cloud.Public.Entity
{
    /// <summary>
    /// 字段展示类
    /// </summary>
    public class DevGridViewColumns
    {
        /// <summary>
        /// 列名
        /// </summary>
        public string FieldName { get; set; } = "code";
        /// <summary>
        /// 显示列名
        /// </summary>
        public string Caption { get; set; } = "未命名";
        /// <summary>
        /// 字段Code
        /// </summary>
        public string FieldCode { get; set; } = "z";
        /// <summary>
        /// 列数据
        /// </summary>
        public int Index { get; set; } = 999;
        /// <summary>
        /// 列显示
        /// </summary>
        public bool Visible { get; set; } = true;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; } =80;
        /// <summary>
        /// 统计
        /// </summary>
        public SummaryItem SummaryItem { get; set; } = SummaryItem.None;
        /// <summary>
        /// 分组 头
        /// </summary>
        public string GroupTitle { get; set; } = "";

    }
}
