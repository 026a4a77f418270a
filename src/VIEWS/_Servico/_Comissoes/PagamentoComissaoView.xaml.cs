/*
 * WPF screen that lists one professional's unpaid commissions and pays them. The user picks a
 * professional, with the button or Enter in the code box. Executar then reads the date pickers and
 * loads items through the controller. The pay button sends the whole list, with its selected
 * flags, to the controller and reruns the query, so paid items drop out. AtualizaDataContext
 * rebinds the filter, the grid and the total after each of these steps.
 */
using Core.HELPERS;
using Core.UTIL;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Financeiro;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Main.VIEWS._Servico._Comissoes
{
    /// <summary>
    /// Interaction logic for PagamentoComissaoView.xaml
    /// </summary>
    public partial class PagamentoComissaoView : Core.MVC.VIEW
    {
        ComandaController comandaController = new ComandaController();
        PagamentoComissaoController controller = new PagamentoComissaoController();
        Filtro filtro = new Filtro();

        /// <summary>
        /// This same list is the grid's ItemsSource and the argument of the pay button, so whatever
        /// the grid holds is what gets paid.
        /// </summary>
        List<AuxItensComanda> itensComanda = new List<AuxItensComanda>();

        #region OVERRIDES
        public PagamentoComissaoView()
        {
            Inicializa();
        }
        public void Inicializa()
        {
            this.InitializeComponent();
            btnSelecaoProfissional.IsEnabled = true;
            this.VIEW_SetMenuBar(this.MenuBar, "SR", "Executar");

            // Defaults to the current half-month: days 1 to 15 before the 15th, otherwise the 15th
            // to the last day of the month.
            filtro.inicio = DateTime.Now.Day < 15 ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, day: 1) : new DateTime(DateTime.Now.Year, DateTime.Now.Month, day: 15);
            // On day 20 of a 30-day month, this gives day 15 to day 30. Day 15 falls in both
            // halves, and the query's BETWEEN is inclusive, so an item dated the 15th shows in
            // either default range until it is paid.
            filtro.fim = DateTime.Now.Day < 15 ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, day: 15) : new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));


            AtualizaDataContext();
        }

        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            // Nothing is queried until a professional has been chosen.
            if (Valida.isObjetoInserido(filtro.profissional, "profissional"))
            {
                // The pickers start on the defaults; a cleared picker means no limit on that side
                // (DateTime.MinValue), not the last value.
                if (dpkMovimentoInicio.SelectedDate != null)
                    filtro.inicio = (DateTime)dpkMovimentoInicio.SelectedDate;
                else filtro.inicio = DateTime.MinValue;
                if (dpkMovimentoFim.SelectedDate != null)
                    filtro.fim = (DateTime)dpkMovimentoFim.SelectedDate;
                else filtro.fim = DateTime.MinValue;

                // Passing null for the service leaves the query unfiltered by service.
                itensComanda = controller.GetComissoesAPagar(filtro.profissional, null, filtro.inicio, filtro.fim);
                AtualizaDataContext();

            }
        }

        #endregion OVERRIDES

        private class Filtro
        {
            public Profissional profissional { get; set; }
            public DateTime inicio { get; set; }
            public DateTime fim { get; set; }
        }

        private void btnSelecaoProfissional_Click(object sender, RoutedEventArgs e)
        {
            // The typed code is passed as the list's filter. The as cast leaves the professional
            // null when no Profissional comes back.
            filtro.profissional = new ListaParaSelecaoView().ShowLista<Profissional>(new MODELS._Servicos.ProfissionalModel(), new string[] { "codigo", "nome" }, pFiltro: txtProfissionalCodigo.Text) as Profissional;

            AtualizaDataContext();
        }
        private void txtProfissionalCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Checks the live key state, so only Return triggers the selection.
            if (Keyboard.IsKeyDown(Key.Return))
                btnSelecaoProfissional_Click(sender, new RoutedEventArgs());

        }

        private void AtualizaDataContext()
        {
            DataContext = filtro;
            this.txtProfissionalCodigo.DataContext = this.txtProfissionalNome.DataContext = filtro.profissional;

            double total = 0, totalAPagar = 0;
            foreach (var item in itensComanda)
            {
                if (item.selecionado)
                {
                    // Only selected items count toward the displayed total to pay.
                    totalAPagar += item._valor_comissao;
                    total += item._valor;
                }

            }
            // The {0:C} format uses the current culture's currency format.
            txtTotalAPagar.Text = string.Format("{0:C}", totalAPagar);
            dgdItensComanda.ItemsSource = itensComanda;
            // Refresh is needed because the grid may be given the same list instance again, after
            // its items have changed in place.
            dgdItensComanda.Items.Refresh();
        }

        private void btnPagarComandas_Click(object sender, RoutedEventArgs e)
        {
            controller.PagaComissao(itensComanda);
            // The query is rerun even if the payment was declined, which reloads the list.
            VIEW_GenericoExecuteProcesso(sender, e);
        }
    }
}
