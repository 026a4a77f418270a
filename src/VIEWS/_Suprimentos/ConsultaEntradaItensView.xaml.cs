/*
 * Search screen for goods receipts, bound to `ConsultaEntradaItensController`, which holds the
 * filters and the result list. The supplier filter is chosen in a selection dialog. Searching
 * reloads the controller's list and redraws the grid. Opening a receipt, by button or
 * double-click, shows the entry screen modally and then searches again, so changes made there show
 * in the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.MVC;
using Main.OBJETOS;
using Main.MODELS._Cadastros;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Suprimentos;
using Main.VIEWS;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for ConsultaEntradaItensView.xaml
    /// </summary>
    public partial class ConsultaEntradaItensView : VIEW
    {
        #region Instancia Controller

        /// <summary>
        /// Shared by every handler and used as the DataContext, so filter fields and results bind
        /// to it.
        /// </summary>
        ConsultaEntradaItensController controller = new ConsultaEntradaItensController();

        #endregion

        #region construtor

        public ConsultaEntradaItensView()
        {
            InitializeComponent();

            VIEW_SetMenuBar(MenuBar, "P,SR");
            
            this.DataContext = controller;

            // The end-date filter starts at the current moment.
            controller.DataEntradaFim = DateTime.Now;
        }

        #endregion

        #region Eventos de Controle

        private void btnSelecaoFornecedor_Click(object sender, RoutedEventArgs e)
        {

            ListaParaSelecaoView listaSelect = new ListaParaSelecaoView();

            // A cancelled choice or a non-supplier result sets the filter to null.
            controller.fornecedor = listaSelect.ShowLista<Fornecedor>(new FornecedorModel(), new[] { "codigo", "nome" }, pFiltro:txtFornecedorCodigo.Text) as Fornecedor;

            controller.CONTROLLER_PropriedadeAlterada("");
        }
                
        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            controller.ListRecebimentosRefresh();

            // Makes the grid re-read its items after the controller reloads the list.
            dgdRecebimentos.Items.Refresh();
        }

        internal void btnAbrirRecebimento_Click(object sender, RoutedEventArgs e)
        {
            Recebimento recebimentoSelecionado = dgdRecebimentos.SelectedItem as Recebimento;

            if (recebimentoSelecionado != null)
            {
                LancamentoEntradaItensView lancamentoEntradaView = new LancamentoEntradaItensView(recebimentoSelecionado);
                lancamentoEntradaView.ShowDialog();
            }

            // Runs the search again even when nothing was selected.
            VIEW_PesquisarDados(sender, e);

        }
        
        #endregion

        /// <summary>
        /// A double-click opens the selected receipt through the same path as the button.
        /// </summary>
        private void dgdRecebimentos_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnAbrirRecebimento_Click(sender, e);
        }
        

    }
}
