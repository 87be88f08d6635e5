/*
 * Names the two identity provider kinds: Roox and Photon.
 */
namespace CryptoPortal.Photon
{
    public enum IdentityProviderType
    {
        Roox,
        Photon
    }
}
