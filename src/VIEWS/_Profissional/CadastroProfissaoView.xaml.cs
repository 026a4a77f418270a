/*
 * Edits the list of professions in a grid. It loads them all, filters them as the search text
 * changes, saves every new or changed row on request, and deletes the selected row after
 * confirmation.
 */
using Core.ENUM;
using Core.HELPERS;
using Core.MVC;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using System.Windows;

namespace Main.VIEWS._Profissional
{
    /// <summary>
    /// Interaction logic for CadastroProfissaoView.xaml
    /// </summary>
    public partial class CadastroProfissaoView : VIEW
    {
        ProfissaoModel model = new ProfissaoModel();

        public CadastroProfissaoView()
        {
            InitializeComponent();

            this.VIEW_SetMenuBar(this.MenuBar, "S,A,C");
            dgdProfissoes.ItemsSource = model.GetAllProfissoes();
            // Each keystroke replaces the grid's source with a fresh filtered list from the model.
            txtBuscar_dgdProfissoes.TextChanged += (s, e) => dgdProfissoes.ItemsSource = model.GetListProfissoes(txtBuscar_dgdProfissoes.Text);
        }

        /// <summary>
        /// Grava cada linha da grade, as novas e as alteradas.
        /// </summary>
        public override void VIEW_SalvarDados(object sender = null, RoutedEventArgs e = null)
        {
            if (!Mensagem.ConfirmaSalvar("as profissões"))
                return;
            foreach (Profissao profissao in DataGridHelper.GetListAtualizado(dgdProfissoes))
            {
                // Salva takes no argument, so each row is handed to the model through
                // model.profissao before its call.
                model.profissao = profissao;
                model.Salva();
            }
            Mensagem.SalvarSucesso("Profissões", eGenero.Feminino);
        }

        public override void VIEW_ApagarDados(object sender = null, RoutedEventArgs e = null)
        {
            var profissao = dgdProfissoes.SelectedItem as Profissao;
            if (profissao == null || !Mensagem.ConfirmaDelete("a profissão " + profissao.descricao))
                return;
            model.Deleta(profissao);
            // Reloads the full list after the delete, even if search text is still typed in the
            // box.
            dgdProfissoes.ItemsSource = model.GetAllProfissoes();
        }
    }
}
