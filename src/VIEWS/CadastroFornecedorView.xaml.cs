/*
 * Code-behind for a supplier registration screen whose bindings go through a FornecedorController
 * set as the DataContext. The state and city combos, the phone boxes and the CPF/CNPJ boxes are
 * copied by hand in both directions. Selecting a grid row pushes the record from the controller
 * into those controls, and saving copies them back before validating and saving. Every reload of
 * the grid runs through AtualizaDataGridFornecedores, filtered by the search box text. The
 * person-type combo only switches which document box is visible.
 */
using System.Windows.Controls;
using Core.MVC;
using Main.CONTROLLERS;
using System.Windows;
using System.Windows.Input;
using Main.OBJETOS;
using Core.INTERFACES;
using Core.HELPERS;
using Core.UTIL;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for CadastroFornecedorView.xaml
    /// </summary>
    public partial class CadastroFornecedorView : VIEW, ICadastro
    {
        #region objetos
        /// <summary>
        /// Holds the record being edited and the lists the grid and combos show; the XAML binds to
        /// it once the constructor sets it as DataContext.
        /// </summary>
        public FornecedorController controller = new FornecedorController();
        #endregion

        public CadastroFornecedorView()
        {
            // The helper is created before InitializeComponent and logs after the DataContext is
            // set, so its log entry spans the XAML load.
            DebugHelper h = new DebugHelper("Performance_");
            InitializeComponent();
            // Set after InitializeComponent so the controls built from the XAML resolve their
            // bindings against the controller.
            this.DataContext = controller;
            h.Log("Fim CadastroFornecedorView");
        }

        #region Metodos Privados
        private void AtualizaDataGridFornecedores()
        {
            // The controller reloads its list filtered by the search text, and Items.Refresh makes
            // the grid re-read that list.
            controller.ListFornecedoresRefresh(txtBuscaGeral.Text);
            dgdFornecedores.Items.Refresh();
        }
        #endregion

        #region Eventos
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.VIEW_SetMenuBar(MenuBarFornecedor, "S,N,A,C");
            // Runs on load rather than in the constructor, so the first fill uses whatever text
            // the search box holds at that point.
            AtualizaDataGridFornecedores();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // The state, city, telephones and document numbers come from controls that are not
            // bound, so they are copied into the record by hand; the ones validated go first.
            controller.estado = cbxEstado.SelectedItem as Estado;
            controller.cidade = cbxCidade.SelectedItem as Cidade;
            controller.fornecedor.telefone_pri = txtTelefone1.Text;
            controller.fornecedor.telefone_sec = txtTelefone2.Text;
            if (Mensagem.ValidacaoObrigatorio(controller.fornecedor.ValidaObjeto()))
            {
                // The person type picks which box supplies the document number. Both boxes are
                // filled with the same value when a row is selected, so only edits in the visible
                // one decide what is saved.
                if (controller.fornecedor.tipo == "PJ")
                {
                    controller.fornecedor.cpf_cnpj = txtCnpj.Text;
                }
                else
                {
                    controller.fornecedor.cpf_cnpj = txtCpf.Text;
                }

                // The grid is reloaded only when the controller reports a successful save; on
                // failure the form keeps the unsaved values.
                if (controller.Salva())
                {
                    AtualizaDataGridFornecedores();
                }
            }
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            controller.Delete();
            AtualizaDataGridFornecedores();
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            // The picture and focus are reset on the view side, because the controller only clears
            // the record.
            imgFotoPerfil.Source = VIEW_imagemDefault;
            Keyboard.Focus(txtNome);
            controller.Novo();
        }

        /// <summary>
        /// The default parameters let dgdFornecedores_SelectedCellsChanged call this directly to
        /// load the cities of a state it has just set.
        /// </summary>
        private void cbxEstado_SelectionChanged(object sender = null, SelectionChangedEventArgs e = null)
        {
            controller.estado = cbxEstado.SelectedItem as Estado;
            controller.ListCidadesRefresh();
            cbxCidade.Items.Refresh();
        }

        private void dgdFornecedores_SelectedCellsChanged(object sender = null, SelectedCellsChangedEventArgs e = null)
        {
            Fornecedor fornecedor = dgdFornecedores.SelectedItem as Fornecedor;
            if (fornecedor != null)
            {
                controller.SetFornecedor(fornecedor);
                // Both document boxes receive the number because either may be the visible one,
                // depending on the person type.
                txtCpf.Text = txtCnpj.Text = fornecedor.cpf_cnpj;
                txtTelefone1.Text = fornecedor.telefone_pri;
                txtTelefone2.Text = fornecedor.telefone_sec;
                // Order matters: the state is selected first, then the city list is reloaded for
                // it, and only then is the city chosen. Otherwise the city id may not be among the
                // combo's items yet.
                cbxEstado.SelectedValue = controller.estado.id;
                cbxEstado_SelectionChanged(sender);
                cbxCidade.SelectedValue = controller.cidade.id;
            }
        }

        private void cbxTipoPessoa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            // Index 1 shows the CNPJ fields and index 0 the CPF fields. Any other index, such as
            // -1 with nothing selected, leaves visibility as it is.
            if (combo.SelectedIndex == 1) //PJ
            {
                viewHelper.Hide(txtCpf);
                viewHelper.Hide(lblCpf);
                viewHelper.Show(txtCnpj);
                viewHelper.Show(lblCnpj);
            }
            else if (combo.SelectedIndex == 0) //PF
            {
                viewHelper.Show(txtCpf);
                viewHelper.Show(lblCpf);
                viewHelper.Hide(txtCnpj);
                viewHelper.Hide(lblCnpj);
            }
        }

        private void btnImgUpload_Click(object sender, RoutedEventArgs e)
        {
            // The chosen path is stored in the controller for saving, and the same path is loaded
            // for the on-screen preview.
            string pathImagem = FileHelper.SelecionaImagem();
            controller.SetCaminhoImagem(pathImagem);
            imgFotoPerfil.Source = FileHelper.GetImagem(pathImagem);
        }
        #endregion


        public Menu MenuBar
        {
            get;
            set;
        }

        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the same filtered reload as the search button.
            if (e.Key == Key.Return)
            {
                AtualizaDataGridFornecedores();
            }
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            AtualizaDataGridFornecedores();
        }
    }
}
