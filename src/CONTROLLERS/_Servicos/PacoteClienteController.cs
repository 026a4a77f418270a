/*
 * Loads a client's pending comanda items, optionally narrowed to one package, and writes edits to
 * them back. A view sets clienteSelecionado and pacoteSelecionado, then calls
 * ListItensPendenteClienteRefresh to fill itensComandaNaoRealizados from ComandaModel. SalvaItens
 * later sends that same list to AtualizaItensComanda. Because both selections and the item list
 * are shared state, the refresh must run after the client is chosen and before saving.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Core.HELPERS;
using Core.UTIL;
using Main.OBJETOS;
using Main.MODELS._Servicos;

namespace Main.CONTROLLERS._Servicos
{
    public class PacoteClienteController : Core.MVC.CONTROLLER
    {
        private Cliente _cliente;
        private Pacote _pacote;

        /// <summary>
        /// Each setter stores the value and raises a change notification with an empty property
        /// name.
        /// </summary>
        public Cliente clienteSelecionado
        {
            get
            {
                return _cliente;
            }
            set
            {
                _cliente = value;
                CONTROLLER_PropriedadeAlterada("");
            }
        }
        public Pacote pacoteSelecionado
        {
            get
            {
                return _pacote;
            }
            set
            {
                _pacote = value;
                CONTROLLER_PropriedadeAlterada("");
            }
        }
        public List<Pacote> listPacotesCliente { get; set; }

        public List<ItensComanda> itensComandaNaoRealizados { get; set; }


        ComandaModel comandaModel = new ComandaModel();

        internal void ListItensPendenteClienteRefresh()
        {
            if (Valida.IsObjetoSelecionado(clienteSelecionado, "Cliente"))
            {
                itensComandaNaoRealizados = comandaModel.GetListItensComanda(clienteSelecionado, 0);
                // The package filter runs on the list just loaded. Clearing pacoteSelecionado and
                // refreshing again therefore brings back every pending item of the client.
                if (pacoteSelecionado != null)
                {
                    itensComandaNaoRealizados = itensComandaNaoRealizados.Where(x => x.pacote_id == pacoteSelecionado.id).ToList();       
                }              
                CONTROLLER_PropriedadeAlterada("");
            }
        }

        internal void SalvaItens()
        {
            if (itensComandaNaoRealizados != null)
            {
                if (Mensagem.ConfirmaSalvar())
                {
                    // An empty list passes the null check but skips this branch, so nothing is
                    // written and no success message is shown.
                    if (itensComandaNaoRealizados.FirstOrDefault() != null)
                    {
                        comandaModel.AtualizaItensComanda(itensComandaNaoRealizados);
                        Mensagem.SalvarSucesso();
                    }
                }
            }
            else
            {
                Mensagem.Show("Não há itens selecionados.");
            }
        }
    }
}
