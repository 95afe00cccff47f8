/*
 * Base for non-authenticated activities bound to one controller type; subclasses must assign the
 * controller field, which stays default here.
 */
using Employment.Mobile.Base.Portable.Controllers;
using Employment.Mobile.Base.Portable.Extensions;
using Employment.Mobile.Base.Portable.IoC;

namespace Employment.Mobile.Base.AndroidUI.BaseView
{
    public abstract class GenericActivity<TController> : BaseActivity where TController : IController
    {
        protected TController controller;
    }
}
