/*
 * Window for the cash register, bound to CaixaController through DataContext. Selecting a row in
 * the grid makes that register the controller's current one, and locks the form if its situacao is
 * "F". Closing a register recalculates balances, locks its entries through
 * LancamentoCaixaController, stamps the closing time and date, then saves and closes the window. A
 * new register can only be started when the controller reports zero open registers.
 */
namespace Main.VIEWS._Financeiro
{
    using Core.ENUM;
    using Core.HELPERS;
    using Core.INTERFACES;
    using Core.MVC;
    using Core.UTIL;
    using Main.CONTROLLERS._Financeiro;
    using Main.MODELS._Financeiro;
    using Main.OBJETOS;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for CaixaView.xaml
    /// </summary>
    public partial class CaixaView : VIEW, ICadastro
    {
        #region Propriedades

        #region Controllers e Models
        private CaixaController controller = new CaixaController();
        private LancamentoCaixaController lancamentoController = new LancamentoCaixaController();
        /// <summary>
        /// Its id stays 0 until VIEW_SalvarDados copies controller.caixa into it; GetCaixa relies
        /// on that.
        /// </summary>
        private Caixa caixa = new Caixa();
        private LancamentoCaixaModel lancamentoModel = new LancamentoCaixaModel();
        private LancamentosFluxoCaixa lancamento;

        #endregion
        #endregion Propriedades

        #region Construtores
        public CaixaView()
        {
            this.InitializeComponent();
            // The menu bar is chosen before the register list is loaded, based only on whether an
            // open register exists.
            VerificaStatusCaixa();
            controller.ListCaixasRefresh();
            controller.CaixaAberto();
            // The controller itself is the binding source, so the fields show controller.caixa.
            this.DataContext = controller;
            AtualizaDataGridCaixas();
        }
        #endregion Construtores

        private void VerificaStatusCaixa()
        {
            if (controller.GetCaixaAberto() == null)
            {
                // With no open register, the close button starts disabled.
                VIEW_SetMenuBar(MenuBarCaixa, "S,N,C");
                this.btnFecharCaixa.IsEnabled = false;
            }
            else
            {
                // With an open register, the menu gets only the "C" entry, labelled "Fechar
                // Caixa", which calls VIEW_GenericoExecuteProcesso.
                VIEW_SetMenuBar(MenuBarCaixa, "C", "Fechar Caixa");
            }
        }

        #region Eventos
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            // Selects the last row; with an empty grid this is -1, which WPF treats as no
            // selection.
            this.dgdCaixas.SelectedIndex = this.dgdCaixas.Items.Count - 1;
        }
        #endregion Eventos

        #region Controller
        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            // The generic menu action is the close-register flow, including its confirmation
            // prompt.
            this.btnFecharCaixa_Click(sender, e);
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // Balances are recalculated before saving, so the stored totals match the entries.
            btnCalculaSaldos_Click(null, null);
            controller.Salvar();
            int index = this.dgdCaixas.SelectedIndex;
            // Keeps the just-saved register for GetCaixa after the window closes.
            this.caixa = controller.caixa;
            this.AtualizaDataGridCaixas();
            this.dgdCaixas.SelectedIndex = index;
            // Saving always closes the window, including when it is reached from the
            // close-register flow.
            this.Close();
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            // Nothing happens unless ValidaCriacaoNovoCaixa passes; it shows its own message when
            // it fails.
            if (this.ValidaCriacaoNovoCaixa())
            {
                BloqueiaAlteracao(false);
                controller.Novo();
                Mensagem.Show("Insira o valor_unitario inicial de caixa.");
                this.txtSldInicial.Focus();
                // The new register is not yet saved, so closing it is disabled.
                this.btnFecharCaixa.IsEnabled = false;
            }
        }

        #endregion Controller

        #region Métodos
        /// <summary>
        /// Mostra caixa na tela selecionado
        /// </summary>
        /// <param name="pCaixa"></param>
        public void MostraCaixa(Caixa pCaixa)
        {
            // Ignores pCaixa and only raises a change notice with an empty property name on the
            // controller.
            this.controller.CONTROLLER_PropriedadeAlterada("");
        }

        /// <summary>
        /// Obtem caixas da base de dados e atualiza datagrid
        /// </summary>
        public void AtualizaListaCaixas()
        {
            this.controller.ListCaixasRefresh();            
            this.controller.CONTROLLER_PropriedadeAlterada("");
            this.AtualizaDataGridCaixas();
        }

        /// <summary>
        /// Responsável por atualizar o datagrid
        /// </summary>
        private void AtualizaDataGridCaixas()
        {
            // Only re-reads the grid's items; the data is reloaded by ListCaixasRefresh, as
            // AtualizaListaCaixas does first.
            this.dgdCaixas.Items.Refresh();
        }

        /// <summary>
        /// Ao mudar a posição do datagrid atualiza as informações exibidas na view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgdCaixas_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            Caixa cx = this.dgdCaixas.SelectedItem as Caixa;
            if (cx != null)
            {
                this.controller.caixa = cx;
                // Only "F" locks the form; any other value leaves it editable.
                if (cx.situacao.Equals("F"))
                {
                    BloqueiaAlteracao(true);
                }
                else
                {
                    BloqueiaAlteracao(false);
                }
            }
            // Runs even when nothing is selected, so the bound fields still get a change notice.
            this.controller.CONTROLLER_PropriedadeAlterada("");
        }

        /// <summary>
        /// Para o fechamento do caixa atual
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFecharCaixa_Click(object sender, RoutedEventArgs e)
        { 
            if (Mensagem.PerguntaSimNao("Você realmente deseja fechar o caixa? Esse processo não poderá ser desfeito e todos lançamentos serão bloqueados para alterações."
                                , "Fechamento do Caixa"))
            {
                // Order matters: balances are computed and entries are locked before
                // FechaCaixaAberto. The entries are found by the id of controller.caixa at that
                // moment.
                controller.CaixaAberto();
                btnCalculaSaldos_Click(null, null);
                lancamentoController.BloqueiaLancamentosCaixa(this.controller.caixa.id);
                this.lblSituacaoCaixa.Content = "Fechado";
                // TimeSpan formatting gives text like "14:05:09.1234567", including fractional
                // seconds.
                this.txtHoraFechamento.Text = DateTime.Now.TimeOfDay.ToString();
                this.controller.FechaCaixaAberto();
                this.dpkDtFechamento.SelectedDate = DateTime.Now;                
                BloqueiaAlteracao();
                // The closed register is saved, and the window closes through VIEW_SalvarDados.
                this.VIEW_SalvarDados(null, null);
            }
        }

        private void BloqueiaAlteracao(bool pBloqueia = true)
        {
            List<Type> excecoes = new List<Type>();
            // DataGrid is passed as the only excepted type, so the grid stays usable to pick other
            // registers.
            excecoes.Add(typeof(DataGrid));

            viewHelper.BloqueiaTudo(this, !pBloqueia, excecoes);
            if (pBloqueia)
            {
                try
                {
                    this.lblSituacaoCaixa.Content = "Fechado";
                    // Marks only this view's own caixa field, not controller.caixa.
                    caixa.situacao = "F";
                    this.viewHelper.Hide(this.btnFecharCaixa);
                    // Re-enabled after the general lock, so the observation stays editable on a
                    // closed register.
                    this.txtObservacao.IsEnabled = true;
                }
                catch (NullReferenceException)
                {

                }

            }
            else
            {
                this.lblSituacaoCaixa.Content = "Aberta";
                this.viewHelper.Show(this.btnFecharCaixa);
            }
        }

        /// <summary>
        /// Verifica se há algum caixa aberto. Se houver dá uma mensagem dizendo que para a criação de um novo caixa todos os outro devem estar fechados
        /// </summary>
        /// <returns></returns>
        public bool ValidaCriacaoNovoCaixa()
        {
            // Any non-zero count of open registers blocks creation.
            if (controller.CountCaixasAbertos() != 0)
            {
                Mensagem.Show("Para a criação de um novo caixa, todos caixas devem estar fechados", "Informação");
                return false;
            }
            return true;
        }
        #endregion Métodos

        #region TextBox
        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.AtualizaDataGridCaixas();
            }
            // The selection resets to the first row on every key press, not only on Return.
            this.dgdCaixas.SelectedIndex = 0;
        }
        #endregion TextBox
                
        #region Botão Pesquisar
            private void btnPesquisar_Click(object sender, RoutedEventArgs e)
            {
                AtualizaDataGridCaixas();
                // The first row is selected after refreshing, so the form shows that register.
                dgdCaixas.SelectedIndex = 0;
            }

            private void btnCalculaSaldos_Click(object sender, RoutedEventArgs e)
            {
                controller.CalcularSaldoCaixa();
            }
            #endregion

        public Caixa GetCaixa()
        {
            // The register saved here, opened or closed; else the one chosen in the grid.
            return this.caixa.id != 0 ? this.caixa : this.controller.caixa;
        }


    }
}
