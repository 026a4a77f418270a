/*
 * Searches package comandas by number range, client, professional, service, issue-date range and
 * pending type, and lists them in a grid. Client and professional are chosen through a selection
 * dialog and bound to their text boxes. The search reads them back from those DataContexts, so
 * each pick must be followed by AtualizaDataContext. Double-clicking a row opens the client's
 * package management and then re-runs the search. The file also declares Comanda, the order record
 * with its totals and validity checks, and AuxDataGrid, which adds a client name to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Main.OBJETOS;
using Main.CONTROLLERS;
using Core.MVC;
using Core.HELPERS;
using Core.UTIL;

namespace Main.VIEWS._Servico._Pacote
{
    public partial class ConsultaPacoteView : VIEW
    {
        #region constructors
        /// <summary>
        /// Serves every query in this view: services for the combo box, the package list and
        /// deletion.
        /// </summary>
        ComandaController controller = new ComandaController();
        /// <summary>
        /// These start as empty objects, so the bindings have something to show before any pick.
        /// </summary>
        Cliente cliente = new Cliente();
        Profissional profissional = new Profissional();
        Servico servico = new Servico();
        public ConsultaPacoteView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "P,A,SR");
            AtualizaDataContext();
        }
        #endregion
        #region AtualizandoDataContext
        /// <summary>
        /// Rebinds the code and name boxes after each selection, because the picker replaces the
        /// cliente/profissional objects and the old DataContext would still hold the previous ones.
        /// The services list is loaded only once, so a chosen service stays selected.
        /// </summary>
        private void AtualizaDataContext()
        {
            txtClienteCodigo.DataContext = txtClienteNome.DataContext = cliente;
            txtProfissionalCodigo.DataContext = txtProfissionalNome.DataContext = profissional;
            if (cbxServicos.ItemsSource == null)
                cbxServicos.ItemsSource = controller.GetServicos();
        }
        #endregion
        #region pesquisa e seleção de cliente e profissional

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView view = new ListaParaSelecaoView();
            // Opens the picker filtered by whatever code is typed. The returned object replaces
            // the field, which is why the boxes are rebound right after.
            cliente = (Cliente)view.ShowLista<Cliente>(new Main.MODELS._Cadastros.ClienteModel(), new string[] { "codigo", "nome" }, txtClienteCodigo.Text);
            AtualizaDataContext();
        }
        private void btnProfissionalSelecao_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView view = new ListaParaSelecaoView();
            profissional = (Profissional)view.ShowLista<Profissional>(new Main.MODELS._Servicos.ProfissionalModel(), new string[] { "codigo", "nome" }, txtProfissionalCodigo.Text);
            AtualizaDataContext();
        }
        #endregion

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            // Read back from the DataContexts, which AtualizaDataContext keeps equal to the
            // cliente and profissional fields.
            Cliente cliSelecionado   = txtClienteCodigo.DataContext as Cliente;
            Profissional prfSelecionado = txtProfissionalCodigo.DataContext as Profissional;

            Servico servSelecionado = cbxServicos.SelectedItem as Servico;

            // Empty date pickers leave the bounds at the widest DateTime values, so an unset bound
            // does not restrict the search. Setting only the start date searches from that day
            // onward.
            DateTime vIni   = DateTime.MinValue;
            DateTime vFim   = DateTime.MaxValue;

            if (dpkDataEmissaoIni.SelectedDate != null)
            {
                vIni = (DateTime)dpkDataEmissaoIni.SelectedDate;
            }
            if (dpkDataEmissaoFim.SelectedDate != null)
                vFim = (DateTime)dpkDataEmissaoFim.SelectedDate;

            // Only the first character of the chosen pending type is passed to the controller; an
            // empty choice is passed unchanged.
            String tp_Pendencia = cbxTipoPendência.Text;
            if (!String.IsNullOrEmpty(tp_Pendencia))
                tp_Pendencia = tp_Pendencia.Substring(0, 1);

            // The number range goes to the controller as the raw text of the box, unparsed.
            dgdComandas.ItemsSource = controller.GetListPacotes(
                txtIntervaloNumComanda.Text,
                cliSelecionado,
                prfSelecionado,
                servSelecionado,
                vIni,
                vFim,
                tp_Pendencia);

        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            // Deletes only when a row is selected, but the grid is re-queried either way.
            Comanda comanda = dgdComandas.SelectedItem as Comanda;
            if (comanda != null)
            {
                controller.DeleteComanda(comanda);
            }
            this.VIEW_PesquisarDados(sender, e);
        }
        private void dpkDataEmissaoIni_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the start date into the end picker only while the end is empty, so one pick
            // gives a one-day range. An end date the user already chose is kept.
            if (dpkDataEmissaoFim.SelectedDate == null)
                dpkDataEmissaoFim.SelectedDate = dpkDataEmissaoIni.SelectedDate;
        }

        private void txtIntervaloNumComanda_GotFocus(object sender, RoutedEventArgs e)
        {
            // Hides the hint label over the range box once the box has focus.
            lblDica.Visibility = System.Windows.Visibility.Hidden;
        }

        private void lblDica_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            txtIntervaloNumComanda.Focus();
        }
        /// <summary>
        /// Only rows typed as Cliente_Comanda open the details, for the row's client; other row
        /// types are ignored. The grid is re-queried after the dialog closes, whether it succeeded
        /// or failed.
        /// </summary>
        private void dgdComandas_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Cliente_Comanda comanda     = dgdComandas.SelectedItem as Cliente_Comanda;

            if (comanda != null)
            {
                try
                {
                    GerenciamentoPacoteClienteView view = new GerenciamentoPacoteClienteView(comanda.cliente);
                    view.ShowDialog();
                }
                catch (Exception ex)
                {
                    // Logs the comanda id and the exception details, then shows only a generic
                    // message to the user.
                    DebugHelper debug = new DebugHelper("ERRO_Consulta_Comanda");
                    debug.Log("Variaveis do erro: comanda.id:"+comanda.id );
                    debug.Log("Erro ao tentar abrir comanda: " + ex.Message+" trace:"+ex.StackTrace);
                    Mensagem.Show("Ocorreu um erro inesperado ao tentar abrir comanda. Entre em contato com o Administrador do sistema.", null);
                }
                VIEW_PesquisarDados(sender, e);
            }

            
        }

        private void txtProfissionalCodigo_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter in the code box opens the same picker as the button, using the typed code as
            // the filter; the client box below works the same way.
            if (Key.Return == e.Key)
            {
                btnProfissionalSelecao_Click(sender, e);
            }
        }

        private void txtClienteCodigo_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                btnSelecaoCliente_Click(sender, e);
            }
        }

    }
}

namespace Main.OBJETOS
{
    #region modelos e auxiliares
    /// <summary>
    /// Order record. Setting obj_Cliente copies its id into cliente_id, but a null assignment
    /// leaves the old cliente_id in place.
    /// </summary>
    public class Comanda
    {
        public long id { get; set; }
        public long num_comanda { get; set; }
        public long cliente_id { get; set; }
        Cliente _cliente;
        public Cliente obj_Cliente
        {
            get
            {
                return _cliente;
            }
            set
            {
                _cliente = value;
                if (_cliente != null)
                {
                    cliente_id = _cliente.id;
                }
            }
        }
        public DateTime dt_emis { get; set; }
        public DateTime dt_sistema { get; set; }
        public double valor_total { get; set; }
        public string observacao { get; set; }
        public double valor_pago { get; set; }
        public long fechada { get; set; }
        public long num_pacote { get; set; }
        public long caixa_id { get; set; }

        //status da comanda fechada=1; aberta=0
        internal bool isFechada()
        {
            return this.fechada == 1;
        }
        internal bool isInvalida()
        {
            // Invalid when there is no client or the total is exactly zero; a negative total
            // passes.
            if (this.cliente_id == 0 || this.valor_total == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Returns the message for the first failing check, in the same order as isInvalida, or
        /// null when valid. The two methods must change together.
        /// </summary>
        internal string GetMensagemInvalido()
        {
            if (this.cliente_id == 0)
                return "Cliente da comanda deve ser informado.";
            if (this.valor_total == 0)
                return "Valor total da comanda não pode ser zero.";

            return null;
        }

        /// <summary>
        /// Recomputes both totals from zero. valor_total sums each item's quantidade times
        /// valor_unitario, and valor_pago sums the payments' vlr_movimento. For example, items 2×10
        /// and 1×5 with one payment of 15 give valor_total 25 and valor_pago 15. Both lists are
        /// required, since a null list throws on Count.
        /// </summary>
        internal void SetTotais(List<ItensComanda> pItensComanda, List<HistPagamentoComanda> pPagamentos)
        {
            this.valor_total = 0;

            for (int i = 0; i < pItensComanda.Count; i++)
            {
                this.valor_total = this.valor_total + pItensComanda[i].obj_valorTotal;
            }

            this.valor_pago = 0;
            for (int i = 0; i < pPagamentos.Count; i++)
            {
                this.valor_pago = this.valor_pago + pPagamentos[i].vlr_movimento;
            }
        }
    }
    #endregion
}

namespace Main.VIEWS._Servico._Pacote
{
    internal class AuxDataGrid : Comanda
    {
        /// <summary>
        /// Adds the client's name to the comanda fields for display in a grid row.
        /// </summary>
        public string cliente_nome { get; set; }
    }
}
