// Stand-in for Emu's usage server (the service at Emu.HTTP.Connection.url), which can't be had here.
// It serves POST /api/DataLog and POST /api/VersionCheck on http://localhost:5000/api/.
// Usage: mono UsageServer.exe <records file> <latest gh5 version>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;

namespace UsageServer
{
    public static class Program
    {
        // The salt that Emu.HTTP.DataLog hashes into the token without sending it.
        const string Salt = "TOKEN_SALT_PLACEHOLDER";

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:5000/api/");
            listener.Start();
            Console.WriteLine("Usage server listening on http://localhost:5000/api/");
            while (true)
            {
                var context = listener.GetContext();
                try { Handle(context, args[0], args[1]); }
                catch (Exception e) { Console.WriteLine(e.Message); Answer(context, 400, "{}"); }
            }
        }

        static void Handle(HttpListenerContext context, string recordsFile, string latestVersion)
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var record = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(body);
            bool valid = TokenIsValid(record);
            string endpoint = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod == "POST" && endpoint == "/api/VersionCheck")
                Answer(context, 200, "{\"versions\":{\"gh5\":\"" + latestVersion + "\"},\"is_valid\":" + (valid ? "true" : "false") + "}");
            else if (context.Request.HttpMethod == "POST" && endpoint == "/api/DataLog")
            {
                if (!valid) { Answer(context, 401, "{}"); return; }
                File.AppendAllText(recordsFile, body + Environment.NewLine);
                Answer(context, 200, "{}");
            }
            else Answer(context, 404, "{}");
        }

        // Rebuilds the string that DataLog hashes, in DataLog's order.
        static bool TokenIsValid(Dictionary<string, object> r)
        {
            string data = "" + r["timeStamp"] + r["returnStatus"] + r["commandName"] + Salt + r["timeZoneOffset"]
                + r["timeElapsed"] + r["ip"] + r["version"] + r["id"];
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(data))) sb.Append(b.ToString("X2"));
                return sb.ToString() == (string)r["token"];
            }
        }

        static void Answer(HttpListenerContext context, int status, string json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
