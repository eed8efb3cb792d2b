/*
 * Shows messages to the user; ShowRetryable also returns a bool to the caller.
 */
namespace DALSARIO.Communication.Message
{
    public interface INotification
    {
        void Show(string message);
        bool ShowRetryable(string message);
    }
}
