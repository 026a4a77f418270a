/*
 * Code-behind for an item category screen where each category carries an editable grid of
 * subcategories, all bound through a CategoriaItensController. On load it fills the category grid
 * from the search box text. It then either selects the first row or switches to a new record when
 * the list is empty. Saving validates, commits any pending subcategory row edit, saves, reloads
 * the list and reselects the saved category by its codigo. Adding and removing subcategories
 * change the controller's subcategory list, after which the grid is refreshed.
 */
using Core.HELPERS;
using Core.INTERFACES;
using Core.MVC;
using Main.CONTROLLERS._Suprimentos;
using Main.OBJETOS;
using Main.VIEWS._Suprimentos;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for CategoriaItensView.xaml
    /// </summary>
    public partial class CategoriaItensView : VIEW, ICadastro
    {
        #region objetos
        public CategoriaItensController controller = new CategoriaItensController();
        #endregion
        public CategoriaItensView()
        {
            InitializeComponent();
            this.DataContext = controller;
        }
        #region metodos privados
        private void AtualizaDataGridCategoriaItens()
        {
            // The controller reloads its category list filtered by the search text, and
            // Items.Refresh makes the grid re-read it.
            controller.ListCategoriaItensRefresh(txtBuscaGeral.Text);
            dgdCategoriaItens.Items.Refresh();
        }
        #endregion
        #region eventos
        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AtualizaDataGridCategoriaItens();
            }
        }
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            AtualizaDataGridCategoriaItens();
        }
        private void dgdCategoriaItens_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            CategoriaItens categoriaItens = dgdCategoriaItens.SelectedItem as CategoriaItens;
            if (categoriaItens != null)
            {
                // A null selection, such as while the grid is being cleared or reloaded, is
                // ignored so the controller keeps its current category.
                controller.SetCategoriaItens(categoriaItens);
            }
            
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            if (Mensagem.ValidacaoObrigatorio(controller.categoriaitens.ValidaObjeto()))
            {
                //força que a edição pare para atualizar a lista
                dgdSubCategoriaItens.CommitEdit(DataGridEditingUnit.Row, true);

                if (controller.Salva())
                {
                    // Taken before the reload because the reload rebuilds the grid items, and the
                    // saved category is needed to find its new row.
                    CategoriaItens categoria = controller.categoriaitens;
                    AtualizaDataGridCategoriaItens();
                    dgdCategoriaItens.SelectedIndex = GetIndexDgdCategoriaItens(categoria);
                }
            }
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            controller.Delete();
            AtualizaDataGridCategoriaItens();
            dgdCategoriaItens.Items.Refresh();
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            Keyboard.Focus(txtDescricao);
            controller.Novo();
            // Clears the grid selection so no existing row appears to belong to the new, unsaved
            // category.
            this.dgdCategoriaItens.SelectedItem = null;
        }
        #endregion

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");

            AtualizaDataGridCategoriaItens();

            //se não houver dado na listagem, defaulta novo:
            if (controller.listCategoriaItens == null || controller.listCategoriaItens.Count == 0)
            {
                VIEW_NovoDado();
            }
            else
            {
                dgdCategoriaItens.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Walks the grid rows in order and returns the position of the first one whose codigo
        /// matches. For example, with codigos 5, 8, 12 and a saved codigo of 8 it returns 1. When
        /// nothing matches it returns 0, so the first row is selected.
        /// </summary>
        private int GetIndexDgdCategoriaItens(CategoriaItens pCategoriaItens)
        {
            int i = 0;
            foreach (CategoriaItens catItem in dgdCategoriaItens.Items)
            {
                if (catItem.codigo == pCategoriaItens.codigo)
                {
                    return i;
                }
                i++;
            }
            return 0;
        }

        private void btnAdicionarSubcategoria_Click(object sender, RoutedEventArgs e)
        {
            controller.AdicionaSubcategoria();
            dgdSubCategoriaItens.Items.Refresh();
        }

        private void btnExcluirSubcategoria_Click(object sender, RoutedEventArgs e)
        {
            SubCategoriaItens subCategoria = dgdSubCategoriaItens.SelectedItem as SubCategoriaItens;
            if (subCategoria != null)
            {
                // The row is removed straight from the controller's list only when one is
                // selected; the grid is refreshed either way.
                controller.listSubCategoriaItens.Remove(subCategoria);
            }
            dgdSubCategoriaItens.Items.Refresh();
        }
    }
}
