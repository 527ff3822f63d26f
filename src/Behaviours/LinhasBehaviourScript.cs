/*
 * Keeps a singleton that shows and hides the line objects for betting positions, one GameObject
 * per Posicoes value, indexed by casting the enum to int.
 */
using UnityEngine;
using Basicos;

namespace Behaviours
{
    public class LinhasBehaviourScript : GameBehaviourScript
    {
        /// <summary>
        /// Set by the first Awake; any later instance destroys only this component.
        /// </summary>
        static LinhasBehaviourScript _instance = null;
        [SerializeField]
        [HideInInspector]
        GameObject[] linhas = new GameObject[PosicoesApostaEnumerator.Count()];

        public static LinhasBehaviourScript Instancia()
        {
            return _instance;
        }

        void Awake()
        {
            PreparaInstancia();
        }

        void PreparaInstancia()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        /// <summary>
        /// COMPLETO shows every line; any other value shows only its own line.
        /// </summary>
        public void Mostrar(Posicoes posicao)
        {
            if (posicao == Posicoes.COMPLETO)
            {
                for (int i = 0; i < linhas.Length; i++)
                {
                    Mostrar(linhas[i]);
                }
                return;
            }

            Mostrar(linhas[(int)posicao]);
        }

        void Mostrar(GameObject objeto)
        {
            objeto.SetActive(true);
        }

        void Esconder(int linhaIndex)
        {
            linhas[linhaIndex].gameObject.SetActive(false);
        }

        public void Esconder(Posicoes posicao)
        {
            Esconder((int)posicao);
        }

        /// <summary>
        /// Hides every line by index, across the whole array.
        /// </summary>
        public void EsconderTodas()
        {
            for (int i = 0; i < linhas.Length; i++)
            {
                Esconder(i);
            }
        }
    }
}
