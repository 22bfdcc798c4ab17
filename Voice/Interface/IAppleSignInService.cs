/*
 * Apple sign-in contract: an availability flag, credential state lookup by user id, and
 * asynchronous sign-in.
 */
using System.Threading.Tasks;

namespace Voice.Interface
{
    public interface IAppleSignInService
    {
        bool IsAvailable { get; }

        Task<Models.AppleSignInCredentialState> GetCredentialStateAsync(string userId);

        Task<Models.AppleAccount> SignInAsync();
    }
}
