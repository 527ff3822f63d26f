/*
 * Interface for a reel; it declares no members.
 */
namespace Basicos
{
    public interface IRoleta
    {
    }
}
