/*
 * Reads and writes cash register records in the tcaixas table. It holds one Caixa in objeto, which
 * SetCaixa replaces and which the save and delete calls act on. Credit and debit totals come from
 * summing entries in tlancamentos_fluxo_caixa, leaving out those with status 'CAN'. A register
 * counts as open when its situacao is 'A'. ListaSelecao opens a pick list of registers and returns
 * the one chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.MVC;
using Main.OBJETOS;
using System.Windows;
using Main.CONTROLLERS;
using Core.HELPERS;
using Main.VIEWS;

namespace Main.MODELS._Financeiro
{
    public class CaixaModel : MODEL
    {
        public string TABELA = "tcaixas";
        public Caixa objeto = new Caixa();
        public LancamentoCaixaModel lctoModel = new LancamentoCaixaModel();

        public CaixaModel()
        {
            base.MODEL_SetTabela(TABELA);
        }



        public List<Caixa> BuscaAllCaixas()
        {
            return db.Select<Caixa>(TABELA, "", null, " codigo ");
        }

        public List<Caixa> BuscaCaixas(Caixa pFiltro)
        {
            return this.MODEL_GetList<Caixa>(pFiltro);
        }

        public List<Caixa> BuscaGeralCaixas(String pFiltro)
        {
            return this.MODEL_GetList<Caixa>(pFiltro);
        }

        public void SetCaixa(Caixa pCaixa)
        {
            this.objeto = pCaixa;
        }

        public Int64 SalvarAbertura()
        {
            return this.MODEL_SalvaReturnID(this.objeto);
        }

        public void Deletar()
        {
            this.db.Delete(this.TABELA, "id = " + this.objeto.id);
        }

        internal long GetProximoCodigo()
        {
            return db.GetProximo("codigo", TABELA, null);
        }

        internal long CountCaixasAbertos()
        {
            return db.Count(TABELA, " situacao = 'A' ");
        }

        internal Caixa GetCaixaAberto()
        {
            // The list is ordered by codigo, so when several registers are open the one with the
            // lowest codigo is returned.
            List<Caixa> CaixasAbertos = db.Select<Caixa>(TABELA, "", " situacao = 'A' ", " codigo ");

            if (CaixasAbertos.Count == 0)
            {
                return null;
            }
            else
            {
                return CaixasAbertos.First<Caixa>();
            }

        }


        public Caixa GetCaixaById(long pCaixaId)
        {
            return this.MODEL_Get<Caixa>(String.Format("id = {0}", pCaixaId));
        }



        /// <summary>
        /// Sums vlr_lcto over the credit ('C') entries of the given register, leaving out cancelled
        /// ones; CalculaDebitosCaixa does the same for 'D' entries.
        /// </summary>
        public double CalculaCreditosCaixa(long pCaixaId)
        {
            return db.Sum(" tlancamentos_fluxo_caixa ", " vlr_lcto ", " status_lcto<>'CAN' and ind_cred_deb='C' and caixa_id=" + pCaixaId);
        }

        public double CalculaDebitosCaixa(long pCaixaId)
        {
            return db.Sum(" tlancamentos_fluxo_caixa ", " vlr_lcto ", " status_lcto<>'CAN' and ind_cred_deb='D' and caixa_id=" + pCaixaId);
        }





        internal Int64 SalvarFechamento()
        {
            return this.MODEL_SalvaReturnID(this.objeto);
        }

        internal Caixa ListaSelecao(string pFiltro = null, string pWhere = null, string pOrderBy = null)
        {
            // Columns for the pick list. Each entry is a Caixa property name, optionally followed
            // after "|" by a display format, such as dd/MM/yy for the opening date or 0.00 for the
            // balance.
            String[] colunaFonte = { "codigo", "dt_abertura|dd/MM/yy", "sld_caixa|0.00"};

            ListaParaSelecaoView vListaParaSelecaoView = new ListaParaSelecaoView();

            return (vListaParaSelecaoView.ShowLista<Caixa>(this, colunaFonte, pFiltro, pWhere, pOrderBy))
                as Caixa;
        }
    }
}
