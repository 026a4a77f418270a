/*
 * Account management screen that filters cash-flow entries by client, supplier, cash register,
 * account, date range, credit/debit type and movement type. It lists the non-cancelled entries
 * with their credit, debit and balance totals. Each lookup button replaces a filter field through
 * ListaParaSelecaoView, and AtualizaDataContext then rebinds the text boxes to the new object.
 * Entry, transfer and cancel actions open dialogs or call the controller, then rerun the search.
 * The credit/debit combo decides which movement types fill the second combo, whose indexes line up
 * with tiposMvtoCaixa.
 */
using Core.HELPERS;
using Core.MVC;
using Core.UTIL;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Financeiro;
using Main.MODELS._Cadastros;
using Main.MODELS._Financeiro;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Totals for one search. They are zeroed before each search, then credit and debit are summed
    /// and saldo is computed from them.
    /// </summary>
    internal class Totais
    {
        internal double credito { get; set; }
        internal double debito { get; set; }
        internal double saldo { get; set; }

        internal void Zera() {
            credito = 0.0;
            debito = 0.0;
            saldo = 0.0;
        }
    }

    /// <summary>
    /// Interaction logic for GerenciamentoContaView.xaml
    /// </summary>
    public partial class GerenciamentoContaView : VIEW
    {
        /// <summary>
        /// The filter objects start out blank. A selection dialog replaces them and can leave them
        /// null when cancelled.
        /// </summary>
        LancamentoCaixaController controller = new LancamentoCaixaController();
        ClienteController clienteController = new ClienteController();
        CaixaController caixaController = new CaixaController();
        FornecedorController fornecedorController = new FornecedorController();
        TipoMvtoCaixaController tpmcController = new TipoMvtoCaixaController();
        Cliente cliente = new Cliente();
        Fornecedor fornecedor = new Fornecedor();
        Caixa caixa = new Caixa();
        Conta conta = new Conta();
        List<TipoMovimento> tiposMvtoCaixa = new List<TipoMovimento>();
        Totais totais = new Totais();

        public GerenciamentoContaView()
        {
            InitializeComponent();

            this.VIEW_SetMenuBar(MenuBar, "P,SR");

            this.AtualizaDataContext();
        }

        /// <summary>
        /// Must run after every reassignment of a filter field, because the text boxes stay bound
        /// to the old object otherwise. The chained assignment binds the code and name boxes
        /// together.
        /// </summary>
        void AtualizaDataContext() {
            txtClienteCodigo.DataContext = txtClienteNome.DataContext = cliente;
            txtFornecedorCodigo.DataContext = txtFornecedorNome.DataContext = fornecedor;
            txtCaixaCodigo.DataContext = caixa;
            txtCodigoConta.DataContext = txtDescricaoConta.DataContext = conta;
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            // The client filter is read back from the binding, while the other filters use the
            // fields directly.
            Cliente clienteFiltro = txtClienteCodigo.DataContext as Cliente;

            // Unset date pickers leave the range open, from MinValue to MaxValue.
            DateTime dataReferenciaIni = DateTime.MinValue;
            DateTime dataReferenciaFim = DateTime.MaxValue;

            #region selecao do tipo de movimento do caixa(C)Credito, (D)Debido
            String strTipoMvto;
            // Index 0 is credit and 1 is debit. Any other index, such as 2 set on load, passes
            // null to the search.
            if (cbxIndTipo.SelectedIndex == 0)
            {
                strTipoMvto = "C";
            }
            else if (cbxIndTipo.SelectedIndex == 1)
            {
                strTipoMvto = "D";
            }
            else { strTipoMvto = null; }
            #endregion

            #region Seleção do tipo de movimento do caixa
            long idTipoMvto;
            // Combo items were added in the same order as tiposMvtoCaixa, so the selected index
            // picks the matching type. With nothing selected, 0 is passed.
            if (cbxCaixaTipoMvto.SelectedIndex != -1)
            {
                idTipoMvto = tiposMvtoCaixa[cbxCaixaTipoMvto.SelectedIndex].id;
            }
            else
            {
                idTipoMvto = 0;
            }
            #endregion

            List<LacamentosFluxoCaixaOBJ> lfcl;

            if (dpkDataEmissaoIni.SelectedDate != null)
            {
                dataReferenciaIni = dpkDataEmissaoIni.SelectedDate.Value;

            }
            if (dpkDataEmissaoFim.SelectedDate != null) { 
                dataReferenciaFim = dpkDataEmissaoFim.SelectedDate.Value;
            }

            totais.Zera();
            // A cancelled account selection leaves conta null; it is then searched as no account
            // filter (0).
            lfcl = controller.GetListLancamentosCaixa(null, clienteFiltro, fornecedor, caixa, dataReferenciaIni, dataReferenciaFim, strTipoMvto, idTipoMvto, conta == null ? 0 : conta.id);
            // Entries with status "CAN" are left out of both the totals and the grid. Entries that
            // are neither "C" nor "D" are shown but not totalled.
            foreach (LacamentosFluxoCaixaOBJ obj in lfcl.Where(x => x.status_lcto != "CAN"))
            {
                if (obj.ind_cred_deb == "C") {
                    totais.credito += obj.vlr_lcto;
                }else if(obj.ind_cred_deb == "D"){
                    totais.debito += obj.vlr_lcto;
                }
            }

            // Example: credits of 500 and debits of 120.5 give a saldo of 379.5, shown as
            // "379.50".
            totais.saldo = totais.credito - totais.debito;
            txtTotalSaldo.Text = totais.saldo.ToString("0.00");
            txtTotalDebito.Text = totais.debito.ToString("0.00");
            txtTotalCredito.Text = totais.credito.ToString("0.00");

            // The grid gets a deferred LINQ query over lfcl, which is enumerated when the grid
            // reads it.
            dgdLancamentos.ItemsSource = lfcl.Where(x => x.status_lcto != "CAN");
        }

        private void btnFornecedorSelecao_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();

            // The typed code is passed as the initial filter for the list. A cancelled selection
            // leaves fornecedor null.
            fornecedor = lista.ShowLista<Fornecedor>(
                new FornecedorModel(),
                new string[] { "codigo", "nome" },
                txtFornecedorCodigo.Text,
                null,
                null,
                null) as Fornecedor;

            AtualizaDataContext();
        }

        private void txtFornecedorCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the code box runs the same lookup as the button.
            if (Key.Return == e.Key) {
                btnFornecedorSelecao_Click(sender, e);
            }
        }

        private void txtClienteCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                btnSelecaoCliente_Click(sender, e);
            }
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();

            cliente = lista.ShowLista<Cliente>(
                new ClienteModel(),
                new string[] { "codigo", "nome" },
                txtClienteCodigo.Text,
                null,
                null,
                null) as Cliente;

            AtualizaDataContext();
        }

        private void dpkDataEmissaoIni_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a start date while the end date is empty copies it, so the default is a
            // single-day range.
            if(dpkDataEmissaoFim.SelectedDate == null){
                dpkDataEmissaoFim.SelectedDate = dpkDataEmissaoIni.SelectedDate;
            }
        }

        private void dgdLancamentos_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LancamentosFluxoCaixa lancFluxoCaixa = dgdLancamentos.SelectedItem as LancamentosFluxoCaixa;

            // Returns when no row is selected or the selected row is not a LancamentosFluxoCaixa.
            if (lancFluxoCaixa == null) return;

            try
            {
                LancamentoCaixaView vw = new LancamentoCaixaView(lancFluxoCaixa);
                vw.ShowDialog();
                // Reruns the search after the dialog closes so edits show in the grid and totals.
                this.VIEW_PesquisarDados(null, null);

            }
            catch (Exception ex)
            {
                // A failure is logged with the entry id and shown as a message instead of being
                // thrown.
                var debug = new DebugHelper("ERRO_Consulta_Comanda");
                debug.Log("Variaveis do erro: lancamento.id:" + lancFluxoCaixa.id);
                debug.Log("Erro ao tentar abrir comanda: " + ex.Message + " trace:" + ex.StackTrace);
                Mensagem.Show("Ocorreu um erro inesperado ao tentar abrir o lançamento. Entre em contato com o Administrador do sistema.");

            }
        }
        

        private void btnSelecaoCaixa_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();

            caixa = lista.ShowLista<Caixa>(
                    new CaixaModel(),
                    new string[] { "codigo", "dt_caixa" },
                    txtCaixaCodigo.Text,
                    null,
                    null,
                    null) as Caixa;

            AtualizaDataContext();
        }

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting index 2 raises SelectionChanged, which loads both credit and debit movement
            // types.
            cbxIndTipo.SelectedIndex = 2;
        }

        /// <summary>
        /// Cria uma lista com os tipos de movimentos do caixa de acordo com filtro.
        /// (Se selecionar Entrada(C)Credido) ou Saida(D)Debido). 
        /// Caso não selecionar retorna tudo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxIndTipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbxIndTipo.SelectedIndex == 0)
            {
                // The argument is a list of quoted codes, separated by commas when there is more
                // than one.
                tiposMvtoCaixa = tpmcController.GetTipoMvtoCaixaCredDeb("'C'");
            }
            else if (cbxIndTipo.SelectedIndex == 1)
            {
                tiposMvtoCaixa = tpmcController.GetTipoMvtoCaixaCredDeb("'D'");
            }
            else { 
                tiposMvtoCaixa = tpmcController.GetTipoMvtoCaixaCredDeb("'D','C'"); 
            }
            // Clearing and refilling keeps each combo index aligned with tiposMvtoCaixa, and any
            // previous selection is lost.
            cbxCaixaTipoMvto.Items.Clear();
            foreach(TipoMovimento tipo in tiposMvtoCaixa){
                cbxCaixaTipoMvto.Items.Add(tipo.descricao);
            }
        }

        private void btnSelecaoConta_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();

            conta = lista.ShowLista<Conta>(
                    new ContaModel(),
                    new string[] { "codigo", "Descricao" },
                    txtCodigoConta.Text,
                    null,
                    null,
                    null) as Conta;

            AtualizaDataContext();
        }

        private void btnMaisFiltros_Click(object sender, RoutedEventArgs e)
        {
            // The button text holds the toggle state. Expanded uses 250 + 240, collapsed uses 100
            // + 390, so the two heights add up to 490 either way.
            if (btnMaisFiltros.Content.ToString() == "+Filtros")
            {
                gpbFiltros.Height = 250;
                dgdLancamentos.Height = 240;
                btnMaisFiltros.Content = "-Filtros";
            }
            else
            {
                gpbFiltros.Height = 100;
                dgdLancamentos.Height = 390;
                btnMaisFiltros.Content = "+Filtros";
            }
        }

        private void btnSelecaoConta_Click_1(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView lista = new ListaParaSelecaoView();

            // Unlike btnSelecaoConta_Click, this handler reruns the search right after the
            // selection. Enter in the account code box uses it.
            conta = lista.ShowLista<Conta>(
                new ContaModel(),
                new string[] { "codigo", "descricao" },
                txtCodigoConta.Text,
                null,
                null,
                null) as Conta;

            AtualizaDataContext();
            VIEW_PesquisarDados(sender, e);
        }

        private void txtCodigoConta_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSelecaoConta_Click_1(sender, e);
            }
        }

        private void dgdLancamentos_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            LancamentosFluxoCaixa lanc = e.Row.Item as LancamentosFluxoCaixa;
            // Colours credit rows green and debit rows red, and leaves other rows unchanged.
            if (lanc.ind_cred_deb == "C") {
                e.Row.Foreground = Brushes.Green;
            }
            else if (lanc.ind_cred_deb == "D")
            {
                e.Row.Foreground = Brushes.Red;
            }
        }

        private void btnTransferencia_Click(object sender, RoutedEventArgs e)
        {
            if(this.ValidaSelecaoConta()){
                TransferenciaContasView vw = new TransferenciaContasView(conta.codigo,0,0,0);
                vw.ShowDialog();
            }
            // The search reruns even when no account was selected.
            this.VIEW_PesquisarDados(sender, e);
        }

        /// <summary>
        /// The blank account the screen starts with (id 0) counts as no account selected.
        /// </summary>
        private bool ValidaSelecaoConta()
        {
            // A cancelled account selection leaves conta null, which also fails this check.
            if (conta != null && conta.id != 0) {
                return true;
            }
            Mensagem.Show("Selecione uma conta.");
            return false;
        }

        private void btnLançamento_Click(object sender, RoutedEventArgs e)
        {
            if (this.ValidaSelecaoConta())
            {
                LancamentoCaixaView vw = new LancamentoCaixaView(conta);
                vw.ShowDialog();
            }
            this.VIEW_PesquisarDados(sender, e);
        }

        private void btnCancelarLancamento_Click(object sender, RoutedEventArgs e)
        {
            List<LancamentosFluxoCaixa> lancamentos = new List<LancamentosFluxoCaixa>();
            LancamentosFluxoCaixa lanc;
            // Each selected grid row is converted to a LancamentosFluxoCaixa through
            // ObjetoHelper.GetBase before it is cancelled.
            foreach (LacamentosFluxoCaixaOBJ obj in dgdLancamentos.SelectedItems)
            {
                lanc = ObjetoHelper.GetBase<LacamentosFluxoCaixaOBJ>(typeof(LancamentosFluxoCaixa), obj) as LancamentosFluxoCaixa;
                lancamentos.Add(lanc);
            }

            if (lancamentos.Count == 0)
            {
                Mensagem.Show("Selecione um lançamento.");
                return;
            }

            // One blocked ("BLQ") entry stops the whole batch, and nothing is cancelled.
            var lancBloq = lancamentos.Where(x => x.status_lcto == "BLQ").FirstOrDefault();

            if (lancBloq != null)
            {
                Mensagem.Alert("Não é permitido cancelar lançamentos bloqueados.", "Atenção");
                return;
            }

            // The cancellation goes through the controller's model, and the search reruns
            // afterwards to refresh the grid and totals.
            controller.model.CancelaListaLancamentos(lancamentos);
            this.VIEW_PesquisarDados(sender, e);
        }
    }
}
