/*
 * Appends a formatted entry to a per-day log file and returns success as a bool instead of
 * throwing. The folder is the static OutLogPath when it is set; otherwise it is built from the
 * WebRoot app setting, the folder argument, the _Error folder and an optional company code, and
 * created if absent. Each entry holds the source, the method if given, a timestamp and the
 * message, followed by a dashed separator line.
 */
namespace Northwind.DAL.Common
{ 
    using System;
    using System.IO;  
    using System.Text;
    using System.Configuration; 
    public class LogHelper
    {
        const string errorFolder = "_Error";
        /// <summary>
        /// When set, this path is used exactly as given: none of the folder, _Error or company
        /// suffixes are added, and the directory is not created here.
        /// </summary>
        public static string OutLogPath;

        /// <summary>
        /// 写日志
        /// 注意：写日志前，要调用此类的一个静态属性设定文件路径：OutLogPath 
        /// </summary> 
        public static bool CreateLog(string logInfo, string source, string method = "", string companyCode = "", string forder = "oa")
        {
            string logPath = OutLogPath;
            if (string.IsNullOrEmpty(logPath))
            {
                logPath = ConfigurationManager.AppSettings["WebRoot"];

                // With neither OutLogPath nor a WebRoot setting there is nowhere to write, so the
                // call returns false before touching the file system.
                if (string.IsNullOrEmpty(logPath)) return false;

                if (!logPath.EndsWith("\\"))
                {
                    logPath += "\\";
                }
                if (!string.IsNullOrEmpty(forder))
                {
                    // A leading backslash is dropped so the join does not double the separator;
                    // e.g. root "D:\site", folder "\oa" and company "C01" give
                    // D:\site\oa\_Error\C01.
                    if (forder.StartsWith("\\")) forder = forder.Substring(1);

                    logPath += forder;
                }
                if (!logPath.EndsWith("\\"))
                    logPath += "\\";
                logPath += errorFolder;
                if (!string.IsNullOrEmpty(companyCode))
                {
                    logPath += "\\" + companyCode;
                }
                // The path is assembled with backslashes and converted here so it also resolves
                // where the separator is '/'.
                logPath = logPath.Replace('\\', Path.DirectorySeparatorChar);
                if (!Directory.Exists(logPath)) Directory.CreateDirectory(logPath); 
 
            }

            Encoding encoding = Encoding.GetEncoding("utf-8");
            StreamWriter strwriter = null;
            try
            {
                // One file per calendar day, named yyyyMMdd.log and opened in append mode, so all
                // entries from the same day collect in one file.
                string filepath = Path.Combine(logPath, DateTime.Now.ToString("yyyyMMdd") + ".log");
                StringBuilder strLogInfo = new StringBuilder();
                strLogInfo.Append("来源：");
                strLogInfo.AppendLine(source);
                if (!string.IsNullOrEmpty(method))
                {
                    strLogInfo.Append("方法：");
                    strLogInfo.AppendLine(method);
                }
                strLogInfo.Append("日期：");
                strLogInfo.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                strLogInfo.Append("信息：");
                strLogInfo.AppendLine(logInfo);
                strLogInfo.AppendLine("--------");
                using (strwriter = new StreamWriter(filepath, true, encoding))
                {
                    strwriter.Write(strLogInfo.ToString());
                    strwriter.Flush();
                    strwriter.Close();
                }

            }
            catch
            {
                // Any exception while building or writing the entry is turned into a false return.
                return false;
            }
            finally
            {
                strwriter = null;
            }
            return true;
        }


    }
}
