/*
 * Queries the server's VersionCheck endpoint and reads fields from its reply. The request goes out
 * through DataLog.CreateAndSendLogRequest as a log entry, and HTTP.DynamicDeserialize turns the
 * JSON into nested dictionaries that the other methods index by key.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;



namespace Emu.HTTP { 
  public static class ApiGate {
    public static object GetVersionJson(EmuMetadata metaData) {
      return HTTP.DynamicDeserialize(DataLog.CreateAndSendLogRequest(Connection.url + "VersionCheck", "", ReturnStatus.Success, 0, metaData.Version, metaData.Guid, 0, 0));
    }
    public static Version GetGrasshopper5Version(EmuMetadata metaData) {
      dynamic x = GetVersionJson(metaData);
      return GetGrasshopper5Version(x);
    }
    public static Version GetGrasshopper5Version(object response) {
      // Expects a "versions" object holding a "gh5" string that Version can parse.
      dynamic resposnse = ((dynamic)response)["versions"];
      return new Version((string)resposnse["gh5"]);
    }
    public static bool GetVersionValid(object response) {
      dynamic validResponse = ((IDictionary<string, object>)response).TryGetValue("is_valid", out object valid) ? valid : null;
      // A missing "is_valid" key yields false.
      return validResponse == null ? false : validResponse;
    }


  }
}
