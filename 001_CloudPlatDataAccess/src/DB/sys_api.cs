/*
 * Serializable entity for one sys_api row: private backing fields exposed through get/set
 * properties, with no validation or conversion. DASystemApi.Add fills it in, and GetApi reads
 * api_code, api_dllname, api_classname and api_methodname from the entries that GetApiList
 * returns.
 */
using System;

namespace Cloud.Plat.DataAccess.DB
{
    /// <summary>
    /// sys_api表实体类
    /// </summary>
    [Serializable]	
	public class sys_api
	{
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public sys_api()
		{}
        #endregion

        #region 字段
        /// <summary>
        /// Kept as a string, matching the string ids that ExistsApi and update take.
        /// </summary>
        private string _id;
        /// <summary>
        /// Not nullable, so an entity built by DASystemApi.Add leaves states at 0.
        /// </summary>
        private int _states;
		private string _api_code;
		private string _api_name;
		private string _api_dllname;
		private string _api_classname;
		private string _api_methodname;
		private string _api_key;
        /// <summary>
        /// Nullable here; the sys_api queries in DASystemApi likewise treat a null api_type column
        /// as 0 through ISNULL.
        /// </summary>
        private int? _api_type;
        /// <summary>
        /// Nullable, so an unset value means no value rather than 0.
        /// </summary>
        private int? _api_power;
		/// <summary>
		/// DASystemApi.Add never sets this, so entities it builds leave it null.
		/// </summary>
		private string _type_id;
		/// <summary>
		/// DASystemApi.Add sets this to '0000' when no creator name is passed.
		/// </summary>
		private string _cr_name;
		/// <summary>
		/// Nullable; DASystemApi.Add fills it with the local DateTime.Now.
		/// </summary>
		private DateTime? _cr_date;
		/// <summary>
		/// DASystemApi.Add sets neither update field, so both stay null on the entities it builds.
		/// </summary>
		private string _update_name;
		private DateTime? _update_date;
        private string _comment;
        #endregion

        #region 属性
        #region id
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        #endregion

        #region states 状态
        /// <summary>
        /// 状态
        /// </summary>
        public int states
        {
            get { return _states; }
            set { _states = value; }
        }
        #endregion

        #region api_code
        /// <summary>
        /// The key that GetApi compares using exact string equality.
        /// </summary>
        public string api_code
		{
			get{ return _api_code; }
			set{ _api_code = value; }
		}
        #endregion

        #region api_name
        public string api_name
		{
			get{ return _api_name; }
			set{ _api_name = value; }
		}
        #endregion

        #region api_dllname 接口文件名
        /// <summary>
        /// 接口文件名
        /// </summary>
        public string api_dllname
		{
			get{ return _api_dllname; }
			set{ _api_dllname = value; }
		}
        #endregion

        #region api_classname 接口程序名
        /// <summary>
        /// 接口程序名
        /// </summary>
        public string api_classname
		{
			get{ return _api_classname; }
			set{ _api_classname = value; }
		}
        #endregion

        #region api_methodname 接口方法名
        /// <summary>
        /// 接口方法名
        /// </summary>
        public string api_methodname
		{
			get{ return _api_methodname; }
			set{ _api_methodname = value; }
		}
        #endregion

        #region api_key 功能键,多个以逗号隔开
        /// <summary>
        /// 功能键,多个以逗号隔开
        /// </summary>
        public string api_key
        {
            get { return _api_key; }
            set { _api_key = value; }
        }
        #endregion

        #region api_type 接口类型 0管理端接口 9商户端接口
        /// <summary>
        /// 接口类型 0管理端接口 9商户端接口
        /// </summary>
        public int? api_type
		{
			get{ return _api_type; }
			set{ _api_type = value; }
		}
        #endregion

        #region api_power 默认授权级别
        /// <summary>
        /// 默认授权级别
        /// </summary>
        public int? api_power
		{
			get{ return _api_power; }
			set{ _api_power = value; }
		}
        #endregion

        #region type_id 分组
        /// <summary>
        /// 分组
        /// </summary>
        public string type_id
        {
            get { return _type_id; }
            set { _type_id = value; }
        }
        #endregion

        #region cr_name
        public string cr_name
		{
			get{ return _cr_name; }
			set{ _cr_name = value; }
		}
        #endregion

        #region cr_date
        public DateTime? cr_date
		{
			get{ return _cr_date; }
			set{ _cr_date = value; }
		}
        #endregion

        #region update_name 修改人
        /// <summary>
        /// 修改人
        /// </summary>
        public string update_name
		{
			get{ return _update_name; }
			set{ _update_name = value; }
		}
        #endregion
        
        #region update_date 修改日期
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateTime? update_date
		{
			get{ return _update_date; }
			set{ _update_date = value; }
		}
        #endregion

        #region comment 
        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        #endregion

        #endregion
    }  
}
