/*
 * Cash-flow screen. Each search reads the date pickers and shows the balance up to the start date.
 * It then loads the launches for the current client, supplier, cash register and account, and
 * totals credits and debits over the launches that are not cancelled ("CAN"). Double-clicking a
 * row opens that launch in a dialog, and the buttons open transfer and new-launch dialogs or
 * cancel the selected launches. After a dialog closes, or a cancellation goes through, the search
 * runs again so the grid and totals match the stored data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Core.HELPERS;
using Core.UTIL;
using Main.OBJETOS;
using Main.CONTROLLERS;
using Core.MVC;
using Main.MODELS._Financeiro;
using Core;
using Main.VIEWS;
using System.Windows.Controls.Primitives;
using Main.CONTROLLERS._Financeiro;


using Microsoft.Reporting.WinForms;
using Main.REPORTS.RComanda;
using System.Windows.Markup;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for GerenciamentoFluxoCaixaView.xaml
    /// </summary>
    public partial class GerenciamentoFluxoCaixaView : VIEW
    {
        LancamentoCaixaController controller = new LancamentoCaixaController();
        ClienteController clienteController = new ClienteController();
        CaixaController caixaController = new CaixaController();
        FornecedorController fornecedorController = new FornecedorController();
        TipoMvtoCaixaController tpmcController = new TipoMvtoCaixaController();

        /// <summary>
        /// Empty filter objects passed to each launch query; conta.id is sent as the account
        /// filter.
        /// </summary>
        Cliente cliente = new Cliente();
        Fornecedor fornecedor = new Fornecedor();
        Caixa caixa = new Caixa();
        Conta conta = new Conta();
        List<TipoMovimento> tiposMvtoCaixa = new List<TipoMovimento>();

        /// <summary>
        /// Unset pickers leave these open bounds, so an empty filter covers every date; each search
        /// takes them again from the pickers.
        /// </summary>
        DateTime dtInicio = DateTime.MinValue;
        DateTime dtFim = DateTime.MaxValue;

        /// <summary>
        /// Credit, debit and saldo accumulators, shared by every search and reset at its start.
        /// </summary>
        Totais totais = new Totais();

        public GerenciamentoFluxoCaixaView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "P,SR");
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            if (dpkDataEmissaoIni.SelectedDate != null)
                dtInicio = dpkDataEmissaoIni.SelectedDate.Value;
            else
                dtInicio = DateTime.MinValue;

            if (dpkDataEmissaoFim.SelectedDate != null)
                dtFim = dpkDataEmissaoFim.SelectedDate.Value;
            else
                dtFim = DateTime.MaxValue;

            // The balance is taken up to dtInicio, so with no start date it is asked for
            // DateTime.MinValue.
            double saldoAteData = controller.GetSaldoAteData(dtInicio);
            txtSaldoAteData.Text = saldoAteData.ToString("0.00");

            // Without this reset, each search would add onto the previous totals.
            totais.Zera();
            var lancamentos = controller.GetListLancamentosCaixa(null, cliente, fornecedor, caixa, dtInicio, dtFim, null, 0, conta.id);
            // Only launches that are not cancelled are counted. A flag other than "C" or "D" adds
            // to neither total.
            foreach (LacamentosFluxoCaixaOBJ lancamento in lancamentos.Where<LacamentosFluxoCaixaOBJ>(x => x.status_lcto != "CAN"))
            {


                if (lancamento.ind_cred_deb == "C")
                {
                    totais.credito += lancamento.vlr_lcto;
                }
                else if (lancamento.ind_cred_deb == "D")
                {
                    totais.debito += lancamento.vlr_lcto;
                }

            }

            // Example: credits of 150.00 and debits of 40.00 give a saldo of 110.00, shown as
            // "110.00".
            totais.saldo = totais.credito - totais.debito;
            txtTotalSaldo.Text = totais.saldo.ToString("0.00");
            txtTotalDebito.Text = totais.debito.ToString("0.00");
            txtTotalCredito.Text = totais.credito.ToString("0.00");

            // The grid gets the same not-cancelled subset that was summed, so the rows and the
            // totals agree.
            dgdLancamentos.ItemsSource = lancamentos.Where(x => x.status_lcto != "CAN");
        }

        private void dpkDataEmissaoIni_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing only a start date also fills the end date with the same day; an end date
            // already chosen is kept.
            if (dpkDataEmissaoFim.SelectedDate == null)
                dpkDataEmissaoFim.SelectedDate = dpkDataEmissaoIni.SelectedDate;
        }

        private void dgdLancamentos_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Ignores double-clicks when no launch row is selected.
            if (dgdLancamentos.SelectedItem as LacamentosFluxoCaixaOBJ == null)
                return;

            LacamentosFluxoCaixaOBJ cp = dgdLancamentos.SelectedItem as LacamentosFluxoCaixaOBJ;

            try
            {
                LancamentoCaixaView lv = new LancamentoCaixaView(cp);
                lv.ShowDialog();
                // Searches again after the dialog closes, so edits show in both the grid and the
                // totals.
                VIEW_PesquisarDados(null, null);
            }
            catch (Exception ex)
            {
                // Errors from opening or refreshing are logged with the launch id and reported to
                // the user, not rethrown.
                DebugHelper lg = new DebugHelper("ERRO_Consulta_Comanda");
                lg.Log("Variaveis do erro: lancamento.id:" + cp.id);
                lg.Log("Erro ao tentar abrir comanda: " + ex.Message + " trace:" + ex.StackTrace);
                Mensagem.Show("Ocorreu um erro inesperado ao tentar abrir o lançamento. Entre em contato com o Administrador do sistema.");
            }
        }

        private void dgdLancamentos_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            LancamentosFluxoCaixa lfc = e.Row.Item as LancamentosFluxoCaixa;
            if (lfc.ind_cred_deb == "C")
            {
                // Credits are drawn green and debits red; any other flag keeps the default colour.
                e.Row.Foreground = System.Windows.Media.Brushes.Green;
            }
            else if (lfc.ind_cred_deb == "D")
            {
                e.Row.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        #region Aba Lançamentos

        private void btnTransferencia_Click(object sender, RoutedEventArgs e)
        {
            if (ValidaSelecaoConta())
            {
                // The transfer dialog is opened with the current account's codigo and three zero
                // arguments, as they stand.
                TransferenciaContasView tv = new TransferenciaContasView(conta.codigo, 0, 0, 0);
                tv.ShowDialog();
            }


            // Searches again once the dialog has closed so that any transfer shows up.
            VIEW_PesquisarDados(sender, e);
        }

        private bool ValidaSelecaoConta()
        {
            if (conta != null)
                return true;

            Mensagem.Show("Selecione uma conta.");
            return true;
        }

        private void btnLançamento_Click(object sender, RoutedEventArgs e)
        {
            if (ValidaSelecaoConta())
            {
                // The new-launch dialog is opened for the current account.
                LancamentoCaixaView lv = new LancamentoCaixaView(conta);
                lv.ShowDialog();
            }

            VIEW_PesquisarDados(sender, e);

        }

        private void btnCancelarLancamento_Click(object sender, RoutedEventArgs e)
        {
            List<LancamentosFluxoCaixa> lfc = new List<LancamentosFluxoCaixa>();

            // Each selected row is reduced to its base LancamentosFluxoCaixa through
            // ObjetoHelper.GetBase before it is sent to the model.
            foreach (LacamentosFluxoCaixaOBJ l in dgdLancamentos.SelectedItems)
            {
                LancamentosFluxoCaixa lObj = ObjetoHelper.GetBase(typeof(LancamentosFluxoCaixa), l) as LancamentosFluxoCaixa;
                lfc.Add(lObj);
            }


            if (lfc.Count == 0)
            {
                Mensagem.Show("Selecione um lançamento.");
                return;
            }

            // A single blocked ("BLQ") launch in the selection stops the whole cancellation, and
            // nothing is cancelled.
            var temBlq = lfc.Where(x => x.status_lcto == "BLQ").FirstOrDefault();
            if (temBlq != null)
            {
                Mensagem.Alert("Não é permitido cancelar lançamentos bloqueados.", "Atenção");
                return;
            }
            // Calls the controller's model directly, then searches again so cancelled launches
            // drop out of the grid and totals.
            controller.model.CancelaListaLancamentos(lfc);
            VIEW_PesquisarDados(sender, e);
        }

        #endregion
    }
}
