using System;
using System.Collections.Generic;
using Basicos;

namespace Behaviours
{
    /// <summary>
    /// Follows the reels' spins and stops: tells once when the last spinning reel stops, and puts
    /// the reels it knows back to idle.
    /// </summary>
    public class RoletasHandlerScript
    {
        public static event Action QuandoTodasPararem;

        private static readonly List<RoletaController> roletas = new List<RoletaController>();
        private static readonly List<RoletaController> girando = new List<RoletaController>();

        /// <summary>
        /// Called at every Inicializar of the machine, so it removes before it subscribes.
        /// </summary>
        public static void Init()
        {
            RoletaController.QuandoGirar -= QuandoGirarHandler;
            RoletaController.QuandoGirar += QuandoGirarHandler;
            RoletaController.QuandoParar -= QuandoPararHandler;
            RoletaController.QuandoParar += QuandoPararHandler;
        }

        public static void ResetarRoletas()
        {
            // Reels of an ended scene are forgotten.
            roletas.RemoveAll(roleta => !roleta);
            foreach (var roleta in roletas)
            {
                roleta.AnimacaoController.Resetar();
            }
        }

        private static void QuandoGirarHandler(RoletaController roleta)
        {
            if (!roletas.Contains(roleta))
                roletas.Add(roleta);
            if (!girando.Contains(roleta))
                girando.Add(roleta);
        }

        private static void QuandoPararHandler(RoletaController roleta)
        {
            if (girando.Remove(roleta) && girando.Count == 0 && QuandoTodasPararem != null)
                QuandoTodasPararem();
        }
    }
}
