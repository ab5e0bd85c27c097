namespace Cloud.Public.DataAccess.archives
{
    /// <summary>
    /// 档案标签通用的逻辑处理数据访问层
    /// </summary>
    [ApiAttr("档案标签公共数据处理")]
    public class DAArchivesLabel
    {

    }
}
