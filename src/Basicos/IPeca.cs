/*
 * Interface for a reel piece; it declares no members.
 */
namespace Basicos
{
    public interface IPeca
    {
    }
}
