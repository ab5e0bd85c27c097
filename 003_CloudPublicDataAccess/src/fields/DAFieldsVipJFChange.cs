/*
 * Builds the column list for adjustment documents: number, type, date and description, then
 * creator, auditor and posting person with their times, and a remark. Only code is tagged "单据",
 * and no entry carries "SUM".
 */
using Cloud.Public.Entity;

namespace Cloud.Public.DataAccess.fields
{
    public class DAFieldsVipJFChange
    {
        public CloudFieldList GetVipJFChangeqFields()
        {
            // A new list is created on every call, so editing the result does not affect later
            // calls.
            var fieldList = new CloudFieldList();
            fieldList.AddFields
            (
                new CloudFieldEntity(100001, "code", "单据编号", 177, "单据"),
                new CloudFieldEntity(100002, "selltype", "调整类型", 75, "明细"),
                new CloudFieldEntity(100003, "set_date", "调整日期", 80, "明细"),
                new CloudFieldEntity(100004, "set_text", "调整说明", 200, "明细"),
                new CloudFieldEntity(100005, "cr_name", "制单人", 80, "明细"),
                new CloudFieldEntity(100006, "cr_date", "制单时间", 140, "明细"),
                new CloudFieldEntity(100007, "chk_name", "审核人", 80, "明细"),
                new CloudFieldEntity(100008, "chk_date", "审核时间", 140, "明细"),
                new CloudFieldEntity(100009, "sure_name", "登账人", 80, "明细"),
                new CloudFieldEntity(100010, "sure_date", "登账时间", 140, "明细"),
                new CloudFieldEntity(100011, "comment", "单据备注", 300, "明细")
            );

            // Returned as built, with nothing cached on the instance.
            return fieldList;
        }
    }
}
