/*
 * Holds up to six UI buttons, one per InputButton slot; ConfigurarInput stores them and
 * RemoverAcoes strips their click listeners.
 */
using Basicos;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Helpers
{
    public class InputController
    {
        Button botao1;
        Button botao2;
        Button botao3;
        Button botao4;
        Button botao5;
        Button botao6;

        /// <summary>
        /// A later call for the same slot replaces the earlier button. InputButton values outside
        /// these six cases are ignored.
        /// </summary>
        internal void ConfigurarInput(InputButton input, Button botao)
        {
            switch (input)
            {
                case InputButton.BOTAO_1:
                    botao1 = botao;
                    break;
                case InputButton.BOTAO_2:
                    botao2 = botao;
                    break;
                case InputButton.BOTAO_3:
                    botao3 = botao;
                    break;
                case InputButton.BOTAO_4:
                    botao4 = botao;
                    break;
                case InputButton.BOTAO_5:
                    botao5 = botao;
                    break;
                case InputButton.BOTAO_6:
                    botao6 = botao;
                    break;
            }
        }

        /// <summary>
        /// Every slot must be configured first, because each button is dereferenced without a null
        /// check and an unset one throws before the remaining buttons are cleared.
        /// </summary>
        private void RemoverAcoes()
        {
            botao1.onClick.RemoveAllListeners();
            botao2.onClick.RemoveAllListeners();
            botao3.onClick.RemoveAllListeners();
            botao4.onClick.RemoveAllListeners();
            botao5.onClick.RemoveAllListeners();
            botao6.onClick.RemoveAllListeners();
        }

    }
}
