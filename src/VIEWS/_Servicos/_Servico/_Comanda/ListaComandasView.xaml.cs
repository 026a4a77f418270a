/*
 * Lists client orders (Cliente_Comanda) through the controller, which also serves as the
 * DataContext. The default and Caixa constructors load open orders on demand or at once, and they
 * reload after each edit. The list constructor shows only the list it is given, with no search
 * menu and no reloads. A double-click or the Edit button opens the selected row's parent order in
 * a modal edit window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Main.OBJETOS;
using Core.HELPERS;
using Main.CONTROLLERS;
using Main.VIEWS._Servico;

namespace Main.VIEWS._Servicos._Servico._Comanda
{
    /// <summary>
    /// Interaction logic for ListaComandasView.xaml
    /// </summary>
    public partial class ListaComandasView : Core.MVC.VIEW
    {
        List<Cliente_Comanda> listComandas;

        ComandaController controller = new ComandaController();

        /// <summary>
        /// The default Caixa is used unless the Caixa constructor replaces it; it is the argument
        /// of every open-order search.
        /// </summary>
        Caixa caixa = new Caixa();

        /// <summary>
        /// This flag stays false only in the list constructor. Otherwise, editing an order would
        /// replace the given list with a fresh search.
        /// </summary>
        private bool pesquisaDados;
        public ListaComandasView(String pLblTitulo = "Lista de Comandas")
        {
            this.InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "P,C");
            this.lblTitulo.Content = pLblTitulo;
            this.pesquisaDados = true;
        }

        public ListaComandasView(Caixa pCaixa, String pLblTitulo = "Lista de Comandas")
        {
            this.caixa = pCaixa;
            this.InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "P,C");
            this.lblTitulo.Content = pLblTitulo;
            // The search runs after InitializeComponent because it refreshes dgdListComandas.
            VIEW_PesquisarDados(this, null);
            this.pesquisaDados = true;
        }

        public ListaComandasView(List<Cliente_Comanda> pListComandas, String pLblTitulo = "Lista de Comandas")
        {
            this.listComandas = pListComandas;
            this.InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "C");
            this.lblTitulo.Content = pLblTitulo;

            // The given list is placed on the controller, since the grid binds to the controller
            // and not to listComandas.
            this.controller.ListClienteComandas = pListComandas;
            this.DataContext = this.controller;
        }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            // GetComandasAbertas fills the controller's state. The DataContext is reassigned and
            // the items are refreshed so the grid shows the new result.
            this.controller.GetComandasAbertas(caixa);
            this.DataContext = this.controller;
            this.dgdListComandas.Items.Refresh();

        }

        private void dgdListComandas_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgdListComandas.SelectedItem != null)
            {
                var cli = dgdListComandas.SelectedItem as Cliente_Comanda;
                var comanda = cli.GetParente();


                // ShowDialog blocks until the edit window closes, so the reload below sees any
                // changes made there.
                new CadastroComandaView(comanda).ShowDialog();

                if (pesquisaDados)
                    this.VIEW_PesquisarDados(sender, e);
            }
            else
            {
                Mensagem.Show("Selecione uma comanda para editar.");
            }


        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            // The handler does not read its event args itself, so passing null is accepted here.
            dgdListComandas_PreviewMouseDoubleClick(sender, null);
        }
    }


}
