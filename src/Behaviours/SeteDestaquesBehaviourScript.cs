/*
 * Shows highlight images over reels that report a 7. Start fills a fixed pool of nine hidden
 * copies of the prefab under this RectTransform and subscribes to the machine's static events.
 * Each found 7 activates one free image at that reel's position, and switching the machine on
 * hides them all. One instance is kept through a static field, and any later copy removes itself
 * in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Behaviours
{
	public class SeteDestaquesBehaviourScript : MonoBehaviour
    {

        private static SeteDestaquesBehaviourScript instancia;
        [Header("Prefabs")]
        [SerializeField] private Image prefabDestaque;

        /// <summary>
        /// The pool is fixed at nine, so once all nine are active, further Exibir calls show
        /// nothing until Esconder runs.
        /// </summary>
        private Image[] destaquesPool = new Image[9];

        public static SeteDestaquesBehaviourScript Instancia()
        {
            return instancia;
        }

        void Awake()
        {
            if (instancia == null)
            {
                instancia = this;
            }
            else
            {
                // Destroying this component leaves its GameObject in place.
                Destroy(this);
            }
        }
        void Start()
        {
          
            CarregaPool();
            Basicos.MaquinaController.QuandoEncontrar7 += QuandoEncontrar7Handler;
			Basicos.MaquinaController.QuandoLigar += QuandoLigarHandler;
        }

		private void QuandoLigarHandler()
		{
			Esconder();
		}

		private void QuandoEncontrar7Handler(Basicos.RoletaController roleta)
        {
            Exibir(roleta.transform.position);
        }
        void OnDestroy()
        {
            // Removing the handlers keeps the static events from calling into a destroyed object.
            Basicos.MaquinaController.QuandoEncontrar7 -= QuandoEncontrar7Handler;
            Basicos.MaquinaController.QuandoLigar -= QuandoLigarHandler;
            Basicos.SessionInformation.Save(Basicos.SessionInformation.Instancia);
            // Only the registered instance clears the static field, so destroying a duplicate
            // leaves the live instance reachable.
            if (instancia == this)
            {
                instancia = null;
            }
        }

        public void Exibir(Vector3 posicao)
        {
            // The first inactive image is used. The reel's world position is copied, not its local
            // position.
            for (int i = 0; i < destaquesPool.Length; i++)
            {
                if (!destaquesPool[i].gameObject.activeSelf)
                {
                    destaquesPool[i].transform.position = posicao;
                    destaquesPool[i].gameObject.SetActive(true);
                    break;
                }
            }
        }

        internal void Esconder()
        {
            for (int i = 0; i < destaquesPool.Length; i++)
            {
                destaquesPool[i].gameObject.SetActive(false);
            }
        }

        private void CarregaPool()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            for (int i = 0; i < destaquesPool.Length; i++)
            {
                destaquesPool[i] = Instantiate<Image>(prefabDestaque);
                destaquesPool[i].rectTransform.SetParent(rectTransform);
                // SetParent keeps the world scale by default, so the local scale is reset to 1 to
                // match the parent's scaling.
                destaquesPool[i].rectTransform.localScale = new Vector3(1, 1, 1);
                destaquesPool[i].gameObject.SetActive(false);
            }
        }
    }
}
