/*
 * Exposes an absolute path, a path relative to a given directory, a Unit and its property
 * document.
 */
namespace IXRANEX.Managed
{
    public interface IFileProperty
    {
        string GetRelativePath(string strRefDir);
        string AbsolutePath { get; }
        Unit Unit { get; }
        PropertyDocumentBase PropertyDocument { get; }
    }
}
