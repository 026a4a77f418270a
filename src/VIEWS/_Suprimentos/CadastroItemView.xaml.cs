using Core.ENUM;
using Core.HELPERS;
using Core.MVC;
using Main.CONTROLLERS._Suprimentos;
using Main.OBJETOS;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for CadastroItemView.xaml
    /// </summary>
    public partial class CadastroItemView : VIEW, Core.INTERFACES.ICadastro
    {
        /// <summary>
        /// Controlador e Objetos utilizados 
        /// </summary>
        public ItemController controller = new ItemController();
        public ViewHelper helper = new ViewHelper();

        /// <summary>
        /// The grid is filled and its first row selected before Novo, so the form opens on a blank
        /// new item.
        /// </summary>
        public CadastroItemView()
        {
            InitializeComponent();
            DataContext = controller;
            AtualizaDataGridItens();
            dgdItens.SelectedIndex = 0;
            controller.Novo();
        }

        #region Sobreposições de métodos (Override)
        /// <summary>
        /// Configura a barra de menu ao carregar a janela
        /// </summary>
        private void VIEW_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toolbar buttons are chosen by these letter codes.
            VIEW_SetMenuBar(MenuBar, "S,N,A,C");
        }

        /// <summary>
        /// Método responsável por Salvar os dados da janela
        /// </summary>
        public override void VIEW_SalvarDados(object sender, System.Windows.RoutedEventArgs e)
        {
            // After saving, the grid is reloaded and the same item is reselected by code.
            if (controller.Salva())
            {
                var itemNovo = controller.item;
                AtualizaDataGridItens();
                dgdItens.SelectedIndex = GetIndexDgdItem(itemNovo);
            }
        }              

        /// <summary>
        /// Método responsável por Apagar o cadastro
        /// </summary>
        public override void VIEW_ApagarDados(object sender, System.Windows.RoutedEventArgs e)
        {
            // Row 0 is selected after deleting, so the form shows the first item in the list.
            controller.Delete();
            dgdItens.Items.Refresh();
            AtualizaDataGridItens();
            dgdItens.SelectedIndex = 0;
        }

        /// <summary>
        /// Método responsável por iniciar um novo cadastro
        /// </summary>
        public override void VIEW_NovoDado(object sender = null, System.Windows.RoutedEventArgs e = null)
        {
            // Clears the grid selection and both combos so nothing from the last item stays on the
            // new one; the date defaults to now.
            controller.Novo();
            dpkDataCadastro.SelectedDate = DateTime.Now;
            dgdItens.SelectedItem = null;
            cbxCategoriaItens.SelectedItem = null;
            cbxSubCategoriaItens.SelectedItem = null;
            AtualizaTelaAtivoInativo();
            Keyboard.Focus(txtCodigo);
        }
        #endregion             
        
        #region Atualiza Itens da Lista

        /// <summary>
        /// Método responsável por atualizar a lista de itens presente no DdgItens
        /// </summary>
        private void AtualizaDataGridItens()
        {
            // Reloads using the current search text, so an empty box loads the unfiltered list.
            controller.ListItensRefresh(txtBuscaGeral.Text);
            dgdItens.Items.Refresh();
        }
        /// <summary>
        /// Método Responsável por Buscar itens quando o usuário preencher o campo da mesma
        /// e teclar Enter
        /// </summary>
        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                AtualizaDataGridItens();
            }
        }

        private void btnPesquisar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AtualizaDataGridItens();
        }
        #endregion
        #region Seleção de Item na Lista

        /// <summary>
        /// Método responsável pela consulta de itens,
        /// este método é chamado quando a celula selecionada muda,
        /// ou seja, a pessoa troca de linha.
        /// </summary>
        private void dgdItens_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            //Obtém o Item selecionado no Data Grid
            var pItemSelecionado = dgdItens.SelectedItem as Item;
            //verifica se foi selecionado um item na lista ou não
            if (pItemSelecionado != null)
            {
                //passa o objeto para a controller que passará para a model pesquisar...
                controller.SetItem(pItemSelecionado);
                //Seleciona a categoria deste item no cbxCategoriaItens
                cbxCategoriaItens.SelectedValue = controller.subCategoriaItens.categoria_itens_id;
                //coloca a subCotegoria selecionada como a categoria da categoriaItens.
                controller.categoriaitens = controller.GetCategoriaItensSubCategoria();
                //chama a tualização das subCategorias
                cbxCategoriaItens_SelectionChanged(sender, null);
                //Pesquisas a subcategoria selecionada
                cbxSubCategoriaItens.SelectedValue = controller.subCategoriaItens.id;
                //Carrega a Imagem do Item selecionado
                imgItem.Source = FileHelper.GetImagem(pItemSelecionado.url_imagem);
                // Re-applies the lock state for the item just loaded.
                AtualizaTelaAtivoInativo();
            }
        }
        #endregion       

        /// <summary>
        /// Método responsável por abrir caixa de dialogo para selecionar a
        /// imagem e exibi-la
        /// </summary>
        private void btnImgUpload_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string imagem = FileHelper.SelecionaImagem();
            // The chosen path goes to the controller before the preview is updated, so saving
            // keeps the image shown.
            controller.SetCaminhoImagem(imagem);

            imgItem.Source = FileHelper.GetImagem(imagem);
        }

        /// <summary>
        /// Método responsável por carregara s subcategorias relacionadas pelo id da
        /// categoria na cbxCategorias
        /// </summary>
        private void cbxCategoriaItens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            controller.ListSubCategoriasRefresh();
            cbxSubCategoriaItens.Items.Refresh();
        }

        /// <summary>
        /// Finds the row whose code matches; if none matches it returns 0, the first row.
        /// </summary>
        private int GetIndexDgdItem(Item pItem)
        {
            int i = 0;
            foreach (Item item in dgdItens.Items)
            {
                
                if (item.codigo == pItem.codigo)
                {
                    
                    return i;
                }
                i++;
            }
            return 0;
        }

        /// <summary>
        /// ativo == 1 means active. Active items have their fields locked except the listed control
        /// types, the search box and the image button. Inactive items get the opposite lock and no
        /// image upload, and the INATIVO label is shown.
        /// </summary>
        private void AtualizaTelaAtivoInativo()
        {
            if (controller.item.ativo == 1)
            {
                lblAtivarInativar.Content = "Inativar";
                lblInativo.Visibility = System.Windows.Visibility.Hidden;
                var lista = new System.Collections.Generic.List<Type>();
                lista.Add(dgdItens.GetType());
                lista.Add(btnAtivarInativar.GetType());
                lista.Add(dpkDataCadastro.GetType());

                helper.BloqueiaTudo(this, true, lista);
                txtBuscaGeral.IsEnabled = true;     
                btnImgUpload.IsEnabled = true;
            }
            else
            {
                lblAtivarInativar.Content = "Ativar";
                lblInativo.Visibility = System.Windows.Visibility.Visible;

                var listaBlock = new System.Collections.Generic.List<Type>();
                listaBlock.Add(dgdItens.GetType());
                listaBlock.Add(btnAtivarInativar.GetType());
                helper.BloqueiaTudo(this, false, listaBlock);
                txtBuscaGeral.IsEnabled = true;
                btnImgUpload.IsEnabled = false;
            }
        }

        /// <summary>
        /// Only saved items (id not 0) can toggle. item refers to the same object as
        /// controller.item, so its code still finds the row after saving; clearing the selection
        /// first makes reselecting it fire the change event.
        /// </summary>
        private void btnAtivarInativar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (controller.item.id != 0)
            {
                Item item = controller.item;
                if (controller.item.ativo == 1)
                {
                    controller.item.ativo = 0;
                }
                else
                {
                    controller.item.ativo = 1;
                }
                controller.Salva();
                dgdItens.SelectedItem = null;
                dgdItens.SelectedIndex = GetIndexDgdItem(item);
            }
        }
    }
}
