using Core.MVC;
using Main.MODELS;
using Main.MODELS._Cadastros;
using Main.OBJETOS;
using System.Windows;
using Core.HELPERS;
using Core.Service;
using Core.STATICS;


namespace Main.CONTROLLERS
{
    public class ProfissaoController : CONTROLLER
    {
        public ProfissaoController()
        {
        }
    }
}
