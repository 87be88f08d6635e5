/*
 * Adds a typed payload to the success flag and message that are passed to the base
 * OperationResult. Success uses an empty message. Fail sets Data to default(TData), which is null
 * for references and zero for numbers.
 */
namespace Pelsalio.Shared
{
    public sealed class OperationResult<TData> : OperationResult
    {
        private readonly TData _data;

        public OperationResult(bool isSuccess, string message, TData data)
            : base(isSuccess, message)
        {
            _data = data;
        }

        public TData Data => _data;

        #region Static

        public static OperationResult<TData> Success(TData data)
        {
            return new OperationResult<TData>(true, "", data);
        }

        public static OperationResult<TData> Fail(string message)
        {
            return new OperationResult<TData>(false, message, default(TData));
        }

        #endregion
    }
}
