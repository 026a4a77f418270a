/*
 * Links services to professionals. The left grid lists the professionals matching the search text.
 * Selecting one loads its services into dataGridSource, which backs the right grid. Adding picks a
 * service from a selection dialog and appends it unless it is already listed, while deleting goes
 * to the controller at once. Additions are written only when another professional is selected or
 * the save menu runs, and ListaAlterada tracks whether any are pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Main.OBJETOS;
using Core.MVC;
using Main.CONTROLLERS;
using Core.UTIL;
using Core.HELPERS;
using Main.MODELS._Suprimentos;
using Core;
using Main;

namespace Main.VIEWS._Profissional
{
    /// <summary>
    /// Interaction logic for CadastroServicosDoProfissionalView.xaml
    /// </summary>
    public partial class CadastroServicosDoProfissionalView : VIEW
    {

        public CadastroServicosDoProfissionalView()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "S,C", null);
            // Both grids start with editing turned off through the helper.
            DataGridHelper.SetHabilitaAlteracao(dgdProfissionais, false);
            DataGridHelper.SetHabilitaAlteracao(dgdServicosProfissional, false);
            AtualizaGridProfissionais();
	    }

	    ServicosProfissionalController controller = new ServicosProfissionalController();

        /// <summary>
        /// The list behind the services grid; additions and removals change it in place and then
        /// refresh the grid.
        /// </summary>
        List<AuxServicosProfissional> dataGridSource = new List<AuxServicosProfissional>();
		
            
		    bool ListaAlterada = false;

		    public void AtualizaGridProfissionais()
            {
                dgdProfissionais.ItemsSource = controller.GetListProfissionais(txtBuscaProfissional.Text);
            }

            Profissional profissionalSelecionado = new Profissional();

            public void AtualizaGridServicos()
            {
                // SelectedItem is null when the selection is cleared, and that null is passed on
                // to the controller.
                profissionalSelecionado = (Profissional)dgdProfissionais.SelectedItem;
           
                // dataGridSource is replaced by a new list, so ItemsSource is set again to point
                // at it.
                dataGridSource = controller.GetListServicosProfissional(profissionalSelecionado);
                dgdServicosProfissional.ItemsSource = dataGridSource;
            }

            
            private void dgdProfissionais_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // Pending additions belong to the previously selected professional, so they are
                // saved before the grid is reloaded for the new one.
                if (ListaAlterada)
                {
                    VIEW_SalvarDados(sender, e);
                }
                AtualizaGridServicos();
                ListaAlterada = false;

            }

            private void dgdServicosProfissional_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
            {
               // Marks the edited row through the helper.
               DataGridHelper.SetRowAlterado(e.Row);
            }

            public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
            {
                // GetValues reads the rows back from the grid; the as-cast gives null if the
                // result is not a List<AuxServicosProfissional>.
                controller.SalvaListaServicosProfissional(DataGridHelper.GetValues(dgdServicosProfissional) as List<AuxServicosProfissional>);
                ListaAlterada = false;
            }
   
            private void txtBuscaProfissional_TextChanged(object sender, TextChangedEventArgs e)
            {
                AtualizaGridProfissionais();
            }

            private void txtBuscaServicos_TextChanged(object sender, TextChangedEventArgs e)
            {
                // Reloads the selected professional's services from the controller.
                AtualizaGridServicos();
            }

            private void btnAdcionar_Click(object sender, RoutedEventArgs e)
            {

                    ListaParaSelecaoView vs = new ListaParaSelecaoView();
                    // The dialog lists controller.servicos with the codigo and descricao columns;
                    // a null result means nothing was chosen.
                    Servico ser = vs.ShowLista<Servico>(controller.servicos, new string[] { "codigo", "descricao" }) as Servico;
                    if (ser == null)
                        return;


                    try
                    {
                        // First throws InvalidOperationException when no row has this service, and
                        // that exception is caught so adding goes on. A match returns early, so
                        // the same service is not added twice.
                        AuxServicosProfissional v = (from x in dataGridSource
                                                     where x.servico_id == ser.id
                                                     select x).First();
                        if (v != null)
                            return;

                    }
                    catch (InvalidOperationException)
                    {
                    }


                    AuxServicosProfissional servicoProfissional = new AuxServicosProfissional();
                    // The new link takes the selected professional and the chosen service, starts
                    // as active, and goes straight into dataGridSource, which the grid shows after
                    // Refresh.
                    servicoProfissional.SetServicoProfissional(profissionalSelecionado, ser);

                    servicoProfissional.ativo = 1;
                    dataGridSource.Add(servicoProfissional);

                    // Flags the unsaved addition, so that changing professional saves it first.
                    ListaAlterada = true;
                    dgdServicosProfissional.Items.Refresh();

            }

            private void btnDeletar_Click(object sender, RoutedEventArgs e)
            {
                    // The selected item is read as ServicosProfissional for the controller and as
                    // AuxServicosProfissional for removal from the list. The delete reaches the
                    // controller before the list changes.
                    ServicosProfissional sp= dgdServicosProfissional.SelectedItem as ServicosProfissional;
                    controller.DeletaServicoProfissional(sp);

                    dataGridSource.Remove(dgdServicosProfissional.SelectedItem as AuxServicosProfissional);
                    dgdServicosProfissional.Items.Refresh();
                
            }

            private void dgdServicosProfissional_KeyDown(object sender, KeyEventArgs e)
            {
                // Delete and new-item keys, as judged by the helper, go to the same handlers as
                // the buttons.
                if (DataGridHelper.isKeyDeletar())
                    btnDeletar_Click(sender, e);
                if (DataGridHelper.isKeyNovo())
                    btnAdcionar_Click(sender, e);
            }

    }
}
