/*
 * Edits one service ticket: its client, its item and payment grids, its open or closed state, and
 * saving or deleting it through ComandaController. The ticket lives in the comanda field, the
 * grids show the itensComanda and pagamentos lists, and the client is held in clienteSelecionado.
 * SetComanda loads all of these from the controller. TrySalvar reads them back from the grids and
 * the data context, saves them, then reloads the stored ticket. The alterado flag records unsaved
 * edits, and both starting a new ticket and closing the window check it first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Core.HELPERS;
using Core.MVC;
using Main.CONTROLLERS;
using Main.MODELS._Cadastros;
using Main.OBJETOS;
using Main.VIEWS._Servico._Comanda;
using System.Windows.Input;
using System.Windows.Media;
using Main.VIEWS._Servico;
using Main.VIEWS;

namespace Main.VIEWS._Servico
{
    /// <summary>
    /// Interaction logic for CadastroComandaView.xaml
    /// </summary>
    public partial class CadastroComandaView : VIEW
    {
        public enum TipoTelaComanda
        {
            Normal,
            SemCliente
        }
        private ComandaController controller = new ComandaController();
        /// <summary>
        /// List bound to the item grid; add, edit, delete and package actions change it in place
        /// before the grid is refreshed.
        /// </summary>
        List<AuxItensComanda> itensComanda = new List<AuxItensComanda>();
        /// <summary>
        /// List bound to the payments grid; TrySalvar stamps each entry with the ticket id before
        /// saving.
        /// </summary>
        List<HistPagamentoComanda> pagamentos = new List<HistPagamentoComanda>();
        Cliente clienteSelecionado = new Cliente();
        Caixa caixaAberto;
        /// <summary>
        /// The ticket being edited; AtualizaDataContext binds it as the view's data context, and
        /// AtualizaTotais writes its valor_total and valor_pago.
        /// </summary>
        Comanda comanda = new Comanda();
        TipoTelaComanda tipoTelaComanda;

        /// <summary>
        /// Set by every edit to items, payments, client or package, and cleared by a successful
        /// save or delete; NovoDado and Closing offer to save while it is true.
        /// </summary>
        private bool alterado;
        private bool retornoDialogoItem;

        public CadastroComandaView()
        {
            Inicializa();
            NovaComanda();
        }
        /// <summary>
        /// SetComanda runs before InitializeComponent, so its grid refresh hits no grids and the
        /// error is swallowed; Inicializa then binds the lists it loaded.
        /// </summary>
        public CadastroComandaView(long pComandaID)
        {
            SetComanda(controller.GetComandaByID(pComandaID));
            Inicializa();
        }
        public CadastroComandaView(Comanda pComanda)
        {
            SetComanda(pComanda);
            Inicializa();
        }
        /// <summary>
        /// Only "sem_cliente" selects SemCliente; any other text keeps the default Normal.
        /// </summary>
        public CadastroComandaView(string pTipo)
        {
            Inicializa();
            if (pTipo == "sem_cliente")
                tipoTelaComanda = TipoTelaComanda.SemCliente;
            NovaComanda();
        }
        public void Inicializa()
        {
            InitializeComponent();
            AtualizaDataGrids();
            AtualizaDataContext();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            TrySalvar();
        }
        /// <summary>
        /// Returns true only when the controller reports a successful save, and callers use false
        /// to stop a reset or a window close.
        /// </summary>
        private bool TrySalvar()
        {
            DateTime data = dpkDataEmissao.SelectedDate.GetValueOrDefault();
            Comanda comanda = (base.DataContext as Comanda);
            // A fresh data context can carry id 0 while the field already holds the stored ticket,
            // so the stored id is reused and the save targets the same row.
            if (comanda.id == 0 && this.comanda != null)
                comanda.id = this.comanda.id;

            Cliente cliente = (txtClienteCodigo.DataContext as Cliente);
            if (cliente != null)
                comanda.cliente_id = (cliente.id);

            // The items and payments are taken from the grids, not from the fields, so edits still
            // pending in a grid row are included.
            List<AuxItensComanda> itensComanda = (DataGridHelper.GetItensAtualizados(dgdItensComanda)) as List<AuxItensComanda>;
            List<HistPagamentoComanda> pagamentos = (DataGridHelper.GetItensAtualizados(dgdPagamentos)) as List<HistPagamentoComanda>;

            List<ItensComanda> listItens = new List<ItensComanda>();
            // For each item, the ids are copied from the chosen profissional and servico objects,
            // and the item is then converted to the parent ItensComanda type that the controller
            // saves.
            foreach (var item in itensComanda)
            {
                if(item.profissional != null)
                    item.profissional_id = item.profissional.id;
                if (item.servico != null)
                    item.servico_id = item.servico.id;
                ItensComanda obj = (ItensComanda)ObjetoHelper.ParseToParent(typeof(ItensComanda), item);
                obj.comanda_id = comanda.id;
                listItens.Add(obj);
            }

            for (int i = 0; i < pagamentos.Count; i++)
            {
                pagamentos[i].comanda_id = comanda.id;
            }
            DataGridsRefresh();
            // A ticket with a package number is saved through SalvaPacote, and any other ticket
            // through SalvaComanda, with the same ticket, items and payments.
            if (comanda.num_pacote != 0 ? controller.SalvaPacote(comanda, listItens, pagamentos) : controller.SalvaComanda(comanda, listItens, pagamentos))
            {
                // After saving, the ticket is reloaded by its number, so its id, items and
                // payments match what the controller stored. A ticket saved as closed is then
                // locked again.
                this.comanda = controller.GetComandaByNumero(comanda.num_comanda);
                SetComanda(this.comanda);
                if (comanda.fechada == 1)
                    BloqueiaAlteracao();
                alterado = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            Comanda item = (base.DataContext as Comanda);
            if (item == null)
                return;
            // A deleted ticket has nothing left to save, so the new ticket does not ask about it.
            if (controller.DeleteComanda(item))
                alterado = false;
            // The screen always moves to a new ticket. If the delete failed, alterado is
            // unchanged, so NovoDado may still ask about saving.
            VIEW_NovoDado(sender, e);
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            // A yes answer followed by a failed save raises MensagemException, and any
            // MensagemException in this block leaves the current ticket on screen.
            if (alterado)
            {
                try
                {
                    if(Mensagem.PerguntaSimNaoCancela("Deseja salvar alterações?", "Pergunta") && !TrySalvar())
                        throw new MensagemException();
                }
                catch (MensagemException)
                {
                    return;
                }
            }
            base.VIEW_NovoDado(sender,e);
            // NovaComanda does not clear the item list, so a new empty list is bound here before
            // the new ticket is created.
            itensComanda = new List<AuxItensComanda>();
            dgdItensComanda.ItemsSource = itensComanda;
            dgdItensComanda.Items.Refresh();
            NovaComanda();
            AtualizaDataContext();
        }

        private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView tela = new ListaParaSelecaoView();
            // Opens the selection list searched by codigo and nome, starting from the code typed
            // in the text box.
            clienteSelecionado = (Cliente)tela.ShowLista<Cliente>(new ClienteModel(), new string[] { "codigo", "nome" }, txtClienteCodigo.Text, null, null);
            // A non-empty result means the chosen client has tickets with pending balances, and
            // that same text is handed to ConsultaComandaView.
            string comandasPendentes = controller.GetStringComandasPendentes(clienteSelecionado);
            if (!String.IsNullOrEmpty(comandasPendentes))
            {
                if (Mensagem.PerguntaSimNao(String.Format("O Cliente {0} possui pendência(s) em uma ou mais comandas. Deseja vê-las?", clienteSelecionado.nome), "Pergunta"))
                {
                    Window tela2 = new ConsultaComandaView(this.clienteSelecionado, comandasPendentes);
                    tela2.ShowDialog();
                }
            }
            AtualizaDataContext();
            alterado = true;
        }

        private void dgdItensComanda_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Totals are recomputed from the grids' current sources whenever either grid's
            // selection changes.
            AtualizaTotais();
            base.DataContext = comanda;
        }

        private void btnPagamentoTotal_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Comanda comanda = base.DataContext as Comanda;
            controller.PagamentoTotalComanda(comanda);
        }

        private void dgdPagamentos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AtualizaTotais();
            base.DataContext = comanda;
        }

        private void btnAbrirComanda_Click(object sender, RoutedEventArgs e)
        {
            if (Mensagem.PerguntaSimNao("Confirma abertura da comanda?", "Pergunta"))
            {
                // Only unlocks the screen and sets fechada to 0 in memory; it does not mark the
                // ticket as changed, and the reopening is stored only when the ticket is next
                // saved.
                BloqueiaAlteracao(false);
            }
        }

        /// <summary>
        /// Fills defaults into each payment row as it loads. A zero sequence becomes the row index
        /// plus one, so the first row gets 1. An empty description becomes "Dinheiro". A zero
        /// amount takes the remaining balance.
        /// </summary>
        private void dgdPagamentos_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                if ((e.Row.Item as HistPagamentoComanda).sequencia == 0)
                    (e.Row.Item as HistPagamentoComanda).sequencia = e.Row.GetIndex() + 1;
                if (String.IsNullOrEmpty((e.Row.Item as HistPagamentoComanda).descricao))
                    (e.Row.Item as HistPagamentoComanda).descricao = "Dinheiro";
                try
                {
                    // The remaining balance is parsed back from its currency text with the "R$"
                    // symbol removed. If that text does not parse, the amount stays as it was.
                    double restante = Double.Parse(txtValorRestante.Text.ToString().Replace("R$", ""));
                    if (restante != 0 && (e.Row.Item as HistPagamentoComanda).vlr_movimento == 0)
                        (e.Row.Item as HistPagamentoComanda).vlr_movimento = restante;
                }
                catch(Exception ex)
                {

                }
            }
            catch (NullReferenceException ex)
            {

            }
            catch (InvalidOperationException ex)
            {

            }
        }

        /// <summary>
        /// Rebinds both grids to the current field lists, so a list replaced by SetComanda or
        /// NovoDado shows up. Any error, such as grids that do not exist yet, is ignored.
        /// </summary>
        private void DataGridsRefresh()
        {
            try
            {
                dgdItensComanda.ItemsSource = itensComanda;
                dgdItensComanda.Items.Refresh();
                dgdPagamentos.ItemsSource = pagamentos;
                dgdPagamentos.Items.Refresh();
            }
            catch (Exception ex)
            { }
        }

        private void SetComanda(Comanda comanda)
        {
            this.comanda = comanda;
            // Client, items and payments are all loaded from the controller for the given ticket,
            // so every earlier edit in the fields is replaced.
            clienteSelecionado = controller.GetClienteComanda(comanda);
            this.itensComanda = controller.GetItensComanda(comanda);
            this.pagamentos = controller.GetPagamentosComanda(comanda);
            DataGridsRefresh();
        }

        private void NovaComanda()
        {
            try
            {
                // If the controller raises ControllerException here, the window is closed.
                controller.VerificaCaixaAberto();
            }
            catch (ControllerException ex)
            {
                this.Close();
            }
            comanda = controller.GetNewComanda();
            pagamentos = new List<HistPagamentoComanda>();
            // A new ticket always starts open and unlocked, with a fresh payment list.
            BloqueiaAlteracao(false);
            AtualizaDataGrids();
            AtualizaDataContext();
        }

        private void AtualizaDataGrids()
        {
            dgdItensComanda.ItemsSource = itensComanda;
            dgdPagamentos.ItemsSource = pagamentos;
            DataGridsRefresh();
        }

        private void AtualizaDataContext()
        {
            txtClienteCodigo.DataContext = txtClienteNome.DataContext = clienteSelecionado;
            base.DataContext = comanda;
        }

        /// <summary>
        /// Adds up obj_valorTotal over the items and vlr_movimento over the payments. For example,
        /// items of 50 and 30 give 80, and payments of 100 leave -20, shown in green. A positive
        /// balance is shown in red, and zero in black.
        /// </summary>
        private void AtualizaTotais()
        {
            comanda.valor_total = 0;
            foreach (AuxItensComanda item in dgdItensComanda.ItemsSource)
            {
                comanda.valor_total += item.obj_valorTotal;
            }
            comanda.valor_pago = 0;
            foreach (HistPagamentoComanda pagamento in dgdPagamentos.ItemsSource)
            {
                comanda.valor_pago += pagamento.vlr_movimento;
            }
            double totalRestante = comanda.valor_total - comanda.valor_pago;
            // Formatted with the current culture's currency pattern, which the payment row
            // defaults later parse back.
            txtValorTotal.Text = String.Format("{0:C}", comanda.valor_total);
            txtValorPago.Text = String.Format("{0:C}", comanda.valor_pago);
            txtValorRestante.Text = String.Format("{0:C}", totalRestante);
            if (totalRestante < 0)
                txtValorRestante.Foreground = Brushes.Green;
            else if (totalRestante > 0)
                txtValorRestante.Foreground = Brushes.Red;
            else
                txtValorRestante.Foreground = Brushes.Black;
        }

        /// <summary>
        /// Locking disables the form through viewHelper and shows the reopen button. Unlocking
        /// enables it again and hides the button. Each state sets its own menu bar and writes the
        /// matching fechada flag onto the ticket.
        /// </summary>
        private void BloqueiaAlteracao(bool pBloqueia = true)
        {
            viewHelper.BloqueiaTudo(this, !pBloqueia);
            if(pBloqueia)
            {
                lblComandaStatus.Content = "Fechada";
                viewHelper.Show(btnAbrirComanda);
                viewHelper.Enable(btnAbrirComanda);
                base.VIEW_SetMenuBar(MenuBar, "N,A,SR");
                comanda.fechada = 1;
            }
            else
            {
                lblComandaStatus.Content = "Aberta";
                viewHelper.Hide(btnAbrirComanda);
                base.VIEW_SetMenuBar(MenuBar, "S,A,N,C");
                comanda.fechada = 0;
            }
        }

        /// <summary>
        /// Applies the lock state stored on the ticket once the window has loaded, so a closed
        /// ticket opens read-only.
        /// </summary>
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            if(comanda.fechada == 1)
            {
                BloqueiaAlteracao();
            }
            else
            {
                BloqueiaAlteracao(false);
            }
        }

        private void dgdPagamentos_LostFocus(object sender, RoutedEventArgs e)
        {
            DataGridsRefresh();
        }

        private void dgdItensComanda_LostFocus(object sender, RoutedEventArgs e)
        {
            DataGridsRefresh();
        }

        private void ContextMenu_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DataGridsRefresh();
        }

        /// <summary>
        /// Commits any item edit in progress before the payments grid is used, so totals and saves
        /// see the committed item values.
        /// </summary>
        private void dgdPagamentos_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                dgdItensComanda.CommitEdit();
                dgdItensComanda.Items.Refresh();
            }
            catch(Exception ex)
            { }
        }

        private void btnAdicionarItensComanda_Click(object sender, RoutedEventArgs e)
        {
            AuxItensComanda item = new AuxItensComanda();
            Aux_ItemCadastroComandaVIEW view = new Aux_ItemCadastroComandaVIEW(item);
            // Only Ok adds the item; Cancelar, Esc or closing the window leave DialogResult unset.
            if(view.ShowDialog() == true)
            {
                itensComanda.Add(view.itemSelecionado);
                dgdItensComanda.Items.Refresh();
                alterado = true;
            }
        }

        private void txtProfissionalNome_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void btnDeletar_Click(object sender, RoutedEventArgs e)
        {
            // The confirmation is asked before checking for a selection, and a missing selection
            // removes nothing.
            if (Mensagem.ConfirmaDelete("Item", "Confirmação") && dgdItensComanda.SelectedItem != null)
            {
                AuxItensComanda item = dgdItensComanda.SelectedItem as AuxItensComanda;
                itensComanda.Remove(item);
                dgdItensComanda.Items.Refresh();
                alterado = true;
            }    
        }

        /// <summary>
        /// The dialog edits the selected object itself. Whatever the dialog result, the grid is
        /// refreshed and the ticket is marked as changed.
        /// </summary>
        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AuxItensComanda item = dgdItensComanda.SelectedItem as AuxItensComanda;
                if (item == null)
                    return;
                Aux_ItemCadastroComandaVIEW view = new Aux_ItemCadastroComandaVIEW(item);
                view.ShowDialog();
                dgdItensComanda.Items.Refresh();
                alterado = true;
            }
            catch(InvalidOperationException ex)
            {

            }
        }

        private void dgdItensComanda_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            btnEditar_Click(sender,e);
        }

        private void dgdItensComanda_KeyDown(object sender, KeyEventArgs e)
        {
            // Both checks are evaluated, so one key event can trigger both a delete and an add if
            // both helpers return true.
            if (DataGridHelper.isKeyDeletar())
                btnDeletar_Click(sender, e);
            if (DataGridHelper.isKeyNovo())
                btnAdicionarItensComanda_Click(sender,e);
        }

        private void txtClienteCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads the live keyboard state rather than e.Key, so Return must still be held when
            // the event is handled.
            if (Keyboard.IsKeyDown(Key.Return))
                btnSelecaoCliente_Click(sender, e);
        }

        private void dgdItensComanda_GotFocus(object sender, RoutedEventArgs e)
        {
            // An empty item grid opens the add dialog as soon as it takes focus. The focus that
            // comes back to the grid when that dialog closes is skipped, so a cancelled dialog
            // does not reopen.
            if (dgdItensComanda.Items.Count == 0 && !retornoDialogoItem)
            {
                retornoDialogoItem = true;
                btnAdicionarItensComanda_Click(sender, e);
            }
            else
                retornoDialogoItem = false;
        }

        /// <summary>
        /// Starting an inline edit opens the item dialog on the row's object instead. The ticket is
        /// marked changed whatever the dialog result.
        /// </summary>
        private void dgdItensComanda_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            AuxItensComanda item = e.Row.Item as AuxItensComanda;
            if (item == null)
                return;
            Aux_ItemCadastroComandaVIEW view = new Aux_ItemCadastroComandaVIEW(item);
            dgdItensComanda.Focus();
            view.ShowDialog();
            try
            {
                dgdItensComanda.Items.Refresh();
            }
            catch (InvalidOperationException ex)
            { }
            alterado = true;
        }

        /// <summary>
        /// Same save prompt as NovoDado. A failed save, or any MensagemException raised in this
        /// block, sets e.Cancel and keeps the window open.
        /// </summary>
        private void VIEW_Closing(object sender, CancelEventArgs e)
        {
            if (alterado)
            {
                try
                {
                    if(Mensagem.PerguntaSimNaoCancela("Deseja salvar alterações?", "Pergunta") && !TrySalvar())
                        throw new MensagemException();
                }
                catch(MensagemException ex)
                {
                    e.Cancel = true;
                }
            }
        }

        private void txtValorTotal_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void dgdPagamentos_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            alterado = true;
        }

        /// <summary>
        /// The client is replaced by whatever GetClienteFromView returns, and the ticket is not
        /// marked as changed.
        /// </summary>
        private void btnCadastroRapidoCliente_Click(object sender, RoutedEventArgs e)
        {
            CadastroRapidoClienteView tela = new CadastroRapidoClienteView();
            tela.ShowDialog();
            clienteSelecionado = tela.GetClienteFromView(true);
            AtualizaDataContext();
        }

        private void btnReceberPagamento_Click(object sender, RoutedEventArgs e)
        {
            // The item edit is committed and the totals recomputed first, so the balance offered
            // is current. For example, a total of 120 with 50 paid offers 70.
            dgdItensComanda.CommitEdit();
            AtualizaTotais();
            HistPagamentoComanda item = new HistPagamentoComanda();
            item.descricao = "Dinheiro";
            item.comanda_id = comanda.id;
            double totalRestante = comanda.valor_total - comanda.valor_pago;
            Aux_PagamentoCadastroComandaView view = new Aux_PagamentoCadastroComandaView(totalRestante,item);
            // Only Ok adds the payment; Cancelar, Esc or closing the window leave DialogResult
            // unset and add nothing.
            if (view.ShowDialog() == true)
            {
                pagamentos.Add(item);
                alterado = true;
            }
            // Both grids are rebound even when nothing was added, which also shows changes made by
            // the dialog.
            AtualizaDataGrids();
        }

        private void btnApagarPagamento_Click(object sender, RoutedEventArgs e)
        {
            HistPagamentoComanda item = dgdPagamentos.SelectedItem as HistPagamentoComanda;
            if (item != null)
            {
                pagamentos.Remove(item);
                AtualizaDataGrids(); 
                alterado = true;
            }
        }

        /// <summary>
        /// Items returned by the package dialog are appended to the list behind the item grid. The
        /// first time a ticket without a package number receives items, it gets the controller's
        /// next package number, and from then on TrySalvar saves it through SalvaPacote.
        /// </summary>
        private void btnPacote_Click(object sender, RoutedEventArgs e)
        {
            Aux_LancaPacoteComandaVIEW view = new Aux_LancaPacoteComandaVIEW(comanda,clienteSelecionado);
            view.ShowDialog();
            List<AuxItensComanda> itensAux = view.GetItensComanda();
            List<AuxItensComanda> listItensAtuais = dgdItensComanda.ItemsSource as List<AuxItensComanda>;
            try
            {
                // If either list is null, the NullReferenceException is swallowed and nothing
                // after this line runs, including the package number and the change flag.
                itensAux.ForEach(x => listItensAtuais.Add(x));
                if (itensAux.Count > 0 && comanda.num_pacote == 0)
                    comanda.num_pacote = controller.GetProximoNumeroPacote();
                if (itensAux.Count > 0)
                    alterado = true;
                dgdItensComanda.Items.Refresh();
            }
            catch(NullReferenceException ex)
            { }
        }
    }
}
