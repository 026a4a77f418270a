/*
 * Keeps one current cash register (`caixa`) and a list (`listCaixa`) for the screen, and hands all
 * persistence and totals to a single `CaixaModel` instance. The model is stateful: `SetCaixa` or
 * `objeto` must be filled before the argument-less save or delete calls. Saving picks the opening
 * or the closing path from `situacao`. `Novo` builds a fresh open register, while
 * `FechaCaixaAberto` loads the open one, recalculates its balance, stamps the closing time and
 * saves it. `CalculaCreditosCaixa`, `CalculaDebitosCaixa` and `CalcularSaldoCaixa` read
 * `caixa.id`, so a register has to be loaded first.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;
using Main.MODELS._Financeiro;
using System.Windows;

namespace Main.CONTROLLERS._Financeiro
{
    class CaixaController : CONTROLLER
    {
        // Auxiliar
        public int indexList;
        // Model
        public CaixaModel model = new CaixaModel();
        // Objeto
        public Caixa caixa { get; set; }
        public List<Caixa> listCaixa { get; set; }

        /// <summary>
        /// Situacao "A" goes to the opening save and any other value, such as "F", goes to the
        /// closing save. `caixa` must be set, and `SetCaixa` has to run first because the save
        /// methods take no argument.
        /// </summary>
        public void Salvar()
        {
            model.SetCaixa(caixa);
            if (caixa.situacao == "A")
            {
                model.SalvarAbertura();
            }else{
                model.SalvarFechamento();
            }
        }

        /// <summary>
        /// Uses the same routing as `Salvar`, but for the register passed in, and returns the
        /// model's result. After an exception it reports through `CONTROLLER_TrataException` and
        /// returns 0.
        /// </summary>
        public long SalvarCaixa(Caixa pCaixa)
        {
            try 
            {
                if(pCaixa.situacao == "A") 
                { 
                    model.SetCaixa(pCaixa);
                    return model.SalvarAbertura();
                }else{
                    model.SetCaixa(pCaixa);
                    return model.SalvarFechamento();
                }
            }
            catch (Exception e)
            {
                base.CONTROLLER_TrataException(e);
                return 0;
            }
        }

        /// <summary>
        /// All three date and time fields come from the clock at this moment. Situacao "A" makes a
        /// later `Salvar` take the opening path.
        /// </summary>
        public void Novo()
        {
            caixa                   = new Caixa();
            caixa.dt_abertura       = DateTime.Now;
            caixa.dt_caixa          = DateTime.Now;
            caixa.hora_abertura     = DateTime.Now.TimeOfDay;
            caixa.codigo            = GetProximoCodigo();
            caixa.situacao          = "A";
            base.CONTROLLER_PropriedadeAlterada();
        }

        // Getters
        internal void GetListCaixas(Caixa pFiltro = null)
        {
            if (pFiltro != null) 
            {
                listCaixa = model.BuscaCaixas(pFiltro);
            }
            else
            {
                listCaixa = model.BuscaCaixas(pFiltro);
            }
            
        }

        internal void ListCaixasRefresh()
        {
            listCaixa = model.BuscaAllCaixas();
        }

        /// <summary>
        /// Replaces the current `caixa` with the model's open register, or with null, so whatever
        /// register was loaded before is discarded.
        /// </summary>
        internal bool CaixaAberto()
        {
            caixa = GetCaixaAberto();
            return caixa != null;
        }

        /// <summary>
        /// A non-empty filter uses the general search, while null or "" loads every register. The
        /// result is also kept in `listCaixa`.
        /// </summary>
        internal List<Caixa> GetListCaixas(string pFiltroCaixa = null)
        {
            if (!String.IsNullOrEmpty(pFiltroCaixa)) 
            {
                listCaixa = model.BuscaGeralCaixas(pFiltroCaixa);
            }
            else
            {
                listCaixa = model.BuscaAllCaixas();
            }
            return listCaixa;
        }

        /// <summary>
        /// Função para deletar um Caixa
        /// </summary>
        public void DeleteCaixa(Caixa pCaixa)
        {
            // A failure is shown in a message box and swallowed, so the caller can't tell whether
            // the delete happened.
            try
            {
                model.objeto = pCaixa;
                model.Deletar();
            }
            catch (Exception e)
            {
                MessageBox.Show("Não foi possível deletar caixa. Motivo: " + e.Message);
                return;
            }
        }

        internal long GetProximoCodigo()
        {
            return model.GetProximoCodigo();
        }

        internal long CountCaixasAbertos()
        {
            return model.CountCaixasAbertos();
        }

        internal Caixa GetCaixaAberto()
        {
            return model.GetCaixaAberto();
        }

        internal Caixa GetCaixaById(long pCaixaId)
        {
            return model.GetCaixaById(pCaixaId);
        }

        internal Double CalculaCreditosCaixa()
        {
            return model.CalculaCreditosCaixa(caixa.id);
        }

        internal Double CalculaDebitosCaixa()
        {
            return model.CalculaDebitosCaixa(caixa.id);
        }

        /// <summary>
        /// Only a saved, open register is recalculated; a closed one keeps the balance it was saved
        /// with, and one not saved yet (id 0) has no entries, so its balance stays 0.
        /// Both sld_caixa and sld_final get credits minus debits, e.g. 500.00 in and 120.00 out
        /// gives 380.00.
        /// </summary>
        internal void CalcularSaldoCaixa()
        {
            if (caixa != null && caixa.id != 0 && !caixa.isFechado())
            {
                caixa.sld_caixa = caixa.sld_final = (this.CalculaCreditosCaixa() - this.CalculaDebitosCaixa());
                base.CONTROLLER_PropriedadeAlterada();
            }
        }

        internal Conta GetContaDefault()
        {
            ContaModel oContaModel = new ContaModel();
            return oContaModel.ContaDefaultCaixa();
        }

        /// <summary>
        /// Does nothing when there is no open register. The balance is calculated first, while the
        /// register is still open, because `CalcularSaldoCaixa` skips closed ones.
        /// </summary>
        internal void FechaCaixaAberto()
        {
            if (this.CaixaAberto())
            {
                this.CalcularSaldoCaixa();
                // "F" makes `Salvar` take the closing path.
                caixa.situacao = "F";
                caixa.hora_fechamento = DateTime.Now.TimeOfDay;
                caixa.dt_fechamento = DateTime.Now;
                this.Salvar();
            }
        }
    }
}
