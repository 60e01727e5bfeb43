/*
 * Uploads and deletes files in one FTP folder. UserName, Password and Uri must be set before
 * either call, as CreateRequest builds every request from them, and any error reply from the
 * server surfaces as an exception from GetResponse.
 */
using System;
using System.IO;
using System.Net;

namespace RalnoRen
{
    public class clsFTP
    {
        public string UserName;
        public string Password;
        public Uri Uri;

        //上传文件到FTP目录 同名文件会被替换
        public void UploadFile(string localPath, string remoteFileName, bool overwrite)
        {
            byte[] fileBytes = File.ReadAllBytes(localPath);
            FtpWebRequest request = CreateRequest(remoteFileName, WebRequestMethods.Ftp.UploadFile);
            request.ContentLength = fileBytes.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(fileBytes, 0, fileBytes.Length);
            }
            request.GetResponse().Close();
        }

        //删除FTP目录中的文件
        public void DeleteFile(string remoteFileName)
        {
            CreateRequest(remoteFileName, WebRequestMethods.Ftp.DeleteFile).GetResponse().Close();
        }

        private FtpWebRequest CreateRequest(string remoteFileName, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(Uri, remoteFileName));
            request.Method = method;
            request.Credentials = new NetworkCredential(UserName, Password);
            request.UseBinary = true;
            return request;
        }
    }
}
