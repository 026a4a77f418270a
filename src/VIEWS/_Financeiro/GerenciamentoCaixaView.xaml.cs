/*
 * Shows the entries of one cash register, totals its credits and debits, and opens the dialogs
 * that add, cancel or transfer entries. The caixa field is the shared state: the constructor loads
 * the open register, and the selection dialog or the open/close dialog can replace it. Nearly
 * every action ends by calling VIEW_PesquisarDados, which fetches the entries again, binds the
 * non-cancelled ones to the grid and recomputes the totals. BloqueiaAcoes runs after each register
 * change, so the buttons that change entries follow the current register's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Core.HELPERS;
using Core.MVC;
using Core.UTIL;
using Main.CONTROLLERS._Financeiro;
using Main.MODELS._Financeiro;
using Main.OBJETOS;
using Main.REPORTS;
using Main.VIEWS._Servico;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for GerenciamentoCaixaView.xaml
    /// </summary>

    public partial class GerenciamentoCaixaView : VIEW
    {
        /// <summary>
        /// Full list returned by the controller, cancelled entries included; the grid shows a
        /// filtered view, and the closing report uses this list as is.
        /// </summary>
        private List<LacamentosFluxoCaixaOBJ> lancamentos;

        /// <summary>
        /// Replaced in the constructor by GetCaixaAberto, so it can be null from then on; the
        /// handlers below check for that.
        /// </summary>
        private Caixa caixa = new Caixa();
        private CaixaController caixaController = new CaixaController();
        private LancamentoCaixaController controller = new LancamentoCaixaController();
        /// <summary>
        /// Both bounds are reset to the whole DateTime range before each query, so entries are
        /// never limited by date.
        /// </summary>
        private DateTime minDate = new DateTime();
        private DateTime maxDate = new DateTime();
        #region TELA

        public GerenciamentoCaixaView()
        {
            InitializeComponent();

            VIEW_SetMenuBar(MenuBarGerCaixa, "P,SR");

            caixa = caixaController.GetCaixaAberto();
        }
        #endregion TELA

        #region EVENTOS

        //RETORNA CAIXA
        private void btnSelecaoCaixa_Click(object sender, RoutedEventArgs e)
        {

            ListaParaSelecaoView selecao = new ListaParaSelecaoView();
            // The typed code is passed to the list dialog, and whatever the dialog returns, null
            // included, becomes the current register.
            caixa = (Caixa)selecao.ShowLista<Caixa>(new CaixaModel(), new[] { "codigo", "dt_caixa|dd/MM/yy" },txtCaixaCodigo.Text);

            // Refreshes the data before the buttons are locked or unlocked, so the totals and grid
            // match the new selection.
            VIEW_PesquisarDados(sender, e);
            AtualizaDataContext();
            BloqueiaAcoes();
        }

        private void BloqueiaAcoes()
        {
            var list = new List<object> { btnCancelar, btnLancarComanda, btnLancarDespesa, btnLancarReceita, btnMovimento, btnSangria, btnValeAoProfissional };
            // No register (null, or the unsaved placeholder with id 0) or a closed ("F") one locks
            // every action that changes entries. The report, open/close and open-tickets buttons
            // stay available.
            if (caixa == null || caixa.id == 0 || caixa.situacao == "F")
            {
                viewHelper.Bloqueia(list);
            }

            else
            {
                viewHelper.Desbloqueia(list);
            }
        }

        //ATUALIZA DATACONTEXT DA VIEW
        private void AtualizaDataContext()
        {
            try
            {
                if (caixa == null)
                {
                    caixa = new Caixa();
                }

                DataContext = caixa;

            if (caixa.situacao.Equals("A"))
                lblSituacaoCaixa.Content = "Aberto";
            else
                lblSituacaoCaixa.Content = "Fechado";
            }
            catch (NullReferenceException)
            {                
            }
        }

        /// <summary>
        /// Does nothing until a saved register (non-zero id) is selected; ValidaConsulta shows the
        /// message otherwise.
        /// </summary>
        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            if (ValidaConsulta())
            {
                
                AtualizaDataContext();
                // When the code box holds a different, non-empty code, the selection dialog opens
                // again. That handler calls this method in turn, so the query below then runs with
                // the chosen register.
                if (!txtCaixaCodigo.Text.Equals(caixa.codigo.ToString()) && !txtCaixaCodigo.Text.Equals(""))
                {
                    btnSelecaoCaixa_Click(null, null);
                }

                minDate = DateTime.MinValue;
                maxDate = DateTime.MaxValue;

                Conta contaDef = caixaController.GetContaDefault();

                // Only entries for this register on the default account are fetched; the other
                // filters are left empty, null or zero.
                lancamentos = controller.GetListLancamentosCaixa("", null, null, caixa, minDate, maxDate, null, 0, contaDef.id);
                // Cancelled ("CAN") entries are hidden here, and CalculaGerenciamentoTotaisCaixa
                // sums this filtered source.
                dgdLancamentos.ItemsSource =  lancamentos.Where(x=>x.status_lcto!= "CAN");

                CalculaGerenciamentoTotaisCaixa();
            }
        }

        /// <summary>
        /// Reads the grid's ItemsSource, so it has to run after VIEW_PesquisarDados binds it. The
        /// CAN check inside the loop repeats the filter, and entries whose flag is neither C nor D
        /// count toward neither total.
        /// </summary>
        public void CalculaGerenciamentoTotaisCaixa()
        {

            double creditos = 0;
            double debitos = 0;

            double saldo = 0;

              foreach (LacamentosFluxoCaixaOBJ item in dgdLancamentos.ItemsSource){

                if (item.ind_cred_deb.Equals("C") && !item.status_lcto.Equals("CAN"))
                    creditos += item.vlr_lcto;

                else if (item.ind_cred_deb.Equals("D") && !item.status_lcto.Equals("CAN"))
                    debitos += item.vlr_lcto;
              }

              

              // Example: credits 300 and debits 120 give a saldo of 180, shown in green. If the
              // opening balance is 50, the box shows 230.
              saldo = creditos - debitos;

                txtCreditos.Text = string.Format("{0:C}", creditos);
                txtDebitos.Text = string.Format("{0:C}", debitos);

                // The colour depends on the movement alone, not on the opening balance added in
                // the text below. An opening balance of 50 with no entries therefore shows black.
                if (saldo > 0)
                    txtSaldoTotal.Foreground = System.Windows.Media.Brushes.Green;

                else if (saldo < 0)
                    txtSaldoTotal.Foreground = System.Windows.Media.Brushes.Red;

                else
                    txtSaldoTotal.Foreground = System.Windows.Media.Brushes.Black;

                txtSaldoTotal.Text = string.Format("{0:C}", saldo + caixa.sld_inicial);
        }

        #endregion EVENTOS



        #region VALIDAÇÃO
        /// <summary>
        /// Id 0 marks the placeholder register that AtualizaDataContext creates when the register
        /// is null, so both cases count as not selected.
        /// </summary>
        internal bool ValidaConsulta()
        {
            if (caixa == null || caixa.id == 0)
            {
                Mensagem.Show("O Caixa é obrigatório", "Informação");
                return false;
                
            }
            return true;
        }
        #endregion VALIDAÇÃO

        private void txtCaixaCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSelecaoCaixa_Click(null, null);
            }
        }

        private void dgdLancamentos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            LancamentosFluxoCaixa lancamento = dgdLancamentos.SelectedItem as LancamentosFluxoCaixa;
            if (Valida.IsObjetoSelecionado(lancamento, "Lançamento"))
            {
                if (lancamento.comanda_id != 0)
                    new CadastroComandaView(lancamento.comanda_id).ShowDialog();
            }
        }

        /// <summary>
        /// Only selected entries with status "INC" are cancelled. Other selected rows are skipped
        /// without a message, and the grid is refreshed even when the user answers no.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            if (caixa.situacao.Equals("F"))
            {
                Mensagem.Show("Não é permitido o cancelamento de lançamentos de caixas Fechados");
            }
            else
            {
                if (Mensagem.PerguntaSimNao("Você realmente deseja cancelar os Lançamentos selecionados?", "Cancelamento de Lançamentos"))
                {
                    foreach (LacamentosFluxoCaixaOBJ item in dgdLancamentos.SelectedItems)
                    {
                        if (item.status_lcto.Equals("INC"))
                        {
                            controller.CancelaLancamentosCaixa(item.id);
                        }
                    }
                }
            }
            VIEW_PesquisarDados(sender, e);
        }

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            // The register is null when the constructor found no open register; the screen then
            // stays empty until the user selects one.
            if (caixa != null)
            {
                AtualizaDataContext();
                VIEW_PesquisarDados(null, null);
            }
        }

        private void btnMovimento_Click(object sender, RoutedEventArgs e)
        {
            // Uses the currently open register fetched again, not the one on screen, so a closed
            // register selected here still gets entries in the open one.
            Caixa cxa = caixaController.GetCaixaAberto();
            if(cxa != null)
            {
                new LancamentoCaixaView(cxa, "C").ShowDialog();
                VIEW_PesquisarDados(sender, e);

            }else
                Mensagem.Show("Não existe caixa aberto. Favor abra para realizar lançamentos.");
        }

        /// <summary>
        /// Plain record with one field per report column; this file itself never fills it.
        /// </summary>
        public class FechamentoCaixaReport
        {
            public long comanda_num { get; set; }
            public long lancamento_num { get; set; }
            public string lancamento_tipo { get; set; }
            public DateTime lancamento_data { get; set; }
            public double lancamento_valor { get; set; }
        }
        private void btnRelatorioFechamento_Click(object sender, RoutedEventArgs e)
        {
            if (caixa != null)
            {
                // Sends the unfiltered list, so the report also gets the cancelled entries that
                // the grid hides.
                var report = new TelaReport("Main.REPORTS.RFinanceiro.FechamentoCaixaReport.rdlc", "dsFechamentoCaixaReport", lancamentos);

                report.Show();
            }
            else
                Mensagem.Show("Escolha um caixa.");
        }

        private void btnAberturaEFechamento_Click(object sender, RoutedEventArgs e)
        {
            CaixaView view = new CaixaView();
            view.ShowDialog();
            // Whatever the open/close dialog returns becomes the current register, and the buttons
            // are locked or unlocked to match its state.
            caixa = view.GetCaixa();
            VIEW_PesquisarDados(sender, e);
            BloqueiaAcoes();
        }

        private void btnLancarComanda_Click(object sender, RoutedEventArgs e)
        {
            // If the ticket dialog or the refresh throws, the stack trace is logged and the grid
            // keeps its old data.
            try
            {
                CadastroComandaView cadastraComandaView = new CadastroComandaView();
                cadastraComandaView.ShowDialog();

                VIEW_PesquisarDados(sender, e);
            }
            catch (Exception ex)
            {

                DebugHelper debug = new DebugHelper("Erro_Aplicacao_");
                debug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void dgdLancamentos_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var data = e.Row.Item as LacamentosFluxoCaixaOBJ;

            if (data.ind_cred_deb == "C")
                e.Row.Foreground = Brushes.Green;
            else if (data.ind_cred_deb == "D")
                e.Row.Foreground = Brushes.Red;
            // This check runs after the credit/debit colouring, so a cancelled entry or one
            // without status always shows pale whatever its C/D flag.
            if (string.IsNullOrEmpty(data.status_lcto) || data.status_lcto.Equals("CAN"))
            {
                e.Row.Foreground = Brushes.WhiteSmoke;
            }
        }

        private void btnValeAoProfissional_Click(object sender, RoutedEventArgs e)
        {
            new ValeProfissionalView().ShowDialog();
            VIEW_PesquisarDados(sender, e);
        }

        private void btnSangria_Click(object sender, RoutedEventArgs e)
        {
            // The transfer dialog is preset to move money from the default cash account to the
            // default withdrawal account, using the default withdrawal movement type.
            Conta contaOrigem = controller.contaModel.ContaDefaultCaixa();
            Conta contaDestino = controller.contaModel.ContaDefaultSangria();
            TipoMovimento tipoMvto = controller.tipoMvtoCaixaModel.GetTipoMvtoDefaultSangria();

            new TransferenciaContasView(contaOrigem.codigo, contaDestino.codigo, tipoMvto.id,0).ShowDialog();
            VIEW_PesquisarDados(sender, e);

        }

        private void btnLancarDespesa_Click(object sender, RoutedEventArgs e)
        {
            // Both launch buttons open the same dialog; only the "D" or "C" argument sets the
            // entry direction, and the grid is refreshed even when validation fails.
            if (Valida.isObjetoInserido(caixa, "Caixa"))
                new LancamentoCaixaView(caixa, "D").ShowDialog();
            VIEW_PesquisarDados(sender, e);
        }

        private void btnLancarReceita_Click(object sender, RoutedEventArgs e)
        {
            if (Valida.isObjetoInserido(caixa, "Caixa"))
                new LancamentoCaixaView(caixa, "C").ShowDialog();
            VIEW_PesquisarDados(sender, e);
        }

        private void btnComandasAbertas_Click(object sender, RoutedEventArgs e)
        {
            if (Valida.isObjetoInserido(caixa, "Caixa"))
                new Main.VIEWS._Servicos._Servico._Comanda.ListaComandasView(caixa, "Lista de Comandas").ShowDialog();
            VIEW_PesquisarDados(sender, e);
        }
    }
}
