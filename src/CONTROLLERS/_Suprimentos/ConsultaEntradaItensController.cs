/*
 * Keeps the filters of a goods-receipt query (supplier, code and document-number ranges, entry
 * date window) and its result list. ListRecebimentosRefresh passes every filter to EstoqueModel,
 * replaces the list and raises a property change.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;
using Main;
using Main.MODELS._Suprimentos;

namespace Main.CONTROLLERS._Suprimentos
{
    public class ConsultaEntradaItensController : CONTROLLER
    {
        public Fornecedor fornecedor { get; set; }
        public string intervaloCodigosRecebimento { get; set; }
        public string intervaloNumerosDocumentos { get; set; }
        public DateTime DataEntradaIni { get; set; }
        public DateTime DataEntradaFim { get; set; }
        public List<Recebimento> listRecebimentos { get; set; }
        public ConsultaEntradaItensController() {
            // The end date keeps its default value, which is also DateTime.MinValue.
            this.DataEntradaIni = DateTime.MinValue;
        }
        EstoqueModel model = new EstoqueModel();

        public void ListRecebimentosRefresh()
        {
            listRecebimentos = model.GetListRecebimentos(intervaloCodigosRecebimento, intervaloNumerosDocumentos,
                fornecedor, DataEntradaIni, DataEntradaFim);
            CONTROLLER_PropriedadeAlterada("");
        }
    }
}
