/*
 * A window for editing the states (Estado) in a data grid. On load it fills the grid from
 * EstadoController. On save it passes the grid's current list back to the controller in a single
 * call. Load errors are shown in a message box, and the grid is then bound to the list held before
 * the failed load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Main.CONTROLLERS;
using Main.OBJETOS;
using Core.MVC;
using Core.HELPERS;
using Main.MODELS;
using Main.MODELS._Financeiro;
using Main.MODELS._Auxiliares;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for CadastroEstadoView.xaml
    /// </summary>
    public partial class CadastroEstadoView : VIEW
    {
        EstadoController controller = new EstadoController();
        EstadoModel estadoModel = new EstadoModel();

        List<Estado> listEstados = new List<Estado>();

        public CadastroEstadoView()
        {
            InitializeComponent();
            base.VIEW_SetMenuBar(this.MenuBar, "S,C");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            AtualizaDataGridEstados();
        }

        private void AtualizaDataGridEstados()
        {
            try
            {
                listEstados = controller.GetListEstados();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Grid edits change the objects in this list, and the save reads them back through
            // ItemsSource.
            this.dgEstados.ItemsSource = listEstados;
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            try
            {
                //salva grid
                listEstados = (List<Estado>)dgEstados.ItemsSource;
                controller.SalvaEstados(listEstados);
            }
            catch (Exception ex)
            {
                Mensagem.SalvarFalha(ex);
            }
        }

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            AtualizaDataGridEstados();
        }
    }
}
