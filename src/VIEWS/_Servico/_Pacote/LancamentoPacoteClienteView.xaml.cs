/*
 * A form for assigning a package to a client. The controller itself is the DataContext, so its
 * selected client and selected package drive what the form displays. The client and the package
 * are each chosen through a selection list filtered by the code typed in the matching text box. A
 * client can also be supplied when the form is opened.
 */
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
    /// Both constructors build the form with the same menu; this one starts with no client.
    /// </summary>
    public LancamentoPacoteClienteView()
    {
      this.InitializeComponent();
      this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");
      this.DataContext = this.controller;
    }

    /// <summary>
    /// Starts the form with pCliente as the chosen client.
    /// </summary>
    public LancamentoPacoteClienteView(Main.OBJETOS.Cliente pCliente)
    {
      this.InitializeComponent();
      this.VIEW_SetMenuBar(this.MenuBar, "S,N,A,C");
      this.DataContext = this.controller;
      // The client is set after binding, so the form picks it up through the controller rather
      // than at construction.
      this.controller.clienteSelecionado = pCliente;
    }

    private void btnSelecaoCliente_Click(object sender, RoutedEventArgs e)
    {
      Main.VIEWS.ListaParaSelecaoView lista = new Main.VIEWS.ListaParaSelecaoView();
      // Because of the as cast, a result that is not a Cliente leaves the selection null, clearing
      // any earlier client.
      this.controller.clienteSelecionado = lista.ShowLista<Main.OBJETOS.Cliente>(new ClienteModel(), new string[] { "codigo", "nome" },  this.txtClienteCodigo.Text) as Main.OBJETOS.Cliente; 
    }

    private void btnSelecionaPacote_Click(object sender, RoutedEventArgs e)
    {
      Main.VIEWS.ListaParaSelecaoView lista = new Main.VIEWS.ListaParaSelecaoView();
      this.controller.pacoteSelecionado = lista.ShowLista<Main.OBJETOS.Pacote>(new PacoteModel(), new string[] { "codigo", "descricao" }, this.txtPacoteCodigo.Text) as Main.OBJETOS.Pacote;
      // The package's items grid is redrawn explicitly after a new package is chosen.
      this.dgdItensPacoteCliente.Items.Refresh();
    }
	}
}
