/*
 * Controller for professions that adds nothing to the base CONTROLLER class.
 */
using Core.MVC;
using Main.MODELS;
using Main.MODELS._Cadastros;
using Main.OBJETOS;
using System.Windows;
using Core.HELPERS;


namespace Main.CONTROLLERS
{
    public class ProfissaoController : CONTROLLER
    {
        public ProfissaoController()
        {
        }
    }
}
