/*
 * Base for authenticated activities bound to one controller type; the controller field is not
 * assigned here, so subclasses must set it.
 */
using Employment.Mobile.Base.Portable.Controllers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Extensions;

namespace Employment.Mobile.Base.AndroidUI.BaseView
{
    public abstract class AutenticatedGenericActivity<TController> : AuthenticatedBaseActivity where TController : IController
    {
        protected TController controller;
    }
}
