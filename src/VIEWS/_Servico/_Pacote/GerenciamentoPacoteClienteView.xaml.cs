/*
 * Lists a client's pending package items. Client and package are picked through
 * ListaParaSelecaoView into the controller, which is the DataContext, and a search asks the
 * controller to reload the pending list. Items can be marked done on the grid, but they are
 * written only when Save calls SalvaItens. The order that holds a selected item can also be
 * opened.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Core.UTIL;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Main.CONTROLLERS._Servicos;

namespace Main.VIEWS._Servico._Pacote
{
    public partial class GerenciamentoPacoteClienteView : VIEW
    {
        PacoteClienteController controller = new PacoteClienteController();

        public GerenciamentoPacoteClienteView()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "P,S,SR");
            // Bindings resolve against the controller's properties, not against this window.
            this.DataContext = this.controller;

        }

        /// <summary>
        /// Opens with pCliente chosen and that client's pending package items already listed.
        /// </summary>
        public GerenciamentoPacoteClienteView(Cliente pCliente) : this()
        {
            controller.clienteSelecionado = pCliente;
            VIEW_PesquisarDados(this, null);
        }

        #region VIEW Funcoes
        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            // The grid's ItemsSource is bound to itensComandaNaoRealizados; Items.Refresh redraws
            // it after the controller reloads the list.
            controller.ListItensPendenteClienteRefresh();
            dgdItensPacoteCliente.Items.Refresh();
        }
        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            controller.SalvaItens();
        }
        #endregion


        #region EVENTS
        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView busca = new ListaParaSelecaoView();
            // A cancelled pick sets clienteSelecionado to null. The list is not reloaded until a
            // search runs.
            controller.clienteSelecionado = busca.ShowLista<Cliente>(new ClienteModel(), new string[] { "codigo", "nome" }, txtClienteCodigo.Text) as Cliente;
        }
        private void btnSelecionarPacote_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView busca = new ListaParaSelecaoView();
            controller.pacoteSelecionado = busca.ShowLista<Pacote>(new PacoteModel(), new string[] { "codigo", "descricao" }, txtPacoteCodigo.Text) as Pacote;
        }
        #endregion
        private void btnMarcarRealizado_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written here; the change stays on the grid's object until Save.
            if (Valida.IsObjetoSelecionado(dgdItensPacoteCliente.SelectedItem, "Item do pacote"))
            {
                (dgdItensPacoteCliente.SelectedItem as ItensComanda).realizado = 1;
                (dgdItensPacoteCliente.SelectedItem as ItensComanda).data_realizacao = DateTime.Today;
                // Redraws the row so the new realizado and date show.
                dgdItensPacoteCliente.Items.Refresh();
            }
        }
        private void btnAbrirComanda_Click(object sender, RoutedEventArgs e)
        {
            if (Valida.IsObjetoSelecionado(dgdItensPacoteCliente.SelectedItem, "Item do pacote"))
            {
                Comanda cmd = (dgdItensPacoteCliente.SelectedItem as ItensComanda).obj_Comanda;
                // Opens the item's order as a modal window; the list is not reloaded afterwards.
                new CadastroComandaView(cmd).ShowDialog();
            }
        }
    }
}
