/*
 * Dialog that edits one order line (`AuxItensComanda`) in place, as either a service done by a
 * professional or a product sale. The view is its own DataContext, so the XAML binds to
 * `itemSelecionado` and `taxaComissao`, and `PropriedadeAlterada` pushes changes to those
 * bindings. When a professional or a service is chosen, `ProfissionalModel` supplies the
 * commission percentage for that pair. `btnCalcularValores_Click` then fills the value from the
 * service price and derives the commission amount from the line total. The type combo box only
 * switches which controls are visible and sets the line's description.
 */
using System;
using Main.OBJETOS;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Core.MVC;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;
using Main.MODELS._Suprimentos;
using Main.MODELS;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Servicos;
using Main.VIEWS._Suprimentos;


namespace Main.VIEWS._Servico._Comanda
{
    /// <summary>
    /// Interaction logic for Aux_ItemCadastroComandaVIEW.xaml
    /// </summary>
    public partial class Aux_ItemCadastroComandaVIEW : VIEW, INotifyPropertyChanged
    {
        #region Metodos INotifyPropertyChanged

        /// <summary>
        /// Raised through `PropriedadeAlterada`; the bindings on this window listen to it because
        /// the DataContext is the view itself.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Metodos INotifyPropertyChanged

        #region Propriedades

        public AuxItensComanda itemSelecionado { get; set; } 

        /// <summary>
        /// A percentage, not a fraction: 20 means 20% of the line total.
        /// </summary>
        public float taxaComissao { get; set; }
        #endregion

        #region metodos de Inicialização

        public void Inicializa()
        {
            InitializeComponent();



            VIEW_SetMenuBar(MenuBar, "O,C");
        }

        #endregion

        #region Construtor

        /// <summary>
        /// Edits the given order line in place; Ok sets DialogResult to true, and Cancelar sets
        /// itemSelecionado to null.
        /// </summary>
        public Aux_ItemCadastroComandaVIEW(AuxItensComanda item)
        {
            // `Close` does not end the constructor, so execution continues into the code below.
            if (item == null)
                this.Close();

            Inicializa();

            itemSelecionado = item;

            // Bindings resolve against this view's properties, including `itemSelecionado`.
            this.DataContext = this;

            // Every line opened here is marked as done.
            item.realizado = 1;

            // A line with no date yet gets the current time; an existing date is kept.
            if (item.data_movimento == DateTime.MinValue)
                item.data_movimento = DateTime.Now;

            // A zero quantity becomes 1, so a new line starts with one unit.
            if (item.quantidade == 0)
                item.quantidade = 1;

            dpkDataMovimento.Focus();

            try
            {
                // Both guards keep the rate from being derived from a missing value or commission,
                // and prevent division by zero.
                if (item._valor != 0 && item._valor_comissao != 0)
                {
                    // Turns the stored commission back into a percentage, e.g. a value of 50 and a
                    // commission of 10 gives (10/50)*100 = 20.
                    taxaComissao = (item._valor_comissao / item._valor) * 100;
                    PropriedadeAlterada(null, "taxaComissao");
                }
            }
            catch (System.InvalidOperationException)
            {
            }
        }

        #endregion

        #region Eventos de controle

        #region Selecionar Elementos 

        private void btnSelecaoServico_ItemComanda_Click(object sender, RoutedEventArgs e)
        {
            // A professional is required first, because the commission rate depends on both the
            // professional and the service.
            if (itemSelecionado.profissional == null)
            {
                Core.HELPERS.Mensagem.Show("Escolha o profissional.");
                return;
            }

            string param = null;
            long codigoServico;
            // Only numeric text becomes an exact filter, e.g. "12" gives "codigo = 12"; any text
            // is still passed as `pFiltro`.
            if (!string.IsNullOrEmpty(txtServicoCodigo_ItemComanda.Text) && long.TryParse(txtServicoCodigo_ItemComanda.Text, out codigoServico))
            {
                param = "codigo = " + codigoServico;
            }

            ListaParaSelecaoView listaSelecao = new ListaParaSelecaoView();

            Servico servicoSelecionado = listaSelecao.ShowLista<Servico> (new ServicoModel(), new[] { "codigo", "descricao", "valor" }, pFiltro:txtServicoCodigo_ItemComanda.Text, pWhere: param, pOrderby:"codigo desc") as Servico;
            
            itemSelecionado.servico = servicoSelecionado;


            if (itemSelecionado.servico != null)
            {
                // Looks up this professional's rate for this service and converts it to float for
                // `taxaComissao`.
                taxaComissao = (float)new ProfissionalModel().GetPercentualComissao(itemSelecionado.profissional, itemSelecionado.servico);
            }

            if (servicoSelecionado != null)
            {
                txtServicoCodigo_ItemComanda.Text = servicoSelecionado.codigo.ToString();
                txtServicoDescricao_ItemComanda.Text = servicoSelecionado.descricao;
            }
            // Recalculates the value and commission even when no service was chosen.
            btnCalcularValores_Click(sender, e);

            PropriedadeAlterada();
        }


     

        private void btnSelecaoProfissional_ItemComanda_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView listaSelecao = new ListaParaSelecaoView();

            // Offers only active professionals, newest code first, pre-filtered by the typed code.
            Profissional profissionalSelecionado = listaSelecao.ShowLista<Profissional> (new ProfissionalModel(), new[] { "codigo", "nome" }, pFiltro:txtProfissionalCodigo_ItemComanda.Text, pWhere:"ativo = 1", pOrderby:"codigo desc") as Profissional;
            // A cancelled choice sets the professional to null.
            itemSelecionado.profissional = profissionalSelecionado;
            // Recalculates with the new professional's rate for the chosen service.
            if (itemSelecionado.servico != null && itemSelecionado.profissional != null)
                taxaComissao = (float)new ProfissionalModel().GetPercentualComissao(itemSelecionado.profissional, itemSelecionado.servico);
            btnCalcularValores_Click(sender, e);
            PropriedadeAlterada();
        }
        #endregion

        /// <summary>
        /// Here `itemSelecionado` keeps the edited line for the caller to read.
        /// </summary>
        public override void VIEW_OkSelecionar(object sender, RoutedEventArgs e)
        {
            // DialogResult true tells the caller the line was confirmed; it also closes the window.
            this.DialogResult = true;
        }

        public override void VIEW_Cancelar(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes `ShowDialog` return false to the caller.
            itemSelecionado = null;
            this.Close();
        }

        private void btnCalcularValores_Click(object sender, RoutedEventArgs e)
        {
            if (itemSelecionado.servico != null)
            {
                // The service price is copied only when the unit value is zero or the value box is
                // empty, so a value the user typed is kept.
                if (itemSelecionado.valor_unitario == 0 || string.IsNullOrEmpty(txtValor_ItemComanda.Text))
                    itemSelecionado._valor = itemSelecionado.servico.valor;
            }

            try
            {
                // The commission amount is computed only when the percentage box has text.
                if (!string.IsNullOrEmpty(txtPercentualComissao.Text))
                {
                    // E.g. a total of 100 at a rate of 20 gives 100 * 0.20 = 20.
                    itemSelecionado._valor_comissao = itemSelecionado.obj_valorTotal * (taxaComissao / 100);
                }
            }
            catch (System.InvalidCastException)
            {
            }

        }

        #endregion
        
        private void txtProfissionalCodigo_ItemComanda_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the code box runs the same search as the button, with fresh event
            // args.
            if (Key.Return == e.Key)
                btnSelecaoProfissional_ItemComanda_Click(sender, new RoutedEventArgs()); 
        }

        private void txtServicoCodigo_ItemComanda_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
                btnSelecaoServico_ItemComanda_Click(sender, new RoutedEventArgs());    
        }

        /// <summary>
        /// With no sender given, the view itself is reported as the source.
        /// </summary>
        private void PropriedadeAlterada(object sender = null, string propertyName = "")
        {
            if (sender == null)
                sender = this;

            if (PropertyChanged != null)
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }

        private void btnSelecionaItem_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView listaSelecao = new ListaParaSelecaoView();

            // Unlike the receipt screen, this product list has no `ativo` filter.
            itemSelecionado.obj_Item = listaSelecao.ShowLista<Item>(new ItemModel(), new[] { "codigo", "descricao", "preco_unitario" }) as Item;
            
            if (itemSelecionado.obj_Item != null)
            {
                // The unit price defaults to the product's price whenever a product is chosen.
                itemSelecionado.valor_unitario = itemSelecionado.obj_Item.preco_unitario;
            }

            PropriedadeAlterada();
        }

        private void cbxTipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is service mode; any other index is product mode.
            if(cbxTipo.SelectedIndex == 0)
            {
                viewHelper.Hide(txtItemCodigo);
                viewHelper.Hide(btnSelecionaItem);
                viewHelper.Hide(txtItemDescricao);
                viewHelper.Hide(lblProduto);
                viewHelper.Show(txtServicoCodigo_ItemComanda);
                viewHelper.Show(btnSelecaoServico_ItemComanda);
                viewHelper.Show(txtServicoDescricao_ItemComanda);
                viewHelper.Show(chxRealizado);
                viewHelper.Show(lblServico);
                
                // Guards against the handler running before the constructor assigns
                // `itemSelecionado`.
                if(itemSelecionado != null)
                {
                    itemSelecionado.descricao = "Serviço";
                    PropriedadeAlterada();
                }              

            }
            else
            {
                viewHelper.Show(txtItemCodigo);
                viewHelper.Show(btnSelecionaItem);
                viewHelper.Show(txtItemDescricao);
                viewHelper.Show(lblProduto);
                viewHelper.Hide(txtServicoCodigo_ItemComanda);
                viewHelper.Hide(btnSelecaoServico_ItemComanda);
                viewHelper.Hide(txtServicoDescricao_ItemComanda);
                viewHelper.Hide(chxRealizado);
                viewHelper.Hide(lblServico);

                if (itemSelecionado != null)
                {
                    itemSelecionado.descricao = "Venda de Produto";
                    PropriedadeAlterada();
                }
            }
        }

        /// <summary>
        /// Raises a change notification so values derived from quantity refresh on screen.
        /// </summary>
        private void txtQuantidade_LostFocus(object sender, RoutedEventArgs e)
        {
            PropriedadeAlterada();
        }

        /// <summary>
        /// Same as for quantity: bound displays that depend on the value refresh when the box loses
        /// focus.
        /// </summary>
        private void txtValor_ItemComanda_LostFocus(object sender, RoutedEventArgs e)
        {
            PropriedadeAlterada();
        }

    }
}
