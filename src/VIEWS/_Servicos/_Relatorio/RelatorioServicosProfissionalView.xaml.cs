/*
 * Hosts the professional-services report. The controller is the view's DataContext, so the
 * bindings carry the filters. The buttons and the menu action forward to the controller's
 * selection and report methods.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Main.CONTROLLERS._Servicos._Relatorios;

namespace Main.VIEWS._Servicos._Relatorio
{
    /// <summary>
    /// Interaction logic for RelatorioServicosProfissionalView.xaml
    /// </summary>
    public partial class RelatorioServicosProfissionalView : VIEW
    {
        RelatorioServicosProfissionalController controller = new RelatorioServicosProfissionalController();

        public RelatorioServicosProfissionalView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "SR", "Executa Relatório");

            //Amarrando o controller com a view
            this.DataContext = controller;
        }
        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            controller.ExecutaRelatorio();
        }
        private void btnSelecaoServico_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaServico();
        }
        private void btnSelecionaProfissional_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaProfissional();
        }
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            // Defaults the end date to now when the view loads, leaving the start date to the
            // user.
            dpkDataServicoFim.SelectedDate = DateTime.Now;
        }
    }
}
