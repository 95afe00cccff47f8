/*
 * A contract that turns a username and password into an authentication token.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.Infrastructure.Security
{
    public interface IAuthenticator
    {
        Task<IAuthenticationToken> Authenticate(string username, string password);
    }
}
