/*
 * Manages client records in tclientes and per-client visit statistics in testatisticas_cliente.
 * Lookups go by code, id or filter. Salvar and Deletar() act on the cliente field set through
 * SetCliente. Deletar(Cliente) refuses removal when the record is the code 1 client or is still
 * linked to comandas or schedules. AtualizaEstatisticas keeps one statistics row per client,
 * holding its last comanda, visit time and amount spent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Core.DATABASE;
using Core.MVC;
using Core.HELPERS;
using Main.OBJETOS;

namespace Main.MODELS._Cadastros
{
    public class ClienteModel : MODEL
    {
        String TABELA = "tclientes";
        String TB_ESTATISTICA = "testatisticas_cliente";

        public Cliente cliente = new Cliente();

        public ClienteModel() {
            MODEL_SetTabela(TABELA);
        }

        public List<Cliente> BuscaAllClientes()
        {
            return MODEL_GetAll<Cliente>();
        }

        public List<Cliente> BuscaClientes(Cliente pFiltroCliente)
        {
            if (pFiltroCliente == null)
            {
                return BuscaAllClientes();
            }
            else {
                return MODEL_GetList<Cliente>(pFiltroCliente);
            }         
        }

        public List<Cliente> BuscaGeralClientes(String pFiltroCliente)
        {
            if (String.IsNullOrEmpty(pFiltroCliente))
            {
                return BuscaAllClientes();
            }
            else
            {
                return MODEL_GetList<Cliente>(pFiltroCliente);
            }
        }

        public void SetCliente(Cliente pCliente)
        {
            cliente = pCliente;
        }

        /// <summary>
        /// Pipe-delimited field names handed to MODEL_SalvaUnico when saving.
        /// </summary>
        public String camposObrigatorios = "|nome|email|telefone|sexo|";

        public Boolean Salvar()
        {
            // Returns whatever MODEL_SalvaUnico reports for the cliente field.
            if (MODEL_SalvaUnico(cliente, camposObrigatorios))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Deletar()
        {
            db.Delete(TABELA,"id = "+cliente.id);
        }

        public Cliente GetClienteByCodigo(long pClienteCodigo)
        {
            // The code is formatted straight into the condition: 42 gives "codigo = 42".
            return MODEL_Get<Cliente>(String.Format("codigo = {0}", pClienteCodigo));
        }

        public Cliente GetClienteById(Int64 pClienteId)
        {
            return MODEL_Get<Cliente>(String.Format("id = {0}", pClienteId));
        }

        internal Int64 GetProximoCodigo()
        {
            return db.GetProximo("codigo", TABELA, null);
        }

        internal EstatisticaCliente GetEstatistica(long pClienteId)
        {
            return db.SelectOneRow<EstatisticaCliente>(TB_ESTATISTICA, "*", "cliente_id = " + pClienteId);
        }

        public void AtualizaEstatisticas(long pClienteId, long pComandaId, double valor)
        {
            EstatisticaCliente est = GetEstatistica(pClienteId);
            // With no statistics row yet, a row holding only cliente_id is inserted first, so the
            // save that follows, keyed on cliente_id, finds a row for this client.
            if(est == null){
                est = new EstatisticaCliente { cliente_id = pClienteId };
                db.Insert(TB_ESTATISTICA, "cliente_id", pClienteId.ToString());
            }
            est.ultima_comanda_id = pComandaId;
            est.ultima_visita = DateTime.Now;
            // Each call overwrites the three values; nothing accumulates across visits.
            est.ultimo_valor_gasto = valor;
            MODEL_SalvaSemConfirmacao(TB_ESTATISTICA, est, "cliente_id");
        }

        internal void Deletar(Cliente pCliente)
        {
            // Checks run in order, and the first match shows its message and stops. A client with
            // both comandas and schedules therefore only sees the comandas message.
            if (pCliente.codigo == 1)
            {
                Mensagem.Show("Cliente Genérico não pode ser excluído.");
            }
            else if (db.ForeignKey(pCliente.id, "tcomandas", "cliente_id"))
            {
                Mensagem.Show("Cliente não pode ser excluído, pois existem registros em uma ou mais comandas.");
            }
            else if (db.ForeignKey(pCliente.id, "thorarios", "cliente_id"))
            {
                Mensagem.Show("Cliente não pode ser excluído, pois existem horarios registrados.");
            }
            else
            {
                MODEL_Deleta(pCliente);
            }
        }

        internal Cliente ListaSelecao(string pColunas, string pFiltro = null, string pWhere = null, string pOrderBy = null)
        {
            // pColunas is a comma-separated column list such as "codigo,nome". The selected row
            // comes back as a Cliente, or null when the result is not one.
            String[] colunas = pColunas.Split(',');
            VIEWS.ListaParaSelecaoView listaSelecao = new VIEWS.ListaParaSelecaoView();
            return listaSelecao.ShowLista<Cliente>(new ClienteModel(), colunas, pFiltro, pWhere, pOrderBy) as Cliente;
        }
    }
}
