/*
 * Describes one field of a custom report: id, type, column name and label, width, summary kind,
 * sort field, and flags for cross-tab, grouping and calculation use, plus display format, comment
 * and a data tag. Three constructors cover the full form with Selection false, the full form with
 * an explicit Selection, and a short form for name, label, width and summary only. Caption
 * combines id and label for display, and CustomReportFieldsArray is a plain list of these entries.
 */
namespace Cloud.Public.Entity
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using Cloud.Public;
    [Serializable]
    public class CustomReportFields
    {
        public CustomReportFields()
        { }
        /// <summary>
        /// Sets Selection, cross and summany to false; ByCalcField and CalcFieldSql are set by none
        /// of the constructors and keep their defaults.
        /// </summary>
        public CustomReportFields(int fieldid, int fieldtype, string fieldname, string fieldlabel, int fieldwidth, EnumFieldSummany fieldsummany, string orderfield, bool bycross, bool bygroup, bool bycalc, string displayformat = "", string comment = "", int datatag = 0)
        {
            this.FieldId = fieldid;
            this.FieldType = fieldtype;
            this.FieldName = fieldname;
            this.FieldLabel = fieldlabel;
            this.FieldWidth = fieldwidth;
            this.FieldSummany = fieldsummany;
            this.OrderField = orderfield;
            this.ByCross = bycross;
            this.ByGroup = bygroup;
            this.ByCalc = bycalc;
            this.Selection = false;
            this.cross = false;
            this.summany = false;
            this.DisplayFormat = displayformat;
            this.Comment = comment;
            this.DataTag = datatag;
        }
        /// <summary>
        /// Same as the first constructor except that Selection takes the supplied value.
        /// </summary>
        public CustomReportFields(int fieldid, int fieldtype, string fieldname, string fieldlabel, int fieldwidth, EnumFieldSummany fieldsummany, string orderfield, bool bycross, bool bygroup, bool bycalc,bool selection, string displayformat = "", string comment = "", int datatag = 0)
        {
            this.FieldId = fieldid;
            this.FieldType = fieldtype;
            this.FieldName = fieldname;
            this.FieldLabel = fieldlabel;
            this.FieldWidth = fieldwidth;
            this.FieldSummany = fieldsummany;
            this.OrderField = orderfield;
            this.ByCross = bycross;
            this.ByGroup = bygroup;
            this.ByCalc = bycalc;
            this.Selection = selection;
            this.cross = false;
            this.summany = false;
            this.DisplayFormat = displayformat;
            this.Comment = comment;
            this.DataTag = datatag;
        }
       
        /// <summary>
        /// The short form leaves FieldId and FieldType at 0, OrderField null and every flag false,
        /// so Caption for such a field reads '0.' followed by the label.
        /// </summary>
        public CustomReportFields(string fieldname, string fieldlabel, int fieldwidth, EnumFieldSummany fieldsummany, string displayformat = "", string comment = "", int datatag = 0)
        {
            this.FieldName = fieldname;
            this.FieldLabel = fieldlabel;
            this.FieldWidth = fieldwidth;
            this.FieldSummany = fieldsummany;
            this.DisplayFormat = displayformat;
            this.Comment = comment;
            this.DataTag = datatag;
        }
        public void  GetObjectData(SerializationInfo info, StreamingContext context)
        {
            
        }

        public int FieldId
        {
            get; set;
        }
        public int FieldType
        {
            get; set;
        }
        public string FieldName
        {
            get; set;
        }
        public string FieldLabel
        {
            get; set;
        }
        public int FieldWidth
        {
            get; set;
        }
        public EnumFieldSummany FieldSummany
        {
            get; set;
        }
        public string OrderField
        {
            get; set;
        }
        public bool ByCross
        {
            get; set;
        }
        public bool ByGroup
        {
            get; set;
        }
        public bool ByCalc
        {
            get; set;
        }
        public bool ByCalcField
        {
            get; set;
        }
        public string CalcFieldSql
        {
            get; set;
        }
        public bool Selection
        {
            get; set;
        }
        public bool cross
        {
            get; set;
        }
        public bool summany
        {
            get; set;
        }
        public int DataTag
        {
            get; set;
        }
        public string Caption
        {
            get {

                // Built on each read, e.g. FieldId 5 and label 'Amount' give '5.Amount'.
                return this.FieldId.ToString() + "." + this.FieldLabel;
            }
        }
        public string DisplayFormat
        {
            get; set;
        }
        public string Comment
        {
            get; set;
        }
    }

    /// <summary>
    /// 报表字段列表
    /// </summary>
    public class CustomReportFieldsArray : System.Collections.Generic.List<CustomReportFields>
    {
    }
}
