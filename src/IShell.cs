/*
 * Empty marker type; App asks the container for the exported shell by it.
 */
namespace ZalmeVia
{
    public interface IShell
    {
    }
}
