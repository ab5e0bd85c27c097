using System;

namespace Cloud.Plat.DataAccess
{
    /// <summary>
    /// sys_menu表实体类
    /// </summary>
    public class db_sys_menu
    {
        #region 字段映射

        /// <summary>
        /// 菜单编号
        /// </summary>
        public int MenuId { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string MenuName { get; set; }
        /// <summary>
        /// 菜单组别
        /// </summary>
        public string GroupId { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// 作者名称
        /// </summary>
        public string Author_name { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime Cr_date { get; set; }
        /// <summary>
        /// 菜单模块名称
        /// </summary>
        public string ModuleName { get; set; }
        /// <summary>
        /// 0表示启用,1表示停用
        /// </summary>
        public bool Notuse { get; set; }
        /// <summary>
        /// 菜单备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public db_sys_menu()
        {
        }
        /// <summary>
        /// 带参构造函数
        /// </summary>
        /// <param name="menuid">菜单编号</param>
        /// <param name="menuname">菜单名称</param>
        /// <param name="groupid">菜单组别</param>
        /// <param name="groupname">分组名称</param>
        /// <param name="author_name">作者名称</param>
        /// <param name="cr_date">创建日期</param>
        /// <param name="modulename">菜单模块名称</param>
        /// <param name="notuse">0表示启用,1表示停用</param>
        /// <param name="comment">菜单备注</param>
        /// <param name="version">版本号</param>
        public db_sys_menu(int menuid,
           string menuname,
           string groupid, 
           string groupname, 
           string author_name, 
           DateTime cr_date, 
           string modulename,
           bool notuse,
           string comment,
           string version)
            : base()
        {
            // Every argument is copied as given, with no validation or trimming.
            this.MenuId = menuid;
            this.MenuName = menuname;
            this.GroupId = groupid;
            this.GroupName = groupname;
            this.Author_name = author_name;
            // Cr_date is a non-nullable DateTime. A menu built with the parameterless constructor
            // keeps default(DateTime) until it is set.
            this.Cr_date = cr_date;
            this.ModuleName = modulename;
            // true means the menu is stopped, following the 0 = enabled, 1 = disabled rule above.
            // This runs opposite to the states columns elsewhere, where 1 marks active rows.
            this.Notuse = notuse;
            this.Comment = comment;
            // Version is kept as free text, so it is never compared numerically here.
            this.Version = version;
        }   
        #endregion
    }
}
