/*
 * Loads assets by relative path; by default, the async forms run the synchronous loads and wrap
 * their results.
 */
namespace Quadavel.Packages.Vibe.Player.Services;

public interface IDataProvider
{
    byte[] LoadBytes(string relativePath);

    string LoadText(string relativePath);

    Task<byte[]> LoadBytesAsync(string relativePath) => Task.FromResult(LoadBytes(relativePath));

    Task<string> LoadTextAsync(string relativePath) => Task.FromResult(LoadText(relativePath));
}
