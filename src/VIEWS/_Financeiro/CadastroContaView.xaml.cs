/*
 * WPF screen for editing accounts in a grid bound to a ContaController. The constructor sets up
 * the menu bar, enters search mode, binds the controller and loads the list. The new, save and
 * delete actions go through the controller and then reload or redraw the grid, and each grid
 * selection is passed back to the controller with SetConta.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Main.CONTROLLERS._Financeiro;
using Main.OBJETOS;
using Core.OBJETOS;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for CadastroContaView.xaml
    /// </summary>
    public partial class CadastroContaView : Core.MVC.VIEW
    {
        private ContaController controller = new ContaController();
        private long proximoCodigo;
        
        public CadastroContaView()
        {
            InitializeComponent();

            this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");

            this.STATUS = StatusAcao.PESQUISANDO;
            this.proximoCodigo = controller.GetProximoCodigo();
            this.DataContext = controller;

            VIEW_PesquisarDados(this, null);
        }
      
        #region EVENTOS
        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            Conta conta = controller.Novo();
            // Selecting the new account moves the grid to its row, and Items.Refresh redraws the
            // grid so that row appears.
            this.dgdContas.SelectedItem = conta;
            this.dgdContas.Items.Refresh();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            controller.SalvaLista();
            // After saving, the list is reloaded from the controller so the grid shows what was
            // stored.
            VIEW_PesquisarDados(sender, null);
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            try
            {
                Conta conta= (Conta)this.dgdContas.SelectedItem;
                controller.Deleta(conta);
                VIEW_PesquisarDados(sender, e);
            }
            catch (ServicoException ex)
            {
                Core.HELPERS.Mensagem.DeleteFalho("Serviço", "Atenção", ex);
            }
            catch (Exception ex)
            {
                Core.HELPERS.Mensagem.DeleteFalho("a conta", "Atenção", ex);
            }
        }

        public override void VIEW_PesquisarDados(object sender = null, RoutedEventArgs e = null)
        {
            controller.ListContasRefresh();
            this.dgdContas.Items.Refresh();
        }
        #endregion

        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void dgdContas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null when no row or a non-Conta row is selected, and that null is
            // passed on to the controller.
            Conta conta = this.dgdContas.SelectedItem as Conta;
            controller.SetConta(conta);
        }

        private bool itemAlterado = false;
    }
}
