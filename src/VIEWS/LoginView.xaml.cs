/*
 * Decides how the application starts: once the window loads, it asks the controller whether login
 * is in use and either reveals the login fields or opens the main menu right away with no user. A
 * login attempt copies both text boxes into the controller and calls Logar. On success it passes
 * the controller's user to a new main menu and closes this window. On failure it shows a message
 * and leaves the window open. The database is started in the constructor, before any of this runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.HELPERS;
using Main.CONTROLLERS;
using Main.OBJETOS;
using System.Windows.Threading;
using Core.MVC;

namespace Main.VIEWS
{
  /// <summary>
  /// Interaction logic for LoginView.xaml
  /// </summary>
  public partial class LoginView : Window
  {
    LoginController controller = new LoginController();
    Core.HELPERS.ViewHelper viewHelper = new ViewHelper();
    public LoginView()
    {
      InitializeComponent();   
      MODEL.StartDataBase();
    }

    private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
    {

    }

    private void btnLogin_Click(object sender, RoutedEventArgs e)
    {
      controller.login = this.viewHelper.GetStringValue(this.txtLogin);
      controller.senha = this.viewHelper.GetStringValue(this.txtSenha);

      if (controller.Logar())
      {
        Usuario usuario = controller.GetUsuario();
        // The main menu is created and shown before this window closes, so another window is
        // already open when this one goes away.
        ChamaTelaPrincipal(usuario);
        this.Close();
      }
      else
      {
        MessageBox.Show("Login Inválido!");
      }

    }

    /// <summary>
    /// The parameter defaults to null so the no-login path can open the menu without a user.
    /// </summary>
    private static void ChamaTelaPrincipal(Usuario pUsuario = null)
    {
      MenuPrincipalView menup = new MenuPrincipalView(pUsuario);
      menup.Show();
    }

    private void btnCancelar_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // The login controls stay hidden until this check passes, and the startup label shows
      // meanwhile.
      if (this.controller.UtilizaLogin())
      {
        lblLogin.Visibility = lblSenha.Visibility = txtLogin.Visibility = txtSenha.Visibility = btnCancelar.Visibility = btnLogin.Visibility =
          imgChave.Visibility = System.Windows.Visibility.Visible;
          this.lblIniciandoSistema.Visibility = System.Windows.Visibility.Collapsed;
      }
      else
      {
        LoginView.ChamaTelaPrincipal();
        this.Close();
      }
    }

    private void txtSenha_KeyDown(object sender, KeyEventArgs e)
    {
      // This reads the keyboard's current state rather than e.Key, so Enter held down while
      // another key fires the event also submits.
      if (Keyboard.IsKeyDown(Key.Return))
      {
        btnLogin_Click(sender, e);
      }
    }
  }
}
