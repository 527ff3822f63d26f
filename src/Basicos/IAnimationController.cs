/*
 * Interface for animation controllers; it declares no members.
 */
namespace Basicos
{
    public interface IAnimationController
    {
    }
}
