/*
 * Carries the guid and version strings that ApiGate sends with a version check.
 */
using System;
using System.Runtime.Serialization;


namespace Emu.HTTP {
  [DataContract]
  public class EmuMetadata {
    [DataMember(Name = "guid")]
    public string Guid { get; set; }

    [DataMember(Name = "version")]
    public string Version { get; set; }
  }
}
