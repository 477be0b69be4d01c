/*
 * Holds one calendar's ID, summary, access role and optional primary flag for data contract
 * serialization under the member names shown.
 */
using System;
using System.Runtime.Serialization;

namespace DraviBex.GoogleHandler; 

[DataContract(Name = "GoogleCalendarInfo")]
public class GoogleCalendarInfo {
  [DataMember(Name = "ID")]
  public string      ID         = String.Empty;
  [DataMember(Name = "Summary")]
  public string      Summary    = String.Empty;
  [DataMember(Name = "AccessRole")]
  public string      AccessRole = String.Empty;
  [DataMember(Name = "Primary")]
  public bool?       Primary;

  /// <summary>
  /// Arguments are stored as given, so a null string argument replaces the empty-string default.
  /// </summary>
  public GoogleCalendarInfo(string id, string accessRole, string summary, bool? primary) {
    ID         = id        ;
    AccessRole = accessRole;
    Summary    = summary   ;
    Primary    = primary   ;
  }
} // class
