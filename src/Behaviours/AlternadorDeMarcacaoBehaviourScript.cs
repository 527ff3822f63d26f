/*
 * Blinks between two UI containers: a coroutine shows the line container and hides the
 * highlight-slot container, then swaps them, every 0.7 seconds. Parar stops the loop and leaves
 * both visible, and a static instance gives other code access to the first component that wakes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Behaviours
{
    public class AlternadorDeMarcacaoBehaviourScript : GameBehaviourScript
    {
        public GameObject LinhasContainer;
        public GameObject SlotDestaqueContainer;
        static AlternadorDeMarcacaoBehaviourScript instancia;
        public static AlternadorDeMarcacaoBehaviourScript Instancia
        {
            //Singleton
            get
            {
                return instancia;
            }
        }
        /// <summary>
        /// A second instance destroys only this component, not its GameObject, so the first one
        /// stays in Instancia.
        /// </summary>
        void Awake()
        {
            //singleton
            if (instancia == null)
            {
                instancia = this;
            }
            else
            {
                Destroy(this);
            }
        }
        public void Alternar()
        {
            StartCoroutine(Animar());
        }
        public void Parar()
        {
            // Both containers are shown before the coroutines stop, so stopping mid-cycle never
            // leaves one of them hidden.
            LinhasContainer.SetActive(true);
            SlotDestaqueContainer.SetActive(true);
            StopAllCoroutines();
        }
        IEnumerator Animar()
        {
            // One full cycle takes 1.4 seconds, and the loop only ends through StopAllCoroutines.
            while (true)
            {
                LinhasContainer.SetActive(true);
                SlotDestaqueContainer.SetActive(false);
                yield return new WaitForSeconds(.7f);
                LinhasContainer.SetActive(false);
                SlotDestaqueContainer.SetActive(true);
                yield return new WaitForSeconds(.7f);
            }
        }
    }
}
