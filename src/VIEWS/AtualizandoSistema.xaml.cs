using System.Windows;
using System.Windows.Controls;

namespace Main.VIEWS
{
    /// <summary>
    /// Classe de tela para inicialização inicial do sistema
    /// </summary>
    public partial class AtualizandoSistema : Window
    {
        /// <summary>
        /// A splash window with no title bar, shown at start-up. It has no logic of its own.
        /// </summary>
        public AtualizandoSistema()
        {
            InitializeComponent();
        }
    }
}
