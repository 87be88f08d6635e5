/*
 * The states a processor can be in, with Stopping marking a stop that is still in progress.
 */
namespace CryptoPortal.Enums
{
    public enum ProcessorState
    {
        Stopped,
        Started,
        Waiting,
        Stopping
    }
}
