namespace Employment.Mobile.MIVELIA.XForms.Models
{
    /// <summary>
    /// The page events that can be raised to view models.
    /// </summary>
    public enum PageLifeCycleEvent
    {
        OnAppearing,
        OnDisappearing,
        Init,
        Refresh,
        OnSizeAllocated,
    }
}
