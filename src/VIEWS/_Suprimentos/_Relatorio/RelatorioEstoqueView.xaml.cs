/*
 * Stock report screen. The menu action fetches a DataTable from RelatorioEstoqueController and
 * shows it in TelaReport. The item button calls the controller's item picker.
 */
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Main.REPORTS;
using System.Data;
using Main.CONTROLLERS._Suprimentos;

namespace Main.VIEWS._Suprimentos._Relatorio
{
    /// <summary>
    /// Interaction logic for RelatorioEstoqueView.xaml
    /// </summary>
    public partial class RelatorioEstoqueView : VIEW
    {
        RelatorioEstoqueController controller = new RelatorioEstoqueController();

        public RelatorioEstoqueView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "SR", "Executar Relatório");
            this.DataContext = controller;

        }

        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            DataTable dataTable = controller.GetItensEstoque();
            TelaReport tela = new TelaReport("Main.REPORTS.RSuprimentos.EstoqueReport.rdlc", "EstoqueReportDT", dataTable);
            // Show opens the report without blocking, unlike the modal ShowDialog used by the
            // service report.
            tela.Show();
        }

        private void btnSelecaoItem_Click(object sender, RoutedEventArgs e)
        {
            controller.SelecionaItem();
        }
    }
}
