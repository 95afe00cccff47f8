/*
 * Declares a named check on a string, with a settable message.
 */
namespace Employment.Mobile.MIVELIA.XForms.Validators.Contracts
{
    public interface IValidator
    {
        string Name { get; }
        string Message { get; set; }
        bool Validate(string value);
    }
}
