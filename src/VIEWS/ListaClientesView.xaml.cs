/*
 * Shows a filterable client list as a picker dialog. The grid reloads from ClienteController on
 * every change to the filter box. Selecionar or a double-click stores the highlighted row and
 * closes, and callers read the choice through GetClienteSelecionado afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Main.OBJETOS;

using Core.MVC;
using Main.CONTROLLERS;
using Core.INTERFACES;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for ListaClientesView.xaml
    /// </summary>
    public partial class ListaClientesView : VIEW
    { 
        /// <summary>
        /// Starts as an empty Cliente, so closing with Cancelar returns that object rather than
        /// null.
        /// </summary>
        Cliente clienteSelecionado = new Cliente();
        ClienteController controller = new ClienteController();

        public ListaClientesView()
        {
            InitializeComponent();
            AtualizaDataGrid();
        }

        void AtualizaDataGrid()
        {
            this.dgdLista.ItemsSource = controller.GetListClientes(txtFiltroGeral.Text);
        }

        public Cliente GetClienteSelecionado()
        {
            return this.clienteSelecionado;
        }

        private void Selecionar_Click(object sender, RoutedEventArgs e)
        {
            // With no row highlighted this stores null, so callers must handle both null and the
            // empty default.
            this.clienteSelecionado = (Cliente)dgdLista.SelectedItem;
            Close();
        }

        private void Cancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void DataGrid_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            Selecionar_Click(sender, e);
        }

        private void txtFiltroGeral_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.AtualizaDataGrid();
        }

    }
}
