/*
 * Window for viewing and editing parameter records in a grid. The grid is filled when the window
 * opens and again on each search, started by Enter in the search box or by the search button,
 * using the text typed there as the filter. Selecting a row shows its description below the grid,
 * and Save passes every grid row to the controller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.MVC;
using Core.HELPERS;
using Main.MODELS;
using Main.VIEWS;
using Main.CONTROLLERS;
using Main.OBJETOS;

namespace Main.VIEWS.V_Configuracoes
{
    /// <summary>
    /// Interaction logic for CadastroParametroView.xaml
    /// </summary>
    public partial class CadastroParametroView : VIEW
    {

        private ParametroController controller = new ParametroController();

        public CadastroParametroView()
        {

            InitializeComponent();

            this.VIEW_SetMenuBar(MenuBar, 
                "S,C",
            	null,
                null);
            // Preenche dgd de configurações
            AtualizaDataGridConfiguracoes();
        }



        private void AtualizaDataGridConfiguracoes()
        {
            // Reloads from the model every time, so edits not yet saved in the grid are replaced
            // by the stored values.
            IEnumerable<Parametro> vConfiguracoes = controller.model.MODEL_GetList<Parametro>(txtBuscaGeral.Text);
            dgdConfiguracoes.ItemsSource = vConfiguracoes;
        }


        #region VIEW

        public override void VIEW_SalvarDados(Object sender, RoutedEventArgs e)
        {
            // Sends every row of the grid, with the pending edit committed first.
            controller.Salva(DataGridHelper.GetListAtualizado(dgdConfiguracoes));
        }


        #endregion







        private void dgdConfiguracoes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Parametro vParam = dgdConfiguracoes.SelectedItem as Parametro;

            // Returns when the selection is cleared or the row is not a Parametro, such as the
            // grid's new-item row, and leaves the previous text in place.
            if (vParam == null)
                return;

            txtDetalhes.Text = vParam.descricao;
        }

        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                AtualizaDataGridConfiguracoes();
            }
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            AtualizaDataGridConfiguracoes();
        }




    }
}
