/*
 * Lists the four states an Apple sign-in credential can report.
 */
namespace Voice.Models
{
    public enum AppleSignInCredentialState
    {
        Authorized,
        Revoked,
        NotFound,
        Unknown
    }


}
