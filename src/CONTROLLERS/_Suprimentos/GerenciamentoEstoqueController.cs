/*
 * Lets the user pick a stock item from a selection list, then loads that item's balance as of the
 * current moment and its stock movements into bound properties and raises a change notification.
 */
using System;
using System.Collections.Generic;

using Core.OBJETOS;
using Core.MVC;

using Main.OBJETOS;
using Main.VIEWS;
using Main.MODELS._Suprimentos;

namespace Main.CONTROLLERS._Suprimentos
{
    public class GerenciamentoEstoqueController : CONTROLLER
    {
        private ItemModel itemModel = new ItemModel();
        private EstoqueModel estoqueModel = new EstoqueModel();

        public Item item { get; set; }
        public List<MovimentoEstoque> listMovimentosEstoque{ get; set; }
        public double estoqueAtual { get; set; }

        public void SelecionaItem()
        {
            ListaParaSelecaoView selecaoView = new ListaParaSelecaoView();
            this.item = selecaoView.ShowLista<Item>(itemModel, new string[] { "codigo", "descricao" }) as Item;

            this.ListMovimentosEstoqueRefresh();
        }

        internal void ListMovimentosEstoqueRefresh()
        {
            estoqueAtual = estoqueModel.GetSaldoItemEstqDataReferencia(item, DateTime.Now);

            // The movement list is only replaced when an item was chosen; if the selection
            // returned null, the previous list stays.
            if (this.item != null)
                this.listMovimentosEstoque = this.estoqueModel.GetListMovimentos(item);

            CONTROLLER_PropriedadeAlterada("");
        }
    }
}
