/*
 * A contract for controllers that can cancel an asynchronous call already in progress.
 */
namespace Employment.Mobile.Base.Portable.Controllers
{
    public interface IController
    {
        void CancelAsyncCall();
    }
}
