/*
 * Wraps WebRequest for simple JSON calls and JavaScriptSerializer for untyped JSON. GET and POST
 * both funnel into Execute, which sets the method, headers and content type, writes the body for
 * POST and PUT, and returns the whole response text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;


namespace Emu.HTTP {
  public static class HTTP {
    public static dynamic DynamicDeserialize(string json) {
      JavaScriptSerializer jss = new JavaScriptSerializer();
      return jss.DeserializeObject(json);
    }
    public static string DynamicSerialize(dynamic json) {
      JavaScriptSerializer jss = new JavaScriptSerializer();
      return jss.Serialize(json);
    }

    public static string GET(string URL, WebHeaderCollection headers = null) {
      return Execute(URL, RequestType.GET, headers, "", "");
    }

    public static string POST(string URL, string body, WebHeaderCollection headers = null) {
      return Execute(URL, RequestType.POST, headers, body, "application/json");
    }

    /// <summary>
    /// Any exception, including a failed connection or an error status, is written to the console
    /// and turns into an empty string, so an empty result cannot tell a failure from an empty
    /// reply.
    /// </summary>
    public static string Execute(string URL, RequestType requestType, WebHeaderCollection headers = null, string body ="", string contentType = "") {
      string responseContent = string.Empty;
      try {
        WebRequest myWebRequest = WebRequest.Create(URL);
        if (headers != null)
          myWebRequest.Headers = headers;

        myWebRequest.Method = requestType.ToString();

        if (contentType != "")
          myWebRequest.ContentType = contentType;

        // Only POST and PUT send a body. ASCII encoding turns any non-ASCII character into a
        // question mark, and ContentLength must be set before the request stream is opened.
        if (requestType == RequestType.POST || requestType == RequestType.PUT) {
          //First, get the array of bytes representing the JSON the we supply as a request body.
          byte[] bodyBytes = Encoding.ASCII.GetBytes(body);

          //Set the request property indicating how much content we're providing/requesting
          myWebRequest.ContentLength = bodyBytes.Length;  

          //Write the JSON body to the proper stream.
          Stream stream = myWebRequest.GetRequestStream();
          stream.Write(bodyBytes, 0, bodyBytes.Length);
          stream.Close();
        }

        using (var reader = new StreamReader(myWebRequest.GetResponse().GetResponseStream())) {
          responseContent = reader.ReadToEnd();
        }
      }
      catch(Exception e) {
        Console.WriteLine(e);
      }

      return responseContent;
    }
  }
}
