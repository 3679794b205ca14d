/*
 * Builds usage log entries and posts them as JSON to the server's DataLog endpoint. SubmitWithTime
 * runs CreateAndSendLogRequest on a background task without waiting, so callers are not blocked by
 * the network. CreateAndSendLogRequest gathers a UTC timestamp, the local hour offset and the
 * first IPv4 address, and hashes them with the call's values into a token. It then sends the
 * resulting LogEntity through HTTP.POST.
 */
using Emu.Data;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;



namespace Emu.HTTP {
  public static class DataLog {
    static string url = "DataLog";
    public static void SubmitWithTime(string senderClass, ReturnStatus status, long elapsedTime, string version, string id, int numberOfHits, int elementsModified) {
      //To manually control the stopwatch in the case of a longer process, manually stopping it, restarting it, and using it here.
      Task t = new Task(() => CreateAndSendLogRequest(Connection.url + url, senderClass, status, elapsedTime, version, id, numberOfHits, elementsModified));
      t.Start();
    }

    public static string CreateAndSendLogRequest(string URL, string commandName, ReturnStatus returnStatus, long elapsedTime, string version, string id, int numberOfHits, int elementsModified) {
      string time = DateTime.UtcNow.ToString("O");
      // BaseUtcOffset ignores daylight saving, and Hours drops the minutes, so a +05:30 zone is
      // sent as 5.
      string offset = TimeZoneInfo.Local.BaseUtcOffset.Hours.ToSafeString();
      string IP = GetLocalIPAddress();
      string rando = "TOKEN_SALT_PLACEHOLDER";
      // The token is the MD5 of these values concatenated without separators in this fixed order,
      // so changing the order or the format of any value changes the token.
      StringBuilder sb = new StringBuilder();
      sb.Append(time);
      sb.Append((int) returnStatus);
      sb.Append(commandName);
      sb.Append(rando);
      sb.Append(offset);
      sb.Append(elapsedTime);
      sb.Append(IP);
      sb.Append(version);
      sb.Append(id);
      string data = sb.ToString();
      string md5Hash = Data.Encryption.GetMd5Hash(data);

      string json = Data.Serialization.SerializeJson<LogEntity>(new LogEntity() {
        CommandName = commandName,
        IP = IP,
        ReturnStatus = returnStatus,
        TimeElapsed = elapsedTime,
        TimeStamp = time,               // As provided by DateTime.UtcNow.ToString("O");
        TimeZoneOffset = offset,        // From TimeZoneInfo.Local.BaseUtcOffset.Hours
        Version = version,
        ID = id,
        Token = md5Hash,
        NumberOfHits = numberOfHits,
        ElementsModified = elementsModified,
      });

      return HTTP.POST(URL, json);
    }//End method

    public static string GetLocalIPAddress() {
      return GetLocalIPAddress(false);
    }

    /// <summary>
    /// Returns the first IPv4 address in the host's DNS entry; when there is none it returns an
    /// empty string, or throws if asked to.
    /// </summary>
    public static string GetLocalIPAddress(bool throwIfNotFound) {

      foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList) {
        if (ip.AddressFamily == AddressFamily.InterNetwork) {
          return ip.ToString();
        }
      }
      if(throwIfNotFound) {
        throw new Exception("Local IP Address Not Found!");
      }
      return "";
    }//End method
  }//End class

    
}//End namespace
