/*
 * Edits the service catalogue in a data grid bound to an in-memory list from ServicoController.
 * The list is reloaded after each save or delete. The search box filters that list locally without
 * querying again. New rows get sequential codes from a counter read once at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Main.MODELS;
using Main.OBJETOS;
using Main.CONTROLLERS;
using Core.HELPERS;
using Core.MVC;

namespace Main.VIEWS._Servico
{
    /// <summary>
    /// Interaction logic for CadastroServicoView.xaml
    /// </summary>
    public partial class CadastroServicoView : VIEW
    {
        ServicoController controller = new ServicoController();
        /// <summary>
        /// Next code to hand out to a new row. It is read once from the controller and then
        /// advanced only locally by DataGrid_LoadingRow.
        /// </summary>
        long proximoCodigo;

        internal List<Servico> servicos { get; set; }
        public CadastroServicoView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "S,A,C");

            servicos = new List<Servico>();
            VIEW_PesquisarDados(this, new RoutedEventArgs());
            proximoCodigo = controller.GetProximoCodigo();
        }

        public override void VIEW_SalvarDados(Object sender, RoutedEventArgs e)
        {
            // Commits a row still being edited so its values reach the bound Servico objects
            // before the list is saved.
            dgdServicos.CommitEdit(DataGridEditingUnit.Row, true);
            // The whole list goes to the controller, not just changed rows.
            controller.SalvarServico(servicos);
            VIEW_PesquisarDados(sender,e);
        }

        public override void VIEW_ApagarDados(Object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedItem is null when nothing is selected, and that null is handed to
                // DeletaServico as is.
                Servico serv = (Servico)dgdServicos.SelectedItem;
                controller.DeletaServico(serv);
                VIEW_PesquisarDados(sender, e);
            }
            catch (ServicoException serEx)
            {
                // Only delete failures raised as ServicoException produce a message; other
                // exceptions end the handler without one.
                Mensagem.DeleteFalho("Serviço", "Atenção", serEx);
            }
            catch (Exception)
            {
            }
        }
        public override void VIEW_PesquisarDados(object sender = null, RoutedEventArgs e = null)
        {
            servicos = controller.GetListServicos(null);
            // Replacing ItemsSource with the fresh list also drops any search filter that was
            // applied.
            dgdServicos.ItemsSource = servicos; 
        }

        private void DataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            
        }
        /// <summary>
        /// Rows without a code receive the next code, and only then does the counter advance; rows
        /// that already have a code, or are re-realized, leave it as it is.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                // The as-cast yields null for the grid's blank new-item placeholder. The
                // NullReferenceException this causes is caught below, leaving that row alone.
                if ((e.Row.Item as Servico).codigo == 0)
                {
                    (e.Row.Item as Servico).codigo = proximoCodigo;
                    proximoCodigo++;
                }
            }
            catch (NullReferenceException)
            {   
            }
            catch(InvalidOperationException)
            {
            }
        }

        private void dgdServicos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void txtBuscaGeral_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Filters on every key release, so the grid narrows as the user types.
            btnPesquisar_Click(sender, null);
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            String pesquisa = txtBuscaGeral.Text;
            // An empty box restores the full list instead of filtering.
            if (!string.IsNullOrEmpty(pesquisa))
            {
                try
                {
                    // Matches the description case-insensitively or any part of the code. A null
                    // description matches by code only.
                    List<Servico> servicosFiltrados = servicos.Where(x => (x.descricao != null && x.descricao.ToLower().Contains(pesquisa.ToLower()))
                        || (x.codigo.ToString().Contains(pesquisa))).ToList();
                    dgdServicos.ItemsSource = servicosFiltrados;
                    
                }
                catch (InvalidCastException)
                {
                    return;
                }
            }
            else
            {
                dgdServicos.ItemsSource = servicos;
            }
        }
    }

}
