/*
 * Records a transfer between two accounts as one cash-flow entry. The constructor that takes
 * account codes looks up the till, both accounts and the movement type before the form is built.
 * It then starts a new entry and locks whatever was preset. Saving validates the form, builds the
 * entry from the bound DataContext plus the selected till, type and origin account, and passes
 * both accounts to the controller. The constructor that takes an existing entry only shows it with
 * every control locked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Core.HELPERS;
using Main.CONTROLLERS._Financeiro;
using Main.OBJETOS;
using Core.UTIL;
using Main.VIEWS._Servico;
using Main.MODELS._Financeiro;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for TransferenciaContasView.xaml
    /// </summary>
    public partial class TransferenciaContasView : Core.MVC.VIEW, Core.INTERFACES.ICadastro
    {
        #region Atributos
               
        LancamentoCaixaController controller = new LancamentoCaixaController();
        TipoMvtoCaixaController tpmcController = new TipoMvtoCaixaController();
        CaixaController caixaController = new CaixaController();
        /// <summary>
        /// The entry being edited. It is the window's DataContext, so bound fields write straight
        /// into it.
        /// </summary>
        LancamentosFluxoCaixa lancamento;
        LancamentosFluxoCaixa lancamentoContra;
        Caixa caixa = new Caixa();
        Cliente cliente = new Cliente();
        Fornecedor fornecedor = new Fornecedor();
        /// <summary>
        /// Both accounts are set either by the constructor or by the picker buttons, and they can
        /// be null after a picker closes without a choice.
        /// </summary>
        Conta contaOrigem;
        Conta contaDestino;
        TipoMovimento tipoMovimento;
        Comanda comanda = new Comanda();
        List<TipoMovimento> tiposMvtoCaixa = new List<TipoMovimento>();
        #endregion

        #region Construtores
        public TransferenciaContasView()
        {
            InitializeComponent();
            base.VIEW_SetMenuBar(this.MenuBarLancamentoCaixa, "S,N,C");
            this.VIEW_NovoDado();
        }

        public TransferenciaContasView(Int64 pCodigoContaOrigem, Int64 pCodigoContaDestino, Int64 pTipoMovimento = 0, Int64 pCaixa = 0)
        {
            // These lookups only fill fields, so they can run before InitializeComponent. They
            // must finish before VIEW_NovoDado, which binds the accounts and selects the preset
            // type.
            caixa = controller.caixaModel.GetCaixaById(pCaixa);
            contaOrigem = controller.GetConta(pCodigoContaOrigem);
            contaDestino = controller.GetConta(pCodigoContaDestino);
            tipoMovimento = controller.tipoMvtoCaixaModel.GetTipoMvtoCaixaById(pTipoMovimento);
            InitializeComponent();
            base.VIEW_SetMenuBar(this.MenuBarLancamentoCaixa, "S,N,C");
            Core.UTIL.Valida.SetObrigatorio(cbxCaixaTipoMvto, "Tipo de Movimento");
            Core.UTIL.Valida.SetObrigatorio(txtValorLcto, "valor_unitario");
            this.VIEW_NovoDado();
            // Runs after VIEW_NovoDado so the preset accounts and type are already shown when
            // their controls are locked.
            BloqueiaSelecionadas();
        }

        public TransferenciaContasView(LacamentosFluxoCaixaOBJ pLcto)
        {
            InitializeComponent();
            base.VIEW_SetMenuBar(this.MenuBarLancamentoCaixa, "S,N,C");
            lancamento = pLcto;  
            MostraLancamento();
            viewHelper.BloqueiaTudo(this, true);
        }
        #endregion
        #region Comportamento da view
        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            base.VIEW_NovoDado(sender, e);
            lancamento = new LancamentosFluxoCaixa();
            lancamento.num_lcto = controller.GetProximoNumLcto();
            lancamento.data_lcto = DateTime.Now;
            lancamento.hora_lcto = DateTime.Now.TimeOfDay;                    
            // If this raises cbxIndCredDeb_SelectionChanged, the type list is filled before the
            // preset type is selected below.
            cbxIndCredDeb.SelectedIndex = 0;
            // Each account pair of boxes binds codigo and descricao of a Conta, so they need their
            // own DataContext apart from the entry.
            txtCodigoContaOrigem.DataContext = txtDescricaoContaOrigem.DataContext = contaOrigem;
            txtCodigoContaDestino.DataContext = txtDescricaoContaDestino.DataContext = contaDestino;
            if (tipoMovimento != null && tipoMovimento.id != 0)
            {
                cbxCaixaTipoMvto.SelectedItem = tipoMovimento;
                // Text is set as well, so the box shows the preset description.
                cbxCaixaTipoMvto.Text = tipoMovimento.descricao;
            }
            MostraLancamento();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // Moving focus out of the field being edited lets its binding write the last typed
            // value before validation and MontaLancamento read it.
            txtNumLcto.Focus();
            if (Core.UTIL.Valida.AllByTag(this))
            {
                MontaLancamento();
                // Both accounts go in one call together with the entry. The destination appears
                // on the entry only through this argument.
                controller.SalvarTransferenciaContas(contaOrigem, contaDestino, lancamento);

                // The saved row is found again by num_lcto to copy its id back, so num_lcto must
                // identify a single entry.
                LancamentosFluxoCaixa pLancAux = controller.GetLancamentoByNumLcto(lancamento.num_lcto);
                lancamento.id = pLancAux.id;
            }
        }


        #endregion
        #region Eventos do Formulario
       
        private void MostraLancamento()
        {
            this.DataContext = lancamento;
        }

        private void MontaLancamento()
        {
            // A lookup by number takes the id of an existing entry with the same num_lcto, so
            // saving again targets that row.
            lancamento = this.DataContext as LancamentosFluxoCaixa;
            //no caso de alteracao vou tentar recuperar o ID
            LancamentosFluxoCaixa pLancAux = controller.GetLancamentoByNumLcto(lancamento.num_lcto);
            if (pLancAux != null)
                lancamento.id = pLancAux.id;
            // cliente and fornecedor start as new objects. A null in either gives an id of 0.
            if (cliente == null)
                lancamento.cliente_id = 0;
            else
                lancamento.cliente_id = cliente.id;
            // caixa comes from GetCaixaById in the account constructor and is otherwise a new
            // Caixa.
            lancamento.caixa_id = caixa.id;
            lancamento.status_lcto = "INC";
            if (fornecedor == null)
                lancamento.fornecedor_id = 0;
            else
                lancamento.fornecedor_id = fornecedor.id;
            lancamento.observacao = txtObservacao.Text;
            // If no type is selected, the entry keeps its previous tipo_mvto_caixa_id.
            tipoMovimento = cbxCaixaTipoMvto.SelectedItem as TipoMovimento;
            if(tipoMovimento != null)
                lancamento.tipo_mvto_caixa_id = tipoMovimento.id;
            // The entry is always a debit charged to the origin account.
            lancamento.ind_cred_deb = "D"; 
            // With no origin chosen, conta_id is left unchanged.
            if (contaOrigem != null)
                lancamento.conta_id = contaOrigem.id;
        }

        private void cbxIndCredDeb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Whatever the selection, only debit types are loaded. The filter value is passed with
            // its quotes included.
            tiposMvtoCaixa = tpmcController.GetTipoMvtoCaixaCredDeb("'D'");
            cbxCaixaTipoMvto.ItemsSource = tiposMvtoCaixa;
        }

        private void txtDescricaoLancamento_GotFocus(object sender, RoutedEventArgs e)
        {
            // The description is filled only when a type is chosen and the box is still empty, so
            // text the user typed is never overwritten.
            if (!String.IsNullOrEmpty(cbxCaixaTipoMvto.Text) && String.IsNullOrEmpty(txtDescricaoLancamento.Text))
                txtDescricaoLancamento.Text = "Lançamento referente a: " + cbxCaixaTipoMvto.Text;
        }

        private void btnSelecaoContaOrigem_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView viewLista = new ListaParaSelecaoView();
            // The current code text is passed to the list, and the chosen Conta, or null, replaces
            // contaOrigem. Rebinding with null empties both boxes.
            contaOrigem = (Conta)viewLista.ShowLista<Conta>(new ContaModel(), new string[] { "codigo", "descricao" }, txtCodigoContaOrigem.Text, null, null, null);
            txtCodigoContaOrigem.DataContext = txtDescricaoContaOrigem.DataContext = contaOrigem;
        }

        private void btnSelecaoContaDestino_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView viewLista = new ListaParaSelecaoView();
            contaDestino = (Conta)viewLista.ShowLista<Conta>(new ContaModel(), new string[] { "codigo", "descricao" }, txtCodigoContaDestino.Text, null, null, null);
            txtCodigoContaDestino.DataContext = txtDescricaoContaDestino.DataContext = contaDestino;
        }

        private void BloqueiaSelecionadas()
        {
            // Each account that arrived with a nonzero id has its code box and picker locked, and
            // a preset type locks both combos. This keeps values chosen by the caller from being
            // changed.
            if (contaOrigem.id != 0)
            {
                viewHelper.Bloqueia(this.txtCodigoContaOrigem);
                viewHelper.Bloqueia(this.btnSelecaoContaOrigem);
            }
            if (contaDestino.id != 0)
            {
                viewHelper.Bloqueia(this.txtCodigoContaDestino);
                viewHelper.Bloqueia(this.btnSelecaoContaDestino);
            }
            if (tipoMovimento != null && tipoMovimento.id != 0)
            {
                viewHelper.Bloqueia(this.cbxIndCredDeb);
                viewHelper.Bloqueia(this.cbxCaixaTipoMvto);
            }

        }
        #endregion

       

        
    }
}
