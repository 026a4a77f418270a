/*
 * Stores service packages, their service items and the packages held by each customer. Before a
 * package is saved, a new one is checked against existing codes and then validated. Items are
 * saved as one list scoped to a single package id.
 */
using System.Collections.Generic;
using System.Linq;
using Core.DATABASE;
using Core.HELPERS;
using Core.MVC;
using Main.OBJETOS;

namespace Main.MODELS._Servicos
{
    public class PacoteModel : MODEL
    {
        string TABELA = "tpacotes";
        string TB_ITENS_PACOTE = "titens_pacote";
        string TB_PACOTE_CLIENTE = "tpacotes_cliente";

        ServicoModel servicoModel = new ServicoModel();

        public PacoteModel()
        {
            this.MODEL_SetTabela(this.TABELA);        
        }

        /// <summary>
        /// A null package gives an empty list. Every service is loaded once, and each item gets the
        /// service whose id matches its servico_id; an item with no match keeps obj_Servico null.
        /// </summary>
        internal List<ItemPacote> GetItensDoPacote(Pacote pacote)
        {
            List<ItemPacote> list = new List<ItemPacote>();
            if (pacote != null)
            {
                list = this.MODEL_GetListWhere<ItemPacote>(this.TB_ITENS_PACOTE, "pacote_id = " + pacote.id);
                var listServicos = servicoModel.GetAll() as List<Servico>;

                for (int i = 0; i < list.Count; i++)
                {
                    var item = list[i];
                    item.obj_Servico = listServicos.Where(x => x.id == list[i].servico_id).FirstOrDefault();
                }
            }
            return list;
        }

        public void SalvaItensPacote(List<ItemPacote> pItensPacote, Pacote pPacote)
        {
            // The where clause scopes the list update to the rows of this package.
            this.MODEL_AtualizaListaSemConfirmacao_Return<ItemPacote>(this.TB_ITENS_PACOTE, pItensPacote, "pacote_id = " + pPacote.id);
        }

        internal void DeletaPacote(Pacote pPacote)
        {
            this.MODEL_Deleta(pPacote);
        }

        internal bool SalvaPacote(Pacote refPacote)
        {
            Pacote pacote = this.GetPacoteByCodigo(refPacote.codigo);
            // Only a new package (id 0) is checked, and it is rejected when a package with the
            // same codigo is found (non-zero codigo). Edits to a saved package skip this check.
            if(refPacote.id == 0 && pacote.codigo != 0)
            {
                Mensagem.Show("Este código já esta sendo utilizado.");
                return false;
            }
            // && short-circuits, so the save runs only when the validation call returns true.
            return Mensagem.ValidacaoObjeto(refPacote.ValidaObjeto()) && this.MODEL_Salva(refPacote);
        }

        internal Pacote GetPacoteByCodigo(long pCodigo)
        {
            return this.MODEL_Get<Pacote>("codigo = " + pCodigo);
        }

        internal List<ItensPacoteCliente> GetItensPacoteCliente(Cliente cliente)
        {
            return new List<ItensPacoteCliente>();
        }

        internal long GetProximoNumero(Cliente pCliente)
        {
            // Numbers are counted per customer. A null customer gives 0 and runs no query.
            if(pCliente != null)
            {
                return db.GetProximo("numero", "tpacotes_cliente", "cliente_id = " + pCliente.id);
            }
            return 0;
        }

        internal List<PacoteCliente> GetPacotesCliente(Cliente pCliente)
        {
            string where = "cliente_id=" + pCliente.id;
            return db.Select<PacoteCliente>(TB_PACOTE_CLIENTE, null, where, null);
        }
    }
}
