/*
 * Records a stock consumption movement for one item and shows that item's current balance. Novo
 * prepares a blank movement of type "C" stamped with the current time. SalvaConsumo validates it,
 * copies the item's unit sale price into the movement, saves it through EstoqueModel and stores
 * the new id on success. When validation fails, the balance is reloaded so the screen shows
 * current stock.
 */
using System;
using Core.MVC;
using Main.MODELS._Suprimentos;
using Main.OBJETOS;
using Core.HELPERS;

namespace Main.CONTROLLERS._Suprimentos
{
    public class ConsumoEstoqueController:CONTROLLER
    {
        private EstoqueModel model = new EstoqueModel();

        public MovimentoEstoque movimento { get; set; }

        public Double saldoAtual { get; set; }

        public Double saldoCorreto { get; set; }

        public Item itemSelecionado { get; set; }

        internal void Novo()
        {
            movimento = new MovimentoEstoque() 
            {
                tipo = "C"            
            };
            itemSelecionado = new Item();
            movimento.data_movimento = DateTime.Now;
            CONTROLLER_PropriedadeAlterada("");
            CONTROLLER_SetAlteracaoCommitada();
            AtualizaSaldoAtual();
        }

        internal Boolean SalvaConsumo()
        {
            // A missing movement is replaced by an empty one of type "C", so ValidaConsumo reads
            // an object rather than null.
            if(movimento == null){
                movimento = new MovimentoEstoque(){tipo="C"};
            }
            if (ValidaConsumo())
            {
                movimento.valor_unitario = movimento.obj_Item.preco_unitario;
                Int64 ret = model.SalvaMovimento(movimento);
                if (ret != 0)
                {
                    movimento.id = ret;
                }
                // Returns true only when the save produced a non-zero id. A declined confirmation
                // also gives 0 and so returns false.
                return ret != 0;
            }
            else
            {
                AtualizaSaldoAtual();
                return false;
            }
        }

        internal bool ValidaConsumo()
        {
            if(movimento.obj_Item == null)
            {
                Mensagem.Show("Selecione um Item.");
                return false;
            }
            else if (movimento.quantidade == 0)
            {
                Mensagem.Show("A quantidade de consumo deve ser diferente de 0(zero).");
                return false;
            }
            else return true;
        }

        internal void AtualizaSaldoAtual()
        {
            saldoAtual = model.GetSaldoItem(movimento.obj_Item);
            CONTROLLER_PropriedadeAlterada("");
        }
    }
}
