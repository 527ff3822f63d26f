/*
 * Base behaviour that provides coroutines to blink a GameObject, hiding it and then showing it for
 * half a second each.
 */
using System.Collections;
using Behaviours;
using UnityEngine;

namespace Basicos
{
		public class UIController : GameBehaviourScript
		{
				protected IEnumerator Piscar(GameObject obj, int vezes)
				{
						for (int i = 0; i < vezes; i++)
						{
								// Each blink takes one second, so vezes = 3 lasts about three
								// seconds. A value of zero or less ends at once.
								yield return Piscar(obj);
						}
				}

				protected IEnumerator Piscar(GameObject obj)
				{
						obj.SetActive(false);
						yield return new WaitForSeconds(.5f);
						obj.SetActive(true);
						yield return new WaitForSeconds(.5f);
				}
		}
}
