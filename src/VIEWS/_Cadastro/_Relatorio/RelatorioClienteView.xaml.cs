/*
 * Report screen whose menu action runs controller.ExecutaRelatorio. Its buttons call the
 * controller's client and service pickers, and the view's bindings read the controller's state.
 */
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Main.OBJETOS;
using Main.REPORTS;
using Main.CONTROLLERS._Servicos._Relatorios;
using Main.CONTROLLERS._Cadastros.Relatorio;

namespace Main.VIEWS._Cadastro._Relatorio
{
    /// <summary>
    /// Interaction logic for RelatorioClienteView.xaml
    /// </summary>
    public partial class RelatorioClienteView : VIEW
    {
        RelatorioClienteController controller = new RelatorioClienteController();

        public RelatorioClienteView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "SR", "Executar Relatório");

            this.DataContext = controller;
        }

        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            controller.ExecutaRelatorio();
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaCliente();
        }

        private void btnSelecaoServico_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaServico();
        }
    }
}
