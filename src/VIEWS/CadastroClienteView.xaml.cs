/*
 * Drives the WPF client registration window: a list of clients on one side and an edit form on the
 * other. Every constructor runs the same setup, then opens blank, prefilled with an unsaved
 * client, or with an existing client selected in the grid. Selecting a grid row fills the form
 * through `MostraCliente`, including the responsible client and the last-visit statistics. Saving
 * builds a `Cliente` from the fields in `GetClienteFromView`, validates it, saves it through
 * `ClienteController`, reloads the grid and reselects the row by `codigo`. `clienteResp` is shared
 * by the responsible-client button, `MostraCliente` and `GetClienteFromView`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Core.HELPERS;
using Core.MVC;
using Core.UTIL;
using Core.INTERFACES;
using Main.OBJETOS;
using Main.CONTROLLERS;
using Main.MODELS._Cadastros;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for CadastroClienteView.xaml
    /// </summary>
    public partial class CadastroClienteView : VIEW, ICadastro
    {
        // Auxiliar para guardar os objetos no Combobox.SelectItem
        private List<Cidade> listCidades;
        /// <summary>
        /// Filled in `Window_Loaded` and bound to `cbxEstado` there.
        /// </summary>
        private List<Estado> listEstados;
        /// <summary>
        /// Starts as an empty client. It is replaced by `MostraCliente` or the selection button,
        /// and `GetClienteFromView` reads its id into `cliente_resp_id`.
        /// </summary>
        private Cliente clienteResp = new Cliente();
        // Set when the constructor is handed an unsaved client, so Window_Loaded keeps its typed
        // data instead of opening a blank record.
        private bool clienteNaoSalvo;

        // Controller
        public ClienteController controller = new ClienteController();

        // Construtor VIEW Normal
        public CadastroClienteView()
        {
            InicializaCadastroCliente();
        }

        /// <summary>
        /// `InitializeComponent` must come first because every later line touches XAML controls.
        /// The photo shown at load is saved as the default so later code can tell whether a photo
        /// was chosen.
        /// </summary>
        private void InicializaCadastroCliente()
        {
            this.InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C", null, null);
            this.AtualizaDataGridClientes();
            this.VIEW_imagemDefault = this.imgFotoPerfil.Source;
            // Validações dos campos
            Valida.SetObrigatorio(txtNome,"nome");
            Valida.SetObrigatorio(txtEmail,"email");
            Valida.SetObrigatorio(txtTelefone1,"telefone");
            Valida.SetObrigatorio(cbxSexo, "sexo");
            // The birth date starts as today.
            dpkDataNasci.SelectedDate = DateTime.Now;
            this.txtCodigo.Text = controller.GetProximoCodigo().ToString();
        }

        // Construtor VIEW Inicia com o CLiente solicitado
        public CadastroClienteView(Cliente pCliente)
        {
            InicializaCadastroCliente();

            // A null client or an unsaved one (id 0) fills the form directly. Only a non-null one
            // sets `clienteNaoSalvo`, so `Window_Loaded` won't blank it. A null client clears the
            // form only when the search box is empty.
            if (pCliente == null || pCliente.id == 0)
            {
                this.MostraCliente(pCliente);
                this.clienteNaoSalvo = pCliente != null;
            }else{
                // Seleciona o registro pesquisado
                dgdClientes.SelectedItem = pCliente;
                // The index is found by id, so the row is selected even when `pCliente` isn't the
                // grid's own instance. When no row matches, row 0 is selected.
                dgdClientes.SelectedIndex = RetornaIndiceDatagrid(pCliente);
            }
        }

        // Construtor VIEW Inicia com a lista e os dados do Cliente informados
        public CadastroClienteView(DataGrid pDataGrid, Cliente pCliente)
        {
            InicializaCadastroCliente();

            // Reuses the caller's list and selection, then writes name, email, phone and birth
            // date from `pCliente` after the selection, so `pCliente`'s values are the ones shown.
            dgdClientes.ItemsSource = pDataGrid.ItemsSource;
            dgdClientes.SelectedItem = pDataGrid.SelectedItem;
            this.viewHelper.SetValue(this.txtNome, pCliente.nome);
            this.viewHelper.SetValue(this.txtEmail, pCliente.email);
            this.viewHelper.SetValue(this.txtTelefone1, pCliente.telefone_pri);
            this.dpkDataNasci.SelectedDate = pCliente.dt_nascimento;
        }

        /// <summary>
        /// A linear scan that returns the first row with the same id. It also returns 0 when
        /// nothing matches, which looks the same as a match on row 0.
        /// </summary>
        private int RetornaIndiceDatagrid(Cliente cli)
        {
            int i = 0;
            foreach (Cliente item in dgdClientes.Items)
            {
                if (item.id == cli.id)
                {
                    return i;
                }
                i++;
            }
            return 0;
        }

        private void AtualizaDataGridClientes()
        {
            // The general search text is the filter. Rebinding replaces the whole list, so the old
            // row objects are gone after this call.
            this.dgdClientes.ItemsSource = this.controller.GetListClientes(this.txtBuscaGeral.Text);
        }

        /// <summary>
        /// An error while loading states or opening a blank record only shows a message.
        /// `cbxEstado` is still bound afterwards, possibly to an unloaded list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                listEstados = controller.GetListEstados();
                // Only opens a blank record when no constructor already selected or filled a client.
                if (dgdClientes.SelectedItem == null && !this.clienteNaoSalvo)
                {
                    this.VIEW_NovoDado();
                }
            }
            catch (Exception logexc)
            {
                MessageBox.Show(logexc.Message);
            }

            cbxEstado.ItemsSource = listEstados;
        }

        /// <summary>
        /// Resets the form for a new client: default photo, no grid row, the first person type, the
        /// next code, empty last-visit labels and focus on the name box.
        /// </summary>
        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            base.VIEW_NovoDado(sender, e);
            ClienteController controller = new ClienteController();
            this.imgFotoPerfil.Source = VIEW_imagemDefault;
            this.dgdClientes.SelectedItem = null;
            this.cbxTipoPessoa.SelectedIndex = 0;
            this.txtCodigo.Text = controller.GetProximoCodigo().ToString();
            this.lblUltimaVisita.Content = this.lblUltimovalor.Content = null;
            Keyboard.Focus(this.txtNome);
        }

        public override void VIEW_Cancelar(object sender, RoutedEventArgs e)
        {
            base.Hide();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // Saves only when the tag-based checks, the first-and-last-name check and the email
            // check all pass. After a save, the grid is reloaded and the row is found again by
            // `codigo`, because the reload creates new objects.
            if (Valida.AllByTag(this) && this.ValidaNome() && this.ValidaEmail())
            {
                Cliente cli = this.GetClienteFromView();


                if (controller.SalvarCliente(cli))
                {
                    this.AtualizaDataGridClientes();
                    this.dgdClientes.SelectedIndex = this.GetIndexDgdClientes(cli);
                }
            }
            return;
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            this.AtualizaDataGridClientes();
        }

        /// <summary>
        /// Função para deletar um Cliente
        /// </summary>
        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            // Get do objeto na DataGrid
            Cliente cli = (Cliente)dgdClientes.SelectedItem;

            // After a delete the form is cleared, the list reloaded and a blank record opened, so
            // no stale row stays selected.
            if (cli != null) // Se Selecionou um registrado, deleta
            {
                controller.DeleteCliente(cli);
                this.VIEW_LimparDados();
                this.AtualizaDataGridClientes();
                this.VIEW_NovoDado();
            }
        }

        /// <summary>
        /// Função para selecionar um cliente na lista e mostrá-lo na view
        /// </summary>
        private void MostraCliente(Cliente cli)
        {
            if (cli != null)
            {
                this.viewHelper.SetValue(this.txtCodigo, cli.id);
                // The state is set before the city because `cbxEstado_SelectionChanged` reloads
                // the city list for that state. `cidade_id` can only be selected once its city is
                // in that list.
                this.viewHelper.SetValue(this.cbxEstado, cli.estado_id);
                cbxEstado_SelectionChanged();

                this.viewHelper.SetValue(this.cbxCidade, cli.cidade_id);
                this.viewHelper.SetValue(this.txtCodigo, cli.codigo);
                this.viewHelper.SetValue(this.txtNome, cli.nome);
                this.viewHelper.SetValue(this.txtBairro, cli.bairro);
                this.viewHelper.SetValue(this.txtEndereco, cli.endereco);
                this.viewHelper.SetValue(this.txtEmail, cli.email);
                this.viewHelper.SetValue(txtTelefone1, cli.telefone_pri);
                this.viewHelper.SetValue(txtTelefone2, cli.telefone_sec);
                this.viewHelper.SetValue(this.cbxTipoPessoa, cli.tipo, true);

                // The responsible client is looked up by `cliente_resp_id` and bound to both the
                // code and the name boxes.
                clienteResp = controller.GetClientebyId(cli.cliente_resp_id);

                this.txtClienteRespCodigo.DataContext = this.txtClienteRespNome.DataContext = clienteResp;

                this.viewHelper.SetImagem(this.imgFotoPerfil, cli.url_foto, this.VIEW_imagemDefault);

                // The document number goes to the CPF box for "PF" and to the CNPJ box for any
                // other type.
                if (cli.tipo == "PF")
                {
                    this.viewHelper.SetValue(this.txtCpf, cli.cpf_cnpj);
                }
                else
                {
                    this.viewHelper.SetValue(this.txtCnpj, cli.cpf_cnpj);
                }

                this.viewHelper.SetValue(this.cbxSexo, cli.sexo, true);
                this.viewHelper.SetValue(this.txtObservacao, cli.observacao);
                this.dpkDataNasci.SelectedDate = cli.dt_nascimento;

                // The last visit is shown as dd/MM/yyyy and the amount in the current culture's
                // currency. With no statistics, both labels are emptied.
                EstatisticaCliente oEstatisticaCliente = controller.GetEstatistica(cli.id);
                if (oEstatisticaCliente != null)
                {
                    this.lblUltimaVisita.Content = string.Format("{0:dd/MM/yyyy}", oEstatisticaCliente.ultima_visita);
                    this.lblUltimovalor.Content = string.Format("{0:C}", oEstatisticaCliente.ultimo_valor_gasto);
                }
                else
                {
                    this.lblUltimaVisita.Content = "";
                    this.lblUltimovalor.Content = "";
                }
            }
            else
            {
                // With no client, the form is cleared only while the search box is empty. During a
                // search the fields are left as they are.
                if (this.txtBuscaGeral.Text.Equals(""))
                {
                    this.VIEW_LimparDados();
                }
            }
        }

        private Cliente GetClienteFromView(bool pValidar = true)
        {
            Cliente cli = null;

            // The selected grid object is edited in place, so an existing record keeps its id. An
            // empty selection or a row that isn't a client gives a new `Cliente`.
            try
            {
                cli = (Cliente)this.dgdClientes.SelectedItem;
            }
            catch (InvalidCastException e)
            {
            }

            if (cli == null)
            {
                cli = new Cliente();
            }
            
            // Funcao Util para pegar auto valores da View ( recomendo muito usar )
            cli.codigo = this.viewHelper.GetLongValue(this.txtCodigo);
            cli.nome = this.viewHelper.GetStringValue(this.txtNome);
            cli.tipo = this.viewHelper.GetStringValue(this.cbxTipoPessoa);
            // A null responsible client is stored as 0.
            if (clienteResp != null)
            {
                cli.cliente_resp_id = clienteResp.id;
            }else{
                cli.cliente_resp_id = 0;
            }

            if (cli.tipo == "PF")
            {
                cli.cpf_cnpj = this.viewHelper.GetStringValue(this.txtCpf);
            }
            else
            {
                cli.cpf_cnpj = this.viewHelper.GetStringValue(this.txtCnpj);
            }
            cli.sexo = this.viewHelper.GetStringValue(this.cbxSexo);
            // State and city are read only when a state is selected. Otherwise the object keeps
            // the values it already had.
            if (cbxEstado.SelectedValue != null)
            {
                cli.estado_id = this.viewHelper.GetLongValue(this.cbxEstado);
                cli.cidade_id = this.viewHelper.GetLongValue(this.cbxCidade);
            }

            cli.endereco = this.viewHelper.GetStringValue(this.txtEndereco);
            cli.bairro = this.viewHelper.GetStringValue(this.txtBairro);
            cli.email = this.viewHelper.GetStringValue(this.txtEmail);
            cli.telefone_pri = this.viewHelper.GetStringValue(this.txtTelefone1);
            cli.telefone_sec = this.viewHelper.GetStringValue(this.txtTelefone2);
            cli.observacao = this.viewHelper.GetStringValue(this.txtObservacao);
            cli.dt_nascimento = this.viewHelper.GetDateValue(this.dpkDataNasci);
            // This is a reference comparison with the default image saved at setup. When no new
            // photo was picked, an empty `url_foto` is stored.
            if (this.VIEW_imagemDefault == this.imgFotoPerfil.Source)
            {
                cli.url_foto = "";
            }
            else
            {
                cli.url_foto = this.viewHelper.GetStringValue(this.imgFotoPerfil);
            }

            return cli;
        }

        // Funções comuns de seleção dos Combobox
        // Funcao para selecionar uma cidade de acordo com o Estado através do Controller
        private void cbxEstado_SelectionChanged(object sender = null, SelectionChangedEventArgs e = null)
        {
            // Reloads the cities for the selected state. It runs on user selection and also
            // directly from `MostraCliente`.
            listCidades = controller.GetListCidades(this.viewHelper.GetLongValue(cbxEstado, null));
            cbxCidade.ItemsSource = listCidades;
        }
        /// <summary>
        /// Função para mostrar o cliente selecionado na lista.
        /// </summary>
        private void dgdClientes_SelectedCellsChanged(object sender = null, SelectedCellsChangedEventArgs e = null)
        {
            // Quando o usuario mudar de Item. Pesquisa na datagrid
            Cliente cli = null;

            // A selected row that isn't a `Cliente` leaves `cli` null, so the form reacts as if
            // nothing were selected.
            try
            {
                if (dgdClientes.SelectedItem != null)
                {
                    cli = (Cliente)dgdClientes.SelectedItem;
                }
            }
            catch (InvalidCastException logic)
            {
                // Cliente nulo caso Selecionado.Item esteja vazio.
            }
            catch (Exception exc)
            {
                MessageBox.Show("Erro inesperado ao selecionar profissional. Motivo: " + exc.Message);
            }
            //Mostra o cliente
            this.MostraCliente(cli);
        }

        // Selecao do combo Tipo
        private void cbxTipoPessoa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbx = (ComboBox)sender;

            // "PJ" shows the CNPJ box and label. Any other value shows the CPF ones.
            if (viewHelper.GetStringValue(cbx, "0") == "PJ")
            {
                this.viewHelper.Hide(this.txtCpf);
                this.viewHelper.Hide(this.lblCpf);
                this.viewHelper.Show(this.txtCnpj);
                this.viewHelper.Show(this.lblCnpj);
            }
            else
            {
                this.viewHelper.Show(this.txtCpf);
                this.viewHelper.Show(this.lblCpf);
                this.viewHelper.Hide(this.txtCnpj);
                this.viewHelper.Hide(this.lblCnpj);
            }
        }

        /// <summary>
        /// Funcao para selecionar uma nova imagem de perfil do cliente.
        /// </summary>
        private void btnImgUpload_Click(object sender, RoutedEventArgs e)
        {
            // The picked image replaces the default source, so `GetClienteFromView` will store its
            // path.
            string imagePath = FileHelper.SelecionaImagem();
            imgFotoPerfil.Source = FileHelper.GetImagem(imagePath);
        }
        /// <summary>
        /// Função caso o carregamento da foto falhe.
        /// </summary>
        private void image1_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // A photo that fails to load only triggers a reload of the grid.
            this.AtualizaDataGridClientes();
            return;
        }
        /// <summary>
        /// Função para selecionar um cliente com o uso do Enter na busca geral. Executa a função de Pesquisa.
        /// </summary>
        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reloads the list and selects its first row.
            if (e.Key == Key.Return)
            {
                this.AtualizaDataGridClientes();
                dgdClientes.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Pesquisar por um cliente com o clique no botão de pesquisa.
        /// </summary>
        private void btnPesquisar_Click(object sender = null, RoutedEventArgs e = null)
        {
            this.AtualizaDataGridClientes();
        }

        /// <summary>
        /// Scans `Items`, which follows the grid's current sort order, for the first row with the
        /// same `codigo`. Returns 0 when there is none.
        /// </summary>
        private int GetIndexDgdClientes(Cliente pCliente)
        {
            // Para loop para encontrar o index selecionado caso ele tenha um sort de itens.
            int Indice = 0;
            // Procura o objeto dentro do Item Source
            foreach (Cliente Item in dgdClientes.Items)
            {
                if (Item.codigo == pCliente.codigo) { return Indice; }
                    Indice++;
            }
            return 0;
        }

        ///<summary>
        /// Valida se o nome do cliente possui nome e sobrenome.
        ///</summary>
        private bool ValidaNome()
        {
            // "Ana" fails because it has no space, "Ana Lima" passes, and so does "A B": it has
            // length 3 and a space.
            if (txtNome.Text.Length < 3 || !txtNome.Text.Contains(" "))
            {
                Mensagem.Show("Nome inválido, verifique se foram informados nome e sobrenome.", "Informação");
                return false;
            }
            return true;

        }
        /// <summary>
        /// Valida os dados e verifica se foi inserido um email.
        /// </summary>
        private bool ValidaEmail()
        {
            if (txtEmail.Text.Length < 5 || !txtEmail.Text.Contains("@"))
            {
                Mensagem.Show("E-mail inválido, verifique se foi digitado corretamente.", "Informação");
                return false;
            }
            return true;
        }

        private void btnSelecaoClienteResp_Click(object sender = null, RoutedEventArgs e = null)
        {
            // Verifica se cliente ja foi selecionado, caso sim carrega a seleção.
            //Lista de seleção, utilizada pelos botões de seleção
            ListaParaSelecaoView Listagem = new ListaParaSelecaoView();
            // Opens a selection list with code and name columns, seeded with the typed code. A
            // null result becomes an empty `Cliente`, so the bindings and `GetClienteFromView`
            // never see null.
            clienteResp = (Cliente)Listagem.ShowLista<Cliente>(new ClienteModel() ,new string[] { "codigo", "nome" }, this.txtClienteRespCodigo.Text);
            if (clienteResp == null)
            {
                clienteResp = new Cliente();
            }
            this.txtClienteRespCodigo.DataContext = this.txtClienteRespNome.DataContext = clienteResp;
        }
    }
}
