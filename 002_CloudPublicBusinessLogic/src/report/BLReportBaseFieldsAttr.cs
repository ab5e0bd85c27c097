/*
 * Builds fixed lists of report field definitions for style attributes. One list qualifies every
 * column with a caller-supplied table alias and carries numeric ids; the other uses bare column
 * names. Both methods are independent, share no state and need no call order. Each call returns a
 * fresh CustomReportFieldsArray, so a caller can add to or change the result without affecting
 * later calls.
 */
#region

using Cloud.Public.Entity;

#endregion


namespace Cloud.Public.BusinessLogic.report
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of callers and calls.
    /// </summary>
    public class BLReportBaseFieldsAttr
    {
        /// <summary>
        /// Returns 19 entries numbered 2101 through 2119 in order. Each entry repeats the
        /// alias-qualified column name in two argument positions and passes selection through
        /// unchanged.
        /// </summary>
        public CustomReportFieldsArray GetStyleFields(string alias_name = "base_style", bool selection = false)
        {
            CustomReportFieldsArray fields = new CustomReportFieldsArray();
            // A null, empty or blank alias would yield names like ".brand_name", so it falls back
            // to the same default as the optional parameter. For example, alias "  " becomes
            // "base_style.st_year", while alias "s" gives "s.st_year".
            if (string.IsNullOrWhiteSpace(alias_name)) alias_name = "base_style";
            // Entries differ only in id, column, label and a few arguments. 2113 passes 80 where
            // most pass 70, and 2118 and 2119 pass 100. Those last two also pass false as the
            // first boolean, where every other entry passes true.
            fields.AddRange(new[]
            {
                new CustomReportFields(2101, 0, alias_name + ".brand_name", "款式品牌", 70,
                    EnumFieldSummany.eNoSummany, alias_name + ".brand_name", true, true, false, selection, "", "", 0),
                new CustomReportFields(2102, 0, alias_name + ".st_year", "款式年份", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_year", true, true, false, selection, "", "", 0),
                new CustomReportFields(2103, 0, alias_name + ".st_month", "款式季节", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_month", true, true, false, selection, "", "", 0),
                new CustomReportFields(2104, 0, alias_name + ".st_dl", "款式大类", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_dl", true, true, false, selection, "", "", 0),
                new CustomReportFields(2105, 0, alias_name + ".st_xl", "款式小类", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_xl", true, true, false, selection, "", "", 0),
                new CustomReportFields(2106, 0, alias_name + ".st_cloth", "款式布种", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_cloth", true, true, false, selection, "", "", 0),
                new CustomReportFields(2107, 0, alias_name + ".st_xz", "款式科目", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_xz", true, true, false, selection, "", "", 0),
                new CustomReportFields(2108, 0, alias_name + ".st_type", "款式种类", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_type", true, true, false, selection, "", "", 0),
                new CustomReportFields(2109, 0, alias_name + ".st_sex", "款式性别", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_sex", true, true, false, selection, "", "", 0),
                new CustomReportFields(2110, 0, alias_name + ".st_pitch", "款式定位", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_pitch", true, true, false, selection, "", "", 0),
                new CustomReportFields(2111, 0, alias_name + ".st_patern", "款式风格", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_patern", true, true, false, selection, "", "", 0),
                new CustomReportFields(2112, 0, alias_name + ".st_bd", "款式波段", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_bd", true, true, false, selection, "", "", 0),
                new CustomReportFields(2113, 0, alias_name + ".st_selltype", "款式销售类型", 80,
                    EnumFieldSummany.eNoSummany, alias_name + ".st_selltype", true, true, false, selection, "", "", 0),
                new CustomReportFields(2114, 0, alias_name + ".st_form", "打板师傅", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_form", true, true, false, selection, "", "", 0),
                new CustomReportFields(2115, 0, alias_name + ".st_stylist", "设计师", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_stylist", true, true, false, selection, "", "", 0),
                new CustomReportFields(2116, 0, alias_name + ".st_price", "价格带", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".st_price", true, true, false, selection, "", "", 0),
                new CustomReportFields(2117, 0, alias_name + ".unit", "计量单位", 70, EnumFieldSummany.eNoSummany,
                    alias_name + ".unit", true, true, false, selection, "", "", 0),
                new CustomReportFields(2118, 0, alias_name + ".style_comment", "款式备注", 100,
                    EnumFieldSummany.eNoSummany, alias_name + ".style_comment", false, true, false, selection, "", "",
                    0),
                new CustomReportFields(2119, 0, alias_name + ".style_xprice", "款式现价", 100,
                    EnumFieldSummany.eNoSummany, alias_name + ".style_xprice", false, true, false, selection, "", "",
                    0)
            });
            // The caller owns the new array; nothing here keeps a reference to it.
            return fields;
        }

        /// <summary>
        /// Returns 20 entries using bare column names with no alias prefix and no numeric id. It
        /// uses the shorter constructor overload, so the selection flag and the booleans passed in
        /// GetStyleFields are not set here.
        /// </summary>
        public CustomReportFieldsArray GetStyleRisesFields()
        {
            CustomReportFieldsArray fields = new CustomReportFieldsArray();
            // This list has the same columns as GetStyleFields plus st_thickness, placed between
            // st_cloth and st_xz. Code that pairs entries from the two lists by position will be
            // off by one from that point onward. default(EnumFieldSummany) is the enum's zero
            // value, which may differ from the eNoSummany used in GetStyleFields.
            fields.AddRange(new[]
            {
                new CustomReportFields("brand_name", "款式品牌", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_year", "款式年份", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_month", "款式季节", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_dl", "款式大类", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_xl", "款式小类", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_cloth", "款式布种", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_thickness", "款式厚度", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_xz", "款式科目", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_type", "款式种类", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_sex", "款式性别", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_pitch", "款式定位", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_patern", "款式风格", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_bd", "款式波段", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_selltype", "款式销售类型", 80, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_form", "打板师傅", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_stylist", "设计师", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("st_price", "价格带", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("unit", "计量单位", 70, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("style_comment", "款式备注", 100, default(EnumFieldSummany), "", "", 0),
                new CustomReportFields("style_xprice", "款式现价", 100, default(EnumFieldSummany), "", "", 0)
            });
            // Column order in the returned array follows the initializer above, so reordering that
            // list changes the order callers receive.
            return fields;
        }
    }
}
