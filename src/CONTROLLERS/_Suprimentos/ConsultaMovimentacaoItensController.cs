/*
 * Lets the user pick a stock item and a date range, then loads that item's stock movements with
 * opening, closing and current balances. SelecionaItem fills item from a selection list.
 * ExecutaPesquisa validates the inputs, queries the three balances and then refreshes the movement
 * list. That refresh writes a running balance into each movement, starting from estoqueInicial, so
 * the balances must be set before the list is rebuilt. Every step that changes state ends with a
 * change notification that passes an empty name.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using Main.CONTROLLERS._Suprimentos;
using Main.OBJETOS;
using Main.MODELS._Suprimentos;
using Main.VIEWS;
using Core.HELPERS;

namespace Main.CONTROLLERS._Suprimentos
{
    class ConsultaMovimentacaoItensController : CONTROLLER
    {
        public Item item { get; set; }
        public List<MovimentoEstoque> listMovimentosEstoque { get; set; }
        public Double estoqueAtual { get; set; }
        public Double estoqueInicial { get; set; }
        public Double estoqueFinal { get; set; }
        public DateTime dataMovimentoIni { get; set; }
        public DateTime dataMovimentoFim { get; set; }
        
        /// <summary>
        /// Each controller holds its own model instances and reuses them for every query.
        /// </summary>
        ItemModel itemModel = new ItemModel();
        EstoqueModel estoqueModel = new EstoqueModel();

        public void SelecionaItem()
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();

            // A cancelled or non-Item selection makes the "as" cast yield null, and the
            // notification below fires anyway.
            this.item = lista.ShowLista<Item>(
                itemModel,
                new string[] { "codigo", "descricao" },
                null,
                null,
                null,
                null) as Item;

            this.CONTROLLER_PropriedadeAlterada("");
        }

        /// <summary>
        /// The three balances come from separate queries. The opening balance counts only the
        /// movements before the initial date, so the list's running balance ends at the end-date
        /// balance.
        /// </summary>
        public void ExecutaPesquisa()
        {
            if (this.ValidaPesquisa())
            {
                // An unset start date (MinValue) gives an opening balance of 0, which also avoids
                // AddDays(-1) on MinValue, since that would throw ArgumentOutOfRangeException.
                estoqueInicial = dataMovimentoIni > DateTime.MinValue ? estoqueModel.GetSaldoItemEstqDataReferencia(item, dataMovimentoIni.AddDays(-1)) : 0;
                estoqueFinal = estoqueModel.GetSaldoItemEstqDataReferencia(item, dataMovimentoFim);
                estoqueAtual = estoqueModel.GetSaldoItemEstqDataReferencia(item, DateTime.Now);
                
                // This must run after estoqueInicial is assigned, because the running balance
                // starts from it.
                this.ListMovimentosEstoqueRefresh();
                this.CONTROLLER_PropriedadeAlterada("");
            }
        }

        internal void ListMovimentosEstoqueRefresh()
        {
            // With no item, the previous list is kept as it was, but the change is still
            // signalled.
            if (item != null)
            {
                listMovimentosEstoque = estoqueModel.GetListMovimentos(item, dataMovimentoIni, dataMovimentoFim);
                CalculaSaldosListMovimentos();
            }

            this.CONTROLLER_PropriedadeAlterada("");
        }

        internal void CalculaSaldosListMovimentos()
        {
            // Each quantity is rounded to three decimals and added as stored, and the sum replaces
            // valor_unitario. Example: an opening balance of 10 and quantities 5 and -3.1234 give
            // 15 and then 11.877.
            double saldo = estoqueInicial;
            foreach (MovimentoEstoque lanc in listMovimentosEstoque)
            {
                saldo += Math.Round(lanc.quantidade, 3);
                lanc.valor_unitario = saldo;
            }
        }

        internal bool ValidaPesquisa()
        {
            // The checks run in order and stop at the first failure, so bad dates with no item
            // show only the date message.
            if (dataMovimentoIni > dataMovimentoFim)
            {
                Mensagem.Show("A data inicial para a consulta não pode ser maior que a data final.");
                return false;
            }

            if (item == null)
            {
                Mensagem.Show("É necessário informar um item para a consulta.");
                return false;
            }

            return true;
        }

    }
}
