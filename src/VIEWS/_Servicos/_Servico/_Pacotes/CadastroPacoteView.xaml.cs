/*
 * Code-behind for a service package screen whose grids bind to a PacoteController. The controller
 * holds the package list, the current package and its items. The constructor loads the list,
 * starts a blank package and marks the controller's state as committed. Selecting a package in the
 * grid asks the controller to switch to it, and a MensagemException from the controller puts the
 * selection back. The window refuses to close while the controller reports unsaved alterations.
 */
using Core.MVC;
using Main.CONTROLLERS._Servicos;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Main.VIEWS._Servicos._Servico._Pacotes
{
    public partial class CadastroPacoteView : VIEW
    {
        private PacoteController controller = new PacoteController();

        public CadastroPacoteView()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");

            this.dgdPacotes.Items.Clear();
            controller.ListPacotesRefresh();
            controller.NovoPacote();
            // The blank package is created before this call, so that starting state is what counts
            // as committed.
            controller.CONTROLLER_SetAlteracaoCommitada();

            this.DataContext = controller;
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            controller.NovoPacote();
            this.dgdPacotes.Items.Refresh();
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            controller.Salvar();
            this.dgdPacotes.Items.Refresh();
            // After saving, the grid is pointed back at the package the controller now holds.
            this.dgdPacotes.SelectedItem = controller.pacote;
        }

        public override void VIEW_ApagarDados(object sender, RoutedEventArgs e)
        {
            controller.Deleta();
            this.dgdPacotes.Items.Refresh();
        }
        private void dgdPacotes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Pacote pacote = dgdPacotes.SelectedItem as Pacote;

            try
            {
                // The controller may refuse the switch by throwing MensagemException.
                controller.SetPacoteSelecionado(pacote);
            }
            catch (Core.HELPERS.MensagemException)
            {
                // Putting back the current package raises this handler again with the package
                // already held by the controller.
                this.dgdPacotes.SelectedItem = controller.pacote;
            }
        }

        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            // Opens a pick list of services showing the codigo and descricao columns; the choice
            // comes back as Servico, or null if the result is not a Servico.
            Servico servico = new ListaParaSelecaoView().ShowLista<Servico>(new ServicoModel(), new string[] { "codigo", "descricao" }) as Servico;
            controller.AdicionaServico(servico);
            dgdItensPacote.Items.Refresh();
        }

        private void btnRemover_Click(object sender, RoutedEventArgs e)
        {
            ItemPacote itemPacote = dgdItensPacote.SelectedItem as ItemPacote;
            controller.RemoveItemPacote(itemPacote);
            dgdItensPacote.Items.Refresh();
        }

        private void VIEW_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled whenever SalvouAlteracoes returns false.
            e.Cancel = !controller.SalvouAlteracoes();
        }

        private void dgdItensPacote_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Reports a property change with an empty name after each cell edit in the items grid,
            // so the controller learns of edits made directly in that grid.
            controller.CONTROLLER_PropriedadeAlterada("");
        }
    }
}
