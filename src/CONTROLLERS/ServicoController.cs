/*
 * Controller for service records that passes each call straight to a single ServicoModel created
 * with it: listing, with the model's results cast to Servico, saving a whole list at once,
 * deleting one record and asking for the next code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.OBJETOS;
using Main.MODELS._Servicos;
using Core.MVC;
using Main;
using Core.HELPERS;

namespace Main.CONTROLLERS
{
    public class ServicoController : CONTROLLER
    {
        private ServicoModel model = new ServicoModel();

        public List<Servico> GetListServicos(string pBuscaGeral = null)
        {
            return model.GetList(pBuscaGeral).Cast<Servico>().ToList();
        }

        public bool SalvarServico(List<Servico> pListServicos)
        {
            model.SalvaLista(pListServicos);
            // The result is true whenever SalvaLista returns, so a failed save can only reach the
            // caller as an exception.
            return true;
        }

        public void DeletaServico(Servico pServ)
        {
            try
            {
                model.Deleta(pServ);
            }
            catch (Exception e)
            {
                // The delete error is shown to the user and swallowed, so the caller gets no sign
                // that the delete failed.
                Mensagem.DeleteFalho("", "Atenção", e);
            }
        }

        internal long GetProximoCodigo()
        {
            return model.GetProximoCodigo();
        }
    }
}
