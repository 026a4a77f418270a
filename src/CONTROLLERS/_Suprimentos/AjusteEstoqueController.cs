/*
 * Holds the state of a stock adjustment screen: the chosen item, its current balance as read from
 * EstoqueModel, and the balance the user says is correct. Saving validates, turns the difference
 * into one stock movement, entry or exit, and stores it through the model. On success Novo resets
 * everything, so the next adjustment starts from a blank movement dated now.
 */
using System;
using Main.OBJETOS;
using Main.MODELS._Suprimentos;
using Core.MVC;
using Main;
using Core.HELPERS;

namespace Main.CONTROLLERS._Suprimentos
{
    public class AjusteEstoqueController : CONTROLLER
    {
        public MovimentoEstoque movimento { get; set; }
        public double saldoAtual { get; set; }
        public double saldoCorreto { get; set; }
        public Item itemSelecionado { get; set; }
        EstoqueModel model = new EstoqueModel();

        internal void Novo()
        {
            movimento = new MovimentoEstoque();
            itemSelecionado = new Item();
            movimento.data_movimento = DateTime.Now;
            saldoAtual = saldoCorreto = 0;
            CONTROLLER_PropriedadeAlterada("");
            CONTROLLER_SetAlteracaoCommitada();
        }

        internal bool SalvaAjuste()
        {
            if (movimento == null) movimento = new MovimentoEstoque();
            if (ValidaAjuste())
            {
                movimento.item_id = itemSelecionado.id;
                movimento.valor_unitario = itemSelecionado.preco_unitario;
                // Quantity works out to saldoAtual minus saldoCorreto: current 10 and correct 7
                // give 3, an exit; current 4 and correct 9 give -5, an entry.
                movimento.quantidade = (saldoCorreto - saldoAtual) * -1;
                
                // When the two balances are equal, neither branch runs and tipo keeps whatever
                // value the movement already had.
                if(saldoAtual < saldoCorreto)
                {
                    movimento.tipo = "E";
                }
                else if(saldoCorreto < saldoAtual)
                {
                    movimento.tipo = "S";
                }
                long id =     model.SalvaMovimento(movimento);
                // A returned id of zero means nothing was saved, so the entered adjustment stays.
                if (id != 0) movimento.id = id;
                else return false;
                Novo();
                return true;
            }
            return false;
        }

        internal bool ValidaAjuste()
        {
            if (itemSelecionado == null || itemSelecionado.id == 0)
            {
                Mensagem.Show("É necessário informar um Item válido para a realização do movimento."); 
                return false;
            }
               
            // A correct balance of zero needs an explicit yes, since it empties the item's stock;
            // answering no aborts the save.
            if (saldoCorreto == 0 && !Mensagem.PerguntaSimNao("Deseja zerar o estoque deste Item?", "Pergunta")) return false;
            return true;
        }

        internal void AtualizaSaldoAtual()
        {
            // Needs itemSelecionado set first; the value read here is the balance that SalvaAjuste
            // measures the correction against.
            saldoAtual = model.GetSaldoItem(itemSelecionado);
            CONTROLLER_PropriedadeAlterada("");
        }
    }
}
