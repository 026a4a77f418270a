/*
 * Screen for a report of services by client, bound to its controller. Two buttons ask the
 * controller to choose services and clients, and the menu's process button runs the report. When
 * the window loads, the end date defaults to the current moment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Core.HELPERS;
using Main.MODELS;
using Main.VIEWS;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Servicos._Relatorios;

namespace Main.VIEWS._Servicos._Relatorio
{
    /// <summary>
    /// Interaction logic for RelatorioServicosClienteView.xaml
    /// </summary>
    public partial class RelatorioServicosClienteView : VIEW
    {
        private RelatorioServicosClienteController controller = new RelatorioServicosClienteController();

        public RelatorioServicosClienteView()
        {
               InitializeComponent();

	        this.VIEW_SetMenuBar(MenuBar, 
		        "SR",
    	        "Executa Relatório");	
            this.DataContext = controller;

        }

        public override void VIEW_GenericoExecuteProcesso(Object sender, RoutedEventArgs e)
        {
            controller.ExecutaRelatorio();
        }

        private void btnSelecaoServico_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaServico();
        }

        /// <summary>
        /// Selects clients, matching the "Clientes" label beside the button.
        /// </summary>
        private void btnSelecionaCliente_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaCliente();
        }

        /// <summary>
        /// Only the end date gets a default, the current date and time; the start date is not set
        /// here.
        /// </summary>
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            dpkDataServicoFim.SelectedDate = DateTime.Now;
        }

    }
}
