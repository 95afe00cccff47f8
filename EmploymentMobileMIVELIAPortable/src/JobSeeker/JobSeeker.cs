/*
 * Maps a job seeker record from JSON, renaming several keys onto local field names, and adds
 * JSON-ignored helpers that join each area code to its number with no separator and build a
 * display name.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.JobSeeker
{
  public class JobSeeker
  {
    [JsonProperty("JobseekerId")]
    public long Id;

    public string Title;

    [JsonProperty("FirstGivenName")]
    public string GivenName;

    [JsonProperty("SecondGivenName")]
    public string MiddleName;

    public string Surname;

    public string EmailAddress;

    public string HomePhoneAreaCode;

    [JsonProperty("HomePhoneNumber")]
    public string HomePhone;
    
    public JobSeekerPlacementDetail[] PlacementDetails;

    public string MobilePhoneNumber;

    [JsonProperty("WorkPhoneAreaCode")]
    public string OtherPhoneAreaCode;

    [JsonProperty("WorkPhoneNumber")]
    public string OtherPhone;

    public bool IsSensitive { get; set; }

    [JsonIgnore]
    public string HomePhoneNumber => HomePhoneAreaCode + HomePhone;

    [JsonIgnore]
    public string OtherPhoneNumber => OtherPhoneAreaCode + OtherPhone;

    /// <summary>
    /// Uses MiddleName when GivenName is null or empty, and Trim drops the joining space, so a
    /// record with only Surname set yields just the surname.
    /// </summary>
    [JsonIgnore]
    public string Name => ((string.IsNullOrEmpty(GivenName) ? MiddleName : GivenName) + " " + Surname).Trim();
  }
}
