/*
 * Declares showing and removing a validation error on a view, with a separate validation target
 * view.
 */
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.Validators.Contracts
{
    public interface IErrorStyle
    {
        void ShowError(View view, View validationTarget, string message);
        void RemoveError(View view, View validationTarget);
    }
}
