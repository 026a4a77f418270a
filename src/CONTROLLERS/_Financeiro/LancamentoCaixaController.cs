/*
 * Manages cash-flow entries. It gives an entry a default account before saving, loads entries
 * through LancamentoCaixaModel, and turns each loaded entry into a display object with its client,
 * supplier, till, comanda, professional, movement-type description and status text. The model
 * instances are fields created once with the controller and reused on every call.
 * listLancamentosCaixa is shared state that each filter-based list loader overwrites. Most other
 * methods pass their arguments straight to a model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.MVC;
using Main.OBJETOS;
using Main.MODELS._Financeiro;
using Main.MODELS;
using Main.VIEWS;
using System.Windows;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;
using Main.MODELS._Auxiliares;
using Core.HELPERS;


namespace Main.CONTROLLERS._Financeiro
{
    public class LancamentoCaixaController : CONTROLLER
    {

        public LancamentoCaixaModel model = new LancamentoCaixaModel();
        public ClienteModel clienteModel = new ClienteModel();
        public FornecedorModel fornecedorModel = new FornecedorModel();
        public TipoMvtoCaixaModel tipoMvtoCaixaModel = new TipoMvtoCaixaModel();
        public CaixaModel caixaModel = new CaixaModel();
        public ComandaModel comandaModel = new ComandaModel();
        public ContaModel contaModel = new ContaModel();

        
        ParametrosModel parametrosModel = new ParametrosModel();
        public LancamentosFluxoCaixa lancamento = new LancamentosFluxoCaixa();
        
        /// <summary>
        /// Holds the last result of GetListLancamentosCaixa(filter) or GetListLancamentos; each
        /// call to either replaces it.
        /// </summary>
        public List<LancamentosFluxoCaixa> listLancamentosCaixa;
        public int indexList;

        #region Novos

        /// <summary>
        /// When conta_id is 0 and contaDestino is 1 (the default), the entry gets the account whose
        /// code is the value of parameter 0009, parsed as a long. Any other contaDestino leaves
        /// conta_id at 0. Returns the model's Salvar result, or false after the exception is passed
        /// to CONTROLLER_TrataException.
        /// </summary>
        public bool SalvarLancamentoCaixa(LancamentosFluxoCaixa pLancamento , long contaDestino = 1)
        {   
            if (pLancamento.conta_id == 0)
            {
                try
                {
                    switch (contaDestino)
                    {
                        case 1:
                            Conta conta = contaModel.GetContaByCodigo(long.Parse(parametrosModel.GetParametro("0009")));
                            pLancamento.conta_id = conta.id;
                            break;
                        
                        default:
                            break;
                    }                    
                }
                catch (Exception ex)
                {
                    // A failure reading or parsing the parameter, or a null account (conta.id then
                    // throws), ends here. The save is not attempted, and the ParametroException
                    // reaches the caller, which must catch it.
                    Mensagem.Show("Não foi possível buscar conta padrão para o caixa. Verifique o parametro 0009");
                    throw new ParametroException("Parametro 0009 não encontrado");      
                }
            }

            try
			{
                // The entry is given to the model first, and Salvar then stores what was set.
                model.SetLancamentoCaixa(pLancamento);
                return model.Salvar();                
			}
			catch (Exception ex)
			{
                CONTROLLER_TrataException(ex);
                return false;                
			}
        }

        internal void GetListLancamentosCaixa(LancamentosFluxoCaixa pFiltro = null)
        {            
            if (pFiltro != null)
                listLancamentosCaixa = model.BuscaLancamentosCaixa(pFiltro);
            else
                listLancamentosCaixa = model.BuscaLancamentosCaixa(pFiltro);
        }

        /// <summary>
        /// Professionals and movement types are loaded once before the loop and matched in memory.
        /// Client, supplier and comanda, and the till when no till filter is given, are fetched
        /// again for each entry, so the number of lookups grows with the number of entries. A wait
        /// window stays on screen while the entries are formatted.
        /// </summary>
        internal List<LacamentosFluxoCaixaOBJ> GetListLancamentosCaixa(string pIntervaloNumLcto, Cliente cliente, Fornecedor fornecedor, Caixa caixa, DateTime dtInicio, DateTime dtFim, string tipoLcto, Int64 tipoMvtoCaixa_id,long pContaId = 0)
        {
            var listProfissionais = new ProfissionalModel().GetAll(false) as List<Profissional>;
            List<LacamentosFluxoCaixaOBJ> newList = new List<LacamentosFluxoCaixaOBJ>();

            List<LancamentosFluxoCaixa> listlanctos = model.GetListLancamentosCaixa(pIntervaloNumLcto, cliente, fornecedor, caixa, dtInicio, dtFim, tipoLcto, tipoMvtoCaixa_id, pContaId) as List<LancamentosFluxoCaixa>;

            var esperaProc = new EsperaProcessoView("Buscando formatando dados...");
            esperaProc.Show();

            var listTipoMvto = tipoMvtoCaixaModel.GetAll() as List<TipoMovimento>;

            foreach (var item in listlanctos)
            {              
                LacamentosFluxoCaixaOBJ newItem = new LacamentosFluxoCaixaOBJ(item);   

                newItem.cliente = clienteModel.GetClienteById(item.cliente_id);              

                newItem.fornecedor = fornecedorModel.GetFornecedorById(item.fornecedor_id);

                // With no till filter each entry's till is looked up; with one, every entry listed
                // belongs to that till.
                if (caixa == null || caixa.id == 0)
                    newItem.caixa = caixaModel.GetCaixaById(item.caixa_id);
                else
                    newItem.caixa = caixa;


                newItem.comanda = comandaModel.GetComandaById(item.comanda_id);

                // If no professional has this id, profissional is left null.
                newItem.profissional = listProfissionais.Where(x => x.id == newItem.profissional_id).FirstOrDefault();

                var objmvto = listTipoMvto.Where(x => x.id == item.tipo_mvto_caixa_id).FirstOrDefault();

                // If the movement-type id is not found, descricaoTipoMvto is left unset.
                if (objmvto != null)
                    newItem.descricaoTipoMvto = objmvto.descricao;

                // A null status counts as included, like "INC". Any code other than INC, BLQ or
                // CAN leaves descricaoStatusLcto unset.
                if (item.status_lcto == null || item.status_lcto.Equals("INC"))
                    newItem.descricaoStatusLcto = "Incluído";
                else if (item.status_lcto.Equals("BLQ"))
                    newItem.descricaoStatusLcto = "Bloqueado";
                else if (item.status_lcto.Equals("CAN"))
                    newItem.descricaoStatusLcto = "Cancelado";

                newList.Add(newItem);

            }

            esperaProc.Close();

            return newList;

        }

        /// <summary>
        /// A null or empty filter loads every entry; any other text runs the model's general
        /// search. The result is also stored in listLancamentosCaixa.
        /// </summary>
        internal List<LancamentosFluxoCaixa> GetListLancamentos(string pFiltro = null)
        {
            if (!String.IsNullOrEmpty(pFiltro))
                listLancamentosCaixa = model.BuscaGeralLancamentosCaixa(pFiltro);
            else
                listLancamentosCaixa = model.BuscaAllLancamentosCaixa();

            return listLancamentosCaixa;
        }

        internal long GetProximoNumLcto()
        {
            return model.GetProximoNumLcto();
        }

        internal LancamentosFluxoCaixa GetLancamentoByNumLcto(Int64 numLcto)
        {
            return model.GetLancamentoByNumLcto(numLcto);
        }

        internal void BloqueiaLancamentosCaixa(Int64 pCaixaId)
        {
            model.BloqueiaLancamentosCaixa(pCaixaId);
        }

        internal void CancelaLancamentosCaixa(Int64 pLancamentoCaixaId)
        {
            model.CancelaLancamentoCaixaSemConfirmacao(pLancamentoCaixaId);
        }


        /// <summary>
        /// Keeps the debit types whose codigo equals parameter 0007 parsed as a long. For example,
        /// "15" keeps the types with codigo 15. If none match, it returns a list holding only the
        /// first debit type.
        /// </summary>
        internal List<TipoMovimento> GetTiposMovimentoValeProfissional()
        {
            List<OBJETOS.TipoMovimento> listTiposMvto = tipoMvtoCaixaModel.GetTipoMvtoCaixaCredDeb( "'D'" );
           
            String parametro = parametrosModel.GetParametroObrigatorio("0007");

            // long.Parse runs inside the lambda, once for each type, so a value that is not a
            // number throws as soon as the list has at least one type.
            var tiposMovimento = listTiposMvto.Where(x => x.codigo == long.Parse(parametro)).ToList();

            if (tiposMovimento.Count == 0)
                tiposMovimento = listTiposMvto.Where(x => x.id == listTiposMvto[0].id).ToList();

            return tiposMovimento;
        }

        internal Conta GetConta(Int64 pCodigoContaDestino)
        {
            return model.GetConta(pCodigoContaDestino);
        }

        internal void SalvarTransferenciaContas(Conta contaOrigem, Conta contaDestino, LancamentosFluxoCaixa lancamento)
        {
            model.SalvaTransferenciaContas(contaOrigem, contaDestino, lancamento);
        }

        internal double GetSaldoAteData(DateTime dtInicio)
        {
            return model.GetSaldoAteData(dtInicio);
        }

        internal List<Cliente_Comanda> GetListComandasAbertasCaixa(Caixa caixa)
        {
            return comandaModel.GetListComandas(caixa);
        }
        #endregion

        
    }
}
