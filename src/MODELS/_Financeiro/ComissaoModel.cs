/*
 * Pays commissions and finds the order items whose commission is still unpaid. PagaComissao asks
 * for confirmation, then writes one history row per selected item, all rows of one call sharing a
 * new group number. GetListItensComissaoAPagar runs a SQL query for items with a positive
 * commission and no history row yet. It then attaches each item's order, professional, service and
 * client from lists loaded once beforehand. Paying an item therefore removes it from the next
 * query result, because the query excludes items that already have a history row.
 */
using Core.DATABASE;
using Core.HELPERS;
using Core.UTIL;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Main.VIEWS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Main.MODELS._Financeiro
{
    public class ComissaoModel : Core.MVC.MODEL
    {
        private string TABELA = "thist_pagamentos_comissao";

        public ComissaoModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        internal bool PagaComissao(List<AuxItensComanda> pItensComanda)
        {
            // The group is read once, before the loop, so that every row of this batch gets the
            // same number. For example, with a current maximum of 7, each row written below gets
            // 8.
            var grupo = db.Max(this.TABELA, "grupo");
            var resp = Mensagem.PerguntaSimNao("Deseja realizar o pagamento dos itens selecionados?", "Pergunta");
            if (!resp)
                return false;
            // Unselected items are skipped. If nothing is selected, no row is written, but the
            // message is still shown and true is returned.
            foreach (var item in pItensComanda.Where(x => x.selecionado))
            {
                var hist = new HistPagamentoComissao();
                hist.profissional_id = item.profissional_id;
                hist.titens_comanda_id = item.id;
                hist.valor = item.valor_comissao;
                hist.data = DateTime.Today;
                hist.grupo = grupo + 1;
                this.MODEL_SalvaSemConfirmacao<HistPagamentoComissao>(hist);
            }

            Mensagem.Show("Comissões foram pagas!");
            return true;
        }

        internal List<AuxItensComanda> GetListItensComissaoAPagar(Profissional pProfissional, Servico pServico, DateTime pInicio, DateTime pFim)
        {
            // The progress window runs from 0 to 1 in steps of 0.1 and is closed at the end of the
            // method.
            var espera = new EsperaProcessoView(pValorAtual: 0, pValorUnidade: 0.1, pValorMaximo: 1);
            espera.Show();
            espera.Processando("Buscando Profissionais");

            // A cleared end picker arrives as DateTime.MinValue and is widened to MaxValue, which
            // formats as "9999-12-31" and so sets no upper limit. A cleared start stays MinValue,
            // which formats as "0001-01-01".
            if (pFim == DateTime.MinValue)
                pFim = DateTime.MaxValue;

            var sqlBuilder = new System.Text.StringBuilder();
            sqlBuilder.Append($"SELECT {DataBaseAdapter.GetCamposSelectDaClass<ItensComanda>("titens_comanda")}");
            // The NOT EXISTS clause matches on both item id and professional id. An item counts as
            // paid only if its history row is for the same professional the item holds now.
            sqlBuilder.Append(@" FROM tcomandas, titens_comanda 
                         WHERE tcomandas.id = titens_comanda.comanda_id
                           AND  titens_comanda.valor_comissao > 0
                           AND NOT EXISTS (SELECT 1 FROM thist_pagamentos_comissao 
                                            WHERE titens_comanda_id = titens_comanda.id
                                              AND profissional_id   = titens_comanda.profissional_id)");

            if (pProfissional != null)
            {
                sqlBuilder.Append(" AND titens_comanda.profissional_id = " + pProfissional.id);
            }
            if (pServico != null)
            {
                sqlBuilder.Append(" AND titens_comanda.servico_id = " + pServico.id);
            }

            // Dates are compared as yyyy-MM-dd text with an inclusive BETWEEN, so items on both
            // end days are returned.
            sqlBuilder.Append($" AND titens_comanda.data_movimento BETWEEN '{pInicio.ToString("yyyy-MM-dd")}' AND '{pFim.ToString("yyyy-MM-dd")}' ");

            var listaItens = new List<AuxItensComanda>();
            // Professionals, services, clients and orders are loaded once here and then matched in
            // memory, which avoids one query per item.
            var profissionais = new ProfissionalModel().GetAll(false) as List<Profissional>;
            var servicos = new ServicoModel().GetAll() as List<Servico>;
            espera.Processando("Buscando Itens");

            // Times the SQL step under the "Performance_Comissao" code; ExibirDebugs below shows
            // the timings after the window closes.
            var debugger = new DebugHelper(CodDebug: "Performance_Comissao");
            debugger.TempoEvento();
            debugger.TempoEvento("Select Sql ", true);
            var clientes = new ClienteModel().BuscaAllClientes();
            var comandas = new ComandaModel().GetListComandas(pInicio, pFim) as List<Comanda>;
            foreach (var item in db.SelectFromSql<ItensComanda>(sqlBuilder.ToString()))
            {
                var it = new AuxItensComanda();
                ObjetoHelper.SetBase<AuxItensComanda>(ref it, item, typeof(ItensComanda));

                // The orders loaded above are the plain ones issued in pInicio..pFim; an item of a
                // package, or of an order issued outside that range, is looked up by its id.
                it.comanda = comandas.Where(x => x.id == it.comanda_id).FirstOrDefault() ?? new ComandaModel().GetComandaById(it.comanda_id);

                // An id of 0 means the item has no professional, so the property stays unset. An
                // id with no match in the list yields null from FirstOrDefault.
                if (it.profissional_id != 0)
                {
                    it.profissional = profissionais.Where(x => x.id == it.profissional_id).FirstOrDefault();
                }

                if (it.servico_id != 0)
                {
                    it.servico = servicos.Where(x => x.id == it.servico_id).FirstOrDefault();
                }

                if (it.comanda.cliente_id != 0)
                {
                    it.cliente = clientes.Where(x => x.id == it.comanda.cliente_id).FirstOrDefault();
                }

                // Every returned item starts selected, so paying without changes pays the whole
                // list.
                it.selecionado = true;

                listaItens.Add(it);
            }
            espera.Close();
            debugger.ExibirDebugs();

            return listaItens;

        }

        /// <summary>
        /// Delegates to ComandaModel.GetListItensComanda with the same filters and null as the last
        /// argument; no commission-specific filtering happens here.
        /// </summary>
        internal IEnumerable GetItensAPagarComissao(Profissional pProfissional, Servico pServico, DateTime pInicio, DateTime pFim)
        {
            var comandaModel = new ComandaModel();
            return comandaModel.GetListItensComanda(pProfissional, pServico, pInicio, pFim, null);
        }
    }
}
