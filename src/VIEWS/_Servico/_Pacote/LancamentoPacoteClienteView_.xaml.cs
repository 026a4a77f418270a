using System.Windows;
using System.Windows.Controls;
using Main.CONTROLLERS._Servicos;
using Main.MODELS._Servicos;
using Core.MVC;
using Main.MODELS._Cadastros;
using Main.OBJETOS;
using Main.MODELS._Financeiro;

namespace Main.VIEWS._Servico._Pacote
{
  /// <summary>
  /// Interaction logic for LancamentoPacoteClienteView.xaml
  /// </summary>
 
  public partial class LancamentoPacoteClienteView :VIEW
  {
    private PacoteClienteController controller = new PacoteClienteController();
    
    /// <summary>
    /// Both constructors build the same empty form with the same menu.
    /// </summary>
    public LancamentoPacoteClienteView()
    {
      this.InitializeComponent();
      this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");
      this.DataContext = this.controller;
    }

    /// <summary>
    /// pCliente is not used, so the client must still be chosen on the form.
    /// </summary>
    public LancamentoPacoteClienteView(Main.OBJETOS.Cliente pCliente)
    {
      this.InitializeComponent();
      this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");
      this.DataContext = this.controller;
    }

    private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
    {
      Main.VIEWS.ListaParaSelecaoView lista = new Main.VIEWS.ListaParaSelecaoView();
      // The returned client is not kept, so the choice does not reach the controller.
      lista.ShowLista<Main.OBJETOS.Cliente>(new ClienteModel(), new string[] { "codigo", "nome" },  this.txtClienteCodigo.Text); 
    }

    private void btnSelecionaPacote_Click(object sender, RoutedEventArgs e)
    {
      Main.VIEWS.ListaParaSelecaoView lista = new Main.VIEWS.ListaParaSelecaoView();
      lista.ShowLista<Main.OBJETOS.Pacote>(new PacoteModel(), new string[] { "codigo", "descricao" }, this.txtPacoteCodigo.Text);
      // Refresh makes the grid redraw its current items after the package list closes.
      this.dgdItensPacoteCliente.Items.Refresh();
    }
	}
}
