/*
 * Stock management screen bound to a GerenciamentoEstoqueController. The user picks an item, sees
 * its stock movements in a grid, and opens adjustment or consumption dialogs for that item. Each
 * dialog is modal, so after it closes the controller reloads the movements and the grid is
 * refreshed by hand. Picking an item also locks or unlocks the consumption button from the item's
 * consumo value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Main.CONTROLLERS._Suprimentos;
using Main.OBJETOS;
using Core.MVC;
using Core.UTIL;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for GerenciamentoEstoqueView.xaml
    /// </summary>
    public partial class GerenciamentoEstoqueView :VIEW
    {
        GerenciamentoEstoqueController controller = new GerenciamentoEstoqueController();

        public GerenciamentoEstoqueView()
        {
            InitializeComponent();
            // The controller is the data context, so the grid and fields bind to the controller's
            // properties.
            this.DataContext = controller;
            this.VIEW_SetMenuBar(MenuBar, "C");
        }

        private void btnAjusteEstoque_Click(object sender, RoutedEventArgs e)
        {
            // Nothing opens unless an item is selected; the reload below runs only after the modal
            // dialog is closed.
            if (Valida.IsObjetoSelecionado(controller.item, "Item"))
            {
                new AjusteEstoqueView(controller.item).ShowDialog();
                controller.ListMovimentosEstoqueRefresh();
                dgdMovimentosEstoque.Items.Refresh();
            }
        }

        private void btnSelecionaItem_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaItem();
            dgdMovimentosEstoque.Items.Refresh();
            // The button state is updated after every selection, because each item has its own
            // consumo value.
            AtualizaBloqueioConsumo();
        }

        private void dgdMovimentosEstoque_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            MovimentoEstoque atual = e.Row.Item as MovimentoEstoque;
            // Movement type "C" shows in blue, "E" in green; other types keep the default colour,
            // also in a recycled row that showed another movement.
            e.Row.ClearValue(DataGridRow.ForegroundProperty);
            if ((atual != null) && (atual.tipo == "C"))
                e.Row.Foreground = Brushes.Blue;
            if ((atual != null) && (atual.tipo == "E"))
                e.Row.Foreground = Brushes.Green;
        }

        private void btnConsumoMaterial_Click(object sender, RoutedEventArgs e)
        {
            if (Valida.IsObjetoSelecionado(controller.item, "Item"))
            {
                new ConsumoEstoqueView(controller.item).ShowDialog();
                controller.ListMovimentosEstoqueRefresh();
                dgdMovimentosEstoque.Items.Refresh();
            }
        }

        private void AtualizaBloqueioConsumo()
        {
            List<object> lista = new List<object>();
            lista.Add(this.btnConsumoMaterial);

            // A consumo of zero locks the consumption button; any other value unlocks it.
            if (this.controller.item.consumo == 0)
                this.viewHelper.Bloqueia(lista);
            else
                this.viewHelper.Desbloqueia(lista);
        }
    }
}
