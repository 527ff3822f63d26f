/*
 * Drives a reel's Animator by playing named states and using the Animator speed as the play and
 * pause control, where 0 freezes and 1 is normal. Start caches the Animator, so any call before
 * Start would reach a null field.
 */
using UnityEngine;

namespace Behaviours
{
	[RequireComponent(typeof(Animator))]
	public class RoletaAnimacaoBehaviourScript : GameBehaviourScript, Basicos.IAnimationController
	{
		private Animator _animator;

		void Start()
		{
			_animator = GetComponent<Animator>();
		}

		public void Parar(float velocidade = 1)
		{
			_animator.speed = velocidade;
			_animator.Play("ParadaAnimation");
		}

		public void AtivarTriploSete()
		{
			_animator.speed = 1;
			_animator.Play("Triplo7Animation");
		}

		public void AtivarDogComDiamente()
		{
			Play();
			_animator.Play("DogComDiamenteAnimation", 0);
		}

		public void AtivarDogSemDiamante()
		{
			Play();
			_animator.Play("DogSemDiamanteAnimation", 0);
		}

        public void AtivarDogAnimation(float velocidade = 1)
        {
            Play(velocidade);
            _animator.Play("CachorrinhoAnimation", 0);
        }

		/// <summary>
		/// Only the speed changes and the current state keeps running, so Pause followed by Play
		/// resumes where it stopped.
		/// </summary>
		public void Play(float velocidade = 1)
		{
			_animator.speed = velocidade;
		}

		public void Pause()
		{
			_animator.speed = 0;
		}

		/// <summary>
		/// Speed goes back to 1 so that an earlier Pause does not freeze the transition fired by
		/// the trigger.
		/// </summary>
		public void Resetar()
		{
			_animator.SetTrigger("Idle");
			Play();
		}
	}
}
