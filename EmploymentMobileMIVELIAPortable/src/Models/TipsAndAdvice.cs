/*
 * Holds one tips-and-advice entry: title, link URL, screen name and image URL.
 */
using Employment.Mobile.SystemPortable;

namespace Employment.Mobile.MIVELIA.Portable.Models
{
  public class TipsAndAdvice
  {
    public string Title { set; get; }
    public string Url { set; get; }
    public string Screen { set; get; }
    public string ImageUrl { set; get; }

  }
}
