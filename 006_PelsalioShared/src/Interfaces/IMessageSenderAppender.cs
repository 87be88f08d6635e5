/*
 * Splits message delivery into two steps: Append collects a message and Send dispatches. The
 * generic interface adds the typed Append, and the extension does both for one message.
 */
namespace Pelsalio.Shared.Interfaces
{
    public interface IMessageSenderAppender
    {
        void Send();
    }

    public interface IMessageSenderAppender<in TMessage> : IMessageSenderAppender
    {
        void Append(TMessage message);
    }

    public static class SenderAppenderExtensions
    {
        public static void Send<TMessage>(this IMessageSenderAppender<TMessage> senderAppender, TMessage message)
        {
            // Append is called first so the message is present when Send runs.
            senderAppender.Append(message);
            senderAppender.Send();
        }
    }
}
