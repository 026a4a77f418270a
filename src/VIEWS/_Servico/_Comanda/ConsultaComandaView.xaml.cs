/*
 * Searches comandas by number range, client, professional, service, emission dates, pending type
 * and a package option, and shows the result in dgdComandas. Client and professional are picked
 * from a selection list and kept as the DataContext of their code and name boxes.
 * VIEW_PesquisarDados reads them back from there, with the other filters, before asking
 * ComandaController for the list. Opening a row by double-click or the edit button shows
 * CadastroComandaView as a dialog and then searches again, as deleting does. The second
 * constructor starts with a given client and number range and searches at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Main.CONTROLLERS;

using Main.MODELS._Servicos;
using Main.MODELS._Cadastros;
using Main.MODELS;

using Main.OBJETOS;

using Core.MVC;
using Core.HELPERS;

namespace Main.VIEWS._Servico._Comanda
{
    /// <summary>
    /// Interaction logic for ConsultaComandaView.xaml
    /// </summary>
    public partial class ConsultaComandaView : VIEW
    {
        ComandaController controller = new ComandaController();

        /// <summary>
        /// cliente and profissional start as empty instances, so the boxes have something to bind
        /// to before any selection.
        /// </summary>
        Cliente cliente = new Cliente();
        Profissional profissional = new Profissional();
        Servico servico = new Servico();

        public ConsultaComandaView()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "P,A,SR");
            AtualizaDataContext();
        }

        public ConsultaComandaView(Cliente pCliente, string pIntervaloComandas = null)
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "P,A,SR");
            // A null client keeps the empty instance.
            this.cliente = pCliente ?? this.cliente;
            this.txtIntervaloNumComanda.Text = pIntervaloComandas;

            AtualizaDataContext();
            VIEW_PesquisarDados(this, null);
        }

        /// <summary>
        /// Must run after each selection replaces cliente or profissional, since the boxes stay
        /// bound to the old instance until their DataContext is set again.
        /// </summary>
        private void AtualizaDataContext()
        {
            this.txtClienteNome.DataContext = this.txtClienteCodigo.DataContext = this.cliente;
            this.txtProfissionalNome.DataContext = this.txtProfissionalCodigo.DataContext = this.profissional;
            // Loaded only once, so a chosen service stays selected after picking a client or
            // professional.
            if (this.cbxServicos.ItemsSource == null)
                this.cbxServicos.ItemsSource = this.controller.GetServicos();
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();
            // The list is filtered by the code typed in the box; if ShowLista returns null, the
            // cast gives null and the search then gets no client.
            cliente = (Cliente)(lista.ShowLista<Cliente>(new ClienteModel(), pFiltro: txtClienteCodigo.Text, arrColunasClasse: new string[]{"codigo", "nome"}));
            AtualizaDataContext();
        }

        private void btnProfissionalSelecao_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();
            profissional = (Profissional)(lista.ShowLista<Profissional>(new ProfissionalModel(), pFiltro: txtProfissionalCodigo.Text, arrColunasClasse: new string[] { "codigo", "nome" }));
            AtualizaDataContext();
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            EsperaProcessoView janelaEspera = new EsperaProcessoView(0, 0, 1);
            janelaEspera.Show();

            // These locals hide the fields and read the filters from the bound boxes and the
            // combo.
            Cliente cliente = txtClienteCodigo.DataContext as Cliente;
            Profissional profissional = txtProfissionalCodigo.DataContext as Profissional;
            Servico servico = cbxServicos.SelectedItem as Servico;

            // An empty date picker leaves its end of the range at DateTime.MinValue or
            // DateTime.MaxValue, as wide as DateTime allows.
            DateTime dtInicio = DateTime.MinValue;
            DateTime dtFinal = DateTime.MaxValue;

            if (dpkDataEmissaoIni.SelectedDate != null)
            { dtInicio = (DateTime)dpkDataEmissaoIni.SelectedDate; }

            if (dpkDataEmissaoFim.SelectedDate != null)
            { dtFinal = (DateTime)dpkDataEmissaoFim.SelectedDate; }

            string pendencia = cbxTipoPendência.Text;

            if (!string.IsNullOrEmpty(pendencia))
            {
                // Only the first character of the chosen text is passed, so a text of "Xyz"
                // becomes "X"; an empty choice stays empty.
                pendencia = pendencia.Substring(0, 1);
            }


            // IsChecked is a nullable bool; comparing it with true turns an unset box into false.
            dgdComandas.ItemsSource = controller.GetListComandas(txtIntervaloNumComanda.Text, cliente, profissional, servico, dtInicio, dtFinal, pendencia, (cbxMostraPacotes.IsChecked==true));

            janelaEspera.Close();
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            Comanda comanda = dgdComandas.SelectedItem as Comanda;

            // The selected comanda is deleted without confirmation, and the search runs again even
            // when nothing was selected.
            if (comanda!=null)
            {
                controller.DeleteComanda(comanda);
            }

            VIEW_PesquisarDados(sender, e);
        }

        private void dpkDataEmissaoIni_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing a start date with no end date makes the end the same day; an end date
            // already set is left alone.
            if (dpkDataEmissaoFim.SelectedDate == null)
            {
                dpkDataEmissaoFim.SelectedDate = dpkDataEmissaoIni.SelectedDate;
            }
        }

        private void txtIntervaloNumComanda_GotFocus(object sender, RoutedEventArgs e)
        {
            // The hint hides on focus and is not shown again here; clicking it focuses the box,
            // which hides it.
            lblDica.Visibility = System.Windows.Visibility.Hidden;
        }

        private void lblDica_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            txtIntervaloNumComanda.Focus();
        }

        private void dgdComandas_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OBJETOS.Cliente_Comanda comanda = this.dgdComandas.SelectedItem as OBJETOS.Cliente_Comanda;

            if (comanda == null)
            {
                return;
            }

            try
            {
                // The form opens with comanda.GetParente(). A failure is logged with the comanda
                // id and stack trace and a general message is shown, and the grid is searched
                // again either way.
                CadastroComandaView frmComanda = new CadastroComandaView(comanda.GetParente());
                frmComanda.ShowDialog();
            }
            catch (Exception ee)
            {
                Core.UTIL.DebugHelper debugHelper = new Core.UTIL.DebugHelper("ERRO_Consulta_Comanda");
                debugHelper.Log("Variaveis do erro: comanda.id:" + comanda.id);
                debugHelper.Log("Erro ao tentar abrir comanda: " + ee.Message + " trace:" + ee.StackTrace);

                Mensagem.Show("Ocorreu um erro inesperado ao tentar abrir comanda. Entre em contato com o Administrador do sistema.");
            }
            VIEW_PesquisarDados(sender, e);
        }

        private void txtProfissionalCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the professional list filtered by the typed code.
            if (Key.Return == e.Key)
            {
                btnProfissionalSelecao_Click(sender, e);
            }
        }

        private void txtClienteCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the client list filtered by the typed code.
            if (Key.Return == e.Key)
            {
                btnSelecaoCliente_Click(sender, e);  
            }
        }

        private void btnEditarComanda_Click(object sender, RoutedEventArgs e)
        {
            if (this.dgdComandas.SelectedItem as OBJETOS.Cliente_Comanda == null)
            {
                Mensagem.Show("Selecione uma comanda para editar.");
                return;
            }

            OBJETOS.Cliente_Comanda comanda = this.dgdComandas.SelectedItem as OBJETOS.Cliente_Comanda;
            CadastroComandaView frmComanda = new CadastroComandaView(comanda.GetParente());
            frmComanda.ShowDialog();
            VIEW_PesquisarDados(sender, e);
        }
    }

    /// <summary>
    /// Adds a cliente_nome property to Comanda.
    /// </summary>
    internal class AuxDataGrid : Comanda
    {
        public string cliente_nome { get; set; }
    }
}
