/*
 * Contract for loading menu data supplied as a single string.
 */
namespace Employment.Mobile.Base.Portable
{
    public interface ILoadMenuData
    {
        void LoadMenuData(string data);
    }
}
