using Core.MVC;

namespace Main.VIEWS._Profissional
{
    /// <summary>
    /// Interaction logic for CadastroProfissaoView.xaml
    /// </summary>
    public partial class CadastroProfissaoView : VIEW
    {
        public CadastroProfissaoView()
        {
            InitializeComponent();

            // Unlike the consumption view, this menu string also includes A.
            this.VIEW_SetMenuBar(this.MenuBar, "S,A,C");
        }
    }
}
