/*
 * Interface for the machine; it declares no members.
 */
namespace Basicos
{
    public interface IMaquina
    {
    }
}
