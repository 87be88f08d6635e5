/*
 * Runs a caller's delegate inside a try block and attaches a second delegate as its finally or
 * catch handler. This lets cleanup or error logging be passed in as code. The WithFinally pair
 * always runs the cleanup delegate, whether the call returns or throws. WithCatch reports the
 * error and rethrows it, while WithCatchSilent reports it and then swallows it.
 */
using System;

namespace Pelsalio.Shared
{
    /// <summary>
    /// Класс предназначенный выполнения целевых методов внутри обработчиков выполнения
    /// </summary>
    public static class ExecutionWrapper
    {
        #region WithFinally

        public static TData WithFinally<TData>(
            Func<TData> executeMethod,
            Action finallyMethod)
        {
            try
            {
                return executeMethod.Invoke();
            }
            finally
            {
                finallyMethod.Invoke();
            }
        }

        public static void WithFinally(
            Action executeMethod,
            Action finallyMethod)
        {
            try
            {
                executeMethod.Invoke();
            }
            finally
            {
                finallyMethod.Invoke();
            }
        }

        #endregion

        #region WithCatch

        public static TData WithCatch<TData>(
            Func<TData> executeMethod,
            Action<Exception> catchMethod)
        {
            try
            {
                return executeMethod.Invoke();
            }
            catch (Exception ex)
            {
                catchMethod.Invoke(ex);

                // The bare throw keeps the original stack trace. If catchMethod itself throws,
                // that exception replaces the original one.
                throw;
            }
        }

        public static void WithCatchSilent(
            Action executeMethod,
            Action<Exception> catchMethod)
        {
            try
            {
                executeMethod.Invoke();
            }
            catch (Exception ex)
            {
                // The exception does not propagate, so the caller sees failure only through what
                // catchMethod does.
                catchMethod.Invoke(ex);
            }
        }

        #endregion
    }
}
