/*
 * Dialog for editing one payment entry of a comanda. The constructor creates a
 * HistPagamentoComanda when none is passed, stamps it with the current time and the comanda value,
 * then makes the window its own data context. OK closes with DialogResult true, while Cancel
 * clears itemSelecionado and closes, so callers check both. The change is recomputed as the amount
 * received minus the entry's value whenever a value box loses focus or the recalc button is
 * clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Main.OBJETOS;
using Main.CONTROLLERS;
using Core.MVC;

namespace Main.VIEWS._Servico._Comanda
{
    /// <summary>
    /// Interaction logic for Aux_PagamentoCadastroComandaView.xaml
    /// </summary>
    public partial class Aux_PagamentoCadastroComandaView : VIEW
    {
        public HistPagamentoComanda itemSelecionado { get; set; }
        public double valorComanda { get; set; }
        public double valorRecebido { get; set; }
        public double valorTroco { get; set; }

        /// <summary>
        /// InitializeComponent creates the controls, so this must run before any control field is
        /// touched; the constructor calls it after preparing the item.
        /// </summary>
        public void Inicializa()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "O,C");
        }

        /// <summary>
        /// A passed item is modified in place: its date and value are overwritten with now and
        /// pValorComanda before the user sees them.
        /// </summary>
        public Aux_PagamentoCadastroComandaView(double pValorComanda, HistPagamentoComanda item)
        {
            if ( item == null )
            {
                item = new HistPagamentoComanda();
            }
            this.itemSelecionado = item;
            this.itemSelecionado.data_movimento = DateTime.Now;
            this.valorComanda = pValorComanda;
            this.itemSelecionado.vlr_movimento = valorComanda;
            
            Inicializa();

            AtualizaDataContext();

            dpkDataMovimento.Focus();
        }

        void AtualizaDataContext()
        {
            this.DataContext = this;
        }

        public override void VIEW_OkSelecionar(object sender, RoutedEventArgs e)
        {
            // DialogResult true tells the caller to keep the item with the edited values; it also
            // closes the window.
            DialogResult = true;
        }

        public override void VIEW_Cancelar(object sender, RoutedEventArgs e)
        {
            // Cancelar, like closing the window, leaves DialogResult unset; the item is cleared.
            this.itemSelecionado = null;
            Close();
        }

        private void btnRecalcularValores_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Example: 50.00 received against an entry of 35.50 gives 14.50, shown as "14.50";
                // receiving less gives a negative change. Any exception, such as from a null
                // itemSelecionado, is swallowed and leaves the old text.
                this.valorTroco = this.valorRecebido - this.itemSelecionado.vlr_movimento;
                this.txtTroco.Text = this.valorTroco.ToString("0.00");
            }
            catch (Exception)
            {

            }
        }

        private void txtvalorPago_LostFocus(object sender, RoutedEventArgs e)
        {
            this.btnRecalcularValores_Click(sender, e);
        }

        private void txtValorRecebido_LostFocus(object sender, RoutedEventArgs e)
        {
            this.btnRecalcularValores_Click(sender, e);
        }

    }
}
