/*
 * Defines a class whose only member is an empty constructor.
 */
namespace Employment.Mobile.Mivelia.Core
{
    public class HttpFileClient
    {
        public HttpFileClient()
        {

        }

    }
}
