/*
 * Screen for a cash register report, bound to its controller. The menu's process button runs the
 * report, and a selection button asks the controller to choose a register.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Core.HELPERS;
using Main.MODELS;
using Main.VIEWS;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Financeiro._Relatorios;

namespace Main.VIEWS._Financeiro._Relatorio
{
    /// <summary>
    /// Interaction logic for RelatorioCaixaView.xaml
    /// </summary>
    public partial class RelatorioCaixaView : VIEW
    {
        RelatorioCaixaController controller = new RelatorioCaixaController();

        public RelatorioCaixaView()
        {
            InitializeComponent();
            // The DataContext is the controller, so the XAML bindings read their values from its
            // properties.
            this.DataContext = controller;
            this.VIEW_SetMenuBar(MenuBar,
                "SR",
    	        "Executa Relatório");	
        }


        public override void VIEW_GenericoExecuteProcesso(Object sender, RoutedEventArgs e)
        {
            controller.ExecutaRelatorio();
        }

        private void btnSelecao_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaCaixa();
        }
    }
}
