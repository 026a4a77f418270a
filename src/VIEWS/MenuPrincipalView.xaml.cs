/*
 * Main menu window: it prunes the menu tree by the current user's level, shows a live clock, and
 * opens the other windows from menu items and shortcut buttons. The constructor stores the user,
 * starts a one-second DispatcherTimer that writes the time into lblHora, and passes each top-level
 * menu item to SetAcessoMenu. It also wires the about and visit-site items to a
 * SobreSoftwareController. On load, and again after the company dialog closes, SetEmpresaMenu
 * fills the logo and trade name from MenuController. Most handlers just construct a view and show
 * it, some only after a Usuario.ValidaPermissaoAcesso check.
 */
using Core.HELPERS;
using Main.CONTROLLERS;
using Main.REPORTS.RComanda;
using Main.VIEWS._Cadastro._Relatorio;
using Main.VIEWS._Financeiro;
using Main.VIEWS._Financeiro._Relatorio;
using Main.VIEWS._Profissional;
using Main.VIEWS._Profissional._Cliente;
using Main.VIEWS._Relatorio;
using Main.VIEWS._Servico;
using Main.VIEWS._Servico._Comanda;
using Main.VIEWS._Servico._Comissoes;
using Main.VIEWS._Servico._Pacote;
using Main.VIEWS._Servicos._Relatorio;
using Main.VIEWS._Servicos._Servico._Pacotes;
using Main.VIEWS._Suprimentos;
using Main.VIEWS._Suprimentos._Relatorio;
using Main.VIEWS.V_Configuracoes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for MenuPrincipalView.xaml
    /// </summary>
    public partial class MenuPrincipalView : Window
    {
        #region Attributes

        /// <summary>
        /// Source of the company record shown in the header; used only by SetEmpresaMenu.
        /// </summary>
        MenuController controller = new MenuController();
        /// <summary>
        /// Writes the company logo and trade name into their controls inside SetEmpresaMenu.
        /// </summary>
        ViewHelper viewHelper = new ViewHelper();
        /// <summary>
        /// Clock timer created in the constructor; a DispatcherTimer ticks on the UI thread, so its
        /// handler can set lblHora directly.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// User whose tp_usuario drives menu pruning, the Contas shortcut state and the permission
        /// checks in the click handlers; assigned once in the constructor and not null afterwards.
        /// </summary>
        OBJETOS.Usuario usuario;

        #endregion

        #region Constructor

        /// <summary>
        /// pUsuario is optional; callers that pass nothing get a placeholder user built below.
        /// </summary>
        public MenuPrincipalView(OBJETOS.Usuario pUsuario = null)
        {
            if (pUsuario == null)
            {
                // With tp_usuario 0, SetAcessoMenu removes only items whose Tag is a negative
                // number, because removal needs Tag < tp_usuario. The Contas shortcut also stays
                // enabled.
                usuario = new OBJETOS.Usuario { tp_usuario = 0 };
            }
            else
            {
                usuario = pUsuario;
            }

            // Must run before the code below, because lblHora, MenuPrincipal, btnPrincipalContas
            // and the about items are created by InitializeComponent.
            InitializeComponent();
            timer = new DispatcherTimer();
            // The first tick comes one second after Start, so the label keeps its XAML content for
            // that first second. Subscribing after Start still catches every tick, since no tick
            // can be processed while the constructor holds the dispatcher thread.
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
            timer.Tick += delegate (object s, EventArgs a)
            {
                TimeSpan HoraAtual;
                DateTime agora = DateTime.Now;
                // Building a TimeSpan from hour, minute and second drops the date and
                // milliseconds; for example, 14:05:09.731 becomes 14:05:09.
                HoraAtual = new TimeSpan(agora.Hour, agora.Minute, agora.Second); //Pegando valores do NOW
                // The "c" format prints the TimeSpan as hh:mm:ss, e.g. 14:05:09. No day count or
                // fraction can appear, because the value is under 24 hours and has no
                // milliseconds.
                lblHora.Content = string.Format("{0:c}", HoraAtual);
            };
            // Every entry of MenuPrincipal.Items must be a MenuItem for this cast. The top-level
            // item's own Tag is not tested: SetAcessoMenu checks only its descendants, so
            // top-level menus stay.
            foreach (MenuItem m in MenuPrincipal.Items)
            {
                SetAcessoMenu(usuario, m);
            }

            // Enabled only for tp_usuario 1 or lower; a user with tp_usuario 2 sees this shortcut
            // disabled.
            btnPrincipalContas.IsEnabled = usuario.tp_usuario <= 1;

            // This controller stays reachable through the two delegates below and handles clicks
            // on the about and visit-site items.
            var sobre = new SobreSoftwareController();
            mitSobre.Click += sobre.ContextMenu_SobreEmpresa_Click;
            mitVisitarSite.Click += sobre.ContextMenu_VisitarSite_Click;
        }

        /// <summary>
        /// Removes each MenuItem below pMenuItem, at any depth, whose Tag parses to an integer
        /// smaller than the user's tp_usuario. A lower tp_usuario therefore keeps more items.
        /// Example with tp_usuario 2: Tag "1" is removed, while Tag "2", Tag "3" and a missing or
        /// non-numeric Tag stay. Every child must be a MenuItem, because the foreach casts each
        /// entry and that cast is outside the try.
        /// </summary>
        private void SetAcessoMenu(OBJETOS.Usuario pUsuario, MenuItem pMenuItem)
        {
            // Removals are collected and applied after the loop, because changing pMenuItem.Items
            // while enumerating it throws InvalidOperationException.
            List<MenuItem> MenuRemove = new List<MenuItem>();
            int nivel;

            foreach (MenuItem m in pMenuItem.Items)
            {
                try
                {
                    // A null Tag throws NullReferenceException and text such as "abc" throws
                    // FormatException. Both are swallowed below, so an item without a numeric
                    // level is kept for every user.
                    nivel = int.Parse(m.Tag.ToString());
                    if (nivel < pUsuario.tp_usuario)
                    {
                        MenuRemove.Add(m);
                    }
                }
                catch (Exception)
                {
                }
                // Recursion also runs for an item already queued for removal; its children are
                // pruned, then the whole branch goes when that item is removed.
                if (m.Items.Count > 0)
                {
                    SetAcessoMenu(pUsuario, m);
                }
            }
            // Only direct children are removed here; the recursive calls above have already
            // handled the deeper levels.
            foreach (MenuItem m in MenuRemove)
            {
                pMenuItem.Items.Remove(m);
            }
        }
        #endregion

        #region Comercial

        /// <summary>
        /// Pattern used by many handlers: build the view and show it non-modally, so this call
        /// returns at once and several copies can be open. If the constructor or Show throws, the
        /// exception is caught and logged rather than passed to the dispatcher.
        /// </summary>
        private void Comercial_Cliente_Cadastro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroClienteView formCadastroCliente = new CadastroClienteView();
                formCadastroCliente.Show();
            }
            catch (Exception ex)
            {
                // Only the stack trace goes to the log, under the Erro_Aplicacao_ prefix; the
                // exception message and type are not written.
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Comercial_Fornecedor_Cadastro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroFornecedorView formCadastroFornecedor = new CadastroFornecedorView();
                formCadastroFornecedor.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// No try/catch here, so an exception while building or showing the report view propagates
        /// out of the click handler.
        /// </summary>
        private void Comercial_Cliente_Relatorio_Click(object sender, RoutedEventArgs e)
        {
            ComandaReportView frmComandaReport = new ComandaReportView();
            frmComandaReport.Show();
        }

        #endregion

        #region Serviços

        private void Servicos_ServicosPrestados_Cadastro(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window opens only when ValidaPermissaoAcesso(1) returns true; on false this
                // handler does nothing more.
                if (usuario.ValidaPermissaoAcesso(1))
                {
                    CadastroServicoView formCadastroServico = new CadastroServicoView();
                    formCadastroServico.Show();
                }
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same level-1 gate as the services registration, but without a try/catch, so a failure
        /// while opening propagates.
        /// </summary>
        private void Servicos_Profissional_Cadastro_Click(object sender, RoutedEventArgs e)
        {
            if (usuario.ValidaPermissaoAcesso(1))
            {
                CadastroProfissionalView formCadastroProfissional = new CadastroProfissionalView();
                formCadastroProfissional.Show();
            }
        }

        private void Servicos_Profissional_Servico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (usuario.ValidaPermissaoAcesso(1))
                {
                    CadastroServicosDoProfissionalView formCadastroServicosDoProfissional = new CadastroServicosDoProfissionalView();
                    formCadastroServicosDoProfissional.Show();
                }
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Cadastro_Profissional_reativar_Click(object sender, RoutedEventArgs e)
        {
            // Same view as the professional registration, but constructed with the string
            // "reativar"; this path makes no ValidaPermissaoAcesso call.
            CadastroProfissionalView formCadastroProfissional = new CadastroProfissionalView("reativar");
            formCadastroProfissional.Show();
        }

        private void Servicos_Profissional_Profissao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroProfissaoView formCadastroProfissao = new CadastroProfissaoView();
                formCadastroProfissao.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Servicos_Profissional_CarteiraClientes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CarteiraClientesView formCarteiraClientes = new CarteiraClientesView();
                formCarteiraClientes.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Servicos_Agenda_Geral_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AgendaServicoView formAgendaServico = new AgendaServicoView();
                formAgendaServico.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Servicos_Agenda_Agendamento_Profissional_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Servicos_Comanda_Cadastro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroComandaView comandaView = new CadastroComandaView();
                comandaView.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Servicos_Cobranca_ConsultaComanda_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConsultaComandaView consultaComandaView = new ConsultaComandaView();
                consultaComandaView.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Servico_Comissoes_ExtratoComissoes_Click(object sender, RoutedEventArgs e)
        {
            ExtratoComissaoView view = new ExtratoComissaoView();
            view.Show();
        }

        private void Servico_Pacotes_GeraPacotes_Click(object sender, RoutedEventArgs e)
        {
            GerenciamentoPacoteClienteView view = new GerenciamentoPacoteClienteView();
            view.Show();
        }

        private void Servico_Pacotes_ConsultaPacotes_Click(object sender, RoutedEventArgs e)
        {
            ConsultaPacoteView view = new ConsultaPacoteView();
            view.Show();
        }

        private void Servicos_Cobranca_RelatorioComanda_Click(object sender, RoutedEventArgs e)
        {
            RelatorioComandaView view = new RelatorioComandaView();
            view.Show();
        }

        #endregion

        #region Financeiro

        private void Financeiro_Abertura_e_Fechamento_Caixa_Click(object sender, RoutedEventArgs e)
        {
            // Cash opening and closing passes 3 to ValidaPermissaoAcesso, where other gated
            // handlers in this class pass 1 or 0.
            if (usuario.ValidaPermissaoAcesso(3))
            {
                CaixaView caixaView = new CaixaView();
                caixaView.Show();
            }
        }

        private void Financeiro_Consulta_Lancamento_Caixa_Click(object sender, RoutedEventArgs e)
        {
            GerenciamentoContaView view = new GerenciamentoContaView();
            view.Show();
        }

        private void Financeiro_Lancamento_Caixa_Click(object sender, RoutedEventArgs e)
        {
            LancamentoCaixaView lancamentoCaixaView = new LancamentoCaixaView();
            lancamentoCaixaView.Show();
        }

        private void Financeiro_Tipos_Mvto_Caixa_Click(object sender, RoutedEventArgs e)
        {
            if (usuario.ValidaPermissaoAcesso(1))
            {
                CadastroTipoMvtoCaixaView cadastroTipoMvtoCaixaView = new CadastroTipoMvtoCaixaView();
                cadastroTipoMvtoCaixaView.Show();
            }
        }

        public void Financeiro_Gerenciamento_Caixa_Click(object sender, RoutedEventArgs e)
        {
            GerenciamentoCaixaView view = new GerenciamentoCaixaView();
            view.Show();
        }

        private void Financeiro_Contas_Cadastro_Click(object sender, RoutedEventArgs e)
        {
            // Account registration, transfers and cash-flow management all pass 0 to
            // ValidaPermissaoAcesso.
            if (usuario.ValidaPermissaoAcesso(0))
            {
                CadastroContaView cadastroContaView = new CadastroContaView();
                cadastroContaView.Show();
            }
        }

        private void Financeiro_Contas_Transferencias_Click(object sender, RoutedEventArgs e)
        {
            if (usuario.ValidaPermissaoAcesso(0))
            {
                TransferenciaContasView view = new TransferenciaContasView();
                view.Show();
            }
        }

        private void Financeiro_FluxoCaixa_GerenciamentoFluxo_Click(object sender, RoutedEventArgs e)
        {
            if (usuario.ValidaPermissaoAcesso(0))
            {
                GerenciamentoFluxoCaixaView view = new GerenciamentoFluxoCaixaView();
                view.Show();
            }
        }

        #endregion

        #region Utilidade

        private void Utilidades_Cadastros_Auxiliares_Cidade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroCidadeView formCadastroCidade = new CadastroCidadeView();
                formCadastroCidade.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Utilidades_Cadastros_Auxiliares_Estado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroEstadoView formCadastroEstado = new CadastroEstadoView();
                formCadastroEstado.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Utilidades_Configuracoes_Cadastro_Empresa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroEmpresasView formCadastroEmpresa = new CadastroEmpresasView();
                // ShowDialog blocks until the company form closes, so the SetEmpresaMenu call
                // below reloads the header with whatever was saved there.
                formCadastroEmpresa.ShowDialog();
                SetEmpresaMenu();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Utilidades_Configuracoes_Parametrizacao_Sistema_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroParametroView formCadastroParametro = new CadastroParametroView();
                formCadastroParametro.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Utilidades_Configuracoes_Configuracao_Aplicacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AplicacaoConfigView formAplicacaoConfig = new AplicacaoConfigView();
                formAplicacaoConfig.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Utilidades_Configuracoes_Cadastro_Usuario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroUsuariosView FormCadastroUsuario = new CadastroUsuariosView();
                FormCadastroUsuario.Show();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void btnCadastroRapidoCliente_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroRapidoClienteView FormCadastroCliente = new CadastroRapidoClienteView();
                // Opened modally, so the main menu cannot be used until the quick registration
                // window is closed.
                FormCadastroCliente.ShowDialog();
            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Servicos_Agenda_Rapido_Click(object sender, RoutedEventArgs e)
        {
            // Instead of opening a window, this item only shows a message saying the agenda is not
            // supported.
            Mensagem.Show("Esta versão não possui suporte a agenda.");
        }

        #endregion

        private void CategoriaItens_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CategoriaItensView view = new CategoriaItensView();
                view.Show();

            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        private void Itens_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CadastroItemView view = new CadastroItemView();
                view.Show();

            }
            catch (Exception ex)
            {
                Core.UTIL.DebugHelper objDebug = new Core.UTIL.DebugHelper("Erro_Aplicacao_");
                objDebug.Log("Trace : " + ex.StackTrace);
            }
        }

        #region Suprimentos
        private void Suprimentos_Movimentos_Recebimento_Itens_Click(object sender, RoutedEventArgs e)
        {
            LancamentoEntradaItensView view = new LancamentoEntradaItensView();
            view.Show();
        }

        private void Suprimentos_Movimento_Ajuste_Click(object sender, RoutedEventArgs e)
        {
            // Passes null for the constructor argument; ConsumoEstoqueView is opened the same way
            // further down.
            AjusteEstoqueView view = new AjusteEstoqueView(null);
            view.Show();
        }

        private void Suprimentos_Consultas_Movimentacao_Itens_Click(object sender, RoutedEventArgs e)
        {
            ConsultaMovimentacaoItensView view = new ConsultaMovimentacaoItensView();
            view.Show();
        }
        #endregion

        /// <summary>
        /// Runs once the window has loaded, so the header controls exist when SetEmpresaMenu fills
        /// them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetEmpresaMenu();
        }

        private void SetEmpresaMenu()
        {
            // When no company is returned, the logo and name keep their previous content: the XAML
            // defaults on first load, or the last values after a refresh.
            OBJETOS.Empresa objEmpresa = controller.GetEmpresa();

            if (objEmpresa != null)
            {
                viewHelper.SetImagem(imgLogoEmpresa, objEmpresa.url_logo);
                viewHelper.SetValue(lblNomeEmpresa, objEmpresa.nome_fantasia);
            }
        }

        private void btnSugestoes_Click(object sender, RoutedEventArgs e)
        {
            // Passes the address to Process.Start as a plain string; the two handlers below pass a
            // ProcessStartInfo with UseShellExecute set instead.
            Process.Start("http://www.desenvolvedor.example/sobre/contato");
        }

        private void lblLogoBraletec_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // UseShellExecute = true hands the address to the shell, which opens it with the
            // default browser instead of trying to run it as an executable.
            Process.Start(new ProcessStartInfo("http://www.fabricante.example") { UseShellExecute = true });
        }

        private void btnSugestoes_Click_1(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("http://www.fabricante.example/contato") { UseShellExecute = true });
        }
        private void MenuPrincipal_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void MenuPrincipal_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Each shortcut button calls the matching menu handler, so the button and the menu item
        /// open the same view with the same checks and error handling.
        /// </summary>
        private void btnPrincipalCaixa_Click(object sender, RoutedEventArgs e)
        {
            Financeiro_Gerenciamento_Caixa_Click(sender, e);
        }

        private void btnPrincipalComanda_Click(object sender, RoutedEventArgs e)
        {
            Servicos_Comanda_Cadastro_Click(sender, e);
        }

        /// <summary>
        /// Only reachable when the constructor enabled the button (tp_usuario 1 or lower); it opens
        /// the same GerenciamentoContaView as the menu entry.
        /// </summary>
        private void btnPrincipalContas_Click(object sender, RoutedEventArgs e)
        {
            Financeiro_Consulta_Lancamento_Caixa_Click(sender, e);
        }

        private void btnPrincipalAgenda_Click(object sender, RoutedEventArgs e)
        {
            Servicos_Agenda_Geral_Click(sender, e);
        }

        private void Financeiro_ContasRecebePagar_Lancamento_Click(object sender, RoutedEventArgs e)
        {
            TituloView view = new TituloView();
            // From here on several handlers use ShowDialog, which blocks the main menu until that
            // window closes, while others use Show; none of them wrap the call in a try/catch.
            view.ShowDialog();
        }

        private void Financeiro_ContasRecebePagar_Consulta_Click(object sender, RoutedEventArgs e)
        {
            ConsultaTituloViews view = new ConsultaTituloViews();
            view.Show();
        }

        /// <summary>
        /// Opens the same LancamentoCaixaView as Financeiro_Lancamento_Caixa_Click, but modally.
        /// </summary>
        private void Financeiro_Contas_LancarMovimento_Click(object sender, RoutedEventArgs e)
        {
            LancamentoCaixaView view = new LancamentoCaixaView();
            view.ShowDialog();
        }

        private void Financeiro_Comissoes_PagamentoComissoes_Click(object sender, RoutedEventArgs e)
        {
            PagamentoComissaoView view = new PagamentoComissaoView();
            view.ShowDialog();
        }

        private void Servicos_Pacotes_Cadastro_Click(object sender, RoutedEventArgs e)
        {
            CadastroPacoteView view = new CadastroPacoteView();
            view.ShowDialog();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Suprimentos_Movimento_GerenciamentoEstoque_Click(object sender, RoutedEventArgs e)
        {
            GerenciamentoEstoqueView view = new GerenciamentoEstoqueView();
            view.Show();
        }

        private void Suprimentos_Movimento_ConsumoMaterial_Click(object sender, RoutedEventArgs e)
        {
            // Like AjusteEstoqueView, constructed with a null argument.
            ConsumoEstoqueView view = new ConsumoEstoqueView(null);
            view.Show();
        }

        private void Suprimentos_Consultas_Recebimento_Itens_Click(object sender, RoutedEventArgs e)
        {
            ConsultaEntradaItensView view = new ConsultaEntradaItensView();
            view.Show();
        }

        private void Suprimentos_Relatorio_Estoque_Click(object sender, RoutedEventArgs e)
        {
            RelatorioEstoqueView view = new RelatorioEstoqueView();
            view.Show();
        }

        private void Servicos_Servicos_Por_Profissional_Click(object sender, RoutedEventArgs e)
        {
            RelatorioServicosProfissionalView view = new RelatorioServicosProfissionalView();
            view.Show();
        }

        /// <summary>
        /// Modal, unlike the per-professional report above, which uses Show.
        /// </summary>
        private void Servicos_Servicos_Por_Cliente_Click(object sender, RoutedEventArgs e)
        {
            RelatorioServicosClienteView view = new RelatorioServicosClienteView();
            view.ShowDialog();
        }

        private void Relatorios_Clientes_RelacaoClientes(object sender, RoutedEventArgs e)
        {
            RelatorioClienteView view = new RelatorioClienteView();
            view.ShowDialog();
        }

        private void Relatorios_Financeiro_Caixas(object sender, RoutedEventArgs e)
        {
            RelatorioCaixaView view = new RelatorioCaixaView();
            view.ShowDialog();
        }

        /// <summary>
        /// Opens the license window modally with no permission check.
        /// </summary>
        private void btnLicenca_Click(object sender, RoutedEventArgs e)
        {
            LicenceView view = new LicenceView();
            view.ShowDialog();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {

        }
    }
}
