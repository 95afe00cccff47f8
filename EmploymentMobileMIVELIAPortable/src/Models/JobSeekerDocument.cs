/*
 * Holds one job seeker document: an optional id, owner id, type, name, file type and raw content
 * bytes.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class JobSeekerDocument
  {
    public int? DocumentId { get; set; }
    public long JobSeekerId { get; set; }
    public string DocumentType { get; set; }
    public string DocumentName { get; set; }
    public string FileType { get; set; }
    public byte[] DocumentBinary { get; set; }
  }
}
