/*
 * Immutable outcome of a check: a correctness flag plus a message, both fixed at construction.
 */
namespace CryptoPortal.Entities
{
    public sealed class CheckResult
    {
        public CheckResult(bool isCorrect, string message)
        {
            IsCorrect = isCorrect;
            Message   = message;
        }

        public bool   IsCorrect { get; }
        public string Message   { get; }
    }
}
