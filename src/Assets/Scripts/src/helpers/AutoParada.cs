/*
 * Keeps prebuilt WaitForSeconds objects, created once in the constructor, so coroutines can yield
 * them without allocating a new wait each time.
 */
using System.Collections;
using Basicos;
using UnityEngine;

namespace Assets.Scripts.src.helpers
{
		public class AutoParada
		{
				private WaitForSeconds _wait2seconds;
				private WaitForSeconds _wait3seconds;
				private WaitForSeconds _waitMeioSecond;
				private WaitForSeconds _waitPonto2Seconds;

				public AutoParada()
				{
						_wait2seconds = new WaitForSeconds(2);
						_wait3seconds = new WaitForSeconds(3);
						_waitMeioSecond = new WaitForSeconds(.5f);
						_waitPonto2Seconds = new WaitForSeconds(.2f);
				}

				/// <summary>
				/// Yielded from a running coroutine, this suspends the caller for three seconds of
				/// scaled game time.
				/// </summary>
				public IEnumerator Parar()
				{
						yield return _wait3seconds;
				}
		}
}
