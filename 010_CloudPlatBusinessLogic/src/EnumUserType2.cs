namespace Cloud.Plat.BusinessLogic
{
    /// <summary>
    ///  用户类型
    /// </summary>
    public enum EnumUserType2
    {
        /// <summary>
        ///  总部用户
        /// </summary>
        [System.ComponentModel.Description("总部用户")]
        zbUser = 1,

        /// <summary>
        ///  分支用户
        /// </summary>
        [System.ComponentModel.Description("分支用户")]
        mchUser = 2,

        /// <summary>
        ///  终端POS用户
        /// </summary>
        [System.ComponentModel.Description("终端POS用户")]
        dptUser = 3,
    }
}
