/*
 * Opens an email compose screen. Only the recipient is required; the other fields default to null.
 */
namespace Reactor.Common.Interfaces
{
    public interface IAndroidEmailService
    {
        void Compose(string to, string cc = null, string subject = null, string body = null);
    }
}
