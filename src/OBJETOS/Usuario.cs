/*
 * Holds a user record and checks the user's access level against a required one.
 */
using Core.HELPERS;

namespace Main.OBJETOS
{
    public class Usuario
    {
        #region ATRIBUTOS
        public long id { get; set; }
        public long codigo { get; set; }
        public string nome { get; set; }
        public string login { get; set; }
        public string senha { get; set; }
        public long tp_usuario { get; set; }
        #endregion

        /// <summary>
        /// Allows access when pNivel is at least tp_usuario: with tp_usuario 2, levels 2 or 3 pass,
        /// while 1 shows an alert and returns false.
        /// </summary>
        public bool ValidaPermissaoAcesso(int pNivel)
        {
            if (pNivel < tp_usuario)
            {
                Mensagem.Alert("Usuário sem permissão de acesso.", "Atenção");
                return false;
            }
            return true;
        }
    }
}
