/*
 * A contract for a single Initialise step with no inputs and no result.
 */
namespace Employment.Mobile.Base.Portable.Services.Interface
{
    public interface IPortableInitialisationService
    {
        void Initialise();
    }
}
