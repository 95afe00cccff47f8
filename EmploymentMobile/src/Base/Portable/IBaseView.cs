namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// A platform view (activity, fragment or page) as the portable code sees it: the view
    /// interfaces of the app layer derive from it, and ITopMostViewService tracks the top one.
    /// </summary>
    public interface IBaseView
    {
    }
}
