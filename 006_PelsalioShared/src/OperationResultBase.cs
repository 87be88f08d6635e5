/*
 * Immutable operation result: a success flag and a message, both set only by the constructor.
 */
namespace Pelsalio.Shared
{
    public class OperationResult
    {
        public OperationResult(bool isSuccess, string message)
        {
            IsSuccess = isSuccess;
            Message = message;
        }

        public bool IsSuccess { get; }

        public string Message { get; }
    }
}
