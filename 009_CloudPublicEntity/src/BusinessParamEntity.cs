/*
 * Describes one configurable business parameter for an editor form: its id, business, class and
 * type categories, label, field type, column name and size, default value, group and, for combo
 * boxes, a JSON list of options. Two constructors fill the core fields and pick a size from the
 * field type. Static factories such as AddText, AddCombox and AddCheck call them and then override
 * size, field type, comment and editability for their kind of editor. FieldName falls back to 'P'
 * plus the id when no name is given, so id 12 gives 'P12'.
 */
namespace Cloud.Public.Entity
{
    using System;
    using Cloud.Public;
    [Serializable]
    public class BusinessParamEntity
    {
        /// <summary>
        /// Leaves every property at its default except Editing, which starts true through its
        /// backing field; MultiEditor is false and Comment, FieldName and Data are null.
        /// </summary>
        public BusinessParamEntity()
        { }
        /// <summary>
        /// Always derives FieldName as 'P' plus id; FieldSize becomes 300 for Text and ComboBox and
        /// 0 for every other field type. Comment is not set here and stays null.
        /// </summary>
        public BusinessParamEntity(int id, EnumBusinessParam parambusiness, EnumParamClass paramclass, EnumParamType paramtype, string paramtext, EnumParamFieldType fieldtype, string grouptext, object defaultvalue)
        {
            this.MultiEditor = false;
            this.Id = id;
            this.ParamBusiness = parambusiness;
            this.ParamClass = paramclass;
            this.ParamType = paramtype;
            this.ParamText = paramtext;
            this.FieldType = fieldtype;
            this.FieldName = "P" + id.ToString();
            this.FieldSize = 0;
            switch (fieldtype)
            {
                case EnumParamFieldType.Text:
                    this.FieldSize = 300;
                    break;
                case EnumParamFieldType.ComboBox:
                    this.FieldSize = 300;
                    break;
            }
            this.GroupText = grouptext;
            this.DefaultValue = defaultvalue;
        }

        /// <summary>
        /// Builds through the constructor that takes no field name, so FieldName starts as 'P' plus
        /// id; callers that need another name overwrite it afterwards.
        /// </summary>
        public static BusinessParamEntity GetCombobox(int id, EnumBusinessParam parambusiness, EnumParamClass paramclass, EnumParamType paramtype, string paramtext, EnumParamFieldType fieldtype, string grouptext, object defaultvalue, DbArray data)
        {
            BusinessParamEntity param = new BusinessParamEntity(id, parambusiness, paramclass, paramtype, paramtext, fieldtype, grouptext, defaultvalue);
            // With null data the Data property stays null instead of holding serialized JSON.
            if (data != null)
            {
                param.Data = JsonHelper.ModelToJson(data);
            }
            return param;
        }

        /// <summary>
        /// Same as the other constructor except that a non-empty fieldname is kept; null or empty
        /// falls back to 'P' plus id, while a whitespace-only name is kept as it is.
        /// </summary>
        public BusinessParamEntity(int id, EnumBusinessParam parambusiness, EnumParamClass paramclass, EnumParamType paramtype, string paramtext, EnumParamFieldType fieldtype, string grouptext, string fieldname, object defaultvalue)
        {
            this.MultiEditor = false;
            this.Id = id;
            this.ParamBusiness = parambusiness;
            this.ParamClass = paramclass;
            this.ParamType = paramtype;
            this.ParamText = paramtext;
            this.FieldType = fieldtype;
            this.FieldName = fieldname;
            if (string.IsNullOrEmpty(fieldname))
            {
                this.FieldName = "P" + id.ToString();
            }
            this.FieldSize = 0;
            switch (fieldtype)
            {
                case EnumParamFieldType.Text:
                    this.FieldSize = 300;
                    break;
                case EnumParamFieldType.ComboBox:
                    this.FieldSize = 300;
                    break;

            }
            this.GroupText = grouptext;
            this.DefaultValue = defaultvalue;
        }
        /// <summary>
        /// Differs from the plain constructor only in setting MultiEditor to true.
        /// </summary>
        public static BusinessParamEntity GetParamMultiEditor(int id, EnumBusinessParam parambusiness, EnumParamClass paramclass, EnumParamType paramtype, string paramtext, EnumParamFieldType fieldtype, string grouptext, string fieldname, object defaultvalue)
        {
            BusinessParamEntity v = new BusinessParamEntity(id, parambusiness, paramclass, paramtype, paramtext, fieldtype, grouptext, fieldname, defaultvalue);
            v.MultiEditor = true;
            return v;
        }
        /// <summary>
        /// //文本
        /// </summary>
        /// <param name="id"></param>
        /// <param name="paramtext"></param>
        /// <param name="grouptext"></param>
        /// <param name="fieldname"></param>
        /// <param name="defaultvalue"></param>
        /// <param name="comment"></param>
        /// <param name="editing"></param>
        /// <returns></returns>
        public static BusinessParamEntity AddText(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, string comment = "", bool editing = true)
        {
            // Global public text field; FieldSize is raised from the constructor's 300 to 500, and
            // FieldType is reassigned the value it already holds.
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.Text, grouptext, fieldname, defaultvalue);
            v.Comment = comment;
            v.FieldSize = 500;
            v.FieldType = EnumParamFieldType.Text;
            v.Editing = editing;
            return v;
        }
        public static BusinessParamEntity AddButtonEdit(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, string comment = "", bool editing = true)
        {
            // ButtonEdit is not one of the types the constructor sizes, so FieldSize goes from 0
            // to 500 here.
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.ButtonEdit, grouptext, fieldname, defaultvalue);
            v.Comment = comment;
            v.FieldSize = 500;
            v.FieldType = EnumParamFieldType.ButtonEdit;
            v.Editing = editing;
            return v;
        }
        /// <summary>
        /// 备注文本
        /// </summary>
        /// <param name="id"></param>
        /// <param name="paramtext"></param>
        /// <param name="grouptext"></param>
        /// <param name="fieldname"></param>
        /// <param name="defaultvalue"></param>
        /// <param name="comment"></param>
        /// <param name="editing"></param>
        /// <returns></returns>
        public static BusinessParamEntity AddMemoText(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, string comment = "", bool editing = true)
        {
            // Memo fields also get size 500; the constructor left it at 0 because it does not size
            // BlobMemoEdit.
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.BlobMemoEdit, grouptext, fieldname, defaultvalue);
            v.Comment = comment;
            v.FieldType = EnumParamFieldType.BlobMemoEdit;
            v.FieldSize = 500;
            v.Editing = editing;
            return v;
        }
        public static BusinessParamEntity AddInt(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, string comment = "", bool editing = true)
        {
            // Integer, date, float and check fields all keep FieldSize 0.
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.IntNumber, grouptext, fieldname, defaultvalue);
            v.Comment = comment;
            v.FieldSize = 0;
            v.FieldType = EnumParamFieldType.IntNumber;
            v.Editing = editing;
            return v;
        }

        public static BusinessParamEntity AddDate(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, string comment = "", bool editing = true)
        {
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.Date, grouptext, fieldname, defaultvalue);
            v.Comment = comment;
            v.FieldSize = 0;
            v.FieldType = EnumParamFieldType.Date;
            v.Editing = editing;
            return v;
        }

        public static BusinessParamEntity AddFloat(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, string comment = "", bool editing = true)
        {
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.FloatNumber, grouptext, fieldname, defaultvalue);
            v.Comment = comment;
            v.FieldSize = 0;
            v.FieldType = EnumParamFieldType.FloatNumber;
            return v;
        }

        public static BusinessParamEntity AddCombox(int id, string paramtext, string grouptext, string fieldname, object defaultvalue, DbArray data , string comment = "", bool editing = true )
        {
            // Combo boxes are registered as ParamDefault business and ParamTypeCustom parameters,
            // unlike the global public categories the other factories use; the options are
            // serialized into Data only when data is not null.
            BusinessParamEntity v = BusinessParamEntity.GetCombobox(id, EnumBusinessParam.ParamDefault, EnumParamClass.ParamDefault, EnumParamType.ParamTypeCustom, paramtext, EnumParamFieldType.ComboBox, grouptext, defaultvalue, data);
            // IsNullOrWhiteSpace means a blank or whitespace-only name falls back to 'P' plus id,
            // a stricter test than the constructor's IsNullOrEmpty.
            if (string.IsNullOrWhiteSpace(fieldname))
            {
                v.FieldName = "P" + id.ToString();
            }
            else
            {
                v.FieldName = fieldname;
            }
            v.FieldSize = 500;
            v.FieldType = EnumParamFieldType.ComboBox;
            v.Comment = comment;
            v.Editing = editing;
            return v;
        }

        /// <summary>
        /// 简易选择（供应商选择等）
        /// </summary>
        /// <param name="id"></param>
        /// <param name="paramtext"></param>
        /// <param name="grouptext"></param>
        /// <param name="fieldname"></param>
        /// <param name="defaultvalue"></param>
        /// <param name="comment"></param>
        /// <param name="editing"></param>
        /// <returns></returns>
        public static BusinessParamEntity AddLookupCombox(int id, string paramtext, string grouptext, string fieldname, int defValueIndex,DbArray data,string comment = "", bool editing = true)
        {
            // The int defValueIndex is stored boxed in DefaultValue.
            BusinessParamEntity v = BusinessParamEntity.GetCombobox(id, EnumBusinessParam.ParamDefault, EnumParamClass.ParamDefault, EnumParamType.ParamTypeCustom, paramtext, EnumParamFieldType.ComboBox, grouptext, defValueIndex, data);
            if (string.IsNullOrWhiteSpace(fieldname))
            {
                v.FieldName = "P" + id.ToString();
            }
            else
            {
                v.FieldName = fieldname;
            }
            // Size 10 replaces the constructor's 300, which was chosen for ComboBox before
            // FieldType is switched to LookupCombobox on the next line.
            v.FieldSize = 10;
            v.FieldType = EnumParamFieldType.LookupCombobox;
            v.Comment = comment;
            v.Editing = editing;
            return v;
        }
        //复选
        public static BusinessParamEntity AddCheck(int id, string paramtext, string grouptext, string fieldname, bool defaultvalue, string comment = "", bool editing = true)
        {
            // The bool default is boxed into the object-typed DefaultValue.
            BusinessParamEntity v = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.CheckBox, grouptext, fieldname, defaultvalue);
            v.FieldSize = 0;
            v.FieldType = EnumParamFieldType.CheckBox;
            v.Comment = comment;
            v.Editing = editing;
            return v;
        }

        public int Id
        {
            get; set;
        }
        public EnumBusinessParam ParamBusiness
        {
            get; set;
        }
        public EnumParamClass ParamClass
        {
            get; set;
        }
        public EnumParamType ParamType
        {
            get; set;
        }
        public string ParamText
        {
            get; set;
        }
        public string Comment
        {
            get; set;
        }
        /// <summary>
        /// Initialised to true, so every instance, including one from the parameterless
        /// constructor, is editable until a factory or caller clears it.
        /// </summary>
        private bool _editing = true;
        public bool Editing
        {
            get { return this._editing; }
            set { this._editing = value; }
        }
        public EnumParamFieldType FieldType
        {
            get; set;
        }
        public string FieldName
        {
            get; set;
        }
        public int FieldSize
        {
            get; set;
        }
        public object DefaultValue
        {
            get; set;
        }

        /// <summary>
        /// Holds the option list serialized by JsonHelper.ModelToJson; only the combo box paths set
        /// it.
        /// </summary>
        public string Data
        {
            get; set;
        }
        /// <summary>
        /// Only GetParamMultiEditor sets this to true; the constructors set it to false.
        /// </summary>
        public bool MultiEditor
        {
            get; set;
        }
        public string GroupText
        {
            get; set;
        }
    }
}
