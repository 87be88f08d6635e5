/*
 * Flattens an exception tree into one text for display or logging. Collect walks the tree
 * depth-first and adds messages in order. A null exception gives an empty string.
 */
using System;
using System.Collections.Generic;

namespace CryptoPortal.Extensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Сообщения исключения и всех вложенных (AggregateException разворачивается), через перевод строки.
        /// </summary>
        public static string GetFullMessage(this Exception ex)
        {
            var messages = new List<string>();
            Collect(ex, messages);
            return string.Join(Environment.NewLine, messages);
        }

        private static void Collect(Exception ex, List<string> messages)
        {
            if (ex == null)
                return;

            // The AggregateException's own message is skipped and only its inner exceptions are
            // collected. For example, an aggregate of A and B, where B wraps C, yields the lines
            // A, B, C.
            if (ex is AggregateException aggregateException)
            {
                foreach (var inner in aggregateException.InnerExceptions)
                    Collect(inner, messages);
                return;
            }

            messages.Add(ex.Message);
            Collect(ex.InnerException, messages);
        }
    }
}
