/*
 * Provides a window for entering or viewing one cash-flow entry of a cash register, built on the
 * VIEW base and its menu bar. The constructors set up separate modes: free inclusion, inclusion
 * against a given register with the credit/debit side fixed, inclusion with a fixed account, and
 * consulta of an existing entry. Consulta loads the entry's register, client, supplier and order
 * slip, and locks the form when the register is closed or the entry is blocked or cancelled. The
 * form binds to the lancamento object; MontaLancamento copies the remaining choices back, and
 * VIEW_SalvarDados saves through the controller and then re-reads the entry by number to learn its
 * id.
 */
using Core.HELPERS;
using Core.INTERFACES;
using Core.MVC;
using Main.CONTROLLERS._Financeiro;
using Main.MODELS._Financeiro;
using Main.OBJETOS;
using Main.VIEWS._Servico;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Classe de Tela para cadastro de depósitos e sangrias do caixa ativo no dia
    /// </summary>
    public partial class LancamentoCaixaView : VIEW, ICadastro
    {
        private LancamentoCaixaController controller = new LancamentoCaixaController();
        private TipoMvtoCaixaController tpmcController = new TipoMvtoCaixaController();
        private CaixaController caixaController = new CaixaController();
        /// <summary>
        /// The entry being edited. It is also the window's DataContext, and VIEW_NovoDado replaces
        /// it for each new entry.
        /// </summary>
        private Main.OBJETOS.LancamentosFluxoCaixa lancamento;
        private Main.OBJETOS.LancamentosFluxoCaixa lancamentoContra;
        private Main.OBJETOS.Caixa caixa = new Main.OBJETOS.Caixa();
        private Main.OBJETOS.Cliente cliente = new Main.OBJETOS.Cliente();
        private Main.OBJETOS.Fornecedor fornecedor = new Main.OBJETOS.Fornecedor();
        /// <summary>
        /// Set to "C" or "D" only by the register constructor. The other constructors leave it
        /// null, so VIEW_NovoDado then picks the debit side.
        /// </summary>
        private string tipoLancamento;
        private Main.OBJETOS.Comanda comanda = new Main.OBJETOS.Comanda();

        /// <summary>
        /// Movement types currently listed in cbxCaixaTipoMvto, in the same order, so the combo's
        /// index maps straight into this list.
        /// </summary>
        private List<TipoMovimento> tiposMvtoCaixa = new List<TipoMovimento>();
        /// <summary>
        /// Account for the entry. It stays null in the free and consulta constructors, and
        /// MontaLancamento then leaves conta_id as it was.
        /// </summary>
        private Conta conta;

        /// <summary>
        /// Construtor para Inclusão
        /// </summary>
        public LancamentoCaixaView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBarLancamentoCaixa, "S,N,C");
            // The account is marked mandatory only in this free mode; the other inclusion
            // constructors fill it in and lock it instead.
            Core.UTIL.Valida.SetObrigatorio(txtCodigoConta, "Conta");
            VIEW_NovoDado();
        }

        /// <summary>
        /// Construtor para Edicão
        /// </summary>
        public LancamentoCaixaView(Main.OBJETOS.LacamentosFluxoCaixaOBJ pLcto)
            : this((Main.OBJETOS.LancamentosFluxoCaixa)pLcto)
        {
        }

        /// <summary>
        /// Construtor para Inclusao 
        /// </summary>
        /// <param name="pCaixa"></param>
        public LancamentoCaixaView(Main.OBJETOS.Caixa pCaixa, String pTipo = "C")
        {
            // Assigned before VIEW_NovoDado runs below, because that method reads it to choose the
            // credit or debit side.
            tipoLancamento = pTipo;
            InitializeComponent();
            VIEW_SetMenuBar(MenuBarLancamentoCaixa, "S,N,C");
            caixa = pCaixa;
            // The account comes from ContaModel's default cash account, and both account controls
            // are locked so the user cannot change it.
            conta = new ContaModel().ContaDefaultCaixa();
            viewHelper.Bloqueia(txtCodigoConta); viewHelper.Bloqueia(btnSelecaoContaOrigem);
            VIEW_NovoDado();
            // The side is set again after VIEW_NovoDado and then locked, so a register-bound entry
            // stays on the side the caller asked for.
            if (pTipo == "C")
                cbxIndCredDeb.SelectedIndex = 0;
            else
                cbxIndCredDeb.SelectedIndex = 1;
            viewHelper.Bloqueia(cbxIndCredDeb);
        }

        /// <summary>
        /// Construtor para Consulta
        /// </summary>
        /// <param name="pLancamento"></param>
        public LancamentoCaixaView(Main.OBJETOS.LancamentosFluxoCaixa pLancamento)
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBarLancamentoCaixa, "S,N,C");
            lancamento = pLancamento;
            // Starts as locked, so a register with no situacao is treated like a closed one;
            // otherwise only "F" locks the form.
            Boolean bloqueia = true;
            // Related records are loaded from the ids stored on the entry, so that
            // MostraLancamento can bind them.
            caixa = caixaController.GetCaixaById(pLancamento.caixa_id);
            cliente = controller.clienteModel.GetClienteById(pLancamento.cliente_id);
            fornecedor = controller.fornecedorModel.GetFornecedorById(pLancamento.fornecedor_id);
            comanda = controller.comandaModel.GetComandaById(pLancamento.comanda_id);
            MostraLancamento();
            // The order-slip controls are enabled here, because VIEW_Loaded disables them only for
            // entries whose id is 0.
            btnComanda.IsEnabled = true;
            txtComanda.IsEnabled = true;
            if (lancamento.ind_cred_deb == "C")
                cbxIndCredDeb.SelectedIndex = 0;
            else
                cbxIndCredDeb.SelectedIndex = 1;

            if (caixa.situacao != null)
            {
                bloqueia = caixa.situacao.Equals("F");
            }

            if (bloqueia
                || (lancamento.status_lcto.Equals("BLQ"))
                || (lancamento.status_lcto.Equals("CAN"))
                )
            {
                // A locked entry keeps only the "C" menu option, and every control on the form is
                // blocked.
                VIEW_SetMenuBar(MenuBarLancamentoCaixa, "C");
                viewHelper.BloqueiaTudo(this, false);
            }
            // Called directly so the movement types for the entry's side are loaded and its stored
            // type is selected.
            cbxIndCredDeb_SelectionChanged(null, null);
        }

        /// <summary>
        /// Construtor para Inclusao - repassando conta fixa
        /// </summary>
        /// <param name="conta"></param>
        public LancamentoCaixaView(Main.OBJETOS.Conta conta)
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBarLancamentoCaixa, "S,N,C");
            // Works like free inclusion, but uses the given account and locks its controls.
            // tipoLancamento stays null, so the entry starts on the debit side.
            this.conta = conta;
            viewHelper.Bloqueia(txtCodigoConta); viewHelper.Bloqueia(btnSelecaoContaOrigem);
            VIEW_NovoDado();
        }

        public override void VIEW_NovoDado(Object sender = null, RoutedEventArgs e = null)
        {
            // Creates a fresh entry dated now; MostraLancamento then rebinds the form's
            // DataContext to it.
            lancamento = new Main.OBJETOS.LancamentosFluxoCaixa();
            // The number shown when the form opens; VIEW_SalvarDados takes it again for a new
            // entry, since another screen may have saved this one meanwhile.
            lancamento.num_lcto = controller.GetProximoNumLcto();
            lancamento.data_lcto = DateTime.Now;
            lancamento.hora_lcto = DateTime.Now.TimeOfDay;
            if (tipoLancamento == "C")
                cbxIndCredDeb.SelectedIndex = 0;
            else
                cbxIndCredDeb.SelectedIndex = 1;
            MostraLancamento();
        }

        public override void VIEW_SalvarDados(Object sender, RoutedEventArgs e)
        {
            txtNumLcto.Focus();
            // The entry is built and saved only when every control marked as required passes
            // validation.
            if (Core.UTIL.Valida.AllByTag(this))
            {
                MontaLancamento();
                if (lancamento.id == 0)
                    lancamento.num_lcto = controller.GetProximoNumLcto();
                controller.SalvarLancamentoCaixa(lancamento, 1L);
                // The saved entry is fetched by number to copy back its database id. A later save
                // from this window then keeps the same num_lcto instead of drawing a new one.
                Main.OBJETOS.LancamentosFluxoCaixa auxLcto = controller.GetLancamentoByNumLcto(lancamento.num_lcto);
                lancamento.id = auxLcto.id;
            }
        }


        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            // The required markers for type and value are set on load rather than in the
            // constructors, so they apply in every mode.
            Core.UTIL.Valida.SetObrigatorio(cbxCaixaTipoMvto, "Tipo de Movimento");
            Core.UTIL.Valida.SetObrigatorio(txtValorLcto, "valor_unitario");
            // Only a new entry has its order-slip controls locked; the consulta constructor has
            // already set them for an opened one.
            if (lancamento.id == 0)
            {
                txtComanda.IsEnabled = false;
                btnComanda.IsEnabled = false;
            }
        }

        private void MostraLancamento()
        {
            // caixa must not be null here; the free and fixed-account constructors show the empty
            // Caixa created by the field initializer.
            txtCodigoCaixa.Text = caixa.codigo.ToString();
            txtDataCaixa.Text = caixa.dt_caixa.ToString("dd/MM/yy");

            // The client, supplier and account panels each bind to their own object, while the
            // rest of the form binds to lancamento.
            txtClienteCodigo.DataContext = txtClienteNome.DataContext = cliente;
            txtFornecedorCodigo.DataContext = txtFornecedorNome.DataContext = fornecedor;
            txtCodigoConta.DataContext = txtDescricaoConta.DataContext = conta;
            this.DataContext = this.lancamento;
            // comanda can come back null from the consulta lookup, and in that case the text box
            // keeps its previous value.
            if (comanda != null)
            {
                txtComanda.Text = comanda.num_comanda.ToString();
            }
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView selecionaClienteView = new ListaParaSelecaoView();
            // The selection list starts from the code typed in the box. If no client is picked, an
            // empty Cliente replaces it, so MontaLancamento stores cliente_id 0.
            this.cliente = (Main.OBJETOS.Cliente)selecionaClienteView.ShowLista<Main.OBJETOS.Cliente>(
                    new Main.MODELS._Cadastros.ClienteModel(),
                    new string[] { "codigo", "nome" },
                    txtClienteCodigo.Text
                    );
            if (cliente == null)
                cliente = new OBJETOS.Cliente();
            MostraLancamento();
        }

        private void MontaLancamento()
        {
            // Takes back the bound object, which already holds the values written by the bindings,
            // and then fills the fields that are not bound.
            this.lancamento = this.DataContext as LancamentosFluxoCaixa;
            if (cliente == null)
                lancamento.cliente_id = 0;
            else
                lancamento.cliente_id = cliente.id;
            lancamento.caixa_id = caixa.id;
            // Every save sets the status to INC, including edits of an existing entry.
            lancamento.status_lcto = "INC";
            if (fornecedor == null)
                lancamento.fornecedor_id = 0;
            else
                lancamento.fornecedor_id = fornecedor.id;
            lancamento.observacao = txtObservacao.Text;
            // Validation has required a type, so the combo index points into tiposMvtoCaixa, whose
            // order matches the combo.
            lancamento.tipo_mvto_caixa_id = tiposMvtoCaixa[cbxCaixaTipoMvto.SelectedIndex].id;
            if (cbxIndCredDeb.SelectedIndex == 0)
                lancamento.ind_cred_deb = "C";
            else
                lancamento.ind_cred_deb = "D";

            if (conta != null)
                lancamento.conta_id = conta.id;
        }

        private void btnSelecaoFornecedor_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView selecionaFornecedorView = new ListaParaSelecaoView();
            this.fornecedor = (Main.OBJETOS.Fornecedor)selecionaFornecedorView.ShowLista<Main.OBJETOS.Fornecedor>(
                new Main.MODELS._Cadastros.FornecedorModel(),
                new string[] { "codigo", "nome" },
                txtFornecedorCodigo.Text
                );
            // If no supplier is picked, an empty one takes its place, so fornecedor_id is saved as
            // 0.
            if (fornecedor == null)
                fornecedor = new OBJETOS.Fornecedor();
            MostraLancamento();
        }

        private void cbxIndCredDeb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is credit. The value is passed quoted because GetTipoMvtoCaixaCredDeb
            // inserts it straight into an IN list.
            if (cbxIndCredDeb.SelectedIndex == 0)//==Crédito
                tiposMvtoCaixa = tpmcController.GetTipoMvtoCaixaCredDeb("'C'");
            else
                tiposMvtoCaixa = tpmcController.GetTipoMvtoCaixaCredDeb("'D'");
            // The combo is rebuilt in list order, and the entry's current type is reselected only
            // if it exists on the chosen side; otherwise nothing is selected.
            cbxCaixaTipoMvto.Items.Clear();
            int i = 0;
            foreach (var item in tiposMvtoCaixa)
            {
                cbxCaixaTipoMvto.Items.Add(item.descricao);
                if (lancamento.tipo_mvto_caixa_id == item.id)
                    cbxCaixaTipoMvto.SelectedIndex = i;
                i++;
            }
        }

        private void btnComanda_Click(object sender, RoutedEventArgs e)
        {
            // Opens the linked order slip modally, and nothing is read back from it afterwards.
            CadastroComandaView cadastroComanda = new CadastroComandaView(comanda);
            cadastroComanda.ShowDialog();
        }

        private void txtDescricaoLancamento_GotFocus(object sender, RoutedEventArgs e)
        {
            // Prefills the description only while it is still empty. For example, the type Sangria
            // gives "Lançamento referente a: Sangria".
            if (!string.IsNullOrEmpty(cbxCaixaTipoMvto.Text) && string.IsNullOrEmpty(txtDescricaoLancamento.Text))
                txtDescricaoLancamento.Text = "Lançamento referente a: " + cbxCaixaTipoMvto.Text;
        }

        private void btnSelecaoContaOrigem_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView selecionaContaView = new ListaParaSelecaoView();
            // Unlike the client and supplier picks, a null result is not replaced, so conta can
            // end up null and MontaLancamento then leaves conta_id untouched.
            conta = (Conta)selecionaContaView.ShowLista<Conta>(
                new ContaModel(),
                new string[] { "codigo", "descricao" },
                txtCodigoConta.Text
                );
            txtCodigoConta.DataContext = txtDescricaoConta.DataContext = conta;
        }
    }
}
