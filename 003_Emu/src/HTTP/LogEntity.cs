/*
 * Describes one log record as a data contract whose members serialize under camelCase JSON names.
 * Equals and GetHashCode use the same seven fields: command name, IP, status, elapsed time,
 * timestamp, offset and version. Records that are equal by Equals therefore also hash alike.
 * Token, ID, hit count and modified count play no part in either.
 */
using System.Runtime.Serialization;



namespace Emu.HTTP {
  [DataContract]
  public class LogEntity {
    [DataMember(Name = "commandName")]
    public string CommandName { get; set; }

    [DataMember(Name = "token")]
    public string Token { get; set; }

    [DataMember(Name = "returnStatus")]
    public ReturnStatus ReturnStatus { get; set; }

    [DataMember(Name = "timeElapsed")]
    public long TimeElapsed { get; set; }

    [DataMember(Name = "timeStamp")]
    public string TimeStamp { get; set; }

    [DataMember(Name = "timeZoneOffset")]
    public string TimeZoneOffset { get; set; }

    [DataMember(Name = "ip")]
    public string IP { get; set; }

    [DataMember(Name = "id")]
    public string ID { get; set; }

    [DataMember(Name = "version")]
    public string Version { get; set; }

    [DataMember(Name = "numberOfHits")]
    public int NumberOfHits { get; set; }

    [DataMember(Name = "elementsModified")]
    public int ElementsModified { get; set; }

    public override bool Equals(object obj) {
      // The exact type check means an instance of a derived type is never equal to a LogEntity.
      if (obj == null || obj.GetType() != typeof(LogEntity)) return false;

      LogEntity compObj = obj as LogEntity;
      return ((this.CommandName == compObj.CommandName) && (this.IP == compObj.IP) && (this.ReturnStatus == compObj.ReturnStatus) && (this.TimeElapsed == compObj.TimeElapsed) && (this.TimeStamp == compObj.TimeStamp) && (this.TimeZoneOffset == compObj.TimeZoneOffset) && (this.Version == compObj.Version));
    }

    public override int GetHashCode() {
      // Note: currently not in use yet, but if we ever bring this item into a list
      // comparisons will need GetHashCode to work.
      unchecked // Overflow is fine, just wrap
      {
        // Starts at 13, and for each field multiplies by 7 and then adds that field's hash,
        // wrapping on overflow; for example, two fields hashing to 1 and 2 give (13*7+1)*7+2 =
        // 646.
        int hash = 13;
        hash = hash * 7 + CommandName.GetHashCode();
        hash = hash * 7 + IP.GetHashCode();
        hash = hash * 7 + ReturnStatus.GetHashCode();
        hash = hash * 7 + TimeElapsed.GetHashCode();
        hash = hash * 7 + TimeStamp.GetHashCode();
        hash = hash * 7 + TimeZoneOffset.GetHashCode();
        hash = hash * 7 + Version.GetHashCode();
        return hash;
      }

    }    
  }
}
