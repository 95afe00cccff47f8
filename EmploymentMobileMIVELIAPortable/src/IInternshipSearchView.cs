/*
 * Exposes only a readable and writable selected job location string.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IInternshipSearchView
    {

        string SelectedJobLocation { get; set; }

    }
}
