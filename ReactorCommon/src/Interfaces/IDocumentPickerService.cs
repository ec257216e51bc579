/*
 * Shows a picker for the file at the given path; the call returns void.
 */
namespace Reactor.Common.Interfaces
{
    public interface IDocumentPickerService
    {
        void ShowAsync(string filePath);
    }
}
