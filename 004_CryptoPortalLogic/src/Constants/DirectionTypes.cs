/*
 * Direction labels passed to the processing journal: OUTCOME for outgoing rows, INCOME for
 * incoming ones.
 */
namespace CryptoPortal.Logic.Constants
{
    public static class DirectionTypes
    {

        public const string OUTCOME = "Исходящий";
        public const string INCOME = "Входящий";
    }
}
