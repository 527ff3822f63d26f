/*
 * Runs the diamond bonus round as a coroutine over a grid of reels through a single, lazily
 * created instance. Inicializar blocks input and plays the dog animation on every reel, first at
 * double speed and then at normal speed, before pausing all reels. It then visits each reel, with
 * x varying fastest inside each y, and randomly reveals a dog with or without a diamond until the
 * target is reached. Finally it re-enables input and reports the count through
 * QuandoTerminarOBonus.
 */
using System;
using System.Collections;
using Basicos;
using Behaviours;
using UnityEngine;

namespace Helpers
{
		sealed class BonusDiamanteHelper
		{
				/// <summary>
				/// This is a public static field, not an event, so any code can assign or invoke
				/// it. It receives the number of diamonds found.
				/// </summary>
				public static Action<int> QuandoTerminarOBonus;
				public int QuantidadeDiamantesEncontrados { get; private set; }
				private RoletaController[,] roletas;
				private static BonusDiamanteHelper instance;

				BonusDiamanteHelper()
				{
				}

				/// <summary>
				/// Creates the instance on the first call and returns that same instance
				/// afterwards, and the private constructor prevents other instances.
				/// </summary>
				public static BonusDiamanteHelper Instancia()
				{
						if (instance == null)
						{
								instance = new BonusDiamanteHelper();
						}

						return instance;
				}

				public IEnumerator Inicializar(RoletaController[,] roletas, int qtdDiamantes = 0)
				{
						this.roletas = roletas;

						GameControllerBehaviourScript.PararInputs();

						// When the requested count is zero or less, a random target from 1 to 5 is
						// chosen, because the integer Random.Range excludes its upper bound.
						int numDiamantes = qtdDiamantes > 0 ? qtdDiamantes : UnityEngine.Random.Range(1, 6);

						Ativar(2f);

						// Realtime waits keep this timing independent of Time.timeScale.
						yield return new WaitForSecondsRealtime(1);

						Ativar(1);

						yield return new WaitForSecondsRealtime(4.6f);

						PararAnimacao();
						int yLength = roletas.GetLength(1);
						int xLength = roletas.GetLength(0);
						QuantidadeDiamantesEncontrados = 0;
						// Only misses lower this count. Once it falls to numDiamantes, every later
						// reel gets a diamond while diamonds remain to be found. For example, with
						// a 3x3 grid and 5 diamonds, all reels after the fourth miss are forced to
						// hold one.
						int roletasParaPercorrer = xLength * yLength;

						for (int y = 0; y < yLength; y++)
						{
								for (int x = 0; x < xLength; x++)
								{
										int faltamEncontrar = numDiamantes - QuantidadeDiamantesEncontrados;
										// rand runs from 1 to 10, so rand > 5 gives an unforced
										// reel a one-in-two chance of holding a diamond.
										int rand = UnityEngine.Random.Range(0, 10) + 1;
										if (faltamEncontrar > 0 && (rand > 5 || numDiamantes >= roletasParaPercorrer))
										{
												QuantidadeDiamantesEncontrados++;
												roletas[x, y].AnimacaoController.AtivarDogComDiamente();
												yield return new WaitForSecondsRealtime(3);
										}
										else
										{
												roletas[x, y].AnimacaoController.AtivarDogSemDiamante();
												yield return new WaitForSecondsRealtime(3);
												// Only reels without a diamond are paused after
												// their reveal, and diamond reels keep animating.
												roletas[x, y].AnimacaoController.Pause();
												roletasParaPercorrer--;
										}
								}
						}

						yield return new WaitForSecondsRealtime(.3f);

						GameControllerBehaviourScript.AtivarInputs();

						if (QuandoTerminarOBonus != null)
						{
								QuandoTerminarOBonus(QuantidadeDiamantesEncontrados);
						}
				}

				private void Ativar(float velocidade = 1)
				{
						int yLength = roletas.GetLength(1);
						int xLength = roletas.GetLength(0);

						for (int y = 0; y < yLength; y++)
						{
								for (int x = 0; x < xLength; x++)
								{
										roletas[x, y].AnimacaoController.AtivarDogAnimation(velocidade);
								}
						}
				}

				private void ResetarRoletas()
				{
						int yLength = roletas.GetLength(1);
						int xLength = roletas.GetLength(0);

						for (int y = 0; y < yLength; y++)
						{
								for (int x = 0; x < xLength; x++)
								{
										roletas[x, y].AnimacaoController.Resetar();
								}
						}
				}

				private void PararAnimacao()
				{
						int yLength = roletas.GetLength(1);
						int xLength = roletas.GetLength(0);

						for (int y = 0; y < yLength; y++)
						{
								for (int x = 0; x < xLength; x++)
								{
										roletas[x, y].AnimacaoController.Pause();
								}
						}
				}
		}
}
