namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// FormContext and NavigationController are typed object, so portable code can carry platform
    /// objects; the consuming code casts them back.
    /// </summary>
    public interface ITopMostViewService
    {
        /// <summary>
        /// The top-most view
        /// </summary>
        IBaseView view { get; set; }

        /// <summary>
        /// The form context that is passed on through by the view to expose any platform bits
        /// </summary>
        object FormContext { get; set; }

        /// <summary>
        /// The Navigation controller that is passed on through by the view to expose any platform bits
        /// </summary>
        object NavigationController { get; set; }
    }
}
