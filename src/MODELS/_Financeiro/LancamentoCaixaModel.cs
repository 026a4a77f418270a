/*
 * Reads and writes cash-flow entries: builds new entries with the next entry number and the
 * credit/debit flag of a movement type, searches them with a filter assembled from optional
 * criteria, and cancels, locks and totals them. An account transfer is saved as a debit entry and
 * a credit entry joined by a row in thist_transferencias_contas. GetLancamentosDerivados follows
 * that link, so cancelling either side cancels both. Status 'BLQ' marks locked entries, which stop
 * their group from being cancelled, and 'CAN' marks cancelled ones, which the lock and balance
 * queries skip. Several methods ask the user through Mensagem before acting.
 */
using System;
using System.Linq;
using Core.DATABASE;
using Core.ENUM;
using Core.HELPERS;
using Core.MVC;
using Main.OBJETOS;
using Main.VIEWS;
using System.Collections;
using System.Collections.Generic;

namespace Main.MODELS._Financeiro
{
    public class LancamentoCaixaModel : MODEL
    {
        public string TABELA = "tlancamentos_fluxo_caixa";
        /// <summary>
        /// Entry written by Salvar. SetLancamentoCaixa and
        /// SalvaLancamentosCaixaFromPagamentoComanda set it.
        /// </summary>
        public LancamentosFluxoCaixa objeto = new LancamentosFluxoCaixa();

        ContaModel contaModel = new ContaModel();
        TipoMvtoCaixaModel tipoMovimentoModel = new TipoMvtoCaixaModel();

        public LancamentoCaixaModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        public List<LancamentosFluxoCaixa> BuscaAllLancamentosCaixa()
        {
            // No filter, so every entry comes back, ordered by num_lcto.
            return db.Select<LancamentosFluxoCaixa>(TABELA, "", null, " num_lcto ");
        }

        public List<LancamentosFluxoCaixa> BuscaLancamentosCaixa(LancamentosFluxoCaixa pFiltro)
        {
            return this.MODEL_GetList<LancamentosFluxoCaixa>(pFiltro);
        }

        public List<LancamentosFluxoCaixa> BuscaGeralLancamentosCaixa(string pFiltro)
        {
            return this.MODEL_GetList<LancamentosFluxoCaixa>(pFiltro);
        }

        public void SetLancamentoCaixa(LancamentosFluxoCaixa pLancamentoCaixa)
        {
            objeto = pLancamentoCaixa;
        }

        public bool Salvar()
        {
            return this.MODEL_Salva(objeto);
        }

        public bool SalvaLancamento(LancamentosFluxoCaixa pLancamento)
        {
            return this.MODEL_Salva(pLancamento);
        }

        /// <summary>
        /// Next num_lcto across the whole table, with no filter. Each GetNewLancamento overload
        /// calls this, so every new entry reads its number when it is built, not when it is saved.
        /// </summary>
        internal long GetProximoNumLcto()
        {
            return db.GetProximo("num_lcto", this.TABELA, null);
        }

        /// <summary>
        /// Only the date range is required. Each other criterion adds a clause that starts with "
        /// AND ", and a null or 0 value leaves its clause out; a pContaId of 0 means any account.
        /// </summary>
        internal System.Collections.IEnumerable GetListLancamentosCaixa(string pNumLcto, Cliente cliente, Fornecedor fornecedor, 
            Caixa caixa, DateTime dtInicio, DateTime dtFim, string tipoLcto, long tipoMvtoCaixa_id, long pContaId = 0)
        {
            EsperaProcessoView view = new EsperaProcessoView("Buscando lançamentos...");
            view.Show();
            string where = "";
            // Takes numbers separated by commas or semicolons and drops every piece that is not a
            // whole number, so only numbers reach the IN clause. Example: "12; 15,abc" becomes
            // "12,15". If nothing survives, the string is empty and the check below skips the
            // clause.
            if(pNumLcto != null)
            {
                pNumLcto = string.Join(",", pNumLcto.Replace(';', ',').Split(',')
                    .Select(x => x.Trim())
                    .Where(x => { long numero; return long.TryParse(x, out numero); }));
            }
            if (!string.IsNullOrEmpty(pNumLcto))
            {
                where += string.Format(" AND num_lcto IN ({0})",pNumLcto);
            }
            if(cliente != null && cliente.id != 0)
            {
                where += " AND cliente_id = " + cliente.id;
            }
            if (fornecedor != null && fornecedor.id != 0)
            {
                where += " AND fornecedor_id = " + fornecedor.id;
            }
            if (caixa != null && caixa.id != 0)
            {
                where += " AND caixa_id = " + caixa.id;
            }
            if(tipoMvtoCaixa_id != 0)
            {
                where += " AND tipo_mvto_caixa_id = " + tipoMvtoCaixa_id;
            }
            where += string.Format(" AND data_lcto BETWEEN {0} AND {1} ",
                DataBaseAdapter.FormatDateToSql(dtInicio),DataBaseAdapter.FormatDateToSql(dtFim));

            // Quotes and backslashes are doubled so the value stays inside its SQL literal.
            if(tipoLcto != null)
            {
                where += string.Format(" AND ind_cred_deb = '{0}' ",
                    tipoLcto.Replace("\\", "\\\\").Replace("'", "''"));
            }
            if(pContaId != 0)
            {
                where += string.Format(" AND conta_id = {0} ", pContaId);
            }

            System.Collections.IEnumerable list;
            try
            {
                // The date range is always appended, so where is never empty. Substring(4) strips
                // only the leading " AND", leaving for example " num_lcto IN (12,15) AND data_lcto
                // BETWEEN ...". BETWEEN includes both dates.
                list = this.MODEL_GetListWhere<LancamentosFluxoCaixa>(where.Substring(4));
            }
            finally
            {
                // The wait window is closed also when the query throws.
                view.Close();
            }
            return list;
        }

        public LancamentosFluxoCaixa GetLancamentoByNumLcto(long numLancamento)
        {
            return this.MODEL_Get<LancamentosFluxoCaixa>(String.Format("num_lcto = {0}", numLancamento));
        }

        public LancamentosFluxoCaixa GetLancamentoByHistMovComandaId(long pHistMovComandaId)
        {
            return this.MODEL_Get<LancamentosFluxoCaixa>(String.Format("hist_mov_comanda_id = {0}", pHistMovComandaId));
        }

        /// <summary>
        /// Locks every entry of the given cash register that is not already cancelled.
        /// CancelaLancamentoCaixaSemConfirmacao then refuses any group that contains one of these
        /// entries.
        /// </summary>
        public void BloqueiaLancamentosCaixa(long pCaixaId)
        {
            db.Update(TABELA, " status_lcto='BLQ' "," status_lcto<>'CAN' and caixa_id=" + pCaixaId.ToString());

        }

        public void CancelaLancamentoCaixa(long pLancamentoCaixaId)
        {
            if(Mensagem.PerguntaSimNao("Deseja cancelar este lançamento?", "Pergunta"))
            {
                CancelaLancamentoCaixaSemConfirmacao(pLancamentoCaixaId);
            }
        }

        /// <summary>
        /// Returns true after it has set the entry and each transfer partner to 'CAN' and saved
        /// them one by one.
        /// </summary>
        public bool CancelaLancamentoCaixaSemConfirmacao(long pLancamentoCaixaId)
        {
            List<LancamentosFluxoCaixa> list = GetLancamentosDerivados(pLancamentoCaixaId);
            // A locked entry keeps the whole group as it is (false), so a transfer is never left
            // with one side active.
            if (list.Any(x => x.status_lcto == "BLQ"))
                return false;
            foreach (var item in list)
            {
                item.status_lcto = "CAN";
                this.MODEL_SalvaSemConfirmacao(item);
            }
            return true;
        }

        internal void CancelaListaLancamentos(List<LancamentosFluxoCaixa> list)
        {
            if(Mensagem.PerguntaSimNao("Deseja cancelar os lançamentos selecionados?", "Pergunta"))
            {
                // &= does not short-circuit, so every group in the list is still tried after one
                // fails. One locked group is enough to show the alert, even though the other
                // groups stay cancelled.
                bool cancelados = true;
                foreach (LancamentosFluxoCaixa item in list)
                {
                    cancelados &= this.CancelaLancamentoCaixaSemConfirmacao(item.id);
                }

                if (cancelados)
                    Mensagem.SalvarSucesso("", eGenero.Masculino);
                else
                    Mensagem.Alert("Não é permitido cancelar lançamentos bloqueados.", "Atenção");
            }
        }

        /// <summary>
        /// Returns the entry together with its transfer partners. The first SELECT finds origins
        /// whose destination is the id, the second finds destinations whose origin is the id, and
        /// the third finds the entry itself. UNION drops duplicate rows, so an existing entry with
        /// no transfer history gives a one-item list.
        /// </summary>
        public List<LancamentosFluxoCaixa> GetLancamentosDerivados(long pLctoID)
        {
            string sql = String.Format(@" 
            SELECT lcto.*
              FROM tlancamentos_fluxo_caixa lcto
                  , thist_transferencias_contas hist
              WHERE hist.lcto_fluxo_caixa_orig = lcto.id
              AND hist.lcto_fluxo_caixa_dest = {0}
            UNION 
            SELECT lcto.*
              FROM tlancamentos_fluxo_caixa lcto
                  , thist_transferencias_contas hist
              WHERE hist.lcto_fluxo_caixa_dest = lcto.id
              AND hist.lcto_fluxo_caixa_orig = {0}
            UNION
              SELECT lcto.*
              FROM tlancamentos_fluxo_caixa lcto
              WHERE lcto.id = {0}"
            ,pLctoID);
            return this.MODEL_GetListFromSQL<LancamentosFluxoCaixa>(sql);
        }

        /// <summary>
        /// Also makes pLcto the held entry that Salvar writes.
        /// </summary>
        public void SalvaLancamentosCaixaFromPagamentoComanda( LancamentosFluxoCaixa pLcto)
        {
            this.SetLancamentoCaixa(pLcto);
            this.MODEL_SalvaSemConfirmacao(pLcto);
        }

        /// <summary>
        /// Opening entry for a cash register: its initial balance, the default cash movement type
        /// and the default cash account, tied to the register's id and to no customer, supplier or
        /// professional.
        /// </summary>
        public LancamentosFluxoCaixa GetNewLancamento(Caixa pCaixa)
        {
            TipoMovimento tipoMov = new TipoMvtoCaixaModel().GetDefaultMovimentoCaixa();
            Conta conta = new ContaModel().ContaDefaultCaixa();
            return this.GetNewLancamento(pCaixa.sld_inicial, tipoMov.id, conta.id, "Abertura de caixa", "INC",
                "", 0, 0, 0, 0, 0, pCaixa.id);
        }

        /// <summary>
        /// conta and pTipoMovimento are dereferenced, so they must not be null. Each optional
        /// object fills its id only when it is given, and the credit/debit flag is copied from the
        /// movement type. This overload leaves caixa_id unset.
        /// </summary>
        public LancamentosFluxoCaixa GetNewLancamento(double pValor, TipoMovimento pTipoMovimento, Conta conta, string pDescricao,
            string pStatus = "INC", string pObservacao = "", HistPagamentoComanda pHistMovComanda = null,
            Comanda pComanda = null, Cliente pCliente = null, Fornecedor pFornecedor = null, Profissional pProfissional = null)
        {
            LancamentosFluxoCaixa lctoCaixa = new LancamentosFluxoCaixa();
            lctoCaixa.num_lcto = this.GetProximoNumLcto();
            lctoCaixa.data_lcto = DateTime.Now;
            lctoCaixa.hora_lcto = DateTime.Now.TimeOfDay;
            lctoCaixa.descricao = pDescricao;
            lctoCaixa.vlr_lcto = pValor;
            lctoCaixa.conta_id = conta.id;
            lctoCaixa.tipo_mvto_caixa_id = pTipoMovimento.id;
            lctoCaixa.ind_cred_deb = pTipoMovimento.ind_cred_deb;
            lctoCaixa.status_lcto = pStatus;
            lctoCaixa.observacao = pObservacao;
            if (pHistMovComanda != null)
            {
                lctoCaixa.hist_mov_comanda_id = pHistMovComanda.id;
            }
            if (pComanda != null)
            {
                lctoCaixa.comanda_id = pComanda.id;
            }
            if (pCliente != null)
            {
                lctoCaixa.cliente_id = pCliente.id;
            }
            if (pFornecedor != null)
            {
                lctoCaixa.fornecedor_id = pFornecedor.id;
            }
            if (pProfissional != null)
            {
                lctoCaixa.profissional_id = pProfissional.id;
            }
            return lctoCaixa;
        }

        public LancamentosFluxoCaixa GetNewLancamento(double pValor, long pTipoMovimento, long conta, string pDescricao,
            string pStatus = "INC", string pObservacao = "", long pHistMovComanda = 0,
            long pComanda = 0, long pCliente = 0,long pFornecedor = 0, long pProfissional = 0, long pCaixa=0)
        {
            // The movement type is looked up by id so its credit/debit flag can be copied. Zero
            // ids for the optional links are stored as they come.
            TipoMovimento tipoMov = tipoMovimentoModel.GetTipoMvtoCaixaById(pTipoMovimento);
            return new LancamentosFluxoCaixa
            {
                num_lcto = this.GetProximoNumLcto(),
                data_lcto = DateTime.Now,
                hora_lcto = DateTime.Now.TimeOfDay,
                descricao = pDescricao,
                vlr_lcto = pValor,
                conta_id = conta,
                tipo_mvto_caixa_id = tipoMov.id,
                ind_cred_deb = tipoMov.ind_cred_deb,
                status_lcto = pStatus,
                observacao = pObservacao,
                hist_mov_comanda_id = pHistMovComanda,
                comanda_id = pComanda,
                cliente_id = pCliente,
                fornecedor_id = pFornecedor,
                profissional_id = pProfissional,
                caixa_id = pCaixa
            };
        }

        /// <summary>
        /// Finds the account by its codigo, not by its id.
        /// </summary>
        internal Conta GetConta(long pCodigoContaDestino)
        {
            return this.contaModel.GetContaByCodigo(pCodigoContaDestino);
        }

        /// <summary>
        /// Entry for one comanda payment. The amount comes from the payment, and the entry is
        /// linked to the payment, the comanda, its customer and the cash register, under the
        /// default comanda movement type and the default cash account.
        /// </summary>
        internal LancamentosFluxoCaixa GetNewLancamento(HistPagamentoComanda item, Comanda comanda, Caixa pCaixa)
        {
            TipoMovimento tipoMov = new TipoMvtoCaixaModel().GetDefaultMovimentoComanda();
            Conta conta = new ContaModel().ContaDefaultCaixa();
            LancamentosFluxoCaixa lcto = this.GetNewLancamento(item.vlr_movimento,tipoMov.id,conta.id,
                "Recebimento da Comanda Num:" +comanda.num_comanda, "INC", "", item.id, comanda.id, comanda.cliente_id,0,0,pCaixa.id);
            return lcto;
        }

        /// <summary>
        /// Nothing is saved unless the user confirms. Both entries copy the amount and movement
        /// type of lancamento, and then their credit/debit flag is forced: the origin is a debit
        /// and the destination a credit, whatever the type says.
        /// </summary>
        internal void SalvaTransferenciaContas(Conta contaOrigem, Conta contaDestino, LancamentosFluxoCaixa lancamento)
        {
            if (Mensagem.ConfirmaSalvar())
            {
                Conta contaAbertura = contaModel.ContaDefaultCaixa();
                long caixaID = lancamento.caixa_id;
                LancamentosFluxoCaixa lctoOrigem = this.GetNewLancamento(lancamento.vlr_lcto, lancamento.tipo_mvto_caixa_id, contaOrigem.id,
                        String.Format("Transeferência de contas. De:{0} Para: {1}",
                        contaOrigem.descricao, contaDestino.descricao), "INC", "", 0, 0, 0,0,0,caixaID);
                lctoOrigem.ind_cred_deb = "D";
                // A side whose account is the default cash account is tied to the cash register
                // that is open now. Otherwise the origin keeps lancamento's caixa_id and the
                // destination keeps 0.
                if (contaAbertura.id == contaOrigem.id)
                {
                    Caixa caixa = new CaixaModel().GetCaixaAberto();
                    lctoOrigem.caixa_id = caixa.id;
                }
                LancamentosFluxoCaixa lctoDestino = this.GetNewLancamento(lancamento.vlr_lcto, lancamento.tipo_mvto_caixa_id, contaDestino.id,
                        String.Format("Transeferência de contas. De:{0} Para: {1}",
                        contaOrigem.descricao, contaDestino.descricao), "INC", "",0,0,0,0,0);
                lctoDestino.ind_cred_deb = "C";
                if (contaAbertura.id == contaDestino.id)
                {
                    Caixa caixa = new CaixaModel().GetCaixaAberto();
                    lctoDestino.caixa_id = caixa.id;
                }
                // The new ids are kept for the history row below. Without that row
                // GetLancamentosDerivados would not find the pair, and cancelling one side would
                // leave the other active.
                lctoOrigem.id = this.MODEL_SalvaSemConfirmacao(lctoOrigem);
                // Numbered again once the origin is saved, so the two entries get different numbers.
                lctoDestino.num_lcto = this.GetProximoNumLcto();
                lctoDestino.id = this.MODEL_SalvaSemConfirmacao(lctoDestino);

                HistTranfereciaConta hist = new HistTranfereciaConta
                {
                    lcto_fluxo_caixa_orig= lctoOrigem.id,
                    lcto_fluxo_caixa_dest = lctoDestino.id
                };
                this.MODEL_SalvaSemConfirmacao("thist_transferencias_contas",hist,"id");
            }
        }

        internal LancamentosFluxoCaixa GetLancamentoDePagamento(HistPagamentoComanda pPagamentoComanda)
        {
            string where = "hist_mov_comanda_id = " + pPagamentoComanda.id;
            return this.MODEL_Get<LancamentosFluxoCaixa>(where);
        }

        /// <summary>
        /// Example: before the date, C 100, D 30 and a cancelled C 50 give 100 - 30 = 70. Entries
        /// dated exactly dtInicio are left out, because the test is strictly less than.
        /// </summary>
        internal double GetSaldoAteData(DateTime dtInicio)
        {
            // Credits minus debits of the entries before the date; cancelled ones ('CAN') are left out.
            return db.Sum(TABELA, "CASE ind_cred_deb WHEN 'C' THEN vlr_lcto WHEN 'D' THEN -vlr_lcto ELSE 0 END", "status_lcto<>'CAN' and data_lcto < " + DataBaseAdapter.FormatDateToSql(dtInicio));
        }
    }
}
