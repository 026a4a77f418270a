/*
 * Wraps UsuarioModel for login: callers set login and senha, then call Logar to check them and
 * GetUsuario to load the matching user, while UtilizaLogin decides beforehand whether login
 * applies at all.
 */
using Core;
using Core.HELPERS;
using Main.MODELS._Auxiliares;
using Main.VIEWS.V_Configuracoes;
using Main.OBJETOS;

namespace Main.CONTROLLERS
{
    internal class LoginController
    {
        public string login = "";
        public string senha = "";
        UsuarioModel model = new UsuarioModel();

        public bool Logar()
        {
            return model.Logar(login, senha);
        }
        public Usuario GetUsuario()
        {
            return model.GetUsuario(login, senha);
        }

        /// <summary>
        /// Returns false if configuration turns login off or, with no users registered, the
        /// operator declines to add one; accepting opens CadastroUsuariosView modally and returns
        /// true after it closes, even if no user was saved.
        /// </summary>
        internal bool UtilizaLogin()
        {
            var seguranca = new Core.AppConfig.Seguranca();

            if (!seguranca.UtilizaLogin)
                return false;

            int usuariosNoSistema = model.GetNumeroDeUsuarios();
            if (usuariosNoSistema == 0)
            {
                if (Mensagem.PerguntaSimNao("Não existem usuários cadastrados. Deseja cadastrar?"))
                {
                    var view = new CadastroUsuariosView();
                    view.ShowDialog();

                    return true;
                }
                else
                    return false;
            }
            else
                return true;
        }
    }
}
