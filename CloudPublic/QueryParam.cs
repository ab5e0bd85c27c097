/*
 * Wraps a typed value so that code binding parameters by position can read it as object through
 * IPositionalParam; DbEmpty has no members.
 */
namespace Cloud.Public
{
    /// <summary>
    /// 按位置绑定的参数值：依次对应 SQL 文本中尚未绑定的 @名称
    /// </summary>
    public interface IPositionalParam
    {
        object Value { get; }
    }

    public class QueryParam<T> : IPositionalParam
    {
        public T Value { get; set; }

        object IPositionalParam.Value { get { return Value; } }

        public QueryParam(T value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// 没有参数
    /// </summary>
    public class DbEmpty
    {
    }
}
