/*
 * ExecuteSql runs one statement on a caller's connection through a DbBase that is disposed
 * afterwards. MD5Helper hashes the UTF-8 bytes of the text, with null treated as empty, and
 * DESHelper.EncryptToMD5 returns exactly that MD5.
 */
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace Cloud.Public
{
    /// <summary>
    /// 在给定连接上执行 SQL
    /// </summary>
    public static class SqlHelper
    {
        public static int ExecuteSql(SqlConnection con, string sql, params SqlParameter[] parameters)
        {
            using (DbBase db = new DbBase(con))
            {
                return db.Execute(sql, parameters);
            }
        }
    }

    /// <summary>
    /// MD5 摘要，32 位小写十六进制
    /// </summary>
    public static class MD5Helper
    {
        public static string Encrypt32(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")))
            {
                // Each byte becomes two lowercase hex digits (0x0a gives "0a"), so the 16-byte
                // digest gives 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public static class DESHelper
    {
        public static string EncryptToMD5(string text)
        {
            return MD5Helper.Encrypt32(text);
        }
    }
}
