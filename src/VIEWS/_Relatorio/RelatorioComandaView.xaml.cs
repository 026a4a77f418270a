/*
 * WPF filter screen for the comanda report. Client and professional are chosen through selection
 * lists and held as the DataContext of their code and name boxes, and the services come from
 * ComandaController into a combo box. The execute action reads these together with the comanda
 * number interval, the emission dates and the pending type. It then asks the controller for the
 * matching comandas and opens them in a ComandaReportView.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Main.OBJETOS;
using Main.REPORTS.RComanda;
using Main.VIEWS;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;


namespace Main.VIEWS._Relatorio
{
    /// <summary>
    /// Interaction logic for RelatorioComandaView.xaml
    /// </summary>
    public partial class RelatorioComandaView : Core.MVC.VIEW
    {

        private Main.CONTROLLERS.ComandaController controller = new CONTROLLERS.ComandaController();
        private Cliente cliente = new Cliente();
        private Profissional profissional = new Profissional();
        private Servico servico = new Servico();

        public RelatorioComandaView()
        {
            InitializeComponent();

            this.VIEW_SetMenuBar(MenuBar, "SR", "Executar");

            AtualizaDataContext();
        }

        /// <summary>
        /// Rebinds the code/name boxes after each selection because the selection replaces the
        /// cliente and profissional objects instead of changing them. The services list is loaded
        /// only once, so a chosen service stays selected.
        /// </summary>
        private void AtualizaDataContext()
        {
            this.txtClienteNome.DataContext = this.txtClienteCodigo.DataContext = cliente;
            this.txtProfissionalCodigo.DataContext = this.txtProfissionalNome.DataContext = profissional;
            if (this.cbxServicos.ItemsSource == null)
                this.cbxServicos.ItemsSource = this.controller.GetServicos();
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView selecao = new ListaParaSelecaoView();
            // The code box text is passed as the starting search; if the list returns null, the
            // boxes are bound to null and execute then passes a null cliente.
            cliente = (Cliente)selecao.ShowLista<Cliente>(new ClienteModel(), new string[] { "codigo", "nome" }, txtClienteCodigo.Text);
            AtualizaDataContext();
        }

        private void btnProfissionalSelecao_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView selecao = new ListaParaSelecaoView();
            profissional = (Profissional)selecao.ShowLista<Profissional>(new ProfissionalModel(), new string[] { "codigo", "nome" }, txtProfissionalCodigo.Text);
            AtualizaDataContext();
        }

        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            // Filters are read from the boxes' DataContext, which AtualizaDataContext keeps equal
            // to the objects last selected.
            Cliente cliente = txtClienteCodigo.DataContext as Cliente;
            Profissional profissional = txtProfissionalCodigo.DataContext as Profissional;
            Servico servico = this.cbxServicos.SelectedItem as Servico;
            // Without a picked date the range stays open, with MinValue for the start and MaxValue
            // for the end.
            DateTime dataEmissaoIni = DateTime.MinValue;
            DateTime dataEmissaoFim = DateTime.MaxValue;

            if (this.dpkDataEmissaoIni.SelectedDate != null)
                dataEmissaoIni = this.dpkDataEmissaoIni.SelectedDate.Value;

            if (this.dpkDataEmissaoFim.SelectedDate != null)
                dataEmissaoFim = this.dpkDataEmissaoFim.SelectedDate.Value;

            string _tipoPendencia = cbxTipoPendência.Text;

            // Only the first letter of the chosen pending type is sent, so a text "Abc" becomes
            // "A"; an empty choice stays empty.
            if (!string.IsNullOrEmpty(_tipoPendencia))
                _tipoPendencia = _tipoPendencia.Substring(0, 1);

            List<Cliente_Comanda> lsCliComanda = controller.GetListComandas(this.txtIntervaloNumComanda.Text, cliente, profissional, servico, dataEmissaoIni, dataEmissaoFim, _tipoPendencia);

            ComandaReportView reportView = new ComandaReportView(lsCliComanda);
            // Show opens the report without blocking, so this screen stays usable while the report
            // is open.
            reportView.Show();
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            // Reads the same filters, with the same defaults, as VIEW_GenericoExecuteProcesso.
            Cliente cliente = txtClienteCodigo.DataContext as Cliente;
            Profissional profissional = txtProfissionalCodigo.DataContext as Profissional;
            Servico servico = this.cbxServicos.SelectedItem as Servico;
            DateTime dataEmissaoIni = DateTime.MinValue;
            DateTime dataEmissaoFim = DateTime.MaxValue;

            if (this.dpkDataEmissaoIni.SelectedDate != null)
                dataEmissaoIni = this.dpkDataEmissaoIni.SelectedDate.Value;

            if (this.dpkDataEmissaoFim.SelectedDate != null)
                dataEmissaoFim = this.dpkDataEmissaoFim.SelectedDate.Value;

            string _tipoPendencia= cbxTipoPendência.Text;

            if (!string.IsNullOrEmpty(_tipoPendencia))
                _tipoPendencia = _tipoPendencia.Substring(0, 1);

        }

        private void dpkDataEmissaoIni_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a start date fills an empty end with the same day, which makes a one-day
            // range; an end already chosen is kept.
            if (!dpkDataEmissaoFim.SelectedDate.HasValue)
                dpkDataEmissaoFim.SelectedDate = dpkDataEmissaoIni.SelectedDate;
        }

        private void txtIntervaloNumComanda_GotFocus(object sender, RoutedEventArgs e)
        {
            this.lblDica.Visibility =  Visibility.Hidden;
        }

        private void lblDica_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking lblDica moves focus to the interval box, whose GotFocus handler then hides
            // the label.
            this.txtIntervaloNumComanda.Focus();
        }

        private void txtProfissionalCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the professional list by reusing the button handler; the KeyEventArgs
            // serves as its RoutedEventArgs.
            if (Key.Return == e.Key)
                btnProfissionalSelecao_Click(sender, e);
        }

        private void txtClienteCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
                btnSelecaoCliente_Click(sender, e);
        }
    }

    /// <summary>
    /// Extends Comanda with cliente_nome, a client name field kept alongside the comanda fields.
    /// </summary>
    class AuxDataGrid : Comanda
    {
        public string cliente_nome { get; set; }
    }
}
