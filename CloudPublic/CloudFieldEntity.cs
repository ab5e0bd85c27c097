/*
 * Describes columns for grid display and fields for in-memory tables. CloudFieldEntity carries one
 * grid column's name, caption, width, grouping, footer summary and edit, select and hidden
 * settings. Its parameterised overloads chain into the main constructor, so the defaults are set
 * in one place. CloudFieldList keeps columns in the order they were added. MemTableFieldEntity,
 * with MemTableFieldType, describes one memory-table field by name, type and length.
 */
using System.Collections.Generic;

namespace Cloud.Public
{
    /// <summary>
    /// 表格列：编号、字段名、标题、宽度、分组、合计方式、可编辑、可选、隐藏
    /// </summary>
    public class CloudFieldEntity
    {
        public int FieldId { get; set; }
        public string FieldName { get; set; } = "";
        public string FieldLabel { get; set; } = "";
        public string FieldType { get; set; } = "";
        public int FieldSize { get; set; }
        public int FieldWidth { get; set; }
        public string FieldSet { get; set; } = "";
        public string FooterColumn { get; set; } = "";
        public bool IsEdit { get; set; }
        public bool IsSelect { get; set; }
        /// <summary>
        /// An int rather than a bool; the constructors default it to 0.
        /// </summary>
        public int Hidden { get; set; }

        public CloudFieldEntity()
        {
        }

        /// <summary>
        /// Main constructor. isEdit defaults to true and isSelect to false, while FieldType and
        /// FieldSize keep their initial values of empty string and 0.
        /// </summary>
        public CloudFieldEntity(int fieldNum, string fieldIndex, string caption, int width, string fieldSet = "", string footerColumn = "", bool isEdit = true, bool isSelect = false, int hidden = 0)
        {
            FieldId = fieldNum;
            FieldName = fieldIndex;
            FieldLabel = caption;
            FieldWidth = width;
            FieldSet = fieldSet;
            FooterColumn = footerColumn;
            IsEdit = isEdit;
            IsSelect = isSelect;
            Hidden = hidden;
        }

        /// <summary>
        /// Same as the main constructor without a fieldSet argument, which is passed on as an empty
        /// string.
        /// </summary>
        public CloudFieldEntity(int fieldNum, string fieldIndex, string caption, int width, string footerColumn, bool isEdit, bool isSelect, int hidden)
            : this(fieldNum, fieldIndex, caption, width, "", footerColumn, isEdit, isSelect, hidden)
        {
        }

        /// <summary>
        /// Adds type and size to the column. Here fieldType comes before caption, unlike the other
        /// overloads, and isSelect and hidden take the main constructor's defaults of false and 0.
        /// </summary>
        public CloudFieldEntity(int fieldNum, string fieldIndex, string fieldType, string caption, int size, int width, string footerColumn, bool isEdit, string fieldSet)
            : this(fieldNum, fieldIndex, caption, width, fieldSet, footerColumn, isEdit)
        {
            FieldType = fieldType;
            FieldSize = size;
        }
    }

    /// <summary>
    /// 表格列的列表，按加入顺序
    /// </summary>
    public class CloudFieldList : List<CloudFieldEntity>
    {
        /// <summary>
        /// These helpers are thin wrappers over List.Add and AddRange, so duplicates are kept in
        /// insertion order, and AddRange throws on a null sequence.
        /// </summary>
        public void AddField(CloudFieldEntity field)
        {
            Add(field);
        }

        public void AddFields(params CloudFieldEntity[] fields)
        {
            AddRange(fields);
        }

        public void AddFields(IEnumerable<CloudFieldEntity> fields)
        {
            AddRange(fields);
        }
    }

    /// <summary>
    /// 内存表字段类型
    /// </summary>
    public enum MemTableFieldType
    {
        FString,
        FInteger,
        FLargeint,
        FCurrency,
        FBoolean,
        FDate,
        FTime,
        FDateTime,
    }

    /// <summary>
    /// 内存表字段：名称、类型、长度
    /// </summary>
    public class MemTableFieldEntity
    {
        public string FieldName { get; set; } = "";
        public MemTableFieldType FieldType { get; set; }
        public int FieldSize { get; set; }

        public MemTableFieldEntity(string fieldName, MemTableFieldType fieldType, int fieldSize = 0)
        {
            FieldName = fieldName;
            FieldType = fieldType;
            FieldSize = fieldSize;
        }
    }
}
