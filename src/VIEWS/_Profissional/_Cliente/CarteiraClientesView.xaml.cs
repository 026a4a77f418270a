/*
 * Lets the user pick a professional from a searchable grid and edit that professional's client
 * portfolio in a second grid. Selecting a professional loads its clients into listClientes. The
 * add button extends that list in memory, and the save command sends the grid's updated rows to
 * the controller, while deleting goes to the controller at once. CarteiraClientesAlterada decides
 * whether saving or switching professionals asks about unsaved additions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Main.CONTROLLERS;

using Main.MODELS._Servicos;

using Main.OBJETOS;

using Core.MVC;
using Core.HELPERS;
using Core.ENUM;

namespace Main.VIEWS._Profissional._Cliente
{
    /// <summary>
    /// Interaction logic for CarteiraClientesView.xaml
    /// </summary>
    public partial class CarteiraClientesView : VIEW
    {
        CarteiraClientesController controller = new CarteiraClientesController();
        /// <summary>
        /// Bound to dgdClientes; it stays null until a professional is selected, and added rows
        /// live only here until saved.
        /// </summary>
        List<Cliente_CarteiraClientes> listClientes;
        /// <summary>
        /// Set when a client is added, and cleared after saving or when another professional is
        /// selected.
        /// </summary>
        bool CarteiraClientesAlterada = false;

        public CarteiraClientesView()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "S,C");
            AtualizaGridProfissionais();
        }

        private void AtualizaGridProfissionais()
        {
            dgdProfissionais.ItemsSource = controller.GetListProfissionais(txtBuscar_dgdProfissionais.Text);
        }

        private void AtualizaGridClientes()
        {
            // With no professional selected, the client grid keeps whatever it showed before.
            if((dgdProfissionais.SelectedItem as Profissional)==null)
            { return; }

            // The client search box filters the selected professional's clients.
            listClientes = controller.GetListClientes((dgdProfissionais.SelectedItem as Profissional).id, txtBuscar_dgdClientes.Text);
            dgdClientes.ItemsSource = listClientes;
        }

        //#################################################################################################################################################
        //EVENTOS DA VIEW
        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // Saving needs both the flag and the user's confirmation; otherwise nothing is sent,
            // but the grid's Tag is cleared either way.
            if (CarteiraClientesAlterada && Mensagem.ConfirmaUpdate("Carteira de clientes", "Confirmação", eGenero.Feminino))
            {
                // Each updated row must be a CarteiraClientes, or Cast throws InvalidCastException
                // when ToList runs.
                List<CarteiraClientes> listAlterados = DataGridHelper.GetListAtualizado(dgdClientes).Cast<CarteiraClientes>().ToList<CarteiraClientes>();
                controller.Salva(listAlterados);
                CarteiraClientesAlterada = false;
            }
            dgdClientes.Tag = null;
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            try
            {
                CarteiraClientes objCC = (CarteiraClientes)dgdClientes.SelectedItem;

                if (objCC != null)
                {
                    // The delete goes to the controller at once with no confirmation; the reload
                    // then replaces listClientes, so rows added but not yet saved leave the grid.
                    controller.Delete(objCC);
                }

                AtualizaGridClientes();
            }
            catch (Exception ee)
            {
                Mensagem.Falha(ee.Message, ee);
            }
        }

        //EVENTOS DA VIEW
        //#################################################################################################################################################

        private void dgdProfissionais_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CarteiraClientesAlterada)
            {
                // This runs while dgdClientes still holds the previous professional's rows, so
                // those are saved before the reload. A yes here still leads to ConfirmaUpdate's
                // own prompt, and the flag is cleared whatever the answers.
                if (Mensagem.PerguntaSimNao("Deseja salvar alterações?"))
                {
                    this.VIEW_SalvarDados(sender, e);
                }
            }

            AtualizaGridClientes();
            CarteiraClientesAlterada = false;
        }

        private void btnAdcionar_Click(object sender, RoutedEventArgs e)
        {
            Profissional profissional = dgdProfissionais.SelectedItem as Profissional;
            Cliente cliente = controller.ChamaListaClientes();

            // A missing client or professional, or one with id 0, adds nothing.
            if (cliente == null || cliente.id == 0 || profissional == null ||  profissional.id == 0)
                return;
            
            Cliente_CarteiraClientes aux_cliente = new Cliente_CarteiraClientes()
                {
                    cliente_id = cliente.id,
                    nome = cliente.nome, 
                    profissional_id = profissional.id,
                    ativo = 1
                };

            listClientes.Add(aux_cliente);
            CarteiraClientesAlterada = true;
            this.dgdClientes.ItemsSource = listClientes;
            // A List<T> raises no change notice and the same list is assigned again, so
            // Items.Refresh is what makes the new row appear.
            this.dgdClientes.Items.Refresh();

        }

        private void txtBuscar_dgdProfissionais_TextChanged(object sender, TextChangedEventArgs e)
        {
            AtualizaGridProfissionais();
        }

        private void txtBuscar_dgdClientes_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reloading on each keystroke replaces listClientes, so unsaved additions leave the
            // grid while the flag stays set.
            AtualizaGridClientes();
        }

        private void dgdClientes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                VIEW_ApagarDados(sender, e);
            }
        }
    }
}
