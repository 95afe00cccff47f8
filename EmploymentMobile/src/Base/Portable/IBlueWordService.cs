/*
 * Contract for checking text asynchronously, with an exposed error message.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public interface IBlueWordService
    {
        string ErrorMessage { get; }
        Task<string> CheckBlueWords(string text);
    }
}
