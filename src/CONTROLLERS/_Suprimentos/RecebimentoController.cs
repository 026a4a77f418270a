/*
 * Holds one goods receipt (`recebimento`) with its list of stock movements and drives creating,
 * filling, validating, saving, reloading and deleting it through `EstoqueModel`. `Novo` must run
 * first, or `recebimento` must be assigned from outside, because every other method reads
 * `recebimento` and its movement list. Items and suppliers are picked in a `ListaParaSelecaoView`
 * dialog. `Salva` checks the header, then the list as a whole, then each movement, and persists
 * only when all three pass.
 */
using System.Collections.Generic;
using System.Linq;
using Core.MVC;
using Main.VIEWS;
using Main.OBJETOS;
using Main.MODELS._Suprimentos;
using Main.MODELS._Cadastros;
using Core.HELPERS;

namespace Main.CONTROLLERS._Suprimentos
{
    public class RecebimentoController : CONTROLLER
    {
        #region Propriedades Públicas

        /// <summary>
        /// The record being edited; it is replaced by `Novo` and by `RecebimentoRefresh`.
        /// </summary>
        public Recebimento recebimento { get; set; }

        #endregion

        #region Instancia model

        private EstoqueModel model = new EstoqueModel();

        #endregion

        #region Metodos

        internal void Novo()
        {
            recebimento = new Recebimento();
            // The model supplies the next receipt code, so a new record gets its number before it
            // is saved.
            recebimento.codigo = model.GetProximoCodigoRecebimento();
            // The list starts empty so `AdicionaItem` and the validation can use it without a null
            // check.
            recebimento.obj_ListMovimentos = new List<MovimentoEstoque>();

            CONTROLLER_PropriedadeAlterada("");
            CONTROLLER_SetAlteracaoCommitada();
        }

        internal void AdicionaItem()
        {
            ListaParaSelecaoView listaSelecao = new ListaParaSelecaoView();

            // Only active items are offered; a cancelled choice or a non-Item result becomes null
            // through the `as` cast.
            Item item = listaSelecao.ShowLista<Item>(new ItemModel(), new[] { "codigo", "descricao", "preco_unitario" }, pWhere:"ativo=1") as Item;

            if (item == null)
                return;

            // Every added line is an entry movement ("E"), priced by default at the item's unit
            // price; its quantity stays at its default until edited.
            recebimento.obj_ListMovimentos.Add(new MovimentoEstoque() { obj_Item = item, tipo = "E", valor_unitario =  item.preco_unitario });

            CONTROLLER_PropriedadeAlterada("");
        }

        internal void Salva()
        {
            // Because of the short-circuit, the list checks run only when the header validation
            // passes.
            if (Core.HELPERS.Mensagem.ValidacaoObjeto(recebimento.ValidaObjeto()) && validaRegistroRecebimento())
            {
                // Takes the first movement whose validation returns a message; a null message
                // means the movement is valid.
                MovimentoEstoque erro = recebimento.obj_ListMovimentos.Where(x => x.ValidaObjeto() != null).FirstOrDefault();

                if (erro == null)
                {
                    var id = model.SalvaRecebimento(recebimento, recebimento.obj_ListMovimentos);

                    // An id of 0 is treated as a failed save, so the record keeps its previous id.
                    if (id != 0)
                        recebimento.id = id;
                }
                else
                {
                    Core.HELPERS.Mensagem.ValidacaoObjeto(erro.ValidaObjeto());
                }
            }
        }

        /// <summary>
        /// Shows a message and returns false for an empty list, or at the first movement with
        /// quantity 0.
        /// </summary>
        internal bool validaRegistroRecebimento()
        {
            if (recebimento.obj_ListMovimentos.Count == 0 )
            {
                Mensagem.Show("Insira ao menos um pItem."); 

                return false;
            }                

            if (recebimento.obj_ListMovimentos != null)
                foreach (var movimento in recebimento.obj_ListMovimentos)
                    if (movimento.quantidade == 0)
                    {
                        Mensagem.Show("Não é permitido realizar movimentos com a quantidade igual a 0(zero). Favor verificar.");
                        return false;
                    }


            return true;
        }

        internal void SelecionaFornecedor()
        {
            ListaParaSelecaoView listaSelecao = new ListaParaSelecaoView();

            Fornecedor fornecedor = listaSelecao.ShowLista<Fornecedor>(new FornecedorModel(), new string[] { "codigo", "nome" })  as Fornecedor;

            // A null result, from a cancelled choice or from the cast, replaces any supplier
            // already set.
            recebimento.obj_Fornecedor = fornecedor;

            CONTROLLER_PropriedadeAlterada("");
        }

        internal void RecebimentoRefresh()
        {
            // Replaces the whole object with the stored version, so unsaved edits are dropped.
            if(recebimento != null)
            recebimento = model.GetRecebimentoById(recebimento.id);
        }

        internal bool ApagarRecebimento()
        {
            // Deletes only after the user confirms; otherwise it returns false without calling the
            // model.
            if (Core.HELPERS.Mensagem.ConfirmaDelete("", "Confirmação"))
                return model.DeletaRecebimento(recebimento);
            else
                return false;
        }
        
        #endregion
    }
}
