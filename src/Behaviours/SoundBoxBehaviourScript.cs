/*
 * Plays the slot scene's sound effects through a single AudioSource. Awake keeps the first
 * instance as the one Instancia returns and destroys the script on any later copy. Each Tocar
 * method sets its clip on the source and plays it, cutting off whatever was playing; Parar stops
 * the source.
 */
using UnityEngine;

namespace Behaviours
{
    /// <summary>
    /// The scene's one sound box: each Tocar plays its clip on the AudioSource, Parar stops it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundBoxBehaviourScript : GameBehaviourScript
    {
        [Header("Sons")]
        [SerializeField] private AudioClip aposta;
        [SerializeField] private AudioClip virarCarta;
        [SerializeField] private AudioClip erroDobra;
        [SerializeField] private AudioClip acertoDobra;
        [SerializeField] private AudioClip pegandoMoedas;
        [SerializeField] private AudioClip combinacaoEncontrada;

        private AudioSource audioSource;
        /// <summary>
        /// Null until the first Awake; stays on that first instance afterwards.
        /// </summary>
        private static SoundBoxBehaviourScript instancia;

        public static SoundBoxBehaviourScript Instancia()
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
                // Destroy(this) removes only this component, not its GameObject, and the next line
                // still runs in this Awake.
                Destroy(this);
            }
            audioSource = GetComponent<AudioSource>();
        }

        public void TocarAposta()
        {
            Tocar(aposta);
        }

        public void TocarVirarCarta()
        {
            Tocar(virarCarta);
        }

        public void TocarErroDobra()
        {
            Tocar(erroDobra);
        }

        public void TocarAcertoDobra()
        {
            Tocar(acertoDobra);
        }

        public void TocarPegandoMoedas()
        {
            Tocar(pegandoMoedas);
        }

        public void TocarCombinacaoEncontrada()
        {
            Tocar(combinacaoEncontrada);
        }

        public void Parar()
        {
            audioSource.Stop();
        }

        private void Tocar(AudioClip clip)
        {
            // Setting the clip and then calling Play starts it from the beginning, even if the
            // same clip was already playing.
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
