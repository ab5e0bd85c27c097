using System;
using Cloud.Public.Entity;

namespace Cloud.Public.Domain.business
{
    /// <summary>
    /// 通用单据审核解审
    /// </summary>
    public class FormSureCommon
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime date { get; set; }
        
        /// <summary>
        /// 说明
        /// </summary>
        public string comment { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public EnumFormType formtype { get; set; }

        /// <summary>
        /// 动作
        /// </summary>
        public EnumFormSureType formsuretype { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 数据主表
        /// </summary>
        public string tablename { get; set; }

        /// <summary>
        /// Plain carrier for one generic approval action. tablename is not set here and must be
        /// assigned separately.
        /// </summary>
        public FormSureCommon(string id, DateTime date, string comment, EnumFormType formtype, EnumFormSureType formsuretype, string userid, string username)
        {
            this.id = id;
            this.date = date;
            this.comment = comment;
            this.formtype = formtype;
            this.formsuretype = formsuretype;
            this.userid = userid;
            this.username = username;
        }

    }
}
