/*
 * Serializable list of BusinessParamEntity with shorthand methods that each build a global public
 * parameter of one field type and append it. Unlike the static factories on BusinessParamEntity,
 * these keep the constructor's sizing (300 for Text and ComboBox, 0 otherwise) and leave Comment
 * null.
 */
using System;
using System.Collections.Generic;
using Cloud.Public;

namespace Cloud.Public.Entity
{
    [Serializable]
    public class BusinessParamEntityList:List<BusinessParamEntity>
    {
        public void AddText(int id, string paramtext, string grouptext, string fieldname, object defaultvalue)
        {
            // A null or empty fieldname becomes 'P' plus id through the constructor.
            BusinessParamEntity param = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.Text, grouptext, fieldname, defaultvalue);
            this.Add(param);
        }
        public void AddInt(int id, string paramtext, string grouptext, string fieldname, object defaultvalue)
        {
            BusinessParamEntity param = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.IntNumber, grouptext, fieldname, defaultvalue);
            this.Add(param);
        }
        public void AddDate(int id, string paramtext, string grouptext, string fieldname, object defaultvalue)
        {
            BusinessParamEntity param = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.Date, grouptext, fieldname, defaultvalue);
            this.Add(param);
        }
        public void AddFloat(int id, string paramtext, string grouptext, string fieldname, object defaultvalue)
        {
            BusinessParamEntity param = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, EnumParamFieldType.FloatNumber, grouptext, fieldname, defaultvalue);
            this.Add(param);
        }
        /// <summary>
        /// The caller supplies the field type, so FieldSize is 300 only when that type is Text or
        /// ComboBox.
        /// </summary>
        public void AddCombobox(int id, string paramtext, EnumParamFieldType fieldtype, string grouptext, string fieldname, object defaultvalue, DbArray data)
        {
            BusinessParamEntity param = new BusinessParamEntity(id, EnumBusinessParam.ParamGlobal, EnumParamClass.ParamDefault, EnumParamType.ParamTypePublic, paramtext, fieldtype, grouptext, fieldname, defaultvalue);
            // Only the business category changes, to ParamDefault; class and type are set to the
            // values already passed to the constructor.
            param.ParamBusiness = EnumBusinessParam.ParamDefault;
            param.ParamClass = EnumParamClass.ParamDefault;
            param.ParamType = EnumParamType.ParamTypePublic;
            // Options are serialized without the null check that GetCombobox performs.
            param.Data = JsonHelper.ModelToJson(data);
            this.Add(param);
        }
    }
}
