/*
 * Entry screen for a goods receipt (Recebimento) and its list of stock movements, backed by a
 * RecebimentoController. The parameterless constructor starts a new receipt, and the other loads
 * the given one through RecebimentoRefresh. Adding or removing rows changes the receipt's movement
 * list, and the grid is refreshed by hand after each change. Saving and deleting go through the
 * menu bar overrides.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Main.OBJETOS;
using Main.CONTROLLERS._Suprimentos;
using Core.MVC;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for LancamentoEntradaItensView.xaml
    /// </summary>
    public partial class LancamentoEntradaItensView :VIEW
    {
        RecebimentoController controller = new RecebimentoController();

        public LancamentoEntradaItensView()
        {
            InitializeComponent();
            controller.Novo();
            this.DataContext = controller;
            this.VIEW_SetMenuBar(MenuBar, "S,N,A,C");
        }

        public LancamentoEntradaItensView(Recebimento recebimento)
        {
            InitializeComponent();
            // The receipt is placed on the controller before RecebimentoRefresh runs, and both
            // happen before binding so the view sees the loaded data.
            this.controller.recebimento = recebimento;
            this.controller.RecebimentoRefresh();
            this.DataContext = controller;
            this.VIEW_SetMenuBar(MenuBar, "S,N,A,C");
        }
        #region EVENTOS
        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            controller.Novo();
            this.dgdItens.Items.Refresh();
            // A new receipt starts with today's date in the picker.
            this.datePicker1.SelectedDate = DateTime.Now;
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            controller.Salva();
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            // The window closes only when the controller reports that the receipt was deleted.
            if (this.controller.ApagarRecebimento() == true)
                this.Close();
        }
        #endregion
        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            this.controller.AdicionaItem();
            dgdItens.Items.Refresh();
        }

        private void btnRemover_Click(object sender, RoutedEventArgs e)
        {
            MovimentoEstoque mv = dgdItens.SelectedItem as MovimentoEstoque;
           
            // With no row selected, nothing is removed, but the grid is still refreshed.
            if (mv!=null)
                this.controller.recebimento.obj_ListMovimentos.Remove(mv);
            
            dgdItens.Items.Refresh();
        }

        private void btnSelecaoFornecedor_Click(object sender, RoutedEventArgs e)
        {
            this.controller.SelecionaFornecedor();
        }

        private void dgdItens_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Ending a row edit raises the controller's change notice, so values bound to it are
            // re-read after each edited row.
            this.controller.CONTROLLER_PropriedadeAlterada();
        }

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a new receipt (id 0) gets today's date on load; a loaded receipt keeps its own
            // date.
            if (this.controller.recebimento.id == 0)
                this.datePicker1.SelectedDate = DateTime.Now;
        }
    }
}
