/*
 * Holds a document's title, file extension and raw content bytes.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class DocumentEvidence
  {
    public string Title { get; set; }
    public string Extension { get; set; }
    public byte[] Binary { get; set; }

  }
}
