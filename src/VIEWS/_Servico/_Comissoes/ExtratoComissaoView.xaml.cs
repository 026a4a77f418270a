/*
 * Shows the commissions to pay. The user picks a professional and a service through
 * ListaParaSelecaoView, by button or by Return in the code box, and may set a date range in the
 * pickers. Execute asks ComandaController for the matching order items. AtualizaDataContext then
 * rebinds the selections and the grid and recomputes the totals, and every selection or run calls
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Core.MVC;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Main.CONTROLLERS;

namespace Main.VIEWS._Servico._Comissoes
{
    /// <summary>
    /// Interaction logic for ExtratoComissaoView.xaml
    /// </summary>
    public partial class ExtratoComissaoView : VIEW
    {
        ComandaController controller = new ComandaController();
        /// <summary>
        /// Starts empty, so the first refresh shows zero totals and an empty grid.
        /// </summary>
        List<AuxItensComanda> itensComanda = new List<AuxItensComanda>();

        Profissional profissional { get; set; }
        Servico servico { get; set; }
        DateTime inicio { get; set; }
        DateTime fim { get; set; }

        public ExtratoComissaoView()
        {
            Inicializa();
        }

        public void Inicializa()
        {
            InitializeComponent();

            btnSelecaoProfissional.IsEnabled = true;
            btnSelecaoServico.IsEnabled = true;

            VIEW_SetMenuBar(MenuBar, "SR", "Executar");

            AtualizaDataContext();
        }

        /// <summary>
        /// Each date is taken from its picker; an empty picker gives DateTime.MinValue (no limit on
        /// that side), also after a previous run.
        /// </summary>
        public override void VIEW_GenericoExecuteProcesso(object sender, RoutedEventArgs e)
        {
            if (dpkMovimentoInicio.SelectedDate != null) {
                inicio = (DateTime)dpkMovimentoInicio.SelectedDate;
            }
            else inicio = DateTime.MinValue;
            if (dpkMovimentoFim.SelectedDate != null)
            {
                fim = (DateTime)dpkMovimentoFim.SelectedDate;
            }
            else fim = DateTime.MinValue;

            itensComanda = controller.GetListaComissoesAPagar(profissional, servico, inicio, fim);

            AtualizaDataContext();
        }

        private void btnSelecaoProfissional_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView tela = new ListaParaSelecaoView();
            // Passes the typed code to the list. The "as" cast leaves profissional null when the
            // result is not a Profissional, and null then means no professional filter is bound.
            profissional = tela.ShowLista<Profissional>(new ProfissionalModel(), new string[] { "codigo", "nome" }, txtProfissionalCodigo.Text) as Profissional;
            AtualizaDataContext();
        }

        private void btnSelecaoServico_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView tela = new ListaParaSelecaoView();
            servico = tela.ShowLista<Servico>(new ServicoModel(), new string[] { "codigo", "descricao" }, txtServicoCodigo.Text) as Servico;
            AtualizaDataContext();
        }

        private void txtProfissionalCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            // Reads the live keyboard state for Return rather than the event's key.
            if (Keyboard.IsKeyDown(Key.Return))
            {
                btnSelecaoProfissional_Click(sender, new RoutedEventArgs());
            }
        }

        private void txtServicoCodigo_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Return))
            {
                btnSelecaoServico_Click(sender, new RoutedEventArgs());
            }
        }

        private void AtualizaDataContext() {
            txtProfissionalCodigo.DataContext = txtProfissionalNome.DataContext = profissional;
            txtServicoCodigo.DataContext = txtServicoDescricao.DataContext = servico;

            // The rate is total commission over total value. For example, 30 in commissions on 200
            // in value gives 0.15, which is shown as "15%". With no value the rate stays 0, so
            // there is no division by zero.
            double total = 0;
            double valor = 0;
            double percentual = 0;
            foreach (AuxItensComanda item in itensComanda)
            {
                total += item._valor_comissao;
                valor += item._valor;
            }

            if (valor > 0)
            {
                percentual = total / valor;
            }

            // The currency format uses the current culture.
            txtTotalAPagar.Text = String.Format("{0:C}", total);
            txtReceita.Text = String.Format("{0:C}", valor);
            txtPercentualComissao.Text = String.Format("{0}%", Math.Round(percentual * 100,2));

            dgdItensComanda.ItemsSource = itensComanda;
            // Refresh makes the grid redraw even when the same list instance is assigned again.
            dgdItensComanda.Items.Refresh();
        }

        private void txtProfissionalNome_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
