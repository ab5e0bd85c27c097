/*
 * Decides whether a file is an allowed type by its content rather than its extension.
 * CheckUploadFileEnabled opens the file, GetFileType reads its first four bytes, and
 * BytesToHexString turns them into an uppercase hex header. That header is looked up among the
 * keys of a flag-to-extension map, which is cached in Redis under a fixed key and rebuilt from
 * view_mime_type when the key is absent. A miss writes the header and file name to
 * log_api_invoke_system, and any exception inside the try yields false.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Cloud.Public;


namespace Cloud.Public.Entity
{
    public class BLFileExtension
    {
        /// <summary>
        /// 判断文件类型是否合法
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool CheckUploadFileEnabled(string FileName)
        {
            bool returnValue = false;
            // The file is opened before the try, so a file that cannot be opened throws to the
            // caller instead of returning false; once it is open, the finally block closes it on
            // every path.
            FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            try
            {
                string fileClass;
                fileClass = GetFileType(fs);
                DbObject dbO = new DbObject();
                using (RedisHelper redis = new RedisHelper())
                {
                    string userdbkey = "cloudstore.system.params:file.upload.type.system";
                    // While the key exists, the cached JSON is used instead of the database, so
                    // rows added to view_mime_type take effect only after the key expires.
                    if (redis.ExistsKey(userdbkey))
                    {
                        dbO = JsonHelper.JsonToDbObject(redis.GetString(userdbkey));
                    }
                    else
                    {
                        using (DbMaster db = new DbMaster())
                        {
                            DbArray dar = db.Query("SELECT * FROM view_mime_type");
                            foreach (var item in dar)
                            {
                                dbO.Add(item.GetString("flag"), item.GetString("ext"));
                            }
                            // The expiry passed is 3600 * 24 * 365 = 31,536,000, in whatever unit
                            // RedisHelper.Set takes.
                            redis.Set<string>(userdbkey, JsonHelper.AsJson(dbO), 3600 * 24 * 365);
                        }
                    }
                }
                // The lookup uses the full eight-character uppercase header built from four bytes,
                // so a stored flag of another length or form cannot equal it.
                if (dbO.ContainsKey(fileClass))
                    returnValue = true;
                else
                {
                    using (DbLog dbLog = new DbLog(new CloudParamEntity()))
                    {
                        var loginfo = new
                        {
                            api_code= "file.upload.type.system",
                            log_datetime = DateTime.Now,
                            log_title = "file.upload.type.system",
                            log_message = "{fileHeader:" + fileClass + ",fileName:" + FileName + "}",
                            log_remark = "上传文件头标识",
                        };
                        dbLog.Insert("log_api_invoke_system", loginfo);
                    }
                }
            }
            catch
            {
                returnValue = false;
            }
            finally
            {
                fs.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// 根据文件流判断文件类型
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private string GetFileType(System.IO.Stream stream)
        {
            byte[] fileBytes = new byte[4];
            string fileHeader = "";
            string fileClass;
            if (stream != null)
            {
                try
                {
                    // A file shorter than four bytes leaves the unread positions at zero, so an
                    // empty file still yields 00000000 rather than failing.
                    stream.Read(fileBytes, 0, fileBytes.Length);
                    System.Text.Encoding.UTF8.GetString(fileBytes);
                }
                catch (System.IO.IOException)
                {
                    return string.Empty;
                }
            }
            fileClass = GetFileHeader(fileBytes);
            return fileClass;
        }

        /// <summary>
        /// 根据文件流的前几位字符判断文件类型
        /// </summary>
        /// <param name="fileBytes"></param>
        /// <returns></returns>
        private string GetFileHeader(byte[] fileBytes)
        {
            string fileHeader = BytesToHexString(fileBytes);
            return fileHeader;

        }

        /// <summary> 
        /// 将byte数组转化成16进制的字符串,用于判断前缀 
        /// </summary> 
        /// <param name="src"></param> 
        /// <returns></returns> 
        private string BytesToHexString(byte[] src)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (src == null || src.Length <= 0)
            {
                // Null comes back only for a null or empty array; GetFileType always passes four
                // bytes, so it always gets eight characters.
                return null;
            }
            string hv;
            for (int i = 0; i < src.Length; i++)
            {
                // Each byte becomes one or two hex digits: 0x0A gives "a", upper-cased to "A" and
                // padded below to "0A", while 0x1F gives "1F", so {0x0A, 0x1F} yields "0A1F".
                hv = Convert.ToString(src[i] & 0xFF, 16).ToUpper();
                if (hv.Length < 2)
                {
                    stringBuilder.Append(0);
                }
                stringBuilder.Append(hv);
            }
            return stringBuilder.ToString();
        }
    }
}
