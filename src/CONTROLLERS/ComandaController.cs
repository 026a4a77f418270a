/*
 * Coordinates tabs and packages (Comanda records) with their items and payments. Storage goes to
 * ComandaModel, and clients, professionals and services are looked up through their own models.
 * Each save runs in a fixed order: SetTotais computes the totals, the user confirms, and the tab
 * is validated and stored. Items and payments are then saved against the tab re-read by its
 * number, and client statistics are updated. VerificaCaixaAberto must run before GetNewComanda,
 * because the new tab takes its caixa_id from the open cash register that method stores. The
 * listing methods wrap each tab in Cliente_Comanda with its client attached.
 */
using Core.MVC;
using Main.MODELS._Cadastros;
using Main.MODELS._Financeiro;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Main.VIEWS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Main.VIEWS._Financeiro;
using Core.HELPERS;


namespace Main.CONTROLLERS
{
    public class ComandaController : CONTROLLER
    {
        /// <summary>
        /// Each controller creates its own model objects and reuses them in every method;
        /// VerificaCaixaAberto instead creates a fresh CaixaModel for each lookup.
        /// </summary>
        private ServicoModel servicos = new ServicoModel();
        private ProfissionalModel profissionais = new ProfissionalModel();
        private ClienteModel clientes = new ClienteModel();
        private ComandaModel model = new ComandaModel();

        /// <summary>
        /// Set only by VerificaCaixaAberto and null until then, so GetNewComanda, which reads its
        /// id, depends on that call having found an open register.
        /// </summary>
        private Caixa caixaAberto { get; set; }

        private Cliente cliente { get; set; }

        /// <summary>
        /// Filled by GetComandasAbertas with the tabs of one cash register that are not closed.
        /// </summary>
        public List<Cliente_Comanda> ListClienteComandas { get; set; }

        #region "Métodos"
        public List<Servico> GetServicos()
        {
            return servicos.GetAll() as List<Servico>;
         }

        public List<Profissional> GetProfissionais(long pServicoId)
        {
            // A zero id means no service is chosen, so every professional is returned through
            // GetAll(false); any other id returns only the professionals linked to that service.
            if (pServicoId != 0)
                return profissionais.GetProfissionaisParaServico(pServicoId);
            else
                return profissionais.GetAll(false) as List<Profissional>;
         }

        internal long GetProximoNumeroComanda()
        {
            return model.GetProximoNumeroComanda();
        }

        internal bool SalvaComanda(Comanda comanda, List<ItensComanda> itensComanda, List<HistPagamentoComanda> pPagamentos)
        {
            #region Verifica Duplicidade
            // Totals are computed before anything else, so the paid-versus-total comparison below
            // works on the current items and payments.
            comanda.SetTotais(itensComanda, pPagamentos);

            // Only a new tab (id 0) is checked for a taken number, so saving an existing tab again
            // is not rejected by its own record.
            if (comanda.id == 0 && model.IsNumeroComandaDuplicado(comanda.num_comanda) == true)
            {
                Mensagem.Show("Este número de comanda já foi utilizado. Escolha outro.");
                return false;
            }
            #endregion

            // Declining the confirmation returns false without validating or storing anything.
            if (Mensagem.ConfirmaSalvar() == true)
            {
                if (comanda.isInvalida() == true)
                {
                    Mensagem.Show(comanda.GetMensagemInvalido(), "Atenção");
                    return false;
                }


                // Only an exact match offers to close the tab: a total of 100 with 100 paid asks,
                // while 90 or 110 paid does not. Answering no leaves fechada unchanged.
                if (comanda.valor_pago == comanda.valor_total)
                {
                    if (Mensagem.PerguntaSimNao("Não existem pendências na comanda. Deseja fecha-la?") == true)
                        comanda.fechada = 1;
                }

                comanda.dt_sistema = DateTime.Now;
                // The tab row is stored first, because the item and payment saves below look the
                // tab up again by num_comanda.
                model.MODEL_SalvaSemConfirmacao<Comanda>(comanda);

                SalvaItensComanda(itensComanda, comanda.num_comanda);
                SalvaPagamentoComanda(pPagamentos, comanda.num_comanda);
                clientes.AtualizaEstatisticas(comanda.cliente_id, comanda.id, comanda.valor_total);

                Mensagem.SalvarSucesso();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like SalvaComanda, but no duplicate-number check is made, and closing also depends
        /// on every item being dated.
        /// </summary>
        internal bool SalvaPacote(Comanda comanda, List<ItensComanda> itensComanda, List<HistPagamentoComanda> pPagamentos)
        {
            comanda.SetTotais(itensComanda, pPagamentos);

            if (Mensagem.ConfirmaSalvar() == true)
            {
                if (comanda.isInvalida() == true)
                {
                    Mensagem.Show(comanda.GetMensagemInvalido(), "Atenção");
                    return false;
                }

                // An item still holding DateTime.MinValue in data_movimento counts as pending.
                // While any pending item exists, the package is never offered for closing.
                int pendencias = itensComanda.Where(x => x.data_movimento == DateTime.MinValue).Count();

                if (pendencias == 0)
                {
                    // Both conditions must hold. For example, three fully paid items with one
                    // undated never ask, and all items dated with 80 paid of 100 does not ask
                    // either.
                    if (comanda.valor_pago == comanda.valor_total &&
                    Mensagem.PerguntaSimNao("Não existem pendências no pacote. Deseja fecha-lo?") == true)
                        comanda.fechada = 1;
                }

                comanda.dt_sistema = DateTime.Now;
                model.MODEL_SalvaSemConfirmacao<Comanda>(comanda);

                SalvaItensComanda(itensComanda, comanda.num_comanda);
                SalvaPagamentoComanda(pPagamentos, comanda.num_comanda);
                // Like a plain tab, saving a package updates client statistics; it also posts the
                // payments to the cash register here, on every save.
                clientes.AtualizaEstatisticas(comanda.cliente_id, comanda.id, comanda.valor_total);
                model.SalvaLancamentosCaixaDePagamentos(pPagamentos, comanda);

                Mensagem.SalvarSucesso();
                return true;
            }
            return false;
        }

        private void SalvaPagamentoComanda(List<HistPagamentoComanda> pagamentos, long pComandaNumero)
        {
            // The tab is fetched by number, so the model receives the record as stored rather than
            // the caller's object.
            Comanda comanda = model.GetComandaByNumero(pComandaNumero);
            model.SalvaPagamentoComanda(pagamentos,comanda);
        }

        internal void SalvaItensComanda(List<ItensComanda> itensComanda, long pComandaNumero)
        {
            Comanda comanda = model.GetComandaByNumero(pComandaNumero);
            model.SalvaItensComanda(itensComanda, comanda);
        }

        internal List<Cliente_Comanda> GetListComandas(string pIntervaloComandaNumeros, Cliente cliente, Profissional profissional, Servico servico, DateTime dtInicio, DateTime dtFim, string pTipoPendencia, bool pMostrarPacotes = false)
        {
            List<Cliente_Comanda> lista = new List<Cliente_Comanda>();
            // Filtering is done by the model; this loop only attaches each tab's client, with one
            // GetClienteById call per tab.
            var comandas =  model.GetListComandas(pIntervaloComandaNumeros, cliente, profissional, servico, dtInicio, dtFim, pTipoPendencia, pMostrarPacotes);
            Cliente_Comanda itemaux;

            foreach (Comanda item in comandas)
            {
                itemaux = new Cliente_Comanda(item);
                itemaux.cliente = clientes.GetClienteById(item.cliente_id);
                lista.Add(itemaux);
            }
            return lista;
        }

        internal List<Cliente_Comanda> GetListPacotes(string pIntervaloComandaNumeros, Cliente cliente, Profissional profissional, Servico servico, DateTime dtInicio, DateTime dtFim, string pTipoPendencia)
        {
            List<Cliente_Comanda> lista = new List<Cliente_Comanda>();
            // Same wrapping as GetListComandas, applied to the package query.
            var comandas = model.GetListPacotes(pIntervaloComandaNumeros, cliente, profissional, servico, dtInicio, dtFim, pTipoPendencia);
            Cliente_Comanda itemaux;

            foreach (Comanda item in comandas)
            {
                itemaux = new Cliente_Comanda(item);
                itemaux.cliente = clientes.GetClienteById(item.cliente_id);
                lista.Add(itemaux);
            }
            return lista;
        }

        internal List<Servico> GetServicosDoProfissional(Profissional profissional)
        {
            // Returns null, not an empty list, when no professional is given.
            if (profissional == null) return null;

            return profissionais.GetServicosDoProfissional(profissional);
        }

        internal bool DeleteComanda(Comanda comanda)
        {
            return model.MODEL_Deleta<Comanda>(comanda);
        }

        internal List<AuxItensComanda> GetItensComanda(Comanda pComanda)
        {
            List<AuxItensComanda> lista = new List<AuxItensComanda>();
            AuxItensComanda itemAux;
            List<ItensComanda> itens = model.GetItensComanda(pComanda);

            foreach (ItensComanda item in itens)
            {
                // Each stored item is converted into an AuxItensComanda, and its professional and
                // service are then fetched one by one by id.
                itemAux = Core.HELPERS.ObjetoHelper.ParseToParent(typeof(AuxItensComanda), item) as AuxItensComanda;
                itemAux.profissional = profissionais.GetProfissionalById(item.profissional_id);
                itemAux.servico = servicos.GetServicoById(item.servico_id);
                lista.Add(itemAux);
            }
            return lista;
        }

        internal Cliente GetClienteComanda(Comanda pComanda)
        {
            return clientes.GetClienteById(pComanda.cliente_id);
        }

        internal void DeleteItemComanda(ItensComanda item)
        {
            model.DeletaItemComanda(item);
        }

        internal void PagamentoTotalComanda(Comanda comanda)
        {
            model.PagamentoTotalComanda(comanda);

        }

        internal bool DeletaPagamentoComanda(HistPagamentoComanda pHistPagamento)
        {
            return model.DeletaPagamentoComanda(pHistPagamento);
        }

        internal List<HistPagamentoComanda> GetPagamentosComanda(Comanda pComanda)
        {
            return model.GetPagamentosComanda(pComanda);
          
        }

        internal string GetStringComandasPendentes(Cliente pCliente)
        {
            // Checa se o cliente foi selecionado ou se é o cliente nulo, caso seja retorna vazio.
            if (pCliente == null) return null;
            // The client returned by GetClienteNulo (codigo 1) counts as no client selected and
            // also yields null.
            if (pCliente.id == GetClienteNulo().id) return null;

            StringBuilder sb = new StringBuilder();

            foreach (Comanda comanda in model.GetListComandasPendentes(pCliente))
            {
                // Each number is prefixed with a comma, and the first comma is cut off below. For
                // example, tabs 12 and 15 build ",12,15", which is returned as "12,15". No pending
                // tabs gives null.
                sb.Append(String.Format(",{0}", comanda.num_comanda));
            }
            // Verifica se há comandas para retornar
            if (sb.Length > 0)
                return sb.ToString().Substring(1);
            else
                return null;
        }

        internal Comanda GetComandaByNumero(long pComandaNumero)
        {
            // The filter text is built from a long, so only a number reaches the query condition.
            return model.MODEL_Get<Comanda>("num_comanda = " + pComandaNumero);
        }

        public List<AuxItensComanda> GetListaComissoesAPagar(Profissional pProfissional, Servico pServico, DateTime pInicio, DateTime pFim)
        {
            EsperaProcessoView esperaView = new EsperaProcessoView("Buscando Comissões...");
            // Show is not modal, so the query below runs while the wait window stays open.
            esperaView.Show();
            List<AuxItensComanda> lista;
            // The wait window is closed whether the query returns or throws.
            try
            {
                lista = this.model.GetListItensComanda(pProfissional, pServico, pInicio, pFim, null);
            }
            finally
            {
                esperaView.Close();
            }
            // Only items with a commission above zero are returned; zero or negative commissions
            // are left out.
            return lista.Where(x=> x.valor_comissao > 0).ToList();
        }

        #endregion

        #region Conveniencia

        internal Cliente GetClienteNulo()
        {
            // The client with codigo 1 is the one GetStringComandasPendentes treats as no client
            // selected.
            return clientes.GetClienteByCodigo(1);
        }
        #endregion

        internal long GetProximoNumeroPacote()
        {
            return model.GetProximoNumeroPacote();
        }

        internal Comanda GetComandaByID(long pComandaID)
        {
            return model.GetComandaById(pComandaID);
        }

        internal System.Collections.IEnumerable GetComandasAbertas(Caixa pCaixa)
        {
            List<Cliente_Comanda> alist = model.GetListComandas(pCaixa);
            // Closed tabs are dropped, and the list is stored before the change notice is raised,
            // so anything reacting to it reads the new list.
            this.ListClienteComandas = alist.Where(x => x.isFechada == false).ToList();
            CONTROLLER_PropriedadeAlterada();
            return ListClienteComandas;
        }

        internal void VerificaCaixaAberto()
        {
            caixaAberto = new CaixaModel().GetCaixaAberto();
            
            // Loops until a register is open, reading the open register again after each CaixaView
            // dialog closes. Closing the dialog without opening one asks again. Answering no
            // throws ControllerException and leaves caixaAberto null.
            while (this.caixaAberto == null)
            {
                if (Mensagem.PerguntaSimNao("Você deve abrir o caixa antes de realizar esta operação. Deseja abrir um caixa?", "Pergunta") == true)
                {
                    CaixaView cxView = new CaixaView();
                    cxView.ShowDialog();
                    caixaAberto = new CaixaModel().GetCaixaAberto();
                }
                else
                    throw new ControllerException();
            }
        }

        internal Comanda GetNewComanda()
        {
            // caixa_id is read from caixaAberto, so this needs a prior successful
            // VerificaCaixaAberto; the number comes from GetProximoNumeroComanda, and totals and
            // the closed flag start at zero.
            return new Comanda
            {
                num_comanda = GetProximoNumeroComanda(),
                dt_emis = DateTime.Now,
                valor_total = 0,
                fechada = 0,
                caixa_id = this.caixaAberto.id
            };
        }
    }

    class ExtratoComissaoController : ComandaController
    {
        private ComandaModel model = new ComandaModel();
    }
}
