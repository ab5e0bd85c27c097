// Replacement for the SMS senders' SDK (namespace Cloud.ALiYun.Entity), which no registry serves:
// a small working sender on this machine that appends each message, one line, to the outbox file
// sms-outbox.log in the system's temp folder, instead of handing it to a carrier.
using System;
using System.IO;

namespace Cloud.ALiYun.Entity
{
    public static class SmsOutbox
    {
        public static string FilePath
        {
            get { return Path.Combine(Path.GetTempPath(), "sms-outbox.log"); }
        }

        /// <summary>
        /// Writes the message to the outbox: time, mobile and text, tab separated.
        /// </summary>
        public static void Send(string mobile, string text)
        {
            File.AppendAllText(FilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + mobile + "\t" + text + Environment.NewLine);
        }
    }

    /// <summary>
    /// Sends a verification code to a mobile number.
    /// </summary>
    public class SendSMSCore
    {
        private static readonly Random Codes = new Random();

        /// <summary>
        /// Sends a new six-digit code with the given text in front of it; msg is "OK" and code the
        /// code sent.
        /// </summary>
        public Cloud.Public.DbObject SendSMS(string mobile, string text)
        {
            string code;
            lock (Codes)
            {
                code = Codes.Next(100000, 1000000).ToString();
            }
            SmsOutbox.Send(mobile, (text ?? "") + code);
            Cloud.Public.DbObject result = new Cloud.Public.DbObject();
            result.Add("msg", "OK");
            result.Add("code", code);
            return result;
        }
    }
}
