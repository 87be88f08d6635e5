/*
 * Display name of the external service, used inside log and journal messages.
 */
namespace CryptoPortal.Logic.Constants
{
    public static class ExternalSystem
    {
        public const string Name = "ФОТОН";
    }
}
