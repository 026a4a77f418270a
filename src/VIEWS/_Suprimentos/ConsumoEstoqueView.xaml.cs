/*
 * Records stock consumption of an item through a ConsumoEstoqueController that serves as the
 * DataContext. The constructor starts a new movement. When an item is passed in, it also
 * preselects that item and loads its current balance. After a successful save, the form is reset
 * for the next entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Core.MVC;
using Core.HELPERS;
using Main.MODELS;
using Main.MODELS._Suprimentos;
using Main.OBJETOS;
using Main.CONTROLLERS._Suprimentos;

namespace Main.VIEWS._Suprimentos
{
    /// <summary>
    /// Interaction logic for ConsumoEstoqueView.xaml
    /// </summary>
    public partial class ConsumoEstoqueView :VIEW
    {
        ConsumoEstoqueController controller = new ConsumoEstoqueController();


        public ConsumoEstoqueView(Item pItem = null)
        {
            InitializeComponent();
            if (pItem == null)
            {
                this.controller.Novo();
            }
            else
            {
                this.controller.Novo();
                this.controller.itemSelecionado = pItem;
                this.controller.movimento.obj_Item = pItem;
                this.controller.AtualizaSaldoAtual();
            }
            // Set after the controller is prepared, so the bindings read the new movement and any
            // preselected item.
            this.DataContext = this.controller;

            this.VIEW_SetMenuBar(this.MenuBar, "S,C");
        }

        private void btnSelecionaItem_Click(object sender, RoutedEventArgs e)
        {
            var lst = new ListaParaSelecaoView();

            // Only items with consumo = 1 are offered, and the balance is refreshed right after
            // the choice.
            controller.movimento.obj_Item = lst.ShowLista<Item>(new ItemModel(), new string[] { "codigo", "descricao", "preco_unitario" }, null, pWhere: "consumo = 1") as Item;
            controller.AtualizaSaldoAtual();
        }
        
        
        public override void VIEW_SalvarDados(Object sender, RoutedEventArgs e)
        {
            // Moving focus first lets a text box still being edited push its value to the
            // controller, because WPF text bindings update on lost focus by default.
            Keyboard.Focus(this.txtItemCodigo);
            // On failure the form keeps its data; only a successful save starts a new movement.
            if (controller.SalvaConsumo())
            {
                this.controller.Novo();
            }
        }

        public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            this.controller.Novo();
            Keyboard.Focus(this.txtItemCodigo);
        }
    }
}
