/*
 * Shows stock movements for a chosen item in a grid bound to the controller, which also holds the
 * date range. The range starts at the earliest date and runs up to now. Item selection and search
 * run in the controller, and the grid is refreshed after each one so it redraws the changed items.
 */
using System;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Forms.Integration;
using Core;
using Core.AppConfig;
using Core.DATABASE;
using Core.HELPERS;
using Core.MVC;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Suprimentos;
using Main.MODELS;
using Main.MODELS._Financeiro;
using Main.OBJETOS;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for ConsultaMovimentacaoItensView.xaml
    /// </summary>
    public partial class ConsultaMovimentacaoItensView : VIEW
    {
        ConsultaMovimentacaoItensController controller = new ConsultaMovimentacaoItensController();

        public ConsultaMovimentacaoItensView()
        {
            InitializeComponent();
            // Bindings in the view resolve against the controller's properties.
            this.DataContext = controller;
            this.VIEW_SetMenuBar(MenuBar, "P,SR");

            // MinValue leaves the start of the range open in practice.
            controller.dataMovimentoIni = DateTime.MinValue;
            controller.dataMovimentoFim = DateTime.Now;
        }

        private void btnSelecionaItem_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaItem();
            dgdMovimentosEstoque.Items.Refresh();
        }

        private void dgdMovimentosEstoque_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var movimentoEstoque = e.Row.Item as MovimentoEstoque;
            // A recycled row drops the colour of the movement it showed before.
            e.Row.ClearValue(DataGridRow.ForegroundProperty);
            // Type C rows are blue and type E rows are green; any other type, or a row that is not
            // a movement, keeps the default colour.
            if (movimentoEstoque != null && movimentoEstoque.tipo == "C")
            {
                e.Row.Foreground = Brushes.Blue;
            }

            if (movimentoEstoque != null && movimentoEstoque.tipo == "E")
            {
                e.Row.Foreground = Brushes.Green;
            }
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            controller.ExecutaPesquisa();
            dgdMovimentosEstoque.Items.Refresh();
        }
    }
}
