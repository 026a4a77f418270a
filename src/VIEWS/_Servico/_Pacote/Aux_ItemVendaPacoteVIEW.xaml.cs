/*
 * A modal-style dialog for building one comanda item for a package sale, bound to itemSelecionado.
 * The professional is picked first, and service selection is refused until one is set. Each pick
 * goes through a selection list filtered by the code typed in the matching text box. OK closes and
 * keeps the item, while Cancel sets it to null. GetList then turns the kept item into as many
 * copies as its service quantity.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Main.OBJETOS;
using Main.MODELS._Servicos;
using Core.HELPERS;
using Core.MVC;

namespace Main.VIEWS._Servico._Pacote
{
	/// <summary>
	/// Interaction logic for Aux_ItemVendaPacoteVIEW.xaml
	/// </summary>
	public partial class Aux_ItemVendaPacoteVIEW: VIEW {    
   
    /// <summary>
    /// Public so the caller can read the result after the dialog closes; it is null after Cancel.
    /// </summary>
    public AuxItensComanda itemSelecionado;
  
		public void Inicializa()
		{
      this.InitializeComponent();
      this.VIEW_SetMenuBar(this.MenuBar, "O,C");
    }


    public Aux_ItemVendaPacoteVIEW()
		{
      // The item must exist before the form is built and bound, because DataContext points at it.
      this.itemSelecionado = new AuxItensComanda();
      this.Inicializa();
      this.DataContext = this.itemSelecionado;
		}

    private void btnSelecaoServico_ItemComanda_Click(object sender, RoutedEventArgs e)
    {
      if (this.itemSelecionado.profissional == null)
      {
        Mensagem.Show("Escolha o profissional.");
      }
      else
      {
        Main.VIEWS.ListaParaSelecaoView lista = new ListaParaSelecaoView();
        // The cast uses as, so any result that is not a Servico stores null and replaces the
        // earlier service.
        Servico servico = lista.ShowLista<Servico>(new ServicoModel(), new string[] { "codigo", "descricao" },
          this.txtServicoCodigo_ItemComanda.Text, pOrderby:"codigo desc") as Servico;

        this.itemSelecionado.servico = servico;
      }
      this.DataContext = itemSelecionado;
    }

    private void btnSelecaoProfissional_ItemComanda_Click(object sender, RoutedEventArgs e)
    {
      Main.VIEWS.ListaParaSelecaoView lista = new ListaParaSelecaoView();
      Main.OBJETOS.Profissional profissional = lista.ShowLista<Profissional>(new ProfissionalModel(),
        new string[] { "codigo", "nome" }, this.txtProfissionalCodigo_ItemComanda.Text, "ativo = 1",pOrderby:"codigo desc") as Profissional;
      this.itemSelecionado.profissional = profissional;
      this.DataContext = itemSelecionado;
    }

    public override void  VIEW_OkSelecionar(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
    public override void VIEW_Cancelar(object sender, RoutedEventArgs e)
    {
      this.itemSelecionado = null;
      this.Close();
    }

    private void btnCalcularValores_Click(object sender, RoutedEventArgs e)
    {
      // The cast reads the bound item, which is the same object as itemSelecionado.
      Main.OBJETOS.AuxItensComanda item = (Main.OBJETOS.AuxItensComanda)this.DataContext;
      
      if (item.servico != null)
      {
        // Values fill in only where they are still zero, so amounts typed by the user are kept.
        // The commission treats taxa_comissao as a percentage of the unit value.
        if (item.valor_unitario == 0)
        {
          item._valor = item.servico.valor;
        }
        if (item.valor_comissao == 0)
        {
          item._valor_comissao = item.valor_unitario * (item.servico.taxa_comissao / 100);
        }
      }
    }

    private void txtProfissionalCodigo_ItemComanda_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (Key.Return == e.Key)
      {
        // Enter in a code box runs the same lookup as clicking its search button.
        this.btnSelecaoProfissional_ItemComanda_Click(sender, new RoutedEventArgs());
      }
    }

    private void txtServicoCodigo_ItemComanda_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (Key.Return == e.Key)
      {
        this.btnSelecaoServico_ItemComanda_Click(sender, new RoutedEventArgs());
      }
    }

    internal List<AuxItensComanda> GetList()
    {
      List<AuxItensComanda> lista = new List<AuxItensComanda>();
      // After Cancel this yields an empty list.
      if (this.itemSelecionado != null)
      {
        // Each pass adds a separate clone, so a quantity of 3 gives three independent items; zero
        // or a negative quantity gives none.
        for (int i = 0; i < this.itemSelecionado.qtde_servicos; i++)
        {
          lista.Add((AuxItensComanda)ObjetoHelper.Clone(this.itemSelecionado));
        }
      }
      return lista;
    }
	}
}
