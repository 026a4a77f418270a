/*
 * WPF form for listing, editing, saving, deleting and toggling the active state of Profissional
 * records through a ProfissionalController. The grid is filled using the search box text, and it
 * lists inactive records instead when the window is opened in "reativar" mode. Selecting a row
 * pushes that record into the form via MostraProfissional. Saving reads the form back through
 * GetProfissionalFromView, which writes into the selected row object itself, then refreshes the
 * grid and reselects the row. The state combo must be set before the city combo, because the city
 * list is loaded from the chosen state. The default image captured at start-up also marks "no
 * photo".
 */
using System;
using System.Collections.Generic;
using Core.HELPERS;
using Core.OBJETOS;
using Core.UTIL;
using Main.CONTROLLERS;
using Main.OBJETOS;

namespace Main.VIEWS._Profissional {
    /// <summary>
    /// Interação lógica para CadastroProfissionalView.xaml
    /// </summary>
    public partial class CadastroProfissionalView : Core.MVC.VIEW, Core.INTERFACES.ICadastro {

        List<Cidade> listCidades;
        List<Estado> listEstados;

        ProfissionalController controler = new ProfissionalController();
        List<Estado> Estados = new List<Estado>();

        public List<Estado> cbxEstados {
            get; set;
        }

        /// <summary>
        /// This is the controller every load, save, delete and lookup in the form goes through.
        /// </summary>
        public ProfissionalController controller = new ProfissionalController();
      
        /// <summary>
        /// "reativar" switches the grid to inactive records and changes the button label; the text
        /// is also inserted into the inactivation question, and any other value gets the default
        /// listing.
        /// </summary>
        string modoPrograma = "inativar";

        public CadastroProfissionalView() {
            this.Inicializa();          
            this.VIEW_SetMenuBar(this.MenuBarProfissionais, "S,N,A,C");
        }

        public CadastroProfissionalView(string pModo)
        {
            // The mode is assigned before Inicializa because Inicializa fills the grid, which
            // reads the mode. This constructor also passes a shorter menu-bar code list than the
            // default constructor.
            this.modoPrograma = pModo;
            this.Inicializa();
            this.VIEW_SetMenuBar(this.MenuBarProfissionais, "S,C");
        }

        private void Inicializa()
        {
            // InitializeComponent must run first, since every later step touches the XAML
            // controls.
            InitializeComponent();
            // Captured before anything replaces the image, so later reference comparisons can tell
            // an untouched placeholder from a chosen photo.
            VIEW_imagemDefault = imgFotoPerfil.Source;
            this.AtualizaDataGridProfissionais();

            // Registers these six controls as required, under the given labels.
            Valida.SetObrigatorio(txtNome, "nome");
            Valida.SetObrigatorio(cbxCidade, "cidade");
            Valida.SetObrigatorio(cbxEstado, "estado");
            Valida.SetObrigatorio(cbxTipoPessoa, "tipo");
            Valida.SetObrigatorio(txtEndereco, "endereco");
            Valida.SetObrigatorio(txtTelefone1, "telefone");
        }

        /// <summary>
        /// Reloads the grid by passing the search box text to the controller, and sets the button
        /// label to match the mode each time.
        /// </summary>
        private void AtualizaDataGridProfissionais()
        {
            if (modoPrograma == "reativar")
            {          
                this.lbl_btnInativar.Content = "Reativar"; 
                this.dgdProfissionais.ItemsSource = this.controller.GetListProfissionaisInativos(this.txtBuscaGeral.Text);    
            }   
            else
            {            
                this.lbl_btnInativar.Content = "Inativar";
                this.dgdProfissionais.ItemsSource = this.controller.GetListProfissionais(this.txtBuscaGeral.Text);     
               
            }
                     
        }

        /// <summary>
        /// Hides rather than closes, so the same window instance can be shown again with its state
        /// intact.
        /// </summary>
        public override void VIEW_Cancelar(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Hide();
        }

        public override void VIEW_SalvarDados(object sender, System.Windows.RoutedEventArgs e) {
            if (Valida.AllByTag(this)) { //se todos dados preenchidos

                Profissional prof = this.GetProfissionalFromView();
                if (this.controller.SalvarProfissional(prof)) { // se salvou
                    this.AtualizaDataGridProfissionais();
                    // Replacing ItemsSource loses the selection, so the saved record is found
                    // again by codigo and reselected.
                    this.dgdProfissionais.SelectedIndex = this.GetIndexDgdProfissional(prof);
                }
            }
        }

        public override void VIEW_PesquisarDados(object sender, System.Windows.RoutedEventArgs e)
        {
            this.AtualizaDataGridProfissionais();
        }

        /// <summary>
        /// Deletes only when a row is selected, but always clears the form, reloads the grid and
        /// restores the default photo.
        /// </summary>
        public override void VIEW_ApagarDados(object sender, System.Windows.RoutedEventArgs e)
        {
            Profissional prof = (Profissional)dgdProfissionais.SelectedItem;
            if (prof != null) {

                this.controller.DeleteProfissional(prof);
            }

            this.VIEW_LimparDados();
            this.AtualizaDataGridProfissionais();
            imgFotoPerfil.Source = VIEW_imagemDefault;
        }

        /// <summary>
        /// The optional parameters let VIEW_Loaded call this directly.
        /// </summary>
        public override void VIEW_NovoDado(object sender = null, System.Windows.RoutedEventArgs e = null)
        {
            base.VIEW_NovoDado(sender, e);

            imgFotoPerfil.Source = VIEW_imagemDefault;

            // Deselecting the row makes GetProfissionalFromView build a new object later instead
            // of writing into a listed one.
            dgdProfissionais.SelectedItem = null;
            cbxTipoPessoa.SelectedIndex = 0;
            // The code box shows the next code the controller proposes, and
            // GetProfissionalFromView reads it back into codigo.
            txtCodigo.Text = this.controller.GetProximoCodigo().ToString();

            System.Windows.Input.Keyboard.Focus(txtNome);
        }

        /// <summary>
        /// The record becomes the DataContext, which GetProfissionalFromView later reads
        /// taxa_comissao from; a null record switches to Novo and clears the form instead.
        /// </summary>
        private void MostraProfissional(Profissional prof)
        {
            this.DataContext = prof;
            if (prof != null)
            {
                STATUS = Core.OBJETOS.StatusAcao.Editando;


                viewHelper.SetValue(txtCodigo, prof.id);

                viewHelper.SetValue(cbxEstado, prof.estado_id);
               
                
                // Loads the cities of the state just set, so the city value below can match an
                // item in the refreshed list.
                cbxEstado_SelectionChanged();
                    viewHelper.SetValue(cbxCidade, prof.cidade_id);
              
                viewHelper.SetValue(txtCodigo, prof.codigo);
                viewHelper.SetValue(txtNome, prof.nome);
                viewHelper.SetValue(txtBairro, prof.bairro);
                viewHelper.SetValue(txtEndereco, prof.endereco);
                viewHelper.SetValue(txtEmail, prof.email);
                viewHelper.SetValue(txtTelefone1, prof.telefone_pri);
                viewHelper.SetValue(txtTelefone2, prof.telefone_sec);
                viewHelper.SetValue(cbxTipoPessoa, prof.tipo, true);

                viewHelper.SetImagem(this.imgFotoPerfil, prof.url_foto, VIEW_imagemDefault);

                // Only "PF" fills the CPF box; every other type, including an empty one, fills the
                // CNPJ box.
                if (prof.tipo == "PF")
                {
                    viewHelper.SetValue(txtCpf, prof.cpf_cnpj);
                }
                else {
                    viewHelper.SetValue(txtCnpj, prof.cpf_cnpj);
                }
                
                viewHelper.SetValue(cbxSexo, prof.sexo, true);

                viewHelper.SetValue(txtObservacao, prof.observacao);

            }
            else
            {
                this.STATUS = Core.OBJETOS.StatusAcao.Novo;
                this.VIEW_LimparDados();
            }
        }

        /// <summary>
        /// Reuses the selected grid object when there is one, so its fields are updated in place
        /// and any field not read here, such as ativo or id, keeps its value. Otherwise a new
        /// Profissional is built.
        /// </summary>
        private Profissional GetProfissionalFromView(bool pValidar = true)
        {
            Profissional profReturn = null;

            Profissional profExibido = this.DataContext as Profissional;
            if (profExibido == null)
            {
                profExibido = new Profissional();
            }


            try
            {
                // A failed cast leaves profReturn null, so an unexpected row type falls back to a
                // new object.
                profReturn = (Profissional)dgdProfissionais.SelectedItem;
            }
            catch (InvalidCastException) { }

            if (profReturn == null)
            {
                profReturn = new Profissional();
            }

            if (profExibido == null)
            {
                profExibido = profReturn;
            }
            profReturn.codigo = viewHelper.GetLongValue(txtCodigo, "0");
            profReturn.nome = viewHelper.GetStringValue(txtNome);
            profReturn.tipo = viewHelper.GetStringValue(cbxTipoPessoa);
            profReturn.sexo = viewHelper.GetStringValue(cbxSexo);

         

            if (profReturn.tipo == "PF")
            {
                profReturn.cpf_cnpj = viewHelper.GetStringValue(txtCpf);
            }
            else
            {
                profReturn.cpf_cnpj = viewHelper.GetStringValue(txtCnpj);
            }

            // caso o estado e a cidade tenham sido selecionados no combo
            if (cbxEstado.SelectedValue != null)
            {
                // Runs only when a state is selected; otherwise estado_id and cidade_id keep
                // whatever the reused object already held.
                profReturn.estado_id = viewHelper.GetLongValue(cbxEstado);
                profReturn.cidade_id = viewHelper.GetLongValue(cbxCidade);
            }

            profReturn.endereco = viewHelper.GetStringValue(txtEndereco);
            profReturn.bairro = viewHelper.GetStringValue(txtBairro);
            profReturn.email = viewHelper.GetStringValue(txtEmail);
            profReturn.telefone_pri = viewHelper.GetStringValue(txtTelefone1);
            profReturn.telefone_sec = viewHelper.GetStringValue(txtTelefone2);
            profReturn.observacao = viewHelper.GetStringValue(txtObservacao);

            // No control supplies taxa_comissao, so it is carried over from the displayed record,
            // or from a fresh Profissional when nothing is displayed.
            profReturn.taxa_comissao = profExibido.taxa_comissao;

            // Reference comparison with the captured default: an untouched placeholder saves an
            // empty url_foto instead of the placeholder's source.
            if (this.VIEW_imagemDefault == this.imgFotoPerfil.Source)
            {
                profReturn.url_foto = "";
            }
            else
            {
                profReturn.url_foto = viewHelper.GetStringValue(this.imgFotoPerfil);
            }
            return profReturn;
        }

        #region [ EVENTS ]

        #region [ COMBOS ]

        /// <summary>
        /// The parameters are optional so MostraProfissional can call this directly. With no state
        /// selected, the city list is left as it was. A value that does not parse as a number is
        /// ignored silently, and other failures are shown in a message box.
        /// </summary>
        private void cbxEstado_SelectionChanged(object sender = null, System.Windows.Controls.SelectionChangedEventArgs e = null)
        {
           
            try
            {
                if(cbxEstado.SelectedValue!=null){
                    long cbxEstadoId = long.Parse(cbxEstado.SelectedValue.ToString());
                    this.listCidades = controller.GetListCidades(cbxEstadoId);

                    cbxCidade.ItemsSource = this.listCidades;
                 }

            }

            catch (ArgumentNullException) { }
            catch (FormatException) { }
            catch (Exception ex)
            {

                System.Windows.MessageBox.Show("Erro ao buscar cidades. Motivo: " + ex.Message);
            }
        }


        #endregion

        #region [ DATAGRID ]

        private void dgdProfissionais_SelectedCellsChanged(object sender = null, System.Windows.Controls.SelectedCellsChangedEventArgs e = null)
        {

        }
        #endregion

        private void comboBox1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox box = (System.Windows.Controls.ComboBox)sender;

            // Any value other than "PJ", including the "0" fallback when nothing is chosen, shows
            // the CPF field and hides the CNPJ one.
            if (viewHelper.GetStringValue(box, "0") == "PJ")
            {
                viewHelper.Hide(txtCpf);
                viewHelper.Hide(lblCpf);
                viewHelper.Show(txtCnpj);
                viewHelper.Show(lblCnpj);
            }
            else
            {
                viewHelper.Show(txtCpf);
                viewHelper.Show(lblCpf);
                viewHelper.Hide(txtCnpj);
                viewHelper.Hide(lblCnpj);
            }

        }

        /// <summary>
        /// Same CPF/CNPJ toggle as comboBox1_SelectionChanged, driven by whichever combo raised the
        /// event.
        /// </summary>
        private void cbxTipoPessoa_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox box = (System.Windows.Controls.ComboBox)sender;
            if (viewHelper.GetStringValue(box, "0") == "PJ")
            {
                viewHelper.Hide(txtCpf);
                viewHelper.Hide(lblCpf);
                viewHelper.Show(txtCnpj);
                viewHelper.Show(lblCnpj);
            }
            else
            {
                viewHelper.Show(txtCpf);
                viewHelper.Show(lblCpf);
                viewHelper.Hide(txtCnpj);
                viewHelper.Hide(lblCnpj);
            }
        }


        /// <summary>
        /// A failed cast or an empty selection leaves prof null, so the form switches to a new
        /// record.
        /// </summary>
        private void dgdClientes_SelectedCellsChanged(object sender = null, System.Windows.Controls.SelectedCellsChangedEventArgs e = null)
        {
            Profissional prof = null;
            try
            {
                if (dgdProfissionais.SelectedItem != null)
                {
                    prof = (Profissional)dgdProfissionais.SelectedItem;
                }
            }
            catch (InvalidCastException) { }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Erro inesperado ao selecionar profissional. Motivo: " + ex.Message);
            }

            this.MostraProfissional(prof);
        }
        #endregion

        #region[imgProfissional]
        /// <summary>
        /// Shows the image FileHelper returns for the chosen path; GetProfissionalFromView later
        /// stores its source as url_foto.
        /// </summary>
        private void btnImgUpload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string pathimg = FileHelper.SelecionaImagem();
            this.imgFotoPerfil.Source = FileHelper.GetImagem(pathimg);

        }
        #endregion

        public System.Windows.Controls.Menu MenuBar
        {
            get;set;
        }

        /// <summary>
        /// Enter reruns the search with the current box text.
        /// </summary>
        private void txtBuscaGeral_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.AtualizaDataGridProfissionais();
            }
        }

        private void btnPesquisar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.AtualizaDataGridProfissionais();
        }

        /// <summary>
        /// If loading states fails, the message is shown and the combo gets whatever listEstados
        /// holds, which is null on a first load; the form then starts on a blank new record.
        /// </summary>
        private void VIEW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

            #region [ CARREGA COMBOS ]
            try
            {
                this.listEstados = this.controller.GetListEstados();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

            this.cbxEstado.ItemsSource = this.listEstados;

            this.VIEW_NovoDado();

            #endregion
        }

        /// <summary>
        /// Same Enter-to-search behaviour as txtBuscaGeral_KeyDown.
        /// </summary>
        private void txtBuscaGeral_KeyDown_profissionais(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.AtualizaDataGridProfissionais();
            }
        }

        private void btnPesquisar_Click_pesquisa_profissionais(object sender, System.Windows.RoutedEventArgs e)
        {
            this.AtualizaDataGridProfissionais();
        }

        /// <summary>
        /// Linear search by codigo: for rows with codigos 5, 8 and 12, a saved codigo of 8 gives
        /// index 1. When no row matches, it returns 0, which selects the first row.
        /// </summary>
        private int GetIndexDgdProfissional(Profissional pProfissional)
        {
            int index = 0;
            foreach (Profissional it in this.dgdProfissionais.Items)
            {
                if(it.codigo == pProfissional.codigo)
                {
                    return index;
                }
                index++;
            }
            return 0;
        }

        /// <summary>
        /// Flips ativo from the selected row's current state, not from the mode, then saves through
        /// the normal path. GetProfissionalFromView writes into the same object and never sets
        /// ativo, so the flipped value reaches SalvarProfissional. If validation fails, nothing is
        /// saved.
        /// </summary>
        private void btnInativar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (dgdProfissionais.SelectedItem != null)
            {
                if (Mensagem.PerguntaSimNao("Deseja "+modoPrograma+" profissional?", "Pergunta"))
                {
                    if ((dgdProfissionais.SelectedItem as Profissional).isAtivo() )
                        (dgdProfissionais.SelectedItem as Profissional).ativo = 0;
                    else
                        (dgdProfissionais.SelectedItem as Profissional).ativo = 1;

                    this.VIEW_SalvarDados(sender, e);
                }
            }
        }

        /// <summary>
        /// Same selection handling as dgdClientes_SelectedCellsChanged: a null or uncastable item
        /// switches the form to a new record.
        /// </summary>
        private void dgdProfissionais_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Profissional prof = null;
            try
            {
                if (dgdProfissionais.SelectedItem != null)
                {
                    prof = (Profissional)dgdProfissionais.SelectedItem;
                }
            }
            catch (InvalidCastException) { }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Erro inesperado ao selecionar fornecedor. Motivo: " + ex.Message);
            }

            this.MostraProfissional(prof);
        }

    }
}
