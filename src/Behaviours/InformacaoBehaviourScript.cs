/*
 * Plays a timed information slideshow. Iniciar shows the first step, and before revealing each
 * further step it runs IniciarDog: a 3-second wait, then the dog animation shown for 7.5 seconds
 * and hidden. After the last step it waits intervalo seconds and returns the animator to Idle. The
 * first instance is reachable through Instancia.
 */
using Basicos;
using UnityEngine;
using System.Collections;

namespace Behaviours
{
    public class InformacaoBehaviourScript: UIController
    {
        [Header("Etapas das informaçoes")]
        [SerializeField]
        private GameObject[] etapas;

        [SerializeField]
        private int intervalo;

        [SerializeField]
        private Animator DogAnimatorInfo;

        private WaitForSeconds _waitTime;
        private static InformacaoBehaviourScript instancia = null;

        internal static InformacaoBehaviourScript Instancia
        {
            get { return instancia; }
        }

        /// <summary>
        /// The first instance becomes the singleton; later ones destroy only this component, not
        /// their GameObject.
        /// </summary>
        void Awake()
        {
            if (instancia == null)
            {
                instancia = this;
            }
            else
            {
                Destroy(this);
            }
        }

        void Start()
        {
            _waitTime = new WaitForSeconds(7.5f);
        }

        /// <summary>
        /// With three steps there are two dog cycles of 10.5 seconds each, so about 21 seconds pass
        /// before the final wait of intervalo seconds. An empty etapas array throws at index 0.
        /// </summary>
        internal IEnumerator Iniciar()
        {
            Debug.Log("Iniciando");
            etapas[0].SetActive(true);
            for (int i = 1; i < etapas.Length; i++)
            {
                yield return IniciarDog();
                Debug.Log("Passando para o proximo");
                etapas[i-1].SetActive(false);
                etapas[i].SetActive(true);
            }
            Debug.Log("terminando");
            yield return new WaitForSeconds(intervalo);
            DogAnimatorInfo.Play("Idle");
        }

        internal IEnumerator IniciarDog()
        {
            yield return new WaitForSeconds(3f);
            DogAnimatorInfo.gameObject.SetActive(true);
            DogAnimatorInfo.Play("DogDiamante");
            yield return _waitTime;
            DogAnimatorInfo.Play("Idle");
            DogAnimatorInfo.gameObject.SetActive(false);
        }
    }
}
