/*
 * Drives a quick client registration screen, with a searchable grid of clients and edit fields
 * backed by a ClienteController. Selecting a row fills the fields and loads that client's
 * responsible client into clienteResp. Saving writes the fields back onto the selected Cliente, or
 * onto a new one, copies clienteResp's id into cliente_resp_id, reloads the grid and re-selects
 * the saved row by codigo. New, delete and search reset the selection and clienteResp. The
 * full-registration button hands the current data to CadastroClienteView and refreshes when it
 * closes, and loading the window starts in new-record mode with the next code.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Main.OBJETOS;
using Core.MVC;
using Main.CONTROLLERS;
using Core.INTERFACES;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for CadastroRapidoClienteView.xaml
    /// </summary>
    public partial class CadastroRapidoClienteView : VIEW, ICadastro
    {
        public ClienteController controller = new ClienteController();

        /// <summary>
        /// Responsible client of the one shown; an empty Cliente for a new record, which then
        /// saves with id 0.
        /// </summary>
        public Cliente clienteResp = new Cliente();

        /// <summary>
        /// The grid is filled using whatever text the search box holds at construction, and txtNome
        /// is registered as mandatory with the validation helper before any save can run.
        /// </summary>
        public CadastroRapidoClienteView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBarCadastroRapidoCliente, "S,N,A,C");

            AtualizaDataGridClientes();

            Core.UTIL.Valida.SetObrigatorio(this.txtNome, "nome");
        }

        void AtualizaDataGridClientes()
        {
            // Re-queries the controller with the search text on every call; nothing is cached, so
            // each refresh returns fresh objects.
            this.dgdClientes.ItemsSource = controller.GetListClientes(txtBuscaGeral.Text);
        }

        private void txtBuscaGeral_KeyDown_CadastroRapidoCliente(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AtualizaDataGridClientes();
                dgdClientes.SelectedIndex = 0;
            }
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            AtualizaDataGridClientes();
            // Clears the edit fields and the responsible client after a search so old values do
            // not stay next to the new list.
            VIEW_LimparDados();
            this.clienteResp = new Cliente();
        }

        /// <summary>
        /// Default arguments let this handler be called directly as well as from the event. An
        /// InvalidCastException, which happens when the selected item is not a Cliente, is ignored
        /// and leaves cli null. Any other error is shown in a message box. In both cases
        /// MostraCliente then changes nothing.
        /// </summary>
        private void dgdClientes_SelectedCellsChanged(object sender = null, SelectedCellsChangedEventArgs e = null)
        {
            Cliente cli = null;

            try
            {
                if (dgdClientes.SelectedItem != null)
                {
                    cli = (Cliente)dgdClientes.SelectedItem;
                }
            }
            catch (System.InvalidCastException) { }
            catch (Exception erro)
            {
                MessageBox.Show("Erro inesperado ao selecionar profissional. Motivo: " + erro.Message);
            }
            
            this.MostraCliente(cli);
        }

        void MostraCliente(Cliente cli)
        {
            // A null client leaves the fields and clienteResp as they were.
            if (cli != null)
            {
                viewHelper.SetValue(this.txtCodigo, cli.codigo);
                viewHelper.SetValue(this.txtNome, cli.nome);
                viewHelper.SetValue(this.txtTelefone1, cli.telefone_pri);
                viewHelper.SetValue(this.txtEmail, cli.email);
                viewHelper.SetValue(this.cbxSexo, cli.sexo, true);
                this.dpkDataNasci.SelectedDate = cli.dt_nascimento;

                // Whatever the controller returns for cliente_resp_id becomes clienteResp; a null
                // result is later saved as responsible id 0 by GetClienteFromView.
                this.clienteResp = controller.GetClientebyId(cli.cliente_resp_id);

            }
        }

        /// <summary>
        /// Edits the selected grid item in place, so the grid's object changes even before it is
        /// saved. With no selection a new Cliente is built, and its id stays 0 until it is saved.
        /// </summary>
        public Cliente GetClienteFromView(bool pValidar = true)
        {
            Cliente cli = null;

            try
            {
                cli = (Cliente)dgdClientes.SelectedItem;
            }
            catch (System.InvalidCastException)
            {
            }

            if (cli == null)
            {
                cli = new Cliente();
            }

            cli.codigo = viewHelper.GetLongValue(txtCodigo, "0");
            cli.nome = viewHelper.GetStringValue(txtNome);
            cli.email = viewHelper.GetStringValue(txtEmail);
            cli.telefone_pri = viewHelper.GetStringValue(txtTelefone1);
            cli.sexo = viewHelper.GetStringValue(cbxSexo);
            cli.dt_nascimento = viewHelper.GetDateValue(dpkDataNasci);

            // A null clienteResp, for example after a lookup that found nothing, stores 0 as the
            // responsible client id.
            if (this.clienteResp != null)
            {
                cli.cliente_resp_id = this.clienteResp.id;
            }
            else
            {
                cli.cliente_resp_id = 0;
            }
            
            return cli;
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // The && chain stops at the first failing check, and the save runs only when all three
            // pass.
            if (Core.UTIL.Valida.AllByTag(this) && ValidaNome() && ValidaEmail())
            {
                Cliente cli = GetClienteFromView();
                if (this.controller.SalvarCliente(cli))
                {
                    //Atualiza dataGrid, da tela de atualilzação rápida
                    AtualizaDataGridClientes();
                    // The refreshed grid holds new objects, so the saved client is found again by
                    // codigo rather than by reference.
                    this.dgdClientes.SelectedIndex = this.GetIndexDgdClientes(cli);
                }
            }
        }

        /// <summary>
        /// Clearing the selection and clienteResp makes the next save build a new Cliente instead
        /// of overwriting the one selected before. The code box is pre-filled with the controller's
        /// next code.
        /// </summary>
        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            base.VIEW_NovoDado(sender, e);
            this.dgdClientes.SelectedItem = null;
            this.clienteResp = new Cliente();
            this.txtCodigo.Text = controller.GetProximoCodigo().ToString();
            Keyboard.Focus(this.txtNome);
        }

        /// <summary>
        /// The delete runs only when a row is selected, but the fields are cleared, the grid
        /// reloaded and new mode entered either way.
        /// </summary>
        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            Cliente cli = (Cliente)this.dgdClientes.SelectedItem;
            if (cli != null)
            {
                this.controller.DeleteCliente(cli);
            }
            
            base.VIEW_LimparDados();
            this.AtualizaDataGridClientes();
            VIEW_NovoDado();
        }

        private void btnCadastroClienteCompleto_Click(object sender, RoutedEventArgs e)
        {
            Cliente c = GetClienteFromView();
            if (c.url_foto == null)
            {
                c.url_foto = "";
            }

            // c is never null here, because GetClienteFromView always returns an object; id 0
            // marks an unsaved client, whose dialog opens without the grid.
            if (c == null || c.id == 0)
            {
                CadastroClienteView v1 = new CadastroClienteView(c);
                v1.ShowDialog();

                dgdClientes.SelectedItem = null;
                VIEW_LimparDados();
                AtualizaDataGridClientes();
                return;
            }

            // Re-reads these three fields before opening the existing-client dialog, which also
            // receives the grid.
            c.nome = viewHelper.GetStringValue(txtNome);
            c.email = viewHelper.GetStringValue(txtEmail);
            c.telefone_pri = viewHelper.GetStringValue(txtTelefone1);

            CadastroClienteView v = new CadastroClienteView(dgdClientes, c);
            v.ShowDialog();

            // After either dialog the view is cleared and reloaded so it reflects edits made
            // there; this path also re-enters new mode.
            dgdClientes.SelectedItem = null;
            VIEW_LimparDados();
            AtualizaDataGridClientes();
            VIEW_NovoDado();
        }

        /// <summary>
        /// Linear scan matching on codigo, where the first matching row wins. It returns 0, the
        /// first row, when nothing matches, for example when the saved client falls outside the
        /// current search filter.
        /// </summary>
        int GetIndexDgdClientes(Cliente pCliente)
        {
            int i = 0;
            foreach (Cliente item in this.dgdClientes.Items)
            {
                if (item.codigo == pCliente.codigo)
                {
                    return i;
                }
                i++;
            }
            return 0;
        }

        bool ValidaNome()
        {
            return true;
        }

        bool ValidaEmail()
        {
            return true;
        }

        /// <summary>
        /// On load the screen starts in new-record mode, with no row selected and the next code
        /// proposed.
        /// </summary>
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            this.VIEW_NovoDado();
        }
    }
}
