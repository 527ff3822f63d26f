/*
 * A machine controller that forwards each action to MaquinaController and adds one betting rule: a
 * press bets only while the total is under 400, plays a sound, and then bets once per betting
 * position.
 */
using Basicos;

namespace Behaviours
{
    public class MaquinaBehaviourScript : MaquinaController
    {
        public override void Ligar()
        {
            base.Ligar();
        }

        public override void Parar()
        {
            base.Parar();
        }

        public override void Parar(int coluna)
        {
            base.Parar(coluna);
        }

        public override void PegarMoedas()
        {
            base.PegarMoedas();
        }

        public override void Apostar()
        {
            // The limit is checked once per press, before the loop runs.
            if (ApostaTotal < 400)
            {
                SoundBoxBehaviourScript.Instancia().TocarAposta();
                for (int i = 0; i < PosicoesApostaEnumerator.Count(); i++)
                {
                    base.Apostar();
                }
            }
        }
    }
}
