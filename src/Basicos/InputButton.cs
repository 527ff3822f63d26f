/*
 * Six input buttons, BOTAO_1 to BOTAO_6, valued 0 to 5.
 */
namespace Basicos
{
    public enum InputButton
    {
        BOTAO_1,
        BOTAO_2,
        BOTAO_3,
        BOTAO_4,
        BOTAO_5,
        BOTAO_6
    }
}
