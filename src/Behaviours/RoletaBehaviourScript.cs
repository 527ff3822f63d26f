/*
 * Drives one reel. At Start it shuffles its pieces and shows three of them in the lower, main and
 * upper images. While the inherited Ativa flag holds, Ligar scrolls a three-piece window down the
 * list, one step per fixed update. If a type was chosen in advance, PrepararPreResultado moves a
 * piece of that type to the end of the list, and Desligar shows the last two pieces and the first
 * one, so that this piece lands in the main image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Behaviours;
using Basicos;

namespace Behaviours
{
    public class RoletaBehaviourScript : RoletaController
    {
        [Header("Estrutura")]
        [SerializeField]
        Image cima, principal, baixo, planoDeFundo;

        [Header("Peças")]
        [SerializeField]
        List<Peca> ListaDePecas = new List<Peca>();

        void Start()
        {
            CapturarComponentes();
            Inicializar();
        }

        void Update()
        {

        }

        void Inicializar()
        {
            Misturar();
            this.EstaPreparada = false;
        }

        /// <summary>
        /// Swaps each index with a random index anywhere in the list, then shows the first three
        /// pieces. The list needs at least three pieces.
        /// </summary>
        protected override void Misturar()
        {
            for (int i = 0; i < ListaDePecas.Count; i++)
            {
                var tmp = ListaDePecas[i];
                int r = UnityEngine.Random.Range(0, ListaDePecas.Count);
                ListaDePecas[i] = ListaDePecas[r];
                ListaDePecas[r] = tmp;
            }

            baixo.sprite = ListaDePecas[0].sprite;
            principal.sprite = ListaDePecas[1].sprite;
            cima.sprite = ListaDePecas[2].sprite;
        }

        protected override IEnumerator Ligar()
        {
            // The forced result is prepared once, before scrolling starts, unless it is already
            // prepared.
            if (TipoPreSelecionado != Tipo.NULO && EstaPreparada == false)
            {
                PrepararPreResultado();
            }

            while (this.Ativa)
            {
                baixo.sprite = ListaDePecas[0].sprite;
                principal.sprite = ListaDePecas[1].sprite;
                cima.sprite = ListaDePecas[2].sprite;

                // The window covers indices i-1, i and i+1, with the upper image wrapping to index
                // 0 on the last step. For example, 5 pieces give (1,2,3), (2,3,4), (3,4,0).
                for (int i = 2; i < ListaDePecas.Count; i++)
                {
                    baixo.sprite = ListaDePecas[i - 1].sprite;
                    principal.sprite = ListaDePecas[i].sprite;
                    cima.sprite = ListaDePecas[(i + 1) == ListaDePecas.Count ? 0 : i + 1].sprite;
                    yield return new WaitForFixedUpdate();
                }
            }
        }

        /// <summary>
        /// Swaps the first piece of the chosen type into the last slot, so [A,B,C,D] with B chosen
        /// becomes [A,D,C,B]. If no piece matches, the last piece is selected unchanged.
        /// </summary>
        internal override void PrepararPreResultado()
        {
            for (var i = 0; i < ListaDePecas.Count; i++)
            {
                if (ListaDePecas[i].tipo == TipoPreSelecionado)
                {
                    var pecaTmp = ListaDePecas[ListaDePecas.Count - 1];
                    ListaDePecas[ListaDePecas.Count - 1] = ListaDePecas[i];
                    ListaDePecas[i] = pecaTmp;
                    break;
                }
            }

            pecaSelecionada = ListaDePecas[ListaDePecas.Count - 1];
            EstaPreparada = true;

            Debug.Log("peca selecionada " + pecaSelecionada);
        }

        /// <summary>
        /// Shows the same pieces as the loop's final frame (len-2, len-1, 0), so the stop looks
        /// continuous. When prepared, the main image shows pecaSelecionada.
        /// </summary>
        protected override void Desligar()
        {
            int len = ListaDePecas.Count;
            baixo.sprite = ListaDePecas[(len - 2)].sprite;
            if (EstaPreparada)
            {
                principal.sprite = pecaSelecionada.sprite;
            }
            else
            {
                principal.sprite = ListaDePecas[(len - 1)].sprite;
                pecaSelecionada = ListaDePecas[(len - 1)];
            }

            cima.sprite = ListaDePecas[0].sprite;

        }

        /// <summary>
        /// Tints the background one fixed color in free-play mode and another otherwise.
        /// </summary>
        internal override void AtivarModoGratis(bool ativar)
        {
            if (ativar)
            {
                planoDeFundo.color = new Color(0.4247f, 0.7137f, 0.667f);
            }
            else
            {
                planoDeFundo.color = new Color(0.86f, 0.86f, 1);
            }
        }

    }
}
