using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    /// <summary>
    /// Career profile screen contract.
    /// </summary>
    public interface ICareerProfileView : IBaseView
    {
    }
}
