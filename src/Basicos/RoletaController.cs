/*
 * Abstract base for a reel that derived classes spin and stop. Girar stops any running spin
 * coroutine, marks the reel active, calls Misturar, raises QuandoGirar and starts Ligar as a
 * coroutine. Parar stops that coroutine, has the required animation component stop at the given
 * speed, calls Desligar and raises QuandoParar. Both events are static and shared by all reels, so
 * each listener receives the reel as its argument. On Awake each reel caches its animator and
 * subscribes to MaquinaController.QuandoEncontrar7, and it unsubscribes in OnDestroy.
 */
using System;
using System.Collections;
using Behaviours;
using UnityEngine;

namespace Basicos
{
		[RequireComponent(typeof(RoletaAnimacaoBehaviourScript))]
		public abstract class RoletaController: GameBehaviourScript, IRoleta
		{
				protected Peca pecaSelecionada;
				private Coroutine _giroCoroutine;

				protected RoletaAnimacaoBehaviourScript _roletaAnimator;

				/// <summary>
				/// One subscription hears every reel, and OnDestroy raises this event as well as
				/// Parar.
				/// </summary>
				public static event Action<RoletaController> QuandoParar;
				public static event Action<RoletaController> QuandoGirar;

				public bool EstaPreparada { get; protected set;}
				/// <summary>
				/// Starts as Tipo.NULO until a value is assigned through TipoPreSelecionado.
				/// </summary>
				protected Tipo _tipoPreSelecionado = Tipo.NULO;

				public Tipo TipoPreSelecionado
				{
						get{ return _tipoPreSelecionado;}
						set{ _tipoPreSelecionado = value;}
				}

				public Peca PecaSelecionada
				{
						get { return pecaSelecionada;}
						private set { pecaSelecionada = value;}
				}

				public bool Ativa { get; protected set; }

				public RoletaAnimacaoBehaviourScript AnimacaoController
				{
						get { return _roletaAnimator;}
						private set { _roletaAnimator = value;}
				}

				protected abstract IEnumerator Ligar();

				protected abstract void Desligar();

				protected abstract void Misturar();

				private void Awake()
				{
						CapturarComponentes();
						// Every instance adds the same static handler, so the handler runs once
						// for each subscribed reel whenever the event fires.
						MaquinaController.QuandoEncontrar7 += QuandoEncontrar7Handler;
				}

				private void OnDestroy()
				{
						if (QuandoParar != null)
						{
								QuandoParar(this);
						}

						MaquinaController.QuandoEncontrar7 -= QuandoEncontrar7Handler;
				}

				protected void CapturarComponentes()
				{
						_roletaAnimator = GetComponent<RoletaAnimacaoBehaviourScript>();
				}

				public void Girar()
				{
						PararCoroutine();
						Ativa = true;
						Misturar();

						if (QuandoGirar != null)
						{
								QuandoGirar(this);
						}

						// The handle is kept so PararCoroutine can stop exactly this coroutine
						// later.
						_giroCoroutine = StartCoroutine(Ligar());
				}

				public void Parar()
				{
						// Uses a default speed of 0.8, which is passed on to the animator.
						Parar(.8f);
				}

				public void Parar(float velocidade)
				{
						PararCoroutine();
						Ativa = false;
						_roletaAnimator.Parar(velocidade);
						Desligar();

						if (QuandoParar != null)
						{
								QuandoParar(this);
						}

						// This is cleared after the listeners have run, so a QuandoParar handler
						// still sees the earlier value.
						EstaPreparada = false;
				}

				private void PararCoroutine()
				{
						// Null until Girar has started a spin at least once.
						if (_giroCoroutine != null)
						{
								StopCoroutine(_giroCoroutine);
						}
				}

				private static void QuandoEncontrar7Handler(RoletaController roleta)
				{
						// Only a reel whose selected piece is a triple seven starts that
						// animation.
						if (roleta.PecaSelecionada.tipo == Tipo.TRIPLO_SETE)
						{
								roleta._roletaAnimator.AtivarTriploSete();
						}
				}

				internal abstract void AtivarModoGratis(bool ativar);

				internal abstract void PrepararPreResultado();
		}
}
