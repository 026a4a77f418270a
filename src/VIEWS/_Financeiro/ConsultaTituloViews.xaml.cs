using System;
using System.Windows.Controls;
using Core.MVC;
using Main.CONTROLLERS._Financeiro;
using Main.OBJETOS;
using Core.ENUM;
using Core.HELPERS;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for ConsultaTituloViews.xaml
    /// </summary>
    public partial class ConsultaTituloViews : VIEW
    {
        TitulosController controller = new TitulosController();

        public ConsultaTituloViews()
        {
            InitializeComponent();
            VIEW_SetMenuBar(MenuBar, "P,SR");
        }

        #region Métodos sobrepostos

        /// <summary>
        /// Método Responsável por Buscar títulos quando o usuário clicar
        /// no menu Pesquisar e no ToolBar
        /// </summary>
        public override void VIEW_PesquisarDados(object sender, System.Windows.RoutedEventArgs e)
        {
            // An empty number or instalment box, or text that is not a number, is sent as 0 (no
            // filter on it).
            long NumeroDoTitulo = 0;
            long parcelaDoTitulo = 0;

            if (!String.IsNullOrWhiteSpace(txtNumero.Text))
            {
                 long.TryParse(txtNumero.Text, out NumeroDoTitulo);
            }

            if (!String.IsNullOrWhiteSpace(txtParcela.Text))
            {
                long.TryParse(txtParcela.Text, out parcelaDoTitulo);
            }           

            // Every date picker must hold a date, or the nullable cast throws.
            dgdTitulos.ItemsSource = controller.GetListTitulos(NumeroDoTitulo, parcelaDoTitulo, (DateTime)dtpDataEmissaoIni.SelectedDate, (DateTime)dtpDataEmissaoFim.SelectedDate, (DateTime)dtpVencimentoIni.SelectedDate, (DateTime)dtpVencimentoFim.SelectedDate);
        }        
        #endregion
    }
}
