namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Holds the view the platform reports as top-most, with its form context and navigation
    /// controller.
    /// </summary>
    public class TopMostViewService : ITopMostViewService
    {
        public IBaseView view { get; set; }

        public object FormContext { get; set; }

        public object NavigationController { get; set; }
    }
}
