/*
 * Holds one startup menu entry: its id, name, GUID, open type, group, module and class to open,
 * version, comment, menu type and app version. The two short constructors set only id, name,
 * comment, menu type and (in one) group, and replace blank text with fixed default wording. The
 * two long constructors copy their arguments as given and do no defaulting. No constructor sets
 * appversion, so it keeps its enum default unless assigned afterwards.
 */
using System;


namespace Cloud.Public.Entity
{
    /// <summary>
    /// 系统启动菜单实体
    /// </summary>
    [Serializable]
    public class PlatMenuEntity
    {
        /// <summary>
        /// 菜单ID
        /// </summary>
        public int itemid { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string itemname { get; set; }
        /// <summary>
        /// 菜单GUID主键
        /// </summary>
        public string itemguid { get; set; }
        /// <summary>
        /// 打开类型
        /// </summary>
        public EnumFormType dtype { get; set; }
        /// <summary>
        /// 菜单组
        /// </summary>
        public string grouplabel { get; set; }
        /// <summary>
        /// DLL文件
        /// </summary>
        public string modulename { get; set; }
        /// <summary>
        /// 打开窗体名称
        /// </summary>
        public string classname { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string version { get; set; }
        /// <summary>
        /// 注释
        /// </summary>
        public string comment { get; set; }
        /// <summary>
        /// 版本类型
        /// </summary>
        public EnumMenuType versiontype { get; set; }

        /// <summary>
        /// 应用程序版本
        /// </summary>
        public EnumAppVersion appversion { get; set; }
        /// <summary>
        /// 菜单实体
        /// </summary>
        public PlatMenuEntity() { }
        /// <summary>
        /// 菜单实体
        /// </summary>
        public PlatMenuEntity(int item_id, string item_name, string comment, EnumMenuType dtype)
        {
            this.itemid = item_id;
            this.itemname = item_name;
            // Null, empty and whitespace-only comments are all replaced by the fixed default text,
            // so this constructor never leaves comment blank.
            if (string.IsNullOrWhiteSpace(comment))
            {
                this.comment = "无描述";
            }
            else
            {
                this.comment = comment;
            }
            // The parameter named dtype is an EnumMenuType and goes into versiontype. The dtype
            // property (EnumFormType) is left at its default here.
            this.versiontype = dtype;
        }
        /// <summary>
        /// 菜单实体
        /// </summary>
        public PlatMenuEntity(int item_id, string item_name, string grouplabel, string comment, EnumMenuType dtype)
        {
            this.itemid = item_id;
            this.itemname = item_name;
            if (string.IsNullOrWhiteSpace(comment))
            {
                this.comment = "无描述";
            }
            else
            {
                this.comment = comment;
            }
            // The raw group is stored first and then overwritten when it is blank. A null or
            // whitespace group therefore ends up as the fixed "ungrouped" text, never as null.
            this.grouplabel = grouplabel;
            if (string.IsNullOrWhiteSpace(grouplabel))
            {
                this.grouplabel = "未分组";
            }
            this.versiontype = dtype;
        }
        /// <summary>
        /// 菜单实体
        /// </summary>
        public PlatMenuEntity(int itemid,
            string itemname,
            string itemguid,
            EnumFormType dtype,
            string grouplabel,
            string modulename,
            string classname,
            string version,
            string comment)
        {
            // Unlike the short constructors, this one stores a blank comment or group unchanged,
            // with no default text.
            this.grouplabel = grouplabel;
            this.itemid = itemid;
            this.itemname = itemname;
            this.itemguid = itemguid;
            this.dtype = dtype;
            this.modulename = modulename;
            this.classname = classname;
            this.version = version;
            this.comment = comment;
            // Callers that have no menu type get msDefault. The overload below takes an explicit
            // value instead.
            this.versiontype = EnumMenuType.msDefault;
        }
        /// <summary>
        /// 菜单实体
        /// </summary>
        public PlatMenuEntity(int itemid,
                   string itemname,
                   string itemguid,
                   EnumFormType dtype,
                   string grouplabel,
                   string modulename,
                   string classname,
                   string version,
                   string comment, EnumMenuType versiontype)
        {
            // Identical to the previous overload except that versiontype comes from the caller.
            this.grouplabel = grouplabel;
            this.itemid = itemid;
            this.itemname = itemname;
            this.itemguid = itemguid;
            this.dtype = dtype;
            this.modulename = modulename;
            this.classname = classname;
            this.version = version;
            this.comment = comment;
            this.versiontype = versiontype;
        }
    }
}
