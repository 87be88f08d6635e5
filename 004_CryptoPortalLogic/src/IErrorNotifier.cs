/*
 * User prompts: a notification, and offers to save unsent or unverified data that return the
 * choice.
 */
namespace CryptoPortal.Logic
{
    public interface IErrorNotifier
    {
        void Notify(string text, string caption, bool isErrorIcon);
        bool OfferUnsentPackageSaving();
        bool OfferUnverifiedSignatureSaving();
    }
}
