/*
 * Passes commission requests to the commission model: it lists order items whose commission is
 * still to be paid for a professional, service and date range, and pays a chosen list of items.
 */
using System;
using System.Collections.Generic;
using Main.MODELS._Financeiro;
using Main.OBJETOS;

namespace Main.CONTROLLERS._Financeiro
{
    public class PagamentoComissaoController : Core.MVC.CONTROLLER
    {
        ComissaoModel model = new ComissaoModel();


        internal void PagaComissao(List<AuxItensComanda> pItensComanda)
        {
           model.PagaComissao(pItensComanda);
        }

        public List<OBJETOS.AuxItensComanda> GetComissoesAPagar(Profissional pProfissional, Servico pServico, DateTime pInicio, DateTime pFim)
        {
            return model.GetListItensComissaoAPagar(pProfissional, pServico, pInicio, pFim);
        }
    }
}
