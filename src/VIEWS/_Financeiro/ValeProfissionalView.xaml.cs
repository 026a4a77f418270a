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

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for ValeProfissionalView.xaml
    /// </summary>
    public partial class ValeProfissionalView : Core.MVC.VIEW, Core.INTERFACES.ICadastro
    {
        #region Atributos
               
        LancamentoCaixaController controller = new LancamentoCaixaController();
        TipoMvtoCaixaController tpmcController = new TipoMvtoCaixaController();
        CaixaController caixaController = new CaixaController();
        LancamentosFluxoCaixa lancamento;
        Caixa caixa = new Caixa();
        Profissional profissional = new Profissional();
        Comanda comanda = new Comanda();
        List<TipoMovimento> tiposMvtoCaixa = new List<TipoMovimento>();
        #endregion

        #region Construtores
        public ValeProfissionalView()
        {
            InitializeComponent();
            base.VIEW_SetMenuBar(this.MenuBarLancamentoCaixa, "S,N,C"); 
        }

        /// <summary>
        /// Edit entry point. Filling lancamento here makes VIEW_Loaded take the edit branch instead
        /// of creating a new record. The till and professional come from pLcto, so a null
        /// pLcto.caixa leaves the form empty.
        /// </summary>
        public ValeProfissionalView(LacamentosFluxoCaixaOBJ pLcto)
        {
            InitializeComponent();
            base.VIEW_SetMenuBar(this.MenuBarLancamentoCaixa, "S,N,C");
            lancamento = new LancamentosFluxoCaixa();
            lancamento.id = pLcto.id;
            lancamento.num_lcto = pLcto.num_lcto;
            lancamento.data_lcto = pLcto.data_lcto;
            lancamento.hora_lcto = pLcto.hora_lcto;
            lancamento.caixa_id = pLcto.caixa_id;
            lancamento.comanda_id = pLcto.comanda_id;
            lancamento.cliente_id = pLcto.cliente_id;
            lancamento.fornecedor_id = pLcto.fornecedor_id;
            lancamento.vlr_lcto = pLcto.vlr_lcto;
            lancamento.ind_cred_deb = pLcto.ind_cred_deb;
            lancamento.observacao = pLcto.observacao;
            lancamento.tipo_mvto_caixa_id = pLcto.tipo_mvto_caixa_id;
            lancamento.status_lcto = pLcto.status_lcto;
            profissional = pLcto.profissional;
            caixa = pLcto.caixa;
            comanda = pLcto.comanda;

        }
        #endregion
        #region Comportamento da view
        /// <summary>
        /// A new record takes the next entry number from the controller and the current date and
        /// time. Its till is whatever VIEW_Loaded found open.
        /// </summary>
        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            base.VIEW_NovoDado(sender, e);
            lancamento = new LancamentosFluxoCaixa();
            lancamento.num_lcto = controller.GetProximoNumLcto();
            lancamento.data_lcto = DateTime.Now;
            lancamento.hora_lcto = DateTime.Now.TimeOfDay;                    
            cbxIndCredDeb.SelectedIndex = 0;
            MostraLancamento();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // Moving focus out of the field being edited makes its binding, which updates on lost
            // focus, push the typed value before validation reads it.
            txtNumLcto.Focus();
            if (Core.UTIL.Valida.AllByTag(this))
            {
                MontaLancamento();
                controller.SalvarLancamentoCaixa(lancamento, 1);

                // The id is read back by num_lcto after saving, so num_lcto must identify a single
                // entry.
                LancamentosFluxoCaixa pLancAux = controller.GetLancamentoByNumLcto(lancamento.num_lcto);
                lancamento.id = pLancAux.id;
                this.Close();
            }
        }

        #endregion
        #region Eventos do Formulario
        /// <summary>
        /// The type list is loaded and the required fields are marked before a record is shown, so
        /// validation always sees them.
        /// </summary>
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            cbxIndCredDeb.SelectedIndex = 0;
            tiposMvtoCaixa = controller.GetTiposMovimentoValeProfissional();
            cbxCaixaTipoMvto.ItemsSource = tiposMvtoCaixa;
            cbxCaixaTipoMvto.SelectedIndex = 0;
            Core.UTIL.Valida.SetObrigatorio(cbxCaixaTipoMvto, "Tipo de Movimento");
            Core.UTIL.Valida.SetObrigatorio(txtProfissionalCodigo, "Profissional");
            Core.UTIL.Valida.SetObrigatorio(txtValorLcto, "valor_unitario");
            
            // A new entry needs an open till. Without one the window closes before any record is
            // created.
            if (lancamento == null)//evita carregar novo lancamento, em caso de edicão
            {
                caixa = caixaController.GetCaixaAberto();
                if (caixa == null)
                {
                    Core.HELPERS.Mensagem.Show("Não há caixa aberto para efetuar lançamentos.");
                    this.Close();
                    return;
                }
                VIEW_NovoDado();
            }else
            if (caixa != null)
            {
                MostraLancamento();
                if (lancamento.ind_cred_deb == "C")
                {
                    cbxIndCredDeb.SelectedIndex = 0;
                }
                else
                    cbxIndCredDeb.SelectedIndex = 1;
                // A closed till ("F") or a blocked ("BLQ") or cancelled ("CAN") entry leaves only
                // the "C" menu and locks every field.
                if (caixa.situacao.Equals("F")||lancamento.status_lcto.Equals("BLQ")||lancamento.status_lcto.Equals("CAN"))
                {
                    base.VIEW_SetMenuBar(this.MenuBarLancamentoCaixa, "C");
                    viewHelper.BloqueiaTudo(this);
                }
                
            }
        }

        private void MostraLancamento()
        {
            txtCodigoCaixa.Text = caixa.codigo.ToString();
            dtpDataCaixa.SelectedDate = caixa.dt_caixa;
            // The code and name boxes bind to Profissional fields (codigo, nome), so they get
            // their own DataContext apart from the entry.
            txtProfissionalCodigo.DataContext = txtProfissionalNome.DataContext = profissional;
            this.DataContext = lancamento;
        }

        private void MontaLancamento()
        {
            // The entry is read back from DataContext so the values typed into bound fields are
            // kept.
            lancamento = this.DataContext as LancamentosFluxoCaixa;
            // A new advance takes the next number now, not the one shown when the form opened,
            // which another screen may have saved meanwhile (the lookup below would then take
            // that entry's id and overwrite it).
            if (lancamento.id == 0)
                lancamento.num_lcto = controller.GetProximoNumLcto();
            //no caso de alteracao vou tentar recuperar o ID
            LancamentosFluxoCaixa lcto = controller.GetLancamentoByNumLcto(lancamento.num_lcto);
            if (lcto != null)
                lancamento.id = lcto.id;
            if (profissional == null)
                lancamento.profissional_id = 0;
            else
                lancamento.profissional_id = profissional.id;
            lancamento.caixa_id = caixa.id;
            lancamento.descricao = txtDescricaoLancamento.Text;
            lancamento.observacao = txtObservacao.Text;
            // This needs a selected type. The required-field check in VIEW_SalvarDados runs first.
            lancamento.tipo_mvto_caixa_id = (cbxCaixaTipoMvto.SelectedItem as TipoMovimento).id;
            // An advance is always saved as a debit with status "INC", whatever cbxIndCredDeb
            // shows.
            lancamento.ind_cred_deb = "D";
            lancamento.status_lcto = "INC";
            
        }

        private void btnComanda_Click(object sender, RoutedEventArgs e)
        {
            CadastroComandaView telaComanda = new CadastroComandaView(comanda);
            telaComanda.ShowDialog();

        }
        #endregion

        private void btnSelecaoProfissional_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView viewLista = new ListaParaSelecaoView();
            // If the list returns nothing, an empty Profissional keeps the bindings and the
            // description text working. The description then ends with an empty name.
            profissional = (Profissional)viewLista.ShowLista<Profissional>(new Main.MODELS._Servicos.ProfissionalModel(), new string[] { "codigo", "nome" }, txtProfissionalCodigo.Text, null, null, null);
            if (profissional == null)
                profissional = new Profissional();
            txtDescricaoLancamento.Text = "Vale ao profissional: " + profissional.nome;
            MostraLancamento();
        }

        
    }
}
