
/*
 * Builds the column lists for style selling and wholesale price documents. Each method creates a
 * new CloudFieldList using the four-argument CloudFieldEntity form (number, field name, caption,
 * width) with no group. Both lists have the same fields, numbers and widths; only the caption of
 * set_text differs.
 */
namespace Cloud.Public.DataAccess.fields
{
    /// <summary>
    /// Has no fields; each method depends only on its own literals.
    /// </summary>
    public class DAFinanceColumns
    {
        /// <summary>
        /// 款式销售批发价查询
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetStyleSellPriceTemplate()
        {
            // The list is rebuilt on every call.
            CloudFieldList Fields = new CloudFieldList();
            // set_date (100401) is added before set_text (100300), so the column order follows the
            // argument order rather than the numbers.
            Fields.AddFields(
                new CloudFieldEntity(100100, "code", "单据编号", 165),
                new CloudFieldEntity(100200, "selltype", "单据类型", 75),
                new CloudFieldEntity(100401, "set_date", "定价日期", 80),
                new CloudFieldEntity(100300, "set_text", "方案名称", 250),
                new CloudFieldEntity(101100, "cr_name", "制单人", 80),
                new CloudFieldEntity(101200, "cr_date", "制单时间", 140),
                new CloudFieldEntity(101300, "chk_name", "审核人", 80),
                new CloudFieldEntity(101400, "chk_date", "审核时间", 140),
                new CloudFieldEntity(101500, "sure_name", "登帐人", 80),
                new CloudFieldEntity(101600, "sure_date", "登帐时间", 140),
                new CloudFieldEntity(101700, "bill", "自编单号", 165),
                new CloudFieldEntity(101800, "comment", "单据备注", 277)
            );
            return Fields;
        }

        /// <summary>
        /// 门店款式销售批发价方案
        /// </summary>
        /// <returns></returns>
        public CloudFieldList GetdptStyleSellFixPrice()
        {
            // The same layout as GetStyleSellPriceTemplate, used for the store-specific pricing
            // scheme.
            CloudFieldList Fields = new CloudFieldList();
            // The only difference from the template list is that set_text is captioned as a
            // pricing note instead of a scheme name.
            Fields.AddFields(
                new CloudFieldEntity(100100, "code", "单据编号", 165),
                new CloudFieldEntity(100200, "selltype", "单据类型", 75),
                new CloudFieldEntity(100401, "set_date", "定价日期", 80),
                new CloudFieldEntity(100300, "set_text", "定价说明", 250),
                new CloudFieldEntity(101100, "cr_name", "制单人", 80),
                new CloudFieldEntity(101200, "cr_date", "制单时间", 140),
                new CloudFieldEntity(101300, "chk_name", "审核人", 80),
                new CloudFieldEntity(101400, "chk_date", "审核时间", 140),
                new CloudFieldEntity(101500, "sure_name", "登帐人", 80),
                new CloudFieldEntity(101600, "sure_date", "登帐时间", 140),
                new CloudFieldEntity(101700, "bill", "自编单号", 165),
                new CloudFieldEntity(101800, "comment", "单据备注", 277)
            );
            return Fields;
        }
    }
}
