/*
 * Lets the user pick a state, edit that state's cities in a grid and save them. Loading fills the
 * combo box with states, and a selection loads that state's cities into the grid. A new row is
 * appended to the grid's list. Saving stamps the selected state on rows that lack one before
 * handing the list to the controller, and any failure is reported as a save error.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Main.CONTROLLERS;
using Main.OBJETOS;


namespace Main.VIEWS
{
    /// <summary>
    /// Lógica interna para CadastroCidadeView.xaml
    /// </summary>
    public partial class CadastroCidadeView : VIEW
    {
        CidadeController controller = new CidadeController();
        Main.MODELS._Auxiliares.EstadoModel estadoModel = new MODELS._Auxiliares.EstadoModel();

        /// <summary>
        /// Serves as the combo box's item source in the same order, which lets SelectedIndex index
        /// it directly.
        /// </summary>
        List<Estado> listEstados = new List<Estado>();
        List<Cidade> listCidades = new List<Cidade>();

        public CadastroCidadeView()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(MenuBar, "S,C");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            listEstados = controller.GetListEstados();
            cbxEstado.ItemsSource = listEstados;
        }

        private void cbxEstado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null result from the controller leaves the grid with no source.
            listCidades = controller.GetListCidades(listEstados[cbxEstado.SelectedIndex].id);
            dgCidades.ItemsSource = listCidades;
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            try
            {
                cbxEstado.Focus();
                listCidades = (List<Cidade>)dgCidades.ItemsSource;
                this.ValidaNovosCadastros(listCidades);
                controller.SalvaCidades(listCidades, listEstados[cbxEstado.SelectedIndex].id);
            }
            catch (Exception ex)
            {
                Core.HELPERS.Mensagem.SalvarFalha(ex);
            }
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            Cidade cidade = new Cidade();
            // Appending to a plain List raises no change notice, so the grid is refreshed by hand;
            // when there is no list yet, a new one becomes the source.
            List<Cidade> cidades = dgCidades.ItemsSource as List<Cidade>;
            if (cidades != null)
            {
                cidades.Add(cidade);
                dgCidades.Items.Refresh();
            }
            else
            {
                dgCidades.ItemsSource = new List<Cidade> { cidade };
            }
        }

        private void ValidaNovosCadastros(List<Cidade> pListCidades)
        {
            foreach (Cidade cidade in pListCidades)
            {
                // Rows added in the grid still carry estado_id 0, so they take the selected
                // state's id, while existing rows keep their own.
                if (cidade.estado_id == 0)
                {
                    cidade.estado_id = listEstados[cbxEstado.SelectedIndex].id;
                }
            }
        }
    }
}
