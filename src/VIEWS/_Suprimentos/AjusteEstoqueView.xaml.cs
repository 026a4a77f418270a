/*
 * Records a stock adjustment for one item through a controller that is also the DataContext. The
 * constructor starts a new movement, optionally selects the given item and loads its current
 * balance, then sets the movement date to now. Items are picked from a selection list filtered by
 * the typed code, after which the balance is reloaded. Saving goes through the controller. After a
 * successful save, the item fields are locked and a new movement is begun.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.MVC;
using Main.CONTROLLERS;
using Main.OBJETOS;
using Main.MODELS._Suprimentos;

namespace Main.VIEWS._Suprimentos
{
	/// <summary>
	/// Interaction logic for AjusteEstoqueView.xaml
	/// </summary>
  public partial class AjusteEstoqueView : VIEW
	{
    Main.CONTROLLERS._Suprimentos.AjusteEstoqueController controller = new CONTROLLERS._Suprimentos.AjusteEstoqueController();
    public AjusteEstoqueView(Main.OBJETOS.Item pItem = null)
    {
      this.InitializeComponent();
      controller.Novo();
      if (pItem != null)
      {
        controller.itemSelecionado = pItem;
        // The balance is loaded only when an item was supplied; otherwise it waits for a
        // selection.
        controller.AtualizaSaldoAtual();
      }
      controller.movimento.data_movimento = DateTime.Now;
      this.DataContext = controller;
      // The form is bound before the menu bar is set up.
      controller.CONTROLLER_PropriedadeAlterada("");
      this.VIEW_SetMenuBar(this.MenuBar, "S,C");
    }

    private void btnSelecionaItem_Click(object sender, RoutedEventArgs e)
    {
      Main.VIEWS.ListaParaSelecaoView lista = new ListaParaSelecaoView();
      controller.itemSelecionado = lista.ShowLista<Item>(new ItemModel(), new string[] { "codigo", "descricao", "preco_unitario" },
        txtItemCodigo.Text) as Item;
      // The balance is refreshed for whatever the list returned, including null when nothing
      // matched the cast.
      controller.AtualizaSaldoAtual();
    }

    public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
    {
      // Moving focus first makes a text box still being edited lose focus. With WPF's default text
      // binding, that pushes its value into the controller before the save reads it.
      Keyboard.Focus(txtItemCodigo);
      if (controller.SalvaAjuste())
      {
        txtItemCodigo.IsEnabled = false;
        btnSelecionaItem.IsEnabled = false;
        txtItemDescricao.IsEnabled = false;
        // A new movement is started only after a save; a failed one keeps the entered data.
        controller.Novo();
      }
    }

    public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
    {
      // Only the controller is reset and focus moved; the enabled state of the item fields is left
      // as it is.
      controller.Novo();
      Keyboard.Focus(txtItemCodigo);
    }
    private void txtItemCodigo_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        this.btnSelecionaItem_Click(sender, e);
      }
    }



	}
}
